/*
 * Decodes one status byte of an emergency lamp into eight flags, one per bit, and exposes them as
 * read-only properties. A new instance reports every flag false until DecodeAddressEmergencyLamp
 * runs, and each call overwrites all eight from the new byte.
 */
namespace BIG.Static.Models.EmergencyLamps
{
    public class BIGEmergencyLamps
    {
        /// <summary>
        /// Set only by DecodeAddressEmergencyLamp; none of the properties has a setter.
        /// </summary>
        private bool permanentMode;
        private bool fluorescentTubeAlarm;
        private bool batteryAlarm;
        private bool statusTestInProgress;
        private bool statusEmergency;
        private bool statusRestMode;
        private bool statusLowConsumption;
        private bool statusInhibitionModeActivation;

        public bool PermanentMode
        {
            get
            {
                return this.permanentMode;
            }
        }
        public bool FluorescentTubeAlarm
        {
            get
            {
                return this.fluorescentTubeAlarm;
            }
        }
        public bool BatteryAlarm
        {
            get
            {
                return this.batteryAlarm;
            }
        }
        public bool StatusTestInProgress
        {
            get
            {
                return this.statusTestInProgress;
            }
        }
        public bool StatusEmergency
        {
            get
            {
                return this.statusEmergency;
            }
        }
        public bool StatusRestMode
        {
            get
            {
                return this.statusRestMode;
            }
        }
        public bool StatusLowConsumption
        {
            get
            {
                return this.statusLowConsumption;
            }
        }
        public bool StatusInhibitionModeActivation
        {
            get
            {
                return this.statusInhibitionModeActivation;
            }
        }
        
        /// <summary>
        /// Leaves every flag false; nothing is decoded until a byte is passed in.
        /// </summary>
        public BIGEmergencyLamps()
        {

        }
        
        public void DecodeAddressEmergencyLamp(byte ByteData)
        {
            // Bit 0 is PermanentMode, rising to bit 7 for StatusInhibitionModeActivation; each
            // masked bit is shifted down, so the value passed on is 0 or 1. Example: 0x14, bits 2
            // and 4, sets BatteryAlarm and StatusEmergency and clears the rest.
            this.permanentMode = Conversion.GetBoolFromObjectValue(ByteData & 1);
            this.fluorescentTubeAlarm = Conversion.GetBoolFromObjectValue((ByteData & 2) >> 1);
            this.batteryAlarm = Conversion.GetBoolFromObjectValue((ByteData & 4) >> 2);
            this.statusTestInProgress = Conversion.GetBoolFromObjectValue((ByteData & 8) >> 3);
            this.statusEmergency = Conversion.GetBoolFromObjectValue((ByteData & 16) >> 4);
            this.statusRestMode = Conversion.GetBoolFromObjectValue((ByteData & 32) >> 5);
            this.statusLowConsumption = Conversion.GetBoolFromObjectValue((ByteData & 64) >> 6);
            this.statusInhibitionModeActivation = Conversion.GetBoolFromObjectValue((ByteData & 128) >> 7);
        }
    }
}

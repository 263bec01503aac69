/*
 * Decodes two byte layouts of a DALI emergency lamp into read-only fields: a two-byte status frame
 * and a four-byte test-result frame. It also builds the two-byte frame that starts or stops a test
 * on one lamp. StatusAddress tells which decode ran last, true after the status decode and false
 * after the result decode. Each decode overwrites only the fields it owns, so fields of the other
 * layout keep values from an earlier call. Lamp numbers are 1-based in fields and parameters and
 * 0-based, in six bits, inside the frames.
 */
using System;
using BIG.Static.Enum;

namespace BIG.Static.Models.EmergencyLamps
{
    public class BIGEmergencyLampsDaliGateway
    {
        private bool statusAddress;
        private int nDaliDevice;
        private bool statusValueRequest;
        /// <summary>
        /// Status-frame fields: written only by DecodeStatusAddressEmergencyLampDALI.
        /// </summary>
        private int testStatus_TestKind;
        private int testStatus;
        private bool testStatus_TestManuallyStarted;
        private bool testStatus_LampFault;
        private bool testStatus_DeviceFault;
        /// <summary>
        /// Result-frame fields from here on: written only by DecodeResultAddressEmergencyLampDALI.
        /// </summary>
        private bool individualConverter;
        private short testResult_LastTestKind;
        /// <summary>
        /// The three raw last-test bits have no property; only testResult_LastTestKind exposes
        /// them.
        /// </summary>
        private bool lastTestFunctional;
        private bool lastTestPartialDuration;
        private bool lastTestDuration;
        private bool testResult_FaultPresent;
        private bool testResult_BatteryRequestedCompleted;
        private bool testResult_InvalidTestStatus;
        private bool testResult_CircuitFault;
        private bool testResult_BatteryFaultBatteryDischarged;
        private bool testResult_BatteryFaultBatteryDamaged;
        private bool testResult_LampFault;
        private bool testResult_FunctionalTestNotStarted;
        private bool testResult_DurationTestNotStarted;
        private bool testResult_FunctionalTestFault;
        private bool testResult_DurationTestFault;
        /// <summary>
        /// Both measured values read -1 when the last result decode did not measure them.
        /// </summary>
        private int testResult_BatteryChargePercentage;
        private int testResult_TestDurationBeforeBatteryDischarge;
        private byte testResult_errorByte;

        public bool StatusAddress
        {
            get
            {
                return this.statusAddress;
            }
        }
        public int NDaliDevice
        {
            get
            {
                return this.nDaliDevice;
            }
        }
        public bool StatusValueRequest
        {
            get
            {
                return this.statusValueRequest;
            }
        }
        public int TestStatus_TestKind
        {
            get
            {
                return this.testStatus_TestKind;
            }
        }
        public int TestStatus
        {
            get
            {
                return this.testStatus;
            }
        }
        public bool TestStatus_TestManuallyStarted
        {
            get
            {
                return this.testStatus_TestManuallyStarted;
            }
        }
        public bool TestStatus_LampFault
        {
            get
            {
                return this.testStatus_LampFault;
            }
        }
        public bool TestStatus_DeviceFault
        {
            get
            {
                return this.testStatus_DeviceFault;
            }
        }
        public bool IndividualConverter
        {
            get
            {
                return this.individualConverter;
            }
        }
        public short TestResult_LastTestKind
        {
            get
            {
                return this.testResult_LastTestKind;
            }
        }
        public bool TestResult_FaultPresent
        {
            get
            {
                return this.testResult_FaultPresent;
            }
        }
        public bool TestResult_BatteryRequestedCompleted
        {
            get
            {
                return this.testResult_BatteryRequestedCompleted;
            }
        }
        public bool TestResult_InvalidTestStatus
        {
            get
            {
                return this.testResult_InvalidTestStatus;
            }
        }
        public bool TestResult_CircuitFault
        {
            get
            {
                return this.testResult_CircuitFault;
            }
        }
        public bool TestResult_BatteryFaultBatteryDischarged
        {
            get
            {
                return this.testResult_BatteryFaultBatteryDischarged;
            }
        }
        public bool TestResult_BatteryFaultBatteryDamaged
        {
            get
            {
                return this.testResult_BatteryFaultBatteryDamaged;
            }
        }
        public bool TestResult_LampFault
        {
            get
            {
                return this.testResult_LampFault;
            }
        }
        public bool TestResult_FunctionalTestNotStarted
        {
            get
            {
                return this.testResult_FunctionalTestNotStarted;
            }
        }
        public bool TestResult_DurationTestNotStarted
        {
            get
            {
                return this.testResult_DurationTestNotStarted;
            }
        }
        public bool TestResult_DurationTestFault
        {
            get
            {
                return this.testResult_DurationTestFault;
            }
        }
        public bool TestResult_FunctionalTestFault
        {
            get
            {
                return this.testResult_FunctionalTestFault;
            }
        }
        public byte TestResult_ErrorByte
        {
            get
            {
                return this.testResult_errorByte;
            }
        }
        public int TestResult_BatteryChargePercentage
        {
            get
            {
                return this.testResult_BatteryChargePercentage;
            }
        }
        public int TestResult_TestDurationBeforeBatteryDischarge
        {
            get
            {
                return this.testResult_TestDurationBeforeBatteryDischarge;
            }
        }

        public BIGEmergencyLampsDaliGateway()
        {

        }

        /// <summary>
        /// Needs at least two bytes; a shorter array throws IndexOutOfRangeException.
        /// </summary>
        public void DecodeStatusAddressEmergencyLampDALI(byte[] ByteData)
        {
            this.statusAddress = true;
            // The low six bits are the 0-based device number, so 0..63 becomes 1..64. Example:
            // byte 1 = 0x85 gives 5 + 1 = 6.
            this.nDaliDevice = Convert.ToInt32(ByteData[1] & 63) + 1;
            this.statusValueRequest = Conversion.GetBoolFromObjectValue((ByteData[1] & 128) >> 6);
            // Byte 0 packs the test kind in bits 0-2 (0..7), the test status in bits 3-4 (0..3),
            // then the manual-start, lamp-fault and device-fault flags in bits 5, 6 and 7.
            // Example: 0x4A gives kind 2, status 1 and the lamp fault set.
            this.testStatus_TestKind = Convert.ToInt32(ByteData[0] & 7);
            this.testStatus = Convert.ToInt32((ByteData[0] & 24) >> 3);
            this.testStatus_TestManuallyStarted = Conversion.GetBoolFromObjectValue((ByteData[0] & 32) >> 5);
            this.testStatus_LampFault = Conversion.GetBoolFromObjectValue((ByteData[0] & 64) >> 6);
            this.testStatus_DeviceFault = Conversion.GetBoolFromObjectValue((ByteData[0] & 128) >> 7);
        }
        /// <summary>
        /// Needs at least four bytes: byte 3 addresses the device, byte 2 tells which test ran and
        /// whether the result is valid, byte 1 holds fault flags and byte 0 one measured value.
        /// </summary>
        public void DecodeResultAddressEmergencyLampDALI(byte[] ByteData)
        {
            this.statusAddress = false;
            this.nDaliDevice = Convert.ToInt32(ByteData[3] & 63) + 1;
            // Bit 6 is inverted: a clear bit means an individual converter.
            this.individualConverter = !Conversion.GetBoolFromObjectValue((ByteData[3] & 64) >> 6);
            this.statusValueRequest = Conversion.GetBoolFromObjectValue((ByteData[3] & 128) >> 7);
            // Bits 0-2 of byte 2 are tested in the order functional, partial duration, duration,
            // and the first set bit wins. Example: 0x06 gives kind 2, not 3; no bit set gives kind
            // 0.
            this.lastTestFunctional = Conversion.GetBoolFromObjectValue(ByteData[2] & 1);
            this.lastTestPartialDuration = Conversion.GetBoolFromObjectValue((ByteData[2] & 2) >> 1);
            this.lastTestDuration = Conversion.GetBoolFromObjectValue((ByteData[2] & 4) >> 2);
            if (this.lastTestFunctional)
            {
                this.testResult_LastTestKind = 1;
            }
            else if (this.lastTestPartialDuration)
            {
                this.testResult_LastTestKind = 2;
            }
            else if (this.lastTestDuration)
            {
                this.testResult_LastTestKind = 3;
            }
            else
            {
                this.testResult_LastTestKind = 0;
            }
            this.testResult_FaultPresent = Conversion.GetBoolFromObjectValue((ByteData[2] & 8) >> 3);
            this.testResult_BatteryRequestedCompleted = Conversion.GetBoolFromObjectValue((ByteData[2] & 16) >> 4);
            this.testResult_InvalidTestStatus = Conversion.GetBoolFromObjectValue((ByteData[2] & 128) >> 7);
            // When the invalid bit is set, bytes 0 and 1 are ignored: every fault flag is cleared,
            // both measured values become -1 and the error byte 0.
            if (this.testResult_InvalidTestStatus)
            {
                this.testResult_CircuitFault = false;
                this.testResult_BatteryFaultBatteryDischarged = false;
                this.testResult_BatteryFaultBatteryDamaged = false;
                this.testResult_LampFault = false;
                this.testResult_FunctionalTestNotStarted = false;
                this.testResult_DurationTestNotStarted = false;
                this.testResult_DurationTestFault = false;
                this.testResult_FunctionalTestFault = false;
                this.testResult_BatteryChargePercentage = -1;
                this.testResult_TestDurationBeforeBatteryDischarge = -1;
                this.testResult_errorByte = Convert.ToByte(0);
            }
            else
            {
                // Each bit of byte 1 is one fault flag, from bit 0 for a circuit fault to bit 7
                // for a duration-test fault; the whole byte is also kept as TestResult_ErrorByte.
                this.testResult_CircuitFault = Conversion.GetBoolFromObjectValue(ByteData[1] & 1);
                this.testResult_BatteryFaultBatteryDischarged = Conversion.GetBoolFromObjectValue((ByteData[1] & 2) >> 1);
                this.testResult_BatteryFaultBatteryDamaged = Conversion.GetBoolFromObjectValue((ByteData[1] & 4) >> 2);
                this.testResult_LampFault = Conversion.GetBoolFromObjectValue((ByteData[1] & 8) >> 3);
                this.testResult_FunctionalTestNotStarted = Conversion.GetBoolFromObjectValue((ByteData[1] & 16) >> 4);
                this.testResult_DurationTestNotStarted = Conversion.GetBoolFromObjectValue((ByteData[1] & 32) >> 5);
                this.testResult_FunctionalTestFault = Conversion.GetBoolFromObjectValue((ByteData[1] & 64) >> 6);
                this.testResult_DurationTestFault = Conversion.GetBoolFromObjectValue((ByteData[1] & 128) >> 7);
                // Byte 0 is read according to the test kind. After a functional test it is a 0-255
                // charge level scaled to a percentage. Otherwise, including when no test bit was
                // set, it is a duration counted in steps of two. The value not measured is set to
                // -1.
                float c = -1f;
                if (this.lastTestFunctional)
                {
                    this.testResult_BatteryChargePercentage = Convert.ToInt32(ByteData[0] & 255);
                    // Example: 128 / 255 * 100 = 50.196, which Convert.ToInt32 rounds to 50; 255
                    // gives 100.
                    c = (float)this.testResult_BatteryChargePercentage / 255f * 100f;
                    this.testResult_BatteryChargePercentage = Convert.ToInt32(c);
                    this.testResult_TestDurationBeforeBatteryDischarge = -1;
                }
                else
                {
                    this.testResult_BatteryChargePercentage = -1;
                    // Example: byte 0 = 90 gives 180.
                    this.testResult_TestDurationBeforeBatteryDischarge = Convert.ToInt32(ByteData[0] & 255) * 2;
                }
                this.testResult_errorByte = ByteData[1];
            }
        }
        /// <summary>
        /// Byte 1 is the 0-based lamp number plus 128, which sets bit 7. Byte 0 is the test code: 1
        /// functional, 2 partial duration, 3 duration, 0 stop, 7 for any other kind. Example: lamp
        /// 6 with Duration gives {3, 133}. Lamps 1 to 64 fit the six bits the decoders read back,
        /// and Convert.ToByte throws OverflowException once NEmergencyLamp - 1 + 128 leaves 0..255.
        /// </summary>
        public byte[] EncodeTriggerAddressEmergencyLampDALI(int NEmergencyLamp, Enum.EmergencyLamps_TestKind testKind)
        {
            byte[] array = new byte[2];
            array[1] = Convert.ToByte(NEmergencyLamp - 1 + 128);
            switch (testKind)
            {
                case Enum.EmergencyLamps_TestKind.Functional:
                    array[0] = Convert.ToByte(1);
                    break;
                case Enum.EmergencyLamps_TestKind.Duration:
                    array[0] = Convert.ToByte(3);
                    break;
                case Enum.EmergencyLamps_TestKind.PartialDuration:
                    array[0] = Convert.ToByte(2);
                    break;
                case Enum.EmergencyLamps_TestKind.Stop:
                    array[0] = Convert.ToByte(0);
                    break;
                default:
                    array[0] = Convert.ToByte(7);
                    break;
            }
            return array;
        }
    }
}

/*
 * Holds one device entry as text and ids: ids for the state box, device, environment, custom
 * interface, template and function, all -1 until set. It also carries descriptions, room, function
 * name, an A/B thermostat option, and the channel and output values. DeviceDescription is the only
 * computed property: it returns the stored description followed by the custom description in
 * parentheses. CompareTo sorts instances by that combined text.
 */
using System;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// DTO: Data Transfert Object
    /// è il Device Module installato in ambiente
    /// </summary>
    public class BIGDetailedDeviceStateBox : IComparable
    {
        private int _idStateBox = -1;
        private int _idDevice = -1;
        private int _idEnvironment = -1;
        private int _idCustomInterface = -1;
        private int _idTemplate = -1;
        private int _idFunction = -1;
        private string _templateDescription = "";
        private string _deviceDescription = "";
        private string _customDescription = "";
        private string _nroom = "";
        private string _functionName = "";
        private string _abThermostat = "";
        /// <summary>
        /// Channel and output have no initializer, so they hold their type defaults until set.
        /// </summary>
        private MelvetoWCS_DALIGatewayChannel _channel;
        private MelvetoWCS_BlindShutterActuatorOutput _output;

        /// <summary>
        /// Empty Constructor
        /// </summary>
        public BIGDetailedDeviceStateBox() : base() { }

        #region Properties

        public int IdStateBox
        {
            set { this._idStateBox = value; }
            get { return this._idStateBox; }
        }
        public int IdDevice
        {
            set { this._idDevice = value; }
            get { return this._idDevice; }
        }
        public int IdEnvironment
        {
            set { this._idEnvironment = value; }
            get { return this._idEnvironment; }
        }
        public int IdCustomInterface
        {
            set { this._idCustomInterface = value; }
            get { return this._idCustomInterface; }
        }
        public int IdTemplate
        {
            set { this._idTemplate = value; }
            get { return this._idTemplate; }
        }
        public int IdFunction
        {
            set { this._idFunction = value; }
            get { return this._idFunction; }
        }
        public string TemplateDescription
        {
            set { this._templateDescription = value; }
            get { return this._templateDescription; }
        }
        public string DeviceDescription
        {
            // The setter stores only the base text, but the getter returns the combined text.
            // Reading DeviceDescription and writing it back therefore adds the custom part a
            // second time, for example "Lamp (Desk) (Desk)".
            set { this._deviceDescription = value; }
            get { 
                // The text is rebuilt on every read from the two stored parts. "Lamp" with custom
                // "Desk" gives "Lamp (Desk)". An empty description with "Desk" gives " (Desk)"
                // with a leading space. Both empty or null give an empty string, never null.
                string sDeviceName = "";
                if (this._deviceDescription != null && this._deviceDescription != "")
                {
                    sDeviceName += this._deviceDescription;
                }

                    if (this.CustomDescription != null && this.CustomDescription != "")
                {
                    sDeviceName += " (" + this.CustomDescription + ")";
                }

                return sDeviceName; }
        }
        public string CustomDescription
        {
            set { this._customDescription = value; }
            get { return this._customDescription; }
        }
        public string NRoom
        {
            set { this._nroom = value; }
            get { return this._nroom; }
        }
        public string FunctionName
        {
            set { this._functionName = value; }
            get { return this._functionName; }
        }

        /// <summary>
        /// Thermostat&amp;Termoventilator option: A or B
        /// important for MELVETO Thermostat
        /// </summary>
        public string AB_Thermostat
        {
            set { this._abThermostat = value; }
            get { return this._abThermostat; }
        }
        public MelvetoWCS_DALIGatewayChannel Channel
        {
            set { this._channel = value; }
            get { return this._channel; }
        }
        public MelvetoWCS_BlindShutterActuatorOutput Output
        {
            set { this._output = value; }
            get { return this._output; }
        }

        #endregion
        public int CompareTo(object obj)
        {
            // Compares the combined text, so devices with the same base description sort by their
            // custom description. The cast throws for null or for another type.
            return this.DeviceDescription.CompareTo(((BIGDetailedDeviceStateBox)obj).DeviceDescription);
        }

    }
}

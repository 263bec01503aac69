/*
 * Holds one device placed in an environment, entirely in memory. It keeps the device's identity
 * (id, description, environment id, room and function code) and a long set of string slots. Most
 * slots come in pairs: an address and a value, often with a second address/value pair for the
 * matching state. The class has no logic beyond get/set properties and a comparison by
 * description, so whatever fills it decides which slots matter for a given device. Strings start
 * empty and ints start at -1. Sorting a list of these with List.Sort or Array.Sort goes through
 * CompareTo and orders devices by DeviceDescription.
 */
using System;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// DTO: Data Transfert Object
    /// è il Device Module installato in ambiente
    /// </summary>
    public class BIGByMeDevice : IComparable
    {
        /// <summary>
        /// Starts at -1, which is what a freshly constructed object reports until a caller sets Id;
        /// nothing in the class checks or interprets the value.
        /// </summary>
        private int _id = -1;
        private string _deviceDescription = "";
        /// <summary>
        /// Like _id, this is -1 until set, and only the number is kept, with no reference to an
        /// environment object.
        /// </summary>
        private int _idEnvironment = -1;
        /// <summary>
        /// The room is kept as text rather than a number, so any string, including one with letters
        /// or leading zeros, passes through unchanged.
        /// </summary>
        private string _nroom = "";
        /// <summary>
        /// Function is an int code that starts at -1; its meaning is not interpreted anywhere in
        /// this class.
        /// </summary>
        private int _function = -1;
        /// <summary>
        /// From here the fields run in pairs: each Address... string is followed by the same name
        /// without the prefix. Both are plain strings, so a temperature of 21.5 is kept as the text
        /// "21.5", and any parsing happens outside this class.
        /// </summary>
        private string _addressActualTemperature = "";
        private string _actualTemperature = "";
        private string _addressActualSetpoint = "";
        private string _actualSetpoint = "";
        /// <summary>
        /// The ...State pairs repeat the pattern for a second value next to the one above
        /// (setpoint, mode, fan manual/auto, fan speed, season, mid-season). Each has its own
        /// address, so one such setting occupies four string fields.
        /// </summary>
        private string _addressActualSetpointState = "";
        private string _actualSetpointState = "";
        private string _addressMode = "";
        private string _mode = "";
        private string _addressModeState = "";
        private string _modeState = "";
        private string _addressFanManualAuto = "";
        private string _fanManualAuto = "";
        private string _addressFanManualAutoState = "";
        private string _fanManualAutoState = "";
        private string _addressFanSpeed = "";
        private string _fanSpeed = "";
        private string _addressFanSpeedState = "";
        private string _fanSpeedState = "";
        private string _addressSeasonMode = "";
        private string _seasonMode = "";
        private string _addressSeasonModeState = "";
        private string _seasonModeState = "";
        private string _addressMidSeason = "";
        private string _midSeason = "";
        private string _addressMidSeasonState = "";
        private string _midSeasonState = "";
        /// <summary>
        /// CommandOn and CommandOff have no Address... partner, unlike the pairs around them.
        /// </summary>
        private string _commandOn = "";
        private string _commandOff = "";
        /// <summary>
        /// One of only two bool slots, along with _useSlat; it is false until set.
        /// </summary>
        private bool _neutralZone = false;
        /// <summary>
        /// In this group the four value fields are declared before their four Address... fields,
        /// the reverse of the order above. The pairing by name is the same: OnOffSwitch goes with
        /// AddressOnOffSwitch, and AbsoluteValueState goes with AddressAbsoluteValueState.
        /// </summary>
        private string _onOffSwitch = "";
        private string _onOffState = "";
        private string _absoluteValue = "";
        private string _absoluteValueState = "";
        private string _addressOnOffSwitch = "";
        private string _addressOnOffState = "";
        private string _addressAbsoluteValue = "";
        private string _addressAbsoluteValueState = "";
        /// <summary>
        /// The remaining pairs return to address-first order and cover slat adjustment, up/down
        /// movement, position height, slat movement and their status readings.
        /// </summary>
        private string _addressSlatAdjustStop = "";
        private string _slatAdjustStop = "";
        private string _addressMoveUpDown = "";
        private string _moveUpDown = "";
        private string _addressMoveToPositionHeight = "";
        private string _moveToPositionHeight = "";
        private string _addressStatusHeight = "";
        private string _statusHeight = "";
        private string _addressMoveSlat = "";
        /// <summary>
        /// _moveSlats backs the property MoveSlats, whose address partner is AddressMoveSlat, so
        /// this pair is matched by meaning rather than by an identical suffix.
        /// </summary>
        private string _moveSlats = "";
        private string _addressStatusSlat = "";
        private string _statusSlat = "";
        /// <summary>
        /// False until set; nothing in this class reads it, so it neither hides nor clears the slat
        /// fields above.
        /// </summary>
        private bool _useSlat = false;
        /// <summary>
        /// Has no initializer, so it holds the default of ThermostatProportional3Speed until
        /// Proportional3Speed is set.
        /// </summary>
        private ThermostatProportional3Speed _proportional3V;

        //------------------------------------------------------------------------------
        public BIGByMeDevice()
            : base()
        {
        }
        #region Properties
        //------------------------------------------------------------------------------
        public int Id
        {
            // Setters across the class store values as given, with no trimming, range check or
            // null replacement. Assigning null to a string property therefore makes it null
            // despite the empty-string defaults.
            set { this._id = value; }
            get { return this._id; }
        }
        //------------------------------------------------------------------------------
        public string DeviceDescription
        {
            set { this._deviceDescription = value; }
            get { return this._deviceDescription; }
        }
        //------------------------------------------------------------------------------
        public int IdEnvironment
        {
            set { this._idEnvironment = value; }
            get { return this._idEnvironment; }
        }
        //------------------------------------------------------------------------------
        public string NRoom
        {
            set { this._nroom = value; }
            get { return this._nroom; }
        }
        //------------------------------------------------------------------------------
        public int Function
        {
            // Any int is accepted, including negatives other than the -1 starting value.
            set { this._function = value; }
            get { return this._function; }
        }
        //------------------------------------------------------------------------------
        public string AddressActualTemperature
        {
            // Each address and its value are independent fields: setting AddressActualTemperature
            // does not change ActualTemperature, and the reverse also holds.
            set { this._addressActualTemperature = value; }
            get { return this._addressActualTemperature; }
        }
        //------------------------------------------------------------------------------
        public string ActualTemperature
        {
            set { this._actualTemperature = value; }
            get { return this._actualTemperature; }
        }
        //------------------------------------------------------------------------------
        public string AddressActualSetpoint
        {
            set { this._addressActualSetpoint = value; }
            get { return this._addressActualSetpoint; }
        }
        //------------------------------------------------------------------------------
        public string ActualSetpoint
        {
            set { this._actualSetpoint = value; }
            get { return this._actualSetpoint; }
        }
        //------------------------------------------------------------------------------
        public string AddressActualSetpointState
        {
            set { this._addressActualSetpointState = value; }
            get { return this._addressActualSetpointState; }
        }
        //------------------------------------------------------------------------------
        public string ActualSetpointState
        {
            set { this._actualSetpointState = value; }
            get { return this._actualSetpointState; }
        }
        //------------------------------------------------------------------------------
        public string AddressMode
        {
            set { this._addressMode = value; }
            get { return this._addressMode; }
        }
        //------------------------------------------------------------------------------
        public string Mode
        {
            // Mode and ModeState are separate strings, so writing Mode leaves ModeState as it was
            // until a caller sets it too.
            set { this._mode = value; }
            get { return this._mode; }
        }
        //------------------------------------------------------------------------------
        public string AddressModeState
        {
            set { this._addressModeState = value; }
            get { return this._addressModeState; }
        }
        //------------------------------------------------------------------------------
        public string ModeState
        {
            set { this._modeState = value; }
            get { return this._modeState; }
        }
        //------------------------------------------------------------------------------
        public string AddressFanManualAuto
        {
            set { this._addressFanManualAuto = value; }
            get { return this._addressFanManualAuto; }
        }
        //------------------------------------------------------------------------------
        public string FanManualAuto
        {
            set { this._fanManualAuto = value; }
            get { return this._fanManualAuto; }
        }
        //------------------------------------------------------------------------------
        public string AddressFanManualAutoState
        {
            set { this._addressFanManualAutoState = value; }
            get { return this._addressFanManualAutoState; }
        }
        //------------------------------------------------------------------------------
        public string FanManualAutoState
        {
            set { this._fanManualAutoState = value; }
            get { return this._fanManualAutoState; }
        }
        //------------------------------------------------------------------------------
        public string AddressFanSpeed
        {
            set { this._addressFanSpeed = value; }
            get { return this._addressFanSpeed; }
        }
        //------------------------------------------------------------------------------
        public string FanSpeed
        {
            set { this._fanSpeed = value; }
            get { return this._fanSpeed; }
        }
        //------------------------------------------------------------------------------
        public string AddressFanSpeedState
        {
            set { this._addressFanSpeedState = value; }
            get { return this._addressFanSpeedState; }
        }
        //------------------------------------------------------------------------------
        public string FanSpeedState
        {
            set { this._fanSpeedState = value; }
            get { return this._fanSpeedState; }
        }
        //------------------------------------------------------------------------------
        public string AddressSeasonMode
        {
            set { this._addressSeasonMode = value; }
            get { return this._addressSeasonMode; }
        }
        //------------------------------------------------------------------------------
        public string SeasonMode
        {
            set { this._seasonMode = value; }
            get { return this._seasonMode; }
        }
        //------------------------------------------------------------------------------
        public string AddressSeasonModeState
        {
            set { this._addressSeasonModeState = value; }
            get { return this._addressSeasonModeState; }
        }
        //------------------------------------------------------------------------------
        public string SeasonModeState
        {
            set { this._seasonModeState = value; }
            get { return this._seasonModeState; }
        }
        //------------------------------------------------------------------------------
        public string AddressMidSeason
        {
            set { this._addressMidSeason = value; }
            get { return this._addressMidSeason; }
        }
        //------------------------------------------------------------------------------
        public string MidSeason
        {
            set { this._midSeason = value; }
            get { return this._midSeason; }
        }
        //------------------------------------------------------------------------------
        public string AddressMidSeasonState
        {
            set { this._addressMidSeasonState = value; }
            get { return this._addressMidSeasonState; }
        }
        //------------------------------------------------------------------------------
        public string MidSeasonState
        {
            set { this._midSeasonState = value; }
            get { return this._midSeasonState; }
        }
        //------------------------------------------------------------------------------
        public string CommandOn
        {
            set { this._commandOn = value; }
            get { return this._commandOn; }
        }
        //------------------------------------------------------------------------------
        public string CommandOff
        {
            set { this._commandOff = value; }
            get { return this._commandOff; }
        }
        //------------------------------------------------------------------------------
        public bool NeutralZone
        {
            // Unlike the surrounding properties, this one is a bool rather than a string, so it
            // has no empty or null state, only true or false.
            set { this._neutralZone = value; }
            get { return this._neutralZone; }
        }
        //------------------------------------------------------------------------------
        public string OnOffSwitch
        {
            set { this._onOffSwitch = value; }
            get { return this._onOffSwitch; }
        }
        //------------------------------------------------------------------------------
        public string OnOffState
        {
            set { this._onOffState = value; }
            get { return this._onOffState; }
        }
        //------------------------------------------------------------------------------
        public string AbsoluteValue
        {
            set { this._absoluteValue = value; }
            get { return this._absoluteValue; }
        }
        //------------------------------------------------------------------------------
        public string AbsoluteValueState
        {
            set { this._absoluteValueState = value; }
            get { return this._absoluteValueState; }
        }
        //------------------------------------------------------------------------------
        public string AddressOnOffSwitch
        {
            set { this._addressOnOffSwitch = value; }
            get { return this._addressOnOffSwitch; }
        }
        //------------------------------------------------------------------------------
        public string AddressOnOffState
        {
            set { this._addressOnOffState = value; }
            get { return this._addressOnOffState; }
        }
        //------------------------------------------------------------------------------
        public string AddressAbsoluteValue
        {
            set { this._addressAbsoluteValue = value; }
            get { return this._addressAbsoluteValue; }
        }
        //------------------------------------------------------------------------------
        public string AddressAbsoluteValueState
        {
            set { this._addressAbsoluteValueState = value; }
            get { return this._addressAbsoluteValueState; }
        }
        //------------------------------------------------------------------------------
        public string AddressSlatAdjustStop
        {
            set { this._addressSlatAdjustStop = value; }
            get { return this._addressSlatAdjustStop; }
        }
        //------------------------------------------------------------------------------
        public string SlatAdjustStop
        {
            set { this._slatAdjustStop = value; }
            get { return this._slatAdjustStop; }
        }
        //------------------------------------------------------------------------------
        public string AddressMoveUpDown
        {
            set { this._addressMoveUpDown = value; }
            get { return this._addressMoveUpDown; }
        }
        //------------------------------------------------------------------------------
        public string MoveUpDown
        {
            set { this._moveUpDown = value; }
            get { return this._moveUpDown; }
        }
        //------------------------------------------------------------------------------
        public string AddressMoveToPositionHeight
        {
            set { this._addressMoveToPositionHeight = value; }
            get { return this._addressMoveToPositionHeight; }
        }
        //------------------------------------------------------------------------------
        public string MoveToPositionHeight
        {
            set { this._moveToPositionHeight = value; }
            get { return this._moveToPositionHeight; }
        }
        //------------------------------------------------------------------------------
        public string AddressStatusHeight
        {
            set { this._addressStatusHeight = value; }
            get { return this._addressStatusHeight; }
        }
        //------------------------------------------------------------------------------
        public string StatusHeight
        {
            set { this._statusHeight = value; }
            get { return this._statusHeight; }
        }
        //------------------------------------------------------------------------------
        public string AddressMoveSlat
        {
            set { this._addressMoveSlat = value; }
            get { return this._addressMoveSlat; }
        }
        //------------------------------------------------------------------------------
        public string MoveSlats
        {
            set { this._moveSlats = value; }
            get { return this._moveSlats; }
        }
        //------------------------------------------------------------------------------
        public string AddressStatusSlat
        {
            set { this._addressStatusSlat = value; }
            get { return this._addressStatusSlat; }
        }
        //------------------------------------------------------------------------------
        public string StatusSlat
        {
            set { this._statusSlat = value; }
            get { return this._statusSlat; }
        }
        //------------------------------------------------------------------------------
        public bool UseSlat
        {
            // Setting UseSlat does not touch any slat field; keeping those fields consistent with
            // the flag is up to the caller.
            set { this._useSlat = value; }
            get { return this._useSlat; }
        }
        //------------------------------------------------------------------------------
        public ThermostatProportional3Speed Proportional3Speed
        {
            // Proportional3Speed is the only property whose type is not int, bool or string.
            set { this._proportional3V = value; }
            get { return this._proportional3V; }
        }

        #endregion
        /// <summary>
        /// Orders devices by DeviceDescription using string.CompareTo, which is culture-sensitive.
        /// "alpha" therefore sorts before "Beta", even though 'B' has a lower character code than
        /// 'a'.
        /// </summary>
        public int CompareTo(object obj)
        {
            // The argument is cast directly, so a null argument or an object of another type
            // throws instead of returning a value. If the other device's description is null,
            // string.CompareTo returns 1 and this device sorts after it; a null description on
            // this instance throws.
            return this.DeviceDescription.CompareTo(((BIGByMeDevice)obj).DeviceDescription);
        }

    }
}

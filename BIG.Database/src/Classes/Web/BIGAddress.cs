/*
 * Holds one address row read from a SqlDataReader and exposes it, mostly read-only, through the
 * COM-visible IBIGAddress interface. The reader constructor copies each column into a private
 * field and keeps the field's initializer whenever the column is DBNull. It also clamps both read
 * intervals to zero or more. Device kind name, methods and states are stored once per language
 * suffix and resolved at read time from the user language given to the constructor, with a fixed
 * fallback order when the chosen text is empty. LastState chains two steps: it passes the resolved
 * States text and the stored last value to Static.BIG.GetStateNameByValue.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach these
    /// members only through IBIGAddress.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGAddress : BIG.Database.Classes.Web.Interface.IBIGAddress
    {
        /// <summary>
        /// ID and Handle stay 0 when their columns are NULL or when the parameterless constructor
        /// was used.
        /// </summary>
        public int ID
        {
            get { return id; }
        }

        public int Handle
        {
            get { return handle; }
        }
        
        public string Address
        {
            get { return address; }
        }

        public string InstanceGUID
        {
            get { return instanceGUID; }
        }

        public string Name
        {
            get { return name; }
        }

        public string FullName
        {
            get { return fullName; }
        }

        public string GatewayDescription
        {
            get { return gatewayDescription; }
        }

        public string HiLevelDataFormat
        {
            get { return hiLevelDataFormat; }
        }

        public string GatewayDataFormat
        {
            get { return gatewayDataFormat; }
        }

        /// <summary>
        /// This setter and the other setters here change only this in-memory object; nothing in
        /// this class writes values back to the database.
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        public bool LogRequired
        {
            get { return logRequired; }
            set { logRequired = value; }
        }

        public bool ETSImportUserLocked
        {
            get { return etsImportUserLocked; }
            set { etsImportUserLocked = value; }
        }

        /// <summary>
        /// The setter stores any value, including negatives. Only the reader constructor clamps a
        /// negative READINTERVAL to 0, and ReadIntervalState treats anything not above zero as off.
        /// </summary>
        public int ReadInterval
        {
            get { return readInterval; }
            set { readInterval = value; }
        }

        /// <summary>
        /// Has no setter; it keeps the clamped AUTOMATIC_READINTERVAL value, or 0 when the column
        /// is NULL.
        /// </summary>
        public int AutomaticReadInterval
        {
            get { return automaticReadInterval; }
        }

        public bool ServiceRead
        {
            get { return serviceRead; }
            set { serviceRead = value; }
        }

        public string LastTechValue
        {
            get { return lastTechValue; }
        }

        public string LastValue
        {
            get { return lastValue; }
        }        

        /// <summary>
        /// Goes through the States getter, so the state name follows the same language selection
        /// and fallback. It passes false as the third argument, whereas BIGHistoryAllTelegram.Value
        /// passes true.
        /// </summary>
        public string LastState
        {
            get { return Static.BIG.GetStateNameByValue(this.States, this.lastValue, false); }
        }

        /// <summary>
        /// When LASTVALUE_TIMESTAMP was NULL the field stays DateTime.MinValue, so this returns
        /// 01/01/0001 rather than an empty string. In a .NET custom format "/" is replaced by the
        /// current culture's date separator, so the output is not always slash-separated.
        /// </summary>
        public string LastValueDay
        {
            get
            {
                return lastValueTimestamp.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// The ":" in the format becomes the current culture's time separator; a NULL timestamp
        /// yields 00:00:00.
        /// </summary>
        public string LastValueTime
        {
            get
            {
                return lastValueTimestamp.ToString("HH:mm:ss");
            }
        }

        /// <summary>
        /// Chooses a text by substring match on the lower-cased user language, testing "it", "en",
        /// "es", "fr" and "de" in that order and stopping at the first hit. For example "fr-FR"
        /// selects the 1036 field. userLanguage must not be null, because ToLower is called on it.
        /// </summary>
        public string DeviceKindName
        {
            get
            {
                string descDeviceKindName = "";
                // Contains rather than equality: any language string that contains "it" anywhere
                // is resolved here before the later codes are tried.
                if (userLanguage.ToLower().Contains("it"))
                {
                    descDeviceKindName = deviceKindName1040;

                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    descDeviceKindName = deviceKindName1033;
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    descDeviceKindName = deviceKindName1034;
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    descDeviceKindName = deviceKindName1036;
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    descDeviceKindName = deviceKindName1031;
                }

                // The fallback runs on whatever was selected, so it covers both a matched language
                // with empty text and a language that matched nothing. It tries 1040, 1033, 1034,
                // 1036 and 1031 in turn and keeps the first non-empty text, or returns "" if all
                // are empty. Example: "fr-FR" with an empty French name and a non-empty Italian
                // one returns the Italian name.
                if (descDeviceKindName == "")
                {
                    descDeviceKindName = deviceKindName1040;
                }

                if (descDeviceKindName == "")
                {
                    descDeviceKindName = deviceKindName1033;
                }

                if (descDeviceKindName == "")
                {
                    descDeviceKindName = deviceKindName1034;
                }

                if (descDeviceKindName == "")
                {
                    descDeviceKindName = deviceKindName1036;
                }

                if (descDeviceKindName == "")
                {
                    descDeviceKindName = deviceKindName1031;
                }

                return descDeviceKindName;
            }
        }

        public double LogValueMinChange
        {
            get { return logValueMinChange; }
            set { logValueMinChange = value; }
        }

        public int LogSecondsElapsed
        {
            get { return logSecondsElapsed; }
            set { logSecondsElapsed = value; }
        }

        public double SendValueMinChange
        {
            get { return sendValueMinChange; }
            set { sendValueMinChange = value; }
        }

        public int SendSecondsElapsed
        {
            get { return sendSecondsElapsed; }
            set { sendSecondsElapsed = value; }
        }

        /// <summary>
        /// Same selection and fallback as DeviceKindName, applied to the methods texts.
        /// </summary>
        public string Methods
        {
            get
            {
                string descMethods = "";
                if (userLanguage.ToLower().Contains("it"))
                {
                    descMethods = methods1040;

                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    descMethods = methods1033;
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    descMethods = methods1034;
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    descMethods = methods1036;
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    descMethods = methods1031;
                }

                if (descMethods == "")
                {
                    descMethods = methods1040;
                }

                if (descMethods == "")
                {
                    descMethods = methods1033;
                }

                if (descMethods == "")
                {
                    descMethods = methods1034;
                }

                if (descMethods == "")
                {
                    descMethods = methods1036;
                }

                if (descMethods == "")
                {
                    descMethods = methods1031;
                }

                return descMethods;
            }
        }

        /// <summary>
        /// Same selection and fallback as DeviceKindName, applied to the states texts. LastState
        /// reads this getter, so a change here changes LastState too.
        /// </summary>
        public string States
        {
            get
            {
                string descStates = "";
                if (userLanguage.ToLower().Contains("it"))
                {
                    descStates = states1040;

                }
                else if (userLanguage.ToLower().Contains("en"))
                {
                    descStates = states1033;
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    descStates = states1034;
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    descStates = states1036;
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    descStates = states1031;
                }

                if (descStates == "")
                {
                    descStates = states1040;
                }

                if (descStates == "")
                {
                    descStates = states1033;
                }

                if (descStates == "")
                {
                    descStates = states1034;
                }

                if (descStates == "")
                {
                    descStates = states1036;
                }

                if (descStates == "")
                {
                    descStates = states1031;
                }

                return descStates;
            }
        }

        public bool WithAlarm
        {
            get { return withAlarm; }
            set { withAlarm = value; }
        }

        public int ModbusRangeID
        {
            get { return modbusRangeID; }
        }

        /// <summary>
        /// Derived rather than stored. It is true only when readInterval is above 0, so both the
        /// constructor's clamp to 0 and a negative value set through ReadInterval read as false.
        /// </summary>
        public bool ReadIntervalState
        {
            get { return readInterval > 0; }
        }

        public string NRoom
        {
            get { return nRoom; }
        }

        public string RoomDescription
        {
            get { return roomDescription; }
        }

        /// <summary>
        /// The value alone cannot distinguish a missing limit from a limit of 0; the matching Null
        /// flag is true when the column was NULL, and the value is then 0. Value and flag have
        /// separate setters, so setting only the value leaves the flag still saying there is no
        /// limit.
        /// </summary>
        public double MinAllowedValue
        {
            get { return minAllowedValue; }
            set { minAllowedValue = value; }
        }

        public double MaxAllowedValue
        {
            get { return maxAllowedValue; }
            set { maxAllowedValue = value; }
        }

        public bool MinAllowedValueNull
        {
            get { return minAllowedValueNull; }
            set { minAllowedValueNull = value; }
        }

        public bool MaxAllowedValueNull
        {
            get { return maxAllowedValueNull; }
            set { maxAllowedValueNull = value; }
        }

        /// <summary>
        /// The Log limits use the same value-plus-flag pairing, filled from the
        /// MIN_ALLOWED_VALUE_LOG and MAX_ALLOWED_VALUE_LOG columns.
        /// </summary>
        public double MinAllowedValueLog
        {
            get { return minAllowedValueLog; }
            set { minAllowedValueLog = value; }
        }

        public double MaxAllowedValueLog
        {
            get { return maxAllowedValueLog; }
            set { maxAllowedValueLog = value; }
        }

        public bool MinAllowedValueNullLog
        {
            get { return minAllowedValueNullLog; }
            set { minAllowedValueNullLog = value; }
        }

        public bool MaxAllowedValueNullLog
        {
            get { return maxAllowedValueNullLog; }
            set { maxAllowedValueNullLog = value; }
        }

        public bool RestoreAfterReset
        {
            get { return restoreAfterReset; }
            set { restoreAfterReset = value; }
        }

        public string CounterGranularity
        {
            get { return counterGranularity; }
            set { counterGranularity = value; }
        }

        public double LogOffset
        {
            get { return logOffset; }
            set { logOffset = value; }
        }

        /// <summary>
        /// Filled from the integer COUNTER_KIND column by a plain cast, so a number with no
        /// matching enum member is stored as is. It becomes None when the column is NULL.
        /// </summary>
        public BIG.Static.Enum.AddressesCounterKind CounterKind
        {
            get { return counterKind; }
            set { counterKind = value; }
        }

        public int IdMeasureUnit
        {
            get { return idMeasureUnit; }
            set { idMeasureUnit = value; }
        }

        public string MeasureUnit
        {
            get { return measureUnit; }
            set { measureUnit = value; }
        }

        /// <summary>
        /// Backed by readIntervalModbusRangeID, which the reader constructor never sets, so it
        /// stays -1 unless assigned through this setter.
        /// </summary>
        public int ReadIntervalForModBusRangeID
        {
            get { return readIntervalModbusRangeID; }
            set { readIntervalModbusRangeID = value; }
        }
        #region variabili

        private int id;
        private int handle;
        private string address = "";
        private string instanceGUID = "";
        private string name = "";
        private string fullName = "";
        private string gatewayDescription = "";
        private string hiLevelDataFormat = "";
        private string gatewayDataFormat = "";
        private bool readOnly;
        private bool logRequired;
        private int readInterval;
        private int automaticReadInterval;
        private bool serviceRead;
        private string lastTechValue = "";
        private string lastValue = "";
        /// <summary>
        /// DateTime.MinValue remains when no timestamp was read, and LastValueDay and LastValueTime
        /// format it like any other date.
        /// </summary>
        private DateTime lastValueTimestamp = DateTime.MinValue;
        private double logValueMinChange;
        private int logSecondsElapsed;
        private double sendValueMinChange;
        private int sendSecondsElapsed;
        private bool etsImportUserLocked;
        private bool withAlarm;
        private double minAllowedValue;
        private double maxAllowedValue;
        /// <summary>
        /// The Null flags start true, so an object built with the parameterless constructor reports
        /// no minimum or maximum limit.
        /// </summary>
        private bool minAllowedValueNull = true;
        private bool maxAllowedValueNull = true;
        private double minAllowedValueLog;
        private double maxAllowedValueLog;
        private bool minAllowedValueNullLog = true;
        private bool maxAllowedValueNullLog = true;
        private bool restoreAfterReset;
        /// <summary>
        /// This default is kept when COUNTER_GRANULARITY is NULL; the string is not interpreted
        /// anywhere in this class.
        /// </summary>
        private string counterGranularity = "12345";
        private double logOffset;
        private BIG.Static.Enum.AddressesCounterKind counterKind;
        /// <summary>
        /// -1 is the value kept when ID_MEASURE_UNIT is NULL or when the parameterless constructor
        /// is used.
        /// </summary>
        private int idMeasureUnit = -1;
        private string measureUnit = "";
        private int readIntervalModbusRangeID = -1;
        private string nRoom = "";
        private string roomDescription = "";
        //labguages
        private string deviceKindName1040 = ""; private string methods1040 = ""; private string states1040 = "";
        /// <summary>
        /// There is one field per text and language suffix. The reader constructor fills the 1040
        /// set from the unsuffixed columns and every other set from columns carrying the same
        /// suffix.
        /// </summary>
        private string deviceKindName1031 = ""; private string methods1031 = ""; private string states1031 = "";
        private string deviceKindName1033 = ""; private string methods1033 = ""; private string states1033 = "";
        private string deviceKindName1034 = ""; private string methods1034 = ""; private string states1034 = "";
        private string deviceKindName1036 = ""; private string methods1036 = ""; private string states1036 = "";
        /// <summary>
        /// Set only by the reader constructor. Otherwise it stays "", which matches no language
        /// code and sends the localized getters straight to the fallback chain, starting with the
        /// 1040 texts.
        /// </summary>
        private string userLanguage = "";
        //modbus
        private int modbusRangeID = -1;
        #endregion

        /// <summary>
        /// Leaves every field at its initializer. A public parameterless constructor is what lets
        /// COM clients create this ComVisible class.
        /// </summary>
        public BIGAddress()
        {
        }

        /// <summary>
        /// Reads the current row, so the caller must already have positioned Reader with Read().
        /// Every column named below must exist in the result set, because indexing a SqlDataReader
        /// by an unknown name throws IndexOutOfRangeException. The reader is not advanced or closed
        /// here.
        /// </summary>
        public BIGAddress(string UserLanguage, ref System.Data.SqlClient.SqlDataReader Reader)
        {
            // Stored for the localized getters; see DeviceKindName for how it is matched.
            userLanguage = UserLanguage;
            // The pattern used throughout: a DBNull column leaves the field at its initializer,
            // which is "" for strings and 0 or false for the others.
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!System.DBNull.Value.Equals(Reader["HANDLE"]))
                handle = Convert.ToInt32(Reader["HANDLE"]);
            if (!System.DBNull.Value.Equals(Reader["ADDRESS"]))
                address = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"]));
            if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                instanceGUID = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["INSTANCEGUID"]));
            if (!System.DBNull.Value.Equals(Reader["DESCRIPTION"]))
                gatewayDescription = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
            if (!System.DBNull.Value.Equals(Reader["NAME"]))
                name = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
            if (!System.DBNull.Value.Equals(Reader["FULL_NAME"]))
                fullName = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["FULL_NAME"]));
            if (!System.DBNull.Value.Equals(Reader["HILEVELDATAFORMAT"]))
                hiLevelDataFormat = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["HILEVELDATAFORMAT"]));
            if (!System.DBNull.Value.Equals(Reader["GATEWAYDATAFORMAT"]))
                gatewayDataFormat = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["GATEWAYDATAFORMAT"]));
            // Flags are converted from the column's string form through GetBoolFromObjectValue
            // rather than cast directly.
            if (!System.DBNull.Value.Equals(Reader["READONLY"]))
                readOnly = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["READONLY"].ToString());
            if (!System.DBNull.Value.Equals(Reader["LOGREQUIRED"]))
                logRequired = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["LOGREQUIRED"].ToString());
            if (!System.DBNull.Value.Equals(Reader["READINTERVAL"]))
                readInterval = Convert.ToInt32(Reader["READINTERVAL"]);
            // The clamp runs after the read, so a stored -5 becomes 0, which ReadIntervalState
            // reports as false.
            if (readInterval < 0)
                readInterval = 0;
            if (!System.DBNull.Value.Equals(Reader["AUTOMATIC_READINTERVAL"]))
                automaticReadInterval = Convert.ToInt32(Reader["AUTOMATIC_READINTERVAL"]);
            if (automaticReadInterval < 0)
                automaticReadInterval = 0;
            if (!System.DBNull.Value.Equals(Reader["SERVICEREAD"]))
                serviceRead = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["SERVICEREAD"].ToString());
            // The USER_LOCKED column feeds ETSImportUserLocked, so the column and property names
            // differ.
            if (!System.DBNull.Value.Equals(Reader["USER_LOCKED"]))
                etsImportUserLocked = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["USER_LOCKED"].ToString());
            if (!DBNull.Value.Equals(Reader["LASTVALUE"]))
                this.lastValue = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["LASTVALUE"]));
            if (!DBNull.Value.Equals(Reader["LASTTECHVALUE"]))
                this.lastTechValue = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["LASTTECHVALUE"]));
            // ITCultureInfo supplies the format provider that is used if the column comes back as
            // text.
            if (!DBNull.Value.Equals(Reader["LASTVALUE_TIMESTAMP"]))
                this.lastValueTimestamp = Convert.ToDateTime(Reader["LASTVALUE_TIMESTAMP"], Static.BIG.ITCultureInfo());
            // Floating-point columns go through SQLToFloat on their string form.
            if (!System.DBNull.Value.Equals(Reader["LOG_ON_VALUE_MIN_CHANGE"]))
                logValueMinChange = BIG.Static.Conversion.SQLToFloat(Reader["LOG_ON_VALUE_MIN_CHANGE"].ToString());
            if (!System.DBNull.Value.Equals(Reader["LOG_ON_SECONDS_ELAPSED"]))
                logSecondsElapsed = Convert.ToInt32(Reader["LOG_ON_SECONDS_ELAPSED"]);
            if (!System.DBNull.Value.Equals(Reader["SEND_ON_VALUE_MIN_CHANGE"]))
                sendValueMinChange = BIG.Static.Conversion.SQLToFloat(Reader["SEND_ON_VALUE_MIN_CHANGE"].ToString());
            if (!System.DBNull.Value.Equals(Reader["SEND_ON_SECONDS_ELAPSED"]))
                sendSecondsElapsed = Convert.ToInt32(Reader["SEND_ON_SECONDS_ELAPSED"]);
            if (!System.DBNull.Value.Equals(Reader["MODBUS_RANGE_ID"]))
                modbusRangeID = Convert.ToInt32(Reader["MODBUS_RANGE_ID"]);
            // withAlarm becomes true only for an ID_ALARM above 0. NULL, 0 or a negative id leave
            // it false.
            if (!System.DBNull.Value.Equals(Reader["ID_ALARM"]))
                if (Convert.ToInt32(Reader["ID_ALARM"]) > 0)
                    withAlarm = true;
            #region Language
            //Italian
            if (!System.DBNull.Value.Equals(Reader["DEVICEKIND_NAME"]))
                deviceKindName1040 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DEVICEKIND_NAME"]));
            // The unsuffixed DEVICEKIND_NAME, METHODS and STATES columns fill the 1040 fields,
            // which are the first stop of every fallback chain.
            if (!System.DBNull.Value.Equals(Reader["METHODS"]))
                methods1040 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["METHODS"]));
            if (!System.DBNull.Value.Equals(Reader["STATES"]))
                states1040 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["STATES"]));
            //German
            if (!System.DBNull.Value.Equals(Reader["DEVICEKIND_NAME_1031"]))
                deviceKindName1031 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DEVICEKIND_NAME_1031"]));
            if (!System.DBNull.Value.Equals(Reader["METHODS_1031"]))
                methods1031 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1031"]));
            if (!System.DBNull.Value.Equals(Reader["STATES_1031"]))
                states1031 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["STATES_1031"]));
            //English
            if (!System.DBNull.Value.Equals(Reader["DEVICEKIND_NAME_1033"]))
                deviceKindName1033 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DEVICEKIND_NAME_1033"]));
            if (!System.DBNull.Value.Equals(Reader["METHODS_1033"]))
                methods1033 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1033"]));
            if (!System.DBNull.Value.Equals(Reader["STATES_1033"]))
                states1033 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["STATES_1033"]));
            //Español
            if (!System.DBNull.Value.Equals(Reader["DEVICEKIND_NAME_1034"]))
                deviceKindName1034 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DEVICEKIND_NAME_1034"]));
            if (!System.DBNull.Value.Equals(Reader["METHODS_1034"]))
                methods1034 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1034"]));
            if (!System.DBNull.Value.Equals(Reader["STATES_1034"]))
                states1034 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["STATES_1034"]));
            //Français
            if (!System.DBNull.Value.Equals(Reader["DEVICEKIND_NAME_1036"]))
                deviceKindName1036 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DEVICEKIND_NAME_1036"]));
            if (!System.DBNull.Value.Equals(Reader["METHODS_1036"]))
                methods1036 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1036"]));
            if (!System.DBNull.Value.Equals(Reader["STATES_1036"]))
                states1036 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["STATES_1036"]));
            #endregion

            if (!System.DBNull.Value.Equals(Reader["N_ROOM"]))
                nRoom = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["N_ROOM"]));

            // CUSTOM_DESCRIPTION fills RoomDescription.
            if (!System.DBNull.Value.Equals(Reader["CUSTOM_DESCRIPTION"]))
                roomDescription = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["CUSTOM_DESCRIPTION"]));

            if (!System.DBNull.Value.Equals(Reader["LOG_OFFSET"]))
                logOffset = BIG.Static.Conversion.SQLToFloat(Reader["LOG_OFFSET"].ToString());

            // Unlike the fields above, both branches assign here. A value clears the Null flag,
            // while NULL sets the value to 0 and the flag to true. Example: a NULL
            // MAX_ALLOWED_VALUE gives MaxAllowedValue 0 with MaxAllowedValueNull true, which stays
            // distinguishable from an explicit limit of 0.
            if (!System.DBNull.Value.Equals(Reader["MAX_ALLOWED_VALUE"]))
            {
                maxAllowedValue = BIG.Static.Conversion.SQLToFloat(Reader["MAX_ALLOWED_VALUE"].ToString());
                maxAllowedValueNull = false;
            }
            else
            {
                maxAllowedValue = 0;
                maxAllowedValueNull = true;
            }

            if (!System.DBNull.Value.Equals(Reader["MIN_ALLOWED_VALUE"]))
            {
                minAllowedValue = BIG.Static.Conversion.SQLToFloat(Reader["MIN_ALLOWED_VALUE"].ToString());
                minAllowedValueNull = false;
            }
            else
            {
                minAllowedValue = 0;
                minAllowedValueNull = true;
            }

            if (!System.DBNull.Value.Equals(Reader["MAX_ALLOWED_VALUE_LOG"]))
            {
                maxAllowedValueLog = BIG.Static.Conversion.SQLToFloat(Reader["MAX_ALLOWED_VALUE_LOG"].ToString());
                maxAllowedValueNullLog = false;
            }
            else
            {
                maxAllowedValueLog = 0;
                maxAllowedValueNullLog = true;
            }

            if (!System.DBNull.Value.Equals(Reader["MIN_ALLOWED_VALUE_LOG"]))
            {
                minAllowedValueLog = BIG.Static.Conversion.SQLToFloat(Reader["MIN_ALLOWED_VALUE_LOG"].ToString());
                minAllowedValueNullLog = false;
            }
            else
            {
                minAllowedValueLog = 0;
                minAllowedValueNullLog = true;
            }

            // NULL is mapped explicitly to None instead of relying on the enum's default.
            if (!System.DBNull.Value.Equals(Reader["COUNTER_KIND"]))
            {
                counterKind = (BIG.Static.Enum.AddressesCounterKind)Convert.ToInt32(Reader["COUNTER_KIND"]);
            }
            else
            {
                counterKind = BIG.Static.Enum.AddressesCounterKind.None;
            }

            // Stays -1 when NULL, matching the field initializer.
            if (!System.DBNull.Value.Equals(Reader["ID_MEASURE_UNIT"]))
            {
                idMeasureUnit = Convert.ToInt32(Reader["ID_MEASURE_UNIT"]);
            }

            if (!System.DBNull.Value.Equals(Reader["MEASURE_UNIT"]))
            {
                measureUnit = BIG.Static.Conversion.SQLToStr(Reader["MEASURE_UNIT"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["RESTORE_AFTER_RESET"]))
            {
                restoreAfterReset = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["RESTORE_AFTER_RESET"].ToString());                
            }

            // Stored as the raw column string without SQLToStr, unlike the other text columns;
            // NULL keeps the default.
            if (!System.DBNull.Value.Equals(Reader["COUNTER_GRANULARITY"]))
            {
                counterGranularity = Reader["COUNTER_GRANULARITY"].ToString();
            }
        }
    }
}

/*
 * Wraps one row of an address query as a COM-visible object that exposes the address's identity,
 * last value, room data and the localized lists of states and commands a client can show or run on
 * it. The reader constructor copies columns from an open SqlDataReader. It then builds the state
 * list from pipe-separated "Name=Value" strings held per language, and queries DEVICE_KINDS for
 * the matching method strings. Both lists are rebuilt whenever UserLanguage is assigned, and the
 * method list is reloaded lazily by MethodsCount, Method and GetMethodByValue while methodsLoaded
 * is false. BIGMethod and BIGState are the list items those lookups return, and BIGDevice is a
 * separate reader-filled record for one device row.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using BIG.Static;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// The parameterless constructor leaves every field at its initializer, with empty lists and no
    /// connection string. Only the reader constructor fills the fields and builds both lists.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGCustomInterfaceAddress : IBIGCustomInterfaceAddress
    {
        //#############################   CLASS PROPERY    ###########################
        private int id = 0;
        public int ID
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// InstanceGUID and Address together are the key LoadMethod uses to find this address's
        /// device kind, so both must hold their final values before any method list is built.
        /// </summary>
        private string instanceGUID = "";
        public string InstanceGUID
        {
            get
            {
                return instanceGUID;
            }
        }

        private string address = "";
        public string Address
        {
            get
            {
                return address;
            }
        }

        private string name = "";
        /// <summary>
        /// Name of the Address
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        private string fullName = "";
        /// <summary>
        /// Full name of the Address(With Device Kind prefix)
        /// </summary>
        public string FullName
        {
            get
            {
                return fullName;
            }
        }

        /// <summary>
        /// LoadStates and LoadMethod compare this value to "BOOLEAN" exactly and case-sensitively
        /// before adding On/Off states and the Switch method. LastState instead looks for "FLOAT"
        /// or "INTEGER" anywhere in the upper-cased text.
        /// </summary>
        private string hiLevelDataFormat = "";
        /// <summary>
        /// Data format in wich show address value: BOOL, INTEGER, FLOAT, COUNTER, STRING 
        /// </summary>
        public string HiLevelDataFormat
        {
            get
            {
                return hiLevelDataFormat;
            }
        }

        /// <summary>
        /// Raw last value as read or written. LastValue returns it unchanged, and LastState derives
        /// its text from it on every read.
        /// </summary>
        private string _value = "";
        private string lastValueTimeStamp = "";
        private string quality = "";
        private string nRoom = "";
        private string roomDescription = "";
        private string translatedNRoom = "";
        private string translatedRoomDescription = "";
        private string measureUnit = "";

        /// <summary>
        /// Id Image associate to state
        /// Need to be initialize with SetImageStateByValue
        /// </summary>
        int idNormalImage = -1;
        /// <summary>
        /// Nothing in this class assigns it apart from the setter. SetImageStateByValue writes
        /// IDImage on a BIGState, not this property, so -1 here means no caller has set it.
        /// </summary>
        public int IDNormalImage
        {
            get
            {
                return idNormalImage;
            }
            set
            {
                idNormalImage = value;
            }
        }

        /// <summary>
        /// Both bounds start at -1 and keep that value when their column is null, so -1 on its own
        /// is not a real limit. The matching MinAllowedValueNull or MaxAllowedValueNull flag tells
        /// whether the bound was absent.
        /// </summary>
        private double minAllowedValue = -1;
        private double maxAllowedValue = -1;

        bool minAllowedValueNull = false;
        public bool MinAllowedValueNull
        {
            get
            {
                return minAllowedValueNull;
            }
            set
            {
                minAllowedValueNull = value;
            }
        }

        public double MinAllowedValue
        {
            get
            {
                return minAllowedValue;
            }
            set
            {
                minAllowedValue= value;
            }
        }

        bool maxAllowedValueNull = false;
        public bool MaxAllowedValueNull
        {
            get
            {
                return maxAllowedValueNull;
            }
            set
            {
                maxAllowedValueNull = value;
            }
        }

        public double MaxAllowedValue
        {
            get
            {
                return maxAllowedValue;
            }
            set
            {
                maxAllowedValue = value;
            }
        }

        private string referenceUserValue = "";
        /// <summary>
        /// Used for alignment with converter SNMP
        /// </summary>
        public string ReferenceUserValue
        {
            get
            {
                return referenceUserValue;
            }
            set
            {
                referenceUserValue = value;
            }
        }

        private string userOffsetLower = "";
        /// <summary>
        /// used for alignment with converter SNMP
        /// </summary>
        public string UserOffsetLower
        {
            get
            {
                return userOffsetLower;
            }
            set
            {
                userOffsetLower = value;
            }
        }

        private string userOffsetGreater = "";
        /// <summary>
        /// Used for alignment with converter SNMP
        /// </summary>
        public string UserOffsetGreater
        {
            get
            {
                return userOffsetGreater;
            }
            set
            {
                userOffsetGreater = value;
            }
        }

        /// <summary>
        /// Value of read operation  o last write operation
        /// formatted as string in we tried to translate from the associated state
        /// Es. if real value is 1 an state on from the list is setted we return on
        /// if none state have >= 0 we return a value like On (= 1) 
        /// </summary>
        public string LastState
        {
            get
            {
                // Starts from the name Static.BIG.GetStateNameByValue gives for the raw value and
                // the current language's state string. For float formats, and for integer formats
                // whose value contains a dot, that name is replaced by the raw value with '.'
                // swapped for cc's decimal separator. Example: format FLOAT with value "21.5"
                // gives "21,5" when cc is it-IT and "21.5" when cc is en-US.
                string _LastState = Static.BIG.GetStateNameByValue(States, _value, false);
                if (hiLevelDataFormat.ToUpper().Contains("FLOAT") || (hiLevelDataFormat.ToUpper().Contains("INTEGER") && _value.Contains(".")))
                {
                    // A blank value keeps the state name instead of producing an empty number.
                    if (_value != null && _value.Trim() != "")
                    {
                        _LastState = _value.Replace(".", cc.NumberFormat.NumberDecimalSeparator);
                    }
                }
                return _LastState;
            }
        }

        /// <summary>
        /// Return number of states associated with address
        /// </summary>
        public int StatesCount
        {
            get
            {
                // After LoadStates has run, the list always holds at least the catch-all "Value"
                // entry, so the count is 1 or more. With the parameterless constructor and no
                // UserLanguage assignment it is 0.
                return states.Count();
            }
        }

        /// <summary>
        /// Return state at index
        /// </summary>
        public BIGState State(int Index)
        {
            // The index goes straight to the list indexer, so anything outside 0 to StatesCount-1
            // throws ArgumentOutOfRangeException. Method, by contrast, returns null past the end.
            return states[Index];
        }

        private string userLanguage = "";
        /// <summary>
        /// Get/Set user language
        /// </summary>
        public string UserLanguage
        {
            get
            {
                return userLanguage;
            }
            set
            {
                // Any assignment, even of the same value, rebuilds the state list and runs a new
                // database query for methods. The field has to be set first because LoadStates and
                // LoadMethod pick their strings through States and MethodsString, which read
                // userLanguage.
                userLanguage = value;
                //Re-async State List by User language
                LoadStates();
                //Re-async method List by User language
                LoadMethod();
                //Re-async language
                if (userLanguage == "en")
                {
                    // Only the exact codes "en" and "es" pick another culture. Any other value,
                    // including "fr", "de" or "en-US", formats numbers as it-IT, even though
                    // States matches languages by substring.
                    cc = new CultureInfo("en-US", false);
                }
                else if (userLanguage == "es")
                {
                    cc = new CultureInfo("es-ES", false);
                }
                else
                {
                    cc = new CultureInfo("it-IT", false);
                }
            }
        }

        /// <summary>
        /// Get/Set Last readed value
        /// </summary>
        public string LastValue
        {
            get
            {
                return _value;
            }
            set
            {
                // Writing a value refreshes nothing else. LastState reflects it on its next read,
                // while LastValueTimestamp and Quality keep their previous contents.
                _value = value;
            }
        }

        private string lastTechValue = "";
        /// <summary>
        /// Get/Set Last readed tech value
        /// </summary>
        public string LastTechValue
        {
            get
            {
                return lastTechValue;
            }
            set
            {
                lastTechValue = value;
            }
        }

        /// <summary>
        /// Last Value TimeStamp
        /// </summary>
        public string LastValueTimestamp
        {
            get
            {
                return lastValueTimeStamp;
            }
            set
            {
                lastValueTimeStamp = value;
            }
        }

        /// <summary>
        /// Quality associated to last readed value
        /// </summary>
        public string Quality
        {
            get
            {
                return quality;
            }
        }

        public string NRoom
        {
            get
            {
                return nRoom;
            }
            set
            {
                nRoom = value;
            }
        }

        public string RoomDescription
        {
            get
            {
                return roomDescription;
            }
        }

        public string TranslatedNRoom
        {
            get
            {
                return translatedNRoom;
            }
            set
            {
                translatedNRoom = value;
            }
        }

        public string TranslatedRoomDescription
        {
            get
            {
                return translatedRoomDescription;
            }
        }


        public string MeasureUnit
        {
            get
            {
                return measureUnit;
            }
        }

        private string melvetoProperty = "";
        /// <summary>
        /// Get/Set customer property value
        /// </summary>
        public string MelvetoProperty
        {
            get
            {
                return melvetoProperty;
            }
            set
            {
                melvetoProperty = value;
            }
        }

        /// <summary>
        /// Filled only by the reader constructor when LoadProperty is true, with at most one entry
        /// per constructed row. The setter replaces the whole list.
        /// </summary>
        List<UserAddressDeviceRoomProperty> deviceRoomProperty = new List<UserAddressDeviceRoomProperty>();

        /// <summary>
        /// Get/Set List of custom client proerty
        /// </summary>
        public List<UserAddressDeviceRoomProperty> DeviceRoomProperty
        {
            get
            {
                return deviceRoomProperty;
            }
            set
            {
                deviceRoomProperty = value;
            }
        }


        int idDeviceKind = 0;
        public int IDDeviceKind
        {
            get
            {
                return idDeviceKind;
            }
            set
            {
                idDeviceKind = value;
            }
        }


        List<BIGState> states = new List<BIGState>();
        private string defaultStates = "";
        private string states1031 = "";
        private string states1033 = "";
        private string states1034 = "";
        private string states1036 = "";

        /// <summary>
        /// Get string with state list for actual user language
        /// </summary>
        public string States
        {
            get
            {
                // Selection order is: the string for the user's language, matched as a substring
                // of the lower-cased code, then defaultStates, then the first non-empty of the
                // "en", "es", "fr" and "de" strings in that order. Example: userLanguage "fr" with
                // an empty French string and an empty default falls through to the "en" string.
                // The result is empty only when all five strings are empty.
                string _States = "";

                //Get the right state value
                if (userLanguage != null)
                {
                    // The checks run in this order, so a code containing both "en" and "es" takes
                    // the "en" string.
                    if (userLanguage.ToLower().Contains("en"))
                    {
                        _States = states1033;
                    }
                    else if (userLanguage.ToLower().Contains("es"))
                    {
                        _States = states1034;
                    }
                    else if (userLanguage.ToLower().Contains("fr"))
                    {
                        _States = states1036;
                    }
                    else if (userLanguage.ToLower().Contains("de"))
                    {
                        _States = states1031;
                    }
                }

                //if I havent get a string try with default
                if (_States == "")
                {
                    _States = defaultStates;
                }

                if (_States == "")
                {
                    _States = states1033;
                }
                if (_States == "")
                {
                    _States = states1034;
                }
                if (_States == "")
                {
                    _States = states1036;
                }
                if (_States == "")
                {
                    _States = states1031;
                }

                return _States;
            }
        }

        /// <summary>
        /// Load States
        /// </summary>
        private void LoadStates()
        {
            // BooleanState records whether the parsed list already has a state valued "1" or "0".
            // The built-in On/Off pair is added only when neither value exists.
            bool BooleanState = false;
            //-----------------FILL STATES----------------//
            if (states != null)
            {
                states.Clear();
            }
            // A new list replaces the old one. Any IDImage set through SetImageStateByValue is
            // lost whenever states are reloaded, for example on a UserLanguage assignment.
            states = new List<BIGState>();

            if (States != "")
            {
                // Each "|"-separated entry must contain exactly one '='. Entries such as "Open",
                // "a=b=c" or the empty segment before a leading '|' are skipped. Example:
                // "Open=1|Closed=0" yields Open with value 1 and Closed with value 0.
                foreach (string stateSet in States.Split('|'))
                {
                    if (stateSet.Split('=').Length == 2)
                    {
                        BIGState State = new BIGState();
                        State.Name = stateSet.Split('=')[0];
                        State.Value = stateSet.Split('=')[1];
                        states.Add(State);

                        //Check if states contains yet On and Off fro boolean state
                        if (HiLevelDataFormat == "BOOLEAN")
                        {
                            if (State.Value == "1" || State.Value == "0")
                            {
                                BooleanState = true;
                            }
                        }
                    }
                }
            }

            // The empty-valued "Value" entry is always appended after the parsed states, and
            // GetStateByValue falls back to it when nothing matches.
            BIGState Value = new BIGState();
            Value.Name = "Value";
            Value.Value = "";
            states.Add(Value);

            //If state was BOOLEAN type add state else
            if (HiLevelDataFormat == "BOOLEAN" && !BooleanState)
            {
                //ASSIGN BOOLEAN METHODS
                BIGState On = new BIGState();
                On.Name = "On";
                On.Value = "1";
                states.Add(On);

                BIGState Off = new BIGState();
                Off.Name = "Off";
                Off.Value = "0";
                states.Add(Off);

                // The pair is also appended to the four language strings but not to defaultStates.
                // When one of those language strings is the selected one, a later reload parses
                // On=1 and Off=0 from it, BooleanState becomes true, and the pair is not added to
                // the list a second time.
                states1031 = states1031 + "|On=1|Off=0";
                states1033 = states1033 + "|On=1|Off=0";
                states1034 = states1034 + "|On=1|Off=0";
                states1036 = states1036 + "|On=1|Off=0";
            }
        }

        /// <summary>
        /// Return state object inside State collection by Addres value
        /// </summary>
        public BIGState GetStateByValue(string value)
        {
            // Returns the first state whose Value equals the argument exactly (ordinal,
            // case-sensitive). Otherwise it returns the last state with an empty Value, normally
            // the "Value" entry. Example: with Open=1, Closed=0 and Value="", the argument "7"
            // returns the Value state and "1" returns Open. An empty list gives null.
            BIGState retState = null;
            for (int i = 0; i < states.Count; i++)
            {
                //Get the userEvent state(if is)
                if (states[i].Value == "")
                {
                    retState = states[i];
                }
                if (states[i].Value == value)
                {
                    return states[i];
                }
            }
            return retState;
        }

        /// <summary>
        /// Only LoadMethod rebuilds this list. methodsLoaded tells the lazy accessors whether the
        /// last load completed.
        /// </summary>
        List<BIGMethod> methods = new List<BIGMethod>();
        private string defaultMethods = "";
        private string methods1031 = "";
        private string methods1033 = "";
        private string methods1034 = "";
        private string methods1036 = "";


        /// <summary>
        /// Return string with all method for actual user language
        /// </summary>
        public string MethodsString
        {
            get
            {
                // Uses the same fallback order as States but reads userLanguage without a null
                // check, so a null language throws NullReferenceException. Inside LoadMethod that
                // exception is caught and leaves methodsLoaded false.
                string _MethodsString = "";

                //Recupero la stringa dei metodi nella lingua utente
                if (userLanguage.ToLower().Contains("en"))
                {
                    _MethodsString = methods1033;
                }
                else if (userLanguage.ToLower().Contains("es"))
                {
                    _MethodsString = methods1034;
                }
                else if (userLanguage.ToLower().Contains("fr"))
                {
                    _MethodsString = methods1036;
                }
                else if (userLanguage.ToLower().Contains("de"))
                {
                    _MethodsString = methods1031;
                }

                //Se non ho recuperato nulla cerco con la stringa standard
                if (_MethodsString == "")
                {
                    _MethodsString = defaultMethods;
                }

                //Se non l'ho recuperato nemmeno cosi prendo qualsiasi lingua
                if (_MethodsString == "")
                {
                    _MethodsString = methods1033;
                }
                if (_MethodsString == "")
                {
                    _MethodsString = methods1034;
                }
                if (_MethodsString == "")
                {
                    _MethodsString = methods1036;
                }
                if (_MethodsString == "")
                {
                    _MethodsString = methods1031;
                }

                return _MethodsString;
            }
        }

        /// <summary>
        /// These expose the raw per-language method strings as last read by LoadMethod. Methods1040
        /// returns the default METHODS column rather than a separate language field.
        /// </summary>
        public string Methods1033
        {
            get
            {
                return methods1033;
            }
        }

        public string Methods1031
        {
            get
            {
                return methods1031;
            }
        }

        public string Methods1034
        {
            get
            {
                return methods1034;
            }
        }

        public string Methods1036
        {
            get
            {
                return methods1036;
            }
        }

        public string Methods1040
        {
            get
            {
                return defaultMethods;
            }
        }

        bool isAVariable = false;
        public bool IsAVariable
        {
            get
            {
                return isAVariable;
            }
        }

        /// <summary>
        /// Loaded from the READONLY column through Conversion.GetBoolFromObjectValue. A null column
        /// leaves it false.
        /// </summary>
        bool readOnly = false;
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                readOnly = value;
            }
        }

        /// <summary>
        /// True only after LoadMethod finished without an exception, including when the query
        /// matched no rows. After a failure it is false, so each lazy accessor retries the query on
        /// its next call.
        /// </summary>
        bool methodsLoaded = false;
        /// <summary>
        /// Return if method list is already loaded(used from winserviceproxy for delayer address loading)
        /// </summary>
        public bool MethodsLoaded
        {
            get
            {
                return methodsLoaded;
            }
        }

        /// <summary>
        /// Return count of methods available for this address
        /// </summary>
        public int MethodsCount
        {
            get
            {
                if (!methodsLoaded)
                {
                    LoadMethod();
                }
                return methods.Count;
            }
        }

        /// <summary>
        /// Return BIGmethod object by index
        /// </summary>
        public BIGMethod Method(int index)
        {
            if (!methodsLoaded)
            {
                LoadMethod();
            }
            // A negative index still reaches the list indexer and throws, while indexes at or past
            // the end return null.
            if (index < methods.Count)
            {
                return methods[index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Set IDNormalImage to State
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="IDImage"></param>
        public void SetImageStateByValue(string Value, int IDImage)
        {           
            //Associate normal State image
            if (GetStateByValue(Value) != null)
            {
                // Because GetStateByValue falls back to the empty-valued state, an unknown value
                // assigns the image to the "Value" entry rather than doing nothing. The list does
                // not change between the two lookups, so both return the same object.
                GetStateByValue(Value).IDImage = IDImage;
            }
        }

        /// <summary>
        /// Starts as the neutral "it" culture and is replaced by en-US, es-ES or it-IT once a
        /// language is applied by the constructor or UserLanguage. LastState uses its decimal
        /// separator.
        /// </summary>
        CultureInfo cc = new CultureInfo("it", false);
        int DecimalDigits;
        /// <summary>
        /// Empty until the reader constructor runs. LoadMethod and ExecuteQueryRequest open a new
        /// connection from it on every call.
        /// </summary>
        string connectionString = "";
        /// <summary>
        /// Internal read Methods list for address by HiLevelDataFormat 
        /// </summary>
        private void LoadMethod()
        {
            // These flags record which built-in method names appeared in the parsed string, so
            // only the missing built-ins are appended afterwards.
            bool readed = false;
            bool switchMethod = false;
            bool writed = false;
            bool noAction = false;
            bool popup = false;

            if (methods != null)
            {
                methods.Clear();
            }
            // The list is emptied before the query runs. If loading fails, the previous methods
            // are gone and the list keeps whatever was added before the exception.
            methods = new List<BIGMethod>();
            SqlConnection csql = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader Reader = null;


            //Read parameter of address
            csql.ConnectionString = connectionString;
            cmd = new SqlCommand();
            cmd.Connection = csql;
            cmd.CommandType = CommandType.Text;
            try
            {
                csql.Open();
                // The device-kind method strings are reached through the address row matched by
                // instance GUID and address. Both are passed as parameters, with null turned into
                // an empty string.
                cmd.CommandText = "SELECT METHODS, METHODS_1031, METHODS_1033, METHODS_1034, METHODS_1036 " +
                                    " FROM DEVICE_KINDS " +
                                    " INNER JOIN ADDRESSES ON ADDRESSES.ID_DEVICE_KIND = DEVICE_KINDS.ID " +
                                    " WHERE ADDRESSES.INSTANCEGUID = @INSTANCEGUID " +
                                    "AND ADDRESSES.ADDRESS = @ADDRESS";
                cmd.Parameters.AddWithValue("@INSTANCEGUID", instanceGUID ?? "");
                cmd.Parameters.AddWithValue("@ADDRESS", address ?? "");
                Reader = cmd.ExecuteReader();
                // When no row matches, nothing is added, not even the built-ins, yet methodsLoaded
                // still becomes true. MethodsCount is then 0 and later calls do not retry.
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        //Retrive default methods
                        if (!DBNull.Value.Equals(Reader["METHODS"]))
                        {
                            // A column overwrites its field only when it is not null. A null
                            // column keeps whatever the field held before, including text from an
                            // earlier load.
                            defaultMethods = Conversion.SQLToStr(Convert.ToString(Reader["METHODS"]));
                        }
                        if (!DBNull.Value.Equals(Reader["METHODS_1031"]))
                        {
                            methods1031 = Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1031"]));
                        }
                        if (!DBNull.Value.Equals(Reader["METHODS_1033"]))
                        {
                            methods1033 = Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1033"]));
                        }
                        if (!DBNull.Value.Equals(Reader["METHODS_1034"]))
                        {
                            methods1034 = Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1034"]));
                        }
                        if (!DBNull.Value.Equals(Reader["METHODS_1036"]))
                        {
                            methods1036 = Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1036"]));
                        }

                        //ADD METHODS WITH RIGHT LANGUAGE
                        string[] Methodss = MethodsString.Split('|');
                        // Every "|" segment becomes a method named by the text before the first
                        // '='. With a value, Value is the text between the first and second '='
                        // ("Open=#1" gives Open/#1, "a=b=c" gives a/b), and Kind stays NotSetted.
                        // Without '=', the entry is a Write-kind method with an empty value; it
                        // asks the user for input and suppresses the built-in Write. Example:
                        // "Up=#1|Set|Read=#READ" yields Up, Set as a Write, and Read.
                        for (int i = 0; i < Methodss.Length; i++)
                        {
                            //set switch  name to methods without has that, metodos solo con nome
                            string[] values = Methodss[i].Split('=');
                            BIGMethod Method = new BIGMethod();
                            Method.Name = values[0];
                            if (values.Length > 1)
                            {
                                Method.Value = Methodss[i].Split('=')[1];
                            }
                            else
                            {
                                writed = true;
                                Method.Kind = Static.Enum.MethodKind.Write;
                            }
                            //Check existence of specify methods
                            switch (Method.Name)
                            {
                                // Names match exactly and case-sensitively, so "read" or "No
                                // Action" in the data do not suppress the built-in Read or No
                                // action.
                                case "Switch":
                                    switchMethod = true;
                                    break;
                                case "Write":
                                    writed = true;
                                    break;
                                case "Read":
                                    readed = true;
                                    break;
                                case "No action":
                                    noAction = true;
                                    break;
                                case "Popup":
                                    popup = true;
                                    break;
                            }

                            // Only methods parsed from the database are marked ReadedFromDB; the
                            // built-ins appended below keep false.
                            Method.ReadedFromDB = true;
                            methods.Add(Method);
                        }

                        //SET DEPRECATED METHOD CODE OLD PART
                        BIGMethod NewMethod = null;
                        //BOOLEAN FORMAT ADD SWITCH (toggle) value
                        if (!switchMethod && hiLevelDataFormat == "BOOLEAN")
                        {
                            // The toggle is added for BOOLEAN addresses only. Its Kind stays
                            // NotSetted, and its value "VALUE NOT" is non-empty, so AskForValue is
                            // false for it.
                            NewMethod = new BIGMethod();
                            NewMethod.Name = "Switch";
                            NewMethod.Value = "VALUE NOT";

                            methods.Add(NewMethod);
                        }

                        if (!writed)
                        {
                            // The generic Write has an empty value, so AskForValue is true for it,
                            // and GetMethodByValue returns it when no value matches.
                            NewMethod = new BIGMethod();
                            NewMethod.Name = "Write";
                            NewMethod.Kind = Static.Enum.MethodKind.Write;

                            methods.Add(NewMethod);
                        }
                        //ALL FORMAT ADD READ METHOD
                        if (!readed)
                        {
                            // Read, No action and Popup get fixed marker values and their own
                            // kinds, so none of them asks for a value.
                            NewMethod = new BIGMethod();
                            NewMethod.Name = "Read";
                            NewMethod.Value = "#READ";
                            NewMethod.Kind = Static.Enum.MethodKind.Read;

                            methods.Add(NewMethod);
                        }
                        //ADD NO ACTION METHOD
                        if (!noAction)
                        {
                            NewMethod = new BIGMethod();
                            NewMethod.Name = "No action";
                            NewMethod.Value = "#NOACTIONS";
                            NewMethod.Kind = Static.Enum.MethodKind.NoAction;

                            methods.Add(NewMethod);
                        }
                        //ADD POPUP
                        if (!popup)
                        {
                            NewMethod = new BIGMethod();
                            NewMethod.Name = "Popup";
                            NewMethod.Value = "#POPUP";
                            NewMethod.Kind = Static.Enum.MethodKind.Popup;

                            methods.Add(NewMethod);
                        }
                    }
                }
                Reader.Close();

                csql.Close();
                // Reaching this point means opening, querying and parsing all completed. Any
                // exception skips it and is swallowed by the catch below.
                methodsLoaded = true;
            }
            catch (Exception)
            {
                // The exception is dropped, so callers see only methodsLoaded false and a possibly
                // partial list.
                methodsLoaded = false;
            }
            finally
            {
                // Reader and connection are closed on every path; calling Close on an already
                // closed SqlConnection has no effect.
                if (Reader != null)
                {
                    if (!Reader.IsClosed)
                    {
                        Reader.Close();
                    }
                }
                if (csql != null)
                {
                    csql.Close();
                }
            }
        }

        /// <summary>
        /// Get method object rappresentain Sent value
        /// </summary>
        public BIGMethod GetMethodByValue(string Value)
        {
            //Lazy loading
            if (!methodsLoaded)
            {
                LoadMethod();
            }

            // Returns the first method whose Value equals the argument. Otherwise it returns the
            // last Write-kind method seen, or null if there is none. Example: with Set (Write,
            // ""), Read (#READ) and Write (Write, ""), the argument "42" returns the built-in
            // Write and "#READ" returns Read.
            BIGMethod retMethod = null;
            for (int i = 0; i < methods.Count; i++)
            {
                if (methods[i].Value == Value)
                {
                    return methods[i];
                }
                //Set generic write method(useful for popup field for example)
                if (methods[i].Kind == Static.Enum.MethodKind.Write)
                {
                    retMethod = methods[i];
                }
            }

            return retMethod;
        }

        /// <summary>
        /// Initialize empty object for use in COM ( that need a deafult empty constructor )
        /// </summary>
        public BIGCustomInterfaceAddress()
        {

        }

        /// <summary>
        /// Inizilize and fill object as character object
        /// </summary>
        /// <param name="UserLanguageIn">Language used in client rappresentation( default "it" )</param>
        /// <param name="ConnectionString">SQL Connection string for db</param>
        /// <param name="Reader">Actual Sql reader object</param>
        public BIGCustomInterfaceAddress(string UserLanguageIn, string ConnectionString, ref SqlDataReader Reader, bool LoadProperty = false)
        {
            // Fields are copied from the reader's current row, which the caller must already have
            // positioned with Read. Every listed column must exist in the result set, because the
            // SqlDataReader name indexer throws IndexOutOfRangeException for an unknown column.
            // The language goes into the field, not the property, so each list is built once below
            // rather than through the setter.
            userLanguage = UserLanguageIn;
            connectionString = ConnectionString;

            if (!DBNull.Value.Equals(Reader["ID"]))
            {
                id = Convert.ToInt32(Reader["ID"]);
            }
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
            {
                instanceGUID = Conversion.SQLToStr(Convert.ToString(Reader["INSTANCEGUID"]));
            }
            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
            {
                address = Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"]));
            }
            if (!DBNull.Value.Equals(Reader["NAME"]))
            {
                name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
            }
            if (!DBNull.Value.Equals(Reader["FULL_NAME"]))
            {
                fullName = Conversion.SQLToStr(Convert.ToString(Reader["FULL_NAME"]));
            }
            // The format and the state strings are read before LoadStates and LoadMethod run,
            // because both use them to add boolean On/Off states and the Switch method.
            if (!DBNull.Value.Equals(Reader["HILEVELDATAFORMAT"]))
            {
                hiLevelDataFormat = Conversion.SQLToStr(Convert.ToString(Reader["HILEVELDATAFORMAT"]));
            }

            //STATES PART
            if (!DBNull.Value.Equals(Reader["STATES"]))
            {
                defaultStates = Conversion.SQLToStr(Convert.ToString(Reader["STATES"]));
            }
            if (!DBNull.Value.Equals(Reader["STATES_1031"]))
            {
                states1031 = Conversion.SQLToStr(Convert.ToString(Reader["STATES_1031"]));
            }
            if (!DBNull.Value.Equals(Reader["STATES_1033"]))
            {
                states1033 = Conversion.SQLToStr(Convert.ToString(Reader["STATES_1033"]));
            }
            if (!DBNull.Value.Equals(Reader["STATES_1034"]))
            {
                states1034 = Conversion.SQLToStr(Convert.ToString(Reader["STATES_1034"]));
            }
            if (!DBNull.Value.Equals(Reader["STATES_1036"]))
            {
                states1036 = Conversion.SQLToStr(Convert.ToString(Reader["STATES_1036"]));
            }

            //Fill states
            LoadStates();

            //METHODS PART
            //Fill methods
            LoadMethod();

            //VALUE PART
            if (!DBNull.Value.Equals(Reader["LASTVALUE"]))
            {
                // LoadMethod uses its own SqlConnection and catches its own failures. The caller's
                // reader therefore stays on this row, and the value columns below are still read.
                _value = Conversion.SQLToStr(Convert.ToString(Reader["LASTVALUE"]));
            }
            if (!DBNull.Value.Equals(Reader["LASTTECHVALUE"]))
            {
                lastTechValue = Conversion.SQLToStr(Convert.ToString(Reader["LASTTECHVALUE"]));
            }
            if (!DBNull.Value.Equals(Reader["LASTVALUE_TIMESTAMP"]))
            {
                // Convert.ToDateTime applies Static.BIG.ITCultureInfo only when the column arrives
                // as text. The DateTime is then formatted with the thread's current culture, and
                // every '/' is replaced by '-', so a dd/MM/yyyy culture yields dd-MM-yyyy followed
                // by the time.
                lastValueTimeStamp = Convert.ToDateTime(Reader["LASTVALUE_TIMESTAMP"], BIG.Static.BIG.ITCultureInfo()).ToString().Replace('/', '-');
            }

            /*NEW ROOM CONFIGURATION PART*/
            if (!DBNull.Value.Equals(Reader["N_ROOM"]))
            {
                // N_ROOM is kept as text here; only the LoadProperty branch converts it to an
                // integer.
                nRoom = Conversion.SQLToStr(Convert.ToString(Reader["N_ROOM"]));
            }
            if (!DBNull.Value.Equals(Reader["CUSTOM_DESCRIPTION"]))
            {
                roomDescription = Conversion.SQLToStr(Convert.ToString(Reader["CUSTOM_DESCRIPTION"]));
            }
            if (!DBNull.Value.Equals(Reader["TRANSLATED_N_ROOM"]))
            {
                translatedNRoom = Conversion.SQLToStr(Convert.ToString(Reader["TRANSLATED_N_ROOM"]));
            }
            if (!DBNull.Value.Equals(Reader["TRANSLATED_CUSTOM_DESCRIPTION"]))
            {
                translatedRoomDescription = Conversion.SQLToStr(Convert.ToString(Reader["TRANSLATED_CUSTOM_DESCRIPTION"]));
            }

            if (!DBNull.Value.Equals(Reader["MEASURE_UNIT"]))
            {
                measureUnit = Conversion.SQLToStr(Convert.ToString(Reader["MEASURE_UNIT"]));
            }

            if (!DBNull.Value.Equals(Reader["READONLY"]))
            {
                readOnly = Conversion.GetBoolFromObjectValue(Convert.ToString(Reader["READONLY"]));
            }

            if (!DBNull.Value.Equals(Reader["ID_DEVICE_KIND"]))
            {
                idDeviceKind = Convert.ToInt32(Reader["ID_DEVICE_KIND"]);
            }

            // PROPERTY is read only in this branch, so that column is required in the result set
            // only when LoadProperty is true. Every other column is read unconditionally.
            if (LoadProperty)
            {
                //Property semplice
                if (!DBNull.Value.Equals(Reader["PROPERTY"]))
                {
                    melvetoProperty = Conversion.SQLToStr(Convert.ToString(Reader["PROPERTY"]));
                }

                //Properties for all devices having address device kind and nRoom
                if (!DBNull.Value.Equals(Reader["PROPERTY"]) && !DBNull.Value.Equals(Reader["ID_DEVICE_KIND"]) && !DBNull.Value.Equals(Reader["N_ROOM"]))
                {
                    // A row with a null room adds no room property; a non-numeric room number
                    // throws.
                    deviceRoomProperty.Add(new UserAddressDeviceRoomProperty(Convert.ToInt32(Reader["ID_DEVICE_KIND"]), Convert.ToInt32(Reader["N_ROOM"]), Conversion.SQLToStr(Convert.ToString(Reader["PROPERTY"]))));
                }
            }

            /*NEW ROOM CONFIGURATION PART END*/
            DecimalDigits = DB.GetDatabaseParameterAsInt(ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultDecimalDigits", "VALUE", 2, true);

            // Same mapping as the UserLanguage setter, repeated here because the constructor
            // writes the language field directly.
            if (userLanguage == "en")
            {
                cc = new CultureInfo("en-US", false);
            }
            else if (userLanguage == "es")
            {
                cc = new CultureInfo("es-ES", false);
            }
            else
            {
                cc = new CultureInfo("it-IT", false);
            }

            if (!DBNull.Value.Equals(Reader["MAX_ALLOWED_VALUE"]))
            {
                maxAllowedValue = Convert.ToDouble(Reader["MAX_ALLOWED_VALUE"].ToString());
            }
            else {
                maxAllowedValueNull = true;
            }
            if (!DBNull.Value.Equals(Reader["MIN_ALLOWED_VALUE"]))
            {
                minAllowedValue = Convert.ToDouble(Reader["MIN_ALLOWED_VALUE"].ToString());
            }
            else
            {
                minAllowedValueNull = true;
            }

            // These three columns are read without a DBNull check. Convert.ToString returns an
            // empty string for DBNull before SQLToStr receives it.
            referenceUserValue = Conversion.SQLToStr(Convert.ToString(Reader["REFERENCE_USER_VALUE"]));
            userOffsetLower = Conversion.SQLToStr(Convert.ToString(Reader["USER_OFFSET_LOWER"]));
            userOffsetGreater = Conversion.SQLToStr(Convert.ToString(Reader["USER_OFFSET_GREATER"]));
        }

        /// <summary>
        /// Execute request with single value returned
        /// returned 0 if error happened
        /// </summary>
        public object ExecuteQueryRequest(string CommandText, int CommandTimeout = 30)
        {
            // Runs the command text as given on a new connection, with CommandTimeout in seconds.
            // It returns what ExecuteScalar returns: the first column of the first row, null when
            // no row comes back, or DBNull.Value for a null cell. On any exception it returns a
            // boxed int 0, so a real result of 0 looks the same as a failure.
            object retValue = 0;
            SqlConnection csql = new SqlConnection();
            try
            {
                csql.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = csql;
                cmd.CommandType = CommandType.Text;
                csql.Open();

                cmd.CommandTimeout = CommandTimeout;
                cmd.CommandText = CommandText;
                retValue = cmd.ExecuteScalar();
                csql.Close();
            }
            catch (Exception)
            {
                retValue = 0;
            }
            finally
            {
                if (csql != null)
                {
                    if (csql.State != ConnectionState.Closed)
                    {
                        csql.Close();
                    }
                }
            }
            return retValue;
        }
    }

    /// <summary>
    /// One entry in an address's method list: a display name, the value sent when it runs, and a
    /// kind that decides whether the user must supply that value.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGMethod : IBIGMethod
    {
        /// <summary>
        /// True for methods parsed from DEVICE_KINDS by LoadMethod, and false for the built-ins it
        /// appends.
        /// </summary>
        bool readedFromDB = false;
        public bool ReadedFromDB
        {
            get
            {
                return readedFromDB;
            }
            set
            {
                readedFromDB = value;
            }
        }

        private string name = "";
        /// <summary>
        /// Nome del metodo
        /// Metodi predefiniti:
        /// Read
        /// Write
        /// Switch
        /// No Action
        /// Popup
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private string _value = "";
        /// <summary>
        /// Value of add parameter for methods
        /// Es #READ for Read Address methods...
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Parsed "Name=Value" methods and the built-in Switch keep NotSetted. With a non-empty
        /// value they run without asking.
        /// </summary>
        private Static.Enum.MethodKind kind = Static.Enum.MethodKind.NotSetted;
        /// <summary>
        /// Kind of the method chose one of the MethodKind enum
        /// If kind is Write , Setted in method list or a generic Write method is setted by COM source
        /// then the value to write is asked to the user
        /// </summary>
        public Static.Enum.MethodKind Kind
        {
            get
            {
                return kind;
            }
            set
            {
                kind = value;
            }
        }

        /// <summary>
        /// This methiod need to ask value to user befor execute
        /// </summary>
        public bool AskForValue
        {
            get
            {
                // Asks only when the kind is NotSetted or Write and the value is empty. Examples:
                // the built-in Write and a parsed "Set" without '=' ask. Switch with "VALUE NOT"
                // does not ask, and Read would not ask even with an empty value, because its kind
                // is Read.
                if ((kind == Static.Enum.MethodKind.NotSetted || kind == Static.Enum.MethodKind.Write) && Value == "")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// One named value of an address. LoadStates builds these from "Name=Value" pairs, and
    /// SetImageStateByValue stores an image id on them.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGState : IBIGState
    {
        private string name = "";
        /// <summary>
        /// Nome dello stato
        /// Es. On,Off, Open, Closed, Secco, Umido...
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        private string _value = "";
        /// <summary>
        /// Valore al quale è associato l'indice
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Defaults to 0, whereas the address's IDNormalImage starts at -1.
        /// </summary>
        int idImage = 0;
        public int IDImage
        {
            get
            {
                return idImage;
            }
            set
            {
                idImage = value;
            }
        }
    }

    /// <summary>
    /// Used for web devices
    /// </summary>
    public class BIGDevice
    {
        private int id = 0;
        public int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        private string description = "";
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
            }
        }

        private string physicalAddress = "";
        public string PhysicalAddress
        {
            get
            {
                return physicalAddress;
            }

            set
            {
                physicalAddress = value;
            }
        }

        private string accessCode = "";
        public string AccessCode
        {
            get
            {
                return accessCode;
            }

            set
            {
                accessCode = value;
            }
        }

        private string guestData = "";
        public string GuestData
        {
            get
            {
                return guestData;
            }

            set
            {
                guestData = value;
            }
        }

        private string serverConfirmation = "";
        public string ServerConfirmation
        {
            get
            {
                return serverConfirmation;
            }

            set
            {
                serverConfirmation = value;
            }
        }

        private string manufacturer = "";
        public string Manufacturer
        {
            get
            {
                return manufacturer;
            }

            set
            {
                manufacturer = value;
            }
        }

        /// <summary>
        /// Domotics is kept when DEVICE_FAMILY is null or the parameterless constructor is used.
        /// </summary>
        private Static.Enum.DeviceFamily deviceFamily = Static.Enum.DeviceFamily.Domotics;
        public Static.Enum.DeviceFamily DeviceFamily
        {
            get
            {
                return deviceFamily;
            }

            set
            {
                deviceFamily = value;
            }
        }

        private int gatewayKind = 0;
        public int GatewayKind
        {
            get
            {
                return gatewayKind;
            }
            set
            {
                gatewayKind = value;
            }
        }

        private string gatewayDescription = "";
        public string GatewayDescription
        {
            get
            {
                return gatewayDescription;
            }

            set
            {
                gatewayDescription = value;
            }
        }

        private int deviceType = 0;
        public int DeviceType
        {
            get
            {
                return deviceType;
            }

            set
            {
                deviceType = value;
            }
        }

        private int pingDelay = 0;
        public int PingDelay
        {
            get
            {
                return pingDelay;
            }
            set
            {
                pingDelay = value;
            }
        }

        private bool enablePing = false;
        public bool EnablePing
        {
            get
            {
                return enablePing;
            }

            set
            {
                enablePing = value;
            }
        }

        /// <summary>
        /// Read-only to callers; only the reader constructor sets it, from the Notification column.
        /// </summary>
        private string notification = "";
        public string Notification
        {
            get
            {
                return notification;
            }
        }


        private bool mad = false;
        public bool MAD
        {
            get
            {
                return mad;
            }
            set
            {
                mad = value;
            }
        }

        /// <summary>
        /// Leaves every field at its initializer. Callers fill the object through the setters,
        /// except Notification, which has none.
        /// </summary>
        public BIGDevice()
        {

        }

        /// <summary>
        /// Copies one device row from the reader's current row. Each column must exist in the
        /// result set, and a null column leaves the field's initializer. ENABLE_PING and
        /// MULTIPLE_ACCESS_DEVICE go through Conversion.GetBoolFromObjectValue.
        /// </summary>
        public BIGDevice(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
            {
                id = Convert.ToInt32(Reader["ID"]);
            }
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
            {
                description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
            }
            if (!DBNull.Value.Equals(Reader["GATEWAYS_KIND"]))
            {
                gatewayKind = Convert.ToInt32(Reader["GATEWAYS_KIND"]);
            }
            if (!DBNull.Value.Equals(Reader["GATEWAYS_DESCRIPTION"]))
            {
                gatewayDescription = Conversion.SQLToStr(Convert.ToString(Reader["GATEWAYS_DESCRIPTION"]));
            }
            if (!DBNull.Value.Equals(Reader["PHYSICAL_ADDRESS"]))
            {
                physicalAddress = Conversion.SQLToStr(Convert.ToString(Reader["PHYSICAL_ADDRESS"]));
            }
            if (!DBNull.Value.Equals(Reader["ACCESS_CODE"]))
            {
                accessCode = Conversion.SQLToStr(Convert.ToString(Reader["ACCESS_CODE"]));
            }
            if (!DBNull.Value.Equals(Reader["GUEST_DATA"]))
            {
                guestData = Conversion.SQLToStr(Convert.ToString(Reader["GUEST_DATA"]));
            }
            if (!DBNull.Value.Equals(Reader["SERVER_CONFIRMATION"]))
            {
                serverConfirmation = Conversion.SQLToStr(Convert.ToString(Reader["SERVER_CONFIRMATION"]));
            }
            if (!DBNull.Value.Equals(Reader["MANUFACTURER"]))
            {
                manufacturer = Conversion.SQLToStr(Convert.ToString(Reader["MANUFACTURER"]));
            }
            if (!DBNull.Value.Equals(Reader["DEVICE_FAMILY"]))
            {
                // Casting an int to an enum does not check range, so an integer with no named
                // DeviceFamily member is stored as is.
                deviceFamily = (Static.Enum.DeviceFamily)Convert.ToInt32(Reader["DEVICE_FAMILY"]);
            }
            if (!DBNull.Value.Equals(Reader["DEVICE_TYPE"]))
            {
                deviceType = Convert.ToInt32(Reader["DEVICE_TYPE"]);
            }
            if (!DBNull.Value.Equals(Reader["ENABLE_PING"]))
            {
                enablePing = Conversion.GetBoolFromObjectValue(Convert.ToString(Reader["ENABLE_PING"]));
            }
            if (!DBNull.Value.Equals(Reader["PING_DELAY"]))
            {
                pingDelay = Convert.ToInt32(Reader["PING_DELAY"]);
            }
            if (!DBNull.Value.Equals(Reader["MULTIPLE_ACCESS_DEVICE"]))
            {
                mad = Conversion.GetBoolFromObjectValue(Convert.ToString(Reader["MULTIPLE_ACCESS_DEVICE"]));
            }
            if (!DBNull.Value.Equals(Reader["Notification"]))
            {
                notification = Conversion.SQLToStr(Convert.ToString(Reader["Notification"]));
            }
        }
    }
}

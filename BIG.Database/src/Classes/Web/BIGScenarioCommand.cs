/*
 * Plain data objects are built from the current row of a SqlDataReader, with one constructor per
 * class that reads columns by name. Before converting a column, each constructor compares it with
 * DBNull.Value, so a NULL column leaves that field at its declared default instead of throwing.
 * The constructors read only the row the reader is already on and never advance it, so the caller
 * must call Read() first, and any column name that is missing from the row makes the indexer throw
 * IndexOutOfRangeException. BIGScenarioCommand turns its raw values into readable names through
 * per-language method and state text. BIGScheduling inherits its day and time settings from
 * BIGSchedulingSimple.
 */
using System;

using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    #region BIGScenarioCommand

    /// <summary>
    /// One command row of a scenario: where it is sent (Address, InstanceGUID), how and when it
    /// runs (kind, timing, order), and the language-specific text used to turn raw values into
    /// names.
    /// </summary>
    public class BIGScenarioCommand
    {

        #region Attributes and Getters_and_Setters

        /// <summary>
        /// Stays 0 unless the reader constructor finds a non-NULL ID column, because there is no
        /// setter.
        /// </summary>
        private int id;
        public int ID
        {
            get { return id; }
        }

        private int idScenario;
        public int IDScenario
        {
            get { return idScenario;}
        }

        /// <summary>
        /// String fields start as "" so that a NULL column, or the parameterless constructor, gives
        /// an empty string rather than null to callers.
        /// </summary>
        private string instanceGUID = "";
        public string InstanceGUID
        {
            get { return instanceGUID; }
        }

        private string address = "";
        public string Address
        {
            get { return address; }
        }

        private string name = "";
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Raw value as stored; the setter lets callers refresh it, and LastState follows at once
        /// because LastState is worked out again on each read.
        /// </summary>
        private string lastValue = "";
        public string LastValue
        {
            get { return lastValue; }
            set { lastValue = value; }
        }

        /// <summary>
        /// Computed on every access by looking up lastValue in the States text for the current
        /// language, so it changes whenever LastValue or the chosen language text changes.
        /// </summary>
        public string LastState
        {
            get 
            {
                return BIG.Static.BIG.GetStateNameByValue(this.States, this.lastValue, false);   
            }
        }

        /// <summary>
        /// Filled by casting the COMMAND_KIND integer to the enum; a C# enum cast does not check
        /// the number, so a value with no matching member is still stored.
        /// </summary>
        private BIG.Static.Enum.OperationKind commandKind;
        public BIG.Static.Enum.OperationKind CommandKind
        {
            get { return commandKind; }
            set { commandKind = value; }
        }

        private int commandTiming;
        public int CommandTiming
        {
            get { return commandTiming; }
            set { commandTiming = value; }
        }

        private int commandOrder;
        public int CommandOrder
        {
            get { return commandOrder; }
            set { commandOrder = value; }
        }

        /// <summary>
        /// One raw value exposed two ways: Value returns and sets it unchanged, while CommandValue
        /// maps it to a name through the Methods text.
        /// </summary>
        private string commandValue = "";

        public string Value
        {
            get { return commandValue; }   
            set { commandValue = value; }   
        }
        
        /// <summary>
        /// Like LastState, but looks the raw command value up in Methods instead of States, and is
        /// recomputed on every read.
        /// </summary>
        public string CommandValue
        {
            get
            {
                return BIG.Static.BIG.GetStateNameByValue(this.Methods, commandValue, false);
            }
        }

        private bool synchronized;
        public bool Synchronized
        {
            get { return synchronized; }
            set { synchronized = value; }
        }

        private bool readOnly;
        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }
        
        #endregion

        #region Specific for Instance

        #region Methods & States

        #region Private Specific
        /// <summary>
        /// Method and state text for each language, held in pairs named by number; only the reader
        /// constructor fills them, and Methods and States choose among them.
        /// </summary>
        private string methods1040 = "";
        private string states1040 = "";

        private string methods1031 = "";
        private string states1031 = "";

        private string methods1033 = "";
        private string states1033 = "";

        private string methods1034 = "";
        private string states1034 = "";

        private string methods1036 = "";
        private string states1036 = "";

        /// <summary>
        /// Language tag passed to the reader constructor; it decides which pair of text fields
        /// Methods and States return first.
        /// </summary>
        private string userLanguage = "";
        #endregion

        /// <summary>
        /// Picks the method text for userLanguage, then falls back to the first non-empty text in a
        /// fixed order, so a command with text in only one language still gets a result.
        /// </summary>
        public string Methods
        {
            get
            {
                string resultString = ""; 

                // Substring tests on the lowercased tag, checked in this order: "it", "en", "es",
                // "fr", "de". Example: "en-GB" becomes "en-gb", fails the "it" test, matches "en",
                // and selects methods1033. A tag that matches none leaves resultString empty.
                if (userLanguage.ToLower().Contains("it"))
                    resultString = methods1040;
                else if (userLanguage.ToLower().Contains("en"))
                    resultString = methods1033;
                else if (userLanguage.ToLower().Contains("es"))
                    resultString = methods1034;
                else if (userLanguage.ToLower().Contains("fr"))
                    resultString = methods1036;
                else if (userLanguage.ToLower().Contains("de"))
                    resultString = methods1031;

                // The fallback runs when the matched language has empty text or no language
                // matched, trying 1040, 1033, 1034, 1036 and then 1031. If "fr" was matched but
                // methods1036 is "" while methods1040 is filled, the Italian field is returned.
                if (resultString == "")
                    resultString = methods1040;

                if (resultString == "")
                    resultString = methods1033;

                if (resultString == "")
                    resultString = methods1034;

                if (resultString == "")
                    resultString = methods1036;

                if (resultString == "")
                    resultString = methods1031;

                // Returns "" only when every method field is empty, as after the parameterless
                // constructor.
                return resultString;
            }
        }

        /// <summary>
        /// The same selection and fallback as Methods, applied to the state fields; a change to one
        /// property's language order should be made in both so that LastState and CommandValue stay
        /// consistent.
        /// </summary>
        public string States
        {
            get
            {
                string resultString = "";

                if (userLanguage.ToLower().Contains("it"))
                    resultString = states1040;
                else if (userLanguage.ToLower().Contains("en"))
                    resultString = states1033;
                else if (userLanguage.ToLower().Contains("es"))
                    resultString = states1034;
                else if (userLanguage.ToLower().Contains("fr"))
                    resultString = states1036;
                else if (userLanguage.ToLower().Contains("de"))
                    resultString = states1031;
                
                if (resultString == "")
                    resultString = states1040;

                if (resultString == "")
                    resultString = states1033;

                if (resultString == "")
                    resultString = states1034;

                if (resultString == "")
                    resultString = states1036;

                if (resultString == "")
                    resultString = states1031;

                return resultString;
            }
        }

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Leaves every field at its default, so ID is 0, userLanguage is "", and Methods, States,
        /// LastState and CommandValue all work from empty text.
        /// </summary>
        public BIGScenarioCommand()
        {

        }

        /// <summary>
        /// Fills every field from the current row. It needs all the listed columns to be present,
        /// including the five language pairs; a NULL column is skipped and keeps its default.
        /// </summary>
        public BIGScenarioCommand(string UserLanguage, ref SqlDataReader Reader)
        {
            // Calling ToLower in Methods and States fails if this is null, so callers must pass a
            // string, even an empty one.
            userLanguage = UserLanguage;

            // Parsificazione degli attributi comuni
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            // Convert.ToInt32 throws FormatException or OverflowException if the column holds text
            // that is not a number or a value outside the int range.
            if (!System.DBNull.Value.Equals(Reader["ID_SCENARIO"]))
                idScenario = Convert.ToInt32(Reader["ID_SCENARIO"]);

            // The ADDRESS_NAME column fills Name, and ADDRESS below fills Address.
            if (!System.DBNull.Value.Equals(Reader["ADDRESS_NAME"]))
                this.name = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS_NAME"]));

            if (!System.DBNull.Value.Equals(Reader["ADDRESS"]))
                this.address = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"]));

            if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                this.instanceGUID = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["INSTANCEGUID"]));

            // COMMAND_KIND is read as an integer and then cast, so the column must hold a number
            // rather than the member name.
            if (!System.DBNull.Value.Equals(Reader["COMMAND_KIND"]))
                this.commandKind = (BIG.Static.Enum.OperationKind)Convert.ToInt32(Reader["COMMAND_KIND"]);

            if (!System.DBNull.Value.Equals(Reader["COMMAND_TIMING"]))
                this.commandTiming = Convert.ToInt32(Reader["COMMAND_TIMING"]);

            if (!System.DBNull.Value.Equals(Reader["COMMAND_ORDER"]))
                this.commandOrder = Convert.ToInt32(Reader["COMMAND_ORDER"]);

            if (!System.DBNull.Value.Equals(Reader["COMMAND_VALUE"]))
                this.commandValue = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["COMMAND_VALUE"]));

            if (!System.DBNull.Value.Equals(Reader["LASTVALUE"]))
                this.lastValue = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["LASTVALUE"]));

            // Boolean columns are turned into strings first and then parsed by
            // GetBoolFromObjectValue, so the column type only has to give a string that helper
            // accepts.
            if (!System.DBNull.Value.Equals(Reader["Synchronized"]))
                this.synchronized = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["Synchronized"].ToString());

            if (!System.DBNull.Value.Equals(Reader["READONLY"]))
                this.readOnly = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["READONLY"].ToString());

            // Parsificazione degli attributi specifici
            // Methods and States 
            if (!System.DBNull.Value.Equals(Reader["METHODS"]))
                this.methods1040 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["METHODS"]));

            // The unsuffixed METHODS and STATES columns fill the 1040 fields, which are also the
            // first fallback in Methods and States.
            if (!System.DBNull.Value.Equals(Reader["STATES"]))
                this.states1040 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["STATES"]));

            // Each suffixed column fills the field with the same number; a NULL leaves "" and lets
            // that language fall back.
            if (!System.DBNull.Value.Equals(Reader["METHODS_1031"]))
                this.methods1031 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1031"]));

            if (!System.DBNull.Value.Equals(Reader["STATES_1031"]))
                this.states1031 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["STATES_1031"]));

            if (!System.DBNull.Value.Equals(Reader["METHODS_1033"]))
                this.methods1033 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1033"]));

            if (!System.DBNull.Value.Equals(Reader["STATES_1033"]))
                this.states1033 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["STATES_1033"]));

            if (!System.DBNull.Value.Equals(Reader["METHODS_1034"]))
                this.methods1034 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1034"]));

            if (!System.DBNull.Value.Equals(Reader["STATES_1034"]))
                this.states1034 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["STATES_1034"]));

            if (!System.DBNull.Value.Equals(Reader["METHODS_1036"]))
                this.methods1036 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1036"]));

            if (!System.DBNull.Value.Equals(Reader["STATES_1036"]))
                this.states1036 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["STATES_1036"]));
            
        }
        #endregion

    }

    #endregion

    #region Simple

    /// <summary>
    /// Bare holder for a scenario's name, description and execution code, with public getters and
    /// setters and no constructor logic.
    /// </summary>
    public class BIGScenarioSimple
    {
        #region Attributes and Getters_and_Setters

        /// <summary>
        /// Protected, so types that derive from this class can set the fields directly and skip the
        /// property setters.
        /// </summary>
        protected string name = "";
        public string Name
        {
            get { return name; }
            set { name = value;}
        }

        protected string description = "";
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        protected string executionCode = "";
        public string ExecutionCode
        {
            get { return executionCode; }
            set { executionCode = value; }
        }

        #endregion
 
    } 

    #endregion

    #region BIGScenarioSynch
    
    /// <summary>
    /// Pairs a scenario ID with a synchronized flag.
    /// </summary>
    public class BIGScenarioSynch
    {
        #region Attributes and Getters_and_Setters
        
        /// <summary>
        /// Starts at -1, so an object built with the parameterless constructor, or from a row whose
        /// ID is NULL, can be told apart from one that holds a real ID.
        /// </summary>
        private int id = -1;
        public int ID
        {
            get { return id; }
        }

        private bool synchronized;
        public bool Synchronized
        {
            get { return synchronized; }
            set { synchronized = value; }
        }
        #endregion

        #region Constructors

        public BIGScenarioSynch()
        {
        }

        // Construct using datareader
        public BIGScenarioSynch(ref SqlDataReader Reader)
        {
            // Reads only ID; synchronized stays false whatever the row holds, and must be set
            // afterwards through the property if needed.
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
        }

        // Construct attributes values
        public BIGScenarioSynch(int IDScenario, bool Synch)
        {
            // Builds the pair straight from values, with no database access.
            id = IDScenario;
            synchronized = Synch;
        }

        #endregion
    }

    #endregion

    #region BIGSchedulingSimple

    /// <summary>
    /// Weekly schedule settings: an active flag, an activation logic reference, and for each
    /// weekday a flag and a start time string.
    /// </summary>
    public class BIGSchedulingSimple
    {
        #region Attributes and Getters_and_Setters
        protected string description = "";
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Defaults to true, so a new schedule, or one read from a row whose Active column is NULL,
        /// counts as active.
        /// </summary>
        protected bool active = true;
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        /// An ID and a description for the activation logic, kept as two separate values; neither
        /// setter checks that they match.
        /// </summary>
        protected int idActivationLogic = 0;
        public int IDActivationLogic
        {
            get { return idActivationLogic; }
            set { idActivationLogic = value; }
        }

        protected string descriptionActivationLogic = "";
        public string DescriptionActivationLogic
        {
            get { return descriptionActivationLogic; }
            set { descriptionActivationLogic = value; }
        }

        // Monday
        protected bool activeOnMonday = false;
        /// <summary>
        /// Each day's flag is separate from that day's time, so a time can be stored for a day that
        /// is switched off.
        /// </summary>
        public bool ActiveOnMonday
        {
            get { return activeOnMonday; }
            set { activeOnMonday = value; }
        }
        // Tuesday
        protected bool activeOnTuesday = false;
        public bool ActiveOnTuesday
        {
            get { return activeOnTuesday; }
            set { activeOnTuesday = value; }
        }
        // Wednesday
        protected bool activeOnWednesday = false;
        public bool ActiveOnWednesday
        {
            get { return activeOnWednesday; }
            set { activeOnWednesday = value; }
        }
        // Thursday
        protected bool activeOnThursday = false;
        public bool ActiveOnThursday
        {
            get { return activeOnThursday; }
            set { activeOnThursday = value; }
        }
        // Friday
        protected bool activeOnFriday = false;
        public bool ActiveOnFriday
        {
            get { return activeOnFriday; }
            set { activeOnFriday = value; }
        }
        // Saturday
        protected bool activeOnSaturday = false;
        public bool ActiveOnSaturday
        {
            get { return activeOnSaturday; }
            set { activeOnSaturday = value; }
        }
        // Sunday
        protected bool activeOnSunday = false;
        public bool ActiveOnSunday
        {
            get { return activeOnSunday; }
            set { activeOnSunday = value; }
        }
        
        // hh:mm format
        protected string mondayTime = "00:00";
        /// <summary>
        /// Stored as a plain string with no check; the "00:00" default and the hh:mm comment show
        /// the format, but any text passed to a setter or found in the column is kept.
        /// </summary>
        public string MondayTime
        {
            get { return mondayTime; }
            set { mondayTime = value; }
        }
        protected string tuesdayTime = "00:00";
        public string TuesdayTime
        {
            get { return tuesdayTime; }
            set { tuesdayTime = value; }
        }
        protected string wednesdayTime = "00:00";
        public string WednesdayTime
        {
            get { return wednesdayTime; }
            set { wednesdayTime = value; }
        }
        protected string thursdayTime = "00:00";
        public string ThursdayTime
        {
            get { return thursdayTime; }
            set { thursdayTime = value; }
        }
        protected string fridayTime = "00:00";
        public string FridayTime
        {
            get { return fridayTime; }
            set { fridayTime = value; }
        }
        protected string saturdayTime = "00:00";
        public string SaturdayTime
        {
            get { return saturdayTime; }
            set { saturdayTime = value; }
        }
        protected string sundayTime = "00:00";
        public string SundayTime
        {
            get { return sundayTime; }
            set { sundayTime = value; }
        }
        #endregion
    }

    #endregion

    #region BIGScheduling

    /// <summary>
    /// A stored schedule: adds its own ID, its logic ID, counts of linked items and lists of their
    /// IDs to the inherited settings.
    /// </summary>
    public class BIGScheduling : BIGSchedulingSimple
    {
        #region Attributes and Getters\Setters
        private int id = 0;
        public int ID { get { return id; } set { id = value; } }

        /// <summary>
        /// Filled from the ID_BIGLogic column; separate from the inherited IDActivationLogic.
        /// </summary>
        private int idLogic = 0;
        public int IDLogic { get { return idLogic; } set { idLogic = value; } }

        /// <summary>
        /// The four counts have no setters and change only in the reader constructor, so on other
        /// objects they stay 0.
        /// </summary>
        private int scenarioCount = 0;
        public int ScenarioCount { get { return scenarioCount; } }

        private int calendarCount = 0;
        public int CalendarCount { get { return calendarCount; } }

        private int notificationCount = 0;
        public int NotificationCount { get { return notificationCount; } }

        private int reportCout = 0;
        public int ReportCount { get { return reportCout; } }

        /// <summary>
        /// None of the four ID lists is created by either constructor, so each one stays null until
        /// a caller assigns a list through its setter; a count can therefore be non-zero while its
        /// list is null.
        /// </summary>
        private System.Collections.Generic.List<int> scenarioIDs;
        public System.Collections.Generic.List<int> ScenarioIDs
        {
            get { return scenarioIDs; }
            set { scenarioIDs = value; }
        }

        private System.Collections.Generic.List<int> calendarIDs;
        public System.Collections.Generic.List<int> CalendarIDs
        {
            get { return calendarIDs; }
            set { calendarIDs = value; }
        }

        private System.Collections.Generic.List<int> notificationIDs;
        public System.Collections.Generic.List<int> NotificationIDs
        {
            get { return notificationIDs; }
            set { notificationIDs = value; }
        }

        private System.Collections.Generic.List<int> reportIDs;
        public System.Collections.Generic.List<int> ReportIDs
        {
            get { return reportIDs; }
            set { reportIDs = value; }
        }

        #endregion

        #region Constructors
        public BIGScheduling() : base()
        {

        }

        /// <summary>
        /// Fills both its own fields and the inherited protected fields from the current row; every
        /// listed column must be present, and a NULL keeps the defaults from BIGSchedulingSimple.
        /// </summary>
        public BIGScheduling(ref SqlDataReader Reader) : base()
        {
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                this.id = Convert.ToInt32(Reader["ID"]);

            if (!System.DBNull.Value.Equals(Reader["ID_BIGLogic"]))
                this.idLogic = Convert.ToInt32(Reader["ID_BIGLogic"]);

            if (!System.DBNull.Value.Equals(Reader["Description"]))
                this.description = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["Description"]));

            // A NULL Active column keeps the inherited default of true rather than setting false.
            if (!System.DBNull.Value.Equals(Reader["Active"]))
                this.active = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["Active"].ToString());

            if (!System.DBNull.Value.Equals(Reader["IDActivationLogic"]))
                this.idActivationLogic = Convert.ToInt32(Reader["IDActivationLogic"]);

            if (!System.DBNull.Value.Equals(Reader["DescriptionActivationLogic"]))
                this.descriptionActivationLogic = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DescriptionActivationLogic"]));

            // The counts come as numbers in the row and are not worked out from the ID lists,
            // which this constructor leaves untouched.
            if (!System.DBNull.Value.Equals(Reader["ScenarioCount"]))
                this.scenarioCount = Convert.ToInt32(Reader["ScenarioCount"]);

            if (!System.DBNull.Value.Equals(Reader["CalendarCount"]))
                this.calendarCount = Convert.ToInt32(Reader["CalendarCount"]);

            if (!System.DBNull.Value.Equals(Reader["NotificationCount"]))
                this.notificationCount = Convert.ToInt32(Reader["NotificationCount"]);

            if (!System.DBNull.Value.Equals(Reader["ReportCount"]))
                this.reportCout = Convert.ToInt32(Reader["ReportCount"]);

            // Monday
            if (!System.DBNull.Value.Equals(Reader["ActiveOnMonday"]))
                this.activeOnMonday = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["ActiveOnMonday"].ToString());
            // Tuesday
            if (!System.DBNull.Value.Equals(Reader["ActiveOnTuesday"]))
                this.activeOnTuesday = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["ActiveOnTuesday"].ToString());            
            // Wednesday
            if (!System.DBNull.Value.Equals(Reader["ActiveOnWednesday"]))
                this.activeOnWednesday = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["ActiveOnWednesday"].ToString());            
            // Thursday
            if (!System.DBNull.Value.Equals(Reader["ActiveOnThursday"]))
                this.activeOnThursday = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["ActiveOnThursday"].ToString());            
            // Friday
            if (!System.DBNull.Value.Equals(Reader["ActiveOnFriday"]))
                this.activeOnFriday = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["ActiveOnFriday"].ToString());            
            // Saturday
            if (!System.DBNull.Value.Equals(Reader["ActiveOnSaturday"]))
                this.activeOnSaturday = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["ActiveOnSaturday"].ToString());            
            // Sunday
            if (!System.DBNull.Value.Equals(Reader["ActiveOnSunday"]))
                this.activeOnSunday = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["ActiveOnSunday"].ToString());
            
            // hh:mm format
            if (!System.DBNull.Value.Equals(Reader["MondayTime"]))
                this.mondayTime = Convert.ToString(Reader["MondayTime"]);
            // Time columns are copied with Convert.ToString only, without the SQLToStr step used
            // for the description fields, so each time is kept exactly as the column value turns
            // into a string, with no format check.
            if (!System.DBNull.Value.Equals(Reader["TuesdayTime"]))
                this.tuesdayTime = Convert.ToString(Reader["TuesdayTime"]);
            if (!System.DBNull.Value.Equals(Reader["WednesdayTime"]))
                this.wednesdayTime = Convert.ToString(Reader["WednesdayTime"]);
            if (!System.DBNull.Value.Equals(Reader["ThursdayTime"]))
                this.thursdayTime = Convert.ToString(Reader["ThursdayTime"]);
            if (!System.DBNull.Value.Equals(Reader["FridayTime"]))
                this.fridayTime = Convert.ToString(Reader["FridayTime"]);
            if (!System.DBNull.Value.Equals(Reader["SaturdayTime"]))
                this.saturdayTime = Convert.ToString(Reader["SaturdayTime"]);
            if (!System.DBNull.Value.Equals(Reader["SundayTime"]))
                this.sundayTime = Convert.ToString(Reader["SundayTime"]);
        }
        #endregion
    }

    #endregion

    #region BIGNotificationSimple

    /// <summary>
    /// Settings for a notification: its name and description, whether default text is used, and one
    /// flag for each delivery channel. Every property is read-only.
    /// </summary>
    public class BIGNotificationSimple
    {
        #region Attributes and Getters_and_Setters
        /// <summary>
        /// With no setters, the fields can only be filled by the reader constructor, so an object
        /// made with the parameterless constructor keeps ID 0, empty strings and the default flags.
        /// </summary>
        private int id = 0;
        public int ID
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }

        public string Description
        {
            get { return description; }
        }

        private string name = "";

        private string description = "";

        /// <summary>
        /// Defaults to true, unlike the channel flags below, so a NULL UseDefaultText column means
        /// default text is used.
        /// </summary>
        private bool useDefaultText = true;
        public bool UseDefaultText
        {
            get { return useDefaultText; }
        }

        /// <summary>
        /// Each channel flag starts false and is switched on only by a non-NULL column that
        /// GetBoolFromObjectValue reads as true.
        /// </summary>
        private bool withPopup = false;
        public bool WithPopup
        {
            get { return withPopup; }
        }

        private bool withBalloon = false;
        public bool WithBalloon
        {
            get { return withBalloon; }
        }

        private bool withAudio = false;
        public bool WithAudio
        {
            get { return withAudio; }
        }

        private bool withPageJump = false;
        public bool WithPageJump
        {
            get { return withPageJump; }
        }

        private bool withMail = false;
        public bool WithMail
        {
            get { return withMail; }
        }

        private bool withSMS = false;
        public bool WithSMS
        {
            get { return withSMS; }
        }

        private bool withReport = false;
        public bool WithReport
        {
            get { return withReport; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Gives a notification with every default and no way to change it afterwards.
        /// </summary>
        public BIGNotificationSimple()
        {

        }

        /// <summary>
        /// Reads ID, Name, Description, UseDefaultText and the seven channel flags from the current
        /// row; every one of those columns must be in the result set.
        /// </summary>
        public BIGNotificationSimple(ref SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!System.DBNull.Value.Equals(Reader["Name"]))
                name = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["Name"]));

            if (!System.DBNull.Value.Equals(Reader["Description"]))
                description = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["Description"]));

            // This column is checked for NULL like the others, so a NULL keeps useDefaultText true
            // instead of overwriting it with false.
            if (!System.DBNull.Value.Equals (Reader["UseDefaultText"]))
                useDefaultText = BIG.Static.Conversion.GetBoolFromObjectValue (Reader["UseDefaultText"].ToString ());

            if (!System.DBNull.Value.Equals(Reader["WithPopup"]))
                withPopup = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithPopup"].ToString());

            if (!System.DBNull.Value.Equals(Reader["WithBalloon"]))
                withBalloon = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithBalloon"].ToString());

            if (!System.DBNull.Value.Equals(Reader["WithAudio"]))
                withAudio = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithAudio"].ToString());

            if (!System.DBNull.Value.Equals(Reader["WithPageJump"]))
                withPageJump = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithPageJump"].ToString());

            if (!System.DBNull.Value.Equals(Reader["WithMail"]))
                withMail = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithMail"].ToString());

            if (!System.DBNull.Value.Equals(Reader["WithSMS"]))
                withSMS = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithSMS"].ToString());

            if (!System.DBNull.Value.Equals(Reader["WithReport"]))
                withReport = BIG.Static.Conversion.GetBoolFromObjectValue(Reader["WithReport"].ToString());
        }
        #endregion
    }
    #endregion
}

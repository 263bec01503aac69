/*
 * Maps three kinds of chart configuration records onto SQL tables: a chart setting, a chart-series
 * setting and a chart folder, each derived from BIGAbstractClassDB. Each class keeps its editable
 * values next to previous_ baselines. SaveChanges inserts a row when fi is -1; otherwise it
 * compares the values with the baselines through GetSaveChangesTraceNotes and issues an UPDATE
 * only when something differs, then calls UpdatePreviousValues. Delete removes the row and puts fi
 * back to -1, so a later save inserts again. The setting classes also pick Italian or English
 * texts from UserLanguage and sort by group and name, and the folder class builds a tree in memory
 * through AddChildFolder.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.SqlClient;
using System.Data;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using BIG.Static;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    #region BIG_CHART_PROPERTIES -----------------------------------------------------------------------------

        #region BIGChartPropertyDB

    /// <summary>
    /// ClassInterfaceType.None with ComVisible(true) exposes the class to COM only through the
    /// interfaces it implements, here IBIGChartPropertyDB, with no generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGChartProperty : BIGAbstractClassDB, IBIGChartPropertyDB, IComparable
        {

        #region Private Members

        /// <summary>
        /// Written to the NAME column only when a row is inserted; the UPDATE never changes it. It
        /// also forms the first half of the trace keywords.
        /// </summary>
        private string code = "";
        /// <summary>
        /// Each localized text comes in a 1040 and a 1033 pair; the Name, Description, GroupName
        /// and PropertySelectItems getters choose between them from userLanguage.
        /// </summary>
        private string name1040 = "";
        private string name1033 = "";
        private string description1040 = "";
        private string description1033 = "";
        /// <summary>
        /// Defaults to Boolean, and the shown code has no setter for it.
        /// </summary>
        private Static.Enum.GUIPropertyKind kind = Static.Enum.GUIPropertyKind.Boolean;
        private string defaultValue = "";
        private int idGroup = 0;
        private string groupName1040 = "";
        private string groupName1033 = "";
        /// <summary>
        /// Text saved in the VALUE column. It is assigned only through the Value setter, which
        /// converts it with DelphiValueToString first.
        /// </summary>
        private string _value = "";
        /// <summary>
        /// Written to ID_Chart both on insert and on update, and compared with previous_idChart to
        /// detect an edit.
        /// </summary>
        private int idChart = 0;
        /// <summary>
        /// Both lists start as null and no shown code fills them, so PropertySelectItems can return
        /// null.
        /// </summary>
        private List<BIGGUIPropertySelectItem> propertySelectItems1040 = null;
        private List<BIGGUIPropertySelectItem> propertySelectItems1033 = null;
        private bool showGroups = false;
        /// <summary>
        /// An empty string matches neither "it" nor "en", so every language-dependent getter falls
        /// back to the 1040 text.
        /// </summary>
        private string userLanguage = "";

        // Used for check changes on save
        private string previous_value = "";
        /// <summary>
        /// Both baselines start at their defaults. Until UpdatePreviousValues runs, any non-zero
        /// idChart or non-empty _value counts as a change on the update path.
        /// </summary>
        private int previous_idChart = 0;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// Passes nothing to the base class; the connection string and trace settings are whatever
        /// the base constructor leaves.
        /// </summary>
        public BIGChartProperty()
            : base()
        {
        }

        public BIGChartProperty(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// The logger is passed by ref straight to the base constructor, which holds on to whatever
        /// it keeps from it.
        /// </summary>
        public BIGChartProperty(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion Constructor

        #region Database Methods

        /// <summary>
        /// Opens its own connection, then inserts or updates a single CHARTS_SETTINGS row. It
        /// returns true on success and false with ExceptionMessage filled on an exception. Only
        /// VALUE, ID_Chart, USERNAME and TIMESTAMP are ever written after the insert.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool saveChangesResult = false;
            SqlConnection SQLDBConn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                SQLDBConn.ConnectionString = this.connectionString;
                SqlCommand SQLDBCmd = new SqlCommand();
                SQLDBCmd.Connection = SQLDBConn;
                SQLDBCmd.CommandType = CommandType.Text;
                // A null user name is sent as an empty string, so the parameter always has a value
                // for both the INSERT and the UPDATE.
                SQLDBCmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                SQLDBConn.Open();

                // When fi is -1 the row is treated as new; any other value takes the update path,
                // which builds its WHERE clause from this.ID.
                if (this.fi == -1)
                {
                    // NEW ------------------------------------------------------------------------------------
                    SQLDBCmd.CommandText = "SET NOCOUNT ON; " +
                    "INSERT INTO CHARTS_SETTINGS " +
                    "(NAME,ID_Chart,USERNAME,TIMESTAMP,VALUE)" +
                    "VALUES(" +
                    "'" + BIG.Static.Conversion.StrToSQL(code) + "'," +
                    idChart.ToString() + "," +
                    "@USERNAME," +
                    "GETDATE()" + "," +
                    "'" + BIG.Static.Conversion.StrToSQL(_value) + "')" +
                    "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SET NOCOUNT ON suppresses the INSERT row count. ExecuteScalar returns the
                    // first column of the trailing SELECT, which is the SCOPE_IDENTITY() value of
                    // this insert. That numeric value is converted to int and stored in fi, so a
                    // second SaveChanges on the same object takes the update branch.
                    this.fi = Convert.ToInt32(SQLDBCmd.ExecuteScalar());

                    // A new row is traced with every field (bTraceAll true) because there is no
                    // earlier database state to diff against.
                    if (this.traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.New,
                            SQLDBCmd.CommandText,
                            "New record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    //----------------------------------------------------------------------------------------
                    SQLDBCmd.CommandText = "SELECT TIMESTAMP FROM CHARTS_SETTINGS WHERE ID=" + this.fi.ToString();
                    // TIMESTAMP is filled by GETDATE() on the server, so it is read back to keep
                    // the object's timestamp equal to the stored one. If the scalar arrives as a
                    // DateTime, the Italian culture is not used; it matters only if the value
                    // comes back as text.
                    this.timeStamp = Convert.ToDateTime(SQLDBCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    this.usernameEdit = CurrentUsernameEdit;

                    saveChangesResult = true;
                }
                else
                {
                    // UPDATE ---------------------------------------------------------------------------------
                    string traceNotes = GetSaveChangesTraceNotes();
                    // A non-empty note string means VALUE or ID_Chart differs from its baseline.
                    // When the string is empty, the else branch returns true without touching the
                    // database, so an unchanged save costs only the connection open.
                    if (traceNotes.Length > 0)
                    {
                        SQLDBCmd.CommandText =
                        "UPDATE CHARTS_SETTINGS SET " +
                        "ID_Chart=" + idChart.ToString() +
                        ", VALUE='" + BIG.Static.Conversion.StrToSQL(_value) + "'" +
                        ",USERNAME=@USERNAME" +
                        ",TIMESTAMP=GETDATE()" +
                        " WHERE ID=" + this.ID.ToString() + ";";
                        // Success here means at least one row matched this.ID. Zero rows returns
                        // false without an exception, and the flow still reaches
                        // UpdatePreviousValues below.
                        saveChangesResult = (SQLDBCmd.ExecuteNonQuery() > 0);

                        if (this.traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Edit,
                                SQLDBCmd.CommandText,
                                traceNotes);

                        // The timestamp and editing user are refreshed only when the UPDATE
                        // touched a row; otherwise they keep their earlier values.
                        if (saveChangesResult)
                        {
                            SQLDBCmd.CommandText = "SELECT TIMESTAMP FROM CHARTS_SETTINGS WHERE ID=" + this.fi.ToString();
                            this.timeStamp = Convert.ToDateTime(SQLDBCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;

                            saveChangesResult = true;
                        }
                    }
                    else
                        saveChangesResult = true;
                }
                // Runs on every path that gets this far, so after a save the current values become
                // the baseline for the next diff. An exception skips it, leaving the old baselines
                // so the same differences are detected on the next attempt.
                this.UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // The logger is optional. When it is null, the error reaches the caller only
                // through ExceptionMessage and the false result.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                saveChangesResult = false;
            }
            //--------------------------------------------------------------------------------------------------
            finally
            {
                // Closes the connection on both success and failure; a connection that never
                // opened is already Closed and is left alone.
                if (SQLDBConn != null && SQLDBConn.State != ConnectionState.Closed)
                    SQLDBConn.Close();
            }

            return saveChangesResult;
        }

        /// <summary>
        /// Called from SaveChanges, builds the description string for trace detail
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            // The parameterless override used by the update path reports only changed fields.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Called from SaveChanges, builds the description string for trace detail
        /// </summary>
        /// <param name="bTraceAll">TRUE = trace all field / FALSE = trace only field that has changed</param>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // Example: with previous_value "1", _value "0" and an unchanged idChart, only the
            // VALUE difference is added, so the string is non-empty and SaveChanges issues the
            // UPDATE.
            string traceNotes = "";
            try
            {
                // for each field check database value with current, if different add a phrase to Notes
                if (bTraceAll || this.previous_value != this._value)
                    AddDifferenceToTraceNote("VALUE", this.previous_value, this._value, ref traceNotes);

                // ID_Chart is the only other tracked field; changes to fields outside this pair
                // never produce notes and so never trigger an update.
                if (bTraceAll || this.previous_idChart != this.idChart)
                    AddDifferenceToTraceNote("ID_CHART", this.previous_idChart, this.idChart, ref traceNotes);
            }
            catch (Exception ex)
            {
                // An exception here is logged and swallowed. The notes built up to that point are
                // returned, possibly empty, which then makes SaveChanges skip the UPDATE.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return traceNotes;
        }

        /// <summary>
        /// Deletes the row whose ID equals fi and reports false only when an exception is thrown.
        /// No message is returned to the caller, only a log entry.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool deleteResult = false;
            SqlConnection SQLDBConn = new SqlConnection();

            try
            {
                SQLDBConn.ConnectionString = this.connectionString;
                SqlCommand SQLDBCmd = new SqlCommand();
                SQLDBCmd.Connection = SQLDBConn;
                SQLDBCmd.CommandType = CommandType.Text;
                SQLDBConn.Open();

                SQLDBCmd.CommandText =
                    "DELETE FROM CHARTS_SETTINGS WHERE ID =" + this.fi.ToString() + ";";
                // The affected-row count is ignored, so deleting a row that no longer exists still
                // returns true.
                SQLDBCmd.ExecuteNonQuery();

                // The trace is written after the delete and records the DELETE text plus every
                // field (bTraceAll true), so the removed values stay visible in the log.
                if (this.traceActive)
                    SaveTrace(CurrentUsernameEdit,
                        Static.Enum.BlackBox.Action.Remove, SQLDBCmd.CommandText,
                        "Removed record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                // Setting fi back to -1 makes the object look new, so calling SaveChanges
                // afterwards inserts a fresh row instead of updating the deleted one.
                this.fi = -1;
                deleteResult = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", e.Message);
                deleteResult = false;
            }
            //--------------------------------------------------------------------------------------------------
            finally
            {
                if (SQLDBConn != null && SQLDBConn.State != ConnectionState.Closed)
                    SQLDBConn.Close();
            }

            return deleteResult;
        }

        /// <summary>
        /// Used by savechanges to record changes to TRACE database
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // _value and idChart are copied here, so their baselines move after a save.
            this.previous_value = this._value;
            // Called at the end of every completed SaveChanges; calling it from outside makes the
            // next save see no differences.
            this.previous_idChart = this.idChart;
        }

        /// <summary>
        /// Set internal value for Black Box trace (log)
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Fixes the Black Box classification for every trace written by this class:
            // configuration area, charts section, chart-setting category.
            this.traceArea = Static.Enum.BlackBox.Area.Configuration;
            this.traceSection = Static.Enum.BlackBox.Section.Charts;
            this.traceCategory = Static.Enum.BlackBox.Category.Charts_Setting;
            this.traceSubCategory = Static.Enum.BlackBox.SubCategory.None;
            // fj receives the same table name that this class's SQL statements target.
            this.fj = "CHARTS_SETTINGS";
        }

        /// <summary>
        /// Returns a string used to track elements
        /// </summary>
        protected override string GetTraceKeywords()
        {
            // Example: code "AXIS" and value "1" give "AXIS|1"; an empty code still yields a
            // leading "|".
            return this.code + "|" + this._value;
        }

        #endregion Database Methods

        #region Generics Property

        /// <summary>
        /// Read-only; no shown code assigns idGroup, so it keeps its initial value of 0 unless set
        /// elsewhere in the class hierarchy.
        /// </summary>
        public int IDGroup
        {
            get
            {
                return this.idGroup;
            }
        }

        /// <summary>
        /// Read-only, and the UPDATE never writes it, so the NAME column only changes when a new
        /// row is inserted.
        /// </summary>
        public string Code
        {
            get
            {
                return this.code;
            }
        }

        public string Name
        {
            get
            {
                // Example: "en-US" lowercases to "en-us", fails the "it" test and matches "en",
                // returning name1033; "it-IT" returns name1040. The "it" test runs first, so any
                // language string containing both substrings gets Italian.
                if (this.userLanguage.ToLower().Contains("it"))
                    return this.name1040;
                else if (this.userLanguage.ToLower().Contains("en"))
                    return this.name1033;

                // Any language that matches neither substring, such as "fr-FR" or an empty string,
                // gets the Italian text.
                return this.name1040;
            }
        }

        public string Description
        {
            get
            {
                // Same selection as Name: "it" first, then "en", and otherwise Italian.
                if (this.userLanguage.ToLower().Contains("it"))
                    return this.description1040;
                else if (this.userLanguage.ToLower().Contains("en"))
                    return this.description1033;

                return this.description1040;
            }
        }

        public Static.Enum.GUIPropertyKind Kind
        {
            get
            {
                return this.kind;
            }
        }

        public List<BIGGUIPropertySelectItem> PropertySelectItems
        {
            get
            {
                // The lists are returned as stored, so callers share and can modify the field's
                // list, and must handle null.
                if (this.userLanguage.ToLower().Contains("it"))
                    return this.propertySelectItems1040;
                else if (this.userLanguage.ToLower().Contains("en"))
                    return this.propertySelectItems1033;

                return this.propertySelectItems1040;
            }
        }

        public string DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }

        public string GroupName
        {
            get
            {
                // Unlike Name and Description, an empty localized group name falls back to the
                // other language.
                string gropupName = "";

                if (this.userLanguage.ToLower().Contains("it"))
                    gropupName = this.groupName1040;
                else if (this.userLanguage.ToLower().Contains("en"))
                    gropupName = this.groupName1033;

                // Example: language "en", groupName1033 "" and groupName1040 "Axes" returns
                // "Axes"; if both are empty the result is "".
                if (gropupName == "")
                    gropupName = this.groupName1040;
                if (gropupName == "")
                    gropupName = this.groupName1033;

                return gropupName;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // The stored value is the output of DelphiValueToString, not the raw argument, and
                // that converted text is what SaveChanges compares and writes.
                _value = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public int ID_Chart
        {
            get
            {
                return this.idChart;
            }
            set
            {
                // No validation happens here; the new id is compared with previous_idChart on the
                // next save and written then.
                this.idChart = value;
            }
        }

        public string UserLanguage
        {
            get
            {
                return this.userLanguage;
            }
            set
            {
                // Converted the same way as Value. The result is lowercased and searched for "it"
                // and "en" by every language-dependent getter.
                this.userLanguage = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public bool ShowGroups
        {
            get
            {
                return this.showGroups;
            }
            set
            {
                // Affects only CompareTo, switching sorting between name alone and group then
                // name.
                this.showGroups = value;
            }
        }
        
        #endregion Generics Property

        #region Comparer Method

        /// <summary>
        /// Sorting order uses string.CompareTo, which compares with the current culture. Anything
        /// that is not a BIGChartProperty, null included, throws ArgumentException.
        /// </summary>
        public override int CompareTo(object obj)
        {
            if (obj is BIGChartProperty)
            {
                BIGChartProperty b = (BIGChartProperty)obj;

                // Only this object's showGroups is consulted, so for a consistent sort every item
                // in a list should carry the same setting.
                if (this.showGroups)
                {
                    // Example: groups "Axes" and "Legend" order by group regardless of name; two
                    // items in "Axes" fall through to Name, so "Color" sorts before "Width".
                    int result = this.GroupName.CompareTo(b.GroupName);
                    if (result == 0)
                        result = this.Name.CompareTo(b.Name);
                    return result;
                }
                else
                    return this.Name.CompareTo(b.Name);
            }
            else
                throw new ArgumentException("Object is not a BIGChartProperty");
        }

        #endregion Comparer Method
    }

    #endregion BIGChartPropertyDB


    #region BIGChartSeriePropertyDB

    /// <summary>
    /// Exposed to COM only through IBIGChartSeriePropertyDB. It mirrors BIGChartProperty but
    /// targets CHARTS_SERIES_SETTINGS and uses a series id.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGChartSeriePropertyDB : BIGAbstractClassDB, IBIGChartSeriePropertyDB, IComparable
    {
        #region Private Members

        private string code = "";
        private string name1040 = "";
        private string name1033 = "";
        private string description1040 = "";
        private string description1033 = "";
        private Static.Enum.GUIPropertyKind kind = Static.Enum.GUIPropertyKind.Boolean;
        private string defaultValue = "";
        private int idGroup = 0;
        private string groupName1040 = "";
        private string groupName1033 = "";
        private string _value = "";
        /// <summary>
        /// Written to the ID_Chart column of CHARTS_SERIES_SETTINGS on insert and update, and
        /// diffed against previous_idChartSerie.
        /// </summary>
        private int idChartSerie = 0;
        private List<BIGGUIPropertySelectItem> propertySelectItems1040 = null;
        private List<BIGGUIPropertySelectItem> propertySelectItems1033 = null;
        private bool showGroups = false;
        private string userLanguage = "";

        // Used for check changes on save
        private string previous_value = "";
        /// <summary>
        /// Starts at 0, so a non-zero series id counts as changed until the first successful save
        /// sets the baseline.
        /// </summary>
        private int previous_idChartSerie = 0;

        #endregion Private Members

        #region Constructor

        public BIGChartSeriePropertyDB()
            : base()
        {
        }

        public BIGChartSeriePropertyDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        public BIGChartSeriePropertyDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion Constructor

        #region Database Methods

        /// <summary>
        /// Same flow as the chart setting: insert when fi is -1, otherwise update only when the
        /// trace notes show a difference, then refresh the baselines. It returns false with
        /// ExceptionMessage on an exception.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool saveChangesResult = false;
            SqlConnection SQLDBConn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                SQLDBConn.ConnectionString = this.connectionString;
                SqlCommand SQLDBCmd = new SqlCommand();
                SQLDBCmd.Connection = SQLDBConn;
                SQLDBCmd.CommandType = CommandType.Text;
                // A null user name is sent as an empty string.
                SQLDBCmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                SQLDBConn.Open();

                // An fi of -1 is the only value that selects the INSERT.
                if (this.fi == -1)
                {
                    // NEW ------------------------------------------------------------------------------------
                    SQLDBCmd.CommandText = "SET NOCOUNT ON; " +
                    "INSERT INTO CHARTS_SERIES_SETTINGS " +
                    "(NAME,ID_Chart,USERNAME,TIMESTAMP,VALUE)" +
                    "VALUES(" +
                    "'" + BIG.Static.Conversion.StrToSQL(code) + "'," +
                    idChartSerie.ToString() + "," +
                    "@USERNAME," +
                    "GETDATE()" + "," +
                    "'" + BIG.Static.Conversion.StrToSQL(_value) + "')" +
                    "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // With NOCOUNT on, ExecuteScalar yields the SCOPE_IDENTITY() of this insert,
                    // which becomes fi and routes later saves to the UPDATE.
                    this.fi = Convert.ToInt32(SQLDBCmd.ExecuteScalar());

                    if (this.traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.New,
                            SQLDBCmd.CommandText,
                            "New record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    //----------------------------------------------------------------------------------------
                    SQLDBCmd.CommandText = "SELECT TIMESTAMP FROM CHARTS_SERIES_SETTINGS WHERE ID=" + this.fi.ToString();
                    // Reads back the server-side GETDATE() value so the object carries the stored
                    // timestamp.
                    this.timeStamp = Convert.ToDateTime(SQLDBCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    this.usernameEdit = CurrentUsernameEdit;

                    saveChangesResult = true;
                }
                else
                {
                    // UPDATE ---------------------------------------------------------------------------------
                    string traceNotes = GetSaveChangesTraceNotes();
                    // An empty note string skips the UPDATE and reports success without any write.
                    if (traceNotes.Length > 0)
                    {
                        SQLDBCmd.CommandText =
                        "UPDATE CHARTS_SERIES_SETTINGS SET " +
                        "ID_Chart=" + idChartSerie.ToString() +
                        ", VALUE='" + BIG.Static.Conversion.StrToSQL(_value) + "'" +
                        ",USERNAME=@USERNAME" +
                        ",TIMESTAMP=GETDATE()" +
                        " WHERE ID=" + this.ID.ToString() + ";";
                        // Zero affected rows returns false without an exception, and the baselines
                        // are still refreshed below.
                        saveChangesResult = (SQLDBCmd.ExecuteNonQuery() > 0);

                        if (this.traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Edit,
                                SQLDBCmd.CommandText,
                                 traceNotes);

                        if (saveChangesResult)
                        {
                            SQLDBCmd.CommandText = "SELECT TIMESTAMP FROM CHARTS_SERIES_SETTINGS WHERE ID=" + this.fi.ToString();
                            this.timeStamp = Convert.ToDateTime(SQLDBCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;

                            saveChangesResult = true;
                        }
                    }
                    else
                        saveChangesResult = true;
                }
                // Skipped when an exception is thrown, so the pending differences are detected
                // again on the next save.
                this.UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // Logs only when a logger was supplied; the message also goes back through
                // ExceptionMessage.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                saveChangesResult = false;
            }
            //--------------------------------------------------------------------------------------------------
            finally
            {
                if (SQLDBConn != null && SQLDBConn.State != ConnectionState.Closed)
                    SQLDBConn.Close();
            }

            return saveChangesResult;
        }

        /// <summary>
        /// Called from SaveChanges, builds the description string for trace detail
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            // The update path uses this overload, so only changed fields are reported.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Called from SaveChanges, builds the description string for trace detail
        /// </summary>
        /// <param name="bTraceAll">TRUE = trace all field / FALSE = trace only field that has changed</param>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNotes = "";
            try
            {
                // for each field check database value with current, if different add a phrase to Notes
                if (bTraceAll || this.previous_value != this._value)
                    AddDifferenceToTraceNote("VALUE", this.previous_value, this._value, ref traceNotes);

                // The series id difference is recorded under the label "CHARTS_SERIES_SETTINGS"
                // rather than a column name.
                if (bTraceAll || this.previous_idChartSerie != this.idChartSerie)
                    AddDifferenceToTraceNote("CHARTS_SERIES_SETTINGS", this.previous_idChartSerie, this.idChartSerie, ref traceNotes);
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return traceNotes;
        }

        /// <summary>
        /// Deletes by fi, ignores the affected-row count, and returns false only on an exception.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool deleteResult = false;
            SqlConnection SQLDBConn = new SqlConnection();

            try
            {
                SQLDBConn.ConnectionString = this.connectionString;
                SqlCommand SQLDBCmd = new SqlCommand();
                SQLDBCmd.Connection = SQLDBConn;
                SQLDBCmd.CommandType = CommandType.Text;
                SQLDBConn.Open();

                SQLDBCmd.CommandText =
                    "DELETE FROM CHARTS_SERIES_SETTINGS WHERE ID =" + this.fi.ToString() + ";";
                // A missing row is not detected: the method still traces and returns true.
                SQLDBCmd.ExecuteNonQuery();

                if (this.traceActive)
                    SaveTrace(CurrentUsernameEdit,
                        Static.Enum.BlackBox.Action.Remove, SQLDBCmd.CommandText,
                        "Removed record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                // Resetting fi makes the next SaveChanges insert a new row.
                this.fi = -1;
                deleteResult = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", e.Message);
                deleteResult = false;
            }
            //--------------------------------------------------------------------------------------------------
            finally
            {
                if (SQLDBConn != null && SQLDBConn.State != ConnectionState.Closed)
                    SQLDBConn.Close();
            }

            return deleteResult;
        }

        /// <summary>
        /// Used by savechanges to record changes to TRACE database
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // The value and series id baselines are refreshed after a save.
            this.previous_value = this._value;
            this.previous_idChartSerie = this.idChartSerie;
        }

        /// <summary>
        /// Set internal value for Black Box trace (log)
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Uses the Charts_Serie_Setting category so series traces are kept apart from
            // chart-setting traces.
            this.traceArea = Static.Enum.BlackBox.Area.Configuration;
            this.traceSection = Static.Enum.BlackBox.Section.Charts;
            this.traceCategory = Static.Enum.BlackBox.Category.Charts_Serie_Setting;
            this.traceSubCategory = Static.Enum.BlackBox.SubCategory.None;
            // fj gets the name of the table this class writes to.
            this.fj = "CHARTS_SERIES_SETTINGS";
        }

        /// <summary>
        /// Returns a string used to track elements
        /// </summary>
        protected override string GetTraceKeywords()
        {
            // Same format as for chart settings, such as "COLOR|1".
            return this.code + "|" + this._value;
        }

        #endregion Database Methods
        
        #region Generics Property
        
        public int IDGroup
        {
            get
            {
                return this.idGroup;
            }
        }

        public string Code
        {
            get
            {
                return this.code;
            }
        }

        public string Name
        {
            get
            {
                // Example: "en-GB" gives name1033, and anything matching neither "it" nor "en"
                // gives name1040.
                if (this.userLanguage.ToLower().Contains("it"))
                    return this.name1040;
                else if (this.userLanguage.ToLower().Contains("en"))
                    return this.name1033;

                return this.name1040;
            }
        }

        public string Description
        {
            get
            {
                if (this.userLanguage.ToLower().Contains("it"))
                    return this.description1040;
                else if (this.userLanguage.ToLower().Contains("en"))
                    return this.description1033;

                return this.description1040;
            }
        }

        public Static.Enum.GUIPropertyKind Kind
        {
            get
            {
                return this.kind;
            }
        }

        public List<BIGGUIPropertySelectItem> PropertySelectItems
        {
            get
            {
                // Returns the stored list as is, which may be null.
                if (this.userLanguage.ToLower().Contains("it"))
                    return this.propertySelectItems1040;
                else if (this.userLanguage.ToLower().Contains("en"))
                    return this.propertySelectItems1033;

                return this.propertySelectItems1040;
            }
        }

        public string DefaultValue
        {
            get
            {
                return this.defaultValue;
            }
        }

        public string GroupName
        {
            get
            {
                // Falls back across both languages when the chosen group name is empty, and
                // returns "" only if both are empty.
                string gropupName = "";

                if (this.userLanguage.ToLower().Contains("it"))
                    gropupName = this.groupName1040;
                else if (this.userLanguage.ToLower().Contains("en"))
                    gropupName = this.groupName1033;

                if (gropupName == "")
                    gropupName = this.groupName1040;
                if (gropupName == "")
                    gropupName = this.groupName1033;

                return gropupName;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // SaveChanges stores and compares the converted text, not the raw argument.
                _value = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public int ID_ChartSerie
        {
            get
            {
                return this.idChartSerie;
            }
            set
            {
                // Picked up as a change on the next save when it differs from
                // previous_idChartSerie.
                this.idChartSerie = value;
            }
        }

        public string UserLanguage
        {
            get
            {
                return this.userLanguage;
            }
            set
            {
                // Converted text; the getters search its lowercase form for "it" and "en".
                this.userLanguage = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public bool ShowGroups
        {
            get
            {
                return this.showGroups;
            }
            set
            {
                this.showGroups = value;
            }
        }

        #endregion Generics Property

        #region Comparer Method 

        /// <summary>
        /// Orders by group then name when this item's showGroups is set, and by name alone
        /// otherwise. A non-matching or null argument throws ArgumentException.
        /// </summary>
        public override int CompareTo(object obj)
        {
            if (obj is BIGChartSeriePropertyDB)
            {
                BIGChartSeriePropertyDB b = (BIGChartSeriePropertyDB)obj;

                // Only the receiver's flag is read, so mixed ShowGroups values in one list can
                // sort inconsistently depending on comparison order.
                if (this.showGroups)
                {
                    int result = this.GroupName.CompareTo(b.GroupName);
                    if (result == 0)
                        result = this.Name.CompareTo(b.Name);
                    return result;
                }
                else
                    return this.Name.CompareTo(b.Name);
            }
            else
                throw new ArgumentException("Object is not a BIGChartSeriePropertyDB");
        }

        #endregion Comparer Method

    }

    #endregion BIGChartSeriePropertyDB

    #endregion BIG_CHART_PROPERTIES ---------------------------------------------------------------------------


    #region BIG_CHART_FOLDER -------------------------------------------------------------------------------

        #region BIGChartFolderDB

    /// <summary>
    /// Exposed to COM only through IBIGChartFolderDB. Each instance is one CHARTS_FOLDER row plus
    /// an in-memory list of child folders.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGChartFolderDB : BIGAbstractClassDB, IBIGChartFolderDB
        {

        #region Private Members

        /// <summary>
        /// Stored in NAME on insert and on every update, and used as the whole trace keyword.
        /// </summary>
        private string name = "";
        /// <summary>
        /// -1 by default; SaveChanges writes any value of 0 or below as SQL NULL in ID_PARENT.
        /// </summary>
        private int parentFolder = -1;
        /// <summary>
        /// Held only in memory; no shown SQL reads or writes it.
        /// </summary>
        private int dataProcessCount = 0;

        // Used for check changes on save
        private string previous_name = "";
        /// <summary>
        /// Starts equal to the parentFolder default, so an untouched parent does not count as a
        /// change.
        /// </summary>
        private int previous_parentFolder = -1;

        #endregion Private Members

        #region Public Members

        /// <summary>
        /// Null until AddChildFolder first runs on this instance; FolderChildCount and FolderChild
        /// both handle the null case.
        /// </summary>
        public List<BIGChartFolderDB> ChildFolders;

        #endregion Public Members
        
        #region Internal

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Stored after DelphiValueToString conversion, and that converted text is what
                // gets saved and diffed.
                this.name = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public int ParentFolder
        {
            get
            {
                return this.parentFolder;
            }
            set
            {
                // No validation here; SaveChanges turns values of 0 or below into NULL.
                this.parentFolder = value;
            }
        }

        public int DataProcessCount
        {
            get
            {
                return this.dataProcessCount;
            }
            set
            {
                // A plain counter with no effect on saving, deleting or the child tree.
                this.dataProcessCount = value;
            }
        }

        /// <summary>
        /// Returns 0 both before any child is attached and when the list is empty.
        /// </summary>
        public int FolderChildCount
        {
            get
            {
                if (this.ChildFolders != null)
                    return this.ChildFolders.Count;

                return 0;
            }
        }

        /// <summary>
        /// Returns null when there is no list or Index is past the end; a negative Index passes the
        /// check and makes the List indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public BIGChartFolderDB FolderChild(int Index)
        {
            if (this.ChildFolders != null && Index < this.ChildFolders.Count)
                return this.ChildFolders[Index];

            return null;
        }

        /// <summary>
        /// Attaches Folder under every node in this subtree whose fi equals Folder.ParentFolder,
        /// visiting children recursively, including one just added. Example: root fi 1; adding A
        /// (parent 1, fi 2) puts A under root; adding B (parent 2) then reaches A and puts B under
        /// A. A folder whose parent is not yet in the tree is attached nowhere, so parents must be
        /// added before their children. A null Folder throws on the ParentFolder read.
        /// </summary>
        public void AddChildFolder(BIGChartFolderDB Folder)
        {
            // Every visited node gets an empty list here, so after one call the whole reached
            // subtree has non-null ChildFolders.
            if (this.ChildFolders == null)
                this.ChildFolders = new List<BIGChartFolderDB>();

            // Search for first level child
            if (Folder.ParentFolder == this.fi)
                this.ChildFolders.Add(Folder);

            // Search for each child
            for (int i = 0; i < ChildFolders.Count; i++)
                ChildFolders[i].AddChildFolder(Folder);
        }

        #endregion Internal
        #region Constructor
        
        public BIGChartFolderDB()
            : base()
        {
        }

        public BIGChartFolderDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        public BIGChartFolderDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        #endregion Constructor
        #region Database Methods

        /// <summary>
        /// Used by savechanges to record changes to TRACE database
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Called at the end of every completed SaveChanges; an exception in the save leaves
            // the old baselines in place.
            this.previous_name = this.name;
            this.previous_parentFolder = this.parentFolder;
        }

        /// <summary>
        /// Called from SaveChanges, builds the description string for trace detail
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            // The update path uses only changed fields; insert, delete and trace use the bTraceAll
            // overload.
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Called from SaveChanges, builds the description string for trace detail
        /// </summary>
        /// <param name="bTraceAll">TRUE = trace all field / FALSE = trace only field that has changed</param>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // Example: renaming "Sales" to "Sales 2024" with the same parent adds only the NAME
            // difference, and SaveChanges runs the UPDATE.
            string traceNotes = "";
            try
            {
                // for each field check database value with current, if different add a phrase to Notes
                if (bTraceAll || this.previous_name != this.name)
                    AddDifferenceToTraceNote("NAME", this.previous_name, this.name, ref traceNotes);

                // The comparison uses the raw int, so moving from -1 to 0 counts as a change even
                // though both are written as NULL.
                if (bTraceAll || this.previous_parentFolder != this.parentFolder)
                    AddDifferenceToTraceNote("ID_PARENT", this.previous_parentFolder, this.parentFolder, ref traceNotes);
            }
            catch (Exception ex)
            {
                // An exception is logged and the notes built so far are returned; an empty result
                // makes SaveChanges skip the UPDATE.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return traceNotes;
        }

        /// <summary>
        /// Set internal value for Black Box trace (log)
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Folder traces fall under the Charts_Folder category in the configuration area.
            this.traceArea = Static.Enum.BlackBox.Area.Configuration;
            this.traceSection = Static.Enum.BlackBox.Section.Charts;
            this.traceCategory = Static.Enum.BlackBox.Category.Charts_Folder;
            this.traceSubCategory = Static.Enum.BlackBox.SubCategory.None;
            // fj is set to the folder table name used in this class's SQL.
            this.fj = "CHARTS_FOLDER";
        }

        /// <summary>
        /// Returns a string used to track elements
        /// </summary>
        protected override string GetTraceKeywords()
        {
            // Only the folder name is used, so folders with equal names share trace keywords.
            return this.name;
        }

        /// <summary>
        /// Inserts or updates one CHARTS_FOLDER row, including NAME and ID_PARENT on every update.
        /// It returns false and fills ExceptionMessage on an exception, with the connection closed
        /// in every case.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool saveChangesResult = false;
            SqlConnection SQLDBConn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                SQLDBConn.ConnectionString = this.connectionString;
                SqlCommand SQLDBCmd = new SqlCommand();
                SQLDBCmd.Connection = SQLDBConn;
                SQLDBCmd.CommandType = CommandType.Text;
                // A null user name is sent as an empty string.
                SQLDBCmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                SQLDBConn.Open();

                // check for -1 and convert it to DBNULL
                string parentFolderStr = "";
                // Example: parentFolder 5 writes 5; 0 or -1 writes the unquoted literal NULL, so
                // the folder is stored without a parent.
                if (this.parentFolder > 0)
                    parentFolderStr = Convert.ToString(this.parentFolder);
                else
                    parentFolderStr = "NULL";

                // Only fi == -1 selects the INSERT; any other value updates by this.ID.
                if (this.fi == -1)
                {
                    // NEW ------------------------------------------------------------------------------------
                    SQLDBCmd.CommandText = "SET NOCOUNT ON; " +
                    "INSERT INTO CHARTS_FOLDER " +
                    "(NAME,ID_PARENT,USERNAME,TIMESTAMP)" +
                    "VALUES(" +
                    "'" + BIG.Static.Conversion.StrToSQL(this.name) + "'," +
                    parentFolderStr + "," +
                    "@USERNAME," +
                    "GETDATE()" +
                    ")SELECT SCOPE_IDENTITY() AS ANAID;";
                    // ExecuteScalar returns the SCOPE_IDENTITY() of the insert because NOCOUNT
                    // suppresses the row count; fi takes that id, which child folders then match
                    // through AddChildFolder.
                    this.fi = Convert.ToInt32(SQLDBCmd.ExecuteScalar());

                    if (this.traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.New,
                            SQLDBCmd.CommandText,
                            "New record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    //----------------------------------------------------------------------------------------
                    SQLDBCmd.CommandText = "SELECT TIMESTAMP FROM CHARTS_FOLDER WHERE ID=" + this.fi.ToString();
                    // The stored GETDATE() value is read back so the object's timestamp matches
                    // the row.
                    this.timeStamp = Convert.ToDateTime(SQLDBCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    this.usernameEdit = CurrentUsernameEdit;

                    saveChangesResult = true;
                }
                else
                {
                    // UPDATE ---------------------------------------------------------------------------------
                    string traceNotes = GetSaveChangesTraceNotes();
                    // An empty note string means neither NAME nor ID_PARENT changed, and the
                    // method returns true without writing.
                    if (traceNotes.Length > 0)
                    {
                        // NAME and ID_PARENT are both rewritten together, even when only one of
                        // them changed.
                        SQLDBCmd.CommandText =
                        "UPDATE CHARTS_FOLDER SET " +
                        "NAME='" + BIG.Static.Conversion.StrToSQL(this.name) + "'" +
                        ", ID_PARENT=" + parentFolderStr +
                        ", USERNAME=@USERNAME" +
                        ",TIMESTAMP=GETDATE()" +
                        " WHERE ID=" + this.ID.ToString() + ";";
                        // True only when the UPDATE matched a row; zero rows gives false without
                        // an exception.
                        saveChangesResult = (SQLDBCmd.ExecuteNonQuery() > 0);

                        if (this.traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Edit,
                                SQLDBCmd.CommandText,
                                traceNotes);

                        // The timestamp and editing user are refreshed only after a successful
                        // UPDATE.
                        if (saveChangesResult)
                        {
                            SQLDBCmd.CommandText = "SELECT TIMESTAMP FROM CHARTS_FOLDER WHERE ID=" + this.fi.ToString();
                            this.timeStamp = Convert.ToDateTime(SQLDBCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;

                            saveChangesResult = true;
                        }
                    }
                    else
                        saveChangesResult = true;
                }

                //-------------------------------------------------------------------------------------------
                this.UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // The logger is optional; ExceptionMessage always carries the error text.
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                saveChangesResult = false;
            }
            //--------------------------------------------------------------------------------------------------
            finally
            {
                // Closes the connection on every path once it has been opened.
                if (SQLDBConn != null && SQLDBConn.State != ConnectionState.Closed)
                    SQLDBConn.Close();
            }

            return saveChangesResult;
        }

        /// <summary>
        /// Detaches the charts that reference this folder, then deletes the folder row. It returns
        /// false only on an exception.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool deleteResult = false;
            SqlConnection SQLDBConn = new SqlConnection();

            try
            {
                SQLDBConn.ConnectionString = this.connectionString;
                SqlCommand SQLDBCmd = new SqlCommand();
                SQLDBCmd.Connection = SQLDBConn;
                SQLDBCmd.CommandType = CommandType.Text;
                SQLDBConn.Open();

                // Dereference on CHARTS
                SQLDBCmd.CommandText = "UPDATE CHARTS SET ID_Folder=NULL WHERE ID_Folder=" + this.fi.ToString();
                // Charts in this folder get ID_Folder NULL before the folder row goes, so no chart
                // row keeps pointing at the removed id. Child folders whose ID_PARENT is this
                // folder are not changed by this method.
                SQLDBCmd.ExecuteNonQuery();
                // Delete from CHARTS_FOLDER
                SQLDBCmd.CommandText =
                    "DELETE FROM CHARTS_FOLDER WHERE ID=" + this.fi.ToString();
                // The affected-row count is ignored, so a folder row that is already gone still
                // yields true.
                SQLDBCmd.ExecuteNonQuery();

                // The trace records only the DELETE statement text, since CommandText was
                // overwritten after the chart update, plus every field through bTraceAll.
                if (this.traceActive)
                    SaveTrace(CurrentUsernameEdit,
                        Static.Enum.BlackBox.Action.Remove, SQLDBCmd.CommandText,
                        "Removed record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                // fi goes back to -1, so a later SaveChanges inserts a new folder, and
                // AddChildFolder no longer matches children by the old id.
                this.fi = -1;
                deleteResult = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", e.Message);
                deleteResult = false;
            }
            //--------------------------------------------------------------------------------------------------
            finally
            {
                if (SQLDBConn != null && SQLDBConn.State != ConnectionState.Closed)
                    SQLDBConn.Close();
            }

            return deleteResult;
        }

        #endregion Database Methods
    }
    #endregion BIGChartFolderDB

    #endregion BIG_CHART_FOLDER --------------------------------------------------------------------------------------
}

/*
 * Stores one weekly planning in WEEKLY_PLANNINGS. It covers name and description, an active flag,
 * instance GUIDs and addresses for the planning, its command and its state, a write case, and a
 * reset kind with its time and minutes. It also holds five T labels with their colors, a suspend
 * flag and an environment id. Each persisted field has a previous_ twin that UpdatePreviousValues
 * refreshes and GetSaveChangesTraceNotes compares to build the change note. SaveChanges binds all
 * text fields as parameters, then inserts when recordID is -1, or updates only when the note is
 * non-empty. Delete first removes the planning's rows from WEEKLY_PLANNING_ACTIONS, then the
 * planning row itself.
 */
using BlackBox = BIG.Static.Enum.BlackBox;
namespace BIG.Database.Classes
{
    using System;
    using System.Runtime.InteropServices;
    using BIG.Shared.Classes;
    using System.Data.SqlClient;
    using System.Data;
    using System.Diagnostics;
    using BIG.Static;
    using BIG.Static.Enum;

    /// <summary>
    /// With ClassInterfaceType.None, COM clients use IBIGWeeklyPlanningDB rather than a generated
    /// class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGWeeklyPlanningDB : BIGAbstractClassDB, IBIGWeeklyPlanningDB
    {
        #region private variables
        private string name = "";
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        private string description = "";
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }
        /// <summary>
        /// Stored by concatenating bool.ToString() into the SQL, so the command contains the quoted
        /// literal 'True' or 'False'.
        /// </summary>
        private bool active = false;
        public bool Active
        {
            get { return this.active; }
            set { this.active = value; }
        }
        private string instanceguid = "";
        public string Instanceguid
        {
            get { return this.instanceguid; }
            set { this.instanceguid = value; }
        }
        private string address = "";
        public string Address
        {
            get { return this.address; }
            set { this.address = value; }
        }
        /// <summary>
        /// Defaults to Single; SaveChanges stores the enum's integer value, not its name.
        /// </summary>
        private WeeklyPlanningWriteCase writecase = global::BIG.Static.Enum.WeeklyPlanningWriteCase.Single;
        public WeeklyPlanningWriteCase Writecase
        {
            get { return this.writecase; }
            set { this.writecase = value; }
        }
        /// <summary>
        /// Sospendi all'evento di variazione esterna
        /// </summary>
        private bool suspendOnExternalVariation = false;
        /// <summary>
        /// Sospendi all'evento di variazione esterna
        /// </summary>
        public bool SuspendOnExternalVariation
        {
            get => suspendOnExternalVariation;
            set => suspendOnExternalVariation = value;
        }

        /// <summary>
        /// Defaults to None and, like writecase, is stored as its Int32 value.
        /// </summary>
        private WeeklyPlanningResetKind resetkind = global::BIG.Static.Enum.WeeklyPlanningResetKind.None;
        public WeeklyPlanningResetKind Resetkind
        {
            get { return this.resetkind; }
            set { this.resetkind = value; }
        }
        /// <summary>
        /// Written and compared as a full DateTime; DateTime.MinValue is the default until a reset
        /// time is assigned.
        /// </summary>
        private DateTime resettime = DateTime.MinValue;
        public DateTime Resettime
        {
            get { return this.resettime; }
            set
            {
                this.resettime = value;
                // Keeps resettimestring in step whenever the time is set through this property; in
                // a .NET custom format ':' is the culture's time separator while '-' is copied
                // literally.
                this.resettimestring = resettime.ToString("dd-MM-yy HH:mm:ss");
            }
        }
        private string resettimestring = "";
        /// <summary>
        /// Setting this string does not change resettime, and SaveChanges neither stores nor
        /// compares it, so its value lives only on this object.
        /// </summary>
        public string Resettimestring
        {
            get { return this.resettimestring; }
            set { this.resettimestring = value; }
        }
        /// <summary>
        /// -1 is the default before any value is assigned, and it is written unchanged into
        /// RESETMINUTES.
        /// </summary>
        private Int32 resetminutes = -1;
        public Int32 Resetminutes
        {
            get { return this.resetminutes; }
            set { this.resetminutes = value; }
        }
        /// <summary>
        /// The command and state addresses each come with their own instance GUID, and all four are
        /// bound as separate parameters.
        /// </summary>
        private string instanceguidCommandAddress = "";
        public string InstanceguidCommandAddress
        {
            get { return this.instanceguidCommandAddress; }
            set { this.instanceguidCommandAddress = value; }
        }
        private string commandAddress = "";
        public string CommandAddress
        {
            get { return this.commandAddress; }
            set { this.commandAddress = value; }
        }
        private string instanceguidStateAddress = "";
        public string InstanceguidStateAddress
        {
            get { return this.instanceguidStateAddress; }
            set { this.instanceguidStateAddress = value; }
        }
        private string stateAddress = "";
        public string StateAddress
        {
            get { return this.stateAddress; }
            set { this.stateAddress = value; }
        }
        private string t1 = "";
        public string T1
        {
            get { return this.t1; }
            set { this.t1 = value; }
        }
        private string t2 = "";
        public string T2
        {
            get { return this.t2; }
            set { this.t2 = value; }
        }
        private string t3 = "";
        public string T3
        {
            get { return this.t3; }
            set { this.t3 = value; }
        }
        private string t4 = "";
        public string T4
        {
            get { return this.t4; }
            set { this.t4 = value; }
        }
        private string t5 = "";
        public string T5
        {
            get { return this.t5; }
            set { this.t5 = value; }
        }
        private string t1color = "";
        public string T1Color
        {
            get { return this.t1color; }
            set { this.t1color = value; }
        }
        private string t2color = "";
        public string T2Color
        {
            get { return this.t2color; }
            set { this.t2color = value; }
        }
        private string t3color = "";
        public string T3Color
        {
            get { return this.t3color; }
            set { this.t3color = value; }
        }
        private string t4color = "";
        public string T4Color
        {
            get { return this.t4color; }
            set { this.t4color = value; }
        }
        private string t5color = "";
        public string T5Color
        {
            get { return this.t5color; }
            set { this.t5color = value; }
        }
        /// <summary>
        /// -1 is the default environment id and is concatenated into ID_ENVIRONMENT as a plain
        /// number.
        /// </summary>
        private int idEnvironment = -1;
        public int IDEnvironment
        {
            get { return this.idEnvironment; }
            set { this.idEnvironment = value; }
        }

        /// <summary>
        /// Baseline of the last loaded or saved values; the defaults match the live fields'
        /// defaults, so a fresh object with no edits shows no difference.
        /// </summary>
        private string previous_name = "";
        private string previous_description = "";
        private bool previous_active = false;
        private string previous_instanceguid = "";
        private string previous_address = "";
        private WeeklyPlanningWriteCase previous_writecase = global::BIG.Static.Enum.WeeklyPlanningWriteCase.Single;
        private WeeklyPlanningResetKind previous_resetkind = global::BIG.Static.Enum.WeeklyPlanningResetKind.None;
        private DateTime previous_resettime = DateTime.MinValue;
        private Int32 previous_resetminutes = -1;
        private string previous_instanceguidCommandAddress = "";
        private string previous_commandAddress = "";
        private string previous_instanceguidStateAddress = "";
        private string previous_stateAddress = "";
        private string previous_t1 = "";
        private string previous_t2 = "";
        private string previous_t3 = "";
        private string previous_t4 = "";
        private string previous_t5 = "";
        private string previous_t1color = "";
        private string previous_t2color = "";
        private string previous_t3color = "";
        private string previous_t4color = "";
        private string previous_t5color = "";
        /// <summary>
        /// Sospendi all'evento di variazione esterna
        /// </summary>
        private bool previous_suspendOnExternalVariation = false;
        private int previous_idEnvironment = -1;
        #endregion
        #region constructors
        /// <summary>
        /// Empty constructor
        /// </summary>
        public BIGWeeklyPlanningDB() : base()
        {
        }
        /// <summary>
        /// string constructor
        /// </summary>
        public BIGWeeklyPlanningDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }
        /// <summary>
        /// Logger constructor
        /// </summary>
        public BIGWeeklyPlanningDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        #endregion
        /// <summary>
        /// Updates the previous values to the current one, to be called after saved or loaded only
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Copies all twenty-five tracked fields; any field left out here would be reported as
            // changed on every later save. resettimestring has no twin.
            this.previous_name = this.name;
            this.previous_description = this.description;
            this.previous_active = this.active;
            this.previous_instanceguid = this.instanceguid;
            this.previous_address = this.address;
            this.previous_writecase = this.writecase;
            this.previous_resetkind = this.resetkind;
            this.previous_resettime = this.resettime;
            this.previous_resetminutes = this.resetminutes;
            this.previous_instanceguidCommandAddress = this.instanceguidCommandAddress;
            this.previous_commandAddress = this.commandAddress;
            this.previous_instanceguidStateAddress = this.instanceguidStateAddress;
            this.previous_stateAddress = this.stateAddress;
            this.previous_t1 = this.t1;
            this.previous_t1color = this.t1color;
            this.previous_t2 = this.t2;
            this.previous_t2color = this.t2color;
            this.previous_t3 = this.t3;
            this.previous_t3color = this.t3color;
            this.previous_t4 = this.t4;
            this.previous_t4color = this.t4color;
            this.previous_t5 = this.t5;
            this.previous_t5color = this.t5color;
            this.previous_suspendOnExternalVariation = this.suspendOnExternalVariation;
            this.previous_idEnvironment = this.idEnvironment;
        }
        /// <summary>
        /// Gets the trace notes according to the coherent values
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            // Each differing pair passes its label with the old and new value to
            // AddDifferenceToTraceNote; an empty result tells SaveChanges to skip the UPDATE.
            // timeStamp and resettimestring are not compared.
            string TRACE_NOTE = "";
            if (this.previous_name != this.name)
                AddDifferenceToTraceNote("name", this.previous_name, this.name, ref TRACE_NOTE);
            if (this.previous_description != this.description)
                AddDifferenceToTraceNote("description", this.previous_description, this.description, ref TRACE_NOTE);
            if (this.previous_active != this.active)
                AddDifferenceToTraceNote("active", this.previous_active, this.active, ref TRACE_NOTE);
            if (this.previous_instanceguid != this.instanceguid)
                AddDifferenceToTraceNote("instanceguid", this.previous_instanceguid, this.instanceguid, ref TRACE_NOTE);
            if (this.previous_address != this.address)
                AddDifferenceToTraceNote("address", this.previous_address, this.address, ref TRACE_NOTE);
            if (this.previous_writecase != this.writecase)
                AddDifferenceToTraceNote("writecase", this.previous_writecase, this.writecase, ref TRACE_NOTE);
            if (this.previous_resetkind != this.resetkind)
                AddDifferenceToTraceNote("resetkind", this.previous_resetkind, this.resetkind, ref TRACE_NOTE);
            // DateTime comparison is exact, so a resettime that differs only in ticks still counts
            // as changed.
            if (this.previous_resettime != this.resettime)
                AddDifferenceToTraceNote("resettime", this.previous_resettime, this.resettime, ref TRACE_NOTE);
            if (this.previous_resetminutes != this.resetminutes)
                AddDifferenceToTraceNote("resetminutes", this.previous_resetminutes, this.resetminutes, ref TRACE_NOTE);
            if (this.previous_instanceguidCommandAddress != this.instanceguidCommandAddress)
                AddDifferenceToTraceNote("instanceguidCommandAddress", this.previous_instanceguidCommandAddress, this.instanceguidCommandAddress, ref TRACE_NOTE);
            if (this.previous_commandAddress != this.commandAddress)
                AddDifferenceToTraceNote("commandAddress", this.previous_commandAddress, this.commandAddress, ref TRACE_NOTE);
            if (this.previous_instanceguidStateAddress != this.instanceguidStateAddress)
                AddDifferenceToTraceNote("instanceguidStateAddress", this.previous_instanceguidStateAddress, this.instanceguidStateAddress, ref TRACE_NOTE);
            if (this.previous_stateAddress != this.stateAddress)
                AddDifferenceToTraceNote("stateAddress", this.previous_stateAddress, this.stateAddress, ref TRACE_NOTE);
            if (this.previous_t1 != this.t1)
                AddDifferenceToTraceNote("T1", this.previous_t1, this.t1, ref TRACE_NOTE);
            if (this.previous_t1color != this.t1color)
                AddDifferenceToTraceNote("T1color", this.previous_t1color, this.t1color, ref TRACE_NOTE);
            if (this.previous_t2 != this.t2)
                AddDifferenceToTraceNote("T2", this.previous_t2, this.t2, ref TRACE_NOTE);
            if (this.previous_t2color != this.t2color)
                AddDifferenceToTraceNote("T2color", this.previous_t2color, this.t2color, ref TRACE_NOTE);
            if (this.previous_t3 != this.t3)
                AddDifferenceToTraceNote("T3", this.previous_t3, this.t3, ref TRACE_NOTE);
            if (this.previous_t3color != this.t3color)
                AddDifferenceToTraceNote("T3color", this.previous_t3color, this.t3color, ref TRACE_NOTE);
            if (this.previous_t4 != this.t4)
                AddDifferenceToTraceNote("T4", this.previous_t4, this.t4, ref TRACE_NOTE);
            if (this.previous_t4color != this.t4color)
                AddDifferenceToTraceNote("T4color", this.previous_t4color, this.t4color, ref TRACE_NOTE);
            if (this.previous_t5 != this.t5)
                AddDifferenceToTraceNote("T5", this.previous_t5, this.t5, ref TRACE_NOTE);
            if (this.previous_t5color != this.t5color)
                AddDifferenceToTraceNote("T5color", this.previous_t5color, this.t5color, ref TRACE_NOTE);
            // The label used here is the column name SUSPEND_ON_EXTERNAL_VARIATION rather than the
            // field name.
            if (this.previous_suspendOnExternalVariation != this.suspendOnExternalVariation)
                AddDifferenceToTraceNote("SUSPEND_ON_EXTERNAL_VARIATION", this.previous_suspendOnExternalVariation, this.suspendOnExternalVariation, ref TRACE_NOTE);
            if (this.previous_idEnvironment != this.idEnvironment)
                AddDifferenceToTraceNote("IDEnvironment", this.previous_idEnvironment, this.idEnvironment, ref TRACE_NOTE);

            return TRACE_NOTE;
        }

        protected override void SetTraceDetails()
        {
            // Tags trace entries for this entity with the weekly planning section and the
            // BIGWeeklyPlanning label.
            traceArea = BlackBox.Area.BIGArea_Database;
            traceSection = BlackBox.Section.BIGSection_Weekly_Planning;
            traceCategory = BlackBox.Category.BIG_CAT_DBADMIN;
            traceSubCategory = BlackBox.SubCategory.None;
            fixedField = "BIGWeeklyPlanning";
        }

        protected override string GetTraceKeywords()
        {
            // The description alone is the keyword, so plannings that share a description share
            // the same keyword.
            return this.description;
        }
        /// <summary>
        /// Base save changes method
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // Stays false unless a branch sets it; an exception leaves it false.
            bool returnValue = false;
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                conn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();
                // These nineteen parameters are bound before the branch so the insert and the
                // update share them; AddText maps each null string to an empty one.
                AddText(cmd, "@NAME", this.name);
                AddText(cmd, "@DESCRIPTION", this.description);
                AddText(cmd, "@INSTANCEGUID", this.instanceguid);
                AddText(cmd, "@ADDRESS", this.address);
                AddText(cmd, "@INSTANCEGUID_COMMAND_ADDRESS", this.instanceguidCommandAddress);
                AddText(cmd, "@COMMAND_ADDRESS", this.commandAddress);
                AddText(cmd, "@INSTANCEGUID_STATE_ADDRESS", this.instanceguidStateAddress);
                AddText(cmd, "@STATE_ADDRESS", this.stateAddress);
                // @USERNAME takes the inherited usernameEdit field, not the CurrentUsernameEdit
                // argument.
                AddText(cmd, "@USERNAME", this.usernameEdit);
                AddText(cmd, "@T1", this.t1);
                AddText(cmd, "@T2", this.t2);
                AddText(cmd, "@T3", this.t3);
                AddText(cmd, "@T4", this.t4);
                AddText(cmd, "@T5", this.t5);
                AddText(cmd, "@T1_COLOR", this.t1color);
                AddText(cmd, "@T2_COLOR", this.t2color);
                AddText(cmd, "@T3_COLOR", this.t3color);
                AddText(cmd, "@T4_COLOR", this.t4color);
                AddText(cmd, "@T5_COLOR", this.t5color);
                // A recordID of -1 marks an unsaved planning, so it is inserted.
                if (this.recordID == -1)
                {
                    // Booleans are written as quoted bool.ToString() text, enums as their Int32
                    // values, and both DateTime values through Conversion.DateTimeToSQL. SET
                    // NOCOUNT ON plus the trailing SELECT make ExecuteScalar return the new
                    // identity.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO WEEKLY_PLANNINGS (NAME,DESCRIPTION,ACTIVE,INSTANCEGUID,ADDRESS,WRITECASE,RESETKIND,RESETTIME,RESETMINUTES,INSTANCEGUID_COMMAND_ADDRESS,COMMAND_ADDRESS,INSTANCEGUID_STATE_ADDRESS,STATE_ADDRESS,TIMESTAMP,USERNAME,T1,T2,T3,T4,T5, T1_COLOR, T2_COLOR, T3_COLOR, T4_COLOR, T5_COLOR, SUSPEND_ON_EXTERNAL_VARIATION, ID_ENVIRONMENT) values (@NAME,@DESCRIPTION,'" + this.active.ToString() + "',@INSTANCEGUID,@ADDRESS," + ((Int32)this.writecase).ToString() + "," + ((Int32)this.resetkind).ToString() + "," + Conversion.DateTimeToSQL(this.resettime) + "," + this.resetminutes.ToString() + ",@INSTANCEGUID_COMMAND_ADDRESS,@COMMAND_ADDRESS,@INSTANCEGUID_STATE_ADDRESS,@STATE_ADDRESS," + Conversion.DateTimeToSQL(this.timeStamp) + ",@USERNAME, @T1,@T2,@T3,@T4,@T5,@T1_COLOR,@T2_COLOR,@T3_COLOR,@T4_COLOR,@T5_COLOR,'" + this.suspendOnExternalVariation.ToString() + "', " + this.idEnvironment.ToString() + ");" +
                    "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The identity value is converted to Int32 and becomes recordID, so the next
                    // SaveChanges takes the update branch.
                    this.recordID = Convert.ToInt32(cmd.ExecuteScalar());
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BlackBox.Action.DBInsert, cmd.CommandText, "New record ID = " + this.recordID.ToString());
                    returnValue = true;
                }
                else
                {
                    // An empty note means no tracked field changed; the else branch reports
                    // success without a database call.
                    string TRACE_NOTE = GetSaveChangesTraceNotes();
                    if (TRACE_NOTE.Length > 0)
                    {
                        // Uses the same value formatting as the insert, and the row is matched on
                        // the ID property.
                        cmd.CommandText = "UPDATE WEEKLY_PLANNINGS SET NAME = @NAME,DESCRIPTION = @DESCRIPTION,ACTIVE = '" + this.active.ToString() + "',INSTANCEGUID = @INSTANCEGUID,ADDRESS = @ADDRESS,WRITECASE = " + ((Int32)this.writecase).ToString() + ",RESETKIND = " + ((Int32)this.resetkind).ToString() + ",RESETTIME = " + Conversion.DateTimeToSQL(this.resettime) + ",RESETMINUTES = " + this.resetminutes.ToString() + ",INSTANCEGUID_COMMAND_ADDRESS = @INSTANCEGUID_COMMAND_ADDRESS,COMMAND_ADDRESS = @COMMAND_ADDRESS,INSTANCEGUID_STATE_ADDRESS = @INSTANCEGUID_STATE_ADDRESS,STATE_ADDRESS = @STATE_ADDRESS,TIMESTAMP = " + Conversion.DateTimeToSQL(this.timeStamp) + ",USERNAME = @USERNAME,T1 = @T1,T2 = @T2,T3 = @T3,T4 = @T4,T5 = @T5,T1_COLOR = @T1_COLOR,T2_COLOR = @T2_COLOR,T3_COLOR = @T3_COLOR,T4_COLOR = @T4_COLOR,T5_COLOR = @T5_COLOR, SUSPEND_ON_EXTERNAL_VARIATION = '" + this.suspendOnExternalVariation.ToString() + "',ID_ENVIRONMENT = " + this.idEnvironment.ToString() + " WHERE  ID=" + this.ID.ToString();
                        // False when no row matched, for example after the row was deleted
                        // elsewhere, with no exception thrown.
                        returnValue = cmd.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, BlackBox.Action.DBUpdate, cmd.CommandText, TRACE_NOTE);
                        if (returnValue)
                            returnValue = true;
                    }
                    else
                    {
                        returnValue = true;
                    }
                }
                // Refreshes the baseline on every non-throwing path, including an update that
                // matched nothing.
                this.UpdatePreviousValues();
            }
            catch (Exception exp)
            {
                // Unlike the other entity classes here, the stack trace is appended both to the
                // log entry and to ExceptionMessage.
                if (this.bigLogger != null)
                    this.bigLogger.Log(99, GetType().Name, "SaveChanges", exp.Message + " " + exp.StackTrace);
                ExceptionMessage = exp.Message + " " + exp.StackTrace;
                returnValue = false;
            }
            finally
            {
                // Closes the connection whatever happened in the try block.
                if (conn != null)
                    if (conn.State != ConnectionState.Closed)
                        conn.Close();
            }
            return returnValue;
        }
        /// <summary>
        /// Used by SaveChanges for each text parameter; the null-coalescing keeps a null reference
        /// from becoming the parameter Value, which would leave the parameter unsupplied to SQL
        /// Server.
        /// </summary>
        private static void AddText(SqlCommand cmd, string parameterName, string value)
        {
            cmd.Parameters.AddWithValue(parameterName, (object)value ?? string.Empty);
        }
        /// <summary>
        /// Base delete method
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool returnValue = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();
                // Action rows that reference this planning go first, matched on IDWeeklyPlanning.
                // Both statements share one connection without a transaction, so if the second one
                // fails, the actions stay removed.
                cmd.CommandText = "DELETE FROM WEEKLY_PLANNING_ACTIONS WHERE IDWeeklyPlanning=" + this.recordID.ToString();
                cmd.ExecuteNonQuery();
                // Only this second command text reaches SaveTrace, because CommandText is
                // overwritten here.
                cmd.CommandText = "DELETE FROM WEEKLY_PLANNINGS WHERE ID=" + this.recordID.ToString();
                cmd.ExecuteNonQuery();
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BlackBox.Action.DBDelete, cmd.CommandText, "Removed record ID = " + this.recordID.ToString());
                // Setting recordID to -1 makes a later SaveChanges insert a new planning.
                this.recordID = -1;
                returnValue = true;
            }
            catch (Exception exp)
            {
                if (this.bigLogger != null)
                    this.bigLogger.Log(99, GetType().Name, "Delete", exp.Message);
                // Failures are logged when a logger exists and are reported to the caller only
                // through the false return.
                returnValue = false;
            }
            finally
            {
                if (conn != null)
                    if (conn.State != ConnectionState.Closed)
                        conn.Close();
            }
            return returnValue;
        }
    }
}

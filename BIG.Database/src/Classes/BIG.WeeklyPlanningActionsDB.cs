/*
 * Stores one weekly-planning action row in WEEKLY_PLANNING_ACTIONS. The row holds a planning id, a
 * day, a progressive time, a commands string and a username. Every saved field has a previous_
 * twin: UpdatePreviousValues copies the live values into those twins, and GetSaveChangesTraceNotes
 * compares the pairs to build a change note. SaveChanges inserts when recordID is -1 and takes the
 * new identity as recordID; otherwise it updates only when that note is non-empty. SaveChanges and
 * Delete each open their own SqlConnection and close it in a finally block, so the object holds no
 * open connection between calls.
 */
using BlackBox = BIG.Static.Enum.BlackBox;
namespace BIG.Database.Classes
{
    using System;
    using System.Runtime.InteropServices;
    using BIG.Shared.Classes;
    using System.Data.SqlClient;
    using System.Data;
    using BIG.Static;
    using BIG.Static.Enum;

    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach the
    /// members through IBIGWeeklyPlanningActionsDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGWeeklyPlanningActionsDB : BIGAbstractClassDB, IBIGWeeklyPlanningActionsDB
    {
        #region private variables
        /// <summary>
        /// Written to the IDWEEKLYPLANNING column; BIGWeeklyPlanningDB.Delete removes all action
        /// rows whose IDWeeklyPlanning equals the planning's recordID.
        /// </summary>
        private Int32 idweeklyplanning = 0;
        public Int32 Idweeklyplanning
        {
            get { return this.idweeklyplanning; }
            set { this.idweeklyplanning = value; }
        }
        private Int32 day = 0;
        public Int32 Day
        {
            get { return this.day; }
            set { this.day = value; }
        }
        private Int32 progressivetime = 0;
        public Int32 Progressivetime
        {
            get { return this.progressivetime; }
            set { this.progressivetime = value; }
        }
        /// <summary>
        /// If this is null, SaveChanges sends an empty string rather than a database NULL.
        /// </summary>
        private string commands = "";
        public string Commands
        {
            get { return this.commands; }
            set { this.commands = value; }
        }
        private string username = "";

        public string Username
        {
            get { return this.username; }
            set { this.username = value; }
        }

        /// <summary>
        /// Baseline of the values last loaded or saved; SaveChanges issues an UPDATE only when at
        /// least one of these differs from its live field.
        /// </summary>
        private string previous_commands = "";
        private DateTime previous_timestamp = DateTime.MinValue;
        private string previous_username = "";
        private Int32 previous_idweeklyplanning = 0;
        private Int32 previous_day = 0;
        private Int32 previous_progressivetime = 0;
        #endregion
        #region constructors
        /// <summary>
        /// Empty constructor
        /// </summary>
        public BIGWeeklyPlanningActionsDB() : base()
        {
            
        }
        /// <summary>
        /// string constructor
        /// </summary>
        public BIGWeeklyPlanningActionsDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
            
        }
        /// <summary>
        /// Logger constructor
        /// </summary>
        public BIGWeeklyPlanningActionsDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
            
        }
        #endregion
        /// <summary>
        /// Updates the previous values to the current one, to be called after saved or loaded only
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Resets the baseline, so a SaveChanges called right after this with no edits finds an
            // empty note, skips the UPDATE and returns true.
            this.previous_idweeklyplanning = this.idweeklyplanning;
            this.previous_day = this.day;
            this.previous_progressivetime = this.progressivetime;
            this.previous_commands = this.commands;
            this.previous_username = this.username;
        }
        /// <summary>
        /// Gets the trace notes according to the coherent values
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            // The timestamp is not compared, so changing only timeStamp leaves the note empty and
            // SaveChanges writes nothing.
            string TRACE_NOTE = "";
            if (this.previous_idweeklyplanning != this.idweeklyplanning)
                AddDifferenceToTraceNote("idweeklyplanning", this.previous_idweeklyplanning, this.idweeklyplanning, ref TRACE_NOTE);
            if (this.previous_day != this.day)
                AddDifferenceToTraceNote("day", this.previous_day, this.day, ref TRACE_NOTE);
            if (this.previous_progressivetime != this.progressivetime)
                AddDifferenceToTraceNote("progressivetime", this.previous_progressivetime, this.progressivetime, ref TRACE_NOTE);
            if (this.previous_commands != this.commands)
                AddDifferenceToTraceNote("commands", this.previous_commands, this.commands, ref TRACE_NOTE);
            if (this.previous_username != this.username)
                AddDifferenceToTraceNote("username", this.previous_username, this.username, ref TRACE_NOTE);

            return TRACE_NOTE;
        }

        protected override void SetTraceDetails()
        {
            // Tags this entity's trace entries with the weekly planning section and the fixed
            // label used in them.
            traceArea = BlackBox.Area.BIGArea_Database;
            traceSection = BlackBox.Section.BIGSection_Weekly_Planning;
            traceCategory = BlackBox.Category.BIG_CAT_DBADMIN;
            traceSubCategory = BlackBox.SubCategory.None;
            fixedField = "BIGWeeklyPlanningActions";
        }

        protected override string GetTraceKeywords()
        {
            // The keyword is day and progressive time joined by an underscore, e.g. day 3 with
            // progressivetime 450 gives "3_450".
            return "" + this.day.ToString() + "_" + this.progressivetime.ToString();
        }
        /// <summary>
        /// Base save changes method
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // Stays false unless a branch sets it, so any exception reports failure.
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
                // Text fields go in as parameters with null mapped to an empty string; the
                // integers and the timestamp are formatted directly into the command text.
                cmd.Parameters.AddWithValue("@COMMANDS", (object)this.commands ?? string.Empty);
                cmd.Parameters.AddWithValue("@USERNAME", (object)this.username ?? string.Empty);
                // A recordID of -1 means the object has no row yet, so this branch inserts.
                if (this.recordID == -1)
                {
                    // SET NOCOUNT ON keeps the INSERT's row count out of the batch results, and
                    // the trailing SELECT returns the identity generated in this scope.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO WEEKLY_PLANNING_ACTIONS (IDWEEKLYPLANNING,DAY,PROGRESSIVETIME,COMMANDS,TIMESTAMP,USERNAME) values (" + this.idweeklyplanning.ToString() + "," + this.day.ToString() + "," + this.progressivetime.ToString() + ",@COMMANDS," + Conversion.DateTimeToSQL(this.timeStamp) + ",@USERNAME);" +
                    "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SCOPE_IDENTITY comes back as a decimal, and Convert.ToInt32 turns it into
                    // the integer key, e.g. a decimal 42 becomes 42.
                    this.recordID = Convert.ToInt32(cmd.ExecuteScalar());
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BlackBox.Action.DBInsert, cmd.CommandText, "New record ID = " + this.recordID.ToString());
                    returnValue = true;
                }
                else
                {
                    // An empty note means nothing changed since the baseline; the else branch then
                    // returns true without touching the database.
                    string TRACE_NOTE = GetSaveChangesTraceNotes();
                    if (TRACE_NOTE.Length > 0)
                    {
                        // The row is matched on the ID property, not on recordID directly.
                        cmd.CommandText = "UPDATE WEEKLY_PLANNING_ACTIONS SET IDWEEKLYPLANNING = " + this.idweeklyplanning.ToString() + ",DAY = " + this.day.ToString() + ",PROGRESSIVETIME = " + this.progressivetime.ToString() + ",COMMANDS = @COMMANDS,TIMESTAMP = " + Conversion.DateTimeToSQL(this.timeStamp) + ",USERNAME = @USERNAME WHERE ID=" + this.ID.ToString();
                        // True only if a row was updated; if the row no longer exists this is
                        // false and no exception is thrown.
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
                // Runs on every path that did not throw, including an update that matched no row,
                // so the baseline reflects the values just sent.
                this.UpdatePreviousValues();
            }
            catch (Exception exp)
            {
                // The logger is optional; the exception text also reaches the caller through
                // ExceptionMessage.
                if (this.bigLogger != null)
                    this.bigLogger.Log(99, GetType().Name, "SaveChanges", exp.Message);
                ExceptionMessage = exp.Message;
                returnValue = false;
            }
            finally
            {
                // Closes the connection even when Open or the command threw.
                if (conn != null)
                    if (conn.State != ConnectionState.Closed)
                        conn.Close();
            }
            return returnValue;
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
                // Matches on recordID; with recordID -1 nothing is deleted and the method still
                // returns true.
                cmd.CommandText = "DELETE FROM WEEKLY_PLANNING_ACTIONS WHERE ID=" + this.recordID.ToString();
                cmd.ExecuteNonQuery();
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BlackBox.Action.DBDelete, cmd.CommandText, "Removed record ID = " + this.recordID.ToString());
                // Resetting recordID makes a later SaveChanges insert a fresh row instead of
                // updating the deleted one.
                this.recordID = -1;
                returnValue = true;
            }
            catch (Exception exp)
            {
                if (this.bigLogger != null)
                    this.bigLogger.Log(99, GetType().Name, "Delete", exp.Message);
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

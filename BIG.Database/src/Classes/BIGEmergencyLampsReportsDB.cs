/*
 * Maps one EMERGENCY_LAMPS_REPORTS row: a name, start and end timestamps, and integer kind, object
 * kind, object id and result values. The public properties hold the working values and the
 * previous_ fields a baseline. SaveChanges inserts when fi is -1; otherwise it updates only if
 * GetSaveChangesTraceNotes finds a difference from that baseline. Every save that completes ends
 * with UpdatePreviousValues. Delete removes the row and resets fi to -1, and each call opens and
 * closes its own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum.BlackBox;
using Action = BIG.Static.Enum.BlackBox.Action;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Exposed to COM only through IBIGEmergencyLampsReports, with no generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGEmergencyLampsReportsDB : BIGAbstractClassDB, IBIGEmergencyLampsReports
    {
        private string name = "";
        /// <summary>
        /// Timestamps start at DateTime.MinValue and integers at -1, matching their previous_
        /// copies, so a fresh object shows no difference until a property is set.
        /// </summary>
        private DateTime timestamp_start = DateTime.MinValue;
        private DateTime timestamp_end = DateTime.MinValue;
        private int kind = -1;
        private int object_kind = -1;
        private int object_id = -1;
        private int result = -1;

        private string previous_name = "";
        private DateTime previous_timestamp_start = DateTime.MinValue;
        private DateTime previous_timestamp_end = DateTime.MinValue;
        private int previous_kind = -1;
        private int previous_object_kind = -1;
        private int previous_object_id = -1;
        private int previous_result = -1;


        public String Name
        {
            set { this.name = value; }
            get { return this.name; }
        }
        public DateTime TimestampStart
        {
            set { this.timestamp_start = value; }
            get { return this.timestamp_start; }
        }
        public DateTime TimestampEnd
        {
            set { this.timestamp_end = value; }
            get { return this.timestamp_end; }
        }
        public int Kind
        {
            set { this.kind = value; }
            get { return this.kind; }
        }
        public int ObjectKind
        {
            set { this.object_kind = value; }
            get { return this.object_kind; }
        }
        public int ObjectID
        {
            set { this.object_id = value; }
            get { return this.object_id; }
        }
        public int Result
        {
            set { this.result = value; }
            get { return this.result; }
        }

        /// <summary>
        /// The Previous_ properties let callers read or set the baseline directly, alongside
        /// UpdatePreviousValues.
        /// </summary>
        public String Previous_Name
        {
            set { this.previous_name = value; }
            get { return this.previous_name; }
        }
        public DateTime Previous_TimestampStart
        {
            set { this.previous_timestamp_start = value; }
            get { return this.previous_timestamp_start; }
        }
        public DateTime Previous_TimestampEnd
        {
            set { this.previous_timestamp_end = value; }
            get { return this.previous_timestamp_end; }
        }
        public int Previous_Kind
        {
            set { this.previous_kind = value; }
            get { return this.previous_kind; }
        }
        public int Previous_ObjectKind
        {
            set { this.previous_object_kind = value; }
            get { return this.previous_object_kind; }
        }
        public int Previous_ObjectID
        {
            set { this.previous_object_id = value; }
            get { return this.previous_object_id; }
        }
        public int Previous_Result
        {
            set { this.previous_result = value; }
            get { return this.previous_result; }
        }

        public BIGEmergencyLampsReportsDB()
            : base()
        {
        }
        public BIGEmergencyLampsReportsDB(String DBConnectionString, Boolean TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }
        public BIGEmergencyLampsReportsDB(ref BIG.Shared.Classes.Logger BIGLogger, String DBConnectionString, Boolean TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Must follow a completed write so the next comparison is against stored values;
        /// SaveChanges calls it itself.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_name = name;
            previous_timestamp_start = timestamp_start;
            previous_timestamp_end = timestamp_end;
            previous_kind = kind;
            previous_object_kind = object_kind;
            previous_object_id = object_id;
            previous_result = result;
        }
        protected override String GetSaveChangesTraceNotes()
        {
            return (GetSaveChangesTraceNotes(false));
        }
        /// <summary>
        /// Example: changing Result from -1 to 2 and nothing else makes only the RESULT call, so
        /// the note is built from that pair alone. DateTime fields are compared with !=, which
        /// looks at ticks only, so two times with equal ticks but different Kind count as
        /// unchanged.
        /// </summary>
        protected String GetSaveChangesTraceNotes(Boolean bTraceAll)
        {
            String ret = "";
            try
            {
                if (bTraceAll || previous_name != name)
                {
                    base.AddDifferenceToTraceNote("NAME", previous_name, name, ref ret);
                }

                if (bTraceAll || previous_timestamp_start != timestamp_start)
                {
                    base.AddDifferenceToTraceNote("TIMESTAMP_START", previous_timestamp_start, timestamp_start, ref ret);
                }

                if (bTraceAll || previous_timestamp_end != timestamp_end)
                {
                    base.AddDifferenceToTraceNote("TIMESTAMP_END", previous_timestamp_end, timestamp_end, ref ret);
                }

                if (bTraceAll || previous_kind != kind)
                {
                    base.AddDifferenceToTraceNote("KIND", previous_kind, kind, ref ret);
                }

                if (bTraceAll || previous_object_kind != object_kind)
                {
                    base.AddDifferenceToTraceNote("OBJECT_KIND", previous_object_kind, object_kind, ref ret);
                }

                if (bTraceAll || previous_object_id != object_id)
                {
                    base.AddDifferenceToTraceNote("OBJECT_ID", previous_object_id, object_id, ref ret);
                }

                if (bTraceAll || previous_result != result)
                {
                    base.AddDifferenceToTraceNote("RESULT", previous_result, result, ref ret);
                }
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }
            return ret;
        }
        /// <summary>
        /// Fixes the trace classification for this class and assigns the EMERGENCY_LAMPS_REPORTS
        /// string to fj.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = Area.BACKOFFICE;
            this.traceSection = Section.BACKEND;
            this.traceCategory = Category.EMERGENCY_LAMPS_REPORTS;
            this.traceSubCategory = SubCategory.NONE;

            this.fj = "EMERGENCY_LAMPS_REPORTS";
        }
        /// <summary>
        /// Returns the working name, so after a rename the new name is what this yields.
        /// </summary>
        protected override String GetTraceKeywords()
        {
            return (name);
        }

        /// <summary>
        /// Returns true after an insert, after an update that matched a row, or when nothing
        /// differed; returns false with ExceptionMessage set on any exception.
        /// </summary>
        public override Boolean SaveChanges(String CurrentUsernameEdit, out String ExceptionMessage)
        {
            Boolean ret = false;
            SqlConnection con = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                con.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();

                if (this.fi == -1)
                {
                    // Whatever Conversion.DateTimeToSQL returns is placed verbatim in the
                    // statement, so it has to form valid SQL on its own. The integers go in as
                    // literals and only the name goes through a parameter.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO EMERGENCY_LAMPS_REPORTS " +
                            "(NAME, TIMESTAMP_START, TIMESTAMP_END, KIND, OBJECT_KIND, OBJECT_ID, RESULT) " +
                            " VALUES(" +
                            "@NAME," +
                            Conversion.DateTimeToSQL(this.timestamp_start) + "," +
                            Conversion.DateTimeToSQL(this.timestamp_end) + "," +
                            Convert.ToInt32(this.kind).ToString() + "," +
                            Convert.ToInt32(this.object_kind).ToString() + "," +
                            Convert.ToInt32(this.object_id).ToString() + "," +
                            Convert.ToInt32(this.result).ToString() +
                            "); SELECT SCOPE_IDENTITY() AS ANAID;";
                    cmd.Parameters.AddWithValue("@NAME", this.name ?? "");
                    // The identity read back is stored in fi, so the next SaveChanges takes the
                    // update branch.
                    this.fi = Convert.ToInt32(cmd.ExecuteScalar());

                    // The insert trace lists every field, since no earlier row exists to compare
                    // against.
                    if (traceActive)
                    {
                        base.SaveTrace(CurrentUsernameEdit, Action.INSERT, cmd.CommandText,
                            "New record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }

                    // timeStamp and usernameEdit are set in memory only; no statement here writes
                    // them.
                    this.timeStamp = DateTime.Now;
                    this.usernameEdit = CurrentUsernameEdit;
                    ret = true;
                }
                else
                {
                    // An empty note means nothing differs, and the else branch returns true
                    // without running a statement.
                    String TraceNotes = GetSaveChangesTraceNotes();
                    if (TraceNotes.Length > 0)
                    {
                        // Every column is rewritten, not only the changed ones, and the row is
                        // selected by this.ID.
                        cmd.CommandText = "UPDATE EMERGENCY_LAMPS_REPORTS " +
                            "SET   NAME = @NAME, " +
                            "TIMESTAMP_START = " + Conversion.DateTimeToSQL(this.timestamp_start) + ", " +
                            "TIMESTAMP_END = " + Conversion.DateTimeToSQL(timestamp_end) + ", " +
                            "KIND = " + Convert.ToInt32(this.kind).ToString() + ", " +
                            "OBJECT_KIND = " + Convert.ToInt32(this.object_kind).ToString() + ", " +
                            "OBJECT_ID = " + Convert.ToInt32(this.object_id).ToString() + ", " +
                            "RESULT = " + Convert.ToInt32(this.result).ToString() +
                            " WHERE ID=" + this.ID.ToString() + ";";
                        cmd.Parameters.AddWithValue("@NAME", this.name ?? "");
                        // False when no row matched; the trace is still written in that case.
                        ret = (cmd.ExecuteNonQuery() > 0);
                        if (traceActive)
                        {
                            base.SaveTrace(CurrentUsernameEdit, Action.UPDATE, cmd.CommandText, TraceNotes);
                        }
                        // Only a matched update stamps timeStamp and usernameEdit; otherwise ret
                        // stays false, yet the baseline is still advanced below.
                        if (ret)
                        {
                            this.timeStamp = DateTime.Now;
                            this.usernameEdit = CurrentUsernameEdit;
                            ret = true;
                        }
                    }
                    else
                    {
                        ret = true;
                    }
                }
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Logging is skipped when bigLogger is null; the message still reaches the caller
                // through ExceptionMessage.
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                }
                ExceptionMessage = ex.Message;
                ret = false;
            }
            finally
            {
                if (con != null)
                {
                    if (con.State != System.Data.ConnectionState.Closed)
                    {
                        con.Close();
                    }
                }
            }
            return (ret);
        }
        /// <summary>
        /// Returns true whenever the delete runs without an exception, even if no row matched, and
        /// false otherwise.
        /// </summary>
        public override Boolean Delete(String CurrentUsernameEdit)
        {
            Boolean ret = false;
            SqlConnection con = new SqlConnection();
            try
            {
                con.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();

                cmd.CommandText = "DELETE FROM EMERGENCY_LAMPS_REPORTS" +
                            " WHERE ID=" + this.fi.ToString();
                cmd.ExecuteNonQuery();

                if (traceActive)
                {
                    // The delete trace lists every field with the object's current values.
                    base.SaveTrace(CurrentUsernameEdit, Action.DELETE, cmd.CommandText,
                        "Removed record ID = " + this.fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // Resetting fi to -1 means a later SaveChanges on this object inserts a new row.
                this.fi = -1;
                ret = true;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);
                }
                ret = false;
            }
            finally
            {
                if (con != null)
                {
                    if (con.State != System.Data.ConnectionState.Closed)
                    {
                        con.Close();
                    }
                }
            }
            return (ret);
        }
    }
}

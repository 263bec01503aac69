/*
 * Keeps one row of EMERGENCY_LAMPS_REPORTS_DETAILS in step with five fields: two IDs, two times
 * and an int result. SaveChanges inserts all five when fi is -1 and stores the returned identity
 * in fi. Otherwise GetSaveChangesTraceNotes compares each field with its previous_ counterpart,
 * and only a non-empty result leads to an UPDATE that rewrites all five columns.
 * UpdatePreviousValues then copies the current values into the baseline, which the public
 * Previous_ properties also let a caller set. timeStamp and usernameEdit change only on an insert
 * or on an update that affected a row.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using BIG.Static;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    /// <summary>
    /// One result line of an emergency lamp test report, holding the report, the lamp, the start
    /// and end times, and a result code.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGEmergencyLampsReportsDetailsDB : BIGAbstractClassDB, IBIGEmergencyLampsReportsDetails
    {

        #region Private variables

        /// <summary>
        /// Both IDs are written into the SQL text as they stand, so an ID that was never set is
        /// stored as -1.
        /// </summary>
        private int id_report = -1;
        private int id_emergencyLamp = -1;
        /// <summary>
        /// DateTime.MinValue marks a time that has not been set. It is still passed through
        /// DateTimeToSQL on save.
        /// </summary>
        private DateTime timestamp_start = DateTime.MinValue;
        private DateTime timestamp_end = DateTime.MinValue;
        /// <summary>
        /// The default of 0 matches previous_result's default, so a new object whose result stays 0
        /// never reports RESULT as changed.
        /// </summary>
        private int result = 0;


        /// <summary>
        /// The baseline starts at the same defaults as the current fields. If the fields are filled
        /// from a stored row without calling UpdatePreviousValues, the first update lists every
        /// field that is not at its default.
        /// </summary>
        private int previous_id_report = -1;
        private int previous_id_emergencyLamp = -1;
        private DateTime previous_timestamp_start = DateTime.MinValue;
        private DateTime previous_timestamp_end = DateTime.MinValue;
        private int previous_result = 0;

        #endregion Private variables

        #region Public variables

        public int IdReport { get { return id_report; } set { id_report = value; } }
        public int IdEmergencyLamp { get { return id_emergencyLamp; } set { id_emergencyLamp = value; } }
        public DateTime TimestampStart { get { return timestamp_start; } set { timestamp_start = value; } }
        public DateTime TimestampEnd { get { return timestamp_end; } set { timestamp_end = value; } }
        public int Result { get { return result; } set { result = value; } }

        /// <summary>
        /// Setting a Previous_ value equal to the current one removes that field from the notes. If
        /// all five match, SaveChanges sends no UPDATE and returns true.
        /// </summary>
        public int Previous_IdReport { get { return previous_id_report; } set { previous_id_report = value; } }
        public int Previous_IdEmergencyLamp { get { return previous_id_emergencyLamp; } set { previous_id_emergencyLamp = value; } }
        public DateTime Previous_TimestampStart { get { return previous_timestamp_start; } set { previous_timestamp_start = value; } }
        public DateTime Previous_TimestampEnd { get { return previous_timestamp_end; } set { previous_timestamp_end = value; } }
        public int Previous_Result { get { return previous_result; } set { previous_result = value; } }
       
        #endregion Public variables

        #region Constructors
        public BIGEmergencyLampsReportsDetailsDB() : base()
        {

        }

        public BIGEmergencyLampsReportsDetailsDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        public BIGEmergencyLampsReportsDetailsDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        #endregion Constructors


        /// <summary>
        /// SaveChanges calls this after every branch that threw nothing, including an update that
        /// matched no row, so those values no longer count as changes.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_id_report = id_report;
            previous_id_emergencyLamp = id_emergencyLamp;
            previous_timestamp_start = timestamp_start;
            previous_timestamp_end = timestamp_end;
            previous_result= result;
            
        }

        /// <summary>
        /// Passes false, so the result lists only changed fields. SaveChanges uses it both as the
        /// change test and as the update trace note.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Lists the fields that differ from the last saved values, or all fields when bTraceAll is
        /// true. An empty string means there is nothing to update.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";

            try
            {
                

                // Example: with baseline result 0, current result 2 and all else equal, only the
                // RESULT test passes. The notes are non-empty, and the UPDATE still rewrites all
                // five columns.
                if (bTraceAll == true || this.previous_id_report != id_report) { AddDifferenceToTraceNote("ID_REPORT", previous_id_report, id_report, ref notes); }
                if (bTraceAll == true || this.previous_id_emergencyLamp != id_emergencyLamp) { AddDifferenceToTraceNote("ID_EMERGENCYLAMP", previous_id_emergencyLamp, id_emergencyLamp, ref notes); }
                // DateTime != compares ticks and ignores Kind. A one-tick difference counts as a
                // change, while the same ticks with a different Kind do not.
                if (bTraceAll == true || this.previous_timestamp_start != timestamp_start) { AddDifferenceToTraceNote("TIMESTAMP_START", previous_timestamp_start, timestamp_start, ref notes); }
                if (bTraceAll == true || this.previous_timestamp_end != timestamp_end) { AddDifferenceToTraceNote("TIMESTAMP_END", previous_timestamp_end, timestamp_end, ref notes); }
                if (bTraceAll == true || this.previous_result != result) { AddDifferenceToTraceNote("RESULT", previous_result, result, ref notes); }
            }
            catch (Exception ex)
            {
                // Notes built before the exception are returned. If none were built, SaveChanges
                // sees an empty string and skips the UPDATE as if nothing changed.
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return notes;
        }

        protected override void SetTraceDetails()
        {
            this.traceArea = BlackBox.Area.Application;
            this.traceSection = BlackBox.Section.EmergencyLamps;
            this.traceCategory = BlackBox.Category.EmergencyLampsReportsDetailsDB;
            this.traceSubCategory = BlackBox.SubCategory.Basic;
            // fj is given the same table name that the SQL statements in this class use.
            this.fj = "EMERGENCY_LAMPS_REPORTS_DETAILS";
        }

        protected override string GetTraceKeywords()
        {
            // Example: report 7 and lamp 40 give "7|40".
            return this.id_report.ToString()+"|"+ this.id_emergencyLamp.ToString();
        }

        /// <summary>
        /// Returns true after an insert, after an update that affected a row, or when nothing
        /// changed. Returns false when the update matched no row and on any exception, which is the
        /// only case that also fills ExceptionMessage.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRes = false;
            // Declared outside the try so that finally can close it if Open or a command throws.
            SqlConnection connection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                connection.ConnectionString = this.connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;

                // Because it opens inside the try, a bad connection string or an unreachable
                // server comes back as false with the message, not as a thrown exception.
                connection.Open();

                if (this.fi == -1)//INSERT
                {
                    // The Convert.ToInt32 calls are on values that are already int, so they return
                    // them unchanged. SET NOCOUNT ON lets ExecuteScalar read the new identity.
                    command.CommandText = "SET NOCOUNT ON; INSERT INTO EMERGENCY_LAMPS_REPORTS_DETAILS (ID_REPORT, ID_EMERGENCYLAMP, TIMESTAMP_START, TIMESTAMP_END, RESULT) " +
                        " VALUES(" + Convert.ToInt32(this.id_report).ToString() + "," + Convert.ToInt32(this.id_emergencyLamp).ToString() + "," + Conversion.DateTimeToSQL(timestamp_start) + "," + Conversion.DateTimeToSQL(timestamp_end) + "," + Convert.ToInt32(result).ToString() + "); SELECT SCOPE_IDENTITY() AS ANAID;";

                    // The SCOPE_IDENTITY value of this batch becomes fi, so later saves on this
                    // object take the update branch.
                    this.fi = Convert.ToInt32(command.ExecuteScalar());

                    if (this.traceActive == true)
                    {
                        // The baseline still holds the values from before the insert, and passing
                        // true lists all five fields next to the new ID.
                        this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.Insert, command.CommandText, "New record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }

                    this.timeStamp = DateTime.Now;
                    this.usernameEdit = CurrentUsernameEdit;
                    bRes = true;
                }
                else //UPDATE
                {
                    string traceNotes = this.GetSaveChangesTraceNotes();
                    // An update without changes sends no SQL, leaves timeStamp and usernameEdit as
                    // they were, and returns true.
                    if (traceNotes.Length > 0) // if there are differences
                    {
                        // All five columns are rewritten even if only one changed. The row is
                        // matched by this.ID, while the branch choice above uses fi.
                        command.CommandText = "UPDATE EMERGENCY_LAMPS_REPORTS_DETAILS SET " +
                                              "  ID_REPORT = " +  Convert.ToInt32(this.id_report).ToString()+"," +
                                              " ID_EMERGENCYLAMP = " + Convert.ToInt32(this.id_emergencyLamp).ToString()+"," +
                                              " TIMESTAMP_START = " + Conversion.DateTimeToSQL(timestamp_start) +"," +
                                              " TIMESTAMP_END = " + Conversion.DateTimeToSQL(timestamp_end) +","+
                                              " RESULT = " + Convert.ToInt32(result).ToString() +
                                              " WHERE ID=" + this.ID.ToString()+";";

                        // Zero rows affected returns false, but the trace is still written with
                        // the same notes.
                        bRes = (command.ExecuteNonQuery() > 0);

                        if (this.traceActive == true)
                        {
                            this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.Update, command.CommandText, traceNotes);
                        }


                        if (bRes == true)
                        {
                            this.timeStamp = DateTime.Now;
                            this.usernameEdit = CurrentUsernameEdit;
                            bRes = true;
                        }
                    }
                    else
                    {
                        // No difference was found, so the save succeeds without writing to the
                        // database.
                        bRes = true;
                    }
                }

                this.UpdatePreviousValues();
                

            }

            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                bRes = false;
            }
            finally
            {
                // Runs after both paths, and Close is skipped when the connection never opened or
                // is already closed.
                if (connection != null) if (connection.State != System.Data.ConnectionState.Closed) connection.Close();
            }

            return bRes;
        }

        /// <summary>
        /// Deletes by fi and resets it to -1. The trace note is built from the values still in
        /// memory after the delete.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRes = false;
            SqlConnection connection = new SqlConnection();

            try
            {
                connection.ConnectionString = this.connectionString;
                SqlCommand command = new SqlCommand();
                command.Connection = connection;
                command.CommandType = System.Data.CommandType.Text;

                connection.Open();

                // The WHERE uses fi. The method returns true whether or not a row matched, since
                // the count from ExecuteNonQuery is not checked.
                command.CommandText = "DELETE FROM EMERGENCY_LAMPS_REPORTS_DETAILS WHERE ID=" + this.fi.ToString();
                command.ExecuteNonQuery();


                if (this.traceActive == true)
                {
                    this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.Delete, command.CommandText, "Removed record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                }

                // The fields and the baseline keep the deleted row's values, so a later
                // SaveChanges inserts the same data as a new row with a new ID.
                fi = -1;

                bRes = true;
            }

            catch (Exception ex)
            {
                if (this.bigLogger != null) this.bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                bRes = false;
            }
            finally
            {
                if (connection != null) if (connection.State != System.Data.ConnectionState.Closed) connection.Close();
            }

            return bRes;
        }
    }
}

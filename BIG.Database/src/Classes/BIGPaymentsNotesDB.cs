/*
 * Holds one PAYMENT_NOTES row in memory, using the same snapshot-and-compare pattern: previous_
 * fields keep the values from the last save, GetSaveChangesTraceNotes lists the differences, and
 * SaveChanges inserts when id is -1 or updates only when that list is non-empty, then refreshes
 * the snapshot. Delete removes the detail rows in PAYMENT_NOTE_DETAILS whose ID_PAYMENT_NOTE
 * equals id, then the note row itself. SetTempID writes a TEMP_ID straight to the note and its
 * detail rows, without touching the tempId field or its snapshot.
 */
using BIG.Shared.Classes;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static;
using System.Diagnostics;

namespace BIG.Database.Classes
{
    /// <summary>
    /// ClassInterfaceType.None generates no class interface, so COM clients use this object only
    /// through IBIGPaymentsNotesDB or its other interfaces.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BIGPaymentsNotesDB : BIGAbstractClassDB, IBIGPaymentsNotesDB
    {
        private int idEnvironment = 0;
        /// <summary>
        /// The three dates start at DateTime.MinValue, and that is the value passed to
        /// Conversion.DateTimeToSQL for any date that is never set.
        /// </summary>
        private DateTime registrationDateTime = DateTime.MinValue;
        private DateTime startDate = DateTime.MinValue;
        private DateTime endDate = DateTime.MinValue;
        private double amount = 0;
        private string notes = "";
        /// <summary>
        /// SaveChanges writes this to TEMP_ID. SetTempID changes that column without updating this
        /// field, so the value in memory can differ from the stored one.
        /// </summary>
        private int tempId = 0;
        /// <summary>
        /// Snapshot of the seven persisted fields, each with a property, paired with the field of
        /// the same name for change detection.
        /// </summary>
        private int previous_idEnvironment = 0;
        private DateTime previous_registrationDateTime = DateTime.MinValue;
        private DateTime previous_startDate = DateTime.MinValue;
        private DateTime previous_endDate = DateTime.MinValue;
        private double previous_amount = 0;
        private string previous_notes = "";
        private int previous_tempId = 0;

        public int IdEnvironment { get => idEnvironment; set => idEnvironment = value; }
        public DateTime RegistrationDatetime { get => registrationDateTime; set => registrationDateTime = value; }
        public DateTime StartDate { get => startDate; set => startDate = value; }
        public DateTime EndDate { get => endDate; set => endDate = value; }
        public double Amount { get => amount; set => amount = value; }
        public string Notes { get => notes; set => notes = value; }
        public int TempId { get => tempId; set => tempId = value; }
        public int Previous_IdEnvironment { get => previous_idEnvironment; set => previous_idEnvironment = value; }
        public DateTime Previous_RegistrationDatetime { get => previous_registrationDateTime; set => previous_registrationDateTime = value; }
        public DateTime Previous_StartDate { get => previous_startDate; set => previous_startDate = value; }
        public DateTime Previous_EndDate { get => previous_endDate; set => previous_endDate = value; }
        public double Previous_Amount { get => previous_amount; set => previous_amount = value; }
        public string Previous_Notes { get => previous_notes; set => previous_notes = value; }
        public int Previous_TempId { get => previous_tempId; set => previous_tempId = value; }




        /// <summary>
        /// Initilize the class
        /// </summary>
        public BIGPaymentsNotesDB(): base() { }

        /// <summary>
        /// Initilize the class
        /// </summary>
        public BIGPaymentsNotesDB(string DBConnectionString, bool TraceActive):
            base(DBConnectionString, TraceActive)
        { }


        /// <summary>
        /// Initilize the class
        /// </summary>
        public BIGPaymentsNotesDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive):
            base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        /// <summary>
        /// Update PreviousValues to SetTraceDetails form detect changes when save changes
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Copies every persisted field into its snapshot. A field left out here would show as
            // changed on every later save.
            previous_amount = amount;
            previous_endDate = endDate;
            previous_idEnvironment = idEnvironment;
            previous_notes = notes;
            previous_registrationDateTime = registrationDateTime;
            previous_startDate = startDate;
            previous_tempId = tempId;
        }


        /// <summary>
        /// Get a Text binnacle
        /// of change(s), for save to trace
        /// </summary>
        /// <returns>Get changes Text for save to trace</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // Changed-fields-only form, used before an update. An empty string means the UPDATE is
            // skipped.
            return GetSaveChangesTraceNotes(false);
        }


        /// <summary>
        /// Get a Text binnacle
        /// of change(s), for save to trace
        /// </summary>
        /// <returns>Get changes Text for save to trace</returns>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // Empty unless some field differs or bTraceAll is set, and callers check it with
            // Length.
            string Result = "";

            try
            {

                // With bTraceAll true every pair is appended, as the insert and delete traces
                // need. Otherwise only differing pairs are appended, in this fixed order.
                if (bTraceAll || previous_amount != amount)
                    AddDifferenceToTraceNote("AMOUNT", previous_amount, amount, ref Result);


                // DateTime values are compared down to the tick, so dates that differ only by a
                // fraction of a second still count as changed.
                if (bTraceAll || previous_endDate != endDate)
                    AddDifferenceToTraceNote("END_DATE", previous_endDate, endDate, ref Result);


                if (bTraceAll || previous_idEnvironment != idEnvironment)
                    AddDifferenceToTraceNote("ID_ENVIRONMENT", previous_idEnvironment, idEnvironment, ref Result);


                if (bTraceAll || previous_notes != notes)
                    AddDifferenceToTraceNote("NOTES", previous_notes, notes, ref Result);


                if (bTraceAll || previous_registrationDateTime != registrationDateTime)
                    AddDifferenceToTraceNote("REGISTRETION_DATETIME", previous_registrationDateTime, registrationDateTime, ref Result);


                if (bTraceAll || previous_startDate != startDate)
                    AddDifferenceToTraceNote("START_DATE", previous_startDate, startDate, ref Result);


                if (bTraceAll || previous_tempId != tempId)
                    AddDifferenceToTraceNote("TEMPID", previous_tempId, tempId, ref Result);

            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, and the partial note built so far is
                // returned.
                if (bigLogger != null)
	            bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return Result;
        }


        /// <summary>
        /// Inicilize fields to save the Trace detail
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Fixed classification attached to every trace this class writes.
            traceArea = Static.Enum.BlackBox.Area.SISTEMA;
            traceSection = Static.Enum.BlackBox.Section.ADMINISTRAR_COBROS;
            traceCategory = Static.Enum.BlackBox.Category.NONE;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.NONE;
            traceObject = "PAYMENT_NOTES";
            
        }


        /// <summary>
        /// Return a text with most relevant trace data, usefull to save key information with the trace record
        /// If the all fild concatenation of key filds is usefull return null;
        /// </summary>
        /// <returns>Text keywords</returns>
        protected override string GetTraceKeywords()
        {
            // The free-text notes become the keyword stored with each trace.
            return notes;
        }


        /// <summary>
        /// Save the object changes to the DBMS
        /// </summary>
        /// <param name="CurrentUsernameEdit">User Name (for Security issues)</param>
        /// <param name="ExceptionMessage">In case of error with the DBMS, throw a msg of exception</param>
        /// <returns>Return true if the object is saved successfully</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // Stays false unless a branch completes. An exception keeps it false and fills
            // ExceptionMessage.
            bool Result = false;
            // Declared before the try so the finally block can close it on every path.
            SqlConnection cnn = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                cnn.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnn;
                cmd.CommandType = System.Data.CommandType.Text;
                cnn.Open();

                // An id of -1 means no row exists yet, so an insert is sent. Otherwise the row
                // matching this.ID is updated.
                if (id == -1)
                { //Insert
                    // Dates are appended exactly as Conversion.DateTimeToSQL returns them, with no
                    // quotes added here, while the notes string is quoted around
                    // Conversion.StrToSQL. The trailing SELECT SCOPE_IDENTITY() returns the new
                    // identity to ExecuteScalar.
                    cmd.CommandText = "SET NOCOUNT ON; " +
                        "INSERT INTO PAYMENT_NOTES " +
                        "(ID_ENVIRONMENT, REGISTRATION_DATETIME, START_DATE, END_DATE, AMOUNT, NOTES, TEMP_ID) " +
                        " VALUES(" +
                        Convert.ToInt32(idEnvironment).ToString() + "," +
                        Conversion.DateTimeToSQL(registrationDateTime) + "," +
                        Conversion.DateTimeToSQL(startDate) + "," +
                        Conversion.DateTimeToSQL(endDate) + "," +
                        Conversion.FloatToSQL(amount) + "," +
                        "'" + Conversion.StrToSQL(notes) + "'," +
                        Convert.ToInt32(tempId).ToString() + ");" +
                        " SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Converts the decimal identity to int. From now on this object updates and
                    // deletes that row.
                    id = Convert.ToInt32(cmd.ExecuteScalar());

                    // The full-field note is used because the snapshot still holds the values from
                    // before the insert.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.INSERT,
                            cmd.CommandText, "New record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));


                    // Set only after the insert and its trace have run without throwing.
                    timeStamp = DateTime.Now;
                    usernameEdit = CurrentUsernameEdit;

                    Result = true;
                }
                else
                {
                    // Computed first so that an unchanged note sends no UPDATE.
                    string traceNote = GetSaveChangesTraceNotes();
                    if (traceNote.Length > 0)
                    {
                        //Update

                        cmd.CommandText = "UPDATE PAYMENT_NOTES " +
                        "SET " +
                        " ID_ENVIRONMENT = " + Convert.ToInt32(idEnvironment).ToString() +
                        ", REGISTRATION_DATETIME = " + Conversion.DateTimeToSQL(registrationDateTime) +
                        ", START_DATE = " + Conversion.DateTimeToSQL(startDate) +
                        ", END_DATE = " + Conversion.DateTimeToSQL(endDate) +
                        ", AMOUNT = " + Conversion.FloatToSQL(amount) +
                        ", NOTES = '" + Conversion.StrToSQL(notes) + "'" +
                        ",  TEMP_ID = " + Convert.ToInt32(tempId).ToString() +
                        " WHERE ID=" + this.ID.ToString() + ";";


                        // False when no row matches this.ID, although the snapshot is still
                        // refreshed below.
                        Result = cmd.ExecuteNonQuery() > 0;

                        // The trace is written regardless of the affected-row count.
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, traceNote);

                        if (Result)
                        {
                            timeStamp = DateTime.Now;
                            usernameEdit = CurrentUsernameEdit;

                            Result = true;
                        }
                    }
                    else
                    { //No se guarda porque no se realizo ningun cambio
                        // No field differs from the snapshot, so success is reported without
                        // sending a statement.
                        Result = true;
                    }

                }

                //Refresh the values of previous to new element (Actual).
                UpdatePreviousValues();

            }
            catch (Exception ex)
            {
                // A failure skips the snapshot refresh, so the pending differences stay visible
                // for a retry.
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);

                ExceptionMessage = ex.Message;
                Result = false;
            }
            finally
            {
                // Closes the connection whether the save succeeded or threw.
                if ((cnn != null) && (cnn.State != System.Data.ConnectionState.Closed))
                    cnn.Close();
            }
            return Result;
        }


        /// <summary>
        /// To Delete the ActualNote
        /// </summary>
        /// <param name="CurrentUsernameEdit">User Name (for Security issues)</param>
        /// <returns>Return true if the object is deleted successfully</returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool Result = false;
            SqlConnection cnn = new SqlConnection();

            try
            {
                cnn.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnn;
                cmd.CommandType = System.Data.CommandType.Text;
                cnn.Open();

                // Detail rows are removed first, then the note. No transaction wraps the two
                // statements, so if the second fails the details stay deleted.
                cmd.CommandText = "DELETE FROM PAYMENT_NOTE_DETAILS WHERE ID_PAYMENT_NOTE =" + id.ToString();

                cmd.ExecuteNonQuery();


                cmd.CommandText = "DELETE FROM PAYMENT_NOTES WHERE ID=" + id.ToString();

                // The row counts of both statements are ignored, so a missing note still yields
                // true.
                cmd.ExecuteNonQuery();

                // cmd.CommandText now holds only the second DELETE, so the trace records that
                // statement with the full in-memory field list.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE, cmd.CommandText, "Removed record ID = " + id.ToString() + " " + GetSaveChangesTraceNotes(true));


                // Afterwards a SaveChanges on this object inserts a new row.
                id = -1; //Invalida la entidad.
                Result = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);

                Result = false;
            }
            finally
            {
                // Closes the connection on every path.
                if ((cnn != null) && (cnn.State != System.Data.ConnectionState.Closed))
                    cnn.Close();
            }

            return Result;
        }

        /// <summary>
        /// Sets TEMP_ID on the note row and on every detail row whose ID_PAYMENT_NOTE equals id,
        /// using two separate statements. Returns true when neither throws, whatever the row
        /// counts, and false after a logged exception.
        /// </summary>
        public bool SetTempID(int TempID, string CurrentUsernameEdit)
        {
            bool Result = false;
            SqlConnection cnn = new SqlConnection();

            try
            {
                cnn.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cnn;
                cmd.CommandType = System.Data.CommandType.Text;
                cnn.Open();

                cmd.CommandText = "UPDATE PAYMENT_NOTES " +
                    "SET " +
                    "TEMP_ID =" + TempID.ToString() +
                    " WHERE ID = " + id.ToString();
                cmd.ExecuteNonQuery();

                cmd.CommandText = "UPDATE PAYMENT_NOTE_DETAILS " +
                    "SET " +
                    "TEMP_ID = " + TempID.ToString() +
                    " WHERE ID_PAYMENT_NOTE = " + id.ToString();
                // Reuses the same command object, so when the trace below runs, cmd.CommandText
                // holds only this second UPDATE.
                cmd.ExecuteNonQuery();


                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE, cmd.CommandText, "Set tempID " + TempID.ToString() + " to record ID = " + id.ToString());


                id = -1; //Invalida la entidad.
                Result = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);

                Result = false;
            }
            finally
            {
                // Closes the connection whether or not either update threw.
                if ((cnn != null) && (cnn.State != System.Data.ConnectionState.Closed))
                    cnn.Close();
            }

            return Result;
        }
    }
}

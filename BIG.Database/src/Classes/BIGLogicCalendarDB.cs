/*
 * Stores one BIGLOGICS_CALENDARS row linking an ID_BIGLOGIC to an ID_CALENDAR through the
 * BIGAbstractClassDB base. SaveChanges inserts when fi is -1 and reads back the new identity.
 * Otherwise it sends an UPDATE only when GetSaveChangesTraceNotes finds a field that differs from
 * the previous_ snapshot, and after either path it refreshes that snapshot. A bool overload of
 * GetSaveChangesTraceNotes lets the insert and delete traces list both ids whether or not they
 * changed. Delete removes the row matched by fi and sets fi back to -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Class BIGLogicCalendarDB
    /// 
    /// Description:    BIG database class BIGLOGICS_CALENDARS
    /// 
    /// </summary>
    public class BIGLogicCalendarDB : BIGAbstractClassDB
    {
        // Class variables
        private int idBigLogic;
        /// <summary>
        /// Both ids default to 0, not -1; 0 is formatted into the SQL if a caller never sets them.
        /// </summary>
        private int idCalendar;

        // Previous values (used to make the trace)
        private int previous_idBigLogic;
        /// <summary>
        /// The snapshots also start at 0, so a new object whose ids stay 0 shows no difference. The
        /// insert and delete traces use the bTraceAll overload so that the values still appear.
        /// </summary>
        private int previous_idCalendar;

        #region Constructors/Destructors

        public int IDBigLogic
        {
            get {
                return idBigLogic;
            }
            set {
                idBigLogic = value;
            }
        }
        public int IDCalendar
        {
            get {
                return idCalendar;
            }
            set {
                idCalendar = value;
            }
        }
        /// <summary>
        /// Sets nothing beyond the base, so the ids and snapshots keep their zero defaults.
        /// </summary>
        public BIGLogicCalendarDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion
        #region Overrides

        /// <summary>
        /// Called by SaveChanges only after its database step succeeds, making the values just
        /// written the new baseline.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idBigLogic = idBigLogic;
            previous_idCalendar = idCalendar;
        }

        /// <summary>
        /// The base-class hook reports changed fields only; SaveChanges treats an empty result as
        /// nothing to update.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// With bTraceAll true, both fields are written to the notes even when unchanged. Example:
        /// idBigLogic 5 and previous 5 adds nothing when the flag is false, but adds an ID_BIGLOGIC
        /// entry when it is true. Exceptions are logged here, and any notes built before the
        /// failure are returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNotes = "";
            try {

                if (bTraceAll || previous_idBigLogic != idBigLogic) {
                    AddDifferenceToTraceNote("ID_BIGLOGIC",
                        previous_idBigLogic, idBigLogic, ref traceNotes);
                }
                if (bTraceAll || previous_idCalendar != idCalendar) {
                    AddDifferenceToTraceNote("ID_CALENDAR",
                        previous_idCalendar, idCalendar, ref traceNotes);
                }
            }
            catch (Exception eGen)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                        GetType().Name,
                        "GetSaveChangesTraceNotes",
                        eGen.Message);
                }
            }
            return traceNotes;
        }
        /// <summary>
        /// Gives this record type a scheduler classification and sets fj to BIGLOGICS_CALENDARS.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.SCHEDULER;
            traceSection = BIG.Static.Enum.BlackBox.Section.SCHEDULER_SCHEDULERS;
            traceCategory = BIG.Static.Enum.BlackBox.Category.NOT_SPECIFIED;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.NOT_SPECIFIED;
        
            fj = "BIGLOGICS_CALENDARS";
        }
        /// <summary>
        /// Returns true after an insert, after an UPDATE that matched at least one row, or when
        /// nothing changed. Exceptions are logged, returned through ExceptionMessage and give
        /// false.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool retVal = false;
            // Create connection
            SqlConnection myConnection = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                myConnection.ConnectionString = connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                myCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                myConnection.Open();

                if (fi == -1)
                {

                    // The pieces join into one batch: INSERT, then SELECT SCOPE_IDENTITY(), whose
                    // value ExecuteScalar returns and which is stored in fi.
                    myCommand.CommandText = "SET NOCOUNT ON; INSERT INTO BIGLOGICS_CALENDARS (" +
                    "ID_BIGLOGIC, " +
                    "ID_CALENDAR, " +
                    "USERNAME, " +
                    "[TIMESTAMP])" +
                    "VALUES(" +
                        idBigLogic.ToString() + ", " +
                        idCalendar.ToString() + ", " +
                        "@USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";

                    fi = Convert.ToInt32(myCommand.ExecuteScalar());
                    retVal = true;
                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT,
                            myCommand.CommandText,
                            "New record ID = " + fi.ToString()+ " "+ GetSaveChangesTraceNotes(true));
                    }

                }
                else
                {
                    // Built once and used for both the change test and the trace, so the two
                    // always agree.
                    string noteTrace = GetSaveChangesTraceNotes();
                    if (noteTrace.Length > 0)
                    {
                        // The WHERE uses fi, the same value that chose this branch.
                        myCommand.CommandText = "UPDATE BIGLOGICS_CALENDARS SET " +
                        "ID_BIGLOGIC=" + idBigLogic.ToString() + ", "+
                        "ID_CALENDAR=" + idCalendar.ToString() + ", USERNAME = @USERNAME, " +
                        "[TIMESTAMP] = GETDATE() WHERE ID=" + fi.ToString() + ";";
                        // A missing row gives zero affected rows and therefore false, without an
                        // exception.
                        retVal = myCommand.ExecuteNonQuery() > 0;

                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit,
                            BIG.Static.Enum.BlackBox.Action.UPDATE,
                            myCommand.CommandText,
                            noteTrace);
                        }
                    }
                    else
                    {
                        // No update need cause nothing change
                        retVal = true;
                    }
                }

                // Update the values of private variables used to trace log
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR,
                    GetType().Name, "SaveChanges", ex.Message); }
                ExceptionMessage = ex.Message;
                retVal = false;
            }
            finally
            {
                // Close connection!
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            // Return execution code
            return retVal;
        }
        /// <summary>
        /// Deletes by fi and traces both current ids through the bTraceAll overload. The row count
        /// is ignored, so true is returned even when no row matched; on an exception it logs and
        /// returns false.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool retVal = false;
            // Create connection
            SqlConnection myConnection = new SqlConnection();

            try
            {
                myConnection.ConnectionString = connectionString;

                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                myCommand.CommandText = "DELETE FROM BIGLOGICS_CALENDARS WHERE ID=" + fi.ToString();
                myCommand.ExecuteNonQuery();

                if (traceActive)
                {
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DELETE,
                       myCommand.CommandText,
                       "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // Reset after the DELETE and the trace, so a later SaveChanges on this object
                // inserts a new row.
                fi = -1;
                retVal = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "Delete", ex.Message); }
                retVal = false;
            }
            finally
            {
                // Close connection!
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed) { myConnection.Close(); }
            }

            // Return execution code
            return retVal;
        }
        #endregion
    }//Final class
} // Final Namespace

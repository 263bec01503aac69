/*
 * Persists one row of SMART_COMPONENTS_PROPERTIES, which ties a capability and a component to a
 * command address and a state address, by building SQL text and running it on a new connection for
 * each call. The field fi holds the row identity: SaveChanges inserts while it is -1 and stores
 * the identity it gets back, and Delete sets it back to -1. Change detection relies on a snapshot:
 * UpdatePreviousValues copies the current values after a save, and GetSaveChangesTraceNotes
 * compares against that copy. The resulting notes both decide whether the UPDATE runs and become
 * the trace text. SetTraceDetails and GetTraceKeywords give the base class the area, category,
 * table name and keyword it records with each trace.
 */
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    #region BIGSmartComponentPropertyDB - BIGSmartComponentPropertyDB
    /// <summary>
    /// COM clients see only the members of IBIGSmartComponentPropertyDB, not the members inherited
    /// from BIGAbstractClassDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGSmartComponentPropertyDB : BIGAbstractClassDB, IBIGSmartComponentPropertyDB
    {
        #region [   BIGSmartComponentPropertyDB Property"  ]
        /// <summary>
        /// The four IDs link a capability, a component and the command and state addresses; -1
        /// means not set.
        /// </summary>
        public int IdCapability { get => idCapability; set => idCapability = value; }
        public int IdComponent { get => idComponent; set => idComponent = value; }
        public int IdCommandAddress { get => idCommandAddress; set => idCommandAddress = value; }
        public int IdStateAddress { get => idStateAddress; set => idStateAddress = value; }
        /// <summary>
        /// Maps to UserNameEdit, which is written to USERNAME and compared in the trace notes.
        /// </summary>
        public string Username { get => UserNameEdit; set => UserNameEdit = value; }
        #endregion
        //-------------------------------------------------------------------------------------------
        private int idCapability = -1;
        private int idComponent = -1;
        private int idCommandAddress = -1;
        private int idStateAddress = -1;

        //----- Value previously loaded from database (internal)
        private int previous_id = -1;
        /// <summary>
        /// The snapshot starts with the same values as the field defaults, so on a new object only
        /// fields set after construction, plus fi, username and timestamp, can differ from it.
        /// </summary>
        private int previous_idCapability = -1;
        private int previous_idComponent = -1;
        private int previous_idCommandAddress = -1;
        private int previous_idStateAddress = -1;
        private string previous_username = "";
        /// <summary>
        /// Unless TimeStamp is also DateTime.MinValue, the timestamp counts as changed until
        /// UpdatePreviousValues has run once.
        /// </summary>
        private DateTime previous_timestamp = DateTime.MinValue;

        #region ... ctor ...
        public BIGSmartComponentPropertyDB()                                                                                                                        : base()                                { }
        public BIGSmartComponentPropertyDB(string DBConnectionString, bool TraceActive)                                                                             : base(DBConnectionString, TraceActive) { }
        /// <summary>
        /// Only this constructor passes a logger to the base class; the catch blocks check
        /// bigLogger for null before they log.
        /// </summary>
        public BIGSmartComponentPropertyDB(ref Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        #endregion

        /// <summary>
        /// Copies the persisted state after a save so the next GetSaveChangesTraceNotes compares
        /// against it.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // After an insert, fi already holds the new identity, so the next save finds no id
            // difference.
            previous_id = fi;
            previous_idCapability = idCapability;
            previous_idComponent = idComponent;
            previous_idCommandAddress = idCommandAddress;
            previous_idStateAddress = idStateAddress;
            previous_username = UserNameEdit;
            previous_timestamp = TimeStamp;
        }
        /// <summary>
        /// Returns an empty string when nothing changed, which makes SaveChanges skip the UPDATE.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string notes = "";

            // Each check adds one entry. For example, if only idStateAddress goes from 5 to 7, the
            // notes hold a single entry for it, yet the UPDATE still rewrites every column.
            if (previous_id != fi) AddDifferenceToTraceNote("id", previous_id, fi, ref notes);
            if (previous_idCapability != idCapability) AddDifferenceToTraceNote("idCapability", previous_idCapability, idCapability, ref notes);
            if (previous_idComponent != idComponent) AddDifferenceToTraceNote("idComponent", previous_idComponent, idComponent, ref notes);
            if (previous_idCommandAddress != idCommandAddress) AddDifferenceToTraceNote("idCommandAddress", previous_idCommandAddress, idCommandAddress, ref notes);
            if (previous_idStateAddress != idStateAddress) AddDifferenceToTraceNote("idStateAddress", previous_idStateAddress, idStateAddress, ref notes);
            if (previous_username != UserNameEdit) AddDifferenceToTraceNote("username", previous_username, UserNameEdit, ref notes);
            if (previous_timestamp != TimeStamp) AddDifferenceToTraceNote("timestamp", previous_timestamp, TimeStamp, ref notes);

            return notes;
        }
        protected override void SetTraceDetails()
        {
            traceArea = BlackBox.Area.Black_Area_BIG_DATABASE;
            traceSection = BlackBox.Section.
                Black_Section_DB_IOT;
            traceCategory = BlackBox.Category.
                Black_Category_BIG_DATABASE_SMART_COMPONENTS_PROPERTIES;
            traceSubCategory = BlackBox.SubCategory.Black_SubCategory_NONE;
            sqlTable = "SMART_COMPONENTS_PROPERTIES";
        }
        /// <summary>
        /// This table has no name column, so the row ID is used as the trace keyword; it is -1
        /// before the first insert.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return fi.ToString();
        }
        /// <summary>
        /// An ID of -1 inserts and stores the new identity; otherwise it updates only when a field
        /// changed. The ID values are written as given, so -1 reaches the database unchanged.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            // The connection is created before the try block so that the finally block can always
            // reach it and close it.
            SqlConnection sqlConn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                sqlConn.ConnectionString = connectionString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                sqlConn.Open();

                // The -1 value that triggers an insert is the same value that Delete puts back, so
                // a deleted object is inserted again as a new row.
                if (fi == -1) // insert
                {
                    // INSERT ROW
                    sqlComm.CommandText = "SET NOCOUNT ON; INSERT INTO SMART_COMPONENTS_PROPERTIES (ID_CAPABILITY, ID_COMPONENT, ID_COMMAND_ADDRESS, ID_STATE_ADDRESS" +
                        ", USERNAME, TIMESTAMP) VALUES (" +
                        idCapability.ToString() +
                        ", " + IdComponent.ToString() +
                        ", " + idCommandAddress.ToString() +
                        ", " + idStateAddress.ToString() +
                        ",'" + Conversion.StrToSQL(UserNameEdit) + "'" +
                        "," + Conversion.DateTimeToSQL(TimeStamp) +
                        ");SELECT SCOPE_IDENTITY() AS ANAID;";
                    // NOCOUNT ON makes ExecuteScalar return the SCOPE_IDENTITY value rather than a
                    // row count.
                    fi = Convert.ToInt32(sqlComm.ExecuteScalar());
                    // The trace is written after the identity has been read, so its note already
                    // shows the new ID.
                    if (traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.Black_Action_Insert, sqlComm.CommandText, "New record ID = " + fi.ToString());
                    result = true;
                }
                else
                {
                    // The notes are built before any command text is set, and they are compared
                    // against the snapshot from the last successful save.
                    string traceNotes = GetSaveChangesTraceNotes();
                    if (traceNotes.Length > 0)
                    {
                        // UPDATE ROW
                        sqlComm.CommandText = "UPDATE SMART_COMPONENTS_PROPERTIES SET" +
                        " ID_CAPABILITY = " + idCapability.ToString() +
                        ", ID_COMPONENT = " + idComponent.ToString() +
                        ", ID_COMMAND_ADDRESS = " + idCommandAddress.ToString() +
                        ", ID_STATE_ADDRESS = " + idStateAddress.ToString() +
                        ", USERNAME = '" + Conversion.StrToSQL(UserNameEdit) + "'" +
                        ", TIMESTAMP = " + Conversion.DateTimeToSQL(TimeStamp) +
                        "  WHERE ID=" + fi.ToString();
                        // Zero rows affected makes the method return false while previous values
                        // are still updated.
                        result = (sqlComm.ExecuteNonQuery()) > 0;
                        // The update trace is written whether or not a row was affected, and it
                        // carries the list of changed fields.
                        if (traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.Black_Action_Update, sqlComm.CommandText, traceNotes);
                        if (result) result = true;
                    }
                    else
                    {
                        // When nothing changed, no SQL runs, but UpdatePreviousValues below still
                        // refreshes the snapshot.
                        result = true;
                    }
                }
                //************************************************************
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // GetType().Name records the runtime class name, and ExceptionMessage keeps the
                // empty string it was given at the start.
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "SaveChanges", ex.Message);
                // On an exception, UpdatePreviousValues is skipped, so the snapshot keeps its
                // earlier values and the next save detects the same differences again. If the
                // failure happens after ExecuteScalar, fi already holds the new ID.
                result = false;
            }
            finally
            {
                // The connection is closed only if it is not already closed, which covers the case
                // where Open itself threw.
                if (sqlConn != null) if (sqlConn.State != ConnectionState.Closed) sqlConn.Close();
            }
            return result;
        }
        /// <summary>
        /// Deletes only this property row; the parent component is left unchanged.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            // As in SaveChanges, the connection is created outside the try block so that the
            // finally block can close it.
            SqlConnection sqlConn = new SqlConnection();
            try
            {
                sqlConn.ConnectionString = connectionString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                sqlConn.Open();
                // DELETE ROW
                sqlComm.CommandText = "DELETE FROM SMART_COMPONENTS_PROPERTIES WHERE ID = " + fi.ToString();
                // The affected row count is not checked, so deleting an ID that has no row still
                // completes and returns true.
                sqlComm.ExecuteNonQuery();
                // The trace note is built before fi is reset, so it records the ID that was
                // removed.
                if (traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.Black_Action_Delete, sqlComm.CommandText, "Removed record ID = " + fi.ToString());
                // After a delete, a further SaveChanges re-inserts the row with a new ID.
                fi = -1;
                result = true;
            }
            catch (Exception ex)
            {
                // A failed delete leaves fi unchanged, so the object still points at its row and
                // the delete can be retried.
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "Delete", ex.Message);
                result = false;
            }
            finally
            {
                if (sqlConn != null) if (sqlConn.State != ConnectionState.Closed) sqlConn.Close();
            }

            return result;
        }
    }
    #endregion
}

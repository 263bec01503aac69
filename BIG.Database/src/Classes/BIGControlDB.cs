/*
 * Maps one row of the CONTROL table to an object that can be inserted, updated or deleted through
 * ADO.NET, and writes a trace entry for each of these actions when tracing is on. Every persisted
 * field has a previous_ twin. UpdatePreviousValues copies the live values into those twins, and
 * GetSaveChangesTraceNotes compares the two sets to build a change note. SaveChanges inserts when
 * the id is -1; otherwise it updates only if that note is non-empty, then refreshes the snapshot,
 * so the snapshot must match the stored row before edits begin. Delete removes the row and resets
 * the id to -1, which makes the next SaveChanges insert again.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using BIG.Static;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None, COM generates no class interface, so COM clients reach this
    /// object only through the interfaces it implements, here IBIGControlDB.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BIGControlDB : BIGAbstractClassDB, IBIGControlDB
    {
        #region Variables

        // Control reference
        private int idControlGroup = -1;

        // Control data
        private string name = "";
        /// <summary>
        /// String fields start empty rather than null. SaveChanges also turns a null into an empty
        /// string before binding it, so no null ever reaches the NAME, DESCRIPTION, address,
        /// command or USERNAME columns.
        /// </summary>
        private string description = "";
        /// <summary>
        /// Stored in the STATE column as the enum's integer value, not its name.
        /// </summary>
        private BIG.Static.Enum.StateControl state = BIG.Static.Enum.StateControl.Unavailable;
        private string instanceGUIDStateAddress = "";
        private string stateAddress = "";
        private string onCommand = "";
        private string offCommand = "";
        /// <summary>
        /// Concatenated into the SQL as a plain integer, so a new control that nobody sets is
        /// inserted with priority 1.
        /// </summary>
        private int priority = 1;

        // PREVIOUS (backups)
        // Control reference
        private int previous_id = -1;
        /// <summary>
        /// These fields hold the values from the last save or the last UpdatePreviousValues call.
        /// The string, state and priority defaults equal the live defaults, so none of those fields
        /// shows a difference until it is changed.
        /// </summary>
        private int previous_idControlGroup = -1;

        // Control data
        private string previous_name = "";
        private string previous_description = "";
        private BIG.Static.Enum.StateControl previous_state = BIG.Static.Enum.StateControl.Unavailable;
        private string previous_instanceGUIDStateAddress = "";
        private string previous_stateAddress = "";
        private string previous_onCommand = "";
        private string previous_offCommand = "";
        private int previous_priority = 1;
        private string previous_username = "";
        /// <summary>
        /// Compared with TimeStamp like any other field, so a changed timestamp on its own is
        /// enough to make SaveChanges run an UPDATE.
        /// </summary>
        private DateTime previous_timestamp = DateTime.MinValue;
        #endregion

        #region Properties

        /// <summary>
        /// Control Group reference
        /// </summary>
        public int IdControlGroup { get => idControlGroup; set => idControlGroup = value; }

        /// <summary>
        /// Name of Control
        /// </summary>
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Description of Control
        /// </summary>
        public string Description { get => description; set => description = value; }

        /// <summary>
        /// State of Control
        /// </summary>
        public BIG.Static.Enum.StateControl State { get => state; set => state = value; }

        /// <summary>
        /// Instance guid of address of the State of Control
        /// </summary>
        public string InstanceGUIDStateAddress { get => instanceGUIDStateAddress; set => instanceGUIDStateAddress = value; }
        
        /// <summary>
        /// Address to check the state of Control
        /// </summary>
        public string StateAddress { get => stateAddress; set => stateAddress = value; }

        /// <summary>
        /// Command to turn On the Control
        /// </summary>
        public string OnCommand { get => onCommand; set => onCommand = value; }

        /// <summary>
        /// Command to turn Off the Control
        /// </summary>
        public string OffCommand { get => offCommand; set => offCommand = value; }

        /// <summary>
        /// Priority to turn on/off respect to other equipment in the Control Group
        /// </summary>
        public int Priority { get => priority; set => priority = value; }

        /// <summary>
        /// Username that performed last change
        /// </summary>
        public string Username { get => UserNameEdit; set => UserNameEdit = value; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Empty constructor
        /// </summary>
        public BIGControlDB() : base() { }

        /// <summary>
        /// Builder to use SQL parameters
        /// </summary>
        /// <param name="DBConnectionString">Connection string to database</param>
        /// <param name="TraceActive">To set if logging is active or not</param>
        public BIGControlDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive) { }

        /// <summary>
        /// Builder to use SQL parameters
        /// </summary>
        /// <param name="BIGLogger">Logger to use</param>
        /// <param name="DBConnectionString">Connection string to database</param>
        /// <param name="TraceActive">To set if logging is active or not</param>
        public BIGControlDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) { }

        /// <summary>
        /// Actualice variables "previous"
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // The id is part of the snapshot so that, once an insert assigns a new id, the next
            // comparison no longer reports an id change.
            previous_id = this.id;
            previous_idControlGroup = idControlGroup;
            previous_name = name;
            previous_description = description;
            previous_state = state;
            previous_instanceGUIDStateAddress = instanceGUIDStateAddress;
            previous_stateAddress = stateAddress;
            previous_onCommand = onCommand;
            previous_offCommand = offCommand;
            previous_priority = priority;
            previous_username = UserNameEdit;
            previous_timestamp = TimeStamp;
        }

        /// <summary>
        /// Create the note with the changes made to the object, before saving
        /// </summary>
        /// <returns>Notes generated for the trace</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // Each field whose live value differs from its snapshot is passed to
            // AddDifferenceToTraceNote with its label, old value and new value. Unchanged fields
            // are skipped, so the note stays empty when no tracked field changed, and SaveChanges
            // depends on that.
            string tmpTrace = "";

            if (previous_id != this.id) { AddDifferenceToTraceNote("id", previous_id, this.id, ref tmpTrace); }
            if (previous_idControlGroup != idControlGroup) { AddDifferenceToTraceNote("idControlGroup", previous_idControlGroup, idControlGroup, ref tmpTrace); }
            if (previous_name != name) { AddDifferenceToTraceNote("name", previous_name, name, ref tmpTrace); }
            if (previous_description != description) { AddDifferenceToTraceNote("description", previous_description, description, ref tmpTrace); }
            if (previous_state != state) { AddDifferenceToTraceNote("state", previous_state, state, ref tmpTrace); }
            if (previous_instanceGUIDStateAddress != instanceGUIDStateAddress) { AddDifferenceToTraceNote("instanceguidStateAddress", previous_instanceGUIDStateAddress, instanceGUIDStateAddress, ref tmpTrace); }
            if (previous_stateAddress != stateAddress) { AddDifferenceToTraceNote("stateAddress", previous_stateAddress, stateAddress, ref tmpTrace); }
            if (previous_onCommand != onCommand) { AddDifferenceToTraceNote("onCommand", previous_onCommand, onCommand, ref tmpTrace); }
            if (previous_offCommand != offCommand) { AddDifferenceToTraceNote("offCommand", previous_offCommand, offCommand, ref tmpTrace); }
            // Example: if priority goes from 1 to 3 after the last snapshot, this condition is
            // true and the note becomes non-empty, so SaveChanges issues the UPDATE even when
            // nothing else changed.
            if (previous_priority != priority) { AddDifferenceToTraceNote("priority", previous_priority, priority, ref tmpTrace); }
            if (previous_username != UserNameEdit) { AddDifferenceToTraceNote("username", previous_username, UserNameEdit, ref tmpTrace); }
            if (previous_timestamp != TimeStamp) { AddDifferenceToTraceNote("timestamp", previous_timestamp, TimeStamp, ref tmpTrace); }

            return tmpTrace;
        }

        /// <summary>
        /// Sets the event type registered in the log
        /// </summary>
        protected override void SetTraceDetails()
        {
            // These values are fixed for the class, so every trace entry it writes carries the
            // same area, section and category, with the class name as the category name.
            traceArea = BIG.Static.Enum.BlackBox.Area.Center;
            traceSection = BIG.Static.Enum.BlackBox.Section.Database;
            traceCategory = BIG.Static.Enum.BlackBox.Category.ControlDB;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Undefined;
            traceCategoryName = "BIGControlDB";
        }


        /// <summary>
        /// Generates the keywords of the trace (Keywords)
        /// </summary>
        /// <returns>Keywords of the traceability</returns>
        protected override string GetTraceKeywords()
        {
            // The control's description becomes the keyword text of every trace entry; an empty
            // description gives empty keywords.
            return this.description;
        }

        /// <summary>
        /// Save object record in DB
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;

            SqlConnection connectionDB = new SqlConnection();
            SqlCommand commandDB = new SqlCommand();
            // Cleared before the try, so the message is empty whenever the save finishes without
            // an exception.
            ExceptionMessage = "";
            try
            {
                connectionDB.ConnectionString = connectionString;
                commandDB.Connection = connectionDB;
                commandDB.CommandType = System.Data.CommandType.Text;

                connectionDB.Open();
                // Text values are bound as parameters, but the group id, state, priority and
                // timestamp are concatenated into the SQL text below. The same parameter set
                // serves both the INSERT and the UPDATE branch.
                commandDB.Parameters.AddWithValue("@NAME", name ?? "");
                commandDB.Parameters.AddWithValue("@DESCRIPTION", description ?? "");
                commandDB.Parameters.AddWithValue("@INSTANCEGUID_STATE_ADDRESS", instanceGUIDStateAddress ?? "");
                commandDB.Parameters.AddWithValue("@STATE_ADDRESS", stateAddress ?? "");
                commandDB.Parameters.AddWithValue("@ON_COMMAND", onCommand ?? "");
                commandDB.Parameters.AddWithValue("@OFF_COMMAND", offCommand ?? "");
                commandDB.Parameters.AddWithValue("@USERNAME", UserNameEdit ?? "");
                // An id of -1 means no stored row is linked to this object, as is the case right
                // after Delete.
                if (this.id == -1)
                {
                    //--Insert new element
                    commandDB.CommandText = "SET NOCOUNT ON; " +
                            "INSERT INTO CONTROL (ID_CONTROL_GROUP,NAME,DESCRIPTION,STATE,INSTANCEGUID_STATE_ADDRESS,STATE_ADDRESS,ON_COMMAND,OFF_COMMAND,PRIORITY,USERNAME,TIMESTAMP) values (" +
                            idControlGroup.ToString() + "," +
                            "@NAME," +
                            "@DESCRIPTION," +
                            ((int)state).ToString() + "," +
                            "@INSTANCEGUID_STATE_ADDRESS," +
                            "@STATE_ADDRESS," +
                            "@ON_COMMAND," +
                            "@OFF_COMMAND," +
                            priority.ToString() + "," +
                            "@USERNAME," +
                            Conversion.DateTimeToSQL(TimeStamp) + ");" +
                            "SELECT SCOPE_IDENTITY() AS ANAID;";
                        // The batch ends with SELECT SCOPE_IDENTITY(), the identity this INSERT
                        // produced in the same scope. ExecuteScalar returns it as the first column
                        // of the first row, and it is converted to int to become this object's id.
                        this.id = Convert.ToInt32(commandDB.ExecuteScalar());
                    if (traceActive == true)
                    {
                        // The trace keeps the full INSERT text and the new id. CurrentUsernameEdit
                        // is used only for the trace; the row's USERNAME column takes
                        // UserNameEdit.
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.InsertDBRecord, commandDB.CommandText, "New record ID = " + this.id);
                    }
                    result = true;
                }
                else
                {
                    //--Updata record only if there are changes
                    string traceNote = GetSaveChangesTraceNotes();
                    // When no field changed, there is no UPDATE and no trace. The connection is
                    // still opened, and the method returns true.
                    if (traceNote.Length > 0)
                    {
                        commandDB.CommandText = "UPDATE CONTROL SET " +
                            "ID_CONTROL_GROUP = " + idControlGroup.ToString() + "," +
                            "NAME = @NAME," +
                            "DESCRIPTION = @DESCRIPTION," +
                            "STATE = " + ((int)state).ToString() + "," +
                            "INSTANCEGUID_STATE_ADDRESS = @INSTANCEGUID_STATE_ADDRESS," +
                            "STATE_ADDRESS = @STATE_ADDRESS," +
                            "ON_COMMAND = @ON_COMMAND," +
                            "OFF_COMMAND = @OFF_COMMAND," +
                            "PRIORITY = " + priority.ToString() + "," + 
                            "USERNAME = @USERNAME," +
                            "TIMESTAMP = " + Conversion.DateTimeToSQL(TimeStamp) +
                            " WHERE ID=" + ID.ToString();

                        // True only if at least one row has this ID. If no row matches, zero rows
                        // are affected and the method returns false, yet the snapshot below is
                        // still refreshed.
                        result = commandDB.ExecuteNonQuery() > 0 ? true : false;
                        if (traceActive == true)
                        {
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UpdateDBRecord, commandDB.CommandText, traceNote);
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }

                // Reached only when no exception was thrown, so after a failed save the snapshot
                // keeps its old values and the next call detects the same changes again.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveChanges", ex.Message); }
                // Only the exception message goes back to the caller; it also goes to the logger
                // when one was supplied.
                ExceptionMessage = ex.Message;
                result = false;
            }
            finally
            {
                if (connectionDB != null && connectionDB.State != System.Data.ConnectionState.Closed)
                {
                    connectionDB.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Delete record from DB
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;

            SqlConnection connectionDB = new SqlConnection();
            SqlCommand commandDB = new SqlCommand();
            try
            {
                connectionDB.ConnectionString = connectionString;
                commandDB.Connection = connectionDB;
                commandDB.CommandType = System.Data.CommandType.Text;

                connectionDB.Open();
                // The id is concatenated into the statement. The result is true whenever no
                // exception occurs, however many rows were removed.
                commandDB.CommandText = "DELETE FROM CONTROL WHERE ID=" + this.id;
                commandDB.ExecuteNonQuery();
                if (traceActive == true)
                {
                    // The note is built before the id is reset, so it records the id that was
                    // removed.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DeleteDBRecord, commandDB.CommandText, "Removed record ID = " + this.id);
                }
                // After this reset, calling SaveChanges on the same object inserts a new row.
                this.id = -1;
                result = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "Delete", ex.Message); }
                result = false;
            }
            finally
            {
                if (connectionDB != null && connectionDB.State != System.Data.ConnectionState.Closed)
                {
                    connectionDB.Close();
                }
            }
            return result;
        }
        #endregion
    }
}

/*
 * Maps one row of the CONTROL_GROUP table to an object that can be inserted, updated or deleted,
 * and writes a trace entry for each of these actions when tracing is on. The row holds three power
 * values with two use flags, a minimum power, three integer times and an active flag. Each
 * persisted field has a previous_ copy filled by UpdatePreviousValues, and
 * GetSaveChangesTraceNotes compares the two sets so SaveChanges sends an UPDATE only when
 * something differs. SaveChanges inserts when the id is -1 and refreshes the snapshot after an
 * error-free run. Delete removes the group's CONTROL rows before the group row itself.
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
    /// With ClassInterfaceType.None, COM clients reach this object only through the interfaces it
    /// implements, here IBIGControlGroupDB.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BIGControlGroupDB : BIGAbstractClassDB, IBIGControlGroupDB
    {

        #region Variables
        /// <summary>
        /// Null strings are replaced by empty strings when bound in SaveChanges, so these columns
        /// never receive a null from this class.
        /// </summary>
        private string name = "";
        private string description = "";
        private string instanceGUIDTotalPowerUsed = "";
        private string totalPowerUsedAddress = "";
        /// <summary>
        /// p0, p1, p2 and minPower reach the SQL text through Conversion.FloatToSQL. A new group
        /// that nobody sets is inserted with 3, 3.3, 4 and 2.25.
        /// </summary>
        private double p0 = 3;
        private double p1 = 3.3;
        /// <summary>
        /// Both flags are written as quoted bool text, either 'True' or 'False', inside the SQL
        /// text.
        /// </summary>
        private bool useP1 = false;
        private double p2 = 4;
        private bool useP2 = false;
        private double minPower = 2.25;
        /// <summary>
        /// The three times are integers concatenated directly into the SQL. An unset new group
        /// stores 7200, 30 and 5.
        /// </summary>
        private int p1p2Time = 7200;
        private int onDelayTime = 30;
        private int offDelayTime = 5;
        /// <summary>
        /// With no access modifier this field is private. Like the use flags, it is stored in
        /// ACTIVE as quoted 'True' or 'False'.
        /// </summary>
        bool active = false;

        // PREVIOUS (backups)
        private int previous_id = -1;
        private string previous_name = "";
        private string previous_description = "";
        private string previous_instanceGUIDTotalPowerUsed = "";
        private string previous_totalPowerUsedAddress = "";
        private double previous_p0 = 3;
        private double previous_p1 = 3.3;
        private bool previous_useP1 = false;
        private double previous_p2 = 4;
        private bool previous_useP2 = false;
        private double previous_minPower = 2.25;
        private int previous_p1p2Time = 7200;
        private int previous_onDelayTime = 30;
        private int previous_offDelayTime = 5;
        private string previous_username = "";
        private DateTime previous_timestamp = DateTime.MinValue;
        bool previous_active = false;
        #endregion

        #region Properties

        /// <summary>
        /// Name of Group
        /// </summary>
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Description of Group
        /// </summary>
        public string Description { get => description; set => description = value; }

        /// <summary>
        /// Instance guid of address to get the total power consumption
        /// </summary>
        public string InstanceGUIDTotalPowerUsed { get => instanceGUIDTotalPowerUsed; set => instanceGUIDTotalPowerUsed = value; }

        /// <summary>
        /// Address to get the total power consumption
        /// </summary>
        public string TotalPowerUsedAddress { get => totalPowerUsedAddress; set => totalPowerUsedAddress = value; }

        /// <summary>
        /// Power P0 to turn off 
        /// </summary>
        public double P0 { get => p0; set => p0 = value; }

        /// <summary>
        /// Power P1 to turn on/off
        /// </summary>
        public double P1 { get => p1; set => p1 = value; }

        /// <summary>
        /// Use P1 to turn ON/OFF
        /// </summary>
        public bool UseP1 { get => useP1; set => useP1 = value; }

        /// <summary>
        /// Power P2 to turn on/off
        /// </summary>
        public double P2 { get => p2; set => p2 = value; }

        /// <summary>
        /// Use P2 to turn ON/OFF
        /// </summary>
        public bool UseP2 { get => useP2; set => useP2 = value; }

        /// <summary>
        /// Minimum power to turn on
        /// </summary>
        public double MinPower { get => minPower; set => minPower = value; }

        /// <summary>
        /// Time delay between P1 and P2 to turn on/off again
        /// </summary>
        public int P1P2Time { get => p1p2Time; set => p1p2Time = value; }

        /// <summary>
        /// Time delay to turn on again
        /// </summary>
        public int OnDelayTime { get => onDelayTime; set => onDelayTime = value; }

        /// <summary>
        /// Time delay to turn off 
        /// </summary>
        public int OffDelayTime { get => offDelayTime; set => offDelayTime = value; }

        /// <summary>
        /// Username that performed last change
        /// </summary>
        public string Username { get => UserNameEdit; set => UserNameEdit = value; }

        /// <summary>
        /// Listener to check changes and turn on/off Control Group
        /// </summary>
        public bool Active { get => active; set => active = value; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Empty constructor
        /// </summary>
        public BIGControlGroupDB() : base() { }

        /// <summary>
        /// Builder to use SQL parameters
        /// </summary>
        /// <param name="DBConnectionString">Connection string to database</param>
        /// <param name="TraceActive">To set if logging is active or not</param>
        public BIGControlGroupDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive) { }

        /// <summary>
        /// Builder to use SQL parameters
        /// </summary>
        /// <param name="BIGLogger">Logger to use</param>
        /// <param name="DBConnectionString">Connection string to database</param>
        /// <param name="TraceActive">To set if logging is active or not</param>
        public BIGControlGroupDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive) { }

        /// <summary>
        /// Actualice variables "previous"
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // The id is part of the snapshot, so the id assigned by an insert does not reappear as
            // a change on the next save.
            previous_id = this.id;
            previous_name = name;
            previous_description = description;
            previous_instanceGUIDTotalPowerUsed = instanceGUIDTotalPowerUsed;
            previous_totalPowerUsedAddress = totalPowerUsedAddress;
            previous_p0 = p0;
            previous_p1 = p1;
            previous_useP1 = useP1;
            previous_p2 = p2;
            previous_useP2 = useP2;
            previous_minPower = minPower;
            previous_p1p2Time = p1p2Time;
            previous_onDelayTime = onDelayTime;
            previous_offDelayTime = offDelayTime;
            previous_username = UserNameEdit;
            previous_timestamp = TimeStamp;
            previous_active = active;
        }

        /// <summary>
        /// Create the note with the changes made to the object, before saving
        /// </summary>
        /// <returns>Notes generated for the trace</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // Each differing field is passed to AddDifferenceToTraceNote with its label and both
            // values. The note stays empty only if no tracked field changed, and SaveChanges uses
            // that to skip the UPDATE.
            string tmpTrace = "";

            if (previous_id != this.id) { AddDifferenceToTraceNote("id", previous_id, this.id, ref tmpTrace); }
            if (previous_name != name) { AddDifferenceToTraceNote("name", previous_name, name, ref tmpTrace); }
            if (previous_description != description) { AddDifferenceToTraceNote("description", previous_description, description, ref tmpTrace); }
            if (previous_instanceGUIDTotalPowerUsed != instanceGUIDTotalPowerUsed) { AddDifferenceToTraceNote("instanceguidTotalPowerUsed", previous_instanceGUIDTotalPowerUsed, instanceGUIDTotalPowerUsed, ref tmpTrace); }
            if (previous_totalPowerUsedAddress != totalPowerUsedAddress) { AddDifferenceToTraceNote("totalPowerUsedAddress", previous_totalPowerUsedAddress, totalPowerUsedAddress, ref tmpTrace); }
            // Doubles are compared exactly: setting p0 from 3 to 3.0 changes nothing here, while 3
            // to 3.01 sends "p0" to the note.
            if (previous_p0 != p0) { AddDifferenceToTraceNote("p0", previous_p0, p0, ref tmpTrace); }
            if (previous_p1 != p1) { AddDifferenceToTraceNote("p1", previous_p1, p1, ref tmpTrace); }
            if (previous_useP1 != useP1) { AddDifferenceToTraceNote("useP1", previous_useP1, useP1, ref tmpTrace); }
            if (previous_p2 != p2) { AddDifferenceToTraceNote("p2", previous_p2, p2, ref tmpTrace); }
            if (previous_useP2 != useP2) { AddDifferenceToTraceNote("useP2", previous_useP2, useP2, ref tmpTrace); }
            if (previous_minPower != minPower) { AddDifferenceToTraceNote("minPower", previous_minPower, minPower, ref tmpTrace); }
            if (previous_p1p2Time != p1p2Time) { AddDifferenceToTraceNote("p1p2Time", previous_p1p2Time, p1p2Time, ref tmpTrace); }
            if (previous_onDelayTime != onDelayTime) { AddDifferenceToTraceNote("onDelayTime", previous_onDelayTime, onDelayTime, ref tmpTrace); }
            if (previous_offDelayTime != offDelayTime) { AddDifferenceToTraceNote("offDelayTime", previous_offDelayTime, offDelayTime, ref tmpTrace); }
            if (previous_username != UserNameEdit) { AddDifferenceToTraceNote("username", previous_username, UserNameEdit, ref tmpTrace); }
            if (previous_timestamp != TimeStamp) { AddDifferenceToTraceNote("timestamp", previous_timestamp, TimeStamp, ref tmpTrace); }
            // Active is tracked like the other fields, so toggling it alone is enough to trigger
            // an UPDATE.
            if (previous_active != active) { AddDifferenceToTraceNote("active", previous_active, active, ref tmpTrace); }

            return tmpTrace;
        }

        /// <summary>
        /// Sets the event type registered in the log
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Fixed for the class: every trace entry it writes has the same area, section and
            // category, with the class name as the category name.
            traceArea = BIG.Static.Enum.BlackBox.Area.Center;
            traceSection = BIG.Static.Enum.BlackBox.Section.Database;
            traceCategory = BIG.Static.Enum.BlackBox.Category.ControlGroupDB;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Undefined;
            traceCategoryName = "BIGControlGroupDB";
        }


        /// <summary>
        /// Generates the keywords of the trace (Keywords)
        /// </summary>
        /// <returns>Keywords of the traceability</returns>
        protected override string GetTraceKeywords()
        {
            // The group's description becomes the keyword text of each trace entry.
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
            ExceptionMessage = "";
            try
            {
                connectionDB.ConnectionString = connectionString;
                commandDB.Connection = connectionDB;
                commandDB.CommandType = System.Data.CommandType.Text;

                connectionDB.Open();
                // Only the four text fields and the username are bound as parameters. The numbers,
                // flags and timestamp are concatenated into the statements below, and one
                // parameter set serves both branches.
                commandDB.Parameters.AddWithValue("@NAME", name ?? "");
                commandDB.Parameters.AddWithValue("@DESCRIPTION", description ?? "");
                commandDB.Parameters.AddWithValue("@INSTANCEGUID_TOTAL_POWER_USED", instanceGUIDTotalPowerUsed ?? "");
                commandDB.Parameters.AddWithValue("@TOTAL_POWER_USED_ADDRESS", totalPowerUsedAddress ?? "");
                commandDB.Parameters.AddWithValue("@USERNAME", UserNameEdit ?? "");
                // An id of -1 means no stored row is linked, as after Delete. In the INSERT, the
                // values are positional and follow the column list, ending with TIMESTAMP and
                // ACTIVE, so a column added to one list must go to the same place in the other.
                if (this.id == -1)
                {
                    //--Insert new element
                    commandDB.CommandText = "SET NOCOUNT ON; " +
                        "INSERT INTO CONTROL_GROUP (NAME,DESCRIPTION,INSTANCEGUID_TOTAL_POWER_USED,TOTAL_POWER_USED_ADDRESS,P0,P1,USE_P1,P2,USE_P2,MIN_POWER,P1P2_TIME,ON_DELAY_TIME,OFF_DELAY_TIME,USERNAME,TIMESTAMP, ACTIVE) values (" +
                        "@NAME," +
                        "@DESCRIPTION," +
                        "@INSTANCEGUID_TOTAL_POWER_USED," +
                        "@TOTAL_POWER_USED_ADDRESS," +
                        Conversion.FloatToSQL(p0) + "," +
                        Conversion.FloatToSQL(p1) + ",'" +
                        useP1.ToString() + "'," +
                        Conversion.FloatToSQL(p2) + ",'" +
                        useP2.ToString() + "'," +
                        Conversion.FloatToSQL(minPower) + "," +
                        p1p2Time.ToString() + "," +
                        onDelayTime.ToString() + "," +
                        offDelayTime.ToString() + "," +
                        "@USERNAME," +
                        Conversion.DateTimeToSQL(TimeStamp) + ", '" +
                        active.ToString() + "');" +
                        "SELECT SCOPE_IDENTITY() AS ANAID;";

                    ExceptionMessage = commandDB.CommandText;
                    // SCOPE_IDENTITY returns the identity produced by this INSERT, and
                    // ExecuteScalar returns it as the first value of the batch's result; it is
                    // converted to int and becomes the group's id.
                    this.id = Convert.ToInt32(commandDB.ExecuteScalar());
                    if (traceActive == true)
                    {
                        // The trace stores the INSERT text and the new id. CurrentUsernameEdit is
                        // used only here, while USERNAME in the row comes from UserNameEdit.
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.InsertDBRecord, commandDB.CommandText, "New record ID = " + this.id);
                    }
                    result = true;
                }
                else
                {
                    //--Updata record only if there are changes
                    string traceNote = GetSaveChangesTraceNotes();
                    // With no changed field, no SQL is sent and no trace is written, and the save
                    // counts as successful.
                    if (traceNote.Length > 0)
                    {
                        // Every column is rewritten, not only the changed ones. The row is found
                        // by ID, and the id itself is never updated.
                        commandDB.CommandText = "UPDATE CONTROL_GROUP SET " +
                            "NAME = @NAME," +
                            "DESCRIPTION = @DESCRIPTION," +
                            "INSTANCEGUID_TOTAL_POWER_USED = @INSTANCEGUID_TOTAL_POWER_USED," +
                            "TOTAL_POWER_USED_ADDRESS = @TOTAL_POWER_USED_ADDRESS," +
                            "P0 = " + Conversion.FloatToSQL(p0) + "," +
                            "P1 = " + Conversion.FloatToSQL(p1) + "," +
                            "USE_P1 = '" + useP1.ToString() + "'," +
                            "P2 = " + Conversion.FloatToSQL(p2) + "," +
                            "USE_P2 = '" + useP2.ToString() + "'," +
                            "MIN_POWER = " + Conversion.FloatToSQL(minPower) + "," +
                            "P1P2_TIME = " + p1p2Time.ToString() + "," +
                            "ON_DELAY_TIME = " + onDelayTime.ToString() + "," +
                            "OFF_DELAY_TIME = " + offDelayTime.ToString() + "," +
                            "ACTIVE = '" + active.ToString() + "'," +
                            "USERNAME = @USERNAME," +
                            "TIMESTAMP = " + Conversion.DateTimeToSQL(TimeStamp) +
                            "  WHERE ID=" + ID.ToString();

                        ExceptionMessage = commandDB.CommandText;
                        // True only when a row with this ID exists. With zero rows affected the
                        // result is false, but the snapshot is still refreshed below.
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

                // Runs only after an error-free save, so a failed save leaves the old snapshot in
                // place and the same differences are found on the next attempt.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveChanges", ex.Message); }
                // The text is appended, so on failure the caller receives any command text stored
                // before the exception, followed by the message and stack trace.
                ExceptionMessage += ex.Message + " " + ex.StackTrace;
                result = false;
            }
            finally
            {
                // Closes the connection on both the success and the exception paths.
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
                // CONTROL rows that reference this group are removed first, so no control is left
                // pointing at the group id removed next.
                commandDB.CommandText = "DELETE FROM CONTROL WHERE ID_CONTROL_GROUP =" + this.id;
                commandDB.ExecuteNonQuery();
                // Each statement runs on its own; if this one throws, the controls removed above
                // stay removed and the method returns false.
                commandDB.CommandText = "DELETE FROM CONTROL_GROUP WHERE ID =" + this.id;
                commandDB.ExecuteNonQuery();
                if (traceActive == true)
                {
                    // CommandText now holds the group DELETE, so the trace records that statement.
                    // The note is built before the reset, so it still carries the removed id.
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DeleteDBRecord, commandDB.CommandText, "Removed record ID = " + this.id);
                }
                // After this reset, a later SaveChanges on this object inserts a new group row.
                this.id = -1;
                result = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null) { bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "Delete", ex.Message); }
                // On failure the caller receives only false; the exception text goes to the logger
                // when one was supplied.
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

/*
 * Maps one SMART_COMPONENTS row on top of BIGAbstractClassDB, which supplies the connection
 * string, trace flag, logger, TimeStamp, UserNameEdit and fi. The previous_* fields hold a
 * snapshot of the values at the last save. GetSaveChangesTraceNotes compares the current fields
 * with that snapshot, and SaveChanges uses the result both to decide whether an UPDATE is needed
 * and as trace text, then refreshes the snapshot. SaveChanges inserts when fi is -1 and updates
 * otherwise. Delete removes the component's property rows, then the component row. SetTraceDetails
 * supplies the trace classification and table name the base tracing uses.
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
    #region BIGSmartComponentDB - BIGSmartComponentDB
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach members only through IBIGSmartComponentDB,
    /// because no class interface is generated.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGSmartComponentDB : BIGAbstractClassDB, IBIGSmartComponentDB
    {
        #region [   BIGSmartComponentDB Property  ]
            public string Name { get => name; set => name = value; }
            public string FriendlyName { get => friendlyName; set => friendlyName = value; }
            public SmartComponentType ComponentType { get => componentType; set => componentType = value; }
            public bool ControlFromAlexa { get => controlFromAlexa; set => controlFromAlexa = value; }
            /// <summary>
            /// Username has no field of its own; it reads and writes the inherited UserNameEdit,
            /// which is what goes into the USERNAME column.
            /// </summary>
            public string Username { get => UserNameEdit; set => UserNameEdit = value; }
        #endregion
        //-------------------------------------------------------------------------------------------
        private string name = "";
        private string friendlyName = "";
        /// <summary>
        /// Default is the enum's zero value.
        /// </summary>
        private SmartComponentType componentType = 0;
        private bool controlFromAlexa = false;
        //----- Value previously loaded from database (internal)
        private int previous_id = -1;
        /// <summary>
        /// These hold the values from the last UpdatePreviousValues call; their defaults match an
        /// unsaved object.
        /// </summary>
        private string previous_name = "";
        private string previous_friendlyName = "";
        private SmartComponentType previous_componentType = 0;
        private bool previous_controlFromAlexa = false;
        private string previous_username = "";
        private DateTime previous_timestamp = DateTime.MinValue;

        #region ... ctor ...
        /// <summary>
        /// All three constructors only forward to the base class and set no field here.
        /// </summary>
        public BIGSmartComponentDB()                                                                                                                        : base()                                    { }
        public BIGSmartComponentDB(string DBConnectionString, bool TraceActive)                                                                             : base(DBConnectionString, TraceActive)     { }
        public BIGSmartComponentDB(ref Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        #endregion

        /// <summary>
        /// SaveChanges calls this after a successful write. If a loaded object never calls it, the
        /// snapshot keeps its defaults, and the first save lists every loaded field as changed.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_id = fi;
            previous_name = name;
            previous_friendlyName = friendlyName;
            previous_componentType = componentType;
            previous_controlFromAlexa = controlFromAlexa;
            previous_username = UserNameEdit;
            previous_timestamp = TimeStamp;
        }
        /// <summary>
        /// Adds one entry per differing field, and an empty result means nothing changed since the
        /// snapshot. For example, changing only name from "Lamp" to "Lamp1" yields a single "name"
        /// entry.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string notes = "";

            // After an insert the snapshot is refreshed, so this differs only if fi is changed
            // elsewhere.
            if (previous_id != fi) AddDifferenceToTraceNote("id", previous_id, fi, ref notes);
            if (previous_name != name) AddDifferenceToTraceNote("name", previous_name, name, ref notes);
            if (previous_friendlyName != friendlyName) AddDifferenceToTraceNote("friendlyName", previous_friendlyName, friendlyName, ref notes);
            if (previous_componentType != componentType) AddDifferenceToTraceNote("componentType", previous_componentType, componentType, ref notes);
            if (previous_controlFromAlexa != controlFromAlexa) AddDifferenceToTraceNote("controlFromAlexa", previous_controlFromAlexa, controlFromAlexa, ref notes);
            if (previous_username != UserNameEdit) AddDifferenceToTraceNote("username", previous_username, UserNameEdit, ref notes);
            // TimeStamp is compared too, so a new timestamp alone is enough to trigger an UPDATE.
            if (previous_timestamp != TimeStamp) AddDifferenceToTraceNote("timestamp", previous_timestamp, TimeStamp, ref notes);

            return notes;
        }
        /// <summary>
        /// Sets the trace classification and table name that the inherited trace code reads.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BlackBox.Area.Black_Area_BIG_DATABASE;
            traceSection = BlackBox.Section.
                Black_Section_DB_IOT;
            traceCategory = BlackBox.Category.
                Black_Category_BIG_DATABASE_SMART_COMPONENTS;
            traceSubCategory = BlackBox.SubCategory.Black_SubCategory_NONE;
            sqlTable = "SMART_COMPONENTS";
        }
        /// <summary>
        /// The component name is the only trace keyword.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return name;
        }

        /// <summary>
        /// Returns true after an insert, after an update that matched a row, or when nothing
        /// changed. It returns false on any exception.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            SqlConnection sqlConn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                sqlConn.ConnectionString = connectionString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                sqlConn.Open();

                // An fi of -1 selects the INSERT branch; any other value is used as the row ID for
                // the UPDATE.
                if (fi == -1) // insert
                {
                    // INSERT ROW
                    sqlComm.CommandText = "SET NOCOUNT ON; INSERT INTO SMART_COMPONENTS (NAME, FRIENDLY_NAME, COMPONENT_TYPE, CONTROL_FROM_ALEXA" +
                        ", USERNAME, TIMESTAMP) VALUES (" +
                        "'" + Conversion.StrToSQL(name) + "'" +
                        ", '" + Conversion.StrToSQL(friendlyName) + "'" +
                        "," + ((int)componentType).ToString() +
                        ", '" + controlFromAlexa.ToString() + "'" +
                        ",'" + Conversion.StrToSQL(UserNameEdit) + "'" +
                        "," + Conversion.DateTimeToSQL(TimeStamp) +
                        ");SELECT SCOPE_IDENTITY() AS ANAID;";
                    // ExecuteScalar reads the trailing SELECT, which gives the identity created by
                    // this insert in this scope. It comes back as a numeric value and is converted
                    // to int. The boolean is written as the text 'True' or 'False'.
                    fi = Convert.ToInt32(sqlComm.ExecuteScalar());
                    if (traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.Black_Action_Insert, sqlComm.CommandText, "New record ID = " + fi.ToString());
                    result = true;
                }
                else
                {
                    // The notes are built before writing; an empty string skips the database
                    // entirely and the method returns true.
                    string traceNotes = GetSaveChangesTraceNotes();
                    if (traceNotes.Length > 0)
                    {
                        // UPDATE ROW
                        sqlComm.CommandText = "UPDATE SMART_COMPONENTS SET" +
                        " NAME = '" + Conversion.StrToSQL(name) + "'" +
                        ", FRIENDLY_NAME = '" + Conversion.StrToSQL(friendlyName) + "'" +
                        ", COMPONENT_TYPE = " + ((int)componentType).ToString() +
                        ", CONTROL_FROM_ALEXA = '" + controlFromAlexa.ToString() + "'" +
                        ", USERNAME = '" + Conversion.StrToSQL(UserNameEdit) + "'" +
                        ", TIMESTAMP = " + Conversion.DateTimeToSQL(TimeStamp) +
                        "  WHERE ID=" + fi.ToString();
                        // If no row has this ID the result is false, but the trace is still saved
                        // and the snapshot still refreshed.
                        result = (sqlComm.ExecuteNonQuery()) > 0;
                        if (traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.Black_Action_Update, sqlComm.CommandText, traceNotes);
                        if (result) result = true;
                    }
                    else
                    {
                        result = true;
                    }
                }
                //************************************************************
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // The exception is logged with code 99 only when a logger exists. ExceptionMessage
                // stays empty, and the snapshot is not refreshed, so the same differences show up
                // again on the next save.
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "SaveChanges", ex.Message);
                result = false;
            }
            finally
            {
                // Both paths close the connection; sqlConn is always non-null here.
                if (sqlConn != null) if (sqlConn.State != ConnectionState.Closed) sqlConn.Close();
            }
            return result;
        }
        /// <summary>
        /// Removes the rows from the database only; the in-memory field values stay as they are.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection sqlConn = new SqlConnection();
            try
            {
                sqlConn.ConnectionString = connectionString;
                SqlCommand sqlComm = new SqlCommand();
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                sqlConn.Open();
                // Child rows in SMART_COMPONENTS_PROPERTIES, matched on ID_COMPONENT, are removed
                // first, in a separate statement from the component row and with no enclosing
                // transaction.
                sqlComm.CommandText = "DELETE FROM SMART_COMPONENTS_PROPERTIES WHERE ID_COMPONENT = " + fi.ToString();
                sqlComm.ExecuteNonQuery();
                // DELETE ROW
                sqlComm.CommandText = "DELETE FROM SMART_COMPONENTS WHERE ID = " + fi.ToString();
                sqlComm.ExecuteNonQuery();
                // The trace records only the component DELETE, not the property delete.
                if (traceActive) SaveTrace(CurrentUsernameEdit, BlackBox.Action.Black_Action_Delete, sqlComm.CommandText, "Removed record ID = " + fi.ToString());
                // Resetting fi to -1 makes a later SaveChanges insert the object as a new row.
                fi = -1;
                result = true;
            }
            catch (Exception ex)
            {
                // On failure fi keeps its value and the method returns false. Property rows may
                // already be gone if the second delete failed.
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

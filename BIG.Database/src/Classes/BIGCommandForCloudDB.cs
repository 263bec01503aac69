/*
 * Stores one row of the COMMANDS_FOR_CLOUD table, made of a device address id, a high-level id and
 * a command value, plus the username and timestamp it gets from its base class. SaveChanges opens
 * its own connection on each call and closes it in a finally block. When fi is -1 it inserts a row
 * and stores the new identity in fi. Otherwise it compares the current fields with the snapshot
 * taken by UpdatePreviousValues and sends an UPDATE only when something differs. Delete removes
 * the row and sets fi back to -1, so the next SaveChanges inserts again. When traceActive is set,
 * each write is also recorded through SaveTrace, using the trace details from SetTraceDetails.
 */
using System;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using System.Data.OleDb;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGCommandForCloudDB : BIGAbstractClassDB, IBIGCommandForCloudDB
    {
        private int idAddressDevice = 0;
        //
        private string highLevelId = "";
        private string commandValue = "";
        //
        int previous_idAddressDevice = 0;
        //
        string previous_highLivelId = "";
        /// <summary>
        /// Together with previous_idAddressDevice and previous_highLivelId, holds the field values
        /// as of the last UpdatePreviousValues call; GetSaveChangesTraceNotes compares against
        /// these to find what changed.
        /// </summary>
        string previous_commandValue = "";
        // getters & setters
        public int IdAddressDevice
        {
            get { return idAddressDevice; }
            set { idAddressDevice = value; }
        }
        //
        public string HighLevelId
        {
            get { return highLevelId; }
            set { highLevelId = value; }
        }
        //
        public string CommandValue
        {
            get { return commandValue; }
            set { commandValue = value; }
        }
        //
        public BIGCommandForCloudDB() : base() { 
        }
        public BIGCommandForCloudDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }
        public BIGCommandForCloudDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        //
        public override void UpdatePreviousValues()
        {
            // Copies the current values into the snapshot, so a later GetSaveChangesTraceNotes
            // call reports no differences until a property is set to a new value.
            previous_idAddressDevice = idAddressDevice;
            //
            previous_highLivelId = highLevelId;
            previous_commandValue = commandValue;
            //
        }
        //
        protected override string GetSaveChangesTraceNotes()
        {
            // Passes false so only the fields that differ from the snapshot are listed, which is
            // what SaveChanges relies on to decide whether an UPDATE is needed.
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// With bTraceAll true every field is listed even when unchanged; with false, unchanged
        /// fields add nothing and the result can be empty.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";
            try
            {
            // Example: previous_idAddressDevice 5 and idAddressDevice 7 give one ID_ADDRESS_DEVICE
            // entry, written by AddDifferenceToTraceNote, while equal values add nothing.
            if ((bTraceAll) || (previous_idAddressDevice != idAddressDevice))
                AddDifferenceToTraceNote("ID_ADDRESS_DEVICE", previous_idAddressDevice, idAddressDevice, ref notes);
            //
            if ((bTraceAll) || (previous_highLivelId != highLevelId))
                AddDifferenceToTraceNote("HIGH_LEVEL_ID", previous_highLivelId, highLevelId, ref notes);
            if ((bTraceAll) || (previous_commandValue != commandValue))
                AddDifferenceToTraceNote("COMMAND_VALUE", previous_commandValue, commandValue, ref notes);
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, and the notes built so far are returned;
                // if they are empty, SaveChanges treats the record as unchanged and skips the
                // UPDATE.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", e.Message);
            }
            return notes;
        }
        //
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.AreaDevices;
            traceSection = BIG.Static.Enum.BlackBox.Section.Cloud_Commands;
            traceCategory = (BIG.Static.Enum.BlackBox.Category)BIG.Static.Enum.BlackBox.SubCategory.BlackBox_Category_Anagraphics;
            traceSubCategory = (BIG.Static.Enum.BlackBox.SubCategory)0;
            // fj
            fj = "COMMANDS_FOR_CLOUD";
        }
        //
        protected override string GetTraceKeywords()
        {
            // The high-level id is used as the search keyword for trace entries of this record.
            return highLevelId;
        }
        //
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool ret = false;
            // Created outside the try block so the finally block can close it whatever step fails.
            SqlConnection SQLConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                SQLConnection.ConnectionString = connectionString;
                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;
                SQLConnection.Open();
                // fi equal to -1 selects the insert path; any other value is used as the ID in the
                // UPDATE's WHERE clause.
                if (fi == -1)
                {
                    // insert new
                    SQLCommand.CommandText = "SET NOCOUNT ON; INSERT INTO COMMANDS_FOR_CLOUD ("
                        + "ID_ADDRESS_DEVICE, HIGH_LEVEL_ID, COMMAND_VALUE, USERNAME, TIMESTAMP) VALUES ("
                        + idAddressDevice.ToString() + ",'"
                        + Conversion.StrToSQL(highLevelId) + "','"
                        + Conversion.StrToSQL(commandValue) + "', '"
                        + Conversion.StrToSQL(usernameEdit) + "',"
                        + Conversion.DateTimeToSQL(timeStamp) + ");SELECT SCOPE_IDENTITY() AS ANAID;";

                    // SET NOCOUNT ON suppresses the row-count message from the INSERT, so
                    // ExecuteScalar reads the first column of the SELECT SCOPE_IDENTITY() result,
                    // and Convert.ToInt32 turns that into fi.
                    fi = Convert.ToInt32(SQLCommand.ExecuteScalar());
                    if (traceActive)
                        // item ok save in trace
                        SaveTrace(CurrentUsernameEdit, (BIG.Static.Enum.BlackBox.Action)((int)BIG.Static.Enum.BlackBox.Action.ActionInsert), SQLCommand.CommandText, "New record ID = " + fi.ToString());
                    //
                    ret = true;
                }
                else
                {
                    // update
                    string strChanges1 = GetSaveChangesTraceNotes();
                    // Empty notes mean every field equals its snapshot value, so no UPDATE is sent
                    // and the save still reports success.
                    if (strChanges1.Length > 0)
                    {
                        // there are some changes to save
                        SQLCommand.CommandText = "UPDATE COMMANDS_FOR_CLOUD SET "
                            + "ID_ADDRESS_DEVICE = " + idAddressDevice.ToString() + ","
                            + "HIGH_LEVEL_ID = '" + Conversion.StrToSQL(highLevelId) + "',"
                            + "COMMAND_VALUE = '" + Conversion.StrToSQL(commandValue) + "',"
                            + "USERNAME = '" + Conversion.StrToSQL(usernameEdit) + "',"
                            + "TIMESTAMP = " + Conversion.DateTimeToSQL(timeStamp) + " WHERE ID = " + fi.ToString();
                        // Success here requires at least one row to match the WHERE ID clause; if
                        // no row matches, ret stays false but no exception is raised.
                        ret = SQLCommand.ExecuteNonQuery() > 0;
                        if (traceActive)
                            // item ok save in trace
                            SaveTrace(CurrentUsernameEdit, (BIG.Static.Enum.BlackBox.Action)((int)BIG.Static.Enum.BlackBox.Action.ActionEdit), SQLCommand.CommandText, strChanges1);
                        //
                        if (ret)
                            ret = true;
                    }
                    else
                        ret = true;
                }
                // Reached after either branch has run without throwing, including an update that
                // matched no row, so the snapshot always reflects the values just sent or already
                // saved.
                UpdatePreviousValues();
            }
            catch (Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message + " " + e.StackTrace);
                //
                ExceptionMessage = e.Message + " " + e.StackTrace;
                // ExceptionMessage carries both the message and the stack trace to the caller, and
                // nothing is stored in the snapshot.
                ret = false;
            }
            finally
            {
                // Closes the connection only if it is not already closed, on both the success and
                // the failure paths.
                if (SQLConnection != null)
                    if (SQLConnection.State != ConnectionState.Closed)
                        SQLConnection.Close();
            }

            return (ret);
        }
        // cancella il record
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool ret = false;
            SqlConnection SQLConnection = new SqlConnection();
            try
            {
                SQLConnection.ConnectionString = connectionString;
                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;
                SQLConnection.Open();
                // Deletes by the value in fi; the traced command text records that same value.
                SQLCommand.CommandText = "DELETE FROM COMMANDS_FOR_CLOUD WHERE ID = " + fi.ToString();
                SQLCommand.ExecuteNonQuery();
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, (BIG.Static.Enum.BlackBox.Action)((int)BIG.Static.Enum.BlackBox.Action.ActionRemove), SQLCommand.CommandText, "Removed record ID = " + fi.ToString());
                // Resetting to -1 makes the next SaveChanges insert a new row instead of updating
                // the deleted one.
                fi = -1;
                ret = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "Delete", e.Message);
                // On failure fi keeps its value, so a retry targets the same row.
                ret = false;
            }
            finally
            {
                if (SQLConnection != null)
                    if (SQLConnection.State != ConnectionState.Closed)
                        SQLConnection.Close();
            }
            return (ret);
        }

    }
}

/*
 * Stores one row linking a plant code ID to a device ID in the MAC_PLANT_CODES_DEVICES table,
 * through a COM-visible data class built on the shared base. Callers set IDPlantCode and IDDevice,
 * then call SaveChanges, which inserts when rowID is -1 and otherwise updates only if a field
 * differs from the last saved snapshot. Delete removes the row by rowID. UpdatePreviousValues
 * keeps the snapshot that GetSaveChangesTraceNotes compares against, so both the change check and
 * the trace notes depend on it being refreshed after each save. When traceActive is set, each
 * write is recorded through SaveTrace with its SQL text and notes.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGMACPlantCodeDeviceDB : BIGAbstractClassDB, IBIGMACPlantCodeDeviceDB
    {
        #region Properties

        private int idPlantCode;
        private int idDevice;

        /// <summary>
        /// Snapshot of the last saved values, compared with the current fields to decide whether an
        /// update is needed and what goes into the trace.
        /// </summary>
        private int previous_idPlantCode;
        private int previous_idDevice;

        public int IDPlantCode
        {
            get { return idPlantCode; }
            set { idPlantCode = value; }
        }
        public int IDDevice
        {
            get { return idDevice; }
            set { idDevice = value; }
        }

        #endregion
        #region Methods

        public BIGMACPlantCodeDeviceDB()
            : base()
        {
        }

        public BIGMACPlantCodeDeviceDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        public BIGMACPlantCodeDeviceDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #region Abstract Methods

        /// <summary>
        /// Copies the current IDs into the snapshot, so GetSaveChangesTraceNotes(false) returns an
        /// empty string until a field changes again.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idPlantCode = idPlantCode;
            previous_idDevice = idDevice;
        }

        override protected string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Builds the note with AddDifferenceToTraceNote for each field whose value differs from
        /// the snapshot, or for both fields when bTraceAll is true. An empty result means nothing
        /// changed, and SaveChanges uses that to skip the UPDATE. An exception is logged and the
        /// text built so far is returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string returnString = "";

            try
            {
                if (bTraceAll || previous_idPlantCode != idPlantCode)
                {
                    AddDifferenceToTraceNote("ID_PLANT_CODE", previous_idPlantCode, idPlantCode, ref returnString);
                }

                if (bTraceAll || previous_idDevice != idDevice)
                {
                    AddDifferenceToTraceNote("ID_DEVICE", previous_idDevice, idDevice, ref returnString);
                }
            }
            catch (Exception Ex) { if (bigLogger != null)bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", Ex.Message); }

            return returnString;
        }

        /// <summary>
        /// Sets the trace classification and the table name that the base class uses when writing
        /// trace records.
        /// </summary>
        override protected void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.WMS;
            traceSection = BIG.Static.Enum.BlackBox.Section.WMSKeysPasswords;
            traceCategory = BIG.Static.Enum.BlackBox.Category.WMSMACPlantCodesDevices;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.None;
            this.tableName = "MAC_PLANT_CODES_DEVICES";
        }

        /// <summary>
        /// Returns true when the row was inserted, updated or already matched the snapshot. It
        /// returns false with nothing written when either ID is below zero, and false with
        /// ExceptionMessage set on any error. The connection is closed in finally on every path.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bExecute = false;
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                conn.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                // A null username becomes an empty string, so the parameter always carries a
                // value.
                cmd.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");

                conn.Open();

                // An ID of -1 means unset, and both IDs must be set before anything is written.
                // For example, IDPlantCode 3 with IDDevice -1 leaves bExecute false and the
                // snapshot unchanged.
                if ((idPlantCode > -1) && (idDevice > -1))
                {
                    // A rowID of -1 means the row does not exist yet, so it is inserted.
                    if (rowID == -1)
                    {
                        // SCOPE_IDENTITY returns the identity generated by this INSERT, which
                        // ExecuteScalar reads back into rowID. NOCOUNT suppresses the row-count
                        // message.
                        cmd.CommandText = "SET NOCOUNT ON; " +
                                          "INSERT INTO MAC_PLANT_CODES_DEVICES (ID_PLANT_CODE, ID_DEVICE, USERNAME, [TIMESTAMP])" +
                                          "VALUES(" + idPlantCode.ToString() + ", " +
                                                      idDevice.ToString() + ", " +
                                                      "@USERNAME, " +
                                                      "GETDATE()) " +
                                          "SELECT SCOPE_IDENTITY() AS ANAID;";

                        rowID = System.Convert.ToInt32(cmd.ExecuteScalar());

                        bExecute = true;

                        if (traceActive)
                        {
                            // The trace note is built with bTraceAll true, because every value of
                            // a new row counts as new.
                            SaveTrace(CurrentUsernameEdit,
                                      BIG.Static.Enum.BlackBox.Action.Added,
                                      cmd.CommandText,
                                      "New record ID = " + rowID.ToString() + " " + GetSaveChangesTraceNotes(true));
                        }
                    }
                    else
                    {
                        // These notes come from comparing the fields with the snapshot, so an
                        // empty string means no field changed.
                        string strCurrentTraceNotes = GetSaveChangesTraceNotes();
                        if (strCurrentTraceNotes.Length > 0)
                        {
                            cmd.CommandText = "UPDATE MAC_PLANT_CODES_DEVICES " +
                                              "SET ID_DEVICE=" + idDevice.ToString() + ", " +
                                              "ID_PLANT_CODE=" + idPlantCode.ToString() + ", " +
                                              "USERNAME = @USERNAME, " +
                                              "[TIMESTAMP] = GETDATE() " +
                                              "WHERE ID=" + rowID.ToString() + ";";

                            // The update counts as a success only if the WHERE clause matched at
                            // least one row.
                            bExecute = cmd.ExecuteNonQuery() > 0;

                            if (traceActive)
                            {
                                SaveTrace(CurrentUsernameEdit,
                                          BIG.Static.Enum.BlackBox.Action.Edited,
                                          cmd.CommandText,
                                          strCurrentTraceNotes);
                            }
                        }
                        else
                        {
                            // Nothing changed, so no UPDATE is issued and the call still counts as
                            // successful.
                            bExecute = true;
                        }
                    }

                    // Refreshes the snapshot after the insert, update or no-change path, so the
                    // next save compares against these values.
                    UpdatePreviousValues();
                }
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", Ex.Message);
                ExceptionMessage = Ex.Message;
                bExecute = false;
            }
            finally
            {
                if ((conn != null) && (conn.State != System.Data.ConnectionState.Closed))
                    conn.Close();
            }

            return bExecute;
        }
        /// <summary>
        /// Deletes the row with the current rowID and traces it with all field values. It then
        /// resets rowID to -1, so a later SaveChanges inserts a new row. Errors are logged and
        /// return false.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bExecute = false;
            SqlConnection conn = new SqlConnection();

            try
            {
                conn.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;

                conn.Open();

                cmd.CommandText = "DELETE FROM MAC_PLANT_CODES_DEVICES WHERE ID=" + rowID.ToString() + ";";
                cmd.ExecuteNonQuery();

                if (traceActive)
                {
                    SaveTrace(CurrentUsernameEdit,
                              BIG.Static.Enum.BlackBox.Action.Removed,
                              cmd.CommandText,
                              "Removed record ID = " + rowID.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                rowID = -1;
                bExecute = true;
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", Ex.Message);
                bExecute = false;
            }
            finally
            {
                if ((conn != null) && (conn.State != System.Data.ConnectionState.Closed))
                    conn.Close();
            }

            return bExecute;
        }

        #endregion

        #endregion
    }
}

/*
 * Maps a plant record in the PLANTS table, made of a plant name, a database name and a master
 * gateway IP and port, with save, delete and change tracing built on the base class. Comparing the
 * current fields with the previous_* snapshot decides whether an UPDATE is sent. Insert and delete
 * traces list the full set of fields. The three SaveChanges overloads all lead into one
 * implementation. It sets the base timeStamp and usernameEdit after a successful write and
 * refreshes the snapshot only when the save reports success.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Runtime.InteropServices;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGPlantDB : BIGAbstractClassDB, IBIGPlantDB
    {
        #region Private Fields

        private string plantName = "";
        private string dbName = "";
        private string masterGatewayIP = "";
        /// <summary>
        /// The port is tracked and saved like the text fields. It is written into the SQL text
        /// through Static.Conversion.FloatToSQL rather than as a parameter.
        /// </summary>
        private int masterGatewayPort = 0;

        //The values in here are used to Trace an action
        private string previous_plantName = "";
        private string previous_dbName = "";
        private string previous_masterGatewayIP = "";
        private int previous_masterGatewayPort = 0;

        #endregion Private Fields

        #region Public Constructors

        public BIGPlantDB()
        {
        }

        public BIGPlantDB(String DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        public BIGPlantDB(ref Logger BIGLogger, String DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Every assignment passes through Static.Conversion.DelphiValueToString. The getter
        /// therefore returns the converted value, not necessarily the one the caller assigned.
        /// </summary>
        public string PlantName
        {
            get { return plantName; }
            set { plantName = Static.Conversion.DelphiValueToString(value); }
        }

        public string DBName { get => dbName; set => dbName = value; }
        public string MasterGatewayIP { get => masterGatewayIP; set => masterGatewayIP = value; }
        public int MasterGatewayPort { get => masterGatewayPort; set => masterGatewayPort = value; }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Copies the four tracked values. SaveChanges calls this only after a save that reports
        /// success.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_plantName = plantName;
            previous_dbName = dbName;
            previous_masterGatewayIP = masterGatewayIP;
            previous_masterGatewayPort = masterGatewayPort;
        }

        #endregion Public Methods

        #region Protected Methods

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll false, only fields that differ from the snapshot are appended; with true,
        /// all four are. Example: changing MasterGatewayPort from 0 to 502 after a snapshot
        /// produces a single MASTER_GATEWAY_PORT entry. Exceptions are logged and the partial note
        /// is returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string result = "";
            try
            {
                if (bTraceAll || previous_plantName != plantName)
                {
                    AddDifferenceToTraceNote("PLANT_NAME", previous_plantName, plantName, ref result);
                }

                if (bTraceAll || previous_dbName != dbName)
                {
                    AddDifferenceToTraceNote("DB_NAME", previous_dbName, dbName, ref result);
                }

                if (bTraceAll || previous_masterGatewayIP != masterGatewayIP)
                {
                    AddDifferenceToTraceNote("MASTER_GATEWAY_IP", previous_masterGatewayIP, masterGatewayIP, ref result);
                }

                if (bTraceAll || previous_masterGatewayPort != masterGatewayPort)
                {
                    AddDifferenceToTraceNote("MASTER_GATEWAY_PORT", previous_masterGatewayPort, masterGatewayPort, ref result);
                }
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            return result;
        }

        protected override void SetTraceDetails()
        {
            traceArea = Static.Enum.BlackBox.Area.BIG_CLIENT;
            traceSection = Static.Enum.BlackBox.Section.ADMIN_PLANT;
            traceCategory = Static.Enum.BlackBox.Category.NOT_APPLICABLE;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.UNKNOWN;
            TableName = "PLANTS";
        }

        /// <summary>
        /// Example: PlantName "North" with DBName "PlantDB" gives "North (PlantDB)".
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return PlantName + " (" + DBName + ")";
        }


        /// <summary>
        /// Both shorter overloads forward to the three-argument version. The bool overload discards
        /// the exception message through out _.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            return SaveChanges(CurrentUsernameEdit, out ExceptionMessage, false);
        }

        public bool SaveChanges(string CurrentUsernameEdit, bool IgnoreTimeStampOnUpdate = false)
        {
            return SaveChanges(CurrentUsernameEdit, out _, IgnoreTimeStampOnUpdate);
        }

        /// <summary>
        /// Opens a new connection for each call and closes it in finally. Returns true for a
        /// completed insert, for an update that matched at least one row, or when no change was
        /// detected. Exceptions are logged, copied to ExceptionMessage and turned into false.
        /// </summary>
        public bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage,  bool IgnoreTimeStampOnUpdate = false)
        {
            bool retRes = false;
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;


                conn.Open();

                if (ID == -1)
                {
                    // No username or timestamp column is part of this INSERT. The base timeStamp
                    // and usernameEdit are set in memory afterwards instead. The identity SELECT
                    // appended below makes ExecuteScalar return the new ID.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO [PLANTS](PLANT_NAME, DB_NAME, MASTER_GATEWAY_IP, MASTER_GATEWAY_PORT) VALUES(@PLANT_NAME, @DB_NAME, @MASTER_GATEWAY_IP," + Static.Conversion.FloatToSQL(masterGatewayPort) + ");";
                    cmd.Parameters.AddWithValue("@PLANT_NAME", plantName ?? "");
                    cmd.Parameters.AddWithValue("@DB_NAME", dbName ?? "");
                    cmd.Parameters.AddWithValue("@MASTER_GATEWAY_IP", masterGatewayIP ?? "");
                    cmd.CommandText += " SELECT SCOPE_IDENTITY() AS ANAID;";

                    ID = Convert.ToInt32(cmd.ExecuteScalar());

                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.INSERT, cmd.CommandText, "New record ID = " + ID.ToString() + " " + GetSaveChangesTraceNotes(true));

                    // DateTime.Now is the local clock of this process. It is recorded only after
                    // the insert has returned an ID.
                    base.timeStamp = DateTime.Now;
                    base.usernameEdit = CurrentUsernameEdit;
                    retRes = true;
                }
                else
                {
                    // An empty note means none of the four fields changed. The UPDATE is then
                    // skipped and the call still succeeds.
                    String TraceNotes = GetSaveChangesTraceNotes();
                    if (TraceNotes.Length > 0)
                    {
                        cmd.CommandText = "UPDATE PLANTS SET " +
                                                           "PLANT_NAME=@PLANT_NAME" +
                                                           ",DB_NAME =@DB_NAME" +
                                                           ",MASTER_GATEWAY_IP =@MASTER_GATEWAY_IP" +
                                                           ",MASTER_GATEWAY_PORT =" + Static.Conversion.FloatToSQL(masterGatewayPort) + " ";
                        cmd.Parameters.AddWithValue("@PLANT_NAME", plantName ?? "");
                        cmd.Parameters.AddWithValue("@DB_NAME", dbName ?? "");
                        cmd.Parameters.AddWithValue("@MASTER_GATEWAY_IP", masterGatewayIP ?? "");

                        // The WHERE clause is appended after the SET list so it limits the UPDATE
                        // to this ID. Without it, every row in PLANTS would be updated.
                        cmd.CommandText += " WHERE ID=" + ID.ToString() + ";";
                        retRes = (cmd.ExecuteNonQuery() > 0);

                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, TraceNotes);

                        if (retRes)
                        {
                            base.timeStamp = DateTime.Now;
                            base.usernameEdit = CurrentUsernameEdit;
                            retRes = true;
                        }
                    }
                    else
                    {
                        retRes = true;
                    }
                }

                // Refreshing only on success keeps the differences after a zero-row update, so a
                // retry still treats them as changes.
                if (retRes)
                    UpdatePreviousValues();

                return retRes;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);

                ExceptionMessage = ex.Message;

                retRes = false;
                return retRes;
            }
            finally
            {
                if ((conn != null) && (conn.State != ConnectionState.Closed))
                    conn.Close();
            }
        }

        /// <summary>
        /// Deletes by ID and returns true without checking the affected count. The trace lists
        /// every field value before ID is reset to -1. After that reset, a later SaveChanges
        /// inserts a new row.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool res = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text; conn.Open();

                cmd.CommandText = "DELETE FROM PLANTS WHERE ID=" + ID.ToString();
                cmd.ExecuteNonQuery();

                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE, cmd.CommandText, "Removed record ID = " + ID.ToString() + " " + GetSaveChangesTraceNotes(true));

                ID = -1;

                res = true;

                return res;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                res = false;
                return res;
            }
            finally
            {
                if ((conn != null) && (conn.State != ConnectionState.Closed))
                    conn.Close();
            }
        }

        #endregion Protected Methods
    }
}

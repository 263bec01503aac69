/*
 * Reads and writes one chart series row in the CHARTS_SERIES table over ADO.NET. It takes the
 * connection string, logger, trace flag, ID, timestamp and editing user from the base class.
 * String setters pass values through DelphiValueToString. UpdatePreviousValues records a baseline,
 * and GetSaveChangesTraceNotes compares the current fields with that baseline to build audit
 * notes. SaveChanges inserts when ID is -1, otherwise updates only when the notes are non-empty,
 * then refreshes the baseline. Delete removes the series' settings rows and the series row, then
 * sets ID back to -1 so that a later save inserts again.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using BIG.Static;
using ActionLog = BIG.Static.Enum.BlackBox.Action;
using Area = BIG.Static.Enum.BlackBox.Area;
using Section = BIG.Static.Enum.BlackBox.Section;
using Category = BIG.Static.Enum.BlackBox.Category;
using SubCategory = BIG.Static.Enum.BlackBox.SubCategory;

namespace BIG.Database.Classes
{
    /// <summary>
    /// One chart series in CHARTS_SERIES, tied to a chart by ID_Chart. It reads either a data
    /// process or an address with an instance GUID.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGChartSerieDB : BIGAbstractClassDB, IBIGChartSerieDB
    {
        #region Properties

        #region ChartID

        /// <summary>
        /// Parent chart key. SaveChanges writes it into the SQL text as a numeric literal in both
        /// the INSERT and the UPDATE, so the default 0 is stored as 0, not NULL.
        /// </summary>
        private int idChart = 0;
        public int ID_Chart
        {
            get { return idChart; }
            set { idChart = value; }
        }

        #endregion

        #region Name

        private string name = "";
        public string Name
        {
            get { return name; }
            // Like the other string setters, this stores the converted value. That converted value
            // is what SaveChanges binds and what the trace notes compare.
            set { name = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        #endregion

        #region Description

        private string description = "";
        public string Description
        {
            get { return description; }
            set { description = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        #endregion

        #region DataProcess

        /// <summary>
        /// -1 means no data process. Values of zero or below are saved as NULL.
        /// </summary>
        private int idDataProcess = -1;
        public int ID_DataProcess
        {
            get { return idDataProcess; }
            set { idDataProcess = value; }
        }

        #endregion

        #region DataProcessName

        private string dataProcessName = "";
        /// <summary>
        /// Not part of the baseline or the trace notes, and SaveChanges does not write it.
        /// </summary>
        public string DataProcessName
        {
            get { return dataProcessName; }
            set { dataProcessName = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        #endregion

        #region Address

        private string address = "";
        public string Address
        {
            get { return address; }
            set { address = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        #endregion

        #region InstanceGUID

        private string instanceGUID = "";
        public string InstanceGUID
        {
            get { return instanceGUID; }
            set { instanceGUID = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        #endregion

        #region AddressFullName

        private string addressFullName = "";
        /// <summary>
        /// Not compared in the trace notes and not written by SaveChanges.
        /// </summary>
        public string AddressFullName
        {
            get { return addressFullName; }
            set { addressFullName = BIG.Static.Conversion.DelphiValueToString(value); }
        }

        #endregion

        #region ID_AddressReadIntervalForModBusRange
        /// <summary>
        /// This value is not written to the database or to the audit notes by SaveChanges.
        /// </summary>
        private int addressReadIntervalForModBusRangeID = 0;
        public int AddressReadIntervalForModBusRangeID
        {
            get { return addressReadIntervalForModBusRangeID; }
            set { addressReadIntervalForModBusRangeID = value; }
        }
        #endregion
        #endregion

        private List<BIGChartProperty> properties = new List<BIGChartProperty>();

        #region Previous Properties Values

        /// <summary>
        /// The baseline covers chart, name, description, data process, address and GUID. A change to
        /// ID_Chart alone produces notes, so an UPDATE is sent.
        /// </summary>
        private int previous_idChart = 0;
        private string previous_name = "";
        private string previous_description = "";
        private int previous_idDataProcess = -1;
        private string previous_address = "";
        private string previous_instanceGUID = "";

        #endregion

        #region Constructors

        /// <summary>
        /// Uses the base defaults; a connection string must be available from the base before
        /// SaveChanges or Delete can open a connection.
        /// </summary>
        public BIGChartSerieDB() : base()
        {
        }

        public BIGChartSerieDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Passes the logger by reference to the base, which supplies bigLogger for the error
        /// logging in this class.
        /// </summary>
        public BIGChartSerieDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #endregion

        #region UpdatePreviousValues

        /// <summary>
        /// Copies the six tracked values into the baseline. After this call,
        /// GetSaveChangesTraceNotes returns an empty string until one of them changes.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idChart = idChart;
            previous_description = description;
            previous_name = name;
            previous_idDataProcess = idDataProcess;
            previous_address = address;
            previous_instanceGUID = instanceGUID;
        }

        #endregion

        #region GetSaveChangesTraceNotes

        protected override String GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true, every tracked field is listed whether or not it changed. The insert
        /// and delete traces use this because they need the full record. String fields use value
        /// equality, so the same text assigned again produces no note.
        /// </summary>
        protected String GetSaveChangesTraceNotes(bool bTraceAll)
        {
            String NotesTraceTxt = "";
            try
            {
                if (bTraceAll || (previous_idChart != idChart)) { AddDifferenceToTraceNote("ID_CHART", previous_idChart, idChart, ref NotesTraceTxt); }
                if (bTraceAll || (previous_description != description)) { AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref NotesTraceTxt); }
                if (bTraceAll || (previous_name != name)) { AddDifferenceToTraceNote("NAME", previous_name, name, ref NotesTraceTxt); }
                if (bTraceAll || (previous_idDataProcess != idDataProcess)) { AddDifferenceToTraceNote("ID_DataProcess", previous_idDataProcess, idDataProcess, ref NotesTraceTxt); }
                if (bTraceAll || (previous_instanceGUID != instanceGUID)) { AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGUID, instanceGUID, ref NotesTraceTxt); }
                if (bTraceAll || (previous_address != address)) { AddDifferenceToTraceNote("ADDRESS", previous_address, address, ref NotesTraceTxt); }
            }
            catch (Exception ex)
            {
                // Any exception while building the notes is logged, and the partial text built so
                // far is returned. A partial but non-empty result still triggers an UPDATE in
                // SaveChanges.
                if (bigLogger != null) { bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message); }
            }
            return NotesTraceTxt;
        }

        #endregion

        /// <summary>
        /// Gives the base class's trace the audit classification and the table name for this record
        /// type.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Area.DATA_EXTRACTION;
            traceSection = Section.DATA_EXTRACTION_CONFIGURATION;
            traceCategory = Category.DATA_EXTRACTION_CONFIG_CHART_SERIE;
            traceSubCategory = SubCategory.NONE;
            tableName = "CHARTS_SERIES";
        }

        protected override String GetTraceKeywords()
        {
            // For example, name "Flow" and description "Line A" give the keywords "Flow|Line A".
            return name + "|" + description;
        }

        #region SaveChanges

        /// <summary>
        /// Follows the same insert-or-update flow as the chart class. Address and GUID are both
        /// written, or both saved as NULL.
        /// </summary>
        public override Boolean SaveChanges(String CurrentUsernameEdit, out String ExceptionMessage)
        {
            Boolean bRet = false;

            SqlConnection objConn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                objConn.ConnectionString = connectionString;
                SqlCommand objCmd = new SqlCommand();
                objCmd.Connection = objConn;
                objCmd.CommandType = CommandType.Text;
                objConn.Open();
                // Null values are bound as empty strings, so NAME, DESCRIPTION and USERNAME are
                // never sent as SQL NULL from here.
                objCmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                objCmd.Parameters.AddWithValue("@NAME", name ?? "");
                objCmd.Parameters.AddWithValue("@DESCRIPTION", description ?? "");
                // The data process goes into the SQL text rather than a parameter. For example, 0
                // or -1 leaves "NULL", and 12 becomes the literal 12.
                String idDataProcessTxt = "NULL";
                if (idDataProcess > 0)
                {
                    idDataProcessTxt=idDataProcess.ToString();
                }
                String AddressTxt = "NULL";
                String AddressInstanceGUID = "NULL";
                // The pair is bound only when the joined address passes IsValidGuidAddress.
                // Otherwise both columns get SQL NULL, so an invalid address clears any value
                // already stored.
                if (BIG.Static.BIG.IsValidGuidAddress(BIG.Static.BIG.AddressJoin(address, instanceGUID)))
                {
                    AddressTxt = "@ADDRESS";
                    AddressInstanceGUID = "@INSTANCEGUID";
                    objCmd.Parameters.AddWithValue("@ADDRESS", address ?? "");
                    objCmd.Parameters.AddWithValue("@INSTANCEGUID", instanceGUID ?? "");
                }
                // An ID of -1 marks a record that has never been saved, so it is inserted.
                if (ID == -1)
                {
                    // ID_CHART is written as a number straight into the SQL text. NOCOUNT keeps
                    // SCOPE_IDENTITY as the scalar result.
                    objCmd.CommandText = "SET NOCOUNT ON; INSERT INTO CHARTS_SERIES (ID_CHART,NAME,DESCRIPTION,ID_DataProcess,ADDRESS,INSTANCEGUID,USERNAME,TIMESTAMP)"+
                                         "VALUES(" + idChart.ToString() + ",@NAME,@DESCRIPTION," + idDataProcessTxt + "," +
                                                 AddressTxt + "," + AddressInstanceGUID + ",@USERNAME,GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SCOPE_IDENTITY comes back as a numeric value, and Convert.ToInt32 turns it
                    // into the new ID.
                    ID = Convert.ToInt32(objCmd.ExecuteScalar());

                    if (traceActive)
                    {
                        // An insert has no earlier values to compare, so all fields are listed in
                        // the trace.
                        SaveTrace(CurrentUsernameEdit, ActionLog.NEW, objCmd.CommandText, "New record ID = " + this.ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }

                    // The timestamp is set by the server's GETDATE(), so it is read back to keep
                    // the object in step with the stored row.
                    objCmd.CommandText = "SELECT TIMESTAMP FROM CHARTS_SERIES WHERE ID=" + this.ID.ToString();
                    timeStamp = Convert.ToDateTime(objCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                    bRet = true;
                }
                else
                {
                    // Compares against the baseline. Unless a save or UpdatePreviousValues has
                    // run, that baseline still holds the constructor defaults.
                    String strNotes = GetSaveChangesTraceNotes();
                    // Empty notes skip the UPDATE; a change to ID_Chart alone still produces notes.
                    if (strNotes.Length > 0)
                    {
                        objCmd.CommandText =    "UPDATE CHARTS_SERIES SET " +
                                                    "NAME=@NAME," +
                                                    "DESCRIPTION=@DESCRIPTION," +
                                                    "ID_CHART=" + idChart.ToString() + "," +
                                                    "ID_DataProcess=" + idDataProcessTxt + "," +
                                                    "ADDRESS=" + AddressTxt + "," +
                                                    "INSTANCEGUID=" + AddressInstanceGUID + "," +
                                                    "USERNAME=@USERNAME," +
                                                    "TIMESTAMP=GETDATE() " +
                                               "WHERE ID=" + ID.ToString() + ";";
                        // True only when a row with this ID was found and updated. If no row
                        // matched, the timestamp and user are not refreshed.
                        bRet = (objCmd.ExecuteNonQuery() > 0);
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, ActionLog.UPDATE, objCmd.CommandText, strNotes);
                        }
                        if (bRet)
                        {
                            objCmd.CommandText = "SELECT TIMESTAMP FROM CHARTS_SERIES WHERE ID=" + this.ID.ToString();
                            timeStamp = Convert.ToDateTime(objCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            bRet = true;
                        }
                    }
                    else
                    {
                        // Nothing tracked has changed, so the save counts as successful without
                        // running any command.
                        bRet = true;
                    }
                }
                // Runs whenever neither branch threw, so the next save compares against the values
                // just handled.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // The error is logged and also handed back through ExceptionMessage. The baseline
                // is left unchanged, so a retry still sees the same differences.
                if (bigLogger != null) { bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message); }
                ExceptionMessage = ex.Message;
                bRet = false;
            }
            finally
            {
                // Closes the connection on every path, including failures after Open.
                if (objConn != null)
                {
                    if (objConn.State != ConnectionState.Closed)
                    {
                        objConn.Close();
                    }
                }
            }

            return bRet;
        }

        #endregion

        #region Delete

        /// <summary>
        /// Settings are removed before the series row so that none are left pointing at a series
        /// that is gone.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            Boolean bRet = false;

            SqlConnection objConn = new SqlConnection();
            try
            {
                objConn.ConnectionString = connectionString;
                SqlCommand objCmd = new SqlCommand();
                objCmd.Connection = objConn;
                objCmd.CommandType = CommandType.Text;
                objConn.Open();
                
                // Deletes the settings that point at this series through ID_CHART_SERIE.
                objCmd.CommandText = "DELETE FROM CHARTS_SERIES_SETTINGS WHERE ID_CHART_SERIE=" + this.ID.ToString();
                objCmd.ExecuteNonQuery();

                // Rows are matched by the current ID. If the ID is -1, both DELETE statements
                // match nothing, yet the method still reports success.
                objCmd.CommandText = "DELETE FROM CHARTS_SERIES WHERE ID=" + this.ID.ToString();
                objCmd.ExecuteNonQuery();

                if (traceActive)
                {
                    // The trace stores the command text of this second DELETE along with a full
                    // listing of the record's fields.
                    SaveTrace(CurrentUsernameEdit, ActionLog.DELETE, objCmd.CommandText, "Removed record ID = " + this.ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                // Resetting the ID to -1 makes a later SaveChanges on this object insert a new
                // row.
                this.ID = -1;
                bRet = true;
            }
            catch (Exception ex)
            {
                // Delete only logs the failure and returns false; unlike SaveChanges, it does not
                // return an exception message.
                if (bigLogger != null) { bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message); }
                bRet = false;
            }
            finally
            {
                if (objConn != null)
                {
                    if (objConn.State != ConnectionState.Closed)
                    {
                        objConn.Close();
                    }
                }
            }

            return bRet;
        }

        #endregion
    }
}

/*
 * Stores one REPORTS_COLUMNS row: a report column with its order, header text, data-process id and
 * an address given as an instance GUID plus an address string. SaveChanges inserts when fi is -1
 * and otherwise updates only if GetSaveChangesTraceNotes reports a change. After writing it
 * re-reads the server timestamp and records the editing user. Delete removes the row and resets fi
 * to -1. Five fields have previous_ twins, which drive change detection and are refreshed by
 * UpdatePreviousValues after each save that throws nothing.
 */
using System;

namespace BIG.Database.Classes
{
    /// <summary>
    /// COM-visible with no generated class interface, so COM clients use IBIGReportColumnDB.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGReportColumnDB: BIGAbstractClassDB, IBIGReportColumnDB
    {
        #region Member Variables
        private int idReport;
        private int order;
        private string header = "";
        /// <summary>
        /// Starts at -1 and is written as is, so a column whose data process was never set stores
        /// -1 in ID_DataProcess.
        /// </summary>
        private int idDataProcess = -1;
        /// <summary>
        /// Neither saved nor compared by this class; only the DataProcessName property reads and
        /// writes it.
        /// </summary>
        private string dataProcessName = "";
        private string instanceGUID = "";
        private string address = "";

        /// <summary>
        /// Snapshots exist for order, header, idDataProcess, instanceGUID and address only, so
        /// these five decide whether an update is sent. idReport is written to the row but has no
        /// snapshot.
        /// </summary>
        private int previous_order;
        private string previous_header = "";
        private int previous_idDataProcess = -1;
        private string previous_instanceGUID = "";
        private string previous_address = "";

        #endregion

        #region Properties

        public int ID_Report
        {
            get { return idReport; } 
            set { idReport = value; }
        }

        public int Order
        {
            get { return order; } 
            set { order = value; }
        }

        public string Header
        {
            get { return header; } 
            set { this.header = BIG.Static.Conversion.DelphiValueToString(value);}
        }

        public int ID_DataProcess
        {
            get { return idDataProcess; } 
            set { idDataProcess = value; }
        }

        public string DataProcessName
        {
            get { return dataProcessName; } 
            set { this.dataProcessName = BIG.Static.Conversion.DelphiValueToString(value);}
        }

        /// <summary>
        /// Exposes instanceGUID; like the other string setters, it stores the value after passing
        /// it through DelphiValueToString.
        /// </summary>
        public string AddressInstanceGUID
        {
            get { return instanceGUID; } 
            set { this.instanceGUID = BIG.Static.Conversion.DelphiValueToString(value);}
        }

        public string AddressAddress
        {
            get { return address; } 
            set { this.address = BIG.Static.Conversion.DelphiValueToString(value);}
        }
        #endregion

        #region Constructors and Destructors
        public BIGReportColumnDB() { }
        public BIGReportColumnDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive) { }
        public BIGReportColumnDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive) { }
        #endregion

        #region Override Methods

        /// <summary>
        /// Refreshes the five snapshots; SaveChanges calls it after a successful insert or update.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_order = order;
            previous_header = header;
            previous_idDataProcess = idDataProcess;
            previous_instanceGUID = instanceGUID;
            previous_address = address;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// Calls AddDifferenceToTraceNote for each of the five tracked fields, either for all of
        /// them (bTraceAll) or only for those that differ from their snapshot. An empty result
        /// tells SaveChanges that no update is needed, and an exception is logged while the partial
        /// note is returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string note = "";
            try
            {
                if (bTraceAll || previous_order != order) AddDifferenceToTraceNote("COLUMN_ORDER", previous_order, order, ref note);
                if (bTraceAll || previous_header != header) AddDifferenceToTraceNote("HEADER", previous_header, header, ref note);
                if (bTraceAll || previous_idDataProcess != idDataProcess) AddDifferenceToTraceNote("ID_DataProcess", previous_idDataProcess, idDataProcess, ref note);
                if (bTraceAll || previous_instanceGUID != instanceGUID) AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGUID, instanceGUID, ref note);
                if (bTraceAll || previous_address != address) AddDifferenceToTraceNote("ADDRESS", previous_address, address, ref note);
            }
            catch(Exception exc)
            {
                if(bigLogger != null)
                    bigLogger.Log( global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", exc.Message);
            }
            return note;
        }

        /// <summary>
        /// Fixes this record type's trace classification and sets fj.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = BIG.Static.Enum.BlackBox.Area.Area_6;
            this.traceSection = BIG.Static.Enum.BlackBox.Section.Section_613;
            this.traceCategory = BIG.Static.Enum.BlackBox.Category.Category_0;
            this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.SubCategory_0;
            fj = "REPORTS_COLUMNS";
        }

        /// <summary>
        /// The header text serves as the trace keyword for this record.
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return header;
        }

        /// <summary>
        /// Returns true after an insert, after an update that affected a row, or when nothing
        /// changed. Exceptions are logged, copied into ExceptionMessage and make the result false.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRet = false;
            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection();
            ExceptionMessage = "";
            try
            {
                sqlConn.ConnectionString = connectionString;
                System.Data.SqlClient.SqlCommand sqlCmd = new System.Data.SqlClient.SqlCommand();
                sqlCmd.Connection = sqlConn;
                sqlCmd.CommandType = System.Data.CommandType.Text;
                sqlConn.Open();
                // Bound once before branching because both the INSERT and the UPDATE text use
                // @UserName.
                sqlCmd.Parameters.AddWithValue("@UserName", (object)CurrentUsernameEdit ?? DBNull.Value);

                if (fi == -1)//Insert
                {
                    // String fields pass through StrToSQL and are wrapped in single quotes in the
                    // text, while numbers are concatenated. SCOPE_IDENTITY() returns the new ID to
                    // ExecuteScalar.
                    sqlCmd.CommandText = "SET NOCOUNT ON; INSERT INTO REPORTS_COLUMNS (ID_REPORT,COLUMN_ORDER,HEADER,ID_DataProcess,USERNAME,TIMESTAMP, INSTANCEGUID, ADDRESS)" +
                        "VALUES(" + idReport.ToString() + "," + order.ToString()
                                  + ",'" + BIG.Static.Conversion.StrToSQL(header) + "'," + idDataProcess.ToString()
                                  + ",@UserName,GETDATE(),'" + BIG.Static.Conversion.StrToSQL(instanceGUID) 
                                  + "', '" + BIG.Static.Conversion.StrToSQL(address) + "') " +
                                  "SELECT SCOPE_IDENTITY() AS ANAID;";
                    fi = Convert.ToInt32(sqlCmd.ExecuteScalar());
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Action_1, sqlCmd.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                    // Reads back the value GETDATE() stored, so timeStamp matches the row;
                    // ITCultureInfo is the format provider for Convert.ToDateTime.
                    sqlCmd.CommandText = "SELECT TIMESTAMP FROM REPORTS_COLUMNS WHERE ID=" + fi.ToString();
                    timeStamp = Convert.ToDateTime(sqlCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                    bRet = true;
                }
                else //Update
                {
                    //Guardo se ho da fare update
                    string noteUpdate = GetSaveChangesTraceNotes();
                    if (noteUpdate.Length > 0)
                    {
                        // Every saved column is rewritten, not only the changed ones, and
                        // TIMESTAMP is set with GETDATE().
                        sqlCmd.CommandText = "UPDATE REPORTS_COLUMNS SET HEADER='" + BIG.Static.Conversion.StrToSQL(header) +
                                                                    "',ID_REPORT=" + idReport.ToString() +
                                                                    ",COLUMN_ORDER=" + order.ToString() +
                                                                    ",ID_DataProcess=" + idDataProcess.ToString() +
                                                                    ",USERNAME=@UserName" +
                                                                    ",INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(instanceGUID) +
                                                                    "',ADDRESS='" + BIG.Static.Conversion.StrToSQL(address) +
                                                                    "',TIMESTAMP=GETDATE() WHERE ID=" + ID.ToString() + ";";
                        bRet = sqlCmd.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Action_2, sqlCmd.CommandText, noteUpdate);

                        // The timestamp and editing user are refreshed only when the UPDATE
                        // affected a row.
                        if (bRet)
                        {
                            sqlCmd.CommandText = "SELECT TIMESTAMP FROM REPORTS_COLUMNS WHERE ID=" + fi.ToString();
                            timeStamp = Convert.ToDateTime(sqlCmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            bRet = true;
                        }
                    }
                    else
                    {
                        // No tracked field changed: nothing is written, and timeStamp and
                        // usernameEdit keep their values.
                        bRet = true;
                    }
                }
                UpdatePreviousValues();
            }
            catch (System.Exception exc)
            {
                //Log
                if (bigLogger != null)
                    bigLogger.Log( global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", exc.Message);

                ExceptionMessage = exc.Message;
                bRet = false;
            }
            finally
            {
                if (sqlConn != null && sqlConn.State != System.Data.ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Deletes the row whose ID is fi, traces it with a full field listing while fi still holds
        /// the old ID, then resets fi to -1 so a later SaveChanges inserts a new row. The row count
        /// from the DELETE is not checked.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRet = false;
            System.Data.SqlClient.SqlConnection sqlConn = new System.Data.SqlClient.SqlConnection();
            try
            {
                sqlConn.ConnectionString = connectionString;
                System.Data.SqlClient.SqlCommand sqlCmd = new System.Data.SqlClient.SqlCommand();
                sqlCmd.Connection = sqlConn;
                sqlCmd.CommandType = System.Data.CommandType.Text;
                sqlConn.Open();

                sqlCmd.CommandText = "DELETE FROM REPORTS_COLUMNS WHERE ID=" + fi.ToString();
                sqlCmd.ExecuteNonQuery();
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Action_3, sqlCmd.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                //Resetto l'id
                this.fi = -1;
                bRet = true;
            }
            catch (System.Exception e)
            {
                //Log
                if (bigLogger != null)
                    bigLogger.Log( global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", e.Message);
                bRet = false;
            }
            finally
            {
                if (sqlConn != null && sqlConn.State != System.Data.ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return bRet;
        }

        #endregion
    }
}

/*
 * Stores one row of the WORKSTATIONS table, holding a BIG workstation name, a PMS workstation name
 * and a description, and writes audit trace entries for each change. Property values are compared
 * with a snapshot taken by UpdatePreviousValues. GetSaveChangesTraceNotes turns any differences
 * into trace text, and SaveChanges uses that text both to decide whether an UPDATE is needed and
 * to record it. SaveChanges inserts when fi is -1 and stores the new identity in fi; otherwise it
 * updates the row whose ID equals fi. Delete removes the dependent rows first and then the
 * workstation row, and each database method opens its own connection and closes it in a finally
 * block.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    using BIG.Static;
    using BIG.Shared.Classes;
    using System.Data;

    /// <summary>
    /// With ClassInterfaceType.None, no class interface is generated, so COM clients reach this
    /// object only through IBIGWorkstationDB.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGWorkstationDB : BIGAbstractClassDB, IBIGWorkstationDB
    {
        /// <summary>
        /// Current values; each property setter stores into these fields.
        /// </summary>
        private string bigWorkstation = "";
        private string pmsWorkstation = "";
        private string description = "";

        /// <summary>
        /// Snapshot taken at the last UpdatePreviousValues call. All three start empty, so on a new
        /// object any non-empty value set counts as a change.
        /// </summary>
        private string previous_bigWorkstation = "";
        private string previous_pmsWorkstation = "";
        private string previous_description = "";

        /// <summary>
        /// Every setter passes the incoming value through Conversion.DelphiValueToString before
        /// storing it; the getters return the stored field unchanged.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = Conversion.DelphiValueToString(value);
            }
        }

        public string BIGWorkstation
        {
            get
            {
                return bigWorkstation;
            }

            set
            {
                bigWorkstation = Conversion.DelphiValueToString(value);
            }
        }

        public string PMSWorkstation
        {
            get
            {
                return pmsWorkstation;
            }

            set
            {
                pmsWorkstation = Conversion.DelphiValueToString(value);
            }
        }

        // Constructors
        public BIGWorkstationDB() : base()
        {

        }

        public BIGWorkstationDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        public BIGWorkstationDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {

        }
        /// <summary>
        /// Called at the end of a successful SaveChanges, so the next save compares against what
        /// was written rather than against older values.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_bigWorkstation = bigWorkstation;
            previous_pmsWorkstation = pmsWorkstation;
            previous_description = description;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return this.GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// When bTraceAll is true, all three fields go into the note even if unchanged; the insert
        /// and delete traces use this. When it is false, only fields that differ from the snapshot
        /// are added, so the note stays empty if nothing changed.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string result = "";

            try
            {
                if (bTraceAll || previous_bigWorkstation != bigWorkstation)
                {
                    AddDifferenceToTraceNote("BIG_WORKSTATION", previous_bigWorkstation, bigWorkstation, ref result);
                }

                if (bTraceAll || previous_pmsWorkstation != pmsWorkstation)
                {
                    AddDifferenceToTraceNote("PMS_WORKSTATION", previous_pmsWorkstation, pmsWorkstation, ref result);
                }

                if (bTraceAll || previous_description != description)
                {
                    AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref result);
                }
            }
            catch (Exception Ex)
            {
                // Errors are only logged here, and whatever text was built before the exception is
                // still returned.
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", Ex.Message);
                }
            }

            return result;
        }

        protected override void SetTraceDetails()
        {
            traceArea = global::BIG.Static.Enum.BlackBox.Area.BIGWorkstation;
            traceSection = global::BIG.Static.Enum.BlackBox.Section.BIGWorkstationSection;
            traceCategory = global::BIG.Static.Enum.BlackBox.Category.None;
            traceSubCategory = global::BIG.Static.Enum.BlackBox.SubCategory.None;
            fj = "WORKSTATIONS";
        }

        /// <summary>
        /// Joins the two workstation names with a pipe, so "WS01" and "PMS7" give "WS01|PMS7".
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return bigWorkstation + "|" + pmsWorkstation;
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;

            SqlConnection sqlConn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                sqlConn.ConnectionString = connectionString;
                SqlCommand SQLComm = new SqlCommand();
                SQLComm.Connection = sqlConn;
                SQLComm.CommandType = CommandType.Text;

                sqlConn.Open();

                // The -1 value selects the insert path; any other value is used as the ID in the
                // UPDATE's WHERE clause.
                if (fi == -1)
                {
                    SQLComm.CommandText = "SET NOCOUNT ON; INSERT INTO WORKSTATIONS(BIG_WORKSTATION, DESCRIPTION, PMS_WORKSTATION, USERNAME, [TIMESTAMP])" +
                            "VALUES('" +
                            Conversion.StrToSQL(bigWorkstation) + "', '" +
                            Conversion.StrToSQL(description) + "', '" +
                             Conversion.StrToSQL(pmsWorkstation) + "','" +
                             Conversion.StrToSQL(CurrentUsernameEdit ?? "") + "', GETDATE())" +
                            " SELECT SCOPE_IDENTITY() AS ANAID;";

                    // ExecuteScalar reads the first column of the first row, which is the trailing
                    // SELECT SCOPE_IDENTITY(). That value is a SQL numeric, so Convert.ToInt32
                    // narrows it to an int before it is stored in fi.
                    fi = Convert.ToInt32(SQLComm.ExecuteScalar());
                    result = true;

                    if (traceActive == true)
                    {
                        // The trace passes true so that the note lists every field of the new row.
                        this.SaveTrace(CurrentUsernameEdit, global::BIG.Static.Enum.BlackBox.Action.Insert, SQLComm.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                    }
                }
                else
                {
                    string notes = GetSaveChangesTraceNotes();
                    // An empty note means no field differs from the snapshot, so no UPDATE is sent
                    // at all.
                    if (notes.Length > 0)
                    {
                        SQLComm.CommandText = "UPDATE WORKSTATIONS SET DESCRIPTION='" + Conversion.StrToSQL(description) + "',BIG_WORKSTATION='" + Conversion.StrToSQL(bigWorkstation) + "', PMS_WORKSTATION='" + Conversion.StrToSQL(pmsWorkstation) + "', USERNAME = '" + Conversion.StrToSQL(CurrentUsernameEdit ?? "") + "', [TIMESTAMP] = GETDATE() WHERE ID=" + fi.ToString() + ";";

                        // Success means the UPDATE touched at least one row; if no row has that
                        // ID, the method returns false.
                        result = (SQLComm.ExecuteNonQuery() > 0);
                        if (traceActive == true)
                        {
                            this.SaveTrace(CurrentUsernameEdit, global::BIG.Static.Enum.BlackBox.Action.Update, SQLComm.CommandText, notes);
                        }
                    }
                    else
                    {
                        // Nothing changed, which still counts as a successful save.
                        result = true;
                    }
                }

                // This line is reached only without an exception, so after a failed save the
                // snapshot is left as it was and the same differences are detected on the next
                // attempt.
                UpdatePreviousValues();
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", Ex.Message);
                }

                // On failure the caller gets the message through the out parameter, along with a
                // false result.
                ExceptionMessage = Ex.Message;

                result = false;
            }
            finally
            {
                // The finally block closes the connection whether or not an exception was thrown,
                // and skips the close if the connection never opened.
                if (sqlConn != null && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }
            return result;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;

            SqlConnection sqlConn = new SqlConnection();

            try
            {
                sqlConn.ConnectionString = connectionString;
                SqlCommand SQLComm = new SqlCommand();
                SQLComm.Connection = sqlConn;
                SQLComm.CommandType = CommandType.Text;
                sqlConn.Open();

                // Rows in PMS_CLIENT_ACTIONS and PMS_REQUESTS_TO_CLIENT that carry this
                // workstation's ID are removed before the WORKSTATIONS row. The three statements
                // run separately, so if a later one throws, the earlier deletions remain applied.
                SQLComm.CommandText = "DELETE FROM PMS_CLIENT_ACTIONS WHERE ID_WORKSTATION=" + fi.ToString();
                SQLComm.ExecuteNonQuery();

                SQLComm.CommandText = "DELETE FROM PMS_REQUESTS_TO_CLIENT WHERE ID_WORKSTATION=" + fi.ToString();
                SQLComm.ExecuteNonQuery();

                SQLComm.CommandText = "DELETE FROM WORKSTATIONS WHERE ID=" + fi.ToString();
                SQLComm.ExecuteNonQuery();

                if (traceActive == true)
                {
                    // At this point CommandText holds the last statement, the WORKSTATIONS delete,
                    // so that is the command written to the trace.
                    this.SaveTrace(CurrentUsernameEdit, global::BIG.Static.Enum.BlackBox.Action.Delete, SQLComm.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));
                }

                // Resetting fi to -1 makes a later SaveChanges on this object insert a new row.
                fi = -1;
                result = true;
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", Ex.Message);
                }

                // Unlike SaveChanges, Delete gives no exception message; the caller sees only
                // false.
                result = false;
            }
            finally
            {
                if (sqlConn != null && sqlConn.State != ConnectionState.Closed)
                {
                    sqlConn.Close();
                }
            }

            return result;
        }
    }
}

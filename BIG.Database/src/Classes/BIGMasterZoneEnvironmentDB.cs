/*
 * Persists one link between a master zone and an environment as a row of MASTERZONE_ENVIRONMENT,
 * following the snapshot-and-compare pattern of BIGAbstractClassDB. SaveChanges inserts when fi is
 * -1, otherwise updates both IDs only when GetSaveChangesTraceNotes finds a difference, guarding
 * the update with the stored TIMESTAMP and rereading it afterwards. Delete removes the row and
 * sets fi back to -1.
 */
using BIG.Shared.Classes;
using BIG.Static;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    public class BIGMasterZoneEnvironmentDB : BIGAbstractClassDB
    {
        /// <summary>
        /// Both IDs and their snapshots start at -1, so a new object reports no difference until
        /// one is assigned, and an unassigned ID is inserted as -1.
        /// </summary>
        private int idMasterZone = -1;
        private int idEnvironment = -1;

        public int IDMasterZone { get => idMasterZone; set => idMasterZone = value; }
        public int IDEnvironment { get => idEnvironment; set => idEnvironment = value; }

        //Previous values
        private int previous_idMasterZone = -1;
        private int previous_idEnvironment = -1;

        public BIGMasterZoneEnvironmentDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// SaveChanges calls this only after a successful save, so a failed or conflicting update
        /// leaves the differences in place for the next attempt.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_idMasterZone = idMasterZone;
            previous_idEnvironment = idEnvironment;
        }

        /// <summary>
        /// An empty result makes SaveChanges return true without sending any statement.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            var toret = "";

            if (previous_idMasterZone != idMasterZone) AddDifferenceToTraceNote("ID_MASTERZONE", previous_idMasterZone, idMasterZone, ref toret);
            if (previous_idEnvironment != idEnvironment) AddDifferenceToTraceNote("ID_ENVIRONMENT", previous_idEnvironment, idEnvironment, ref toret);

            return toret;
        }

        protected override void SetTraceDetails()
        {
            traceArea = 0;
            traceSection = 0;
            traceCategory = 0;
            traceSubCategory = 0;
            // fj is set to the same name as the table the SQL statements use; all trace categories
            // are 0.
            fj = "MASTERZONE_ENVIRONMENT";
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            var toret = true;

            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                conn.Open();

                if (fi == -1)
                {
                    // SET NOCOUNT ON lets ExecuteScalar return SCOPE_IDENTITY, which goes into fi;
                    // the new timestamp is then read back so the next update can match on it.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO MASTERZONE_ENVIRONMENT(ID_MASTERZONE,ID_ENVIRONMENT,USERNAME,TIMESTAMP)VALUES(" + idMasterZone.ToString() + "," + idEnvironment.ToString() + ",@USERNAME,GETDATE())SELECT SCOPE_IDENTITY() AS ANAID;";
                    fi = Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.CommandText = "SELECT TIMESTAMP FROM MASTERZONE_ENVIRONMENT WHERE ID=" + fi.ToString();
                    timeStamp = Convert.ToDateTime(cmd.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                    toret = true;
                }
                else
                {
                    if (GetSaveChangesTraceNotes().Length > 0)
                    {
                        // The update matches only while TIMESTAMP equals the stored value, or is
                        // NULL when timeStamp is DateTime.MinValue; a concurrent save leaves 0
                        // rows affected and the method returns false.
                        var timestampClause = "TIMESTAMP=" + Conversion.DateTimeToSQL(TimeStamp);
                        if (timeStamp == DateTime.MinValue) timestampClause = "TIMESTAMP IS NULL";
                        cmd.CommandText = "UPDATE MASTERZONE_ENVIRONMENT SET ID_MASTERZONE=" + idMasterZone.ToString() + ", ID_ENVIRONMENT=" + idEnvironment.ToString() + ", USERNAME=@USERNAME,TIMESTAMP=GETDATE() WHERE " + timestampClause + " AND ID=" + fi.ToString() + ";";
                        toret = (cmd.ExecuteNonQuery() > 0);
                        if (toret)
                        {
                            cmd.CommandText = "SELECT TIMESTAMP FROM MASTERZONE_ENVIRONMENT WHERE ID = " + fi.ToString();
                            timeStamp = Convert.ToDateTime(cmd.ExecuteScalar(), Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            toret = true;
                        }
                    }
                    else
                        toret = true;
                }

                // This runs only after a successful save, so values left unsaved by an update
                // that matched no row still count as changes.
                if (toret) UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // Errors are logged at level 99, passed out through ExceptionMessage and returned
                // as false.
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                toret = false;
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return toret;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            var toret = false;
            SqlConnection conn = new SqlConnection();

            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // The row count is not checked, so deleting an already removed link still returns
                // true; fi is then reset to -1 so a later save inserts.
                cmd.CommandText = "DELETE FROM MASTERZONE_ENVIRONMENT WHERE ID=" + fi.ToString();
                cmd.ExecuteNonQuery();
                fi = -1;
                toret = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                toret = false;
            }
            finally
            {
                if (conn != null)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            return toret;
        }
    }

}

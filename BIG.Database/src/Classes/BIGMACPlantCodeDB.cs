/*
 * Keeps one MAC_PLANT_CODES row in step with the database. Setters fill description, code and
 * instance GUID, and UpdatePreviousValues snapshots them. The snapshot comparison decides both
 * whether an update is needed and what the trace note says. SaveChanges inserts when fi is -1 and
 * reads back the new identity; otherwise it updates only when a field changed, and it refreshes
 * the snapshot after a run without exceptions. Delete clears the MAC_PLANT_CODES_DEVICES rows that
 * reference the code before deleting the code row, then sets fi to -1.
 */
using System;

using BIG.Shared.Classes;
using BIG.Static;

using System.Runtime.InteropServices;
using Newtonsoft.Json;

using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]

    public class BIGMACPlantCodeDB : BIGAbstractClassDB, IBIGMACPlantCodeDB
    {
        private string description = "";
        /// <summary>
        /// code and its snapshot both start at -1, so an untouched object reports no CODE
        /// difference.
        /// </summary>
        private int code = -1;
        private string instanceGuid = "";
        private string previous_description = "";
        private int previous_code = -1;
        private string previous_instanceGuid = "";

        public string Description
        {
            // The value is run through Conversion.DelphiValueToString before being kept; Code
            // below is stored unchanged.
            set { description = Conversion.DelphiValueToString(value); }
            get { return description; }
        }
        public int Code
        {
            set { code = value; }
            get { return code; }
        }
        public string InstanceGUID
        {
            set { instanceGuid = Conversion.DelphiValueToString(value); }
            get { return instanceGuid; }
        }

        public BIGMACPlantCodeDB()
            : base()
        {
        }
        public BIGMACPlantCodeDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }
        public BIGMACPlantCodeDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Snapshot of the three fields; afterwards GetSaveChangesTraceNotes() stays empty until a
        /// setter changes a value.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_description = description;
            previous_code = code;
            previous_instanceGuid = instanceGuid;
        }
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// Builds the note field by field, listing only differing fields unless bTraceAll is set.
        /// For example, changing Code from 5 to 7 gives a single CODE entry, which SaveChanges
        /// takes as the reason to update.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string ret = "";
            try
            {
                if (bTraceAll || previous_description != description)
                    AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref ret);
                if (bTraceAll || previous_code != code)
                    AddDifferenceToTraceNote("CODE", previous_code, code, ref ret);
                if (bTraceAll || previous_instanceGuid != instanceGuid)
                    AddDifferenceToTraceNote("INSTANCEGUID", previous_instanceGuid, instanceGuid, ref ret);
            }
            catch (Exception ex)
            {
                // A failure while building the note is logged, and whatever was built so far is
                // returned.
                bigLogger?.Log(99, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            return ret;
        }
        protected override void SetTraceDetails()
        {
            traceArea = Static.Enum.BlackBox.Area.BL;
            traceSection = Static.Enum.BlackBox.Section.BL_LABELGROUPS;
            traceCategory = Static.Enum.BlackBox.Category.BL_MAC_PLANT_CODE;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.BL_NA;

            fj = "MAC_PLANT_CODES";
        }

        protected override string GetTraceKeywords()
        {
            // Code first, then description, e.g. 12|Main plant.
            return code.ToString() + "|" + description;
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRet = false;
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = System.Data.CommandType.Text;

                conn.Open();
                if (fi == -1)
                {
                    // code is an int concatenated into the text, while the strings are parameters.
                    // SET NOCOUNT ON lets ExecuteScalar pick up SCOPE_IDENTITY from the batch.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO MAC_PLANT_CODES(INSTANCEGUID,[CODE],DESCRIPTION, USERNAME, [TIMESTAMP])" +
                     "VALUES(@INSTANCEGUID," + code +
                     ",@DESCRIPTION" +
                     ",@USERNAME" +
                     ", GETDATE()" +
                     ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    cmd.Parameters.AddWithValue("@INSTANCEGUID", instanceGuid ?? "");
                    cmd.Parameters.AddWithValue("@DESCRIPTION", description ?? "");
                    cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                    // Storing the returned identity in fi switches later saves on this object to
                    // the UPDATE branch.
                    fi = Convert.ToInt32(cmd.ExecuteScalar());
                    timeStamp = DateTime.Now;
                    usernameEdit = CurrentUsernameEdit;
                    bRet = true;
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Insert, cmd.CommandText, "New record ID = " + fi + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // An empty note means no field differs from the snapshot, so the else branch
                    // returns true without touching the database.
                    string saveChangesTraceNotes = GetSaveChangesTraceNotes();
                    if (saveChangesTraceNotes.Length > 0)
                    {
                        cmd.CommandText = "UPDATE MAC_PLANT_CODES SET " +
                         "DESCRIPTION=@DESCRIPTION" +
                         ", [CODE]=" + code +
                         ", INSTANCEGUID=@INSTANCEGUID" +
                         ", USERNAME = @USERNAME" +
                         ", [TIMESTAMP] = GETDATE()" +
                        " WHERE ID=" + ID + ";";
                        cmd.Parameters.AddWithValue("@DESCRIPTION", description ?? "");
                        cmd.Parameters.AddWithValue("@INSTANCEGUID", instanceGuid ?? "");
                        cmd.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                        // Returns false, without raising an exception, if no row matched ID.
                        bRet = cmd.ExecuteNonQuery() > 0;
                        timeStamp = DateTime.Now;
                        usernameEdit = CurrentUsernameEdit;
                        if (traceActive)
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Update, cmd.CommandText, saveChangesTraceNotes);
                    }
                    else
                        bRet = true;
                }
                // Reached only on success. After an exception the snapshot is left alone, so the
                // same changes stay pending.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                bigLogger?.Log(99, GetType().Name, "SaveChanges", ex.Message);
                // The exception text is handed back through ExceptionMessage.
                ExceptionMessage = ex.Message;
                bRet = false;
            }
            finally
            {
                if (conn != null)
                    if (conn.State != System.Data.ConnectionState.Closed) conn.Close();
            }
            return bRet;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRet = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = System.Data.CommandType.Text;
                conn.Open();

                // Rows in MAC_PLANT_CODES_DEVICES that point at this code through ID_PLANT_CODE
                // are removed before the code row.
                cmd.CommandText = "DELETE FROM MAC_PLANT_CODES_DEVICES" +
                    " WHERE ID_PLANT_CODE=" + fi;
                cmd.ExecuteNonQuery();

                cmd.CommandText = "DELETE FROM MAC_PLANT_CODES" +
                    " WHERE ID=" + fi;
                cmd.ExecuteNonQuery();

                // Traces the second command, with every field listed.
                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Delete, cmd.CommandText, "Removed record ID = " + fi + " " + GetSaveChangesTraceNotes(true));

                // Resetting fi to -1 means a following SaveChanges would insert a new row.
                fi = -1;
                bRet = true;
            }
            catch (Exception ex)
            {
                // Errors are logged and reported to the caller only as a false result.
                bigLogger?.Log(99, GetType().Name, "Delete", ex.Message);
                bRet = false;
            }
            finally
            {
                if (conn != null)
                    if (conn.State != System.Data.ConnectionState.Closed) conn.Close();
            }
            return bRet;
        }
    }
}

/*
 * Keeps one tag record, a TagID and TagCode pair, and writes it to its table using the same
 * snapshot-and-compare scheme as the other record classes. Both setters pass the value through
 * Conversion.DelphiValueToString, so the fields hold its result rather than the raw input.
 * SaveChanges inserts when fi is -1. Otherwise it updates only when the snapshot differs, and only
 * if the stored timestamp still matches the row. After every successful write the timestamp is
 * read back and the snapshot refreshed; Delete removes the row by fi and resets fi to -1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGSaltoKSTagDB : BIGAbstractClassDB, IBIGSaltoKSTagDB
    {
        BIGQuery bigQuery;

        private string _tagID = "";
        public string TagID
        {
            get
            {
                return _tagID;
            }
            set
            {
                // Every assignment through the property goes through this conversion, so change
                // detection compares the converted text.
                _tagID = Static.Conversion.DelphiValueToString(value);
            }
        }

        private string _tagCode = "";
        public string TagCode
        {
            get
            {
                return _tagCode;
            }
            set
            {
                _tagCode = Static.Conversion.DelphiValueToString(value);
            }
        }

        //Prevoius Value
        private string previous_tagID = "";
        private string previous_tagCode = "";

        public BIGSaltoKSTagDB() : base()
        {

        }

        public BIGSaltoKSTagDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        public BIGSaltoKSTagDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Takes the snapshot that later saves compare against; SaveChanges calls it after each
        /// successful write.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_tagCode = _tagCode;
            previous_tagID = _tagID;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string traceNotes = "";

            try
            {
                // With bTraceAll true both fields are listed; otherwise only those that differ
                // from the snapshot. TAG_CODE is always added before TAG_ID.
                if (bTraceAll || previous_tagCode != _tagCode) AddDifferenceToTraceNote("TAG_CODE", previous_tagCode, _tagCode, ref traceNotes);
                if (bTraceAll || previous_tagID != _tagID) AddDifferenceToTraceNote("TAG_ID", previous_tagID, _tagID, ref traceNotes);
            }

            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", e.Message);
            }
            return traceNotes;
        }

        protected override void SetTraceDetails()
        {
            traceArea = Static.Enum.BlackBox.Area.BIGServerActions;
            traceSection = Static.Enum.BlackBox.Section.BIGReportHTMLDB;
            traceCategory = Static.Enum.BlackBox.Category.HtmlReportModule;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.Undefined;

            fj = "SALTOKSTAG";
        }

        protected override string GetTraceKeywords()
        {
            return _tagCode;
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            SqlConnection RelConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                RelConnection.ConnectionString = connectionString;
                SqlCommand RelCommand = new SqlCommand();
                RelCommand.Connection = RelConnection;
                RelCommand.CommandType = CommandType.Text;
                RelConnection.Open();

                if (fi == -1)
                {
                    //new record
                    RelCommand.CommandText = "SET NOCOUNT ON; INSERT INTO SALTO_KS_TAG(TAG_ID, " +
                        "TAG_CODE, USERNAME, TIMESTAMP)VALUES(N'" + Conversion.StrToSQL(_tagID) + "'," +
                        "N'" + Conversion.StrToSQL(_tagCode) + "','" + Conversion.StrToSQL(CurrentUsernameEdit) + "',GETDATE())SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The INSERT writes TAG_ID and TAG_CODE as N'' Unicode literals, while
                    // USERNAME is a plain literal. The SCOPE_IDENTITY of this insert comes back
                    // through ExecuteScalar and is stored in fi.
                    fi = System.Convert.ToInt32(RelCommand.ExecuteScalar());

                    if (traceActive) SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Add, RelCommand.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                    //Get Timestamp
                    RelCommand.CommandText = "SELECT TIMESTAMP FROM SALTO_KS_TAG WHERE ID=" + fi;
                    // Reads back the TIMESTAMP set by GETDATE(), converted with
                    // Static.BIG.ITCultureInfo() as format provider, so the next update can match
                    // the row on it.
                    timeStamp = System.Convert.ToDateTime(RelCommand.ExecuteScalar(), Static.BIG.ITCultureInfo());

                    usernameEdit = CurrentUsernameEdit;

                    result = true;
                }
                else
                {
                    //update record
                    string traceNote = GetSaveChangesTraceNotes();

                    if (traceNote.Length > 0)
                    {
                        //OLD
                        string whereTimeStamp = "TIMESTAMP=" + Conversion.DateTimeToSQL(TimeStamp);
                        // The row is changed only if its TIMESTAMP equals the held value, or IS
                        // NULL when timeStamp is DateTime.MinValue. A newer timestamp written by
                        // another save gives zero rows and a false result, which leaves the
                        // snapshot as it was.
                        if (timeStamp == DateTime.MinValue) whereTimeStamp = "TIMESTAMP IS NULL";

                        RelCommand.CommandText = "UPDATE SALTO_KS_TAG SET TAG_ID=N'" + Conversion.StrToSQL(_tagID) + "', TAG_CODE=N'" + Conversion.StrToSQL(_tagCode) + "', USERNAME='" + Conversion.StrToSQL(CurrentUsernameEdit) + "',TIMESTAMP=GETDATE() WHERE " + whereTimeStamp + " AND ID=" + this.ID + ";";

                        result = RelCommand.ExecuteNonQuery() > 0;

                        // Traced before the result check, so an update rejected by the timestamp
                        // match is traced too.
                        if (traceActive) SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Change, RelCommand.CommandText, traceNote);

                        if (result)
                        {
                            //Get Timestamp
                            RelCommand.CommandText = "SELECT TIMESTAMP FROM SALTO_KS_TAG WHERE ID=" + fi;
                            timeStamp = System.Convert.ToDateTime(RelCommand.ExecuteScalar(), Static.BIG.ITCultureInfo());

                            usernameEdit = CurrentUsernameEdit;
                        }

                    }
                    else
                    {
                        // Nothing differs from the snapshot, so no UPDATE is sent and TIMESTAMP
                        // and USERNAME stay as they are.
                        result = true;
                    }
                }
                if (result) UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // Errors are logged with code 99 and returned in ExceptionMessage; the connection
                // is closed in finally either way.
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                result = false;
            }
            finally
            {
                if (RelConnection != null)
                {
                    if (RelConnection.State != ConnectionState.Closed) RelConnection.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes the row matching fi and traces it with every field listed. It then sets fi to
        /// -1, so a later save inserts anew. The affected-row count is ignored, so a row that is
        /// already gone still yields true.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection RelConnection = new SqlConnection();
            try
            {
                RelConnection.ConnectionString = connectionString;
                SqlCommand RelCommand = new SqlCommand();
                RelCommand.Connection = RelConnection;
                RelCommand.CommandType = CommandType.Text;
                RelConnection.Open();

                RelCommand.CommandText = "DELETE FROM SALTO_KS_TAG WHERE ID=" + fi.ToString();
                RelCommand.ExecuteNonQuery();

                if (traceActive) SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Delete, RelCommand.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true));

                fi = -1;

                result = true;
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "Delete", e.Message);
                result = false;
            }
            finally
            {
                if (RelConnection != null)
                {
                    if (RelConnection.State != ConnectionState.Closed) RelConnection.Close();
                }
            }
            return result;
        }
    }
}

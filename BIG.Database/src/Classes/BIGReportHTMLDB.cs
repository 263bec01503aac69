/*
 * Keeps one HTML report record (description, kind, HTML text) and saves it in the REPORT_HTML
 * table. Changes are measured against a snapshot taken by UpdatePreviousValues, and SaveChanges
 * skips the UPDATE when nothing differs. Inserts happen when fi is -1. Updates are guarded by the
 * stored timestamp, which is read back from the row after every successful write so the next
 * update can match it. Delete removes the row and sets fi back to -1.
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
    public class BIGReportHTMLDB : BIGAbstractClassDB, IBIGReportHTMLDB
    {
        //Database
        private string description = "";
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
        private BIG.Static.Enum.ReportHTMLKIND kind;
        public BIG.Static.Enum.ReportHTMLKIND Kind
        {
            get
            {
                return kind;
            }
            set
            {
                kind = value;
            }
        }

        /// <summary>
        /// Integer view of kind; the setter casts without any check, so a number outside
        /// ReportHTMLKIND is stored as given.
        /// </summary>
        public int KindInt
        {
            get
            {
                return (int)kind;
            }
            set
            {
                kind = (BIG.Static.Enum.ReportHTMLKIND)value;
            }
        }

        private string html = "";
        public string Html
        {
            get
            {
                return html;
            }
            set
            {
                html = value;
            }
        }

        // Old value
        private string previous_description = "";
        private BIG.Static.Enum.ReportHTMLKIND previous_kind;
        private string previous_html = "";

        // Context
        public BIGReportHTMLDB() : base()
        {
        }

        public BIGReportHTMLDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        public BIGReportHTMLDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        public override void UpdatePreviousValues()
        {
            previous_description = description;
            previous_kind = kind;
            previous_html = html;
        }

        // save changes traqce
        protected override string GetSaveChangesTraceNotes()
        {
            // Lists only the fields that differ from the snapshot. There is no variant that lists
            // every field, so the insert trace carries just the new id.
            string notes = "";
            if (previous_description != description) AddDifferenceToTraceNote("description", previous_description, description, ref notes);
            if (previous_kind != kind) AddDifferenceToTraceNote("kin", previous_kind, kind, ref notes);
            if (previous_html != html) AddDifferenceToTraceNote("html", previous_html, html, ref notes);

            return notes;
        }

        // Trace
        protected override void SetTraceDetails()
        {
            traceArea = Static.Enum.BlackBox.Area.BIGServerActions;
            traceSection = Static.Enum.BlackBox.Section.BIGReportHTMLDB;
            traceCategory = Static.Enum.BlackBox.Category.HtmlReportModule;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.Undefined;
            fj = "BIGReportHTMLDB";
        }

        protected override string GetTraceKeywords()
        {
            // The description serves as the trace keyword, so an empty description gives empty
            // keywords.
            return description;
        }

        // save changes
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            SqlConnection MyConnection = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                MyConnection.ConnectionString = connectionString;
                SqlCommand MyCommand = new SqlCommand();
                MyCommand.Connection = MyConnection;
                MyCommand.CommandType = CommandType.Text;
                MyConnection.Open();

                if (fi == -1)
                {
                    //new record

                    MyCommand.CommandText = "SET NOCOUNT ON; INSERT INTO REPORT_HTML (DESCRIPTION,KIND,HTML,TIMESTAMP,USERNAME) "
                                            + "values ('" + Conversion.StrToSQL(description) + "'," + ((int)kind).ToString() + ",'" + Conversion.StrToSQL(html) + "',"
                                            + "GETDATE(),'" + Conversion.StrToSQL(CurrentUsernameEdit) + "');SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The new identity from SCOPE_IDENTITY is stored in fi. The SELECT that
                    // follows reads back the TIMESTAMP written by GETDATE(), so timeStamp holds
                    // the database's own value for the next update's check.
                    fi = System.Convert.ToInt32(MyCommand.ExecuteScalar());

                    if (traceActive) SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Add, MyCommand.CommandText, "New record ID = " + fi.ToString()); ;

                    MyCommand.CommandText = "SELECT TIMESTAMP FROM REPORT_HTML WHERE ID=@ID";
                    MyCommand.Parameters.AddWithValue("@ID", fi);
                    timeStamp = System.Convert.ToDateTime(MyCommand.ExecuteScalar());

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
                        // The update matches the row only while its TIMESTAMP still equals
                        // TimeStamp as formatted by Conversion.DateTimeToSQL. If another save has
                        // written a newer timestamp, zero rows are affected and the save returns
                        // false without refreshing the snapshot. timeStamp equal to
                        // DateTime.MinValue is matched with IS NULL, because comparing with NULL
                        // by = matches nothing under SQL null rules.
                        if (timeStamp == DateTime.MinValue) whereTimeStamp = "TIMESTAMP IS NULL";

                        MyCommand.CommandText = "UPDATE REPORT_HTML SET DESCRIPTION = '" + Conversion.StrToSQL(description) + "',"
                                                + "KIND = " + ((int)kind).ToString() + ",HTML = '" + Conversion.StrToSQL(html) + "',TIMESTAMP = GETDATE(),"
                                                + "USERNAME = '" + Conversion.StrToSQL(CurrentUsernameEdit) + "' "
                                                + " WHERE " + whereTimeStamp + " AND ID=" + this.ID;

                        result = MyCommand.ExecuteNonQuery() > 0;

                        // The change is traced before the result is checked, so a save rejected by
                        // the timestamp match is still traced.
                        if (traceActive) SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Change, MyCommand.CommandText, traceNote);

                        if (result)
                        {
                            // Re-read after a successful update so the next update matches on the
                            // value just written. The UPDATE used no parameters, so adding @ID
                            // once here is enough.
                            MyCommand.CommandText = "SELECT TIMESTAMP FROM REPORT_HTML WHERE ID=@ID";
                            MyCommand.Parameters.AddWithValue("@ID", fi);
                            timeStamp = System.Convert.ToDateTime(MyCommand.ExecuteScalar());

                            result = true;
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }
                if (result) UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // Errors are logged with code 99 and returned in ExceptionMessage; result false
                // leaves the snapshot unchanged.
                if (bigLogger != null) bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message);
                ExceptionMessage = e.Message;
                result = false;
            }
            finally
            {
                if (MyConnection != null)
                {
                    if (MyConnection.State != ConnectionState.Closed) MyConnection.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes by fi without any timestamp check and sets fi to -1, so a later SaveChanges
        /// inserts a new row. Affected rows are not counted, so deleting a row that no longer
        /// exists still returns true.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection MyConnection = new SqlConnection();

            try
            {
                MyConnection.ConnectionString = connectionString;
                SqlCommand MyCommand = new SqlCommand();
                MyCommand.Connection = MyConnection;
                MyCommand.CommandType = CommandType.Text;
                MyConnection.Open();

                MyCommand.CommandText = "DELETE FROM REPORT_HTML WHERE ID=" + fi.ToString();
                MyCommand.ExecuteNonQuery();

                if (traceActive) SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Delete, MyCommand.CommandText, "Removed record ID = " + fi.ToString());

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
                if (MyConnection != null)
                {
                    if (MyConnection.State != ConnectionState.Closed) MyConnection.Close();
                }
            }
            return result;
        }
    }
}

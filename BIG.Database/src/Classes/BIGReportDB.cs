/*
 * Loads and persists one report row in the REPORTS table and keeps a system-defined notification
 * tied to it. Callers set the properties and then call SaveChanges. SaveChanges inserts when fi is
 * -1. Otherwise it updates the row only if GetSaveChangesTraceNotes finds a field that differs
 * from its previous_ copy. In both cases it saves the linked notification, carrying SendToMail as
 * its receivers. UpdatePreviousValues copies the current values into the previous_ fields after
 * each successful save, and Delete removes the report's notification links, columns and row before
 * resetting fi to -1.
 */
namespace BIG.Database.Classes
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Runtime.InteropServices;
    using BIG.Shared.Classes;
    using BIG.Static;
    using Enum = BIG.Static.Enum;

    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM callers reach this type
    /// through IBIGReportDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGReportDB : BIGAbstractClassDB, IBIGReportDB
    {
        /// <summary>
        /// Has no initializer, so it holds the enum's zero value rather than DAYS until
        /// UpdatePreviousValues runs; comparing it with periodUM before then can report a PERIOD_UM
        /// difference.
        /// </summary>
        private Enum.Time_UM previous_periodUM;

        /// <summary>
        /// Stored after passing through Conversion.DelphiValueToString; Description and SendToMail
        /// do the same, but the numeric Period and PeriodUM are stored as given.
        /// </summary>
        public String Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public String Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public int Period
        {
            get
            {
                return this.period;
            }

            set
            {
                this.period = value;
            }
        }

        public Enum.Time_UM PeriodUM
        {
            get
            {
                return this.periodUM;
            }

            set
            {
                this.periodUM = value;
            }
        }

        /// <summary>
        /// Not written to REPORTS; SaveChanges copies it into the linked notification's
        /// ReportReceivers. It is not among the compared fields, so changing only this value saves
        /// the notification without updating the report row.
        /// </summary>
        public String SendToMail
        {
            get
            {
                return this.sendToMail;
            }

            set
            {
                this.sendToMail = global::BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        /// <summary>
        /// These defaults give a new object an empty name and description and a period of 1 DAYS.
        /// </summary>
        private String name = "";
        private String description = "";
        private int period = 1;
        private Enum.Time_UM periodUM = Enum.Time_UM.DAYS;
        private String sendToMail = "";
        /// <summary>
        /// Snapshot of the last saved values; GetSaveChangesTraceNotes compares against these to
        /// decide whether an UPDATE is needed.
        /// </summary>
        private String previous_name = "";
        private String previous_description = "";
        private int previous_period = 1;

        public BIGReportDB()
        {
        }

        public BIGReportDB(String DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// The logger is passed by ref to the base constructor; SaveChanges later hands
        /// this.bigLogger by ref to each BIGNotificationDB it creates.
        /// </summary>
        public BIGReportDB(ref Logger BIGLogger, String DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Called at the end of a successful SaveChanges. Calling it right after the fields are
        /// filled makes a later SaveChanges with no edits skip the UPDATE.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this.previous_name = this.name;
            this.previous_description = this.description;
            this.previous_period = this.period;
            this.previous_periodUM = this.periodUM;
        }

        /// <summary>
        /// This form lists only changed fields; SaveChanges treats a non-empty result as the sign
        /// that the row must be updated.
        /// </summary>
        protected override String GetSaveChangesTraceNotes()
        {
            return this.GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll true, every field is reported whether or not it changed, as the insert
        /// and delete trace entries require. Each AddDifferenceToTraceNote call receives strRes by
        /// ref. If one throws, the error is logged and the text built so far is returned; when that
        /// text is empty, SaveChanges reads it as no change.
        /// </summary>
        protected String GetSaveChangesTraceNotes(bool bTraceAll)
        {
            var strRes = "";

            try
            {
                if (bTraceAll || this.previous_name != this.name)
                {
                    this.AddDifferenceToTraceNote("NAME", this.previous_name, this.name, ref strRes);
                }

                if (bTraceAll || this.previous_description != this.description)
                {
                    this.AddDifferenceToTraceNote("DESCRIPTION", this.previous_description, this.description, ref strRes);
                }

                if (bTraceAll || this.previous_period != this.period)
                {
                    this.AddDifferenceToTraceNote("PERIOD", this.previous_period, this.period, ref strRes);
                }

                if (bTraceAll || this.previous_periodUM != this.periodUM)
                {
                    this.AddDifferenceToTraceNote("PERIOD_UM", this.previous_periodUM, this.periodUM, ref strRes);
                }
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }

            return strRes;
        }

        /// <summary>
        /// Fixes the black-box trace classification that SaveTrace records for every report.
        /// </summary>
        protected override void SetTraceDetails()
        {
            this.traceArea = Enum.BlackBox.Area.CONSOLE_WEB;
            this.traceSection = Enum.BlackBox.Section.REPORTS;
            this.traceCategory = Enum.BlackBox.Category.UNCATEGORIZED;
            this.traceSubCategory = Enum.BlackBox.SubCategory.UNCLASSIFIED;
            this.fj = "REPORTS";
        }

        /// <summary>
        /// Example: name "Daily" and description "Alarms" give "Daily|Alarms"; when both are empty
        /// the result is just "|".
        /// </summary>
        protected override String GetTraceKeywords()
        {
            return this.name + "|" + this.description;
        }

        /// <summary>
        /// Returns true on success. On any exception it logs the error, puts the message in
        /// ExceptionMessage and returns false. UpdatePreviousValues is then skipped, so the pending
        /// differences remain for the next call.
        /// </summary>
        public override bool SaveChanges(String CurrentUsernameEdit, out String ExceptionMessage)
        {
            var bRes = false;
            var myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader myReader = null;
            BIGNotificationDB objNotificationDB;

            ExceptionMessage = "";

            try
            {
                myConnection.ConnectionString = this.connectionString;
                myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                myConnection.Open();

                // fi equal to -1 selects the insert path; Delete sets it back to -1.
                if (this.fi == -1)
                {
                    // Period and PeriodUM are embedded as integer text, while the strings go
                    // through parameters. SCOPE_IDENTITY returns the identity created by this
                    // INSERT, and ExecuteScalar reads it.
                    myCommand.CommandText = "SET NOCOUNT ON; INSERT INTO REPORTS " +
                                                "(NAME,DESCRIPTION,PERIOD,PERIOD_UM,USERNAME,TIMESTAMP)" +
                                            "VALUES" +
                                                "(@NAME,@DESCRIPTION," +
                                                    this.period.ToString() +
                                                "," +
                                                    ((int)this.periodUM).ToString() +
                                                ",@USERNAME,GETDATE())" +
                                            "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Null strings are sent as empty strings.
                    myCommand.Parameters.AddWithValue("@NAME", this.name ?? "");
                    myCommand.Parameters.AddWithValue("@DESCRIPTION", this.description ?? "");
                    myCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                    // SCOPE_IDENTITY comes back as a decimal, so it is converted to int before
                    // being stored in fi.
                    this.fi = Convert.ToInt32(myCommand.ExecuteScalar());

                    // Each inserted report gets its own system-defined notification with default
                    // text, linked through ReportID to the identity just read.
                    objNotificationDB = new BIGNotificationDB(ref this.bigLogger, this.connectionString, this.traceActive)
                    {
                        SystemDefined = true,
                        Name = this.name,
                        Description = this.description,
                        UseDefaultText = true,
                        WithReport = true,
                        ReportID = this.fi,
                        ReportReceivers = this.sendToMail,
                    };
                    objNotificationDB.SaveChanges(CurrentUsernameEdit);

                    if (this.traceActive)
                    {
                        // The previous_ fields still hold the old values here, so the note shows
                        // each field's prior and new value.
                        this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.INSERT, myCommand.CommandText, "New record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }

                    // TIMESTAMP was set by GETDATE() on the server, so it is read back to keep
                    // timeStamp in step with the row, converting with ITCultureInfo.
                    myCommand.CommandText = "SELECT TIMESTAMP FROM REPORTS WHERE ID=" + this.fi.ToString();
                    this.timeStamp = Convert.ToDateTime(myCommand.ExecuteScalar(), global::BIG.Static.BIG.ITCultureInfo());
                    this.usernameEdit = CurrentUsernameEdit;

                    bRes = true;
                }
                else
                {
                    // An empty note string means no compared field changed; the UPDATE is then
                    // skipped and the call still counts as successful.
                    var someNotes = this.GetSaveChangesTraceNotes();
                    if (someNotes.Length > 0)
                    {
                        myCommand.CommandText = "UPDATE REPORTS SET" +
                                                    " NAME=@NAME" +
                                                    ",DESCRIPTION=@DESCRIPTION" +
                                                    ",PERIOD=" + this.period.ToString() + "" +
                                                    ",PERIOD_UM=" + ((int)this.periodUM).ToString() + "" +
                                                    ",USERNAME=@USERNAME" +
                                                    ",TIMESTAMP=GETDATE()" +
                                                " WHERE ID=" + this.ID.ToString() + ";";
                        myCommand.Parameters.AddWithValue("@NAME", this.name ?? "");
                        myCommand.Parameters.AddWithValue("@DESCRIPTION", this.description ?? "");
                        myCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                        // Success means at least one row matched the ID in the WHERE clause.
                        bRes = myCommand.ExecuteNonQuery() > 0;

                        if (this.traceActive)
                        {
                            this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.UPDATE, myCommand.CommandText, someNotes);
                        }

                        if (bRes)
                        {
                            // Reached only when the UPDATE touched a row, and refreshes timeStamp
                            // from the server.
                            myCommand.CommandText = "SELECT TIMESTAMP FROM REPORTS WHERE ID=" + this.fi.ToString();
                            this.timeStamp = Convert.ToDateTime(myCommand.ExecuteScalar(), global::BIG.Static.BIG.ITCultureInfo());
                            this.usernameEdit = CurrentUsernameEdit;

                            bRes = true;
                        }
                    }
                    else
                    {
                        bRes = true;
                    }

                    // This notification step runs whether or not the report row was updated, so
                    // receiver changes are saved even when no other field changed.
                    objNotificationDB = new BIGNotificationDB(ref this.bigLogger, this.connectionString, this.traceActive);
                    // Looks for the system-defined notification created on insert; if none exists,
                    // one is built below with the same defaults as the insert branch.
                    myCommand.CommandText = "SELECT * FROM NOTIFICATIONS"
                                             + " WHERE "
                                             + " SystemDefined=1" + 
                                             " AND ID_Report=" + fi.ToString() +
                                            ";";

                    myReader = myCommand.ExecuteReader();

                    if (myReader.HasRows)
                    {
                        // Only the first row is read, so if several system-defined notifications
                        // share this report, only that one is refreshed.
                        myReader.Read();
                        objNotificationDB.FillData(ref myReader, false);
                    }
                    else
                    {
                        objNotificationDB.SystemDefined = true;
                        objNotificationDB.Name = this.name;
                        objNotificationDB.Description = this.description;
                        objNotificationDB.UseDefaultText = true;
                        objNotificationDB.WithReport = true;
                        objNotificationDB.ReportID = this.fi;
                    }

                    objNotificationDB.ReportReceivers = this.sendToMail;
                    objNotificationDB.SaveChanges(CurrentUsernameEdit);
                    // The reader stays open while the notification is saved; if an exception skips
                    // this line, the finally block closes it.
                    myReader.Close();
                }

                // Runs after success in both branches, so the next save compares against what was
                // just stored.
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                }
                ExceptionMessage = ex.Message;
                bRes = false;
            }
            finally
            {
                // The reader and connection are closed here whether or not an exception occurred.
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                }

                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return bRes;
        }

        /// <summary>
        /// Removes the report and its dependent rows in a fixed order. Each statement commits on
        /// its own, so if one throws, the earlier ones stay applied. In that case the error is
        /// logged, fi keeps its value and false is returned.
        /// </summary>
        public override bool Delete(String CurrentUsernameEdit)
        {
            var bRes = false;
            var myConnection = new SqlConnection();
            try
            {
                myConnection.ConnectionString = this.connectionString;
                var myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                // Must run before the system-defined notifications are deleted, because the
                // subquery finds the notification IDs through them.
                myCommand.CommandText = "DELETE FROM NOTIFICATION_RELATIONS WHERE ID_Notification IN " +
                                        "(SELECT ID FROM NOTIFICATIONS WHERE SystemDefined=1 AND ID_Report="+this.fi.ToString()+");";
                myCommand.ExecuteNonQuery();

                myCommand.CommandText = "DELETE FROM NOTIFICATIONS WHERE SystemDefined=1 AND ID_Report=" + this.fi.ToString();
                myCommand.ExecuteNonQuery();

                // User-defined notifications are kept but unlinked: WithReport is cleared and
                // ID_Report is set to 0.
                myCommand.CommandText = "UPDATE NOTIFICATIONS SET WithReport=0,ID_Report=0 WHERE SystemDefined=0 AND ID_Report=" + this.fi.ToString();
                myCommand.ExecuteNonQuery();

                myCommand.CommandText = "DELETE FROM REPORTS_COLUMNS WHERE ID_REPORT=" + this.fi.ToString();
                myCommand.ExecuteNonQuery();

                // The report row goes last, after the rows that refer to it through ID_REPORT and
                // ID_Report.
                myCommand.CommandText = "DELETE FROM REPORTS WHERE ID=" + this.fi.ToString();
                myCommand.ExecuteNonQuery();

                if (this.traceActive)
                {
                    // CommandText is the REPORTS delete at this point, and the notes list every
                    // field because bTraceAll is true.
                    this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.DELETE, myCommand.CommandText, "Removed record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                }

                // With fi back at -1, a later SaveChanges on this object inserts a new row.
                this.fi = -1;
                bRes = true;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);
                }
                bRes = false;
            }
            finally
            {
                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return bRes;
        }

    }
}

/*
 * Records raw PMS requests in PMS_RAW_REQUESTS. SaveChanges always runs an INSERT, sets fi from
 * SCOPE_IDENTITY and then calls UpdatePreviousValues. Delete returns true without touching the
 * database. The handled time and exception message kept on the object are never written here, so
 * each stored row starts with HANDLED 0, a NULL handled time and an empty message.
 * GetSaveChangesTraceNotes compares four fields with their previous_ copies, but SaveChanges
 * writes no trace itself.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using System.Data.OleDb;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Append-only store for raw requests from the hotel management system: SaveChanges always
    /// inserts and Delete does nothing.
    /// </summary>
    public class BIGPMSRawRequestDB : BIGAbstractClassDB
    {
        private string request = "";
        //
        private BIG.Static.Enum.PMS pmsKind;
        //
        protected DateTime handledTimeStamp = DateTime.MinValue;
        //
        //
        private string exceptionMessage = "";
        //
        private string previous_request = "";
        //
        private BIG.Static.Enum.PMS previous_pmsKind;
        //
        protected DateTime previous_handledTimeStamp = DateTime.MinValue;
        //
        private string previous_exceptionMessage = "";
        //
        public BIG.Static.Enum.PMS PMSKind
        {
            // pmsKind has no initializer, so it holds the enum's zero value until set; SaveChanges
            // writes its integer value into PMS_KIND.
            get { return pmsKind; }
            set { pmsKind = value; }
        }
        public string Request
        {
            get { return request; }
            // Incoming values pass through DelphiValueToString before being kept.
            set { request = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public DateTime HandledTimeStamp
        {
            get { return handledTimeStamp; }
            set { handledTimeStamp = value; }
        }
        /// <summary>
        /// Reads the base timeStamp, not handledTimeStamp. A set time is shown as two-digit day and
        /// month, four-digit year, then 24-hour hours and minutes.
        /// </summary>
        public string TimeStampAsString
        {
            get
            {
                // DateTime.MinValue marks an unset time and is shown as an empty string.
                if (timeStamp.CompareTo(DateTime.MinValue) != 0)
                    return (timeStamp.ToString("dd/MM/yyyy HH:mm"));
                else
                    return ("");
            }
        }
        public string HandledTimeStampAsString
        {
            get
            {
                // Follows the same rule as TimeStampAsString: DateTime.MinValue, the field's
                // initial value, yields an empty string.
                if (handledTimeStamp.CompareTo(DateTime.MinValue) != 0)
                    return (handledTimeStamp.ToString("dd/MM/yyyy HH:mm"));
                else
                    return ("");
            }
        }
        /// <summary>
        /// Inside SaveChanges this name refers to the out parameter, so a failed save fills the
        /// parameter and leaves this field unchanged.
        /// </summary>
        public string ExceptionMessage
        {
            get { return exceptionMessage; }
            set { exceptionMessage = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        //
        public BIGPMSRawRequestDB() : base()
        {
        }
        public BIGPMSRawRequestDB(string DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }
        public BIGPMSRawRequestDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }
        //
        public override void UpdatePreviousValues()
        {
            //
            previous_request = request;
            //
            previous_pmsKind = pmsKind;
            //
            previous_handledTimeStamp = handledTimeStamp;
            //
            previous_exceptionMessage = exceptionMessage;
            //
        }
        //
        protected override string GetSaveChangesTraceNotes()
        {
            // There is no try/catch here, unlike the trace-note methods of the other record
            // classes, so an exception from AddDifferenceToTraceNote reaches the caller.
            string notes = "";
            //
            if (previous_request != request)
                AddDifferenceToTraceNote("REQUEST", previous_request, request, ref notes);
            //
            if (previous_pmsKind != pmsKind)
                AddDifferenceToTraceNote("PMS_KIND", previous_pmsKind, pmsKind, ref notes);
            //
            if (previous_handledTimeStamp != handledTimeStamp)
                AddDifferenceToTraceNote("HANDLED_TIMESTAMP", previous_handledTimeStamp, handledTimeStamp, ref notes);
            //
            if (previous_exceptionMessage != exceptionMessage)
                AddDifferenceToTraceNote("EXCEPTION_MESSAGE", previous_exceptionMessage, exceptionMessage, ref notes);
            //
            return notes;
        }
        //
        protected override void SetTraceDetails()
        {
            // The casts through int give back the same enum members. Category and subcategory stay
            // at zero.
            traceArea = (BIG.Static.Enum.BlackBox.Area)((int)BIG.Static.Enum.BlackBox.Area.AreaPMS);
            traceSection = (BIG.Static.Enum.BlackBox.Section)(int)BIG.Static.Enum.BlackBox.Section.PMS_RawRequests;
            traceCategory = (BIG.Static.Enum.BlackBox.Category)0;
            traceSubCategory = (BIG.Static.Enum.BlackBox.SubCategory)0;

            // fj
            fj = "PMS_RAW_REQUESTS";
        }
        //
        protected override string GetTraceKeywords()
        {
            // The raw request text is used as the audit keyword.
            return request;
        }
        //
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // fi is never checked, so each call inserts a new row and fi then holds the newest ID.
            bool ret = false;
            SqlConnection SQLConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                SQLConnection.ConnectionString = connectionString;
                SqlCommand SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;
                SQLConnection.Open();
                // The username is sent as a parameter; the request text is escaped and
                // concatenated.
                SQLCommand.Parameters.AddWithValue("@Username", CurrentUsernameEdit ?? "");
                // A new row always starts unhandled, with a NULL handled time and an empty
                // exception message, whatever the object's own values are.
                SQLCommand.CommandText = "INSERT INTO PMS_RAW_REQUESTS ("
                    + "PMS_KIND,"
                    + "USERNAME,"
                    + "TIMESTAMP,"
                    + "REQUEST,"
                    + "HANDLED,"
                    + "HANDLED_TIMESTAMP,"
                    + "EXCEPTION_MESSAGE) VALUES ("
                    + ((int)pmsKind).ToString() + ","
                    + "@Username, GETDATE(), '"
                    + Conversion.StrToSQL(request) + "', 0, NULL, '');"
                    + " SELECT SCOPE_IDENTITY() AS ANAID;";

                // fi receives the identity from the trailing SELECT, and UpdatePreviousValues then
                // makes the change check start from the saved state. No SaveTrace call is made,
                // even when traceActive is set.
                fi = Convert.ToInt32(SQLCommand.ExecuteScalar());
                UpdatePreviousValues();
                ret = true;
            }
            catch (Exception e)
            {
                // On failure fi and the previous_ copies keep their old values.
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message);
                //
                ExceptionMessage = e.Message;
                ret = false;
            }
            finally
            {
                if (SQLConnection != null)
                    if (SQLConnection.State != ConnectionState.Closed)
                        SQLConnection.Close();
            }

            return (ret);
        }
        // cancella il record
        public override bool Delete(string CurrentUsernameEdit)
        {
            // Deleting is a no-op that reports success.
            return true;
        }
    }
}

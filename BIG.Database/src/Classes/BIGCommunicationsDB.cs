/*
 * Holds one row of the LOG_COMMUNICATIONS table as fields, each with a previous_ copy, and writes
 * it back through SqlClient. SaveChanges opens a new connection on every call. When fi is -1 it
 * runs an INSERT and stores the SCOPE_IDENTITY result in fi. Otherwise it runs an UPDATE, but only
 * if GetSaveChangesTraceNotes reports a difference, and then calls UpdatePreviousValues so the
 * next save compares against the values held now. Delete removes the row matching fi and sets fi
 * back to -1. The change notes and keywords built here go to SaveTrace whenever traceActive is
 * set.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    //******************************************************
    // Class to read/update/delete data in LOG_COMMUNICATIONS
    //******************************************************
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BIGCommunicationsDB : BIGAbstractClassDB, IBIGCommunicationsDB
    {
        #region "Database related properties"
        /// <summary>
        /// These two have no initializer, so they start at the enum's zero value; kind, by
        /// contrast, starts at NotSet.
        /// </summary>
        private BIG.Static.Enum.Communications_InOut inOut;
        private BIG.Static.Enum.Communications_Result result;
        /// <summary>
        /// The properties pass values straight through with no checks. A null given to a string
        /// property is stored as null and becomes "" only when SaveChanges binds its parameters.
        /// </summary>
        public BIG.Static.Enum.Communications_Kind Kind { get { return kind; } set { kind = value; } }
        public BIG.Static.Enum.Communications_InOut InOut { get { return inOut; } set { inOut = value; } }
        public string GuidFinalGateway { get { return guidFinalGateway; } set { guidFinalGateway = value; } }
        public string ClientWorkstation { get { return clientWorkStation; } set { clientWorkStation = value; } }
        public int IdUser { get { return idUser; } set { idUser = value; } }
        public string NumberSender { get { return numberSender; } set { numberSender = value; } }
        public string NumberReceiver { get { return numberReceiver; } set { numberReceiver = value; } }
        public string MailSender { get { return mailSender; } set { mailSender = value; } }
        public string MailReceiver { get { return mailReceiver; } set { mailReceiver = value; } }
        public DateTime TimestampStartOperation { get { return timestampStartOperation; } set { timestampStartOperation = value; } }
        public DateTime TimestampEndOperation { get { return timestampEndOperation; } set { timestampEndOperation = value; } }
        public string Text1 { get { return text1; } set { text1 = value; } }
        public string Text2 { get { return text2; } set { text2 = value; } }
        public BIG.Static.Enum.Communications_Result Result { get { return result; } set { result = value; } }
        /// <summary>
        /// UserNameUser has no previous_ copy, is not listed in the trace notes and is never
        /// written by SaveChanges; the USERNAME column always comes from the CurrentUsernameEdit
        /// argument.
        /// </summary>
        public string UserNameUser { get { return userNameuser; } set { userNameuser = value; } }
        #endregion

        #region "private members"
        /// <summary>
        /// These defaults reach the SQL unchanged when nothing is assigned: an unset object writes
        /// ID_USER = -1, "" into the text columns and DateTime.MinValue through
        /// Conversion.DateTimeToSQL.
        /// </summary>
        private BIG.Static.Enum.Communications_Kind kind = Enum.Communications_Kind.NotSet;
        private string guidFinalGateway = "";
        private string clientWorkStation = "";
        private int idUser = -1;
        private string numberSender = "";
        private string numberReceiver = "";
        private string mailSender = "";
        private string mailReceiver = "";
        private DateTime timestampStartOperation = System.DateTime.MinValue;
        private DateTime timestampEndOperation = System.DateTime.MinValue;
        private string text1 = "";
        private string text2 = "";
        private string userNameuser = "";
        #endregion

        #region "private members previous values"
        /// <summary>
        /// The snapshot taken by the last UpdatePreviousValues call. It starts out equal to the
        /// field defaults (inOut and result both at zero), so a new object reports no differences
        /// until a field is changed.
        /// </summary>
        private Enum.Communications_Kind previous_kind = Enum.Communications_Kind.NotSet;
        private BIG.Static.Enum.Communications_InOut previous_inOut;
        private string previous_guidFinalGateway = "";
        private string previous_clientWorkStation = "";
        private int previous_idUser = -1;
        private string previous_numberSender = "";
        private string previous_numberReceiver = "";
        private string previous_mailSender = "";
        private string previous_mailReceiver = "";
        private DateTime previous_timestampStartOperation = System.DateTime.MinValue;
        private DateTime previous_timestampEndOperation = System.DateTime.MinValue;
        private string previous_text1 = "";
        private string previous_text2 = "";
        private BIG.Static.Enum.Communications_Result previous_result;
        #endregion

        /// <summary>
        /// Each constructor only forwards its arguments to the base class and sets nothing in this
        /// class.
        /// </summary>
        public BIGCommunicationsDB() : base()
        {
        }

        public BIGCommunicationsDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        public BIGCommunicationsDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #region "Private methods"
        /// <summary>
        /// Copies the 14 tracked fields into their previous_ copies. Afterwards
        /// GetSaveChangesTraceNotes() returns "" until some field changes again. The method is
        /// public, so outside code can also reset the baseline.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_kind = kind;
            previous_inOut = inOut;
            previous_clientWorkStation = clientWorkStation;
            previous_guidFinalGateway = guidFinalGateway;
            previous_idUser = idUser;
            previous_numberSender = numberSender;
            previous_numberReceiver = numberReceiver;
            previous_mailSender = mailSender;
            previous_mailReceiver = mailReceiver;
            previous_timestampStartOperation = timestampStartOperation;
            previous_timestampEndOperation = timestampEndOperation;
            previous_text1 = text1;
            previous_text2 = text2;
            previous_result = result;
        }

        /// <summary>
        /// SaveChanges uses this form, which reports changed fields only. When it returns an empty
        /// string, SaveChanges skips the UPDATE entirely.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Adds one entry per field through AddDifferenceToTraceNote. When bTraceAll is true, all
        /// 14 fields are added whether or not they changed, which is what the insert and delete
        /// traces use. Example: if only text1 went from "" to "x", only the text1 entry is added,
        /// the note is non-empty and SaveChanges runs the update.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";

            try
            {
                if (bTraceAll || (previous_kind != kind)) { AddDifferenceToTraceNote("kind", previous_kind, kind, ref notes); }
                if (bTraceAll || (previous_inOut != inOut)) { AddDifferenceToTraceNote("inOut", previous_inOut, inOut, ref notes); }
                if (bTraceAll || (previous_guidFinalGateway != guidFinalGateway)) { AddDifferenceToTraceNote("guidfinalgateway", previous_guidFinalGateway, guidFinalGateway, ref notes); }
                if (bTraceAll || (previous_clientWorkStation != clientWorkStation)) { AddDifferenceToTraceNote("clientworkstation", previous_clientWorkStation, clientWorkStation, ref notes); }
                if (bTraceAll || (previous_idUser != idUser)) { AddDifferenceToTraceNote("iduser", previous_idUser, idUser, ref notes); }
                if (bTraceAll || (previous_numberSender != numberSender)) { AddDifferenceToTraceNote("number_sender", previous_numberSender, numberSender, ref notes); }
                if (bTraceAll || (previous_numberReceiver != numberReceiver)) { AddDifferenceToTraceNote("number_receiver", previous_numberReceiver, numberReceiver, ref notes); }
                if (bTraceAll || (previous_mailSender != mailSender)) { AddDifferenceToTraceNote("mail_sender", previous_mailSender, mailSender, ref notes); }
                if (bTraceAll || (previous_mailReceiver != mailReceiver)) { AddDifferenceToTraceNote("mail_receiver", previous_mailReceiver, mailReceiver, ref notes); }
                if (bTraceAll || (previous_timestampStartOperation != timestampStartOperation)) { AddDifferenceToTraceNote("timestampStartOperation", previous_timestampStartOperation, timestampStartOperation, ref notes); }
                if (bTraceAll || (previous_timestampEndOperation != timestampEndOperation)) { AddDifferenceToTraceNote("timestampEndOperation", previous_timestampEndOperation, timestampEndOperation, ref notes); }
                if (bTraceAll || (previous_text1 != text1)) { AddDifferenceToTraceNote("text1", previous_text1, text1, ref notes); }
                if (bTraceAll || (previous_text2 != text2)) { AddDifferenceToTraceNote("text2", previous_text2, text2, ref notes); }
                if (bTraceAll || (previous_result != result)) { AddDifferenceToTraceNote("result", previous_result, result, ref notes); }
            }
            catch (Exception ex)
            {
                // Any exception is logged with code 99 and then swallowed, and whatever was
                // collected so far is returned. A partial or empty note can therefore lead
                // SaveChanges to treat the object as unchanged.
                if (!(bigLogger == null))
                {
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }

            return notes;
        }

        /// <summary>
        /// Sets the trace classification used by every trace this class writes.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Enum.BlackBox.Area.DatabaseManager;
            traceSection = Enum.BlackBox.Section.DBB_Communications;
            traceCategory = Enum.BlackBox.Category.NotUsed;
            traceSubCategory = Enum.BlackBox.SubCategory.NotUsed;
            fj = "BIGCommunicationsDB";
        }

        protected override string GetTraceKeywords()
        {
            // Joins three fields with "|". For example, sender "100", receiver "200" and Text1
            // "hi" give "100|200|hi", and empty fields still leave their separators, as in "||".
            return numberSender + "|" + numberReceiver + "|" + Text1;
        }
        #endregion

        #region "Public methods"
        /// <summary>
        /// Returns true after an insert, after an update that matched at least one row, or when
        /// nothing changed. On any exception it returns false and sets ExceptionMessage.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bSaveChanges = false;
            // A new connection is made for each call and is closed in the finally block on every
            // path.
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand auxSqlCommand = new SqlCommand();
                auxSqlCommand.Connection = conn;
                auxSqlCommand.CommandType = System.Data.CommandType.Text;
                // The string fields are bound as parameters, with null mapped to "". Enums, idUser
                // and timestamps are concatenated into the SQL text. All parameters are added
                // before the insert or update branch is chosen because both statements use the
                // same names.
                auxSqlCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                auxSqlCommand.Parameters.AddWithValue("@GUID_FINAL_GATEWAY", guidFinalGateway ?? "");
                auxSqlCommand.Parameters.AddWithValue("@CLIENT_WORKSTATION", clientWorkStation ?? "");
                auxSqlCommand.Parameters.AddWithValue("@NUMBER_SENDER", numberSender ?? "");
                auxSqlCommand.Parameters.AddWithValue("@NUMBER_RECEIVER", numberReceiver ?? "");
                auxSqlCommand.Parameters.AddWithValue("@MAIL_SENDER", mailSender ?? "");
                auxSqlCommand.Parameters.AddWithValue("@MAIL_RECEIVER", mailReceiver ?? "");
                auxSqlCommand.Parameters.AddWithValue("@TEXT1", text1 ?? "");
                auxSqlCommand.Parameters.AddWithValue("@TEXT2", text2 ?? "");

                // Opening happens inside the try block, so a failed connection comes back as false
                // with the error in ExceptionMessage.
                conn.Open();

                // -1 selects the insert path; any other value selects the update path.
                if (fi == -1)
                {
                    // new record
                    auxSqlCommand.CommandText = "SET NOCOUNT ON; INSERT INTO [LOG_COMMUNICATIONS] (COMMUNICATION_KIND,IN_OUT,[GUID_FINAL_GATEWAY],[CLIENT_WORKSTATION],[ID_USER], " +
                                                "[NUMBER_SENDER],[NUMBER_RECEIVER],[MAIL_SENDER],[MAIL_RECEIVER], TIMESTAMP_START_OPERATION,TIMESTAMP_END_OPERATION,[TEXT1],[TEXT2],RESULT,USERNAME,TIMESTAMP) values (" +

                                                ((int)kind).ToString() + "," +
                                                ((int)inOut).ToString() + "," +
                                                "@GUID_FINAL_GATEWAY," +
                                                "@CLIENT_WORKSTATION," +
                                                idUser.ToString() + "," +
                                                "@NUMBER_SENDER," +
                                                "@NUMBER_RECEIVER," +
                                                "@MAIL_SENDER," +
                                                "@MAIL_RECEIVER," +
                                                Conversion.DateTimeToSQL(timestampStartOperation) + "," +
                                                Conversion.DateTimeToSQL(timestampEndOperation) + "," +
                                                "@TEXT1," +
                                                "@TEXT2," +
                                                "'" + Convert.ToString((int)result) + "'," +
                                                "@USERNAME," +
                                                "GETDATE());SELECT SCOPE_IDENTITY() AS ANAID;";

                    // ExecuteScalar returns the first column of the first row, which is the
                    // SCOPE_IDENTITY value selected after the INSERT. Storing it in fi makes the
                    // next SaveChanges on this object take the update path. RESULT is written as
                    // the enum's number in quotes, such as '2', and TIMESTAMP comes from the
                    // server's GETDATE().
                    fi = Convert.ToInt32(auxSqlCommand.ExecuteScalar());

                    // The insert trace passes bTraceAll = true, so the note lists every field
                    // after the new ID.
                    if (traceActive) { SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.NewDataRecord, auxSqlCommand.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true)); }
                    bSaveChanges = true;
                }
                else
                {
                    // existing record
                    string aux_will_update = GetSaveChangesTraceNotes();
                    // A non-empty note means at least one tracked field differs from its snapshot.
                    // The UPDATE then rewrites all columns, including the ones that did not
                    // change.
                    if (aux_will_update.Length > 0)
                    {
                        auxSqlCommand.CommandText = "UPDATE [LOG_COMMUNICATIONS] SET " +
                            "COMMUNICATION_KIND = " + ((int)kind).ToString() + "," +
                            "IN_OUT = " + ((int)inOut).ToString() + "," +
                            "GUID_FINAL_GATEWAY = @GUID_FINAL_GATEWAY," +
                            "CLIENT_WORKSTATION = @CLIENT_WORKSTATION," +
                            "ID_USER = " + idUser.ToString() + "," +
                            "NUMBER_SENDER = @NUMBER_SENDER," +
                            "NUMBER_RECEIVER = @NUMBER_RECEIVER," +
                            "MAIL_SENDER = @MAIL_SENDER," +
                            "MAIL_RECEIVER = @MAIL_RECEIVER," +
                            "TIMESTAMP_START_OPERATION = " + Conversion.DateTimeToSQL(timestampStartOperation) + "," +
                            "TIMESTAMP_END_OPERATION = " + Conversion.DateTimeToSQL(timestampEndOperation) + "," +
                            "TEXT1 = @TEXT1," +
                            "TEXT2 = @TEXT2," +
                            "RESULT = '" + Convert.ToString((int)result) + "'," +
                            "USERNAME = @USERNAME, " +
                            "[TIMESTAMP] = GETDATE() " +
                            " WHERE ID=" + ID.ToString();

                        // Logs the full statement text at level 1 before it runs.
                        bigLogger.Log(1, "query -> " + auxSqlCommand.CommandText);
                        // True only if the WHERE clause matched at least one row; a match of zero
                        // rows gives false without an exception.
                        bSaveChanges = (auxSqlCommand.ExecuteNonQuery() > 0);

                        if (traceActive) { SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.DataUpdated, auxSqlCommand.CommandText, aux_will_update); }
                        if (bSaveChanges){ bSaveChanges = true; }
                    }
                    else
                    {
                        // With no tracked change, the save counts as a success and no statement
                        // runs, although the connection has already been opened.
                        bSaveChanges = true;
                    }
                }

                // This runs after both paths, including an update that matched zero rows, so
                // afterwards the snapshot equals the current fields. It is skipped only when an
                // exception jumps to the catch block.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (!(bigLogger == null))
                {
                    bigLogger.Log(99, GetType().Name, "SaveChanges", ex.Message);
                }
                // The snapshot is left as it was here, because UpdatePreviousValues comes after
                // the failing step inside the try block.
                ExceptionMessage = ex.Message;
                bSaveChanges = false;
            }
            finally
            {
                // conn is created before the try block and so is never null here; the state check
                // only avoids closing a connection that was never opened.
                if ((conn != null) && (conn.State != System.Data.ConnectionState.Closed))
                {
                    conn.Close();
                }
            }

            return bSaveChanges;
        }

        /// <summary>
        /// The ID is concatenated into the DELETE. The row count from ExecuteNonQuery is ignored,
        /// so the method returns true even when no row matched.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bDelete = false;
            SqlConnection conn = new SqlConnection();

            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand auxSqlCommand = new SqlCommand();
                auxSqlCommand.Connection = conn;
                auxSqlCommand.CommandType = System.Data.CommandType.Text;

                conn.Open();

                auxSqlCommand.CommandText = "DELETE FROM [LOG_COMMUNICATIONS] WHERE ID=" + fi.ToString();
                auxSqlCommand.ExecuteNonQuery();

                // The trace is written before fi is reset so that the note still carries the ID of
                // the removed row along with all field values.
                if (traceActive) { SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.DataRemovedFromDB, auxSqlCommand.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true)); }

                // With fi back at -1, a later SaveChanges on the same object inserts its fields as
                // a new row.
                fi = -1;
                bDelete = true;
            }
            catch (Exception ex)
            {
                if (!(bigLogger == null))
                {
                    bigLogger.Log(99, GetType().Name, "Delete", ex.Message);
                }
                // On failure fi keeps its value, so Delete or SaveChanges can be called again
                // against the same row.
                bDelete = false;
            }
            finally
            {
                if ((conn != null) && (conn.State != System.Data.ConnectionState.Closed))
                {
                    conn.Close();
                }
            }

            return bDelete;
        }
        #endregion
    }
}

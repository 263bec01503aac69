/*
 * Holds one translation record as six text fields and mirrors each in a previous_ field that
 * UpdatePreviousValues refreshes after a save. SaveChanges inserts when fi is -1, binding every
 * text value as a parameter and taking the new identity back from the same batch; otherwise it
 * asks GetSaveChangesTraceNotes for the differences and runs an UPDATE only if there are any.
 * Delete removes the row by fi and resets fi to -1. Each command runs on a connection opened and
 * closed within the call, and failures are logged through bigLogger when it is set.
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
    /// Data-access object for one TRANSLATION row, holding an identifier with its text in five
    /// languages; an fi of -1 means not inserted yet.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGTranslationDB : BIGAbstractClassDB, IBIGTranslationDB
    {
        /// <summary>
        /// Identify is also the value GetTraceKeywords returns.
        /// </summary>
        public String Identify
        {
            get
            {
                return this.identify;
            }

            set
            {
                this.identify = value;
            }
        }

        /// <summary>
        /// The language strings are stored exactly as assigned; nulls become empty strings only
        /// when bound in SaveChanges.
        /// </summary>
        public String ItString
        {
            get
            {
                return this.itString;
            }

            set
            {
                this.itString = value;
            }
        }

        public String EnString
        {
            get
            {
                return this.enString;
            }

            set
            {
                this.enString = value;
            }
        }

        public String FrString
        {
            get
            {
                return this.frString;
            }

            set
            {
                this.frString = value;
            }
        }

        public String EsString
        {
            get
            {
                return this.esString;
            }

            set
            {
                this.esString = value;
            }
        }

        public String DeString
        {
            get
            {
                return this.deString;
            }

            set
            {
                this.deString = value;
            }
        }

        /// <summary>
        /// Starting every field at an empty string means a new object inserts empty text rather
        /// than NULL.
        /// </summary>
        private String identify = "";
        private String itString = "";
        private String enString = "";
        private String frString = "";
        private String esString = "";
        private String deString = "";

        /// <summary>
        /// Defaults match the fields, so before any assignment the object shows no differences.
        /// </summary>
        private String previous_identify = "";
        private String previous_itString = "";
        private String previous_enString = "";
        private String previous_frString = "";
        private String previous_esString = "";
        private String previous_deString = "";

        public BIGTranslationDB()
        {
        }

        public BIGTranslationDB(String DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// The logger arrives by ref through the base class; the catch blocks below use it only
        /// when it is not null.
        /// </summary>
        public BIGTranslationDB(ref Logger BIGLogger, String DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Call after each successful save or load; otherwise the next save sees old differences
        /// again or misses new ones.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // All six compared fields are copied, keeping this list in step with the comparisons
            // in GetSaveChangesTraceNotes.
            this.previous_identify = this.identify;
            this.previous_itString = this.itString;
            this.previous_enString = this.enString;
            this.previous_frString = this.frString;
            this.previous_esString = this.esString;
            this.previous_deString = this.deString;
        }

        /// <summary>
        /// Lists only the changed fields; unlike the other classes there is no trace-all variant,
        /// so the insert and delete traces carry only the record id.
        /// </summary>
        protected override String GetSaveChangesTraceNotes()
        {
            // There is no try/catch here, so an error while building the notes reaches the catch
            // in SaveChanges and fails the save.
            var strRes = "";

            // String != is an ordinal comparison, so a case-only change such as "menu" to "Menu"
            // counts as a difference and triggers an update.
            if (this.previous_identify != this.identify)
            {
                this.AddDifferenceToTraceNote("identify", this.previous_identify, this.identify, ref strRes);
            }

            if (this.previous_itString != this.itString)
            {
                this.AddDifferenceToTraceNote("itString", this.previous_itString, this.itString, ref strRes);
            }

            if (this.previous_enString != this.enString)
            {
                this.AddDifferenceToTraceNote("enString", this.previous_enString, this.enString, ref strRes);
            }

            if (this.previous_frString != this.frString)
            {
                this.AddDifferenceToTraceNote("frString", this.previous_frString, this.frString, ref strRes);
            }

            if (this.previous_esString != this.esString)
            {
                this.AddDifferenceToTraceNote("esString", this.previous_esString, this.esString, ref strRes);
            }

            // Example: changing only deString adds one entry, the notes become non-empty, and
            // SaveChanges sends the full UPDATE with all six values.
            if (this.previous_deString != this.deString)
            {
                this.AddDifferenceToTraceNote("deString", this.previous_deString, this.deString, ref strRes);
            }

            return strRes;
        }

        protected override void SetTraceDetails()
        {
            this.traceArea = Enum.BlackBox.Area.CONSOLE_WEB;
            this.traceSection = Enum.BlackBox.Section.BIG_DICTIONARY;
            this.traceCategory = Enum.BlackBox.Category.DICTIONARY_DB;
            this.traceSubCategory = Enum.BlackBox.SubCategory.UNCLASSIFIED;
            this.fj = "BIGTranslationDB";
        }

        protected override String GetTraceKeywords()
        {
            return this.identify;
        }

        /// <summary>
        /// Returns true after an insert, after an update that affected a row, or when no field
        /// changed; exceptions are logged, copied to ExceptionMessage and returned as false.
        /// </summary>
        public override bool SaveChanges(String CurrentUsernameEdit, out String ExceptionMessage)
        {
            var bRes = false;
            var myConnection = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                // The connection string is an inherited field; it is set and opened inside the
                // try, so a bad string is reported like any other failure.
                myConnection.ConnectionString = this.connectionString;
                var myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                myConnection.Open();

                // The fi check chooses between insert and update; after a successful insert fi
                // holds the new id, so the next save on this object updates instead.
                if (this.fi == -1)
                {
                    // SET NOCOUNT ON lets ExecuteScalar return the SCOPE_IDENTITY value, which
                    // becomes fi.
                    myCommand.CommandText = "SET NOCOUNT ON; INSERT INTO TRANSLATION " +
                                                "(IDENTIFY,IT_STRING,EN_STRING,FR_STRING,ES_STRING,DE_STRING, USERNAME, TIMESTAMP) values " +
                                            "(" +
                                                "@IDENTIFY" +
                                                ",@IT_STRING" +
                                                ",@EN_STRING" +
                                                ",@FR_STRING" +
                                                ",@ES_STRING" +
                                                ",@DE_STRING, @USERNAME, GETDATE());" +
                                                "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Each value is bound by name, so text containing quotes goes in unchanged.
                    myCommand.Parameters.AddWithValue("@IDENTIFY", this.identify ?? "");
                    myCommand.Parameters.AddWithValue("@IT_STRING", this.itString ?? "");
                    myCommand.Parameters.AddWithValue("@EN_STRING", this.enString ?? "");
                    myCommand.Parameters.AddWithValue("@FR_STRING", this.frString ?? "");
                    myCommand.Parameters.AddWithValue("@ES_STRING", this.esString ?? "");
                    myCommand.Parameters.AddWithValue("@DE_STRING", this.deString ?? "");
                    myCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                    // Convert.ToInt32 turns the decimal SCOPE_IDENTITY result into the int id.
                    this.fi = Convert.ToInt32(myCommand.ExecuteScalar());

                    // Tracing happens after fi is assigned, so the note can name the new id.
                    if (this.traceActive)
                    {
                        this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.INSERT, myCommand.CommandText, "New record ID = " + this.fi.ToString());
                    }

                    // TIMESTAMP is set by the server but not read back into this object on insert.
                    bRes = true;
                }
                else
                {
                    var someNotes = this.GetSaveChangesTraceNotes();
                    // The UPDATE runs only when some field differs from its previous value; with
                    // no differences the save counts as successful without touching the database.
                    if (someNotes.Length > 0)
                    {
                        // This update also refreshes USERNAME and TIMESTAMP, which the Telegram
                        // user update does not.
                        myCommand.CommandText = "UPDATE " +
                                                    "TRANSLATION " +
                                                "SET " +
                                                    "IDENTIFY = @IDENTIFY" +
                                                    ",IT_STRING = @IT_STRING" +
                                                    ",EN_STRING = @EN_STRING" +
                                                    ",FR_STRING = @FR_STRING" +
                                                    ",ES_STRING = @ES_STRING" +
                                                    ",DE_STRING = @DE_STRING, USERNAME=@USERNAME, TIMESTAMP = GETDATE() " +
                                                " WHERE ID=" + this.ID.ToString();
                        // The same parameters as the insert are added, including @USERNAME, which
                        // this UPDATE writes.
                        myCommand.Parameters.AddWithValue("@IDENTIFY", this.identify ?? "");
                        myCommand.Parameters.AddWithValue("@IT_STRING", this.itString ?? "");
                        myCommand.Parameters.AddWithValue("@EN_STRING", this.enString ?? "");
                        myCommand.Parameters.AddWithValue("@FR_STRING", this.frString ?? "");
                        myCommand.Parameters.AddWithValue("@ES_STRING", this.esString ?? "");
                        myCommand.Parameters.AddWithValue("@DE_STRING", this.deString ?? "");
                        myCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                        // A count of zero, for an ID that matches no row, makes the result false
                        // without raising an exception.
                        bRes = myCommand.ExecuteNonQuery() > 0;

                        // someNotes comes from the values compared before the command ran.
                        if (this.traceActive)
                        {
                            this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.UPDATE, myCommand.CommandText, someNotes);
                        }

                        if (bRes)
                        {
                            bRes = true;
                        }
                    }
                    else
                    {
                        // Nothing differs, so no command is executed and the call still counts as
                        // successful.
                        bRes = true;
                    }
                }

                // Runs only after the save succeeds, so a failed save keeps the differences for
                // the next attempt.
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                }

                // Only the message is handed back; the exception itself is not rethrown.
                ExceptionMessage = ex.Message;

                bRes = false;
            }
            finally
            {
                // Closing in finally releases the connection whether the save succeeded or failed.
                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return bRes;
        }

        /// <summary>
        /// Returns true once the DELETE has executed, without checking how many rows it removed;
        /// any exception is logged and returns false.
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

                // Deletes by fi and then sets fi to -1, so the same object would insert a new row
                // on a later save.
                myCommand.CommandText = "DELETE FROM TRANSLATION WHERE ID=" + this.fi.ToString();
                // The affected row count is discarded, so deleting an id that no longer exists
                // still ends with success.
                myCommand.ExecuteNonQuery();

                if (this.traceActive)
                {
                    // The note names only the removed id; field values are not recorded in this
                    // trace.
                    this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.DELETE, myCommand.CommandText, "Removed record ID = " + this.fi.ToString());
                }

                this.fi = -1;
                bRes = true;
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);
                }
                // On failure fi is left unchanged, so the object still points at the same row and
                // the delete can be retried.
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

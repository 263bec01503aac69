/*
 * Keeps one TELEGRAM_USERS record in memory and writes it back with SQL Server commands. Each
 * stored field has a previous_ copy that UpdatePreviousValues refreshes, and
 * GetSaveChangesTraceNotes compares the two sets; SaveChanges treats a non-empty result as the
 * signal that an UPDATE is needed. SaveChanges inserts when fi is -1 and takes the new identity
 * back from the same batch, while Delete removes the row by fi and sets it back to -1. Each
 * database method opens its own connection, logs failures through bigLogger when one is set, and
 * closes the connection in finally. Callers must refresh the previous values after loading, or the
 * first save will treat every loaded field as changed.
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
    /// Data-access object for one TELEGRAM_USERS row; an fi of -1 means the row has not been
    /// inserted yet.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGTelegramUsersDB : BIGAbstractClassDB, IBIGTelegramUsersDB
    {
        /// <summary>
        /// Stored as given, with no conversion on set; a null survives here and becomes an empty
        /// string only when it is bound as a parameter in SaveChanges.
        /// </summary>
        public String Instanceguid
        {
            get
            {
                return this.instanceguid;
            }

            set
            {
                this.instanceguid = value;
            }
        }

        public String Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public String Surname
        {
            get
            {
                return this.surname;
            }

            set
            {
                this.surname = value;
            }
        }

        /// <summary>
        /// Unlike the text fields, the chat id is written into the SQL text directly rather than
        /// bound as a parameter.
        /// </summary>
        public Int64 Chatid
        {
            get
            {
                return this.chatid;
            }

            set
            {
                this.chatid = value;
            }
        }

        public String TelegramName
        {
            get
            {
                return this.telegramName;
            }

            set
            {
                this.telegramName = value;
            }
        }

        public String PhoneNumber
        {
            get
            {
                return this.phoneNumber;
            }

            set
            {
                this.phoneNumber = value;
            }
        }

        /// <summary>
        /// SaveChanges writes the status as its integer enum value, so renumbering
        /// TelegramUserStatus changes what is stored.
        /// </summary>
        public Enum.TelegramUserStatus Status
        {
            get
            {
                return this.status;
            }

            set
            {
                this.status = value;
            }
        }

        /// <summary>
        /// Assigning this only changes the object: the insert uses the server's GETDATE() for
        /// FIRST_ACCESS and the update does not write it at all.
        /// </summary>
        public DateTime FirstAccess
        {
            get
            {
                return this.firstAccess;
            }

            set
            {
                this.firstAccess = value;
            }
        }



        /// <summary>
        /// Text fields start as empty strings rather than null, so a new object can be compared and
        /// saved without null checks.
        /// </summary>
        private String instanceguid = "";
        private String name = "";
        private String surname = "";
        /// <summary>
        /// A chat id of -1 is the default before one has been assigned.
        /// </summary>
        private Int64 chatid = -1;
        private String telegramName = "";
        private String phoneNumber = "";
        private Enum.TelegramUserStatus status = Enum.TelegramUserStatus.Waiting;
        /// <summary>
        /// FirstAccess has no previous-value copy, so changing it never appears in the trace and
        /// never triggers an update on its own.
        /// </summary>
        private DateTime firstAccess = DateTime.MinValue;
        /// <summary>
        /// The previous values start equal to the field defaults, so a freshly built object reports
        /// no changes until a property is assigned.
        /// </summary>
        private String previous_instanceguid = "";
        private String previous_name = "";
        private String previous_surname = "";
        private Int64 previous_chatid = -1;
        private String previous_telegramName = "";
        private String previous_phoneNumber = "";
        private Enum.TelegramUserStatus previous_status = Enum.TelegramUserStatus.Waiting;

        

        public BIGTelegramUsersDB()
        {
        }

        public BIGTelegramUsersDB(String DBConnectionString, bool TraceActive)
            : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// The logger is passed by ref to the base class; the catch blocks below log only when
        /// bigLogger is not null.
        /// </summary>
        public BIGTelegramUsersDB(ref Logger BIGLogger, String DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Must run after each successful save or load so that change detection compares against
        /// what is stored.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Copies every field that GetSaveChangesTraceNotes compares; FirstAccess is absent
            // from both lists.
            this.previous_instanceguid = this.instanceguid;
            this.previous_name = this.name;
            this.previous_surname = this.surname;
            this.previous_chatid = this.chatid;
            this.previous_telegramName = this.telegramName;
            this.previous_phoneNumber = this.phoneNumber;
            this.previous_status = this.status;
        }

        protected override String GetSaveChangesTraceNotes()
        {
            return this.GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// With bTraceAll, every field is listed for the insert and delete traces; otherwise only
        /// the changed ones are, and an empty string means nothing to update.
        /// </summary>
        protected String GetSaveChangesTraceNotes(bool bTraceAll)
        {
            // Each changed field is appended through AddDifferenceToTraceNote, so entries appear
            // in the order of the checks below.
            var strRes = "";

            try
            {
                // String != is an ordinal comparison, so a change of letter case alone counts as a
                // difference.
                if (bTraceAll || this.previous_instanceguid != this.instanceguid)
                {
                    this.AddDifferenceToTraceNote("instanceguid", this.previous_instanceguid, this.instanceguid, ref strRes);
                }

                if (bTraceAll || this.previous_name != this.name)
                {
                    this.AddDifferenceToTraceNote("name", this.previous_name, this.name, ref strRes);
                }

                if (bTraceAll || this.previous_surname != this.surname)
                {
                    this.AddDifferenceToTraceNote("surname", this.previous_surname, this.surname, ref strRes);
                }

                // Example: previous_chatid -1 and chatid 12345 add a chatid entry, which alone
                // makes the notes non-empty and the UPDATE run.
                if (bTraceAll || this.previous_chatid != this.chatid)
                {
                    this.AddDifferenceToTraceNote("chatid", this.previous_chatid, this.chatid, ref strRes);
                }

                if (bTraceAll || this.previous_telegramName != this.telegramName)
                {
                    this.AddDifferenceToTraceNote("telegramName", this.previous_telegramName, this.telegramName, ref strRes);
                }

                if (bTraceAll || this.previous_phoneNumber != this.phoneNumber)
                {
                    this.AddDifferenceToTraceNote("phoneNumber", this.previous_phoneNumber, this.phoneNumber, ref strRes);
                }

                if (bTraceAll || this.previous_status != this.status)
                {
                    this.AddDifferenceToTraceNote("status", this.previous_status, this.status, ref strRes);
                }
            }
            catch (Exception ex)
            {
                // An error while building the notes is logged and the partial string is returned,
                // so SaveChanges may still see a non-empty result.
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }

            return strRes;
        }

        protected override void SetTraceDetails()
        {
            this.traceArea = Enum.BlackBox.Area.CONSOLE_WEB;
            this.traceSection = Enum.BlackBox.Section.BIGHIDTORICO;
            this.traceCategory = Enum.BlackBox.Category.BIG_OTHERS;
            this.traceSubCategory = Enum.BlackBox.SubCategory.UNCLASSIFIED;
            this.fj = "TELEGRAM_USERS";
        }

        /// <summary>
        /// Only the Telegram name is returned; the name, surname and phone number are not part of
        /// the keywords.
        /// </summary>
        protected override String GetTraceKeywords()
        {
            return this.telegramName;
        }

        /// <summary>
        /// Returns true after an insert, after an update that touched at least one row, or when
        /// nothing changed; any exception is logged, copied to ExceptionMessage and turned into
        /// false.
        /// </summary>
        public override bool SaveChanges(String CurrentUsernameEdit, out String ExceptionMessage)
        {
            var bRes = false;
            var myConnection = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                // A new connection is opened on every call, so nothing is held open between saves.
                myConnection.ConnectionString = this.connectionString;
                var myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                myConnection.Open();

                if (this.fi == -1)
                {
                    // FIRST_ACCESS and TIMESTAMP are both set from the server clock at insert. The
                    // chat id goes into the SQL as a quoted literal, so the server converts it
                    // from text.
                    myCommand.CommandText = "SET NOCOUNT ON; INSERT INTO TELEGRAM_USERS " +
                                                "(INSTANCEGUID,NAME,SURNAME,CHATID,TELEGRAM_NAME,PHONE_NUMBER,STATUS,USERNAME, TIMESTAMP, FIRST_ACCESS) values " +
                                            "(" +
                                                "@INSTANCEGUID" +
                                                ",@NAME" +
                                                ",@SURNAME" +
                                                ",'" + this.chatid.ToString() + "'" +
                                                ",@TELEGRAM_NAME" +
                                                ",@PHONE_NUMBER" +
                                                "," + ((int)this.status).ToString() + "" +
                                                ", @USERNAME, GETDATE(), GETDATE());" +
                                                "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Null text fields are bound as empty strings, so these parameters never send
                    // NULL to the row.
                    myCommand.Parameters.AddWithValue("@INSTANCEGUID", this.instanceguid ?? "");
                    myCommand.Parameters.AddWithValue("@NAME", this.name ?? "");
                    myCommand.Parameters.AddWithValue("@SURNAME", this.surname ?? "");
                    myCommand.Parameters.AddWithValue("@TELEGRAM_NAME", this.telegramName ?? "");
                    myCommand.Parameters.AddWithValue("@PHONE_NUMBER", this.phoneNumber ?? "");
                    myCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");

                    // SET NOCOUNT ON makes the identity from SCOPE_IDENTITY the scalar result that
                    // becomes fi.
                    this.fi = Convert.ToInt32(myCommand.ExecuteScalar());

                    // Tracing happens after fi is assigned, so the note can include the new record
                    // id.
                    if (this.traceActive)
                    {
                        this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.INSERT, myCommand.CommandText, "New record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    }

                    // The insert path does not read TIMESTAMP or FIRST_ACCESS back, so those
                    // server-set values are not reflected in this object.
                    bRes = true;
                }
                else
                {
                    var someNotes = this.GetSaveChangesTraceNotes();
                    // The UPDATE is skipped entirely when none of the traced fields differ from
                    // their previous values.
                    if (someNotes.Length > 0)
                    {
                        // This update leaves USERNAME, TIMESTAMP and FIRST_ACCESS as they are,
                        // unlike the insert.
                        myCommand.CommandText = "UPDATE " +
                                                    "TELEGRAM_USERS " +
                                                "SET " +
                                                    "INSTANCEGUID = @INSTANCEGUID" +
                                                    ",NAME = @NAME" +
                                                    ",SURNAME = @SURNAME" +
                                                    ",CHATID = " + this.chatid.ToString() + "" +
                                                    ",TELEGRAM_NAME = @TELEGRAM_NAME" +
                                                    ",PHONE_NUMBER = @PHONE_NUMBER" +
                                                    ",STATUS = " + ((int)this.status).ToString() + " " +
                                                " WHERE ID=" + this.ID.ToString();
                        // No @USERNAME parameter is added because this UPDATE text does not
                        // reference one.
                        myCommand.Parameters.AddWithValue("@INSTANCEGUID", this.instanceguid ?? "");
                        myCommand.Parameters.AddWithValue("@NAME", this.name ?? "");
                        myCommand.Parameters.AddWithValue("@SURNAME", this.surname ?? "");
                        myCommand.Parameters.AddWithValue("@TELEGRAM_NAME", this.telegramName ?? "");
                        myCommand.Parameters.AddWithValue("@PHONE_NUMBER", this.phoneNumber ?? "");
                        // ExecuteNonQuery returns the affected row count, so an ID that matches no
                        // row gives false without an exception.
                        bRes = myCommand.ExecuteNonQuery() > 0;

                        // The update trace carries only the differing fields collected before the
                        // command ran.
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
                        // With no differences no command is executed, and the save still reports
                        // success.
                        bRes = true;
                    }
                }

                // Runs only on success, so after a failed save the next attempt still sees the
                // same differences.
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                {
                    this.bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                }
                // The caller receives only the exception message; the exception itself is not
                // rethrown.
                ExceptionMessage = ex.Message;
                bRes = false;
            }
            finally
            {
                // The connection is opened inside the try, so closing it here covers both success
                // and failure.
                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                {
                    myConnection.Close();
                }
            }

            return bRes;
        }

        /// <summary>
        /// Only the TELEGRAM_USERS row is deleted here; fi is reset to -1 afterwards, so a later
        /// save inserts it again.
        /// </summary>
        public override bool Delete(String CurrentUsernameEdit)
        {
            // Returns true once the DELETE has run, even if no row had that ID, because the
            // affected count is not checked.
            var bRes = false;
            var myConnection = new SqlConnection();
            try
            {
                myConnection.ConnectionString = this.connectionString;
                // A fresh command carries the single DELETE, with no parameters because fi is a
                // number placed into the text.
                var myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                myCommand.CommandText = "DELETE FROM TELEGRAM_USERS WHERE ID=" + this.fi.ToString();
                myCommand.ExecuteNonQuery();

                if (this.traceActive)
                {
                    // The trace-all variant is used so the note records every field value this
                    // object held for the removed row.
                    this.SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.DELETE, myCommand.CommandText, "Removed record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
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
                // On failure fi keeps its value, so the object still refers to the same row and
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

/*
 * Maps one GATEWAYS_RELATIONS row, which links a master gateway id to a final gateway id together
 * with host, port, cryptography flag, key, username and timestamp. Persistence follows the same
 * pattern as the settings class. A snapshot of previous values feeds a diff; a non-empty diff
 * triggers an UPDATE and also becomes the trace note; fi at -1 selects an INSERT, whose identity
 * then becomes fi. The crypto key is bound as a command parameter and always appears in trace
 * notes as "***". The USERNAME column is written from the Username property, while
 * CurrentUsernameEdit goes only to the trace. TIMESTAMP is set by the server's GETDATE().
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None, COM callers use this class only through
    /// IBIGGatewaysRelationsDB.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGGatewaysRelationsDB : BIGAbstractClassDB, IBIGGatewaysRelationsDB
    {
        /// <summary>
        /// In these defaults, -1 marks the gateway ids and the port as unset; the timestamp
        /// defaults to DateTime.MinValue.
        /// </summary>
        private int idMastergateway = -1;
        private int idFinalgateway = -1;
        private string fgHost = "";
        private int fgPort = -1;
        private bool fgUsecryptography = false;
        private string fgCryptokey = "";
        private string username = "";
        /// <summary>
        /// The database sets TIMESTAMP with GETDATE(), and SaveChanges never copies that value back
        /// into this field.
        /// </summary>
        private DateTime timestamp = DateTime.MinValue;

        public int IdMastergateway { get { return idMastergateway; } set { idMastergateway = value; } }
        public int IdFinalgateway { get { return idFinalgateway; } set { idFinalgateway = value; } }
        public string FgHost { get { return fgHost; } set { fgHost = value; } }
        public int FgPort { get { return fgPort; } set { fgPort = value; } }
        public bool FgUsecryptography { get { return fgUsecryptography; } set { fgUsecryptography = value; } }
        public string FgCryptokey { get { return fgCryptokey; } set { fgCryptokey = value; } }
        public string Username { get { return username; } set { username = value; } }
        public DateTime Timestamp { get { return timestamp; } set { timestamp = value; } }

        // Per la TRACCIA
        int previous_idMastergateway = -1;
        /// <summary>
        /// Each snapshot field starts equal to its field default, so a new object on which no
        /// property has been set produces an empty diff.
        /// </summary>
        int previous_idFinalgateway = -1;
        string previous_fgHost = "";
        int previous_fgPort = -1;
        bool previous_fgUsecryptography = false;
        string previous_fgCryptokey = "";
        string previous_username = "";
        DateTime previous_timestamp = DateTime.MinValue;

        /// <summary>
        /// Uses the base parameterless constructor, so no connection string or logger is set
        /// through this path.
        /// </summary>
        public BIGGatewaysRelationsDB()
        {
        }

        public BIGGatewaysRelationsDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        public BIGGatewaysRelationsDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        public override void UpdatePreviousValues()
        {
            this.previous_idMastergateway = this.idMastergateway;
            this.previous_idFinalgateway = this.idFinalgateway;
            this.previous_fgHost = this.fgHost;
            this.previous_fgPort = this.fgPort;
            this.previous_fgUsecryptography = this.fgUsecryptography;
            this.previous_fgCryptokey = this.fgCryptokey;
            this.previous_username = this.username;
            this.previous_timestamp = this.timestamp;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return this.GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Adds a note for each field that differs from the snapshot, or for every field when
        /// bTraceAll is true. An empty string tells SaveChanges that no UPDATE is needed. If an
        /// exception occurs, it is logged and the partial notes are returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string TraceNotes = "";

            try
            {
                if (bTraceAll || this.previous_idMastergateway != this.idMastergateway)
                    AddDifferenceToTraceNote("idMastergateway", this.previous_idMastergateway, this.idMastergateway, ref TraceNotes);
                if (bTraceAll || this.previous_idFinalgateway != this.idFinalgateway)
                    AddDifferenceToTraceNote("idFinalgateway", this.previous_idFinalgateway, this.idFinalgateway, ref TraceNotes);
                if (bTraceAll || this.previous_fgHost != this.fgHost)
                    AddDifferenceToTraceNote("fgHost", this.previous_fgHost, this.fgHost, ref TraceNotes);
                if (bTraceAll || this.previous_fgPort != this.fgPort)
                    AddDifferenceToTraceNote("fgPort", this.previous_fgPort, this.fgPort, ref TraceNotes);
                if (bTraceAll || this.previous_fgUsecryptography != this.fgUsecryptography)
                    AddDifferenceToTraceNote("fgUsecryptography", this.previous_fgUsecryptography, this.fgUsecryptography, ref TraceNotes);
                if (bTraceAll || this.previous_fgCryptokey != this.fgCryptokey)
                    AddDifferenceToTraceNote("fgCryptokey", "***", "***", ref TraceNotes);
                if (bTraceAll || this.previous_username != this.username)
                    AddDifferenceToTraceNote("username", this.previous_username, this.username, ref TraceNotes);
                // Timestamp is part of the diff, so assigning only Timestamp is enough to trigger
                // an UPDATE, although the column is then set by GETDATE() rather than taken from
                // the field.
                if (bTraceAll || this.previous_timestamp != this.timestamp)
                    AddDifferenceToTraceNote("timestamp", this.previous_timestamp, this.timestamp, ref TraceNotes);
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    this.bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            return TraceNotes;
        }

        protected override void SetTraceDetails()
        {
            this.traceArea = Static.Enum.BlackBox.Area.VOTING;
            this.traceSection = Static.Enum.BlackBox.Section.OPERATION;
            this.traceCategory = Static.Enum.BlackBox.Category.FINALGATEWAY;
            this.traceSubCategory = Static.Enum.BlackBox.SubCategory.NONE;
            this.fj = "BIGGatewaysRelationsDB";
        }

        protected override string GetTraceKeywords()
        {
            // The keyword joins host and port with a pipe; for example, host "gw1" and port 9000
            // give "gw1|9000".
            return fgHost + "|" + fgPort.ToString();
        }


        /// <summary>
        /// Returns true after an insert, after an update that matched a row, or when nothing
        /// changed. On an exception it returns false and sets ExceptionMessage.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bReturnSts = false;
            SqlConnection dbConn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                dbConn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = dbConn;
                cmd.CommandType = CommandType.Text;
                // The crypto key goes in as a parameter, as in BIGGatewayDB, so it never enters
                // the command text that is traced.
                cmd.Parameters.AddWithValue("@FG_CRYPTOKEY", this.fgCryptokey ?? "");
                // The parameter is added before the branch because both the INSERT text and the
                // UPDATE text refer to @FG_CRYPTOKEY.
                dbConn.Open();

                // The flag is written as the quoted text of bool.ToString(), that is 'True' or
                // 'False'. The SELECT after the INSERT returns the new identity.
                if (this.fi == -1)
                {
                    //  inserisco record
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO GATEWAYS_RELATIONS (ID_MASTERGATEWAY,ID_FINALGATEWAY,FG_HOST,FG_PORT,FG_USECRYPTOGRAPHY,FG_CRYPTOKEY,USERNAME,TIMESTAMP)" +
                        " values (" +
                        this.idMastergateway.ToString() + "," +
                        this.idFinalgateway.ToString() + "," +
                        "'" + BIG.Static.Conversion.StrToSQL(this.fgHost) + "'," +
                        this.fgPort.ToString() + "," +
                        "'" + this.fgUsecryptography.ToString() + "', " +
                        "@FG_CRYPTOKEY," +
                        "'" + BIG.Static.Conversion.StrToSQL(this.username) + "'," +
                        "GETDATE());" +
                        "SELECT SCOPE_IDENTITY() AS ANAID;";
                    // The identity returned by ExecuteScalar becomes fi, so later saves on this
                    // object take the UPDATE branch.
                    this.fi = Convert.ToInt32(cmd.ExecuteScalar());
                    // Tracing all fields gives a complete record of the new row, with the key
                    // shown only as "***".
                    if (this.traceActive == true)
                        this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.INSERT, cmd.CommandText, "New record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                    bReturnSts = true;
                }
                else
                {
                    //  aggiorno il record
                    string TraceNotes = this.GetSaveChangesTraceNotes();
                    // A non-empty diff causes every column to be rewritten. With an empty diff the
                    // method returns true without issuing a command.
                    if (TraceNotes.Length > 0)
                    {
                        cmd.CommandText =
                            "UPDATE GATEWAYS_RELATIONS SET " +
                            "ID_MASTERGATEWAY = " + this.idMastergateway.ToString() + "," +
                            "ID_FINALGATEWAY = " + this.idFinalgateway.ToString() + "," +
                            "FG_HOST = '" + BIG.Static.Conversion.StrToSQL(this.fgHost) + "'," +
                            "FG_PORT = " + this.fgPort.ToString() + "," +
                            "FG_USECRYPTOGRAPHY = '" + this.fgUsecryptography.ToString() + "'," +
                            "FG_CRYPTOKEY = @FG_CRYPTOKEY," +
                            "USERNAME = '" + BIG.Static.Conversion.StrToSQL(this.username) + "'," +
                            "TIMESTAMP = GETDATE() " +
                            " WHERE ID=" + this.ID.ToString();
                        // If the WHERE clause matches no row, the result is false, but the
                        // snapshot below is still refreshed.
                        bReturnSts = cmd.ExecuteNonQuery() > 0;
                        if (this.traceActive == true)
                            this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.UPDATE, cmd.CommandText, TraceNotes);
                    }
                    else
                        bReturnSts = true;  // non ci son state modifiche
                }

                // Runs on every path that does not throw, so the next diff is measured against
                // what was just saved or left unchanged.
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // The message is logged and also returned through ExceptionMessage, and the
                // snapshot is left untouched so the same changes show up again on a retry.
                if (this.bigLogger != null)
                    this.bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                bReturnSts = false;
            }
            finally
            {
                // The connection is closed whether the save succeeded or failed.
                if (dbConn != null)
                {
                    if (dbConn.State != ConnectionState.Closed)
                    {
                        dbConn.Close();
                    }
                }
            }

            return bReturnSts;
        }

        /// <summary>
        /// Deletes the row selected by fi, traces all fields with the key masked, and returns true
        /// whenever no exception occurs, even if no row was removed.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bReturnSts = false;
            SqlConnection dbConn = new SqlConnection();
            try
            {
                dbConn.ConnectionString = this.connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = dbConn;
                cmd.CommandType = CommandType.Text;
                dbConn.Open();

                //  rimuovo il record
                cmd.CommandText = "DELETE FROM GATEWAYS_RELATIONS WHERE ID=" + this.fi.ToString();
                cmd.ExecuteNonQuery();
                if (this.traceActive == true)
                    this.SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE, cmd.CommandText, "Removed record ID = " + this.fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                // After the reset, a later SaveChanges on this object inserts a new row.
                this.fi = -1;  // tolto forzo di nuovo ad una insert
                bReturnSts = true;
            }
            catch (Exception ex)
            {
                // On failure the method returns false, with no exception message passed back to
                // the caller.
                if (this.bigLogger != null)
                    this.bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                bReturnSts = false;
            }
            finally
            {
                if (dbConn != null)
                {
                    if (dbConn.State != ConnectionState.Closed)
                    {
                        dbConn.Close();
                    }
                }
            }

            return bReturnSts;
        }


    }
}

/*
 * Maps one row of GATEWAYS_SETTINGS (gateway id, setting name, value) and persists it with INSERT,
 * UPDATE or DELETE text commands, each over a connection opened and closed within the call. The
 * _previous_* fields snapshot the state at the last successful save. GetSaveChangesTraceNotes
 * compares that snapshot with the current fields, and SaveChanges uses the resulting text twice:
 * to decide whether an UPDATE is needed, and as the trace note. UpdatePreviousValues must run
 * after every save that does not throw, or the next comparison would report changes that are
 * already stored. The static helpers read or write a single setting by gateway id and name through
 * BIG.Static.DB, without needing an instance.
 */
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Runtime.InteropServices;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGGatewaySettingDB : BIGAbstractClassDB, IBIGGatewaySettingDB
    {
        private int _idGateway;
        private string _name = string.Empty;
        private string _value = string.Empty;

        // Properties
        public int IDGateway { get { return this._idGateway; } set { this._idGateway = value; } }
        /// <summary>
        /// Both setters store the result of Conversion.DelphiValueToString rather than the raw
        /// input, so the change detection in GetSaveChangesTraceNotes compares converted strings.
        /// </summary>
        public string Name { get { return this._name; } set { this._name = BIG.Static.Conversion.DelphiValueToString(value); } }
        public string Value { get { return this._value; } set { this._value = BIG.Static.Conversion.DelphiValueToString(value); } }


        // Per la TRACCIA
        int _previous_idGateway;
        private string _previous_name = string.Empty;
        private string _previous_value = string.Empty;

        /// <summary>
        /// Adds no state of its own; the logger, connection string and trace flag are all kept by
        /// the base class.
        /// </summary>
        public BIGGatewaySettingDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Called at the end of SaveChanges on every path that does not throw, so after a
        /// successful save the next diff starts out empty.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            this._previous_idGateway = this._idGateway;
            this._previous_name = this._name;
            this._previous_value = this._value;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Appends one entry through AddDifferenceToTraceNote for each field that differs from its
        /// snapshot, or for every field when bTraceAll is true. An empty result means nothing
        /// changed. If an exception occurs, it is logged and the notes gathered up to that point
        /// are returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string TraceNotes = "";

            try
            {
                if (bTraceAll || this._previous_idGateway != this._idGateway)
                    AddDifferenceToTraceNote("ID_GATEWAY", this._previous_idGateway, this._idGateway, ref TraceNotes);
                if (bTraceAll || this._previous_name != this._name)
                    AddDifferenceToTraceNote("NAME", this._previous_name, this._name, ref TraceNotes);
                if (bTraceAll || this._previous_value != this._value)
                    AddDifferenceToTraceNote("VALUE", this._previous_value, this._value, ref TraceNotes);

            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            return TraceNotes;
        }

        protected override void SetTraceDetails()
        {
            // These fixed values classify every trace record this class writes.
            this.traceArea = BlackBox.Area.VOTING;
            this.traceSection = BlackBox.Section.OPERATION;
            this.traceCategory = BlackBox.Category.SETTING;
            this.traceSubCategory = BlackBox.SubCategory.NONE;
            this.fj = "GATEWAY_SETTINGS";   // serve per la trace, discende dalla tabella
        }

        protected override string GetTraceKeywords()
        {
            // The setting name alone is used as the trace keyword, so traces for different
            // gateways that share a setting name carry the same keyword.
            return this._name;
        }


        /// <summary>
        /// Returns true after an insert, after an update that matched at least one row, or when
        /// nothing changed. On an exception it returns false and puts the message in
        /// ExceptionMessage.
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
                dbConn.Open();

                // When fi is -1, a new row is inserted. The trailing SELECT SCOPE_IDENTITY()
                // yields the new identity, which ExecuteScalar returns and which is stored in fi,
                // so the next call takes the UPDATE branch.
                if (fi == -1)
                {
                    //  l'ho creato ora! lo devo inserire
                    cmd.CommandText =
                        "SET NOCOUNT ON; INSERT INTO GATEWAYS_SETTINGS (ID_GATEWAY, NAME, VALUE, USERNAME, [TIMESTAMP])" +
                        "VALUES(" + this._idGateway.ToString() + ", " +
                        "'" + Conversion.StrToSQL(this._name) + "', " +
                        "'" + Conversion.StrToSQL(this._value) + "', " +
                        "'" + Conversion.StrToSQL(CurrentUsernameEdit) + "', " +
                        "GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                    fi = Convert.ToInt32(cmd.ExecuteScalar());
                    bReturnSts = true;
                    // The insert trace passes bTraceAll = true, so every column is listed, not
                    // only the fields that differ from the snapshot.
                    if (this.traceActive == true)
                        this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.INSERT, cmd.CommandText, "New record ID = " + fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                }
                else
                {
                    //  aggiorno il record
                    string TraceNotes = this.GetSaveChangesTraceNotes();
                    // The UPDATE runs only if the diff is non-empty. For example, if only Value
                    // changed from "a" to "b", the notes hold a VALUE entry and all columns are
                    // rewritten. With no change, the method returns true without issuing a
                    // command, although the connection has already been opened.
                    if (TraceNotes.Length > 0)
                    {
                        cmd.CommandText =
                            "UPDATE GATEWAYS_SETTINGS SET " +
                            "NAME='" + Conversion.StrToSQL(this._name) + "', " +
                            "VALUE='" + Conversion.StrToSQL(this._value) + "', " +
                            "ID_GATEWAY=" + this._idGateway.ToString() + ", " +
                            "USERNAME = '" + Conversion.StrToSQL(CurrentUsernameEdit) + "', " +
                            "[TIMESTAMP] = GETDATE() WHERE ID=" + this.ID.ToString() + ";";
                        // If no row has this ID, the result is false, yet UpdatePreviousValues
                        // below still runs, so the unsaved change is no longer seen as a
                        // difference.
                        bReturnSts = cmd.ExecuteNonQuery() > 0;
                        if (this.traceActive == true)
                            this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.UPDATE, cmd.CommandText, TraceNotes);
                    }
                    else
                        bReturnSts = true;  // non ci son state modifiche
                }
                this.UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                // The snapshot is not refreshed on failure, so a retry computes the same
                // differences again.
                if (this.bigLogger != null)
                    this.bigLogger.LogException(ex, this.GetType().Name, MethodBase.GetCurrentMethod().Name, null);
                ExceptionMessage = ex.Message;
                bReturnSts = false;
            }
            finally
            {
                // The connection is closed on success and on failure, because the method opens a
                // new connection on each call.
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
        /// Deletes the row selected by fi and records a trace listing all fields. The return value
        /// ignores the affected row count, so deleting a row that no longer exists still returns
        /// true. Failures are logged and give false, with no message returned to the caller.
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
                cmd.CommandText = "DELETE FROM GATEWAYS_SETTINGS WHERE ID=" + this.fi.ToString();
                cmd.ExecuteNonQuery();
                if (this.traceActive == true)
                    this.SaveTrace(CurrentUsernameEdit, BlackBox.Action.DELETE, cmd.CommandText, "Removed record ID = " + fi.ToString() + " " + this.GetSaveChangesTraceNotes(true));
                // With fi reset to -1, a later SaveChanges on this same object inserts a new row
                // rather than updating the deleted one.
                this.fi = -1;  // tolta forzo di nuovo ad una insert
                bReturnSts = true;
            }
            catch (Exception ex)
            {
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

        /// <summary>
        /// Se non esiste ritorna il DefaultValue !!!
        /// Che poi viene anche riscritto in tabelle !!
        /// </summary>
        public static string GetAsString(string ConnectionString, int IDGateway, string SettingName, string DefaultValue = "")
        {
            // The lookup is filtered by ID_GATEWAY = IDGateway and NAME = SettingName, and returns
            // the VALUE column.
            return BIG.Static.DB.GetDatabaseParameter(ConnectionString,
                "GATEWAYS_SETTINGS",
                new string[] { "ID_GATEWAY" },
                new string[] { IDGateway.ToString() },
                "NAME", SettingName,
                "VALUE", DefaultValue,
                true);
        }

        /// <summary>
        /// Se non esiste ritorna il DefaultValue !!!
        /// Che poi viene anche riscritto in tabelle !!
        /// </summary>
        public static int GetAsInt(string ConnectionString, int IDGateway, string SettingName, int DefaultValue = 0)
        {
            // Uses the same filter as GetAsString; the conversion of VALUE to int is done by the
            // helper.
            return BIG.Static.DB.GetDatabaseParameterAsInt(ConnectionString,
                "GATEWAYS_SETTINGS",
                new string[] { "ID_GATEWAY" },
                new string[] { IDGateway.ToString() },
                "NAME", SettingName,
                "VALUE", DefaultValue,
                true);
        }

        /// <summary>
        /// Se non esiste ritorna il DefaultValue !!!
        /// Che poi viene anche riscritto in tabelle !!
        /// </summary>
        public static bool GetAsBool(string ConnectionString, int IDGateway, string SettingName, bool DefaultValue = false)
        {
            // Uses the same filter as GetAsString; the conversion of VALUE to bool is done by the
            // helper.
            return BIG.Static.DB.GetDatabaseParameterAsBool(ConnectionString,
                "GATEWAYS_SETTINGS",
                new string[] { "ID_GATEWAY" },
                new string[] { IDGateway.ToString() },
                "NAME", SettingName,
                "VALUE", DefaultValue,
                true);
        }

        public static bool SetValue(string ConnectionString, int IDGateway, string SettingName, string NewValue = "")
        {
            // Writes NewValue into VALUE for the row matched by gateway id and name, and returns
            // the helper's result. No trace is written here, unlike in SaveChanges.
            return BIG.Static.DB.SetDatabaseParameter(ConnectionString,
                "GATEWAYS_SETTINGS",
                new string[] { "ID_GATEWAY" },
                new string[] { IDGateway.ToString() },
                "NAME", SettingName,
                "VALUE", NewValue);
        }


    }
}

/*
 * Maps rows of the ASSA_ABLOY_EVENT table to objects that can be loaded, inserted, updated and
 * deleted. Each column has a current field and a _previous_ copy; GetSaveChangesTraceNotes
 * compares the two to find edits, and UpdatePreviousValues copies current into previous once a
 * save succeeds or finds nothing to write. SaveChanges inserts when fi is -1; otherwise it updates
 * only if something changed and only while the stored TIMESTAMP still matches, then re-reads
 * TIMESTAMP for the next update. The static Load runs a SELECT and builds one object per row, and
 * CreateTableQuery returns the script that creates the table.
 */
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using BlackBox = BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    public class AssaAbloyEventDB : BIGAbstractClassDB, IAssaAbloyEventDB
    {
        private int _eventCode = -1;
        private string _eventName = "Undefined";
        private bool _activeByDefault;
        private bool _active;
        private bool _createAlarm;

        private int _idDeviceKind = -1;

        /// <summary>
        /// Snapshot of the fields as of the last successful save or no-op save. The defaults equal
        /// the current fields' defaults, so a fresh object reports no differences until a property
        /// is set.
        /// </summary>
        private int _previous_eventCode = -1;
        private string _previous_eventName = "Undefined";
        private bool _previous_activeByDefault;
        private bool _previous_active;
        private bool _previous_createAlarm;
        private int _previous_idDeviceKind = -1;

        public int EventCode
        {
            get
            {
                return _eventCode;
            }
            set
            {
                _eventCode = value;
            }
        }

        public string EventName
        {
            get
            {
                return _eventName;
            }
            set
            {
                _eventName = value;
            }
        }

        public bool ActiveByDefault
        {
            get
            {
                return _activeByDefault;
            }
            set
            {
                _activeByDefault = value;
                // Setting this to false leaves _active unchanged, so an event switched from
                // active-by-default to not keeps being active until Active is set to false
                // afterwards.
                if (_activeByDefault)
                {
                    _active = true; //If the event is active by default we need to make sure active is 'true' as well
                }
            }
        }

        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                // The order of setting matters: with ActiveByDefault true, a later Active = false
                // is ignored, so set ActiveByDefault = false first to deactivate.
                if (!_activeByDefault) //We can't change an event that is active by default
                {
                    _active = value;
                    if (!_active) //If we're not an active event there's no point in having an alarm since we're not listening for the event
                    {
                        // CreateAlarm's own setter has no such check, so assigning CreateAlarm =
                        // true after Active = false turns the alarm on again.
                        _createAlarm = false;
                    }
                }
            }
        }

        public bool CreateAlarm
        {
            get
            {
                return _createAlarm;
            }
            set
            {
                _createAlarm = value;
            }
        }

        public int IDDeviceKind
        {
            get
            {
                return _idDeviceKind;
            }
            set
            {
                _idDeviceKind = value;
            }
        }

        #region "Constructors"
        public AssaAbloyEventDB(Logger Logger, BIGQuery BIGQuery)
            : base(Logger, BIGQuery)
        {

        }

        /// <summary>
        /// The reader-taking constructor gets the current row of the reader; Load uses it once per
        /// row.
        /// </summary>
        public AssaAbloyEventDB(Logger Logger, BIGQuery BIGQuery, SqlDataReader Reader)
            : base(Logger, BIGQuery, Reader)
        {

        }
        #endregion

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Each field whose current value differs from its snapshot is added to the notes. An empty
        /// result means nothing changed, which is how the update path of SaveChanges decides to
        /// skip writing. With bTraceAll true, all six fields are recorded whether changed or not,
        /// as used for insert and delete traces.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string sTraceNotes = "";

            try
            {
                if (bTraceAll || _previous_eventCode != _eventCode) { AddDifferenceToTraceNote("EVENT_CODE", _previous_eventCode, _eventCode, ref sTraceNotes); }
                if (bTraceAll || _previous_eventName != _eventName) { AddDifferenceToTraceNote("EVENT_NAME", _previous_eventName, _eventName, ref sTraceNotes); }
                if (bTraceAll || _previous_activeByDefault != _activeByDefault) { AddDifferenceToTraceNote("ACTIVE_BY_DEFAULT", _previous_activeByDefault, _activeByDefault, ref sTraceNotes); }
                if (bTraceAll || _previous_active != _active) { AddDifferenceToTraceNote("ACTIVE", _previous_active, _active, ref sTraceNotes); }
                if (bTraceAll || _previous_createAlarm != _createAlarm) { AddDifferenceToTraceNote("CREATE_ALARM", _previous_createAlarm, _createAlarm, ref sTraceNotes); }
                if (bTraceAll || _previous_idDeviceKind != _idDeviceKind) { AddDifferenceToTraceNote("ID_DEVICE_KIND", _previous_idDeviceKind, _idDeviceKind, ref sTraceNotes); }
            }
            catch (Exception ex)
            {
                // Any exception here yields whatever notes were built before it, possibly an empty
                // string, which the update path treats as no changes.
                bigLogger?.Log(99, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }

            return sTraceNotes;
        }

        /// <summary>
        /// Called by SaveChanges after a write succeeds or there was nothing to write, so the next
        /// comparison starts from the saved state.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            _previous_eventCode = _eventCode;
            _previous_eventName = _eventName;
            _previous_activeByDefault = _activeByDefault;
            _previous_active = _active;
            _previous_createAlarm = _createAlarm;
            _previous_idDeviceKind = _idDeviceKind;
        }

        #region "Tracing"
        protected override void SetTraceDetails()
        {
            traceArea = BlackBox.Area.Server;
            traceSection = BlackBox.Section.AssaAbloyEvents;
            traceCategory = BlackBox.Category.AssaAbloyEventRegister;
            traceSubCategory = BlackBox.SubCategory.None;

            fj = "ASSA_ABLOY_EVENT";
        }

        /// <summary>
        /// Joins code and name with a pipe, e.g. event code 12 named "Door forced" gives "12|Door
        /// forced".
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return _eventCode + "|" + _eventName;
        }
        #endregion

        /// <summary>
        /// Same as the three-argument overload, but the exception message is dropped; the caller
        /// supplies and keeps ownership of the open connection.
        /// </summary>
        public bool SaveChanges(ref SqlConnection Connection, string CurrentUsernameEdit)
        {
            string ExceptionMessage;
            return SaveChanges(ref Connection, CurrentUsernameEdit, out ExceptionMessage);
        }

        /// <summary>
        /// Opens a connection of its own for the save and closes it in the finally block even when
        /// the save throws; any exception message comes back through ExceptionMessage.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            SqlConnection Connection = new SqlConnection();
            ExceptionMessage = "";
            bool bReturnValue = false;

            try
            {
                Connection.ConnectionString = connectionString;
                Connection.Open();

                bReturnValue = SaveChanges(ref Connection, CurrentUsernameEdit, out ExceptionMessage);

                Connection.Close();
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
                ExceptionMessage = ex.Message;
            }
            finally
            {
                if (Connection != null) { if (Connection.State != ConnectionState.Closed) { Connection.Close(); } }
            }

            return bReturnValue;
        }

        /// <summary>
        /// Returns true when the row was written or when there was nothing to write, and false when
        /// the insert or update affected nothing or threw. The connection must already be open; it
        /// is not closed here.
        /// </summary>
        public bool SaveChanges(ref SqlConnection Connection, string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bNoChanges = false;
            bool bReturnValue = false;
            ExceptionMessage = "";

            try
            {
                SqlCommand Command = new SqlCommand();

                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;

                // An fi of -1 takes the insert path; a successful insert replaces it with the new
                // identity, so later calls take the update path.
                if (fi == -1)
                {
                    //INSERT NEW
                    Command.CommandText = string.Format(@" IF NOT EXISTS (SELECT ID FROM ASSA_ABLOY_EVENT WHERE EVENT_CODE={0})
                        BEGIN
                        SET NOCOUNT ON; 
                        INSERT INTO ASSA_ABLOY_EVENT (
                            EVENT_CODE,
                            EVENT_NAME,
                            ACTIVE_BY_DEFAULT,
                            ACTIVE,
                            CREATE_ALARM,
                            ID_DEVICE_KIND,
                            USERNAME,
                            TIMESTAMP
                        ) VALUES (
                            {1},
                            N'{2}',
                            {3},
                            {4},
                            {5},
                            {6},
                            N'{7}',
                            GETDATE()
                        )
                        SELECT SCOPE_IDENTITY() AS ANAID;
                        END",
                        _eventCode, _eventCode,
                        Conversion.StrToSQL(_eventName),
                        Conversion.GetBitFromBoolean(_activeByDefault),
                        Conversion.GetBitFromBoolean(_active),
                        Conversion.GetBitFromBoolean(_createAlarm),
                        _idDeviceKind,
                        Conversion.StrToSQL(CurrentUsernameEdit));

                    // If a row with the same EVENT_CODE already exists, the IF NOT EXISTS block is
                    // skipped, no row comes back and ExecuteScalar returns null, so the call
                    // returns false, fi stays -1 and the snapshot is not updated.
                    object oRetObject = Command.ExecuteScalar();

                    if (oRetObject != null)
                    {
                        // SCOPE_IDENTITY() comes back as a decimal, hence the conversion. Since
                        // the table's IDENTITY starts at 1, a real ID never equals the -1 that
                        // marks an unsaved object.
                        fi = Convert.ToInt32(oRetObject);

                        if (traceActive)
                        {
                            SaveTrace(ref Connection, CurrentUsernameEdit,
                                BlackBox.Action.Add,
                                Command.CommandText,
                                "New record ID = " + fi + " " + GetSaveChangesTraceNotes(true)
                            );
                        }

                        bReturnValue = true;
                    }
                }
                else
                {
                    //UPDATE EXISTING

                    string sTraceNotes = GetSaveChangesTraceNotes();

                    // No differences means no UPDATE is sent and the call reports success without
                    // touching the database.
                    if (sTraceNotes.Length > 0)
                    {
                        string sTimeStampWhere = "";

                        // DateTime.MinValue stands for a row whose TIMESTAMP column is NULL, which
                        // a plain equality test in SQL would never match.
                        if (timeStamp == DateTime.MinValue)
                        {
                            sTimeStampWhere = "TIMESTAMP IS NULL";
                        }
                        else
                        {
                            sTimeStampWhere = "TIMESTAMP = " + Conversion.DateTimeToSQL(timeStamp);
                        }

                        Command.CommandText = string.Format(@"
                            UPDATE ASSA_ABLOY_EVENT SET 
                                EVENT_CODE = {0}, 
                                EVENT_NAME = N'{1}', 
                                ACTIVE_BY_DEFAULT = {2}, 
                                ACTIVE = {3}, 
                                CREATE_ALARM = {4}, 
                                ID_DEVICE_KIND = {5}, 
                                USERNAME = N'{6}',
                                TIMESTAMP = GETDATE()
                            WHERE ID = {7} AND {8}",
                            _eventCode,
                            Conversion.StrToSQL(_eventName),
                            Conversion.GetBitFromBoolean(_activeByDefault),
                            Conversion.GetBitFromBoolean(_active),
                            Conversion.GetBitFromBoolean(_createAlarm),
                            _idDeviceKind,
                            Conversion.StrToSQL(CurrentUsernameEdit),
                            fi, sTimeStampWhere);

                        // The WHERE clause matches only if TIMESTAMP is still the value last read
                        // here; if another save changed it in the meantime, zero rows are affected
                        // and the call returns false with the edits still pending.
                        bReturnValue = (Command.ExecuteNonQuery() > 0);

                        if (traceActive)
                        {
                            SaveTrace(ref Connection, CurrentUsernameEdit,
                                BlackBox.Action.Update,
                                Command.CommandText,
                                sTraceNotes
                            );
                        }
                    }
                    else
                    {
                        bNoChanges = true;
                    }
                }

                if (bReturnValue)
                {
                    bNoChanges = true;

                    Command.CommandText = string.Format("SELECT TIMESTAMP FROM ASSA_ABLOY_EVENT WHERE ID = {0}", fi);
                    // The server sets TIMESTAMP with GETDATE(), so it is read back to keep the
                    // next update's TIMESTAMP match in step with the stored value.
                    timeStamp = Convert.ToDateTime(Command.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                }

                // This runs only after a write succeeded or when there was nothing to write, so a
                // failed write keeps its changes for the next call.
                if (bNoChanges) { UpdatePreviousValues(); }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
                ExceptionMessage = ex.Message;
            }

            return bNoChanges;
        }

        /// <summary>
        /// Returns true whenever the DELETE runs without throwing, even if no row had that ID.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bReturnValue = false;
            SqlConnection Connection = new SqlConnection();

            try
            {
                Connection.ConnectionString = connectionString;
                SqlCommand Command = new SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;

                Connection.Open();

                Command.CommandText = string.Format("DELETE FROM ASSA_ABLOY_EVENT WHERE ID = {0}", fi);
                Command.ExecuteNonQuery();

                if (traceActive)
                {
                    // This overload is passed no connection, unlike the ones used in SaveChanges.
                    SaveTrace(CurrentUsernameEdit,
                        BlackBox.Action.Delete,
                        Command.CommandText,
                        "Removed record ID = " + fi + " " + GetSaveChangesTraceNotes(true)
                    );
                }

                // Resetting fi to -1 means a later SaveChanges on this object inserts the row
                // again rather than updating.
                fi = -1;
                bReturnValue = true;
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                if (Connection != null)
                {
                    if (Connection.State != ConnectionState.Closed)
                    {
                        Connection.Close();
                    }
                }
            }

            return bReturnValue;
        }

        /// <summary>
        /// Each column is read only when the reader has it, so a SELECT with fewer columns leaves
        /// the missing fields at their current values. These assignments go straight to the fields
        /// and bypass the rules in the ActiveByDefault and Active setters.
        /// </summary>
        protected override bool LoadFromReader(SqlDataReader Reader)
        {
            bool bReturn = base.LoadFromReader(Reader);

            try
            {
                if (HasColumn(Reader, "EVENT_CODE")) { _eventCode = Convert.ToInt32(Reader["EVENT_CODE"]); }
                if (HasColumn(Reader, "EVENT_NAME")) { _eventName = Reader["EVENT_NAME"].ToString(); }
                if (HasColumn(Reader, "ACTIVE_BY_DEFAULT")) { _activeByDefault = Conversion.GetBoolFromObjectValue(Reader["ACTIVE_BY_DEFAULT"].ToString()); }
                if (HasColumn(Reader, "ACTIVE")) { _active = Conversion.GetBoolFromObjectValue(Reader["ACTIVE"].ToString()); }
                if (HasColumn(Reader, "CREATE_ALARM")) { _createAlarm = Conversion.GetBoolFromObjectValue(Reader["CREATE_ALARM"].ToString()); }
                // A NULL in an int column makes Convert.ToInt32 throw on DBNull; the catch then
                // returns false, and any fields read before that column keep their new values.
                if (HasColumn(Reader, "ID_DEVICE_KIND")) { _idDeviceKind = Convert.ToInt32(Reader["ID_DEVICE_KIND"]); }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
                bReturn = false;
            }

            return bReturn;
        }

        public static string CreateTableQuery()
        {
            // The test looks for any column of the table in INFORMATION_SCHEMA, so the script
            // creates the table only when it is absent and leaves an existing one unchanged.
            return @"
                IF NOT EXISTS (
                    SELECT * 
                    FROM INFORMATION_SCHEMA.COLUMNS 
                    WHERE TABLE_NAME = 'ASSA_ABLOY_EVENT')
                BEGIN
                    CREATE TABLE [dbo].[ASSA_ABLOY_EVENT] (
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [EVENT_CODE] [int] NULL,
                        [EVENT_NAME] [nvarchar](255) NULL,
                        [ACTIVE_BY_DEFAULT] [bit] NULL,
                        [ACTIVE] [bit] NULL,
                        [CREATE_ALARM] [bit] NULL,
                        [ID_DEVICE_KIND] [int] NULL,
                        [USERNAME] [nvarchar](50) NULL,
                        [TIMESTAMP] [datetime] NULL
                        CONSTRAINT [PK_ASSA_ABLOY_EVENT] PRIMARY KEY CLUSTERED ([ID] ASC)) ON [PRIMARY]
                END";
        }

        /// <summary>
        /// Returns true only when at least one row was loaded, so an empty result and a failed
        /// query both return false; in both cases the list is empty or partly filled, never null.
        /// </summary>
        public static bool Load(Logger Logger, BIGQuery BIGQuery, out List<AssaAbloyEventDB> ListAssaAbloyEvents, string Where = null)
        {
            ListAssaAbloyEvents = new List<AssaAbloyEventDB>();

            SqlConnection MyConexao = new SqlConnection();
            SqlDataReader rreg = null;

            // The filter is given without the keyword, e.g. "ACTIVE = 1" becomes "WHERE ACTIVE =
            // 1"; null or empty selects every row.
            if (string.IsNullOrEmpty(Where)) { Where = ""; }
            else { Where = "WHERE " + Where; }

            string sQuery = @"
                SELECT *
                FROM ASSA_ABLOY_EVENT
                " + Where + @"
                ORDER BY EVENT_CODE";

            try
            {
                SqlCommand Command = new SqlCommand();

                Command.Connection = MyConexao;
                Command.CommandType = CommandType.Text;

                MyConexao.ConnectionString = BIGQuery.ConnectionString;

                MyConexao.Open();

                Command.CommandText = sQuery;

                rreg = Command.ExecuteReader();

                while (rreg.Read())
                {
                    AssaAbloyEventDB LocalAssaAbloyEventDB = new AssaAbloyEventDB(Logger, BIGQuery, rreg);

                    ListAssaAbloyEvents.Add(LocalAssaAbloyEventDB);
                }
            }
            catch (Exception ex)
            {
                // The full query is logged too, so a bad Where clause can be seen in the log.
                Logger?.LogException(ex, "AssaAbloyEventDB", MethodBase.GetCurrentMethod().Name);
                Logger?.LogError("Query: " + sQuery);
            }
            finally
            {
                // The reader is closed before the connection that it reads from.
                if (rreg != null) { if (!rreg.IsClosed) { rreg.Close(); } }
                if (MyConexao != null) { if (MyConexao.State != ConnectionState.Closed) { MyConexao.Close(); } }
            }

            return (ListAssaAbloyEvents.Count > 0);
        }
    }
}

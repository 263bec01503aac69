/*
 * Maps one row of the SALTO_EVENT table to an object that can be loaded, inserted, updated and
 * deleted through SqlClient, and can record each write in a trace when tracing is on. Every
 * persisted field has a _previous_ twin. UpdatePreviousValues copies the current values into those
 * twins, and GetSaveChangesTraceNotes compares the two sets to decide whether an update is needed
 * and what to trace. Rows come in through the static Load, which builds one instance per reader
 * row. They go out through SaveChanges, which inserts when the ID is -1 and otherwise runs an
 * update guarded by the row's timestamp. CreateTableQuery returns the table's DDL.
 */
using System;

namespace BIG.Database.Classes
{
    public class SaltoEventDB : BIGAbstractClassDB, ISaltoEventDB
    {
        #region Variables
        /// <summary>
        /// -1 and "Undefined" mark an event that has not been assigned or loaded. The _previous_
        /// fields start with the same defaults, so a freshly built object reports no differences
        /// until something is set.
        /// </summary>
        private int _eventCode = -1;
        private string _eventName = "Undefined";
        private bool _activeByDefault;
        private bool _active;
        private bool _createAlarm;
        private int _idDeviceKind = -1;

        /// <summary>
        /// Snapshot of the stored state, changed only through UpdatePreviousValues.
        /// GetSaveChangesTraceNotes compares each pair field by field.
        /// </summary>
        private int _previous_eventCode = -1;
        private string _previous_eventName = "Undefined";
        private bool _previous_activeByDefault;
        private bool _previous_active;
        private bool _previous_createAlarm;
        private int _previous_idDeviceKind = -1;

        #endregion

        #region Properties
        public int EventCode
        {
            get { return _eventCode; }
            set { _eventCode = value; }
        }

        public string EventName
        {
            get { return _eventName; }
            set { _eventName = value; }
        }
        /// <summary>
        /// Setting true also forces Active on. Setting false leaves Active as it was, so an event
        /// that was active by default stays active until Active is explicitly set false.
        /// </summary>
        public bool ActiveByDefault
        {
            get { return _activeByDefault; }
            set
            {
                _activeByDefault = value;
                if (_activeByDefault) _active = true;
            }
        }
        /// <summary>
        /// Writes are ignored while ActiveByDefault is true, which keeps default events active.
        /// Turning an event off also clears CreateAlarm, although CreateAlarm can still be set true
        /// directly afterwards.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                if (!_activeByDefault)
                {
                    _active = value;
                    if (!_active) _createAlarm = false;
                }
            }
        }
        public bool CreateAlarm
        {
            get { return _createAlarm; }
            set { _createAlarm = value; }
        }
        public int IDDeviceKind
        {
            get { return _idDeviceKind; }
            set { _idDeviceKind = value; }
        }
        #endregion


        #region Constructors

        public SaltoEventDB(Shared.Classes.Logger Logger, BIGQuery BIGQuery) : base(Logger, BIGQuery)
        {
        }
        /// <summary>
        /// Hands the current reader row to the base constructor. Load uses this overload for every
        /// row it reads.
        /// </summary>
        public SaltoEventDB(Shared.Classes.Logger Logger, BIGQuery BIGQuery, System.Data.SqlClient.SqlDataReader Reader) : base(Logger, BIGQuery, Reader)
        {
        }
        #endregion

        #region Public
        /// <summary>
        /// Used by the update path. It traces only the fields that differ from their snapshot.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Appends one entry per field through AddDifferenceToTraceNote. Passing bTraceAll true
        /// appends every field whether changed or not, as the insert and delete traces do.
        /// SaveChanges uses the length of the result to decide whether an UPDATE runs at all, so a
        /// persisted field added to the class must also be added here, in UpdatePreviousValues and
        /// in the SQL. On an exception the note built so far is returned and the error is logged.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string sReturn = "";
            try
            {

                if (bTraceAll || _previous_eventCode != _eventCode)
                {
                    this.AddDifferenceToTraceNote("EVENT_CODE", _previous_eventCode, _eventCode, ref sReturn);
                }
                if (bTraceAll || _previous_eventName != _eventName)
                {
                    this.AddDifferenceToTraceNote("EVENT_NAME", _previous_eventName, _eventName, ref sReturn);
                }
                if (bTraceAll || _previous_activeByDefault != _activeByDefault)
                {
                    this.AddDifferenceToTraceNote("ACTIVE_BY_DEFAULT", _previous_activeByDefault, _activeByDefault, ref sReturn);
                }
                if (bTraceAll || _previous_active != _active)
                {
                    this.AddDifferenceToTraceNote("ACTIVE", _previous_active, _active, ref sReturn);
                }
                if (bTraceAll || _previous_createAlarm != _createAlarm)
                {
                    this.AddDifferenceToTraceNote("CREATE_ALARM", _previous_createAlarm, _createAlarm, ref sReturn);
                }
                if (bTraceAll || _previous_idDeviceKind != _idDeviceKind)
                {
                    this.AddDifferenceToTraceNote("ID_DEVICE_KIND", _previous_idDeviceKind, _idDeviceKind, ref sReturn);
                }
            }
            catch (Exception Ex)
            {
                bigLogger?.Log(99, GetType().Name, "GetSaveChangesTraceNotes", Ex.Message);
            }

            return sReturn;
        }

        /// <summary>
        /// Must run after a successful save so the next comparison starts from the stored state. A
        /// field left out here would be reported as changed on every later save.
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

        /// <summary>
        /// Sets the classification and table name that the base class uses when it writes trace
        /// entries for this record.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Static.Enum.BlackBox.Area.MAIN_MENU;
            traceSection = Static.Enum.BlackBox.Section.SECTION_ACCESS;
            traceCategory = Static.Enum.BlackBox.Category.READER;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.ALARM;
            _rootTableReference = "SALTO_EVENT";
        }

        /// <summary>
        /// Joins the code and the name with a pipe. For example, code 12 and name "Door opened"
        /// give "12|Door opened".
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return _eventCode.ToString() + "|" + _eventName;
        }

        /// <summary>
        /// For callers that already hold an open connection and do not need the error text.
        /// </summary>
        public bool SaveChanges(ref System.Data.SqlClient.SqlConnection Connection, string CurrentUsernameEdit)
        {
            return SaveChanges(ref Connection, CurrentUsernameEdit, out _);
        }

        /// <summary>
        /// Opens its own connection from connectionString and delegates to the connection overload.
        /// The finally block closes the connection even when opening or saving throws. An exception
        /// during open is logged, its message is returned in ExceptionMessage, and the result is
        /// false.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            System.Data.SqlClient.SqlConnection Connection = new System.Data.SqlClient.SqlConnection();
            ExceptionMessage = "";
            bool bOperationSuccess = false;

            try
            {
                Connection.ConnectionString = connectionString;
                Connection.Open();
                bOperationSuccess = SaveChanges(ref Connection, CurrentUsernameEdit, out ExceptionMessage);
                Connection.Close();
            }
            catch (Exception Ex)
            {
                //Error creando el registro en base de datos, añadimos el log del error y estableciendo como fallida la operación devolvemos el resultado
                if (bigLogger != null)
                    bigLogger.LogException(Ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);

                ExceptionMessage = Ex.Message;
            }
            finally
            {
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                    Connection.Close();
            }

            return bOperationSuccess;
        }

        /// <summary>
        /// Expects Connection to be open already. Text values go through parameters, while numbers
        /// and bits are formatted into the SQL. The result is true only when an insert returned a
        /// new ID, an update changed a row, or there was nothing to update.
        /// </summary>
        public bool SaveChanges(ref System.Data.SqlClient.SqlConnection Connection, string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bOperationSuccess = false;
            bool bRefreshTimestamp = false;
            ExceptionMessage = "";

            try
            {
                System.Data.SqlClient.SqlCommand cmdQuery = new System.Data.SqlClient.SqlCommand();
                cmdQuery.Connection = Connection;
                cmdQuery.CommandType = System.Data.CommandType.Text;
                // A null name or username is stored as an empty string.
                cmdQuery.Parameters.AddWithValue("@EVENT_NAME", _eventName ?? string.Empty);
                cmdQuery.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? string.Empty);
                // ID -1 means the object has never been stored. Delete also resets it to -1.
                if (ID == -1)
                {
                    // The INSERT runs only when no row already has this EVENT_CODE. If such a row
                    // exists, the batch returns no result set, ExecuteScalar gives null, and the
                    // save returns false without writing a trace.
                    cmdQuery.CommandText = string.Format(@" IF NOT EXISTS (SELECT ID FROM SALTO_EVENT WHERE EVENT_CODE={0})
                        BEGIN
                        SET NOCOUNT ON; 
                        INSERT INTO SALTO_EVENT (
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
                            @EVENT_NAME,
                            {2},
                            {3},
                            {4},
                            {5},
                            @USERNAME,
                            GETDATE()
                        )
                        SELECT SCOPE_IDENTITY() AS ANAID;
                        END"
                    , _eventCode
                    , _eventCode
                    , Static.Conversion.GetBitFromBoolean(_activeByDefault)
                    , Static.Conversion.GetBitFromBoolean(_active)
                    , Static.Conversion.GetBitFromBoolean(_createAlarm)
                    , _idDeviceKind
                    );
                    // The scalar is the identity created by this batch's INSERT. It is converted
                    // to int and becomes _id, so later saves take the update path.
                    var ID = cmdQuery.ExecuteScalar();
                    if (ID != null)
                    {
                        _id = Convert.ToInt32(ID);
                        // All fields are traced on insert, because there is no earlier stored
                        // state to compare against.
                        if(traceActive)
                            SaveTrace(ref Connection, CurrentUsernameEdit, Static.Enum.BlackBox.Action.INSERT, cmdQuery.CommandText, string.Format("New record ID = {0} {1}", _id, GetSaveChangesTraceNotes(true)));
                        bRefreshTimestamp = true;
                    }
                }
                else
                {
                    // An empty note means no field differs from the snapshot. In that case no SQL
                    // runs and the save counts as success.
                    string sTraceChanges = GetSaveChangesTraceNotes();
                    if (sTraceChanges.Length > 0)
                    {
                        string sTimestamp = "";
                        // Optimistic check: the UPDATE matches only while the row still carries
                        // the timestamp this object last held. A MinValue timestamp is treated as
                        // never stamped and matches a NULL column instead.
                        if (TimeStamp == null || TimeStamp == System.DateTime.MinValue)
                            sTimestamp = "TIMESTAMP IS NULL";
                        else
                            sTimestamp = "TIMESTAMP = " + BIG.Static.Conversion.DateTimeToSQL(TimeStamp);

                        cmdQuery.CommandText = string.Format(@"
                            UPDATE SALTO_EVENT SET 
                                EVENT_CODE = {0}, 
                                EVENT_NAME = @EVENT_NAME, 
                                ACTIVE_BY_DEFAULT = {1}, 
                                ACTIVE = {2}, 
                                CREATE_ALARM = {3}, 
                                ID_DEVICE_KIND = {4}, 
                                USERNAME = @USERNAME,
                                TIMESTAMP = GETDATE()
                            WHERE ID = {5} AND {6}"
                        , _eventCode
                        , Static.Conversion.GetBitFromBoolean(_activeByDefault)
                        , Static.Conversion.GetBitFromBoolean(_active)
                        , Static.Conversion.GetBitFromBoolean(_createAlarm)
                        , _idDeviceKind
                        , _id
                        , sTimestamp);
                        // Zero affected rows means the row's timestamp or ID no longer matches, so
                        // the save reports false. The trace is still written when tracing is on.
                        bRefreshTimestamp = cmdQuery.ExecuteNonQuery() > 0;
                        if (traceActive)
                            SaveTrace(ref Connection, CurrentUsernameEdit, Static.Enum.BlackBox.Action.UPDATE, cmdQuery.CommandText, sTraceChanges);
                    }
                    else
                    {
                        bOperationSuccess = true;
                    }
                }

                // Reads back the GETDATE() value the server just stored, so the next update's
                // timestamp check matches this row.
                if (bRefreshTimestamp)
                {
                    bOperationSuccess = true;
                    cmdQuery.CommandText = string.Format("SELECT TIMESTAMP FROM SALTO_EVENT WHERE ID = {0}", _id);
                    timeStamp = Convert.ToDateTime(cmdQuery.ExecuteScalar(), Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;

                }
                // Runs only when the save succeeded, so a failed optimistic UPDATE keeps its
                // changes pending and a retry still finds them.
                if (bOperationSuccess)
                    UpdatePreviousValues();
            }
            catch (Exception Ex)
            {
                //Error creando el registro en base de datos, añadimos el log del error y estableciendo como fallida la operación devolvemos el resultado
                if (bigLogger != null)
                    bigLogger.LogException(Ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
                ExceptionMessage = Ex.Message;
            }
            return bOperationSuccess;
        }

        /// <summary>
        /// Deletes by ID on its own connection. Every field is traced before _id is reset, so the
        /// trace records what was removed. Afterwards _id is -1, and a later SaveChanges would
        /// insert the object as a new row. Errors are only logged, and the result is false.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bOperationSuccess = false;
            System.Data.SqlClient.SqlConnection Connection = new System.Data.SqlClient.SqlConnection();
            try
            {
                Connection.ConnectionString = connectionString;
                System.Data.SqlClient.SqlCommand cmdQuery = new System.Data.SqlClient.SqlCommand();
                cmdQuery.Connection = Connection;
                cmdQuery.CommandType = System.Data.CommandType.Text;
                Connection.Open();
                cmdQuery.CommandText = string.Format("DELETE FROM SALTO_EVENT WHERE ID = {0}", _id);
                cmdQuery.ExecuteNonQuery();

                if (traceActive)
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.DELETE, cmdQuery.CommandText, string.Format("Removed record ID = {0} {1}", _id, GetSaveChangesTraceNotes(true)));

                _id = -1;

                bOperationSuccess = true;
            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                    bigLogger.LogException(Ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
            finally
            {
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                    Connection.Close();
            }
            return bOperationSuccess;
        }

        /// <summary>
        /// Fills fields after the base class has read its own columns. Each column is read only if
        /// present, so a partial SELECT leaves the other fields unchanged. A NULL in EVENT_CODE or
        /// ID_DEVICE_KIND makes Convert.ToInt32 throw, which is logged and turns the result false;
        /// fields read before the NULL keep their new values.
        /// </summary>
        protected override bool LoadFromReader(System.Data.SqlClient.SqlDataReader Reader)
        {
            bool bReturn = base.LoadFromReader(Reader);

            try
            {
                if (HasColumn(Reader, "EVENT_CODE")) _eventCode = Convert.ToInt32(Reader["EVENT_CODE"]);
                if (HasColumn(Reader, "EVENT_NAME")) _eventName = Reader["EVENT_NAME"].ToString();
                if (HasColumn(Reader, "ACTIVE_BY_DEFAULT")) _activeByDefault = Static.Conversion.GetBoolFromObjectValue(Reader["ACTIVE_BY_DEFAULT"].ToString());
                if (HasColumn(Reader, "ACTIVE")) _active = Static.Conversion.GetBoolFromObjectValue(Reader["ACTIVE"].ToString());
                if (HasColumn(Reader, "CREATE_ALARM")) _createAlarm = Static.Conversion.GetBoolFromObjectValue(Reader["CREATE_ALARM"].ToString());
                if (HasColumn(Reader, "ID_DEVICE_KIND")) _idDeviceKind = Convert.ToInt32(Reader["ID_DEVICE_KIND"]);

            }
            catch (Exception Ex)
            {
                if (bigLogger != null)
                    bigLogger.LogException(Ex, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);

                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// The table is created only when INFORMATION_SCHEMA lists no columns for SALTO_EVENT, so
        /// the script can run repeatedly. Every data column allows NULL, and ID is the identity
        /// primary key.
        /// </summary>
        public static string CreateTableQuery()
        {
            string sQuery =
            @"
                IF NOT EXISTS (
                    SELECT * 
                    FROM INFORMATION_SCHEMA.COLUMNS 
                    WHERE TABLE_NAME = 'SALTO_EVENT')
                BEGIN
                    CREATE TABLE [dbo].[SALTO_EVENT] (
                        [ID] [int] IDENTITY(1,1) NOT NULL,
                        [EVENT_CODE] [int] NULL,
                        [EVENT_NAME] [nvarchar](255) NULL,
                        [ACTIVE_BY_DEFAULT] [bit] NULL,
                        [ACTIVE] [bit] NULL,
                        [CREATE_ALARM] [bit] NULL,
                        [ID_DEVICE_KIND] [int] NULL,
                        [USERNAME] [nvarchar](50) NULL,
                        [TIMESTAMP] [datetime] NULL
                        CONSTRAINT [PK_SALTO_EVENT] PRIMARY KEY CLUSTERED ([ID] ASC)) ON [PRIMARY]
                END";
            return sQuery;
        }

        /// <summary>
        /// Reads every row, or only the rows matching Where, ordered by EVENT_CODE, and builds one
        /// object per row. Where is raw SQL placed after the keyword WHERE, so "ACTIVE = 1" becomes
        /// "WHERE ACTIVE = 1". A null or empty Where reads all rows. The list is never null; after
        /// an exception it holds the rows read so far, and the query text is logged. Returns true
        /// only when at least one row was loaded.
        /// </summary>
        public static bool Load(BIG.Shared.Classes.Logger Logger, BIGQuery BIGQuery, out System.Collections.Generic.List<SaltoEventDB> ListSaltoEvents, string Where = null)
        {
            ListSaltoEvents = new System.Collections.Generic.List<SaltoEventDB>();
            System.Data.SqlClient.SqlConnection Connection = new System.Data.SqlClient.SqlConnection();
            System.Data.SqlClient.SqlDataReader drDatos = null;

            if (String.IsNullOrEmpty(Where))
            {
                Where = "";
            }
            else
            {
                Where = "WHERE " + Where;
            }
            string sQuery = @"
                SELECT *
                FROM SALTO_EVENT
                " + Where + @"
                ORDER BY EVENT_CODE";
            try
            {
                System.Data.SqlClient.SqlCommand cmdQuery = new System.Data.SqlClient.SqlCommand();
                cmdQuery.Connection = Connection;
                cmdQuery.CommandType = System.Data.CommandType.Text;
                Connection.ConnectionString = BIGQuery.ConnectionString;
                Connection.Open();
                cmdQuery.CommandText = sQuery;
                drDatos = cmdQuery.ExecuteReader();

                while (drDatos.Read())
                {
                    SaltoEventDB SaltoEvent = new SaltoEventDB(Logger, BIGQuery, drDatos);
                    ListSaltoEvents.Add(SaltoEvent);
                }
            }
            catch (Exception Ex)
            {
                if (Logger != null)
                {
                    Logger.LogException(Ex, "SaltoEventDB", System.Reflection.MethodBase.GetCurrentMethod().Name);
                    Logger.LogError("Query: " + sQuery);
                }
            }
            finally
            {
                // The reader is closed before its connection.
                if (drDatos != null && !drDatos.IsClosed)
                    drDatos.Close();
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                    Connection.Close();
            }
            return ListSaltoEvents.Count > 0;
        }
        #endregion
    }
}

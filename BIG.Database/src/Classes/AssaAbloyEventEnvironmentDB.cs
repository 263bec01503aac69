using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;



/**
 * @class AssaAbloyEventEnvironmentDB
 * @brief This class represent a single record in table ASSA_ABLOY_EVENT_ENVIRONMENT
 */


namespace BIG.Database.Classes
{
    /// <summary>
    /// Holds the values last saved in the previous_ fields. The difference between those and the
    /// current fields decides whether SaveChanges writes anything and what goes into the trace.
    /// </summary>
    public class AssaAbloyEventEnvironmentDB: BIGAbstractClassDB, IAssaAbloyEventEnvironmentDB
    {
        private int _idAssaAbloyEvent = -1;            /*!< Foreign Key ASSA_ABLOY_EVENT*/
        private int _idEnvironment = -1;                /*!< Environment*/
        private bool _createAlarm;                      /*!< create alarm on assa abloy action*/

        /// <summary>
        /// These start equal to the field defaults, so a new instance reports no change until a
        /// property is set.
        /// </summary>
        private int _previous_idAssaAbloyEvent = -1;
        private int _previous_idEnvironment = -1;

        private bool _previous_createAlarm;

        /**
         * @brief Foreign key ASSA_ABLOY_EVENT
         */
        public int IDAssaAbloyEvent
        {
            get => _idAssaAbloyEvent;
            set => _idAssaAbloyEvent = value;
        }

        /**
         * @brief Environment
         */
        public int IDEnvironment
        {
            get => _idEnvironment;
            set => _idEnvironment = value;
        }

        /**
         * @brief create alam or not
         */
        public bool CreateAlarm
        {
            get => _createAlarm;
            set => _createAlarm = value;
        }

        /**
         * @brief Constructor.         
         * @param Logger The logger object
         * @param BIGQuery The Query object
         */
        public AssaAbloyEventEnvironmentDB(Logger Logger, BIGQuery BIGQuery) : base(Logger, BIGQuery)
		{
		}
        
        /**
         * @brief Save trace for the current record
         * 
         * This function is called by the abstract class in DBLogger class when someone calls the
         * SaveChanges method
         * @return String contening the list of the changes
         */
        protected override string GetSaveChangesTraceNotes()
        {
            // Only changed fields are listed. An empty result makes SaveChanges skip the UPDATE
            // and report success.
            return GetSaveChangesTraceNotes(false);
        }

        /**
         * @brief Save trace for the current record
         * 
         * This function is called by the abstract class in DBLogger class when someone calls the
         * SaveChanges method
         * @param bTraceAll If true all the fields are reported ...
         * @return String contening the list of the changes
         */
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string sRet = "";

            // A failure here is logged and the fields listed so far are returned. An empty result
            // would make SaveChanges treat the record as unchanged.
            try
            {
                // With bTraceAll every field is listed. Insert and delete traces use this because
                // they have no earlier state to compare.
                if (bTraceAll || _previous_idAssaAbloyEvent != _idAssaAbloyEvent)
                {
                    AddDifferenceToTraceNote("ID_ASSA_ABLOY_EVENT", _previous_idAssaAbloyEvent, _idAssaAbloyEvent, ref sRet);
                }
                if (bTraceAll || _previous_idEnvironment != _idEnvironment)
                {
                    AddDifferenceToTraceNote("ID_ENVIRONMENT", _previous_idEnvironment, _idEnvironment, ref sRet);
                }
                if (bTraceAll || _previous_createAlarm != _createAlarm)
                {
                    AddDifferenceToTraceNote("CREATE_ALARM", _previous_createAlarm, _createAlarm, ref sRet);
                }
            }
            catch (Exception ex)
            {
                bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
            }
            return sRet;
        }

        /**
         * @brief Update record's private variables to compare with new values
         */
        public override void UpdatePreviousValues()
        {
            // SaveChanges calls this at its end when the save succeeds. After that, GetSaveChangesTraceNotes returns
            // empty until a property changes again.
            _previous_idAssaAbloyEvent = _idAssaAbloyEvent;
            _previous_idEnvironment = _idEnvironment;
            _previous_createAlarm = _createAlarm;
        }

        /**
         * @brief Define trace details
         */
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.DB;
            traceSection = BIG.Static.Enum.BlackBox.Section.DBTrace;
            traceCategory = BIG.Static.Enum.BlackBox.Category.AssaAbloyEventEnv;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.None;
            fx = "ASSA_ABLOY_EVENT_ENVIRONMENT";
        }

        /**
         * @brief Returns the trace keywords
         * @return String contening the keywords
         */
        protected override string GetTraceKeywords()
        {
            // Example: event 12 and environment 3 give "12|3".
            return _idAssaAbloyEvent.ToString() + "|" + _idEnvironment.ToString();
        }

        /**
         * @brief Save changes to DB
         * @param CurrentUsernameEdit Username who has edited the record
         * @param ExceptionMessage  returns the exeption if it occurs on save                     
         * @return true if successful, false in case of errors
         */
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRet = false;
            bool bForceUpdate = false;

            SqlConnection cONDTmp = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                cONDTmp.ConnectionString = connectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = cONDTmp;
                sqlCommand.CommandType = CommandType.Text;
                cONDTmp.Open();



                // While fw is -1 the row is inserted. fw then takes the returned identity, so the
                // next call updates instead.
                if (fw == -1)
                {
                    // SCOPE_IDENTITY returns the identity made by this INSERT in this scope, not
                    // one made by a trigger.
                    sqlCommand.CommandText = String.Format(@"
                        SET NOCOUNT ON; 
                        INSERT INTO ASSA_ABLOY_EVENT_ENVIRONMENT (
                            ID_ASSA_ABLOY_EVENT,
                            ID_ENVIRONMENT,
                            CREATE_ALARM,
                            USERNAME,
                            TIMESTAMP
                        ) VALUES (
                            {0},
                            {1},
                            {2},
                            N'{3}',
                            GETDATE()
                        )
                        SELECT SCOPE_IDENTITY() AS ANAID;",
                        _idAssaAbloyEvent,
                        _idEnvironment,
                        Conversion.GetBitFromBoolean(_createAlarm),
                        Conversion.StrToSQL(CurrentUsernameEdit));
                    object tmpValue = sqlCommand.ExecuteScalar();
                    // If no value comes back, fw stays -1 and the call returns false.
                    if (tmpValue != null)
                    {
                        fw = Convert.ToInt32(tmpValue);
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Insert, sqlCommand.CommandText, string.Format("New record ID = {0} {1}", fw, GetSaveChangesTraceNotes(true)));
                        }
                        // This forces the TIMESTAMP re-read below, because the stored time was set
                        // by GETDATE() on the server.
                        bForceUpdate = true;
                    }
                }
                else
                {
                    string strNotes = GetSaveChangesTraceNotes();
                    // Empty notes mean nothing changed since the last save. No SQL is sent and the
                    // call counts as success.
                    if (strNotes.Length > 0)
                    {
                        string sTimeE = "";
                        // DateTime.MinValue is matched against a NULL TIMESTAMP column rather than
                        // compared as a date.
                        if (timeStamp == DateTime.MinValue)
                        {
                            sTimeE = "TIMESTAMP IS NULL";
                        }
                        else
                        {
                            sTimeE = "TIMESTAMP = " + BIG.Static.Conversion.DateTimeToSQL(timeStamp);
                        }
                        // The TIMESTAMP guard means no row is hit if the stored time differs from
                        // the one held here. ExecuteNonQuery then returns 0 and SaveChanges
                        // returns false.
                        sqlCommand.CommandText = string.Format(@"
                            UPDATE ASSA_ABLOY_EVENT_ENVIRONMENT SET 
                                ID_ASSA_ABLOY_EVENT = {0}, 
                                ID_ENVIRONMENT = {1}, 
                                CREATE_ALARM = {2},
                                USERNAME = N'{3}',
                                TIMESTAMP = GETDATE()
                            WHERE ID = {4} AND {5}",                       
                            _idAssaAbloyEvent,
                            _idEnvironment,
                            Conversion.GetBitFromBoolean(_createAlarm),
                            Conversion.StrToSQL(CurrentUsernameEdit),
                            fw,
                            sTimeE);
                        bForceUpdate = (sqlCommand.ExecuteNonQuery() > 0);
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Update, sqlCommand.CommandText, strNotes);
                        }
                    }
                    else
                    {
                        bRet = true;
                    }
                }
                if (bForceUpdate)
                {
                    bRet = true;
                    // The server time just written is read back so that the next UPDATE guard
                    // compares against the exact stored value.
                    sqlCommand.CommandText = string.Format("SELECT TIMESTAMP FROM ASSA_ABLOY_EVENT_ENVIRONMENT WHERE ID = {0}", fw);
                    timeStamp = Convert.ToDateTime(sqlCommand.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                }
                if (bRet)
                {
                    UpdatePreviousValues();
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and handed back through ExceptionMessage; the return value
                // stays false.
                bigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
                ExceptionMessage = ex.Message;
            }
            finally
            {
                if (cONDTmp != null && cONDTmp.State != ConnectionState.Closed)
                {
                    cONDTmp.Close();
                }
            }
            return bRet;
        }

        /**
         * @brief Delete a ASSA_ABLOY_EVENT_ENVIRONMENT record
         * @param CurrentUsernameEdit Username who require the DB to delete the current record
         */
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRet = false;
            SqlConnection cONDTmp = new SqlConnection();

            try
            {
                cONDTmp.ConnectionString = connectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = cONDTmp;
                sqlCommand.CommandType = CommandType.Text;
                cONDTmp.Open();
      
                // The row count is not checked, so the call returns true even when no row matched.
                sqlCommand.CommandText = string.Format("DELETE FROM ASSA_ABLOY_EVENT_ENVIRONMENT WHERE ID = {0}", fw);
                sqlCommand.ExecuteNonQuery();
                if (traceActive)
                {
                    // GetSaveChangesTraceNotes(true) lists every field, so the removed values stay
                    // in the trace.
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Delete, sqlCommand.CommandText, string.Format("Removed record ID = {0} {1}", fw, GetSaveChangesTraceNotes(true)));
                }
                // fw is reset to -1, so a later SaveChanges inserts a new row instead of updating
                // the deleted one.
                fw = -1;
                bRet = true;
            }
            catch(Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
            finally
            {
                if (cONDTmp != null && cONDTmp.State != ConnectionState.Closed)
                {
                    cONDTmp.Close();
                }
            }
            return bRet;
        }
    }
}

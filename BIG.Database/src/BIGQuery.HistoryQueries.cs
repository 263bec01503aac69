/*
 * Reads history records (commands, bus telegrams, logins, accesses, presences, reservations) from
 * the BIG database, and also deletes unused time slots. Each method opens its own SqlConnection
 * from _connectionString and builds a text SQL statement. That statement uses either the caller's
 * Where text as given or a default window starting at midnight of an earlier day. It then walks a
 * SqlDataReader and hands each row, by ref, to a row mapper such as CommandHistoryData or
 * AccessHistoryData. The out list is created before the try, so callers always receive a list, and
 * any rows added before an exception stay in it. Errors are logged through _bigLogger and turned
 * into a false result, and each finally block closes the reader and connection if they are still
 * open. Where currentUserID is above -1, the telegram, access and presence readers drop rows that
 * GetPermissionObjectByIDUserObjectID rejects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using BIG.Static;

namespace BIG.Database
{
    /// <summary>
    /// Class BIGQuery for query from database BIG
    /// </summary>
    public partial class BIGQuery
    {
        /// <summary>
        /// Deletes TIME_SLOTS rows that have an empty NAME and an ID above 1 and that are
        /// referenced by neither timeslot column of CARD_ENVIRONMENT. The method returns nothing,
        /// so callers cannot tell whether any rows were removed or whether the statement failed.
        /// </summary>
        public void DeleteUnusedTimeSlots()
        {
            // Created outside the try so that the finally block can still reach it if Open or
            // ExecuteNonQuery throws.
            SqlConnection SqlConn = new SqlConnection();
            try
            {
                _bigLogger?.Log(99, "Removing unused time slots (without name and with ID>1)");

                SqlConn.ConnectionString = _connectionString;
                SqlCommand SqlConnCmd = new SqlCommand
                {
                    Connection = SqlConn,
                    CommandType = CommandType.Text
                };
                SqlConn.Open();

                // Both NOT IN subqueries must pass, so a slot used only as ID_TIMESLOT_2 is kept
                // just like one used as ID_TIMESLOT.
                SqlConnCmd.CommandText = "DELETE FROM TIME_SLOTS WHERE ID>1 AND NAME='' AND ID NOT IN (SELECT ID_TIMESLOT FROM CARD_ENVIRONMENT) AND ID NOT IN (SELECT ID_TIMESLOT_2 FROM CARD_ENVIRONMENT)";
                SqlConnCmd.ExecuteNonQuery();

                // Closed here on success, so the finally check sees ConnectionState.Closed and
                // does nothing.
                SqlConn.Close();

                return;
            }
            catch (Exception e)
            {
                // Only the exception message is logged and the exception is not rethrown.
                _bigLogger?.Log(99, "DeleteUnusedTimeSlots: " + e.Message);
                return;
            }
            finally
            {
                // Closes the connection on the exception path, for example when ExecuteNonQuery
                // throws after Open succeeded.
                if (SqlConn != null && SqlConn.State != ConnectionState.Closed)
                {
                    SqlConn.Close();
                }
            }
        }

        /// <summary>
        /// Get commands history by Where Clause from database BIG
        /// </summary>
        /// <param name="Where">Where conditions</param>
        /// <param name="CommandsHistory">Result with List of HistoryCommand</param>
        /// <returns>true if found, false if not</returns>
        public bool GetCommandsHistoryByWhereClause(string Where, out List<BIG.Database.Classes.HistoryCommand> CommandsHistory)
        {
            bool retVal = false;
            SqlConnection SqlConn = new SqlConnection();
            SqlCommand SqlConnCmd;
            SqlDataReader SqlConnDataReader = null;

            // Assigned before the try so the out parameter is set even if Open throws; the Clear
            // below then has nothing to remove.
            CommandsHistory = new List<BIG.Database.Classes.HistoryCommand>();
            try
            {
                CommandsHistory.Clear();

                SqlConnCmd = new SqlCommand();
                SqlConn.ConnectionString = _connectionString;
                SqlConnCmd.Connection = SqlConn;
                SqlConnCmd.CommandType = CommandType.Text;

                SqlConn.Open();
                // The trailing space keeps the appended WHERE separated from the table name.
                SqlConnCmd.CommandText = "SELECT LOG_COMMANDS.* FROM LOG_COMMANDS ";

                // Where is inserted as raw SQL after WHERE, so it must be a valid predicate over
                // LOG_COMMANDS columns. When it is null or empty, the default window starts at
                // midnight of the previous day. For example, a call at 15:00 on the 10th returns
                // rows logged from the 9th at 00:00 onward.
                if ((Where != null) && (Where.Length > 0))
                {
                    SqlConnCmd.CommandText += " WHERE " + Where + " ORDER BY LOG_DATETIME DESC";
                }
                else
                {
                    SqlConnCmd.CommandText += " WHERE LOG_DATETIME>=" + BIG.Static.Conversion.DateTimeToSQL(DateTime.Today.AddDays(-1)) + " ORDER BY LOG_DATETIME DESC";
                }
                SqlConnDataReader = SqlConnCmd.ExecuteReader();

                // An empty result returns false with an empty list; true means at least one row
                // was mapped.
                if (SqlConnDataReader.HasRows)
                {
                    while (SqlConnDataReader.Read() == true)
                    {
                        // CommandHistoryData reads the reader's current row; the loop advances the
                        // reader, not the mapper.
                        CommandsHistory.Add(CommandHistoryData(ref SqlConnDataReader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                // Closed explicitly on success; the finally block only acts when an exception
                // skipped these lines.
                SqlConnDataReader.Close();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                // The caller's Where text is written into the log so a failing predicate can be
                // seen there.
                _bigLogger?.Log(99, this.GetType().Name, "GetCommandsHistoryByWhereClause WHERE='" + Where + "', exception: ", e.Message);
                retVal = false;
            }
            finally
            {
                if (SqlConnDataReader != null && SqlConnDataReader.IsClosed == false)
                {
                    SqlConnDataReader.Close();
                }
                if (SqlConn != null && SqlConn.State != ConnectionState.Closed)
                {
                    SqlConn.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Get telegrams history by Where Clause from database BIG
        /// </summary>
        /// <param name="Where">Where conditions</param>
        /// <param name="TelegramsHistory">Result with List of HistoryTelegram</param>
        /// <returns>true if found, false if not</returns>
        public bool GetTelegramsHistoryByWhereClause(string Where, out List<BIG.Database.Classes.HistoryTelegram> TelegramsHistory)
        {
            // Both settings are read before the try, so an exception thrown by these calls is not
            // caught or logged by this method.
            bool archiveEnabled = Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_LogTelegrams_EnableArchive", "VALUE", false, true);
            string TelegramsArchiveDBName = "";
            if (archiveEnabled)
            {
                // The archive table name is only looked up when archiving is enabled; an empty
                // name later selects the live-table-only query.
                TelegramsArchiveDBName = Static.DB.GetDatabaseParameter(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CoreManager_LogTelegrams_ArchiveDBTable", "VALUE", "", true);
            }

            bool retVal = false;
            SqlConnection SqlConn = new SqlConnection();
            SqlCommand SqlConnCmd;
            SqlDataReader SqlConnDataReader = null;

            TelegramsHistory = new List<BIG.Database.Classes.HistoryTelegram>();
            try
            {
                TelegramsHistory.Clear();

                SqlConnCmd = new SqlCommand();
                SqlConn.ConnectionString = _connectionString;
                SqlConnCmd.Connection = SqlConn;
                SqlConnCmd.CommandType = CommandType.Text;

                SqlConn.Open();
                if ((Where != null) && (Where.Length > 0))
                {
                    // With an archive table, the same Where is applied to both tables and the
                    // results are merged with UNION before sorting. UNION needs the archive table
                    // to have the same column layout as LOG_TELEGRAMS, and it collapses rows that
                    // are identical in every column. The default window at the else branch below
                    // reads only LOG_TELEGRAMS, even when archiving is enabled.
                    if (TelegramsArchiveDBName != "")
                    {
                        SqlConnCmd.CommandText = "SELECT tLogTelegram.* FROM (SELECT * FROM LOG_TELEGRAMS WHERE " + Where + " UNION SELECT * FROM " + TelegramsArchiveDBName + " WHERE " + Where + ") AS tLogTelegram ORDER BY LOG_DATETIME DESC";
                    }
                    else
                    {
                        SqlConnCmd.CommandText = "SELECT LOG_TELEGRAMS.* FROM LOG_TELEGRAMS  WHERE " + Where + " ORDER BY LOG_DATETIME DESC";
                    }
                }
                else
                {
                    SqlConnCmd.CommandText = "SELECT LOG_TELEGRAMS.*  FROM LOG_TELEGRAMS  WHERE LOG_DATETIME>=" + BIG.Static.Conversion.DateTimeToSQL(DateTime.Today.AddDays(-1)) + " ORDER BY LOG_DATETIME DESC";
                }
                SqlConnDataReader = SqlConnCmd.ExecuteReader();

                // Overwritten by the out parameter of GetTreeNodesByWhereClause on every row.
                List<BIG.Database.Classes.BIGTreeNodeDB> tempNodes = new List<BIG.Database.Classes.BIGTreeNodeDB>();

                if (SqlConnDataReader.HasRows)
                {
                    while (SqlConnDataReader.Read() == true)
                    {
                        // Looks up the tree node whose address row matches this telegram's ADDRESS
                        // and INSTANCEGUID. Single quotes in those values are doubled so they stay
                        // inside the SQL string literals; for example, a value a'b becomes a''b.
                        if (GetTreeNodesByWhereClause("ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE ADDRESS = '" + SqlConnDataReader["ADDRESS"]?.ToString()?.Replace("'", "''") + "' AND INSTANCEGUID = '" + SqlConnDataReader["INSTANCEGUID"]?.ToString()?.Replace("'", "''") + "')", out tempNodes))
                        {
                            // With a matching node, the row is kept if currentUserID is -1, or if
                            // the user holds BUS_NODE permission on the first node returned. A
                            // currentUserID below -1 fails both tests and drops the row.
                            if ((this.currentUserID > -1 && GetPermissionObjectByIDUserObjectID(this.currentUserID, tempNodes[0].ID, BIG.Static.Enum.PermissionObjectKind.BUS_NODE)) || this.currentUserID == -1)
                            {
                                TelegramsHistory.Add(TelegramHistoryData(ref SqlConnDataReader));
                            }
                        }
                        else
                        {
                            // A telegram with no matching tree node is added without any
                            // permission check.
                            TelegramsHistory.Add(TelegramHistoryData(ref SqlConnDataReader));
                        }
                    }
                    // True whenever the query returned rows, even if the permission check removed
                    // all of them and the list is empty.
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                SqlConnDataReader.Close();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                _bigLogger?.Log(99, this.GetType().Name, "GetTelegramsHistoryByWhereClause WHERE='" + Where + "', exception: ", e.Message);
                retVal = false;
            }
            finally
            {
                if (SqlConnDataReader != null && SqlConnDataReader.IsClosed == false)
                {
                    SqlConnDataReader.Close();
                }
                if (SqlConn != null && SqlConn.State != ConnectionState.Closed)
                {
                    SqlConn.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Get logins history by Where Clause from database BIG
        /// </summary>
        /// <param name="UserLanguage">Language of the descriptions</param>
        /// <param name="Where">Where conditions</param>
        /// <param name="LoginsHistory">Result with List of HistoryLogin</param>
        /// <returns>true if found, false if not</returns>
        public bool GetLoginsHistoryByWhereClause(string UserLanguage, string Where, out List<BIG.Database.Classes.HistoryLogin> LoginsHistory)
        {
            bool retVal = false;
            SqlConnection SqlConn = new SqlConnection();
            SqlCommand SqlConnCmd;
            SqlDataReader SqlConnDataReader = null;

            LoginsHistory = new List<BIG.Database.Classes.HistoryLogin>();
            try
            {
                LoginsHistory.Clear();

                SqlConnCmd = new SqlCommand();
                SqlConn.ConnectionString = _connectionString;
                SqlConnCmd.Connection = SqlConn;
                SqlConnCmd.CommandType = CommandType.Text;

                SqlConn.Open();
                if ((Where != null) && (Where.Length > 0))
                {
                    // The LEFT OUTER JOINs keep history rows whose user or protection level has no
                    // match; the joined columns are then NULL for the mapper.
                    SqlConnCmd.CommandText = "SELECT USERS_HISTORY.*, SURNAME, NAME, DESCRIPTION, DESCRIPTION_1031, DESCRIPTION_1033, DESCRIPTION_1034, DESCRIPTION_1036 FROM USERS_HISTORY LEFT OUTER JOIN USERS ON USERS_HISTORY.ID_USER = USERS.ID LEFT OUTER JOIN LEVELS_PROTECTION ON USERS.ID_LEVEL_PROTECTION = LEVELS_PROTECTION.ID  WHERE " + Where + " ORDER BY LOGIN DESC";
                }
                else
                {
                    // The default window is wider here, starting at midnight seven days before
                    // today.
                    SqlConnCmd.CommandText = "SELECT USERS_HISTORY.*, SURNAME, NAME, DESCRIPTION, DESCRIPTION_1031, DESCRIPTION_1033, DESCRIPTION_1034, DESCRIPTION_1036 FROM USERS_HISTORY LEFT OUTER JOIN USERS ON USERS_HISTORY.ID_USER = USERS.ID LEFT OUTER JOIN LEVELS_PROTECTION ON USERS.ID_LEVEL_PROTECTION = LEVELS_PROTECTION.ID  WHERE LOGIN>=" + BIG.Static.Conversion.DateTimeToSQL(DateTime.Today.AddDays(-7)) + " ORDER BY LOGIN DESC";
                }
                SqlConnDataReader = SqlConnCmd.ExecuteReader();

                if (SqlConnDataReader.HasRows)
                {
                    while (SqlConnDataReader.Read() == true)
                    {
                        // UserLanguage is passed through to LoginHistoryData, which receives all
                        // the DESCRIPTION columns selected above.
                        LoginsHistory.Add(LoginHistoryData(UserLanguage, ref SqlConnDataReader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                SqlConnDataReader.Close();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                _bigLogger?.Log(99, this.GetType().Name, "GetLoginsHistoryByWhereClause WHERE='" + Where + "', exception: ", e.Message);
                retVal = false;
            }
            finally
            {
                if (SqlConnDataReader != null && SqlConnDataReader.IsClosed == false)
                {
                    SqlConnDataReader.Close();
                }
                if (SqlConn != null && SqlConn.State != ConnectionState.Closed)
                {
                    SqlConn.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Get accesses history by Where Clause from database BIG
        /// </summary>
        /// <param name="Where">Where conditions</param>
        /// <param name="AccessesHistory">Result with List of HistoryAccess</param>
        /// <returns>true if found, false if not</returns>
        public bool GetAccessesHistoryByWhereClause(string Where, out List<BIG.Database.Classes.HistoryAccess> AccessesHistory)
        {
            bool retVal = false;
            SqlConnection SqlConn = new SqlConnection();
            SqlCommand SqlConnCmd;
            SqlDataReader SqlConnDataReader = null;
            // Read once per call and passed to AccessHistoryData for every row; as with the
            // telegram settings, it is outside the try.
            bool SensitiveData = Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);

            AccessesHistory = new List<BIG.Database.Classes.HistoryAccess>();
            try
            {
                AccessesHistory.Clear();

                SqlConnCmd = new SqlCommand();
                SqlConn.ConnectionString = _connectionString;
                SqlConnCmd.Connection = SqlConn;
                SqlConnCmd.CommandType = CommandType.Text;

                SqlConn.Open();
                if ((Where != null) && (Where.Length > 0))
                {
                    // The CASE returns CARD_CODE under the alias CARD_NUMBER when the card number
                    // converts to '0', and otherwise returns the number as text. The caller's
                    // Where is joined to the event filter with AND, which binds tighter than OR,
                    // so a predicate containing a top-level OR needs its own parentheses.
                    SqlConnCmd.CommandText = "SELECT ACCESS_HISTORY.ID, ACCESS_HISTORY.RESULT_EVENT,  case WHEN Convert(varchar(50), ACCESS_HISTORY.CARD_NUMBER) = '0' THEN  ACCESS_HISTORY.CARD_CODE else Convert(varchar(50), ACCESS_HISTORY.CARD_NUMBER)  end as CARD_NUMBER,ACCESS_HISTORY.CARD_IDENTIFICATION, ACCESS_HISTORY.CARDUID, ACCESS_HISTORY.CUSTOMER_NAME, ACCESS_HISTORY.DESCRIPTION_DEVICE, ACCESS_HISTORY.DESCRIPTION_ENVIRONMENT, ACCESS_HISTORY.TIMESTAMP, ACCESS_HISTORY.N_ROOM, ENVIRONMENT.N_ROOM AS ENV_N_ROOM, ENVIRONMENT.ID AS ID_ENVIRONMENT FROM ACCESS_HISTORY LEFT OUTER JOIN CUSTOMERS_STAFF ON ACCESS_HISTORY.ID_CUSTOMER = CUSTOMERS_STAFF.ID LEFT OUTER JOIN ENVIRONMENT ON ACCESS_HISTORY.ID_ENVIRONMENT = ENVIRONMENT.ID WHERE " + Where + " AND EVENT=" + ((int)global::BIG.Static.Enum.AccessHistoryType.AccessEvent).ToString();
                }
                else
                {
                    SqlConnCmd.CommandText = "SELECT ACCESS_HISTORY.ID, ACCESS_HISTORY.RESULT_EVENT,  case WHEN Convert(varchar(50), ACCESS_HISTORY.CARD_NUMBER) = '0' THEN  ACCESS_HISTORY.CARD_CODE else Convert(varchar(50), ACCESS_HISTORY.CARD_NUMBER)  end as CARD_NUMBER,ACCESS_HISTORY.CARD_IDENTIFICATION, ACCESS_HISTORY.CARDUID, ACCESS_HISTORY.CUSTOMER_NAME, ACCESS_HISTORY.DESCRIPTION_DEVICE, ACCESS_HISTORY.DESCRIPTION_ENVIRONMENT, ACCESS_HISTORY.TIMESTAMP, ACCESS_HISTORY.N_ROOM, ENVIRONMENT.N_ROOM AS ENV_N_ROOM, ENVIRONMENT.ID AS ID_ENVIRONMENT FROM ACCESS_HISTORY LEFT OUTER JOIN CUSTOMERS_STAFF ON ACCESS_HISTORY.ID_CUSTOMER = CUSTOMERS_STAFF.ID LEFT OUTER JOIN ENVIRONMENT ON ACCESS_HISTORY.ID_ENVIRONMENT = ENVIRONMENT.ID WHERE ACCESS_HISTORY.TIMESTAMP>=" + BIG.Static.Conversion.DateTimeToSQL(DateTime.Today.AddDays(-1)) + " AND EVENT=" + ((int)global::BIG.Static.Enum.AccessHistoryType.AccessEvent).ToString();
                }
                // Appended after either branch, so both queries share the same newest-first order.
                SqlConnCmd.CommandText += " ORDER BY ACCESS_HISTORY.TIMESTAMP DESC";

                SqlConnDataReader = SqlConnCmd.ExecuteReader();
                if (SqlConnDataReader.HasRows)
                {
                    while (SqlConnDataReader.Read() == true)
                    {
                        // With a user set, rows whose ID_ENVIRONMENT is NULL from the LEFT OUTER
                        // JOIN are dropped before any permission lookup. Rows with an environment
                        // are kept only if the user has ENVIRONMENT permission on it. With
                        // currentUserID -1, every row is kept.
                        if ((this.currentUserID > -1 && !System.DBNull.Value.Equals(SqlConnDataReader["ID_ENVIRONMENT"]) && GetPermissionObjectByIDUserObjectID(this.currentUserID, System.Convert.ToInt32(SqlConnDataReader["ID_ENVIRONMENT"]), BIG.Static.Enum.PermissionObjectKind.ENVIRONMENT)) || this.currentUserID == -1)
                        {
                            AccessesHistory.Add(AccessHistoryData(ref SqlConnDataReader, SensitiveData));
                        }
                    }
                    // As in the other readers, true only says that the query returned rows, not
                    // that any survived the filter.
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                SqlConnDataReader.Close();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                _bigLogger?.Log(99, this.GetType().Name, "GetAccessesHistoryByWhereClause WHERE='" + Where + "', exception: ", e.Message);
                retVal = false;
            }
            finally
            {
                if (SqlConnDataReader != null && SqlConnDataReader.IsClosed == false)
                {
                    SqlConnDataReader.Close();
                }
                if (SqlConn != null && SqlConn.State != ConnectionState.Closed)
                {
                    SqlConn.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Get the latest 400 accesses history by Where Clause from database BIG
        /// </summary>
        /// <param name="Where">Where conditions</param>
        /// <param name="AccessesHistory">Result with List of HistoryAccess</param>
        /// <returns>true if found, false if not</returns>
        public bool GetAccessesHistoryByWhereClauseTop400(string Where, out List<BIG.Database.Classes.HistoryAccess> AccessesHistory)
        {
            bool retVal = false;
            SqlConnection SqlConn = new SqlConnection();
            SqlCommand SqlConnCmd;
            SqlDataReader SqlConnDataReader = null;
            // The same encryption setting as in GetAccessesHistoryByWhereClause, read before the
            // try.
            bool SensitiveData = Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);

            AccessesHistory = new List<BIG.Database.Classes.HistoryAccess>();
            // Declared outside the try so the catch block can log the query text; it is still
            // empty if Open throws.
            string selectQuery = "";
            try
            {
                AccessesHistory.Clear();

                SqlConnCmd = new SqlCommand();
                SqlConn.ConnectionString = _connectionString;
                SqlConnCmd.Connection = SqlConn;
                SqlConnCmd.CommandType = CommandType.Text;

                SqlConn.Open();

                // Replaces the caller's empty Where with the previous-midnight window, so the
                // WHERE clause below always has a left-hand predicate.
                if (String.IsNullOrEmpty(Where))
                {
                    Where = "ACCESS_HISTORY.TIMESTAMP >= " + BIG.Static.Conversion.DateTimeToSQL(DateTime.Today.AddDays(-1));
                }

                // TOP 400 is applied in SQL before the permission filter runs in C#. As a result,
                // the list can hold fewer than 400 rows even when the user may see more. The
                // column list matches the one in GetAccessesHistoryByWhereClause, so the same
                // AccessHistoryData mapper can read it.
                selectQuery = String.Format(@"
                    SELECT TOP 400 
                        ACCESS_HISTORY.ID, 
                        ACCESS_HISTORY.RESULT_EVENT,
                        CASE WHEN Convert(varchar(50), ACCESS_HISTORY.CARD_NUMBER) = '0' THEN ACCESS_HISTORY.CARD_CODE ELSE Convert(varchar(50), ACCESS_HISTORY.CARD_NUMBER) END AS CARD_NUMBER,
                        ACCESS_HISTORY.CARD_IDENTIFICATION, 
                        ACCESS_HISTORY.CUSTOMER_NAME, 
                        ACCESS_HISTORY.DESCRIPTION_DEVICE, 
                        ACCESS_HISTORY.DESCRIPTION_ENVIRONMENT,
                        ACCESS_HISTORY.TIMESTAMP, 
                        ACCESS_HISTORY.N_ROOM, 
                        ACCESS_HISTORY.CARDUID,
                        ENVIRONMENT.N_ROOM AS ENV_N_ROOM, 
                        ENVIRONMENT.ID AS ID_ENVIRONMENT 
                    FROM ACCESS_HISTORY 
                        LEFT OUTER JOIN CUSTOMERS_STAFF ON ACCESS_HISTORY.ID_CUSTOMER = CUSTOMERS_STAFF.ID
                        LEFT OUTER JOIN ENVIRONMENT ON ACCESS_HISTORY.ID_ENVIRONMENT = ENVIRONMENT.ID 
                    WHERE {0} AND EVENT = {1}
                    ORDER BY ACCESS_HISTORY.TIMESTAMP DESC", Where, ((int)global::BIG.Static.Enum.AccessHistoryType.AccessEvent));

                SqlConnCmd.CommandText = selectQuery;

                SqlConnDataReader = SqlConnCmd.ExecuteReader();
                if (SqlConnDataReader.HasRows)
                {
                    while (SqlConnDataReader.Read() == true)
                    {
                        // The permission rule is the same as in GetAccessesHistoryByWhereClause:
                        // with a user set, NULL environments are dropped; with -1, everything is
                        // kept.
                        if ((this.currentUserID > -1 && !System.DBNull.Value.Equals(SqlConnDataReader["ID_ENVIRONMENT"]) && GetPermissionObjectByIDUserObjectID(this.currentUserID, System.Convert.ToInt32(SqlConnDataReader["ID_ENVIRONMENT"]), BIG.Static.Enum.PermissionObjectKind.ENVIRONMENT)) || this.currentUserID == -1)
                        {
                            AccessesHistory.Add(AccessHistoryData(ref SqlConnDataReader, SensitiveData));
                        }
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }

                SqlConnDataReader.Close();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                // Logs the full query text, which includes the caller's Where, alongside the
                // exception message.
                this._bigLogger?.LogError("Query: " + selectQuery + " Exception:" + e.Message, GetType().Name, "GetAccessesHistoryByWhereClauseTop400");
                retVal = false;
            }
            finally
            {
                if (SqlConnDataReader != null && SqlConnDataReader.IsClosed == false)
                {
                    SqlConnDataReader.Close();
                }
                if (SqlConn != null && SqlConn.State != ConnectionState.Closed)
                {
                    SqlConn.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Get the latest 400 presences history by Where Clause from database BIG
        /// </summary>
        /// <param name="Where">Where conditions</param>
        /// <param name="EndPresenceDate">Last day for the end of presence</param>
        /// <param name="PresencesHistory">Result with List of HistoryPresence</param>
        /// <returns>true if found, false if not</returns>
        public bool GetPresenceSHistoryByWhereClauseTop400(string Where, DateTime EndPresenceDate, out List<BIG.Database.Classes.HistoryPresence> PresencesHistory)
        {
            bool retVal = false;
            SqlConnection SqlConn = new SqlConnection();
            SqlDataReader SqlConnDataReader = null;
            // The same encryption setting, passed to PresenceHistoryData for every row.
            bool SensitiveData = Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);

            PresencesHistory = new List<BIG.Database.Classes.HistoryPresence>();
            string selectQuery = "";
            try
            {
                PresencesHistory.Clear();

                SqlCommand SqlConnCmd = new SqlCommand();
                SqlConn.ConnectionString = _connectionString;
                SqlConnCmd.Connection = SqlConn;
                SqlConnCmd.CommandType = CommandType.Text;

                SqlConn.Open();

                // Pairs each presence start row (StartTable) with the earliest later event for the
                // same card number, device and environment that has the Entrance_Fullset result.
                // That event's timestamp comes back as RemovedTag. OUTER APPLY keeps start rows
                // that have no such event, with a NULL RemovedTag. The INNER JOIN on ENVIRONMENT
                // drops start rows whose environment does not exist. Because of that join
                // condition, both columns named ID_ENVIRONMENT carry the same value.
                selectQuery = String.Format(@"
                    SELECT TOP 400 
                        EndTable.RemovedTag,
                        StartTable.ID,
                        StartTable.EVENT,
                        StartTable.RESULT_EVENT,
                        StartTable.ID_CARD,
                        StartTable.CARD_NUMBER,
                        StartTable.CARD_IDENTIFICATION,
                        StartTable.ID_CUSTOMER,
                        StartTable.CUSTOMER_NAME,
                        StartTable.ID_DEVICE,
                        StartTable.DESCRIPTION_DEVICE,
                        StartTable.ID_ENVIRONMENT,
                        StartTable.DESCRIPTION_ENVIRONMENT,
                        StartTable.TIMESTAMP,
                        ENVIRONMENT.N_ROOM, 
                        ENVIRONMENT.ID AS ID_ENVIRONMENT
                    FROM ACCESS_HISTORY AS StartTable
                        LEFT OUTER JOIN CUSTOMERS_STAFF ON StartTable.ID_CUSTOMER = CUSTOMERS_STAFF.ID
                        INNER JOIN ENVIRONMENT ON StartTable.ID_ENVIRONMENT = ENVIRONMENT.ID
                        OUTER APPLY (
                            SELECT TOP 1 [TIMESTAMP] AS RemovedTag 
                            FROM ACCESS_HISTORY
                            WHERE 
                                [TIMESTAMP] >= StartTable.[TIMESTAMP] AND 
                                [EVENT] = {0} AND 
                                RESULT_EVENT = {1} AND 
                                CARD_NUMBER = StartTable.CARD_NUMBER AND 
                                ID_DEVICE = StartTable.ID_DEVICE AND 
                                ID_ENVIRONMENT = StartTable.ID_ENVIRONMENT", ((int)global::BIG.Static.Enum.AccessHistoryType.PresenceEvent), ((int)global::BIG.Static.Enum.AccessResultType.Entrance_Fullset));
                // DateTime.MinValue means no upper bound on the matching end event. A date that
                // carries a time of day moves the bound to that same time on the next day.
                if (EndPresenceDate != DateTime.MinValue)
                {
                    selectQuery += " AND TIMESTAMP <= " + BIG.Static.Conversion.DateTimeToSQL(EndPresenceDate.AddDays(1)); // add 1 days to take events from 00:00 to 23:59:59,998
                }
                // Together with TOP 1, ordering by TIMESTAMP makes the apply return the earliest
                // matching end event rather than an arbitrary one.
                selectQuery += " ORDER BY [TIMESTAMP]) AS EndTable ";

                // The default window is qualified with StartTable because ACCESS_HISTORY also
                // appears inside the apply.
                if (String.IsNullOrEmpty(Where))
                {
                    Where = "StartTable.TIMESTAMP >= " + BIG.Static.Conversion.DateTimeToSQL(DateTime.Today.AddDays(-1));
                }

                // Keeps only start rows whose result is Presence_Start or Entrance_Open; the
                // parentheses keep the OR from escaping the caller's predicate. As in the access
                // query, TOP 400 is counted before the permission filter.
                selectQuery += String.Format(@"
                    WHERE 
                        {0} AND 
                        EVENT = {1} AND (
                            RESULT_EVENT = {2} OR 
                            RESULT_EVENT = {3}
                        )
                    ORDER BY StartTable.[TIMESTAMP] DESC", Where, ((int)global::BIG.Static.Enum.AccessHistoryType.PresenceEvent), ((int)global::BIG.Static.Enum.AccessResultType.Presence_Start), ((int)global::BIG.Static.Enum.AccessResultType.Entrance_Open));

                SqlConnCmd.CommandText = selectQuery;

                SqlConnDataReader = SqlConnCmd.ExecuteReader();
                if (SqlConnDataReader.HasRows)
                {
                    while (SqlConnDataReader.Read() == true)
                    {
                        // No DBNull check is needed here because the INNER JOIN on ENVIRONMENT
                        // guarantees a non-NULL ID_ENVIRONMENT.
                        if ((this.currentUserID > -1 && GetPermissionObjectByIDUserObjectID(this.currentUserID, System.Convert.ToInt32(SqlConnDataReader["ID_ENVIRONMENT"]), BIG.Static.Enum.PermissionObjectKind.ENVIRONMENT)) || this.currentUserID == -1)
                        {
                            PresencesHistory.Add(PresenceHistoryData(ref SqlConnDataReader, SensitiveData));
                        }
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }

                SqlConnDataReader.Close();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                // On failure, the whole generated query is logged together with the exception
                // message.
                this._bigLogger?.LogError("Query: " + selectQuery + " Exception:" + e.Message, GetType().Name, "GetPresencesHistoryByWhereClause");
                retVal = false;
            }
            finally
            {
                if (SqlConnDataReader != null && SqlConnDataReader.IsClosed == false)
                {
                    SqlConnDataReader.Close();
                }
                if (SqlConn != null && SqlConn.State != ConnectionState.Closed)
                {
                    SqlConn.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds the same presence query as GetPresenceSHistoryByWhereClauseTop400 but without the
        /// TOP 400 limit, using string concatenation instead of String.Format. It returns every
        /// permitted start row in the window, each with its RemovedTag end timestamp or NULL.
        /// </summary>
        public bool GetPresencesHistoryByWhereClause(string Where, DateTime EndPresenceDate, out List<BIG.Database.Classes.HistoryPresence> PresencesHistory)
        {
            bool retVal = false;
            SqlConnection SqlConn = new SqlConnection();
            SqlCommand SqlConnCmd;
            SqlDataReader SqlConnDataReader = null;
            bool SensitiveData = Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);

            PresencesHistory = new List<BIG.Database.Classes.HistoryPresence>();
            try
            {
                PresencesHistory.Clear();

                SqlConnCmd = new SqlCommand();
                SqlConn.ConnectionString = _connectionString;
                SqlConnCmd.Connection = SqlConn;
                SqlConnCmd.CommandType = CommandType.Text;

                SqlConn.Open();

                // The statement stays open at the end because the optional date bound and the
                // closing of the apply are appended below.
                SqlConnCmd.CommandText = "SELECT EndTable.RemovedTag,StartTable.ID,StartTable.EVENT,StartTable.RESULT_EVENT,StartTable.ID_CARD,StartTable.CARD_NUMBER, StartTable.CARD_IDENTIFICATION,StartTable.ID_CUSTOMER,StartTable.CUSTOMER_NAME,StartTable.ID_DEVICE, StartTable.DESCRIPTION_DEVICE,StartTable.ID_ENVIRONMENT,StartTable.DESCRIPTION_ENVIRONMENT, StartTable.TIMESTAMP,ENVIRONMENT.N_ROOM, ENVIRONMENT.ID AS ID_ENVIRONMENT FROM ACCESS_HISTORY AS StartTable LEFT outer join CUSTOMERS_STAFF ON StartTable.ID_CUSTOMER = CUSTOMERS_STAFF.ID INNER JOIN ENVIRONMENT ON StartTable.ID_ENVIRONMENT = ENVIRONMENT.ID OUTER APPLY (SELECT TOP 1 [TIMESTAMP] AS RemovedTag FROM ACCESS_HISTORY WHERE [TIMESTAMP]>=StartTable.[TIMESTAMP] AND [EVENT]=" + ((int)global::BIG.Static.Enum.AccessHistoryType.PresenceEvent).ToString() + " AND RESULT_EVENT=" + ((int)global::BIG.Static.Enum.AccessResultType.Entrance_Fullset).ToString() + " AND CARD_NUMBER=StartTable.CARD_NUMBER AND ID_DEVICE=StartTable.ID_DEVICE AND ID_ENVIRONMENT=StartTable.ID_ENVIRONMENT ";
                if (EndPresenceDate != DateTime.MinValue)
                {
                    // The trailing space keeps the following ORDER BY separated from the date
                    // literal.
                    SqlConnCmd.CommandText += "AND TIMESTAMP <= " + BIG.Static.Conversion.DateTimeToSQL(EndPresenceDate.AddDays(1)) + " "; // add 1 days to take events from 00:00 to 23:59:59,998
                }
                SqlConnCmd.CommandText += "ORDER BY [TIMESTAMP]) AS EndTable ";

                // A null or empty Where falls back to start rows from midnight of the previous day
                // onward. The event and result filters are added in both branches.
                if ((Where != null) && (Where.Length > 0))
                {
                    SqlConnCmd.CommandText += "WHERE " + Where + " AND EVENT = " + ((int)global::BIG.Static.Enum.AccessHistoryType.PresenceEvent).ToString() + " AND (RESULT_EVENT = " + ((int)global::BIG.Static.Enum.AccessResultType.Presence_Start).ToString() + " OR RESULT_EVENT = " + ((int)global::BIG.Static.Enum.AccessResultType.Entrance_Open).ToString() + ")";
                }
                else
                {
                    SqlConnCmd.CommandText += "WHERE StartTable.TIMESTAMP>=" + BIG.Static.Conversion.DateTimeToSQL(DateTime.Today.AddDays(-1)) + " AND EVENT = " + ((int)global::BIG.Static.Enum.AccessHistoryType.PresenceEvent).ToString() + " AND (RESULT_EVENT = " + ((int)global::BIG.Static.Enum.AccessResultType.Presence_Start).ToString() + " OR RESULT_EVENT = " + ((int)global::BIG.Static.Enum.AccessResultType.Entrance_Open).ToString() + ")";
                }
                SqlConnCmd.CommandText += " ORDER BY StartTable.[TIMESTAMP] DESC";

                SqlConnDataReader = SqlConnCmd.ExecuteReader();
                if (SqlConnDataReader.HasRows)
                {
                    while (SqlConnDataReader.Read() == true)
                    {
                        // As in the Top400 variant, ID_ENVIRONMENT is non-NULL because of the
                        // INNER JOIN, so it is converted without a DBNull check.
                        if ((this.currentUserID > -1 && GetPermissionObjectByIDUserObjectID(this.currentUserID, System.Convert.ToInt32(SqlConnDataReader["ID_ENVIRONMENT"]), BIG.Static.Enum.PermissionObjectKind.ENVIRONMENT)) || this.currentUserID == -1)
                        {
                            PresencesHistory.Add(PresenceHistoryData(ref SqlConnDataReader, SensitiveData));
                        }
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                SqlConnDataReader.Close();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                _bigLogger?.Log(99, this.GetType().Name, "GetPresencesHistoryByWhereClause WHERE='" + Where + "', exception: ", e.Message);
                retVal = false;
            }
            finally
            {
                if (SqlConnDataReader != null && SqlConnDataReader.IsClosed == false)
                {
                    SqlConnDataReader.Close();
                }
                if (SqlConn != null && SqlConn.State != ConnectionState.Closed)
                {
                    SqlConn.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns reservations whose stay covers the whole day range from FromDay to ToDay.
        /// Arrival must be at or before 00:00:00.000 on FromDay, and departure at or after
        /// 23:59:59.999 on ToDay. For example, with FromDay as the 5th and ToDay as the 7th, a stay
        /// from the 4th to the 8th is returned. A stay arriving at 14:00 on the 5th is not.
        /// </summary>
        public bool GetHistoryReservation(string FromDay, string ToDay, out List<Classes.HistoryReservation> Reservations)
        {
            bool retVal = false;
            SqlConnection SqlConn = new SqlConnection();
            SqlCommand SqlConnCmd;
            SqlDataReader SqlConnDataReader = null;
            Reservations = new List<Classes.HistoryReservation>();
            try
            {
                Reservations.Clear();

                SqlConnCmd = new SqlCommand();
                SqlConn.ConnectionString = _connectionString;
                SqlConnCmd.Connection = SqlConn;
                SqlConnCmd.CommandType = CommandType.Text;

                SqlConn.Open();

                // FromDay and ToDay are plain day strings; the time of day is appended before they
                // are parsed by GetDateTimeWelbeRiaFormat. The INNER JOINs drop reservations whose
                // environment or customer row is missing, and the results are ordered by room
                // number.
                SqlConnCmd.CommandText = "SELECT [ENVIRONMENT_CUSTOMERS].[ID] AS IDReservation,[DATE_ARRIVAL],[DATE_DEPARTURE],[STATE],[ENVIRONMENT].[ID] AS IDEnvironment,[N_ROOM],[CUSTOM_DESCRIPTION] AS DESCRIPTION_ENVIRONMENT,[CUSTOMERS_STAFF].[ID] AS IDCustomer,[SURNAME],[NAME] FROM [ENVIRONMENT_CUSTOMERS] INNER JOIN [ENVIRONMENT] ON[ENVIRONMENT].[ID]=[ENVIRONMENT_CUSTOMERS].[ID_ENVIRONMENT] INNER JOIN [CUSTOMERS_STAFF] ON[CUSTOMERS_STAFF].[ID]=[ENVIRONMENT_CUSTOMERS].[ID_CUSTOMER] WHERE DATE_ARRIVAL <= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(FromDay + " 00:00:00.000")) + " AND DATE_DEPARTURE >= " + BIG.Static.Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ToDay + " 23:59:59.999")) + " ORDER BY [N_ROOM]";

                SqlConnDataReader = SqlConnCmd.ExecuteReader();
                if (SqlConnDataReader.HasRows)
                {
                    while (SqlConnDataReader.Read() == true)
                    {
                        // Each HistoryReservation is built directly from the reader's current row
                        // rather than through a mapper method of this class.
                        Reservations.Add(new Classes.HistoryReservation(ref SqlConnDataReader));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                SqlConnDataReader.Close();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                // Unlike the other readers, the log line carries no query text or input values,
                // only the exception message.
                _bigLogger?.Log(99, this.GetType().Name, "GetHistoryReservation, exception: ", e.Message);
                retVal = false;
            }
            finally
            {
                if (SqlConnDataReader != null && SqlConnDataReader.IsClosed == false)
                {
                    SqlConnDataReader.Close();
                }
                if (SqlConn != null && SqlConn.State != ConnectionState.Closed)
                {
                    SqlConn.Close();
                }
            }
            return retVal;
        }
    }
}

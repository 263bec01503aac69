/*
 * Reads scenarios, scenario commands and address-tree data from SQL Server for the web layer, and
 * writes scenario synchronization flags back to the SCENARIOS table. Each querying method opens
 * its own connection from _connectionString and reuses one SqlCommand for several text queries.
 * Readers and connections are closed in a finally block. Scenario lookups run one aggregate query
 * for counts, filter rows by user permission, and then fetch ID lists only where a count is above
 * zero. Tree methods return addresses by search text or parent node, and build a flat node list in
 * which gateway pseudo-nodes carry negative IDs. Failures are logged through _bigLogger when it is
 * set and reported as false or null.
 */
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PermissionObjectKind = BIG.Static.Enum.PermissionObjectKind;
using BIG.Static;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// WWW FUNCTIONS
        /// </summary>

        #region Scenarios

        public List<Database.Classes.Web.BIGScenarioSynch> WWW_GetScenarioSynchronization(string CheckQuery)
        {
            // Holds the result, which is empty when CheckQuery yields no rows and is set to null
            // after any exception, so callers can tell a failure from an empty set.
            List<Database.Classes.Web.BIGScenarioSynch> ReturnScenarios = new List<Database.Classes.Web.BIGScenarioSynch>();
            // Created outside the try block so the finally block can still close it when Open or a
            // query throws.
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            // Starts as null so the finally block can tell whether a reader was ever opened before
            // it tries to close it.
            SqlDataReader sqlDataReader = null;

            try
            {
                sqlCommand = new SqlCommand();
                sqlConnection.ConnectionString = _connectionString;
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();

                // CheckQuery runs exactly as the caller passes it, and its columns must match what
                // the BIGScenarioSynch constructor reads from each row.
                sqlCommand.CommandText = CheckQuery;
                sqlDataReader = sqlCommand.ExecuteReader();
                if (sqlDataReader.HasRows)
                {
                    while (sqlDataReader.Read())
                    {
                        // The constructor reads the current row through the shared reader, so the
                        // reader must stay positioned on that row until the call returns.
                        ReturnScenarios.Add(new Database.Classes.Web.BIGScenarioSynch(ref sqlDataReader));
                    }
                }
                // The reader must be closed here, because the loop below runs further commands on
                // the same connection and an open reader would block them.
                sqlDataReader.Close();

                // Each scenario costs two round trips: one counting its unsynchronized commands
                // and one storing the resulting flag.
                for (int i = 0; i < ReturnScenarios.Count; i++)
                {
                    // The anchor part of the CTE takes this scenario's commands. The recursive
                    // part adds the commands of every scenario that a StartScenario command names
                    // in COMMAND_VALUE. JoinScenario turns a non-numeric COMMAND_VALUE into 0
                    // before the SCENARIOS join. A row counts as unsynchronized when an Address
                    // command's value differs from the address LASTVALUE (both compared as
                    // nvarchar(255)), or when a Scenario command's target has Running = 1. Under
                    // SQL rules a NULL LASTVALUE or Running makes the test unknown, so such a row
                    // is not counted.
                    sqlCommand.CommandText = "WITH ScenarioCommands AS " +
                        "(SELECT INSTANCEGUID,[ADDRESS], COMMAND_VALUE, COMMAND_KIND, CASE WHEN ISNUMERIC(COMMAND_VALUE) = 0 THEN 0 ELSE COMMAND_VALUE END AS JoinScenario " +
                        "FROM COMMANDS " +
                        "WHERE ID_SCENARIO=" + ReturnScenarios[i].ID.ToString() +
                        " UNION ALL " +
                        "SELECT  m.INSTANCEGUID,m.[ADDRESS], m.COMMAND_VALUE, m.COMMAND_KIND, CASE WHEN ISNUMERIC(m.COMMAND_VALUE) = 0 THEN 0 ELSE m.COMMAND_VALUE END JoinScenario " +
                        "FROM COMMANDS m " +
                        "INNER JOIN ScenarioCommands ON m.ID_SCENARIO=ScenarioCommands.COMMAND_VALUE " +
                        "AND ScenarioCommands.COMMAND_KIND=" + ((int)global::BIG.Static.Enum.IBCommandKind.StartScenario).ToString() +
                        " )" +
                        "SELECT COUNT(*) AS NotSynchronized FROM ScenarioCommands " +
                        "LEFT OUTER JOIN ADDRESSES ON ADDRESSES.[ADDRESS] = ScenarioCommands.[ADDRESS] AND ADDRESSES.[INSTANCEGUID] = ScenarioCommands.[INSTANCEGUID] " +
                        "LEFT OUTER JOIN SCENARIOS ON ScenarioCommands.COMMAND_KIND=" + ((int)global::BIG.Static.Enum.IBCommandKind.Scenario).ToString() + " AND SCENARIOS.ID = ScenarioCommands.JoinScenario " +
                        "WHERE (COMMAND_KIND=" + ((int)global::BIG.Static.Enum.IBCommandKind.Address).ToString() + " AND convert(nvarchar(255), COMMAND_VALUE) <> convert(nvarchar(255), LASTVALUE)) " +
                        "OR (COMMAND_KIND = " + ((int)global::BIG.Static.Enum.IBCommandKind.Scenario).ToString() + " AND Running = 1)";
                    // A count of zero means synchronized. For example, if scenario 5 has one
                    // Address command with value "1" while LASTVALUE is "0", the count is 1 and
                    // the flag is false.
                    ReturnScenarios[i].Synchronized = Convert.ToInt32(sqlCommand.ExecuteScalar()) == 0;

                    // Stores the computed flag, so the stored Synchronized column matches what
                    // this call returns. The boolean is written in the bit form that
                    // Conversion.GetBitFromBoolean produces.
                    sqlCommand.CommandText = "UPDATE SCENARIOS SET " +
                        "Synchronized = " + Conversion.GetBitFromBoolean(ReturnScenarios[i].Synchronized).ToString() +
                        " WHERE ID = " + ReturnScenarios[i].ID.ToString();
                    sqlCommand.ExecuteNonQuery();
                }

                sqlConnection.Close();

            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack. When no logger is set, the
                // failure shows only as the null return.
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetScenarioSynchronization, exception: ", ex.Message);
                // Updates already executed for earlier scenarios stay in the database, because the
                // method runs them without a transaction.
                ReturnScenarios = null;
            }
            finally
            {
                // Also runs on the exception path, which can leave a reader or connection open
                // that the normal path would have closed.
                if (sqlDataReader != null && !sqlDataReader.IsClosed)
                {
                    sqlDataReader.Close();
                }
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

            return ReturnScenarios;
        }

        /// <summary>
        /// Looks up one scenario by delegating to WWW_GetScenarioByWhereClause with a filter on
        /// T3.ID_Scene. The method returns true only when the query succeeds, the row exists and
        /// the user passes the permission check. ExceptionObj passes through whatever the delegate
        /// reported.
        /// </summary>
        public bool WWW_GetScenarioByID(int IDScenario, int IDCurrentUser, out Classes.Web.BIGScenario returnScenario, out Exception ExceptionObj)
        {
            bool ReturnValue = false;
            ExceptionObj = null;
            returnScenario = null;
            // This initial list is replaced by the out argument of the call below.
            List<Classes.Web.BIGScenario> Scenarios = new List<Classes.Web.BIGScenario>();
            // The fragment starts with AND because the target query already ends its filter with
            // WHERE 1=1. It filters on T3.ID_Scene, the alias the outer query exposes.
            if (WWW_GetScenarioByWhereClause(IDCurrentUser, " AND T3.ID_Scene = " + IDScenario.ToString(),
            out Scenarios, out ExceptionObj)) {
                   
                // This check is needed because the delegate returns true whenever the query had
                // rows, even when the permission filter removed all of them.
                if (Scenarios.Count > 0) {
                  
                    ReturnValue = true;
                    returnScenario = Scenarios[0];
                    ReturnValue = true;
                   
                }
            }
            
            return ReturnValue;
        }
        /// <summary>
        /// Returns the scenarios matching whereClause that CurrentUser may see, each with its
        /// schedule and notification ID lists filled in. whereClause must begin with AND and may
        /// refer to T3 columns. The return value is true when the query produced rows. On an
        /// exception the method returns false and sets ExceptionObj, and Scenarios holds whatever
        /// was added before the failure.
        /// </summary>
        public bool WWW_GetScenarioByWhereClause(int CurrentUser, string whereClause, out List<Classes.Web.BIGScenario> Scenarios, out Exception ExceptionObj)
        {
            bool ReturnValue = false;
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlDataReader = null;
            ExceptionObj = null;
            // Always assigned before the try block, so callers get a non-null list even when the
            // connection fails.
            Scenarios = new List<Classes.Web.BIGScenario>();

            try
            {
                Scenarios.Clear();
                sqlCommand = new SqlCommand();
                sqlConnection.ConnectionString = _connectionString;
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();
                
                // The query nests four aggregation levels. T1 counts BIGLOGIC_SCENARIO_TRUE links
                // per scenario, and T2, T3 and the outer query each add one notification count for
                // ScenarioStart, ScenarioStop and ScenarioEnd. Each level joins only one relation
                // before grouping, which keeps the counts from multiplying: with 2 start and 3
                // stop notifications, a single shared join would yield 6 rows for both counts,
                // while the nesting keeps 2 and 3. Rows are ordered by NAME.
                sqlCommand.CommandText = "SELECT T3.*, COUNT(NOTIFICATION_RELATIONS.[ID_NOTIFICATION]) AS NotificationEndCount " +
                        "FROM (SELECT T2.*, COUNT(NOTIFICATION_RELATIONS.[ID_NOTIFICATION]) AS NotificationStopCount " +
                        "FROM(SELECT T1.*, COUNT(NOTIFICATION_RELATIONS.[ID_NOTIFICATION]) AS NotificationStartCount FROM " +
                        "(SELECT [SCENARIOS].[ID] AS ID_Scene,[NAME],[SCENARIOS].[DESCRIPTION],[TXT],[Running],[Synchronized], " +
                        "COUNT([BIGLOGIC_SCENARIO_TRUE].[ID]) AS ScheduleCount FROM [SCENARIOS] " +
                        "LEFT OUTER JOIN [BIGLOGIC_SCENARIO_TRUE] ON [BIGLOGIC_SCENARIO_TRUE].[ID_SCENARIO] =[SCENARIOS].[ID] " +
                        "LEFT OUTER JOIN [BIGLOGICS] ON [BIGLOGICS].[ID]=[BIGLOGIC_SCENARIO_TRUE].[ID_BIGLOGIC] AND [BIGLOGICS].Kind=" + (int)global::BIG.Static.Enum.BIGLogicKind.Scheduler + " " +
                        "GROUP BY [SCENARIOS].[ID],[NAME],[SCENARIOS].[DESCRIPTION],[TXT],[Running],[Synchronized] ) AS T1 " +
                        "LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON [NOTIFICATION_RELATIONS].[ObjectID] =[T1].[ID_Scene] " +
                        "AND [NOTIFICATION_RELATIONS].[ObjectKind]=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.ScenarioStart).ToString() + " " +
                        "GROUP BY T1.[ID_Scene],[NAME],[DESCRIPTION],[TXT],[Running],[Synchronized],ScheduleCount ) AS T2 " +
                        "LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON [NOTIFICATION_RELATIONS].[ObjectID]=[T2].[ID_Scene] " +
                        "AND [NOTIFICATION_RELATIONS].[ObjectKind]=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.ScenarioStop).ToString() + " " +
                        "GROUP BY T2.[ID_Scene],[NAME],[DESCRIPTION],[TXT],[Running],[Synchronized],ScheduleCount,NotificationStartCount ) AS T3 " +
                        "LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON[NOTIFICATION_RELATIONS].[ObjectID]=[T3].[ID_Scene] " +
                        "AND [NOTIFICATION_RELATIONS].[ObjectKind]=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.ScenarioEnd).ToString() +
                        " WHERE 1=1 " + whereClause +
                        " GROUP BY T3.[ID_Scene],[NAME],[DESCRIPTION],[TXT],[Running],[Synchronized],ScheduleCount,NotificationStartCount,NotificationStopCount " +
                        "ORDER BY [Name]";
                sqlDataReader = sqlCommand.ExecuteReader();
                if (sqlDataReader.HasRows)
                {
                    while (sqlDataReader.Read())
                    {
                        // Only rows for which GetPermissionObjectByIDUserObjectID returns true
                        // become scenarios. This is checked while the reader is still open on the
                        // current row.
                        if (GetPermissionObjectByIDUserObjectID(CurrentUser, Convert.ToInt32(sqlDataReader["ID_Scene"]), PermissionObjectKind.Scenario))
                        { 
                            Scenarios.Add(new Classes.Web.BIGScenario(ref sqlDataReader));
                        }
                            
                    }
                    // Reflects that rows existed, not that any passed the permission check.
                    // Callers that need a scenario must check the list count.
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
                // Closed before the follow-up queries, which reuse this command and connection.
                sqlDataReader.Close();
                foreach (Classes.Web.BIGScenario Scenario in Scenarios)
                {
                    // Every returned scenario gets four non-null lists, which stay empty when the
                    // matching count is zero.
                    Scenario.ScheduleIDs = new List<int>();
                    Scenario.NotificationStartIDs = new List<int>();
                    Scenario.NotificationStopIDs = new List<int>();
                    Scenario.NotificationEndIDs = new List<int>();
                    // Counts from the main query are used to skip a round trip for each empty
                    // relation.
                    if (Scenario.ScheduleCount > 0)
                    {
                        // Only links whose BIGLOGICS row is of the Scheduler kind are returned as
                        // schedule IDs.
                        sqlCommand.CommandText = "SELECT ID_BIGLOGIC AS ScheduleIDs FROM [BIGLOGIC_SCENARIO_TRUE] " +
                            " INNER JOIN [BIGLOGICS] ON [BIGLOGICS].[ID]=[BIGLOGIC_SCENARIO_TRUE].[ID_BIGLOGIC] " +
                            " WHERE [BIGLOGICS].Kind=" + ((int)global::BIG.Static.Enum.BIGLogicKind.Scheduler).ToString() + " AND [ID_SCENARIO]=" + Scenario.ID.ToString();
                        sqlDataReader = sqlCommand.ExecuteReader();
                        while (sqlDataReader.Read())
                        {
                            Scenario.ScheduleIDs.Add(Convert.ToInt32(sqlDataReader["ScheduleIDs"]));
                        }
                        sqlDataReader.Close();
                    }
                    if (Scenario.NotificationStartCount > 0)
                    {
                        // Start, stop and end notification IDs come from the same table and differ
                        // only in ObjectKind, matching the kinds counted in the main query.
                        sqlCommand.CommandText = "SELECT ID_Notification AS NotificationStartIDs FROM [NOTIFICATION_RELATIONS] " +
                            " WHERE [ObjectKind]=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.ScenarioStart).ToString() +
                            " AND [ObjectID]=" + Scenario.ID.ToString();
                        sqlDataReader = sqlCommand.ExecuteReader();
                        while (sqlDataReader.Read())
                        {
                            Scenario.NotificationStartIDs.Add(Convert.ToInt32(sqlDataReader["NotificationStartIDs"]));
                        }
                        sqlDataReader.Close();
                    }
                    if (Scenario.NotificationStopCount > 0)
                    {
                        // Fills the stop list the same way, using the ScenarioStop kind.
                        sqlCommand.CommandText = "SELECT ID_Notification AS NotificationStopIDs FROM [NOTIFICATION_RELATIONS] " +
                            " WHERE [ObjectKind]=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.ScenarioStop).ToString() +
                            " AND [ObjectID]=" + Scenario.ID.ToString();
                        sqlDataReader = sqlCommand.ExecuteReader();
                        while (sqlDataReader.Read())
                        {
                            Scenario.NotificationStopIDs.Add(Convert.ToInt32(sqlDataReader["NotificationStopIDs"]));
                        }
                        sqlDataReader.Close();
                    }
                    if (Scenario.NotificationEndCount > 0)
                    {
                        // Fills the end list the same way, using the ScenarioEnd kind.
                        sqlCommand.CommandText = "SELECT ID_Notification AS NotificationEndIDs FROM [NOTIFICATION_RELATIONS] " +
                            " WHERE [ObjectKind]=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.ScenarioEnd).ToString() +
                            " AND [ObjectID]=" + Scenario.ID.ToString();
                        sqlDataReader = sqlCommand.ExecuteReader();
                        while (sqlDataReader.Read())
                        {
                            Scenario.NotificationEndIDs.Add(Convert.ToInt32(sqlDataReader["NotificationEndIDs"]));
                        }
                        sqlDataReader.Close();
                    }
                }
                sqlConnection.Close();

            }
            catch (Exception ex)
            {
                // ExceptionObj is set only here, so a non-null value always means this method
                // caught an exception.
                ExceptionObj = ex;
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetScenariosByWhereClause, exception: ", ex.Message);
                ReturnValue = false;
            }
            finally
            {
                if (sqlDataReader != null && !sqlDataReader.IsClosed)
                {
                    sqlDataReader.Close();
                }
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

            return ReturnValue;
        }

        /// <summary>
        /// Do not check for account
        /// </summary>
        /// <param name="UserLanguage">UserLanguage</param>
        /// <param name="IDScenario">IDScenario</param>
        /// <param name="ScenarioCommands">ScenarioCommands</param>
        /// <returns></returns>
        public bool WWW_GetScenarioCommandsByIDScenario(String UserLanguage, int IDScenario, out List<Classes.Web.BIGScenarioCommand> ScenarioCommands)
        {
            // Unlike the scenario filter above, this fragment has no leading AND, because the
            // command query inserts WhereClause directly after WHERE and then appends its own AND.
            return WWW_GetScenarioCommandsByWhereClause(UserLanguage, "[ID_SCENARIO]=" + IDScenario.ToString(), out ScenarioCommands);
        }
        /// <summary>
        /// Returns the commands matching WhereClause, ordered by COMMAND_TIMING and then
        /// COMMAND_ORDER. The return value is true only when at least one row came back, so an
        /// exception and an empty result both return false with an empty list.
        /// </summary>
        public bool WWW_GetScenarioCommandsByWhereClause(String UserLanguage, string WhereClause, out List<Classes.Web.BIGScenarioCommand> ScenarioCommands)
        {
            bool ReturnValue = false;
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlDataReader = null;
            ScenarioCommands = new List<Classes.Web.BIGScenarioCommand>();

            try
            {
                ScenarioCommands.Clear();
                sqlCommand = new SqlCommand();
                sqlConnection.ConnectionString = _connectionString;
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();

                // The first half of the UNION reads Address and AddressOnly commands with their
                // address and device-kind columns; it marks a row synchronized when COMMAND_VALUE
                // equals LASTVALUE or the kind is AddressOnly. The second half reads Scenario and
                // StartScenario commands, joins SCENARIOS on COMMAND_VALUE and reports Running as
                // LASTVALUE. It fills the METHODS and STATES columns with empty strings so both
                // halves match. For example, a StartScenario command whose target has Running 1
                // gets LASTVALUE '1' and Synchronized 1. WhereClause is inserted into both halves.
                sqlCommand.CommandText = "SELECT * FROM (SELECT [COMMANDS].[ID],[ID_SCENARIO],[ADDRESS_NAME],[COMMANDS].[ADDRESS],[COMMANDS].[INSTANCEGUID],[READONLY],[COMMAND_KIND],[COMMAND_TIMING],[COMMAND_ORDER],[COMMAND_VALUE],[LASTVALUE],CASE WHEN [COMMAND_VALUE]=[LASTVALUE] OR [COMMAND_KIND]=" + ((int)global::BIG.Static.Enum.IBCommandKind.AddressOnly).ToString() + " THEN 1 ELSE 0 END AS Synchronized,[METHODS],[METHODS_1031],[METHODS_1033],[METHODS_1034],[METHODS_1036],[STATES],[STATES_1031],[STATES_1033],[STATES_1034],[STATES_1036]" +
                    " FROM [COMMANDS]" +
                    " LEFT OUTER JOIN [ADDRESSES] ON [ADDRESSES].[ADDRESS]=[COMMANDS].[ADDRESS] AND [ADDRESSES].[INSTANCEGUID]=[COMMANDS].[INSTANCEGUID]" +
                    " LEFT OUTER JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID]=[ADDRESSES].[ID_DEVICE_KIND]" +
                    " WHERE " + WhereClause + " AND (COMMAND_KIND=" + ((int)global::BIG.Static.Enum.IBCommandKind.Address).ToString() + " OR COMMAND_KIND=" + ((int)global::BIG.Static.Enum.IBCommandKind.AddressOnly).ToString() + ")" +
                    " UNION " +
                    "SELECT [COMMANDS].[ID],[ID_SCENARIO],[ADDRESS_NAME],[COMMANDS].[ADDRESS],[COMMANDS].[INSTANCEGUID],0 AS [READONLY],[COMMAND_KIND],[COMMAND_TIMING],[COMMAND_ORDER],[COMMAND_VALUE],CONVERT(varchar, ISNULL([Running],0)) AS LASTVALUE,CASE WHEN ([COMMAND_KIND]=" + ((int)global::BIG.Static.Enum.IBCommandKind.Scenario).ToString() + " AND ISNULL([Running],0)=0) OR ([COMMAND_KIND]=" + ((int)global::BIG.Static.Enum.IBCommandKind.StartScenario).ToString() + " AND ISNULL([Running],0)>0) THEN 1 ELSE 0 END AS Synchronized,'' AS [METHODS],'' AS [METHODS_1031],'' AS [METHODS_1033],'' AS [METHODS_1034],'' AS [METHODS_1036],'' AS [STATES],'' AS [STATES_1031],'' AS [STATES_1033],'' AS [STATES_1034],'' AS [STATES_1036]" +
                    " FROM [COMMANDS]" +
                    " LEFT OUTER JOIN [SCENARIOS] ON [SCENARIOS].[ID]=[COMMANDS].[COMMAND_VALUE]" +
                    " WHERE " + WhereClause + " AND (COMMAND_KIND=" + ((int)global::BIG.Static.Enum.IBCommandKind.Scenario).ToString() + " OR COMMAND_KIND=" + ((int)global::BIG.Static.Enum.IBCommandKind.StartScenario).ToString() + ")" +
                    ") AS T1 ORDER BY [COMMAND_TIMING],[COMMAND_ORDER]";
                sqlDataReader = sqlCommand.ExecuteReader();
                if (sqlDataReader.HasRows)
                {
                    while (sqlDataReader.Read())
                    {
                        // UserLanguage is handed to the constructor together with the current row.
                        ScenarioCommands.Add(new Classes.Web.BIGScenarioCommand(UserLanguage, ref sqlDataReader));
                    }
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
                sqlDataReader.Close();

                sqlConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetScenarioCommandsByWhereClause (" + WhereClause + "), exception: ", ex.Message);
                ReturnValue = false;
            }
            finally
            {
                if (sqlDataReader != null && !sqlDataReader.IsClosed)
                {
                    sqlDataReader.Close();
                }
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

            return ReturnValue;
        }
        /// <summary>
        /// Returns one command by its ID using the same two-part UNION as the list query. It
        /// returns null when there is no such row or when any exception occurs.
        /// </summary>
        public Classes.Web.BIGScenarioCommand WWW_GetScenarioCommandByID(String UserLanguage, int ID)
        {
            Classes.Web.BIGScenarioCommand ReturnValue = null;
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlDataReader = null;

            try
            {
                sqlCommand = new SqlCommand();
                sqlConnection.ConnectionString = _connectionString;
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();

                // The query is the same as in WWW_GetScenarioCommandsByWhereClause, except that
                // both halves filter on COMMANDS.ID and the ordering puts COMMAND_ORDER first.
                sqlCommand.CommandText = "SELECT * FROM (SELECT [COMMANDS].[ID],[ID_SCENARIO],[ADDRESS_NAME],[COMMANDS].[ADDRESS],[COMMANDS].[INSTANCEGUID],[READONLY],[COMMAND_KIND],[COMMAND_TIMING],[COMMAND_ORDER],[COMMAND_VALUE],[LASTVALUE],CASE WHEN [COMMAND_VALUE]=[LASTVALUE] OR [COMMAND_KIND]=" + ((int)global::BIG.Static.Enum.IBCommandKind.AddressOnly).ToString() + " THEN 1 ELSE 0 END AS Synchronized,[METHODS],[METHODS_1031],[METHODS_1033],[METHODS_1034],[METHODS_1036],[STATES],[STATES_1031],[STATES_1033],[STATES_1034],[STATES_1036]" +
                    " FROM [COMMANDS]" +
                    " LEFT OUTER JOIN [ADDRESSES] ON [ADDRESSES].[ADDRESS]=[COMMANDS].[ADDRESS] AND [ADDRESSES].[INSTANCEGUID]=[COMMANDS].[INSTANCEGUID]" +
                    " LEFT OUTER JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID]=[ADDRESSES].[ID_DEVICE_KIND]" +
                    " WHERE [COMMANDS].[ID]=" + ID.ToString() + " AND (COMMAND_KIND=" + ((int)global::BIG.Static.Enum.IBCommandKind.Address).ToString() + " OR COMMAND_KIND=" + ((int)global::BIG.Static.Enum.IBCommandKind.AddressOnly).ToString() + ")" +
                    " UNION " +
                    "SELECT [COMMANDS].[ID],[ID_SCENARIO],[ADDRESS_NAME],[COMMANDS].[ADDRESS],[COMMANDS].[INSTANCEGUID],0 AS [READONLY],[COMMAND_KIND],[COMMAND_TIMING],[COMMAND_ORDER],[COMMAND_VALUE],CONVERT(varchar, ISNULL([Running],0)) AS LASTVALUE,CASE WHEN ([COMMAND_KIND]=" + ((int)global::BIG.Static.Enum.IBCommandKind.Scenario).ToString() + " AND ISNULL([Running],0)=0) OR ([COMMAND_KIND]=" + ((int)global::BIG.Static.Enum.IBCommandKind.StartScenario).ToString() + " AND ISNULL([Running],0)>0) THEN 1 ELSE 0 END AS Synchronized,'' AS [METHODS],'' AS [METHODS_1031],'' AS [METHODS_1033],'' AS [METHODS_1034],'' AS [METHODS_1036],'' AS [STATES],'' AS [STATES_1031],'' AS [STATES_1033],'' AS [STATES_1034],'' AS [STATES_1036]" +
                    " FROM [COMMANDS]" +
                    " LEFT OUTER JOIN [SCENARIOS] ON [SCENARIOS].[ID]=[COMMANDS].[COMMAND_VALUE]" +
                    " WHERE [COMMANDS].[ID]=" + ID.ToString() + " AND(COMMAND_KIND=" + ((int)global::BIG.Static.Enum.IBCommandKind.Scenario).ToString() + " OR COMMAND_KIND=" + ((int)global::BIG.Static.Enum.IBCommandKind.StartScenario).ToString() + ")" +
                    ") AS T1 ORDER BY [COMMAND_ORDER],[COMMAND_TIMING]";
                sqlDataReader = sqlCommand.ExecuteReader();
                if (sqlDataReader.HasRows)
                {
                    // Only the first row is turned into a command; any further rows are ignored.
                    sqlDataReader.Read();
                    ReturnValue = new Classes.Web.BIGScenarioCommand(UserLanguage, ref sqlDataReader);
                }
                else
                {
                    ReturnValue = null;
                }
                sqlDataReader.Close();
                sqlConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetScenarioCommandByID, exception: ", ex.Message);
                ReturnValue = null;
            }
            finally
            {
                if (sqlDataReader != null && !sqlDataReader.IsClosed)
                {
                    sqlDataReader.Close();
                }
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

            return ReturnValue;
        }

        #endregion
        
        #region Tree

        /// <summary>
        /// Finds addresses whose tree path or address text contains SearchString. It returns true
        /// only when at least one row matches.
        /// </summary>
        public bool WWW_GetTreeAddresses(String UserLanguage, String SearchString, out List<Classes.Web.BIGTreeAddress> TreeAddresses)
        {
            bool ReturnValue = false;
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlDataReader = null;
            TreeAddresses = new List<Classes.Web.BIGTreeAddress>();

            try
            {
                TreeAddresses.Clear();
                sqlCommand = new SqlCommand();
                sqlConnection.ConnectionString = _connectionString;
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();

                // An address without a tree node has a NULL FULL_NAME and can match only through
                // ADDRESS. An address with several tree nodes comes back once per node. Variables
                // are sorted after or before ordinary addresses by IsVariable, and then by
                // FULL_NAME.
                sqlCommand.CommandText = "SELECT ADDRESSES.ID, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID, ADDRESSES.NAME, LASTVALUE, ADDRESSES.[READONLY], ADDRESSES.[READINTERVAL],DEVICE_KINDS.METHODS, DEVICE_KINDS.[METHODS_1031], DEVICE_KINDS.[METHODS_1033], DEVICE_KINDS.[METHODS_1034], DEVICE_KINDS.[METHODS_1036], DEVICE_KINDS.STATES, DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036],TREENODES.[FULL_NAME] FROM ADDRESSES LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID WHERE TREENODES.[FULL_NAME] LIKE @SearchString OR ADDRESSES.[ADDRESS] LIKE @SearchString ORDER BY [ADDRESSES].[IsVariable],[FULL_NAME]";
                // The value goes in as a parameter, so it is matched as data, but any % or _
                // inside SearchString still act as LIKE wildcards. For example, "Lamp" becomes
                // "%Lamp%", and an empty string becomes "%%", which matches every non-null
                // FULL_NAME or ADDRESS.
                sqlCommand.Parameters.AddWithValue("@SearchString", "%" + SearchString + "%");
                sqlDataReader = sqlCommand.ExecuteReader();
                if (sqlDataReader.HasRows)
                {
                    while (sqlDataReader.Read())
                    {
                        TreeAddresses.Add(new Classes.Web.BIGTreeAddress(UserLanguage, ref sqlDataReader));
                    }
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
                sqlDataReader.Close();

                sqlConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetTreeAddresses, exception: ", ex.Message);
                ReturnValue = false;
            }
            finally
            {
                if (sqlDataReader != null && !sqlDataReader.IsClosed)
                {
                    sqlDataReader.Close();
                }
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

            return ReturnValue;
        }
        /// <summary>
        /// Returns the addresses whose tree node sits directly under IDParentNode, ordered by
        /// Handle and then address. It returns false both on an exception and when the node has no
        /// address children.
        /// </summary>
        public bool WWW_GetTreeAddresses(int IDParentNode, String UserLanguage, out List<Classes.Web.BIGTreeAddress> TreeAddresses)
        {
            bool ReturnValue = false;
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader sqlDataReader = null;
            TreeAddresses = new List<Classes.Web.BIGTreeAddress>();

            try
            {
                TreeAddresses.Clear();
                SqlCommand sqlCommand = new SqlCommand();
                sqlConnection.ConnectionString = _connectionString;
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();

                // Filtering on TREENODES.ID_PARENT_TREENODE drops addresses that have no tree
                // node, so the LEFT JOIN to TREENODES acts like an inner join here.
                sqlCommand.CommandText = "SELECT ADDRESSES.ID, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID, ADDRESSES.NAME, LASTVALUE, ADDRESSES.[READONLY], ADDRESSES.[READINTERVAL],DEVICE_KINDS.METHODS, DEVICE_KINDS.[METHODS_1031], DEVICE_KINDS.[METHODS_1033], DEVICE_KINDS.[METHODS_1034], DEVICE_KINDS.[METHODS_1036], DEVICE_KINDS.STATES, DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036],TREENODES.[FULL_NAME] FROM ADDRESSES LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID WHERE TREENODES.ID_PARENT_TREENODE = " + IDParentNode.ToString() + " ORDER BY Handle,ADDRESSES.[ADDRESS]";
                sqlDataReader = sqlCommand.ExecuteReader();
                if (sqlDataReader.HasRows)
                {
                    while (sqlDataReader.Read())
                    {
                        TreeAddresses.Add(new Classes.Web.BIGTreeAddress(UserLanguage, ref sqlDataReader));
                    }
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
                sqlDataReader.Close();

                sqlConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetTreeAddresses, exception: ", ex.Message);
                ReturnValue = false;
            }
            finally
            {
                if (sqlDataReader != null && !sqlDataReader.IsClosed)
                {
                    sqlDataReader.Close();
                }
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

            return ReturnValue;
        }
        /// <summary>
        /// Builds the top of the tree as a flat list: one pseudo-node per gateway first, then the
        /// root tree nodes of each gateway, linked to their gateway through IDParent. Deeper levels
        /// are not loaded here. It returns true when any gateway was found, even if no gateway has
        /// roots.
        /// </summary>
        public bool WWW_GetTreeNodes(out List<Classes.Web.BIGTreeNode> TreeNodes)
        {
            bool ReturnValue = false;
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlDataReader = null;
            TreeNodes = new List<Classes.Web.BIGTreeNode>();
            // Runs parallel to the first entries of TreeNodes: index i holds the INSTANCEGUID of
            // the gateway node at TreeNodes[i], and the loop below depends on that.
            List<String> GatewayInstanceGuidList = new List<string>();

            try
            {
                TreeNodes.Clear();
                sqlCommand = new SqlCommand();
                sqlConnection.ConnectionString = _connectionString;
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;
                sqlConnection.Open();

                // Gateways are included when they own tree nodes or have KIND 0. A gateway without
                // a DESCRIPTION is shown under its INSTANCEGUID.
                sqlCommand.CommandText = "SELECT INSTANCEGUID, ISNULL([DESCRIPTION], [INSTANCEGUID]) AS GatewayDescription, [GATEWAYS].[KIND] FROM GATEWAYS WHERE INSTANCEGUID IN(SELECT INSTANCEGUID FROM TREENODES) OR KIND = 0 ORDER BY GatewayDescription; ";
                sqlDataReader = sqlCommand.ExecuteReader();
                if (sqlDataReader.HasRows)
                {
                    // Gateway pseudo-nodes get IDs -1, -2, -3 and so on in read order, and their
                    // root nodes later use these IDs as IDParent.
                    int GatewayNodeID = -1;
                    while (sqlDataReader.Read())
                    {
                        Classes.Web.BIGTreeNode BIGGatewayNode = new Classes.Web.BIGTreeNode(sqlDataReader["GatewayDescription"].ToString(), (Static.Enum.GatewayKind)Convert.ToInt32(sqlDataReader["KIND"]));
                        BIGGatewayNode.ID = GatewayNodeID;
                        TreeNodes.Add(BIGGatewayNode);
                        GatewayInstanceGuidList.Add(sqlDataReader["INSTANCEGUID"].ToString());
                        GatewayNodeID--;
                    }
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
                sqlDataReader.Close();
                // Gateway nodes are all added before any tree node, so TreeNodes[i] is still the
                // gateway for index i even as root nodes are appended behind them.
                for (int i = 0; i < GatewayInstanceGuidList.Count; i++)
                {
                    // Selects the gateway's root nodes, meaning nodes with no address and no
                    // parent. NodesCount and AddressesCount come from COUNTs over two self-joins
                    // on child nodes, one without an address and one with an address.
                    sqlCommand.CommandText = "SELECT TREENODES.[ID],TREENODES.[NODE_NAME],TREENODES.[Handle],TREENODES.[ID_PARENT_TREENODE],COUNT(TREENODES_Nodes.[ID]) AS NodesCount,COUNT(TREENODES_Addresses.[ID]) AS AddressesCount " +
                                            "FROM TREENODES " +
                                            "LEFT OUTER JOIN TREENODES TREENODES_Nodes ON TREENODES_Nodes.[ID_PARENT_TREENODE]=TREENODES.[ID] AND ISNULL(TREENODES_Nodes.ID_ADDRESS,0)=0 " +
                                            "LEFT OUTER JOIN TREENODES TREENODES_Addresses ON TREENODES_Addresses.[ID_PARENT_TREENODE]=TREENODES.[ID] AND ISNULL(TREENODES_Addresses.ID_ADDRESS,0)>0 " +
                                            "WHERE ISNULL(TREENODES.ID_ADDRESS, 0)=0 AND TREENODES.[INSTANCEGUID]=@InstanceGuid AND TREENODES.[ID_PARENT_TREENODE] IS NULL GROUP BY TREENODES.[ID],TREENODES.[NODE_NAME],TREENODES.[Handle],TREENODES.[ID_PARENT_TREENODE] " +
                                            "ORDER BY TREENODES.[ID_PARENT_TREENODE],TREENODES.[Handle];";
                    // The command is reused for each gateway, so the previous @InstanceGuid must
                    // be removed before it is added again.
                    sqlCommand.Parameters.Clear();
                    sqlCommand.Parameters.AddWithValue("@InstanceGuid", GatewayInstanceGuidList[i]);
                    sqlDataReader = sqlCommand.ExecuteReader();
                    if (sqlDataReader.HasRows)
                    {
                        while (sqlDataReader.Read())
                        {
                            Classes.Web.BIGTreeNode BIGTreeNode = new Classes.Web.BIGTreeNode(ref sqlDataReader);
                            // The gateway pseudo-node's NodeCount ends up as the number of root
                            // nodes read for it.
                            TreeNodes[i].NodeCount++;
                            // Root nodes have a NULL parent in TREENODES, so their parent is set
                            // here to the gateway's negative ID.
                            BIGTreeNode.IDParent = TreeNodes[i].ID;
                            TreeNodes.Add(BIGTreeNode);
                        }
                    }
                    sqlDataReader.Close();
                }
                sqlConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetTreeNodes, exception: ", ex.Message);
                // TreeNodes may already hold gateway and root nodes added before the failure.
                ReturnValue = false;
            }
            finally
            {
                if (sqlDataReader != null && !sqlDataReader.IsClosed)
                {
                    sqlDataReader.Close();
                }
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

            return ReturnValue;
        }

        #endregion
    }
}

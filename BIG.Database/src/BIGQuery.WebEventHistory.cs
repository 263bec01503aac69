/*
 * Reads history for web views from SQL Server: commutated logic log entries, scenario runs with
 * command counts, logged commands, user logins, and antipassback presence events. Each method
 * opens its own SqlConnection on _connectionString and starts from a base SELECT. It appends an
 * AND filter for each non-empty argument, runs the query, and builds one result object per row by
 * passing the reader by ref. A method returns true only when the query returned at least one row.
 * No rows, or any caught exception (logged through _bigLogger when it is set), returns false. The
 * finally block closes whatever is still open. The command and presence queries also drop rows
 * through per-user permission checks keyed on currentUserID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Static;
using BIG.Shared.Classes;
using BIG.Database;
using BIG.Database.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region WWW
        /// <summary>
        /// Returns logic log rows in the Commutated state whose kind is not Data, newest first.
        /// Each row carries the room number and description of its environment, and those columns
        /// are null when no ENVIRONMENT row matches the left join. Name is a substring match on the
        /// description. Kind All adds no kind filter. A null string argument throws on .Length
        /// inside the try, so it is logged and returns false.
        /// </summary>
        public bool WWW_GetHistoryLogics(string Name, BIG.Static.Enum.BIGLogicKind Kind,string FromDay, string ToDay, string Where, out List<BIG.Database.Classes.Web.BIGHistoryLogic> Logics)
        {
            bool Result = false;
            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader CommandReader = null;

            // The out list is assigned before the try, so callers always get a list, even an empty
            // one after an exception.
            Logics = new List<BIG.Database.Classes.Web.BIGHistoryLogic>();
            try
            {
                Logics.Clear();
                Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();

                Command.CommandText = $"SELECT BIGLOGICS_LOG.ID,BIGLOGICS_LOG.[Description], BIGLOGICS_LOG.[TIMESTAMP], [Kind], [VALUE], ENVIRONMENT.N_ROOM, ENVIRONMENT.DESCRIPTION_ENVIRONMENT " +
                    $"FROM BIGLOGICS_LOG " +
                    $"LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID=BIGLOGICS_LOG.ID_ENVIRONMENT " +
                    $"WHERE [STATE]={(int)BIG.Static.Enum.BIGLogicState.Commutated} AND [Kind]<>{(int)BIG.Static.Enum.BIGLogicKind.Data}";

                // This equality is added on top of the base `Kind <> Data` test, so passing Data
                // can never return rows.
                if (Kind != BIG.Static.Enum.BIGLogicKind.All)
                    Command.CommandText += $" AND [Kind] = {(int)Kind} ";
                // StrToSQL is applied to the user text before it is placed between the LIKE
                // wildcards, giving a contains match.
                if (Name.Length > 0)
                    Command.CommandText += $" AND BIGLOGICS_LOG.[Description] LIKE '%" + BIG.Static.Conversion.StrToSQL(Name) + $"%' ";
                // FromDay gets 00:00:00.000 appended and ToDay gets 23:59:59.999, so both bounds
                // include the whole named day.
                if (FromDay.Length > 0)
                    Command.CommandText += $" AND BIGLOGICS_LOG.[TIMESTAMP] >= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(FromDay + " 00:00:00.000"));
                if (ToDay.Length > 0)
                    Command.CommandText += $" AND BIGLOGICS_LOG.[TIMESTAMP] <= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ToDay + " 23:59:59.999"));

                // Where is appended verbatim after a single space and before ORDER BY, so the
                // caller must supply its own leading connector such as AND.
                if (Where.Length > 0)
                    Command.CommandText += $" " + Where;

                Command.CommandText += $" ORDER BY BIGLOGICS_LOG.[TIMESTAMP] DESC";

                CommandReader = Command.ExecuteReader();
                // An empty result and a failure both yield false, so callers cannot tell them
                // apart from the return value alone.
                if (CommandReader.HasRows)
                {
                    while (CommandReader.Read())
                    {
                        // The reader is passed by ref so the constructor can read the columns of
                        // the current row.
                        Logics.Add(new BIG.Database.Classes.Web.BIGHistoryLogic(ref CommandReader));
                    }
                    Result = true;
                }
                else Result = false;
                // Closing here on the normal path means the finally block's IsClosed and State
                // checks skip a second close.
                CommandReader.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetHistoryLogics, exception: ", ex.Message);
                Result = false;
            }
            finally
            {
                // The finally block covers the exception path, where the explicit closes above
                // were never reached.
                if (CommandReader != null && !CommandReader.IsClosed)
                    CommandReader.Close();
                if ((Connection != null) && (Connection.State != ConnectionState.Closed))
                    Connection.Close();
            }

            return Result;
        }

        /// <summary>
        /// Returns one row per ExecuteScenario log entry, with its stop time and three counts. The
        /// stop time comes from an EndScenario child row. COMMANDSCOUNT counts the commands defined
        /// for the scenario, COMMANDSOK counts child log rows with result CommandOK, and
        /// COMMANDSFAILED counts children with any other result. Each nesting level groups before
        /// the next LEFT JOIN, so the OK and failed joins do not multiply each other's counts.
        /// </summary>
        public bool WWW_GetHistoryScenariosExecution(string Name, string UserName, string Workstation, string FromDay, string ToDay, out List<BIG.Database.Classes.Web.BIGHistoryScenarioExecution> ScenariosExecution)
        {
            bool Result = false;
            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader CommandReader = null;

            ScenariosExecution = new List<BIG.Database.Classes.Web.BIGHistoryScenarioExecution>();
            try
            {
                ScenariosExecution.Clear();
                Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();

                // T1 aggregates the start row, the end row and the scenario's commands. T2 adds
                // the OK count, and the outer level adds the failed count. `WHERE 1=1` lets every
                // optional filter below start with AND.
                Command.CommandText = $"SELECT T2.*,COUNT(Cfailed.[ID]) AS COMMANDSFAILED FROM (SELECT T1.*, COUNT(Cok.[ID]) AS COMMANDSOK FROM (SELECT Cstart.[ID],Cstart.[SCENARIO_NAME],Cstart.[PCNAME],Cstart.[USERNAME],Cstart.[LOG_DATETIME] AS SCENARIOSTART,Cend.[LOG_DATETIME] AS SCENARIOSTOP,COUNT(C.[ID]) AS COMMANDSCOUNT FROM [LOG_COMMANDS] Cstart " +
                    $"LEFT OUTER JOIN [LOG_COMMANDS] Cend ON Cend.[ID_LOGCOMMAND_PARENT]=Cstart.[ID] AND Cend.[COMMANDCASE]={(int)BIG.Static.Enum.WelbeRiaCommands.EndScenario} " +
                    $"LEFT OUTER JOIN [COMMANDS] C ON C.[ID_SCENARIO]=Cstart.ID_SCENARIO " +
                    $"WHERE Cstart.[COMMANDCASE]={(int)BIG.Static.Enum.WelbeRiaCommands.ExecuteScenario} " +
                    $"GROUP BY Cstart.[ID],Cstart.[SCENARIO_NAME],Cstart.[PCNAME],Cstart.[USERNAME],Cstart.[LOG_DATETIME],Cend.[LOG_DATETIME]" +
                    $") AS T1 LEFT OUTER JOIN [LOG_COMMANDS] Cok ON Cok.[ID_LOGCOMMAND_PARENT]=T1.[ID] AND Cok.OPERATION_RESULT={(int)BIGConstants.CommandResult.CommandOK} " +
                    $"GROUP BY T1.[ID],T1.[SCENARIO_NAME],T1.[PCNAME],T1.[USERNAME],SCENARIOSTART,SCENARIOSTOP,COMMANDSCOUNT " +
                    $") AS T2 LEFT OUTER JOIN[LOG_COMMANDS] Cfailed ON Cfailed.[ID_LOGCOMMAND_PARENT] = T2.[ID] AND Cfailed.OPERATION_RESULT<>{(int)BIGConstants.CommandResult.CommandOK} WHERE 1=1";


                // Name, UserName and Workstation are each a contains match on the scenario name,
                // user name and PC name.
                if (Name.Length > 0)
                    Command.CommandText += $" AND T2.[SCENARIO_NAME] LIKE '%" + BIG.Static.Conversion.StrToSQL(Name) + $"%' ";
                if (UserName.Length > 0)
                    Command.CommandText += $" AND T2.[USERNAME] LIKE '%" + BIG.Static.Conversion.StrToSQL(UserName) + $"%' ";
                if (Workstation.Length > 0)
                    Command.CommandText += $" AND T2.[PCNAME] LIKE '%" + Conversion.StrToSQL(Workstation) + $"%' ";
                // The date bounds filter on the SCENARIOSTART alias exposed by T2, covering whole
                // days as in the other methods.
                if (FromDay.Length > 0)
                    Command.CommandText += $" AND SCENARIOSTART >= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(FromDay + " 00:00:00.000"));
                if (ToDay.Length > 0)
                    Command.CommandText += $" AND SCENARIOSTART <= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ToDay + " 23:59:59.999"));

                // The outer GROUP BY is required because COUNT over Cfailed aggregates the T2
                // columns. Scenarios are listed newest start first.
                Command.CommandText += $" GROUP BY T2.[ID],T2.[SCENARIO_NAME],T2.[PCNAME],T2.[USERNAME],SCENARIOSTART,SCENARIOSTOP,COMMANDSCOUNT,COMMANDSOK ORDER BY SCENARIOSTART DESC;";

                CommandReader = Command.ExecuteReader();
                // HasRows is checked before reading, so an empty result leaves the list empty and
                // returns false.
                if (CommandReader.HasRows)
                {
                    while (CommandReader.Read())
                    {
                        ScenariosExecution.Add(new BIG.Database.Classes.Web.BIGHistoryScenarioExecution(ref CommandReader));
                    }
                    Result = true;
                }
                else Result = false;
                CommandReader.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetHistoryScenariosExecution, exception: ", ex.Message);
                Result = false;
            }
            finally
            {
                if (CommandReader != null && !CommandReader.IsClosed)
                    CommandReader.Close();
                if ((Connection != null) && (Connection.State != ConnectionState.Closed))
                    Connection.Close();
            }

            return Result;
        }
        /// <summary>
        /// Returns logged commands, newest first, with the methods and states of their device kind.
        /// CommandCase is the only filter bound as a SqlParameter. The time window has minute
        /// precision. For example, FromHour 8 and FromMinute 5 give 08:05:00.000, and ToHour 17 and
        /// ToMinute 30 give 17:30:59.999, so the whole end minute is included.
        /// </summary>
        public bool WWW_GetHistoryCommands(string CommandCase, string InstanceGUID, string Address, string Name, string FromDay, int FomHour, int FromMinute, string ToDay, int ToHour, int ToMinute, out List<BIG.Database.Classes.Web.BIGHistoryCommand> ListHistoryCommand)
        {
            bool result = false;
            SqlConnection connection = new SqlConnection();
            SqlCommand command;
            SqlDataReader commandReader = null;

            ListHistoryCommand = new List<BIG.Database.Classes.Web.BIGHistoryCommand>();
            try
            {
                ListHistoryCommand.Clear();
                command = new SqlCommand();
                connection.ConnectionString = _connectionString;
                command.Connection = connection;
                command.CommandType = CommandType.Text;
                connection.Open();

                command.CommandText = $"SELECT LOG_DATETIME,LOG_COMMANDS.USERNAME,PCNAME,ADDRESS,DESCRIPTION_ADDRESS,OPERATION_RESULT,SCENARIO_NAME,VALUE,INSTANCEGUID,DESCRIPTION_GATEWAY,COMMANDCASE,DESCRIPTION_ADDRESS_FULL,DEVICE_KINDS.METHODS,DEVICE_KINDS.STATES " +
                    $"FROM LOG_COMMANDS LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=LOG_COMMANDS.ID_DEVICE_KIND WHERE 1=1";

                // CommandCase is passed as a string, so the parameter is sent as text and SQL
                // Server converts it when comparing with COMMANDCASE.
                if (CommandCase.Length > 0)
                {
                    command.CommandText += $" AND COMMANDCASE=@COMMANDCASE";
                    command.Parameters.AddWithValue("@COMMANDCASE", CommandCase);
                }

                if (FromDay.Length > 0)
                    command.CommandText += $" AND LOG_DATETIME >= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(FromDay + " " + FomHour.ToString("00") + ":" + FromMinute.ToString("00") + ":00.000"));
                if (ToDay.Length > 0)
                    command.CommandText += $" AND LOG_DATETIME <= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ToDay + " " + ToHour.ToString("00") + ":" + ToMinute.ToString("00") + ":59.999"));
                // When CommandCase is the ExecuteScenario or EndScenario code written as a decimal
                // string, the InstanceGUID, Name and Address filters are all skipped. Only the
                // command-case and date filters then apply.
                if (string.Compare(CommandCase, (((int)BIG.Static.Enum.WelbeRiaCommands.ExecuteScenario)).ToString(), StringComparison.OrdinalIgnoreCase) != 0)
                {
                    if (string.Compare(CommandCase, (((int)BIG.Static.Enum.WelbeRiaCommands.EndScenario)).ToString(), StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        // With no CommandCase, rows whose ADDRESS is null are also kept. The
                        // parentheses keep that OR inside the AND chain.
                        if (InstanceGUID.Length > 0)
                        {
                            command.CommandText += $" AND (INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(InstanceGUID) + "'";
                            if (CommandCase.Length == 0)
                                command.CommandText += $" OR ADDRESS IS NULL)";
                            else
                                command.CommandText += $")";
                        }

                        // When InstanceGUID equals this fixed GUID, Name is matched against
                        // ADDRESS. Otherwise it is matched against DESCRIPTION_ADDRESS_FULL.
                        if (Name.Length > 0)
                        {
                            if (InstanceGUID == "11111111-1111-1111-1111-111111111111")
                                command.CommandText += $"AND [ADDRESS] LIKE '%" + Conversion.StrToSQL(Name) + $"%' ";
                            else
                                command.CommandText += $"AND DESCRIPTION_ADDRESS_FULL LIKE '%" + Conversion.StrToSQL(Name) + $"%' ";
                        }
                        // Address is an additional contains match on ADDRESS and combines with the
                        // Name filter.
                        if (Address.Length > 0)
                            command.CommandText += $"AND [ADDRESS] LIKE '%" + BIG.Static.Conversion.StrToSQL(Address) + $"%' ";
                    }
                }
                command.CommandText += $" ORDER BY LOG_DATETIME DESC";

                commandReader = command.ExecuteReader();
                // tmpNodes receives the tree nodes found for each row's address. Only its first
                // element is used in the permission check.
                List<BIGTreeNodeDB> tmpNodes = new List<BIGTreeNodeDB>();
                if (commandReader.HasRows)
                {
                    while (commandReader.Read())
                    {
                        // For every row, the code looks up tree nodes whose address has the row's
                        // ADDRESS and INSTANCEGUID. When nodes are found and currentUserID is
                        // above -1, the row is kept only if that user has COMMANDS permission on
                        // the first node. With currentUserID -1 it is kept. Any other negative id,
                        // such as -2, drops it. When no node is found, the row is always kept.
                        if (GetTreeNodesByWhereClause("ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE ADDRESS = '" + BIG.Static.Conversion.StrToSQL(commandReader["ADDRESS"]?.ToString()) + "' AND INSTANCEGUID = '" + BIG.Static.Conversion.StrToSQL(commandReader["INSTANCEGUID"]?.ToString()) + "')", out tmpNodes))
                        {
                            if ((currentUserID > -1 && GetPermissionObjectByIDUserObjectID(currentUserID, tmpNodes[0].ID, BIG.Static.Enum.PermissionObjectKind.COMMANDS) == true) || currentUserID == -1)
                                ListHistoryCommand.Add(new BIG.Database.Classes.Web.BIGHistoryCommand(ref commandReader));
                        }
                        else ListHistoryCommand.Add(new BIG.Database.Classes.Web.BIGHistoryCommand(ref commandReader));
                    }

                    // True means rows came back, even if the permission check kept none of them.
                    result = true;
                }
                else result = false;
                commandReader.Close();
                connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetHistoryCommands, exception: ", ex.Message);
                result = false;
            }
            finally
            {
                if (commandReader != null && !commandReader.IsClosed)
                    commandReader.Close();
                if ((connection != null) && (connection.State != ConnectionState.Closed))
                    connection.Close();
            }

            return result;
        }
        /// <summary>
        /// Returns USERS_HISTORY rows, newest login first. The LOGIN time is filtered to whole
        /// days. Unlike the other methods, UserName must match exactly rather than as a substring.
        /// </summary>
        public bool WWW_GetHistoryLogins(string FromDay, string ToDay, string UserName, out List<BIG.Database.Classes.Web.BIGHistoryLogin> Logins)
        {
            bool Result = false;
            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader CommandReader = null;

            Logins = new List<BIG.Database.Classes.Web.BIGHistoryLogin>();
            try
            {
                Logins.Clear();
                Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();

                // SELECT * makes the BIGHistoryLogin constructor depend on the table's current
                // column names.
                Command.CommandText = "SELECT * FROM [USERS_HISTORY] WHERE 1=1";

                if (FromDay.Length > 0)
                    Command.CommandText += $" AND LOGIN >= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(FromDay + " 00:00:00.000"));
                if (ToDay.Length > 0)
                    Command.CommandText += $" AND LOGIN <= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ToDay + " 23:59:59.999"));
                if (UserName.Length > 0)
                    Command.CommandText += $" AND USERNAME='" + Conversion.StrToSQL(UserName) + $"' ";

                Command.CommandText += $"ORDER BY [LOGIN] DESC";

                CommandReader = Command.ExecuteReader();
                if (CommandReader.HasRows)
                {
                    while (CommandReader.Read())
                    {
                        Logins.Add(new BIG.Database.Classes.Web.BIGHistoryLogin(ref CommandReader));
                    }
                    Result = true;
                }
                else Result = false;
                CommandReader.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetHistoryLogins, exception: ", ex.Message);
                Result = false;
            }
            finally
            {
                if (CommandReader != null && !CommandReader.IsClosed)
                    CommandReader.Close();
                if ((Connection != null) && (Connection.State != ConnectionState.Closed))
                    Connection.Close();
            }

            return Result;
        }
        /// <summary>
        /// Returns antipassback "no exit detected" events whose result is not withCardOk, newest
        /// first. The first OUTER APPLY finds the earliest AntipassbackRemovingTimeElapsed row with
        /// result withCardOk for the same card and environment, at or after the event. It must be
        /// on the same device or an exit device, and it supplies RemovedTag and the exit device
        /// description. Rows are then filtered by environment permission, user group and customer
        /// name in memory.
        /// </summary>
        public bool WWW_GetHistoryPresences(string CustomerName, string NRoom, string EnvironmentDescription, string FromDay, string ToDay, int Result, out List<BIG.Database.Classes.Web.BIGHistoryPresence> Presences)
        {
            bool result = false;
            // This setting is read before the try and handed to each BIGHistoryPresence
            // constructor. An exception from this read or the one below is not handled by this
            // method's catch.
            bool bEncryptAnagraphics = BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);
            SqlConnection connection = new SqlConnection();
            SqlCommand command;
            SqlDataReader commandReader = null;
            // The six entry event codes, as strings, used to build the IN list when Result asks
            // for entries.
            List<string> cardEntriesEvents = new List<string> { ((int)BIGConstants.AccessManagerEvent.Entered).ToString(), ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.TopDoorOpen).ToString(), ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.withCodeOK).ToString(), ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.PinUnlockOK).ToString(), ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.virtualcardOK).ToString(), ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.FingerOK).ToString() };
            // -1 turns off environment permission filtering. The current user's id is used only
            // when the ViewCustomerStaffDividedByUserGroup setting is true.
            int _currentUserID_ = -1;
            if (BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true) == true)
                _currentUserID_ = currentUserID;

            Presences = new List<BIG.Database.Classes.Web.BIGHistoryPresence>();
            try
            {
                Presences.Clear();
                command = new SqlCommand();
                connection.ConnectionString = _connectionString;
                command.Connection = connection;
                command.CommandType = CommandType.Text;
                connection.Open();

                command.CommandText = "SELECT StartTable.ID, StartTable.RESULT_EVENT, StartTable.CARD_NUMBER, StartTable.CARD_CODE, StartTable.CARD_KIND, StartTable.ID_CREATOR_USER, StartTable.CARD_IDENTIFICATION" +
        ", CARDS.CARD_TYPE, StartTable.CUSTOMER_NAME, StartTable.DESCRIPTION_DEVICE, StartTable.DESCRIPTION_ENVIRONMENT, EndTable.DESCRIPTION_DEVICE_EXIT, StartTable.TIMESTAMP, EndTable.RemovedTag as RemovedTag, ENVIRONMENT.N_ROOM, " +
        " StartTable.ID_ENVIRONMENT AS ID_ENV FROM ACCESS_HISTORY AS StartTable LEFT OUTER JOIN ENVIRONMENT ON StartTable.ID_ENVIRONMENT = ENVIRONMENT.ID " +
        "LEFT OUTER JOIN CARDS ON StartTable.ID_CARD = CARDS.ID LEFT OUTER JOIN CUSTOMERS_STAFF ON StartTable.ID_CUSTOMER = CUSTOMERS_STAFF.ID " +
        "OUTER APPLY (SELECT TOP 1 [TIMESTAMP] AS RemovedTag, DESCRIPTION_DEVICE as DESCRIPTION_DEVICE_EXIT  FROM ACCESS_HISTORY WHERE [TIMESTAMP]>=StartTable.[TIMESTAMP] AND [EVENT]=" + ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.AntipassbackRemovingTimeElapsed).ToString() + @" AND RESULT_EVENT=" + ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.withCardOk).ToString() + " AND CARD_NUMBER=StartTable.CARD_NUMBER AND (ID_DEVICE=StartTable.ID_DEVICE or ENTRANCE_EXIT = " + ((int)BIGConstants.Direction.Exit).ToString() + ")" +
        "AND ID_ENVIRONMENT=StartTable.ID_ENVIRONMENT ORDER BY [TIMESTAMP]) AS EndTable " +
        "OUTER APPLY (SELECT TOP 1 [TIMESTAMP] AS NextEntrance, DESCRIPTION_DEVICE as DESCRIPTION_DEVICE_EXIT  FROM ACCESS_HISTORY WHERE [TIMESTAMP]>StartTable.[TIMESTAMP] AND [EVENT]=" + ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.AntipassbackRemovingTimeElapsed).ToString() + @" AND RESULT_EVENT<>" + ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.withCardOk).ToString() + " AND CARD_NUMBER=StartTable.CARD_NUMBER AND (ID_DEVICE=StartTable.ID_DEVICE or ENTRANCE_EXIT = " + ((int)BIGConstants.Direction.Entry).ToString() + ")" +
        "AND ID_ENVIRONMENT=StartTable.ID_ENVIRONMENT ORDER BY [TIMESTAMP]) AS NexEntranceTable WHERE EVENT = " + ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.AntipassbackNoExitDetected).ToString() + @" AND RESULT_EVENT <> " + ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.withCardOk).ToString();

                // Environment and room filters accept a match either on the value stored in the
                // history row or on the joined ENVIRONMENT row.
                if (EnvironmentDescription.Length > 0)
                    command.CommandText += $" AND (StartTable.DESCRIPTION_ENVIRONMENT LIKE '%" + BIG.Static.Conversion.StrToSQL(EnvironmentDescription) + $"%' OR ENVIRONMENT.DESCRIPTION_ENVIRONMENT LIKE '%" + BIG.Static.Conversion.StrToSQL(EnvironmentDescription) + $"%') ";
                if (NRoom.Length > 0)
                    command.CommandText += $" AND (StartTable.N_ROOM LIKE '%" + BIG.Static.Conversion.StrToSQL(NRoom) + $"%' OR ENVIRONMENT.N_ROOM LIKE '%" + BIG.Static.Conversion.StrToSQL(NRoom) + $"%') ";

                if (FromDay.Length > 0)
                {
                    // A FromDay containing CONVERT is treated as an SQL expression. The text after
                    // its first single quote is parsed with the invariant culture and bound as
                    // @FromDay. With no quote, Split yields one element, [1] throws, and the
                    // method logs the error and returns false.
                    if (FromDay.Contains("CONVERT"))
                    {
                        command.CommandText += $" AND StartTable.[TIMESTAMP] >= @FromDay";
                        command.Parameters.AddWithValue("@FromDay", DateTime.Parse(FromDay.Split('\'')[1], System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                        command.CommandText += $" AND StartTable.[TIMESTAMP] >= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(FromDay));
                }
                if (ToDay.Length > 0)
                {
                    // ToDay is handled the same way as FromDay, producing an inclusive upper bound
                    // on the event time.
                    if (ToDay.Contains("CONVERT"))
                    {
                        command.CommandText += $" AND StartTable.[TIMESTAMP] <= @ToDay";
                        command.Parameters.AddWithValue("@ToDay", DateTime.Parse(ToDay.Split('\'')[1], System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else
                        command.CommandText += $" AND StartTable.[TIMESTAMP] <= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ToDay));
                }

                // Result 999 adds `RESULT_EVENT <> withCardOk`, which the base WHERE already
                // enforces. withCardErrorAntipassback selects withPresenceCodeOK, and
                // HistoryLogive.Entered selects the six entry codes. Any other value adds no
                // result filter.
                if (Result != 999)
                {
                    if (Result == (int)BIGConstants.AccessManagerEvent.withCardErrorAntipassback)
                        command.CommandText += " AND RESULT_EVENT = " + ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.withPresenceCodeOK).ToString();
                    else if (Result == ((int)BIGConstants.HistoryLogive.Entered))
                        command.CommandText += " AND RESULT_EVENT IN ( " + string.Join(",", cardEntriesEvents.ToArray()) + ")";
                }
                else
                    command.CommandText += " AND (RESULT_EVENT <> " + ((int)BIG.Shared.Classes.BIGConstants.AccessManagerEvent.withCardOk).ToString() + ") ";

                command.CommandText += $" ORDER BY StartTable.[TIMESTAMP] DESC";

                commandReader = command.ExecuteReader();
                if (commandReader.HasRows)
                {
                    while (commandReader.Read())
                    {
                        // && binds tighter than ||, so a row is kept when filtering is off (-1) or
                        // the user has ENVIRONMENT permission on ID_ENV. ID_ENV is converted only
                        // when filtering is on, and a null ID_ENV then throws.
                        if (_currentUserID_ > -1  && GetPermissionObjectByIDUserObjectID(_currentUserID_, Convert.ToInt32(commandReader["ID_ENV"]), BIG.Static.Enum.PermissionObjectKind.ENVIRONMENT) == true || _currentUserID_ == -1)
                            Presences.Add(new BIG.Database.Classes.Web.BIGHistoryPresence(bEncryptAnagraphics, ref commandReader));
                    }


                    //I toglie tutte le tag delle utenze non appartenti all'utente in questione (per evitare visualizzazioni improprie)
                    foreach (BIG.Database.Classes.Web.BIGHistoryPresence presence in Presences.ToArray())
                    {
                        // The loop walks a ToArray copy, so Remove can change Presences during the
                        // loop. IsMyCard is set on every row before the test. The CustomerName
                        // test is a case-insensitive contains match and is skipped when
                        // CustomerName is empty.
                        presence.IsMyCard = isInMyUserGroup(presence.IdCreatorUser);
                        if (!(presence.IsMyCard) || ((CustomerName != string.Empty) && !(presence.CustomerName.ToUpper().Contains(CustomerName.ToUpper()))))
                        {
                            Presences.Remove(presence);
                        }
                    }

                    // True is returned whenever the query produced rows, even if every presence
                    // was then removed.
                    result = true;
                }
                else result = false;
                commandReader.Close();
                connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetHistoryPresences, exception: ", ex.Message);
                result = false;
            }
            finally
            {
                if (commandReader != null && !commandReader.IsClosed)
                    commandReader.Close();
                if ((connection != null) && (connection.State != ConnectionState.Closed))
                    connection.Close();
            }

            return result;
        }
        #endregion
    }
}

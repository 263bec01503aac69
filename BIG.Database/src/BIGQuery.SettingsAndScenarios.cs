/*
 * Partial data-access methods of BIGQuery that read settings, scenarios and scenario commands from
 * SQL Server and maintain scenario links to logic rows and card-environment rows. Except for the
 * first settings overload, which runs on a connection the caller supplies, each method opens its
 * own SqlConnection from _connectionString, runs a text command built by string concatenation, and
 * closes the reader and connection in finally. Results come back through out parameters, and a
 * bool reports success. Exceptions are caught, and most are logged through _bigLogger when it is
 * set. No method here opens a transaction, so multi-statement work is not rolled back if it fails
 * partway.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using BIG.Static;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using BIG.Database.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Metodi
        #region SETTINGS
        /// <summary>
        /// Runs on a connection owned by the caller, which must already be open; the method closes
        /// only its reader, never the connection. Names is pasted verbatim inside IN ( ), so the
        /// caller must pass a ready SQL list such as 'A','B'. A UserID of zero or less drops the
        /// user filter and returns matching rows for every user. The method returns false when no
        /// row matches or on an exception; Settings is never null, but it may hold rows read before
        /// a failure.
        /// </summary>
        public bool GetSettingsByNames(ref SqlConnection Connection, string Names, int UserID, out List<BIGSetting> Settings)
        {
            bool result = false;

            SqlCommand cmd;
            SqlDataReader dr = null;

            Settings = new List<BIGSetting>();

            try
            {
                Settings.Clear();

                cmd = new SqlCommand();
                cmd.Connection = Connection;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "SELECT * FROM SETTINGS WHERE NAME IN (" + Names + ")";
                if (UserID > 0)
                {
                    cmd.CommandText += " AND [ID_USER] = " + UserID.ToString();
                }

                // HasRows is checked before the loop so that "no rows" gives false rather than
                // true with an empty list.
                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {

                    while (dr.Read())
                    {
                        Settings.Add(new BIGSetting(ref dr));
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }

                dr.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetSettingsByNames names ='" + Names + "', exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (dr != null && !(dr.IsClosed))
                {
                    dr.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// Opens a connection of its own and passes it to the overload above. Failures raised
        /// inside that overload are logged there, so only connection errors reach this catch. The
        /// finally block still closes the connection if the inner call threw.
        /// </summary>
        public bool GetSettingsByNames(string Names, int UserID, out List<BIGSetting> Settings)
        {
            bool result = false;

            SqlConnection Connection = new SqlConnection();
            Settings = new List<BIGSetting>();

            try
            {
                Connection.ConnectionString = _connectionString;
                Connection.Open();

                result = GetSettingsByNames(ref Connection, Names, UserID, out Settings);

                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetSettingsByNames names ='" + Names + "', exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }
            return result;
        }
        #endregion

        #region SCENARIOS
        #region GENERICS
        /// <summary>
        /// Reuses GetScenariosByWhereClause with an ID filter, so the same permission check
        /// applies. If the scenario exists but the current user is filtered out, the list is empty
        /// and this returns false with Scenario null, just as for a missing ID. When several rows
        /// come back, the first in NAME, DESCRIPTION order is taken.
        /// </summary>
        public bool GetScenarioByID(int IDScenario, out BIGScenarioDB Scenario, out Exception ExceptionObj)
        {
            bool Result;

            List<BIGScenarioDB> Scenarios;
            Result = GetScenariosByWhereClause("ID=" + IDScenario.ToString(), out Scenarios, out ExceptionObj);
            if (Result && Scenarios.Count > 0)
            {
                Scenario = Scenarios[0];
                return Result;
            }
            else
            {
                Scenario = null;
                return false;
            }
        }
        /// <summary>
        /// Where is appended after WHERE unchanged, so callers pass a full SQL condition such as
        /// "ID=5"; null or empty returns every scenario. The result is true whenever the query
        /// found rows, even if the permission filter then removed all of them and Scenarios is
        /// empty. ExceptionObj is null on success and holds the caught exception on failure.
        /// </summary>
        public bool GetScenariosByWhereClause(string Where, out List<BIGScenarioDB> Scenarios, out Exception ExceptionObj)
        {
            bool result = false;

            SqlConnection Connection = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;
            ExceptionObj = null;
            Scenarios = new List<BIGScenarioDB>();

            try
            {
                Scenarios.Clear();

                cmd = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                cmd.Connection = Connection;
                cmd.CommandType = CommandType.Text;

                Connection.Open();

                if (Where != null && Where.Length > 0)
                {
                    cmd.CommandText = "SELECT * FROM SCENARIOS WHERE " + Where + " ORDER BY NAME, DESCRIPTION;";
                }
                else
                {
                    cmd.CommandText = "SELECT * FROM SCENARIOS ORDER BY NAME, DESCRIPTION;";
                }

                // Counts the rows in both scenario-permission tables, with a 30 passed to each
                // call. If the sum is below 1, no permissions are configured at all and every
                // scenario is visible; for example 0 + 0 skips the per-row check, while 0 + 2
                // makes every row go through it.
                int Roles = ExecuteScalarRequest("select count(*) from USERS_SCENARIOS", 30);
                Roles += ExecuteScalarRequest("select count(*) from USERGROUPS_SCENARIOS", 30);

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {

                    while (dr.Read())
                    {

                        // Short-circuit evaluation means the per-row permission lookup for
                        // currentUserID runs only when permissions exist. That lookup happens
                        // while this reader is still open on the connection.
                        if (Roles < 1 || GetPermissionObjectByIDUserObjectID(currentUserID, Convert.ToInt32(dr["ID"]), PermissionObjectKind.Scenario))
                        {
                            Scenarios.Add(ScenarioData(ref dr));
                        }
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }

                dr.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                ExceptionObj = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetScenariosByWhereClause WHERE='" + Where + "', exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (dr != null && !(dr.IsClosed))
                {
                    dr.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }
            return result;
        }
        #endregion
        #region COMMANDS
        /// <summary>
        /// Returns the scenario's commands sorted by COMMAND_ORDER, which is the order callers
        /// receive them in. The result is false both when the scenario has no commands and on an
        /// exception, with an empty list in both cases.
        /// </summary>
        public bool GetScenarioCommandsByIDScenario(int IDScenario, out List<BIGScenarioCommandDB> ScenarioCommands)
        {
            bool result = false;

            SqlConnection Connection = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;

            ScenarioCommands = new List<BIGScenarioCommandDB>();

            try
            {
                ScenarioCommands.Clear();

                cmd = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                cmd.Connection = Connection;
                cmd.CommandType = CommandType.Text;

                Connection.Open();

                cmd.CommandText = "SELECT * FROM COMMANDS WHERE ID_SCENARIO=" + IDScenario.ToString() + " ORDER BY COMMAND_ORDER;";

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {

                    while (dr.Read())
                    {
                        ScenarioCommands.Add(ScenarioCommandData(ref dr));
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }

                dr.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetScenarioCommandsByIDScenario, exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (dr != null && !(dr.IsClosed))
                {
                    dr.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// Reads at most one row; if several rows shared an ID, only the first returned would be
        /// mapped. ScenarioCommand stays null whenever the result is false.
        /// </summary>
        public bool GetScenarioCommandByID(int IDScenarioCommand, out BIGScenarioCommandDB ScenarioCommand)
        {
            bool result = false;

            SqlConnection Connection = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;

            ScenarioCommand = null;

            try
            {
                cmd = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                cmd.Connection = Connection;
                cmd.CommandType = CommandType.Text;

                Connection.Open();

                cmd.CommandText = "SELECT * FROM COMMANDS WHERE ID=" + IDScenarioCommand.ToString() + ";";

                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {

                    dr.Read();
                    ScenarioCommand = ScenarioCommandData(ref dr);
                    result = true;
                }
                else
                {
                    result = false;
                }

                dr.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetScenarioCommandByID, exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (dr != null && !(dr.IsClosed))
                {
                    dr.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }
            return result;
        }
        #endregion
        #region LOGICS
        /// <summary>
        /// Condition picks the table: true writes to the TRUE link table, false to the FALSE one.
        /// LogicIDs is a pipe-separated list; empty or non-numeric entries are skipped, so "3||7|x"
        /// links logics 3 and 7. Nothing is returned, and errors are only logged. A null LogicIDs
        /// throws inside the try and is logged.
        /// </summary>
        public void SaveScenarioLogicsRelation(bool Condition, string LogicIDs, int IDScenario)
        {
            SqlConnection Connection = new SqlConnection();
            try
            {
                SqlCommand cmd = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                cmd.Connection = Connection;
                cmd.CommandType = CommandType.Text;

                Connection.Open();
                string[] LogicIDsList = LogicIDs.Split('|');

                string TableName = "BIGLOGIC_SCENARIO_TRUE";
                if (!Condition)
                {
                    TableName = "BIGLOGIC_SCENARIO_FALSE";
                }
                // Each ID runs as its own statement outside any transaction, so an error partway
                // leaves the links already inserted in place.
                for (int t = 0; t <= LogicIDsList.GetUpperBound(0); t++)
                {
                    int IDLogic;
                    if (LogicIDsList[t].Length > 0 && int.TryParse(LogicIDsList[t], out IDLogic))
                    {
                        // The IF COUNT guard inserts a pair only when it is not already present,
                        // which makes repeated calls and a repeated ID like "3|3" add one row. New
                        // links always start with EXECUTION_DELAY 0.
                        cmd.CommandText = "IF (SELECT COUNT(ID) FROM " + TableName + " WHERE [ID_BIGLOGIC]=" + IDLogic.ToString() + " AND [ID_SCENARIO]=" + IDScenario.ToString() + ") = 0 INSERT INTO " + TableName + " ([ID_BIGLOGIC], [ID_SCENARIO], [EXECUTION_DELAY]) VALUES (" + IDLogic.ToString() + ", " + IDScenario.ToString() + ", 0);";
                        cmd.ExecuteNonQuery();
                    }
                }

                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "SaveScenarioLogicsRelation, exception: ", ex.Message);
                }
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }
        }
        /// <summary>
        /// Parses LogicIDs the same way as SaveScenarioLogicsRelation but deletes in one statement.
        /// Valid IDs are joined with commas, so "3|x|7" becomes "3,7". Errors are only logged.
        /// </summary>
        public void RemoveScenarioLogicsRelation(bool Condition, string LogicIDs, int IDScenario)
        {
            SqlConnection Connection = new SqlConnection();
            try
            {
                SqlCommand cmd = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                cmd.Connection = Connection;
                cmd.CommandType = CommandType.Text;

                Connection.Open();

                string[] LogicIDsList = LogicIDs.Split('|');
                string LogicIDsListInClause = "";
                for (int t = 0; t <= LogicIDsList.GetUpperBound(0); t++)
                {
                    int IDLogic;
                    if (LogicIDsList[t].Length > 0 && int.TryParse(LogicIDsList[t], out IDLogic))
                    {
                        if (LogicIDsListInClause.Length > 0)
                        {
                            LogicIDsListInClause += ",";
                        }
                        LogicIDsListInClause += IDLogic.ToString();
                    }
                }

                // When no entry parses to a number, no DELETE is sent, so an empty IN ( ) list
                // never reaches SQL Server.
                if (LogicIDsListInClause.Length > 0)
                {
                    string TableName = "BIGLOGIC_SCENARIO_TRUE";
                    if (!Condition)
                    {
                        TableName = "BIGLOGIC_SCENARIO_FALSE";
                    }
                    cmd.CommandText = "DELETE FROM " + TableName + " WHERE [ID_BIGLOGIC] IN (" + LogicIDsListInClause + ") AND [ID_SCENARIO] = " + IDScenario.ToString();
                    cmd.ExecuteNonQuery();
                }

                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "RemoveScenarioLogicsRelation, exception: ", ex.Message);
                }
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }
        }

        /// <summary>
        /// Copies each command's current value from ADDRESSES.LASTVALUE into COMMANDS.COMMAND_VALUE
        /// for one scenario. Rows are matched on both ADDRESS and INSTANCEGUID. Commands with no
        /// matching address keep their old value. The result is true even when no row is updated
        /// and false only on an exception.
        /// </summary>
        public bool SetScenarioCommandValuesAsActualStates(int IDScenario)
        {
            bool result = true;

            SqlConnection Connection = new SqlConnection();

            try
            {
                SqlCommand cmd = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                cmd.Connection = Connection;
                cmd.CommandType = CommandType.Text;

                Connection.Open();

                cmd.CommandText = "UPDATE COMMANDS SET COMMANDS.COMMAND_VALUE=ADDRESSES.LASTVALUE FROM COMMANDS INNER JOIN ADDRESSES ON COMMANDS.[ADDRESS]=ADDRESSES.[ADDRESS] AND COMMANDS.INSTANCEGUID=ADDRESSES.INSTANCEGUID WHERE COMMANDS.ID_SCENARIO=" + IDScenario.ToString();
                cmd.ExecuteNonQuery();

                Connection.Close();
            }
            catch (Exception ex)
            {
                result = false;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "SetScenarioCommandValuesAsActualStates, exception: ", ex.Message);
                }
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return result;
        }
        #endregion
        #endregion

        #region AddCISAEnvironmentToCards
        /// <summary>
        /// Inserts, in one statement, a Card_Environment row linking every card in CARDS to
        /// environment IDEnv, recorded under Username with GETDATE() as the timestamp. Any
        /// exception is swallowed without logging and gives false. ExceptionMessage is set to an
        /// empty string at the start and this method never changes it.
        /// </summary>
        public bool AddCISAEnvironmentToCards(int IDEnv, string Username, out string ExceptionMessage)
        {
            bool result = false;

            SqlConnection Connection = new SqlConnection();

            ExceptionMessage = "";

            try
            {
                Connection.ConnectionString = _connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Connection;
                cmd.CommandType = CommandType.Text;

                Connection.Open();

                // The LEFT OUTER JOIN keeps cards that have no matching existing link; for them
                // ISNULL sets ID_TIMESLOT_2 to 1. A card linked to matching environments with
                // different ID_TIMESLOT_2 values gets one inserted row per distinct value, because
                // DISTINCT covers all of the selected columns. The fixed values written are
                // timeslot 1, VALID 0, LOCKED 0, KIND 0 and ID_CALENDAR -1. The environment
                // filter's IN list is built from the integer of EnvironmentType.CISA and the value
                // of DEFAULT_REFRESH_DELAY. Username passes through Conversion.StrToSQL because it
                // is placed inside a quoted literal.
                cmd.CommandText = "INSERT INTO Card_Environment(ID_CARD,ID_TIMESLOT, ID_TIMESLOT_2,ID_ENVIRONMENT,VALID,LOCKED,USERNAME,TIMESTAMP, KIND, ID_CALENDAR) \r\n" +
                "SELECT DISTINCT C.ID,1,ISNULL(CE.[ID_TIMESLOT_2],1)," + IDEnv.ToString() + ",0,0,'" + Conversion.StrToSQL(Username) + "',GETDATE(),0,-1 \r\n" +
                "FROM [CARDS] C \r\n" +
                "LEFT OUTER JOIN [CARD_ENVIRONMENT] CE ON CE.ID_CARD=C.ID AND ID_ENVIRONMENT IN (\r\n" +
                "\tSELECT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT IN (" + ((int)global::BIG.Static.Enum.EnvironmentType.CISA).ToString() + "," + DEFAULT_REFRESH_DELAY.ToString() + ")\r\n" +
                ")";
                cmd.ExecuteNonQuery();

                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return result;
        }
        #endregion

        #endregion
    }
}

/*
 * Reads the rows that link a logic record to its scenarios, conditions and schedule, and copies a
 * logic record with all those rows. Each method that queries directly opens its own SqlConnection
 * from _connectionString and runs one text command with the filter value concatenated into the
 * SQL. It fills an out list or object and returns true only when rows were found; exceptions are
 * caught, logged through _bigLogger when it is set, and turned into false. Condition and schedule
 * rows are mapped by LogicConditionData and LogicScheduleData from the reader's current row, and
 * the two schedule readers also filter by currentUserID through a permission check. CloneBIGLogic
 * saves the copied logic first, then duplicates its child rows with INSERT ... SELECT statements
 * keyed on the new ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIGServer3;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Database.Classes;

namespace BIG.Database {
    /// <summary>
    /// Classe contenente metodi e proprietà di tipo query speciali.
    /// </summary>
    public partial class BIGQuery {
        #region " Methods "
        /// <summary>
        /// Restituisce la lista di ID degli scenari legati alla BIGLogic
        /// </summary>
        /// <param name="LogicID">ID della BIGLogic</param>
        /// <param name="LogicResult">Se <c>true</c> la lista verrà riempita con gli scenari relativi al TRUE ControlLogic</param>
        /// <param name="LogicScenariosList">Lista di ID di scenari</param>
        /// <returns></returns>
        public bool GetLogicScenariosIDsListByLogic(int LogicID, bool LogicResult, out List<int> LogicScenariosList) {
            // res turns true only when at least one ID was read, so an empty link table and a
            // failed query both give false to the caller.
            bool res = false;
            // The list is created before the try so the out parameter is always assigned; if
            // reading fails midway it keeps the IDs read before the error.
            LogicScenariosList = new List<int>();

            // The connection is created outside the try so the finally block can reach it; the
            // connection string is assigned inside, so a bad string is caught and logged like any
            // query error.
            SqlConnection sqlCon = new SqlConnection();
            SqlDataReader sqlRd = null;

            try {
                sqlCon.ConnectionString = _connectionString;

                SqlCommand sqlCmd = new SqlCommand {
                    Connection = sqlCon,
                    CommandType = CommandType.Text
                };

                sqlCon.Open();

                // Only two fixed table names can reach the bracketed slot in the format string:
                // true selects BIGLOGIC_SCENARIO_TRUE and false selects BIGLOGIC_SCENARIO_FALSE.
                string tableName = null;
                if (LogicResult)
                    tableName = "BIGLOGIC_SCENARIO_TRUE";
                else
                    tableName = "BIGLOGIC_SCENARIO_FALSE";

                // Example: LogicID 12 with LogicResult true gives SELECT [ID_SCENARIO] FROM
                // [BIGLOGIC_SCENARIO_TRUE] WHERE [ID_BIGLOGIC] = 12; LogicID is an int, so only
                // its digits and an optional minus sign enter the text.
                sqlCmd.CommandText = String.Format("SELECT [ID_SCENARIO] FROM [{0}] WHERE [ID_BIGLOGIC] = {1}", tableName, LogicID);

                sqlRd = sqlCmd.ExecuteReader();

                while (sqlRd.Read()) {
                    // Convert.ToInt32 throws on a NULL ID_SCENARIO, which ends the loop in the
                    // catch block and returns false with a partly filled list; repeated IDs are
                    // kept as repeated entries.
                    LogicScenariosList.Add(Convert.ToInt32(sqlRd["ID_SCENARIO"]));
                }
                if (LogicScenariosList.Count > 0) res = true;

            } catch (Exception ex) {
                // The whole exception goes to LogException here, while the other methods in this
                // class log only ex.Message with the method name.
                _bigLogger?.LogException(ex);
            } finally {
                // The reader is closed before the connection; the null check covers failures in
                // Open or ExecuteReader, where no reader exists yet.
                if (sqlRd != null) sqlRd.Close();
                // The state check skips Close when Open never succeeded or the connection is
                // already closed.
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed) sqlCon.Close();
            }

            return res;
        }
        /// <summary>
        /// Restituisce la BIGLogicScenarioTrue che OPERA sullo scenario specificato
        /// </summary>
        /// <param name="ScenarioID">ID dello scenario</param>
        /// <param name="ScenarioTrue">Lista di <see cref="BIGLogicScenarioTrueDB"/> così costituita: SELECT BIGLOGIC_SCENARIO_TRUE.*, SCENARIOS.NAME AS SCENARIO_NAME, SCENARIOS.DESCRIPTION AS SCENARIO_DESCRIPTION, BIGLOGICS.DESCRIPTION AS LOGIC_DESCRIPTION FROM BIGLOGIC_SCENARIO_TRUE INNER JOIN SCENARIOS ON SCENARIOS.ID=BIGLOGIC_SCENARIO_TRUE.ID_SCENARIO INNER JOIN BIGLOGICS ON BIGLOGICS.ID=BIGLOGIC_SCENARIO_TRUE.ID_BIGLOGIC WHERE ID_SCENARIO = ScenarioID</param>
        /// <returns></returns>
        public bool GetBIGLogicScenarioTrueByIDScenario(int ScenarioID, out List<BIGLogicScenarioTrueDB> ScenarioTrue) {
            // ScenarioID is an int, so 7 yields "WHERE ID_SCENARIO = 7"; both joins are inner, so
            // a link row whose scenario or logic row is missing is left out of the result.
            string sqlQuery = "SELECT BIGLOGIC_SCENARIO_TRUE.*, SCENARIOS.NAME AS SCENARIO_NAME, SCENARIOS.DESCRIPTION AS SCENARIO_DESCRIPTION, BIGLOGICS.DESCRIPTION AS LOGIC_DESCRIPTION FROM BIGLOGIC_SCENARIO_TRUE INNER JOIN SCENARIOS ON SCENARIOS.ID=BIGLOGIC_SCENARIO_TRUE.ID_SCENARIO INNER JOIN BIGLOGICS ON BIGLOGICS.ID=BIGLOGIC_SCENARIO_TRUE.ID_BIGLOGIC WHERE ID_SCENARIO = " + ScenarioID.ToString();
            // Connection handling, row mapping and the returned flag all come from
            // GetBIGLogicScenarioTrueByQuery; this method only builds the query text.
            return GetBIGLogicScenarioTrueByQuery(sqlQuery, out ScenarioTrue);
        }

        /// <summary>
        /// Restituisce una <paramref name="ScenarioIDs"/>, ossia una List&lt;int&gt; in cui ogni elemento della stessa è un ID di un scenario associato alla BIGLogic specifica
        /// </summary>
        /// <param name="LogicID">ID della BIGLogic di cui si vuole ottenere gli scenari associati</param>
        /// <param name="ResultConditions">Tipo di scenario (true per TRUE, false per FALSE)</param>
        /// <param name="ScenarioIDs">List&lt;int&gt; contenente gli ID degli scenari che sono associati alla BIGLogic specifica</param>
        /// <returns></returns>
        public bool GetScenarioIDsByIDLogic(int LogicID, bool ResultConditions, out List<int> ScenarioIDs) {

            // For the same arguments this returns the same IDs as GetLogicScenariosIDsListByLogic;
            // the two differ in how errors are logged.
            bool res = false;
            ScenarioIDs = new List<int>();

            SqlConnection sqlCon = new SqlConnection();
            SqlCommand sqlCmd;
            SqlDataReader sqlRd = null;

            try {
                sqlCon.ConnectionString = _connectionString;
                sqlCmd = new SqlCommand();
                sqlCmd.Connection = sqlCon;
                sqlCmd.CommandType = CommandType.Text;

                sqlCon.Open();

                // ResultConditions picks the table the same way: true reads
                // BIGLOGIC_SCENARIO_TRUE, false reads BIGLOGIC_SCENARIO_FALSE, both filtered by
                // the numeric LogicID.
                if (ResultConditions) {
                    sqlCmd.CommandText = "SELECT ID_SCENARIO FROM BIGLOGIC_SCENARIO_TRUE WHERE ID_BIGLOGIC = " + LogicID.ToString();
                } else {
                    sqlCmd.CommandText = "SELECT ID_SCENARIO FROM BIGLOGIC_SCENARIO_FALSE WHERE ID_BIGLOGIC = " + LogicID.ToString();
                }

                sqlRd = sqlCmd.ExecuteReader();

                // HasRows is tested before the loop so an empty result returns false with an empty
                // list and no Read call.
                if (!sqlRd.HasRows) {
                    res = false;
                } else {
                    ScenarioIDs.Clear();
                    while (sqlRd.Read()) {
                        ScenarioIDs.Add(Convert.ToInt32(sqlRd["ID_SCENARIO"]));
                    }

                    res = true;
                }

                // These closes run on the success path; the finally block closes the reader again,
                // which has no effect on a closed reader, and skips the connection because its
                // state is already Closed.
                sqlRd.Close();
                sqlCon.Close();

            } catch (Exception ex) {
                // Only the exception message is logged, with the class and method names as
                // context; the stack trace is not passed on.
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetScenarioIDsByIDLogic", ex.Message);
                // res is forced back to false because a Close after the loop can still throw after
                // res was set to true.
                res = false;
            } finally {
                if (sqlRd != null)
                    sqlRd.Close();
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    sqlCon.Close();
            }

            return res;
        }
        /// <summary>
        /// Restituisce una <paramref name="Scenarios"/>, ossia una List&lt;<see cref="Scenario"/>&gt; in cui ogni elemento della stessa è una scenario associato alla BIGLogic specifica
        /// </summary>
        /// <param name="LogicID">ID della BIGLogic di cui si vuole ottenere gli scenari associati</param>
        /// <param name="ResultConditions">Tipo di scenario (true per TRUE, false per FALSE)</param>
        /// <param name="Scenarios">List&lt;<see cref="Scenario"/>&gt; cotenente gli scenari che sono associati alla BIGLogic specifica</param>
        /// <param name="BIGSrv3">Puntatore all'istanza del BIGServer</param>
        /// <returns></returns>
        public bool GetScenariosByIDLogic(int LogicID, bool ResultConditions, out List<Scenario> Scenarios, ref BIGServer BIGSrv3) {

            // Same table choice and row test as GetScenarioIDsByIDLogic, but each ID is turned
            // into a Scenario object through the server instance.
            bool res = false;
            Scenarios = new List<Scenario>();

            SqlConnection sqlCon = new SqlConnection();
            SqlCommand sqlCmd;
            SqlDataReader sqlRd = null;

            try {
                sqlCon.ConnectionString = _connectionString;
                sqlCmd = new SqlCommand();
                sqlCmd.Connection = sqlCon;
                sqlCmd.CommandType = CommandType.Text;

                sqlCon.Open();

                if (ResultConditions) {
                    sqlCmd.CommandText = "SELECT ID_SCENARIO FROM BIGLOGIC_SCENARIO_TRUE WHERE ID_BIGLOGIC = " + LogicID.ToString();
                } else {
                    sqlCmd.CommandText = "SELECT ID_SCENARIO FROM BIGLOGIC_SCENARIO_FALSE WHERE ID_BIGLOGIC = " + LogicID.ToString();
                }

                sqlRd = sqlCmd.ExecuteReader();

                if (!sqlRd.HasRows) {
                    res = false;
                } else {

                    Scenarios.Clear();
                    while (sqlRd.Read()) {
                        // GetScenarioByDBID is called while the reader is still open, so the
                        // connection stays open for the whole loop; its result is added unchecked,
                        // so whatever it returns for an unknown ID lands in the list. BIGSrv3 is
                        // only read here, never reassigned.
                        Scenario Item = BIGSrv3.GetScenarioByDBID(Convert.ToInt32(sqlRd["ID_SCENARIO"]), false);
                        Scenarios.Add(Item);
                    }

                    res = true;
                }

                sqlRd.Close();
                sqlCon.Close();

            } catch (Exception ex) {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetScenariosByIDLogic", ex.Message);
                res = false;
            } finally {
                if (sqlRd != null)
                    sqlRd.Close();
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    sqlCon.Close();
            }

            // false covers both no linked rows and any error, including one thrown by
            // GetScenarioByDBID inside the loop.
            return res;
        }

        /// <summary>
        /// Ritorna una List&lt;<see cref="BIGLogicConditionDB"/>&gt; che rappresenta la lista delle relative alla <see cref="BIGLogic"/> specifica
        /// </summary>
        /// <param name="LogicID">ID della BIGLogic</param>
        /// <param name="Conditions">List&lt;<see cref="BIGLogicConditionDB"/>&gt; contenente le condizioni relative alla BIGLogic specifica</param>
        /// <returns></returns>
        public bool GetBIGLogicConditionByIDLogic(int LogicID, out List<BIGLogicConditionDB> Conditions) {
            // Same open, read and close pattern as the scenario readers, with each row mapped by
            // LogicConditionData.
            bool res = false;
            Conditions = new List<BIGLogicConditionDB>();

            SqlConnection sqlCon = new SqlConnection();
            SqlDataReader sqlRd = null;

            try {
                sqlCon.ConnectionString = _connectionString;

                SqlCommand sqlCmd = new SqlCommand() {
                    Connection = sqlCon,
                    CommandType = CommandType.Text
                };

                sqlCon.Open();
                // SELECT * returns every column, so which ones are used is decided by
                // LogicConditionData; this text does not depend on column order.
                sqlCmd.CommandText = "SELECT * FROM BIGLOGIC_CONDITIONS WHERE ID_BIGLOGIC = " + LogicID.ToString();

                sqlRd = sqlCmd.ExecuteReader();

                if (!sqlRd.HasRows) {
                    res = false;
                } else {
                    Conditions.Clear();
                    while (sqlRd.Read()) {
                        // The loop calls Read before each mapping call, so LogicConditionData
                        // always sees a fresh current row; the order of conditions is whatever the
                        // server returns, since there is no ORDER BY.
                        Conditions.Add(this.LogicConditionData(ref sqlRd));
                    }
                    res = true;
                }

                sqlRd.Close();
                sqlCon.Close();

            } catch (Exception ex) {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetBIGLogicConditionByIDLogic", ex.Message);
                res = false;
            } finally {
                if (sqlRd != null)
                    sqlRd.Close();
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    sqlCon.Close();
            }
            return res;
        }
        /// <summary>
        /// Ritorna una singola <see cref="BIGLogicConditionDB"/> che aggrega i dati provenienti dalla BIGLogicCondition specifica
        /// </summary>
        /// <param name="LogicConditionID">ID della BIGLogicCondition</param>
        /// <param name="Condition">BIGLogicCondition di cui si vogliono ricavare i dati</param>
        /// <returns></returns>
        public bool GetBIGLogicConditionByID(int LogicConditionID, out BIGLogicConditionDB Condition) {
            bool res = false;
            // Condition starts as an empty new object rather than null, so when no row matches the
            // caller gets an empty object together with false.
            Condition = new BIGLogicConditionDB();

            SqlConnection sqlCon = new SqlConnection();
            SqlDataReader sqlRd = null;

            try {
                sqlCon.ConnectionString = _connectionString;

                SqlCommand sqlCmd = new SqlCommand() {
                    Connection = sqlCon,
                    CommandType = CommandType.Text
                };

                sqlCon.Open();
                sqlCmd.CommandText = "SELECT * FROM BIGLOGIC_CONDITIONS WHERE ID = " + LogicConditionID.ToString();

                sqlRd = sqlCmd.ExecuteReader();

                if (!sqlRd.HasRows) {
                    res = false;
                } else {
                    // Filtering by ID should give one row; if more came back, each would overwrite
                    // Condition and the last one read would be returned.
                    while (sqlRd.Read()) {
                        Condition = this.LogicConditionData(ref sqlRd);
                    }

                    res = true;
                }

                sqlRd.Close();
                sqlCon.Close();

            } catch (Exception ex) {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetBIGLogicConditionByID", ex.Message);
                res = false;
            } finally {
                if (sqlRd != null)
                    sqlRd.Close();
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    sqlCon.Close();
            }

            return res;
        }
        /// <summary>
        /// Restituisce la lista delle <see cref="BIGLogicConditionDB"/> specificate in <paramref name="LogicConditionsID"/>
        /// </summary>
        /// <param name="LogicConditionsID">String contenente gli ID delle <see cref="BIGLogicConditionDB"/> interessate separati da virgola</param>
        /// <param name="Conditions">List&lt;<see cref="BIGLogicConditionDB"/>&gt; delle <see cref="BIGLogicConditionDB"/> interessate</param>
        /// <returns></returns>
        public bool GetBIGLogicConditionsByIDs(string LogicConditionsID, out List<BIGLogicConditionDB> Conditions) {

            // Unlike the single-ID lookup, the IDs arrive as one comma-separated string and are
            // parsed before being placed in the query.
            bool res = false;
            Conditions = new List<BIGLogicConditionDB>();

            SqlConnection sqlCon = new SqlConnection();
            SqlDataReader sqlRd = null;

            try {
                sqlCon.ConnectionString = _connectionString;

                SqlCommand sqlCmd = new SqlCommand() {
                    Connection = sqlCon,
                    CommandType = CommandType.Text
                };

                // Each token is trimmed and kept only if it parses as Int32, then rewritten from
                // the parsed number, so " 3, 05,x,7" becomes "3,5,7" and "x" is dropped without
                // notice; null input is treated as an empty string.
                List<string> safeIDs = new List<string>();
                foreach (string idPart in (LogicConditionsID ?? String.Empty).Split(',')) {
                    int parsedID;
                    if (Int32.TryParse(idPart.Trim(), out parsedID))
                        safeIDs.Add(parsedID.ToString());
                }

                sqlCon.Open();
                // With no valid token the text ends in "IN ()", which SQL Server rejects; that
                // error is caught and logged and false is returned. Repeated IDs still match each
                // row once.
                sqlCmd.CommandText = "SELECT * FROM BIGLOGIC_CONDITIONS WHERE ID in (" + String.Join(",", safeIDs) + ")";

                sqlRd = sqlCmd.ExecuteReader();

                if (!sqlRd.HasRows) {
                    res = false;
                } else {
                    // Rows come back in server order, not in the order of the input IDs, and IDs
                    // with no matching row are simply missing from the list.
                    while (sqlRd.Read()) {
                        BIGLogicConditionDB cCond = LogicConditionData(ref sqlRd);
                        Conditions.Add(cCond);
                    }

                    res = true;
                }

                sqlRd.Close();
                sqlCon.Close();

            } catch (Exception ex) {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetBIGLogicConditionsByIDs", ex.Message);
                res = false;
            } finally {
                if (sqlRd != null)
                    sqlRd.Close();
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    sqlCon.Close();
            }


            return res;
        }

        /// <summary>
        /// Ritorna un singola <see cref="BIGLogicScheduleDB"/> che comprende la schedulazione associata ad una specifica <see cref="BIGLogicDB"/>
        /// </summary>
        /// <param name="LogicID">ID della BIGLogicDB</param>
        /// <param name="Schedule">Schedule della BIGLogicDB assieme alle sue proprietà</param>
        /// <param name="ExceptionObj">Eventuale eccezione avvenuta</param>
        /// <returns></returns>
        public bool GetBIGLogicScheduleByIDLogic(int LogicID, out BIGLogicScheduleDB Schedule, out Exception ExceptionObj) {
            // Schedule starts as null, unlike the condition readers, so callers must null-check
            // whenever false comes back; ExceptionObj stays null unless the catch block runs.
            bool Res = false;
            ExceptionObj = null;
            Schedule = null;

            SqlConnection sqlCon = new SqlConnection();
            SqlDataReader sqlRd = null;

            try {
                sqlCon.ConnectionString = _connectionString;
                SqlCommand sqlCmd = new SqlCommand() {
                    Connection = sqlCon,
                    CommandType = CommandType.Text
                };

                sqlCon.Open();
                // The filter is the logic ID, so a logic with several schedule rows still yields
                // only one, the first the server returns.
                sqlCmd.CommandText = "SELECT * FROM BIGLOGIC_SCHEDULE WHERE ID_BIGLOGIC = " + LogicID.ToString();

                sqlRd = sqlCmd.ExecuteReader();

                if (!sqlRd.HasRows) {
                    Res = false;
                } else {
                    // Only one Read is done; any further rows for the same logic are ignored.
                    sqlRd.Read();
                    // Permission rule: currentUserID -1 returns the schedule with no check, any
                    // value of 0 or more needs GetPermissionObjectByIDUserObjectID to pass for the
                    // schedule's own ID (not LogicID), and a value below -1 matches neither
                    // branch, so the schedule is dropped.
                    Schedule = LogicScheduleData(ref sqlRd);
                    //se l'ID utente corrisponde ad un utente specifico allora voglio restituire la BIGLOGIC SOLO SE L'UTENTE HA IL PERMESSO SPECIFICO
                    if ((currentUserID > -1 && GetPermissionObjectByIDUserObjectID(currentUserID, Schedule.ID, PermissionObjectKind.OBJKIND_BIGLOGICSCHEDULE)) || currentUserID == -1)
                        Res = true;
                    else {
                        // Discarding the mapped row makes a denied schedule look the same as a
                        // missing one: null, false and no exception.
                        Schedule = null;
                        Res = false;
                    }
                }

                sqlRd.Close();
                sqlCon.Close();

            } catch (Exception ex) {
                // The exception is both handed back through ExceptionObj and logged, so callers
                // can inspect it without reading the log.
                ExceptionObj = ex;

                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetBIGLogicScheduleByIDLogic", ex.Message);

                Res = false;
            } finally {
                if (sqlRd != null)
                    sqlRd.Close();
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    sqlCon.Close();
            }

            return Res;
        }
        /// <summary>
        /// Ritorna un singola <see cref="BIGLogicScheduleDB"/> in base ad un singolo ID di schedulazione
        /// </summary>
        /// <param name="ID">ID della schedulazione</param>
        /// <param name="Schedule">singola schedulazione</param>
        /// <param name="ExceptionObj">Eventuale eccezione avvenuta</param>
        /// <returns></returns>
        public bool GetBIGLogicScheduleByID(int ID, out BIGLogicScheduleDB Schedule, out Exception ExceptionObj) {

            // Same flow and permission rule as GetBIGLogicScheduleByIDLogic, but the row is found
            // by the schedule's own ID.
            bool Res = false;
            ExceptionObj = null;
            Schedule = null;

            SqlConnection sqlCon = new SqlConnection();
            SqlDataReader sqlRd = null;

            try {
                sqlCon.ConnectionString = _connectionString;
                SqlCommand sqlCmd = new SqlCommand() {
                    Connection = sqlCon,
                    CommandType = CommandType.Text
                };

                sqlCon.Open();
                // Example: ID 42 gives "SELECT * FROM BIGLOGIC_SCHEDULE WHERE ID=42"; as with the
                // other lookups the int is formatted straight into the text.
                sqlCmd.CommandText = "SELECT * FROM BIGLOGIC_SCHEDULE WHERE ID=" + ID.ToString();

                sqlRd = sqlCmd.ExecuteReader();

                if (!sqlRd.HasRows) {
                    Res = false;
                } else {
                    // A single Read is enough because the filter is on the row's own ID.
                    sqlRd.Read();
                    Schedule = LogicScheduleData(ref sqlRd);
                    //se l'ID utente corrisponde ad un utente specifico allora voglio restituire la BIGLOGIC SOLO SE L'UTENTE HA IL PERMESSO SPECIFICO
                    if ((currentUserID > -1 && GetPermissionObjectByIDUserObjectID(currentUserID, Schedule.ID, PermissionObjectKind.OBJKIND_BIGLOGICSCHEDULE)) || currentUserID == -1)
                        Res = true;
                    else {
                        // As in the lookup by logic ID, a denied schedule is returned as null with
                        // false and ExceptionObj left null.
                        Schedule = null;
                        Res = false;
                    }
                }

                sqlRd.Close();
                sqlCon.Close();

            } catch (Exception ex) {
                // Any failure, including one inside the permission check, sets ExceptionObj and
                // ends in false with Schedule at its last value; it is reset to null only on a
                // denied permission.
                ExceptionObj = ex;

                if (_bigLogger != null) {
                    _bigLogger.Log(99, GetType().Name, "GetBIGLogicScheduleByID", ex.Message);
                }

                Res = false;
            } finally {
                if (sqlRd != null)
                    sqlRd.Close();
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    sqlCon.Close();
            }

            return Res;
        }

        /// <summary>
        /// Crea una nuova <see cref="BIGLogicDB"/> clonando i valori di una esistente
        /// </summary>
        /// <param name="SourceLogic">BIGLogic da clonare</param>
        /// <param name="Username">Username dell'utente che richiede l'operazione di clonazione</param>
        /// <returns></returns>
        public BIGLogicDB CloneBIGLogic(BIGLogicDB SourceLogic, string Username) {
            // The copy gets the same logger, connection string and trace flag as this query
            // object; its ID is not taken from SourceLogic.
            BIGLogicDB NewLogic = new BIGLogicDB(ref _bigLogger, _connectionString, traceActive);
            SqlConnection sqlCon = new SqlConnection();

            try {

                // Every listed property is assigned from SourceLogic except Updated, which is
                // forced to true; ID is not assigned at all.
                NewLogic.Active = SourceLogic.Active;
                NewLogic.Deleted = SourceLogic.Deleted;
                NewLogic.Description = SourceLogic.Description;
                NewLogic.EvaluationMaskingTime = SourceLogic.EvaluationMaskingTime;
                NewLogic.FalseCommands = SourceLogic.FalseCommands;
                NewLogic.GroupDescription = SourceLogic.GroupDescription;
                NewLogic.GroupID = SourceLogic.GroupID;
                NewLogic.GroupName = SourceLogic.GroupName;
                NewLogic.IDActivationLogic = SourceLogic.IDActivationLogic;
                NewLogic.IDEnvironment = SourceLogic.IDEnvironment;
                NewLogic.IDTypeAlarm = SourceLogic.IDTypeAlarm;
                NewLogic.Kind = SourceLogic.Kind;
                NewLogic.Log = SourceLogic.Log;
                NewLogic.LogicFunction = SourceLogic.LogicFunction;
                NewLogic.NegateResultAND = SourceLogic.NegateResultAND;
                NewLogic.NegateResultOR = SourceLogic.NegateResultOR;
                NewLogic.NotificationKind = SourceLogic.NotificationKind;
                NewLogic.NullCaseValue = SourceLogic.NullCaseValue;
                NewLogic.ResetAddress = SourceLogic.ResetAddress;
                NewLogic.ResetCommands = SourceLogic.ResetCommands;
                NewLogic.ResetInstanceGuid = SourceLogic.ResetInstanceGuid;
                NewLogic.ResetValue = SourceLogic.ResetValue;
                NewLogic.TrueCommands = SourceLogic.TrueCommands;
                NewLogic.Updated = true;
                NewLogic.ViewCommands = SourceLogic.ViewCommands;

                // The child rows are copied only after SaveChanges succeeds, because every INSERT
                // below needs NewLogic.ID. If SaveChanges returns false, null is returned and no
                // calendars, schedule, scenarios, conditions or notification links are copied.
                if (NewLogic.SaveChanges(Username)) {
                    // The connection string is set and the connection opened only on the success
                    // path, so a failed save never touches the database here.
                    sqlCon.ConnectionString = _connectionString;
                    SqlCommand sqlCmd = new SqlCommand();

                    sqlCmd.Connection = sqlCon;
                    sqlCmd.CommandType = CommandType.Text;
                    sqlCon.Open();

                    // Each INSERT ... SELECT copies all matching child rows of the source in one
                    // statement, replacing the logic ID with the new one, the user with Username
                    // (passed through Conversion.StrToSQL before quoting) and the timestamp with
                    // GETDATE(). Example: source 10 with two calendars and new logic 25 gives two
                    // calendar rows for 25.
                    sqlCmd.CommandText = "INSERT INTO [BIGLOGICS_CALENDARS] ([ID_BIGLOGIC],[ID_CALENDAR],[USERNAME],[TIMESTAMP]) "
                        + "SELECT " + NewLogic.ID.ToString() + ",[ID_CALENDAR],'" + Conversion.StrToSQL(Username) + "',GETDATE()"
                        + " FROM [BIGLOGICS_CALENDARS] WHERE [ID_BIGLOGIC]=" + SourceLogic.ID.ToString();

                    // A source with no rows in a table inserts nothing, and the next statement
                    // still runs.
                    sqlCmd.ExecuteNonQuery();

                    // All seven day flags and times are copied unchanged; the new schedule rows
                    // get their own IDs, and this method copies no permission rows for them.
                    sqlCmd.CommandText = "INSERT INTO [BIGLOGIC_SCHEDULE] ([ID_BIGLogic],[ActiveOnMonday],[MondayTime],[ActiveOnTuesday],[TuesdayTime],[ActiveOnWednesday],[WednesdayTime],[ActiveOnThursday],[ThursdayTime],[ActiveOnFriday],[FridayTime],[ActiveOnSaturday],[SaturdayTime],[ActiveOnSunday],[SundayTime],[UserName],[TimeStamp]) "
                        + "SELECT " + NewLogic.ID.ToString() + ",[ActiveOnMonday],[MondayTime],[ActiveOnTuesday],[TuesdayTime],[ActiveOnWednesday],[WednesdayTime],[ActiveOnThursday],[ThursdayTime],[ActiveOnFriday],[FridayTime],[ActiveOnSaturday],[SaturdayTime],[ActiveOnSunday],[SundayTime],'" + Conversion.StrToSQL(Username) + "',GETDATE()"
                        + " FROM BIGLOGIC_SCHEDULE WHERE [ID_BIGLogic]=" + SourceLogic.ID.ToString();

                    sqlCmd.ExecuteNonQuery();

                    // TRUE and FALSE scenario links keep their scenario ID and EXECUTION_DELAY;
                    // only the logic ID, user and timestamp change.
                    sqlCmd.CommandText = "INSERT INTO [BIGLOGIC_SCENARIO_TRUE] ([ID_BIGLOGIC],[ID_SCENARIO],[EXECUTION_DELAY],[USERNAME],[TIMESTAMP]) "
                        + "SELECT " + NewLogic.ID.ToString() + ",[ID_SCENARIO],[EXECUTION_DELAY],'" + Conversion.StrToSQL(Username) + "',GETDATE()"
                        + " FROM [BIGLOGIC_SCENARIO_TRUE] WHERE [ID_BIGLOGIC]=" + SourceLogic.ID.ToString();

                    sqlCmd.ExecuteNonQuery();

                    sqlCmd.CommandText = "INSERT INTO [BIGLOGIC_SCENARIO_FALSE] ([ID_BIGLOGIC],[ID_SCENARIO],[EXECUTION_DELAY],[USERNAME],[TIMESTAMP]) "
                        + "SELECT " + NewLogic.ID.ToString() + ",[ID_SCENARIO],[EXECUTION_DELAY],'" + Conversion.StrToSQL(Username) + "',GETDATE()"
                        + " FROM [BIGLOGIC_SCENARIO_FALSE] WHERE [ID_BIGLOGIC]=" + SourceLogic.ID.ToString();

                    sqlCmd.ExecuteNonQuery();

                    // Conditions keep Kind, both operands with their kinds, Operator and Negate;
                    // the copied rows get new condition IDs.
                    sqlCmd.CommandText = "INSERT INTO [BIGLOGIC_CONDITIONS] ([ID_BIGLogic],[Kind],[Operand1_Kind],[Operand1],[Operand2_Kind],[Operand2],[Operator],[Negate],[UserName],[TimeStamp])"
                        + " SELECT " + NewLogic.ID.ToString() + ",[Kind],[Operand1_Kind],[Operand1],[Operand2_Kind],[Operand2],[Operator],[Negate],'" + Conversion.StrToSQL(Username) + "',GETDATE()"
                        + " FROM [BIGLOGIC_CONDITIONS] WHERE [ID_BIGLogic]=" + SourceLogic.ID.ToString();

                    sqlCmd.ExecuteNonQuery();

                    // CommandText is cleared so a Kind matching none of the branches below leaves
                    // it empty, and the final execute is skipped.
                    sqlCmd.CommandText = String.Empty;
                    // Which NOTIFICATION_RELATIONS rows are copied depends on the source Kind:
                    // ADVANCED copies ObjectKind 4 or 3, BASE and INHIBITED copy 6 or 5,
                    // INTERLOGIC copies 7; each copy keeps its ObjectKind and notification and
                    // gets the new logic ID as ObjectID.
                    if (SourceLogic.Kind == BIGLogicKind.ADVANCED) {
                        sqlCmd.CommandText = "INSERT INTO [NOTIFICATION_RELATIONS] ([ID_Notification],[ObjectKind],[ObjectID]) "
                                            + "SELECT [ID_Notification],[ObjectKind]," + NewLogic.ID.ToString() + " FROM [NOTIFICATION_RELATIONS] "
                                            + "WHERE [ObjectID]=" + SourceLogic.ID.ToString() + " AND ([ObjectKind]=" + 4 + " OR [ObjectKind]=" + 3 + ")";
                    } else if (SourceLogic.Kind == BIGLogicKind.BASE || SourceLogic.Kind == BIGLogicKind.INHIBITED) {
                        sqlCmd.CommandText = "INSERT INTO [NOTIFICATION_RELATIONS] ([ID_Notification],[ObjectKind],[ObjectID]) "
                                            + "SELECT [ID_Notification],[ObjectKind]," + NewLogic.ID.ToString() + " FROM [NOTIFICATION_RELATIONS] "
                                            + "WHERE [ObjectID]=" + SourceLogic.ID.ToString() + " AND ([ObjectKind]=" + 6 + " OR [ObjectKind]=" + 5 + ")";
                    } else if (SourceLogic.Kind == BIGLogicKind.INTERLOGIC) {
                        sqlCmd.CommandText = "INSERT INTO [NOTIFICATION_RELATIONS] ([ID_Notification],[ObjectKind],[ObjectID]) "
                                            + "SELECT [ID_Notification],[ObjectKind]," + NewLogic.ID.ToString() + " FROM [NOTIFICATION_RELATIONS] "
                                            + "WHERE [ObjectID]=" + SourceLogic.ID.ToString() + " AND [ObjectKind]=" + 7;
                    }

                    // This check is what lets an unmatched Kind skip the notification copy without
                    // running an empty command.
                    if (!String.IsNullOrEmpty(sqlCmd.CommandText))
                        sqlCmd.ExecuteNonQuery();

                    // The statements run one by one with no transaction around them, so their
                    // inserts are already stored by this point.
                    sqlCon.Close();
                } else {
                    // When SaveChanges fails nothing else is written and null is returned.
                    NewLogic = null;
                }

            } catch (Exception ex) {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "CloneBIGLogic", ex.Message);
                // If a statement throws midway, the saved logic row and any child rows inserted
                // before the error remain, but the caller receives null rather than the new logic.
                NewLogic = null;
            } finally {
                // No reader is used in this method, so only the connection needs closing; the
                // state check skips it when it never opened or was already closed.
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed)
                    sqlCon.Close();
            }

            // Returns the saved copy with its new ID, or null after a failed save or any error, so
            // callers must check for null.
            return NewLogic;
        }
        #endregion
    }
}

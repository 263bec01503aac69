/*
 * Exposes database reads and writes for logics, scenarios, card POS history, MAC plant codes,
 * groups, time slots and media through one object, and forwards each call to the shared bigQuery
 * instance. Most sections follow one cycle. A Load method clears a per-entity list field and
 * refills it through an out parameter. A Count method reports the list's size, and an index getter
 * reads one item, so callers must Load before walking 0..Count-1. ByID lookups check the loaded
 * list first and query bigQuery only when that fails. GetNew methods build entity objects bound to
 * the shared bigLogger and to bigQuery's connection string and trace flag, and string arguments
 * usually pass through Static.Conversion.DelphiValueToString before they reach a query.
 */
using System;
using BIG.Database.Classes;
using Newtonsoft.Json;

namespace BIG.Database
{
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface
    {
        #region Public methods

        #region BIGLogics

        /// <summary>
        /// Asks bigQuery to copy SourceLogic, passing Username through DelphiValueToString and
        /// ChangeString as given. The clone is appended to listBIGLogics only when that list is
        /// already loaded, so a later index walk includes it without a reload. When no list is
        /// loaded, the clone is simply returned. Returns null when bigQuery is null.
        /// </summary>
        public BIGLogicDB CloneBIGLogic(BIGLogicDB SourceLogic, string Username, string ChangeString)
        {
            if (bigQuery != null)
            {
                BIGLogicDB _bigLogicDB = bigQuery.CloneBIGLogic(SourceLogic,
                                                       Static.Conversion.DelphiValueToString(Username),
                                                       ChangeString);

                if (listBIGLogics != null)
                    listBIGLogics.Add(_bigLogicDB);

                return _bigLogicDB;
            }
            else
                return null;
        }

        /// <summary>
        /// Same as the three-argument overload, but calls bigQuery's two-argument CloneBIGLogic
        /// with no change string. The result is added to listBIGLogics under the same condition.
        /// </summary>
        public BIGLogicDB CloneBIGLogic(BIGLogicDB SourceLogic, string Username)
        {
            if (bigQuery != null)
            {
                BIGLogicDB _bigLogicDB = bigQuery.CloneBIGLogic(SourceLogic,
                                                       Static.Conversion.DelphiValueToString(Username));

                if (listBIGLogics != null)
                    listBIGLogics.Add(_bigLogicDB);

                return _bigLogicDB;
            }
            else
                return null;
        }

        public bool GenerateLogicRPN(BIGLogicDB BIGLogic, out string LogicFunction)
        {
            // An out parameter must be assigned on every path. This assignment covers the branch
            // where bigQuery is null, so the caller then gets false and an empty string.
            LogicFunction = "";
            return (bigQuery != null) ? bigQuery.GenerateLogicRPN(BIGLogic, out LogicFunction) : false;
        }

        #endregion BIGLogics

        #region BIGLogicScenariosTrue

        /// <summary>
        /// Clearing first means a null bigQuery leaves no stale rows from an earlier load, and
        /// BIGLogicScenarioTrueCount then reports 0. Otherwise the list field is replaced by
        /// whatever the out parameter of the query delivers.
        /// </summary>
        public bool LoadBIGLogicScenarioTrueByBIGLogicID(int IDBIGLogic)
        {
            ClearBIGLogicScenarioTrueList();
            return (bigQuery != null) ? bigQuery.GetBIGLogicScenarioTrueByIDLogic(IDBIGLogic, out listBIGLogicScenarioTrue) : false;
        }

        /// <summary>
        /// Same reload cycle as the logic-ID variant, but selects the true-scenario rows by
        /// scenario ID into the same list field, replacing the previous contents.
        /// </summary>
        public bool LoadBIGLogicScenarioTrueByScenarioID(int IDScenario)
        {
            ClearBIGLogicScenarioTrueList();
            return (bigQuery != null) ? bigQuery.GetBIGLogicScenarioTrueByIDScenario(IDScenario, out listBIGLogicScenarioTrue) : false;
        }

        /// <summary>
        /// Null-safe size of the loaded list. It is 0 both before any load and after
        /// ClearBIGLogicScenarioTrueList.
        /// </summary>
        public int BIGLogicScenarioTrueCount()
        {
            return (listBIGLogicScenarioTrue != null) ? listBIGLogicScenarioTrue.Count : 0;
        }

        /// <summary>
        /// Index is a position in the last loaded list, not a database ID. Returns null once Index
        /// reaches Count; for example, with 3 rows loaded, indexes 0..2 return rows and 3 returns
        /// null.
        /// </summary>
        public BIGLogicScenarioTrueDB GetBIGLogicScenarioTrue(int Index)
        {
            return ((listBIGLogicScenarioTrue != null) && (Index < listBIGLogicScenarioTrue.Count)) ? listBIGLogicScenarioTrue[Index] : null;
        }

        /// <summary>
        /// Builds a new row object that shares bigLogger by reference and takes bigQuery's
        /// connection string and trace flag. It is not added to listBIGLogicScenarioTrue.
        /// </summary>
        public BIGLogicScenarioTrueDB GetNewBIGLogicScenarioTrue()
        {
            return new BIGLogicScenarioTrueDB(ref bigLogger,
                                              bigQuery.ConnectionString,
                                              bigQuery.TraceActive);
        }

        /// <summary>
        /// Calling Clear before dropping the reference empties the list instance itself, so any
        /// caller still holding that same list sees it empty too. Setting the field to null is what
        /// makes the Count method return 0 afterwards.
        /// </summary>
        public void ClearBIGLogicScenarioTrueList()
        {
            if (listBIGLogicScenarioTrue != null)
            {
                listBIGLogicScenarioTrue.Clear();
                listBIGLogicScenarioTrue = null;
            }
        }

        #endregion BIGLogicScenariosTrue

        #region BIGLogicScenariosFalse

        /// <summary>
        /// Mirror of the scenario-true loaders for the false list: it clears the list, then fills
        /// listBIGLogicScenarioFalse through the out parameter by logic ID.
        /// </summary>
        public bool LoadBIGLogicScenarioFalseByBIGLogicID(int IDBIGLogic)
        {
            ClearBIGLogicScenarioFalseList();
            return (bigQuery != null) ? bigQuery.GetBIGLogicScenarioFalseByIDLogic(IDBIGLogic, out listBIGLogicScenarioFalse) : false;
        }

        /// <summary>
        /// Loads the false-scenario rows by scenario ID into the same list field, replacing
        /// whatever the logic-ID variant loaded.
        /// </summary>
        public bool LoadBIGLogicScenarioFalseByScenarioID(int IDScenario)
        {
            ClearBIGLogicScenarioFalseList();
            return (bigQuery != null) ? bigQuery.GetBIGLogicScenarioFalseByIDScenario(IDScenario, out listBIGLogicScenarioFalse) : false;
        }

        public int BIGLogicScenarioFalseCount()
        {
            return (listBIGLogicScenarioFalse != null) ? listBIGLogicScenarioFalse.Count : 0;
        }

        /// <summary>
        /// Position-based read with the same upper-bound rule as the other index getters: an index
        /// at or past Count returns null.
        /// </summary>
        public BIGLogicScenarioFalseDB GetBIGLogicScenarioFalse(int Index)
        {
            return ((listBIGLogicScenarioFalse != null) && (Index < listBIGLogicScenarioFalse.Count)) ? listBIGLogicScenarioFalse[Index] : null;
        }

        /// <summary>
        /// Creates a new BIGLogicScenarioFalseDB bound to the shared logger and to bigQuery's
        /// connection settings. No list is touched.
        /// </summary>
        public BIGLogicScenarioFalseDB GetNewBIGLogicScenarioFalse()
        {
            return new BIGLogicScenarioFalseDB(ref bigLogger,
                                               bigQuery.ConnectionString,
                                               bigQuery.TraceActive);
        }

        /// <summary>
        /// Empties and drops listBIGLogicScenarioFalse. Both false-scenario Load methods call this
        /// first.
        /// </summary>
        public void ClearBIGLogicScenarioFalseList()
        {
            if (listBIGLogicScenarioFalse != null)
            {
                listBIGLogicScenarioFalse.Clear();
                listBIGLogicScenarioFalse = null;
            }
        }

        #endregion BIGLogicScenariosFalse

        #region BIGLogicConditions

        /// <summary>
        /// Replaces listBIGLogicCondition with the conditions of one logic. A null bigQuery leaves
        /// the list null and BIGLogicConditionCount at 0.
        /// </summary>
        public bool LoadBIGLogicConditionsByBIGLogicID(int IDBIGLogic)
        {
            ClearBIGLogicConditionsList();
            return (bigQuery != null) ? bigQuery.GetBIGLogicConditionByIDLogic(IDBIGLogic, out listBIGLogicCondition): false;
        }

        public int BIGLogicConditionCount()
        {
            return (listBIGLogicCondition != null) ? listBIGLogicCondition.Count : 0;
        }

        /// <summary>
        /// Reads by list position from the last condition load and returns null past the end.
        /// </summary>
        public BIGLogicConditionDB GetBIGLogicCondition(int Index)
        {
            return ((listBIGLogicCondition != null) && (Index < listBIGLogicCondition.Count)) ? listBIGLogicCondition[Index] : null;
        }

        public BIGLogicConditionDB GetNewBIGLogicCondition()
        {
            return new BIGLogicConditionDB(ref bigLogger,
                                           bigQuery.ConnectionString,
                                           bigQuery.TraceActive);
        }

        /// <summary>
        /// Shared reset for the condition list, called at the start of every condition load.
        /// </summary>
        public void ClearBIGLogicConditionsList()
        {
            if (listBIGLogicCondition != null)
            {
                listBIGLogicCondition.Clear();
                listBIGLogicCondition = null;
            }

        }
        #endregion BIGLogicConditions

        #region BIGLogicSchedules

        /// <summary>
        /// Schedules are not cached in a list, so each call queries bigQuery. The schedule is
        /// returned only when the query reports success. On failure, or when bigQuery is null, the
        /// result is null, and the exception from the query stays in a local.
        /// </summary>
        public BIGLogicScheduleDB GetBIGLogicScheduleByBIGLogicID(int IDBIGLogic)
        {
            Exception _exception = null;
            if (bigQuery != null)
            {
                BIGLogicScheduleDB _bigLogicSchedule;
                if (bigQuery.GetBIGLogicScheduleByIDLogic(IDBIGLogic, out _bigLogicSchedule, out _exception))
                    return _bigLogicSchedule;
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Same success rule as the logic-ID lookup, but selects the schedule by its own ID.
        /// </summary>
        public BIGLogicScheduleDB GetBIGLogicScheduleByID(int ID)
        {
            if (bigQuery != null)
            {
                BIGLogicScheduleDB _bigLogicSchedule;
                Exception _exception = null;
                if (bigQuery.GetBIGLogicScheduleByID(ID, out _bigLogicSchedule, out _exception))
                    return _bigLogicSchedule;
                else
                    return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Creates a new schedule object with the shared logger and bigQuery's connection string
        /// and trace flag, without querying anything.
        /// </summary>
        public BIGLogicScheduleDB GetNewBIGLogicSchedule()
        {
            return new BIGLogicScheduleDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }
        #endregion BIGLogicSchedules

        #region BIGLogicRelations

        /// <summary>
        /// Converts the calendar ID string through DelphiValueToString and hands it with IDLogic to
        /// bigQuery. Nothing is returned, and the exception out parameter stays local, so the
        /// caller cannot tell from this call whether the write happened.
        /// </summary>
        public void SaveLogicCalendarsRelation(string CalendarIDs, int IDLogic)
        {
            Exception _exception = null;
            if (bigQuery != null)
                bigQuery.SaveLogicCalendarsRelation(Static.Conversion.DelphiValueToString(CalendarIDs), IDLogic, out _exception);
        }

        /// <summary>
        /// Condition and the converted ScenarioIDs are forwarded with IDLogic. The last argument to
        /// bigQuery.SaveLogicScenariosRelation is always false here.
        /// </summary>
        public void SaveLogicScenariosRelation(bool Condition, string ScenarioIDs, int IDLogic)
        {
            Exception _exception = null;
            if (bigQuery != null)
                bigQuery.SaveLogicScenariosRelation(Condition, Static.Conversion.DelphiValueToString(ScenarioIDs), IDLogic, out _exception, false);
        }

        /// <summary>
        /// Removal counterpart of SaveLogicCalendarsRelation, with the same string conversion and
        /// likewise no result returned to the caller.
        /// </summary>
        public void RemoveLogicCalendarsRelation(string CalendarIDs, int IDLogic)
        {
            Exception _exception = null;
            if (bigQuery != null)
                bigQuery.RemoveLogicCalendarsRelation(Static.Conversion.DelphiValueToString(CalendarIDs), IDLogic, out _exception);
        }

        /// <summary>
        /// Removal counterpart of SaveLogicScenariosRelation. Unlike the save, it passes no
        /// trailing flag to bigQuery.
        /// </summary>
        public void RemoveLogicScenariosRelation(bool Condition, string ScenarioIDs, int IDLogic)
        {
            Exception _exception = null;
            if (bigQuery != null)
                bigQuery.RemoveLogicScenariosRelation(Condition, Static.Conversion.DelphiValueToString(ScenarioIDs), IDLogic, out _exception);
        }

        #endregion BIGLogicRelations

        #region BIGLogicLogs

        /// <summary>
        /// The caller's where clause is converted and handed to bigQuery as is, so its text must
        /// suit that query. The list is cleared before the bigQuery check, so a null bigQuery
        /// returns false with no rows loaded.
        /// </summary>
        public bool LoadBIGLogicLogs(string WhereClause)
        {
            ClearBIGLogicLogsList();
            if (bigQuery != null)
            {
                string whereClause = Static.Conversion.DelphiValueToString(WhereClause);
                return bigQuery.GetBIGLogicLogByWhereClause(whereClause, out listBIGLogicLog);
            }
            else
                return false;
        }

        public int BIGLogicLogsCount()
        {
            return (listBIGLogicLog != null) ? listBIGLogicLog.Count : 0;
        }

        /// <summary>
        /// Reads one log by position in the last loaded list and returns null once Index reaches
        /// Count.
        /// </summary>
        public BIGLogicLogDB GetBIGLogicLog(int Index)
        {
            return ((listBIGLogicLog != null) && (Index < listBIGLogicLog.Count)) ? listBIGLogicLog[Index] : null;
        }

        /// <summary>
        /// Searches the loaded log list by ID first, which avoids a query when the row is already
        /// in memory. For example, with logs 5 and 9 loaded, ID 9 returns the cached object at
        /// index 1. Only when no list is loaded, or the ID is absent, does it ask bigQuery, and
        /// then it returns whatever that out parameter holds.
        /// </summary>
        public BIGLogicLogDB GetBIGLogicLogByID(int ID)
        {
            BIGLogicLogDB _bigLogicLog = null;
            if (listBIGLogicLog != null)
            {
                int _index = listBIGLogicLog.FindIndex(logicLog => logicLog.ID == ID);
                if (_index > -1)
                    _bigLogicLog = listBIGLogicLog[_index];
            }

            if (_bigLogicLog == null)
                bigQuery.GetBIGLogicLogByID(ID, out _bigLogicLog);

            return _bigLogicLog;
        }

        /// <summary>
        /// Empties the log list instance and drops the field so BIGLogicLogsCount reads 0.
        /// </summary>
        public void ClearBIGLogicLogsList()
        {
            if (listBIGLogicLog != null)
            {
                listBIGLogicLog.Clear();
                listBIGLogicLog = null;
            }
        }

        #endregion BIGLogicLogs

        #region Scenarios

        /// <summary>
        /// Clears listScenarios and passes an empty where clause to the same query that
        /// LoadScenariosByName uses. The exception out parameter is not passed on to the caller.
        /// </summary>
        public bool LoadScenarios()
        {
            ClearScenarioList();
            Exception _exception = null;
             return (bigQuery != null) ? bigQuery.GetScenariosByWhereClause("", out listScenarios, out _exception) : false;
        }

        public bool LoadScenariosByName(string Name)
        {
            ClearScenarioList();
            Exception _exception = null;
            // Null becomes an empty string, and each single quote is doubled so the name stays
            // inside the SQL string literal. For example, Hall 'A' becomes Hall ''A'', giving
            // SCENARIOS.NAME like '%Hall ''A''%'. The % on both sides makes it a contains match.
            string name = (Name ?? "").Replace("'", "''");
            return (bigQuery != null) ? bigQuery.GetScenariosByWhereClause(" SCENARIOS.NAME like '%" + name + "%' ", out listScenarios, out _exception) : false;
        }

        public int ScenarioCount()
        {
            return (listScenarios != null) ? listScenarios.Count : 0;
        }

        /// <summary>
        /// Position-based read from the last scenario load; returns null once Index reaches Count.
        /// </summary>
        public BIGScenarioDB GetScenario(int Index)
        {
            return ((listScenarios != null) && (Index < listScenarios.Count)) ? listScenarios[Index] : null;
        }

        /// <summary>
        /// Cache-first lookup like GetBIGLogicLogByID. An ID found in listScenarios returns that
        /// object; otherwise bigQuery.GetScenarioByID fills the result, and its exception is kept
        /// locally.
        /// </summary>
        public BIGScenarioDB GetScenarioByID(int ID)
        {
            BIGScenarioDB _bigScenario = null;
            Exception _exception = null;

            if (listScenarios != null)
            {
                int _index = listScenarios.FindIndex(scenario => scenario.ID == ID);
                if (_index > -1)
                    _bigScenario = listScenarios[_index];
            }

            if (_bigScenario == null)
                bigQuery.GetScenarioByID(ID, out _bigScenario, out _exception);

            return _bigScenario;
        }

        /// <summary>
        /// Creates a new scenario object with the shared logger and connection settings; it is not
        /// placed in listScenarios.
        /// </summary>
        public BIGScenarioDB GetNewScenario()
        {
            return new BIGScenarioDB(ref bigLogger,
                                     bigQuery.ConnectionString,
                                     bigQuery.TraceActive);
        }

        public void ClearScenarioList()
        {
            if (listScenarios != null)
            {
                listScenarios.Clear();
                listScenarios = null;
            }
        }
        #endregion Scenarios

        #region BIGScenarioCommands

        /// <summary>
        /// Forwards the scenario ID to bigQuery.SetScenarioCommandValuesAsActualStates and returns
        /// its result. It reads and writes no list field, so an already loaded listScenarioCommands
        /// keeps the objects it had.
        /// </summary>
        public bool SetCommandValuesAsActualStates(int ID)
        {
            return bigQuery.SetScenarioCommandValuesAsActualStates(ID);
        }

        /// <summary>
        /// Clears listScenarioCommands and refills it with the commands of one scenario through the
        /// out parameter.
        /// </summary>
        public bool LoadScenarioCommandsByIDScenario(int IDScenario)
        {
            ClearScenarioCommandList();
            return (bigQuery != null) ? bigQuery.GetScenarioCommandsByIDScenario(IDScenario, out listScenarioCommands) : false;
        }

        public int ScenarioCommandCount()
        {
            return (listScenarioCommands != null) ? listScenarioCommands.Count : 0;
        }

        /// <summary>
        /// Reads one command by list position; returns null at or past Count.
        /// </summary>
        public BIGScenarioCommandDB GetScenarioCommand(int Index)
        {
            return ((listScenarioCommands != null) && (Index < listScenarioCommands.Count)) ? listScenarioCommands[Index] : null;
        }

        public BIGScenarioCommandDB GetNewScenarioCommand()
        {
            return new BIGScenarioCommandDB(ref bigLogger,
                                            bigQuery.ConnectionString,
                                            bigQuery.TraceActive);
        }

        public void ClearScenarioCommandList()
        {
            if (listScenarioCommands != null)
            {
                listScenarioCommands.Clear();
                listScenarioCommands = null;
            }
        }

        #endregion BIGScenarioCommands

        #region BIGCardPOSHistory

        /// <summary>
        /// All four card POS history loaders share listCardPOSHistory, so each one replaces the
        /// previous result. This one passes an empty where clause.
        /// </summary>
        public bool LoadCardPOSHistory()
        {
            ClearCardPOSHistoryList();
            return (bigQuery != null) ? bigQuery.GetCardPOSHistoryByWhereClause("", out listCardPOSHistory) : false;
        }

        /// <summary>
        /// Filters the history by card ID; the list is cleared first even when bigQuery is null.
        /// </summary>
        public bool LoadCardPOSHistoryByCardID(int IDCard)
        {
            ClearCardPOSHistoryList();
            return (bigQuery != null) ? bigQuery.GetCardPOSHistoryByCardID(IDCard, out listCardPOSHistory) : false;
        }

        /// <summary>
        /// Filters by an OperationPOS value that is passed straight to bigQuery.
        /// </summary>
        public bool LoadCardPOSHistoryByOperation(Static.Enum.OperationPOS Operation)
        {
            ClearCardPOSHistoryList();
            return (bigQuery != null) ? bigQuery.GetCardPOSHistoryByOperation(Operation, out listCardPOSHistory) : false;
        }

        /// <summary>
        /// Combines the card filter and the operation filter in one bigQuery call.
        /// </summary>
        public bool LoadCardPOSHistoryByCardIDAndOperation(int IDCard, Static.Enum.OperationPOS Operation)
        {
            ClearCardPOSHistoryList();
            return (bigQuery != null) ? bigQuery.GetCardPOSHistoryByCardIDAndOperation(IDCard, Operation, out listCardPOSHistory) : false;
        }

        public int CardPOSHistoryCount()
        {
            return (listCardPOSHistory != null) ? listCardPOSHistory.Count : 0;
        }

        /// <summary>
        /// Position-based read from the last history load; returns null once Index reaches Count.
        /// </summary>
        public BIGCardPOSHistoryDB GetCardPOSHistory(int Index)
        {
            return ((listCardPOSHistory != null) && (Index < listCardPOSHistory.Count)) ? listCardPOSHistory[Index] : null;
        }

        public void ClearCardPOSHistoryList()
        {
            if (listCardPOSHistory != null)
            {
                listCardPOSHistory.Clear();
                listCardPOSHistory = null;
            }
        }

        #endregion BIGCardPOSHistory

        #region Multiinstance

        /// <summary>
        /// Converts the instance GUID once and uses the same string both for the new object's
        /// InstanceGUID and for asking bigQuery for a code. The object initializer runs after the
        /// constructor, so Code comes from the database call at creation time. The object is not
        /// added to listBIGMACPlantCodes.
        /// </summary>
        public BIGMACPlantCodeDB GetNewMACPlantCode(string InstanceGUID)
        {
            string instanceGUID = Static.Conversion.DelphiValueToString(InstanceGUID);

            return new BIGMACPlantCodeDB(ref bigLogger,
                                         bigQuery.ConnectionString,
                                         bigQuery.TraceActive)
                                         {
                                             InstanceGUID = instanceGUID,
                                             Code = bigQuery.GetNewMACPlantCode(instanceGUID)
                                         };
        }

        /// <summary>
        /// Same pattern for groups: Index is taken from
        /// bigQuery.GetMACFirtsFreeGroupIndexByInstanceGUID for the converted GUID when the object
        /// is created.
        /// </summary>
        public BIGMACGroupDB GetNewMACGroup(string InstanceGUID)
        {
            string instanceGUID = Static.Conversion.DelphiValueToString(InstanceGUID);

            return new BIGMACGroupDB(ref bigLogger,
                                     bigQuery.ConnectionString,
                                     bigQuery.TraceActive)
                                    {
                                        InstanceGUID = instanceGUID,
                                        Index = bigQuery.GetMACFirtsFreeGroupIndexByInstanceGUID(instanceGUID)
                                    };
        }

        /// <summary>
        /// Cache-first lookup in listBIGMACPlantCodes by ID, falling back to
        /// bigQuery.GetMACPlantCodeByID when nothing matches or no list is loaded.
        /// </summary>
        public BIGMACPlantCodeDB GetMACPlantCodeByID(int ID)
        {
            BIGMACPlantCodeDB _bigMACPlantCode = null;
            if (listBIGMACPlantCodes != null)
            {
                int _index = listBIGMACPlantCodes.FindIndex(pc => pc.ID == ID);
                if (_index > -1)
                    _bigMACPlantCode = listBIGMACPlantCodes[_index];
            }

            if (_bigMACPlantCode == null)
                bigQuery.GetMACPlantCodeByID(ID, out _bigMACPlantCode);

            return _bigMACPlantCode;
        }

        /// <summary>
        /// Same as GetMACPlantCodeByID, but matches the Code property. For example, Code 12 finds
        /// the loaded plant code whose Code is 12 even if its ID differs.
        /// </summary>
        public BIGMACPlantCodeDB GetMACPlantCodeByCode(int Code)
        {
            BIGMACPlantCodeDB _bigMACPlantCode = null;
            if (listBIGMACPlantCodes != null)
            {
                int _index = listBIGMACPlantCodes.FindIndex(pc => pc.Code == Code);
                if (_index > -1)
                    _bigMACPlantCode = listBIGMACPlantCodes[_index];
            }

            if (_bigMACPlantCode == null)
                bigQuery.GetMACPlantCodeByCode(Code, out _bigMACPlantCode);

            return _bigMACPlantCode;
        }

        /// <summary>
        /// Loads the plant codes of one instance. Clearing happens before the bigQuery check, so
        /// the old list never survives a call made without bigQuery.
        /// </summary>
        public bool LoadMACPlantCodesByInstanceGUID(string InstanceGUID)
        {
            ClearMACPlantCodesList();
            if (bigQuery != null)
            {
                string instanceGUID = Static.Conversion.DelphiValueToString(InstanceGUID);
                return bigQuery.GetMACPlantCodesByInstanceGUID(instanceGUID, out listBIGMACPlantCodes);
            }
            else
                return false;
        }

        /// <summary>
        /// Selects the plant codes linked to one device through MAC_PLANT_CODES_DEVICES, ordered by
        /// DESCRIPTION. The int is concatenated into the statement, so with IDDevice 7 the inner
        /// query is SELECT ID_PLANT_CODE FROM MAC_PLANT_CODES_DEVICES WHERE ID_DEVICE=7.
        /// </summary>
        public bool LoadMACPlantCodesByDeviceID(int IDDevice)
        {
            ClearMACPlantCodesList();
            return (bigQuery != null) ? bigQuery.GetMACPlantCodesByQuery("SELECT * FROM MAC_PLANT_CODES WHERE ID IN " +
                                                                          "(SELECT ID_PLANT_CODE FROM MAC_PLANT_CODES_DEVICES WHERE ID_DEVICE=" + IDDevice +
                                                                          ") ORDER BY DESCRIPTION;", out listBIGMACPlantCodes) : false;
        }

        public int MACPlantCodesCount()
        {
            return (listBIGMACPlantCodes != null) ? listBIGMACPlantCodes.Count : 0;
        }

        public BIGMACPlantCodeDB GetMACPlantCode(int Index)
        {
            return ((listBIGMACPlantCodes != null) && (Index < listBIGMACPlantCodes.Count)) ? listBIGMACPlantCodes[Index] : null;
        }

        public void ClearMACPlantCodesList()
        {
            if (listBIGMACPlantCodes != null)
            {
                listBIGMACPlantCodes.Clear();
                listBIGMACPlantCodes = null;
            }
        }

        /// <summary>
        /// Picks the filter from whichever IDs are positive. Both positive gives a two-column
        /// match, one positive gives a single-column match, and neither returns false without
        /// querying, leaving listBIGMACGroupsDevices null. For example, IDGroup 3 and IDDevice 0
        /// yields WHERE (ID_GROUP = 3).
        /// </summary>
        public bool LoadMACGroupsDevicesByGroupIDAndDeviceID(int IDGroup, int IDDevice)
        {
            ClearMACGroupsDevicesList();
            if (bigQuery != null)
            {
                if ((IDGroup > 0) && (IDDevice > 0))
                    return bigQuery.GetMACGroupsDevicesByQuery("SELECT * FROM MAC_GROUPS_DEVICES WHERE (ID_GROUP = " + IDGroup + ") AND (ID_DEVICE = " + IDDevice + ");", out listBIGMACGroupsDevices);
                else if (IDGroup > 0)
                    return bigQuery.GetMACGroupsDevicesByQuery("SELECT * FROM MAC_GROUPS_DEVICES WHERE (ID_GROUP = " + IDGroup + ");", out listBIGMACGroupsDevices);
                else if (IDDevice > 0)
                    return bigQuery.GetMACGroupsDevicesByQuery("SELECT * FROM MAC_GROUPS_DEVICES WHERE (ID_DEVICE = " + IDDevice + ");", out listBIGMACGroupsDevices);
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Size of the group-device list; 0 when nothing is loaded or the last load had no positive
        /// ID.
        /// </summary>
        public int MACGroupssDevicesCount()
        {
            return (listBIGMACGroupsDevices != null) ? listBIGMACGroupsDevices.Count : 0;
        }

        public void ClearMACGroupsDevicesList()
        {
            if (listBIGMACGroupsDevices != null)
            {
                listBIGMACGroupsDevices.Clear();
                listBIGMACGroupsDevices = null;
            }
        }

        /// <summary>
        /// Cache-first lookup by ID in listBIGMACGroups, falling back to bigQuery.GetMACGroupByID.
        /// </summary>
        public BIGMACGroupDB GetMACGroupByID(int ID)
        {
            BIGMACGroupDB _bigMACGroup = null;
            if (listBIGMACGroups != null)
            {
                int _index = listBIGMACGroups.FindIndex(group => group.ID == ID);
                if (_index > -1)
                    _bigMACGroup = listBIGMACGroups[_index];
            }

            if (_bigMACGroup == null)
                bigQuery.GetMACGroupByID(ID, out _bigMACGroup);

            return _bigMACGroup;
        }

        /// <summary>
        /// Unlike GetMACGroup, which reads a list position, this never looks at listBIGMACGroups
        /// and always asks bigQuery. A false result forces null, whatever the out parameter held.
        /// </summary>
        public BIGMACGroupDB GetMACGroupByIndex(int Index)
        {
            BIGMACGroupDB _bigMACGroup = null;
            if (!bigQuery.GetMACGroupByIndex(Index, out _bigMACGroup))
                _bigMACGroup = null;

            return _bigMACGroup;
        }

        /// <summary>
        /// Loads the groups of one instance after converting the GUID, with the same clear-first
        /// rule as the plant-code loader.
        /// </summary>
        public bool LoadMACGroupsByInstanceGUID(string InstanceGUID)
        {
            ClearMACGroupsList();
            if (bigQuery != null)
            {
                string instanceGUID = Static.Conversion.DelphiValueToString(InstanceGUID);
                return bigQuery.GetMACGroupsByInstanceGUID(instanceGUID, out listBIGMACGroups);
            }
            else
                return false;
        }

        /// <summary>
        /// Group counterpart of LoadMACPlantCodesByDeviceID: it loads the groups linked to the
        /// device through MAC_GROUPS_DEVICES, ordered by NAME.
        /// </summary>
        public bool LoadMACGroupsByDeviceID(int IDDevice)
        {
            ClearMACGroupsList();
            return (bigQuery != null) ? bigQuery.GetMACGroupsByQuery("SELECT * FROM MAC_GROUPS WHERE ID IN " +
                                                                     "(SELECT ID_GROUP FROM MAC_GROUPS_DEVICES WHERE ID_DEVICE=" + IDDevice +
                                                                     ") ORDER BY NAME;", out listBIGMACGroups) : false;
        }

        public int MACGroupsCount()
        {
            return (listBIGMACGroups != null) ? listBIGMACGroups.Count : 0;
        }

        /// <summary>
        /// Position-based read from the last group load; returns null once Index reaches Count.
        /// </summary>
        public BIGMACGroupDB GetMACGroup(int Index)
        {
            return ((listBIGMACGroups != null) && (Index < listBIGMACGroups.Count)) ? listBIGMACGroups[Index] : null;
        }

        public void ClearMACGroupsList()
        {
            if (listBIGMACGroups != null)
            {
                listBIGMACGroups.Clear();
                listBIGMACGroups = null;
            }
        }

        #endregion Multiinstance

        #region MAC Plant Codes Devices

        /// <summary>
        /// Same positive-ID filter choice as LoadMACGroupsDevicesByGroupIDAndDeviceID, applied to
        /// MAC_PLANT_CODES_DEVICES. For example, IDPlantCode 0 and IDDevice 4 yields WHERE
        /// (ID_DEVICE = 4).
        /// </summary>
        public bool LoadMACPlantCodesDevicesByPlantCodeIDAndDeviceID(int IDPlantCode, int IDDevice)
        {
            ClearMACPlantCodesDevicesList();
            if (bigQuery != null)
            {
                if ((IDPlantCode > 0) && (IDDevice > 0))
                    return bigQuery.GetMACPlantCodesDevicesByQuery("SELECT * FROM MAC_PLANT_CODES_DEVICES WHERE (ID_PLANT_CODE = " + IDPlantCode + ") AND (ID_DEVICE = " + IDDevice + ");", out listBIGMACPlantCodesDevices);
                else if (IDPlantCode > 0)
                    return bigQuery.GetMACPlantCodesDevicesByQuery("SELECT * FROM MAC_PLANT_CODES_DEVICES WHERE (ID_PLANT_CODE = " + IDPlantCode + ");", out listBIGMACPlantCodesDevices);
                else if (IDDevice > 0)
                    return bigQuery.GetMACPlantCodesDevicesByQuery("SELECT * FROM MAC_PLANT_CODES_DEVICES WHERE (ID_DEVICE = " + IDDevice + ");", out listBIGMACPlantCodesDevices);
                else
                    return false;
            }
            else
                return false;
        }

        public int MACPlantCodesDevicesCount()
        {
            return (listBIGMACPlantCodesDevices != null) ? listBIGMACPlantCodesDevices.Count : 0;
        }

        public void ClearMACPlantCodesDevicesList()
        {
            if (listBIGMACPlantCodesDevices != null)
            {
                listBIGMACPlantCodesDevices.Clear();
                listBIGMACPlantCodesDevices = null;
            }
        }

        /// <summary>
        /// Creates a new group-device relation object with the shared logger and connection
        /// settings.
        /// </summary>
        public BIGMACGroupDeviceDB GetNewMACGroupDevice()
        {
            return new BIGMACGroupDeviceDB(ref bigLogger,
                                           bigQuery.ConnectionString,
                                           bigQuery.TraceActive);
        }

        public BIGMACPlantCodeDeviceDB GetNewMACPlantCodeDevice()
        {
            return new BIGMACPlantCodeDeviceDB(ref bigLogger,
                                               bigQuery.ConnectionString,
                                               bigQuery.TraceActive);
        }

        /// <summary>
        /// Deletes the group-device row, then calls
        /// SharedFunctions.RefreshMACTimeSlotDeviceRelations with -1 in the time-slot position plus
        /// the group and device IDs. Because &amp;&amp; short-circuits, the refresh runs only when
        /// the delete returned true, and the result is true only if both succeed.
        /// </summary>
        public bool RemoveMACGroupDeviceRelation(int IDGroup, int IDDevice)
        {
            return (bigQuery != null) ? (bigQuery.DeleteRequest("MAC_GROUPS_DEVICES", "ID_GROUP=" + IDGroup +" AND ID_DEVICE=" + IDDevice) &&
                                         SharedFunctions.RefreshMACTimeSlotDeviceRelations(IDGroup, -1, IDDevice, true, bigQuery.ConnectionString, "")) : false;
        }

        /// <summary>
        /// Deletes the plant-code-device row. Unlike the group removal, no time-slot refresh
        /// follows.
        /// </summary>
        public bool RemoveMACPlantCodeDeviceRelation(int IDPlantCode, int IDDevice)
        {
            return (bigQuery != null) ? bigQuery.DeleteRequest("MAC_PLANT_CODES_DEVICES", "ID_PLANT_CODE=" + IDPlantCode + " AND ID_DEVICE=" + IDDevice) : false;
        }

        #endregion MAC Plant Codes Devices

        #region MAC Groups Time Slots

        /// <summary>
        /// Empties and drops the group-time-slot list. The loader below calls it first.
        /// </summary>
        public void ClearMACGroupsTimeSlotsList()
        {
            if (listBIGMACGroupsTimeSlots != null)
            {
                listBIGMACGroupsTimeSlots.Clear();
                listBIGMACGroupsTimeSlots = null;
            }
        }

        /// <summary>
        /// Same positive-ID filter choice as the other relation loaders, applied to
        /// MAC_GROUPS_TIME_SLOTS. When both IDs are 0 or less it returns false and leaves the list
        /// null.
        /// </summary>
        public bool LoadMACGroupsTimeSlotsByGroupIDAndTimeSlotID(int IDGroup, int IDTimeSlot)
        {
            ClearMACGroupsTimeSlotsList();
            if (bigQuery != null)
            {
                if ((IDGroup > 0) && (IDTimeSlot > 0))
                    return bigQuery.GetMACGroupsTimeSlotsByQuery("SELECT * FROM MAC_GROUPS_TIME_SLOTS WHERE (ID_GROUP = " + IDGroup + ") AND (ID_TIME_SLOT = " + IDTimeSlot + ");", out listBIGMACGroupsTimeSlots);
                else if (IDGroup > 0)
                    return bigQuery.GetMACGroupsTimeSlotsByQuery("SELECT * FROM MAC_GROUPS_TIME_SLOTS WHERE (ID_GROUP = " + IDGroup + ");", out listBIGMACGroupsTimeSlots);
                else if (IDTimeSlot > 0)
                    return bigQuery.GetMACGroupsTimeSlotsByQuery("SELECT * FROM MAC_GROUPS_TIME_SLOTS WHERE (ID_TIME_SLOT = " + IDTimeSlot + ");", out listBIGMACGroupsTimeSlots);
                else
                    return false;
            }
            else
                return false;
        }

        public int MACGroupsTimeSlotsCount()
        {
            return (listBIGMACGroupsTimeSlots != null) ? listBIGMACGroupsTimeSlots.Count : 0;
        }

        public BIGMACGroupTimeSlotDB GetMACGroupTimeSlot(int Index)
        {
            return ((listBIGMACGroupsTimeSlots != null) && (Index < listBIGMACGroupsTimeSlots.Count)) ? listBIGMACGroupsTimeSlots[Index] : null;
        }

        public BIGMACGroupTimeSlotDB GetNewMACGroupTimeSlot()
        {
            return new BIGMACGroupTimeSlotDB(ref bigLogger,
                                             bigQuery.ConnectionString,
                                             bigQuery.TraceActive);
        }

        /// <summary>
        /// Deletes the group-time-slot row and, only if that succeeds, refreshes with the time-slot
        /// ID and -1 in the device position. Returns true only when both steps do.
        /// </summary>
        public bool RemoveMACGroupTimeSlotRelation(int IDGroup, int IDTimeSlot)
        {
            return (bigQuery != null) ? (bigQuery.DeleteRequest("MAC_GROUPS_TIME_SLOTS", "ID_GROUP=" + IDGroup + " AND ID_TIME_SLOT=" + IDTimeSlot) &&
                                         SharedFunctions.RefreshMACTimeSlotDeviceRelations(IDGroup, IDTimeSlot, -1, true, bigQuery.ConnectionString, "")) : false;
        }

        #endregion MAC Groups Time Slots

        #region MAC Time Slots Devices

        /// <summary>
        /// Same filter choice applied to MAC_TIME_SLOTS_DEVICES. For example, IDTimeSlot 2 and
        /// IDDevice 5 yields WHERE (ID_TIME_SLOT = 2) AND (ID_DEVICE = 5).
        /// </summary>
        public bool LoadMACTimeSlotsDevicesByTimeSlotIDAndDeviceID(int IDTimeSlot, int IDDevice)
        {
            ClearMACTimeSlotsDevicesList();
            if (bigQuery != null)
            {
                if ((IDTimeSlot > 0) && (IDDevice > 0))
                    return bigQuery.GetMACTimeSlotsDevicesByQuery("SELECT * FROM MAC_TIME_SLOTS_DEVICES WHERE (ID_TIME_SLOT = " + IDTimeSlot + ") AND (ID_DEVICE = " + IDDevice + ");", out listBIGMACTimeSlotsDevices);
                else if (IDTimeSlot > 0)
                    return bigQuery.GetMACTimeSlotsDevicesByQuery("SELECT * FROM MAC_TIME_SLOTS_DEVICES WHERE (ID_TIME_SLOT = " + IDTimeSlot + ");", out listBIGMACTimeSlotsDevices);
                else if (IDDevice > 0)
                    return bigQuery.GetMACTimeSlotsDevicesByQuery("SELECT * FROM MAC_TIME_SLOTS_DEVICES WHERE (ID_DEVICE = " + IDDevice + ");", out listBIGMACTimeSlotsDevices);
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Position-based read from the last time-slot-device load; returns null once Index reaches
        /// Count.
        /// </summary>
        public BIGMACTimeSlotDeviceDB GetMACTimeSlotDevice(int Index)
        {
            return ((listBIGMACTimeSlotsDevices != null) && (Index < listBIGMACTimeSlotsDevices.Count)) ? listBIGMACTimeSlotsDevices[Index] : null;
        }

        public int MACTimeSlotsDevicesCount()
        {
            return (listBIGMACTimeSlotsDevices != null) ? listBIGMACTimeSlotsDevices.Count : 0;
        }

        public void ClearMACTimeSlotsDevicesList()
        {
            if (listBIGMACTimeSlotsDevices != null)
            {
                listBIGMACTimeSlotsDevices.Clear();
                listBIGMACTimeSlotsDevices = null;
            }
        }

        #endregion MAC Time Slots Devices

        #region BIGMedia

        /// <summary>
        /// Creates a new media relations object with the shared logger and connection settings.
        /// </summary>
        public BIGMediaRelationsDB GetNewMediaRelations()
        {
            return new BIGMediaRelationsDB(ref bigLogger,
                                           bigQuery.ConnectionString,
                                           bigQuery.TraceActive);
        }

        /// <summary>
        /// Passes the media kind, CSV path and instance GUID to bigQuery unchanged. Unlike the
        /// other string inputs here, neither string goes through DelphiValueToString.
        /// </summary>
        public bool ImportMedia(Static.Enum.MediaKind MediaKind, string PathCsv, string InstanceGUID)
        {
            return (bigQuery != null) ? bigQuery.ImportMedia(MediaKind, PathCsv, InstanceGUID) : false;
        }

        /// <summary>
        /// Returns one relation object rather than filling a list. The result is null when bigQuery
        /// is null; otherwise it is whatever the query's out parameter holds.
        /// </summary>
        public BIGMediaRelationsDB LoadMediaRelationsByIDMediaObjectKindObjectId(
                                                                        int IDMedia, 
                                                                        Static.Enum.MediaObjectKind ObjectKind, 
                                                                        int ObjectID)
        {
            BIGMediaRelationsDB _bigMediaRelations = null;
            if (bigQuery != null)
                bigQuery.GetMediaRelationByIDMediaObjectKindObjectID(IDMedia, ObjectKind, ObjectID, out _bigMediaRelations);

            return _bigMediaRelations;
        }

        /// <summary>
        /// Builds the where clause from the enum values cast to int and the object ID. For example,
        /// kind 1, object kind 2 and object 30 give MEDIA.KIND = 1 AND MEDIA_RELATIONS.OBJECTKIND =
        /// 2 AND MEDIA_RELATIONS.OBJECTID = 30. Routing the clause through LoadMediaByWhere reuses
        /// its clearing and trimming.
        /// </summary>
        public bool LoadMediaByKindAndRelationsObjectKindObjectId(Static.Enum.MediaKind MediaKind, 
            Static.Enum.MediaObjectKind ObjectKind, 
            int ObjectID)
        {
            return LoadMediaByWhere(" MEDIA.KIND = " + (int)MediaKind + 
                                    " AND MEDIA_RELATIONS.OBJECTKIND = " + (int)ObjectKind + 
                                    " AND MEDIA_RELATIONS.OBJECTID = " + ObjectID);
        }

        /// <summary>
        /// Trims the converted clause, so the leading space in clauses built by
        /// LoadMediaByKindAndRelationsObjectKindObjectId is removed before bigQuery sees them.
        /// </summary>
        public bool LoadMediaByWhere(string WhereClause)
        {
            ClearMediaList();
            if (bigQuery != null)
            {
                string whereClause = Static.Conversion.DelphiValueToString(WhereClause);
                return bigQuery.GetMediaByWhereClause(whereClause.Trim(), out listMedia);
            }
            else
                return false;
        }

        /// <summary>
        /// Passes its clause straight to bigQuery instead of through LoadMediaByWhere, so the
        /// leading space is kept here.
        /// </summary>
        public bool LoadMediaByKind(Static.Enum.MediaKind Kind)
        {
            ClearMediaList();
            return (bigQuery != null) ? bigQuery.GetMediaByWhereClause(" MEDIA.KIND = " + (int)Kind, out listMedia) : false;
        }

        public int MediaCount()
        {
            return (listMedia != null) ? listMedia.Count : 0;
        }

        /// <summary>
        /// Position-based read from the last media load; returns null once Index reaches Count.
        /// </summary>
        public BIGMediaDB GetMedia(int Index)
        {
            return ((listMedia != null) && (Index < listMedia.Count)) ? listMedia[Index] : null;
        }

        #endregion BIGMedia

        #endregion Public methods
    }
}

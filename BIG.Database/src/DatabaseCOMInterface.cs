/*
 * Exposes a database layer to COM callers through IDatabaseCOMInterface by forwarding each call to
 * a single BIGQuery object and caching query results in private lists. Assigning ConnectionString
 * creates the logger, the BIGQuery and the feature activation object. Until then, most members
 * return a neutral value such as false, null, 0, -1 or an empty string, while a few call BIGQuery
 * directly and need it to exist. Cached lists follow a load, count, get-by-index, clear sequence.
 * Several methods pass caller strings through BIG.Static.Conversion.DelphiValueToString before
 * they reach BIGQuery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BIG.Database
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface
    {
        #region Private fields

        /// <summary>
        /// The query object behind most methods. It is null until ConnectionString is assigned and
        /// is replaced by a new instance on every assignment, so state set on the old instance does
        /// not carry over.
        /// </summary>
        private BIGQuery bigQuery = null;
        /// <summary>
        /// Passed by ref into BIGQuery and into each BIGAddressDB built by GetNewAddress, so they
        /// write through this logger. It is recreated on each ConnectionString assignment.
        /// </summary>
        private BIG.Shared.Classes.Logger bigLogger = null;
        /// <summary>
        /// Built from the connection string stored in bigQuery and exposed read-only through
        /// Licence.
        /// </summary>
        private BIG.Database.Classes.WelbeRia2FeatureActivation featureActivation = null;

        /// <summary>
        /// Cached result lists start as null. A load method fills a list, and its clear method
        /// empties it and sets it back to null, so count and index accessors must treat null as
        /// empty.
        /// </summary>
        private List<BIG.Database.Classes.BIGAddressFunctionCategoryDB> listAddressFunctionCategory = null;
        private List<BIG.Database.Classes.BIGAddressFunctionDB> listAddressFunction = null;

        private List<BIG.Database.Classes.BIGCustomerStaffDB> listCustomerStaff = null;
        private List<BIG.Database.Classes.BIGCustomerStaffDB> listSimpleCustomer = null;
        private List<BIG.Database.Classes.BIGCustomerStaffDB> filteredListSimpleCustomer = null;
        private List<BIG.Database.Classes.BIGCustomerStaffDB> listSimpleStaff = null;
        private List<BIG.Database.Classes.BIGCustomerStaffDB> listSimpleGroup = null;
        private List<BIG.Database.Classes.BIGCustomerStaffDB> filteredListSimpleStaff = null;
        private List<BIG.Database.Classes.BIGCustomerStaffDB> filteredListSimpleGroup = null;

        private List<BIG.Database.Classes.BIGCardDB> listCard = null;
        private List<BIG.Database.Classes.BIGImportCardsDB> listImportCard = null;
        private List<BIG.Database.Classes.BIGTemplateCard> listTemplateCard = null;
        private List<BIG.Database.Classes.BIGCardEnvironmentDB> listCardEnvironment = null;

        private List<BIG.Database.Classes.BIGCardAreaDB> listCardArea = null;

        private List<BIG.Database.Classes.BIGCustomsXLSXDB> listCustomXLSX = null;
        private List<BIG.Database.Classes.BIGCustomXLSXCellDB> listCustomXLSXCell = null;

        private List<BIG.Database.Classes.SelraLio> listReservation = null;
        private List<BIG.Database.Classes.BIGSetting> listSettings = null;

        private List<BIG.Database.Classes.BIGEnvironmentDB> listEnvironment = null;
        private List<BIG.Database.Classes.BIGEnvironmentForAccessMaintenance> listEnvironmentForAccess = null;
        private List<BIG.Database.Classes.BIGPaymentsEntitiesDB> listPaymentsEntities = null;
        private List<BIG.Database.Classes.BIGPaymentsEntitiesEnvironments> listPaymentsEntitiesEnvironment = null;
        private List<BIG.Database.Classes.BIGPaymentsNotesDB> listPaymentsNotes = null;
        private List<BIG.Database.Classes.BIGMeasureUnitDB> listMeasureUnits = null;
        private List<BIG.Database.Classes.BIGPaymentsNoteDetailsDB> listPaymentsNoteDetails = null;

        private List<BIG.Database.Classes.BIGEmergencyLampsDB> listEmergencyLamps = null;
        private List<BIG.Database.Classes.BIGEmergencyLampsGroupsDB> listEmergencyLampsGroups = null;
        private List<BIG.Database.Classes.BIGEmergencyLampsReportsDB> listEmergencyLampsReports = null;
        private List<BIG.Database.Classes.BIGEmergencyLampsReportsDetailsDB> listEmergencyLampsReportsDetails = null;
        private List<BIG.Database.Classes.BIGEmergencyLampsEmergencyLampsGroupsDB> listEmergencyLampsEmergencyLampsGroups = null;

        private List<BIG.Database.Classes.BIGAddressDB> listAddresses = null;
        private List<BIG.Database.Classes.BIGAddressDeviceDB> listAddressDevice = null;
        private List<BIG.Database.Classes.BIGTreeNodeDB> listTreeNode = null;
        private List<BIG.Database.Classes.BIGTreeNodeDBANDChildren> listTreeNodesWithPermissionByUserGroup = null;
        private List<BIG.Database.Classes.BIGTreeNodeDBANDChildren> listTreeNodesWithPermissionByUser = null;
        private List<BIG.Database.Classes.BIGAreaDB> listArea = null;
        private List<BIG.Database.Classes.BIGAreaForAccessMaintenance> listAreaForAccess = null;
        private List<BIG.Database.Classes.BIGAreaDB> listChildArea = null;
        private List<BIG.Database.Classes.BIGUserGroupDB> listUserGroup = null;
        private List<BIG.Database.Classes.BIGUserDB> listUser = null;
        private List<BIG.Database.Classes.BIGTelegramUsersDB> listTelegramUser = null;
        private List<BIG.Database.Classes.BIGFunctionDB> listFunction = null;
        private List<BIG.Database.Classes.BIGSaltoKSTagDB> listSaltoKSTag = null;
        private List<BIG.Database.Classes.BIGLevelsProtectionDB> listLevelProtection = null;
        private List<BIG.Database.Classes.BIGDeviceDB> listDevice = null;
        private List<BIG.Database.Classes.BIGDevicesActionsDB> listDeviceAction = null;
        private List<BIG.Database.Classes.BIGCommand> listCommands = null;
        private List<BIG.Database.Classes.BIGTimeSlotDB> listTimeSlot = null;
        private List<BIG.Database.Classes.HistoryAccess> listHistoryAccess = null;
        private List<BIG.Database.Classes.Web.BIGHistoryAccess> listBIGHistoryAccess = null;
        private List<BIG.Database.Classes.HistoryLogin> listHistoryLogin = null;
        private List<BIG.Database.Classes.HistoryCommand> listHistoryCommand = null;
        private List<BIG.Database.Classes.HistoryPresence> listHistoryPresence = null;
        private List<BIG.Database.Classes.Web.BIGHistoryPresence> listBIGHistoryPresence = null;
        private List<BIG.Database.Classes.Web.BIGHistoryPresenceComplete> listBIGHistoryPresenceCompleteRegistry = null;
        private List<BIG.Database.Classes.HistoryTelegram> listHistoryTelegram = null;
        private List<BIG.Database.Classes.Web.BIGHistoryDataProcess> listWWWHistoryDataProcessed = null;
        private List<BIG.Database.Classes.Web.BIGHistoryAlarm> listWWWHistoryAlarms = null;
        private List<BIG.Database.Classes.Web.BIGHistoryLogic> listWWWHistoryLogics = null;
        private List<BIG.Database.Classes.BIGLogicLogDB> listBIGLogicLog = null;
        private List<BIG.Database.Classes.BIGLogicScenarioTrueDB> listBIGLogicScenarioTrue = null;
        private List<BIG.Database.Classes.BIGLogicScenarioFalseDB> listBIGLogicScenarioFalse = null;
        private List<BIG.Database.Classes.BIGLogicConditionDB> listBIGLogicCondition = null;
        private List<BIG.Database.Classes.BIGCalendarDB> listCalendars = null;
        private List<BIG.Database.Classes.BIGMaintenanceDB> listMaintenance = null;
        private List<BIG.Database.Classes.BIGLog_MaintenanceDB> listLogMaintenance = null;
        private List<BIG.Database.Classes.BIGBlackBoxDB> listBlackBox = null;
        private List<BIG.Database.Classes.BIGADSAdressesDB> listADSAddressDB = null;

        private List<BIG.Database.Classes.BIGModbusMemoryAddressDB> listModbusMemoryAddresses = null;
        private List<string> listGatewayDataFormat = null;
        private List<BIG.Database.Classes.BIGMediaDB> listMedia = null;
        private List<BIG.Database.Classes.BIGUsersMediaDB> listUsersMedia = null;
        private List<BIG.Database.Classes.BIGUserGroupsMediaDB> listUserGroupsMedia = null;
        private List<BIG.Database.Classes.BIGDeviceKindDB> listDeviceKinds = null;
        private List<BIG.Database.Classes.BIGEnvironmentAddressDB> listEnvironmentsAddresses = null;

        private List<BIG.Database.Classes.Web.BIGGenericItem> listGenericItems = null;
        private List<BIG.Database.Classes.Web.BIGGenericItemWithParent> listGenericItemsWithParent = null;

        private List<BIG.Database.Classes.BIGMACGroupDB> listBIGMACGroups = null;
        private List<BIG.Database.Classes.BIGMACPlantCodeDB> listBIGMACPlantCodes = null;
        private List<BIG.Database.Classes.BIGMACGroupTimeSlotDB> listBIGMACGroupsTimeSlots = null;
        private List<BIG.Database.Classes.BIGMACPlantCodeDeviceDB> listBIGMACPlantCodesDevices = null;
        private List<BIG.Database.Classes.BIGMACGroupDeviceDB> listBIGMACGroupsDevices = null;
        private List<BIG.Database.Classes.BIGMACTimeSlotDeviceDB> listBIGMACTimeSlotsDevices = null;

        private List<BIG.Database.Classes.BIGCardPOSHistoryDB> listCardPOSHistory = null;

        private List<BIG.Database.Classes.BIGCardDetail> listCardsDetails = null;
        private List<BIG.Database.Classes.BIGCardDetail> filteredlistCardsDetails = null;

        private List<BIG.Database.Classes.BIGWeeklyPlanningDB> listWeeklyPlanning = null;

        private List<BIG.Database.Classes.BIGLogicDB> listBIGLogics = null;
        private List<BIG.Database.Classes.BIGLogicGroupDB> listBIGLogicGroups = null;

        private List<BIG.Database.Classes.BIGScenarioDB> listScenarios = null;
        private List<BIG.Database.Classes.BIGScenarioCommandDB> listScenarioCommands = null;

        private List<BIG.Database.Classes.BIGCommunicationsDB> listCommnications = null;

        private List<BIG.Database.Classes.BIGTranslationDB> listTranslation = null;
        private List<BIG.Database.Classes.BIGWorkstationDB> listWorkstation = null;

        private List<BIG.Database.Classes.BIGAlarm> listAlarms = null;
        private List<BIG.Database.Classes.BIGTypeAlarmDB> listTypeAlarms = null;

        private List<BIG.Database.Classes.Web.BIGAddress> listWWWAddresses = null;
        private List<BIG.Database.Classes.Web.BIGAlarmActive> listWWWActiveAlarm = null;

        private List<BIG.Database.Classes.BIGPaymentProfileDB> listPaymentProfile;

        private List<BIG.Database.Classes.Web.BIGTrace> listWWWTraces = null;
        private List<string> listWWWTraceKeywords = null;

        private List<BIG.Database.Classes.BIGKnownDeviceDB> listKnownDevices = null;
        private List<BIG.Database.Classes.BIGKnownDeviceProperty> listKnownDeviceProperty = null;
        private List<BIG.Database.Classes.BIGMelvetoDeviceDeviceKindDB> listKnownDevicePropertyDB = null;

        private List<BIG.Database.Classes.BIGLoraAddressDecodingDB> listLoraAddressDecodingDB = null;

        private List<BIG.Database.Classes.BIGBACNETDevice> listBACNETDevices = null;

        private List<BIG.Database.Classes.BIGReportColumnDB> listReportColumn = null;
        private List<BIG.Database.Classes.BIGReportDB> listReport = null;

        private List<BIG.Database.Classes.BIGChartSerieDB> listChartSerie = null;
        private List<BIG.Database.Classes.BIGChartDB> listChart = null;
        private List<BIG.Database.Classes.BIGChartSerieValue> listChartSerieValue = null;
        private List<BIG.Database.Classes.BIGChartFolderDB> listChartFolder = null;

        private List<string> listEmptyDBQueries = null;

        private List<string> listReportRows = null;

        private List<BIG.Database.Classes.BIGDataProcessFolderDB> listDataProcessFolder = null;
        private List<BIG.Database.Classes.BIGDataProcessDB> listDataProcess = null;

        /// <summary>
        /// Plain stored values that start at 0 and are changed only through the two properties
        /// below, which return and assign them unchanged.
        /// </summary>
        private int cardNumberRange_MinValue = 0;
        private int cardNumberRange_MaxValue = 0;
        public int CardNumberRange_MinValue
        {
            get { return cardNumberRange_MinValue; }
            set { cardNumberRange_MinValue = value; }
        }
        public int CardNumberRange_MaxValue
        {
            get { return cardNumberRange_MaxValue; }
            set { cardNumberRange_MaxValue = value; }
        }

        private List<BIG.Database.Classes.Web.BIGCustomInterfaceSimple> listCustomInterfacesSimple = null;
        private List<BIG.Database.Classes.BIGCustomInterfaceFolderDB> listCustomInterfaceFolder = null;

        private List<BIG.Database.Classes.Web.BIGComponentGUI> listComponents = null;
        private List<BIG.Database.Classes.BIGComponentGUIDB> listComponentsDB = null;

        private List<BIG.Database.Classes.BIGNotificationDB> listNotifications = null;
        private List<BIG.Database.Classes.BIGNotificationUsers> listNotificationUsers = null;
        private List<BIG.Database.Classes.BIGNotificationUserGroups> listNotificationUserGroups = null;
        private List<BIG.Database.Classes.BIGNotificationTimeSlots> listNotificationTimeSlots = null;
        private List<BIG.Database.Classes.BIGNotificationCalendars> listNotificationCalendars = null;

        private List<BIG.Database.Classes.BIGGatewayDB> listGateways = null;
        private List<BIG.Database.Classes.BIGGatewayDB> listGatewaysSupport = null;

        private int idGateway_settingsRequest = 0;
        private List<BIG.Database.Classes.BIGGatewaySettingDB> listGatewaySettings = null;
        private List<BIGGatewaysHandler> listGatewayHandler = null;

        private List<BIG.Database.Classes.BIGPermissionObject> listUserPermission = null;
        private List<BIG.Database.Classes.BIGPermissionObject> listUserGroupPermission = null;

        private Dictionary<string, BIG.Database.Classes.Web.BIGCustomInterfaceAddress> FunctionAddresses = null;

        private string filterCardsDetails = "";
        private Random rnd = new Random();

        #endregion

        #region Public properties

        /// <summary>
        /// Returns null before the first ConnectionString assignment and a fresh object after each
        /// one, so a reference kept across reconnections points to the older activation data.
        /// </summary>
        public BIG.Database.Classes.WelbeRia2FeatureActivation Licence
        {
            get
            {
                return featureActivation;
            }
        }

        /// <summary>
        /// Reads and writes the trace flag on the current BIGQuery. It reads false when no
        /// connection exists, and a set at that time is silently dropped. Because ConnectionString
        /// builds a new BIGQuery, set this again after reconnecting if it matters.
        /// </summary>
        public bool TraceActive
        {
            get
            {
                if (bigQuery != null)
                {
                    return bigQuery.TraceActive;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (bigQuery != null)
                {
                    bigQuery.TraceActive = value;
                }
            }
        }

        /// <summary>
        /// When no BIGQuery exists, the getter reports true, so encryption of customer and staff
        /// data reads as on before any connection. A set with no BIGQuery is ignored.
        /// </summary>
        public bool UseCryptographyOncustomerStaffData
        {
            get
            {
                if (bigQuery != null)
                {
                    return bigQuery.UseCryptographyOncustomerStaffData;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                if (bigQuery != null)
                {
                    bigQuery.UseCryptographyOncustomerStaffData = value;
                }
            }
        }

        /// <summary>
        /// Write-only. Each assignment reads logging settings, builds a new logger, a new BIGQuery
        /// from the converted string and a new feature activation object, in that order, because
        /// each step uses the one before.
        /// </summary>
        public string ConnectionString
        {
            set
            {
                // Reads HKEY_LOCAL_MACHINE\SOFTWARE\BIG. When a value is absent the defaults
                // apply: log path ".", log level 99 and 15 days before log files expire.
                string LogFullPath = BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG", "LogFullPath", ".", true, "HKEY_LOCAL_MACHINE");
                int LogLevel = BIG.Static.Registry.GetKeyFromRegAsInt("SOFTWARE\\BIG", "LogLevel", 99, true, "HKEY_LOCAL_MACHINE");
                int LogFileExpirationDays = BIG.Static.Registry.GetKeyFromRegAsInt("SOFTWARE\\BIG", "LogFileExpirationDays", 15, true, "HKEY_LOCAL_MACHINE");
                // The logger is created under the name "BIGManagementStudio" and is shared by
                // reference with the new BIGQuery on the next line.
                bigLogger = new BIG.Shared.Classes.Logger(LogFullPath, "BIGManagementStudio", LogLevel, LogFileExpirationDays, true);
                // Clearing the field first means that if the BIGQuery constructor throws, bigQuery
                // stays null rather than pointing at the previous connection. Methods with a null
                // check then return their neutral values, though the logger has already been
                // replaced.
                bigQuery = null;
                // The caller's string is converted by GetConnectionStringForDotNet2 before use, so
                // bigQuery.ConnectionString may differ from the value assigned here.
                bigQuery = new BIGQuery(ref bigLogger, BIG.Static.ConnectionString.GetConnectionStringForDotNet2(value));
                // Uses the converted string stored in bigQuery, not the raw value, so licence data
                // and queries target the same database.
                featureActivation = new BIG.Database.Classes.WelbeRia2FeatureActivation(bigQuery.ConnectionString);
            }
        }

        /// <summary>
        /// Returns -1 when no BIGQuery exists. Sets are forwarded only when one exists and are lost
        /// when ConnectionString replaces it.
        /// </summary>
        public int CurrentUserID
        {
            get
            {
                if (bigQuery != null)
                {
                    return bigQuery.CurrentUserID;
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                if (bigQuery != null)
                {
                    bigQuery.CurrentUserID = value;
                }
            }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Empty parameterless constructor as required for COM activation. The object cannot query
        /// anything until ConnectionString is assigned.
        /// </summary>
        public DatabaseCOMInterface()
        {
        }

        /// <summary>
        /// Clear all home lists
        /// </summary>
        public void ClearAll()
        {
            // Calls the clear method of each cached list in turn. Any list cleared here must be
            // loaded again before its count or index accessors report data.
            ClearCustomerStaffList();
            ClearSimpleCustomerList();
            ClearSimpleStaffList();
            ClearCardList();
            ClearTemplateCardList();
            ClearCardEnvironmentList();
            ClearReservationList();
            ClearEnvironmentList();
            ClearEnvironmentForAccessMaintenanceList();
            ClearAreaList();
            ClearAreaForAccessMaintenanceList();
            ClearChildAreaList();
            ClearUserGroupList();
            ClearUserList();
            ClearFunctionList();
            ClearLevelProtectionList();
            ClearDeviceList();
            ClearTimeSlotList();
            ClearHistoryLoginsList();
            ClearHistoryCommandsList();
            ClearHistoryPresencesList();
            ClearHistoryAccessesList();
            ClearHistoryTelegramsList();
            ClearBIGLogicLogsList();
            ClearBIGLogicScenarioTrueList();
            ClearBIGLogicScenarioFalseList();
            ClearMACGroupsList();
            ClearMACPlantCodesList();
            ClearMACPlantCodesDevicesList();
            ClearMACGroupsTimeSlotsList();
            ClearMACGroupsDevicesList();
            ClearMACTimeSlotsDevicesList();
            ClearCardPOSHistoryList();
            CardDetails_ClearList();
            CardDetails_ClearFilter();
            ClearBIGLogicsList();
            ClearBIGLogicGroupsList();
            ClearCalendarList();
            ClearModbusMemoryAddressList();
            ClearGatewayDataFormatList();
            ClearAlarmsList();
            ClearAddressesList();
            ClearTraceList();
            ClearTraceKeywords();
            ClearKnownDeviceList();
            ClearKnownDevicePropertyList();
            ClearReportColumnList();
            ClearReportList();
            ClearEmptyDBQueriesList();
            ClearReportRowsList();
            ClearCustomInterfacesSimpleList();
            ClearBIGLogicConditionsList();
            ClearNotificationsList();
            ClearTypeAlarmsList();
            ClearGatewaysList();
            ClearGatewaySettingsList();
            ClearScenarioList();
            ClearScenarioCommandList();
            ClearGenericItemsList();
            ClearCustomInterfaceFolderList();
            ClearDataProcessFolderList();
            ClearDataProcessList();
            ClearChartList();
            ClearChartSerieList();
            ClearChartSerieValuesList();
            ClearUserPermissionList();
            ClearUserGroupPermissionList();
            ClearHistoryDataProcessedList();
            ClearGenericItemsWithParentList();
            ClearChartFolderList();
            ClearAddressList();
        }

        #endregion

        #region Modbus

        /// <summary>
        /// Looks the device up by ID first, then hands it to BIGQuery for the import. If the device
        /// is not found, it returns false with an empty ExceptionMessage and does not attempt the
        /// import.
        /// </summary>
        public bool Modbus_ImportXSY(int DeviceID, int ParentTreeNodeID, string FullFileName, out string ExceptionMessage)
        {
            // The out parameter must be assigned on every path, including when the device lookup
            // fails.
            ExceptionMessage = "";
            bool ret = false;
            BIG.Database.Classes.BIGDeviceDB objecById = null;
            // bigQuery is used without a null check, so ConnectionString must have been assigned,
            // or this throws NullReferenceException.
            if (bigQuery.GetDeviceByID(DeviceID, out objecById))
            {
                // Only the file name is converted; the device and parent tree node ID go to
                // BIGQuery unchanged, and its result and message become this method's.
                ret = bigQuery.ModbusImportXSY(objecById, ParentTreeNodeID, BIG.Static.Conversion.DelphiValueToString(FullFileName), out ExceptionMessage);
            }
            return ret;
        }

        #endregion

        #region Database log

        /// <summary>
        /// Converts the five string arguments, forwards the enum values unchanged and returns
        /// BIGQuery's result. It returns false without writing anything when no connection exists.
        /// </summary>
        public bool SaveTrace(string Username, BIG.Static.Enum.BlackBox.Area Area,
            BIG.Static.Enum.BlackBox.Section Section, BIG.Static.Enum.BlackBox.Category Category, BIG.Static.Enum.BlackBox.SubCategory SubCategory, BIG.Static.Enum.BlackBox.Action Action,
            string TableName, string QueryExecuted, string Notes, string KeyWords)
        {
            if (bigQuery != null)
            {
                string sUsername = BIG.Static.Conversion.DelphiValueToString(Username);
                string sTableName = BIG.Static.Conversion.DelphiValueToString(TableName);
                string sQueryExecuted = BIG.Static.Conversion.DelphiValueToString(QueryExecuted);
                string sNotes = BIG.Static.Conversion.DelphiValueToString(Notes);
                string sKeyWords = BIG.Static.Conversion.DelphiValueToString(KeyWords);
                return bigQuery.SaveTrace(sUsername, Area, Section, Category, SubCategory, Action, sTableName, sQueryExecuted, sNotes, sKeyWords);
            }
            return false;
        }

        #endregion

        #region Default records

        public bool InsertDefaultRecords()
        {
            // The && short-circuits, so BIGQuery is never touched when it is null and the result
            // is false.
            return (bigQuery != null && bigQuery.InsertDefaultRecords());
        }

        #endregion

        #region Web Actions

        /// <summary>
        /// Import device and structure for actionHierarchies
        /// </summary>
        public bool ImportDeviceAndStructure(int IDTreenodeFather, string PathJSONExport, BIG.Static.Enum.GatewayKind GatewayKind, int IDDevice, string UsernameEdit) 
        {
            // Forwards the arguments unchanged. Short-circuit evaluation makes this return false
            // when no connection exists.
            return bigQuery != null && 
                bigQuery.ImportDeviceAndStructure(IDTreenodeFather, PathJSONExport, GatewayKind, IDDevice, UsernameEdit);
        }

        /// <summary>
        /// Export device and structure for actionHierarchies
        /// </summary>
        public bool ExportDeviceAndStructure(int IDTreenode, string PathJSONExport)
        {
            // Same pattern as the import: false when there is no BIGQuery, otherwise BIGQuery's
            // result for the given tree node and path.
            return bigQuery != null &&
                bigQuery.ExportDeviceAndStructure(IDTreenode, PathJSONExport);
        }



        /// <summary>
        /// Update logic that control the temperature of a PreConditioning Environment
        /// </summary>
        public bool UpdatePreConditioningLogics(string CurrentUsername, BIG.Database.Classes.BIGEnvironmentDB CurrentEnvironment, int ReservationID = -1)
        {
            // Only the user name is converted. The environment object and ReservationID, -1 when
            // omitted, pass through unchanged.
            if (bigQuery != null)
            {
                string sUsername = BIG.Static.Conversion.DelphiValueToString(CurrentUsername);
                return bigQuery.UpdatePreConditioningLogics(sUsername, CurrentEnvironment, ReservationID);
            }
            return false;
        }

        /// <summary>
        /// Update logic that end the temperature of a PreConditioning Environment
        /// </summary>
        public bool UpdatePreConditioningEndLogics(string CurrentUsername, BIG.Database.Classes.BIGEnvironmentDB CurrentEnvironment, int ReservationID = -1)
        {
            // Mirrors UpdatePreConditioningLogics, including the -1 default for ReservationID, but
            // forwards to the end-logic update.
            if (bigQuery != null)
            {
                string sUsername = BIG.Static.Conversion.DelphiValueToString(CurrentUsername);
                return bigQuery.UpdatePreConditioningEndLogics(sUsername, CurrentEnvironment, ReservationID);
            }
            return false;
        }

        /// <summary>
        /// Converts both the user name and the instance GUID before forwarding. It returns false
        /// when no connection exists.
        /// </summary>
        public bool UpdateAllPreConditioningLogics(string CurrentUsername, string InstanceGUID)
        {
            if (bigQuery != null)
            {
                string sUsername = BIG.Static.Conversion.DelphiValueToString(CurrentUsername);
                string sInstanceGUID = BIG.Static.Conversion.DelphiValueToString(InstanceGUID);
                return bigQuery.UpdateAllPreConditioningLogics(sUsername, sInstanceGUID);
            }
            return false;
        }

        /// <summary>
        /// Add a new failed operation to retry when it is possible
        /// </summary>
        public bool AddFailedBusOperation(string Address, string InstanceGuid, string Value, BIG.Static.Enum.OperationKind Operation, string Username, BIG.Static.Enum.FailedBusOperation_Kind Kind, BIG.Static.Enum.FailedBusOperation_Priority Priority)
        {
            // The four string arguments are converted and the three enum values go through
            // unchanged. The result is BIGQuery's, or false without a connection.
            if (bigQuery != null)
            {
                string sAddress = BIG.Static.Conversion.DelphiValueToString(Address);
                string sInstanceGuid = BIG.Static.Conversion.DelphiValueToString(InstanceGuid);
                string sValue = BIG.Static.Conversion.DelphiValueToString(Value);
                string sUsername = BIG.Static.Conversion.DelphiValueToString(Username);
                return bigQuery.AddFailedBusOperation(sAddress, sInstanceGuid, sValue, Operation, sUsername, Kind, Priority);
            }
            return false;
        }

        #endregion

        #region BIGFlags

        /// <summary>
        /// This and the two version methods below call bigQuery without a null check and so require
        /// ConnectionString to be assigned first.
        /// </summary>
        public int GetCompatibilityVersion()
        {
            return bigQuery.GetCompatibilityVersion();
        }

        public string GetSoftwareVersion()
        {
            return bigQuery.GetSoftwareVersion();
        }

        /// <summary>
        /// Overload that reports the version as two integers through out parameters and returns
        /// BIGQuery's success flag.
        /// </summary>
        public bool GetSoftwareVersion(out int MajorVersion, out int MinorVersion)
        {
            return bigQuery.GetSoftwareVersion(out MajorVersion, out MinorVersion);
        }

        #endregion

        #region Backup Restore

        /// <summary>
        /// Shorter overload that always requests a full restore by passing true for FullRestore.
        /// </summary>
        public short Restore(string BackupFile, out string ExceptionMessage)
        {
            string sBackupFile = BIG.Static.Conversion.DelphiValueToString(BackupFile);
            return bigQuery.Restore(sBackupFile, out ExceptionMessage, true);
        }
        /// <summary>
        /// Converts the backup path, then returns BIGQuery's short result code and message
        /// unchanged. bigQuery must exist.
        /// </summary>
        public short Restore(string BackupFile, out string ExceptionMessage, bool FullRestore)
        {
            string sBackupFile = BIG.Static.Conversion.DelphiValueToString(BackupFile);
            return bigQuery.Restore(sBackupFile, out ExceptionMessage, FullRestore);
        }

        /// <summary>
        /// Converts the backup path and returns BIGQuery's short result code and message. There is
        /// no null check on bigQuery.
        /// </summary>
        public short Backup(string BackupFile, out string ExceptionMessage)
        {
            string sBackupFile = BIG.Static.Conversion.DelphiValueToString(BackupFile);
            return bigQuery.Backup(sBackupFile, out ExceptionMessage);
        }

        #endregion

        #region Reset system

        /// <summary>
        /// ClearDB and ResetBIGServerConfiguration both return false without a connection and
        /// otherwise return BIGQuery's result.
        /// </summary>
        public bool ClearDB()
        {
            return (bigQuery != null && bigQuery.ClearDB());
        }
        public bool ResetBIGServerConfiguration()
        {
            return (bigQuery != null && bigQuery.ResetBIGServerConfiguration());
        }
        /// <summary>
        /// Always passes the fixed user name "Administrator" together with the new password. It
        /// does nothing and reports nothing when no connection exists.
        /// </summary>
        public void ChangeAdministratorPasswordForWS(string NewPassword)
        {
            if (bigQuery != null)
            {
                bigQuery.ChangeAdministratorPasswordForWSandIIS("Administrator", NewPassword);
            }
        }
        public bool IsAdministratorPasswordDefault()
        {
            return (bigQuery != null && bigQuery.IsAdministratorPasswordDefault());
        }

        #endregion

        #region Address

        public BIG.Database.Classes.BIGAddressDB GetNewAddress()
        {
            // Builds an empty address bound to the shared logger and the current connection string
            // and trace flag, so it needs ConnectionString assigned. Reconnecting later does not
            // update addresses already created.
            return new BIG.Database.Classes.BIGAddressDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        public BIG.Database.Classes.BIGAddressDB GetAddressByInstanceGUIDAndAddress(string InstanceGUID, string Address)
        {
            // Returns the found address or null. Forcing null on a false result keeps callers from
            // receiving whatever the out parameter held on failure. bigQuery is not null-checked.
            BIG.Database.Classes.BIGAddressDB obj = null;
            if (!bigQuery.GetAddressByInstanceGUIDAndAddress(Address, InstanceGUID, out obj))
            {
                obj = null;
            }
            return obj;
        }

        public void UpdateAddressesAutomaticReadInterval()
        {
            // Runs only when a connection exists, and reports nothing back to the caller.
            if (bigQuery != null)
            {
                bigQuery.UpdateAddressesAutomaticReadInterval();
            }
        }

        public BIG.Database.Classes.BIGAddressDB GetAddressByID(int ID)
        {
            // Returns null both when there is no connection and when the lookup fails, so callers
            // cannot tell the two cases apart.
            BIG.Database.Classes.BIGAddressDB address = null;
            if (bigQuery != null)
            {
                if (!bigQuery.GetAddressByID(ID, out address))
                {
                    address = null;
                }
            }
            return address;
        }

        public int AddressCountForLicence()
        {
            // Adds two counts: addresses with IsVariable = 0 whose instance GUID does not belong
            // to a gateway of KIND 250, plus BACnet objects with DELETED = 0. For example, 120
            // such addresses and 8 objects give 128. It returns 0 without a connection.
            if (bigQuery != null)
            {
                return bigQuery.ExecuteScalarRequest("SELECT COUNT(*) FROM ADDRESSES WHERE IsVariable = 0 AND INSTANCEGUID NOT IN (SELECT [INSTANCEGUID] FROM [GATEWAYS] WHERE KIND = 250)", 30)
                    + bigQuery.ExecuteScalarRequest("SELECT COUNT(*) FROM [BACNET_OBJECTS] WHERE DELETED = 0", 30);
            }
            return 0;
        }

        public bool LoadAddressByIDEnvironmentAndPropertyAndIDKnownDevice(int IDEnvironment, string Property, int IDKnownDevice)
        {
            // Clears first so a failed or skipped load never leaves an earlier result in place.
            // Without a connection the list stays null, and DBAddressesCount reports 0.
            ClearAddressList();
            // On success the list passed back through the out parameter becomes listAddresses, and
            // DBAddressesCount and GetDBAddress read from it.
            return (bigQuery != null && bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, Property, IDKnownDevice, out listAddresses, true));
        }

        public bool LoadAddressByIDEnvironmentAndPropertyAndDeviceFamily(int IDEnvironment, string Property, BIG.Static.Enum.DeviceFamily DeviceFamily)
        {
            // Same clear-then-load sequence as the previous method, filtering by device family
            // instead of known device ID.
            ClearAddressList();
            return (bigQuery != null && bigQuery.GetAddressByIDEnvironmentAndPropertyAndDeviceFamily(IDEnvironment, Property, DeviceFamily, out listAddresses, true));
        }

        public int DBAddressesCount()
        {
            // A null list, meaning never loaded or cleared, counts as 0, so callers can loop from
            // 0 to this value without their own null check.
            if (listAddresses != null)
            {
                return listAddresses.Count;
            }
            else
            {
                return 0;
            }
        }

        public BIG.Database.Classes.BIGAddressDB GetDBAddress(int Index)
        {
            // Returns null for a null list or any index outside 0 to Count-1. For example, with 3
            // addresses loaded, indexes -1 and 3 both give null.
            if ((listAddresses != null) && (Index >= 0) && (Index < listAddresses.Count))
            {
                return listAddresses[Index];
            }
            else
            {
                return null;
            }
        }

        public void ClearAddressList()
        {
            // Empties the list and sets the field to null, after which the count is 0 and every
            // index lookup returns null.
            if (listAddresses != null)
            {
                listAddresses.Clear();
                listAddresses = null;
            }
        }

        public BIG.Database.Classes.BIGAddressDB GetAddressByPropertyAndDeviceID(string Property, int IDDevice)
        {
            BIG.Database.Classes.BIGAddressDB address;
            // Returns the single matching address or null. The && ensures BIGQuery is not called
            // when it is null.
            if (bigQuery != null && bigQuery.GetAddressByPropertyAndDeviceID(Property, IDDevice, out address, true))
            {
                return address;
            }
            else
            {
                return null;
            }
        }

        public BIG.Database.Classes.BIGAddressDB GetAddressByIDEnvironmentAndPropertyAndIDDevice(int IDEnvironment, string Property, int IDDevice)
        {
            BIG.Database.Classes.BIGAddressDB address;
            // Same lookup pattern, narrowed by environment as well as property and device. It
            // returns null on a miss or without a connection.
            if (bigQuery != null && bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDDevice(IDEnvironment, Property, IDDevice, out address, true))
            {
                return address;
            }
            else
            {
                return null;
            }
        }

        public BIG.Database.Classes.BIGAddressDB GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(int IDEnvironment, string Property, int IDKnownDevice)
        {
            BIG.Database.Classes.BIGAddressDB address;
            // Looks up by known device ID instead of device ID and returns null on a miss or
            // without a connection.
            if (bigQuery != null && bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, Property, IDKnownDevice, out address))
            {
                return address;
            }
            else
            {
                return null;
            }
        }

        public string GetInstanceGUIDAndAddressFromDeviceIDAndPropertyID(int IDDevice, string Property)
        {
            string Address = "";
            string InstanceGUID = "";
            if (bigQuery != null)
            {
                // On success the two parts are combined by BIG.Static.BIG.AddressJoin into one
                // string. Every failure path, including no connection, returns an empty string
                // instead.
                if (bigQuery.GetInstanceGUIDAndAddressFromDeviceIDAndPropertyID(IDDevice, Property, out Address, out InstanceGUID, true))
                {
                    return BIG.Static.BIG.AddressJoin(InstanceGUID, Address);
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        public string CheckUpdatedObjectsAfterAddressDelete(string InstanceGUID, string Address)
        {
            string LogicNames = "";
            if (bigQuery != null)
            {
                // Returns the logic names produced by BIGQuery after the address removal check. It
                // returns an empty string when the check reports false or there is no connection.
                if (bigQuery.CheckUpdatedObjectAfterAddressDelete(InstanceGUID, Address, out LogicNames))
                {
                    return LogicNames;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        public void UpdateLastAddressValue(string InstanceGUID, string Address, string LastValue, string LastTechValue, string LastValueTimestamp, string UserLanguage)
        {
            if (bigQuery != null)
            {
                // Strings are forwarded unchanged to BIGQuery. Nothing happens and nothing is
                // reported when there is no connection.
                bigQuery.UpdateLastAddressValue(InstanceGUID, Address, LastValue, LastTechValue, LastValueTimestamp, UserLanguage);
            }
        }

        /// <summary>
        /// Load from WWW (Local is like WWW shared code)
        /// </summary>
        public BIG.Database.Classes.Web.BIGCustomInterfaceAddress Address2Address(string InstanceGUID, string Address, string UserLanguage)
        {
            // Null is returned when there is no connection; otherwise the result is whatever
            // BIGQuery builds for the instance GUID, address and language.
            BIG.Database.Classes.Web.BIGCustomInterfaceAddress Item = null;
            if (bigQuery != null)
            {
                Item = bigQuery.Address2Address(InstanceGUID, Address, UserLanguage);
            }
            return Item;
        }

        public void ClearUserAddresses()
        {
            // Forwards to BIGQuery only when a connection exists; otherwise the call has no
            // effect.
            if (bigQuery != null)
            {
                bigQuery.ClearUserAddresses();
            }
        }

        #endregion
    }
}

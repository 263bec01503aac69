/*
 * Declares the numeric codes the program's managers, gateways, PMS interfaces and database callers
 * pass to each other; the file holds no logic. Many members are aliases that give an existing
 * value another caller's name, so several names compare equal and only the number is stored or
 * sent. A member with no explicit value takes the previous member's value plus one, so inserting
 * or reordering such members renumbers every later implicit member. Most types carry
 * ComVisible(true), which exposes them to COM clients as their underlying integers.
 */
using BIG.Static.Enum;
using System;
using System.Runtime.InteropServices;


namespace BIG.Static.Enum
{
    /// <summary>
    /// Result codes for Modbus and gateway operations. 0 is success, negative values report failed
    /// checks on a request or its reply, and positive values report connection, memory-read,
    /// configuration or gateway failures. Because failures lie on both sides of zero, a success
    /// test has to compare with No_Error rather than test the sign.
    /// </summary>
    [ComVisible(true)]
	public enum Modbus_Errors
    {
        /// <summary>
        /// Codes 1 to 4, 9 and 99 are the positive block; 5 to 8 have no member, and casting such a
        /// number gives an unnamed value whose ToString prints only the digits.
        /// </summary>
        Address_Not_Found = 1,
        ModbusMaster_Not_Connected = 2,
        Exception_Illegal_ReadMemoryStart = 3,
        Exception_Illegal_ReadMemoryLenght = 4,
        Exception_MaximumNumberOfReadableBlocksReached = 9,
        Exception_UnknownError = 99,
        // NACK codes the KNX gateway (015) sends. Write setup, delete-all and reload failures carry
        // the codes BIGGatewayServer sends for them; no file gives the read and write ones.
        WRITE_SETUP_REQUEST_FAIL = 4000,
        READ_REQUEST_FAIL = 4001,
        WRITE_REQUEST_FAIL = 4002,
        DELETE_ALL_ADDRESSES_FAIL = 4500,
        BIGMODBUSGATEWAYCONFIGURATIONNOTFOUND = 4501,
        No_Error = 0,
        /// <summary>
        /// -1 to -19 cover checks on a request or its reply; Wrong_CRC belongs to the RTU framing
        /// and Wrong_LRC, Start_Char_Not_Found and End_Chars_Not_Found to the ASCII framing named
        /// in Modbus_SerialType.
        /// </summary>
        RX_Timeout = -1,
        Wrong_TransactionID = -2,
        Wrong_ProtocolID = -3,
        Wrong_Response_UnitID = -4,
        Wrong_Response_Function_Code = -5,
        Wrong_Message_Len = -6,
        Wrong_Response_Address = -7,
        Wrong_Response_Registers = -8,
        Wrong_Response_Value = -9,
        Wrong_CRC = -10,
        Wrong_LRC = -11,
        Start_Char_Not_Found = -12,
        End_Chars_Not_Found = -13,
        Wrong_Response_And_Mask = -14,
        Wrong_Response_Or_Mask = -15,
        Thread_Block_Request = -16,
        Wrong_Write_Single_Coil_Value = -17,
        Too_Many_Registers_Requested = -18,
        Zero_Registers_Requested = -19,
        /// <summary>
        /// These nine names follow the standard Modbus exception responses in the order of their
        /// protocol codes, illegal function 1 through gateway target failed 11 without 7 and 9,
        /// counted here downward from -20.
        /// </summary>
        Exception_Illegal_Function = -20,
        Exception_Illegal_Data_Address = -21,
        Exception_Illegal_Data_Value = -22,
        Exception_Slave_Device_Failure = -23,
        Exception_Acknoledge = -24,
        Exception_Slave_Device_Busy = -25,
        Exception_Memory_Parity_Error = -26,
        Exception_Gateway_Path_Unavailable = -27,
        Exception_Gateway_Target_Device_Failed_To_Respond = -28,

        Wrong_Register_Address = -29,
        /// <summary>
        /// -100 to -102 stand apart from the -1 to -29 block, leaving -30 to -99 without a member.
        /// </summary>
        Unable_To_Read_Mask_Version = -100,
        No_Response_Recevied = -101,
        Unable_To_Open_Device = 	-102
    }

    /// <summary>
    /// Modbus serial framing: RTU is binary and checked by a CRC, ASCII is text framed by a start
    /// character and end characters and checked by an LRC.
    /// </summary>
    [ComVisible(true)]
    public enum Modbus_SerialType
    {
        RTU = 0,
        ASCII = 1
    }

    /// <summary>
    /// Transport for Modbus over IP; TCP is 0, the value a default-initialised field holds.
    /// </summary>
    [ComVisible(true)]
    public enum Modbus_IPType
    {
        TCP = 0,
        UDP = 1
    }

    /// <summary>
    /// Channel a notification goes out on. Only 0 to 13 are distinct values; every later name is an
    /// alias, so SmokeAlarm equals Mail (5) and UnauthorizedUser_UserCall equals SocialTextToSpeech
    /// (12). Two aliases of one value cannot both be case labels in one switch, and ToString on
    /// such a value returns one of its names, not reliably which.
    /// </summary>
    [ComVisible(true)]
    public enum NotificationKind
    {
        Unknown = 0,
        Popup = 1,
        Balloon = 2,
        Audio = 3,
        PageJump = 4,
        Mail = 5,
        SMS = 6,
        Report = 7,
        SIP = 8,
        Telegram = 9,
        Push = 10,
        // Names used by BIG.Database callers.
        SocialTelegram = 11,
        SocialTextToSpeech = 12,
        NOTIFICATION_TELEGRAM = Telegram,
        NOTIFICATION_POPUP = Popup,
        NOTIFICATION_AUDIO = Audio,
        NOTIFICATION_BALLOON = Balloon,
        NOTIFICATION_MAIL = Mail,
        NOTIFICATION_PAGEJUMP = PageJump,
        NOTIFICATION_REPORT = Report,
        NOTIFICATION_SIP = SIP,
        NOTIFICATION_SMS = SMS,
        NOTIFICATION_PUSH = Push,
        NOTIFICATION_UNKNOWN = Unknown,
        NOTIFICATION_KIND_AUDIO = Audio,
        NOTIFICATION_KIND_BALLOON = Balloon,
        NOTIFICATION_KIND_PAGEJUMP = PageJump,
        NOTIFICATION_KIND_POPUP = Popup,
        // Names used by the core manager (026).
        nkMail = Mail,
        nkSMS = SMS,
        nkTelegram = Telegram,
        /// <summary>
        /// The only new number in this block, 13, right after SocialTextToSpeech; the other three
        /// names reuse Mail, SMS and Telegram.
        /// </summary>
        nkTwitter = 13,
        // Names used by the access manager and its PMS interfaces (027).
        SmokeAlarm = Mail,
        SmokeAlarm_RoomCleaned = SocialTelegram,
        UnauthorizedUser = SMS,
        UnauthorizedUser_UserCall = SocialTextToSpeech
    }

    /// <summary>
    /// Implicit values 0 and 1; without ComVisible its COM exposure follows the assembly-level
    /// setting.
    /// </summary>
    public enum MyToOperatingMode
    {
        Standard,
        AccessControlMode
    }
    /// <summary>
    /// Values follow declaration order: Nothing 0, On 1, Off 2, then OnOn 3, OnOff 4, OffOn 5 and
    /// OffOff 6; inserting a member changes the number each later name stands for.
    /// </summary>
    [ComVisible(true)]
    public enum NotificationMode
    {
        Nothing = 0,
        On ,
        Off,
        OnOn,
        OnOff,
        OffOn,
        OffOff
    }
    /// <summary>
    /// What raised a notification. The first 33 members take implicit values 0 to 32 in declaration
    /// order, for example AccessControlAccessGrantedGuest is 22 and AccessControlExpiringCards 32,
    /// and explicit numbers resume at 33. A member inserted among the implicit ones would push
    /// AccessControlExpiringCards onto 33, the value of BIGLogicFalse.
    /// </summary>
    [ComVisible(true)]
    public enum NotificationObjectKind
    {
        Unknown = 0,
        TypeAlarmTrue = 1,
        TypeAlarmFalse ,
        AlarmTrue,
        AlarmFalse,
        LogicTrue,
        LogicFalse,
        SchedulationTrue,
        PreconditioningTrue,
        PreconditioningEndTrue,
        ScenarioStart,
        ScenarioStop,
        ScenarioEnd,
        AccessControlAccessGranted,
        AccessControlAccessDenied,
        LoginUserGranted,
        LoginUserDenied,
        MasterGatewayConnected,
        MasterGatewayDisconnected,
        FinalGatewayConnected,
        FinalGatewayDisconnected,
        EmergencyLampGroup,
        AccessControlAccessGrantedGuest,
        AccessControlAccessDeniedGuest,
        AccessControlCardInsertedAccessGrantedGuest,
        AccessControlCardRemovedAccessGrantedGuest,
        AccessControlCardInsertedAccessDeniedGuest,
        AccessControlAccessGrantedOther,
        AccessControlAccessDeniedOther,
        AccessControlCardInsertedAccessGrantedOther,
        AccessControlCardRemovedAccessGrantedOther,
        AccessControlCardInsertedAccessDeniedOther,

        AccessControlExpiringCards,
        // Names used by BIG.Database callers.
        BIGLogicFalse = 33,
        BIGLogicTrue = 34,
        /// <summary>
        /// Aliases in this block point back into the implicit range: BIGLogicAlarmTrue,
        /// BIGAlarmTrue and Alarm_ComingOn all equal AlarmTrue, 3.
        /// </summary>
        BIGLogicAlarmTrue = AlarmTrue,
        BIGLogicAlarmFalse = AlarmFalse,
        BIGLogicActivationTrue = 35,
        None = 36,
        Report = 37,
        ALARM_SOLUTION = 38,
        Logic = 39,
        Schedule = 40,
        BIG_DEVICE = 41,
        BIG_DEVICE_FORECAST = 42,
        BIG_BIGTYPEALARM = TypeAlarmTrue,
        BIG_BIGTYPEALARM_OFF = TypeAlarmFalse,
        BIGAlarmTrue = AlarmTrue,
        BIGAlarmFalse = AlarmFalse,
        /// <summary>
        /// 45 follows 42, so no member holds 43 or 44; none holds 48 or 49 either, since
        /// TYPEALARM_ON_ALARMS and TYPEALARM_OFF_ALARMS reuse 1 and 2.
        /// </summary>
        EmergencyLights = 45,
        EmergencyLamp = 46,
        ENTIRE_SETTINGS = 47,
        TYPEALARM_ON_ALARMS = TypeAlarmTrue,
        TYPEALARM_OFF_ALARMS = TypeAlarmFalse,
        LOGICS_ON_ALARMS = 50,
        LOGICS_OFF_ALARMS = 51,
        AlarmValues = 52,
        TypeAlarmConfiguration = 53,
        MeasurementVariable = 54,
        SystemVariable = 55,
        ModuleVariable = 56,
        KNXDevice = 57,
        ModbusDevice = 58,
        MBusDevice = 59,
        DALIDevice = 60,
        vSCADAData = 61,
        vSCADADevice = 62,
        Island = 63,
        HealthCheck = 64,
        BACnetDevice = 65,
        KNXFunction = 66,
        ModbusPoint = 67,
        MBusPoint = 68,
        DALIPoint = 69,
        vSCADAPoint = 70,
        BACnetPoint = 71,
        BIGLogicCritical_Active_Occurred = 72,
        BIGLogicCritical_NoActive_Occurred = 73,
        BIGLogicAlert_Active_Occurred = 74,
        BIGLogicAlert_NoActive_Occurred = 75,
        BIGLogicConnection_Occurred = 76,
        /// <summary>
        /// The NOTIFICATION_OBJECTKIND names take 77 to 96 in declaration order with TRUE, CHECK,
        /// END, REF, ACK and FALSE forms interleaved, so ranges of the number do not group them by
        /// variable type.
        /// </summary>
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_TRUE = 77,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_TRUE = 78,
        NOTIFICATION_OBJECTKIND_REPORT_TRUE = 79,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_TRUE = 80,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_END = 81,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_REF = 82,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_TRUE_CHECK = 83,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_TRUE_CHECK = 84,
        NOTIFICATION_OBJECTKIND_REPORT_TRUE_CHECK = 85,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_TRUE = 86,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_DEVICE_TRUE = 87,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_CONNECTION_TRUE = 88,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_TRUE_CHECK = 89,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_REALVARIABLE_FALSE = 90,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_TEXTVARIABLE_FALSE = 91,
        NOTIFICATION_OBJECTKIND_REPORT_FALSE = 92,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_ALARM_ACK = 93,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_BOOLVARIABLE_FALSE = 94,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_DEVICE_FALSE = 95,
        NOTIFICATION_OBJECTKIND_CARDENVIRONMENT_CONNECTION_FALSE = 96,
        NOTIFTRUE = 97,
        NOTIFFALSE = 98,
        EMERGENCYLAMPS_GROUP = 99,
        LogicAlarmTrue = 100,
        LogicAlarmFalse = 101,
        LogicAlertTrue = 102,
        LogicAlertFalse = 103,
        LogicPrimitive = 104,
        nogklBIGLogic = 105,
        BIG_BASEOBJECTKIND_SCENARIO = 106,
        BIG_BASEOBJECTKIND_DEVICE = 107,
        BIG_BASEOBJECTKIND_DEVICE_SCENARIO = 108,
        // Names used by the core manager (026).
        nokScenario = 109,
        nokOpenTouchAlarm = 110,
        // Names used by the logic manager (028).
        Alarm_ComingOn = AlarmTrue,
        Alarm_Off = AlarmFalse,
        AlarmGroup_Or_LogicGroup_True = LogicTrue,
        AlarmGroup_Or_LogicGroup_False = LogicFalse,
        General_Debug = 111,
        DateActivation_True = 112,
        DateDeactivation_True = 113,
        AutomaticSystem_True = 114,
        // Names used by the access manager and its PMS interfaces (027).
        AccessToEnvironmentOnSlot = AccessControlAccessGrantedGuest,
        AccessDeniedToEnvironmentOnSlot = AccessControlAccessDeniedGuest,
        StaffAccessToEnvironmentOnSlot = AccessControlAccessGrantedOther,
        StaffAccessDeniedToEnvironmentOnSlot = AccessControlAccessDeniedOther,
        CardInAccessToEnvironmentOnSlot = AccessControlCardInsertedAccessGrantedGuest,
        CardInAccessDeniedToEnvironmentOnSlot = AccessControlCardInsertedAccessDeniedGuest,
        CardOutOfEnvironmentOnSlot = AccessControlCardRemovedAccessGrantedGuest,
        StaffCardInAccessToEnvironmentOnSlot = AccessControlCardInsertedAccessGrantedOther,
        StaffCardInAccessDeniedToEnvironmentOnSlot = AccessControlCardInsertedAccessDeniedOther,
        StaffCardOutOfEnvironmentOnSlot = AccessControlCardRemovedAccessGrantedOther,
        Cards = AccessControlExpiringCards,
        /// <summary>
        /// 2701 to 2703 lie far above every other member, in the range OperationPOS.opOther and
        /// POSKind.posNotCheckOut also use.
        /// </summary>
        DoorDevice = 2701,
        SlotEvent = 2702,
        UserManual = 2703
    }

    /// <summary>
    /// Groups 0 to 6; nothing in this type ties a NotificationObjectKind value to a group.
    /// </summary>
    [ComVisible(true)]
    public enum NotificationObjectKindGroup
    {
        Unknown = 0,
        Logic = 1,
        Scenario = 2,
        AccessControl = 3,
        LoginUser = 4,
        MasterGateway = 5,
        FinalGateway = 6
    }

    /// <summary>
    /// Implicit values 0 to 5 in declaration order, here alphabetical; adding a manager in its
    /// alphabetical place would renumber every manager after it.
    /// </summary>
    [ComVisible(true)]
	public enum OmniaManager
    {
        AccessManager,
        BackupManager,
        CoreManager,
        EmergencyLampsManager,
        LogicManager,
        MobileManager
    }

    /// <summary>
    /// Every value lies between 128 and 255, the range a Windows service accepts as custom control
    /// codes; 129 has no member. The aliases at the end give the same numbers other names, for
    /// example LogicChanged is LorleVoSettingsChanged, 134.
    /// </summary>
    [ComVisible(true)]
    public enum OmniaServiceCommand
    {
        GeneralSettingsChanged = 128,
        CyriDorSettingsChanged = 130,
        BIGBackupManagerSettingsChanged = 131,
        DalsaLixSettingsChanged = 132,
        BIGEmergencyLampsManagerSettingsChanged = 133,
        LorleVoSettingsChanged = 134,
        BIGMobileManagerSettingsChanged = 135,
        BIGPMSManagerSettingsChanged = 136,
        /// <summary>
        /// Backup and restore are 150 and 151, apart from the settings block 128 to 136.
        /// </summary>
        ExecDatabaseBackup = 150,
        ExecDatabaseRestore = 151,

        WCS_PMSServiceStart = 250,
        WCS_PMSServiceStop = 251,
        // Names the WCS service (024) uses for the same commands.
        AccessChanged = CyriDorSettingsChanged,
        BackupChanged = BIGBackupManagerSettingsChanged,
        CoreChanged = DalsaLixSettingsChanged,
        LogicChanged = LorleVoSettingsChanged,
        /// <summary>
        /// PmsStatusChanged and PmsStatusNotChanged are the start (250) and stop (251) codes under
        /// other names.
        /// </summary>
        PmsStatusChanged = WCS_PMSServiceStart,
        PmsStatusNotChanged = WCS_PMSServiceStop
    }
    /// <summary>
    /// Kind of operation. Values 0 to 4 and 10 to 34 are explicit, 5 to 9 have no member, and Write
    /// and okWrite are both 0, so either name matches OperationKind_Write.
    /// </summary>
    [ComVisible(true)]
	public enum OperationKind
    {
        OperationKind_Write = 0,
        OperationKind_Read = 1,
        OperationKind_ExecuteScenario = 2,
        OperationKind_Refresh = 3,
        OperationKind_StopExecuteScenario = 4,
        OperationKind_Add = 10,
        OperationKind_Synchronize = 11,
        OperationKind_GetGatewayInfo = 12,
        OperationKind_Login = 13,
        OperationKind_Logout = 14,
        OperationKind_WriteSetup = 15,
        OperationKind_DeleteAllAddresses = 16,
        OperationKind_ReloadSettings = 17,
        OperationKind_ReloadConfig = 18,

        OperationKind_RequestRefresh = 19,
        OperationKind_RequestWrite = 20,
        OperationKind_RequestRead = 21,
        OperationKind_RequestExecuteScenario = 22,
        OperationKind_RequestStopExecuteScenario = 23,

        OperationKind_ScenarioStarted = 24,
        OperationKind_ScenarioStopped = 25,

        OperationKind_RefreshAddressesReadLog = 26,
        OperationKind_RefreshReadLogSettings = 27,
        OperationKind_StartPeriodicalRead = 28,
        OperationKind_EndPeriodicalRead = 29,

        OperationKind_AddressLog = 30,
        OperationKind_ResetAddressLog = 31,

        OperationKind_SetAddressReadInterval = 32,
        OperationKind_ResetAddressReadInterval = 33,

        OperationKind_PingDevices = 34,

        /// <summary>
        /// 1000 and 1001 stand well above the operational codes 0 to 34.
        /// </summary>
        OperationKind_Undefined = 1000,
        // Names used by BIG.Database callers.
        Write = OperationKind_Write,
        SendCommand = 1001,
        // Names used by BIG.Database callers.
        okWrite = OperationKind_Write
    }

    /// <summary>
    /// Point-of-sale movements 0 to 2; opOther at 2701 is far from them.
    /// </summary>
    [ComVisible(true)]
	public enum OperationPOS
    {
        DeviceDebit = 0,
        AppDebit = 1,
        Recharge = 2,
        // Names used by the access manager and its PMS interfaces (027).
        opOther = 2701
    }

    /// <summary>
    /// Outcome of an operation: 0 is ACK and 1 NACK, while -10, -1 and 10 are neither, so a success
    /// test has to compare with OperationResult_ACK rather than test for nonzero or negative.
    /// </summary>
    [ComVisible(true)]
	public enum OperationResult
    {
        OperationResult_Enqueued = -10,
        OperationResult_Unknown = -1,
        OperationResult_ACK = 0,
        OperationResult_NACK = 1,
        OperationResult_WaitingResponse = 10
    }

    /// <summary>
    /// Implicit numbering restarts from the alias: FIAS is set to Fidelio (2), so NICE_Hotel2000
    /// takes 3 and the list runs on to Velmetra_Hotel3 6, SysDat 11, Velmetra_Hotel5 12,
    /// CiaoManager 14, Oracle 15 and BIGWeb 17.
    /// </summary>
    [ComVisible(true)]
	public enum PMS
    {
        None,
        Leonardo,
        Fidelio,
        FIAS = Fidelio,
        NICE_Hotel2000,
        WCSProtocol,
        Proxima_HotelCube,
        Velmetra_Hotel3,
        SolutionG_Holydays,
        ISO,
        SoftHotel,
        Slope,
        SysDat,
        Velmetra_Hotel5,
        CinqueStelle,
        CiaoManager,
        Oracle,
        Protel,
        BIGWeb,
        // Names used by the PMS interfaces (022, 027).
        NoPMS = None,
        // Names used by the FIAS client and interface (027).
        ORACLE_FIAS = FIAS,
        // Names used by the access manager and its PMS interfaces (027).
        Velmetra = Velmetra_Hotel3,
        /// <summary>
        /// Velmetra5 and VelmeTra5 differ only by case and both equal 12, so a case-insensitive
        /// Enum.Parse gives 12 for either; OXI and OlyGlob both equal Oracle, 15, and HOTELRUNNER
        /// equals CiaoManager, 14.
        /// </summary>
        Velmetra5 = Velmetra_Hotel5,
        VelmeTra5 = Velmetra_Hotel5,
        SolutionG = SolutionG_Holydays,
        SYSDAT = SysDat,
        OXI = Oracle,
        OlyGlob = Oracle,
        HOTELRUNNER = CiaoManager
    }

    /// <summary>
    /// NoAction to AddCard take implicit values 0 to 14 (CheckIn 8, CheckOut 9, MakeReservation
    /// 10), and the explicit list goes on from 15 with no gap.
    /// </summary>
    [ComVisible(true)]
	public enum PMSAction
    {
        NoAction,
        WriteKey,
        RewriteKey,
        UpdateExpirationKey,
        DeleteKey,
        AllowAccessToKey,
        DenyAccessToKey,
        ReadKey,
        CheckIn,
        CheckOut,
        MakeReservation,
        DeleteReservation,
        ChangeRoom,
        CopyKey,
        AddCard,
        // Names used by BIG.Database callers.
        Remake = 15,
        UpdateEndValidityDate = 16,
        Write = 17,
        WriteFromExistentCard = 18,
        BlockCard = 19,
        UnBlockCard = 20,
        CancelCommand = 21,
        // Names used by the PMS interface (022).
        LogicToPMS_GetCustomerData = MakeReservation,
        LogicToPMS_CustomerCheckIn = CheckIn,
        LogicToPMS_CustomerCheckOut = CheckOut,
        LogicToPMS_RoomChange = ChangeRoom,
        LogicToPMS_CardWrite = WriteKey,
        LogicToPMS_CardAdd = AddCard,
        LogicToPMS_ReservationChange = 22,
        LogicToPMS_CardWriteOrAdd = 23,
        // Names used by the FIAS interface (027).
        UnlockByNominative = DeleteKey,
        // Names used by the access manager and its PMS interfaces (027).
        Checkin = CheckIn,
        Checkout = CheckOut
    }

    /// <summary>
    /// Only three distinct values exist: Unknown 0, ITC_Override 1 and ITC_Append 2. Every later
    /// name aliases 1 (FileSystem, File, Files, File_System) or 2 (Polling, TableUpdate, Shared,
    /// File_Polling, Tcp), so a setting parsed from any of these names resolves to one of those two
    /// numbers.
    /// </summary>
    [ComVisible(true)]
    public enum PMSExchangeProtocol
    {
        Unknown,
        ITC_Override,
        ITC_Append,
        // Names used by the access manager and its PMS interfaces (027).
        // The PMS writes a new ITC file each time (watched, moved away once read) or appends to one (polled, lines marked).
        FileSystem = ITC_Override,
        Polling = ITC_Append,
        File = FileSystem,
        Files = FileSystem,
        File_System = FileSystem,
        TableUpdate = Polling,
        Shared = Polling,
        File_Polling = Polling,
        Tcp = Polling
    }

    /// <summary>
    /// Values start at 1, so a default-initialised field holds 0, which has no name here.
    /// </summary>
    [ComVisible(true)]
	public enum PMSRequestStatus
    {
        Active = 1,
        Archived = 2,
        // Names used by BIG.Database callers.
        Historicized = 3
    }

    /// <summary>
    /// 0 is success and 1 to 99 are failures, with None at 100 outside both. OK, Error and
    /// EX_CheckInFailure alias 0, 99 and 10, so EX_CheckInFailure cannot be told from InvalidData.
    /// </summary>
    [ComVisible(true)]
	public enum PMSResult
    {
        NoError = 0,
        KeyNotInserted = 1,
        KeyNotExpired = 2,
        WriteOnBusFailed = 3,
        WhiteKey = 4,
        InvalidData = 10,
        GenericError = 99,
        // Names used by BIG.Database callers.
        None = 100,
        // Names used by the PMS interface (022).
        OK = NoError,
        Error = GenericError,
        // Names used by the access manager and its PMS interfaces (027).
        EX_CheckInFailure = InvalidData
    }

    /// <summary>
    /// Credit, Prepaid and NoPOS take implicit 0 to 2, and the explicit values continue at 3 to 7
    /// with no gap.
    /// </summary>
    [ComVisible(true)]
	public enum POSKind
    {
        Credit,
        Prepaid,
        NoPOS,
        // Names used by BIG.Database callers.
        POSKindGailTec = 3,
        POSKindVisa = 4,
        POSKindBIG = 5,
        POSDataEventIndex = 6,
        // Names used by the PMS interface (022).
        Standby = 7,
        // Names used by the access manager and its PMS interfaces (027).
        posNotCheckOut = 2701
    }

    /// <summary>
    /// The five colours take 0 to 4 in order and the pcd values continue at 5 to 9, so inserting a
    /// colour would move Azure onto pcdNone's 5.
    /// </summary>
    [ComVisible(true)]
	public enum PermissionColor
    {
        Red,
        Yellow,
        Green,
        Blue,
        Azure,
        // Names used by BIG.Database callers.
        pcdNone = 5,
        pcdPermissionDenied = 6,
        pcdPermissionGranted = 7,
        pcdPermissionHierarchy = 8,
        pcdPermissionSubtree = 9
    }

    /// <summary>
    /// Four implicit members 0 to 3, then explicit 4 to 8; an inserted member would move Master
    /// onto Read's 4.
    /// </summary>
    [ComVisible(true)]
	public enum PermissionKind
    {
        Unknown,
        User,
        UserGroup,
        Master,
        // Names used by BIG.Database callers.
        Read = 4,
        ReadWrite = 5,
        NegatedByUser = 6,
        NegatedByGroup = 7,
        NotNegated = 8
    }
    /// <summary>
    /// Implicit values run from Unknown 0 to WeeklyPlanning 7, with Environment 5. BIGEnvironment
    /// and ENVIRONMENT alias it, while OBJKIND_BIGLOGICSCHEDULE (8) and BIGLogicSchedule (10) are
    /// separate numbers.
    /// </summary>
    [ComVisible(true)]
	public enum PermissionObjectKind
    {
        Unknown,
        CustomInterface,
        Media,
        Scenario,
        TreeNode,
        Environment,
        Schedulation,
        WeeklyPlanning,
        // Names used by BIG.Database callers.
        BIGEnvironment = Environment,
        OBJKIND_BIGLOGICSCHEDULE = 8,
        BUS_NODE = 9,
        ENVIRONMENT = Environment,
        BIGLogicSchedule = 10,
        WeeklyPlannings = 11,
        Address = 12,
        TimerPlanning = 13,
        Logic = 14,
        ImageMap = 15,
        COMMANDS = 16,
        Environment_View = 17
    }

    /// <summary>
    /// Slot sizes rise with the value, from Minutes15 at 0 to Day at 3, so comparing two members by
    /// value also compares their lengths.
    /// </summary>
    [ComVisible(true)]
	public enum PlannerGranularity
    {
        Minutes15 = 0,
        Minutes30 = 1,
        Hour1 = 2,
        Day = 3
    }

    /// <summary>
    /// 0 and 1 are the base cases and the rest follow at 2 to 7; AT_CHECK_IN (5) is a different
    /// number from OnCheckIn (1).
    /// </summary>
    [ComVisible(true)]
	public enum PreConditioningActivation
    {
        BeforeReservationStart = 0,
        OnCheckIn = 1,
        // Names used by BIG.Database callers.
        DateTime = 2,
        AtBooking = 3,
        AtCheckinPlusMinutes = 4,
        AT_CHECK_IN = 5,
        DAY_BEFORE_ARRIVAL = 6,
        STEP_NEGATIVE = 7
    }

    /// <summary>
    /// Numbering starts at 1, so 0 has no name; Reservation aliases OnReservationEnd, 2, and
    /// CheckIn is 3 within this type only.
    /// </summary>
    [ComVisible(true)]
	public enum PreConditioningEndActivation
    {
        OnCheckout = 1,
        OnReservationEnd = 2,
        // Names used by BIG.Database callers.
        CheckIn = 3,
        AtCheckoutMinutes = 4,
        Scenario = 5,
        Step_Positive = 6,
        // Name used by the PMS interface (016).
        Reservation = OnReservationEnd
    }

    /// <summary>
    /// Implicit values continue from the explicit ones: after ExecScenario 3 come ExecCommands 4,
    /// SetStandBy 5, SetEconomy 6, SetProtection 7 and SetAuto 8, which is why the explicit list
    /// resumes at Scena 9.
    /// </summary>
    [ComVisible(true)]
	public enum PreConditioningMode
    {
        CustomerCardPresent = 1,
        CustomerCardNotPresent = 1,
        SetComfort = 2,
        ExecScenario = 3,
        ExecCommands,
        SetStandBy,
        SetEconomy,
        SetProtection,
        SetAuto,
        // Names used by BIG.Database callers.
        Scena = 9,
        Scenario = 10,
        CardHolder = 11,
        Thermostat_ECO = 12,
        Thermostat_ANTIICE = 13,
        Thermostat_OFF = 14,
        Thermostat_Schedule = 15,
        Thermostat_SUMMER = 16,
        GlobalCommands = 17,
        Run = 18,
        MODE_NONE = 19,
        // Names used by the PMS interface (022).
        ScenarioPreconditioningEnd = ExecScenario,
        FalseKeyReaderActivePreconditioningEnd = CustomerCardNotPresent,
        ThermostatComfortPreconditioningEnd = SetComfort,
        ThermostatStandbyPreconditioningEnd = SetStandBy,
        ThermostatAutoPreconditioningEnd = SetAuto,
        ThermostatEconomyPreconditioningEnd = SetEconomy,
        ThermostatAntifreezePreconditioningEnd = SetProtection,
        CustomPreconditioningEnd = ExecCommands
    }

    /// <summary>
    /// Every value fits in a byte: 0 to 3 for the four named levels, 254 for gateway-defined and
    /// 255 for default. Low, Normal, prLow and prLowest are all 3 and prForced is 0, so each
    /// caller's names give the same numbers.
    /// </summary>
    [ComVisible(true)]
	public enum Priority
    {
        PrioritySystem = 0,
        PriorityHigh = 1,
        PriorityAlarm = 2,
        PriorityLow = 3,
        PriorityGatewayDefined = 254,
        PriorityDefault = 255,
        // Names used by BIG.Database callers.
        Low = PriorityLow,
        // Name used by the card programmer gateway (036).
        Normal = PriorityLow,
        // Names used by the PMS interface (016) towards the card programmer gateways.
        prForced = PrioritySystem,
        prLow = PriorityLow,
        prLowest = PriorityLow
    }

    /// <summary>
    /// What a QR code holds, 0 to 2.
    /// </summary>
    [ComVisible(true)]
	public enum QRCodeKind
    {
        Object,
        Url,
        CardInformation,
    }

	/// <summary>
	/// Values run from -3 to 2 but not in declaration order: YellowAmbigous -1, GreenSure 0,
	/// RedUnknown 1, DefaultAssigned -2, GreenReadFlag 2 and YellowAmbigousBetweenSure -3. The
	/// ETS-import names reuse them, so ConflictBetweenReceiveAddresses is DefaultAssigned, -2.
	/// </summary>
	public enum RequireConfirmation
    {
        YellowAmbigous = -1,
        GreenSure = 0,
        RedUnknown = 1,
        DefaultAssigned = -2,
        GreenReadFlag = 2,

        YellowAmbigousBetweenSure = -3,

        // Names used by the ETS import (002).
        NoRequireConfirmationOfSendAddress = GreenSure,
        ResetRequireConfirmationOfSendAddress = RedUnknown,
        ResetRequireConfirmationOfSendAddressAndCommandReceive = GreenReadFlag,
        ErrorOnAssignedDPT = YellowAmbigous,
        ConflictBetweenReceiveAddresses = DefaultAssigned,
        ConflictBetweenSendAddresses = YellowAmbigousBetweenSure
    }

    /// <summary>
    /// Payments is 0 here but 2 in ReportExportableInPDF, so a value moved between the two types
    /// has to be converted by name, not cast.
    /// </summary>
    [ComVisible(true)]
	public enum ReportHTMLKIND
    {
        Payments = 0,
        AccessControlNotify = 1,
        Notifications = 2

    }

    /// <summary>
    /// Reports offered as PDF, 0 to 2.
    /// </summary>
    [ComVisible(true)]
    public enum ReportExportableInPDF
    {
        EmergencyLamps = 0,
        StatusOfServices = 1,
        Payments = 2
    }

    /// <summary>
    /// Reservation states. Unknown is -1 and the base states 1 to 6 are explicit; later names
    /// either take new numbers or alias an earlier state, so many names share one value.
    /// </summary>
    [ComVisible(true)]
	public enum ReservationState
    {
        Unknown = -1,
        Archived = 1,
        Assigned = 2,
        CheckIn = 3,
        Booked = 4,
        Maintenance = 5,
        Temporary = 6,
        // Names used by BIG.Database callers.
        Deny = 7,
        OCCUPATED = 8,
        CHECKOUT = 9,
        /// <summary>
        /// CheckIn (3) has the most aliases: CheckedIn, Checkin, CHECKEDIN, CHECK_IN, _003Checkin,
        /// inhotel, rsCheckIn and ReservationStateOnAir all equal 3.
        /// </summary>
        CheckedIn = CheckIn,
        InHouse = 11,
        Confirmed = 12,
        Noshow = 13,
        Cancelled = 14,
        Extra = 15,
        Blocked = 16,
        TemporaryGuest = 17,
        Checkin = CheckIn,
        PreCheckin = 18,
        Preopen = 19,
        Checked = 20,
        New = 21,
        CheckingIn = 22,
        Occupied = 23,
        Validated = 24,
        Closed = 25,
        /// <summary>
        /// Near-identical names are not always aliases: Checkedout is 26 but CHECKOUT 9, Canceled
        /// is 28 but Cancelled 14, and Valida is 38 while VALIDATED aliases Validated at 24.
        /// </summary>
        Checkedout = 26,
        PRESENT = 27,
        CHECK_OUT = CHECKOUT,
        Canceled = 28,
        Finished = 29,
        Upper = 30,
        CHECKEDIN = CheckedIn,
        PENDING = 31,
        EXPIRED = 32,
        RESERVED = Booked,
        TO_BE_RESERVED = 34,
        NotValued = 35,
        VALIDATED = Validated,
        CHECK_IN = CheckIn,
        Expected = 36,
        CheckOut = CHECKOUT,
        InProgress = 37,
        Valida = 38,
        // Names used by BIG.Database callers.
        Reserved = RESERVED,
        // Names used by the PMS interface (022).
        _003Checkin = CheckIn,
        _004Checkout = CHECKOUT,
        // Names used by the logic manager (028).
        None = 0,
        // Names used by the PMS interface (016): in hotel, booked, archived, still in hotel after departure.
        inhotel = CheckIn,
        reserved = Booked,
        archived = Archived,
        hotelexpired = EXPIRED,
        // Name used by the PMS interface service (025) for a reservation read from the WCS before
        // its state is known: ended ("fine").
        Fine = Finished,
        // Names used by the access manager and its PMS interfaces (027).
        rsBooked = Booked,
        rsCheckIn = CheckIn,
        rsInCheckIn = CheckingIn,
        ReservationStateOnAir = CheckIn,
        // Names used by the WCS console (037), new values after the last one.
        rsViewed = 41
    }

    /// <summary>
    /// Write and Read are 1 and 2, as in UpdateCase, with 0 undefined in both.
    /// </summary>
    [ComVisible(true)]
	public enum RestoreCase
    {
        RestoreCase_Undefined = 0,
        RestoreCase_Write = 1,
        RestoreCase_Read = 2
    }

    /// <summary>
    /// 0 is NoActions, the value a default-initialised field holds.
    /// </summary>
    [ComVisible(true)]
	public enum RestoreThermostatModeActionOnCheckOut
    {
        NoActions = 0,
        CancelSettings = 1,
        RestoreFromMaster = 2,
    }

    /// <summary>
    /// Implicit values 0 to 5 (AlwaysOK 5), then NONE at 6, a different number from Unknown, 0.
    /// </summary>
    [ComVisible(true)]
	public enum RoomAvailableBusAction
    {
        Unknown,
        ZeroOK,
        OneOK,
        ZeroOK_OneNotOK,
        ZeroNotOK_OneOK,
        AlwaysOK,
        // Names used by BIG.Database callers.
        NONE = 6
    }

    /// <summary>
    /// Nessuno (2) is its own value, not an alias of None (0).
    /// </summary>
    [ComVisible(true)]
	public enum RoomAvailableOption
    {
        None = 0,
        CheckServicePresence = 1,
        // Names used by BIG.Database callers.
        Nessuno = 2
    }

    /// <summary>
    /// Column positions of a room-status table. Indication to AddressT1ElectroValvePercent take 0
    /// to 62 without gaps, so a column's value is its position in that range.
    /// </summary>
    [ComVisible(true)]
	public enum RoomStatusColumns
    {
        Indication=0,
        EnvironmentGatewayDescription = 1,
        EnvironmentNRoom = 2,
        EnvironmentCustomDescription = 3,
        CleaningActive = 4,
        CleaningAddress = 5,
        CleaningKind = 6,
        CleaningOptions = 7,
        FrigoBarActive = 8,
        FrigoBarAddress = 9,
        FrigoBarKind = 10,
        FrigoBarOptions = 11,
        AddressOpenDoor = 12,
        AddressRoomPresence = 13,
        AddressBathroomAlarm = 14,
        AddressLight1 = 15,
        AddressLight2 = 16,
        AddressLight3 = 17,
        AddressLight4 = 18,
        AddressLight5 = 19,
        AddressLight6 = 20,
        AddressLight7 = 21,
        AddressLight8 = 22,
        AddressLight9 = 23,
        AddressLight10 = 24,
        AddressLight11 = 25,
        AddressLight12 = 26,
        AddressLight13 = 27,
        AddressLight14 = 28,
        AddressLight15 = 29,
        AddressLight16 = 30,
        AddressLight17 = 31,
        AddressLight18 = 32,
        AddressLight19 = 33,
        AddressLight20 = 34,
        AddressT1OnOff = 35,
        AddressT1AutomticManual = 36,
        AddressT1SummerWinter = 37,
        AddressT1Mode = 38,
        AddressT1ComfortStandby = 39,
        AddressT1Economy = 40,
        AddressT1Protection = 41,
        AddressT1ActualTemperature = 42,
        AddressT1ActualSetpoint = 43,
        AddressT1SetpointComfortSummer = 44,
        AddressT1SetpointComfortWinter = 45,
        AddressT1SetpointStandbySummer = 46,
        AddressT1SetpointStandbyWinter = 47,
        AddressT1WindowOpen = 48,
        AddressT1FancoilOff = 49,
        AddressT1FancoilV1 = 50,
        AddressT1FancoilV2 = 51,
        AddressT1FancoilV3 = 52,
        AddressT1ForceFancoil = 53,
        AddressT1ForceFancoilV1 = 54,
        AddressT1ForceFancoilV2 = 55,
        AddressT1ForceFancoilV3 = 56,
        AddressT1SetpointEconomySummer = 57,
        AddressT1SetpointEconomyWinter = 58,
        AddressT1SetpointProtectionSummer = 59,
        AddressT1SetpointProtectionWinter = 60,
        AddressT1ElectroValveContact = 61,
        AddressT1ElectroValvePercent = 62,
        /// <summary>
        /// The T2 block repeats the T1 block in the same order at an offset of 115: AddressT1OnOff
        /// 35 becomes AddressT2OnOff 150 and AddressT1ElectroValvePercent 62 becomes 177; 63 to 149
        /// have no member.
        /// </summary>
        AddressT2OnOff = 150,
        AddressT2AutomticManual = 151,
        AddressT2SummerWinter = 152,
        AddressT2Mode = 153,
        AddressT2ComfortStandby = 154,
        AddressT2Economy = 155,
        AddressT2Protection = 156,
        AddressT2ActualTemperature = 157,
        AddressT2ActualSetpoint = 158,
        AddressT2SetpointComfortSummer = 159,
        AddressT2SetpointComfortWinter = 160,
        AddressT2SetpointStandbySummer = 161,
        AddressT2SetpointStandbyWinter = 162,
        AddressT2WindowOpen = 163,
        AddressT2FancoilOff = 164,
        AddressT2FancoilV1 = 165,
        AddressT2FancoilV2 = 166,
        AddressT2FancoilV3 = 167,
        AddressT2ForceFancoil = 168,
        AddressT2ForceFancoilV1 = 169,
        AddressT2ForceFancoilV2 = 170,
        AddressT2ForceFancoilV3 = 171,
        AddressT2SetpointEconomySummer = 172,
        AddressT2SetpointEconomyWinter = 173,
        AddressT2SetpointProtectionSummer = 174,
        AddressT2SetpointProtectionWinter = 175,
        AddressT2ElectroValveContact = 176,
        AddressT2ElectroValvePercent = 177,
        /// <summary>
        /// EnumCount is one past the highest column value, not the number of columns (91 are
        /// named), so an array indexed by column value needs 178 slots.
        /// </summary>
        EnumCount = 178,
    };

    [ComVisible(true)]
    public enum SaflokPassNumberOption
    {
        Automatic = 0,
        Manual = 1
    }

    /// <summary>
    /// Copy index: 0 is the original, 1 and 2 the first two copies, 3 every later copy, then 4
    /// one-shot key and 5 unknown.
    /// </summary>
    [ComVisible(true)]
	public enum SaltoIS_LTCardCopyNumber
    {
        Original = 0,
        FirstCopy = 1,
        SecondCopy = 2,
        ThirdAndSuccessiveCopy = 3,
        OneShotKey = 4,
        Unknown = 5
    }

    /// <summary>
    /// 0 to 4 are the base types with Unknown at 4; the SaltoIS_Lt names take 5 to 8 instead of
    /// reusing Guest, 0.
    /// </summary>
    [ComVisible(true)]
	public enum SaltoIS_LTCardType
    {
        Guest = 0,
        StaffOrSpecial = 1,
        GuestSpare = 2,
        GuestNotValid = 3,
        Unknown = 4,
        // Names used by BIG.Database callers.
        SaltoIS_LtGuest = 5,
        SaltoIS_LtMaster = 6,
        SaltoIS_LtOffline = 7,
        SaltoIS_LtInstaller = 8
    }

    /// <summary>
    /// No member has 0, so a default-initialised field is neither SaltoIS nor Unknown.
    /// </summary>
    [ComVisible(true)]
	public enum SaltoKind
    {
        Unknown = -1,
        SaltoIS = 1,
        SaltoKS = 2
    }
    /// <summary>
    /// Result codes grouped by operation prefix, with numbers reused across operations: 0 is
    /// CreateKeyResult_FailedInsertInDB, DeleteKeyResult_Ok, WriteKeyOnCardReaders_Ok and
    /// AccessRequest_ResponseResult_OK, and -2, 1 and 3 are also shared. A value can only be read
    /// together with the operation that returned it.
    /// </summary>
    public enum SaxosResult
    {
        InvalidXml = -1,
        CreateKeyResult_FailedInsertInDB = 0,
        DeleteKeyResult_Ok = 0,
        DeleteKeyResult_FailedRemoveFromTransponder = 1,
        DeleteKeyResult_FailedRemoveFromDB = 2,
        DeleteKeyResult_TagCodeUnknown = 3,
        ReadkeyResult_CardProgrammerIDNotFound = -2 ,
        ReadKeyResult_CardProgrammerGatewayConnectionFailed = -3 ,
        ReadKeyResult_CardProgrammerConnectionFailed = -4 ,
        ReadKeyResult_KeyNotPresent = -5,
        WriteKeyREsult_TagCodeUnknown = 4,
        WriteKeyResult_TagCodeDifferent = 3,

        WriteKeyOnCardReaders_Ok = 0,
        WriteKeyOnCardReaders_Failed = 1,

        AccessRequest_ResponseResult_OK = 0,
        AccessRequest_ResponseResult_InvalidRoomDevice = -2,
    }
    /// <summary>
    /// Unknown is -1 and TecnoAlarm 0, so a default-initialised field reads as TecnoAlarm, not
    /// Unknown.
    /// </summary>
    [ComVisible(true)]
	public enum SecurityControlUnitKind
    {
        Unknown = -1,
        TecnoAlarm = 0,
        CentroSicurezzaItalia = 1,
    }

    [ComVisible(true)]
	public enum ShapeKind
    {
        Ellipse = 0,
        Rectangle = 1
    }

    [ComVisible(true)]
	public enum SinapsiConnectionType
    {
        Alfa = 0,
        Equobox = 1
    }

    /// <summary>
    /// UNKNOWN is 0, the default, and the four component types take 1 to 4.
    /// </summary>
    public enum SmartComponentType
    {
        UNKNOWN = 0,
        BLINDS = 1,
        DIMMER = 2,
        SWITCH = 3,
        THERMOSTAT = 4
    }

    public enum SoftHotelSoldNotSold
    {
        NotSold = 0,
        Sold = 1
    }

    /// <summary>
    /// 0 is CheckOut, so a default-initialised field reads as checked out.
    /// </summary>
    public enum SoftHotelCheckInOut
    {
        CheckOut = 0,
        CheckIn = 1
    }

    /// <summary>
    /// Values start at 1, leaving 0 unnamed; Auto, AutoOff and AutoOn are 1, 2 and 5, and
    /// Unavailable, Standard and Off continue at 7 to 9.
    /// </summary>
    [ComVisible(true)]
	public enum StateControl
    {
        Auto = 1,
        AutoOff = 2,
        ForceOn = 3,
        ForceOff = 4,
        AutoOn = 5,
        Restore = 6,
        // Names used by BIG.Database callers.
        Unavailable = 7,
        // Names used by the core manager (026).
        Standard = 8,
        Off = 9
    }

    /// <summary>
    /// 1 to 9 with no 0; CHECK_IN, VALID_BOOKING and INFORMATION_ONLY reuse CheckIn 8, Confirmed 1
    /// and Cancelled 9.
    /// </summary>
    public enum SysDatReservationValidity
    {
        Confirmed = 1,
        InOption = 2,
        Waiting = 3,
        Granted = 4,
        Passing = 5,
        GroupConfirmed = 6,
        GroupInOption = 7,
        CheckIn = 8,
        Cancelled = 9,
        // Names used by the access manager and its PMS interfaces (027).
        CHECK_IN = CheckIn,
        VALID_BOOKING = Confirmed,
        INFORMATION_ONLY = Cancelled
    }

    [ComVisible(true)]
	public enum TankStyle
    {
        Horizontal = 0,
        Vertical = 1,
        Ellipse = 2,
        RoundRect = 3,
        Crater = 4,
        Rectangle = 5
    }

    /// <summary>
    /// Byte-based, so each command is one byte. Request and control codes together use every value
    /// from 0x01 to 0x1D exactly once.
    /// </summary>
    public enum TechnoAlarmCommand : byte
    {
        REQ_STATUS_GENERAL = 0x01,
        REQ_STATUS_ZONES = 0x02,
        REQ_STATUS_PROGRAMS = 0x03,
        REQ_STATUS_REMOTES = 0x04,
        REQ_STATUS_TIME_PROGRAMMER = 0x05,
        REQ_SYNC_DOWNLOAD_EVENTS = 0x06,
        REQ_PREV_EVENTS = 0x07,
        REQ_CLOCK = 0x08,
        REQ_STATUS_KEYBOARDS = 0x09,
        REQ_STATUS_KEY_POINTS = 0x0A,
        REQ_STATUS_OUTS_EXPANSION = 0x0B,
        REQ_STATUS_RADIO_MODULES = 0x0C,
        REQ_STATUS_TECNOCELL = 0x0D,
        REQ_STATUS_IN_MODULES = 0x0E,
        REQ_STATUS_ZONES_EXTENDED = 0x0F,
        REQ_VIEW_VIRTUAL_KEYBOARD = 0x15,
        REQ_STATUS_ALARM_BUS = 0x17,
        REQ_STATUS_CENTRAL = 0x18,
        REQ_STATUS_ALARM_RADIO = 0x19,
        REQ_STATUS_KEYBOARD_RADIO = 0x1a,
        REQ_MAP_OUTS_EXPANSION = 0x1b,
        REQ_SYNC_DOWNLOAD_EVENTS_INDEX = 0x1c,
        REQ_PREV_EVENTS_BIN = 0x1d,

        /// <summary>
        /// Control codes 0x10 to 0x14 and 0x16 sit among the request codes, with
        /// REQ_VIEW_VIRTUAL_KEYBOARD at 0x15 between them.
        /// </summary>
        CTRL_PROGRAM = 0x10,
        CTRL_ZONE = 0x11,
        CTRL_REMOTES = 0x12,
        CTRL_TIME_PROGRAMMER = 0x13,
        CTRL_CLOCK = 0x14,
        CTRL_VIRTUAL_KEYBOARD_KEY = 0x16
    }

    /// <summary>
    /// ACK 0x06 and NAK 0x15 match the ASCII control characters of those names. The same bytes
    /// 0x06, 0x0F and 0x15 are also TechnoAlarmCommand values, so a raw byte alone does not tell
    /// which enum it belongs to.
    /// </summary>
    public enum TechnoAlarmCommandStatus : byte
    {
        ACK = 0x06,
        NAK = 0x15,
        USY = 0x0F,
    }
    /// <summary>
    /// 1 to 3 with no 0.
    /// </summary>
    [ComVisible(true)]
	public enum TelegramUserStatus
    {
        Confirmed = 1,
        Forbidden = 2,
        // Names used by BIG.Database callers.
        Waiting = 3
    }
    /// <summary>
    /// A, B and AB take 0 to 2; Only jumps to 5, leaving 3 and 4 unused.
    /// </summary>
    public enum ThermostatAB
    {
        A = 0,
        B = 1,
        AB  = 2,
        // Names used by the WCS console (037), new values after the last one.
        Only = 5
    }

    /// <summary>
    /// The base modes are 0 to 4. ECO (5) is not Economy (3), and Antifrost_AntiIce (6) is not
    /// Protection (4), although Antifreeze aliases Protection; 10 to 13 have no member.
    /// </summary>
    [ComVisible(true)]
	public enum ThermostatMode
    {
        Auto = 0,
        Comfort = 1,
        Standby = 2,
        Economy = 3,
        Protection = 4,
        // Names used by BIG.Database callers.
        ECO = 5,
        Antifrost_AntiIce = 6,
        Off = 7,
        Schedule = 8,
        Sumemr = 9,
        // Names used by the PMS interface (022).
        LowMode = Economy,
        Antifreeze = Protection,
        // Names used by the WCS console (037), new values after the last one.
        ThermostatMode_Manual_Temporized = 14,
        ThermostatMode_Modal_Off = 15
    }

    /// <summary>
    /// Both is 0, the default; OnOff at 3 is separate from the three base choices.
    /// </summary>
    [ComVisible(true)]
	public enum ThermostatOperation
    {
        Both = 0,
        Heating = 1,
        Cooling = 2,
        // Names used by BIG.Database callers.
        OnOff = 3
    }

    /// <summary>
    /// Speed3 is 0, Proportional 1 and R3 2.
    /// </summary>
    public enum ThermostatProportional3Speed
    {
        Speed3 = 0,
        Proportional = 1,
        // Names used by BIG.Database callers.
        R3 = 2
    }

    /// <summary>
    /// Units 0 to 5 rise from Minute to Year, but Second is 6 and EveryDay 7, so comparing values
    /// does not compare durations.
    /// </summary>
    [ComVisible(true)]
	public enum Time_UM
    {
        None = -1,
        Minute = 0,
        Hour = 1,
        Day = 2,
        Week = 3,
        Month = 4,
        Year = 5,
        Second = 6,

        // The plural names the report code uses for the same units.
        Minutes = Minute,
        Hours = Hour,
        Days = Day,
        Weeks = Week,
        Months = Month,
        Years = Year,
        // Names used by BIG.Database callers.
        MINUTES = Minutes,
        HOURS = Hours,
        DAYS = Days,
        WEEKS = Weeks,
        MONTHS = Months,
        YEARS = Years,
        // Names used by the core manager (026).
        prMinute = Minute,
        prHour = Hour,
        prDay = Day,
        prWeek = Week,
        prMonth = Month,
        prYear = Year,
        // Name used by the data processes of the core manager (026): a window that ends each day at a set time.
        EveryDay = 7
    }


    /// <summary>
    /// TimeSlot_1, TimeSlot_24 and TimeSlot_MAC2 are 0 to 2; I_TIMESLOT, _24_TIMESLOT and
    /// Kind24TimeSlot are separate values 3 to 5, not aliases.
    /// </summary>
    [ComVisible(true)]
	public enum TimeSlotKind
    {
        TimeSlot_1 = 0,
        TimeSlot_24 = 1,
        TimeSlot_MAC2 = 2,
        // Names used by BIG.Database callers.
        I_TIMESLOT = 3,
        _24_TIMESLOT = 4,
        Kind24TimeSlot = 5,
        Undefined = 6
    }

    /// <summary>
    /// Unknown (0) and tssUnknown (3) are different numbers; Valid aliases Granted, 1.
    /// </summary>
    [ComVisible(true)]
	public enum TimeSlotState
    {
        Unknown = 0,
        Granted = 1,
        Denied = 2,
        // Names used by BIG.Database callers.
        tssUnknown = 3,
        tssNotFilled = 4,
        tssFilled = 5,
        // Names used by the access manager and its PMS interfaces (027).
        Valid = Granted
    }

    /// <summary>
    /// 5 to 9 have no member; RealTime is UpdateCase_Update, 4.
    /// </summary>
    [ComVisible(true)]
	public enum UpdateCase
    {
        UpdateCase_Undefined = 0,
        UpdateCase_Write = 1,
        UpdateCase_Read = 2,
        UpdateCase_Response = 3,
        UpdateCase_Update = 4,
        UpdateCase_VariableUpdate = 10,
        // Name used by the card programmer gateway (036) for the values it sends as they are read.
        RealTime = UpdateCase_Update,
        // Name used by the PMS interface (016) for a status snapshot, which it does not forward; no
        // server sends it.
        UC_STATUSSNAPSHOT = 11
    }

    /// <summary>
    /// user is 0, so a default-initialised field is user.
    /// </summary>
    [ComVisible(true)]
	public enum UserKind
    {
        user,
        customerStaff,
    }
 
    /// <summary>
    /// Numbering starts at 4: 0 to 3 have no member, and 4 to 23 follow declaration order without
    /// gaps.
    /// </summary>
    [ComVisible(true)]
	public enum UserFunction
    {
        UsersManager = 4,
        ChangePassword = 5,
        BusConnectionParameters = 6,
        RoomSettings = 7,
        GeneralSettings = 8,
        GeneralSettingsCustomization = 9,
        BackupRestore = 10,
        ETSConfiguration = 11,
        ScenarioConfiguration = 12,
        SchedulingConfiguration = 13,
        ScenariosActivation = 14,
        ViewCustomization = 15,
        ViewConfiguration = 16,
        ControlDevices = 17,
        EventsLists = 18,
        AlarmLists = 19,
        AdministrationSection = 20,
        ReceptionSection = 21,
        AlarmsResolution = 22,
        ControlMaster = 23,
    }

    /// <summary>
    /// All values are negative, -1 to -8 in declaration order.
    /// </summary>
    [ComVisible(true)]
    public enum VariablesHandles
    {
        VariablesNode = -1,
        Error = -2,
        Warning = -3,
        Information = -4,
        DeviceInfo = -5,
        EmergencyLamps = -6,
        EmergencyLampsGroups = -7,
        PresenceCounter = -8
    }

    /// <summary>
    /// Several results share a number: AccessAllowed and CardOut are both 40, and Permit,
    /// UnlockByCardRemote40 and Success alias 40 too, so one switch can label only one of these
    /// names.
    /// </summary>
    [ComVisible(true)]
	public enum MelvetoWCS_AccessControlResult
    {
        AccessDenied = 0,
        AccessAllowed = 40,

        CardIn = 60,
        CardOut = 40,

        AccessDenied_ExpiredCard = 200,
        AccessDenied_NotValidCard = 201,
        AccessDenied_WrongTimeslot = 202,
        AccessDenied_WrongCalendar = 203,
        AccessDenied_LockedCard = 204,
        AccessDenied_WrongPlantCode = 205,

        /// <summary>
        /// The eElectron denials 1 to 6 lie between AccessDenied (0) and AccessAllowed (40), and
        /// ACKGuestDataReceived_eElectron is 41.
        /// </summary>
        AccessDenied_CardIDNotValid_eElectron = 1,
        AccessDenied_DateTimeNotValid_eElectron = 2,
        AccessDenied_TimeNotValid_eElectron = 3,
        AccessDenied_DayOfWeekNotValid_eElectron = 4,
        AccessDenied_AccessKindNotValid_eElectron = 5,
        AccessDenied_NoMoney_eElectron = 6,

        ACKGuestDataReceived_eElectron = 41,
        NoDirection = 998,
        Undefined = 999,
        // Names used by the access manager and its PMS interfaces (027).
        undefined = Undefined,
        Permit = AccessAllowed,
        Deny = AccessDenied,
        /// <summary>
        /// These aliases reuse 60 (CardIn), 200, 201, 204 and 0; for example CardAlreadyDeleted is
        /// AccessDenied_LockedCard, 204.
        /// </summary>
        CheckOutNoCardNoRxRemote60 = CardIn,
        UnlockByCardRemote40 = AccessAllowed,
        Success = AccessAllowed,
        SuccessToiletteExit = CardIn,
        DateNotValid = AccessDenied_ExpiredCard,
        CardNotInitialized = AccessDenied_NotValidCard,
        CardAlreadyDeleted = AccessDenied_LockedCard,
        CardNotEmit = AccessDenied
    }

    /// <summary>
    /// A to H are 0 to 7 and the prefixed names alias them, but OutputA to OutputH are separate
    /// values 8 to 15: each Output name is its letter plus 8, so OutputC is 10 while C is 2.
    /// </summary>
    [ComVisible(true)]
	public enum MelvetoWCS_BlindShutterActuatorOutput
    {
        A = 0,
        B = 1,
        C = 2,
        D = 3,
        E = 4,
        F = 5,
        G = 6,
        H = 7,
        // Names used by BIG.Database callers.
        MelvetoWCS_BlindShutterActuatorOutput_A = A,
        MelvetoWCS_BlindShutterActuatorOutput_B = B,
        MelvetoWCS_BlindShutterActuatorOutput_C = C,
        MelvetoWCS_BlindShutterActuatorOutput_D = D,
        MelvetoWCS_BlindShutterActuatorOutput_E = E,
        MelvetoWCS_BlindShutterActuatorOutput_F = F,
        MelvetoWCS_BlindShutterActuatorOutput_G = G,
        MelvetoWCS_BlindShutterActuatorOutput_H = H,
        OutputA = 8,
        OutputB = 9,
        OutputC = 10,
        OutputD = 11,
        OutputE = 12,
        OutputF = 13,
        OutputG = 14,
        OutputH = 15
    }

    /// <summary>
    /// A to H are 0 to 7 and AH comes after them at 8; each prefixed name aliases the matching
    /// channel.
    /// </summary>
    [ComVisible(true)]
	public enum MelvetoWCS_DALIGatewayChannel
    {
        A = 0,
        B = 1,
        C = 2,
        D = 3,
        E = 4,
        F = 5,
        G = 6,
        H = 7,
        AH = 8,
        // Names used by BIG.Database callers.
        MelvetoWCS_DALIGatewayChannel_A = A,
        MelvetoWCS_DALIGatewayChannel_B = B,
        MelvetoWCS_DALIGatewayChannel_C = C,
        MelvetoWCS_DALIGatewayChannel_D = D,
        MelvetoWCS_DALIGatewayChannel_E = E,
        MelvetoWCS_DALIGatewayChannel_F = F,
        MelvetoWCS_DALIGatewayChannel_G = G,
        MelvetoWCS_DALIGatewayChannel_H = H,
        MelvetoWCS_DALIGatewayChannel_AH = AH
    }

    /// <summary>
    /// 1 to 7, then console values from 32; 8 to 31 and 33 have no member, and Dimmer aliases
    /// DALIGateway, 3.
    /// </summary>
    [ComVisible(true)]
	public enum MelvetoWCS_WidgetKind
    {
        Address = 1,
        Thermostat = 2,
        DALIGateway = 3,
        BlindShutterActuator = 4,
        // Names used by BIG.Database callers.
        Device = 5,
        Dali = 6,
        Actuator = 7,
        // The widget kinds under the names of BIG.Database's widget-table lookups.
        ShutterActuatorState = BlindShutterActuator,
        State = Address,
        // Names used by the WCS console (037), new values after the last one.
        Custom = 32,
        Dimmer = DALIGateway,
        Dimmer2Fold = 34,
        DisplayWidget = 35,
        ManualAndAutomaticMode = 36,
        MasterDeviceKindNoOID = 37,
        MasterDimmer = 38,
        MasterGroupware = 39,
        StateBoxMaster = 40,
        Temperature = 41,
        wTemperature = 42
    }

    /// <summary>
    /// 1 to 6 and Test at 9; 0, 7 and 8 have no member.
    /// </summary>
    public enum WCSStateBoxKind
    {
        DALI = 1,
        Dimmer = 2,
        // Names used by BIG.Database callers.
        DALI_CHANNEL_LIGHTS = 3,
        States_NA = 4,
        Regular = 5,
        Light = 6,
        // Names used by the WCS console (037), new values after the last one.
        Test = 9
    }

    /// <summary>
    /// None, the default 0, is also named Null; Time aliases AtTime, 1.
    /// </summary>
    [ComVisible(true)]
	public enum WeeklyPlanningResetKind
    {
        None = 0,
        AtTime = 1,
        AfterMinutes = 2,
        // Names used by the core manager (026).
        Null = None,
        Time = AtTime
    }


    /// <summary>
    /// Starts at 1; Start and Range alias Always and OnChange, and Single adds 3.
    /// </summary>
    [ComVisible(true)]
	public enum WeeklyPlanningWriteCase
    {
        Always = 1,
        OnChange = 2,
        // Names used by BIG.Database callers.
        Single = 3,
        // Names used by the core manager (026).
        Start = Always,
        Range = OnChange
    }

    /// <summary>
    /// Server is 0, the default.
    /// </summary>
    [ComVisible(true)]
	public enum WorkStationKind
    {
        Server,
        PMS,
        Client
    }

    /// <summary>
    /// Write is 0 and also named wcWrite.
    /// </summary>
    [ComVisible(true)]
	public enum WriteCase
    {
        Write = 0,
        ReadResponse = 1,
        // Name used by the PMS interface (016).
        wcWrite = Write
    }

    /// <summary>
    /// Reasons 0 to 5; CredentialsMismatch is 0, the default value.
    /// </summary>
    public enum UnthorizedAccessType
    {
        CredentialsMismatch = 0,
        WanBlock = 1,
        AuthorizationHeaderEmpty = 2,
        InvalidAccessToken = 3,
        UserExpired = 4,
        UserNotYetValid = 5
    }

    /// <summary>
    /// Implicit 0 to 4 with Virtual at 4; Unknown 99 and NotDefined 100 are separate values, the
    /// pattern the RS232 enums below share.
    /// </summary>
    [ComVisible(true)]
	public enum RS232_DeviceManufacturer
    {
        Siemens,
        WaveCom,
        DigiCom,
        Cinterion,
        Virtual,
        Unknown = 99,
        // Names used by BIG.Database callers.
        NotDefined = 100
    }

    /// <summary>
    /// Models take implicit 0 to 4; Unknown and NotDefined are 99 and 100.
    /// </summary>
    [ComVisible(true)]
	public enum RS232_DeviceModel
    {
        TC35,
        MC35,
        PocketGSM,
        BGS5T,
        Virtual,
        Unknown = 99,
        // Names used by BIG.Database callers.
        NotDefined = 100
    }
    /// <summary>
    /// Modems 0 to 2, with no Unknown member.
    /// </summary>
    [ComVisible(true)]
	public enum RS232_ModemGSMAllowed
    {
        GSM_DigicomPocketGSM,
        GSM_SiemensMC35i,
        GSM_Virtual
    }
    /// <summary>
    /// 0 to 4 are copied from System.IO.Ports.Parity, so those members convert to Parity by cast;
    /// 99 and 100 have no Parity counterpart, and casting them gives an unnamed Parity value.
    /// </summary>
    [ComVisible(true)]
	public enum RS232_Parity
    {
        None = (int)System.IO.Ports.Parity.None,
        Odd = (int)System.IO.Ports.Parity.Odd,
        Even = (int)System.IO.Ports.Parity.Even,
        Mark = (int)System.IO.Ports.Parity.Mark,
        Space = (int)System.IO.Ports.Parity.Space,
        Unknown = 99,
        // Names used by BIG.Database callers.
        NotDefined = 100
    }

    /// <summary>
    /// These numbers do not follow System.IO.Ports.Handshake, where 1 is XOnXOff and 3
    /// RequestToSendXOnXOff, so converting between the two must go by name, not by cast.
    /// </summary>
    [ComVisible(true)]
	public enum RS232_Handshake
    {
        None = 0,
        RtsCts = 1,
        RtsCtsXonXoff = 2,
        XonXoff = 3,
        Unknown = 99,
        // Names used by BIG.Database callers.
        NotDefined = 100
    }

    /// <summary>
    /// CommandAndResponseTransact takes 3 implicitly, after WolfTransactCommand 2.
    /// </summary>
    [ComVisible(true)]
	public enum RS232_CommandKind
    {
        SendCommand = 0,
        TransactCommand = 1,
        WolfTransactCommand = 2,
        CommandAndResponseTransact,
        Unknown = 99,
        // Names used by BIG.Database callers.
        NotDefined = 100
    }
    /// <summary>
    /// Single member, so every default-initialised field is Unify.
    /// </summary>
    [ComVisible(true)]
	public enum SIPExchangeKind
    {
        Unify = 0,
    }

    /// <summary>
    /// 0 on start, 1 periodically, 2 on stop, and Single_Command 3.
    /// </summary>
    [ComVisible(true)]
    public enum SQLCommand_ExecutionMode
    {
        OnServiceStart = 0,
        Periodically = 1,
        OnServiceStop = 2,
        // Names used by BIG.Database callers.
        Single_Command = 3
    }

	/// <summary>
	/// Unknown is -1 and Unify 0, so a default-initialised field reads as Unify.
	/// </summary>
	public enum PBXGatewayKind
    {
        Unknown = -1,
        Unify = 0,
        SIP = 1
    }
    /// <summary>
    /// Device is 0, the default, and cache 1.
    /// </summary>
    [ComVisible(true)]
	public enum ReadFrom
    {
        ReadFrom_Device = 0,
        ReadFrom_Cache = 1,
    }
    
    /// <summary>
    /// Lower to Greater run 0 to 4, then NotEqual 5 and In 6.
    /// </summary>
    [ComVisible(true)]
	public enum RelationalOperator
    {
        Lower = 0,
        LowerEqual = 1,
        Equal = 2,
        GreaterEqual  = 3,
        Greater = 4,
        NotEqual = 5,
        In  = 6,
    }
}

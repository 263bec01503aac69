namespace BIG.Static.Enum.BlackBox
{
    /// <summary>
    /// COM-visible. For areas 1 to 9 the hundreds part equals the Area value; for example, History
    /// 8 gives 801–805.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum Section
    {
        All = -1,

        Unknown = 0,

        Supervision_CustomInterface = 101,
        Supervision_Component = 102,
        Supervision_ListCustomInterface = 110,

        AccessControl_CustomerStaff = 201,
        AccessControl_Reservation = 202,
        AccessControl_Cards = 203,
        AccessControl_Timeslots = 204,        
        AccessControl_Actions = 205,

        GroupAddresses_ = 301,

        ScenariosAndSchedules_Scenarios = 401,
        ScenariosAndSchedules_Schedules = 402,

        LogicsAndAlarms_Logics = 501,
        LogicsAndAlarms_Alarms = 502,
        LogicsAndAlarms_CustomLogic = 503,
        LogicsAndAlarms_Macro = 504,
        LogicsAndAlarms_CustomMacro = 505,
        LogicsAndAlarms_LogicGroups = 506,

        /// <summary>
        /// Configurations runs from 601 to 623 without gaps. A new section takes 624, leaving 76
        /// values before 700.
        /// </summary>
        Configurations_Gateways = 601,
        Configurations_Topology = 602,
        Configurations_Calendars = 603,
        Configurations_DateTimePlantCode = 604,
        Configurations_CardProgrammers = 605,
        Configurations_ABBMAC2 = 606,
        Configurations_Devices = 607,
        Configurations_UnitOfMeasure = 608,
        Configurations_TreeNode = 609,
        Configurations_User = 610,
        Configurations_UserGroup = 611,
        Configurations_Workstation = 612,
        Configurations_Report = 613,
        Configurations_Charts = 614,
        Configurations_Notification = 615,
        Configurations_DataProcess = 616,
        Configurations_EmergencyLamp = 617,
        Configurations_Maintenance = 618,
        Configurations_Media = 619,
        Configurations_Payment = 620,
        Configurations_LoadControl = 621,
        Configurations_ReportHTML = 622,
        Configurations_AddressesForward = 623,

        Settings_Software = 701,
        Settings_Server = 702,

        History_Access = 801,
        History_Logic = 802,
        History_Maintenance = 803,
        History_Payment_Report = 804,
        History_Login = 805,

        Communications_ = 901,

        /// <summary>
        /// PMS_ uses 902 although Area.PMS is 10, and 1001 onward belongs to Accesses, so sections
        /// after 9 do not follow the area number.
        /// </summary>
        PMS_ = 902,

        /// <summary>
        /// Room and access kinds take one value each, 1001–1013. Later entries start at fresh
        /// hundreds: 1101, 1201, 1301, 1401 and 1501.
        /// </summary>
        Accesses_Room = 1001,
        Accesses_Suite = 1002,
        Accesses_JuniorSuite = 1003,
        Accesses_SingleRoom = 1004,
        Accesses_DoubleRoom = 1005,
        Accesses_TripleRoom = 1006,
        Accesses_FamilyRoom = 1007,
        Accesses_Dormitory = 1008,
        Accesses_Common = 1009,
        Accesses_ElevatorFloor = 1010,
        Accesses_Cabinets = 1011,
        Accesses_SkiDeposits = 1012,
        Accesses_ExternalAccess = 1013,

        QRCodes = 1101,
        WeeklyPlanning = 1201,
        Report_Payment_Generation = 1301,
        
        ScanGo = 1401,

        SmartComponent = 1501,
    }
}

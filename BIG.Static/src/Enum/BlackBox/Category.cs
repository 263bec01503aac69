namespace BIG.Static.Enum.BlackBox
{
    /// <summary>
    /// COM-visible like the other log enums. From Supervision to History, a category's thousands
    /// digit is its Area value; for example, Configurations 6 gives 6001 onward.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum Category
    {
        All = -1,

        Unknown = 0,

        //1001-1499: tutto ciò che riguarda l'area Supervision, sezione Components
        Supervision_Component_Component = 1001,
        Supervision_Component_Property = 1002,
        Supervision_Component_ShapeLayout = 1003,
        Supervision_Component_ChartSerie = 1004,
        Supervision_Component_StateImage = 1005,
        Supervision_Component_Image = 1006,


        //1500-1999: tutto ciò che riguarda l'area Supervision, sezione CustomInterface
        Supervision_CustomInterface_CustomInterface = 1500,
        Supervision_CustomInterface_Folder = 1501,

        //2001-2499: tutto ciò che riguarda l'area AccessControl, sezione CustomerStaff
        AccessControl_CustomerStaff_Customer = 2001,
        AccessControl_CustomerStaff_Staff = 2002,

        //tutto ciò che riguarda l'area AccessControl, sezione Cards e Reservations
        AccessControl_Cards_Card = 2003,
        AccessControl_Cards_Accesses = 2004,
        AccessControl_Cards_POSHistory = 2005,

        //3001-3999: tutto ciò che riguarda l'area GroupAddresses
        GroupAddresses_ = 3001,

        //4001-4499: tutto ciò che riguarda l'area ScenariosAndSchedules
        ScenariosAndSchedules_ = 4001,

        //5001-5499: tutto ciò che riguarda l'area LogicsAndAlarms
        LogicsAndAlarms_ = 5001,

        //6001-6050: tutto ciò che riguarda l'area Configurations, sezione Calendars
        Configurations_Calendars_Calendars = 6001,
        Configurations_Calendars_Series = 6002,

        //6051-6100: tutto ciò che riguarda l'area Configurations, sezione Devices
        Configurations_Devices_Devices = 6051,
        Configurations_Devices_DeviceKinds = 6052,
        Configurations_Device_KnowDevice = 6053,

        //6101-6150: tutto ciò che riguarda l'area Configurations, sezione Topology
        Configurations_Topology_Area = 6101,
        Configurations_Topology_Environment = 6102,
        Configurations_Topology_EnvironmentRelations = 6103,

        //6151-6200: tutto ciò che riguarda l'area Configurations, sezione Gateways
        Configurations_Gateways_KNX = 6151,
        Configurations_Gateways_Modbus = 6152,
        Configurations_Gateways_Keypad = 6153,
        Configurations_Gateways_calraViaMyHome = 6154,
        Configurations_Gateways_CardProgrammer = 6155,
        Configurations_Gateways_GSM = 6156,
        Configurations_Gateways_Master = 6157,
        Configurations_Gateways_SIP = 6158,
        Configurations_Gateways_Clinos = 6159,
        Configurations_Gateways_Crestron = 6160,
        Configurations_Gateways_MBus = 6161,
        Configurations_Gateways_Settings = 6162,
        Configurations_Gateways_SaflokSystem6000 = 6163,
        Configurations_Gateways_SaltoIS = 6164,
        Configurations_Gateways_InnoEdgePlate = 6165,
        Configurations_Gateways_Relations = 6166,
        Configurations_Gateways_Telegram = 6167,
        Configurations_Gateways_AssaAbloy = 6168,
        Configurations_Gateways_Salto = 6169,

        //6201-6250: tutto ciò che riguarda l'area Configurations, sezione ABBMAC2
        Configurations_ABBMAC2_Group = 6201,
        Configurations_ABBMAC2_PlantCode = 6202,
        Configurations_ABBMAC2_DeviceRelation = 6203,

        //6251-6300: tutto ciò che riguarda l'area Configurations, sezione Charts
        Configurations_Charts_ = 6251,
        Configurations_Charts_Series = 6252,
        Configurations_Charts_Settings = 6253,
        Configurations_Charts_Series_Settings = 6254,

        //6301-6350: tutto ciò che riguarda l'area Configurations, sezione Report
        Configurations_Report_XLSX = 6301,

        //6401-6450: tutto ciò che riguarda l'area Configurations, sezione EmergencyLamp
        Configurations_EmergencyLamp_EmergencyLamp = 6401,
        Configurations_EmergencyLamp_Group = 6402,
        Configurations_EmergencyLamp_Report = 6403,

        //tutto ciò che riguarda l'area Configurations, sezioni Users e User Groups
        Configurations_User_Permission = 6501,

        //tutto ciò che riguarda l'area Configurations, sezione LoadControl
        Configurations_LoadControl_Group = 6502,
        Configurations_LoadControl_Control = 6503,

        //tutto ciò che riguarda l'area Configurations, sezione AddressesForward
        Configurations_Addresses_Forward = 6504,              

        //7001-7499: tutto ciò che riguarda l'area Settings
        Settings_Software_CurrentUser = 7001,
        Settings_Software_General = 7002,
        Settings_Software_Database = 7003,
        Settings_Software_MasterGateway = 7004,
        Settings_Software_Log = 7005,        

        //8001-8999: tutto ciò che riguarda l'area History
        History_ = 8001,

        //9001-9499: tutto ciò che riguarda l'area SmartComponent
        SmartComponent_Component = 9001,
        SmartComponent_Property = 9002,
        // Names used by BIG.Database callers.
        Unknow = 9003,
        AssaAbloyEventRegister = 9004,
        AssaAbloyEventEnv = 9005,
        Device = 9006,
        BIG_CAT_DBADMIN = 9007,
        BIG_CAT_NONE = 9008,
        NONE = 9009,
        Ads = 9010,
        Templates_Database_BIGTableClass = 9011,
        NotSet = 9012,
        BlackBoxCategoryNull = 9013,
        ENDirigo = 9014,
        AddressForwarding = 9015,
        Database = 9016,
        BACNET = 9017,
        DB_BACNET = 9018,
        BIG_CALENDARS = 9019,
        CardEdit_CardAreaUpdate = 9020,
        Card = 9021,
        BC_CARDS = 9022,
        AdministrationModuleCardPOSHistory = 9023,
        DATA_EXTRACTION_CONFIG_CHART = 9024,
        DATA_EXTRACTION_CONFIG_CHART_SERIE = 9025,
        NotUsed = 9026,
        MasterData = 9027,
        Light = 9028,
        Modifica = 9029,
        CUSTOM_INTERFACE_COMPONENT_SHAPE_LAYOUT = 9030,
        CONFIGURATION = 9031,
        ControlDB = 9032,
        ControlGroupDB = 9033,
        CONFIGURATION_BLOCKS_CUSTOM_INTERFACE_FOLDER = 9034,
        UNDEFINED = 9035,
        HANDLING_XLSX = 9036,
        CustomsXLSXDB = 9037,
        None = NONE,
        CalendarsSeries = 9038,
        FailedBusOperation = 9039,
        UNKNOWN = Unknown,
        OUTPUTS_ACTIONS = 9040,
        Floor_Edit = 9041,
        EmergencyLampsEmergencyLampsGroupsDB = 9042,
        EMERGENCY_LAMPS_GROUPS = 9043,
        EMERGENCY_LAMPS_REPORTS = 9044,
        EmergencyLampsReportsDetailsDB = 9045,
        BlackBoxCategoryDatabaseChange = 9046,
        EnvironmentArea = 9047,
        CATEGORY_DEVICES_ENVIRONMENTS = 9048,
        BIG_CONNECTOR_ELECTRICALMETER = 9049,
        BIG_CONNECTOR_ZWAVE = 9050,
        BIG_CONNECTOR_RELAY = 9051,
        BIG_SIMULATOR = 9052,
        BIG_RASPBERRY_THERMOMETERHYGROMETER = 9053,
        BIG_BEABLOO = 9054,
        BIG_TAIXON = 9055,
        BIG_CONNECTOR_MODBUS = 9056,
        BIGSERVER_LOGIC_CLIENT = 9057,
        BIG_CONNECTOR_KNX = 9058,
        BIG_CONNECTOR_ENERGYMONITOR = 9059,
        BIG_CONNECTOR_RGB = 9060,
        BIG_CONNECTOR_SMARTSTART = 9061,
        SETTING = 9062,
        FINALGATEWAY = 9063,
        MULTIMEDIA_IMAGES = 9064,
        User___General_Data = 9065,
        UpdateDB = 9066,
        ADMIN = 9067,
        NOT_SPECIFIED = 9068,
        _Undefined = UNDEFINED,
        Undef = 9069,
        Category_0 = 9070,
        BackEnd = 9071,
        BL_LABEL = 9072,
        ANA_DEVICES = 9073,
        BL_MAC_PLANT_CODE = 9074,
        WMSMACPlantCodesDevices = 9075,
        DATA = 9076,
        General = 9077,
        Charts_Folder = 9078,
        Charts_Setting = 9079,
        Charts_Serie_Setting = 9080,
        bctNone = 9081,
        NOT_APPLICABLE = 9082,
        Undefined = UNDEFINED,
        MelvetoDevices = 9083,
        ModbusMemoryAddressDB = 9084,
        bxcALL = 9085,
        CATEGORY_UNKNOWN = Unknown,
        MasterMode = 9086,
        UNCATEGORIZED = 9087,
        HtmlReportModule = 9088,
        NoCategory = 9089,
        Black_Category_BIG_DATABASE_SMART_COMPONENTS = 9090,
        Black_Category_BIG_DATABASE_SMART_COMPONENTS_PROPERTIES = 9091,
        BIG_OTHERS = 9092,
        txpNotSet = 9093,
        DICTIONARY_DB = 9094,
        Manual = 9095,
        USERS = 9096,
        undefined = UNDEFINED,
        Authentication___User_Login_And_Logout = 9097,
        READER = 9098,
        BC_NONE = 9099,
        NA = 9100
    }
}

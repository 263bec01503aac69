/*
 * Declares COM-visible enumerations for card kinds, states, types and write results, chart
 * settings and cleaning bus actions, each a set of named integers carrying many aliases. A member
 * assigned from another member, or given the same literal, shares its number, so several names can
 * stand for one value. Extra name sets start at fixed numbers such as 99, 100, 192 or 2701, so
 * they do not shift the earlier implicit values. Because ToString on a shared value may return any
 * of its names, code should compare values rather than names.
 */
namespace BIG.Static.Enum
{
    using System.Runtime.InteropServices;
    /// <summary>
    /// ComVisible exposes the enum to COM clients as integer constants, so Grey to Yellow are 0 to
    /// 4 and reordering them changes what those clients receive.
    /// </summary>
    [ComVisible(true)]
    public enum CardImageColor
    {
        Grey,
        Red,
        White,
        Green,
        Yellow
    }
    [ComVisible(true)]
    public enum CardKind
    {
        RealCard,
        // Name used by the PMS interface (022).
        Physical = RealCard,
        /// <summary>
        /// Implicit values continue from the previous member even when it is an alias, so
        /// PhoneNumber is Physical plus 1, which is 1, then Plate is 2 and so on up to User at 8.
        /// </summary>
        PhoneNumber,
        Plate,
        GroupCard,
        QRCode,
        Face,
        VirtualKeypadCode,
        Mail,
        User,
        /// <summary>
        /// Unknown is fixed at 99, clear of the implicit 0 to 8; NotDefined below aliases it.
        /// </summary>
        Unknown = 99,
        // Names used by BIG.Database callers.
        Phone = 100,
        /// <summary>
        /// Phone (100) above and Device here belong to a separate 100+ block; Phone is not
        /// PhoneNumber or PHONE_NUMBER, which are both 1.
        /// </summary>
        Device = 101,
        Card = 102,
        BADGE = 103,
        PaperClip = 104,
        Card_NumGestore = 105,
        Key = 106,
        GuestKey = 107,
        Numeric = 108,
        Alphanumeric = 109,
        BarCode = 110,
        Mobile = 111,
        PHONE_NUMBER = PhoneNumber,
        // Names used by BIG.Database callers.
        MEMBER_CARD = 112,
        // Names used by BIG.Database callers.
        CardNumberBase = 113,
        VC2 = 114,
        // Names used by the core manager (026).
        ID = 115,
        // Names used by the PMS interface (022).
        Keycard = 116,
        Mifare_Desfire = 117,
        Key433MHz = 118,
        Key433MHz_Windows = 119,
        KeyCardCES_CED = 120,
        ReceptionPreauthorization = 121,
        // Names used by the access manager (027).
        CardGeneric = RealCard,
        // Names used by the access manager and its PMS interfaces (027).
        ApplicationUser = User,
        // Names used by the access manager and its PMS interfaces (027).
        CarPlate = Plate,
        /// <summary>
        /// CardMultiAccess shares 1 with PhoneNumber, and CardPhone shares 2 with Plate and
        /// CarPlate, so a value of 2 may print as any of those names.
        /// </summary>
        CardMultiAccess = PhoneNumber,
        CardPhone = Plate,
        NotDefined = Unknown,
        Username = User,
        /// <summary>
        /// Username and user both equal User (8), and card equals RealCard (0), so these spellings
        /// all resolve to the same numbers.
        /// </summary>
        user = User,
        /// <summary>
        /// VirtualDevice is Device (101), not a new value.
        /// </summary>
        VirtualDevice = Device,
        card = RealCard
    }
    [ComVisible(true)]
    public enum CardState
    {
        /// <summary>
        /// NotRegistered to BlockedRegistered are 0 to 3; AllowedToWrite and PendindDeletion below
        /// alias Registered (1) and BlockedNotRegistered (2).
        /// </summary>
        NotRegistered,
        Registered,
        BlockedNotRegistered,
        BlockedRegistered,
        Unknown = 99,
        // Names used by BIG.Database callers.
        Valid = 100,
        Validated = 101,
        Created = 102,
        Locked = 103,
        Blocked = 104,
        Activated = 105,
        StateDisableAccessControl = 106,
        StateEnabled = 107,
        StateDisable = 108,
        StateDisableAllSystem = 109,
        Cancelled = 110,
        ConstantlyInactived = 111,
        Deleted = 112,
        INSERTED_NOT_WRITTEN = 113,
        NOT_INSERTED_NOT_WRITTEN = 114,
        INSERTED_WRITTEN = 115,
        NOT_INSERTED_WRITTEN = 116,
        LOCKED_BY_DIARY = 117,
        /// <summary>
        /// LOCKED and REGISTERED alias 103 and 1 rather than adding values; the next new number is
        /// NOTDEFINED at 118.
        /// </summary>
        LOCKED = Locked,
        REGISTERED = Registered,
        NOTDEFINED = 118,
        RECYCLED = 119,
        VALIDITY_LOCKED = 120,
        PENDING = 121,
        PENDING_ACTIVE = 122,
        VALIDITY_DUE = 123,
        Reserved = 124,
        Checkout = 125,
        NotValid = 126,
        // Names used by the PMS interface (022).
        OK = Valid,
        /// <summary>
        /// OK aliases Valid (100); NotWritten, programmed and bidirectional then take the new
        /// numbers 127 to 129.
        /// </summary>
        NotWritten = 127,
        // Names used by the PMS interface (016): a card just created, a card written by the card
        // programmer, a card read back, a card with no valid state.
        created = Created,
        programmed = 128,
        bidirectional = 129,
        /// <summary>
        /// Invalid is NotValid (126), so both names mean the same state.
        /// </summary>
        Invalid = NotValid,
        // Names used by the access manager and its PMS interfaces (027).
        AllowedToWrite = Registered,
        PendindDeletion = BlockedNotRegistered,
        // Names used by the WCS console (037), new values after the last one.
        ACTIVE = 192,
        AccessBlock = 193,
        /// <summary>
        /// Active (194) differs from ACTIVE (192) only by case, so text parsed without case
        /// sensitivity cannot reliably pick one.
        /// </summary>
        Active = 194,
        C_NOT_READ_BLACKLIST = 195,
        C_READ_BLACKLIST_NOT_RELEASED = 196,
        C_READ_BLACKLIST_REALEASED = 197,
        CardStateBooked = 198,
        CardStateCancelled = 199,
        Damaged = 200,
        Disabled = 201,
        DisabledTemporarily = 202,
        Empty = 203,
        Inactivated = 204,
        Inactive = 205,
        Initialized = 206,
        JustRemoved = 207,
        Lost = 208,
        NewTOWrite = 209,
        NotInitialized = 210,
        Present = 211,
        READY = 212,
        Replaced = 213,
        Shortfall = 214,
        Unactivated = 215,
        UpdateNeeded = 216,
        Updated = 217,
        Written = 218,
        WrittenWithErrors = 219,
        official = 220,
        old = 221,
        oldBlocked = 222
    }
    [ComVisible(true)]
    public enum CardType
    {
        /// <summary>
        /// Guest is 0, so a default CardType is Guest, and several alias names below also resolve
        /// to 0.
        /// </summary>
        Guest = 0,
        Service = 1,
        /// <summary>
        /// The prefixed names on 1 to 4 reuse the literal numbers of Service, Maintenance,
        /// Installer and Security, so a number alone does not say which naming was meant.
        /// </summary>
        SaflokSystem6000_Guest = 1,
        SaltoIS_Guest = 1,
        Maintenance = 2,
        SaflokSystem6000_Connector = 2,
        SaltoIS_Staff = 2,
        Installer = 3,
        SaflokSystem6000_MultiConnector = 3,
        SaltoIS_Special = 3,
        Security = 4,
        SaflokSystem6000_LimitedUse = 4,
        Assistance = 5,
        Administrator = 6,
        Phone = 7,
        /// <summary>
        /// The Master_ block runs without gaps from 20 to 65 while mixing hex and decimal literals,
        /// e.g. 30 then 0x1f (31), 40 then 0x29 (41), 50 then 0x33 (51).
        /// </summary>
        Master_UnconditionalOpen = 20,
        Master_WhiteListAdd = 21,
        Master_WhiteListDelete = 22,
        Master_WhiteListReset = 23,
        Master_BlackListAdd = 24,
        Master_BlackListDelete = 25,
        Master_BlackListReset = 26,
        Master_AccessStrategyWhiteList = 27,
        Master_AccessStrategyBlackList = 28,
        Master_AccessStrategyCentralized = 29,
        Master_NotificationMethodSpontaneousEmission = 30,
        Master_NotificationMethodPolling = 0x1f,
        Master_PlantCodeAdd = 0x20,
        Master_PlantCodeDelete = 0x21,
        Master_PlantCodeReset = 0x22,
        Master_EnableTimeSlots = 0x23,
        Master_DisableTimeSlots = 0x24,
        Master_PriceProfileAdd = 0x25,
        Master_PriceProfileDelete = 0x26,
        Master_PriceProfileReset = 0x27,
        Master_EnablePOS = 40,
        Master_DisablePOS = 0x29,
        Master_EnablePBI = 0x2a,
        Master_DisablePBI = 0x2b,
        Master_AccessStrategyNoTag = 0x2c,
        Master_DeviceReset = 0x2d,
        Master_ReportRoomClening = 0x2e,
        Master_ReportReceptionMessage = 0x2f,
        Master_ReportMiniBarLed = 0x30,
        Master_TimeSlotsReset = 0x31,
        Master_EnableMAC = 50,
        Master_DisableMAC = 0x33,
        Master_TurnOffRedLed = 0x34,
        Master_AssociateRelayAToCustomerGroup = 0x35,
        Master_AssociateRelayAToServiceGroup = 0x36,
        Master_AssociateRelayBToCustomerGroup = 0x37,
        Master_AssociateRelayBToServiceGroup = 0x38,
        Master_DeleteRelayAAssociation = 0x39,
        Master_DeleteRelayBAssociation = 0x3a,
        Master_RoomClean = 0x3b,
        Master_MiniBarEmpty = 60,
        Master_MiniBarFull = 0x3d,
        Master_MaintenanceRequest = 0x3e,
        Master_MaintenanceRequestUndo = 0x3f,
        Master_RoomNotUsable = 0x40,
        Master_RoomUsable = 0x41,
        /// <summary>
        /// NoType is 99; ctUnknown below aliases it, but UNKNOWN is a separate 168.
        /// </summary>
        NoType = 99,
        // Names used by BIG.Database callers.
        Card = 100,
        Card_Lift_UserInStandard = 101,
        Card_Lift_UserInSilenzioso = 102,
        Lift_UserInLifoInStandard = 103,
        Card_Lift_UserInLifoInSilenzioso = 104,
        Card_Lift_Custom = 105,
        MotherCard = 106,
        ctTechnician = 107,
        CATERING_ALL = 108,
        CATERING_ALL_1_5 = 109,
        CATERING_2_3_4_5 = 110,
        CATERING_3_4_5 = 111,
        CATERING_4_5 = 112,
        CATERING_6_7_8_9_10 = 113,
        CATERING_7_8_9_10 = 114,
        CATERING_8_9_10 = 115,
        CATERING_9_10 = 116,
        CATERING_1_2_3_4_5_6 = 117,
        CATERING_ALL_1_10 = 118,
        CATERING_ALL_1_20 = 119,
        CATERING_ALL_1_30 = 120,
        CATERING_11 = 121,
        CATERING_12 = 122,
        CATERING_13 = 123,
        CATERING_11_12_13 = 124,
        CATERING_11_12_13_14_15 = 125,
        CATERING_11_12_13_14_15_16_17 = 126,
        CATERING_11_12_13_14_15_16 = 127,
        CATERING_14_15_16_17 = 128,
        CATERING_19_20_21 = 129,
        CATERING_19_20 = 130,
        CATERING_16_17_19_20 = 131,
        CATERING_18_19_20_21 = 132,
        CATERING_12_13_14_15_16_17 = 133,
        CATERING_21_22_23_24_25 = 134,
        CATERING_21_22_23_24 = 135,
        CATERING_22 = 136,
        COURIER = 137,
        TECHNICAL = 138,
        ROOM = 139,
        /// <summary>
        /// SERVICE, MAINTENANCE, INSTALLER, SECURITY and ASSISTANCE alias the values 1 to 5 above,
        /// not new numbers in the 100+ range around them.
        /// </summary>
        SERVICE = Service,
        CATERING = 140,
        CATERING_1 = 141,
        CATERING_2 = 142,
        CATERING_3 = 143,
        CATERING_4 = 144,
        CATERING_5 = 145,
        CATERING_6 = 146,
        CATERING_7 = 147,
        CATERING_8 = 148,
        CATERING_9 = 149,
        CATERING_10 = 150,
        /// <summary>
        /// CATERING_1_2 is 169, one past UNKNOWN (168), while its neighbours take 141 to 153, so
        /// names in this block are not in number order.
        /// </summary>
        CATERING_1_2 = 169,
        CATERING_1_2_3 = 151,
        CATERING_1_2_3_4 = 152,
        CATERING_1_2_3_4_5 = 153,
        MAINTENANCE = Maintenance,
        INSTALLER = Installer,
        SECURITY = Security,
        ASSISTANCE = Assistance,
        PROGRAMMING = 154,
        Reader = 155,
        QR = 156,
        ctHotelMaster = 157,
        Passpartout = 158,
        MifareDESfire = 159,
        DUTY = 160,
        SYSTEM_OPERATOR = 161,
        CUSTODIAN = 162,
        COMPANY_OPERATOR = 163,
        COMMON = 164,
        INVESTOR = 165,
        BY_BEDROOM = 166,
        GuestCardStandard = 167,
        UNKNOWN = 168,
        // Names used by the PMS interface (022).
        ctGuest = Guest,
        /// <summary>
        /// ctGuest and Normal alias Guest (0), and ctUnknown aliases NoType (99).
        /// </summary>
        ctUnknown = NoType,
        Normal = Guest,
        // Name used by the PMS interface (016).
        guest = Guest,
        // Names used by the access manager and its PMS interfaces (027).
        EnvironmentCard = Guest,
        /// <summary>
        /// EnvironmentCard through Customer all equal Guest (0), Staff equals Service (1), and
        /// ctAll equals ctHotelMaster (157).
        /// </summary>
        BIGCard = Guest,
        BIGHotelKeyCard = Guest,
        Customer = Guest,
        Staff = Service,
        ctAll = ctHotelMaster,
        /// <summary>
        /// This holder block uses 2701 to 2706, far above the 100+ range, so it cannot collide with
        /// it.
        /// </summary>
        MELVETOCardStandAloneHolder1 = 2701,
        MELVETOCardStandAloneHolder2 = 2702,
        MELVETOCardStandAloneHolder3 = 2703,
        MELVETOCardStandAloneHolder4 = 2704,
        MELVETOCardStandAloneHolder5 = 2705,
        MELVETOStandAloneHolderVirtualKey = 2706,
        // Names used by the WCS console (037), new values after the last one.
        Duplicated = 2715,
        /// <summary>
        /// Duplicated to ctCUSTOMER take 2715 to 2718, leaving 2707 to 2714 unnamed.
        /// </summary>
        Generic = 2716,
        Mifare = 2717,
        ctCUSTOMER = 2718
    }
    [ComVisible(true)]
    public enum CardTypeRanges
    {
        ABBMACTypes,
        eElectronTypes,
        MelvetoWCPTypes,
        SaflokSystem6000,
        SaltoIS,
        CISA
    }
    [ComVisible(true)]
    public enum CardWriteResult
    {
        /// <summary>
        /// Success is 0, so a default result reads as success; the error codes run from 1 up to
        /// Timeout at 15, with Exception fixed at 99.
        /// </summary>
        Success,
        DeviceNotConnected,
        CardNotInserted,
        AuthorizationFailed,
        MoreThanOnePlantCode,
        ManufacturerSystemNotCompatible,
        CardWithIDNotFound,
        TooManyCommonArea,
        PassNumberNotDefinedForCommonAccess,
        SaflokIDNotDefined,
        PlantCodeNotDefined,
        InvalidTimeSlotGroup,
        MACNotFound,
        CardIsVirgin,
        NoDataToWrite,
        Timeout,
        Exception = 99,
        // Names used by BIG.Database callers.
        cwOK = 100,
        /// <summary>
        /// The cw codes 100 to 110 are separate values, not aliases, so a test against Success does
        /// not match cwOK (100).
        /// </summary>
        cwErrorUnknown = 101,
        cwErrorIncompatibleCardProgrammerManufacturerSystem = 102,
        cwErrorCardNotFound = 103,
        cwErrorCISADataNotValid = 104,
        cwErrorCardProgrammerDisconnected = 105,
        cwErrorGeneric = 106,
        cwErrorCardProgrammerNoCardDetected = 107,
        cwErrorMACWriteCommandFailed = 108,
        cwErrorReadCardValueFailed = 109,
        cwErrorMoreThanOnePlantCodeFound = 110,
        // Names used by the FIAS client (027).
        DONE = Success,
        /// <summary>
        /// The upper-case names are aliases only; DONE is Success (0), and MORE_THAT_ONE_PLANT_CODE
        /// equals MoreThanOnePlantCode (4).
        /// </summary>
        DEVICE_NOT_CONNECTED = DeviceNotConnected,
        NO_CARD = CardNotInserted,
        AUTH_FAILED = AuthorizationFailed,
        MORE_THAT_ONE_PLANT_CODE = MoreThanOnePlantCode,
        MANUFACTURER_WRONG = ManufacturerSystemNotCompatible,
        VIRGIN_CARD = CardIsVirgin,
        EXCEPTION = Exception,
        // Names used by the access manager and its PMS interfaces (027).
        NoCard = CardNotInserted,
        AuthFailed = AuthorizationFailed,
        WrongManufacturer = ManufacturerSystemNotCompatible,
        /// <summary>
        /// TimeOut and Timeout differ only by case and share 15.
        /// </summary>
        TimeOut = Timeout
    }
    [ComVisible(true)]
    public enum ChartAxisKind
    {
        Integer,
        Float,
        Date,
        Time,
        DateTime
    }
    [ComVisible(true)]
    public enum ChartLegendPosition
    {
        Left,
        Right,
        Top,
        Bottom
    }
    [ComVisible(true)]
    public enum ChartSerieKind
    {
        Line,
        Bar,
        Area,
        Pie
    }
    [ComVisible(true)]
    public enum ChartSeriePointStyle
    {
        Square,
        Circle,
        TriangleUp,
        TriangleDown,
        Plus,
        X,
        Star,
        Diamond,
        Dot,
        /// <summary>
        /// Square to Dot are 0 to 8, TriangleLeft jumps to 10, and Donut to 14, so 9 and 13 have no
        /// name and ArrowRight is 15.
        /// </summary>
        TriangleLeft = 10,
        TriangleRight,
        Hexagon,
        Donut = 14,
        ArrowRight,
        // Names used by BIG.Database callers.
        E = 16
    }
    [ComVisible(true)]
    public enum ChartXAxis
    {
        Bottom,
        Top
    }
    [ComVisible(true)]
    public enum ChartYAxis
    {
        Left,
        Right
    }
    [ComVisible(true)]
    public enum CleanBusAction
    {
        /// <summary>
        /// Unknown is 0, so an unset action is Unknown; implicit values give ZeroOK 1 through
        /// AlwaysOK 5 before the explicit 6 to 13.
        /// </summary>
        Unknown,
        ZeroOK,
        OneOK,
        ZeroOK_OneNotOK,
        ZeroNotOK_OneOK,
        AlwaysOK,
        // Names used by BIG.Database callers.
        AssignAddressOn = 6,
        AssignAddressOff = 7,
        NONE = 8,
        // Names used by the core manager (026).
        None = NONE,
        /// <summary>
        /// None aliases NONE (8), so both spellings mean the same value.
        /// </summary>
        AlwaysDirty0 = 9,
        AlwaysClean01 = 10,
        AlarmDirty1ClearAfterTS = 11,
        AlarmClearDirty01 = 12,
        Both = 13
    }
    [ComVisible(true)]
    public enum CleanFrigobarBusAction
    {
        Unknown,
        ZeroOK,
        OneOK,
        ZeroOK_OneNotOK,
        ZeroNotOK_OneOK,
        AlwaysOK,
        // Names used by BIG.Database callers.
        AssignAddressOn = 6,
        AssignAddressOff = 7,
        NONE = 8,
        // Names used by the core manager (026).
        None = NONE,
        /// <summary>
        /// Numbering mirrors CleanBusAction value for value, so 0 to 13 line up between the two
        /// enums, yet converting one to the other still needs a cast.
        /// </summary>
        AlwaysDataNotEqualValue0 = 9,
        AlwaysDataEqualValue01 = 10,
        AlarmDataEqualValueThenDataNotEqualValueAfterTS = 11,
        AlarmDataNotEqualValueThenDataEqualValueAfterTS = 12,
        Both = 13
    }
    [ComVisible(true)]
    public enum CleanFrigobarOption
    {
        /// <summary>
        /// None (0) and No (2) are distinct values; OnlyIfRoomIsNotOccupied below aliases
        /// CheckServicePresence (1).
        /// </summary>
        None,
        CheckServicePresence,
        // Names used by BIG.Database callers.
        No = 2,
        // Names used by the core manager (026).
        OnlyIfRoomIsNotOccupied = CheckServicePresence
    }
    [ComVisible(true)]
    public enum CleanOption
    {
        /// <summary>
        /// Numbers match CleanFrigobarOption: None 0, CheckServicePresence and its alias 1, No 2.
        /// </summary>
        None,
        CheckServicePresence,
        // Names used by BIG.Database callers.
        No = 2,
        // Names used by the core manager (026).
        OnlyIfRoomIsNotOccupied = CheckServicePresence
    }
}

namespace BIG.Static.Enum
{
    using System.Runtime.InteropServices;
    /// <summary>
    /// Exposed to COM with implicit values, so COM clients see position numbers; inserting or
    /// reordering members changes them.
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
        PhoneNumber,
        Plate,
        GroupCard,
        QRCode,
        Face,
        VirtualKeypadCode,
        Mail,
        User,
        /// <summary>
        /// Unknown is fixed at 99, so adding kinds after User does not shift it.
        /// </summary>
        Unknown = 99
    }
    [ComVisible(true)]
    public enum CardState
    {
        NotRegistered,
        Registered,
        BlockedNotRegistered,
        BlockedRegistered,
        Unknown = 99
    }
    /// <summary>
    /// Aliases share values: Service, SaflokSystem6000_Guest and SaltoIS_Guest are all 1, so
    /// ToString returns only one of those names and a switch can list only one of them.
    /// </summary>
    [ComVisible(true)]
    public enum CardType
    {
        Guest = 0,
        Service = 1,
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
        /// Master codes run without gaps from 20 to 0x41 (65); hex and decimal literals are mixed,
        /// e.g. 0x1f is 31 right after 30, and 40 is 0x28.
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
        /// NoType is 99, above the last master code 0x41, leaving 66 to 98 free for new codes.
        /// </summary>
        NoType = 99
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
        Exception = 99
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
        /// Values skip 9 and 13: Dot is 8, TriangleLeft 10, Hexagon 12, Donut 14, ArrowRight 15, so
        /// a style cannot be found by counting members.
        /// </summary>
        TriangleLeft = 10,
        TriangleRight,
        Hexagon,
        Donut = 14,
        ArrowRight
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
        Unknown,
        ZeroOK,
        OneOK,
        ZeroOK_OneNotOK,
        ZeroNotOK_OneOK,
        AlwaysOK
    }
    /// <summary>
    /// Same members in the same order as CleanBusAction, so a plain cast between the two keeps the
    /// meaning; the same holds for CleanFrigobarOption and CleanOption.
    /// </summary>
    [ComVisible(true)]
    public enum CleanFrigobarBusAction
    {
        Unknown,
        ZeroOK,
        OneOK,
        ZeroOK_OneNotOK,
        ZeroNotOK_OneOK,
        AlwaysOK
    }
    [ComVisible(true)]
    public enum CleanFrigobarOption
    {
        None,
        CheckServicePresence
    }
    [ComVisible(true)]
    public enum CleanOption
    {
        None,
        CheckServicePresence
    }
}

using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum EnvironmentBackGroundState
    {
        NoBooking = 0,
        CheckIn = 1,
        Maintenance = 2,
        Alarm = 3
    }

    [ComVisible(true)]
    public enum EnvironmentCategory
    {
        Undefined = 0,
        Room = 1,
        Suite = 2,
        JuniorSuite = 3,
        SingleRoom = 4,
        DoubleRoom = 5,
        TripleRoom = 6,
        FamilyRoom = 7,
        Dormitory = 8,
        Common = 9,
        ElevatorFloor = 10,
        Cabinets = 11,
        SkiDeposits = 12,
        ExternalAccess = 13,
        Apartament = 14,
        Floor = 15,
        Garage = 16
    }

    [ComVisible(true)]
    public enum EnvironmentDeviceLockedState
    {
        NotLocked = 0,
        PartiallyLocked = 1,
        Locked = 2,
        // Names used by BIG.Database callers.
        All = 3,
        None = 4,
        Some = 5,
        Total = 6,
        Partial = 7,
        AllDevicesLocked = 8,
        AllDevicesUnlocked = 9,
        OneOrMoreDevicesLocked = 10,
        AllLocked = 11,
        AllUnlocked = 12,
        UNLOCKED = 13,
        LOCKED = Locked,
        HALF_LOCKED = 14,
        NoDeviceLocked = 15,
        DevicesLocked = 16,
        SomeDevicesLocked = 17
    }

    /// <summary>
    /// Numbering starts at 1, so 0 names no icon state.
    /// </summary>
    [ComVisible(true)]
    public enum EnvironmentIconState
    {
        Ready = 1,
        NotReady = 2,
        Occupied = 3,
        Maintenance = 4,
        // Names used by BIG.Database callers.
        UndefinedStatus = 5
    }

    /// <summary>
    /// Numbering starts at 1, so 0 names no state.
    /// </summary>
    [ComVisible(true)]
    public enum EnvironmentState
    {
        Dirty = 1,
        Clean = 2,
        Maintenance = 3,
        Blocked = 4,
        Ok = 5,
        // Names used by BIG.Database callers.
        Occupied = 6,
        ConfortHotel = 7,
        Reserved = 8,
        Inspected = 9,
        Missing = 10,
        Configured = 11
    }

    /// <summary>
    /// Values jump: the CISA entries are 10 and 11, MasterZone is 90 and Unknown is 99. Invisible =
    /// 0 is the default.
    /// </summary>
    [ComVisible(true)]
    public enum EnvironmentType
    {
        Invisible = 0,
        TechnicalArea = 1,
        CommonArea = 2,
        Room = 3,
        Customized = 4,
        Suite = 5,
        CISAZone = 10,
        CISACategory = 11,
        MasterZone = 90,
        Unknown = 99,
        // Names used by BIG.Database callers.
        CISA = 100,
        SyncCustom = 101,
        VirtualHome = 102,
        etBuilding = 103,
        etElevator = 104,
        etRoom = 105,
        doors = 106,
        parking = 107,
        room = Room,
        gym = 108,
        Common = 109,
        CAT_GARDEN = 110,
        ENV_STAIRCASE = 111,
        DAL_ONBOARD = 112,
        CATEGORY = 113,
        SelfCheckin = 114,
        ClosedRoom = 115,
        Uncontrolled = 116,
        SUITE = Suite,
        AREA_INFOPOINT = 117,
        AREA_WELLNESS = 118,
        ROOM_ENVIRONMENT = 119,
        SUITE_ENVIRONMENT = 120,
        ActiveEnvironments = 121,
        Hotelorsimilarstructures = 122,
        CISAArea = 123,
        Area = 124,
        Gate = 125,
        Quadrupla = 126,
        camera = 127,
        // Names used by the ETS import (002): a guest room, a residential unit (Suite outside the
        // hotel version), a distribution board, a common area.
        Guest_room = Room,
        TryOut = Room,
        ET_Room = Room,
        Flat = Suite,
        Automation = Suite,
        ET_GeneralSpace = Suite,
        Condominial_distributor = TechnicalArea,
        ET_DistributionBoard = TechnicalArea,
        ServiceRoom = TechnicalArea,
        NotLinkedToDevice = TechnicalArea,
        Condominial_common = CommonArea,
        NoType = Unknown,
        NotDefined = Invisible,
        Hotel = Hotelorsimilarstructures,
        Side_by_side = 128,
        // Names used by the PMS interface (022).
        Enviroment_Room = Room,
        Enviroment_Card = CommonArea,
        Residential = Suite,
        // Names used by the FIAS client (027).
        ROOM = Room,
        PMS = 129,
        // Names used by the PMS interface (016): the CISA building and area locks, a room, a common
        // area, a suite.
        CISA_BuildingLock = CISA,
        CISA_AreaLock = CISAArea,
        environmentRoom = Room,
        environmentCommon = CommonArea,
        environmentSuite = Suite,
        // Names used by the PMS interface service (025): no type, a room category sent by the PMS.
        Unknow = Unknown,
        PMS_CATEGORY = CATEGORY,
        // Names used by the access manager and its PMS interfaces (027).
        TheCustomOne = Customized,
        Intern = Room,
        Entrance = CommonArea,
        // Names used by the WCS console (037), new values after the last one.
        AccessControl = 229,
        Apartment = 230,
        AreaSoggiorno = 231,
        Beach = 232,
        C_BIGENVTYPE_HOTELCISALOCKER = 233,
        ClimaFCU = 234,
        // The kinds of a new environment of the configuration, which lists rooms and suites.
        ClosedSenarioRoom = Room,
        ClosedSenaryoSuite = Suite,
        ControlPanel = 237,
        CustomerTypeCISA = 238,
        CustomerTypeCISAPrivate = 239,
        ElectricityRelayControl = 240,
        ElettronicKey = 241,
        Environment = 242,
        Environment_WeekProgram = 243,
        Exterior = 244,
        Favorites = 245,
        GENERALSERVICES = 246,
        Garage = 247,
        Garden = 248,
        GeneralAccesses = 249,
        Group = 250,
        GroupAppartamenti = 251,
        GroupCondominiale = 252,
        Living = 253,
        MeetingRoom = 254,
        ModeMaster = 255,
        ModeRoot = 256,
        NoClosedSenarioRoom = Room,
        OUTOFSERVICE = 258,
        Other = 259,
        Outdoor = 260,
        PREDISPOSITION = 261,
        ParkingControl = 262,
        Reception = 263,
        SAFEBOX = 264,
        SERVICE = 265,
        SERVICERDEPARTMENT = 266,
        Scene = 267,
        Security = 268,
        SuperPro = 269,
        TermostatoVirtuale = 270,
        TimeRelationFunctionsAndDiagnostics = 271,
        Toilet = 272,
        VIRTUALPREDISPOSITION = 273,
        VIRTUALSTANDARD = 274,
        VeventisGroup = 275,
        Zone_WeekProgram = 276
    }
}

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
        Locked = 2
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
        Maintenance = 4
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
        Ok = 5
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
        Unknown = 99
    }
}

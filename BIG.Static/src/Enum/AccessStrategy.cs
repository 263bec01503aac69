using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Access strategy of a device (DEVICES.ACCESS_STRATEGY, stored as the integer) or of an
    /// environment. WhiteList 0 to NoTag 3 follow the two strategy bits of the MAC device status
    /// (AccessControl.BIGTransponderMAC.DecodeDeviceStatusData). The other members are the names
    /// the callers use; each has its own value.
    /// </summary>
    [ComVisible(true)]
    public enum AccessStrategy
    {
        WhiteList = 0,
        BlackList = 1,
        CentralizedWhiteList = 2,
        NoTag = 3,
        CentralizedBlackList = 4,
        NoList = 5,
        Unknown = 6,
        Generic = 7,
        DOORCardAlwaysPresent = 8,
        DOORPowerButton = 9,
        PMS = 10,
        Badge = 11,
        Keys = 12,
        MasterOrSlave = 13,
        OnlyUsers = 14,
        AccessStrategy_DoorEntry = 15,
        Both_Accepted = 16,
        No_Strategy = 17,
        Mixed = 18,
        None = 19,
        CALENDAR_CHECK = 20,
        ROOM_CHECK = 21,
        SUITE_CHECK = 22,
        NONE = 23,
        NoAccessLink = 24,
        MergeAccessGroup = 25,
        WithoutMergeVDEAndMergeGroup = 26,
        CompatibleAccessABB = 27,
        asWHOLE_CENTRALIZED = 28,
        asCentralizedAfterRefresh = 29,
        ASR_ANTI_PASSBACK_CENTRAL = 30,
        // Names used by BIG.Database callers.
        Automatism = 31
    }
}

/*
 * Two enums classify a failed bus operation, one by its kind and one by its priority.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum FailedBusOperation_Kind
    {
        /// <summary>
        /// Unknown to AccessControlNoOptimization take 0 to 2; the later kinds are explicit and run
        /// on to Other = 15.
        /// </summary>
        Unknown,
        AccessControl,
        AccessControlNoOptimization,
        // Names used by BIG.Database callers.
        AccessControls = 3,
        Access = 4,
        fbokWrite = 5,
        E2Code = 6,
        WMBus = 7,
        ComposizioneRF = 8,
        FailedBusOperation_Dahua_Badge = 9,
        FailedBusOperation_Crono4 = 10,
        FailedBusOperation_Crono4_UserCardUse = 11,
        FailedBusOperation_UserTable = 12,
        FailedBusOperation_Mikrotik = 13,
        // Names used by the core manager (026).
        AccessControlAnaUDL = 14,
        Other = 15
    }

    [ComVisible(true)]
    public enum FailedBusOperation_Priority
    {
        /// <summary>
        /// Each of the first three levels shares its value with a card or download name: Max and
        /// IndividualGuestCard are 0, High and IndividualOtherCard 1, Medium and DeviceDownload 2.
        /// </summary>
        Max = 0,
        IndividualGuestCard = 0,
        High = 1,
        IndividualOtherCard = 1,
        Medium = 2,
        DeviceDownload = 2,
        Low = 3,
        /// <summary>
        /// Unknown = 255 and the names after it take 256 to 268, so in numeric comparisons they
        /// fall above Low = 3, not among the four levels.
        /// </summary>
        Unknown = 255,
        // Names used by BIG.Database callers.
        fbopPriority_5 = 256,
        fbopLowPrio = 257,
        fbopHighPrio = 258,
        fbopNormalPrio = 259,
        IDLE = 260,
        Keypad = 261,
        Calendar = 262,
        PMS = 263,
        Normal = 264,
        notPriority = 265,
        checkinPriority = 266,
        checkoutPriority = 267,
        FailedBusOperation_Priority_Min = 268,
        // Names used by the access manager and its PMS interfaces (027).
        Urgent = Max
    }
}

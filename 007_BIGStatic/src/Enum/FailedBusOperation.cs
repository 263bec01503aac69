using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum FailedBusOperation_Kind
    {
        Unknown,
        AccessControl,
        AccessControlNoOptimization
    }

    /// <summary>
    /// A lower number means a higher priority, from 0 (Max) to 3 (Low). Each kind aliases a level,
    /// e.g. DeviceDownload = Medium = 2.
    /// </summary>
    [ComVisible(true)]
    public enum FailedBusOperation_Priority
    {
        Max = 0,
        IndividualGuestCard = 0,
        High = 1,
        IndividualOtherCard = 1,
        Medium = 2,
        DeviceDownload = 2,
        Low = 3,
        Unknown = 255
    }
}

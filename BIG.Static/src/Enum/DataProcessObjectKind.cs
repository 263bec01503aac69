using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum;
/// <summary>
/// Unknown = 0 is the default, followed by Address = 1 and DataProcessed = 2.
/// </summary>
[ComVisible(true)]
public enum DataProcessObjectKind
{
    Unknown,
    Address,
    DataProcessed,
    // Names used by the core manager (026).
    Telegram = Address,
    DataProcess = DataProcessed,
    prDataProcess = DataProcessed
}

using System.Runtime.InteropServices;

namespace BIG.Static.Enum;
/// <summary>
/// Values are implicit, FirstValue = 0 through LastValue = 7. Reordering changes the numbers COM
/// clients see.
/// </summary>
[ComVisible(true)]
public enum DataProcess_Function
{
    FirstValue,
    Average,
    Sum,
    Minimum,
    Maximum,
    MaxMinDifference,
    PeriodChange,
    LastValue
}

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
    LastValue,
    // Names used by BIG.Database callers.
    DT_None = 8,
    // Names used by the core manager (026).
    First = FirstValue,
    Last = LastValue,
    Min = Minimum,
    Max = Maximum,
    Range = MaxMinDifference,
    Difference = PeriodChange
}

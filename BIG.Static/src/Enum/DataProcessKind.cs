using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum;
/// <summary>
/// UserDataProcess = 0 is the default, and the values are implicit.
/// </summary>
[ComVisible(true)]
public enum DataProcessKind
{
    UserDataProcess,
    EnergyPeriod,
    // Names used by BIG.Database callers.
    DP_EnergyMeters = 2,
    // Names used by the core manager (026).
    Realtime = UserDataProcess,
    PeriodEnergy = EnergyPeriod,
    OldData = 3,
    // Name used by the core manager (026): data processes run on each change of their address.
    ExecuteMethodOnChange = 4
}

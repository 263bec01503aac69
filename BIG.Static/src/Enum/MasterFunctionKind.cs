using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Automatic = 0 is the default.
    /// </summary>
    [ComVisible(true)]
    public enum MasterFunctionKind
    {
        Automatic = 0,
        Manual = 1,
        // Names used by the WCS console (037), new values after the last one.
        Address = 28,
        All = 29,
        DualThermostat = 30,
        Impostature = 31,
        IsCentralized = 32,
        IsZone = 33,
        MainMasterFunction = 34,
        OfflineExternal = 35,
        Plus = 36,
        Priority = 37,
        Thermostat = 38,
        UserDefined = 39,
        dynamic = 40
    }
}

using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Start mode of a service as OperatingSystem.GetServiceDetails reports it. The values are
    /// those of System.ServiceProcess.ServiceStartMode, so the number can be passed back to
    /// SetServiceStartMode(string, int, ...) unchanged (WindowsService reports the same numbers).
    /// </summary>
    [ComVisible(true)]
    public enum BigServiceCurrentStatus
    {
        Auto = 2,
        Manual = 3,
        Disable = 4
    }
}

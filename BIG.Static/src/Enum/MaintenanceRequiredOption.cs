using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// None = 0 is the default.
    /// </summary>
    [ComVisible(true)]
    public enum MaintenanceRequiredOption
    {
        None = 0,
        CheckServicePresence = 1,
        // Names used by BIG.Database callers.
        No = 2
    }
}

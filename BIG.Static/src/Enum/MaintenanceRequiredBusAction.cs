/*
 * Unknown = 0 to AlwaysOK = 5 are implicit; NONE = 6 is a separate value, not Unknown.
 */
using System.Runtime.InteropServices;

namespace BIG.Static.Enum;

[ComVisible(true)]
public enum MaintenanceRequiredBusAction
{
    Unknown,
    ZeroOK,
    OneOK,
    ZeroOK_OneNotOK,
    ZeroNotOK_OneOK,
    AlwaysOK,
    // Names used by BIG.Database callers.
    NONE = 6
}

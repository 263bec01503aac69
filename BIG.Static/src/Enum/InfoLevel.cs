using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// A lower value means more severe, from CriticalError = 1 to Info = 4. Other is 10, and 0
    /// names no level.
    /// </summary>
    [ComVisible(true)]
    public enum InfoLevel
    {
        CriticalError = 1,
        Error = 2,
        Warning = 3,
        Info = 4,
        Other = 10,
        // Name used by the card programmer gateway (036).
        Alert = Warning,
        // Names the PMS interface (016) gives to the levels of its log file; the values are those of
        // BIG.Shared.Classes.Logger (LOG_VERBOSE, LOG_INFO, LOG_ERROR).
        ilVerbose = 0,
        ilMajor = 1,
        ilException = 10
    }
}

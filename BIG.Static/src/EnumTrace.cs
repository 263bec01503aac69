using System.Runtime.InteropServices;

namespace BIG.Static
{
    /// <summary>
    /// Trace levels passed as int to Logger.Log; eTracePackMin is the lowest (verbose) level,
    /// Logger.LOG_VERBOSE (0).
    /// </summary>
    [ComVisible(true)]
    public enum EnumTrace
    {
        eTracePackMin = 0
    }
}

using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Always and None share 99, so the number can't tell them apart and ToString may return either
    /// name. All = 0 is the default.
    /// </summary>
    [ComVisible(true)]
    public enum LogLevel
    {
        Info = 1,
        Warning = 5,
        Error = 10,
        Always = 99,
        All = 0,
        None = 99,

        // Other names the callers use for the same levels.
        TraceData = All,
        NORMAL = Info,
        DAEMON = Info,
        ERROR = Error
    }
}

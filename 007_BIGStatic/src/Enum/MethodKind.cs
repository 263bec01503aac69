using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// read = 0 is the default, not standard, which is 99.
    /// </summary>
    [ComVisible(true)]
    public enum MethodKind
    {
        read = 0,
        noAction = 1,
        popup = 2,
        genericWrite = 3,
        standard = 99
    }
}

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
        Manual = 1
    }
}

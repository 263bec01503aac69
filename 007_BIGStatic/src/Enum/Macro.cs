using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Numbering starts at 1, so 0 names no detail kind.
    /// </summary>
    [ComVisible(true)]
    public enum MacroDetailKind
    {
        Input = 1,
        Output = 2,
        Parameter = 3
    }

    /// <summary>
    /// Always = 0 is the default, so an unset setting means Always.
    /// </summary>
    [ComVisible(true)]
    public enum MacroSignalRaiseEvent
    {
        Always = 0,
        Never = 1,
        OnChange = 2
    }
}

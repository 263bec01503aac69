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
        Parameter = 3,
        // Names used by BIG.Database callers (BIGMacroDetailDB) for the same kinds as Input/Output.
        In = Input,
        Out = Output
    }

    /// <summary>
    /// Always = 0 is the default, so an unset setting means Always.
    /// </summary>
    [ComVisible(true)]
    public enum MacroSignalRaiseEvent
    {
        Always = 0,
        Never = 1,
        OnChange = 2,
        // Names used by BIG.Database callers.
        OnSetAssignedValue = 3,
        OnValueChange = 4,
        // Name used by the macros (005).
        ON_CHANGE = OnValueChange
    }
}

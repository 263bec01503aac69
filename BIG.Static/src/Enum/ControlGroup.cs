using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum ControlGroupState
    {
        Starting = -1,
        Deactivating = 0,
        Activating = 1,
        // Names used by the core manager (026).
        UndetermState = Starting,
        OffState = Deactivating,
        ActiveState = Activating,
        Standard = 2,
        On = 3,
        Off = 4
    }

    /// <summary>
    /// Activating is 0 here but 1 in ControlGroupState, so the two types can't be converted into
    /// each other by a cast.
    /// </summary>
    [ComVisible(true)]
    public enum ControlState
    {
        Activating,
        Deactivating,
        ForceOn,
        ForceOff
    }
}

using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum ControlGroupState
    {
        Starting = -1,
        Deactivating = 0,
        Activating = 1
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

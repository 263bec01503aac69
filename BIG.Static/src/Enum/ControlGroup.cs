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
        // Names used by the core manager (026): the control groups pass the first three, the load
        // control handler builds the group class of the same state from the last three.
        UndetermState = Starting,
        OffState = Deactivating,
        ActiveState = Activating,
        Standard = UndetermState,
        On = ActiveState,
        Off = OffState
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

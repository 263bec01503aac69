using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Colour of a card-environment link, from AccessControl.GetCardEnvironmentColor. Grey = 0 is
    /// the default.
    /// </summary>
    [ComVisible(true)]
    public enum CardEnvironmentColor
    {
        Grey,
        Green,
        Yellow
    }

    /// <summary>
    /// Colour of a room by the locked state of its devices, from
    /// AccessControl.GetCardEnvironmentRoomColor. Grey = 0 is the default.
    /// </summary>
    [ComVisible(true)]
    public enum CardEnvironmentRoomColor
    {
        Grey,
        Red,
        Yellow
    }
}

using System;

namespace BIG.Static.Enum
{
    /// <summary>
    /// TwoLevel and ThreeLevel equal their level count. Zero names no member, so a default value is
    /// neither Unknown (-1) nor a style.
    /// </summary>
    public enum ETSGroupAddressStyle
    {
        Unknown = -1,
        TwoLevel = 2,
        ThreeLevel = 3,
        Free = 255,
        // Names used by the ETS import (002).
        Undefined = Unknown,
        FreeLevel = Free
    }
}

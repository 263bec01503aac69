using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Unknown = 0 is the default.
    /// </summary>
    [ComVisible(true)]
    public enum MediaKind
    {
        Unknown = 0,
        EMailAddress = 1,
        PhoneNumber = 2,
        Camera = 3,
        SipNumber = 4,
        Telegram = 5
    }
}

using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Values are implicit. Unknown is 8, not 0, so an unset value reads as Boolean; DateTime is 9
    /// and XML is 10.
    /// </summary>
    [ComVisible(true)]
    public enum HiLevelDataFormat
    {
        Boolean,
        Integer,
        Float,
        Time,
        Date,
        String,  
        ByteArray,
        Char,
        Unknown,
        DateTime,
        XML
    }
}

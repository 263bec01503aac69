/*
 * Formats of a value: the first eleven names take 0 to 10, and the BIG_HILEVELDATA_ names take 11
 * to 21.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum HiLevelDataFormat
    {
        /// <summary>
        /// Boolean = 0 is the default, and BIT names the same value.
        /// </summary>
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
        XML,
        // Names used by BIG.Database callers.
        BIG_HILEVELDATA_UNKNOWN = 11,
        BIG_HILEVELDATA_BOOLEAN = 12,
        BIG_HILEVELDATA_INTEGER = 13,
        BIG_HILEVELDATA_FLOAT = 14,
        BIG_HILEVELDATA_TIME = 15,
        BIG_HILEVELDATA_DATE = 16,
        BIG_HILEVELDATA_STRING = 17,
        BIG_HILEVELDATA_EXTENDED = 18,
        BIG_HILEVELDATA_CHARACTER = 19,
        BIG_HILEVELDATA_FULLDATE = 20,
        BIG_HILEVELDATA_MACADDR = 21,
        // Name used by the macros (005).
        BIT = Boolean
    }
}

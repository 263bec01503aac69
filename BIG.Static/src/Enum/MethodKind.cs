/*
 * Method kinds take 0 to 3 and standard = 99, then Write = 100 and NotSetted = 101; the
 * capitalised aliases share the lower-case values.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum MethodKind
    {
        read = 0,
        noAction = 1,
        popup = 2,
        genericWrite = 3,
        standard = 99,
        // Names used by BIG.Database callers.
        Write = 100,
        NotSetted = 101,
        Read = read,
        NoAction = noAction,
        Popup = popup
    }
}

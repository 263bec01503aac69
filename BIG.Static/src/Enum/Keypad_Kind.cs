/*
 * All = 0 is the default; Horizontal and Vertical take 1 and 2.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum Keypad_Kind
    {
        All = 0,
        Horizontal = 1,
        Vertical = 2
    }
}

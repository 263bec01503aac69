/*
 * The three strategies take implicit values 0 to 2, and Nothing = 3 follows them as a fourth
 * choice.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum DeviceSwapReturnStrategy
    {
        SecondaryToPrimary,
        TwoPrimary,
        Manual,
        // Names used by BIG.Database callers.
        Nothing = 3
    }
}

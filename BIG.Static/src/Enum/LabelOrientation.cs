/*
 * Orientations start at LeftToRight = 1 and run implicitly to Radial = 5, so 0 names none.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum LabelOrientation
    {
        LeftToRight = 1,
        Circular,
        CircularInward,
        CircularOutward,
        Radial
    }
}

/*
 * Unknown = 0 is the default; Environment = 1 and Device = 2.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum MediaObjectKind
    {
        Unknown = 0,
        Environment = 1,
        Device = 2
    }
}

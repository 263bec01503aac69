/*
 * The two systems are numbered from 1, so the default 0 names neither.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum ESPASystem
    {
        Clinos = 1,
        NT = 2
    }
}

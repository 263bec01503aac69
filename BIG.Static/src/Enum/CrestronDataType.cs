/*
 * Explicit values 0 to 2 tag a signal as analog, digital or serial.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum CrestronDataType
    {
        Analog = 0,
        Digital = 1,
        Serial = 2
    }
}

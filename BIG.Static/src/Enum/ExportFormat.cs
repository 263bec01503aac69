/*
 * Export formats have fixed values, and CSV = 0 is what an unset field holds.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum ExportFormat
    {
        CSV = 0,
        XML = 1,
        JSON = 2
    }
}

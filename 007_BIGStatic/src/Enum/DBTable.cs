using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Unknown = 0 is the default. Values are implicit, so member order sets the numbers.
    /// </summary>
    [ComVisible(true)]
    public enum DBTable
    {
        Unknown,
        LogTelegrams,
        LogAllTelegrams,
        LogCommands,
        LogDataProcessed,
        PaymentNotes,
        PaymentNotesDetail,
        LogMaintenance
    }
}

using System;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Inserted = 0 is the default value.
    /// </summary>
    public enum FIASRecordStatus
    {
        Inserted = 0,
        Managed = 1,
        Elaborated = 2,
        ErrorRequest = 3,
        // Names used by the FIAS client and interface (027).
        NEW = Inserted,
        PROCESSED = Elaborated,
        // Names used by the access manager and its PMS interfaces (027).
        Pending = Managed,
        Claimed = Elaborated,
        Error = ErrorRequest
    }
}

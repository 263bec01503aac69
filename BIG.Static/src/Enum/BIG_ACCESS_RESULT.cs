using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum BIG_ACCESS_RESULT
    {
        ALLOWED = 0,
        ALLOWED_FOR_UPDATE = 1,
        DO_NOT_ENJOY = 2,
        EXPIRED = 3,
        LOCKED_BY_MANAGER = 4,
        NOT_ALLOWED = 5,
        WRONG_CALENDAR = 6,
        WRONG_TIMESLOT = 7
    }
}

using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum CalendarSerieRepeatEndKind
    {
        FIXED_TIMES = 0,
        Forever = 1,
        NEVER = 2,
        SPECIFIC_DATE = 3
    }
}

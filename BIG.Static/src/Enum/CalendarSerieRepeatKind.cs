using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum CalendarSerieRepeatKind
    {
        DAY = 0,
        MONTH = 1,
        Saturday = 2,
        Sunday = 3,
        WEEK = 4,
        Weekday = 5,
        YEAR = 6
    }
}

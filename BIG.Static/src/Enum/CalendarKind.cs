using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum CalendarKind
    {
        Aggregation = 0,
        Base = 1,
        Calendar = 2,
        Complementary = 3,
        Intersection = 4,
        Master = 5,
        MasterCalendar = 6,
        Union = 7
    }
}

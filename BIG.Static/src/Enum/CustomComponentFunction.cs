/*
 * Numbers the functions a custom component can have; None = 0 is what an unset field holds, and
 * the functions run 1 to 6.
 */
using System.Runtime.InteropServices;

namespace BIG.Static.Enum;
[ComVisible(true)]
public enum CustomComponentFunction
{
    None = 0,
    FastCheckIn = 1,
    Schedulation = 2,
    WeeklyPlanning = 3,
    ReadCard = 4,
    SchedulationExtended = 5,
    EnvironmentQRCode = 6

}

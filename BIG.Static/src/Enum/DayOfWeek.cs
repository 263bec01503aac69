/*
 * Days run from Monday = 1 to Sunday = 7, unlike System.DayOfWeek, where Sunday = 0.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum;
[ComVisible(true)]
public enum DayOfWeek
{
    /// <summary>
    /// NoDay and AllDays share 0, so a zero field reads as either and ToString may give either
    /// name.
    /// </summary>
    NoDay = 0,
    AllDays = 0,
    Monday = 1,
    Tuesday = 2,
    Wednesday = 3,
    Thursday = 4,
    Friday = 5,
    Saturday = 6,
    Sunday = 7,
    // Names used by BIG.Database callers.
    MONDAY = Monday,
    TUESDAY = Tuesday,
    WEDNESDAY = Wednesday,
    THURSDAY = Thursday,
    FRIDAY = Friday,
    SATURDAY = Saturday,
    SUNDAY = Sunday
}

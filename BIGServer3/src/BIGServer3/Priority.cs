/*
 * default(Priority) is prSystem (0), not prDefault (255). prAsDefined is 254, so every value fits
 * in a byte.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("3BF8037D-0834-4657-BC86-FDA830B52486")]
    public enum Priority
    {
        prAlarm = 2,
        prAsDefined = 0xfe,
        prDefault = 0xff,
        prHigh = 1,
        prLow = 3,
        prSystem = 0
    }
}

/*
 * Lists fourteen address formats with explicit values 0 through 13. The Guid attribute fixes the
 * enum's identity across COM, and the integer values are what actually cross that boundary.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("6FE9C0E4-C91A-4876-B449-9FA4793A371F")]
    public enum AddressFormat
    {
        afString = 0,
        afKNXTwoLevels = 1,
        afKNXThreeLevels = 2,
        afInteger = 3,
        afStringIntegerInteger = 4,
        afStringStringInteger = 5,
        afStringStringString = 6,
        afIntegerStringString = 7,
        afIntegerIntegerString = 8,
        afIntegerStringInteger = 9,
        afStringIntegerString = 10,
        afStringString = 11,
        afIntegerString = 12,
        afStringInteger = 13,
    }
}

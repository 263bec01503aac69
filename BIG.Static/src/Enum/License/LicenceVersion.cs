/*
 * Licence tiers numbered from Trial (0) to Custom (7); EnterprisePlus takes 8, so numeric
 * comparisons place it above Custom.
 */
namespace BIG.Static.Enum.License
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum LicenceVersion
    {
        Unknown = -1,

        Trial = 0,
        Free = 1,
        Mini = 2,
        Basic = 3,
        Standard = 4,
        Professional = 5,
        Enterprise = 6,
        Custom = 7,

        EnterprisePlus = 8,
    }
}

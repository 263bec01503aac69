/*
 * Registration kinds, with -1 for an unknown value and Trial as 0.
 */
namespace BIG.Static.Enum.License
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum RegistrationType
    {
        Uknown = -1,

        Trial = 0,
        Full = 1,
        Full365 = 2,
        OEM = 3,
    }
}

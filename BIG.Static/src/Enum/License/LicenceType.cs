/*
 * Licence kind, where Unknown is -1 and Trial takes 0, the default value.
 */
namespace BIG.Static.Enum.License
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum LicenceType
    {
        Unknown = -1,

        Trial = 0,
        Access = 1,
        Hotel = 2,
        Bems = 3,
        Building = 4,
    }
}

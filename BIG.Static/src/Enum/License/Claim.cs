/*
 * Claim kind, License (0) or Upgrade (1), with Unknown as -1.
 */
namespace BIG.Static.Enum.License
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum Claim
    {
        Unknown = -1,

        License = 0,
        Upgrade = 1,
    }
}

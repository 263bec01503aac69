using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum CISALockType
    {
        Common = 0,
        Normal = 1,
        NotSet = 2,
        Standard = 3,
        Time = 4,
        Utility = 5
    }
}

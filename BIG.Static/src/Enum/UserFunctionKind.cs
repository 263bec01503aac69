using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members match CustomInterfaceKind in order: WCS is 0, BIG is 1.
    /// </summary>
    [ComVisible(true)]
    public enum UserFunctionKind
    {
        /// <summary>
        /// WCS (OF)
        /// </summary>
        WCS,

        /// <summary>
        /// BIG Studio
        /// </summary>
        BIG
    }
}

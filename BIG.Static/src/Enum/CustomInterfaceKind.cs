using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Kind of your custom interface
    /// </summary>
    [ComVisible(true)]
    public enum CustomInterfaceKind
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

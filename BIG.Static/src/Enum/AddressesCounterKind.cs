using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Members as the callers use them (added for BIG.Database); values are sequential.
    /// </summary>
    [ComVisible(true)]
    public enum AddressesCounterKind
    {
        NONE = 0,
        None = NONE,
        Undefined = 1,
        NotACounter = 2
    }
}

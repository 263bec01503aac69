using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// Kind of frame of a bus telegram, as the int frame kind that BIGServer3 hands out with each
    /// updated address; same numbering as BIGServer3's UpdateCase (ucUndefined … ucUpdate).
    /// </summary>
    [ComVisible(true)]
    public enum BIGAddressFrame
    {
        Undefined = 0,
        Write = 1,
        Read = 2,
        Response = 3,
        Update = 4
    }
}

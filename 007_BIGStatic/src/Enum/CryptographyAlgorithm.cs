using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// AES = 0, so an unset algorithm field means AES.
    /// </summary>
    [ComVisible(true)]
    public enum CryptographyAlgorithm
    {
        AES = 0,
        TripleDES = 1
    }
}

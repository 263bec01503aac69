using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    /// <summary>
    /// AES = 0, so an unset algorithm field means AES.
    /// The members after TripleDES are the other names the callers pass to
    /// Cryptography.EncryptMessage / DecryptMessage; Cryptography maps each to the standard .NET
    /// algorithm of its name.
    /// </summary>
    [ComVisible(true)]
    public enum CryptographyAlgorithm
    {
        AES = 0,
        TripleDES = 1,
        AES128 = 2,
        AES256 = 3,
        AESManaged = 4,
        AES_256_CBC = 5,
        Aes256CBC = 6,
        AES_EAX = 7,
        eAES = 8,
        CNG = 9,
        Default = 10,
        SymmetricWithCBC = 11,
        SHA256 = 12,
        Sha256 = 13,
        Rijndael = 14,
        RijndaelManaged = 15,
        RijndaelCSP = 16,
        caRijndael = 17,
        Rfc2898 = 18,
        RFC2898 = 19,
        Password = 20,
        TRIPLEDES = 21,
        TRIPLE_DES = 22,
        TRIPLEDES_128 = 23,
        TripleDESAlgorithmWithAdditionalSalt = 24,
        TRIPLEDESWITHHIDCARDKEY = 25,
        DES = 26,
        Des = 27,
        XOR = 28,
        basicCyphering = 29,
        Hexadecimal = 30,
        HexNumberExchange1 = 31
    }
}

using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BIG.Static.Enum;

namespace BIG.Static
{
    /// <summary>
    /// Encryption of the data the suite stores encrypted (customer data, keys in the registry and
    /// in the settings). Each CryptographyAlgorithm is the standard .NET algorithm of its name:
    /// AES (Aes, 256-bit key; AES128 with a 128-bit key), Rijndael (RijndaelManaged, 128-bit
    /// block), RFC2898 (key and IV derived with Rfc2898DeriveBytes, then AES), TripleDES, DES and
    /// XOR. Keys are the texts the callers pass; the cipher key and IV are derived from that text
    /// (SHA-256 / MD5 of its UTF-8 bytes, or RFC 2898), so the same text and key always give the
    /// same ciphertext - the callers look up encrypted columns by equality. Plain text is UTF-8;
    /// ciphertext is Base64 (hex for Hexadecimal, HexNumberExchange1 and Password).
    /// </summary>
    public static partial class Cryptography
    {
        /// <summary>
        /// Key of the credentials sent to the web API (EncryptWEBAESstring).
        /// </summary>
        private const string WEB_AES_KEY = "WEB_AES_KEY_PLACEHOLDER";

        private const int RFC2898_ITERATIONS = 1000;

        #region Messages

        public static string EncryptMessage(CryptographyAlgorithm Algorithm, string PlainMessage, string Key)
        {
            byte[] plain = Encoding.UTF8.GetBytes(PlainMessage ?? "");
            switch (Family(Algorithm))
            {
                case AlgorithmFamily.Xor:
                    return Convert.ToBase64String(Xor(plain, Key));
                case AlgorithmFamily.XorHex:
                    return BIG.GetHexStringFromByteArray(Xor(plain, Key), false, false);
                default:
                    return Convert.ToBase64String(Transform(Algorithm, plain, Key, true));
            }
        }

        /// <summary>
        /// Reverse of EncryptMessage with the same algorithm and key. "" gives "". Text that is not
        /// a ciphertext of this algorithm and key throws (FormatException or
        /// CryptographicException).
        /// </summary>
        public static string DecryptMessage(CryptographyAlgorithm Algorithm, string CypherMessage, string Key)
        {
            if (string.IsNullOrEmpty(CypherMessage))
                return "";
            switch (Family(Algorithm))
            {
                case AlgorithmFamily.Xor:
                    return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(CypherMessage.Trim()), Key));
                case AlgorithmFamily.XorHex:
                    return Encoding.UTF8.GetString(Xor(BIG.GetByteArrayFromHexString(CypherMessage.Trim(), -1), Key));
                default:
                    return Encoding.UTF8.GetString(Transform(Algorithm, Convert.FromBase64String(CypherMessage.Trim()), Key, false));
            }
        }

        /// <summary>
        /// JSON credentials for the web API, AES-encrypted, as Base64.
        /// </summary>
        public static string EncryptWEBAESstring(string PlainText)
        {
            return EncryptMessage(CryptographyAlgorithm.AES, PlainText, WEB_AES_KEY);
        }

        #endregion

        #region Byte arrays (AES)

        public static byte[] EncryptByteArray(byte[] PlainBytes, string Key)
        {
            return Transform(CryptographyAlgorithm.AES, PlainBytes ?? new byte[0], Key, true);
        }

        public static string EncryptByteArrayAsString(byte[] PlainBytes, string Key)
        {
            return Convert.ToBase64String(EncryptByteArray(PlainBytes, Key));
        }

        /// <summary>
        /// Reverse of EncryptByteArray. A ciphertext of another key throws CryptographicException.
        /// </summary>
        public static byte[] DecryptByteArray(byte[] CypherBytes, string Key)
        {
            return Transform(CryptographyAlgorithm.AES, CypherBytes ?? new byte[0], Key, false);
        }

        /// <summary>
        /// Reverse of EncryptByteArrayAsString.
        /// </summary>
        public static byte[] DecryptByteArray(string CypherBytes, string Key)
        {
            return DecryptByteArray(Convert.FromBase64String((CypherBytes ?? "").Trim()), Key);
        }

        #endregion

        #region Key derivation

        /// <summary>
        /// PBKDF2 with HMAC-SHA256 (RFC 2898): DerivedKeyLength bytes from the password and salt.
        /// </summary>
        public static byte[] PBKDF2Sha256GetBytes(int DerivedKeyLength, byte[] Password, byte[] Salt, int Iterations)
        {
            byte[] result = new byte[DerivedKeyLength];
            using (HMACSHA256 hmac = new HMACSHA256(Password ?? new byte[0]))
            {
                int hashLength = hmac.HashSize / 8;
                int blocks = (DerivedKeyLength + hashLength - 1) / hashLength;
                for (int block = 1; block <= blocks; block++)
                {
                    byte[] blockIndex = BitConverter.GetBytes(block);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(blockIndex);
                    byte[] u = hmac.ComputeHash((Salt ?? new byte[0]).Concat(blockIndex).ToArray());
                    byte[] t = (byte[])u.Clone();
                    for (int i = 1; i < Iterations; i++)
                    {
                        u = hmac.ComputeHash(u);
                        for (int j = 0; j < t.Length; j++)
                            t[j] ^= u[j];
                    }
                    int offset = (block - 1) * hashLength;
                    Array.Copy(t, 0, result, offset, Math.Min(hashLength, DerivedKeyLength - offset));
                }
            }
            return result;
        }

        #endregion

        #region Internals

        private enum AlgorithmFamily
        {
            Aes,
            Aes128,
            Rijndael,
            Rfc2898,
            TripleDes,
            Des,
            Xor,
            XorHex
        }

        private static AlgorithmFamily Family(CryptographyAlgorithm Algorithm)
        {
            switch (Algorithm)
            {
                case CryptographyAlgorithm.AES128:
                    return AlgorithmFamily.Aes128;
                case CryptographyAlgorithm.Rijndael:
                case CryptographyAlgorithm.RijndaelManaged:
                case CryptographyAlgorithm.RijndaelCSP:
                case CryptographyAlgorithm.caRijndael:
                    return AlgorithmFamily.Rijndael;
                case CryptographyAlgorithm.Rfc2898:
                case CryptographyAlgorithm.RFC2898:
                    return AlgorithmFamily.Rfc2898;
                case CryptographyAlgorithm.TripleDES:
                case CryptographyAlgorithm.TRIPLEDES:
                case CryptographyAlgorithm.TRIPLE_DES:
                case CryptographyAlgorithm.TRIPLEDES_128:
                case CryptographyAlgorithm.TripleDESAlgorithmWithAdditionalSalt:
                case CryptographyAlgorithm.TRIPLEDESWITHHIDCARDKEY:
                    return AlgorithmFamily.TripleDes;
                case CryptographyAlgorithm.DES:
                case CryptographyAlgorithm.Des:
                    return AlgorithmFamily.Des;
                case CryptographyAlgorithm.XOR:
                case CryptographyAlgorithm.basicCyphering:
                    return AlgorithmFamily.Xor;
                case CryptographyAlgorithm.Hexadecimal:
                case CryptographyAlgorithm.HexNumberExchange1:
                // Password: its caller (KNXConfiguration) keeps the ciphertext in a "Key='value';"
                // parameter string split on '=', so it must be free of Base64 padding.
                case CryptographyAlgorithm.Password:
                    return AlgorithmFamily.XorHex;
                default:
                    // AES, AES256, AESManaged, AES_256_CBC, Aes256CBC, AES_EAX, eAES, CNG,
                    // Default, SymmetricWithCBC, SHA256 (AES with the key hashed by SHA-256).
                    return AlgorithmFamily.Aes;
            }
        }

        private static byte[] Hash(HashAlgorithm Algorithm, string Key)
        {
            using (Algorithm)
                return Algorithm.ComputeHash(Encoding.UTF8.GetBytes(Key ?? ""));
        }

        /// <summary>
        /// The symmetric algorithm of the family, with its key and IV derived from Key.
        /// </summary>
        private static SymmetricAlgorithm CreateAlgorithm(CryptographyAlgorithm Algorithm, string Key)
        {
            SymmetricAlgorithm algorithm;
            byte[] sha = Hash(SHA256.Create(), Key);
            byte[] md5 = Hash(MD5.Create(), Key);
            switch (Family(Algorithm))
            {
                case AlgorithmFamily.Aes128:
                    algorithm = Aes.Create();
                    algorithm.Key = sha.Take(16).ToArray();
                    algorithm.IV = md5;
                    break;
                case AlgorithmFamily.Rijndael:
                    algorithm = new RijndaelManaged();
                    algorithm.BlockSize = 128;
                    algorithm.Key = sha;
                    algorithm.IV = md5;
                    break;
                case AlgorithmFamily.Rfc2898:
                    algorithm = Aes.Create();
                    using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(Key ?? "", sha.Take(16).ToArray(), RFC2898_ITERATIONS))
                    {
                        algorithm.Key = derive.GetBytes(32);
                        algorithm.IV = derive.GetBytes(16);
                    }
                    break;
                case AlgorithmFamily.TripleDes:
                    algorithm = TripleDES.Create();
                    algorithm.Key = md5;
                    algorithm.IV = sha.Take(8).ToArray();
                    break;
                case AlgorithmFamily.Des:
                    algorithm = DES.Create();
                    algorithm.Key = md5.Take(8).ToArray();
                    algorithm.IV = md5.Skip(8).Take(8).ToArray();
                    break;
                default:
                    algorithm = Aes.Create();
                    algorithm.Key = sha;
                    algorithm.IV = md5;
                    break;
            }
            algorithm.Mode = CipherMode.CBC;
            algorithm.Padding = PaddingMode.PKCS7;
            return algorithm;
        }

        private static byte[] Transform(CryptographyAlgorithm Algorithm, byte[] Data, string Key, bool Encrypt)
        {
            using (SymmetricAlgorithm algorithm = CreateAlgorithm(Algorithm, Key))
            using (ICryptoTransform transform = Encrypt ? algorithm.CreateEncryptor() : algorithm.CreateDecryptor())
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                {
                    cs.Write(Data, 0, Data.Length);
                    cs.FlushFinalBlock();
                }
                return ms.ToArray();
            }
        }

        private static byte[] Xor(byte[] Data, string Key)
        {
            byte[] key = Encoding.UTF8.GetBytes(Key ?? "");
            byte[] result = (byte[])Data.Clone();
            if (key.Length == 0)
                return result;
            for (int i = 0; i < result.Length; i++)
                result[i] ^= key[i % key.Length];
            return result;
        }

        #endregion
    }
}

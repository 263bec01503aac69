/*
 * Encrypts and decrypts byte arrays with Rijndael set to 128-bit blocks, ECB mode and PKCS7
 * padding, writing through a CryptoStream into a memory buffer. ECB uses no IV, so the key is the
 * only setting both sides share: the same key and clear data always give the same cipher bytes,
 * and Decrypt needs nothing else to reverse Encrypt.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace com.Melveto.Licencing
{

    public class CAESEncrypter
    {


        #region Public Static Methods
        public static byte[] Encrypt(byte[] clearData, byte[] key)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();

            alg.Mode = CipherMode.ECB;
            // PKCS7 always adds between 1 and 16 bytes, so the output rounds up to the next
            // multiple of 16: 20 clear bytes give 32, and 16 clear bytes also give 32.
            alg.Padding = PaddingMode.PKCS7;
            alg.BlockSize = 128;

            if (alg.BlockSize != 128)
            {
                throw new InvalidOperationException("BlockSize is not 128 bits");
            }

            // The key must be 16, 24 or 32 bytes long; any other length makes this setter throw.
            alg.Key = key;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            // Closing the crypto stream writes the final padded block; reading ms before this
            // would miss that block.
            cs.Close();

            return ms.ToArray();

        }
        public static byte[] Decrypt(byte[] cipherData, byte[] key)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();

            alg.Mode = CipherMode.ECB;
            alg.Padding = PaddingMode.PKCS7;
            alg.BlockSize = 128;

            if (alg.BlockSize != 128)
            {
                throw new InvalidOperationException("BlockSize is not 128 bits");
            }


            alg.Key = key;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            // On close, the padding of the last block is checked and removed. Input that is not a
            // whole number of 16-byte blocks, or whose padding does not check out after decrypting
            // with this key, throws a CryptographicException here.
            cs.Close();

            return ms.ToArray();
        }


        #endregion
    }

}

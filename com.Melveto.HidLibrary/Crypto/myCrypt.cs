// com.Melveto.Crypto.myCrypt, written from its callers in CReportEncrypter: AES-128 of one
// 16-byte block in place, with a 16-byte key. No part holds the com.Melveto.Crypto library.
using System;
using System.Security.Cryptography;

namespace com.Melveto.Crypto
{
    public class myCrypt
    {
        public void aes_encrypt(byte[] block, byte[] key)
        {
            Transform(block, key, true);
        }

        public void aes_decrypt(byte[] block, byte[] key)
        {
            Transform(block, key, false);
        }

        private static void Transform(byte[] block, byte[] key, bool encrypt)
        {
            if (block == null || block.Length != 16)
                throw new ArgumentException("An AES block is 16 bytes", nameof(block));
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = key;
                using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                {
                    byte[] result = transform.TransformFinalBlock(block, 0, 16);
                    Buffer.BlockCopy(result, 0, block, 0, 16);
                }
            }
        }
    }
}

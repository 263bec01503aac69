/*
 * Converts text to bytes by UTF-8 encoding it and then AES-encrypting it under the key given at
 * construction. Decode runs the steps backwards, decrypting first and then reading the clear bytes
 * as UTF-8, so only the same key reads the text back.
 */
namespace com.Melveto.Licencing
{
    public class CAESEncoder : CUTF8Encoder
    {
        #region Private Fields
        private byte[] zKey;
        #endregion

        #region Public Constructors
        public CAESEncoder(byte[] Key)
        {
            zKey = Key;
        }
        #endregion

        #region Public Methods
        public override byte[] Encode(string sPlainText)
        {
            return CAESEncrypter.Encrypt(base.Encode(sPlainText), zKey);
        }

        public override string Decode(byte[] bCipherData)
        {
            byte[] bClearData = CAESEncrypter.Decrypt(bCipherData, zKey);
            return base.Decode(bClearData);
        }
        #endregion
    }
}

/*
 * Holds a byte array by reference: SetBytes stores the array it is given, and GetBytes returns
 * that same array.
 */
using System;
using System.Security.Cryptography;



namespace com.Melveto.Licencing
{
    public abstract class CByteCollection
    {
        #region Private Fields
        private byte[] zbData;
        #endregion

        #region Public Constructors
        public CByteCollection()
        {

        }

        #endregion

        #region Public Methods
        public void SetBytes(byte[] bData)
        {
            zbData = bData;
        }
        public byte[] GetBytes()
        {
            return zbData;
        }
        /// <summary>
        /// Converts the stored bytes to Base64; for example, {1, 2, 3} gives "AQID". With nothing
        /// stored, this throws ArgumentNullException.
        /// </summary>
        public string GetAsBase64()
        {
            return Convert.ToBase64String(zbData);
        }
        #endregion
    }
}

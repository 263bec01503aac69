/*
 * Holds a two-dimensional byte array by reference: SetBytes stores the array it is given, and
 * GetBytes returns that same array, or null until it is set.
 */
using System.Security.Cryptography;



namespace com.Melveto.Licencing
{
    public abstract class CByteBuffer
    {
        #region Private Fields
        private byte[,] zbBuffer;
        #endregion

        #region Public Constructors
        public CByteBuffer()
        {
        }

        #endregion

        #region Public Methods
        public void SetBytes(byte[,] bBuffer)
        {
            zbBuffer = bBuffer;
        }
        public byte[,] GetBytes()
        {
            return zbBuffer;
        }
        #endregion
    }
}

/*
 * Defines a CByteBuffer subclass whose constructor passes a fixed two-row, four-column byte table
 * to SetBytes.
 */
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
    public class CAESResponseBuffer : CByteBuffer
    {
        public CAESResponseBuffer()
        {
            SetBytes(new byte[,] { { 0, 0, 0, 0 },
                                { 0, 0, 0, 0 } });
        }
    }
}

/*
 * Defines a CByteBuffer subclass whose constructor passes SetBytes a fixed 2-by-4 byte table, the
 * same shape CAESResponseBuffer uses.
 */
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
    public class CAESResponseDemoBuffer : CByteBuffer
    {
        public CAESResponseDemoBuffer()
        {
            SetBytes(new byte[,] { { 0, 0, 0, 0 },
                                { 0, 0, 0, 0 } });
        }
    }
}

using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
    /// <summary>
    /// Holds the AES challenge table for full licence keys as four-byte rows passed to CByteBuffer.
    /// </summary>
    public class CAESQueryBuffer : CByteBuffer
    {
        public CAESQueryBuffer()
        {
            // Placeholder: supply the AES query table for the licence key here.
            SetBytes(new byte[,] {
                { 0, 0, 0, 0 }
                });
        }
    }
}

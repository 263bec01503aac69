using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
    /// <summary>
    /// Demo-licence counterpart of CAESQueryBuffer; keep its rows separate from the full-licence
    /// table.
    /// </summary>
    public class CAESQueryDemoBuffer : CByteBuffer
    {
        public CAESQueryDemoBuffer()
        {
            // Placeholder: supply the AES query table for the demo licence key here.
            SetBytes(new byte[,] {
                { 0, 0, 0, 0 }
                });
        }
    }
}

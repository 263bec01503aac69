/*
 * Splits buffered bytes into lines for the Leonardo link. Dequeue returns everything up to and
 * including the first CR or LF, and passes the rest back to Enqueue.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.GestioneAlbergo
{
    internal class CLeonardoDataBuffer: CDataBuffer
    {
        internal CLeonardoDataBuffer(int iMaxLength):base(iMaxLength)
        {
        }
        public override byte[] Dequeue()
        {          
            int separatorIndex = firstSeparatorIndex();
            // Position of the first LF. It is used to detect a CR LF pair, so that both bytes are
            // consumed.
            int doubleIndex = firstIndexOf((byte)'\n');
            if (separatorIndex > -1)
            {
                Byte[] bOut = new byte[separatorIndex+ 1];
                Buffer.BlockCopy(zbData, 0, bOut, 0, separatorIndex + 1);
                Byte[] bIn;
                // True only for CR immediately followed by LF. For example, the 6-byte buffer
                // AB\r\nCD gives separator 2 and LF 3, so bOut is AB\r (3 bytes), bIn is 6 - (3 +
                // 1) = 2 bytes, CD, and the LF is dropped.
                if (separatorIndex +1 == doubleIndex)
                {
                    bIn = new byte[ziLength - (bOut.Length + 1)];
                    Buffer.BlockCopy(zbData, separatorIndex + 2, bIn, 0, bIn.Length);
                }
                else
                {
                    bIn = new byte[ziLength - bOut.Length];
                    Buffer.BlockCopy(zbData, separatorIndex + 1, bIn, 0, bIn.Length);
                }
                // The length is cleared before the remaining bytes are passed back to Enqueue.
                ziLength = 0;
                Enqueue(bIn);
                return bOut;
            }
            // With no CR or LF present, returns an empty array and leaves the buffer as it was.
            return new Byte [0];
        }
        internal override int firstSeparatorIndex()
        {
            // Returns the index of whichever of CR or LF comes first, or -1 when neither occurs
            // within ziLength bytes.
            for (int i = 0; i < ziLength; i++)
            {
                if (zbData[i] == '\r')
                {
                    return i;
                }
                if (zbData[i] == '\n')
                {
                    return i;
                }
            }
            return -1;
        }
    }
}

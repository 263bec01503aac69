using System;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication
{
    /// <summary>
    /// An Abstract Implementation of a LOW BUFFER
    /// 
    /// The Low buffer transform any message bytes in bytes and add the some bytes to protect de integrity of the data
    /// 
    /// using the &lt;STX, Body, ETX&gt; pattern, where body is the bytes of the messages
    /// </summary>
    abstract class CDataBuffer : IDataBuffer
    {
           #region ATTRIBUTES

        /// <summary>
        /// The BUFFER DATA ARRAY BYTES
        /// </summary>
        protected byte[] zbData;

        /// <summary>
        /// The BUFFER DATA ARRAY BYTES LENGHT
        /// </summary>
        protected int ziLength;

        #endregion

        #region ABSTRACT ELEMENTS

        /// <summary>
        /// Returns the Index of the First Message-Separator Byte in the Buffer
        /// </summary>
        /// <returns></returns>
        internal abstract int firstSeparatorIndex();

        #endregion


        /// <summary>
        /// The capacity is fixed at construction; the buffer never grows, so iMaxLength bounds the
        /// bytes held at one time.
        /// </summary>
        protected CDataBuffer(int iMaxLength)
        {
            zbData = new byte[iMaxLength];
            ziLength = 0;
        }

        #region IDataBuffer (IMPLEMENTATION)

        /// <summary>
        /// Adds the given bytes to the buffer
        /// </summary>
        public virtual void Enqueue(byte[] bData)
        {
            // A null array throws NullReferenceException here before any copy takes place.
            Enqueue(bData, bData.Length);
        }

        /// <summary>
        /// Adds the first iLength bytes of the given data to the buffer
        /// </summary>
        /// <param name="bData"></param>
        /// <param name="iLength"></param>
        public virtual void Enqueue(byte[] bData, int iLength)
        {
            //Controls the length of the added data
            if (iLength + ziLength <= zbData.Length)
            {
                //Copy to the buffer
                Buffer.BlockCopy(bData, 0, zbData, ziLength, iLength);
                // The length is only advanced after the copy succeeds, so a rejected append leaves
                // the buffer unchanged.
                ziLength += iLength;
            }
            else
            {
                // Overflow throws instead of dropping data. For example, with capacity 10, 8 bytes
                // held and 3 more offered, 11 is greater than 10, so the call throws.
                throw new WCSException("Buffer Exploded");
            }
            
        }


        /// <summary>
        /// Recovers The the message sending by the client.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] Dequeue()
        {
            // The separator found by the derived class marks the end of the first complete
            // message.
            int iBufferStxPosition = firstSeparatorIndex();

            if (iBufferStxPosition > -1)
            {
                // The returned message includes the separator byte itself. For example, with a
                // separator at index 4 the result holds 5 bytes.
                byte[] bResult = new byte[iBufferStxPosition + 1];
                Buffer.BlockCopy(zbData, 0, bResult, 0, iBufferStxPosition + 1);

                // The remainder is the length in use minus the message length. For example, 12
                // bytes in use minus 5 gives 7 bytes to keep.
                byte[] newBuffer = new byte[ziLength - bResult.Length];
                Buffer.BlockCopy(zbData, iBufferStxPosition + 1, newBuffer, 0, newBuffer.Length);
                // The length is reset before re-enqueueing so that the remainder is copied back
                // starting at offset zero. Without this reset the bytes would be appended after
                // the old data.
                ziLength = 0;
                
                //Adds the remain bytes to the buffer
                Enqueue(newBuffer);

                return bResult;
            }
            else
            {
                // When no separator is present, an empty array is returned rather than null, and
                // the partial data stays in the buffer.
                return new byte[] { };
            }

        }


        /// <summary>
        /// Verifies if  the BUFFER has more bytes
        /// </summary>
        /// <returns></returns>
        public virtual bool HasNext()
        {
            bool areMoreMessages = false;
            // This reports a complete message, not merely bytes in use; a partial message without
            // a separator gives false.
            if (firstSeparatorIndex() > -1)
            {
                areMoreMessages = true;
            }

            return areMoreMessages;
        }

        #endregion

        #region INSTANCE ELEMENTS (METHODS)
        
        /// <summary>
        /// Returns the index of the first ocurrence of a given byte in the buffer, -1 if not found
        /// </summary>
        /// <param name="byteToSearch"></param>
        /// <returns></returns>
        protected int firstIndexOf(byte byteToSearch)
        {
            int iResult = -1;

            // Only the first ziLength bytes are scanned, so stale bytes beyond that length are
            // never matched.
            for (int i = 0; i < ziLength; i++)
            {
                if (zbData[i] == byteToSearch)
                {
                    iResult = i;
                    break;
                }
            }

            return iResult;
        }

        #endregion
    }
}

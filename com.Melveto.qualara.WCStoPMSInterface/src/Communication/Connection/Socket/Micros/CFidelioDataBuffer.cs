/*
 * Splits buffered bytes into messages, each ending at the first ACK, NAK, ETX or ENQ control byte,
 * and offers checks on the byte at the front of the buffer.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros
{
	internal class CFidelioDataBuffer : CDataBuffer
	{
		internal CFidelioDataBuffer(int iMaxLength) : base(iMaxLength)
		{
		}

		/// <summary>
		/// The separator stays in the returned message, and the remainder moves to the front by
		/// resetting ziLength and enqueueing it again. For example, five bytes with ETX at index 3
		/// return four bytes and leave one. With no separator, an empty array is returned and
		/// nothing is removed.
		/// </summary>
		public override byte[] Dequeue()
		{
			int liSeparatorIndex = this.firstSeparatorIndex();
            if (liSeparatorIndex > -1)
			{
				byte[] baMessage = new byte[liSeparatorIndex + 1];
				Buffer.BlockCopy(this.zbData, 0, baMessage, 0, liSeparatorIndex + 1);
                byte[] newBuffer = new byte[this.ziLength - baMessage.Length];
				Buffer.BlockCopy(this.zbData, liSeparatorIndex + 1, newBuffer, 0, newBuffer.Length);
				this.ziLength = 0;
				this.Enqueue(newBuffer);
				return baMessage;
			}
			else
			{
				return new byte[0];
			}
		}

		internal override int firstSeparatorIndex()
        {
            for (int liIndex = 0; liIndex < ziLength; liIndex++)
            {
                if (zbData[liIndex] == (byte)References.ACK)
                {
                    return liIndex;
                }
                if (zbData[liIndex] == (byte)References.NAK)
                {
                    return liIndex;
                }
                if (zbData[liIndex] == (byte)References.ETX)
                {
                    return liIndex;
                }
                if (zbData[liIndex] == (byte)References.ENQ)
                {
                    return liIndex;
                }
            }

            return -1;
        }

		/// <summary>
		/// These look only at the first buffered byte, so they describe the message currently at
		/// the front and assume at least one byte was enqueued.
		/// </summary>
		internal bool Enquiry
		{
			get
			{
				return zbData[0] == (byte)References.ENQ;
			}
		}

		internal bool Acknowledge
		{
			get
			{
				return zbData[0] == (byte)References.ACK;
			}
		}

		internal bool StartOfText
		{
			get
			{
				return zbData[0] == (byte)References.STX;
			}
		}
	}
}

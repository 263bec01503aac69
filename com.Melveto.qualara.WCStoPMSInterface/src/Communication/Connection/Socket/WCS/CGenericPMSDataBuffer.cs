/*
 * Splits buffered bytes into line-based messages that end at CR or LF, with the line ending
 * removed.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.WCS
{
    internal class CGenericPMSDataBuffer : CDataBuffer
	{
		internal CGenericPMSDataBuffer(int iMaxLength) : base(iMaxLength)
		{
		}

		/// <summary>
		/// The separator is left out of the message, and a LF directly after it is dropped too. For
		/// example, bytes A B CR LF C (5 bytes) give separator 2 and LF at 3, return A B, and keep
		/// the one byte C. If a read ends right after CR, only the CR is removed; the LF at the
		/// start of the next chunk then yields an empty message, which FileDataElaboration skips.
		/// With no separator buffered, an empty array is returned and nothing is removed.
		/// </summary>
		public override byte[] Dequeue()
		{
			int liSeparatorIndex = this.firstSeparatorIndex();
            int liEndOfLineIndex = this.firstIndexOf((byte)References.LF);
            if (liSeparatorIndex > -1)
			{
				byte[] baMessage = new byte[liSeparatorIndex];
				Buffer.BlockCopy(this.zbData, 0, baMessage, 0, liSeparatorIndex);

                //2015.10.26 Corretta gestione lettura nuova linea su buffer divisi
                //3980 – Modifiche interfaccia WCSPMSInterface
                byte[] newBuffer;
                if (liSeparatorIndex + 1 == liEndOfLineIndex)
                {
                    newBuffer = new byte[this.ziLength - (baMessage.Length + 2)];
                    Buffer.BlockCopy(this.zbData, liSeparatorIndex + 2, newBuffer, 0, newBuffer.Length);
                }
                else
                {
                    newBuffer = new byte[this.ziLength - (baMessage.Length + 1)];
                    Buffer.BlockCopy(this.zbData, liSeparatorIndex + 1, newBuffer, 0, newBuffer.Length);
                }
                this.ziLength = 0;
				this.Enqueue(newBuffer);
				return baMessage;
			}
			else
			{
				return new byte[0];
			}
		}

        /// <summary>
        /// Whichever of CR or LF comes first ends the message.
        /// </summary>
        internal override int firstSeparatorIndex()
        {
            for (int liIndex = 0; liIndex < ziLength; liIndex++)
            {
                if (zbData[liIndex] == (byte)References.CR)
                {
                    return liIndex;
                }
                if (zbData[liIndex] == (byte)References.LF)
                {
                    return liIndex;
                }
            }

            return -1;
        }
    }
}

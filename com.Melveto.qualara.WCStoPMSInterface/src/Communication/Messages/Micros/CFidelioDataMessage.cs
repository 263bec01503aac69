using System;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{

    /// <summary>
    /// Raw body data that goes on the wire between the begin and end telegram bytes.
    /// </summary>
    internal class CFidelioDataMessage : CLowBaseMessage
    {
        //==========================================================================

        //==========================================================================

        internal CFidelioDataMessage(string sBodyData)
        {
            //indica la codepage Msdos della codifica del guestName verso la PMS, potrebbe essere variabile in base alla nazione di install
            zBBodyData = Encoding.GetEncoding("ibm850").GetBytes(sBodyData);

        }

        /// <summary>
        /// Takes bytes already encoded and does not re-encode them.
        /// </summary>
        internal CFidelioDataMessage(Byte[] bBodyData) : base(bBodyData)
        {
        }

        /// <summary>
        /// Output is always body length + 2. For a 5-byte body the frame is 7 bytes, with begin at
        /// index 0 and end at index 6.
        /// </summary>
        internal override Byte[] getMessageByteArray()
        {
            Byte[] sBytes = new byte[BodyData.Length + 2];
            Buffer.BlockCopy(BodyData, 0, sBytes, 1, BodyData.Length);
            sBytes[0] = TELEGRAM_BEGIN;
            sBytes[(sBytes.Length - 1)] = TELEGRAM_END;
            return sBytes;
        }

        //==========================================================================

        internal override string getBodyDataString()
        {
            // In fidelio body is ascii string with Control Char
            return Encoding.GetEncoding("ibm850").GetString(zBBodyData);
        }


    }
}

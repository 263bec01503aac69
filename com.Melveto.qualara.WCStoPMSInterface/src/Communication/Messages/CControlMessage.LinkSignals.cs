/*
 * Builds the three single-byte link signals of the low-level protocol: acknowledgement, enquiry
 * and negative acknowledgement. Each subclass passes an empty body to the shared base. Each
 * overrides getMessageByteArray to return one constant inherited from CLowBaseMessage, with no
 * begin or end framing around it.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages
{
    /// <summary>
    /// Common base for the body-less signals. It only forwards the body array to CLowBaseMessage.
    /// </summary>
    internal abstract class CControlMessage : CLowBaseMessage
    {
        //==========================================================================
        internal CControlMessage(Byte[] bBodyData)
            : base(bBodyData)
        {
        }
    }

    internal class CACKControlMessage : CControlMessage
    {
        //==========================================================================
        internal CACKControlMessage()
            : base(new byte[0])
        {
        }

        //==========================================================================
        internal override byte[] getMessageByteArray()
        {
            // The whole frame is this single byte. The empty body given to the base is never
            // written out.
            return new byte[] { TELEGRAM_ANSWER_YES };
        }
    }

    internal class CENQControlMessage : CControlMessage
    {
        //==========================================================================
        internal CENQControlMessage()
            : base(new byte[0])
        {
        }

        //==========================================================================
        internal override byte[] getMessageByteArray()
        {
            return new byte[] { TELEGRAM_ENQUIRY };
        }

    }

    internal class CNAKControlMessage : CControlMessage
    {
        //==========================================================================
        internal CNAKControlMessage()
            : base(new byte[0])
        {
        }

        //==========================================================================
        internal override byte[] getMessageByteArray()
        {
            return new byte[] { TELEGRAM_ANSWER_NO };
        }
    }
}

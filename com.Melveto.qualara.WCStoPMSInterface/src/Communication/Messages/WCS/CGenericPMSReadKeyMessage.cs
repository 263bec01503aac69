/*
 * Key management message for a read-key request that reuses the base class parsing and differs
 * only in its validity rule.
 */
using com.Melveto.qualara.WCStoPMSInterface.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    class CGenericPMSReadKeyMessage : CGenericPMSKeyManageInfoMessage
    {
        internal CGenericPMSReadKeyMessage(string message) 
            : base(message)
        {
        }

        internal CGenericPMSReadKeyMessage()
        {
        }

        /// <summary>
        /// The terminal ID is the required field here; an empty one adds TerminalID is Empty to
        /// Message and leaves Status unset.
        /// </summary>
        public override CValidityResponse CheckValidity()
        {
            CValidityResponse response = new CValidityResponse();
            if (TerminalID.isEmpty())
            {
                response.Message += "TerminalID is Empty";
            }
            else
            {
                response.Status = true;
            }
            return response;
        }
    }
}

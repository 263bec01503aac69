/*
 * Key management message for a modify-key request; the base class does all parsing and building,
 * and this class adds only a validity rule.
 */
using com.Melveto.qualara.WCStoPMSInterface.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    class CGenericPMSModifyKeyMessage : CGenericPMSKeyManageInfoMessage
    {
        internal CGenericPMSModifyKeyMessage(string message) 
            : base(message)
        {
        }

        internal CGenericPMSModifyKeyMessage()
            : base()
        {
        }

        /// <summary>
        /// Valid only when the card code is not empty; otherwise Message gains CardCode is Empty
        /// and Status is not set.
        /// </summary>
        public override CValidityResponse CheckValidity()
        {
            CValidityResponse response = new CValidityResponse();
            if (CardCode.isEmpty())
            {
                response.Message += "CardCode is Empty";
            }
            else
            {
                response.Status = true;
            }
            return response;
        }
    }
}

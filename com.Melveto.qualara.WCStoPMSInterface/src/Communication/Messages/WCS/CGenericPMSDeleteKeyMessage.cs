using System;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    /// <summary>
    /// A CLASS TO MANAGE A DELETE KEY MESSAGE 
    /// 
    /// CardCode|TerminalID
    /// </summary>
    class CGenericPMSDeleteKeyMessage : CGenericPMSKeyManageInfoMessage
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Reading constructor
        /// </summary>
        /// <param name="message"></param>
        internal CGenericPMSDeleteKeyMessage(string message) : base(message) { }

        /// <summary>
        /// Emission constructor
        /// </summary>
        internal CGenericPMSDeleteKeyMessage() { }

        #endregion

        #region IValidableMessage (IMPLEMENTATION)
        /// <summary>
        /// Returns the Validity of the Raw String Message
        /// </summary>
        /// <returns></returns>
        public override CValidityResponse CheckValidity()
        {
            CValidityResponse result = new CValidityResponse();

            // Either the card code or the terminal ID on its own makes the message valid.
            if (CardCode.isEmpty() && TerminalID.isEmpty() )
            {
                result.Message += "CardCode and TerminalID are Empty";
            }
          else
            {
                //Sets the valid status
                result.Status = true;
            }

            return result;
        }

        #endregion IValidableMessage (IMPLEMENTATION)
    }
}

/*
 * Represents a create-key message whose fields come from the key-manage base class, where the
 * reading constructor assigns the whole raw string to every field's Value and each field is set up
 * from the configured record format. CheckValidity requires only ReservationCode and TerminalID;
 * the other fields, such as RoomNumber, CardCode and CommonAreas, are not checked here.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    /// <summary>
    /// A CLASS TO MANAGE A CREATE KEY MESSAGE 
    /// 
    /// ReservationCode|RoomNumber|CommonArea1McaCA[].Code |CommonArea1McaCA[].Description|CommonArea1ffcCA[].Code|CommonArea1ffcCA[].Description|CommonArea1wbCA[].Code|CommonArea1wbCA[].Description|CommonArea2McaCA[].Code|CommonArea2McaCA[].Description|CommonArea2ffcCA[].Code|CommonArea2ffcCA[].Description|CommonArea2wbCA[].Code|CommonArea2wbCA[].Description|CommonArea3McaCA[].Code|CommonArea3McaCA[].Description|CommonArea3ffcCA[].Code|CommonArea3ffcCA[].Description|CommonArea3wbCA[].Code|CommonArea3wbCA[].Description|
    /// </summary>
    class CGenericPMSCreateKeyMessage : CGenericPMSKeyManageInfoMessage
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Reading constructor
        /// </summary>
        /// <param name="message"></param>
        internal CGenericPMSCreateKeyMessage(string message) : base(message) { }

        /// <summary>
        /// Emission constructor
        /// </summary>
        internal CGenericPMSCreateKeyMessage() { }

        #endregion

        #region IValidableMessage (IMPLEMENTATION)
        /// <summary>
        /// Returns the Validity of the Raw String Message
        /// </summary>
        /// <returns></returns>
        public override CValidityResponse CheckValidity()
        {
            // The default response has Status false and an empty Message, so a failing check only
            // needs to append its reason.
            CValidityResponse result = new CValidityResponse();

            // Checks stop at the first empty field: with both ReservationCode and TerminalID
            // empty, only the ReservationCode reason is reported.
            if (ReservationCode.isEmpty())
            {
                result.Message += "ReservationCode is Empty";
            }else if ( TerminalID.isEmpty())
            {
                result.Message += "TerminalID is Empty";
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

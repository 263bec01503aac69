namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    /// <summary>
    /// The Class to manage a CHECKOUT MESSAGE
    /// 
    /// ReservationCode|RoomNumber|
    /// </summary>
    class CGenericPMSCheckOutMessage : CGenericPMSRoomDataInfoMessage
    {
        #region CONSTRUCTORS

        /// <summary>
        /// The READING CONSTRUCTOR
        /// </summary>
        /// <param name="message"></param>
        internal CGenericPMSCheckOutMessage(string message) : base(message) { }


        /// <summary>
        /// A EMISSION CONSTRUCTOR
        /// </summary>
        internal CGenericPMSCheckOutMessage() { }


        #endregion

        #region IValidableMessage (IMPLEMENTATION)
        /// <summary>
        /// Either identifier is enough for a check-out; the message is rejected only when both the
        /// reservation code and the room number are empty.
        /// </summary>
        public override CValidityResponse CheckValidity()
        {
            CValidityResponse result = new CValidityResponse();

            if (ReservationCode.isEmpty()  && RoomNumber.isEmpty())
            {
                result.Message += "ReservationCode and RoomNumber are Empty";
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

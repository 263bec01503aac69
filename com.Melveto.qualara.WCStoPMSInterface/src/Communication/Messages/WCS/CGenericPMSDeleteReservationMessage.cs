/*
 * Represents a delete-reservation message on the room-data base class, parsed from raw text or
 * built empty for emission. Unlike check-in and create-reservation, only ReservationCode must be
 * present; RoomNumber, Surname and the dates may be empty and the message is still valid.
 */
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    /// <summary>
    /// CLASS TO MANAGE DELETE RESERVATION MESSAGES
    /// 
    /// ReservationCode|RoomNumber|Surname|ArrivalDate|DepartureDate|
    /// </summary>
    class CGenericPMSDeleteReservationMessage : CGenericPMSRoomDataInfoMessage
    {
               #region CONSTRUCTORS

        /// <summary>
        /// The READING CONSTRUCTOR
        /// </summary>
        /// <param name="message"></param>
        internal CGenericPMSDeleteReservationMessage(string message) : base(message) { }


        /// <summary>
        /// A EMISSION CONSTRUCTOR
        /// </summary>
        internal CGenericPMSDeleteReservationMessage() { }


        #endregion

        #region IValidableMessage (IMPLEMENTATION)
        public override CValidityResponse CheckValidity()
        {
            // Begins with Status false and an empty Message; a non-empty ReservationCode alone
            // flips Status to true.
            CValidityResponse result = new CValidityResponse();

            if (ReservationCode.isEmpty())
            {
                result.Message += "ReservationCode is Empty";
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

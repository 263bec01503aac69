/*
 * Represents a create-reservation message built on the room-data base class, either parsed from
 * raw text by the reading constructor or built empty for emission. Its validity rule matches the
 * check-in message: ReservationCode, RoomNumber, Surname, ArrivalDate and DepartureDate must each
 * be non-empty.
 */
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    /// <summary>
    /// A CLASS TO MANAGE THE CREATE RESERVATION MESSAGE
    /// 
    /// ReservationCode|RoomNumber|Surname|ArrivalDate|DepartureDate|
    /// </summary>
    class CGenericPMSCreateReservationMessage : CGenericPMSRoomDataInfoMessage
    {
        #region CONSTRUCTORS

        /// <summary>
        /// The READING CONSTRUCTOR
        /// </summary>
        /// <param name="message"></param>
        internal CGenericPMSCreateReservationMessage(string message) : base(message) { }


        /// <summary>
        /// A EMISSION CONSTRUCTOR
        /// </summary>
        internal CGenericPMSCreateReservationMessage() { }

        #endregion

        #region IValidableMessage (IMPLEMENTATION)
        public override CValidityResponse CheckValidity()
        {
            // Status stays false unless every check passes; Message starts empty, so += leaves
            // exactly one reason.
            CValidityResponse result = new CValidityResponse();

            // The else-if chain reports only the first empty field in order; for example, a
            // message with only the dates empty reports "ArrivalDate is Empty".
            if (ReservationCode.isEmpty())
            {
                result.Message += "ReservationCode is Empty";
            }else if (RoomNumber.isEmpty())
            {
                result.Message += "RoomNumber is Empty";
            }else if (Surname.isEmpty())
            {
                result.Message += "Surname is Empty";
            }else if (ArrivalDate.isEmpty())
            {
                result.Message += "ArrivalDate is Empty";
            }
            else if (DepartureDate.isEmpty())
            {
                result.Message += "DepartureDate is Empty";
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

/*
 * Represents a check-in message, either parsed from raw text through the room-data base class or
 * built empty for emission, and judges whether it can be acted on. CheckValidity inspects
 * ReservationCode, RoomNumber, Surname, ArrivalDate and DepartureDate in that order and stops at
 * the first empty one, so the response names at most one missing field.
 */
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    /// <summary>
    /// The Class to manage a CHECKIN MESSAGE
    /// 
    /// 
    /// ReservationCode|RoomNumber|Surname|ArrivalDate|DepartureDate|
    /// </summary>
    class CGenericPMSCheckInMessage : CGenericPMSRoomDataInfoMessage
    {
        #region CONSTRUCTORS

        /// <summary>
        /// The READING CONSTRUCTOR
        /// </summary>
        /// <param name="message"></param>
        internal CGenericPMSCheckInMessage(string message) : base(message) { }


        /// <summary>
        /// A EMISSION CONSTRUCTOR
        /// </summary>
        internal CGenericPMSCheckInMessage() { }

        #endregion

        #region IValidableMessage (IMPLEMENTATION)
        public override CValidityResponse CheckValidity()
        {
            // Starts invalid with an empty Message; only the final branch sets Status to true.
            CValidityResponse result = new CValidityResponse();

            // Example: with RoomNumber and Surname both empty, only "RoomNumber is Empty" is
            // reported.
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
            }else if (DepartureDate.isEmpty())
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

/*
 * Sends a change to an existing reservation. The constructor takes the EditReservation definition
 * from configuration and stores the reservation code, room, guest data, arrival and departure
 * dates and the write-waiting flag. DoProcessExecute passes all of these to the receiver's
 * EditReservation, whose out argument fills the array read through PMSRequiredOperations. A true
 * result is logged as Info with the reservation code, and a false one as Error with the receiver's
 * last error code and description. In both cases the flag is returned unchanged.
 */
using System;
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Edit Reservation Command
    /// </summary>
    internal class CWCSEditReservationCommand : CWCSAbstractCommand
    {
        /// <summary>
        /// This stays null until the receiver's out argument sets it during execution, so
        /// PMSRequiredOperations returns null before the command runs.
        /// </summary>
        PMSRequiredOperation[] zPMSRequiredOperations;
        internal PMSRequiredOperation[] PMSRequiredOperations { get { return zPMSRequiredOperations; } }

        /// <summary>
        /// The true default is always overwritten by the constructor's writeWaiting argument, which
        /// is then passed on to the receiver unchanged.
        /// </summary>
        bool isWriteWaiting = true;
        string zReservationCode = string.Empty;
        string zRoomNumber = string.Empty;
        string zFirstName = string.Empty;
        string zLastName = string.Empty;
        string zCity = string.Empty;
        string zCustomerCode = string.Empty;
        /// <summary>
        /// Unlike the create command, these dates are passed through unchanged, with no default
        /// time or ordering fix.
        /// </summary>
        DateTime zArrivalDate = DateTime.MinValue;
        DateTime zDepartureDate = DateTime.MinValue;

        //-------------------------------------------------------------------------
        internal CWCSEditReservationCommand(string reservationCode, string roomNumber, string firstName, string lastName, string city, string customerCode, 
                                            DateTime arrivalDate, DateTime departureDate, bool writeWaiting) : base()
        {
            // The definition is looked up by the EditReservation enum name as text, so renaming
            // that enum member changes which configured entry is used.
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.EditReservation.ToString()];
            zReservationCode = reservationCode;
            zRoomNumber = roomNumber;
            zFirstName = firstName;
            zLastName = lastName;
            zCity = city;
            zCustomerCode = customerCode;
            zArrivalDate = arrivalDate;
            zDepartureDate = departureDate;
            isWriteWaiting = writeWaiting;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // Customer code comes before the names here, a different order from the constructor,
            // so keep the positions lined up when editing.
            bool result = receiver.EditReservation(zReservationCode, zRoomNumber, zCustomerCode, zFirstName, zLastName, zCity, 
                                                    zArrivalDate, zDepartureDate, isWriteWaiting, out zPMSRequiredOperations );
            if (result)
            {
                CEventLogger.Instance.Info(
                    "Edit Reservation Command done without errors; " +
                    "ReservationCode" + zReservationCode);
                return result;
            }
            // The reservation code is not included here, so a failure is identified only by the
            // receiver's last error code and description.
            CEventLogger.Instance.Error(
                "An Error Occours in Edit Reservation Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}

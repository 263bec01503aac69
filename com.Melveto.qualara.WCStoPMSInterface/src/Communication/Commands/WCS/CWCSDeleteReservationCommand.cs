/*
 * Deletes a reservation on the receiver, identified by its reservation code together with room and
 * guest data, and keeps the required-operations array the receiver returns. If a failure has an
 * ErrorCode of 1101, it is logged at info level as a reservation that may already be gone. Any
 * other failure is logged as an error with the receiver's last error. In every case the receiver's
 * boolean is returned.
 */
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Delete Reservation Command
    /// </summary>
    internal class CWCSDeleteReservationCommand : CWCSAbstractCommand
    {
        /// <summary>
        /// Null until DoProcessExecute runs; after that it holds the array DeleteReservation
        /// assigned through its out parameter.
        /// </summary>
        PMSRequiredOperation[] zPMSRequiredOperations;
        internal PMSRequiredOperation[] PMSRequiredOperations { get { return zPMSRequiredOperations; } }

        /// <summary>
        /// The initial true is always replaced by the constructor's writeWaiting argument.
        /// </summary>
        bool isWriteWaiting = true;
        string zReservationCode = string.Empty;
        string zRoomNumber = string.Empty;
        string zFirstName = string.Empty;
        string zLastName = string.Empty;
        string zCity = string.Empty;
        string zCustomerCode = string.Empty;

        //-------------------------------------------------------------------------
        internal CWCSDeleteReservationCommand(string reservationCode, string roomNumber, string firstName, string lastName, string city, string customerCode, bool writeWaiting) : base()
        {
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.DeleteReservation.ToString()];
            zReservationCode = reservationCode;
            zRoomNumber = roomNumber;
            zFirstName = firstName;
            zLastName = lastName;
            zCity = city;
            zCustomerCode = customerCode;
            this.isWriteWaiting = writeWaiting;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            bool result = false;

            // The argument order differs from the constructor's: customer code goes third here,
            // before the names, so the mapping must be kept by hand whenever either signature
            // changes.
            result = receiver.DeleteReservation(zReservationCode, zRoomNumber, zCustomerCode,
                                                zFirstName, zLastName, zCity, this.isWriteWaiting,
                                                out zPMSRequiredOperations);
            if (result)
            {
                CEventLogger.Instance.Info(
                "Delete Reservation Command done without errors; " +
                "ReservationCode" + zReservationCode);
            }
            else
            {
                // ErrorCode is inherited from the command base. A value of 1101 only lowers the
                // log level; the method still returns false.
                if (ErrorCode == 1101)
                {
                    CEventLogger.Instance.Info("Maybe the reservation is just deleted: ReservationNumber: " + zReservationCode); //1101: The indicated reservation does not exist
                }
                else
                {
                    CEventLogger.Instance.Error(
                        "An Error Occours in Delete Reservation Command; " + "ReservationCode" + zReservationCode + " " +
                        "Code: " + receiver.LastErrorCode + " " +
                        "Description: " + receiver.LastErrorDescription);                    
                    
                }
            }
            return result;
        }
    }
}

/*
 * Asks the receiver to add a room to a reservation, gated by the AddRoomToReservation
 * configuration entry, and logs the outcome.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using Melveto.Classes;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal class CWCSAddRoomToReservationCommand: CWCSAbstractCommand
    {
        private String zRoomNumber = String.Empty;
        private String zReservationCode = String.Empty;
        
        internal CWCSAddRoomToReservationCommand(String roomNumber, String reservationCode)
        {
            // Fetched at construction. When this entry is null or disabled, execute returns false
            // without calling the receiver.
            WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement["AddRoomToReservation"];
            zRoomNumber = roomNumber;
            zReservationCode = reservationCode;
        }
        override protected Boolean DoProcessExecute(PMSInterface receiver)
        {
            Boolean executeResult = receiver.AddRoomToReservation(zRoomNumber, zReservationCode);
            if (executeResult)
            {
                CEventLogger.Instance.Info("Add Room To Reservation Command done without errors; RoonNumber: " + zRoomNumber + " Reservation: " + zReservationCode);
            }
            else
            {
                // Logs the receiver's last error. The base execute then copies the same values
                // into ErrorCode and ErrorDescription.
                CEventLogger.Instance.Error("An Error occours during Add Room To Reservation; Code: " + receiver.LastErrorCode.ToString() + " Description: " + receiver.LastErrorDescription);
            }
            return executeResult;
        }
    }
}

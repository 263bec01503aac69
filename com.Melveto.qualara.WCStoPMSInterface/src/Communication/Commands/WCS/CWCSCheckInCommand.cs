/*
 * Wraps one check-in request as a command object. The constructor stores the reservation, customer
 * and room data and binds the command to its configured entry. Later, DoProcessExecute passes
 * every stored value to the receiver's CheckIn and returns the receiver's boolean unchanged. Both
 * outcomes are logged.
 */
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Check-In Command
    /// </summary>
    internal class CWCSCheckInCommand : CWCSAbstractCommand
    {
        string zReservationCode = string.Empty;
        string zCustomerCode = string.Empty;
        string zFirstName = string.Empty;
        string zLastName = string.Empty;
        string zCity = string.Empty;
        string zRoomNumber = string.Empty;
        
        //-------------------------------------------------------------------------
        internal CWCSCheckInCommand(string reservationCode, string customerCode, string firstName, string lastName, string city, string roomNumber)
            :base()
        {
            // The configuration entry is looked up by the enum member's name as a string, here
            // "CheckIn", so the configured element must use exactly that key.
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.CheckIn.ToString()];
            zReservationCode = reservationCode;
            zRoomNumber = roomNumber;
            zFirstName = firstName;
            zLastName = lastName;
            zCity = city;
            zCustomerCode = customerCode;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // The arguments go in the same order the constructor takes them, so any change to the
            // receiver's CheckIn signature must be mirrored in both places.
            bool result = receiver.CheckIn(zReservationCode, zCustomerCode, zFirstName, zLastName, zCity, zRoomNumber);
            if (result)
            {
                CEventLogger.Instance.Info(
                    "Check-In Command done without errors; " +
                    "ReservationNumber: " + zReservationCode);
                return result;
            }
            // The failure details come from the receiver's LastErrorCode and LastErrorDescription,
            // read right after the call. The caller still receives false.
            CEventLogger.Instance.Error(
                "An Error occours during Check-In; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}

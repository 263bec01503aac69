/*
 * Carries one guest check-out to the receiver. Reservation and guest fields are declared here,
 * while zRoomNumber, zIsWriteWaiting and zPmsRequiredOperations come from the
 * CWCSAbstractCheckOutCommand base. The constructor fills those fields, and DoProcessExecute fills
 * the required-operations output. The receiver's result is returned unchanged, and a failure is
 * logged at warning level rather than error.
 */
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// CheckOut Command
    /// </summary>
    internal class CWCSCheckOutCommand : CWCSAbstractCheckOutCommand
    {

        string zReservationCode = string.Empty;
        string zCustomerCode = string.Empty;
        string zFirstName = string.Empty;
        string zLastName = string.Empty;
        string zCity = string.Empty;

        //-------------------------------------------------------------------------
        public CWCSCheckOutCommand(string reservationCode, string customerCode, string firstName, string lastName, string city, string roomNumber, bool isWriteWaiting)
            : base()
        {
            // The configuration entry is looked up by the enum member's name, "CheckOut".
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.CheckOut.ToString()];
            zReservationCode = reservationCode;
            zRoomNumber = roomNumber;
            zFirstName = firstName;
            zLastName = lastName;
            zCity = city;
            zCustomerCode = customerCode;
            // zRoomNumber and zIsWriteWaiting are not declared in this class; they are base
            // fields, set here before any execution and handed straight to CheckOut.
            zIsWriteWaiting = isWriteWaiting;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // zPmsRequiredOperations is assigned through the out parameter, so it holds the
            // receiver's operations only after this call has run. The final argument is always
            // true for this command.
            bool result = receiver.CheckOut(zReservationCode, zCustomerCode, zFirstName, zLastName, zCity, zRoomNumber, zIsWriteWaiting, out zPmsRequiredOperations, true);
            if (result)
            {
                CEventLogger.Instance.Info(
                    "Check Out Command done without errors; " +
                    "Reservation: " + zReservationCode);
                return result;
            }
            CEventLogger.Instance.Warning(
                "An Error Occours during Guest Check-Out Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}

/*
 * Looks up reservation data by room number and customer code, gated by the GetReservationData
 * configuration entry. The customer code is an input stored in the base class's zCustomerCode, so
 * CustomerCode returns it unchanged. The receiver fills the remaining base fields through out
 * arguments.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using Melveto.Classes;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal class CWCSGetReservationDataForRoomAndCustomerCodeCommand: CWCSAbstractGetReservationDataCommand
    {
        private String zRoomNumber = String.Empty;

        internal CWCSGetReservationDataForRoomAndCustomerCodeCommand(String roomNumber, String customerCode)
        {
            // The same key is used by each reservation lookup shown, so disabling it in
            // configuration blocks all of them.
            WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement["GetReservationData"];
            zRoomNumber = roomNumber;
            zCustomerCode = customerCode;
        }
        override protected Boolean DoProcessExecute(PMSInterface receiver)
        {
            // zCustomerCode is passed by value, so the receiver cannot change it. Title, names,
            // city, dates, state and tags come back through out arguments.
            Boolean executeResult = receiver.GetReservationData(zRoomNumber, zCustomerCode, out zCustomerTitle, out zCustomerFirstName, out zCustomerSurName, out zCustomerCity, out zArrivalDate, out zDepartureDate, out zReservationState, out zTagCodes);
            if (executeResult)
            {
                CEventLogger.Instance.Info("Get Reservation Data For Room And Customer Code Command done without errors; Room Number" + zRoomNumber + " Customer Code: " + zCustomerCode);
            }
            else
            {
                CEventLogger.Instance.Error("An Error Occours in Get Reservation Data For Room And Customer Code Command; Code: " + receiver.LastErrorCode.ToString() + " Description: " + receiver.LastErrorDescription);
            }
            return executeResult;
        }
    }
}

/*
 * Looks up reservation data by room number and the customer's first name, surname and city, gated
 * by the GetReservationData configuration entry. The names and city are inputs kept in the base
 * fields. The receiver returns the title, customer code, dates, state and tags through out
 * arguments.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using Melveto.Classes;
 
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal class CWCSGetReservationDataForRoomAndCustomerDataCommand: CWCSAbstractGetReservationDataCommand
    {
        private String zRoomNumber = String.Empty;

        internal CWCSGetReservationDataForRoomAndCustomerDataCommand(String roomNumber, String customerFirstName, String customerSurName, String customerCity)
        {
            WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement["GetReservationData"];
            zRoomNumber = roomNumber;
            zCustomerFirstName = customerFirstName;
            zCustomerSurName = customerSurName;
            zCustomerCity = customerCity;
        }
        override protected Boolean DoProcessExecute(PMSInterface receiver)
        {
            // The first name, surname and city go in by value, so CustomerFirstName,
            // CustomerSurName and CustomerCity return the constructor inputs. The receiver
            // supplies CustomerCode through an out argument.
            Boolean executeResult = receiver.GetReservationData(zRoomNumber, zCustomerFirstName, zCustomerSurName, zCustomerCity, out zCustomerTitle, out zCustomerCode, out zArrivalDate, out zDepartureDate, out zReservationState, out zTagCodes);
            if (executeResult)
            {
                CEventLogger.Instance.Info("Get Reservation Data For Room And Customer Data Command done without errors; Room Number" + zRoomNumber);
            }
            else
            {
                CEventLogger.Instance.Error("An Error Occours in Get Reservation Data For Room And Customer Data Command; Code: " + receiver.LastErrorCode.ToString() + " Description: " + receiver.LastErrorDescription);
            }
            return executeResult;
        }
    }
}

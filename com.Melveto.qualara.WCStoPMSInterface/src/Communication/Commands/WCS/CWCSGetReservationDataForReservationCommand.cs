/*
 * Looks up reservation data by reservation code, gated by the GetReservationData configuration
 * entry. The receiver writes every customer, date, state and tag field of the base class through
 * out arguments.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using Melveto.Classes;
 
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal class CWCSGetReservationDataForReservationCommand: CWCSAbstractGetReservationDataCommand
    {
        private String zReservationCode = String.Empty;
        
        internal CWCSGetReservationDataForReservationCommand(String reservationCode)
        {
            WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement["GetReservationData"];
            zReservationCode = reservationCode;
        }
        override protected Boolean DoProcessExecute(PMSInterface receiver)
        {
            Boolean executeResult = false;
            // Each field the base class exposes is an out argument here, so whatever values this
            // call returns replace any earlier ones, including the MinValue and empty defaults.
            executeResult = receiver.GetReservationData(zReservationCode, out zCustomerTitle, out zCustomerFirstName, out zCustomerSurName, out zCustomerCity, out zCustomerCode, out zArrivalDate, out zDepartureDate, out zReservationState, out zTagCodes);
            if (executeResult)
            {
                CEventLogger.Instance.Info("Get Reservation Data For Reservation Command done without errors; ReservationCode" + zReservationCode);
            }
            else
            {
                CEventLogger.Instance.Error("An Error Occours in Get Reservation Data For Reservation: " + zReservationCode + " Code: " + receiver.LastErrorCode.ToString() + " Description: " + receiver.LastErrorDescription);
            }
            return executeResult;
        }
    }
}

/*
 * Checks a room out through the receiver, gated by the CheckOut configuration entry, and captures
 * the operations the receiver reports as still required.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using Melveto.Classes;
 
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal class CWCSCheckOutRoomCommand: CWCSAbstractCheckOutCommand
    {
        public CWCSCheckOutRoomCommand(String roomNumber, bool isWriteWaiting)
        {
            WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement["CheckOut"];
            zRoomNumber = roomNumber;
            zIsWriteWaiting = isWriteWaiting;
        }
        override protected Boolean DoProcessExecute(PMSInterface receiver)
        {
            // zPmsRequiredOperations is written through the out argument, and callers then read it
            // through PMSRequiredOperations. The last argument is always true here.
            Boolean executeResult = receiver.CheckOut(zRoomNumber, zIsWriteWaiting, out zPmsRequiredOperations, true);
            if (executeResult)
            {
                CEventLogger.Instance.Info("Check Out Room Command done without errors; RoomNumber: " + zRoomNumber);
            }
            else
            {
                // A failure here is logged as a warning, whereas the sibling commands log failures
                // as errors.
                CEventLogger.Instance.Warning("An Error Occours during Guest Check-Out Room Command; Code: " + receiver.LastErrorCode.ToString() + " Description: " + receiver.LastErrorDescription);
            }
            return executeResult;
        }
    }
}

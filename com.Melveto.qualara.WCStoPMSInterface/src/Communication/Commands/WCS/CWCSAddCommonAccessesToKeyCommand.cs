/*
 * Adds each listed common-access room to a tag. For each room it runs a room-number lookup
 * followed by an add-access command. It stops at the first add-access failure and keeps that
 * command's error.
 */
using System;
using System.Collections.Generic;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using Melveto.Classes;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal class CWCSAddCommonAccessesToKeyCommand : CWCSAbstractComposedCommand
    {
        private bool zWriteWaiting;
        private String zReservationCode = String.Empty;
        /// <summary>
        /// The initial empty list is replaced by the constructor argument, so the caller's list is
        /// the one iterated.
        /// </summary>
        private List<String> zCommonAccessesColl = new List<string>();
        private String zTagCode = String.Empty;
        internal CWCSAddCommonAccessesToKeyCommand(String reservationCode, String tagCode, bool writeWaiting, List<String> commonAccessesColl)
        {
            zReservationCode = reservationCode;
            zTagCode = tagCode;
            zWriteWaiting = writeWaiting;
            zCommonAccessesColl = commonAccessesColl;
        }
        override protected bool DoProcessExecute()
        {
            // With an empty list the loop never runs, and the method returns false with no error
            // set.
            Boolean executeResult = false;
            foreach (String roomNumber in zCommonAccessesColl)
            {
                CWCSGetRoomNumberCommand wcsGetRoomNumberCommand = new CWCSGetRoomNumberCommand(roomNumber);
                // A failed lookup skips that room without recording an error. If it was the last
                // room, the method returns false with errorCode unchanged.
                executeResult = wcsGetRoomNumberCommand.execute();
                if (executeResult)
                {
                    // Passes an empty reservation code, and uses the room number returned by the
                    // lookup rather than the raw list entry.
                    CWCSAddAccessToKeyCommand wcsAddAccessToKeyCommand = new CWCSAddAccessToKeyCommand(String.Empty, zTagCode, wcsGetRoomNumberCommand.RoomNumber, zWriteWaiting);
                    executeResult = wcsAddAccessToKeyCommand.execute();
                    if (!executeResult)
                    {
                        errorCode = wcsAddAccessToKeyCommand.ErrorCode;
                        errorDescription = wcsAddAccessToKeyCommand.ErrorDescription;
                        // Stops at the first failed add, so the later rooms are not attempted.
                        break;
                    }
                }
            }
            return executeResult;
        }
    }
}

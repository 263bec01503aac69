/*
 * Fetches the room numbers of a reservation from the receiver, gated by the
 * GetRoomNumberByReservationCode configuration entry, and exposes them as a typed list. The
 * untyped ArrayList from the receiver is filtered to strings on every read of RoomNumbers.
 */
using System;
using System.Collections.Generic;
using Melveto.Classes;
using System.Collections;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal class CWCSGetRoomNumberByReservationCodeCommand : CWCSAbstractCommand
    {
        private String zReservationNumber = String.Empty;
        /// <summary>
        /// Starts empty, so RoomNumbers returns an empty list before execute has run.
        /// </summary>
        private ArrayList zRoomNumbers = new ArrayList();
        /// <summary>
        /// Returns the constructor input. The lookup never changes it.
        /// </summary>
        internal String ReservationNumber
        {
            get { return zReservationNumber; }
        }
        /// <summary>
        /// Built fresh on each read, and entries that are not strings are dropped. For example, an
        /// ArrayList of "101", 5 and "102" gives ["101", "102"].
        /// </summary>
        internal List<String> RoomNumbers
        {
            get
            {
                List<String> roomNumbers = new List<string>();
                foreach (object obj in zRoomNumbers)
                {
                    if (obj is String)
                    {
                        roomNumbers.Add((String)obj);
                    }
                }
                return roomNumbers;
            }
        }
        internal CWCSGetRoomNumberByReservationCodeCommand(String reservationNumber)
        {
            WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement["GetRoomNumberByReservationCode"];
            zReservationNumber = reservationNumber;
        }
        override protected Boolean DoProcessExecute(PMSInterface receiver)
        {
            // The receiver fills zRoomNumbers through the out argument, so it may replace the
            // list.
            Boolean executeResult = receiver.GetRoomNumbersByReservationCode(zReservationNumber, out zRoomNumbers);
            if (executeResult)
            {
                CEventLogger.Instance.Info("Get Room Number By Reservation Code Command done without errors");
            }
            else
            {
                // Logs the receiver's last error. The base execute then copies the same values
                // into ErrorCode and ErrorDescription.
                CEventLogger.Instance.Error("An Error Occours in Get Room Number By Reservation Code Command; Code: " + receiver.LastErrorCode.ToString() + " Description: " + receiver.LastErrorDescription);
            }
            return executeResult;
        }
    }
}

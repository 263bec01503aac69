/*
 * Holds pending guest-info-change messages per instance. Each one is keyed by reservation number,
 * old room number and destination room number joined with dots. A key-data-change message with the
 * same three values can then look up its matching guest-info change and later remove it. Only the
 * first message per key is kept.
 */
using System;
using System.Collections.Generic;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros
{
    internal class CFidelioPendingGuestInfoChange
    {
        /// <summary>
        /// Unlike the key-data-change store, this map belongs to each instance, so separate
        /// instances do not see each other's entries.
        /// </summary>
        private Dictionary<string, CFidelioGuestInfoChangeMessage> zGuestInfoChange =
            new Dictionary<string, CFidelioGuestInfoChangeMessage>();

        internal void AddGuestInfoChange(CFidelioGuestInfoChangeMessage message)
        {
            // For reservation 123 moving from room 101 to room 205, the key is "123.101.205".
            String sKey = message.ReservationNumber.Value + "." + message.OldRoomNumber.Value + "." +
                          message.DestinationRoomNumber.Value;

            // A second message with the same key is logged and dropped, so the first one stays
            // until it is removed.
            if (!zGuestInfoChange.ContainsKey(sKey))
            {
                zGuestInfoChange.Add(sKey, message);
            }
            else
            {
                CEventLogger.Instance.Warning("Guest Info Change for key: " + sKey +
                                              " Just present, the message will be ignored.");
            }
        }

        /// <summary>
        /// The lookup uses a key-data-change message and builds the key the same way. It returns
        /// null when no guest-info change has been stored for that key.
        /// </summary>
        internal CFidelioGuestInfoChangeMessage GetGuestInfoChange(CFidelioKeyDataChangeMessage message)
        {
            String sKey = message.ReservationNumber.Value + "." + message.OldRoomNumber.Value + "." +
                          message.DestinationRoomNumber.Value;
            if (zGuestInfoChange.ContainsKey(sKey))
            {
                return zGuestInfoChange[sKey];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        internal void RemoveGuestInfoChange(CFidelioKeyDataChangeMessage message)
        {
            String sKey = message.ReservationNumber.Value + "." + message.OldRoomNumber.Value + "." +
                          message.DestinationRoomNumber.Value;
            if (zGuestInfoChange.ContainsKey(sKey))
            {
                zGuestInfoChange.Remove(sKey);
            }
        }
    }
}

/*
 * Holds pending key-data-change messages keyed by reservation number, old room number and
 * destination room number joined with dots. A guest-info-change message with the same three values
 * can then look up, and later remove, the matching key-data change. It mirrors the
 * guest-info-change store, except that its map is static.
 */
using System;
using System.Collections.Generic;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros
{
    internal class CFidelioPendingKeyDataChange
    {
        /// <summary>
        /// The map is static, so every instance reads and writes the same entries, and those
        /// entries outlive any single instance.
        /// </summary>
        private static Dictionary<string, CFidelioKeyDataChangeMessage> zKeyDataChange =
            new Dictionary<string, CFidelioKeyDataChangeMessage>();

        internal void AddKeyDataChange(CFidelioKeyDataChangeMessage message)
        {
            // For reservation 123 moving from room 101 to room 205, the key is "123.101.205".
            String sKey = message.ReservationNumber.Value + "." + message.OldRoomNumber.Value + "." +
                          message.DestinationRoomNumber.Value;

            // When the key is already present, the later message is only logged, so the first
            // message wins.
            if (!zKeyDataChange.ContainsKey(sKey))
            {
                zKeyDataChange.Add(sKey, message);
            }
            else
            {
                CEventLogger.Instance.Warning("Key Data Change for key: " + sKey +
                                              " Just present, the message will be ignored.");
            }
        }

        /// <summary>
        /// The lookup is keyed from a guest-info-change message and returns null when nothing is
        /// pending for it.
        /// </summary>
        internal CFidelioKeyDataChangeMessage GetKeyDataChange(CFidelioGuestInfoChangeMessage message)
        {
            String sKey = message.ReservationNumber.Value + "." + message.OldRoomNumber.Value + "." +
                          message.DestinationRoomNumber.Value;
            if (zKeyDataChange.ContainsKey(sKey))
            {
                return zKeyDataChange[sKey];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        internal void RemoveKeyDataChange(CFidelioGuestInfoChangeMessage message)
        {
            String sKey = message.ReservationNumber.Value + "." + message.OldRoomNumber.Value + "." +
                          message.DestinationRoomNumber.Value;
            if (zKeyDataChange.ContainsKey(sKey))
            {
                zKeyDataChange.Remove(sKey);
            }
        }
    }
}

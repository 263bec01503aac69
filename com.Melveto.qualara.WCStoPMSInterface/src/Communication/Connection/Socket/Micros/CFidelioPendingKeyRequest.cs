/*
 * Collects key request messages by reservation number and room number joined with a dot, keeping
 * every request in arrival order. A guest check-in message for the same reservation and room later
 * fetches the whole group and removes it.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros;
using System.Collections.Generic;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros
{
    internal class CFidelioPendingKeyRequest
    {
        private Dictionary<string, List<CFidelioKeyRequestMessage>> zKeyRequestColl =
            new Dictionary<string, List<CFidelioKeyRequestMessage>>();

        internal void AddKeyRequest(CFidelioKeyRequestMessage message)
        {
            // For reservation 123 and room 101, the key is "123.101".
            string sKey = message.ReservationNumber.Value + "." + message.RoomNumber.Value;
            if (zKeyRequestColl.ContainsKey(sKey))
            {
                // Repeated requests for the same key are all kept, unlike the single-entry pending
                // stores.
                zKeyRequestColl[sKey].Add(message);
            }
            else
            {
                List<CFidelioKeyRequestMessage> singleColl = new List<CFidelioKeyRequestMessage>();
                singleColl.Add(message);
                zKeyRequestColl.Add(sKey, singleColl);
            }
        }

        /// <summary>
        /// This reports whether any request is already queued for the same reservation and room.
        /// </summary>
        internal bool ContainsKey(CFidelioKeyRequestMessage message)
        {
            string sKey = message.ReservationNumber.Value + "." + message.RoomNumber.Value;
            return zKeyRequestColl.ContainsKey(sKey);
        }

        internal List<CFidelioKeyRequestMessage> GetKeyRequestColl(CFidelioGuestCheckInMessage message)
        {
            // This key is built from ToString on the check-in's fields rather than from .Value. It
            // matches a stored group only when both produce the same text, and a null field
            // contributes an empty string, for example ".101".
            string sKey = message.ReservationNumber?.ToString() + "." + message.RoomNumber?.ToString();
            if (zKeyRequestColl.ContainsKey(sKey))
            {
                return zKeyRequestColl[sKey];
            }
            else
            {
                // A fresh empty list stands for "none pending", so callers can iterate without a
                // null check. Changes to that list are not stored.
                return new List<CFidelioKeyRequestMessage>();
            }
        }

        internal void RemoveKeyRequestColl(CFidelioGuestCheckInMessage message)
        {
            // Removal drops the whole group for the key; it does nothing when no group is present.
            string sKey = message.ReservationNumber?.ToString() + "." + message.RoomNumber?.ToString();
            if (zKeyRequestColl.ContainsKey(sKey))
            {
                zKeyRequestColl.Remove(sKey);
            }
        }
    }
}

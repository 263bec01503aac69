/*
 * Builds the Fidelio-specific pieces the socket layer needs: a data buffer of a given maximum
 * length, and the typed message for a received body. The message type is chosen by comparing the
 * body's first two characters with identifiers taken from the configured command map. The
 * comparisons run in a fixed order and the first match wins. Bodies of two characters or fewer
 * yield an empty message and unrecognised identifiers yield null, so callers must handle both
 * outcomes.
 */
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;
using MCFB = com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros
{
    /// <summary>
    /// CFidelioSocketManager creates this factory through CreateFactory and keeps it for the data
    /// buffer of each connection.
    /// </summary>
    internal class CFidelioPMSFactory : CAbstractPMSFactory
    {
        /// <summary>
        /// The socket manager asks for a maximum length of 1024 bytes.
        /// </summary>
        internal override IDataBuffer CreateDataBuffer(Int32 iMaxLength)
        {
            return new CFidelioDataBuffer(iMaxLength);
        }

        /// <summary>
        /// Creates a new message from of message.
        /// </summary>
        internal MCFB.CFidelioBaseMessage CreateMessage(Messages.CLowBaseMessage message)
        {
            // The whole body text is used both to pick the message type and as the new message's
            // input.
            string sDataString = message.getBodyDataString();
            // A body with only an identifier and no payload, such as two characters exactly, is
            // treated as empty rather than matched; a three-character body goes on to matching.
            if (sDataString.Length <= 2)
            {
                CEventLogger.Instance.Trace("Message length too short" + sDataString);
                return new MCFB.CFidelioEmptyMessage();
            }

            // Past the length check the body always has at least three characters, so the
            // identifier is its first two characters.
            string sIdentifier = (sDataString.Length <= 2 ? "" : sDataString.Substring(0, 2));
            // Identifiers come from configuration rather than from constants here. Changing a
            // command's Identifier in configuration therefore changes which bodies reach which
            // message class.
            CFidelioCommandsBasicMap Comms = Configuration.CFidelioConfiguration.Instance.CommandManagerElement.Commands;
            // Matching ignores case under the invariant culture, so "ab" and "AB" select the same
            // branch. If two commands were configured with the same identifier, only the earlier
            // branch in this sequence could ever be reached.
            if (sIdentifier.Equals(Comms["DBResyncEnd"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Database Resync End");
                // Each message class receives the full body, including the two identifier
                // characters, and parses it itself.
                return new MCFB.CFidelioDatabaseResyncEndMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["DBResyncReq"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Database Resync Request");
                return new MCFB.CFidelioDatabaseResyncRequestMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["DBResyncStart"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Database Resync Start");
                return new MCFB.CFidelioDatabaseResyncStartMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["GCheckIn"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Guest Check-In");
                return new MCFB.CFidelioGuestCheckInMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["GCheckOut"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Guest Check-Out");
                return new MCFB.CFidelioGuestCheckOutMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["GInfoChange"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Guest Info Change");
                return new MCFB.CFidelioGuestInfoChangeMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["KeyAnswer"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Key Answer");
                return new MCFB.CFidelioKeyAnswerMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["KeyDataChange"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Key Data Change");
                return new MCFB.CFidelioKeyDataChangeMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["KeyDelete"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Key Delete");
                return new MCFB.CFidelioKeyDeleteMessage(sDataString);
            }
            // The command named KeyRead produces a key read request message.
            if (sIdentifier.Equals(Comms["KeyRead"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Key Read");
                return new MCFB.CFidelioKeyReadRequestMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["KeyRequest"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Key Request");
                // Key request messages built here are the ones CFidelioPendingKeyRequest groups by
                // reservation and room.
                return new MCFB.CFidelioKeyRequestMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["LinkAlive"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Link Alive");
                return new MCFB.CFidelioLinkAliveMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["LinkDesc"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Link Description");
                return new MCFB.CFidelioLinkDescriptionMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["LinkEnd"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Link End");
                return new MCFB.CFidelioLinkEndMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["LinkRecord"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Link Record");
                return new MCFB.CFidelioLinkRecordMessage(sDataString);
            }
            if (sIdentifier.Equals(Comms["LinkStart"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Link Start");
                return new MCFB.CFidelioLinkStartMessage(sDataString);
            }
            // This is the last known command; anything that has not matched by here is unknown.
            if (sIdentifier.Equals(Comms["RoomEStatus"].Identifier, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Info("Message to process: \"" + sDataString + "\"Fidelio Room Equipment Status");
                return new MCFB.CFidelioRoomEquipmentStatusMessage(sDataString);
            }
            // Unlike a too-short body, which yields an empty message, an unknown identifier yields
            // null after the warning.
            CEventLogger.Instance.Warning("Unknown Message to process: \"" + sDataString + "\"");
            return null;
        }
    }
}

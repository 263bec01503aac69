/*
 * Models the room equipment status command, converting between a separator-delimited text record
 * and six typed fields: reservation number, room number, clear text, do-not-disturb, message light
 * status and room status. Parsing splits a received string into tokens and matches each token to a
 * field with IsA. The value constructor builds an outgoing message from plain strings and
 * booleans. getFieldList and getRecordIndicator describe the record through
 * IFidelioMessageFieldListable, DoGetMessageString produces the outgoing text, and the command
 * identifier and field definitions come from the static configuration singleton.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;
using System.Text;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    class CFidelioRoomEquipmentStatusMessage : CFidelioBaseMessage, IFidelioMessageFieldListable
    {
        internal static string CommandID
        {
            get { return commandID; }
        }

        /// <summary>
        /// Each field is bound to its configured definition by key and starts as String.Empty, so
        /// any field the parser or constructor does not set stays empty. These initializers can use
        /// the static fieldManagerElement because static initializers run before any instance is
        /// built.
        /// </summary>
        private CFidelioReservationNumberField   reservationNumber   = new CFidelioReservationNumberField  (fieldManagerElement.Fields["ResNumber"],          String.Empty);
        private CFidelioClearTextField            clearText          = new CFidelioClearTextField           (fieldManagerElement.Fields["ClearText"],          String.Empty);
        private CFidelioRoomNumberField           roomNumber         = new CFidelioRoomNumberField          (fieldManagerElement.Fields["RoomNumber"],         String.Empty);
        private CFidelioDoNotDisturbField         doNotDisturb       = new CFidelioDoNotDisturbField        (fieldManagerElement.Fields["DoNotDisturb"],       String.Empty);
        private CFidelioMessageLightStatusField   messageLightStatus = new CFidelioMessageLightStatusField  (fieldManagerElement.Fields["MessagLightStatus"],   String.Empty);
        private CFidelioRoomStatusField           roomStatus         = new CFidelioRoomStatusField          (fieldManagerElement.Fields["RoomStatus"],         String.Empty);

        internal CFidelioRoomEquipmentStatusMessage(string message)
            : this()
        {
            // The configured separator must be exactly one character, because Char.Parse throws
            // otherwise; empty tokens, such as those between doubled separators, are dropped by
            // RemoveEmptyEntries.
            string[] temp = message.Split(new char[] { System.Char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, System.StringSplitOptions.RemoveEmptyEntries);
            if (isMessageOfSelectedType(message, commandID))
            {
                for (int i = 0; i < temp.Length; i++)
                {
                    // Tokens equal to the command identifier, compared without regard to case, are
                    // skipped so that only field tokens reach the matching chain.
                    if (!temp[i].Equals(String.Empty) && !temp[i].Equals(commandID, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        CFidelioBaseField fidelioField = new CFidelioBaseField(temp[i]);
                        // The first definition the token IsA matches receives its value; a token
                        // that matches none is logged as a warning and ignored rather than
                        // stopping the parse.
                        if (fidelioField.IsA(reservationNumber))
                        {
                            this.reservationNumber.Value = fidelioField.Value;
                        }
                        else if (fidelioField.IsA(clearText))
                        {
                            this.clearText.Value = fidelioField.Value;
                        }
                        else if (fidelioField.IsA(roomNumber))
                        {
                            this.roomNumber.Value = fidelioField.Value;
                        }
                        else if (fidelioField.IsA(doNotDisturb))
                        {
                            this.doNotDisturb.Value = fidelioField.Value;
                        }
                        else if (fidelioField.IsA(messageLightStatus))
                        {
                            this.messageLightStatus.Value = fidelioField.Value;
                        }
                        else if (fidelioField.IsA(roomStatus))
                        {
                            this.roomStatus.Value = fidelioField.Value;
                        }
                        else if (!fidelioField.FieldID.Equals(CommandID, System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            CEventLogger.Instance.Warning("Unexpected Field into Command" + fidelioField.FieldProperties);
                        }
                    }
                }
            }
            else
            {
                // A record of another type is not parsed at all; the message keeps its empty
                // defaults and only a warning is logged.
                CEventLogger.Instance.Warning("Expected \"Room Equipment Status\" and found: " + message);
            }
        }

        internal CFidelioRoomEquipmentStatusMessage(string reservationNumber, string roomNumber, string clearText,
                                                    bool doNotDisturb, bool messageLightStatus, string roomStatus)
            : this()
        {
            this.reservationNumber.Value    = reservationNumber;
            this.roomNumber.Value           = roomNumber;
            this.clearText.Value            = clearText;
            // The booleans become Y or N, the same flag the DoNotDisturb and MessageLightStatus
            // getters test for.
            this.doNotDisturb.Value         = doNotDisturb          ? "Y" : "N";
            this.messageLightStatus.Value   = messageLightStatus    ? "Y" : "N";
            this.roomStatus.Value           = roomStatus;
        }

        internal CFidelioRoomEquipmentStatusMessage()
        :base()
        {
        }

        /// <summary>
        /// Concatenates the configured properties of all six fields in a fixed order, which differs
        /// from the order and content DoGetMessageString writes.
        /// </summary>
        public string getFieldList()
        {
            StringBuilder temp = new StringBuilder();
            temp.Append(reservationNumber.FieldProperties);
            temp.Append(roomNumber.FieldProperties);
            temp.Append(clearText.FieldProperties);
            temp.Append(doNotDisturb.FieldProperties);
            temp.Append(messageLightStatus.FieldProperties);
            temp.Append(roomStatus.FieldProperties);
            return temp.ToString();
        }

        public string getRecordIndicator()
        {
            return commandID;
        }

        /// <summary>
        /// Writes only the upper-cased command identifier, room number, clear text and room status,
        /// each followed by a separator. The reservation number, do-not-disturb and message light
        /// status are held but not included in the outgoing text.
        /// </summary>
        protected override void  DoGetMessageString(StringBuilder sb)
        {
            sb.Append(CFidelioRoomEquipmentStatusMessage.commandID.ToUpperInvariant());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.roomNumber.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.clearText.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.roomStatus.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
        }

        internal string ClearText
        {
            get { return this.clearText.Value; }
        }

        internal string RoomNumber
        {
            get { return this.roomNumber.Value; }
        }

        internal string RoomStatus
        {
            get { return this.roomStatus.Value; }
        }

        internal bool DoNotDisturb
        {
            // True only for Y in any case; N, an empty value or any other text gives false.
            get { return this.doNotDisturb.Value.Equals("Y", System.StringComparison.InvariantCultureIgnoreCase) ? true : false; }
        }

        internal bool MessageLightStatus
        {
            get { return this.messageLightStatus.Value.Equals("Y", System.StringComparison.InvariantCultureIgnoreCase) ? true : false; }
        }

        /// <summary>
        /// Resolved once from configuration when the class is first used; CommandID and
        /// getRecordIndicator both return this value.
        /// </summary>
        private static string commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["RoomEStatus"].Identifier;
        private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;
    }
}

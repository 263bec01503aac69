/*
 * Parses an inbound key delete record. The text is split on the configured one-character separator
 * and its type is checked against the configured command identifier. Each remaining segment is
 * then matched in turn against seven typed field objects whose codes come from the shared
 * configuration. Matched values are stored, with the room number stripped of leading zeros, and
 * unknown codes are logged as warnings. Callers read the stored field objects, including the
 * separate date and time fields, through properties.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;
using System.Text;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    /// <summary>
    /// Key delete record, parsed from an incoming message only.
    /// </summary>
    internal class CFidelioKeyDeleteMessage : CFidelioBaseMessage, IFidelioMessageFieldListable
    {
        /// <summary>
        /// Read once, when the type is first used, and initialised before the instance field
        /// initialisers below look up their definitions in it.
        /// </summary>
        private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;

        /// <summary>
        /// Every field starts as String.Empty, so a code missing from the text leaves that field
        /// empty.
        /// </summary>
        private CFidelioReservationNumberField reservationNumber = new CFidelioReservationNumberField(fieldManagerElement.Fields["ResNumber"], String.Empty);
        private CFidelioRoomNumberField roomNumber = new CFidelioRoomNumberField(fieldManagerElement.Fields["RoomNumber"], String.Empty);
        private CFidelioSuiteInfoField suiteInfo = new CFidelioSuiteInfoField(fieldManagerElement.Fields["SuiteInfo"], String.Empty);
        private CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"], String.Empty);
        private CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"], String.Empty);
        private CFidelioKeyCoderField keyCoder = new CFidelioKeyCoderField(fieldManagerElement.Fields["KeyCoder"], String.Empty);
        private CFidelioWorkstationIDField workstationID = new CFidelioWorkstationIDField(fieldManagerElement.Fields["WorkstationID"], String.Empty);
        /// <summary>
        /// Read once at type initialisation. The type check, the skip of the identifier segment and
        /// the unknown-field test all compare against it.
        /// </summary>
        private static String commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["KeyDelete"].Identifier;

        internal static String CommandID
        {
            get
            {
                return CFidelioKeyDeleteMessage.commandID;
            }
        }

        #region Constructors
        /// <summary>
        /// Leaves every field at its empty initial value. The parsing constructor chains here
        /// first.
        /// </summary>
        internal CFidelioKeyDeleteMessage() : base() { }

        /// <summary>
        /// RemoveEmptyEntries drops the empty pieces between adjacent or trailing separators, and
        /// the split runs whether or not the type check passes.
        /// </summary>
        internal CFidelioKeyDeleteMessage(String message) : this()
        {
            // Char.Parse throws unless the configured separator is a single character.
            String[] commandFields = message.Split(new char[] { Char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);

            // When the record type does not match, a warning is logged and every field stays
            // empty.
            if (CFidelioKeyDeleteMessage.isMessageOfSelectedType(message, CFidelioKeyDeleteMessage.commandID))
            {
                // A segment equal to the command ID is skipped. A segment whose parsed code equals
                // the command ID but carries extra text matches no branch and is ignored silently.
                foreach (String commandField in commandFields)
                {
                    // Checks for executability
                    if (commandField.Equals(String.Empty) || commandField.Equals(CFidelioKeyDeleteMessage.commandID, StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    // The room value is trimmed of leading zeros, so "0105" becomes "105" and
                    // "000" becomes empty. The unknown-field warning logs the wrapped field's
                    // FieldProperties rather than the raw segment text.
                    CFidelioBaseField field = new CFidelioBaseField(commandField);

                    // The first matching field wins. A repeated field code keeps its last value.
                    if (field.IsA(this.reservationNumber))
                        this.reservationNumber.Value = field.Value;
                    else if (field.IsA(this.roomNumber))
                        this.roomNumber.Value = field.Value.TrimStart('0');
                    else if (field.IsA(this.suiteInfo))
                        this.suiteInfo.Value = field.Value;
                    else if (field.IsA(this.date))
                        this.date.Value = field.Value;
                    else if (field.IsA(this.time))
                        this.time.Value = field.Value;
                    else if (field.IsA(this.keyCoder))
                        this.keyCoder.Value = field.Value;
                    else if (field.IsA(this.workstationID))
                        this.workstationID.Value = field.Value;
                    // Checks for unknown keys
                    else if (!field.FieldID.Equals(CFidelioKeyDeleteMessage.CommandID, StringComparison.InvariantCultureIgnoreCase))
                        CEventLogger.Instance.Warning("Unexpected Field " + field.FieldProperties + " into Command \"Key Delete\"");
                }
            }
            else
                CEventLogger.Instance.Warning("Expected \"Key Delete\" and found: " + message);
        }
        #endregion Constructors


        #region Public methods
        /// <summary>
        /// Field codes are joined with no separator, in declaration order.
        /// </summary>
        public String getFieldList()
        {
            // This order follows the field declarations and the parse chain, so a new field must
            // be added in all three places.
            StringBuilder messageFields = new StringBuilder();
            messageFields.Append(this.reservationNumber.FieldID);
            messageFields.Append(this.roomNumber.FieldID);
            messageFields.Append(this.suiteInfo.FieldID);
            messageFields.Append(this.date.FieldID);
            messageFields.Append(this.time.FieldID);
            messageFields.Append(this.keyCoder.FieldID);
            messageFields.Append(this.workstationID.FieldID);

            return messageFields.ToString();
        }

        /// <summary>
        /// Returns the configured identifier, the same value the constructor checks against.
        /// </summary>
        public String getRecordIndicator()
        {
            return CFidelioKeyDeleteMessage.commandID;
        }
        #endregion Public methods


        #region Properties
        /// <summary>
        /// Returns the stored field object, not a copy, so setting its Value changes this record.
        /// This holds for the other properties too.
        /// </summary>
        internal CFidelioKeyCoderField KeyCoder
        {
            get
            {
                return this.keyCoder;
            }
        }

        internal CFidelioRoomNumberField RoomNumber
        {
            get
            {
                return this.roomNumber;
            }
        }

        internal CFidelioWorkstationIDField WorkstationID
        {
            get
            {
                return this.workstationID;
            }
        }

        /// <summary>
        /// Unlike the other records, the raw date and time fields are exposed, and no combined
        /// DateTime is parsed here.
        /// </summary>
        internal CFidelioDateField Date
        {
            // Callers must combine this field with Time themselves, using the field type's format,
            // if they need a DateTime.
            get
            {
                return this.date;
            }
        }

        internal CFidelioReservationNumberField ReservationNumber
        {
            get
            {
                return this.reservationNumber;
            }
        }

        internal CFidelioSuiteInfoField SuiteInfo
        {
            get
            {
                return this.suiteInfo;
            }
        }

        internal CFidelioTimeField Time
        {
            get
            {
                return this.time;
            }
        }
        #endregion Properties
         /// <summary>
         /// Inbound-only: parsed from text and never built here.
         /// </summary>
         protected override void DoGetMessageString(StringBuilder sb)
         {
             // Any request to write this record out as text ends with NotSupportedException.
             throw new NotSupportedException();
         }
     }
}

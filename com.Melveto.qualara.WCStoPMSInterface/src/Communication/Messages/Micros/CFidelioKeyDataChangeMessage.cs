/*
 * Parses an inbound key data change record. The text is split on the configured one-character
 * separator and its record type is checked against the configured command identifier. Each
 * remaining segment is then wrapped as a generic field and matched in turn against thirteen typed
 * field objects whose codes come from the shared configuration. Matched values are copied into
 * those objects: room numbers lose their leading zeros and the guest name is cleaned, while
 * unmatched codes are logged as warnings. Callers read the field objects through properties,
 * combine date and time fields into DateTime values, and ask whether the record is a room move.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using System;
using System.Text;
using System.Globalization;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    /// <summary>
    /// Key data change record, parsed from an incoming message only. It carries the destination
    /// room and the old room, so callers can detect a room move.
    /// </summary>
    internal class CFidelioKeyDataChangeMessage : CFidelioBaseMessage, IFidelioMessageFieldListable, IFidelioRoomMovableMessage
    {
        /// <summary>
        /// Static, so it is read once, when the type is first used. It is initialised before any
        /// instance field initialiser below uses it to look up field definitions, so later
        /// configuration changes are not seen.
        /// </summary>
        private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;

        /// <summary>
        /// Every field starts with String.Empty as its value, so a code absent from the incoming
        /// text leaves that field empty rather than null.
        /// </summary>
        private CFidelioReservationNumberField reservationNumber = new CFidelioReservationNumberField(fieldManagerElement.Fields["ResNumber"], String.Empty);
        /// <summary>
        /// The destination room uses the generic "RoomNumber" code; the old room has its own code.
        /// </summary>
        private CFidelioRoomNumberField destinationRoomNumber = new CFidelioRoomNumberField(fieldManagerElement.Fields["RoomNumber"], String.Empty);
        private CFidelioSuiteInfoField suiteInfo = new CFidelioSuiteInfoField(fieldManagerElement.Fields["SuiteInfo"], String.Empty);
        private CFidelioRoomNumberField oldRoomNumber = new CFidelioRoomNumberField(fieldManagerElement.Fields["OldRoomNumber"], String.Empty);
        private CFidelioSuiteInfoField oldRoomSuiteInfo = new CFidelioSuiteInfoField(fieldManagerElement.Fields["OldSuiteInfo"], String.Empty);
        private CFidelioGuestNameField guestName = new CFidelioGuestNameField(fieldManagerElement.Fields["GName"], String.Empty);
        private CFidelioDateField guestArrivalDate = new CFidelioDateField(fieldManagerElement.Fields["GArrivalDate"], String.Empty);
        private CFidelioDateField guestDepartureDate = new CFidelioDateField(fieldManagerElement.Fields["GDepartureDate"], String.Empty);
        private CFidelioTimeField departureTime = new CFidelioTimeField(fieldManagerElement.Fields["DepartureTime"], String.Empty);
        private CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"], String.Empty);
        private CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"], String.Empty);
        private CFidelioKeyCoderField keyCoder = new CFidelioKeyCoderField(fieldManagerElement.Fields["KeyCoder"], String.Empty);
        private CFidelioWorkstationIDField workstationID = new CFidelioWorkstationIDField(fieldManagerElement.Fields["WorkstationID"], String.Empty);
        /// <summary>
        /// Read once at type initialisation, like the field manager above. The constructor's type
        /// check, its skip of the identifier segment and the final unknown-field test all compare
        /// against this value.
        /// </summary>
        private static String commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["KeyDataChange"].Identifier;

        /// <summary>
        /// Exposes the same configured identifier that getRecordIndicator returns.
        /// </summary>
        internal static String CommandID
        {
            get
            {
                return CFidelioKeyDataChangeMessage.commandID;
            }
        }

        #region Constructors
        /// <summary>
        /// Leaves every field at its empty initial value. The parsing constructor chains here, so
        /// the field initialisers have already run before any segment is matched.
        /// </summary>
        internal CFidelioKeyDataChangeMessage() : base() { }

        /// <summary>
        /// The text is split before the type check, and RemoveEmptyEntries drops the empty pieces
        /// left by adjacent or trailing separators.
        /// </summary>
        internal CFidelioKeyDataChangeMessage(String message) : this()
        {
            // Char.Parse throws unless the configured separator is exactly one character.
            String[] commandFields = message.Split(new char[] { Char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);

            // If the type check fails, every field stays empty and a warning is logged; properties
            // that parse dates will then throw.
            if (CFidelioKeyDataChangeMessage.isMessageOfSelectedType(message, CFidelioKeyDataChangeMessage.commandID))
            {
                // A segment equal to the command ID is skipped outright. A segment whose parsed
                // code equals the command ID but carries extra text falls through every branch and
                // is ignored without a warning. Any other unmatched segment is logged.
                foreach (String commandField in commandFields)
                {
                    // Checks for executability
                    if (commandField.Equals(String.Empty) || commandField.Equals(CFidelioKeyDataChangeMessage.commandID, StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    // The raw segment is wrapped so that its code can be compared with each typed
                    // field through IsA. Room values are trimmed of leading zeros: for example
                    // "0105" becomes "105", and "000" becomes an empty string, which IsRoomMove
                    // treats as no old room.
                    CFidelioBaseField field = new CFidelioBaseField(commandField);

                    // The first matching field wins. A repeated code overwrites the earlier value.
                    if (field.IsA(this.reservationNumber))
                        this.reservationNumber.Value = field.Value;
                    else if (field.IsA(this.destinationRoomNumber))
                        this.destinationRoomNumber.Value = field.Value.TrimStart('0');
                    else if (field.IsA(this.suiteInfo))
                        this.suiteInfo.Value = field.Value;
                    else if (field.IsA(this.oldRoomNumber))
                        this.oldRoomNumber.Value = field.Value.TrimStart('0');
                    else if (field.IsA(this.oldRoomSuiteInfo))
                        this.oldRoomSuiteInfo.Value = field.Value;
                    else if (field.IsA(this.guestName))
                    {
                        // The guest name is the only value that gets extra processing after
                        // assignment.
                        this.guestName.Value = field.Value;
                        // CleanField is run after the value is set, because it acts on the stored
                        // value.
                        this.guestName.CleanField();
                    }
                    else if (field.IsA(this.guestArrivalDate))
                        this.guestArrivalDate.Value = field.Value;
                    else if (field.IsA(this.guestDepartureDate))
                        this.guestDepartureDate.Value = field.Value;
                    else if (field.IsA(this.departureTime))
                        this.departureTime.Value = field.Value;
                    else if (field.IsA(this.date))
                        this.date.Value = field.Value;
                    else if (field.IsA(this.time))
                        this.time.Value = field.Value;
                    else if (field.IsA(this.keyCoder))
                        this.keyCoder.Value = field.Value;
                    else if (field.IsA(this.workstationID))
                        this.workstationID.Value = field.Value;
                    // Checks for unknown keys
                    else if (!field.FieldID.Equals(CFidelioKeyDataChangeMessage.CommandID, StringComparison.InvariantCultureIgnoreCase))
                        CEventLogger.Instance.Warning("Unexpected Field " + commandField + " into Command \"Key Data Change\"");
                }
            }
            else
                CEventLogger.Instance.Warning("Expected \"Key Data Change\" and found: " + message);
        }
        #endregion Constructors

        #region Public methods
        /// <summary>
        /// Field codes joined with no separator, in declaration order.
        /// </summary>
        public String getFieldList()
        {
            // The order here matches the field declarations and the parse chain. A new field has
            // to be added in all three places to stay listed and parsed.
            StringBuilder messageFields = new StringBuilder();
            messageFields.Append(this.reservationNumber.FieldID);
            messageFields.Append(this.destinationRoomNumber.FieldID);
            messageFields.Append(this.suiteInfo.FieldID);
            messageFields.Append(this.oldRoomNumber.FieldID);
            messageFields.Append(this.oldRoomSuiteInfo.FieldID);
            messageFields.Append(this.guestName.FieldID);
            messageFields.Append(this.guestArrivalDate.FieldID);
            messageFields.Append(this.guestDepartureDate.FieldID);
            messageFields.Append(this.departureTime.FieldID);
            messageFields.Append(this.date.FieldID);
            messageFields.Append(this.time.FieldID);
            messageFields.Append(this.keyCoder.FieldID);
            messageFields.Append(this.workstationID.FieldID);

            // If every code were two characters long, the thirteen appended codes would give a
            // 26-character string with no way to tell the codes apart except by their length.
            return messageFields.ToString();
        }

        public String getRecordIndicator()
        {
            // Returns the configured identifier, the same value the constructor checks the
            // incoming text against.
            return CFidelioKeyDataChangeMessage.commandID;
        }
        #endregion Public methods


        #region Properties
        /// <summary>
        /// Returns the stored field object itself, not a copy of its value, so a caller that sets
        /// Value changes this record. This holds for all the field properties below.
        /// </summary>
        internal CFidelioReservationNumberField ReservationNumber
        {
            get
            {
                return this.reservationNumber;
            }

        }

        internal CFidelioKeyCoderField KeyCoder
        {
            get
            {
                return this.keyCoder;
            }
        }

        internal CFidelioRoomNumberField DestinationRoomNumber
        {
            get
            {
                return this.destinationRoomNumber;
            }
        }

        internal CFidelioRoomNumberField OldRoomNumber
        {
            get
            {
                return this.oldRoomNumber;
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
        /// No empty-value fallback here, unlike the key answer record. A missing date or time
        /// throws FormatException.
        /// </summary>
        internal DateTime DateAndTimeOfCommand
        {
            get
            {
                // A new culture is built from the configured name on every call, and an unknown
                // name throws CultureNotFoundException.
                CultureInfo cultureInfo = new CultureInfo(CFidelioConfiguration.Instance.CultureInfo);

                // The two configured formats are joined end to end: for example "yyMMdd" and
                // "HHmmss" give "yyMMddHHmmss", which needs exactly twelve characters of input.
                String dateTimeFormat = this.date.Type.Format + this.time.Type.Format;

                // The joined values must match the joined format exactly. A six-digit date with a
                // four-digit time fails against a six-digit time format, as does an empty time
                // field.
                DateTime dateAndTimeOfCommand = DateTime.ParseExact(this.date.Value + this.time.Value, dateTimeFormat, cultureInfo);

                return dateAndTimeOfCommand;
            }
        }

        /// <summary>
        /// Joins the departure date with the separate departure time field, not the command time.
        /// It throws if either is missing or malformed.
        /// </summary>
        internal DateTime DepartureDateAndTime
        {
            get
            {
                // Built per call from configuration, as in DateAndTimeOfCommand.
                CultureInfo cultureInfo = new CultureInfo(CFidelioConfiguration.Instance.CultureInfo);

                // For example, with formats "yyMMdd" and "HHmm", the departure date and departure
                // time values together must make exactly ten characters.
                String departureDateAndTimeFormat = this.guestDepartureDate.Type.Format + this.departureTime.Type.Format;
                // Throws FormatException if either value is empty or does not fit its part of the
                // joined format.
                DateTime departureDateAndTime = DateTime.ParseExact(this.guestDepartureDate.Value + this.departureTime.Value, departureDateAndTimeFormat, cultureInfo);

                return departureDateAndTime;
            }
        }

        internal CFidelioDateField GuestArrivalDate
        {
            get
            {
                return this.guestArrivalDate;
            }
        }

        internal CFidelioDateField GuestDepartureDate
        {
            get
            {
                return this.guestDepartureDate;
            }
        }

        internal CFidelioGuestNameField GuestName
        {
            get
            {
                return this.guestName;
            }
        }

        internal CFidelioSuiteInfoField SuiteInfo
        {
            get
            {
                return this.suiteInfo;
            }
        }

        internal CFidelioSuiteInfoField OldRoomSuiteInfo
        {
            get
            {
                return this.oldRoomSuiteInfo;
            }
        }
        #endregion Properties

        #region IFidelioRoomMovableMessage Members

        /// <summary>
        /// A move needs a non-empty old room that differs from the destination. Both were
        /// zero-stripped during parsing, so padding alone never counts as a move.
        /// </summary>
        public bool IsRoomMove()
        {
            // Short-circuits on an empty old room: an old room of "" with a destination of "105"
            // returns false without comparing the two fields.
            return !this.oldRoomNumber.isEmpty() && !this.destinationRoomNumber.Equals(this.oldRoomNumber);
        }

        #endregion
        /// <summary>
        /// Inbound-only: parsed from text and never built here.
        /// </summary>
        protected override void DoGetMessageString(StringBuilder sb)
        {
            // Any path that asks this record to write itself out as text ends here with
            // NotSupportedException.
            throw new NotSupportedException();
        }
    }
}

/*
 * Builds and reads the Fidelio "KeyAnswer" record. The record is a command identifier followed by
 * eight fields: reservation number, answer status, clear text, date, time, key coder, track 2 data
 * and workstation ID. An instance is filled either by parsing a received string token by token, or
 * from caller values, in which case date and time are stamped with the current moment.
 * DoGetMessageString writes the fields back in a fixed order, and getFieldList lists their IDs in
 * that same order. All field definitions, the command identifier, the separator and the culture
 * come from the CFidelioConfiguration singleton, so it must be loaded before the class is first
 * used.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;
using System.Globalization;
using System.Text;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    /// <summary>
    /// Supplies its serialized body through the DoGetMessageString override and its field layout
    /// through IFidelioMessageFieldListable.
    /// </summary>
    internal class CFidelioKeyAnswerMessage : CFidelioBaseMessage, IFidelioMessageFieldListable
    {
        /// <summary>
        /// Looked up once per type; the instance field initializers below use it to fetch each
        /// field definition by name.
        /// </summary>
        private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;

        /// <summary>
        /// Each field starts empty; its definition decides what IsA matches during parsing and
        /// which Type.Format is used for date and time.
        /// </summary>
        protected CFidelioReservationNumberField reservationNumber = new CFidelioReservationNumberField(fieldManagerElement.Fields["ResNumber"], String.Empty);
        protected CFidelioAnswerStatusField answerStatus = new CFidelioAnswerStatusField(fieldManagerElement.Fields["AnswerStatus"], String.Empty);
        protected CFidelioClearTextField clearText = new CFidelioClearTextField(fieldManagerElement.Fields["ClearText"], String.Empty);
        protected CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"], String.Empty);
        protected CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"], String.Empty);
        protected CFidelioKeyCoderField keyCoder = new CFidelioKeyCoderField(fieldManagerElement.Fields["KeyCoder"], String.Empty);
        protected CFidelioTrack2DataField track2Data = new CFidelioTrack2DataField(fieldManagerElement.Fields["Trak2Data"], String.Empty);
        protected CFidelioWorkstationIDField workstationID = new CFidelioWorkstationIDField(fieldManagerElement.Fields["WorkstationID"], String.Empty);
        /// <summary>
        /// Read once from the "KeyAnswer" command entry and shared by all instances.
        /// </summary>
        protected static String commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["KeyAnswer"].Identifier;

        #region Constructors
        internal CFidelioKeyAnswerMessage() : base() { }

        internal CFidelioKeyAnswerMessage(String message) : this()
        {
            // Char.Parse requires the configured separator to be exactly one character, otherwise
            // it throws FormatException; empty tokens are dropped by the split.
            String[] commandFields = message.Split(new char[] { Char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator) }, StringSplitOptions.RemoveEmptyEntries);

            // The message type is checked before any field is assigned, so a record of another
            // type leaves every field empty and only logs a warning.
            if (CFidelioKeyAnswerMessage.isMessageOfSelectedType(message, CFidelioKeyAnswerMessage.commandID))
            {
                foreach (String commandField in commandFields)
                {
                    // Checks for executability
                    if (commandField.Equals(String.Empty) || commandField.Equals(CFidelioKeyAnswerMessage.commandID, StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    // Each token is wrapped in a generic field so its ID can be compared against
                    // each template.
                    CFidelioBaseField field = new CFidelioBaseField(commandField);

                    // The first template that matches wins, so the order of this chain decides
                    // which field receives a token if two definitions could match it; unrecognised
                    // tokens are logged, not rejected.
                    if (field.IsA(this.reservationNumber))
                        this.reservationNumber.Value = field.Value;
                    else if (field.IsA(this.answerStatus))
                        this.answerStatus.Value = field.Value;
                    else if (field.IsA(this.clearText))
                        this.clearText.Value = field.Value;
                    else if (field.IsA(this.date))
                        this.date.Value = field.Value;
                    else if (field.IsA(this.time))
                        this.time.Value = field.Value;
                    else if (field.IsA(this.keyCoder))
                        this.keyCoder.Value = field.Value;
                    else if (field.IsA(this.track2Data))
                        this.track2Data.Value = field.Value;
                    else if (field.IsA(this.workstationID))
                        this.workstationID.Value = field.Value;
                    // Checks for unknown keys
                    else if (!field.FieldID.Equals(CFidelioKeyAnswerMessage.CommandID, StringComparison.InvariantCultureIgnoreCase))
                        CEventLogger.Instance.Warning("Unexpected Field into Command" + field.FieldProperties);
                }
            }
            else
                CEventLogger.Instance.Warning("Expected \"Key Answer\" and found: " + message);
        }

        internal CFidelioKeyAnswerMessage(
            String reservationNumber,
            CFidelioConfiguration.AnswerStatus answerStatusIdentifier,
            String clearText,
            String keyCoder,
            String tagCode,
            String workstationID) : this()
        {
            this.reservationNumber.Value = reservationNumber;
            // The enum is mapped through the configured status collection, and the numeric Value
            // is stored as text.
            this.answerStatus.Value = CFidelioConfiguration.Instance.AnswerStatusesColl[answerStatusIdentifier].Value.ToString();
            this.clearText.Value = clearText;

            // Now is captured once so the date and time fields come from the same instant; two
            // separate reads could straddle midnight and pair a new time with the old date.
            DateTime now = DateTime.Now;

            // Uses the same Type.Format that DateAndTimeOfCommand parses with, so a built message
            // reads back consistently.
            this.date.Value = now.ToString(this.date.Type.Format);
            this.time.Value = now.ToString(this.time.Type.Format);

            this.keyCoder.Value = keyCoder;
            // The tag code is not stored as given; the field holds what getTrack2Data derives from
            // it.
            this.track2Data.Value = CFidelioConfiguration.getTrack2Data(tagCode);
            this.workstationID.Value = workstationID;
        }
        #endregion Constructors


        #region Public methods
        /// <summary>
        /// Field IDs are concatenated with no separator, in the same order DoGetMessageString
        /// writes the values.
        /// </summary>
        string IFidelioMessageFieldListable.getFieldList()
        {
            StringBuilder messageFields = new StringBuilder();
            messageFields.Append(this.reservationNumber.FieldID);
            messageFields.Append(this.answerStatus.FieldID);
            messageFields.Append(this.clearText.FieldID);
            messageFields.Append(this.date.FieldID);
            messageFields.Append(this.time.FieldID);
            messageFields.Append(this.keyCoder.FieldID);
            messageFields.Append(this.track2Data.FieldID);
            messageFields.Append(this.workstationID.FieldID);

            return messageFields.ToString();
        }

        /// <summary>
        /// Returns the command ID as configured, while DoGetMessageString writes it upper-cased.
        /// </summary>
        String IFidelioMessageFieldListable.getRecordIndicator()
        {
            return CFidelioKeyAnswerMessage.commandID;
        }

        /// <summary>
        /// Every element, including the last field, is followed by a separator, giving nine in
        /// total:
        /// "&lt;cmd&gt;|&lt;res&gt;|&lt;status&gt;|&lt;text&gt;|&lt;date&gt;|&lt;time&gt;|&lt;coder&gt;|&lt;track2&gt;|&lt;ws&gt;|"
        /// when the separator is "|".
        /// </summary>
        protected override void DoGetMessageString(StringBuilder sb)
        {
            sb.Append(CFidelioKeyAnswerMessage.commandID.ToUpperInvariant()); //command
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.reservationNumber.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.answerStatus.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.clearText.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.date.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.time.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.keyCoder.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.track2Data.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.workstationID.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
        }
        #endregion Public methods


        #region Properties
        /// <summary>
        /// Static so the parsing loop can compare tokens against it without an instance.
        /// </summary>
        internal static String CommandID
        {
            get
            {
                return CFidelioKeyAnswerMessage.commandID;
            }
        }

        /// <summary>
        /// Exposes the field object itself, typed as the base field, rather than its string value.
        /// </summary>
        internal CFidelioBaseField AnswerStatus
        {
            get
            {
                return this.answerStatus;
            }
        }

        internal CFidelioClearTextField ClearText
        {
            get
            {
                return this.clearText;
            }
        }

        internal String KeyCoder
        {
            get
            {
                return this.keyCoder.Value;
            }
        }

        internal String WorkstationID
        {
            get
            {
                return this.workstationID.Value;
            }
        }

        /// <summary>
        /// Combines the separate date and time fields into one timestamp.
        /// </summary>
        internal DateTime DateAndTimeOfCommand
        {
            get
            {
                // The initial value is always overwritten by one of the branches below.
                DateTime dateAndTimeOfCommand = new DateTime();

                // The CultureInfo constructor throws if the configured culture name is not
                // recognised.
                CultureInfo cultureInfo = new CultureInfo(CFidelioConfiguration.Instance.CultureInfo);

                // If either part is missing, the current time is used instead of failing.
                if (this.date.Value.Equals(String.Empty) || this.time.Value.Equals(String.Empty))
                    dateAndTimeOfCommand = DateTime.Now;
                else
                {
                    // The two formats are concatenated in the same order as the values, so one
                    // ParseExact call reads both; ParseExact throws FormatException if the text
                    // does not match.
                    String dateTimeFormat = this.date.Type.Format + this.time.Type.Format;

                    dateAndTimeOfCommand = DateTime.ParseExact(this.date.Value + this.time.Value, dateTimeFormat, cultureInfo);
                }

                return dateAndTimeOfCommand;
            }
        }

        internal String ReservationNumber
        {
            get
            {
                return this.reservationNumber.Value;
            }
        }

        /// <summary>
        /// Returns the encoded track 2 value, not the tag code passed to the building constructor.
        /// </summary>
        internal String Track2Data
        {
            get
            {
                return this.track2Data.Value;
            }
        }
        #endregion Properties


    }
}

/*
 * Builds the reply to a key-read request. Thirteen configured fields are filled from reservation
 * data, the current clock and the request itself, then written as one separator-delimited line.
 * Field definitions and the command identifier are read from configuration once per type. Through
 * IFidelioMessageFieldListable the class reports its field IDs and record indicator. It also
 * exposes the fields and two parsed timestamps to callers, and the reply echoes back the request's
 * key coder and workstation fields.
 */
using System;
using System.Text;

using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    internal class CFidelioKeyReadResponseMessage : CFidelioBaseMessage, IFidelioMessageFieldListable
    {
        #region Private Fields

        /// <summary>
        /// Read once under the key "KeyRead" when the type initialises.
        /// </summary>
        private static string commandID = CFidelioConfiguration.Instance.CommandManagerElement.Commands["KeyRead"].Identifier;
        private static CFieldManagerElement fieldManagerElement = CFidelioConfiguration.Instance.FieldManagerElement;

        /// <summary>
        /// Each field starts from its configured definition. The default constructor leaves them
        /// like that, and the request constructor sets or replaces all thirteen.
        /// </summary>
        private CFidelioReservationNumberField reservationNumber = new CFidelioReservationNumberField(fieldManagerElement.Fields["ResNumber"]);
        private CFidelioAnswerStatusField answerStatus = new CFidelioAnswerStatusField(fieldManagerElement.Fields["AnswerStatus"]);
        private CFidelioClearTextField clearText = new CFidelioClearTextField(fieldManagerElement.Fields["ClearText"]);
        private CFidelioDateField date = new CFidelioDateField(fieldManagerElement.Fields["Date"]);
        private CFidelioTimeField time = new CFidelioTimeField(fieldManagerElement.Fields["Time"]);
        private CFidelioKeyCoderField keyCoder = new CFidelioKeyCoderField(fieldManagerElement.Fields["KeyCoder"]);
        private CFidelioRoomNumberField roomNumber = new CFidelioRoomNumberField(fieldManagerElement.Fields["RoomNumber"]);
        private CFidelioTimeField departureTime = new CFidelioTimeField(fieldManagerElement.Fields["DepartureTime"]);
        private CFidelioGuestNameField guestName = new CFidelioGuestNameField(fieldManagerElement.Fields["GName"]);
        private CFidelioDateField guestDepartureDate = new CFidelioDateField(fieldManagerElement.Fields["GDepartureDate"]);
        private CFidelioKeyOptionsField keyOptions = new CFidelioKeyOptionsField(fieldManagerElement.Fields["KeyOptions"]);
        private CFidelioSuiteInfoField suiteInfo = new CFidelioSuiteInfoField(fieldManagerElement.Fields["SuiteInfo"]);
        private CFidelioWorkstationIDField workstationID = new CFidelioWorkstationIDField(fieldManagerElement.Fields["WorkstationID"]);

        #endregion Private Fields

        #region Internal Constructors

        internal CFidelioKeyReadResponseMessage() : base()
        {
        }

        /// <summary>
        /// answerStatusIdentifier selects an entry of the configured answer-status collection, and
        /// that entry's Value is sent as text. One departure DateTime supplies both the departure
        /// date and the departure time.
        /// </summary>
        internal CFidelioKeyReadResponseMessage(CFidelioKeyReadRequestMessage fidelioKeyReadRequestMessage,
            string reservationNumber,
            CFidelioConfiguration.AnswerStatus answerStatusIdentifier,
            string clearText,
            string roomNumber, string guestName, DateTime guestDepartureDateAndTime, string keyOptions,
            string suiteInfo)
            : this()
        {
            this.reservationNumber.Value = reservationNumber;
            this.answerStatus.Value = CFidelioConfiguration.Instance.AnswerStatusesColl[answerStatusIdentifier].Value.ToString();
            this.clearText.Value = clearText;
            // Date and time come from one clock reading, so the pair cannot straddle a minute or
            // midnight boundary.
            DateTime now = DateTime.Now;
            this.date.Value = now.ToString(this.date.Type.Format);
            this.time.Value = now.ToString(this.time.Type.Format);
            this.roomNumber.Value = roomNumber;
            this.guestName.Value = guestName;
            // The same DateTime is split by two formats. With a time format of "HHmm", seconds are
            // dropped, so DateTimeOfDeparture returns the departure truncated to the minute.
            this.guestDepartureDate.Value = guestDepartureDateAndTime.ToString(this.guestDepartureDate.Type.Format);
            this.departureTime.Value = guestDepartureDateAndTime.ToString(this.departureTime.Type.Format);
            this.keyOptions.Value = keyOptions;
            this.suiteInfo.Value = suiteInfo;
            // Key coder and workstation are taken from the request instead of the defaults, so the
            // reply echoes what was received.
            this.keyCoder = fidelioKeyReadRequestMessage.KeyCoder;
            this.workstationID = fidelioKeyReadRequestMessage.WorkstationID;
        }

        #endregion Internal Constructors

        #region Public Methods

        /// <summary>
        /// Concatenates the field IDs with no separator, in the same order DoGetMessageString
        /// writes the fields. Adding, removing or moving a field in one method requires the same
        /// change in the other.
        /// </summary>
        public string getFieldList()
        {
            StringBuilder rResult = new StringBuilder();
            rResult.Append(this.reservationNumber.FieldID);
            rResult.Append(this.answerStatus.FieldID);
            rResult.Append(this.clearText.FieldID);
            rResult.Append(this.date.FieldID);
            rResult.Append(this.time.FieldID);
            rResult.Append(this.keyCoder.FieldID);
            rResult.Append(this.roomNumber.FieldID);
            rResult.Append(this.departureTime.FieldID);
            rResult.Append(this.guestName.FieldID);
            rResult.Append(this.guestDepartureDate.FieldID);
            rResult.Append(this.keyOptions.FieldID);
            rResult.Append(this.suiteInfo.FieldID);
            rResult.Append(this.workstationID.FieldID);

            return rResult.ToString();
        }

        /// <summary>
        /// Returns the identifier as configured, whereas DoGetMessageString writes it upper-cased.
        /// </summary>
        public string getRecordIndicator()
        {
            return commandID;
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void DoGetMessageString(StringBuilder sb)
        {
            // Upper-cased identifier followed by thirteen fields. Every item is ended by the
            // separator, giving fourteen separators including the trailing one.
            sb.Append(commandID.ToUpperInvariant());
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
            sb.Append(this.roomNumber.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.departureTime.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.guestName.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.guestDepartureDate.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.keyOptions.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.suiteInfo.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            sb.Append(this.workstationID.ToString());
            sb.Append(CFidelioConfiguration.Instance.CommandFieldsSeparator);
        }

        #endregion Protected Methods

        #region Internal Properties

        internal CFidelioBaseField AnswerStatus { get { return answerStatus; } }

        internal static string CommandID
        {
            get { return commandID; }
        }

        internal CFidelioClearTextField ClearText { get { return clearText; } }

        internal CFidelioKeyCoderField KeyCoder { get { return keyCoder; } }

        internal CFidelioWorkstationIDField WorkstationID { get { return workstationID; } }

        /// <summary>
        /// Parses back the date and time texts set by the constructor, using the joined field
        /// formats and the configured culture. Throws FormatException if the texts do not fit.
        /// </summary>
        internal DateTime DateTimeOfCommand
        {
            get
            {
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo(CFidelioConfiguration.Instance.CultureInfo);
                string resultFormat = this.date.Type.Format + this.time.Type.Format;
                return DateTime.ParseExact(this.date.Value + this.time.Value, resultFormat, provider);
            }
        }

        /// <summary>
        /// Joins the departure date text and then the departure time text, although the line
        /// carries the time field before the date field.
        /// </summary>
        internal DateTime DateTimeOfDeparture
        {
            get
            {
                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo(CFidelioConfiguration.Instance.CultureInfo);
                string resultFormat = this.guestDepartureDate.Type.Format + this.departureTime.Type.Format;
                return DateTime.ParseExact(this.guestDepartureDate.Value + this.departureTime.Value, resultFormat, provider);
            }
        }

        internal CFidelioReservationNumberField ReservationNumber { get { return reservationNumber; } }

        internal CFidelioRoomNumberField RoomNumber { get { return this.roomNumber; } }

        internal CFidelioGuestNameField GuestName { get { return this.guestName; } }

        internal CFidelioKeyOptionsField KeyOptions { get { return this.keyOptions; } }

        internal CFidelioSuiteInfoField SuiteInfo { get { return this.suiteInfo; } }

        #endregion Internal Properties
    }
}

/*
 * Builds the response record returned for a key management request, holding ten configured fields
 * from message type through terminal ID. The field definitions are looked up once in static
 * initializers, through the KeyResponse file entry and its record format. The constructors copy
 * the message type and key data from the request, turn the answer status into its configured value
 * and stamp the current date and time. DoGetMessageString writes every field followed by the
 * configured separator, and CheckValidity accepts any response with at least one non-empty field.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using System;
using System.Text;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    class CGenericPMSKeyResponseInfoMessage : CGenericPMSBaseMessage
    {
        /// <summary>
        /// These three statics depend on one another and run in textual order: the file element
        /// yields the record format key, and that key selects the field map, so reordering them
        /// would leave a later initializer reading null.
        /// </summary>
        static readonly CFileManagerElement fileManagerElement = CGenericPMSConfiguration.Instance.FileManagerElement;
        static string recordFormatKey = fileManagerElement.Files["KeyResponse"].RecordFormat;
        static readonly CFieldsBasicMap fieldsBasicMap = CGenericPMSConfiguration.Instance.RecordFormatManagerElement.RecordFormats[recordFormatKey].Fields;

        /// <summary>
        /// Each field is created from its definition in the map, which is ready because static
        /// initializers run before instance field initializers.
        /// </summary>
        CGenericPMSBaseField zMessageType = new CGenericPMSBaseField(fieldsBasicMap["MessageType"]);
        CGenericPMSBaseField zAnswareStatus = new CGenericPMSBaseField(fieldsBasicMap["AnswareStatus"]);
        CGenericPMSBaseField zText = new CGenericPMSBaseField(fieldsBasicMap["Text"]);
        CGenericPMSBaseField zCardCode = new CGenericPMSBaseField(fieldsBasicMap["CardCode"]);
        CGenericPMSBaseField zRoomNumber = new CGenericPMSBaseField(fieldsBasicMap["RoomNumber"]);
        CGenericPMSBaseField zReservationCode = new CGenericPMSBaseField(fieldsBasicMap["ReservationCode"]);
        CGenericPMSCommonAccessesField zCommonAreas = new CGenericPMSCommonAccessesField(fieldsBasicMap["CommonAreas"]);
        CGenericPMSDateField zDate = new CGenericPMSDateField(fieldsBasicMap["Date"]);
        CGenericPMSTimeField zTime = new CGenericPMSTimeField(fieldsBasicMap["Time"]);
        CGenericPMSBaseField zTerminalID = new CGenericPMSBaseField(fieldsBasicMap["TerminalID"]);

        internal CGenericPMSKeyResponseInfoMessage()
        {
        }

        /// <summary>
        /// Forwards to the full constructor so that the request's card code, room number,
        /// reservation code, common areas and terminal ID are echoed into the response.
        /// </summary>
        internal CGenericPMSKeyResponseInfoMessage(CGenericPMSKeyManageInfoMessage keyManageMessage,
            CGenericPMSConfiguration.AnswerStatus answareStatus, string text)
            : this(keyManageMessage, answareStatus, text,
            keyManageMessage.CardCode.Value,
            keyManageMessage.RoomNumber.Value,
            keyManageMessage.ReservationCode.Value,
            keyManageMessage.CommonAreas.Value,
            keyManageMessage.TerminalID.Value)
        {
        }

        internal CGenericPMSKeyResponseInfoMessage(CGenericPMSKeyManageInfoMessage keyManageMessage,
            CGenericPMSConfiguration.AnswerStatus answareStatus, string text,
            string cardCode, string roomNumber, string reservationCode, string commonAreas, string terminalID)
        {
            // The message type is always copied from the request, even when the other values are
            // supplied separately.
            zMessageType.Value = keyManageMessage.MessageType.Value;
            // The enum is mapped through the configured answer-status collection, and that entry's
            // value is stored as text.
            zAnswareStatus.Value = CGenericPMSConfiguration.Instance.AnswerStatusColl[answareStatus].Value.ToString();
            zText.Value = text;
            zCardCode.Value = cardCode;
            zRoomNumber.Value = roomNumber;
            zReservationCode.Value = reservationCode;
            zCommonAreas.Value = commonAreas;
            // The date field gets today's date and the time field gets the current time of day,
            // each through its typed setter rather than a raw string.
            zDate.SetDateTime(DateTime.Today);
            zTime.SetTimeSpan(DateTime.Now.TimeOfDay);
            zTerminalID.Value = terminalID;
        }

        internal string MessageType
        {
            get { return zMessageType.Value; }
        }

        internal string AnswareStatus
        {
            get { return zAnswareStatus.Value; }
        }

        internal string Text
        {
            get { return zText.Value; }
        }

        internal string CardCode
        {
            get { return zCardCode.Value; }
        }

        internal string RoomNumber
        {
            get { return zRoomNumber.Value; }
        }

        internal string ReservationCode
        {
            get { return zReservationCode.Value; }
        }

        internal string CommonAreas
        {
            get { return zCommonAreas.Value; }
        }

        internal DateTime Date
        {
            // Read back through the field's GetDateTime, so callers get a DateTime instead of the
            // field text.
            get { return zDate.GetDateTime(); }
        }

        internal TimeSpan Time
        {
            get { return zTime.GetTimeSpan(); }
        }

        internal string TerminalID
        {
            get { return zTerminalID.Value; }
        }

        protected override void DoGetMessageString(StringBuilder sb)
        {
            // The separator is read from configuration on every call, and one is appended after
            // each field, including the last, so the record ends with a separator.
            String fieldsSeparator = CGenericPMSConfiguration.Instance.FileManagerElement.Settings["FieldsSeparator"].Value;

            sb.Append(zMessageType.ToString());
            sb.Append(fieldsSeparator);
            sb.Append(zAnswareStatus.ToString());
            sb.Append(fieldsSeparator);
            sb.Append(zText.ToString());
            sb.Append(fieldsSeparator);
            sb.Append(zCardCode.ToString());
            sb.Append(fieldsSeparator);
            sb.Append(zRoomNumber.ToString());
            sb.Append(fieldsSeparator);
            sb.Append(zReservationCode.ToString());
            sb.Append(fieldsSeparator);
            sb.Append(zCommonAreas.ToString());
            sb.Append(fieldsSeparator);
            sb.Append(zDate.ToString());
            sb.Append(fieldsSeparator);
            sb.Append(zTime.ToString());
            sb.Append(fieldsSeparator);
            sb.Append(zTerminalID.ToString());
            sb.Append(fieldsSeparator);
        }
        internal bool IsEmpty()
        {
            // True only when all ten values are String.Empty; a single filled field, even just the
            // date, makes the response non-empty.
            return zMessageType.Value.Equals(String.Empty)
                && zAnswareStatus.Value.Equals(String.Empty)
                && zText.Value.Equals(String.Empty)
                && zCardCode.Value.Equals(String.Empty)
                && zRoomNumber.Value.Equals(String.Empty)
                && zReservationCode.Value.Equals(String.Empty)
                && zCommonAreas.Value.Equals(String.Empty)
                && zDate.Value.Equals(String.Empty)
                && zTime.Value.Equals(String.Empty)
                && zTerminalID.Value.Equals(String.Empty);
        }

        /// <summary>
        /// A response is valid as soon as one of its fields is filled.
        /// </summary>
        public override CValidityResponse CheckValidity()
        {
            // For an empty response, the text Empty is appended to Message and Status is not set;
            // otherwise Status is set to true and Message is left untouched.
            CValidityResponse result = new CValidityResponse();
            if (IsEmpty())
                result.Message += EMPTY_STR;
            else
                result.Status = true;
            return result;
        }

        const string EMPTY_STR = "Empty";
    }
}

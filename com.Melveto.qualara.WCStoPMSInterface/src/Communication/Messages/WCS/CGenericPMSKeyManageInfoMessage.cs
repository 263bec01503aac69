using System;
using System.Linq;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    /// <summary>
    /// A BASE CLASS FOR THE KEY MANAGE INFO MESSAGES
    /// </summary>
    abstract class CGenericPMSKeyManageInfoMessage : CGenericPMSBaseMessage
    {
        #region ATTRIBUTES

        /// <summary>
        /// The FILE MANAGER ELEMENT
        /// </summary>
        private static CFileManagerElement fileManagerElement = CGenericPMSConfiguration.Instance.FileManagerElement;

        /// <summary>
        /// The KEY MANAGE INFO RecordFormat
        /// </summary>
        private static String recordFormatKey = fileManagerElement.Files["KeyManage"].RecordFormat;

        /// <summary>
        /// The fields MAPPER
        /// </summary>
        private static CFieldsBasicMap fieldsBasicMap = CGenericPMSConfiguration.Instance.RecordFormatManagerElement.RecordFormats[recordFormatKey].Fields;

        /// <summary>
        /// The MESSAGE TYPE FIELD
        /// </summary>
        private CGenericPMSBaseField zMessageType = new CGenericPMSBaseField(fieldsBasicMap["MessageType"]);

        /// <summary>
        /// The CARD CODE FIELD
        /// </summary>
        private CGenericPMSBaseField zCardCode = new CGenericPMSBaseField(fieldsBasicMap["CardCode"]);

        /// <summary>
        /// The ROOM NUMBER FIELD
        /// </summary>
        private CGenericPMSBaseField zRoomNumber = new CGenericPMSBaseField(fieldsBasicMap["RoomNumber"]);

        /// <summary>
        /// The RESERVATION CODE FIELD
        /// </summary>
        private CGenericPMSBaseField zReservationCode = new CGenericPMSBaseField(fieldsBasicMap["ReservationCode"]);

        /// <summary>
        /// The DEPARTURE DATE FIELD
        /// </summary>
        private CGenericPMSDateField zDepartureDate = new CGenericPMSDateField(fieldsBasicMap["DepartureDate"]);

        /// <summary>
        /// The DEPARTURE TIME
        /// </summary>
        private CGenericPMSTimeField zDepartureTime = new CGenericPMSTimeField(fieldsBasicMap["DepartureTime"]);

        /// <summary>
        /// The TERMINAL ID FIELD
        /// </summary>
        private CGenericPMSBaseField zTerminalID = new CGenericPMSBaseField(fieldsBasicMap["TerminalID"]);

        /// <summary>
        /// The COMMON AREAS FIELD
        /// </summary>
        private CGenericPMSCommonAccessesField zCommonAreas = new CGenericPMSCommonAccessesField(fieldsBasicMap["CommonAreas"]);

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// The EMPTY CONSTRUCTOR
        /// </summary>
        protected CGenericPMSKeyManageInfoMessage()
        {

        }

        /// <summary>
        /// READING CONSTRUCTOR
        /// </summary>
        /// <param name="message"></param>
        protected CGenericPMSKeyManageInfoMessage(string message)
        {
            //Parse
            zMessageType.Value       = message;
            // Every field receives the whole raw message, so each field extracts its own part
            // according to its configured definition.
            zCardCode.Value          = message;
            // The field order here does not matter for parsing, because no field consumes the
            // string for the next one.
            zRoomNumber.Value        = message;
            // The reservation code is assigned from the same raw message as every other field.
            zReservationCode.Value   = message;
            zDepartureDate.Value     = message;
            zDepartureTime.Value     = message;
            zTerminalID.Value        = message;
            // All fields are parsed when the message is constructed, so the validity checks read
            // the values set here.
            zCommonAreas.Value       = message;
        }

        #endregion

        #region PUBLIC INSTANCE ELEMENTS

        /// <summary>
        /// Gets the MESSAGE TYPE CODE
        /// </summary>
        internal CGenericPMSBaseField MessageType
        {
            get { return zMessageType; }
        }


        /// <summary>
        /// Gets the ROOM NUMBER
        /// </summary>
        internal CGenericPMSBaseField RoomNumber
        {
            get { return zRoomNumber; }
        }

        /// <summary>
        /// Gets the CARD CODE
        /// </summary>
        internal CGenericPMSBaseField CardCode
        {
            get { return zCardCode; }
        }

        /// <summary>
        /// Gets the RESERVATION CODE
        /// </summary>
        internal CGenericPMSBaseField ReservationCode
        {
            get { return zReservationCode; }
        }

        /// <summary>
        /// Gets the DEPARTURE DATE
        /// </summary>
        internal CGenericPMSDateField DepartureDate
        {
            get { return zDepartureDate; }
        }

        /// <summary>
        /// Gets the DEPARTURE TIME
        /// </summary>
        internal CGenericPMSTimeField DepartureTime
        {
            get { return zDepartureTime; }
        }

        /// <summary>
        /// Gets the TERMINAL ID
        /// </summary>
        internal CGenericPMSBaseField TerminalID
        {
            get { return zTerminalID; }
        }

        /// <summary>
        /// Gets the COMMON AREAS
        /// </summary>
        internal CGenericPMSCommonAccessesField CommonAreas
        {
            get { return zCommonAreas; }
        }
        #endregion

        #region OVERRIDE ELEMENTS

        /// <summary>
        /// Add the required fields to the String Builder
        /// </summary>
        /// <param name="sb"></param>
        protected override void DoGetMessageString(StringBuilder sb)
        {
            // The output order is message type, room number, card code, reservation code, and so
            // on; this differs from the order in which the fields are parsed.
            sb.Append(zMessageType.ToString());
            sb.Append(zRoomNumber.ToString());
            sb.Append(zCardCode.ToString());
            sb.Append(zReservationCode.ToString());
            // The date and time fields are written through their own ToString implementations.
            sb.Append(zDepartureDate.ToString());
            sb.Append(zDepartureTime.ToString());
            sb.Append(zTerminalID.ToString());
            // The common areas field is written last.
            sb.Append(zCommonAreas.ToString());
        }
        #endregion OVERRIDE ELEMENTS
    }
}

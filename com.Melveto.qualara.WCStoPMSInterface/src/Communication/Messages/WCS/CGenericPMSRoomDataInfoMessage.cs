/*
 * Abstract base for room data records, holding twelve configured fields: message type and room
 * number, customer and reservation codes, guest names, arrival and departure dates and times, city
 * and title. Field definitions come once from the RoomData file entry and its record format, and
 * only subclasses can create instances, through the protected constructors. The properties hand
 * out the field objects themselves rather than their values, so callers read and set data on the
 * fields directly. DoGetMessageString concatenates every field's text in a fixed order.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using System.Text;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    abstract class CGenericPMSRoomDataInfoMessage : CGenericPMSBaseMessage
    {
        /// <summary>
        /// Static initializers run in textual order and each depends on the one before it, so the
        /// record format key must be read before the field map is looked up.
        /// </summary>
        static readonly CFileManagerElement fileManagerElement = CGenericPMSConfiguration.Instance.FileManagerElement;
        static string recordFormatKey = fileManagerElement.Files["RoomData"].RecordFormat;
        static readonly CFieldsBasicMap fieldsBasicMap = CGenericPMSConfiguration.Instance.RecordFormatManagerElement.RecordFormats[recordFormatKey].Fields;

        CGenericPMSBaseField zMessageType = new CGenericPMSBaseField(fieldsBasicMap["MessageType"]);
        CGenericPMSBaseField zRoomNumber = new CGenericPMSBaseField(fieldsBasicMap["RoomNumber"]);
        CGenericPMSBaseField zCustomerID = new CGenericPMSBaseField(fieldsBasicMap["CustomerID"]);
        CGenericPMSBaseField zReservationCode = new CGenericPMSBaseField(fieldsBasicMap["ReservationCode"]);
        CGenericPMSBaseField zFirstName = new CGenericPMSBaseField(fieldsBasicMap["FirstName"]);
        CGenericPMSBaseField zSurname = new CGenericPMSBaseField(fieldsBasicMap["Surname"]);
        CGenericPMSDateField zArrivalDate = new CGenericPMSDateField(fieldsBasicMap["ArrivalDate"]);
        CGenericPMSTimeField zArrivalTime = new CGenericPMSTimeField(fieldsBasicMap["ArrivalTime"]);
        CGenericPMSDateField zDepartureDate = new CGenericPMSDateField(fieldsBasicMap["DepartureDate"]);
        CGenericPMSTimeField zDepartureTime = new CGenericPMSTimeField(fieldsBasicMap["DepartureTime"]);
        CGenericPMSBaseField zCity = new CGenericPMSBaseField(fieldsBasicMap["City"]);
        CGenericPMSBaseField zTitle = new CGenericPMSBaseField(fieldsBasicMap["Title"]);

        /// <summary>
        /// Leaves each field as its initializer created it, to be filled later through the
        /// properties.
        /// </summary>
        protected CGenericPMSRoomDataInfoMessage()
        {
        }

        /// <summary>
        /// The complete received string is passed unchanged to every field's Value setter, and this
        /// class does no splitting of its own, so whatever part of the record a field keeps is
        /// decided by that field type.
        /// </summary>
        protected CGenericPMSRoomDataInfoMessage(string message)
        {
            zMessageType.Value  = message;
            zRoomNumber.Value   = message;
            zCustomerID.Value   = message;
            zReservationCode.Value      = message;
            zFirstName.Value    = message;
            zSurname.Value      = message;
            zArrivalDate.Value  = message;
            zArrivalTime.Value  = message;
            zDepartureDate.Value = message;
            zDepartureTime.Value = message;
            zCity.Value         = message;
            zTitle.Value        = message;
        }

        /// <summary>
        /// Returns the field object, not its value, so a change a caller makes through it is what
        /// DoGetMessageString later writes.
        /// </summary>
        internal CGenericPMSBaseField MessageType
        {
            get { return zMessageType; }
        }

        internal CGenericPMSBaseField RoomNumber
        {
            get { return zRoomNumber; }
        }

        internal CGenericPMSBaseField CustomerID
        {
            get { return zCustomerID; }
        }

        internal CGenericPMSBaseField ReservationCode
        {
            get { return zReservationCode; }
        }

        internal CGenericPMSBaseField FirstName
        {
            get { return zFirstName; }
        }

        internal CGenericPMSBaseField Surname
        {
            get { return zSurname; }
        }

        internal CGenericPMSDateField ArrivalDate
        {
            get { return zArrivalDate; }
        }

        internal CGenericPMSTimeField ArrivalTime
        {
            get { return zArrivalTime; }
        }

        internal CGenericPMSDateField DepartureDate
        {
            get { return zDepartureDate; }
        }

        internal CGenericPMSTimeField DepartureTime
        {
            get { return zDepartureTime; }
        }

        internal CGenericPMSBaseField City
        {
            get { return zCity; }
        }

        internal CGenericPMSBaseField Title
        {
            get { return zTitle; }
        }

        /// <summary>
        /// No separator is inserted between fields, unlike the key response record, so the
        /// boundaries in the output depend entirely on what each field's ToString returns.
        /// </summary>
        protected override void DoGetMessageString(StringBuilder sb)
        {
            sb.Append(zMessageType.ToString());
            sb.Append(zRoomNumber.ToString());
            sb.Append(zCustomerID.ToString());
            sb.Append(zReservationCode.ToString());
            sb.Append(zFirstName.ToString());
            sb.Append(zSurname.ToString());
            sb.Append(zArrivalDate.ToString());
            sb.Append(zArrivalTime.ToString());
            sb.Append(zDepartureDate.ToString());
            sb.Append(zDepartureTime.ToString());
            sb.Append(zCity.ToString());
            sb.Append(zTitle.ToString());
        }
    }
}

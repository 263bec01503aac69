/*
 * Models one reservation record whose field layout comes from the "ReservationInfo" entry of the
 * Leonardo file configuration. Static initialisers resolve that configuration once for the type,
 * and each instance then builds its own field object for every configured field. The string
 * constructor feeds the raw record to every field, the read-only properties expose the values
 * (dates through GetDateTime), and DoGetMessageString writes the fields back in the same order.
 * The check-out, create-reservation and delete-reservation messages inherit this layout unchanged,
 * and isMessageOfSelectedType tests a raw message's leading token against a command identifier.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.GestioneAlbergo;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using System;
using System.Text;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.GestioneAlbergo
{
    class CLeonardoReservationInfoMessage : CLeonardoBaseMessage
    {
        /// <summary>
        /// These three static initialisers run in textual order, and each depends on the one above
        /// it: the file entry supplies the record-format key, and that key selects the field map.
        /// If they were reordered, a later line would read a field that is still null. They run
        /// once, before the first instance is created, so the instance field initialisers below can
        /// already use fieldsBasicMap.
        /// </summary>
        static CFileManagerElement fileManagerElement = CLeonardoConfiguration.Instance.FileManagerElement;
        static string recordFormatKey = fileManagerElement.Files["ReservationInfo"].RecordFormat;
        static CFieldsBasicMap fieldsBasicMap = CLeonardoConfiguration.Instance.RecordFormatManagerElement.RecordFormats[recordFormatKey].Fields;

        /// <summary>
        /// These are instance fields, so every message object gets its own field objects. Each one
        /// is bound by name to its definition in the configured map, so these names must match the
        /// configuration's field keys.
        /// </summary>
        CLeonardoBaseField zHotelCode = new CLeonardoBaseField(fieldsBasicMap["HotelCode"]);
        CLeonardoBaseField zGuestCode = new CLeonardoBaseField(fieldsBasicMap["GuestCode"]);
        CLeonardoBaseField zGuestSubCode = new CLeonardoBaseField(fieldsBasicMap["GuestSubCode"]);
        CLeonardoBaseField zRoomNumber = new CLeonardoBaseField(fieldsBasicMap["RoomNumber"]);
        CLeonardoBaseField zCommandID = new CLeonardoBaseField(fieldsBasicMap["CommandID"]);
        CLeonardoBaseField zLastName = new CLeonardoBaseField(fieldsBasicMap["LastName"]);
        CLeonardoBaseField zFirstName = new CLeonardoBaseField(fieldsBasicMap["FirstName"]);
        /// <summary>
        /// The three date fields use CLeonardoDateField so that the matching properties can return
        /// a DateTime through GetDateTime instead of raw text.
        /// </summary>
        CLeonardoDateField zArrivalDate = new CLeonardoDateField(fieldsBasicMap["ArrivalDate"]);
        CLeonardoDateField zDepartureDate = new CLeonardoDateField(fieldsBasicMap["DepartureDate"]);
        CLeonardoBaseField zGender = new CLeonardoBaseField(fieldsBasicMap["Gender"]);
        CLeonardoDateField zDateOfBirth = new CLeonardoDateField(fieldsBasicMap["DateOfBirth"]);
        CLeonardoBaseField zPlaceOfBirth = new CLeonardoBaseField(fieldsBasicMap["PlaceOfBirth"]);
        CLeonardoBaseField zStateOfBirth = new CLeonardoBaseField(fieldsBasicMap["StateOfBirth"]);
        CLeonardoBaseField zProvinceOfBirth = new CLeonardoBaseField(fieldsBasicMap["ProvinceOfBirth"]);
        CLeonardoBaseField zAddress = new CLeonardoBaseField(fieldsBasicMap["Address"]);
        CLeonardoBaseField zZIPCode = new CLeonardoBaseField(fieldsBasicMap["ZIPCode"]);
        CLeonardoBaseField zCity = new CLeonardoBaseField(fieldsBasicMap["City"]);
        CLeonardoBaseField zState = new CLeonardoBaseField(fieldsBasicMap["State"]);
        CLeonardoBaseField zPhoneNumber = new CLeonardoBaseField(fieldsBasicMap["PhoneNumber"]);
        CLeonardoBaseField zCellPhoneNumber = new CLeonardoBaseField(fieldsBasicMap["CellPhoneNumber"]);
        CLeonardoBaseField zFax = new CLeonardoBaseField(fieldsBasicMap["Fax"]);
        CLeonardoBaseField zEmail = new CLeonardoBaseField(fieldsBasicMap["Email"]);
        CLeonardoBaseField zAlternativeEmail = new CLeonardoBaseField(fieldsBasicMap["AlternativeEmail"]);
        CLeonardoBaseField zPrivacyAgreement = new CLeonardoBaseField(fieldsBasicMap["PrivacyAgreement"]);
        CLeonardoBaseField zNewsletterConsensus = new CLeonardoBaseField(fieldsBasicMap["NewsletterConsensus"]);
        CLeonardoBaseField zReservationNumber = new CLeonardoBaseField(fieldsBasicMap["ReservationNumber"]);
        CLeonardoBaseField zGuestCodeArchive = new CLeonardoBaseField(fieldsBasicMap["GuestCodeArchive"]);
        CLeonardoBaseField zReservationLineNumber = new CLeonardoBaseField(fieldsBasicMap["ReservationLineNumber"]);
        CLeonardoBaseField zNumberOfGuests = new CLeonardoBaseField(fieldsBasicMap["NumberOfGuests"]);
        CLeonardoBaseField zTreatment = new CLeonardoBaseField(fieldsBasicMap["Treatment"]);
        CLeonardoBaseField zStay = new CLeonardoBaseField(fieldsBasicMap["Stay"]);
        CLeonardoBaseField zCommonAccesses = new CLeonardoBaseField(fieldsBasicMap["CommonAccesses"]);

        /// <summary>
        /// Assigns no Value to any field, so every field stays as it was constructed from its
        /// definition. The parameterless constructors of the subclasses reach this one implicitly.
        /// </summary>
        protected CLeonardoReservationInfoMessage()
        { }

        /// <summary>
        /// Every field receives the whole record string, not a slice of it. Any extraction by
        /// position or length is left to each field's Value setter and its configured definition.
        /// </summary>
        protected CLeonardoReservationInfoMessage(string message)
        {
            zHotelCode.Value = message;
            zGuestCode.Value = message;
            zGuestSubCode.Value = message;
            zRoomNumber.Value = message;
            zCommandID.Value = message;
            zLastName.Value = message;
            zFirstName.Value = message;
            zArrivalDate.Value = message;
            zDepartureDate.Value = message;
            zGender.Value = message;
            zDateOfBirth.Value = message;
            zPlaceOfBirth.Value = message;
            zStateOfBirth.Value = message;
            zProvinceOfBirth.Value = message;
            zAddress.Value = message;
            zZIPCode.Value = message;
            zCity.Value = message;
            zState.Value = message;
            zPhoneNumber.Value = message;
            zCellPhoneNumber.Value = message;
            zFax.Value = message;
            zEmail.Value = message;
            zAlternativeEmail.Value = message;
            zPrivacyAgreement.Value = message;
            zNewsletterConsensus.Value = message;
            zReservationNumber.Value = message;
            zGuestCodeArchive.Value = message;
            zReservationLineNumber.Value = message;
            zNumberOfGuests.Value = message;
            zTreatment.Value = message;
            zStay.Value = message;
            zCommonAccesses.Value = message;
        }

        /// <summary>
        /// These accessors are read-only and the field objects are private, so from outside the
        /// class values can only be supplied through the string constructor.
        /// </summary>
        internal string HotelCode
        {
            get { return this.zHotelCode.Value; }
        }

        internal string GuestCode
        {
            get { return this.zGuestCode.Value; }
        }

        internal string GuestSubCode
        {
            get { return this.zGuestSubCode.Value; }
        }

        internal string RoomNumber
        {
            get { return this.zRoomNumber.Value; }
        }

        internal string CommandID
        {
            get { return this.zCommandID.Value; }
        }

        internal string LastName
        {
            get { return this.zLastName.Value; }
        }

        internal string FirstName
        {
            get { return this.zFirstName.Value; }
        }

        /// <summary>
        /// The value is converted by GetDateTime on every read, so whatever that method does with a
        /// blank or malformed value surfaces here when the property is read, not at construction.
        /// </summary>
        internal DateTime ArrivalDate
        {
            get { return this.zArrivalDate.GetDateTime(); }
        }

        internal DateTime DepartureDate
        {
            get { return this.zDepartureDate.GetDateTime(); }
        }

        internal string Gender
        {
            get { return this.zGender.Value; }
        }

        internal DateTime DateOfBirth
        {
            get { return this.zDateOfBirth.GetDateTime(); }
        }

        internal string PlaceOfBirth
        {
            get { return this.zPlaceOfBirth.Value; }
        }

        internal string StateOfBirth
        {
            get { return this.zStateOfBirth.Value; }
        }

        internal string ProvinceOfBirth
        {
            get { return this.zProvinceOfBirth.Value; }
        }

        internal string Address
        {
            get { return this.zAddress.Value; }
        }

        internal string ZIPCode
        {
            get { return this.zZIPCode.Value; }
        }

        internal string City
        {
            get { return this.zCity.Value; }
        }

        internal string State
        {
            get { return this.zState.Value; }
        }

        internal string PhoneNumber
        {
            get { return this.zPhoneNumber.Value; }
        }

        internal string CellPhoneNumber
        {
            get { return this.zCellPhoneNumber.Value; }
        }

        internal string Fax
        {
            get { return this.zFax.Value; }
        }

        internal string Email
        {
            get { return this.zEmail.Value; }
        }

        internal string AlternativeEmail
        {
            get { return this.zAlternativeEmail.Value; }
        }

        internal string PrivacyAgreement
        {
            get { return this.zPrivacyAgreement.Value; }
        }

        internal string NewsletterConsensus
        {
            get { return this.zNewsletterConsensus.Value; }
        }

        internal string ReservationNumber
        {
            get { return this.zReservationNumber.Value; }
        }

        internal string GuestCodeArchive
        {
            get { return this.zGuestCodeArchive.Value; }
        }

        internal string ReservationLineNumber
        {
            get { return this.zReservationLineNumber.Value; }
        }

        internal string NumberOfGuests
        {
            get { return this.zNumberOfGuests.Value; }
        }

        internal string Treatment
        {
            get { return this.zTreatment.Value; }
        }

        internal string Stay
        {
            get { return this.zStay.Value; }
        }

        internal string CommonAccesses
        {
            get { return this.zCommonAccesses.Value; }
        }

        /// <summary>
        /// Creates an empty builder and lets the overridable DoGetMessageString fill it. A subclass
        /// that overrides that method therefore changes this output too.
        /// </summary>
        internal string getMessageString()
        {
            StringBuilder sb = new StringBuilder();
            DoGetMessageString(sb);
            return sb.ToString();
        }

        /// <summary>
        /// Appends each field's ToString with no separator, so the record is a plain concatenation
        /// and the order of these lines is the layout. It matches the field declarations and the
        /// constructor; moving a line changes where that field appears in the output. Any padding
        /// or width comes from each field's own ToString.
        /// </summary>
        protected override void DoGetMessageString(StringBuilder sb)
        {
            sb.Append(zHotelCode.ToString());
            sb.Append(zGuestCode.ToString());
            sb.Append(zGuestSubCode.ToString());
            sb.Append(zRoomNumber.ToString());
            sb.Append(zCommandID.ToString());
            sb.Append(zLastName.ToString());
            sb.Append(zFirstName.ToString());
            sb.Append(zArrivalDate.ToString());
            sb.Append(zDepartureDate.ToString());
            sb.Append(zGender.ToString());
            sb.Append(zDateOfBirth.ToString());
            sb.Append(zPlaceOfBirth.ToString());
            sb.Append(zStateOfBirth.ToString());
            sb.Append(zProvinceOfBirth.ToString());
            sb.Append(zAddress.ToString());
            sb.Append(zZIPCode.ToString());
            sb.Append(zCity.ToString());
            sb.Append(zState.ToString());
            sb.Append(zPhoneNumber.ToString());
            sb.Append(zCellPhoneNumber.ToString());
            sb.Append(zFax.ToString());
            sb.Append(zEmail.ToString());
            sb.Append(zAlternativeEmail.ToString());
            sb.Append(zPrivacyAgreement.ToString());
            sb.Append(zNewsletterConsensus.ToString());
            sb.Append(zReservationNumber.ToString());
            sb.Append(zGuestCodeArchive.ToString());
            sb.Append(zReservationLineNumber.ToString());
            sb.Append(zNumberOfGuests.ToString());
            sb.Append(zTreatment.ToString());
            sb.Append(zStay.ToString());
            sb.Append(zCommonAccesses.ToString());
        }

        /// <summary>
        /// Splits the message on the separator taken from CFidelioConfiguration and compares only
        /// the first piece, ignoring case, with commandID. char.Parse throws unless that separator
        /// is exactly one character, and a null message throws when Split is called. Example with
        /// separator '|': message "ab|x|y" and commandID "AB" give the pieces ab, x and y; ab
        /// matches AB, so the result is true. A message with no separator is compared as a whole.
        /// </summary>
        internal static bool isMessageOfSelectedType(string message, string commandID)
        {
            bool result = false;

            if (message.Split(char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator))[0].Equals(commandID, StringComparison.InvariantCultureIgnoreCase))
            {
                result = true;
            }

            return result;
        }
    }
}

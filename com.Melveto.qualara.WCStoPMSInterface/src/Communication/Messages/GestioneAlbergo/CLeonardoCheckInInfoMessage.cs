/*
 * Holds one check-in record for the Leonardo link as a fixed set of typed field objects, filled
 * from one message string and written back out in a fixed order. Static members at the end
 * resolve, once per type, the field map of the record format configured for the "CheckInInfo"
 * file. Each instance field initializer then looks up its own definition in that map by name. The
 * protected string constructor hands the whole message to every field, and the read-only
 * properties expose the field values. DoGetMessageString, called through the base
 * getMessageString, concatenates every field's ToString in declaration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.GestioneAlbergo;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.GestioneAlbergo
{
    /// <summary>
    /// Only derived types can create instances, because both constructors are protected. No member
    /// of this class sets a field after construction, so a record's content comes from the string
    /// given to the constructor, or from each field's initial state when the parameterless
    /// constructor is used.
    /// </summary>
    class CLeonardoCheckInInfoMessage : CLeonardoBaseMessage
    {
        private const string EMPTY_STR = "Empty";
        /// <summary>
        /// Instance field initializers run before either constructor body and read the static
        /// fieldsBasicMap. By then that map is already set, because static initialization completes
        /// before the first instance is built. Each key is looked up by name in the map of the
        /// CheckInInfo record format, so renaming a field in that configuration means changing the
        /// matching key string here too.
        /// </summary>
        private CLeonardoBaseField zHotelCode = new CLeonardoBaseField(fieldsBasicMap["HotelCode"]);
        /// <summary>
        /// Codice dell’ospite nella struttura del PMS
        /// </summary>
        private CLeonardoBaseField zGuestCode = new CLeonardoBaseField(fieldsBasicMap["GuestCode"]);
        /// <summary>
        /// Codice sub – ospite nella struttura del PMS
        /// </summary>
        private CLeonardoBaseField zGuestSubCode = new CLeonardoBaseField(fieldsBasicMap["GuestSubCode"]);
        /// <summary>
        /// Numero della camera in cui alloggia l’ospite
        /// </summary>
        private CLeonardoBaseField zRoomNumber = new CLeonardoBaseField(fieldsBasicMap["RoomNumber"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zCommandID = new CLeonardoBaseField(fieldsBasicMap["CommandID"]);
        /// <summary>
        /// Cognome
        /// </summary>
        private CLeonardoBaseField zLastName = new CLeonardoBaseField(fieldsBasicMap["LastName"]);
        /// <summary>
        /// Nome
        /// </summary>
        private CLeonardoBaseField zFirstName = new CLeonardoBaseField(fieldsBasicMap["FirstName"]);
        /// <summary>
        /// Data di arrivo
        /// </summary>
        private CLeonardoDateField zArrivalDate = new CLeonardoDateField(fieldsBasicMap["ArrivalDate"]);
        /// <summary>
        /// Data di partenza
        /// </summary>
        private CLeonardoDateField zDepartureDate = new CLeonardoDateField(fieldsBasicMap["DepartureDate"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zGender = new CLeonardoBaseField(fieldsBasicMap["Gender"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoDateField zDateOfBirth = new CLeonardoDateField(fieldsBasicMap["DateOfBirth"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zPlaceOfBirth = new CLeonardoBaseField(fieldsBasicMap["PlaceOfBirth"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zStateOfBirth = new CLeonardoBaseField(fieldsBasicMap["StateOfBirth"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zProvinceOfBirth = new CLeonardoBaseField(fieldsBasicMap["ProvinceOfBirth"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zAddress = new CLeonardoBaseField(fieldsBasicMap["Address"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zZIPCode = new CLeonardoBaseField(fieldsBasicMap["ZIPCode"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zCity = new CLeonardoBaseField(fieldsBasicMap["City"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zState = new CLeonardoBaseField(fieldsBasicMap["State"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zPhoneNumber = new CLeonardoBaseField(fieldsBasicMap["PhoneNumber"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zCellPhoneNumber = new CLeonardoBaseField(fieldsBasicMap["CellPhoneNumber"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zFax = new CLeonardoBaseField(fieldsBasicMap["Fax"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zEmail = new CLeonardoBaseField(fieldsBasicMap["Email"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zAlternativeEmail = new CLeonardoBaseField(fieldsBasicMap["AlternativeEmail"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zPrivacyAgreement = new CLeonardoBaseField(fieldsBasicMap["PrivacyAgreement"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zNewsletterConsensus = new CLeonardoBaseField(fieldsBasicMap["NewsletterConsensus"]);
        /// <summary>
        /// Numero della prenotazione globale all’interno del PMS
        /// </summary>
        private CLeonardoBaseField zReservationNumber = new CLeonardoBaseField(fieldsBasicMap["ReservationNumber"]);
        /// <summary>
        /// Non utilizzato
        /// </summary>
        private CLeonardoBaseField zGuestCodeArchive = new CLeonardoBaseField(fieldsBasicMap["GuestCodeArchive"]);
        /// <summary>
        /// Numero della linea della prenotazione all’interno del PMS
        /// </summary>
        private CLeonardoBaseField zReservationLineNumber = new CLeonardoBaseField(fieldsBasicMap["ReservationLineNumber"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zNumberOfGuests = new CLeonardoBaseField(fieldsBasicMap["NumberOfGuests"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zTreatment = new CLeonardoBaseField(fieldsBasicMap["Treatment"]);
        /// <summary>
        /// N.D.
        /// </summary>
        private CLeonardoBaseField zStay = new CLeonardoBaseField(fieldsBasicMap["Stay"]);
        /// <summary>
        /// Lista degli accessi comuni
        /// </summary>
        private CLeonardoCommonAccessesField zCommonAccesses = new CLeonardoCommonAccessesField(fieldsBasicMap["CommonAccesses"]);

        /// <summary>
        /// Rende impossibile la creazione di una istanza da parte del chiamante dalla classe CLeonardoCheckInInfoMessage
        /// </summary>
        protected CLeonardoCheckInInfoMessage() { }

        /// <summary>
        /// Rende impossibile la creazione di una istanza da parte del chiamante dalla classe CLeonardoCheckInInfoMessage
        /// </summary>
        /// <param name="message">N.D.</param>
        protected CLeonardoCheckInInfoMessage(string message)
        {
            // Every field receives the same full message text, not a slice of it, and what each
            // field keeps from it is decided by that field's Value setter. These assignments run
            // after the field initializers, so each field already has the definition it was built
            // with when its setter runs.
            this.zHotelCode.Value = message;
            this.zGuestCode.Value = message;
            this.zGuestSubCode.Value = message;
            this.zRoomNumber.Value = message;
            this.zCommandID.Value = message;
            this.zLastName.Value = message;
            this.zFirstName.Value = message;
            // Date fields take the raw text here too; turning it into a DateTime is left to the
            // ArrivalDate, DepartureDate and DateOfBirth getters.
            this.zArrivalDate.Value = message;
            this.zDepartureDate.Value = message;
            this.zGender.Value = message;
            this.zDateOfBirth.Value = message;
            this.zPlaceOfBirth.Value = message;
            this.zStateOfBirth.Value = message;
            this.zProvinceOfBirth.Value = message;
            this.zAddress.Value = message;
            this.zZIPCode.Value = message;
            this.zCity.Value = message;
            this.zState.Value = message;
            this.zPhoneNumber.Value = message;
            this.zCellPhoneNumber.Value = message;
            this.zFax.Value = message;
            this.zEmail.Value = message;
            this.zAlternativeEmail.Value = message;
            this.zPrivacyAgreement.Value = message;
            this.zNewsletterConsensus.Value = message;
            this.zReservationNumber.Value = message;
            this.zGuestCodeArchive.Value = message;
            this.zReservationLineNumber.Value = message;
            this.zNumberOfGuests.Value = message;
            this.zTreatment.Value = message;
            this.zStay.Value = message;
            // Common accesses are stored like every other field; the list form is obtained from
            // the field only when CommonAccessesColl is read.
            this.zCommonAccesses.Value = message;
        }

        /// <summary>
        /// Codice hotel assegnato da Melveto
        /// </summary>
        internal string HotelCode
        {
            get
            {
                // Returns the field's current value as held, with no trimming or conversion in
                // this class; the other string properties below follow the same pattern.
                return this.zHotelCode.Value;
            }
        }

        /// <summary>
        /// Codice dell’ospite nella struttura del PMS
        /// </summary>
        internal string GuestCode
        {
            get
            {
                return this.zGuestCode.Value;
            }
        }

        /// <summary>
        /// Codice sub – ospite nella struttura del PMS
        /// </summary>
        internal string GuestSubCode
        {
            get
            {
                return this.zGuestSubCode.Value;
            }
        }

        /// <summary>
        /// Numero della camera in cui alloggia l’ospite
        /// </summary>
        internal string RoomNumber
        {
            get
            {
                return this.zRoomNumber.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string CommandID
        {
            get
            {
                return this.zCommandID.Value;
            }
        }

        /// <summary>
        /// Cognome
        /// </summary>
        internal string LastName
        {
            get
            {
                return this.zLastName.Value;
            }
        }

        /// <summary>
        /// Nome
        /// </summary>
        internal string FirstName
        {
            get
            {
                return this.zFirstName.Value;
            }
        }

        /// <summary>
        /// Data di arrivo
        /// </summary>
        internal DateTime ArrivalDate
        {
            get
            {
                // Conversion runs on every read rather than once in the constructor, so whatever
                // GetDateTime does with blank or malformed text happens at the point of access,
                // not when the message is built.
                return this.zArrivalDate.GetDateTime();
            }
        }

        /// <summary>
        /// Data di partenza
        /// </summary>
        internal DateTime DepartureDate
        {
            get
            {
                // Converted independently of ArrivalDate; this class does not check that the
                // departure comes after the arrival.
                return this.zDepartureDate.GetDateTime();
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string Gender
        {
            get
            {
                return this.zGender.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal DateTime DateOfBirth
        {
            get
            {
                // DateOfBirth is a date field, so it is read through GetDateTime like the arrival
                // and departure dates, not as raw text like the other personal details.
                return this.zDateOfBirth.GetDateTime();
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string PlaceOfBirth
        {
            get
            {
                return this.zPlaceOfBirth.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string StateOfBirth
        {
            get
            {
                return this.zStateOfBirth.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string ProvinceOfBirth
        {
            get
            {
                return this.zProvinceOfBirth.Value;
            }
        }

        /// <summary>
        /// Indirizzo di residenza
        /// </summary>
        internal string Address
        {
            get
            {
                return this.zAddress.Value;
            }
        }

        /// <summary>
        /// Codice di Avviamento Postale
        /// </summary>
        internal string ZIPCode
        {
            get
            {
                // The value is kept as a string, so no numeric conversion here can drop leading
                // zeros from the code.
                return this.zZIPCode.Value;
            }
        }

        /// <summary>
        /// Comune di residenza
        /// </summary>
        internal string City
        {
            get
            {
                return this.zCity.Value;
            }
        }

        /// <summary>
        /// Nazione di residenza
        /// </summary>
        internal string State
        {
            get
            {
                return this.zState.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string PhoneNumber
        {
            get
            {
                return this.zPhoneNumber.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string CellPhoneNumber
        {
            get
            {
                return this.zCellPhoneNumber.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string Fax
        {
            get
            {
                return this.zFax.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string Email
        {
            get
            {
                return this.zEmail.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string AlternativeEmail
        {
            get
            {
                return this.zAlternativeEmail.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string PrivacyAgreement
        {
            get
            {
                // Returned as the raw text held by the field; this class maps it to no boolean.
                return this.zPrivacyAgreement.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string NewsletterConsensus
        {
            get
            {
                return this.zNewsletterConsensus.Value;
            }
        }

        /// <summary>
        /// Numero della prenotazione globale all’interno del PMS
        /// </summary>
        internal string ReservationNumber
        {
            get
            {
                return this.zReservationNumber.Value;
            }
        }

        /// <summary>
        /// Non utilizzato
        /// </summary>
        internal string GuestCodeArchive
        {
            get
            {
                // Although it is described as not used, this field is still filled by the
                // constructor and appended by DoGetMessageString between ReservationNumber and
                // ReservationLineNumber. Removing it would therefore change the outgoing text.
                return this.zGuestCodeArchive.Value;
            }
        }

        /// <summary>
        /// Numero della linea della prenotazione all’interno del PMS
        /// </summary>
        internal string ReservationLineNumber
        {
            get
            {
                // Like ReservationNumber, this is plain text; the two values are neither combined
                // nor checked against each other here.
                return this.zReservationLineNumber.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string NumberOfGuests
        {
            get
            {
                // Returned as text with no numeric conversion, so callers that need a count must
                // parse it themselves.
                return this.zNumberOfGuests.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string Treatment
        {
            get
            {
                return this.zTreatment.Value;
            }
        }

        /// <summary>
        /// N.D.
        /// </summary>
        internal string Stay
        {
            get
            {
                // Returned as text; this class draws no relation between it and the arrival and
                // departure dates.
                return this.zStay.Value;
            }
        }

        /// <summary>
        /// Lista degli accessi comuni
        /// </summary>
        internal List<string> CommonAccessesColl
        {
            get
            {
                // Delegates to the common-accesses field each time the property is read; this
                // class keeps no copy of the list.
                return this.zCommonAccesses.GetCommonAccessesColl();
            }
        }

        /// <summary>
        /// Fills the StringBuilder that the base getMessageString creates and returns. Every
        /// field's ToString is appended with no separator added here, in the same order as the
        /// constructor's assignments. That order defines the layout of the outgoing text, so
        /// reordering these lines reorders the fields as they are sent.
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
            // Date fields are appended through their own ToString, like the text fields; no
            // DateTime conversion happens in this method.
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
            // CommonAccesses is appended last, matching its position as the last declared field.
            sb.Append(zCommonAccesses.ToString());
        }

        /// <summary>
        /// Static initializers run in textual order, so these three lines must stay in this
        /// sequence: recordFormatKey reads fileManagerElement, and fieldsBasicMap reads
        /// recordFormatKey. They run once, before the first instance is built, so placing them
        /// below the instance fields does not affect the instance initializers above.
        /// </summary>
        private static CFileManagerElement fileManagerElement = CLeonardoConfiguration.Instance.FileManagerElement;
        /// <summary>
        /// Looks up the file entry named "CheckInInfo" and takes its RecordFormat as the key into
        /// the record formats.
        /// </summary>
        private static string recordFormatKey = fileManagerElement.Files["CheckInInfo"].RecordFormat;
        /// <summary>
        /// Any exception thrown while these three lookups run is raised as a
        /// TypeInitializationException. The type then stays unusable for the rest of the
        /// application domain, and each later attempt to use it fails the same way.
        /// </summary>
        private static CFieldsBasicMap fieldsBasicMap = CLeonardoConfiguration.Instance.RecordFormatManagerElement.RecordFormats[recordFormatKey].Fields;
    }
}

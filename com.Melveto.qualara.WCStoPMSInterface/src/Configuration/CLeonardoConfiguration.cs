/*
 * Gives singleton access to the Leonardo section of the application configuration, exposing its
 * culture name and its file, record format, command and field manager elements. The single
 * instance is built by a static field initializer when the type is first used. Its private
 * constructor loads the "leonardoConfiguration" section into a static field, which every getter
 * reads. The nested classes hold string keys for commands, fields and files.
 */
using System.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration
{
    public class CLeonardoConfiguration :
        IFileComunicationConfiguration
    {
    	#region manage singleton
        /// <summary>
        /// s_instance comes before s_section and s_section has no initializer, so the section
        /// stored by the constructor during static initialization survives. Adding an initializer
        /// to s_section would overwrite it with that value after the constructor ran.
        /// </summary>
        private static CLeonardoConfiguration s_instance = new CLeonardoConfiguration();
        private static CLeonardoSection s_section;

        private CLeonardoConfiguration()
        {
            // The as cast yields null if the section is missing or of another type. Every getter
            // then throws NullReferenceException on first use rather than here.
            s_section = ConfigurationManager.GetSection("leonardoConfiguration") as CLeonardoSection;
        }

        internal static CLeonardoConfiguration Instance
        {
            get
            {
                return s_instance;
            }
        }
        #endregion
        /// <summary>
        /// Four command keys. Like the field and file keys below, each constant's value is spelled
        /// exactly as its identifier.
        /// </summary>
        internal class Commands
        {
            internal const string CheckIn = "CheckIn";
            internal const string CheckOut = "CheckOut";
            internal const string CreateReservation = "CreateReservation";
            internal const string DeleteReservation = "DeleteReservation";
        }

        /// <summary>
        /// Field keys covering guest identity, birth data, contacts, consents, reservation and stay
        /// details. Callers that use these constants instead of literals get the spelling checked
        /// at compile time.
        /// </summary>
        internal class Fields
        {
            internal const string HotelCode = "HotelCode";
            internal const string GuestCode = "GuestCode";
            internal const string GuestSubCode = "GuestSubCode";
            internal const string RoomNumber = "RoomNumber";
            internal const string CommandID = "CommandID";
            internal const string LastName = "LastName";
            internal const string FirstName = "FirstName";
            internal const string ArrivalDate = "ArrivalDate";
            internal const string DepartureDate = "DepartureDate";
            internal const string Gender = "Gender";
            internal const string DateOfBirth = "DateOfBirth";
            internal const string PlaceOfBirth = "PlaceOfBirth";
            internal const string StateOfBirth = "StateOfBirth";
            internal const string ProvinceOfBirth = "ProvinceOfBirth";
            internal const string Address = "Address";
            internal const string ZIPCode = "ZIPCode";
            internal const string City = "City";
            internal const string State = "State";
            internal const string PhoneNumber = "PhoneNumber";
            internal const string CellPhoneNumber = "CellPhoneNumber";
            internal const string Fax = "Fax";
            internal const string Email = "Email";
            internal const string AlternativeEmail = "AlternativeEmail";
            internal const string PrivacyAgreement = "PrivacyAgreement";
            internal const string NewsletterConsensus = "NewsletterConsensus";
            internal const string ReservationNumber = "ReservationNumber";
            internal const string GuestCodeArchive = "GuestCodeArchive";
            internal const string ReservationLineNumber = "ReservationLineNumber";
            internal const string NumberOfGuests = "NumberOfGuests";
            internal const string Treatment = "Treatment";
            internal const string Stay = "Stay";
            internal const string CommonAccesses = "CommonAccesses";
            internal const string TerminalID = "TerminalID";
        }

        /// <summary>
        /// Two file keys, named the same way as the command and field keys.
        /// </summary>
        internal class Files
        {
            internal const string ReservationInfo = "ReservationInfo";
            internal const string CheckInInfo = "CheckInInfo";
        }

        #region IFileComunicationConfiguration
        /// <summary>
        /// Members of the file communication interface. Each forwards straight to the matching
        /// section getter, so no value is computed or checked here.
        /// </summary>
        public string CultureInfo
        {
            get
            {
                return s_section.CultureInfo;
            }
        }

        public CFileManagerElement FileManagerElement
        {
            get
            {
                return s_section.FileManager;
            }
        }

        public CRecordFormatManagerElement RecordFormatManagerElement
        {
            get
            {
                return s_section.RecordFormatManager;
            }
        }

        public CCommandManagerElement CommandsManagerElement
        {
            get
            {
                return s_section.CommandManager;
            }
        }

        public CFieldManagerElement FieldManagerElement
        {
            get
            {
                return s_section.FieldManager;
            }
        }
        #endregion
    }
}

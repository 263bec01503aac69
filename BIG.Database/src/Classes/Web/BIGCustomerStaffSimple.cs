/*
 * Holds one customer staff record as plain fields with get/set properties, and builds it in one of
 * three ways: empty with defaults, as a copy of another instance, or from the current row of a
 * SqlDataReader. The reader constructor tests each named column for DBNull before using it, so a
 * null column leaves the field at its initializer (empty string, 0, false, status Active, document
 * type 4). Non-null PASSWORD and PASSWORD2 columns are decrypted with AES256 whatever the
 * UseCryptography argument says. The personal text columns are decrypted only when UseCryptography
 * is true; otherwise they are read as text. The caller must position the reader on a row first.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// The reader constructor overwrites a field only when its column is non-null, so the
    /// initializers below are the values callers see for missing data.
    /// </summary>
    public class BIGCustomerStaffSimple
    {
        /// <summary>
        /// Numeric type taken from ID_TYPE. It stays 0 when that column is null or when the
        /// parameterless constructor is used.
        /// </summary>
        private int kind = 0;

        public int Kind
        {
            get { return kind; }
            set { kind = value; }
        }
        /// <summary>
        /// String fields start as "" rather than null, so callers can read Length or compare
        /// without a null check unless a setter assigns null. The reader constructor replaces the
        /// initializer only when the column is non-null.
        /// </summary>
        private string title = "";
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        /// <summary>
        /// Filled from SURNAME. In the encrypted path it is decrypted and then passed through
        /// Conversion.SQLToStr, as TITLE, NAME, CITY, ADDRESS and PROVINCE are.
        /// </summary>
        private string surname = "";
        public string Surname
        {
            get { return surname; }
            set { surname = value; }
        }
        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Filled from CITY, which is read inside the UseCryptography branch, so its source text is
        /// decrypted or taken as stored depending on that argument.
        /// </summary>
        private string city = "";
        public string City
        {
            get { return city; }
            set { city = value; }
        }
        private string address = "";
        public string Address
        {
            get { return address; }
            set { address = value; }
        }
        /// <summary>
        /// Filled from PROVINCE. Like the other name and address columns, it goes through SQLToStr
        /// after decryption in the encrypted path.
        /// </summary>
        private string province="";
        public string Province
        {
            get { return province; }
            set { province = value; }
        }
        /// <summary>
        /// Filled from the CAP column. In the encrypted path its decrypted text is assigned
        /// directly, without the SQLToStr pass that the neighbouring address columns receive.
        /// </summary>
        private string postalCode="";
        public string PostalCode
        {
            get { return postalCode; }
            set { postalCode = value; }
        }
        /// <summary>
        /// Filled from COMPANY_FUNCTION, which is decrypted and passed through SQLToStr in the
        /// encrypted path.
        /// </summary>
        private string companyFunction = "";
        public string CompanyFunction
        {
            get { return companyFunction; }
            set { companyFunction = value; }
        }
        /// <summary>
        /// Phone, mobile, fax and email fields map to PHONE, MOBILE, FAX and EMAIL. The Personal
        /// variants read PHONE_HOME, MOBILE_PERSONAL, FAX_PERSONAL and EMAIL_2. The Work variants
        /// read PHONE_OFFICE, MOBILE_OFFICE, FAX_OFFICE and EMAIL_OFFICE.
        /// </summary>
        private string phone = "";
        public string Phone
        {
            get { return phone; }
            set { phone = value; }
        }
        /// <summary>
        /// Filled from PHONE_HOME, not from a column named after the property.
        /// </summary>
        private string phonePersonal = "";
        public string PhonePersonal
        {
            get { return phonePersonal; }
            set { phonePersonal = value; }
        }
        /// <summary>
        /// Filled from PHONE_OFFICE. In the encrypted path it is the raw decrypted string, with no
        /// SQLToStr.
        /// </summary>
        private string phoneWork = "";
        public string PhoneWork
        {
            get { return phoneWork; }
            set { phoneWork = value; }
        }
        private string mobile = "";
        public string Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }
        /// <summary>
        /// Filled from MOBILE_PERSONAL. In the encrypted path it is the raw decrypted string.
        /// </summary>
        private string mobilePersonal = "";
        public string MobilePersonal
        {
            get { return mobilePersonal; }
            set { mobilePersonal = value; }
        }
        /// <summary>
        /// Filled from MOBILE_OFFICE.
        /// </summary>
        private string mobileWork = "";
        public string MobileWork
        {
            get { return mobileWork; }
            set { mobileWork = value; }
        }
        /// <summary>
        /// birthPlace and dateOfBirth are declared here but exposed by the BirthPlace and
        /// DateOfBirth properties further down.
        /// </summary>
        private string birthPlace = "";
        /// <summary>
        /// Kept as a string with no parsing. DATE_OF_BIRTH is read through Convert.ToString outside
        /// the cryptography branch, so it is never decrypted, and a date-typed column is stored in
        /// the text form the current culture produces.
        /// </summary>
        private string dateOfBirth = "";
        private string fax = "";
        public string Fax
        {
            get { return fax; }
            set { fax = value; }
        }
        /// <summary>
        /// Filled from FAX_PERSONAL.
        /// </summary>
        private string faxPersonal = "";
        public string FaxPersonal
        {
            get { return faxPersonal; }
            set { faxPersonal = value; }
        }
        /// <summary>
        /// Filled from FAX_OFFICE.
        /// </summary>
        private string faxWork = "";
        public string FaxWork
        {
            get { return faxWork; }
            set { faxWork = value; }
        }
        private string email = "";
        public string Email
        {
            get { return email; }
            set { email = value; }
        }
        /// <summary>
        /// Filled from EMAIL_2.
        /// </summary>
        private string emailPersonal = "";
        public string EmailPersonal
        {
            get { return emailPersonal; }
            set { emailPersonal = value; }
        }
        /// <summary>
        /// Filled from EMAIL_OFFICE.
        /// </summary>
        private string emailWork = "";
        public string EmailWork
        {
            get { return emailWork; }
            set { emailWork = value; }
        }
        /// <summary>
        /// Filled from VAT. In the encrypted path, VAT and FISCAL are assigned the decrypted string
        /// without SQLToStr.
        /// </summary>
        private string vat = "";
        public string Vat
        {
            get { return vat; }
            set { vat = value; }
        }
        /// <summary>
        /// Filled from the FISCAL column.
        /// </summary>
        private string fiscalCode = "";
        public string FiscalCode
        {
            get { return fiscalCode; }
            set { fiscalCode = value; }
        }
        /// <summary>
        /// Defaults to 4. It changes only when TYPE_DOCUMENT is non-null and its text, after
        /// decryption if enabled, is non-empty. A column holding "" therefore leaves 4 in place.
        /// The stored value is the integer of the enum returned by
        /// StringToEnum.DocumentTypeFromString.
        /// </summary>
        private int documentType = 4;
        public int DocumentType
        {
            get { return documentType; }
            set { documentType = value; }
        }
        /// <summary>
        /// Filled from NDOCUMENT. In the encrypted path it is assigned without SQLToStr.
        /// </summary>
        private string documentNumber = "";
        public string DocumentNumber
        {
            get { return documentNumber; }
            set { documentNumber = value; }
        }
        /// <summary>
        /// Filled from NATIONALITY. In the encrypted path it goes through SQLToStr after
        /// decryption.
        /// </summary>
        private string nationality="";
        public string Nationality
        {
            get { return nationality; }
            set { nationality = value; }
        }
        /// <summary>
        /// Filled from NOTES. In the encrypted path it goes through SQLToStr after decryption.
        /// </summary>
        private string notes = "";
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }
        /// <summary>
        /// Backed by the birthPlace field declared near dateOfBirth and filled from the BIRTHPLACE
        /// column.
        /// </summary>
        public string BirthPlace
        {
            get { return birthPlace; }
            set { birthPlace = value; }
        }
        /// <summary>
        /// Returns the string taken from DATE_OF_BIRTH as it was converted, with no date parsing or
        /// formatting here.
        /// </summary>
        public string DateOfBirth
        {
            get { return dateOfBirth; }
            set { dateOfBirth = value; }
        }
        /// <summary>
        /// Filled from ID_PHOTO through Convert.ToInt32. It stays 0 when the column is null.
        /// </summary>
        private int idPhoto = 0;
        public int IDPhoto
        {
            get { return idPhoto; }
            set { idPhoto = value; }
        }
        /// <summary>
        /// Filled from ID_PHOTO_FORMAT through Convert.ToString, so a numeric column arrives as its
        /// digit text, for example 3 becomes "3".
        /// </summary>
        private string formatPhoto = "";
        public string FormatPhoto
        {
            get { return formatPhoto; }
            set { formatPhoto = value; }
        }
        /// <summary>
        /// Plate1 to Plate4 map one to one onto the PLATE1 to PLATE4 columns. Each is decrypted and
        /// passed through SQLToStr in the encrypted path.
        /// </summary>
        private string plate1 = "";
        public string Plate1
        {
            get { return plate1; }
            set { plate1 = value; }
        }
        private string plate2 = "";
        public string Plate2
        {
            get { return plate2; }
            set { plate2 = value; }
        }
        private string plate3 = "";
        public string Plate3
        {
            get { return plate3; }
            set { plate3 = value; }
        }
        private string plate4 = "";
        public string Plate4
        {
            get { return plate4; }
            set { plate4 = value; }
        }
        /// <summary>
        /// password and password2 hold the decrypted PASSWORD and PASSWORD2 columns whenever those
        /// are non-null. Unlike the other personal text, they do not depend on the UseCryptography
        /// argument.
        /// </summary>
        private string password = "";
        private string password2 = "";
        private string companyName = "";
        private string officeName = "";
        private string assignment = "";
        private string professionalOrder1 = "";
        private string professionalOrder1City = "";
        private string customerCode = "";
        /// <summary>
        /// The only bool handled inside the UseCryptography branch. In the encrypted path the
        /// column is decrypted and passed through SQLToStr to text before GetBoolFromObjectValue
        /// converts it. In the other path its ToString text goes straight to that method.
        /// </summary>
        private bool reservedAreaAccess = false;
        /// <summary>
        /// groupChanged, accreditateProfessional, trusteeRegister, speaker and assembly are read
        /// outside the cryptography branch. Each is set by passing the column's ToString text to
        /// Conversion.GetBoolFromObjectValue.
        /// </summary>
        private bool groupChanged = false;
        /// <summary>
        /// Filled from ID_USER through Convert.ToInt32. It stays 0 when the column is null.
        /// </summary>
        private int idUser = 0;
        private string professionalOrder2 = "";
        private string professionalOrder2City = "";
        /// <summary>
        /// Filled from the ACCREDITED_PROFESSIONAL column, whose spelling differs from the field
        /// name.
        /// </summary>
        private bool accreditateProfessional = false;
        private bool trusteeRegister = false;
        private bool speaker = false;
        private bool assembly = false;
        /// <summary>
        /// Filled from IDCOMPANY by converting the column to text and then to Int32. Text "12"
        /// gives 12, while text that is not an integer literal, such as "12.5", makes
        /// Convert.ToInt32 throw FormatException.
        /// </summary>
        private int idCompany = 0;
        /// <summary>
        /// Filled from SEATSNUMBER by the same text-then-Convert.ToInt32 route as idCompany, so it
        /// shares the same parse rule. It stays 0 when the column is null.
        /// </summary>
        private int seatsNumber = 0;
        private bool useCryptography = false;
        /// <summary>
        /// Defaults to Active. It is replaced only when STATE_PERSON is non-null, by passing that
        /// column's text to StringToEnum.CustomerStaffStateFromString.
        /// </summary>
        private BIG.Static.Enum.CustomerStaffState status = BIG.Static.Enum.CustomerStaffState.Active;

        /// <summary>
        /// Holds the value mapped from STATE_PERSON, or Active when that column was null.
        /// </summary>
        public BIG.Static.Enum.CustomerStaffState Status
        {
            get { return status; }
            set { status = value; }
        }
        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        public string OfficeName
        {
            get { return officeName; }
            set { officeName = value; }
        }

        public string Assignment
        {
            get { return assignment; }
            set { assignment = value; }
        }
        public string ProfessionalOrder1
        {
            get { return professionalOrder1; }
            set { professionalOrder1 = value; }
        }
        public string ProfessionalOrder1City
        {
            get { return professionalOrder1City; }
            set { professionalOrder1City = value; }
        }

        /// <summary>
        /// Filled from CUSTOMER_CODE, which is decrypted and passed through SQLToStr in the
        /// encrypted path.
        /// </summary>
        public string CustomerCode
        {
            get { return customerCode; }
            set { customerCode = value; }
        }

        /// <summary>
        /// Converted from RESERVED_AREA_ACCESS text by Conversion.GetBoolFromObjectValue. It stays
        /// false when the column is null.
        /// </summary>
        public bool ReservedAreaAccess
        {
            get { return reservedAreaAccess; }
            set { reservedAreaAccess = value; }
        }
        /// <summary>
        /// Holds the decrypted PASSWORD text, or "" when the column was null.
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public string Password2
        {
            get { return password2; }
            set { password2 = value; }
        }

        /// <summary>
        /// Set from GROUP_CHANGED through Conversion.GetBoolFromObjectValue. It stays false when
        /// the column is null.
        /// </summary>
        public bool GroupChanged
        {
            get { return groupChanged; }
            set { groupChanged = value; }
        }

        /// <summary>
        /// Filled from ID_USER. It stays 0 when the column is null or when the instance is built
        /// empty.
        /// </summary>
        public int IDUser
        {
            get { return idUser; }
            set { idUser = value; }
        }

        /// <summary>
        /// Filled from PROFESSIONAL_ORDER_2, with PROFESSIONAL_ORDER_2_CITY read right after it
        /// into ProfessionalOrder2City.
        /// </summary>
        public string ProfessionalOrder2
        {
            get { return professionalOrder2; }
            set { professionalOrder2 = value; }
        }

        public string ProfessionalOrder2City
        {
            get { return professionalOrder2City; }
            set { professionalOrder2City = value; }
        }

        /// <summary>
        /// Set from the ACCREDITED_PROFESSIONAL column.
        /// </summary>
        public bool AccreditateProfessional
        {
            get { return accreditateProfessional; }
            set { accreditateProfessional = value; }
        }

        public bool TrusteeRegister
        {
            get { return trusteeRegister; }
            set { trusteeRegister = value; }
        }

        public bool Speaker
        {
            get { return speaker; }
            set { speaker = value; }
        }

        public bool Assembly
        {
            get { return assembly; }
            set { assembly = value; }
        }

        /// <summary>
        /// Filled from IDCOMPANY through the text-then-Int32 conversion in the reader constructor.
        /// </summary>
        public int IDCompany
        {
            get { return idCompany; }
            set { idCompany = value; }
        }

        public int SeatsNumber
        {
            get { return seatsNumber; }
            set { seatsNumber = value; }
        }
    
        /// <summary>
        /// Copies every public property of the source into the new instance. All members are
        /// strings or value types and the setters replace whole fields, so changing a property on
        /// one instance later does not alter the other. A null source throws NullReferenceException
        /// on the first read.
        /// </summary>
        public BIGCustomerStaffSimple(BIGCustomerStaffSimple customerStaff)
        {
            kind = customerStaff.Kind;
            status = customerStaff.Status;
            idPhoto=customerStaff.IDPhoto;
            formatPhoto = customerStaff.FormatPhoto;
            dateOfBirth = customerStaff.DateOfBirth;
            groupChanged = customerStaff.GroupChanged;
            idUser = customerStaff.IDUser;
            accreditateProfessional = customerStaff.AccreditateProfessional;
            trusteeRegister = customerStaff.TrusteeRegister;
            speaker = customerStaff.Speaker;
            assembly = customerStaff.Assembly;
            idCompany = customerStaff.IDCompany;
            seatsNumber = customerStaff.SeatsNumber;

            // Text fields follow. Each copy shares the source's string reference, which cannot
            // change in place, so the two instances stay independent.
            title       = customerStaff.Title;
            surname    = customerStaff.Surname;
            name        = customerStaff.Name;
            city        = customerStaff.City;
            address     = customerStaff.Address;
            province    = customerStaff.Province;
            postalCode   = customerStaff.PostalCode;
            companyFunction = customerStaff.CompanyFunction;
            phone = customerStaff.Phone;
            phonePersonal = customerStaff.PhonePersonal;
            phoneWork = customerStaff.PhoneWork;
            mobile = customerStaff.Mobile;
            mobilePersonal = customerStaff.MobilePersonal;
            mobileWork = customerStaff.MobileWork;
            fax = customerStaff.Fax;
            faxPersonal = customerStaff.FaxPersonal;
            faxWork = customerStaff.FaxWork;
            email = customerStaff.Email;
            emailPersonal = customerStaff.EmailPersonal;
            emailWork = customerStaff.EmailWork;
            vat         = customerStaff.Vat;
            fiscalCode = customerStaff.FiscalCode;
            // documentType and documentNumber, and professionalOrder2 below, are read from the
            // source's private fields instead of its properties, which C# allows within the same
            // class. The getters return those same fields, so the copied values are identical.
            documentType = customerStaff.documentType;
            documentNumber = customerStaff.documentNumber;
            nationality = customerStaff.Nationality;
            notes = customerStaff.Notes;
            birthPlace = customerStaff.BirthPlace;
            plate1 = customerStaff.Plate1;
            plate2 = customerStaff.Plate2;
            plate3 = customerStaff.Plate3;
            plate4 = customerStaff.Plate4;
            companyName = customerStaff.CompanyName;
            officeName = customerStaff.OfficeName;
            assignment = customerStaff.Assignment;
            professionalOrder1 = customerStaff.ProfessionalOrder1;
            professionalOrder1City = customerStaff.ProfessionalOrder1City;
            customerCode = customerStaff.CustomerCode;
            // ReservedAreaAccess and both password values are copied as the source holds them,
            // already decrypted if the source came from the reader constructor.
            reservedAreaAccess = customerStaff.ReservedAreaAccess;
            password = customerStaff.Password;
            password2 = customerStaff.Password2;
            professionalOrder2 = customerStaff.professionalOrder2;
            professionalOrder2City = customerStaff.ProfessionalOrder2City;
        }

        /// <summary>
        /// Leaves every field at its initializer: "" for text, 0 for numbers, false for flags,
        /// documentType 4 and status Active. Callers then fill it through the setters.
        /// </summary>
        public BIGCustomerStaffSimple()
        {
        }


        /// <summary>
        /// Reads the current row of Reader. The caller must have called Read() and had it return
        /// true, and every column name used below must be in the result set, or the indexer throws
        /// IndexOutOfRangeException. The code above the UseCryptography branch reads those columns
        /// the same way for both values of the argument.
        /// </summary>
        public BIGCustomerStaffSimple(bool UseCryptography,ref SqlDataReader Reader)
        {
            // Each column is compared with DBNull.Value before conversion, because Convert.ToInt32
            // on DBNull throws. A null ID_TYPE therefore keeps kind at 0. Non-numeric text in the
            // column would still throw.
            if (!System.DBNull.Value.Equals(Reader["ID_TYPE"]))
            {
                kind = Convert.ToInt32(Reader["ID_TYPE"]);
            }

            if (!System.DBNull.Value.Equals(Reader["STATE_PERSON"]))
            {
                // The text of STATE_PERSON is mapped to the enum by
                // StringToEnum.CustomerStaffStateFromString. When the column is null, status keeps
                // its Active default.
                status = Static.StringToEnum.CustomerStaffStateFromString(Convert.ToString(Reader["STATE_PERSON"]));
            }

            if (!System.DBNull.Value.Equals(Reader["ID_PHOTO"]))
            {
                idPhoto = Convert.ToInt32(Reader["ID_PHOTO"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ID_PHOTO_FORMAT"]))
            {
                formatPhoto = Convert.ToString(Reader["ID_PHOTO_FORMAT"]);
            }

            // DATE_OF_BIRTH sits outside the cryptography branch, so it is never decrypted,
            // whatever UseCryptography says.
            if (!System.DBNull.Value.Equals(Reader["DATE_OF_BIRTH"]))
            {
                dateOfBirth = Convert.ToString(Reader["DATE_OF_BIRTH"]);
            }

            if(!System.DBNull.Value.Equals(Reader["GROUP_CHANGED"]))
            {
                // The column is turned into its ToString text before the bool conversion, so the
                // column's own type does not decide which overload runs.
                groupChanged = Conversion.GetBoolFromObjectValue(Reader["GROUP_CHANGED"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["ID_USER"]))
            {
                idUser = Convert.ToInt32(Reader["ID_USER"]);
            }

            if (!System.DBNull.Value.Equals(Reader["ACCREDITED_PROFESSIONAL"]))
            {
                accreditateProfessional = Conversion.GetBoolFromObjectValue(Reader["ACCREDITED_PROFESSIONAL"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["TRUSTEE_REGISTER"]))
            {
                trusteeRegister = Conversion.GetBoolFromObjectValue(Reader["TRUSTEE_REGISTER"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["SPEAKER"]))
            {
                speaker = Conversion.GetBoolFromObjectValue(Reader["SPEAKER"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["ASSEMBLY"]))
            {
                assembly = Conversion.GetBoolFromObjectValue(Reader["ASSEMBLY"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["IDCOMPANY"]))
            {
                // The column goes to text first and then through Convert.ToInt32(string). An int
                // column of 7 becomes "7" and then 7, and a null column leaves idCompany at 0.
                idCompany = Convert.ToInt32(Reader["IDCOMPANY"].ToString());
            }

            if (!System.DBNull.Value.Equals(Reader["SEATSNUMBER"]))
            {
                seatsNumber = Convert.ToInt32(Reader["SEATSNUMBER"].ToString());
            }
            // Both password columns are decrypted with AES256 whenever they are non-null, before
            // UseCryptography is checked. The decrypted text then passes through
            // Conversion.SQLToStr.
            if (!System.DBNull.Value.Equals(Reader["PASSWORD"]))
            {
                password = Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PASSWORD"]), "ENCRYPTION_KEY_PLACEHOLDER"));
            }

            if (!System.DBNull.Value.Equals(Reader["PASSWORD2"]))
            {
                password2 = Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PASSWORD2"]), "ENCRYPTION_KEY_PLACEHOLDER"));
            }

            // When true, each personal column below is stored encrypted and goes through
            // DecryptMessage with AES256 before assignment. When false, the else branch reads the
            // same columns in the same order as ToString text. A column added to one branch has to
            // be added to the other, or rows read with the other setting will leave that field at
            // its default.
            if (UseCryptography)
            {

                // From TITLE through COMPANY_FUNCTION, each decrypted value passes through
                // SQLToStr, except CAP.
                if (!System.DBNull.Value.Equals(Reader["TITLE"]))
                {
                    title = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["TITLE"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["SURNAME"]))
                {
                    surname = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["SURNAME"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["NAME"]))
                {
                    name = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["NAME"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["CITY"]))
                {
                    city = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["CITY"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["ADDRESS"]))
                {
                    address = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["ADDRESS"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["PROVINCE"]))
                {
                    province = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PROVINCE"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["CAP"]))
                {
                    // CAP is assigned the decrypted string directly, with no SQLToStr, unlike the
                    // address columns on either side of it.
                    postalCode = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["CAP"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["COMPANY_FUNCTION"]))
                {
                    companyFunction = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["COMPANY_FUNCTION"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                // From PHONE through NDOCUMENT, each decrypted string is assigned without
                // SQLToStr. Only the name, address, company and professional columns receive that
                // pass.
                if (!System.DBNull.Value.Equals(Reader["PHONE"]))
                {
                    phone = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PHONE"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["PHONE_HOME"]))
                {
                    phonePersonal = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PHONE_HOME"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["PHONE_OFFICE"]))
                {
                    phoneWork = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PHONE_OFFICE"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["MOBILE"]))
                {
                    mobile = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["MOBILE"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["MOBILE_PERSONAL"]))
                {
                    mobilePersonal = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["MOBILE_PERSONAL"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["MOBILE_OFFICE"]))
                {
                    mobileWork = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["MOBILE_OFFICE"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["FAX"]))
                {
                    fax = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["FAX"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["FAX_PERSONAL"]))
                {
                    faxPersonal = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["FAX_PERSONAL"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["FAX_OFFICE"]))
                {
                    faxWork = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["FAX_OFFICE"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["EMAIL"]))
                {
                    email = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["EMAIL"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["EMAIL_2"]))
                {
                    emailPersonal = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["EMAIL_2"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["EMAIL_OFFICE"]))
                {
                    emailWork = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["EMAIL_OFFICE"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["VAT"]))
                {
                    vat = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["VAT"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["FISCAL"]))
                {
                    fiscalCode = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["FISCAL"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                if (!System.DBNull.Value.Equals(Reader["TYPE_DOCUMENT"]))
                {
                    // The decrypted text is held in a local so its length can be checked before
                    // any enum mapping.
                    String document = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["TYPE_DOCUMENT"]), "ENCRYPTION_KEY_PLACEHOLDER");
                    // Only non-empty text is mapped. A column that decrypts to "" keeps
                    // documentType at its default of 4.
                    if (document.Length > 0)
                    {
                        documentType = (Int32)BIG.Static.StringToEnum.DocumentTypeFromString(document);
                    }
                }
                if (!System.DBNull.Value.Equals(Reader["NDOCUMENT"]))
                {
                    documentNumber = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["NDOCUMENT"]), "ENCRYPTION_KEY_PLACEHOLDER");
                }
                // NATIONALITY and the columns after it return to the decrypt-then-SQLToStr
                // pattern.
                if (!System.DBNull.Value.Equals(Reader["NATIONALITY"]))
                {
                    nationality = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["NATIONALITY"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }   
                if (!System.DBNull.Value.Equals(Reader["NOTES"]))
                {
                    notes = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["NOTES"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["BIRTHPLACE"]))
                {
                    birthPlace = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["BIRTHPLACE"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }   
                if (!System.DBNull.Value.Equals(Reader["PLATE1"]))
                {
                    plate1 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PLATE1"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["PLATE2"]))
                {
                    plate2 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PLATE2"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["PLATE3"]))
                {
                    plate3 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PLATE3"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["PLATE4"]))
                {
                    plate4 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PLATE4"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["COMPANY_NAME"]))
                {
                    companyName = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["COMPANY_NAME"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["OFFICE_NAME"]))
                {
                    officeName = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["OFFICE_NAME"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["ASSIGNMENT"]))
                {
                    assignment = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["ASSIGNMENT"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1"]))
                {
                    professionalOrder1 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PROFESSIONAL_ORDER_1"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1_CITY"]))
                {
                    professionalOrder1City = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PROFESSIONAL_ORDER_1_CITY"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["CUSTOMER_CODE"]))
                {
                    customerCode = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["CUSTOMER_CODE"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["RESERVED_AREA_ACCESS"]))
                {
                    // The bool column is stored encrypted as well, so it is decrypted and passed
                    // through SQLToStr to text before conversion.
                    string boolStr = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["RESERVED_AREA_ACCESS"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                    reservedAreaAccess = Conversion.GetBoolFromObjectValue(boolStr);
                }
                if (!System.DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2"]))
                {
                    professionalOrder2 = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PROFESSIONAL_ORDER_2"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                if (!System.DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2_CITY"]))
                {
                    professionalOrder2City = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES256, Convert.ToString(Reader["PROFESSIONAL_ORDER_2_CITY"]), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
            }
            else
            {

                // With UseCryptography false, each non-null column is read as its ToString text.
                // No SQLToStr pass is applied anywhere in this branch.
                if (!System.DBNull.Value.Equals(Reader["TITLE"]))
                {
                    title = Reader["TITLE"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["SURNAME"]))
                {
                    surname = Reader["SURNAME"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["NAME"]))
                {
                    name = Reader["NAME"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["CITY"]))
                {
                    city =Reader["CITY"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["ADDRESS"]))
                {
                    address = Reader["ADDRESS"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["PROVINCE"]))
                {
                    province = Reader["PROVINCE"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["CAP"]))
                {
                    // CAP feeds postalCode here too, so both branches fill the same field from the
                    // same column.
                    postalCode = Reader["CAP"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["COMPANY_FUNCTION"]))
                {
                    companyFunction = Reader["COMPANY_FUNCTION"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["PHONE"]))
                {
                    phone = Reader["PHONE"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["PHONE_HOME"]))
                {
                    phonePersonal = Reader["PHONE_HOME"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["PHONE_OFFICE"]))
                {
                    phoneWork = Reader["PHONE_OFFICE"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["MOBILE"]))
                {
                    mobile = Reader["MOBILE"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["MOBILE_PERSONAL"]))
                {
                    mobilePersonal = Reader["MOBILE_PERSONAL"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["MOBILE_OFFICE"]))
                {
                    mobileWork = Reader["MOBILE_OFFICE"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["FAX"]))
                {
                    fax = Reader["FAX"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["FAX_PERSONAL"]))
                {
                    faxPersonal = Reader["FAX_PERSONAL"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["FAX_OFFICE"]))
                {
                    faxWork = Reader["FAX_OFFICE"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["EMAIL"]))
                {
                    email = Reader["EMAIL"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["EMAIL_2"]))
                {
                    emailPersonal = Reader["EMAIL_2"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["EMAIL_OFFICE"]))
                {
                    emailWork = Reader["EMAIL_OFFICE"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["VAT"]))
                {
                    vat = Reader["VAT"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["FISCAL"]))
                {
                    fiscalCode = Reader["FISCAL"].ToString();
                }
                // Mirrors the encrypted branch: TYPE_DOCUMENT is mapped only when its text is
                // non-empty. For example, "" keeps 4, while any non-empty string is handed to
                // DocumentTypeFromString.
                if (!System.DBNull.Value.Equals(Reader["TYPE_DOCUMENT"]))
                {
                    String document =Reader["TYPE_DOCUMENT"].ToString();
                    if(document.Length>0)
                    {
                        documentType = (Int32)BIG.Static.StringToEnum.DocumentTypeFromString(document);
                    }
                }
                if (!System.DBNull.Value.Equals(Reader["NDOCUMENT"]))
                {
                    documentNumber = Reader["NDOCUMENT"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["NATIONALITY"]))
                {
                    nationality = Reader["NATIONALITY"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["NOTES"]))
                {
                    notes = Reader["NOTES"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["BIRTHPLACE"]))
                {
                    birthPlace = Reader["BIRTHPLACE"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["PLATE1"]))
                {
                    plate1 = Reader["PLATE1"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["PLATE2"]))
                {
                    plate2 = Reader["PLATE2"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["PLATE3"]))
                {
                    plate3 = Reader["PLATE3"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["PLATE4"]))
                {
                    plate4 = Reader["PLATE4"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["COMPANY_NAME"]))
                {
                    companyName = Reader["COMPANY_NAME"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["OFFICE_NAME"]))
                {
                    officeName = Reader["OFFICE_NAME"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["ASSIGNMENT"]))
                {
                    assignment = Reader["ASSIGNMENT"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1"]))
                {
                    professionalOrder1 = Reader["PROFESSIONAL_ORDER_1"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1_CITY"]))
                {
                    professionalOrder1City = Reader["PROFESSIONAL_ORDER_1_CITY"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["CUSTOMER_CODE"]))
                {
                    customerCode = Reader["CUSTOMER_CODE"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["RESERVED_AREA_ACCESS"]))
                {
                    // The text is passed to the same GetBoolFromObjectValue conversion the
                    // encrypted branch uses, so both branches treat equal text alike.
                    string boolStr=Reader["RESERVED_AREA_ACCESS"].ToString();
                    reservedAreaAccess = Conversion.GetBoolFromObjectValue(boolStr);
                }
                if (!System.DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2"]))
                {
                    professionalOrder2 = Reader["PROFESSIONAL_ORDER_2"].ToString();
                }
                if (!System.DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2_CITY"]))
                {
                    // PROFESSIONAL_ORDER_2_CITY is the last column read. Any field without a
                    // column here, such as useCryptography, keeps its initializer.
                    professionalOrder2City = Reader["PROFESSIONAL_ORDER_2_CITY"].ToString();
                }
            }
        }
    }
}

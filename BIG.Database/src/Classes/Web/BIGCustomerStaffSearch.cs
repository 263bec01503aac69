/*
 * Holds one customer/staff search result. It is exposed to COM only through
 * IBIGCustomerStaffSearch and sorts case-insensitively by surname, then name, then city. The
 * reader constructor fills the fields from the current row and decrypts surname, name and city
 * when asked. A DBNull column keeps its default. Only Status, ActiveCards and IDPhoto can change
 * afterwards.
 */
namespace BIG.Database.Classes.Web
{
    using BIG.Database.Classes.Web.Interface;
    using BIG.Static;
    using System;
    using System.Data.SqlClient;
    using Enum = BIG.Static.Enum;

    /// <summary>
    /// Classe di comodo per visualizzazione clienti/utenti e risultati della ricerca utenti/clienti
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class BIGCustomerStaffSearch : IBIGCustomerStaffSearch, IComparable
    {
        private int id = 0;

        /// <summary>
        /// Both sides are upper-cased before the culture-sensitive string comparison, and a tie
        /// moves on to the next key. For example, surnames "smith" and "SMITH" tie, so the names
        /// decide. Passing null or an object of another type throws ArgumentException, so a list
        /// mixing types cannot be sorted.
        /// </summary>
        public int CompareTo(object obj)
        {
            BIGCustomerStaffSearch s = obj as BIGCustomerStaffSearch;
            if (s != null)
            {
                // ToUpper uses the current culture, so the ordering can change with the thread's
                // culture.
                int sortOrder = this.Surname.ToUpper().CompareTo(s.Surname.ToUpper());

                if (sortOrder == 0)
                    sortOrder = this.Name.ToUpper().CompareTo(s.Name.ToUpper());

                if (sortOrder == 0)
                    sortOrder = this.City.ToUpper().CompareTo(s.City.ToUpper());

                return sortOrder;
            }
            else
            {
                throw new ArgumentException("Object is not a BIGCustomerStaffSearch");
            }
        }

        public int ID
        {
            get { return id; }
        }

        /// <summary>
        /// The value from ID_TYPE is kept as a plain int and is not mapped to an enum.
        /// </summary>
        private int kind = 0;

        public int Kind
        {
            get { return kind; }
        }

        private string surname = "";

        public string Surname
        {
            get { return surname; }
        }

        private string name = "";

        public string Name
        {
            get { return name; }
        }

        private string city = "";

        public string City
        {
            get { return city; }
        }

        private int status = 0;

        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        private int activeCards = 0;

        public int ActiveCards
        {
            get { return activeCards; }
            set { activeCards = value; }
        }

        private int idPhoto = 0;

        public int IDPhoto
        {
            get { return idPhoto; }
            set { idPhoto = value; }
        }

        public BIGCustomerStaffSearch()
        { }

        public BIGCustomerStaffSearch(bool UseCryptography, ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ID_TYPE"]))
                kind = Convert.ToInt32(Reader["ID_TYPE"]);
            // STATE_PERSON holds text. StringToEnum.CustomerStaffStateFromString maps it to an
            // enum member, and that member is stored as its integer value.
            if (!DBNull.Value.Equals(Reader["STATE_PERSON"]))
                status = Convert.ToInt32(StringToEnum.CustomerStaffStateFromString(Convert.ToString(Reader["STATE_PERSON"])));
            if (!DBNull.Value.Equals(Reader["ACTIVECARDS"]))
                activeCards = Convert.ToInt32(Reader["ACTIVECARDS"]);
            if (!DBNull.Value.Equals(Reader["ID_PHOTO"]))
                idPhoto = Convert.ToInt32(Reader["ID_PHOTO"]);
            // The flag only affects surname, name and city. The numeric columns above are read the
            // same way either way.
            if (UseCryptography)
            {

                if (!DBNull.Value.Equals(Reader["SURNAME"]))
                    surname = Conversion.SQLToStr(Cryptography.DecryptMessage(Enum.CryptographyAlgorithm.AES128, Convert.ToString(Reader["SURNAME"]), "REPLACE_WITH_KEY"));
                if (!DBNull.Value.Equals(Reader["NAME"]))
                    name = Conversion.SQLToStr(Cryptography.DecryptMessage(Enum.CryptographyAlgorithm.AES128, Convert.ToString(Reader["NAME"]), "REPLACE_WITH_KEY"));
                if (!DBNull.Value.Equals(Reader["CITY"]))
                    city = Conversion.SQLToStr(Cryptography.DecryptMessage(Enum.CryptographyAlgorithm.AES128, Convert.ToString(Reader["CITY"]), "REPLACE_WITH_KEY"));
            }
            else
            {
                // Without cryptography the raw text is copied through ToString. The SQLToStr step
                // used in the encrypted branch is not applied here.
                if (!DBNull.Value.Equals(Reader["SURNAME"]))
                    surname = Reader["SURNAME"].ToString();
                if (!DBNull.Value.Equals(Reader["NAME"]))
                    name = Reader["NAME"].ToString();
                if (!DBNull.Value.Equals(Reader["CITY"]))
                    city = Reader["CITY"].ToString();
            }
        }
    }
}

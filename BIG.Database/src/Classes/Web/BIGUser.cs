/*
 * Holds one user account row: credentials, contact data, a protection-level ID, that level's
 * description in five languages, and group IDs that only callers assign. The reader constructor
 * copies columns as they arrive. Every string property setter except Username runs the value
 * through Conversion.DelphiValueToString, so assigned values and loaded values take different
 * paths. LevelProtection picks a description by the stored language, then falls back along a fixed
 * chain.
 */
#region Using Directives

using System;
using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Static;

#endregion

namespace BIG.Database.Classes.Web
{
    public class BIGUser
    {
        public int ID
        {
            get { return id; }
            set { id = value; }
        }
        public string Username
        {
            get { return username; }
            set { username = value; }
        }
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                // The reader constructor stores the PASSWORD column directly, bypassing this
                // conversion.
                password = Conversion.DelphiValueToString(value);
            }
        }
        public string Surname
        {
            get
            {
                return surname;
            }
            set
            {
                surname = Conversion.DelphiValueToString(value);
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = Conversion.DelphiValueToString(value);
            }
        }
        public string Telephone1
        {
            get
            {
                return telephone1;
            }
            set
            {
                telephone1 = Conversion.DelphiValueToString(value);
            }
        }
        public string Telephone2
        {
            get
            {
                return telephone2;
            }
            set
            {
                telephone2 = Conversion.DelphiValueToString(value);
            }
        }
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = Conversion.DelphiValueToString(value);
            }
        }
        public int IDLevelProtection
        {
            get
            {
                return idLevelProtection;
            }
            set
            {
                idLevelProtection = value;
            }
        }
        /// <summary>
        /// ID gruppi associati separati da virgola (non letti dal database, valorizzati solo tramite assegnazione)
        /// </summary>
        public string GroupsIDs
        {
            get
            {
                return groupsIDs;
            }
            set
            {
                groupsIDs = Conversion.DelphiValueToString(value);
            }
        }
        /// <summary>
        /// Descrizione livello di protezione dell'utente legata alla lingua utente selezionata e\o impostata
        /// (nel caso non sia presente la descrizione nella lingua corretta si usa la prima disponibile, a partire dall'italiano)
        /// </summary>
        public string LevelProtection
        {
            // Returns the description for the first language code found in userLanguage, tested by
            // substring in the order it, en, es, fr, de. For example, 'fr-FR' matches none of the
            // first three and picks the 1036 text.
            get
            {
                string n = "";

                if (userLanguage.ToLower().Contains("it") == true)
                {
                    n = descriptionLevelProtection1040;
                }
                else if (userLanguage.ToLower().Contains("en") == true)
                {
                    n = descriptionLevelProtection1033;
                }
                else if (userLanguage.ToLower().Contains("es") == true)
                {
                    n = descriptionLevelProtection1034;
                }
                else if (userLanguage.ToLower().Contains("fr") == true)
                {
                    n = descriptionLevelProtection1036;
                }
                else if (userLanguage.ToLower().Contains("de") == true)
                {
                    n = descriptionLevelProtection1031;
                }

                // If that text is empty or no language matched, the chain tries the 1040, 1033,
                // 1034, 1036 and 1031 texts in turn. With 'en' and an empty 1033 text, the 1040
                // text is returned if it is non-empty. The result is empty only when all five are
                // empty.
                if (n == "")
                {
                    n = descriptionLevelProtection1040;
                }
                if (n == "")
                {
                    n = descriptionLevelProtection1033;
                }
                if (n == "")
                {
                    n = descriptionLevelProtection1034;
                }
                if (n == "")
                {
                    n = descriptionLevelProtection1036;
                }
                if (n == "")
                {
                    n = descriptionLevelProtection1031;
                }

                return n;
            }
        }

        /// <summary>
        /// Each suffix matches the language test that reads it in LevelProtection. All five start
        /// empty, so the fallback checks against "" work before any row is loaded.
        /// </summary>
        private string descriptionLevelProtection1031 = "";
        private string descriptionLevelProtection1033 = "";
        private string descriptionLevelProtection1034 = "";
        private string descriptionLevelProtection1036 = "";
        private string descriptionLevelProtection1040 = "";

        /// <summary>
        /// These fields have no initializer, so after the default constructor, or when their column
        /// is DBNull, the strings stay null and the integers stay 0. Only groupsIDs and the
        /// descriptions start as empty strings.
        /// </summary>
        private int id;
        private string username;
        private string password;
        private string surname;
        private string name;
        private string telephone1;
        private string telephone2;
        private string email;
        private int idLevelProtection;
        private string groupsIDs = "";

        private string userLanguage = "";

        #region Costruttori
        public BIGUser()
        {
        }

        /// <summary>
        /// UserLanguage must not be null, because LevelProtection calls ToLower on it. The reader
        /// must be on a row carrying all fourteen named columns.
        /// </summary>
        public BIGUser(string UserLanguage, ref SqlDataReader Reader)
        {
            userLanguage = UserLanguage;

            if (Reader["ID"].Equals(System.DBNull.Value) == false)
            {
                id = Convert.ToInt32(Reader["ID"]);
            }
            if (Reader["USERNAME"].Equals(System.DBNull.Value) == false)
            {
                // Username, password, both phone numbers and email are copied with
                // Convert.ToString alone. Surname and name also go through Conversion.SQLToStr.
                username = Convert.ToString(Reader["USERNAME"]);
            }
            if (Reader["PASSWORD"].Equals(System.DBNull.Value) == false)
            {
                password = Convert.ToString(Reader["PASSWORD"]);
            }
            if (Reader["SURNAME"].Equals(System.DBNull.Value) == false)
            {
                surname = Conversion.SQLToStr(Convert.ToString(Reader["SURNAME"]));
            }
            if (Reader["NAME"].Equals(System.DBNull.Value) == false)
            {
                name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
            }
            if (Reader["TEL_N_1"].Equals(System.DBNull.Value) == false)
            {
                telephone1 = Convert.ToString(Reader["TEL_N_1"]);
            }
            if (Reader["TEL_N_2"].Equals(System.DBNull.Value) == false)
            {
                telephone2 = Convert.ToString(Reader["TEL_N_2"]);
            }
            if (Reader["EMAIL"].Equals(System.DBNull.Value) == false)
            {
                email = Convert.ToString(Reader["EMAIL"]);
            }
            if (Reader["ID_LEVEL_PROTECTION"].Equals(System.DBNull.Value) == false)
            {
                idLevelProtection = Convert.ToInt32(Reader["ID_LEVEL_PROTECTION"]);
            }
            // The unsuffixed DESCRIPTION column fills the 1040 slot, which LevelProtection matches
            // to 'it' and tries first in its fallback.
            if (Reader["DESCRIPTION"].Equals(System.DBNull.Value) == false)
            {
                descriptionLevelProtection1040 = Conversion.SQLToStr(Reader["DESCRIPTION"].ToString());
            }
            if (Reader["DESCRIPTION_1031"].Equals(System.DBNull.Value) == false)
            {
                descriptionLevelProtection1031 = Conversion.SQLToStr(Reader["DESCRIPTION_1031"].ToString());
            }
            if (Reader["DESCRIPTION_1033"].Equals(System.DBNull.Value) == false)
            {
                descriptionLevelProtection1033 = Conversion.SQLToStr(Reader["DESCRIPTION_1033"].ToString());
            }
            if (Reader["DESCRIPTION_1034"].Equals(System.DBNull.Value) == false)
            {
                descriptionLevelProtection1034 = Conversion.SQLToStr(Reader["DESCRIPTION_1034"].ToString());
            }
            if (Reader["DESCRIPTION_1036"].Equals(System.DBNull.Value) == false)
            {
                descriptionLevelProtection1036 = Conversion.SQLToStr(Reader["DESCRIPTION_1036"].ToString());
            }
        }
        #endregion
    }
}

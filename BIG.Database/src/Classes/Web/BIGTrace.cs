/*
 * Turns one audit row from an SqlDataReader into read-only, display-ready text. The row supplies
 * the user, a timestamp split into date and time strings, and five enum codes that EnumToString
 * turns into labels in the language given to the constructor. Notes is rewritten on every read,
 * turning pipe-separated field/old/new triples into one Italian or English sentence per change.
 * All state is set in the constructor and there are no setters, so an instance built with the
 * parameterless constructor keeps its defaults.
 */
#region Using Directives

using System;
using BIG.Static.Enum;
using BIG.Static;
using System.Data.SqlClient;
using BlackBox = BIG.Static.Enum.BlackBox;

#endregion

namespace BIG.Database.Classes.Web
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGTrace : Interface.IBIGTrace
    {
        public string Username
        {
            get { return username; }
        }

        public string TimestampDay
        {
            // In a custom format, '/' is the current culture's date separator, so the output
            // depends on culture. With the default DateTime.MinValue this gives 01/01/0001.
            get { return timestamp.ToString("dd/MM/yyyy"); }
        }
        public string TimestampTime
        {
            get { return timestamp.ToString("HH:mm:ss"); }
        }

        public string Area
        {
            // Each label getter passes the stored enum and userLanguage to EnumToString on every
            // call. An enum whose column was DBNull is still at its zero value.
            get { return EnumToString.BlackBoxAreaAsString(userLanguage, area); }
        }
        public string Section
        {
            get { return EnumToString.BlackBoxSectionAsString(userLanguage, section); }
        }
        public string Category
        {
            get { return EnumToString.BlackBoxCategoryAsString(userLanguage, category); }
        }
        public string SubCategory
        {
            get { return EnumToString.BlackBoxSubCategoryAsString(userLanguage, subCategory); }
        }
        public string Action
        {
            get { return EnumToString.BlackBoxActionAsString(userLanguage, action); }
        }

        public string Table
        {
            get { return table; }
        }

        public string Notes
        {
            get
            {
                if (notes.Length > 0 && notes.Contains("|"))
                {
                    /*
                     * - 1 = campo 
                     * - 2 = valore vecchio
                     * - 3 = valore nuovo
                     * */
                    // <campo>|<vecchio valore>|<nuovo valore>
                    string[] arr = notes.Split(Convert.ToChar("|"));
                    // A part count not divisible by three returns the text untouched. For example,
                    // 'a|b' splits into 2 parts and comes back as 'a|b'.
                    if (arr.Length % 3 != 0)
                    {
                        return notes;
                    }
                    string n = "";
                    // Steps three parts at a time. In English, 'x|1|2|y|3|4' yields "Parameter
                    // 'X', previous value '1', new value '2'" and a second line for Y, joined by
                    // CRLF.
                    for (int i = 0; i <= arr.GetUpperBound(0); i = i + 3)
                    {
                        if (n.Length > 0)
                        {
                            n = n + "\r\n";
                        }

                        // The 'it' test runs first and matches any substring, so a language string
                        // containing both 'it' and 'en' gets Italian. A language matching neither
                        // appends nothing, and the property returns an empty string.
                        if (userLanguage.ToLower().Contains("it") == true)
                        {
                            n = n + "Parametro '" + arr[i].ToUpper() + "', valore precedente '" + arr[i + 1] + "', nuovo valore '" + arr[i + 2] + "'";
                        }
                        else if (userLanguage.ToLower().Contains("en") == true)
                        {
                            n = n + "Parameter '" + arr[i].ToUpper() + "', previous value '" + arr[i + 1] + "', new value '" + arr[i + 2] + "'";
                        }
                    }
                    return n;
                }
                else
                {
                    return notes;
                }
            }
        }

        /// <summary>
        /// L'utente che esegue l'azione
        /// </summary>
        private string username = "";
        /// <summary>
        /// Il timestamp dell'azione
        /// </summary>
        private DateTime timestamp = DateTime.MinValue;
        private Static.Enum.BlackBox.Area area;
        private Static.Enum.BlackBox.Section section;
        private Static.Enum.BlackBox.Category category;
        private Static.Enum.BlackBox.SubCategory subCategory;
        private Static.Enum.BlackBox.Action action;
        /// <summary>
        /// La tabella principale interessata dall'azione
        /// </summary>
        private string table = "";
        /// <summary>
        /// L'eventuale descrizione dell'azione
        /// </summary>
        private string notes = "";
        /// <summary>
        /// Eventuali parole chiave associate all'azione
        /// </summary>
        private string keywords = "";

        private string userLanguage = "";
        #region Costruttori
        public BIGTrace()
        {
        }

        /// <summary>
        /// UserLanguage must not be null, because Notes calls ToLower on it. The reader must be on
        /// a row holding all ten named columns.
        /// </summary>
        public BIGTrace(string UserLanguage, ref SqlDataReader Reader)
        {
            userLanguage = UserLanguage;
            if (Reader["USERNAME"].Equals(System.DBNull.Value) == false)
            {
                username = Conversion.SQLToStr(Convert.ToString(Reader["USERNAME"]));
            }

            if (Reader["TIMESTAMP"].Equals(System.DBNull.Value) == false)
            {
                // Convert.ToDateTime uses the ITCultureInfo provider only when the column arrives
                // as a string; a value already typed as a date is returned as is.
                timestamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo());
            }

            if (Reader["AREA"].Equals(System.DBNull.Value) == false)
            {
                // Integer codes are cast to the enums without range checks, so a code with no
                // matching member is stored and handed to EnumToString unchanged.
                area = (BlackBox.Area)Convert.ToInt32(Reader["AREA"]);
            }

            if (Reader["SECTION"].Equals(System.DBNull.Value) == false)
            {
                section = (BlackBox.Section)Convert.ToInt32(Reader["SECTION"]);
            }

            if (Reader["CATEGORY"].Equals(System.DBNull.Value) == false)
            {
                category = (BlackBox.Category)Convert.ToInt32(Reader["CATEGORY"]);
            }

            if (Reader["SUBCATEGORY"].Equals(System.DBNull.Value) == false)
            {
                subCategory = (BlackBox.SubCategory)Convert.ToInt32(Reader["SUBCATEGORY"]);
            }

            if (Reader["ACTION"].Equals(System.DBNull.Value) == false)
            {
                action = (BlackBox.Action)Convert.ToInt32(Reader["ACTION"]);
            }

            if (Reader["TABLE_NAME"].Equals(System.DBNull.Value) == false)
            {
                table = Conversion.SQLToStr(Convert.ToString(Reader["TABLE_NAME"]));
            }

            if (Reader["NOTES"].Equals(System.DBNull.Value) == false)
            {
                notes = Conversion.SQLToStr(Convert.ToString(Reader["NOTES"]));
            }

            if (Reader["KEYWORDS"].Equals(System.DBNull.Value) == false)
            {
                keywords = Conversion.SQLToStr(Convert.ToString(Reader["KEYWORDS"]));
            }
        }
        #endregion
    }
}

/*
 * Holds one address row of a device tree, read from a SqlDataReader by the constructor, which
 * passes each text column through Conversion.SQLToStr. Method and state texts are stored per
 * language code. The Methods getter and the private States getter pick among them using the
 * language string given to the constructor. LastState hands the chosen state text and the raw last
 * value to Static.BIG.GetStateNameByValue. ReadOnly is the only property that can change after
 * construction.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Device address leaf of the tree, with its state and method texts in up to five languages.
    /// </summary>
    public class BIGTreeAddress
    {
        //------------------------------------------
        #region Dati
        //------------------------------------------
        private int id = 0;
        /// <summary>
        /// ID is 0 when the row's ID is NULL or when the parameterless constructor is used.
        /// </summary>
        public int ID
        {
            get { return this.id; }
        }

        private string instanceGUID = "";
        /// <summary>
        /// The display name puts the last path segment of Address in front of Name. For example
        /// "1/4/12" with name "Pump" gives "12 - Pump".
        /// </summary>
        public string HandleName
        {
            get
            {
                // lastAddressNumber is empty when ADDRESS was NULL or when the address ends with
                // '/'. For example, "1/4/" splits into a last part of "", and only the name is
                // shown.
                if (this.lastAddressNumber.Length > 0)
                    return this.lastAddressNumber + " - " + this.name;
                else
                    return this.name;
            }
        }

        /// <summary>
        /// Filled only while ADDRESS is read. No property returns it directly.
        /// </summary>
        private string lastAddressNumber = "";

        private string address = "";
        /// <summary>
        /// Address keeps the whole path as read. HandleName uses only its last part.
        /// </summary>
        public string Address
        {
            get { return this.address; }
        }

        public string InstanceGUID
        {
            get { return this.instanceGUID; }
        }

        private string name = "";
        public string Name
        {
            get { return this.name; }
        }

        private string fullName = "";
        public string FullName
        {
            get { return this.fullName; }
        }

        private bool readOnly = false;
        /// <summary>
        /// This is the only setter in the class, so callers can change the flag after the row is
        /// read. Nothing in this class reads it.
        /// </summary>
        public bool ReadOnly
        {
            get { return this.readOnly; }
            set { this.readOnly = value; }
        }

        private int readInterval = 0;
        public int ReadInterval
        {
            get { return this.readInterval; }
        }

        private string lastValue = "";
        /// <summary>
        /// LastValue is the raw text. LastState is the label found for it.
        /// </summary>
        public string LastValue
        {
            get { return this.lastValue; }
        }

        /// <summary>
        /// The state label is looked up from the localized state list and the raw last value.
        /// </summary>
        public string LastState
        {
            // The state list passed here has already gone through the language fallback, so a
            // missing translation is replaced by another language's list before the lookup.
            get { return Static.BIG.GetStateNameByValue(this.States, this.lastValue, false); }
        }

        /// <summary>
        /// Languages are checked in the order it, en, es, fr, de, by substring. When the text for
        /// the language is empty, the first non-empty text in that same order is used.
        /// </summary>
        public string Methods
        {
            get
            {
                string result = "";
                // Contains matches anywhere in the string, so the order of the tests decides ties.
                // For example, "en-IT" contains "it" and gets the 1040 text. If UserLanguage was
                // passed as null, ToLower throws here.
                if (userLanguage.ToLower().Contains("it"))
                    result = this.methods1040;
                else if (userLanguage.ToLower().Contains("en"))
                    result = this.methods1033;
                else if (userLanguage.ToLower().Contains("es"))
                    result = this.methods1034;
                else if (userLanguage.ToLower().Contains("fr"))
                    result = this.methods1036;
                else if (userLanguage.ToLower().Contains("de"))
                    result = this.methods1031;

                // The fallback restarts from 1040 whatever language was chosen. With the 1031 text
                // empty and both the 1040 and 1033 texts set, a "de" user gets the 1040 text.
                if (result == "")
                    result = this.methods1040;
                if (result == "")
                    result = this.methods1033;
                if (result == "")
                    result = this.methods1034;
                if (result == "")
                    result = this.methods1036;
                if (result == "")
                    result = this.methods1031;

                // The result is "" only when all five method texts are empty.
                return result;
            }
        }

        /// <summary>
        /// This uses the same language choice and fallback as Methods. It is private because it
        /// only feeds LastState.
        /// </summary>
        private string States
        {
            get
            {
                string result = "";
                // This chain is written out separately from the one in Methods, so a change of
                // order in one does not carry over to the other.
                if (userLanguage.ToLower().Contains("it"))
                    result = this.states1040;
                else if (userLanguage.ToLower().Contains("en"))
                    result = this.states1033;
                else if (userLanguage.ToLower().Contains("es"))
                    result = this.states1034;
                else if (userLanguage.ToLower().Contains("fr"))
                    result = this.states1036;
                else if (userLanguage.ToLower().Contains("de"))
                    result = this.states1031;

                if (result == "")
                    result = this.states1040;
                if (result == "")
                    result = this.states1033;
                if (result == "")
                    result = this.states1034;
                if (result == "")
                    result = this.states1036;
                if (result == "")
                    result = this.states1031;

                return result;
            }
        }

        /// <summary>
        /// The suffixes are Windows LCIDs, as the getters' language tests show: 1040 Italian, 1031
        /// German, 1033 English, 1034 Spanish, 1036 French.
        /// </summary>
        private string methods1040 = "";
        private string states1040 = "";
        private string methods1031 = "";
        private string states1031 = "";
        private string methods1033 = "";
        private string states1033 = "";
        private string methods1034 = "";
        private string states1034 = "";
        private string methods1036 = "";
        private string states1036 = "";

        /// <summary>
        /// Only the reader constructor sets this. After the parameterless constructor it stays "",
        /// no language test matches, and the fallback chain alone decides.
        /// </summary>
        private string userLanguage = "";
        //------------------------------------------
        #endregion
        //------------------------------------------

        //------------------------------------------
        #region cTor
        //------------------------------------------
        public BIGTreeAddress() { }

        /// <summary>
        /// The row must contain all the localized METHODS and STATES columns, even when they are
        /// NULL.
        /// </summary>
        public BIGTreeAddress(string UserLanguage, ref SqlDataReader Reader)
        {
            // Only the Methods and States getters use this value. The constructor does not.
            this.userLanguage = UserLanguage;

            if (!DBNull.Value.Equals(Reader["ID"]))
                this.id = Convert.ToInt32(Reader["ID"]);

            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
            {
                // The path goes through SQLToStr before it is split, so the last part comes from
                // the converted text.
                this.address = Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"]));
                // Split always returns at least one element, so the last index is safe. An address
                // with no '/' gives the whole address.
                string[] addressPart = this.address.Split('/');
                // GetUpperBound(0) equals Length - 1. For example, "1/4/12" gives {"1","4","12"},
                // and index 2 gives "12".
                this.lastAddressNumber = addressPart[addressPart.GetUpperBound(0)];
            }

            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                this.instanceGUID = Conversion.SQLToStr(Convert.ToString(Reader["INSTANCEGUID"]));

            if (!DBNull.Value.Equals(Reader["NAME"]))
                this.name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));

            // READONLY is turned into a bool by Conversion.GetBoolFromObjectValue instead of going
            // through SQLToStr like the text columns.
            if (!DBNull.Value.Equals(Reader["READONLY"]))
                this.readOnly = Conversion.GetBoolFromObjectValue(Reader["READONLY"].ToString());

            if (!DBNull.Value.Equals(Reader["LASTVALUE"]))
                this.lastValue = Conversion.SQLToStr(Convert.ToString(Reader["LASTVALUE"]));

            // Convert.ToInt32 throws on a value it cannot convert, and the row then fails to
            // build.
            if (!DBNull.Value.Equals(Reader["READINTERVAL"]))
                this.readInterval = Convert.ToInt32(Reader["READINTERVAL"]);

            // The columns without a suffix hold the 1040 text.
            if (!DBNull.Value.Equals(Reader["METHODS"]))
                this.methods1040 = Conversion.SQLToStr(Convert.ToString(Reader["METHODS"]));

            if (!DBNull.Value.Equals(Reader["STATES"]))
                this.states1040 = Conversion.SQLToStr(Convert.ToString(Reader["STATES"]));

            // Every suffixed column is read even when the user's language would not pick it,
            // because the getters may fall back to any of them.
            if (!DBNull.Value.Equals(Reader["METHODS_1031"]))
                this.methods1031 = Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1031"]));

            if (!DBNull.Value.Equals(Reader["STATES_1031"]))
                this.states1031 = Conversion.SQLToStr(Convert.ToString(Reader["STATES_1031"]));

            if (!DBNull.Value.Equals(Reader["METHODS_1033"]))
                this.methods1033 = Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1033"]));

            if (!DBNull.Value.Equals(Reader["STATES_1033"]))
                this.states1033 = Conversion.SQLToStr(Convert.ToString(Reader["STATES_1033"]));

            if (!DBNull.Value.Equals(Reader["METHODS_1034"]))
                this.methods1034 = Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1034"]));

            if (!DBNull.Value.Equals(Reader["STATES_1034"]))
                this.states1034 = Conversion.SQLToStr(Convert.ToString(Reader["STATES_1034"]));

            if (!DBNull.Value.Equals(Reader["METHODS_1036"]))
                this.methods1036 = Conversion.SQLToStr(Convert.ToString(Reader["METHODS_1036"]));

            if (!DBNull.Value.Equals(Reader["STATES_1036"]))
                this.states1036 = Conversion.SQLToStr(Convert.ToString(Reader["STATES_1036"]));

            // FULL_NAME is read last, but the column must still be present in the row. Only
            // FullName uses it.
            if (!DBNull.Value.Equals(Reader["FULL_NAME"]))
                this.fullName = Conversion.SQLToStr(Convert.ToString(Reader["FULL_NAME"]));

        }
        //------------------------------------------
        #endregion
        //------------------------------------------
    }
}

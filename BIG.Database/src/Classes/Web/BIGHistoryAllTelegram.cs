/*
 * Maps one telegram-log row from a SqlDataReader into display strings. The reader constructor
 * copies the columns, falls back from the full address description to the short one, and rewrites
 * a numeric STATE as the current culture's number text. Value then turns that text into a state
 * name through Static.BIG.GetStateNameByValue, using the row's STATES text. Day and Time return
 * empty strings when no timestamp was read.
 */
using System;

namespace BIG.Database.Classes.Web
{
    public class BIGHistoryAllTelegram
    {
        /// <summary>
        /// new DateTime() equals DateTime.MinValue. So both the parameterless constructor and a
        /// NULL LOG_DATETIME give "" here instead of 01/01/0001.
        /// </summary>
        public string Day
        {
            get
            {
                DateTime nullDT = new DateTime();
                if (nullDT.CompareTo(timestamp) == 0)
                    return "";
                return timestamp.ToString("dd/MM/yyyy");
            }
        }

        public string Time
        {
            get
            {
                DateTime nullDT = new DateTime();
                if (nullDT.CompareTo(timestamp) == 0)
                    return "";
                return timestamp.ToString("HH:mm:ss");
            }
        }

        public string Address
        {
            get
            {
                return address;
            }

            set
            {
                address = value;
            }
        }

        public string AddressDescription
        {
            get
            {
                return addressDescription;
            }
            set
            {
                addressDescription = value;
            }
        }

        /// <summary>
        /// Set only by the reader constructor, which copies AddressDescription when
        /// DESCRIPTION_ADDRESS_FULL is NULL. Later use of the AddressDescription setter does not
        /// update it.
        /// </summary>
        public string AddressDescriptionFull
        {
            get
            {
                return addressDescriptionFull;
            }
        }

        public string InstanceGUID
        {
            get
            {
                return instanceGUID;
            }
        }

        public string GatewayDescription
        {
            get
            {
                return gatewayDescription;
            }
        }

        /// <summary>
        /// Passes true as the third argument, together with _value as the constructor already
        /// normalized it.
        /// </summary>
        public string Value
        {
            get
            {
                return Static.BIG.GetStateNameByValue(this.states, this._value, true);
            }
        }

        public int UpdateCase
        {
            get { return updateCase; }
        }

        private DateTime timestamp = DateTime.MinValue;
        private string instanceGUID = "";
        private string gatewayDescription = "";
        private string address = "";
        private string addressDescription = "";
        private string addressDescriptionFull = "";
        private string _value = "";
        private int updateCase;

        string methods = "";
        string states = "";

        public BIGHistoryAllTelegram()
        {

        }

        public BIGHistoryAllTelegram(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["LOG_DATETIME"]))
                this.timestamp = Convert.ToDateTime(Reader["LOG_DATETIME"], Static.BIG.ITCultureInfo());
            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
                this.address = Convert.ToString(Reader["ADDRESS"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION_ADDRESS"]))
                this.addressDescription = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ADDRESS"]));
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                this.instanceGUID = Convert.ToString(Reader["INSTANCEGUID"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION_GATEWAY"]))
                this.gatewayDescription = Convert.ToString(Reader["DESCRIPTION_GATEWAY"]);
            if (!DBNull.Value.Equals(Reader["UPDATECASE"]))
                this.updateCase = Convert.ToInt32(Reader["UPDATECASE"]);
            if (!DBNull.Value.Equals(Reader["STATE"]))
                this._value = Convert.ToString(Reader["STATE"]);
            // This must stay after the DESCRIPTION_ADDRESS read, or the fallback would copy the
            // empty initializer.
            if (!DBNull.Value.Equals(Reader["DESCRIPTION_ADDRESS_FULL"]))
                this.addressDescriptionFull = Convert.ToString(Reader["DESCRIPTION_ADDRESS_FULL"]);
            else
                this.addressDescriptionFull = this.addressDescription;
            if (!DBNull.Value.Equals(Reader["METHODS"]))
                methods = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["METHODS"]));

            if (!DBNull.Value.Equals(Reader["STATES"]))
                states = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["STATES"]));

            double convertNumericValue;
            // Replaces "." with the current culture's decimal separator, then parses with the
            // current culture. Under a "," culture "20.50" becomes "20,50", parses to 20.5 and is
            // stored as "20,5"; under a "." culture it is stored as "20.5". Text that does not
            // parse is left unchanged. This overload also accepts group separators, so "1,000"
            // under a "." culture is stored as "1000".
            if (Double.TryParse(_value.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out convertNumericValue))//valore numerico float
            {
                _value = convertNumericValue.ToString();
            }
        }
    }
}

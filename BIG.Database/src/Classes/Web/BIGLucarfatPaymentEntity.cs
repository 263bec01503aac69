/*
 * Copies one database row into typed fields: description, unit, percentage, thousandths, and a
 * last address value with its timestamp. An object comes either from the parameterless
 * constructor, which leaves every field at its default for setters to fill, or from the reader
 * constructor. The reader constructor reads the row the caller has already moved to and never
 * calls Read itself.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGLucarfatPaymentEntity
    {
        /// <summary>
        /// ID has no setter, so only the reader constructor assigns it; objects made with the
        /// parameterless constructor keep 0.
        /// </summary>
        private int id;
        public int ID
        {
            get { return id; }
        }

        private string description = "";
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private string um = "";
        public string UM
        {
            get { return um; }
            set { um = value;  }
        }

        private double thousandths;
        public double Thousandths
        {
          get { return thousandths; }
          set { thousandths = value; }
        }

        private double percentage;
        public double Percentage
        {
          get { return percentage; }
          set { percentage = value; }
        }

        private double addressLastValue;
        public double AddressLastValue
        {
            get { return addressLastValue; }
            set { addressLastValue = value; }
        }
        /// <summary>
        /// DateTime.MinValue stays in place when LAST_ADDRESS_TIMESTAMP is null or the
        /// parameterless constructor is used.
        /// </summary>
        private DateTime addressLastValueTimestamp = DateTime.MinValue;
        public DateTime AddressLastvalueDatetime
        {
            get { return addressLastValueTimestamp; }
            set { addressLastValueTimestamp = value; }
        }

        public BIGLucarfatPaymentEntity()
        {
        }

        /// <summary>
        /// Each column is tested against DBNull first, so a null value leaves the field at its
        /// initializer (0, an empty string or MinValue). A column name absent from the result set
        /// makes the indexer throw IndexOutOfRangeException.
        /// </summary>
        public BIGLucarfatPaymentEntity(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
            if (!DBNull.Value.Equals(Reader["PERCENTAGE"]))
                percentage = Static.Conversion.SQLToFloat(Reader["PERCENTAGE"].ToString());
            if (!DBNull.Value.Equals(Reader["THOUSANDTHS"]))
                thousandths = Static.Conversion.SQLToFloat(Reader["THOUSANDTHS"].ToString());
            if (!DBNull.Value.Equals(Reader["LAST_ADDRESS_STATE"]))
                addressLastValue = Convert.ToDouble(Convert.ToString(Reader["LAST_ADDRESS_STATE"]));
            // The timestamp takes the same round trip through a string, so Convert.ToDateTime
            // parses it with current culture rules.
            if (!DBNull.Value.Equals(Reader["LAST_ADDRESS_TIMESTAMP"]))
                addressLastValueTimestamp = Convert.ToDateTime(Convert.ToString(Reader["LAST_ADDRESS_TIMESTAMP"]));
            if (!DBNull.Value.Equals(Reader["UM"]))
                um = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["UM"]));
        }
    }
}

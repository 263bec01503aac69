/*
 * Copies one database row into typed fields: a description, linked address id, address text and
 * name, environment and payment profile ids, percentage, thousandths and an address counter kind.
 * Objects come either from the parameterless constructor, with defaults for setters to fill, or
 * from the reader constructor, which reads only the row the reader is already on. ID has no
 * setter, so that constructor is the only place it is assigned.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGPaymentsEntities
    {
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

        private int idAddress;
        public int IdAddress
        {
            get { return idAddress; }
            set { idAddress = value; }
        }

        private string address = "";
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        private string name = "";
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private int idEnvironment;
        public int IdEnvironment
        {
            get { return idEnvironment; }
            set { idEnvironment = value; }
        }


        private int idPaymentProfile;
        public int IdPaymentProfile
        {
            get { return idPaymentProfile; }
            set { idPaymentProfile = value; }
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

        /// <summary>
        /// The parameterless constructor leaves this at the enum's default value; only the reader
        /// constructor sets Undefined explicitly, when the column is null.
        /// </summary>
        private Static.Enum.AddressesCounterKind counterKind;
        public Static.Enum.AddressesCounterKind CounterKind
        {
            get { return counterKind; }
            set { counterKind = value; }
        }

        public BIGPaymentsEntities()
        {
        }

        /// <summary>
        /// Every column is tested for DBNull before conversion, so null columns keep their initial
        /// values (0 or an empty string). A column name missing from the query makes the indexer
        /// throw.
        /// </summary>
        public BIGPaymentsEntities(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
            // The integer ids are converted from their string form: a stored 42 becomes "42" and
            // parses back to 42, while non-numeric text raises FormatException.
            if (!DBNull.Value.Equals(Reader["ID_ADDRESS"]))
                idAddress = Convert.ToInt32(Reader["ID_ADDRESS"].ToString());
            if (!DBNull.Value.Equals(Reader["ID_ENVIRONMENT"]))
                idEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"].ToString());
            if (!DBNull.Value.Equals(Reader["ID_PAYMENT_PROFILE"]))
                idPaymentProfile = Convert.ToInt32(Reader["ID_PAYMENT_PROFILE"].ToString());
            if (!DBNull.Value.Equals(Reader["PERCENTAGE"]))
                percentage = Static.Conversion.SQLToFloat(Reader["PERCENTAGE"].ToString());
            if (!DBNull.Value.Equals(Reader["THOUSANDTHS"]))
                thousandths = Static.Conversion.SQLToFloat(Reader["THOUSANDTHS"].ToString());
            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
                address = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"]));
            if (!DBNull.Value.Equals(Reader["NAME"]))
                name = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
            // The integer is cast straight to the enum with no check, so a stored number with no
            // matching member still produces a value outside the named ones; a null column gives
            // Undefined instead.
            if (!DBNull.Value.Equals(Reader["COUNTER_KIND"]))
                counterKind = (Static.Enum.AddressesCounterKind)(Convert.ToInt32(Reader["COUNTER_KIND"]));
            else
                counterKind = Static.Enum.AddressesCounterKind.Undefined;
        }
    }
}

/*
 * Holds one line of a payment note, read from a data-reader row. It records the entity, address
 * and payment profile the line belongs to, the start and end readings with their times, the
 * consumption and pricing figures, and descriptive names. The reader constructor copies each
 * non-null column into its field, converting numbers through Conversion.SQLToFloat and text
 * through Conversion.SQLToStr. DifferenceValue is not stored but recalculated from the two
 * readings on every read. BIGPaymentNote keeps a list of these objects in its Details property.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGPaymentNoteDetail
    {
        private int id;
        private int idPaymentNote;
        private int idPaymentEntity;
        private int idAddress;
        private string nameAddress                          = "";
        private int umIDAddresses;
        /// <summary>
        /// Stays -1 when ID_PAYMENT_PROFILE is null, so a missing profile can be told apart from ID
        /// 0, unlike the other IDs, which default to 0.
        /// </summary>
        private int idPaymentProfile                        = -1;
        private string paymentProfileDescription            = "";
        private double startValue;
        private string startValueDateTime                   = "";
        private double endValue;
        private string endValueDateTime                     = "";
        private double differenceValue;
        private string paymentEntityName                    = "";
        private string environmentDescription               = "";
        private double childrenValue;
        private double value;

        /// <summary>
        /// Filled from the THOUSANDTHS column as a whole number.
        /// </summary>
        private int thousand;
        private double percentage;
        private double unitPrice;
        private double discount1;
        private double discount2;
        private double discount3;
        private double discount4;
        private double amount;

        public int      ID                                      { get { return id; } }
        public int      IDPaymentNote                           { get { return idPaymentNote; } }
        public int      IDPaymentEntity                         { get { return idPaymentEntity; } }
        public double   StartValue                              { get { return startValue; } }
        public double   EndValue                                { get { return endValue; } }
        public double   Value                                   { get { return value; } }
        public string   StartValueDate                          { get { return startValueDateTime; } }
        public string   EndValueDate                            { get { return endValueDateTime; } }
        public int      Thousand                                { get { return thousand; } }
        public double   Percentage                              { get { return percentage; } }
        public double   Unityprice                              { get { return unitPrice; } }
        public double   Discount1                               { get { return discount1; } }
        public double   Discount2                               { get { return discount2; } }
        public double   Discount3                               { get { return discount3; } }
        public double   Discount4                               { get { return discount4; } }
        public double   Amount                                  { get { return amount; } }
        /// <summary>
        /// The getter subtracts startValue from endValue on each call. With START_VALUE 120.5 and
        /// END_VALUE 130 it returns 9.5; with both readings null it returns 0.
        /// </summary>
        public double   DifferenceValue                         { get { return endValue - startValue; } set { differenceValue = endValue - startValue; } }
        public int      IDAddress                               { get { return idAddress; } }
        public string   AddressName                             { get { return nameAddress; } }
        /// <summary>
        /// Holds the value of the ID_MESURE_UNIT column.
        /// </summary>
        public int      UmIDAddress                             { get { return umIDAddresses; } }
        public string   PaymentEntityName                       { get { return paymentEntityName; } }
        public string   EnvironmentDescription                  { get { return environmentDescription; } }
        public double   ChildrenValue                           { get { return childrenValue; } }
        public string   PaymentProfileDescription               { get { return paymentProfileDescription; } }
        public int      IDPaymentProfile                        { get { return idPaymentProfile; } }

        /// <summary>
        /// Leaves numbers at 0, strings empty and IDPaymentProfile at -1, so DifferenceValue reads
        /// 0.
        /// </summary>
        public BIGPaymentNoteDetail()
        {
        }

        /// <summary>
        /// Reads the current row only, so Read must have returned true. Every column named below
        /// must exist in the result set, since the indexer throws for a missing name even where the
        /// value would be null.
        /// </summary>
        public BIGPaymentNoteDetail(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id                                          = Convert.ToInt32(Reader["ID"]);

            // The value goes through ToString and then Convert.ToInt32(string). A stored value
            // with a fractional part therefore fails with FormatException, whereas the object
            // overload used for ID_ADDRESS rounds a decimal instead.
            if (!DBNull.Value.Equals(Reader["ID_PAYMENT_NOTE"]))
                idPaymentNote                               = Convert.ToInt32(Reader["ID_PAYMENT_NOTE"].ToString());

            if (!DBNull.Value.Equals(Reader["ID_PAYMENT_ENTITY"]))
                idPaymentEntity                             = Convert.ToInt32(Reader["ID_PAYMENT_ENTITY"].ToString());

            if (!DBNull.Value.Equals(Reader["ID_ADDRESS"]))
                idAddress                                   = Convert.ToInt32(Reader["ID_ADDRESS"]);

            if (!DBNull.Value.Equals(Reader["ADDRESS_NAME"]))
                nameAddress                                 = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS_NAME"]));

            if (!DBNull.Value.Equals(Reader["ID_MESURE_UNIT"]))
                umIDAddresses                               = Convert.ToInt32(Reader["ID_MESURE_UNIT"]);

            // Readings are turned into text with Convert.ToString and back into numbers by
            // Conversion.SQLToFloat; a null reading leaves 0, which also affects DifferenceValue.
            if (!DBNull.Value.Equals(Reader["START_VALUE"]))
                startValue                                  = BIG.Static.Conversion.SQLToFloat(Convert.ToString(Reader["START_VALUE"]));

            if (!DBNull.Value.Equals(Reader["END_VALUE"]))
                endValue                                    = BIG.Static.Conversion.SQLToFloat(Convert.ToString(Reader["END_VALUE"]));

            if (!DBNull.Value.Equals(Reader["VALUE"]))
                value                                       = BIG.Static.Conversion.SQLToFloat(Convert.ToString(Reader["VALUE"]));

            if (!DBNull.Value.Equals(Reader["CHILDREN_VALUE"]))
                childrenValue                               = BIG.Static.Conversion.SQLToFloat(Convert.ToString(Reader["CHILDREN_VALUE"]));

            // Only a non-null profile overwrites the -1 default.
            if (!DBNull.Value.Equals(Reader["ID_PAYMENT_PROFILE"]))
                idPaymentProfile                            = Convert.ToInt32(Reader["ID_PAYMENT_PROFILE"]);

            if (!DBNull.Value.Equals(Reader["PAYMENT_PROFILE_DESCRIPTION"]))
                paymentProfileDescription                   = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["PAYMENT_PROFILE_DESCRIPTION"]));

            // Reading times stay text; Convert.ToString renders a datetime column in the current
            // culture before SQLToStr sees it.
            if (!DBNull.Value.Equals(Reader["START_VALUE_DATETIME"]))
                startValueDateTime                          = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["START_VALUE_DATETIME"]));

            if (!DBNull.Value.Equals(Reader["END_VALUE_DATETIME"]))
                endValueDateTime                            = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["END_VALUE_DATETIME"]));

            // Parsed from the column's text form, so THOUSANDTHS must hold a whole number within
            // Int32 range or construction throws.
            if (!DBNull.Value.Equals(Reader["THOUSANDTHS"]))
                thousand                                    = Convert.ToInt32(Reader["THOUSANDTHS"].ToString());

            if (!DBNull.Value.Equals(Reader["PERCENTAGE"]))
                percentage                                  = BIG.Static.Conversion.SQLToFloat(Convert.ToString(Reader["PERCENTAGE"]));

            if (!DBNull.Value.Equals(Reader["UNIT_PRICE"]))
                unitPrice                                   = BIG.Static.Conversion.SQLToFloat(Reader["UNIT_PRICE"].ToString());

            // Each of the four discounts is read on its own, and a null one stays 0.
            if (!DBNull.Value.Equals(Reader["DISCOUNT_1"]))
                discount1                                   = BIG.Static.Conversion.SQLToFloat(Reader["DISCOUNT_1"].ToString());

            if (!DBNull.Value.Equals(Reader["DISCOUNT_2"]))
                discount2                                   = BIG.Static.Conversion.SQLToFloat(Reader["DISCOUNT_2"].ToString());

            if (!DBNull.Value.Equals(Reader["DISCOUNT_3"]))
                discount3                                   = BIG.Static.Conversion.SQLToFloat(Reader["DISCOUNT_3"].ToString());

            if (!DBNull.Value.Equals(Reader["DISCOUNT_4"]))
                discount4                                   = BIG.Static.Conversion.SQLToFloat(Reader["DISCOUNT_4"].ToString());

            // The stored amount is taken as it is; nothing here recomputes it from unit price,
            // discounts or value.
            if (!DBNull.Value.Equals(Reader["AMOUNT"]))
                amount                                      = BIG.Static.Conversion.SQLToFloat(Reader["AMOUNT"].ToString());

            // DESCRIPTION_ENTITY fills PaymentEntityName, and the environment's custom description
            // fills EnvironmentDescription.
            if (!DBNull.Value.Equals(Reader["DESCRIPTION_ENTITY"]))
                paymentEntityName                           = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENTITY"]));

            if (!DBNull.Value.Equals(Reader["ENVIRONMENT_CUSTOM_DESCRIPTION"]))
                environmentDescription                      = BIG.Static.Conversion.SQLToStr(Convert.ToString(Reader["ENVIRONMENT_CUSTOM_DESCRIPTION"]));
        }
    }
}

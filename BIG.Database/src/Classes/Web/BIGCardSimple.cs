/*
 * Base card record holding the customer, reservation, card kind and card code. Its reader
 * constructor copies each of those four columns only when not NULL, and BIGCard calls it before
 * reading its own columns.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGCardSimple
    {
        /// <summary>
        /// Protected so derived card classes can use it; it is exposed publicly as IDCustomer.
        /// </summary>
        protected int idCustomerStaff = 0;

        protected int idReservation = 0;

        /// <summary>
        /// Keeps the enum's zero value when CARD_KIND is NULL; a non-NULL code is cast without a
        /// range check.
        /// </summary>
        private Static.Enum.CardKind cardKind;

        private string cardCode = "";

        public int IDCustomer
        {
            get { return this.idCustomerStaff; }
            set { this.idCustomerStaff = value; }
        }

        public int IDReservation
        {
            get { return this.idReservation; }
            set { this.idReservation = value; }
        }

        public Static.Enum.CardKind CardKind
        {
            get { return this.cardKind; }
            set { this.cardKind = value; }
        }

        public string CardCode
        {
            get { return cardCode; }
            set { cardCode = value; }
        }

        public BIGCardSimple()
        {

        }

        public BIGCardSimple(ref SqlDataReader Reader)
        {
            if (DBNull.Value.Equals(Reader["ID_CUSTOMER"]) == false)
            {
                this.idCustomerStaff = System.Convert.ToInt32(Reader["ID_CUSTOMER"]);
            }

            if (DBNull.Value.Equals(Reader["ID_RESERVATION"]) == false)
            {
                this.idReservation = System.Convert.ToInt32(Reader["ID_RESERVATION"]);
            }

            if (DBNull.Value.Equals(Reader["CARD_KIND"]) == false)
            {
                this.cardKind = (Static.Enum.CardKind)Convert.ToInt32(Reader["CARD_KIND"]);
            }

            if (DBNull.Value.Equals(Reader["CARD_CODE"]) == false)
            {
                this.cardCode = Reader["CARD_CODE"].ToString();
            }



        }
    }
}

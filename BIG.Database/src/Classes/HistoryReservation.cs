/*
 * Builds a read-only view of one reservation row taken from an SqlDataReader, covering its dates,
 * state, environment and customer. The reader constructor copies each non-DBNull column into a
 * private field. Along the way it converts dates with the culture from
 * BIG.Static.BIG.ITCultureInfo, maps the state text to an enum and decrypts the customer's names.
 * DBNull columns leave their field at its initial value. The properties expose those fields,
 * formatting both dates as day/month/year hour:minute text and turning the state back into a
 * string.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    public class HistoryReservation
    {
        #region Constructors
        /// <summary>
        /// Leaves every field at its initial value: ID 0, state CHECK_IN, dates DateTime.MinValue,
        /// environment and customer IDs -1, and empty texts.
        /// </summary>
        public HistoryReservation()
        {

        }

        /// <summary>
        /// Reads the reader's current row, so the caller must already have called Read()
        /// successfully. Each named column must exist in the result set, or the indexer throws. The
        /// reader is neither advanced nor closed here.
        /// </summary>
        public HistoryReservation(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["IDReservation"]))
                idReservation = Convert.ToInt32(Reader["IDReservation"]);

            if (!DBNull.Value.Equals(Reader["DATE_ARRIVAL"]))
                reservationStart = Convert.ToDateTime(Reader["DATE_ARRIVAL"], BIG.Static.BIG.ITCultureInfo());

            if (!DBNull.Value.Equals(Reader["DATE_DEPARTURE"]))
                reservationEnd = Convert.ToDateTime(Reader["DATE_DEPARTURE"], BIG.Static.BIG.ITCultureInfo());

            if (!DBNull.Value.Equals(Reader["STATE"]))
                reservationState = BIG.Static.StringToEnum.ReservationStateFromString(Convert.ToString(Reader["STATE"]));

            if (!DBNull.Value.Equals(Reader["IDEnvironment"]))
                idEnvironment = Convert.ToInt32(Reader["IDEnvironment"]);

            if (!DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
                environmentDescription = BIG.Static.Conversion.SQLToStr(Reader["DESCRIPTION_ENVIRONMENT"].ToString());

            if (!DBNull.Value.Equals(Reader["N_ROOM"]))
                environmentNumber = BIG.Static.Conversion.SQLToStr(Reader["N_ROOM"].ToString());

            if (!DBNull.Value.Equals(Reader["IDCustomer"]))
                idCustomer = Convert.ToInt32(Reader["IDCustomer"]);

            // Surname and name are stored encrypted; each is decrypted with AES and the key given
            // here before SQLToStr is applied.
            if (!DBNull.Value.Equals(Reader["SURNAME"]))
                customerSurname = BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES, Convert.ToString(Reader["SURNAME"]), "AES_KEY_PLACEHOLDER"));

            if (!DBNull.Value.Equals(Reader["NAME"]))
                customerName += BIG.Static.Conversion.SQLToStr(BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES, Convert.ToString(Reader["NAME"]), "AES_KEY_PLACEHOLDER"));
        }
        #endregion

        #region Properties
        private int idReservation;
        public int IDReservation { get { return idReservation; } }

        /// <summary>
        /// Stays CHECK_IN when the STATE column is DBNull.
        /// </summary>
        private BIG.Static.Enum.ReservationState reservationState = BIG.Static.Enum.ReservationState.CHECK_IN;
        /// <summary>
        /// STATO DELLA RESERVATION - CHECK_IN, CHECK_OUT, ARRIVE
        /// </summary>
        public string ReservationState { get { return BIG.Static.EnumToString.ReservationStateAsString(reservationState); } }

        /// <summary>
        /// Left at DateTime.MinValue when DATE_ARRIVAL is DBNull. In that case ReservationStart
        /// returns "01/01/0001 00:00" under a culture whose date separator is "/", since "/" in the
        /// format takes the current culture's separator.
        /// </summary>
        private DateTime reservationStart = DateTime.MinValue;

        /// <summary>
        /// Ritorna DATE_ARRIVAL in formato ddmmyyyy hh:mm
        /// </summary>
        public string ReservationStart { get { return reservationStart.ToString("dd/MM/yyyy HH:mm"); } }

        private DateTime reservationEnd = DateTime.MinValue;

        /// <summary>
        /// Ritorna DATE_DEPARTURE in formato ddmmyyyy hh:mm
        /// </summary>
        public string ReservationEnd { get { return reservationEnd.ToString("dd/MM/yyyy HH:mm"); } }

        private int idEnvironment = -1;

        /// <summary>
        /// IDEnvironment della reservation
        /// </summary>
        public int IDEnvironment { get { return idEnvironment; } }

        private string environmentNumber = "";

        public string EnvironmentNumber { get { return environmentNumber; } }

        private string environmentDescription = "";

        public string EnvironmentDescription { get { return environmentDescription; } }

        private int idCustomer = -1;

        public int IDCustomer { get { return idCustomer; } }

        private string customerName = "";

        public string CustomerName { get { return customerName; } }

        private string customerSurname = "";

        public string CustomerSurname { get { return customerSurname; } }
        #endregion
    }
}

/*
 * Holds one entry of the list of cards that may access a device. The reader constructor copies the
 * device ID, card code and UID, the expiration date, and the optional time-slot, calendar and
 * payment-profile IDs from the current row. A DBNull column keeps its default. Setters let callers
 * build entries without a reader.
 */
namespace BIG.Database.Classes.Web
{
    using BIG.Static;
    using System;
    using System.Data.SqlClient;

    /// <summary>
    /// Classe di comodo utilizzata per la programmazione delle tessere abilitate ad accedere in un determinato dispositivo
    /// </summary>
    public class BIGCardDeviceValidList
    {

        private int idDevice = 0;
        
        public int IDDevice
        {
            get { return idDevice; }
            set { idDevice = value; }
        }

        private string code = "";

        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        private string uid = "";

        public string Uid
        {
            get { return uid; }
            set { uid = value; }
        }

        /// <summary>
        /// DateTime.MinValue stays when EXPIRATION_DATE is null. Callers can compare against it to
        /// detect a card with no expiration.
        /// </summary>
        private DateTime expirationDate = DateTime.MinValue;

        public DateTime ExpirationDate
        {
            get { return expirationDate; }
            set { expirationDate = value; }
        }
        
        /// <summary>
        /// The -1 defaults here and below are kept when the column is null, so a missing time slot,
        /// calendar or payment profile can be told apart from a stored 0.
        /// </summary>
        private int idTimeSlot = -1;

        public int IDTimeSlot
        {
            get { return idTimeSlot; }
            set { idTimeSlot = value; }
        }

        private int idCalendar = -1;

        public int IDCalendar
        {
            get { return idCalendar; }
            set { idCalendar = value; }
        }

        private int idProfilePayment = -1;

        public int IDProfilePayment
        {
            get { return idProfilePayment; }
            set { idProfilePayment = value; }
        }

        public BIGCardDeviceValidList()
        { }

        public BIGCardDeviceValidList(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID_DEVICE"]))
                idDevice = Convert.ToInt32(Reader["ID_DEVICE"]);
            // CODE and CARDUID are copied as raw text through ToString. Unlike the description
            // fields of the other classes, they do not pass through Conversion.SQLToStr.
            if (!DBNull.Value.Equals(Reader["CODE"]))
                code = Reader["CODE"].ToString();
            // When the column already arrives as a DateTime, Convert.ToDateTime returns it
            // unchanged. The culture from BIG.BIGCultureInfo() only governs parsing when the value
            // is text.
            if (!DBNull.Value.Equals(Reader["EXPIRATION_DATE"]))
                expirationDate = Convert.ToDateTime(Reader["EXPIRATION_DATE"], BIG.BIGCultureInfo());
            // Parametro TimeSlot
            if (!DBNull.Value.Equals(Reader["ID_TIMESLOT"]))
                idTimeSlot = Convert.ToInt32(Reader["ID_TIMESLOT"]);           
            // Parametro fascia Calendario
            if (!DBNull.Value.Equals(Reader["ID_CALENDAR"]))
                idCalendar = Convert.ToInt32(Reader["ID_CALENDAR"]);
            // Parametro profilo di pagamento
            if (!DBNull.Value.Equals(Reader["ID_PROFILE_PAYMENT"]))
                idProfilePayment = Convert.ToInt32(Reader["ID_PROFILE_PAYMENT"]);
            if (!DBNull.Value.Equals(Reader["CARDUID"]))
                uid = Reader["CARDUID"].ToString();
        }
    }

}

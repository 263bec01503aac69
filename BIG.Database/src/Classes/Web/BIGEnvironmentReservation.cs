/*
 * Holds one reservation row read from a SqlDataReader. The reader constructor copies each non-NULL
 * column into a private field and leaves the field's default when the column is NULL; most members
 * are then read-only. Dates are parsed with the culture from BIG.Static.BIG.ITCultureInfo and
 * exposed as separate day and time strings. The encrypted surname and name are decrypted and
 * joined into one display name. The reader must be on a row that has every column named, because
 * the SqlDataReader indexer throws for an unknown column name.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using BIG.Static;
using BIG.Static.Enum;


namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Classe che rappresenta l'unità di prenotazione.
    /// </summary>
    public class BIGEnvironmentReservation
    {
        #region Private Variables
        /// <summary>
        /// Stays 0 when ID is NULL or the parameterless constructor is used; ID has no setter, so
        /// only the reader constructor assigns it.
        /// </summary>
        private int      id             = 0;
        private int      idCustomer     = 0;
        private int      idLogicPreconditioning = 0;
        private int      idLogicPreconditioningEnd = 0;
        private int      idRoom = 0;

        /// <summary>
        /// Both flags stay false unless the AUTOCHECKIN or AUTOCHECKOUT column is non-NULL and
        /// Conversion.GetBoolFromObjectValue reads it as true.
        /// </summary>
        private bool     autoCheckIn  = false;
        private bool     autoCheckOut = false;
       

        /// <summary>
        /// Stato della prenotazione
        /// </summary>
        private int         state     = (int)ReservationState.Valida;

        /// <summary>
        /// Indica la data di inizio di una prenotazione
        /// </summary>
        private DateTime     from            = DateTime.MinValue;
        /// <summary>
        /// The reader constructor always leaves this non-empty, "???" at worst; the parameterless
        /// constructor leaves it "".
        /// </summary>
        private string       customerName    = "";

        /// <summary>
        /// Indica la data di fine di una prenotazione
        /// </summary>
        private DateTime     to              = DateTime.MinValue;

        /// <summary>
        /// Copied from N_ROOM as plain text, without the Conversion.SQLToStr pass used for the
        /// customer name.
        /// </summary>
        private string       roomName        = "";
        private string reservationCode = "";
        private bool allDay = false;
        /// <summary>
        /// Neither constructor fills this list, so it stays null until a caller assigns ListCards.
        /// </summary>
        private List<BIGCard> listCards;

        #endregion Private Variables

        #region Public Attributes

        /// <summary>
        /// Ritorna l'id  della prenotazione
        /// </summary>
        public int ID                { get { return id; } }

        /// <summary>
        /// Ritorna l'id del cliente
        /// </summary>
        public int IDCustomer        { get { return idCustomer; } set { idCustomer = value; } }

        /// <summary>
        /// Ritorna lo stato della prenotzione
        /// </summary>
        public int State             { get { return state; } }


        /// <summary>
        /// Ritorna la data di inizio della prenotazione
        /// </summary>
        public String FromDay 
        {
            get
            {
                #region FromDay Get Accessor
                // DateTime.MinValue marks a date that was never read, for example when
                // DATE_ARRIVAL was NULL.
                DateTime elementMin = DateTime.MinValue;
                // CompareTo returns 0 only on equality, so any real arrival date skips this
                // branch.
                if ( elementMin.CompareTo( from ) == 0)
                    return "";
                // The "/" in this pattern is the current culture's date separator, so the output
                // can differ by culture; day 5 of month 3 gives "05/03" followed by the four-digit
                // year.
                return from.ToString("dd/MM/yyyy");
                #endregion

            }
        }

        /// <summary>
        /// Uses the same MinValue check as FromDay, so both are empty together.
        /// </summary>
        public String FromTime
        {
            get
            {
                #region FromTime Get Accessor
                DateTime elementMin = DateTime.MinValue;
                if ( elementMin.CompareTo( from ) == 0)
                    return "";
                // HH is the 24-hour clock: half past two in the afternoon gives "14:30:00".
                return from.ToString("HH:mm:ss");
                #endregion
            }
        }

        /// <summary>
        /// Ritorna la data di fine della prenotazione
        /// </summary>
        public String ToDay 
        { 
            get
            {
                #region ToDay Get Accessor
                DateTime elementMin = DateTime.MinValue;
                // Same sentinel rule as FromDay, applied to the departure date.
                if ( elementMin.CompareTo( to ) == 0)
                    return "";
                return to.ToString("dd/MM/yyyy");
                #endregion
            }
        }

        /// <summary>
        /// Ritorna la data di fine della prenotazione
        /// </summary>
        public String ToTime 
        { 
            get
            {
                #region ToTime Get Accessor
                DateTime elementMin = DateTime.MinValue;
                // Empty whenever ToDay is empty, since both test the same field.
                if ( elementMin.CompareTo( to ) == 0)
                    return "";
                // For example, a departure at 10 in the morning gives "10:00:00".
                return to.ToString("HH:mm:ss");
                #endregion

            }
        }

        public String CustomerName  { get { return customerName; } }

        public String RoomName  { get { return roomName; } }

        public int IDLogicPreconditioning { get => idLogicPreconditioning; }

        public int IDLogicPreconditioningEnd { get => idLogicPreconditioningEnd; }

        public int IDRoom { get => idRoom; }

        public bool AutoCheckIn { get => autoCheckIn; }
        public bool AutoCheckOut { get => autoCheckOut; }

        public string ReservationCode { get => reservationCode; }
        public bool AllDay { get => allDay; }
        public List<BIGCard> ListCards { get => listCards; set => listCards = value; }
        #endregion Public Attributes

        #region Constructors
        /// <summary>
        /// Costruttore BIGReservation senza parametri di input
        /// </summary>
        public BIGEnvironmentReservation()
        {
        }





        /// <summary>
        /// Costruttore BIGReservation con in input il data reader proveniente da una query sul database
        /// </summary>
        /// <param name="Reader">Data reader proveniente da una query sul database</param>
        public BIGEnvironmentReservation( ref SqlDataReader Reader )
        {
            #region Constructors Implementation
            // Inizializzazione delle variabili dalla base di dati
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            // IDCustomer has a setter, so this value can be replaced after loading, unlike ID.
            if (!System.DBNull.Value.Equals(Reader["ID_CUSTOMER"]))
                idCustomer=Convert.ToInt32(Reader["ID_CUSTOMER"]);


            // Data di arrivo
            if (!System.DBNull.Value.Equals(Reader["DATE_ARRIVAL"]))
                from=Convert.ToDateTime(Reader["DATE_ARRIVAL"],BIG.Static.BIG.ITCultureInfo());

            // Data di partenza
            if (!System.DBNull.Value.Equals(Reader["DATE_DEPARTURE"]))
                to=Convert.ToDateTime(Reader["DATE_DEPARTURE"],BIG.Static.BIG.ITCultureInfo());

            // Stato della prenotazione
            if(!System.DBNull.Value.Equals(Reader["STATE"]))
                state=(int)StringToEnum.ReservationStateFromString(Convert.ToString(Reader["STATE"]));
            
            // Nome della camera
            if (!System.DBNull.Value.Equals(Reader["N_ROOM"]))
                roomName=Reader["N_ROOM"].ToString();

            // Both preconditioning logic IDs keep 0 when their columns are NULL.
            if (!System.DBNull.Value.Equals(Reader["ID_BIGLOGIC_PRECONDITIONING"]))
                idLogicPreconditioning = Convert.ToInt32(Reader["ID_BIGLOGIC_PRECONDITIONING"]);

            if (!System.DBNull.Value.Equals(Reader["ID_BIGLOGIC_PRECONDITIONING_END"]))
                idLogicPreconditioningEnd = Convert.ToInt32(Reader["ID_BIGLOGIC_PRECONDITIONING_END"]);

            // Decripta

            // Nome cliente
            if (!System.DBNull.Value.Equals(Reader["SURNAME"]))
            {
                // The surname is decrypted with TripleDES and a fixed key string before
                // Conversion.SQLToStr is applied.
                customerName = Conversion.SQLToStr( Cryptography.DecryptMessage(CryptographyAlgorithm.TripleDES, Convert.ToString(Reader["SURNAME"]), "<CUSTOMER_NAME_KEY>"));
            }
			if (!System.DBNull.Value.Equals(Reader["NAME"]))
            {
                // The separator is added only after a non-empty surname, so a row with only NAME
                // gets no leading space.
                if (customerName.Length > 0)
                {
                    customerName += " ";
                }
                customerName += Conversion.SQLToStr( Cryptography.DecryptMessage(CryptographyAlgorithm.TripleDES, Convert.ToString(Reader["NAME"]), "<CUSTOMER_NAME_KEY>"));
            }
            // Reached when both columns are NULL or decrypt to empty text; for example, if NAME
            // and SURNAME are both NULL, the name shown is "???".
            if (customerName.Length == 0)
                customerName = "???";


            // Numero della camera
            if (!System.DBNull.Value.Equals(Reader["ID_ROOM"]))
                idRoom=Convert.ToInt32(Reader["ID_ROOM"]);

            // The reader value is turned into a string before Conversion.GetBoolFromObjectValue
            // reads it; ALLDAY below follows the same pattern.
            if (!System.DBNull.Value.Equals(Reader["AUTOCHECKIN"]))
                autoCheckIn = Conversion.GetBoolFromObjectValue(Reader["AUTOCHECKIN"].ToString());

            if(!System.DBNull.Value.Equals(Reader["AUTOCHECKOUT"]))
                autoCheckOut = Conversion.GetBoolFromObjectValue(Reader["AUTOCHECKOUT"].ToString());

            if (!System.DBNull.Value.Equals(Reader["ALLDAY"]))
                allDay = Conversion.GetBoolFromObjectValue(Reader["ALLDAY"].ToString());
            
            // Kept as raw text; unlike the name columns it is not passed through SQLToStr or
            // decryption.
            if (!System.DBNull.Value.Equals(Reader["RESERVATION_CODE"]))
                reservationCode = Reader["RESERVATION_CODE"].ToString(); 

            #endregion
        }
        #endregion Constructors

    }

}

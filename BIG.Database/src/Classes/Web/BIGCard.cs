/*
 * Builds a full card record from one database row, extending BIGCardSimple, which first reads the
 * customer, reservation, kind and code columns. The reader constructor reads each column only when
 * it is not NULL, so a NULL column leaves that field at its declared default. It also zeroes the
 * credit unless the POS kind is 0 or 1. The date properties render validFrom and expiration as
 * separate day and time strings, using DateTime.MinValue to mean "no date". ExpirationState and
 * Color pass the manufacturer system and both validity bounds to Static.AccessControl.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGCard : BIGCardSimple
    {
        private int id = 0; //ID della card
        private ulong cardNumber = 0;
        private int cardIdentification = 0;
        /// <summary>
        /// cardType and state start at 99 and posKind at 2; the reader constructor overwrites them
        /// only for non-NULL columns, so these defaults are what a card reports when those columns
        /// are NULL or the parameterless constructor was used.
        /// </summary>
        private int cardType = 99;
        private double credit = 0;
        protected bool active = false;

        /// <summary>
        /// 99 is not one of the values listed here; it stays when STATE is NULL, and Color still
        /// casts it to Static.Enum.CardState.
        /// </summary>
        protected int state = 99; //-1 Scrittura fallita, 0 = da scrivere, 1=scritto

        protected bool busWritten = false;
        private bool lost = false;


        protected DateTime validFrom = DateTime.MinValue;
        protected Static.Enum.ManufacturerSystem manufacturerSystem = Static.Enum.ManufacturerSystem.Melveto_DUEH;

        /// <summary>
        /// posKind also decides whether credit survives loading: the reader constructor resets
        /// credit to 0 for any value other than 0 or 1, including this default of 2.
        /// </summary>
        private int posKind = 2; //0 = Pos Consumo, 1 = POS SmartPrepayment, 2 = NONE


        private DateTime expiration = DateTime.MinValue;

        private bool isTemplate = false;

        private int idTemplate = 0;

        private string description = "";

        private bool autoCheckin = false;

        private DateTime cratedCardTIme = DateTime.MinValue;

        private int idMacGroup = 0;

        private int idMacPlantCode = 0;

        private int priceProfileIndex = 0;

        private DateTime creationDate = DateTime.MinValue;

        private string cardUid = "";

        private string note = "";

        private int maxConnection = 0;

        /// <summary>
        /// Starts as an empty list, so callers get an empty list rather than null until the setter
        /// replaces it; neither constructor here fills it.
        /// </summary>
        private List<string> validAccessCountForEnvType = new List<string>();

        /// <summary>
        /// Read-only: only the reader constructor assigns id, so a card made with the parameterless
        /// constructor reports 0.
        /// </summary>
        public int ID
        {

            get { return this.id; }
        }

        /// <summary>
        /// Casts the result of Static.AccessControl.GetCardExpirationState to int; the manufacturer
        /// system is passed along with both validity bounds, so the same dates may give different
        /// states for different systems.
        /// </summary>
        public int ExpirationState
        {
            get
            {
                return (int)Static.AccessControl.GetCardExpirationState(this.manufacturerSystem, this.validFrom, this.expiration);
            }
        }


        public ulong CardNumber
        {
            get { return this.cardNumber; }
            set { this.cardNumber = value; }
        }

        public int CardIdentification
        {
            get { return this.cardIdentification; }
            set { this.cardIdentification = value; }
        }

        public int CardType
        {
            get { return this.cardType; }
            set { this.cardType = value; }
        }



        public bool Active
        {
            get { return this.active; }
            set { this.active = value; }
        }


        public int State
        {
            get { return this.state; }
            set { this.state = value; }
        }




        public bool BusWritten
        {
            get { return this.busWritten; }
            set { this.busWritten = value; }
        }

        public bool Lost
        {
            get { return this.lost; }
            set { this.lost = value; }
        }

        /// <summary>
        /// DateTime.MinValue means "not set" because it is both the field default and what remains
        /// when VALIDITY_START_DATE is NULL; such a card shows an empty string. No culture is
        /// passed, so '/' is replaced by the current culture's date separator.
        /// </summary>
        public string StartDay
        {

            get
            {
                DateTime d = System.DateTime.MinValue;

                if (d.CompareTo(this.validFrom) == 0)
                {
                    return "";
                }

                return this.validFrom.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// Same MinValue rule as StartDay, but returns only the 24-hour time part of validFrom; ':'
        /// follows the current culture's time separator.
        /// </summary>
        public string StartTime
        {

            get
            {
                DateTime d = System.DateTime.MinValue;

                if (d.CompareTo(this.validFrom) == 0)
                {
                    return "";
                }

                return this.validFrom.ToString("HH:mm:ss");
            }
        }

        /// <summary>
        /// Same empty-string rule applied to expiration, which stays at MinValue when
        /// EXPIRATION_DATE is NULL or Expiration was never set.
        /// </summary>
        public string EndDay
        {
            get
            {
                DateTime d = System.DateTime.MinValue;

                if (d.CompareTo(this.expiration) == 0)
                {
                    return "";
                }

                return this.expiration.ToString("dd/MM/yyyy");
            }
        }

        public string EndTime
        {
            get
            {
                DateTime d = System.DateTime.MinValue;

                if (d.CompareTo(this.expiration) == 0)
                {
                    return "";
                }

                return this.expiration.ToString("HH:mm:ss");
            }
        }

        public Static.Enum.ManufacturerSystem ManufacturerSystem
        {
            get { return this.manufacturerSystem; }
            set { this.manufacturerSystem = value; }
        }

        public int POSKind
        {
            get { return this.posKind; }
            set { this.posKind = value; }
        }

        /// <summary>
        /// Uses two decimal places with the separator of Static.BIG.ITCultureInfo(), so a credit of
        /// 5 becomes 5, that separator, then 00. Credit has no setter; it is non-zero only if the
        /// reader constructor loaded it with POS kind 0 or 1.
        /// </summary>
        public string CreditAsString
        {
            get { return this.credit.ToString("F2", Static.BIG.ITCultureInfo()); }
        }

        public bool IsTemplate
        {
            get { return this.isTemplate; }
            set { this.isTemplate = value; }
        }

        public int IDTemplate
        {
            get { return this.idTemplate; }
            set { this.idTemplate = value; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public bool AutoCheckIn
        {
            get { return this.autoCheckin; }
            set { this.autoCheckin = value; }
        }


        public DateTime CreatedTime
        {
            get { return this.cratedCardTIme; }
            set { this.cratedCardTIme = value; }
        }

        public int IDMacGroup
        {
            get { return this.idMacGroup; }
            set { this.idMacGroup = value; }
        }

        public int IDMacPlantCode
        {
            get { return this.idMacPlantCode; }
            set { this.idMacPlantCode = value; }
        }

        public int PriceProfileIndex
        {
            get { return this.priceProfileIndex; }
            set { this.priceProfileIndex = value; }
        }

        public DateTime CreationDate
        {
            get { return this.creationDate; }
            set { this.creationDate = value; }
        }

        public string CardUID
        {
            get { return cardUid; }
            set { cardUid = value; }
        }

        /// <summary>
        /// Derives the image colour from four inputs through
        /// Static.AccessControl.GetCardImageColor: the state, the expiration state, the bus-written
        /// flag and Active. The raw state int is cast directly to CardState, so the value is passed
        /// through as it is.
        /// </summary>
        public Static.Enum.CardImageColor Color
        {
            get
            {
                return Static.AccessControl.GetCardImageColor((Static.Enum.CardState)this.state, Static.AccessControl.GetCardExpirationState(manufacturerSystem, validFrom, expiration), this.busWritten, this.Active);
            }
        }

        public int MaxConnection
        {
            get { return maxConnection; }
            set { maxConnection = value; }
        }

        public string Note
        {
            get { return note; }
            set { note = value; }
        }


        public List<string> ValidAccessCountForEnvType
        {
            get
            {
                return validAccessCountForEnvType;
            }
            set
            {
                validAccessCountForEnvType = value;
            }
        }

        public DateTime Expiration
        {
            get
            {
                return expiration;
            }
            set
            {
                expiration = value;
            }
        }

        public BIGCard()
        {

        }

        /// <summary>
        /// The base constructor runs first. Every column named below is then read by name, so the
        /// query must return all of them or the reader indexer throws; a NULL column leaves the
        /// field default.
        /// </summary>
        public BIGCard(ref SqlDataReader Reader) : base(ref Reader)
        {
            if (DBNull.Value.Equals(Reader["ID"]) == false)
            {
                this.id = System.Convert.ToInt32(Reader["ID"]);
            }

            if (DBNull.Value.Equals(Reader["CARD_NUMBER"]) == false)
            {
                // Convert.ToUInt64 accepts only non-negative values; a negative number in
                // CARD_NUMBER throws OverflowException.
                this.cardNumber = System.Convert.ToUInt64(Reader["CARD_NUMBER"]);
            }

            if (DBNull.Value.Equals(Reader["CARD_IDENTIFICATION"]) == false)
            {
                this.cardIdentification = System.Convert.ToInt32(Reader["CARD_IDENTIFICATION"]);
            }

            if (DBNull.Value.Equals(Reader["CARD_TYPE"]) == false)
            {
                this.cardType = System.Convert.ToInt32(Reader["CARD_TYPE"]);
            }

            if (DBNull.Value.Equals(Reader["VALID"]) == false)
            {
                this.active = Static.Conversion.GetBoolFromObjectValue(Reader["VALID"].ToString());
            }

            if (DBNull.Value.Equals(Reader["EXPIRATION_DATE"]) == false)
            {
                // BIGCultureInfo matters only when the column comes back as text; a DateTime value
                // passes through Convert.ToDateTime unchanged.
                this.expiration = System.Convert.ToDateTime(Reader["EXPIRATION_DATE"],Static.BIG.BIGCultureInfo());
            }

            if (DBNull.Value.Equals(Reader["VALIDITY_START_DATE"]) == false)
            {
                this.validFrom = System.Convert.ToDateTime(Reader["VALIDITY_START_DATE"], Static.BIG.BIGCultureInfo());
            }

            if (DBNull.Value.Equals(Reader["STATE"]) == false)
            {
                this.state = System.Convert.ToInt32(Reader["STATE"]);
            }

            if (DBNull.Value.Equals(Reader["BUS_WRITTEN"]) == false)
            {
                this.busWritten = Static.Conversion.GetBoolFromObjectValue(Reader["BUS_WRITTEN"].ToString());
            }

            if (DBNull.Value.Equals(Reader["LOST"]) == false)
            {
                this.lost = Static.Conversion.GetBoolFromObjectValue(Reader["LOST"].ToString());
            }

            if (DBNull.Value.Equals(Reader["MANUFACTURER_SYSTEM"]) == false)
            {
                // The number is cast to the enum without a range check, so an unknown code is kept
                // as a raw value.
                this.manufacturerSystem = (Static.Enum.ManufacturerSystem)System.Convert.ToInt32(Reader["MANUFACTURER_SYSTEM"]);
            }

            if (DBNull.Value.Equals(Reader["POS_KIND"]) == false)
            {
                this.posKind = System.Convert.ToInt32(Reader["POS_KIND"]);
            }

            if (DBNull.Value.Equals(Reader["CREDIT"]) == false)
            {
                this.credit = Static.Conversion.SQLToFloat(Reader["CREDIT"].ToString());
            }

            // Must follow the POS_KIND read. Example: POS_KIND is NULL, so posKind stays 2; a
            // CREDIT of 10 is read and then reset to 0. With POS_KIND 1 the 10 is kept and
            // CreditAsString shows it.
            if (posKind != 0 && posKind != 1)
            {
                credit = 0;
            }

            if (DBNull.Value.Equals(Reader["IS_TEMPLATE"]) == false)
            {
                this.isTemplate = Static.Conversion.GetBoolFromObjectValue(Reader["IS_TEMPLATE"].ToString());
            }

            if (DBNull.Value.Equals(Reader["ID_TEMPLATE"]) == false)
            {
                this.idTemplate = Convert.ToInt32(Reader["ID_TEMPLATE"]);
            }

            if (DBNull.Value.Equals(Reader["DESCRIPTION"]) == false)
            {
                this.description = Reader["DESCRIPTION"].ToString();
            }

            if (DBNull.Value.Equals(Reader["CARD_AUTOCHECKIN"]) == false)
            {
                this.autoCheckin = Static.Conversion.GetBoolFromObjectValue(Reader["CARD_AUTOCHECKIN"].ToString());
            }

            if (DBNull.Value.Equals(Reader["CREATED_DATE_TIME"]) == false)
            {
                this.cratedCardTIme = Convert.ToDateTime(Reader["CREATED_DATE_TIME"], Static.BIG.BIGCultureInfo());
            }

            if (DBNull.Value.Equals(Reader["ID_MAC_GROUP"]) == false)
            {
                this.idMacGroup = Convert.ToInt32(Reader["ID_MAC_GROUP"]);
            }

            if (DBNull.Value.Equals(Reader["ID_MAC_PLANT_CODE"]) == false)
            {
                this.idMacPlantCode = Convert.ToInt32(Reader["ID_MAC_PLANT_CODE"]);
            }

            if (DBNull.Value.Equals(Reader["PRICE_PROFILE_INDEX"]) == false)
            {
                this.priceProfileIndex = Convert.ToInt32(Reader["PRICE_PROFILE_INDEX"]);
            }

            if (DBNull.Value.Equals(Reader["CREATION_DATE"]) == false)
            {
                this.creationDate = Convert.ToDateTime(Reader["CREATION_DATE"], Static.BIG.BIGCultureInfo());
            }

            if (DBNull.Value.Equals(Reader["CARDUID"]) == false)
            {
                this.cardUid = Reader["CARDUID"].ToString();
            }

            if (DBNull.Value.Equals(Reader["NOTE"]) == false)
            {
                this.note = Reader["NOTE"].ToString();
            }

            if (DBNull.Value.Equals(Reader["MAX_CONNECTIONS"]) == false)
            {
                // The value is converted to text and then parsed, so a non-numeric MAX_CONNECTIONS
                // throws FormatException.
                this.maxConnection = Convert.ToInt32(Reader["MAX_CONNECTIONS"].ToString());
            }
        }
    }
}

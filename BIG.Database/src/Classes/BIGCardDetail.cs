/*
 * Carries the details of one card as a COM-visible object: identifiers, type, validity and lost
 * flags, validity window, state, price profile, credit, and descriptive text about creator,
 * customer, reservation and environment. Most properties are plain get/set. Several text setters
 * pass incoming values through Conversion.DelphiValueToString before storing them, and the
 * date-as-string properties convert through the BIG.Static.BIG timestamp helpers. ExpirationState
 * and Color are computed on every read: the first from the manufacturer system and the two
 * validity dates, the second from state, that expiration state, the bus-written flag and the
 * validity flag.
 */
using System;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGCardDetail : IBIGCardDetail
    {
        /// <summary>
        /// idCard, cardType, isValid and state have no initializer, so they take their type
        /// defaults (0, the enum's zero value, and false) until set.
        /// </summary>
        private int idCard;
        private UInt64 cardNumber = 0;
        private int cardIdentification = 0;
        private CardType cardType;
        private bool isValid;
        private bool lost = false;
        /// <summary>
        /// expirationDate starts at DateTime.MinValue and validFromDate at a fixed constant date;
        /// both feed ExpirationState from construction onward.
        /// </summary>
        private DateTime expirationDate = DateTime.MinValue;
        private DateTime validFromDate = new DateTime(2001, 1, 1, 0, 0, 0);
        private CardState state;
        private bool busWritten = false;
        /// <summary>
        /// manufacturerSystem starts at a non-default enum value and is also an input to
        /// ExpirationState, so it affects the expiration result even on an untouched object.
        /// </summary>
        private ManufacturerSystem manufacturerSystem = ManufacturerSystem.MELVETO;
        private POSKind posKind = POSKind.POSDataEventIndex;
        /// <summary>
        /// The price profile index starts at 1 rather than 0.
        /// </summary>
        private int priceProfileIndex = 1;
        private int idCustomerStaff = 0;
        /// <summary>
        /// Starts at -1, unlike idCustomerStaff and the other id fields, which start at 0.
        /// </summary>
        private int idCreatorUser = -1;
        private DateTime creationDate = DateTime.MinValue;
        private string template = "";
        private string macPlantCodeDescription = "";
        private string macGroupName = "";
        private string customerSurname = "";
        private string customerCity = "";
        private string customerName = "";
        private DateTime reservationDateArrival = DateTime.MinValue;
        private DateTime reservationDateDeparture = DateTime.MinValue;
        private ReservationState reservationState = ReservationState.VALIDATED;
        private double credit = 0;
        private string environmentDescription = "";
        private string environmentNRoom = "";
        private string environmentCustomDescription = "";
        private string importName = "";

        public BIG.Static.Enum.CardExpirationState ExpirationState
        {
            get
            {
                // Nothing is cached: changing ValidFromDate, ExpirationDate or ManufacturerSystem
                // changes the very next result.
                return AccessControl.GetCardExpirationState(this.manufacturerSystem, this.validFromDate, this.expirationDate);
            }
        }

        //---------------------------------------------------------
        // Properties and Fields
        //---------------------------------------------------------
        public int IDCard
        {
            get { return this.idCard; }
            set { this.idCard = value; }
        }
        public UInt64 CardNumber
        {
            get { return this.cardNumber; }
            set { this.cardNumber = value; }
        }
        public int CardIdentification
        {
            get { return this.cardIdentification; }
            set { this.cardIdentification = value; }
        }
        public CardType CardType
        {
            get { return this.cardType; }
            set { this.cardType = value; }
        }
        public bool IsValid
        {
            get { return this.isValid; }
            set { this.isValid = value; }
        }
        public bool Lost
        {
            get { return this.lost; }
            set { this.lost = value; }
        }
        public DateTime ExpirationDate
        {
            get { return this.expirationDate; }
            set { this.expirationDate = value; }
        }
        public string ExpirationDateAsString
        {
            // The getter formats with true as the second argument, while the reservation date
            // strings below pass false. The setter first runs the text through DelphiValueToString
            // and then parses it with GetDateTimeWelbeRiaFormat.
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(this.expirationDate, true); }
            set { this.expirationDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(BIG.Static.Conversion.DelphiValueToString(value)); }
        }
        public DateTime ValidFromDate
        {
            get { return this.validFromDate; }
            set { this.validFromDate = value; }
        }
        public string ValidFromDateAsString
        {
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(this.validFromDate, true); }
            // Uses the same conversion pair as ExpirationDateAsString, but reads and writes
            // validFromDate.
            set { this.validFromDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(BIG.Static.Conversion.DelphiValueToString(value)); }
        }
        public CardState State
        {
            get { return this.state; }
            set { this.state = value; }
        }
        public bool BusWritten
        {
            get { return this.busWritten; }
            set { this.busWritten = value; }
        }
        public ManufacturerSystem ManufacturerSystem
        {
            get { return this.manufacturerSystem; }
            set { this.manufacturerSystem = value; }
        }
        public BIG.Static.Enum.POSKind POSKind
        {
            get { return this.posKind; }
            set { this.posKind = value; }
        }
        public int PriceProfileIndex
        {
            get { return this.priceProfileIndex; }
            set { this.priceProfileIndex = value; }
        }
        public double Credit
        {
            get { return this.credit; }
            set { this.credit= value; }
        }
        public BIG.Static.Enum.CardImageColor Color
        {
            get
            {
                // Reading Color also evaluates ExpirationState, so it depends on the manufacturer
                // system and both validity dates as well as on state, busWritten and isValid.
                return AccessControl.GetCardImageColor(state, ExpirationState, this.busWritten, this.isValid);
            }
        }
        public int IdCreatorUser
        {
            get { return this.idCreatorUser; }
            set { this.idCreatorUser = value; }
        }
        public DateTime CreationDatetime
        {
            get { return this.creationDate; }
            set { this.creationDate = value; }
        }
        public String Template
        {
            get { return this.template; }
            // Template stores its value unchanged, unlike the description setters below.
            set { this.template = value; }
        }
        public String MACPlantCodeDescription
        {
            get { return this.macPlantCodeDescription; }
            // This setter, like the customer, environment and import-name setters, stores the
            // result of DelphiValueToString rather than the raw value.
            set { this.macPlantCodeDescription = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public String MACGroupName
        {
            get { return this.macGroupName; }
            set { this.macGroupName = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public int IDCustomerStaff
        {
            get { return this.idCustomerStaff; }
            set { this.idCustomerStaff = value; }
        }
        public String CustomerSurname
        {
            get { return this.customerSurname; }
            set { this.customerSurname = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public String CustomerCity
        {
            get { return this.customerCity; }
            set { this.customerCity = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public String CustomerName
        {
            get { return this.customerName; }
            set { this.customerName = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public DateTime ReservationArrivalDate
        {
            get { return this.reservationDateArrival; }
            set { this.reservationDateArrival = value; }
        }
        public String ReservationArrivalDateAsString
        {
            // Read-only: there is no setter, so the arrival date can be changed only through
            // ReservationArrivalDate.
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(this.reservationDateArrival, false); }
        }
        public DateTime ReservationDepartureDate
        {
            get { return this.reservationDateDeparture; }
            set { this.reservationDateDeparture = value; }
        }
        public String ReservationDepartureDateAsString
        {
            // Read-only like the arrival string; it is written only through
            // ReservationDepartureDate.
            get { return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(this.reservationDateDeparture, false); }
        }
        public ReservationState ReservationState
        {
            get { return this.reservationState; }
            set { this.reservationState = value; }
        }
        public String EnvironmentDescription
        {
            get { return this.environmentDescription; }
            set { this.environmentDescription = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public String EnvironmentCustomDescription
        {
            get { return this.environmentCustomDescription; }
            set { this.environmentCustomDescription = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public String EnvironmentNRoom
        {
            get { return this.environmentNRoom; }
            set { this.environmentNRoom = BIG.Static.Conversion.DelphiValueToString(value); }
        }
        public String ImportName
        {
            get { return this.importName; }
            set { this.importName = BIG.Static.Conversion.DelphiValueToString(value); }
        }
    }
}

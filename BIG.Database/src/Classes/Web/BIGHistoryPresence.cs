/*
 * Builds presence history records, each with an in time and an optional out time, from the current
 * row of a SqlDataReader, plus a subclass that adds holder details from the same row. Each
 * constructor copies only non-DBNull columns into fields, and when the caller passes
 * useCryptoGraphy it decrypts chosen text columns with TRIPLE_DES. The subclass constructor runs
 * after the base one, so its reader must carry the columns of both. The base class derives a stay
 * duration from the two times and can mask card and customer values through IsMyCard. The subclass
 * joins several phone and email columns into single strings.
 */
using BIG.Database.Classes.Web.Interface;
using BIG.Static;
using BIG.Static.Enum;
using PhoneNumbers;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// As with the alarm record, COM clients see only the implemented interfaces, not a generated
    /// class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGHistoryPresence : IBIGHistoryPresence
    {
        /// <summary>
        /// These two timestamps are public writable fields, and MinValue means the time is absent.
        /// Assigning them later changes the day and time strings but not DurationSeconds, which the
        /// reader constructor computes once.
        /// </summary>
        public DateTime timestampIn = DateTime.MinValue;
        public DateTime timestampOut = DateTime.MinValue;
        private string environmentDescription = "";
        private string roomNumber = "";
        private string cardNumber = "";
        private string cardIdentification = "";
        private string customerName = "";
        private string deviceDescriptionEntrance = "";
        private string deviceDescriptionExit = "";
        private int cardType;
        private int result;
        private int cardKind;
        /// <summary>
        /// Defaults to true, so values are shown unmasked unless a caller sets IsMyCard to false.
        /// </summary>
        private bool isMyCard = true;
        private string cardCode = "";
        /// <summary>
        /// Stays -1 when ID_CREATOR_USER is null or the default constructor is used.
        /// </summary>
        private int idCreatorUser = -1;

        /// <summary>
        /// Stays 0 when either timestamp is missing or the out time is not after the in time.
        /// </summary>
        private int durationSeconds = 0;

        /// <summary>
        /// Returns an empty string for an unset time instead of formatting MinValue. InTime, OutDay
        /// and OutTime follow the same rule.
        /// </summary>
        public string InDay
        {
            get
            {
                DateTime zero = DateTime.MinValue;
                if (zero.CompareTo(timestampIn) == 0)
                    return "";
                else
                    return timestampIn.ToString("dd/MM/yyyy");
            }
        }

        public string InTime
        {
            get
            {
                DateTime zero = DateTime.MinValue;
                if (zero.CompareTo(timestampIn) == 0)
                    return "";
                else
                    return timestampIn.ToString("HH:mm:ss");
            }
        }

        public string OutDay
        {
            get
            {
                DateTime zero = DateTime.MinValue;
                if (zero.CompareTo(timestampOut) == 0)
                    return "";
                else
                    return timestampOut.ToString("dd/MM/yyyy");
            }
        }

        public string OutTime
        {
            get
            {
                DateTime zero = DateTime.MinValue;
                if (zero.CompareTo(timestampOut) == 0)
                    return "";
                else
                    return timestampOut.ToString("HH:mm:ss");
            }
        }

        public string EnvironmentDescription
        {
            get
            {
                return this.environmentDescription;
            }
        }

        public string RoomNumber
        {
            get
            {
                return this.roomNumber;
            }
        }

        public string CardNumber
        {
            get
            {
                return this.cardNumber;
            }
            set
            {
                this.cardNumber = value;
            }
        }

        public string CardCode
        {
            get
            {
                return cardCode;
            }
            set
            {
                cardCode = value;
            }
        }

        public string CardIdentification
        {
            get
            {
                return this.cardIdentification;
            }
            set
            {
                this.cardIdentification = value;
            }
        }

        public string CustomerName
        {
            get
            {
                return this.customerName;
            }
            set
            {
                this.customerName = value;
            }
        }

        /// <summary>
        /// Returns the entrance device description, while DeviceDescriptionExit returns the exit
        /// one.
        /// </summary>
        public string DeviceDescription
        {
            get
            {
                return this.deviceDescriptionEntrance;
            }
        }

        public string DeviceDescriptionExit
        {
            get
            {
                return this.deviceDescriptionExit;
            }
        }

        public int Result
        {
            get
            {
                return this.result;
            }
        }

        public int CardType
        {
            get
            {
                return this.cardType;
            }
        }

        public int CardKind
        {
            get
            {
                return this.cardKind;
            }
        }

        public int IdCreatorUser
        {
            get
            {
                return this.idCreatorUser;
            }
            set
            {
                this.idCreatorUser = value;
            }
        }

        /// <summary>
        /// Setting false overwrites the customer name, card number, card identification and card
        /// code with a fixed mask string at that moment. Setting true later does not restore them,
        /// and any of those four setters called afterwards replaces the mask. The reader
        /// constructor never sets this property, so masking must be applied after construction.
        /// </summary>
        public bool IsMyCard
        {
            get
            {
                return this.isMyCard;
            }
            set
            {
                this.isMyCard = value;
                if (!this.isMyCard)
                {
                    this.customerName = "xxxxxxx";
                    this.cardNumber = "xxxxxxx";
                    this.cardIdentification = "xxxxxxx";
                    this.cardCode = "xxxxxxx";
                }
            }
        }

        public int DurationSeconds
        {
            get 
            {
                return durationSeconds;
            }
        }


        /// <summary>
        /// Costruttore di Default
        /// </summary>
        public BIGHistoryPresence()
        { }

        /// <summary>
        /// Like the alarm constructor, it reads only the current row and needs every named column
        /// to exist. Here useCryptoGraphy affects only CUSTOMER_NAME, and card values are copied as
        /// stored.
        /// </summary>
        public BIGHistoryPresence(bool useCryptoGraphy, ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
                timestampIn = Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());

            // RemovedTag supplies the out time. When it is null, timestampOut stays MinValue and
            // no duration is computed.
            if (!DBNull.Value.Equals(Reader["RemovedTag"]))
            {
                this.timestampOut = Convert.ToDateTime(Reader["RemovedTag"], BIG.Static.BIG.ITCultureInfo());
            }

            // Example: in 08:00:00 and out 08:30:15.5 give 1815.5 seconds, which Convert.ToInt32
            // rounds to the nearest integer with ties to even, giving 1816. The MinValue check on
            // the in time keeps a missing entry from yielding a span measured from year 1.
            if (this.timestampIn != DateTime.MinValue && this.timestampOut > this.timestampIn) {
                durationSeconds = Convert.ToInt32((timestampOut - timestampIn).TotalSeconds);
            }

            if (!DBNull.Value.Equals(Reader["RESULT_EVENT"]))
                this.result = Convert.ToInt32(Reader["RESULT_EVENT"]);

            // The card columns skip SQLToStr, unlike the description columns further down.
            if (!DBNull.Value.Equals(Reader["CARD_NUMBER"]))
                this.cardNumber = Convert.ToString(Reader["CARD_NUMBER"]);

            if (!DBNull.Value.Equals(Reader["CARD_CODE"]))
                this.cardCode = Convert.ToString(Reader["CARD_CODE"]);

            if (!DBNull.Value.Equals(Reader["CARD_IDENTIFICATION"]))
                this.cardIdentification = Reader["CARD_IDENTIFICATION"].ToString();

            if (!DBNull.Value.Equals(Reader["CARD_TYPE"]))
                this.cardType = Convert.ToInt32(Reader["CARD_TYPE"]);

            if (!DBNull.Value.Equals(Reader["CARD_KIND"]))
                this.cardKind = Convert.ToInt32(Reader["CARD_KIND"]);

            if (!DBNull.Value.Equals(Reader["ID_CREATOR_USER"]))
                this.idCreatorUser = Convert.ToInt32(Reader["ID_CREATOR_USER"]);

            // With cryptography, the stored text is decrypted with TRIPLE_DES and then passed to
            // SQLToStr. Without it, the stored text goes straight to SQLToStr.
            if (!DBNull.Value.Equals(Reader["CUSTOMER_NAME"]))
            {
                if (useCryptoGraphy)
                    this.customerName = Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["CUSTOMER_NAME"]), "CRYPTO_KEY_PLACEHOLDER"));
                else
                    this.customerName = Conversion.SQLToStr( Convert.ToString(Reader["CUSTOMER_NAME"]));
            }
            if (!DBNull.Value.Equals(Reader["DESCRIPTION_DEVICE"]))
                this.deviceDescriptionEntrance = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_DEVICE"]));

            if (!DBNull.Value.Equals(Reader["DESCRIPTION_DEVICE_EXIT"]))
                this.deviceDescriptionExit = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_DEVICE_EXIT"]));

            if (!DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
                this.environmentDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]));
            
            // N_ROOM is used when it is non-null and not exactly empty, and otherwise ENV_N_ROOM
            // is used if present. A value of only spaces counts as non-empty, and neither room
            // column passes through SQLToStr.
            if (!DBNull.Value.Equals(Reader["N_ROOM"]) && Reader["N_ROOM"].ToString()!="")
                this.roomNumber = Convert.ToString(Reader["N_ROOM"]);
            else
            {
                if (!DBNull.Value.Equals(Reader["ENV_N_ROOM"]))
                    this.roomNumber = Convert.ToString(Reader["ENV_N_ROOM"]);
            }
        }

       
    }

    /// <summary>
    /// Extends the presence record with holder details read from the same row. The base constructor
    /// runs first, so the result set must include every column that both classes index.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGHistoryPresenceComplete : BIGHistoryPresence, IBIGHistoryPresenceComplete
    {
        private string title = "";
        private string fiscal = "";
        private string companyName = "";
        private string professionalOrder1 = "";
        private string professionaleOrder1City = "";
        private string professionalOrder2 = "";
        private string professionalOrder2City = "";
        /// <summary>
        /// The four flags stay false when their columns are null or the default constructor is
        /// used.
        /// </summary>
        private bool accredited=false;
        private bool trusteeRegister = false;
        private bool speaker = false;
        private bool assembly = false;
        /// <summary>
        /// phone and email each gather several source columns, joined with ';'.
        /// </summary>
        private string phone = "";
        private string email = "";

        /// <summary>
        /// Returns this same instance typed as the base class, not a copy, so changes made through
        /// either view show in both.
        /// </summary>
        public BIGHistoryPresence HistoryPresence { get { return this;  } }
        
        public string Title
        {
            get
            {
                return this.title;
            }
        }

        public string Fiscal
        {
            get
            {
                return this.fiscal;
            }
        }

        public string CompanyName
        {
            get
            {
                return this.companyName;
            }
        }

        public string ProfessionalOrder1
        {
            get
            {
                return this.professionalOrder1;
            }
        }

        public string ProfessionalOrder2
        {
            get
            {
                return this.professionalOrder2;
            }
        }

        public string ProfessionalOrder1City
        {
            get
            {
                return this.professionaleOrder1City;
            }
        }

        public string ProfessionalOrder2City
        {
            get
            {
                return this.professionalOrder2City;
            }
        }

        public bool Accredited
        {
            get
            {
                return this.accredited;
            }
        }

        public bool TrusteeRegister
        {
            get
            {
                return this.trusteeRegister;
            }
        }

        public bool Speaker
        {
            get
            {
                return this.speaker;
            }
        }

        public bool Assembly
        {
            get
            {
                return this.assembly;
            }
        }

        public string Phone
        {
            get
            {
                return this.phone;
            }
        }

        public string EMail
        {
            get
            {
                return this.email;
            }
        }


        public BIGHistoryPresenceComplete() { }

        /// <summary>
        /// The branch on useCryptoGraphy only decides whether each text column is decrypted before
        /// SQLToStr. Both branches read the same columns in the same order and join them the same
        /// way.
        /// </summary>
        public BIGHistoryPresenceComplete(bool useCryptoGraphy, ref SqlDataReader Reader) :
            base(useCryptoGraphy, ref Reader)
        {
            if (useCryptoGraphy)
            {
                if (!DBNull.Value.Equals(Reader["TITLE"]))
                    title = Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["TITLE"]), "CRYPTO_KEY_PLACEHOLDER"));

                if (!DBNull.Value.Equals(Reader["FISCAL"]))
                    fiscal = Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["FISCAL"]), "CRYPTO_KEY_PLACEHOLDER"));

                if (!DBNull.Value.Equals(Reader["COMPANY_NAME"]))
                    companyName = Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["COMPANY_NAME"]), "CRYPTO_KEY_PLACEHOLDER"));

                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1"]))
                    professionalOrder1 = Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["PROFESSIONAL_ORDER_1"]), "CRYPTO_KEY_PLACEHOLDER"));

                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1_CITY"]))
                    professionaleOrder1City = Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["PROFESSIONAL_ORDER_1_CITY"]), "CRYPTO_KEY_PLACEHOLDER"));

                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2"]))
                    professionalOrder2 = Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["PROFESSIONAL_ORDER_2"]), "CRYPTO_KEY_PLACEHOLDER"));

                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2_CITY"]))
                    professionalOrder2City = Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["PROFESSIONAL_ORDER_2_CITY"]), "CRYPTO_KEY_PLACEHOLDER"));

                // A phone column is taken only when its stored text is not blank after Trim,
                // checked on the raw value before any decryption. The home phone assigns, and each
                // following column appends with ';'. Example: home 'A', office blank, personal
                // mobile 'B' and office mobile null give 'A;B'.
                if (!DBNull.Value.Equals(Reader["PHONE_HOME"]) && Convert.ToString(Reader["PHONE_HOME"]).Trim() != "")
                    phone = Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["PHONE_HOME"]), "CRYPTO_KEY_PLACEHOLDER"));

                if (!DBNull.Value.Equals(Reader["PHONE_OFFICE"]) && Convert.ToString(Reader["PHONE_OFFICE"]).Trim() != "")
                    phone += ";" + Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["PHONE_OFFICE"]), "CRYPTO_KEY_PLACEHOLDER"));

                if (!DBNull.Value.Equals(Reader["MOBILE_PERSONAL"]) && Convert.ToString(Reader["MOBILE_PERSONAL"]).Trim() != "")
                    phone += ";" + Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["MOBILE_PERSONAL"]), "CRYPTO_KEY_PLACEHOLDER"));

                if (!DBNull.Value.Equals(Reader["MOBILE_OFFICE"]) && Convert.ToString(Reader["MOBILE_OFFICE"]).Trim() != "")
                    phone += ";" + Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["MOBILE_OFFICE"]), "CRYPTO_KEY_PLACEHOLDER"));
                
                // EMAIL_2 assigns and EMAIL_OFFICE appends with ';', under the same blank check as
                // the phone columns.
                if (!DBNull.Value.Equals(Reader["EMAIL_2"]) && Convert.ToString(Reader["EMAIL_2"]).Trim() != "")
                    email =Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["EMAIL_2"]), "CRYPTO_KEY_PLACEHOLDER"));

                if (!DBNull.Value.Equals(Reader["EMAIL_OFFICE"]) && Convert.ToString(Reader["EMAIL_OFFICE"]).Trim() != "")
                    email += ";" + Conversion.SQLToStr(Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.TRIPLE_DES, Convert.ToString(Reader["EMAIL_OFFICE"]), "CRYPTO_KEY_PLACEHOLDER"));
            }
            else
            {
                // Reads the same columns as the decrypting branch and applies the same blank
                // checks and ';' joining, but without decryption.
                if (!DBNull.Value.Equals(Reader["TITLE"]))
                    title = Conversion.SQLToStr(Convert.ToString(Reader["TITLE"]));

                if (!DBNull.Value.Equals(Reader["FISCAL"]))
                    fiscal = Conversion.SQLToStr(Convert.ToString(Reader["FISCAL"]));

                if (!DBNull.Value.Equals(Reader["COMPANY_NAME"]))
                    companyName = Conversion.SQLToStr(Convert.ToString(Reader["COMPANY_NAME"]));

                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1"]))
                    professionalOrder1 = Conversion.SQLToStr(Convert.ToString(Reader["PROFESSIONAL_ORDER_1"]));

                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_1_CITY"]))
                    professionaleOrder1City = Conversion.SQLToStr(Convert.ToString(Reader["PROFESSIONAL_ORDER_1_CITY"]));

                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2"]))
                    professionalOrder2 = Conversion.SQLToStr(Convert.ToString(Reader["PROFESSIONAL_ORDER_2"]));

                if (!DBNull.Value.Equals(Reader["PROFESSIONAL_ORDER_2_CITY"]))
                    professionalOrder2City = Conversion.SQLToStr(Convert.ToString(Reader["PROFESSIONAL_ORDER_2_CITY"]));

                if (!DBNull.Value.Equals(Reader["PHONE_HOME"]) && Convert.ToString(Reader["PHONE_HOME"]).Trim() != "")
                    phone = Conversion.SQLToStr(Convert.ToString(Reader["PHONE_HOME"]));

                if (!DBNull.Value.Equals(Reader["PHONE_OFFICE"]) && Convert.ToString(Reader["PHONE_OFFICE"]).Trim() != "")
                    phone += ";" + Conversion.SQLToStr(Convert.ToString(Reader["PHONE_OFFICE"]));

                if (!DBNull.Value.Equals(Reader["MOBILE_PERSONAL"]) && Convert.ToString(Reader["MOBILE_PERSONAL"]).Trim() != "")
                    phone += ";" + Conversion.SQLToStr(Convert.ToString(Reader["MOBILE_PERSONAL"]));

                if (!DBNull.Value.Equals(Reader["MOBILE_OFFICE"]) && Convert.ToString(Reader["MOBILE_OFFICE"]).Trim() != "")
                    phone += ";" + Conversion.SQLToStr(Convert.ToString(Reader["MOBILE_OFFICE"]));

                if (!DBNull.Value.Equals(Reader["EMAIL_2"]) && Convert.ToString(Reader["EMAIL_2"]).Trim() != "")
                    email = Conversion.SQLToStr(Convert.ToString(Reader["EMAIL_2"]));

                if (!DBNull.Value.Equals(Reader["EMAIL_OFFICE"]) && Convert.ToString(Reader["EMAIL_OFFICE"]).Trim() != "")
                    email += ";" + Conversion.SQLToStr(Convert.ToString(Reader["EMAIL_OFFICE"]));
            }

            // The flags are read outside the cryptography branch, so they are never decrypted.
            // Each value goes through its string form to GetBooleanFromBit.
            if (!DBNull.Value.Equals(Reader["ACCREDITED_PROFESSIONAL"]))
            {
                this.accredited = Conversion.GetBooleanFromBit(Convert.ToString(Reader["ACCREDITED_PROFESSIONAL"]));
            }

            if (!DBNull.Value.Equals(Reader["TRUSTEE_REGISTER"]))
            {
                this.trusteeRegister = Conversion.GetBooleanFromBit(Convert.ToString(Reader["TRUSTEE_REGISTER"]));
            }

            if (!DBNull.Value.Equals(Reader["ASSEMBLY"]))
            {
                this.assembly = Conversion.GetBooleanFromBit(Convert.ToString(Reader["ASSEMBLY"]));
            }

            if (!DBNull.Value.Equals(Reader["SPEAKER"]))
            {
                this.speaker = Conversion.GetBooleanFromBit(Convert.ToString(Reader["SPEAKER"]));
            }
        }

    }
}

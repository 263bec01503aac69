/*
 * Extends a card row with display strings: plant code, plant code description and group name, a
 * customer name, and a one-line reservation summary. The reader constructor first lets BIGCard
 * load the card, then reads the extra columns. It joins surname and name, optionally decrypting
 * them. It then builds the summary from arrival and departure dates, reservation state and room
 * number. Each part is appended only when present.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGCardExtended: BIGCard
    {
        private string macPlantCode = "";
        private string macPlantCodeDescription = "";
        private string macGroupName = "";

        private string customerName = "";

        private string reservationDetails = "";

        private string paymentProfileDescription = "";

      
        public string CustomerName
        {
            get { return this.customerName; }
        }

        public string ReservationDetails
        {
            get { return this.reservationDetails; }
        }

        public string PaymentProfileDescription
        {
            get { return this.paymentProfileDescription; }
        }

        public string MACPlantCode
        {
            get { return this.macPlantCode; }
        }

        public string MACPlantCodeDescription
        {
            get { return this.macPlantCodeDescription; }
        }

        public string MACGroupName
        {
            get { return this.macGroupName; }
        }


        public BIGCardExtended()
        {

        }

        /// <summary>
        /// dateArrival, dateDeparture, nRoom and reservationState are locals that only feed
        /// reservationDetails; none is exposed on its own.
        /// </summary>
        public BIGCardExtended(bool useCryptogrphy, ref SqlDataReader Reader) : base(ref Reader)
        {
            string dateArrival = "";
            string dateDeparture = "";
            string nRoom = "";

            string reservationState = "";

            if (DBNull.Value.Equals(Reader["MACPLANTCODE"]) == false)
            {
                this.macPlantCode = Reader["MACPLANTCODE"].ToString();
            }

            if (DBNull.Value.Equals(Reader["MACPLANTCODE_DESCRIPTION"]) == false)
            {
                this.macPlantCodeDescription = Reader["MACPLANTCODE_DESCRIPTION"].ToString();
            }

            if (DBNull.Value.Equals(Reader["MACGROUP_NAME"]) == false)
            {
                this.macGroupName = Reader["MACGROUP_NAME"].ToString();
            }

            if (DBNull.Value.Equals(Reader["DATE_ARRIVAL"]) == false)
            {
                // Parsed with Static.BIG.ITCultureInfo(), then reduced to day, month and year, so
                // any time part is dropped; the output separator follows the current culture.
                dateArrival = System.Convert.ToDateTime(Reader["DATE_ARRIVAL"], Static.BIG.ITCultureInfo()).ToString("dd/MM/yyyy");
            }

            if (DBNull.Value.Equals(Reader["DATE_DEPARTURE"]) == false)
            {
                dateDeparture = System.Convert.ToDateTime(Reader["DATE_DEPARTURE"], Static.BIG.ITCultureInfo()).ToString("dd/MM/yyyy");
            }

            
            if (DBNull.Value.Equals(Reader["RESERVATION_STATE"]) == false)
            {
                reservationState = System.Convert.ToString(Reader["RESERVATION_STATE"]);
            }

            if (DBNull.Value.Equals(Reader["N_ROOM"]) == false)
            {
                nRoom = System.Convert.ToString(Reader["N_ROOM"]);
            }

            if (DBNull.Value.Equals(Reader["SURNAME"]) == false)
            {
                // When true, the stored surname is decrypted with
                // Static.Cryptography.DecryptMessage using AES_EAX, then passed through SQLToStr;
                // otherwise the column text is used as is.
                if (useCryptogrphy == true)
                {
                    this.customerName = Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.AES_EAX, System.Convert.ToString(Reader["SURNAME"]), "YOUR_16_CHAR_KEY"));
                }
                else
                {
                    this.customerName = Reader["SURNAME"].ToString();
                }
              
            }

            if (DBNull.Value.Equals(Reader["NAME"]) == false)
            {
                // The space is added only if the surname produced text, so a row with only NAME
                // gives the name with no leading space.
                if (this.customerName.Length > 0)
                {
                    this.customerName = this.customerName + " ";
                }

                // Same decryption choice as the surname, controlled by the same flag.
                if (useCryptogrphy == true)
                {
                    this.customerName = this.customerName + Static.Conversion.SQLToStr(Static.Cryptography.DecryptMessage(Static.Enum.CryptographyAlgorithm.AES_EAX, System.Convert.ToString(Reader["NAME"]), "YOUR_16_CHAR_KEY"));
                }
                else
                {
                    this.customerName = this.customerName + Reader["NAME"].ToString();
                }
                   
            }

            // "???" stands in when both columns are NULL or produced empty text.
            if (this.customerName.Length == 0)
            {
                this.customerName = "???";
            }


            // Each part that is present is appended. The first one starts with a capital; later
            // ones are lower-case and joined with " al " or ", ". Example: arrival A, departure D,
            // state x and room 12 give "Dal A al D, stato X, camera 12". Only room 12 gives
            // "Camera 12".
            if (dateArrival.Length > 0)
            {
                this.reservationDetails = "Dal " + dateArrival;
            }

            if (dateDeparture.Length > 0)
            {
                if (this.reservationDetails.Length == 0)
                {
                    this.reservationDetails = "Al " + dateDeparture;
                }
                else
                {
                    this.reservationDetails = this.reservationDetails + " al " + dateDeparture;
                }
            }

            if (reservationState.Length > 0)
            {

                if (this.reservationDetails.Length == 0)
                {
                    // The state text is upper-cased before being appended.
                    this.reservationDetails = "Stato " + reservationState.ToUpper();
                }
                else
                {
                    this.reservationDetails = this.reservationDetails + ", stato " + reservationState.ToUpper();
                }
            }



           

            // Nel caso di ambienti viene normalmente usato solo il numero della camera
            if (nRoom.Length > 0)
            {
                if (this.reservationDetails.Length == 0)
                {
                    this.reservationDetails = "Camera " + nRoom;
                }
                else
                {
                    this.reservationDetails = this.reservationDetails + ", camera " + nRoom;
                }
            }
        }

    }
}

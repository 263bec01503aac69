/*
 * Holds one telegram-history record as a COM-visible property bag: the instant, the address and
 * source address with their descriptions, gateway data, the state value and whether the record was
 * entered manually. String setters normalise input through Conversion.DelphiValueToString, and the
 * State setter also rewrites dot-decimal numbers in the current culture. Instant and
 * InstantAsString share one field, where DateTime.MinValue means unset.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Oggetto che conterrà tutti i campi di historytelegram
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class HistoryTelegram : IHistoryTelegram
    {
        private int id = 0;
        /// <summary>
        /// DateTime.MinValue marks an unset instant, which InstantAsString returns as an empty
        /// string.
        /// </summary>
        private DateTime instant = DateTime.MinValue;
        string address = "";
        string addressDescription = "";
        string addressdescriptionFull = "";
        string instanceGUID = "";
        string descriptionGateway = "";
        private int updateCase = 0;
        string state = "";
        string descriptionSourceAddress = "";
        string sourceAddress = "";
        /// <summary>
        /// Starts false until assigned; the class itself never changes it.
        /// </summary>
        private bool manualInserted = false;

        public int ID { get => id; set => id = value; }
        public string DescriptionSourceAddress { get => descriptionSourceAddress; set => descriptionSourceAddress = Conversion.DelphiValueToString(value); }
        public string SourceAddress { get => sourceAddress; set => sourceAddress = Conversion.DelphiValueToString(value); }
        /// <summary>
        /// Descrizione completa composta dall'indirizzo con punti e separatori cambiati da | a .
        /// </summary>
        public string AddressDescriptionFull
        {
            get { return addressdescriptionFull; }
            set { addressdescriptionFull = Conversion.DelphiValueToString(value); }
        }
        public string InstanceGUID
        {
            get { return instanceGUID; }
            set { instanceGUID = Conversion.DelphiValueToString(value); }
        }
        public string DescriptionGateway
        {
            get { return descriptionGateway; }
            set { descriptionGateway = Conversion.DelphiValueToString(value); }
        }
        public int UpdateCase { get => updateCase; set => updateCase = value; }
        public DateTime Instant { get => instant; set => instant = value; }
        public string InstantAsString
        {
            get
            {
                if (instant.CompareTo(DateTime.MinValue) != 0)
                {
                    return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(instant, false);
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // DelphiValueToString runs before GetDateTimeWelbeRiaFormat parses the text into
                // the stored instant.
                instant = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value));
            }        
        }
        public string Address { get => address; set => address = Conversion.DelphiValueToString(value); }
        public string AddressDescription { get => addressDescription; set => addressDescription = Conversion.DelphiValueToString(value); }
        public string State
        {
            get => state;
            set 
            {
                state = Conversion.DelphiValueToString(value);
                double parsed;
                // A dotted value is retried with the dot replaced by the current decimal
                // separator. Under a comma-decimal culture, for example, "0.5" parses to 0.5 and
                // is stored as "0,5". Text with no dot, such as "ON" or "1", is kept as converted.
                if (state.Contains(".") && double.TryParse(state.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out parsed))
                {
                    state = parsed.ToString();
                }
            }
        }
        public bool ManualInserted { get => manualInserted; set => manualInserted = value; }
    }
}

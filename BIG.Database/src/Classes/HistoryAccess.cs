/*
 * Holds one access-history record as a property bag that COM clients can create and fill. String
 * setters pass each incoming value through Conversion.DelphiValueToString before storing it. The
 * timestamp can be read or written either as a DateTime or as a formatted string. Two read-only
 * WCS properties derive display values from the stored card number, card identification and
 * operation result.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Oggetto che conterrà tutti i campi di historyaccess
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class HistoryAccess : IHistoryAccess
    {

        private int id = 0;

        /// <summary>
        /// DateTime.MinValue marks an unset instant, and InstantAsString relies on it to return an
        /// empty string.
        /// </summary>
        private DateTime instant = DateTime.MinValue;
        private string environmentDescription = "";

        private string roomNumber = "";

        private string deviceDescription = "";

        private string cardNumber = "";

        /// <summary>
        /// Starts at 1, so CardIdentificationWCS reports "1" until a value is assigned, unless
        /// CardNumber is "0".
        /// </summary>
        private int cardIdentification = 1;

        private string cardOwnerName = "";

        private int operationResult = 0;

        private string cardUID = "";

        public int ID { get => id; set => id = value; }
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
                // The incoming text goes through DelphiValueToString first, then
                // GetDateTimeWelbeRiaFormat turns it into the stored DateTime, so Instant changes
                // with it.
                instant = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value));
            }
        }
        public string EnvironmentDescription { get => environmentDescription; set => environmentDescription = Conversion.DelphiValueToString(value); }
        public string RoomNumber { get => roomNumber; set => roomNumber = Conversion.DelphiValueToString(value); }
        public string DeviceDescription { get => deviceDescription; set => deviceDescription = Conversion.DelphiValueToString(value); }
        public string CardNumber { get => cardNumber; set => cardNumber = Conversion.DelphiValueToString(value); }
        public string CardIdentificationWCS
        {
            get
            {
                // Only the exact string "0" hides the identification; the default empty CardNumber
                // still returns the number, e.g. "1".
                if (!CardNumber.Equals("0"))
                {
                    return cardIdentification.ToString();
                }
                else
                {
                    return "---";
                }
            }
        }
        public int CardIdentification { get => cardIdentification; set => cardIdentification = value; }
        public string CardOwnerName { get => cardOwnerName; set => cardOwnerName = Conversion.DelphiValueToString(value); }
        public int OperationResult { get => operationResult; set => operationResult = value; }
        public int OperationResultWCS
        {
            get
            {
                // Collapses every non-zero result code to 1, e.g. -3 or 7 both give 1, while 0
                // stays 0.
                if (operationResult != 0)
                {
                    return 1;
                }                                       
                else
                {
                    return 0;
                }
            }
        }
        public string CardUID { get => cardUID; set => cardUID = Conversion.DelphiValueToString(value); }
    }
}

/*
 * Holds one presence-history record as a COM-visible property bag: a stay between two instants,
 * tied to an environment, a room, a device and a card. Each instant can be read or written either
 * as a DateTime or as a formatted string. DateTime.MinValue means unset and maps to an empty
 * string. String setters pass input through Conversion.DelphiValueToString, and the WCS properties
 * derive display values for the card identification and the operation result.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Oggetto che conterrà tutti i campi di historypresence
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class HistoryPresence : IHistoryPresence
    {
        private int id = 0;
        public int ID { get => id; set => id = value; }
        /// <summary>
        /// Both bounds default to DateTime.MinValue; an unset InstantTo, for example, reads back as
        /// an empty InstantToAsString.
        /// </summary>
        private DateTime instantFrom = DateTime.MinValue;

        private DateTime instantTo = DateTime.MinValue;
        private string environmentDescription = "";

        private string roomNumber = "";

        private string deviceDescription = "";

        private string cardNumber = "";

        /// <summary>
        /// Defaults to 1, which CardIdentificationWCS shows unless CardNumber is exactly "0".
        /// </summary>
        private int cardIdentification = 1;

        private string cardOwnerName = "";

        private int operationResult = 0;

        /// <summary>
        /// Both IDs stay at -1 until assigned, which keeps them apart from any non-negative ID.
        /// </summary>
        private int idEnvironment = -1;
        
        private int idDevice = -1;

        public DateTime InstantFrom { get => instantFrom; set => instantFrom = value; }
        public DateTime InstantTo { get => instantTo; set => instantTo = value; }
        public string InstantFromAsString
        {
            get
            {
                if (instantFrom.CompareTo(DateTime.MinValue) != 0)
                {
                    return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(instantFrom, false);
                }
                else
                {
                    return "";
                }
            }
            set
            {                  
                // The text is first normalised by DelphiValueToString and then parsed by
                // GetDateTimeWelbeRiaFormat, and InstantFrom reflects the result.
                instantFrom = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value));
            }
        }
        public string InstantToAsString
        {
            get
            {
                if (instantTo.CompareTo(DateTime.MinValue) != 0)
                {
                    return BIG.Static.BIG.GetTimeStampWelbeRiaFormat(instantTo, false);
                }
                else
                {
                    return "";
                }
            }
            set
            {
                // Uses the same conversion as InstantFromAsString but writes only the end bound;
                // nothing here checks that it falls after InstantFrom.
                instantTo = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value));
            }
        }

        public string EnvironmentDescription { get => environmentDescription; set => environmentDescription = Conversion.DelphiValueToString(value); }
        public string RoomNumber { get => roomNumber; set => roomNumber = Conversion.DelphiValueToString(value); }
        public string DeviceDescription { get => deviceDescription; set => deviceDescription = Conversion.DelphiValueToString(value); }
        public string CardNumber { get => cardNumber; set => cardNumber = Conversion.DelphiValueToString(value); }
        public int CardIdentification { get => cardIdentification; set => cardIdentification = value; }
        public string CardIdentificationWCS
        {
            get
            {
                // Reads through the CardNumber property; the default empty card number is not "0",
                // so it still yields the identification.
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

        public string CardOwnerName { get => cardOwnerName; set => cardOwnerName = Conversion.DelphiValueToString(value); }
        public int OperationResult { get => operationResult; set => operationResult = value; }
        public int OperationResultWCS
        {
            get
            {
                // Maps every non-zero code to 1, e.g. 2 gives 1.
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

        public int IDDevice { get => idDevice; set => idDevice = value; }
        public int IDEnvironment { get => idEnvironment; set => idEnvironment = value; }
    }
}

/*
 * Holds one command-history record as a COM-visible property bag: the instant, the address and its
 * descriptions, the value, scenario, user, PC, gateway, result and error code. Each string setter
 * normalises its input through Conversion.DelphiValueToString, and the Value setter also rewrites
 * dot-decimal numbers in the current culture. Instant and InstantAsString share one field, with
 * DateTime.MinValue meaning unset. OperationResultWCS reduces the result code to 0 or 1.
 */
using BIG.Static;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Oggetto che conterrà tutti i campi di historycommands
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class HistoryCommand : IHistoryCommand
    {
        private int id = 0;
        public int ID { get => id; set => id = value; }
        /// <summary>
        /// DateTime.MinValue marks the instant as unset, and InstantAsString then returns an empty
        /// string.
        /// </summary>
        DateTime instant = DateTime.MinValue;
        string address = "";
        string addressDescription = "";
        string commandValue = "";
        string scenarioName = "";
        string userName = "";
        string pcName = "";
        string instanceGUID = "";
        string descriptionGateway = "";
        string addressdescriptionFull = "";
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
        private int operationResult = 0;
        private int errorCode = 0;
        /// <summary>
        /// commandCase has no initialiser, so like any int field it starts at 0.
        /// </summary>
        private int commandCase;
        public int OperationResult { get => operationResult; set => operationResult = value; }
        public int OperationResultWCS
        {
            get
            {
                // Any non-zero result, such as 5, is reported as 1.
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
        public int ErrorCode { get => errorCode; set => errorCode = value; }

        public int CommandCase { get => commandCase; set => commandCase = value; }
        public DateTime Instant { get => instant; set => instant = value; }
        public string InstantAsString
        {
            get
            {
                // CompareTo returns 0 only for DateTime.MinValue, so an unset instant is shown as
                // an empty string rather than as a formatted year-one date.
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
                instant = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(Conversion.DelphiValueToString(value));           
            }
        }      
        public string Address { get => address; set => address = Conversion.DelphiValueToString(value); }
        public string AddressDescription { get => addressDescription; set => addressDescription = Conversion.DelphiValueToString(value); }
        public string Value
        {
            get => commandValue;
            set
            {
                commandValue = Conversion.DelphiValueToString(value);
                double parsed;
                // Text with a dot is tried as a number after the dot is swapped for the current
                // culture's decimal separator. Under a comma-decimal culture, for example, "21.50"
                // becomes "21,50", parses to 21.5 and is stored as "21,5". Text without a dot, or
                // text that still fails to parse, is kept as converted.
                if (commandValue.Contains(".") && double.TryParse(commandValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out parsed))
                {
                    commandValue = parsed.ToString();
                }
            }
        }
        public string ScenarioName { get => scenarioName; set => scenarioName = Conversion.DelphiValueToString(value); }
        public string UserName { get => userName; set => userName = Conversion.DelphiValueToString(value); }
        public string PCName { get => pcName; set => pcName = Conversion.DelphiValueToString(value); }
    }
}

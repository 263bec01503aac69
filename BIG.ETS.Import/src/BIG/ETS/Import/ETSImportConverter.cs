/*
 * Static helpers that turn imported ETS/KNX data into text for a gateway. Object sizes and
 * datapoint type strings become data-format labels, and multi-line text is flattened to one line.
 * IDs are pulled out of underscore-separated references, the first non-empty string among
 * candidates is picked, and import results become error messages. No method keeps state, so they
 * can be called in any order and independently of each other.
 */
namespace BIG.ETS.Import
{
    public class ETSImportConverter
    {
        #region === Utility Functions ===
        /// <summary>
        /// Matches the size label exactly and case-sensitively. A size with no case, including
        /// null, keeps the 1-bit default set below. Sizes of 6 to 12 bytes yield "Unknown".
        /// </summary>
        public static string ObjectSizeToGatewayDataFormat(string ObjectSize)
        {
            string dataFormat = "1.* 1-bit";

            switch (ObjectSize)
            {
                case "1 BIT":
                    dataFormat = "1.* 1-bit";
                    break;
                case "2 BIT":
                    dataFormat = "2.* 1-bit controlled";
                    break;
                case "4 BIT":
                    dataFormat = "3.* 3-bit controlled";
                    break;
                case "8 BIT":
                    dataFormat = "5.001 8-bit percentage (0..100%)";
                    break;
                case "1 BYTE":
                    dataFormat = "5.* 8-bit unsigned value";
                    break;
                case "2 BYTES":
                    dataFormat = "9.* 2-byte float value";
                    break;
                case "3 BYTES":
                    dataFormat = "10.001 3-byte time";
                    break;
                case "4 BYTES":
                    dataFormat = "14.* 4-byte float";
                    break;
                case "6 BYTES":
                case "8 BYTES":
                case "10 BYTES":
                case "12 BYTES":
                    dataFormat = "Unknown";
                    break;
                case "14 BYTES":
                    dataFormat = "16.* 14-byte character string";
                    break;
            }

            return dataFormat;
        }

        /// <summary>
        /// Takes the main and sub number from a dash-separated type string. For example, "DPST-5-1"
        /// splits into three parts, giving dpt 5 and format 1, so the result is the 5.001
        /// percentage label. A string with no dash leaves dpt at 1, which gives the 1-bit label. A
        /// part that is not an integer makes Convert.ToInt32 throw, and a null argument throws on
        /// Split.
        /// </summary>
        public static string DatapointTypeToGatewayDataFormat(string DatapointType)
        {
            string dataFormat = "1.* 1-bit";

            string[] parts = DatapointType.Split('-');
            int dpt = 1;
            // -1 marks that no sub number was given, so the main number's generic label is used.
            int format = -1;

            // The first part is skipped, so only the second and third parts are read as numbers.
            if (parts.Length >= 2)
            {
                dpt = System.Convert.ToInt32(parts[1]);
                if (parts.Length >= 3)
                    format = System.Convert.ToInt32(parts[2]);
            }

            switch (dpt)
            {
                case 1:
                    dataFormat = "1.* 1-bit";
                    break;
                case 2:
                    dataFormat = "2.* 1-bit controlled";
                    // Sub number 1 narrows the generic 2-bit label to the switch-control label.
                    // Any other sub number keeps the generic one.
                    if (format == 1)
                        dataFormat = "2.001 2 bit Switch Control";
                    break;
                case 3:
                    dataFormat = "3.* 3-bit controlled";
                    break;
                case 4:
                    dataFormat = "4.* 8-bit character";
                    break;
                case 5:
                    dataFormat = "5.* 8-bit unsigned value";
                    if (format == 1)
                        dataFormat = "5.001 8-bit percentage (0..100%)";
                    else if (format == 798)
                        dataFormat = "5.798 8-bit percentage (0..100%) Melveto ConMelveto";
                    else if (format == 799)
                        dataFormat = "5.799 8-bit percentage (0..100%) Melveto ByMe";
                    break;
                case 6:
                    dataFormat = "6.* 8-bit signed value";
                    break;
                case 7:
                    dataFormat = "7.* 2-byte unsigned value";
                    break;
                case 8:
                    dataFormat = "8.* 2-byte signed value";
                    break;
                case 9:
                    dataFormat = "9.* 2-byte float value";
                    break;
                case 10:
                    dataFormat = "10.001 3-byte time";
                    break;
                case 11:
                    dataFormat = "11.001 3-byte date";
                    break;
                case 12:
                    dataFormat = "12.* 4-byte unsigned value";
                    break;
                case 13:
                    dataFormat = "13.* 4-byte signed value";
                    break;
                case 14:
                    dataFormat = "14.* 4-byte float";
                    break;
                case 15:
                    dataFormat = "15.000 4-byte entrance access";
                    break;
                case 16:
                    dataFormat = "16.* 14-byte character string";
                    break;
                // Main numbers 17, 18 and 21 to 28 leave the 1-bit default unchanged, as does any
                // number with no case at all. Number 29 yields "Unknown".
                case 17:
                    break;
                case 18:
                    break;
                case 19:
                    dataFormat = "19.001 8-byte datetime";
                    break;
                case 20:
                    // This label is the fallback for main number 20 when the sub number is absent
                    // or is neither 105 nor 107.
                    dataFormat = "20.102 8-bit unsigned value HVACMode";
                    if (format == 105)	// KNX-DPT:	20.105	HVACContrMode
                        dataFormat = "20.105 8-bit unsigned value HVACContrMode";
                    else if (format == 107)	// KNX-DPT: 20.107	ChangeOverMode
                        dataFormat = "20.107 8-bit unsigned value ChangeOverMode";
                    break;
                case 21:
                    break;
                case 22:
                    break;
                case 23:
                    break;
                case 24:
                    break;
                case 25:
                    break;
                case 26:
                    break;
                case 27:
                    break;
                case 28:
                    break;
                case 29:
                    dataFormat = "Unknown";
                    break;
                case 232:
                    dataFormat = "232.600 RGB value 3x(0..255)";
                    break;
            }

            return dataFormat;
        }

        public static string SanitizeString(string value)
        {
            // "\r\n" is replaced before the single characters, so "a\r\nb" becomes "a b" with one
            // space rather than two. Trim then removes leading and trailing whitespace.
            return value.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Trim();
        }

        /// <summary>
        /// Splits on underscores, then splits each element at its first dash into a prefix and a
        /// rest. The first element whose prefix equals Prefix wins. For example, "P-0001_GA-5" with
        /// prefix "GA" gives "GA-5", or "5" when includePrefix is false. A rest that holds more
        /// dashes stays whole, so "GA-1-2" yields "1-2". An element with no dash never matches.
        /// When nothing matches, the result is the empty string.
        /// </summary>
        public static string GetID(string FullString, string Prefix, bool includePrefix = true)
        {
            string ID = "";

            string[] elements = FullString.Split(new char[] { '_' }, System.StringSplitOptions.RemoveEmptyEntries);

            foreach (string item in elements)
            {
                string[] results = item.Split(new char[] { '-' }, 2);
                if(results[0] == Prefix && results.Length >1)
                {
                    ID = results[1];
                    if (!includePrefix)
                        break;  // only last part is required
                    ID = Prefix + "-" + ID;
                    break;
                }
            }

            return ID;
        }

        /// <summary>
        /// The fixed-arity overloads only pack their arguments into an array for the general
        /// version.
        /// </summary>
        public static string UseFirstNotNullOrEmpty(string firstArg, string secondArg) { return UseFirstNotNullOrEmpty(new string[] {firstArg, secondArg }); }
        public static string UseFirstNotNullOrEmpty(string firstArg, string secondArg, string thirdArg) { return UseFirstNotNullOrEmpty(new string[] { firstArg, secondArg, thirdArg }); }
        public static string UseFirstNotNullOrEmpty(string firstArg, string secondArg, string thirdArg, string fourthArg) { return UseFirstNotNullOrEmpty(new string[] { firstArg, secondArg, thirdArg, fourthArg }); }
        /// <summary>
        /// Returns the first argument that is neither null nor empty. A whitespace-only string
        /// counts as a value. If every argument is null or empty, the result is the empty string.
        /// </summary>
        public static string UseFirstNotNullOrEmpty(string[] args)
        {
            string result = "";

            foreach (string arg in args)
            {
                if (!string.IsNullOrEmpty(arg))
                {
                    result = arg;
                    break;
                }
            }

            return result;
        }
    #endregion
        
    #region === ETSImportResult ===
        /// <summary>
        /// Only the two results named below get a message. Every other value, including success or
        /// any value added later, returns the empty string.
        /// </summary>
        public static string ETSImportResultToErrorMessage(ETSImportResult importResult)
        {
            string errorMessage = "";

            switch (importResult)
            {
                case ETSImportResult.MissingFilename:
                    errorMessage = "ETS4 file name not specified.";
                    break;
                case ETSImportResult.FileNotFound:
                    errorMessage = "ETS4 file does not exist.";
                    break;
                default:
                    break;
            }

            return errorMessage;
        }
    #endregion

    }
}

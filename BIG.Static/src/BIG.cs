using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using BIG.Static.Enum;

namespace BIG.Static
{
    /// <summary>
    /// General helpers of the BIG suite: the WelbeRia date and time text forms, the cultures used
    /// to read database values, joined "InstanceGUID_Address" strings, virtual address names,
    /// hex/byte conversions, temperatures and small checks.
    /// WelbeRia forms: date "dd-MM-yyyy", time "HH:mm:ss", timestamp "dd-MM-yyyy HH:mm:ss" with
    /// ".fff" when milliseconds are asked for (the forms the logic values are checked against).
    /// </summary>
    public static partial class BIG
    {
        #region Nested types

        /// <summary>
        /// Trace levels passed as int to the loggers.
        /// </summary>
        public enum Trace
        {
            INFORMATIONAL = 1,
            WARNING = 5,
            ERROR = 10,
            ALWAYS = 99
        }

        /// <summary>
        /// Data kinds of the GIOW gateway values, compared by name.
        /// </summary>
        public enum GIOWDataKind
        {
            BOOL,
            INT,
            FLOAT,
            CHAR,
            STRING
        }

        /// <summary>
        /// Same hashtable as Models.BIG.BIGHashTable, under the name the ETS importers and the
        /// custom logic manager use.
        /// </summary>
        public class BIGHashTable : Models.BIG.BIGHashTable
        {
        }

        /// <summary>
        /// Same writer as Models.BIG.Utf8StringWriter, under the name the logic manager uses.
        /// </summary>
        public class Utf8StringWriter : Models.BIG.Utf8StringWriter
        {
        }

        #endregion

        #region Constants

        private const string WELBERIA_DATE_FORMAT = "dd-MM-yyyy";
        private const string WELBERIA_TIME_FORMAT = "HH:mm:ss";
        private const string ABB_DATE_FORMAT = "yyyy-MM-dd HH:mm";
        private const string ADDRESS_SEPARATOR = "_";

        /// <summary>
        /// Names the logic functions accept as variables in place of a value.
        /// </summary>
        private static readonly string[] BIG_VARIABLES = new string[]
        {
            "BEFOREYESTERDAY", "YESTERDAY", "TODAY", "TODAY_NOYEAR", "TOMORROW", "AFTERTOMORROW",
            "MONDAY", "TUESDAY", "WEDNESDAY", "THURSDAY", "FRIDAY", "SATURDAY", "SUNDAY",
            "NOW", "HOUR", "MINUTE", "DAY", "MONTH", "YEAR"
        };

        /// <summary>
        /// Formats GetDateTimeWelbeRiaFormat reads, most specific first. Callers append
        /// " 00:00:00.000" or " 23:59:59:999" to a date, so both millisecond separators are read.
        /// </summary>
        private static readonly string[] WELBERIA_PARSE_FORMATS = new string[]
        {
            "dd-MM-yyyy HH:mm:ss.fff", "dd-MM-yyyy HH:mm:ss:fff", "dd-MM-yyyy HH:mm:ss", "dd-MM-yyyy HH:mm", "dd-MM-yyyy",
            "d-M-yyyy H:m:s.fff", "d-M-yyyy H:m:s:fff", "d-M-yyyy H:m:s", "d-M-yyyy H:m", "d-M-yyyy",
            "dd/MM/yyyy HH:mm:ss.fff", "dd/MM/yyyy HH:mm:ss:fff", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm", "dd/MM/yyyy",
            "d/M/yyyy H:m:s", "d/M/yyyy H:m", "d/M/yyyy",
            "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss"
        };

        #endregion

        #region Cultures

        /// <summary>
        /// Italian culture (dd/MM/yyyy, decimal comma), used to read the database dates.
        /// </summary>
        public static CultureInfo ITCultureInfo()
        {
            return new CultureInfo("it-IT", false);
        }

        /// <summary>
        /// The BIG culture: English numbers with '.' as decimal separator, '-' between date parts
        /// and ':' between time parts, as the WelbeRia text forms use.
        /// </summary>
        public static CultureInfo BIGCultureInfo()
        {
            CultureInfo culture = new CultureInfo(1033, false);
            culture.NumberFormat.NumberDecimalSeparator = ".";
            culture.NumberFormat.NumberGroupSeparator = "";
            culture.DateTimeFormat.DateSeparator = "-";
            culture.DateTimeFormat.TimeSeparator = ":";
            culture.DateTimeFormat.ShortDatePattern = WELBERIA_DATE_FORMAT;
            culture.DateTimeFormat.LongTimePattern = WELBERIA_TIME_FORMAT;
            culture.DateTimeFormat.ShortTimePattern = "HH:mm";
            return culture;
        }

        /// <summary>
        /// The BIG culture with two decimal digits for numbers.
        /// </summary>
        public static CultureInfo BIGCultureInfoShort()
        {
            CultureInfo culture = BIGCultureInfo();
            culture.NumberFormat.NumberDecimalDigits = 2;
            return culture;
        }

        #endregion

        #region Date and time

        public static string GetDateWelbeRiaFormat(DateTime Date)
        {
            return Date.ToString(WELBERIA_DATE_FORMAT, CultureInfo.InvariantCulture);
        }

        public static string GetTimeWelbeRiaFormat(DateTime Time)
        {
            return Time.ToString(WELBERIA_TIME_FORMAT, CultureInfo.InvariantCulture);
        }

        public static string GetTimeStampWelbeRiaFormat(DateTime TimeStamp, bool includeMilliseconds = false)
        {
            return TimeStamp.ToString(WELBERIA_DATE_FORMAT + " " + WELBERIA_TIME_FORMAT + (includeMilliseconds ? ".fff" : ""), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a date, time or timestamp in the WelbeRia form (see WELBERIA_PARSE_FORMATS).
        /// Text in no known form gives DateTime.MinValue.
        /// </summary>
        public static DateTime GetDateTimeWelbeRiaFormat(string TimeStamp)
        {
            DateTime result;
            string value = (TimeStamp ?? "").Trim();
            if (DateTime.TryParseExact(value, WELBERIA_PARSE_FORMATS, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out result))
                return result;
            if (DateTime.TryParseExact(value, new string[] { WELBERIA_TIME_FORMAT, "HH:mm:ss.fff", "HH:mm", "H:m:s", "H:m" }, CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out result))
                return result;
            if (DateTime.TryParse(value, ITCultureInfo(), DateTimeStyles.AllowWhiteSpaces, out result))
                return result;
            return DateTime.MinValue;
        }

        /// <summary>
        /// ABB card date: year first, "yyyy-MM-dd HH:mm", as AccessControl.SplitCardDataMifare reads it.
        /// </summary>
        public static string GetDateABBFormat(DateTime Date)
        {
            return Date.ToString(ABB_DATE_FORMAT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Day of the week with 0 = Monday ... 6 = Sunday.
        /// </summary>
        public static int DayOfTheWeek(DateTime Date)
        {
            return ((int)Date.DayOfWeek + 6) % 7;
        }

        #endregion

        #region Joined addresses

        /// <summary>
        /// Joins an address and the instance GUID of its gateway as "InstanceGUID_Address", the
        /// form the database builds with [INSTANCEGUID] + '_' + [ADDRESS].
        /// </summary>
        public static string AddressJoin(string Address, string InstanceGUID)
        {
            return (InstanceGUID ?? "") + ADDRESS_SEPARATOR + (Address ?? "");
        }

        /// <summary>
        /// Splits "InstanceGUID_Address" into its two parts. The GUID is the first 36 characters;
        /// the address is everything after the separator and may itself contain '_'. Returns false,
        /// with both parts "", when the text is not in that form.
        /// </summary>
        public static bool AddressSplit(string JoinedString, out string Address, out string InstanceGUID)
        {
            Address = "";
            InstanceGUID = "";
            if (!IsValidGuidAddress(JoinedString))
                return false;
            InstanceGUID = JoinedString.Substring(0, 36);
            Address = JoinedString.Substring(37);
            return true;
        }

        /// <summary>
        /// True when the text is "InstanceGUID_Address": a GUID, '_' and a non-empty address.
        /// </summary>
        public static bool IsValidGuidAddress(string GuidAddress)
        {
            if (GuidAddress == null || GuidAddress.Length < 38)
                return false;
            if (GuidAddress.Substring(36, 1) != ADDRESS_SEPARATOR)
                return false;
            return IsValidGuid(GuidAddress.Substring(0, 36));
        }

        public static bool IsValidGuid(string Guid)
        {
            System.Guid result;
            return System.Guid.TryParse((Guid ?? "").Trim(), out result);
        }

        #endregion

        #region Virtual addresses

        public static string GetEnvironmentAddressFromCustomIDName(int CustomID, string Name)
        {
            return "Environment/" + CustomID.ToString() + "/" + Name;
        }

        public static string GetAreaAddressFromCustomIDName(int CustomID, string Name)
        {
            return "Area/" + CustomID.ToString() + "/" + Name;
        }

        public static string GetWMPAddressFromCustomIDName(int CustomID, string Name)
        {
            return "WMP/" + CustomID.ToString() + "/" + Name;
        }

        public static string GetMaintenancePartialAddressFromMaintenanceID(int CustomID, string Name)
        {
            return "Maintenance/" + CustomID.ToString() + "/" + Name;
        }

        public static string GetSIPAddressFromSIPNumberName(int SipNumber, string Name)
        {
            return "SIP/" + SipNumber.ToString() + "/" + Name;
        }

        public static string GetAccessControlComponentAddressFromCustomID(int CustomID, string Name)
        {
            return "AccessControl/" + CustomID.ToString() + "/" + Name;
        }

        /// <summary>
        /// Address of a BlueWave reader value: the access code, the valid-access flag or the alarm.
        /// </summary>
        public static string GetBlueWaveAddressFromCustomIDName(int CustomID, bool AccessCode, bool ValidAccess, bool AlarmAddress)
        {
            string name = AccessCode ? "AccessCode" : (ValidAccess ? "ValidAccess" : (AlarmAddress ? "Alarm" : "State"));
            return "BlueWave/" + CustomID.ToString() + "/" + name;
        }

        public static string GetPeriodEnergyGroupAddressFromIdFolder(int IDFolder)
        {
            return Gateways.Omnia.PeriodEnergy.GetPeriodEnergyGroupAddress(IDFolder);
        }

        /// <summary>
        /// Physical address of an IP device: "IP:Port".
        /// </summary>
        public static string GetPhysicalAddressFromIPPort(string IP, string Port)
        {
            return (IP ?? "").Trim() + ":" + (Port ?? "").Trim();
        }

        public static bool GetIPPortFromPhysicalAddress(string PhysicalAddress, out string IP, out int Port)
        {
            IP = "";
            Port = 0;
            if (string.IsNullOrEmpty(PhysicalAddress))
                return false;
            int index = PhysicalAddress.LastIndexOf(':');
            if (index <= 0)
                return false;
            IP = PhysicalAddress.Substring(0, index).Trim();
            return int.TryParse(PhysicalAddress.Substring(index + 1).Trim(), out Port);
        }

        /// <summary>
        /// Applies a change method to a KNX group address (3-level "main/middle/sub", 2-level
        /// "main/sub" or free "n"). ChangeMethod holds, per AddressFormat, method/parameter pairs
        /// from the highest level down: "0" keeps the level, "1" adds the (signed) parameter, "2"
        /// sets it to the parameter. An address in no KNX form, or a format with no entry, comes
        /// back unchanged. A level out of range leaves the address unchanged and names the problem
        /// in ChangedWords; otherwise ChangedWords lists the levels changed.
        /// </summary>
        public static string GetNewAddressOnAddressAndChangeMethod(string OldAddress, Dictionary<AddressFormat, string[]> ChangeMethod, out string ChangedWords)
        {
            ChangedWords = "";
            if (string.IsNullOrEmpty(OldAddress) || ChangeMethod == null || ChangeMethod.Count == 0)
                return OldAddress;

            string[] parts = OldAddress.Trim().Split('/');
            AddressFormat format;
            int[] maxValues;
            if (parts.Length == 3)
            {
                format = AddressFormat.Three_Level;
                maxValues = new int[] { 31, 7, 255 };
            }
            else if (parts.Length == 2)
            {
                format = AddressFormat.Two_Level;
                maxValues = new int[] { 31, 2047 };
            }
            else
            {
                format = AddressFormat.Free_Level;
                maxValues = new int[] { 65535 };
            }

            int[] levels = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out levels[i]))
                    return OldAddress;
            }

            string[] rules;
            if (!ChangeMethod.TryGetValue(format, out rules) || rules == null)
                return OldAddress;

            List<string> changed = new List<string>();
            for (int i = 0; i < levels.Length && (i * 2) < rules.Length; i++)
            {
                string method = (rules[i * 2] ?? "").Trim();
                string parameter = (i * 2 + 1) < rules.Length ? (rules[i * 2 + 1] ?? "").Trim() : "";
                int value;
                if (method == "1" && int.TryParse(parameter, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
                {
                    levels[i] += value;
                    changed.Add(parameter);
                }
                else if (method == "2" && int.TryParse(parameter, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
                {
                    levels[i] = value;
                    changed.Add(parameter);
                }
                if (levels[i] < 0 || levels[i] > maxValues[i])
                {
                    ChangedWords = "Address " + OldAddress + ": level " + (i + 1).ToString() + " out of range (0.." + maxValues[i].ToString() + ")";
                    return OldAddress;
                }
            }
            ChangedWords = string.Join(",", changed.ToArray());
            return string.Join("/", levels.Select(l => l.ToString(CultureInfo.InvariantCulture)).ToArray());
        }

        /// <summary>
        /// Applies GetNewAddressOnAddressAndChangeMethod to the address of each command of a logic
        /// command list ("InstanceGUID_Address Value Delay|..."); the rest of each command is
        /// kept. ChangedWords collects the changes (or the problems) of the single addresses.
        /// </summary>
        public static string GetNewCommandsOnCommandsAndChangeMethod(string Commands, Dictionary<AddressFormat, string[]> ChangeMethod, out string ChangedWords)
        {
            ChangedWords = "";
            if (string.IsNullOrEmpty(Commands))
                return Commands;
            List<string> changed = new List<string>();
            string[] commands = Commands.Split('|');
            for (int i = 0; i < commands.Length; i++)
            {
                string[] tokens = commands[i].Split(' ');
                string address, instanceGUID;
                if (tokens.Length > 0 && AddressSplit(tokens[0], out address, out instanceGUID))
                {
                    string words;
                    tokens[0] = AddressJoin(GetNewAddressOnAddressAndChangeMethod(address, ChangeMethod, out words), instanceGUID);
                    if (words.Length > 0)
                        changed.Add(words);
                    commands[i] = string.Join(" ", tokens);
                }
            }
            ChangedWords = string.Join(";", changed.ToArray());
            return string.Join("|", commands);
        }

        /// <summary>
        /// Same as GetNewAddressOnAddressAndChangeMethod, with the change method written as text:
        /// entries "Format$xx$Method1$&amp;$Param1$&amp;$..." separated by "$#$" (Format is the number of
        /// AddressFormat). "NO" or "" leaves the address unchanged.
        /// </summary>
        public static string GetNewAddressOnAddressAndChangeMethodString(string OldAddress, string ChangeMethod)
        {
            Dictionary<AddressFormat, string[]> changeDictionary = new Dictionary<AddressFormat, string[]>();
            if (!string.IsNullOrEmpty(ChangeMethod) && ChangeMethod != "NO")
            {
                foreach (string item in ChangeMethod.Split(new string[] { "$#$" }, StringSplitOptions.None))
                {
                    string[] items = item.Split(new string[] { "$xx$" }, StringSplitOptions.None);
                    int format;
                    if (items.Length == 2 && int.TryParse(items[0], out format))
                        changeDictionary[(AddressFormat)format] = items[1].Split(new string[] { "$&$" }, StringSplitOptions.None);
                }
            }
            string changedWords;
            return GetNewAddressOnAddressAndChangeMethod(OldAddress, changeDictionary, out changedWords);
        }

        #endregion

        #region Hex and bytes

        /// <summary>
        /// Bytes as hex text, two digits each ("0A"), or with Truncated one digit for values below
        /// 0x10 ("A"); UseSpaceSeparator puts a space between the bytes.
        /// </summary>
        public static string GetHexStringFromByteArray(byte[] ByteArray, bool UseSpaceSeparator, bool Truncated)
        {
            if (ByteArray == null)
                return "";
            string format = Truncated ? "X" : "X2";
            return string.Join(UseSpaceSeparator ? " " : "", ByteArray.Select(b => b.ToString(format)).ToArray());
        }

        /// <summary>
        /// Hex text to bytes. Pieces are separated by spaces ("01 67 ff Fg"), or are pairs of
        /// characters when the text has no space. A piece that is not hex gives 0. At most
        /// MaxPieces bytes are read; -1 reads them all.
        /// </summary>
        public static byte[] GetByteArrayFromHexString(string HexString, int MaxPieces)
        {
            List<byte> result = new List<byte>();
            string value = (HexString ?? "").Trim();
            List<string> pieces = new List<string>();
            if (value.Contains(" "))
            {
                pieces.AddRange(value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            else
            {
                for (int i = 0; i < value.Length; i += 2)
                    pieces.Add(value.Substring(i, Math.Min(2, value.Length - i)));
            }
            foreach (string piece in pieces)
            {
                if (MaxPieces >= 0 && result.Count >= MaxPieces)
                    break;
                byte b;
                if (!byte.TryParse(piece, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
                    b = 0;
                result.Add(b);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Hex text (as GetByteArrayFromHexString reads it) to the text of its bytes, one
        /// character per byte.
        /// </summary>
        public static string GetStringFromHexString(string HexString)
        {
            return Conversion.ByteArrayToString(GetByteArrayFromHexString(HexString, -1));
        }

        /// <summary>
        /// The characters of the bytes, one per byte, with a space between them when asked.
        /// </summary>
        public static string GetStringFromByteArray(byte[] ByteArray, bool UseSpaceSeparator)
        {
            if (ByteArray == null)
                return "";
            string text = Conversion.ByteArrayToString(ByteArray);
            return UseSpaceSeparator ? string.Join(" ", text.Select(c => c.ToString()).ToArray()) : text;
        }

        public static bool ByteArraysEqual(byte[] ByteArray1, byte[] ByteArray2)
        {
            if (ByteArray1 == null || ByteArray2 == null)
                return ByteArray1 == ByteArray2;
            return ByteArray1.SequenceEqual(ByteArray2);
        }

        #endregion

        #region Checks

        /// <summary>
        /// True when the text is one of the variables the logic functions accept (TODAY, NOW, ...).
        /// </summary>
        public static bool IsBIGVar(string StringToCheck)
        {
            return StringToCheck != null && BIG_VARIABLES.Contains(StringToCheck.Trim());
        }

        /// <summary>
        /// True when the text holds at least one HTML tag.
        /// </summary>
        public static bool IsValidHTML(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            return Regex.IsMatch(text, @"<\s*/?\s*[a-zA-Z][a-zA-Z0-9]*(\s[^<>]*)?/?\s*>");
        }

        /// <summary>
        /// True for an IPv6 address or a dotted IPv4 address with four parts.
        /// </summary>
        public static bool IsValidIPAddress(string IPAddress)
        {
            System.Net.IPAddress address;
            string value = (IPAddress ?? "").Trim();
            if (!System.Net.IPAddress.TryParse(value, out address))
                return false;
            if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                return value.Split('.').Length == 4;
            return true;
        }

        /// <summary>
        /// Removes the control characters (below 0x20 and 0x7F) from the text.
        /// </summary>
        public static string StripControlChars(string Text)
        {
            if (Text == null)
                return "";
            return new string(Text.Where(c => !char.IsControl(c)).ToArray());
        }

        #endregion

        #region Hash

        /// <summary>
        /// MD5 of the UTF-8 text as 32 lower-case hex digits.
        /// </summary>
        public static string GetMd5Hash(string Value)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(Value ?? ""));
                StringBuilder builder = new StringBuilder();
                foreach (byte b in data)
                    builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }

        public static bool VerifyMd5Hash(string Value, string Hash)
        {
            return StringComparer.OrdinalIgnoreCase.Compare(GetMd5Hash(Value), (Hash ?? "").Trim()) == 0;
        }

        #endregion

        #region Temperature

        public static double GetFahrenheitTemperature(double CelsiusTemperature)
        {
            return CelsiusTemperature * 9.0 / 5.0 + 32.0;
        }

        public static double GetCelsiusTemperature(double FahrenheitTemperature)
        {
            return (FahrenheitTemperature - 32.0) * 5.0 / 9.0;
        }

        #endregion

        #region Other

        /// <summary>
        /// Reads "Parameter=Value" from the command line (also "/Parameter=Value" and
        /// "-Parameter=Value", name case ignored). Returns false and Default when absent.
        /// </summary>
        public static bool GetCommandLineArg(string Parameter, out string Value, string Default)
        {
            Value = Default;
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 1; i < args.Length; i++)
            {
                string arg = args[i].TrimStart('/', '-');
                int index = arg.IndexOf('=');
                if (index <= 0)
                    continue;
                if (string.Equals(arg.Substring(0, index).Trim(), Parameter, StringComparison.OrdinalIgnoreCase))
                {
                    Value = arg.Substring(index + 1).Trim().Trim('"');
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Waiting time in ms before the next connection attempt: 1 s for the first 5 failures,
        /// 5 s up to the 20th, then 30 s; after 60 failures the counter starts again from 0.
        /// </summary>
        public static int WaitStrategy(ref int ConnectionFailedCounter)
        {
            ConnectionFailedCounter++;
            int wait;
            if (ConnectionFailedCounter <= 5)
                wait = 1000;
            else if (ConnectionFailedCounter <= 20)
                wait = 5000;
            else
                wait = 30000;
            if (ConnectionFailedCounter >= 60)
                ConnectionFailedCounter = 0;
            return wait;
        }

        /// <summary>
        /// "Surname Name (City)", each part trimmed; empty parts are left out.
        /// </summary>
        public static string FormatCustomerStaffDetail(string Surname, string Name, string City)
        {
            string result = ((Surname ?? "").Trim() + " " + (Name ?? "").Trim()).Trim();
            string city = (City ?? "").Trim();
            if (city.Length > 0)
                result = (result + " (" + city + ")").Trim();
            return result;
        }

        /// <summary>
        /// Operands an operator takes: NOT and ABS one, the others two.
        /// </summary>
        public static int GetRequestedOperandsByLogicOperator(BIGLogicOperator Operator)
        {
            switch (Operator)
            {
                case BIGLogicOperator.Not:
                case BIGLogicOperator.Absolute:
                    return 1;
                default:
                    return 2;
            }
        }

        /// <summary>
        /// Group of a notification object kind.
        /// </summary>
        public static NotificationObjectKindGroup GetNotificationObjectKindGroup(NotificationObjectKind ObjectKind)
        {
            switch (ObjectKind)
            {
                case NotificationObjectKind.TypeAlarmTrue:
                case NotificationObjectKind.TypeAlarmFalse:
                case NotificationObjectKind.AlarmTrue:
                case NotificationObjectKind.AlarmFalse:
                case NotificationObjectKind.LogicTrue:
                case NotificationObjectKind.LogicFalse:
                case NotificationObjectKind.SchedulationTrue:
                case NotificationObjectKind.PreconditioningTrue:
                case NotificationObjectKind.PreconditioningEndTrue:
                case NotificationObjectKind.EmergencyLampGroup:
                    return NotificationObjectKindGroup.Logic;
                case NotificationObjectKind.ScenarioStart:
                case NotificationObjectKind.ScenarioStop:
                case NotificationObjectKind.ScenarioEnd:
                    return NotificationObjectKindGroup.Scenario;
                case NotificationObjectKind.LoginUserGranted:
                case NotificationObjectKind.LoginUserDenied:
                    return NotificationObjectKindGroup.LoginUser;
                case NotificationObjectKind.MasterGatewayConnected:
                case NotificationObjectKind.MasterGatewayDisconnected:
                    return NotificationObjectKindGroup.MasterGateway;
                case NotificationObjectKind.FinalGatewayConnected:
                case NotificationObjectKind.FinalGatewayDisconnected:
                    return NotificationObjectKindGroup.FinalGateway;
                case NotificationObjectKind.Unknown:
                    return NotificationObjectKindGroup.Unknown;
                default:
                    return NotificationObjectKindGroup.AccessControl;
            }
        }

        /// <summary>
        /// Name of the state whose value is Value in a States text "Name=Value|Name=Value".
        /// Values compare as text, or as numbers when both read as numbers ("1" = "1.0"). When
        /// none matches: Value itself if ReturnValueIfNotFound, else "".
        /// </summary>
        public static string GetStateNameByValue(string States, string Value, bool ReturnValueIfNotFound)
        {
            string value = (Value ?? "").Trim();
            if (!string.IsNullOrEmpty(States))
            {
                double numericValue;
                bool valueIsNumber = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out numericValue);
                foreach (string state in States.Split('|'))
                {
                    string[] nameValue = state.Split('=');
                    if (nameValue.Length != 2)
                        continue;
                    string stateValue = nameValue[1].Trim();
                    double numericStateValue;
                    if (stateValue == value ||
                        (valueIsNumber && double.TryParse(stateValue, NumberStyles.Float, CultureInfo.InvariantCulture, out numericStateValue) && numericStateValue == numericValue))
                        return nameValue[0];
                }
            }
            return ReturnValueIfNotFound ? (Value ?? "") : "";
        }

        /// <summary>
        /// Writes a row in LOG_GATEWAYS: gateway, result, event kind and status, timestamped by
        /// the server. The connection string may be in the stored (provider) form.
        /// </summary>
        public static bool InsertIntoLogGateways(string ConnectionString, string InstanceGUID, string GatewayName, LogGatewaySuccessFailed SuccessFailed, LogGatewayEventKind EventKind, GatewayStatus Status, ref string ExceptionMessage)
        {
            bool ret = false;
            SqlConnection conn = new SqlConnection();
            try
            {
                conn.ConnectionString = Static.ConnectionString.GetConnectionStringForDotNet2(ConnectionString);
                SqlCommand comm = new SqlCommand();
                comm.Connection = conn;
                comm.CommandType = System.Data.CommandType.Text;
                conn.Open();
                comm.CommandText = "INSERT INTO LOG_GATEWAYS([INSTANCEGUID], [GATEWAYNAME], [SUCCESSFAILED], [EVENTKIND], [TIMESTAMP], [USERNAME], [STATUS]) " +
                                   "VALUES (@INSTANCEGUID, @GATEWAYNAME, @SUCCESSFAILED, @EVENTKIND, GETDATE(), '', @STATUS)";
                comm.Parameters.AddWithValue("@INSTANCEGUID", InstanceGUID ?? "");
                comm.Parameters.AddWithValue("@GATEWAYNAME", GatewayName ?? "");
                comm.Parameters.AddWithValue("@SUCCESSFAILED", Conversion.GetBoolFromObjectValue((int)SuccessFailed));
                comm.Parameters.AddWithValue("@EVENTKIND", (int)EventKind);
                comm.Parameters.AddWithValue("@STATUS", (int)Status);
                comm.ExecuteNonQuery();
                ret = true;
            }
            catch (Exception ex)
            {
                ExceptionMessage = ex.Message;
            }
            finally
            {
                if (conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();
            }
            return ret;
        }

        #endregion
    }
}

/*
 * Encodes, decodes and checks access-control card data for several lock and reader systems.
 * Gateway byte frames are turned into a tag code and an access result. Pipe-separated card strings
 * for WCP, Mifare, CISA and 5577 cards are built and split by field position. Expiration and
 * compatibility rules are picked by switching on the manufacturer system.
 * ManufacturerSystemsCompatible reaches the database, through
 * GetAccessControlManufacturerSystemInPlant, only after all its static set checks fail. Most parse
 * and build methods catch every exception and report failure as false or an empty string.
 */
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIG.Static
{
   public static partial class AccessControl
    {
        /// <summary>
        /// Classifies a card as Allowed, NotYetAllowed or Expired against the current local time,
        /// with the rule picked by manufacturer system. Only Melveto_TalteTiaPlus and Electrone
        /// read ValidFromDate. ABB_MAC2, ABB_Millenium and ABB_Tacteo compare exact timestamps.
        /// Every other system, including any without its own case, compares calendar days only.
        /// DateTime.Now is read again in each comparison.
        /// </summary>
        public static Enum.CardExpirationState GetCardExpirationState(Enum.ManufacturerSystem ManufacturerSystem, DateTime ValidFromDate, DateTime ExpirationDate)
        {
            // Allowed is the starting value, and each branch can only move it to NotYetAllowed or
            // Expired.
            Enum.CardExpirationState Result = Enum.CardExpirationState.Allowed;
            switch (ManufacturerSystem)
            {
                case Enum.ManufacturerSystem.ABB_MAC2:
                case Enum.ManufacturerSystem.ABB_Millenium:
                case Enum.ManufacturerSystem.ABB_Tacteo:
                    // Full timestamp comparison: a card expiring at 10:00 today is Expired from
                    // 10:00 onward, not from midnight.
                    if (DateTime.Compare(ExpirationDate, DateTime.Now) < 0)
                    {
                        Result = Enum.CardExpirationState.Expired;
                    }
                    break;
                case Enum.ManufacturerSystem.Melveto_TalteTiaPlus:
                case Enum.ManufacturerSystem.Electrone:
                    // The start date is checked before expiration, so a card whose window starts
                    // tomorrow reports NotYetAllowed even if its ExpirationDate is already past.
                    if (DateTime.Compare(ValidFromDate, DateTime.Now) > 0)
                    {
                        Result = Enum.CardExpirationState.NotYetAllowed;
                    }
                    else
                    {
                        if (DateTime.Compare(ExpirationDate, DateTime.Now) < 0)
                        {
                            Result = Enum.CardExpirationState.Expired;
                        }
                    }
                    break;
                default:
                    // Time of day is stripped from both values so only dates are compared. A card
                    // expiring at 08:00 today is still Allowed at 20:00 today, because its date is
                    // not earlier than today's, and it becomes Expired from the next midnight.
                    DateTime Date1 = new DateTime(ExpirationDate.Year, ExpirationDate.Month, ExpirationDate.Day, 0, 0, 0);
                    DateTime Date2 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                    if (DateTime.Compare(Date1, Date2) < 0)
                    {
                        Result = Enum.CardExpirationState.Expired;
                    }
                    break;
            }
            return Result;
        }

        /// <summary>
        /// Turns a raw gateway frame into a tag code and an access result. Each byte is written as
        /// two hex digits and the joined digits are then parsed as a decimal number, so the result
        /// is numeric only while no byte contains a hex digit A–F. DAHUA frames use every byte but
        /// the last as the tag. Other gateways accept only 3- or 4-byte frames and remap the status
        /// byte to the codes used elsewhere.
        /// </summary>
        public static bool DecodeData(byte[] Value, out ulong TagCode, out int AccessResult, out string ExceptionMessage, out string TagCodeString, Enum.GatewayKind GatewayKind = Enum.GatewayKind.Unknown)
        {
            // All outputs are assigned before the try, so every return path, including the catch,
            // leaves them set.
            bool Result = false;
            ExceptionMessage = "";
            TagCode = 0;
            AccessResult = 0;
            TagCodeString = "";
            try
            {
                byte[] BytesArray = Value;

                // DAHUA is tested before the length check, so DAHUA frames of any length take this
                // branch. An empty array throws on the last-byte index and ends in the catch.
                if (GatewayKind == Enum.GatewayKind.DAHUA)
                {
                    string Str = "";
                    // Stops one byte short because the last byte carries the access result.
                    // Example: bytes 0x12 0x34 0x56 0x01 build "123456".
                    for (int i = 0; i < BytesArray.Length - 1; i++)
                    {
                        int MyField1 = Convert.ToInt32(BytesArray[i]);
                        Str += MyField1.ToString("X2");
                    }
                    // When the hex text holds letters, such as "12AB56", the decimal parse fails,
                    // TagCode is left 0 and the text is returned in TagCodeString instead.
                    if (!ulong.TryParse(Str, out TagCode))
                    {
                        TagCodeString = Str;
                    }
                    // The result byte goes through the same hex-then-decimal step: 0x01 gives 1
                    // and 0x10 gives 10, while 0x0A gives "0A", which throws and reaches the
                    // catch. DAHUA results are not remapped.
                    AccessResult = Convert.ToInt32(BytesArray[BytesArray.Length - 1].ToString("X2"));
                    Result = true;
                }
                else if (BytesArray.Length == 4 || BytesArray.Length == 3)
                {
                    int MyField1 = Convert.ToInt32(BytesArray[0]);
                    int MyField2 = Convert.ToInt32(BytesArray[1]);
                    int MyField3 = Convert.ToInt32(BytesArray[2]);
                    // Example: bytes 0x00 0x12 0x34 give "001234" and TagCode 1234. Any A–F digit
                    // makes Convert throw, and this branch has no TagCodeString fallback.
                    TagCode = Convert.ToUInt64(MyField1.ToString("X2") + MyField2.ToString("X2") + MyField3.ToString("X2"));
                    if (BytesArray.Length == 4)
                    {
                        // The status byte is read the same way, so 0x02 becomes 2 before the remap
                        // below.
                        AccessResult = Convert.ToInt32(BytesArray[3].ToString("X2"));
                    }
                    else
                    {
                        // A 3-byte frame carries no status byte. 40 is not among the remapped
                        // values, so it leaves the switch unchanged.
                        AccessResult = 40;
                    }
                    // 1, 5 and 6 become 0; 2 becomes 200; 3 becomes 202; 4 becomes 203. Any other
                    // value, including 40, is kept as read.
                    switch (AccessResult)
                    {
                        case 1:
                        case 5:
                        case 6:
                            AccessResult = 0;
                            break;
                        case 2:
                            AccessResult = 200;
                            break;
                        case 3:
                            AccessResult = 202;
                            break;
                        case 4:
                            AccessResult = 203;
                            break;
                    }
                    Result = true;
                }
                else
                {
                    // Frames of any other length are rejected with every output still at the
                    // defaults set above.
                    Result = false;
                }
            }
            catch (Exception Ex)
            {
                // Reset here because the exception may come after TagCode or AccessResult were
                // already assigned. TagCodeString is not reset and can still hold the DAHUA hex
                // text.
                TagCode = 0;
                AccessResult = 0;
                ExceptionMessage = Ex.Message;
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Thin adapter over the SaltoXS4_ProAccessHamsIS gateway decoder. Every output except the
        /// two dates is passed straight through. The start and expiration DateTimes are converted
        /// to strings with BIG.GetTimeStampWelbeRiaFormat. No exception is caught here, so failures
        /// from the decoder or the formatter reach the caller.
        /// </summary>
        public static void SaltoIS_DecodeReadedCard(string LT, out int EncoderNumber, out Enum.SaltoIS_LTCardType CardType, out string RoomNumber1, out string RoomNumber2, out string RoomNumber3, out string RoomNumber4, out bool Valid, out Enum.SaltoIS_LTCardCopyNumber CopyNumber, out string GrantedAuth, out string StartingDate, out string ExpirationDate, out string OperatorName_CardNumber)
        {
            DateTime MyTime;
            DateTime MyTime2;
            Gateways.SaltoXS4_ProAccessHamsIS.DecodeReadedCard(LT, out EncoderNumber, out CardType, out RoomNumber1, out RoomNumber2, out RoomNumber3, out RoomNumber4, out Valid, out CopyNumber, out GrantedAuth, out MyTime, out MyTime2, out OperatorName_CardNumber);
            StartingDate = BIG.GetTimeStampWelbeRiaFormat(MyTime, true);
            ExpirationDate = BIG.GetTimeStampWelbeRiaFormat(MyTime2, true);
        }

        /// <summary>
        /// Splits "PlantID|PasswordCode|CardType|ExpirationDate" as written by MakeCardDataWCP. An
        /// empty string returns true with the defaults: plant 0, password 0, Guest and
        /// DateTime.MinValue. A null string, fewer than four fields or a non-numeric field returns
        /// false. Outputs parsed before the failing field keep their parsed values. Fields after
        /// the fourth are ignored.
        /// </summary>
        public static bool SplitCardDataWCP(string Value, out int PlantID, out ulong PasswordCode, out Enum.CardType CardType, out DateTime ExpirationDate)
        {
            bool Result = true;
            PlantID = 0;
            PasswordCode = 0;
            CardType = Enum.CardType.Guest;
            ExpirationDate = DateTime.MinValue;
            try
            {
                if (Value != "")
                {
                    // Split keeps empty fields, so "1||2|x" yields an empty password field that
                    // makes ToUInt64 throw.
                    string[] MyFields1 = Value.Split('|');
                    PlantID = Convert.ToInt32(MyFields1[0]);
                    PasswordCode = Convert.ToUInt64(MyFields1[1]);
                    // Undoes the +1 applied by MakeCardDataWCP: a stored "1" becomes enum value 0.
                    CardType = (Enum.CardType)(Convert.ToInt32(MyFields1[2]) - 1);
                    ExpirationDate = BIG.GetDateTimeWelbeRiaFormat(MyFields1[3]);
                }
                Result = true;
            }
            catch (Exception Ex)
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Builds the pipe-separated CISA WCP string: integer card type, start and expiration as
        /// date plus hour:minute, rooms or zones joined with underscores, category, name, three 1/0
        /// flags, copy number and time slots. Unlike MakeCardDataWCP, the card type is not shifted
        /// by one. Hours and minutes are not zero-padded, so 9:05 is written as "9:5". A null room
        /// list makes String.Join throw, giving an empty string. Null text fields are written as
        /// empty.
        /// </summary>
        public static string MakeCardDataCISAWCP(Enum.CardType CardType,
            DateTime StartValidityDate, DateTime ExpirationDate,
            List<string> RoomsOrZone, string Category, string CustomerStaffName,
            bool FlagPrivacy, bool FlagOffice, bool FlagHistory, int Copy,
            string TimeSlots)
        {
            try
            {
                // Convert.ToInt16 turns true into 1 and false into 0. Field values must not
                // contain '|', or their positions shift when split.
                return (Convert.ToInt32(CardType)) + "|" +
                    BIG.GetDateWelbeRiaFormat(StartValidityDate) + " " + StartValidityDate.Hour.ToString() + ":" + StartValidityDate.Minute.ToString() + "|" +
                    BIG.GetDateWelbeRiaFormat(ExpirationDate) + " " + ExpirationDate.Hour.ToString() + ":" + ExpirationDate.Minute.ToString() + "|" +
                    String.Join("_", RoomsOrZone) + "|" +
                    Category + "|" +
                    CustomerStaffName + "|" +
                    Convert.ToInt16(FlagPrivacy) + "|" +
                    Convert.ToInt16(FlagOffice) + "|" +
                    Convert.ToInt16(FlagHistory) + "|" +
                    Copy + "|" +
                    TimeSlots;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Inverse of SplitCardDataWCP. The card type is stored one above its enum value. The date
        /// uses BIG.GetDateWelbeRiaFormat, which the splitter reads back with
        /// BIG.GetDateTimeWelbeRiaFormat.
        /// </summary>
        public static string MakeCardDataWCP(int PlantID, ulong PasswordCode, Enum.CardType CardType, DateTime ExpirationDate)
        {
            try
            {
                // Example: plant 12, code 345 and enum value 0 give "12|345|1|" followed by the
                // date text.
                return PlantID.ToString() + "|" + PasswordCode.ToString() + "|" + ((int)(CardType) + 1).ToString() + "|" + BIG.GetDateWelbeRiaFormat(ExpirationDate);
            }
            catch (Exception Ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Builds a nine-field Mifare string: plant, password code, card type, ABB-format
        /// expiration, group, the two position flags, position and credit. bool.ToString writes the
        /// flags as "True" or "False". Because the flags sit between group and position, position
        /// is at zero-based field 7 and credit at field 8. SplitCardDataMifareCISA reads those same
        /// positions.
        /// </summary>
        public static string MakeCardDataMifare(int PlantID, ulong PasswordCode, int CardType, DateTime ExpirationDate,
            bool ExistPos, bool IsPos, int Pos, int Group, int Credit)
        {
            try
            {
                return PlantID.ToString() + "|" + PasswordCode.ToString() + "|" + CardType.ToString() + "|" + BIG.GetDateABBFormat(ExpirationDate) +
                    "|" + Group.ToString() + "|" + ExistPos.ToString() + "|" + IsPos.ToString() + "|" + Pos.ToString() + "|" + Credit.ToString();
            }
            catch (Exception Ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Same nine-field layout as MakeCardDataMifare, but the password code is a string written
        /// as given, so it may hold non-numeric text. SplitCardDataMifareCISA reads this layout
        /// back.
        /// </summary>
        public static string MakeCardDataMifareCISA(int PlantID, string PasswordCode, int CardType, DateTime ExpirationDate,
            bool ExistPos, bool IsPos, int Pos, int Group, int Credit)
        {
            try
            {
                return PlantID.ToString() + "|" + PasswordCode.ToString() + "|" + CardType.ToString() + "|" + BIG.GetDateABBFormat(ExpirationDate) +
                    "|" + Group.ToString() + "|" + ExistPos.ToString() + "|" + IsPos.ToString() + "|" + Pos.ToString() + "|" + Credit.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Seven-field variant without the two position flags: plant, password code, card type,
        /// ABB-format expiration, group, position and credit. This matches SplitCardDataMifare,
        /// which reads group, position and credit from fields 4, 5 and 6.
        /// </summary>
        public static string MakeCardDataMifareABB(int PlantID, ulong PasswordCode, int CardType, DateTime ExpirationDate,
            int Pos, int Group, int Credit)
        {
            try
            {
                return PlantID.ToString() + "|" + PasswordCode.ToString() + "|" + CardType.ToString() + "|" + BIG.GetDateABBFormat(ExpirationDate) + "|" + Group.ToString() +
                     "|" + Pos.ToString() + "|" + Credit.ToString();

            }
            catch (Exception Ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Splits a seven-field string in the MakeCardDataMifareABB layout. Field 3 must read
        /// "year-month-day hour:minute"; it is split on space, '-' and ':', with seconds set to 0.
        /// An empty string returns true with defaults. A missing field, non-numeric text or an
        /// invalid date returns false, and outputs parsed before the failure keep their values.
        /// </summary>
        public static bool SplitCardDataMifare(string Value, out int PlantID, out ulong PasswordCode, out int CardType, out DateTime ExpirationDate,
            out int Group, out int Pos, out int Credit)
        {
            bool Result = true;

            PlantID = 0;
            PasswordCode = 0;
            CardType = 0;
            ExpirationDate = DateTime.MinValue;
            Group = 0;
            Pos = 0;
            Credit = 0;

            try
            {
                if (Value != "")
                {
                    string[] MyFields1 = Value.Split('|');
                    PlantID = Convert.ToInt32(MyFields1[0]);
                    PasswordCode = Convert.ToUInt64(MyFields1[1]);
                    CardType = Convert.ToInt32(MyFields1[2]);
                    // ExpData[1] needs a space between date and time. A date with no time part
                    // throws IndexOutOfRangeException and the method returns false.
                    string[] ExpData = MyFields1[3].Split(' ');
                    string[] DateData = ExpData[0].Split('-');
                    string[] TimeData = ExpData[1].Split(':');
                    // The DateTime constructor rejects out-of-range parts, such as month 13 or
                    // hour 24. That exception also ends in false.
                    ExpirationDate = new DateTime(Convert.ToInt32(DateData[0]), Convert.ToInt32(DateData[1]), Convert.ToInt32(DateData[2]),
                        Convert.ToInt32(TimeData[0]), Convert.ToInt32(TimeData[1]), 0);
                    Group = Convert.ToInt32(MyFields1[4]);
                    Pos = Convert.ToInt32(MyFields1[5]);
                    Credit = Convert.ToInt32(MyFields1[6]);
                }
            }
            catch (Exception Ex)
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Splits the nine-field string written by MakeCardDataMifareCISA. The password code is
        /// kept as text with no numeric check. Fields 5 and 6 are skipped, and position and credit
        /// come from fields 7 and 8. Date parsing and failure handling work as in
        /// SplitCardDataMifare.
        /// </summary>
        public static bool SplitCardDataMifareCISA(string Value, out int PlantID, out string PasswordCode, out int CardType, out DateTime ExpirationDate,
            out int Group, out int Pos, out int Credit)
        {
            bool Result = true;

            PlantID = 0;
            PasswordCode = "";
            CardType = 0;
            ExpirationDate = DateTime.MinValue;
            Group = 0;
            Pos = 0;
            Credit = 0;

            try
            {
                if (Value != "")
                {
                    string[] MyFields1 = Value.Split('|');
                    PlantID = Convert.ToInt32(MyFields1[0]);
                    PasswordCode = MyFields1[1];
                    CardType = Convert.ToInt32(MyFields1[2]);
                    string[] ExpData = MyFields1[3].Split(' ');
                    string[] DateData = ExpData[0].Split('-');
                    string[] TimeData = ExpData[1].Split(':');
                    ExpirationDate = new DateTime(Convert.ToInt32(DateData[0]), Convert.ToInt32(DateData[1]), Convert.ToInt32(DateData[2]),
                        Convert.ToInt32(TimeData[0]), Convert.ToInt32(TimeData[1]), 0);
                    Group = Convert.ToInt32(MyFields1[4]);
                    // Index 7, not 5: fields 5 and 6 hold the "True"/"False" flags, which would
                    // not convert to int.
                    Pos = Convert.ToInt32(MyFields1[7]);
                    Credit = Convert.ToInt32(MyFields1[8]);
                }
            }
            catch (Exception Ex)
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Splits "PlantID|PasswordCode|ExpirationDate" as written by MakeCardData5577. The card
        /// type is not stored but derived from the password code range. An empty string returns
        /// true with defaults, and any parse failure returns false.
        /// </summary>
        public static bool SplitCardData5577(string Value, out int PlantID, out ulong PasswordCode, out Enum.CardType CardType, out DateTime ExpirationDate)
        {
            bool Result = true;
            PlantID = 0;
            PasswordCode = 0;
            ExpirationDate = DateTime.MinValue;
            CardType = Enum.CardType.Guest;
            try
            {
                if (Value != "")
                {
                    string[] MyFields1 = Value.Split('|');
                    PlantID = Convert.ToInt32(MyFields1[0]);
                    PasswordCode = Convert.ToUInt64(MyFields1[1]);
                    ExpirationDate = BIG.GetDateTimeWelbeRiaFormat(MyFields1[2]);
                    // 1–999000 is Guest, 999001–999800 is Service, 999801–999900 is Maintenance
                    // and 999901–999999 is Assistance. Example: 999850 gives Maintenance. A code
                    // of 0 or above 999999 matches no branch and keeps the Guest default.
                    if (PasswordCode >= 1 && PasswordCode <= 999000)
                    {
                        CardType = Enum.CardType.Guest;
                    }
                    else if (PasswordCode >= 999001 && PasswordCode <= 999800)
                    {
                        CardType = Enum.CardType.Service;
                    }
                    else if (PasswordCode >= 999801 && PasswordCode <= 999900)
                    {
                        CardType = Enum.CardType.Maintenance;
                    }
                    else if (PasswordCode >= 999901 && PasswordCode <= 999999)
                    {
                        CardType = Enum.CardType.Assistance;
                    }
                }
            }
            catch (Exception Ex)
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// The card type is not written because SplitCardData5577 derives it from the code range.
        /// The password code must lie in the range of the wanted type.
        /// </summary>
        public static string MakeCardData5577(int PlantID, ulong PasswordCode, DateTime ExpirationDate)
        {
            try
            {
                // Example: plant 3 and code 999850 give "3|999850|" plus the date, which
                // SplitCardData5577 reads back as Maintenance.
                return PlantID.ToString() + "|" + PasswordCode.ToString() + "|" + BIG.GetDateWelbeRiaFormat(ExpirationDate);
            }
            catch (Exception Ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Tells whether a manufacturer system can use a card kind. RealCard needs one of the
        /// listed systems. Plate needs MultiManifacturer, QRCode needs BIG or AllaRo, Face needs
        /// Dahua and Mail needs Mikrotik. PhoneNumber, GroupCard and User are accepted for every
        /// system.
        /// </summary>
        public static bool ManufacturerSystemsCardKindCompatible(Enum.ManufacturerSystem ManufacturerSystem1, Enum.CardKind CardKind)
        {
            // Starts true so that a card kind with no case, which falls to the empty default
            // branch, counts as compatible.
            bool Result = true;
            if (Result == true)
            {
                switch (CardKind)
                {
                    case Enum.CardKind.RealCard:
                        // Any system missing from this list, for example Modbus or Mikrotik, is
                        // rejected for RealCard.
                        Result = (ManufacturerSystem1 == Enum.ManufacturerSystem.ABB ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.ABB_MAC2 ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.ABB_Millenium ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.ABB_Tacteo ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.Blumotix10 ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.eElectron_Keypad ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.Blumotix5 ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.CISA ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.Dahua ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.DahuaCardReader ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.DormaKabaSaflokSystem6000 ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.eElectron ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.Electrone ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.Gewiss ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.SaltoIS ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.Schneider ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.Siemens ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.Melveto_eElectron ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.Melveto_TalteTiaPlus ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.Wiegand ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.AllaRoKeypad ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.SaltoKS ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.GenericKeypad ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.AllaRoMifare ||
                        ManufacturerSystem1 == Enum.ManufacturerSystem.CalraVia);
                        break;
                    case Enum.CardKind.PhoneNumber:
                        Result = true;
                        break;
                    case Enum.CardKind.Plate:
                        Result =  (ManufacturerSystem1 == Enum.ManufacturerSystem.MultiManifacturer);
                        break;
                    case Enum.CardKind.GroupCard:
                        Result = true;
                        break;
                    case Enum.CardKind.QRCode:
                        Result = (ManufacturerSystem1 == Enum.ManufacturerSystem.BIG || ManufacturerSystem1 == Enum.ManufacturerSystem.AllaRo);
                        break;
                    case Enum.CardKind.Face:
                        Result = (ManufacturerSystem1 == Enum.ManufacturerSystem.Dahua);
                        break;
                    case Enum.CardKind.Mail:
                        Result = (ManufacturerSystem1 == Enum.ManufacturerSystem.Mikrotik);
                        break;
                    case Enum.CardKind.User:
                        Result = true;
                        break;
                    default:
                        break;
                }
            }

            return Result;
        }

        //ritorna true se i sistemi sono compatibili
        public static bool ManufacturerSystemsCompatible(Enum.ManufacturerSystem ManufacturerSystem1, Enum.ManufacturerSystem ManufacturerSystem2)
        {
            // Decides in stages: None on either side is incompatible, Electrone on either side is
            // compatible, identical systems are compatible, and then the static sets are checked.
            // Only if all of those fail and ManufacturerSystem1 is in
            // AccessControlManufacturerNoRangeForCardNumber does the plant's device list decide.
            // The check is not symmetric, because the card-for-keypad clause and the database
            // stage test ManufacturerSystem1 only, so swapping the arguments can change the
            // result.
            bool Result = false;
            if (ManufacturerSystem1 != Enum.ManufacturerSystem.None && ManufacturerSystem2 != Enum.ManufacturerSystem.None)
            {
                // Electrone pairs with every system except None, which the outer test already
                // excluded.
                if (ManufacturerSystem1 == Enum.ManufacturerSystem.Electrone || ManufacturerSystem2 == Enum.ManufacturerSystem.Electrone)
                {
                    Result = true;
                }
                else
                {
                    if (ManufacturerSystem1 == Enum.ManufacturerSystem.None || ManufacturerSystem2 == Enum.ManufacturerSystem.None)
                    {
                        Result = true;
                    }
                    else
                    {
                        if (ManufacturerSystem1 == ManufacturerSystem2)
                        {
                            Result = true;
                        }
                        else
                        {
                            //ManufacturerSystem1 and ManufacturerSystem2 both in CompatibleAccessManufacturerSystem OR
                            //ManufacturerSystem1 and ManufacturerSystem2 both in CompatibleAccessManufacturerSystemMifare OR
                            //ManufacturerSystem1 and ManufacturerSystem2 both in CompatibleAccessManufacturerSystemKeypad OR
                            //ManufacturerSystem1 in CompatibleAccessManufacturerSystemCardForKeypad && ManufacturerSystem2 in CompatibleAccessManufacturerSystemKeypad
                            if ((CompatibleAccessManufacturerSystem.Contains(ManufacturerSystem1) && CompatibleAccessManufacturerSystem.Contains(ManufacturerSystem2)) ||
                                (CompatibleAccessManufacturerSystemMifare.Contains(ManufacturerSystem1) && CompatibleAccessManufacturerSystemMifare.Contains(ManufacturerSystem2)) ||
                                ((CompatibleAccessManufacturerSystemKeypad.Contains(ManufacturerSystem1) && CompatibleAccessManufacturerSystemKeypad.Contains(ManufacturerSystem2))
                                || ((CompatibleAccessManufacturerSystemCardForKeypad.Contains(ManufacturerSystem1) && CompatibleAccessManufacturerSystemKeypad.Contains(ManufacturerSystem2)))
                              ))
                            {
                                Result = true;
                            }
                            else
                            {
                                //ManufacturerSystem1 is between ManufacturerSystemNoRangeForCardNumber
                                if (AccessControlManufacturerNoRangeForCardNumber.Contains(ManufacturerSystem1))
                                {
                                    // Distinct access-control manufacturer systems installed in
                                    // the plant. This database call happens only after every
                                    // static check above has failed.
                                    List<Enum.ManufacturerSystem> MyManufacturerSystems = GetAccessControlManufacturerSystemInPlant();
                                    // remove ManufacturerSystem1 in above list
                                    MyManufacturerSystems = MyManufacturerSystems.Where((manufacturer) => { return manufacturer != ManufacturerSystem1; }).ToList();

                                    // only GenericKeypad case: keep only manufacturers not in CompatibleAccessManufacturerSystemKeypad
                                    if(ManufacturerSystem1 == Enum.ManufacturerSystem.GenericKeypad)
                                    {
                                        // For GenericKeypad, other keypad systems are dropped as
                                        // well, so only the plant's non-keypad systems are judged.
                                        MyManufacturerSystems = MyManufacturerSystems.Where((manufacturer) => { return !CompatibleAccessManufacturerSystemKeypad.Contains(manufacturer); }).ToList();
                                    }

                                    //if inside ManufacturerSystemList only ManufacturerSystem2 else if other manufacturer not in CompatibleAccessManufacturerSystem
                                    if (MyManufacturerSystems.Count == 1 && MyManufacturerSystems[0] == ManufacturerSystem2)
                                    {
                                        // Example: a plant holding only ManufacturerSystem1 and
                                        // ManufacturerSystem2 leaves exactly ManufacturerSystem2
                                        // after the removal. That pair is compatible whatever sets
                                        // ManufacturerSystem2 belongs to.
                                        Result = true;
                                    }
                                    else
                                    {
                                        // Otherwise every remaining system must be in
                                        // CompatibleAccessManufacturerSystem. An empty remaining
                                        // list passes this test and also gives true.
                                        if(MyManufacturerSystems.Where(m => !CompatibleAccessManufacturerSystem.Contains(m)).ToList().Count() == 0)
                                            Result = true;
                                    }
                                }
                            }

                        }
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Picks the card kind a manufacturer system's devices read. Card and keypad systems map to
        /// RealCard, Mikrotik maps to Mail, and AllaRo depends on the device counts passed in.
        /// Systems in the last group, and any system not listed, return Unknown.
        /// </summary>
        public static Enum.CardKind GetCardKindByEnvironment(Enum.ManufacturerSystem manufacturerSystem, int qrScannerCount, int numericKeypadCount)
        {
            Enum.CardKind cardkind = Enum.CardKind.Unknown;
            switch (manufacturerSystem)
            {
                case Enum.ManufacturerSystem.Melveto_eElectron:
                case Enum.ManufacturerSystem.Melveto_TalteTiaPlus:
                case Enum.ManufacturerSystem.Schneider:
                case Enum.ManufacturerSystem.Siemens:
                case Enum.ManufacturerSystem.eElectron:
                case Enum.ManufacturerSystem.Gewiss:
                case Enum.ManufacturerSystem.ABB_MAC2:
                case Enum.ManufacturerSystem.Blumotix5:
                case Enum.ManufacturerSystem.DormaKabaSaflokSystem6000:
                case Enum.ManufacturerSystem.ABB:
                case Enum.ManufacturerSystem.Blumotix10:
                case Enum.ManufacturerSystem.SaltoIS:
                case Enum.ManufacturerSystem.Wiegand:
                case Enum.ManufacturerSystem.ABB_Millenium:
                case Enum.ManufacturerSystem.ABB_Tacteo:
                case Enum.ManufacturerSystem.Dahua:
                case Enum.ManufacturerSystem.DahuaCardReader:
                case Enum.ManufacturerSystem.AllaRoKeypad:
                case Enum.ManufacturerSystem.GenericKeypad:
                case Enum.ManufacturerSystem.eElectron_Keypad:
                case Enum.ManufacturerSystem.CalraVia:
                case Enum.ManufacturerSystem.AllaRoMifare:
                    cardkind = Enum.CardKind.RealCard;
                    break;
                case Enum.ManufacturerSystem.AllaRo:
                    // With both a QR scanner and a keypad, or with neither, AllaRo falls back to
                    // RealCard. Only when exactly one kind of device is present does it switch to
                    // QRCode or VirtualKeypadCode. Negative counts can leave the result Unknown.
                    if ((qrScannerCount > 0 && numericKeypadCount > 0) || (qrScannerCount == 0 && numericKeypadCount == 0))
                    {
                        cardkind = Enum.CardKind.RealCard;
                    }
                    else if (qrScannerCount > 0)
                    {
                        // Example: a QR scanner count of 2 with a keypad count of 0 gives QRCode.
                        // A count of 2 with 1 keypad was already caught above as RealCard.
                        cardkind = Enum.CardKind.QRCode;
                    }
                    else if (numericKeypadCount > 0)
                    {
                        cardkind = Enum.CardKind.VirtualKeypadCode;
                    }
                    break;
                case Enum.ManufacturerSystem.Mikrotik:
                    cardkind = Enum.CardKind.Mail;
                    break;
                case Enum.ManufacturerSystem.Electrone:
                case Enum.ManufacturerSystem.Modbus:
                case Enum.ManufacturerSystem.MBus:
                case Enum.ManufacturerSystem.BlueWave:
                case Enum.ManufacturerSystem.Intesis:
                case Enum.ManufacturerSystem.Espa:
                case Enum.ManufacturerSystem.Axis:
                case Enum.ManufacturerSystem.LoRa:
                case Enum.ManufacturerSystem.BACNET:
                case Enum.ManufacturerSystem.Beckhoff:
                case Enum.ManufacturerSystem.CISA:
                case Enum.ManufacturerSystem.MQTT:
                case Enum.ManufacturerSystem.API:
                case Enum.ManufacturerSystem.BIG:
                case Enum.ManufacturerSystem.SaltoKS:
                case Enum.ManufacturerSystem.eElectron_Mifare:
                case Enum.ManufacturerSystem.TecnoAlarm:
                case Enum.ManufacturerSystem.Lutron:
                case Enum.ManufacturerSystem.Sinapsi:
                case Enum.ManufacturerSystem.Melveto_ByMe:
                    // These cases only keep Unknown. Because the switch has no default, an
                    // unlisted system also returns Unknown.
                    break;
            }
            return cardkind;
        }

        //Ritorna la lista di tutti i manufacturerSystem presenti in tabella piante
        public static List<Enum.ManufacturerSystem> GetAccessControlManufacturerSystemInPlant()
        {
            // Exceptions below are swallowed, so the list comes back as far as it was filled. It
            // is empty when the connection or the query fails.
            List<Enum.ManufacturerSystem> ManufacturerSystems = new List<Enum.ManufacturerSystem>();

            System.Data.SqlClient.SqlConnection Connection;
            Connection = new System.Data.SqlClient.SqlConnection();

            // The DBConnectionString registry value is passed through
            // ConnectionString.GetConnectionStringForDotNet2 before use.
            Connection.ConnectionString = ConnectionString.GetConnectionStringForDotNet2(Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "DBConnectionString", "", false));

            System.Data.SqlClient.SqlCommand MyCommand;
            MyCommand = new System.Data.SqlClient.SqlCommand();
            MyCommand.Connection = Connection;
            MyCommand.CommandType = System.Data.CommandType.Text;

            System.Data.SqlClient.SqlDataReader MyDataReader = null;

            try
            {
                Connection.Open();

                // The IN list holds the integer values of AccessControlDeviceFamily. DISTINCT
                // returns each system once, which the Count == 1 test in
                // ManufacturerSystemsCompatible relies on. An empty AccessControlDeviceFamily
                // would produce "IN ()", which SQL Server rejects, ending in the catch with an
                // empty list.
                MyCommand.CommandText = @"SELECT DISTINCT KNOWN_DEVICES.MANUFACTURER_SYSTEM 
                                        FROM KNOWN_DEVICES
                                        INNER JOIN DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID
                                        WHERE KNOWN_DEVICES.DEVICE_FAMILY IN (" + string.Join(",", AccessControlDeviceFamily.Select((df) => { return (int)df; })) + ")";

                MyDataReader = MyCommand.ExecuteReader();
                if (MyDataReader.HasRows)
                {
                    while (MyDataReader.Read())
                    {
                        // The integer is cast to the enum with no range check. A NULL column makes
                        // Convert.ToInt32 throw, leaving only the rows read before it.
                        ManufacturerSystems.Add(((Enum.ManufacturerSystem)Convert.ToInt32(MyDataReader["MANUFACTURER_SYSTEM"])));
                    }
                }
            }
            catch (Exception Ex)
            {
            }
            finally
            {
                // The reader is null if the failure came before ExecuteReader returned. The
                // connection is closed only when its state shows it got past Closed.
                if (MyDataReader != null)
                {
                    MyDataReader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ManufacturerSystems;

        }

        public static string GetHexStringForPlantCode(int PlantCode, Enum.ManufacturerSystem ManufacturerSystem)
        {
            // Delegates to the three-argument overload, passing an empty string as the third
            // argument.
            return GetHexStringForPlantCode(PlantCode, ManufacturerSystem, "");
        }
    }
}

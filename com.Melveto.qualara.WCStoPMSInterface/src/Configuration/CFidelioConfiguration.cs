/*
 * Exposes the "fidelioConfiguration" section as typed values through a single instance created
 * when the class is first used. It covers message framing settings such as the separator, ID
 * lengths and minimum field length, the communication timing and heartbeat values, and the raw
 * manager elements and keyed collections. Framing settings are looked up by the key constants of
 * the Settings class at the end of the file, and the numeric ones are stored as text and parsed on
 * every read. The nested constants and enums give the codes for field types, commands, fields,
 * answer statuses, directions and key types, and getTrack2Data pads a tag code to a fixed width.
 */
using System;
using System.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using System.Reflection;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library.Micros;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration
{
    internal class CFidelioConfiguration
    {

        #region Static Attributes
        /// <summary>
        /// Assigned only by the private constructor. It stays null if the section is missing or of
        /// another type, and every property below then throws NullReferenceException.
        /// </summary>
        static CFidelioSection s_section;

        /// <summary>
        /// The static initializer builds the only instance, so the section is loaded once per
        /// process.
        /// </summary>
        private static CFidelioConfiguration s_instance = new CFidelioConfiguration();

        #endregion

        #region Constructors

        private CFidelioConfiguration()
        {
            s_section = System.Configuration.ConfigurationManager.GetSection("fidelioConfiguration") as CFidelioSection;
        }
        #endregion

        #region Singleton Properties

        public static CFidelioConfiguration Instance
        {
            get
            {
                return s_instance;
            }
        }

        #endregion

        #region Properties

        internal string InterfaceFamily
        {
            get
            {
                return s_section.InterfaceFamily;
            }
        }
        internal string VendorSystemVersion
        {
            get
            {
                // Reads the version of the assembly that contains this code, not that of the
                // caller or the entry assembly.
                Version version = Assembly.GetExecutingAssembly().GetName().Version;

                return version.Major.ToString() + "." + version.Minor.ToString();
            }
        }

        internal string CultureInfo
        {
            get { return s_section.CultureInfo; }
        }

        internal string CommandFieldsSeparator
        {
            // Here Settings resolves to the Settings constants class at the bottom of this file,
            // so the lookup key is "FieldsSeparator".
            get { return s_section.CommandManager.Settings[Settings.FieldsSeparator].Value; }
        }

        internal int CommandIDLength
        {
            get
            {
                // Setting values are strings. int.Parse throws FormatException for text that is
                // not an integer and OverflowException outside the int range, and it does so on
                // every read because nothing is cached.
                return int.Parse(s_section.CommandManager.Settings[Settings.CommandIDLength].Value);
            }
        }

        internal int FieldIDLength
        {
            get
            {
                return int.Parse(s_section.FieldManager.Settings[Settings.FieldIDLength].Value);
            }
        }

        internal int FieldMinimumLength
        {
            get
            {
                // Parsed the same way as the ID lengths; a value such as "3" yields 3 each time
                // the property is read.
                return int.Parse(s_section.FieldManager.Settings[Settings.MinimumLength].Value);
            }
        }

        internal string SuiteInfoRoomSeparatorChar
        {
            get
            {
                // Returned as the raw setting text; nothing checks that it is a single character.
                return s_section.FieldManager.Settings[Settings.SuiteInfoRoomSeparatorChar].Value;
            }
        }

        /// <summary>
        /// Unlike the framing values above, the timing values come from typed properties of the
        /// communication manager element and are returned without parsing.
        /// </summary>
        internal int HeartBeatThreadTimeoutMilliSeconds
        {
            get
            {
                return s_section.CommunicationManager.HeartBeatThreadTimeoutMilliSeconds;
            }
        }

        internal int PingHeartbeatCount
        {
            get
            {
                return s_section.CommunicationManager.PingHeartbeatCount;
            }
        }

        internal int CheckIntegrityHeartbeatCount
        {
            get
            {
                return s_section.CommunicationManager.CheckIntegrityHeartbeatCount;
            }
        }

        internal int WaitingForReconnectionMilliseconds
        {
            get
            {
                return s_section.CommunicationManager.WaitingForReconnectionMilliseconds;
            }
        }
        internal int MinimumSendingWaitingMilliSeconds
        {
            get
            {
                return s_section.CommunicationManager.MinimumSendingWaitingMilliSeconds;
            }
        }
        internal int MinimumWaitingBetweenTwoKeyRequestMilliseconds
        {
            get { return s_section.CommunicationManager.MinimumWaitingBetweenTwoKeyRequestMilliseconds; }
        }

        internal int MinimumDistanceBetweeenTwoPingsMilliseconds
        {
            get { return s_section.CommunicationManager.MinimumDistanceBetweeenTwoPingsMilliseconds; }
        }

       

        /// <summary>
        /// These three expose the whole manager elements, for callers that need entries beyond the
        /// shortcut properties above.
        /// </summary>
        internal CFidelioCommunicationManagerElement CommunicationManagerElement
        {
            get { return s_section.CommunicationManager; }
        }

        internal CFidelioCommandManagerElement CommandManagerElement
        {
            get { return s_section.CommandManager; }
        }

        internal CFieldManagerElement FieldManagerElement
        {
            get { return s_section.FieldManager; }
        }

        /// <summary>
        /// Both collections hold key/value entries whose value is a string, as declared by
        /// CBaseARCElement&lt;string&gt;.
        /// </summary>
        internal CBaseARCElementsCollection<CBaseARCElement<string>> AnswerStatusesColl
        {
            get { return s_section.AnswerStatuses; }
        }

        internal CBaseARCElementsCollection<CBaseARCElement<string>> KeyTypesColl
        {
            get { return s_section.KeyTypes; }
        }
        /// <summary>
        /// Left-pads tagCode with zeros and keeps the rightmost 16 characters. For "A1B2" the
        /// concatenation is 20 characters long, and Substring(4) returns "000000000000A1B2". A
        /// 16-character code comes back unchanged, a longer one loses its leading characters, and a
        /// null tagCode concatenates as empty and yields sixteen zeros.
        /// </summary>
        internal static string getTrack2Data(string tagCode)
        {
            string s = "0000000000000000" + tagCode;
            return s.Substring(s.Length - 16);
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// Names of field value types, as string constants.
        /// </summary>
        internal class FieldTypes
        {
            internal const string AlphaNumeric = "AlphaNumeric";
            internal const string ASCIICharSet = "ASCIICharSet";
            internal const string BooleanNoData = "BooleanNoData";
            internal const string Characters = "Characters";
            internal const string Date = "Date";
            internal const string DepartureTime = "DepartureTime";
            internal const string Numeric = "Numeric";
            internal const string Time = "Time";
        }

        /// <summary>
        /// The string values, not the member names, are the command codes. For example,
        /// GuestCheckIn is "GCheckIn", so renaming a member changes nothing, while changing a value
        /// changes the code.
        /// </summary>
        internal class Commands
        {
            internal const string DatabaseResyncEnd = "DBResyncEnd";
            internal const string DatabaseResyncRequest = "DBResyncReq";
            internal const string DatabaseResyncStart = "DBResyncStart";
            internal const string GuestCheckIn = "GCheckIn";
            internal const string GuestCheckOut = "GCheckOut";
            internal const string GuestInfoChange = "GInfoChange";
            internal const string KeyAnswer = "KeyAnswer";
            internal const string KeyDataChange = "KeyDataChange";
            internal const string KeyDelete = "KeyDelete";
            internal const string KeyRead = "KeyRead";
            internal const string KeyRequest = "KeyRequest";
            internal const string LinkAlive = "LinkAlive";
            internal const string LinkEnd = "LinkEnd";
            internal const string LinkDescription = "LinkDesc";
            internal const string LinkRecord = "LinkRecord";
            internal const string LinkStart = "LinkStart";
            internal const string RoomEquipmentStatus = "RoomEStatus";
        }

        /// <summary>
        /// As with Commands, the value is the code: Track2Data carries "Trak2Data" and
        /// MessageLightStatus carries "MessagLightStatus".
        /// </summary>
        internal class Fields
        {
            internal const string ReservationNumber = "ResNumber";
            internal const string RoomNumber = "RoomNumber";
            internal const string OldRoomNumber = "OldRoomNumber";
            internal const string ShareFlag = "ShareFlag";
            internal const string SwapFlag = "SwapFlag";
            internal const string GuestFirstName = "GFirstName";
            internal const string GuestName = "GName";
            internal const string GuestTitle = "GTitle";
            internal const string Date = "Date";
            internal const string GuestArrivalDate = "GArrivalDate";
            internal const string GuestDepartureDate = "GDepartureDate";
            internal const string Time = "Time";
            internal const string DepartureTime = "DepartureTime";
            internal const string WorkstationID = "WorkstationID";
            internal const string Track2Data = "Trak2Data";
            internal const string KeyCoder = "KeyCoder";
            internal const string KeyType = "KeyType";
            internal const string KeyOptions = "KeyOptions";
            internal const string SuiteInfo = "SuiteInfo";
            internal const string OldSuiteInfo = "OldSuiteInfo";
            internal const string AnswerStatus = "AnswerStatus";
            internal const string ClearText = "ClearText";
            internal const string InterfaceFamily = "InterfaceFamily";
            internal const string VendorSystemVersion = "VendorSystemVersion";
            internal const string RequestType = "RequestType";
            internal const string FieldList = "FieldList";
            internal const string RecordIndicator = "RecordIndicator";
            internal const string DoNotDisturb = "DoNotDisturb";
            internal const string MessageLightStatus = "MessagLightStatus";
            internal const string RoomStatus = "RoomStatus";
        }

        
        /// <summary>
        /// Explicit numbers tie each status to a fixed integer, so an int cast to AnswerStatus
        /// keeps its meaning even if members are reordered; 7 is CommandOK.
        /// </summary>
        internal enum AnswerStatus
        {
            EncoderBusy = 1,
            KeyDeleted = 2,
            GuestNotAllowed = 3,
            InvalidAccount = 4,
            NightAudit = 5,
            GuestNotFound = 6,
            CommandOK = 7,
            Retry = 8,
            UnprocessableRequest = 9,
        }

        /// <summary>
        /// Fixed values 0 to 2, with Both as 2.
        /// </summary>
        internal enum Directions
        {
            In = 0,
            Out = 1,
            Both = 2,
        }

        /// <summary>
        /// Fixed values 1 to 3, starting at New = 1, so 0 is not a defined key type.
        /// </summary>
        internal enum KeyTypes
        {
            New = 1,
            Duplicate = 2,
            OneShot = 3,
        }

        #endregion

    }

    /// <summary>
    /// Key names for the settings collections. CommandIDLength and FieldsSeparator are read from
    /// CommandManager.Settings, and FieldIDLength, MinimumLength and SuiteInfoRoomSeparatorChar
    /// from FieldManager.Settings. The remaining keys are not read in this class.
    /// </summary>
    public class Settings
    {
        public const string CommandIDLength = "CommandIDLength";
        public const string FieldsSeparator = "FieldsSeparator";
        public const string FieldIDLength = "FieldIDLength";
        public const string MinimumLength = "MinimumLength";
        public const string SuiteInfoRoomSeparatorChar = "SuiteInfoRoomSeparatorChar";
        public const string FileArchivedExpirationMillisecondsLong = "FileArchivedExpirationMillisecondsLong";
        public const string FileWatcherFilter = "FileWatcherFilter";
        public const string ArchivingSubDirectory = "ArchivingSubDirectory";
        public const string SleepBetweenConnectionCheckMilliseconds = "SleepBetweenConnectionCheckMilliseconds";
        public const string MaximumRetriesToMoveFile = "MaximumRetriesToMoveFile";
        public const string DelayBetweenRetriesToMoveFileMilliseconds = "DelayBetweenRetriesToMoveFileMilliseconds";
    }
}

/*
 * Keeps one shared connection object to the warehouse-side system and reads PMS-related settings
 * from its parameter store. Connect builds that object, which reports database errors through out
 * values kept for the DBConnectionErrorCode and DBConnectionErrorMessage properties. It then loads
 * card programmer settings, initializes the server and starts communications, each step running
 * only if the one before succeeded. Receiver, IsConnected, HasCardProgrammers and several helpers
 * read the static receiver, so they need a successful Connect and fail with NullReferenceException
 * after Disconnect. The other methods each run a CWCSGetParameterCommand for one named parameter,
 * with a default, and turn its text into XML-derived collections, times or numbers.
 */
using System;
using System.Collections.Generic;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using Melveto.Classes;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection
{
    internal class WCSConnectionManager
    {
        /// <summary>
        /// Numeric result codes kept as constants: 1000–1011 are named for invalid input values and
        /// 1100–1102 for lookups that found nothing.
        /// </summary>
        internal const int INVALID_ROOM_NUMBER = 1000;
        internal const int INVALID_RESERVATION_CODE = 1001;
        internal const int INVALID_CUSTOMER_CODE = 1002;
        internal const int INVALID_CUSTOMER_DATA = 1003;
        internal const int INVALID_COMMON_ACCESS_CODE = 1006;
        internal const int INVALID_EXPIRATION_DATE = 1007;
        internal const int INVALID_RESERVATION_CODE_MORE_THAN_ONE = 1008;
        internal const int INVALID_CUSTOMER_DBID = 1009;
        internal const int INVALID_CARD_DATA = 1010;
        internal const int INVALID_ENVIRONMENT_DBID = 1011;
        internal const int CUSTOMER_SURNAME_FIRSTNAME_CITY_NOT_FOUND = 1100;
        internal const int RESERVATION_NOT_FOUD = 1101;
        internal const int ENVIRONMENTS_NOT_FOUND = 1102;

        internal const string DBCONNECTIONSTRING_REGISTRY_KEY_NAME_STR = "DBConnectionString";
        internal const string LOGFULLPATH_REGISTRY_KEY_NAME_STR = "LogFullPath";
        /// <summary>
        /// Names of parameters read through CWCSGetParameterCommand; each method pairs one of these
        /// names with its own default value.
        /// </summary>
        private const string DEFAULT_ARRIVAL_TIME = "DefaultArrivalTime";
        private const string DEFAULT_DEPARTURE_TIME = "DefaultDepartureTime";
        private const string PMS_SELECTEDPMS_PARAMETER_NAME_STR = "PMS_SelectedPMS";
        private const string PMS_FIDELIO_IP_PARAMETER_NAME_STR = "PMS_IP";
        private const string PMS_FIDELIO_PORT_PARAMETER_NAME_STR = "PMS_PORT";
        private const string PMS_HOTEL2000_PATH_PARAMETER_NAME_STR = "PMS_PATH_HOTEL2000";
        private const string PMS_HOTEL2000_FIRST_FILE_PARAMETER_NAME_STR = "PMS_FILECARD_HOTEL2000";
        private const string PMS_HOTEL2000_SECOND_FILE_PARAMETER_NAME_STR = "PMS_Second_File";
        private const string PMS_HOTEL2000_THIRD_FILE_PARAMETER_NAME_STR = "PMS_FILECOM_HOTEL2000";
        private const string PMS_LEONARDO_PATH_PARAMETER_NAME_STR = "PMS_PATH_LEONARDO";
        private const string PMS_LEONARDO_FILE_RESERVATION_INFO_NAME_STR = "PMS_FILE_LEONARDO_PRENOTAZIONI";
        private const string PMS_LEONARDO_FILE_CHECKIN_INFO_NAME_STR = "PMS_FILE_LEONARDO_CHECKIN";
        private const string PMS_NUCONGA_PATH_PARAMETER_NAME_STR = "PMS_PATH_NUCONGA";
        private const string PMS_NUCONGA_FILE_INFOBA_NAME_STR = "PMS_FILE_NUCONGA_INFOBA";
        private const string PMS_NUCONGA_FILE_RESULTBA_NAME_STR = "PMS_FILE_NUCONGA_RESULTBA";
        private const string PMS_FALCONGATEWAYCONNECTIONSETTINGS_PARAMETER_NAME_STR = "PMS_FalconGatewayConnectionSettings";
        private const string PMS_CARDPROGRAMMERGATEWAYCONNECTIONSETTINGS_PARAMETER_NAME_STR = "PMS_CardProgrammerGatewayConnectionSettings";
        private const string PMS_COMMONACCESSES_PARAMENTER_NAME_STR = "PMS_CommonAccesses";
        /// <summary>
        /// A selected-PMS value of "0", matched case-insensitively, means no PMS is configured;
        /// GetPMSIdentifier treats it as fatal.
        /// </summary>
        private const string PMS_SELECTEDPMS_PARAMETER_VALUE_NOPMS_IDENTIFIER_STR = "0";

        /// <summary>
        /// Filled by the out parameters of the PMSInterface constructor in Connect; 0 means the
        /// database connection worked.
        /// </summary>
        private int dbConnectionErrorCode;
        private string dbConnectionErrorMessage = String.Empty;

        /// <summary>
        /// Private, so zInstance is the only instance.
        /// </summary>
        private WCSConnectionManager() {}
        /// <summary>
        /// Null until Connect runs and again after Disconnect.
        /// </summary>
        public global::Melveto.Classes.PMSInterface Receiver
        {
            get { return receiver; }
        }
        public int DBConnectionErrorCode
        {
            get { return dbConnectionErrorCode; }
        }
        public string DBConnectionErrorMessage
        {
            get { return dbConnectionErrorMessage; }
        }
        public static WCSConnectionManager Instance
        {
            get { return zInstance; }
        }

        /// <summary>
        /// Returns true only when every stage has succeeded or was already satisfied, and false
        /// after logging the first stage that failed. A database error is not returned as false but
        /// thrown, so callers must handle both outcomes.
        /// </summary>
        internal bool Connect()
        {
            CApplicationConfiguration lAppConf = CApplicationConfiguration.Instance;

            // Builds a new receiver on every call, and the out arguments overwrite the stored
            // error code and message each time.
            receiver = new PMSInterface(out dbConnectionErrorCode, out dbConnectionErrorMessage);
            bool ret = false;

            if (dbConnectionErrorCode == 0)
            {
                // Set before logging and communications start, so later traffic uses the 750 ms
                // delay.
                receiver.TelegramDelayMs = 750;
                receiver.StartLogging();

                // Configuration by DataBase Parameters
                bool lCardProgrammers = false;
                bool BigServerConfiguration = false;
                bool lCommunicationStartOK = false;

                // Settings are loaded only when the new receiver reports zero card programmers; a
                // nonzero count counts as already loaded.
                if (!HasCardProgrammers)
                {
                    lCardProgrammers = receiver.LoadCardProgrammerGatewaySettings();
                }

                // Gates the chain. For example, if the settings load returns false, only the error
                // below is logged and the method returns false without calling InitBIGServer3 or
                // StartCommunications.
                if (HasCardProgrammers || lCardProgrammers)
                {
                    CEventLogger.Instance.Debug("Card Programmer Gateway Settings Loaded");
                    // While the bus is already connected, both the server initialization and the
                    // communications start are skipped, and the IsConnected checks below count as
                    // success.
                    if (!IsConnected)
                    {
                        BigServerConfiguration = receiver.InitBIGServer3();
                    }

                    if (IsConnected || BigServerConfiguration)
                    {
                        CEventLogger.Instance.Debug("Falcon Gatway Settings Loaded");
                        if (!IsConnected)
                        {
                            lCommunicationStartOK = receiver.StartCommunications();
                        }

                        if (IsConnected || lCommunicationStartOK)
                        {
                            CEventLogger.Instance.Debug("Communications Started");
                            ret = true;
                        }
                        else
                        {
                            CEventLogger.Instance.Error("Unable To Start Communications");
                        }
                    }
                    else
                    {
                        CEventLogger.Instance.Error("Unable To Load Falcon Gateway Settings");
                    }
                }
                else
                {
                    CEventLogger.Instance.Error("Unable To Load Card Programmer Gateway Settings");
                }

                lAppConf = CApplicationConfiguration.Instance;
            }
            else
            {
                // The error is logged with both code and text before the exception is thrown with
                // the message alone.
                CEventLogger.Instance.Error("Unable To Connect TO WCS DB; Error Code:" + dbConnectionErrorCode.ToString() + " Description: " + dbConnectionErrorMessage);
                throw new CannotConnectToServerWCSException(dbConnectionErrorMessage);
            }

            return ret;
            
        }

        /// <summary>
        /// Closes and drops the shared receiver; later calls do nothing while it stays null.
        /// </summary>
        internal void Disconnect()
        {
            if (receiver != null)
            {
                receiver.Close();
                receiver = null;
            }
        }

        /// <summary>
        /// Reads through Receiver, so it throws NullReferenceException before Connect or after
        /// Disconnect.
        /// </summary>
        internal bool IsConnected
        {
            get { return Receiver.KonnexBusConnected; }
        }

        internal bool HasCardProgrammers
        {
            get { return (Receiver.CardProgrammersCount != 0); }
        }

        /// <summary>
        /// Maps each CommonAccess Code attribute to its Default flag. A missing or failed
        /// parameter, or blank text, gives an empty dictionary. Malformed XML throws from LoadXml,
        /// and a repeated Code throws ArgumentException from Add. Neither of these is caught.
        /// </summary>
        internal Dictionary<string, bool> GetPMSCommonAccessesBehaviorColl()
        {
            Dictionary<string, bool> lPMSCommonAccessesBehaviorColl = new Dictionary<string, bool>();

            //Get common accesses from the xml parameter
            CWCSGetParameterCommand lCWCSGetParameterCommand = new CWCSGetParameterCommand(PMS_COMMONACCESSES_PARAMENTER_NAME_STR, "");
            if (lCWCSGetParameterCommand.execute())
            {
                string collXml = lCWCSGetParameterCommand.Value;
                if (collXml.Trim() != "")
                {
                    // Load xml
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.LoadXml(collXml);
                    System.Xml.XPath.XPathNavigator xnav = xmlDoc.CreateNavigator();
                    // Iterate on collection of CommonAccess
                    System.Xml.XPath.XPathNodeIterator xit = xnav.Select("//CommonAccess[@*]");
                    while (xit.MoveNext())
                    {
                        string lNRoom = xit.Current.GetAttribute("RoomNumber", "");
                        string lCode = xit.Current.GetAttribute("Code", "");
                        string lDefault = xit.Current.GetAttribute("Default", "");
                        try
                        {
                            // Boolean.Parse accepts "true" or "false" in any letter case, with
                            // surrounding whitespace. A missing attribute comes back as an empty
                            // string, which throws FormatException and so stores false.
                            lPMSCommonAccessesBehaviorColl.Add(lCode, Boolean.Parse(lDefault));
                        }
                        catch (FormatException)
                        {
                            lPMSCommonAccessesBehaviorColl.Add(lCode, false);
                        }
                    }
                }
            }

            return lPMSCommonAccessesBehaviorColl;
        }

        /// <summary>
        /// Same source as GetPMSCommonAccessesBehaviorColl, but each value also carries the room
        /// number and an environment type looked up on the receiver, so Connect must have run. An
        /// entry whose Default does not parse is left out here instead of being stored as false.
        /// </summary>
        internal Dictionary<string, PMSCommonArea> GetPMSCommonAccessesBehaviorCollCommonArea ()
        {
            Dictionary<string, PMSCommonArea> lPMSCommonAccessesBehaviorColl = new Dictionary<string, PMSCommonArea>();

            //Get common accesses from the xml parameter
            CWCSGetParameterCommand lCWCSGetParameterCommand = new CWCSGetParameterCommand(PMS_COMMONACCESSES_PARAMENTER_NAME_STR, "");
            if (lCWCSGetParameterCommand.execute())
            {
                string collXml = lCWCSGetParameterCommand.Value;
                if (collXml.Trim() != "")
                {
                    // Load xml
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.LoadXml(collXml);
                    System.Xml.XPath.XPathNavigator xnav = xmlDoc.CreateNavigator();
                    // Iterate on collection of CommonAccess
                    System.Xml.XPath.XPathNodeIterator xit = xnav.Select("//CommonAccess[@*]");
                    while (xit.MoveNext())
                    {
                        string lNRoom = xit.Current.GetAttribute("RoomNumber", "");
                        string lCode = xit.Current.GetAttribute("Code", "");
                        string lDefault = xit.Current.GetAttribute("Default", "");

                        try
                        {
                            // Initializers run in order, so a bad Default throws before
                            // GetEnvironmentTypeByNRomm is called for that room.
                            lPMSCommonAccessesBehaviorColl.Add(
                                lCode,
                                new PMSCommonArea()
                                {
                                    NRoom = lNRoom,
                                    SelectedByDefault = Boolean.Parse(lDefault),
                                    TypeEnvironment = receiver.GetEnvironmentTypeByNRomm(lNRoom)
                                }
                                );
                        }
                        catch (FormatException)
                        {
                        }
                    }
                }
            }

            return lPMSCommonAccessesBehaviorColl;
        }

        /// <summary>
        /// Turns PMS codes back into WCS room numbers. It inverts the RoomNumber-to-Code map and
        /// looks up each input in list order, dropping unknown codes. For example, with
        /// RoomNumber="R1" Code="A", the input ["A","B"] returns ["R1"]. Repeated inputs give
        /// repeated outputs.
        /// </summary>
        internal List<String> GetCommonAccessAsKnownInWcsColl(
            List<String> commonAccessAsKnownInPMSColl)
        {
            List<String> lcommnoAccessAsKnownInWcsColl = new List<String>();

            // Get translation dictionary translating common accesses in pms to common access in wcs
            Dictionary<string, string> lCommonAccessAsKnownInPmsCollInverse = GetWCSToPMSCommonAccessesColl();
            Dictionary<string, string> lCommonAccessAsKnownInWcsCollInverse = new Dictionary<string,string>();


            foreach (KeyValuePair<string,string> kvp in lCommonAccessAsKnownInPmsCollInverse)
            {
                // Two room numbers sharing one Code make this Add throw ArgumentException.
                lCommonAccessAsKnownInWcsCollInverse.Add(kvp.Value, kvp.Key);
            }

            foreach(string pCommonAccess in commonAccessAsKnownInPMSColl)
            {
                if (lCommonAccessAsKnownInWcsCollInverse.ContainsKey(pCommonAccess))
                {
                    lcommnoAccessAsKnownInWcsColl.Add(
                        lCommonAccessAsKnownInWcsCollInverse[pCommonAccess]);
                }
            }

            return lcommnoAccessAsKnownInWcsColl;
        }

        /// <summary>
        /// Runs one CWCSGetRoomNumberCommand per entry and keeps input order. Entries whose command
        /// fails are dropped, so the result can be shorter than the input.
        /// </summary>
        internal List<string> TranslateCommonAccessAsKnownInWCS(List<string> commonAccessColl)
        {
            List<string> lRetColl = new List<string>();

            foreach (string lCommonAccessAsKnowInWCS in commonAccessColl)
            {
                CWCSGetRoomNumberCommand lGetRoomNumber = new CWCSGetRoomNumberCommand(lCommonAccessAsKnowInWCS);
                if (lGetRoomNumber.execute())
                {
                    lRetColl.Add(lGetRoomNumber.RoomNumber);
                }
            }

            return lRetColl;
        }

        /// <summary>
        /// Keys are RoomNumber attributes and values are Code attributes. A missing attribute
        /// becomes an empty string, and a repeated room number throws ArgumentException from Add.
        /// </summary>
        internal Dictionary<string, string> GetWCSToPMSCommonAccessesColl()
        {
            Dictionary<string, string> lWCSToPMSCommonAccessesColl = new Dictionary<string, string>();

            //Get common accesses from the xml parameter
            CWCSGetParameterCommand lCWCSGetParameterCommand = new CWCSGetParameterCommand(PMS_COMMONACCESSES_PARAMENTER_NAME_STR, string.Empty);
            if (lCWCSGetParameterCommand.execute())
            {
                string collXml = lCWCSGetParameterCommand.Value;
                if (!collXml.Trim().Equals(string.Empty))
                {
                    // Load xml
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.LoadXml(collXml);
                    System.Xml.XPath.XPathNavigator xnav = xmlDoc.CreateNavigator();
                    // Iterate on collection of CommonAccess
                    System.Xml.XPath.XPathNodeIterator xit = xnav.Select("//CommonAccess[@*]");
                    while (xit.MoveNext())
                    {
                        string lCode = xit.Current.GetAttribute("Code", string.Empty);
                        string lNRoom = xit.Current.GetAttribute("RoomNumber", string.Empty);

                        lWCSToPMSCommonAccessesColl.Add(lNRoom, lCode);
                    }
                }
            }

            return lWCSToPMSCommonAccessesColl;
        }

        /// <summary>
        /// Returns the Code attribute of every Gateway element that has attributes, in document
        /// order, with duplicates kept; a missing or blank parameter gives an empty list.
        /// </summary>
        internal List<string> GetPMSCardProgrammersColl()
        {
            List<string> lWCSToPMSCommonAccessesColl = new List<string>();

            //Get card programmer gateways from the xml parameter
            CWCSGetParameterCommand lCWCSGetParameterCommand = new CWCSGetParameterCommand(PMS_CARDPROGRAMMERGATEWAYCONNECTIONSETTINGS_PARAMETER_NAME_STR, string.Empty);
            if (lCWCSGetParameterCommand.execute())
            {
                string collXml = lCWCSGetParameterCommand.Value;
                if (!collXml.Trim().Equals(string.Empty))
                {
                    // Load xml
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.LoadXml(collXml);
                    System.Xml.XPath.XPathNavigator xnav = xmlDoc.CreateNavigator();
                    // Iterate on collection of Gateway
                    System.Xml.XPath.XPathNodeIterator xit = xnav.Select("//Gateway[@*]");
                    while (xit.MoveNext())
                    {
                        string lCode = xit.Current.GetAttribute("Code", string.Empty);

                        lWCSToPMSCommonAccessesColl.Add(lCode);
                    }
                }
            }

            return lWCSToPMSCommonAccessesColl;
        }

        /// <summary>
        /// Falls back to 9:30. Any exception, from the command or from TimeSpan.Parse, leaves the
        /// fallback in place. For example, "9:30" parses to 9 hours 30 minutes, and only a
        /// successful parse is logged.
        /// </summary>
        internal TimeSpan GetDefaultDepartureTime()
        {
            TimeSpan retResult = new TimeSpan(9, 30, 0);

            try
            {
                CWCSGetParameterCommand lWcsCommand = new CWCSGetParameterCommand(DEFAULT_DEPARTURE_TIME, "9:30");
                lWcsCommand.execute();
                retResult = TimeSpan.Parse(lWcsCommand.Value);

                CEventLogger.Instance.Info(" DefaultDepartureTime = " + retResult.ToString());
            }
            catch (Exception)
            { }

            return retResult;
        }

        /// <summary>
        /// Same pattern as GetDefaultDepartureTime with an 11:00 fallback, but without logging.
        /// </summary>
        internal TimeSpan GetDefaultArrivalTime()
        {
            TimeSpan retResult = new TimeSpan(11, 0, 0);

            try
            {
                CWCSGetParameterCommand lWcsCommand = new CWCSGetParameterCommand(DEFAULT_ARRIVAL_TIME, "11:00");
                lWcsCommand.execute();
                retResult = TimeSpan.Parse(lWcsCommand.Value);
            }
            catch (Exception)
            { }

            return retResult;
        }

        /// <summary>
        /// Finds the configured PMS item whose Identifier equals the numeric parameter value,
        /// taking the first match. For example, the value "3" selects the element with Identifier
        /// 3. It returns null when no element matches.
        /// </summary>
        internal PMSItemsARCElement GetPMSIdentifier()
        {
            PMSItemsARCElement retResult = null;

            // Get from PMS_SelectedPMS parameter-
            CWCSGetParameterCommand lWcsCommand = new CWCSGetParameterCommand(PMS_SELECTEDPMS_PARAMETER_NAME_STR, PMS_SELECTEDPMS_PARAMETER_VALUE_NOPMS_IDENTIFIER_STR);
            // A failed command and the value "0" both throw here, before any parsing.
            if (!lWcsCommand.execute() || lWcsCommand.Value.Equals(PMS_SELECTEDPMS_PARAMETER_VALUE_NOPMS_IDENTIFIER_STR, StringComparison.InvariantCultureIgnoreCase))
            {
                CEventLogger.Instance.Fatal("Impossible to get DB Connection String to access the Database");
                throw new CannotConnectToServerWCSException("Impossible to get DB Connection String to access the Database");
            }
            else
            {
                foreach (PMSItemsARCElement elem in CApplicationConfiguration.Instance.PMSItemsElement)
                {
                    // A non-numeric parameter value makes int.Parse throw FormatException, which
                    // propagates to the caller.
                    if (elem.Identifier == int.Parse(lWcsCommand.Value))
                    {
                        retResult = elem;
                        break;
                    }
                }
            }

            return retResult;
        }

        /// <summary>
        /// Generates the identifier of a reservation autonumber assigned by PMS.
        /// The identifier of the reservation (for example "1") given as X to WCS select
        /// </summary>
        /// <param name="reservationID">
        /// the identifier of the reservation (for example "1") given as X to WCS select
        /// </param>
        /// <returns>
        /// the reservation Code which will become ReservationCodePrefix."X"
        /// (for example with ReservationCodePrefix equal to "C" reservation with id=1 is stored
        /// in WCS database with code = "C1"
        /// </returns>
        internal string GetReservationCodeAutoGenerated(int reservationID)
        {
            // Reads the prefix from the receiver, so it needs a successful Connect.
            return receiver.ReservationCodePrefix + reservationID.ToString();
        }

        /// <summary>
        /// Returns default-constructed parameters unless both the IP and the port commands succeed;
        /// the port is fetched only after the IP succeeds.
        /// </summary>
        internal CFidelioCommunicationParameters GetFidelioCommunicationParameters()
        {
            CFidelioCommunicationParameters lFCP = new CFidelioCommunicationParameters();
            CWCSGetParameterCommand lPMS_IP = new CWCSGetParameterCommand(PMS_FIDELIO_IP_PARAMETER_NAME_STR, "");
            if (lPMS_IP.execute())
            {
                CWCSGetParameterCommand lPMS_Port = new CWCSGetParameterCommand(PMS_FIDELIO_PORT_PARAMETER_NAME_STR, "");
                if (lPMS_Port.execute())
                {
                    // A non-numeric port throws FormatException from Int32.Parse, uncaught.
                    lFCP = new CFidelioCommunicationParameters(lPMS_IP.Value, Int32.Parse(lPMS_Port.Value));
                }
            }

            return lFCP;
        }

        /// <summary>
        /// Uses the directory stored in the registry and the file names from the file-manager
        /// configuration as defaults for the three parameters. The results of execute are ignored,
        /// and each Value is passed on as it stands.
        /// </summary>
        internal CLeonardoCommunicationParameters GetLeonardoCommunicationParameters()
        {
            CLeonardoCommunicationParameters retVal = new CLeonardoCommunicationParameters();

            CFileManagerElement fm = CLeonardoConfiguration.Instance.FileManagerElement;
            RegistryKeysARCElement lRegKeyElemet = CApplicationConfiguration.Instance.RegistryKeyElement["SettingsFileDir"];

            string lPMS_Path = QUALARARegUtilities.GetKeyFromReg(lRegKeyElemet.RootKey, lRegKeyElemet.SubKey, lRegKeyElemet.Key);
            string lPMS_File_ReservationInfo = fm.Files["ReservationInfo"].FileName;
            string lPMS_File_CheckInInfo = fm.Files["CheckInInfo"].FileName;

            CWCSGetParameterCommand lPMS_Leonardo_Path = new CWCSGetParameterCommand(PMS_LEONARDO_PATH_PARAMETER_NAME_STR, lPMS_Path);
            lPMS_Leonardo_Path.execute();
            CWCSGetParameterCommand lPMS_file_reservationInfo = new CWCSGetParameterCommand(PMS_LEONARDO_FILE_RESERVATION_INFO_NAME_STR, lPMS_File_ReservationInfo);
            lPMS_file_reservationInfo.execute();
            CWCSGetParameterCommand lPMS__file_checkininfo = new CWCSGetParameterCommand(PMS_LEONARDO_FILE_CHECKIN_INFO_NAME_STR, lPMS_File_CheckInInfo);
            lPMS__file_checkininfo.execute();

            retVal = new CLeonardoCommunicationParameters(lPMS_Leonardo_Path.Value, lPMS_file_reservationInfo.Value, lPMS__file_checkininfo.Value);

            return retVal;
        }

        /// <summary>
        /// Uses the registry directory as the default for the path parameter and builds the result
        /// from that one value, ignoring whether execute succeeded.
        /// </summary>
        internal CGenericPMSCommunicationParameters GetGenericPMSCommunicationParameters()
        {
            CGenericPMSCommunicationParameters retVal;

            CFileManagerElement fm = CGenericPMSConfiguration.Instance.FileManagerElement;
            RegistryKeysARCElement lRegKeyElemet = CApplicationConfiguration.Instance.RegistryKeyElement["SettingsFileDir"];

            string lPMS_Path = QUALARARegUtilities.GetKeyFromReg(lRegKeyElemet.RootKey, lRegKeyElemet.SubKey, lRegKeyElemet.Key);

            CWCSGetParameterCommand lPMS_PATH = new CWCSGetParameterCommand(PMS_HOTEL2000_PATH_PARAMETER_NAME_STR, lPMS_Path);
            lPMS_PATH.execute();

            retVal = new CGenericPMSCommunicationParameters(lPMS_PATH.Value);
            return retVal;
        }

        /// <summary>
        /// Static and shared by every caller of the singleton; Connect replaces it and Disconnect
        /// clears it.
        /// </summary>
        private static PMSInterface receiver = null;
        private static readonly WCSConnectionManager zInstance = new WCSConnectionManager();
    }
}

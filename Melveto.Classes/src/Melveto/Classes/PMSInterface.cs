/*
 * Connects a property-management system's reservation and key requests to a building-automation
 * server and to one or more card-programmer gateways. It keeps customers, SelraLio reservation
 * rows, cards and card-to-environment access links in the database in step with both. The
 * constructor reads the connection string from the registry and resolves device IDs, and
 * InitBIGServer3 and LoadCardProgrammerGatewaySettings must run before StartCommunications opens
 * the connections. Reservation calls change SelraLio rows and then call UpdateCustomerCards, which
 * sends add or remove telegrams to bus readers through UpdateCardOnBus. Key calls create card rows
 * and drive the programmer in WriteKey, whose confirmation event stores the returned UID on the
 * card held in currentCardToWrite. Failures go through LogAndSendErrorEvent, so most methods
 * return false rather than throw.
 */
using BIG.Gateways.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Melveto.Classes
{
    /// <summary>
    /// Classe per l'interfaccia Melveto con PMS.
    /// </summary>
    public partial class PMSInterface
    {
        /// <summary>
        /// Raised by LogAndSendErrorEvent for every error this class reports. It carries one of the
        /// public error-code fields and a description built as "&lt;procedure&gt; ErrorMessage:
        /// &lt;message&gt;". The same pair is also kept in LastErrorCode and LastErrorDescription.
        /// </summary>
        public delegate void PMSInterfaceError(int ErrorCode, string ErrorDescription);
        public event PMSInterfaceError OnPMSInterfaceError;

        /// <summary>
        /// The card-programmer events below re-raise the BIGGatewayClient events wired in
        /// LoadCardProgrammerGatewaySettings. The sender object is replaced by its Name, which is
        /// the trimmed, uppercased Code attribute of the gateway's XML entry, so subscribers
        /// identify gateways by that code.
        /// </summary>
        public delegate void CardProgrammerGatewayError(string CardProgrammerCode, int ErrorCode, string ErrorDescription);
        public event CardProgrammerGatewayError OnCardProgrammerGatewayError;
        public delegate void CardProgrammerGatewayConnectionStatusChange(string CardProgrammerCode, bool ConnectionOK);
        public event CardProgrammerGatewayConnectionStatusChange OnCardProgrammerGatewayConnectionStatusChange;
        public delegate void CardProgrammerGatewayDataMessage(string CardProgrammerCode, long MessageID, string InstanceGUID, string Address, string Value, string HiLevelDataFormat, int Priority, int UpdateCase, DateTime TimeStamp);
        public event CardProgrammerGatewayDataMessage OnCardProgrammerGatewayDataMessage;
        public delegate void CardProgrammerGatewayInfoMessage(string CardProgrammerCode, long MessageID, string InstanceGUID, int InfoCode, int InfoLevel, string InfoDescription, string InfoParameters, bool SpontaneousEmission);
        public event CardProgrammerGatewayInfoMessage OnCardProgrammerGatewayInfoMessage;
        public delegate void CardProgrammerGatewayConfirmationMessage(string CardProgrammerCode, long MessageID, string InstanceGUID, string Result, int ErrorCode, string ErrorDescription, string Parameters);
        public event CardProgrammerGatewayConfirmationMessage OnCardProgrammerGatewayConfirmationMessage;

        /// <summary>
        /// Registry connection string after the constructor has applied the Provider parameter and
        /// the password check. InitBIGServer3 hands this same string to the server object.
        /// </summary>
        private string bigServerConnectionString;
        /// <summary>
        /// Shared encoder for bus add and remove telegrams. UpdateCardOnBus enables all days and
        /// all time strips on it before building each telegram. The constructor sets its
        /// manufacturer system to KONNEX.
        /// </summary>
        private BIG.Static.AccessControl.BIGTransponder bigTransponder;
        /// <summary>
        /// Created by StartLogging and passed by ref to every database object built here. It is
        /// null after Close, which is why each Log call is guarded by a null check.
        /// </summary>
        BIG.Shared.Classes.Logger bigLogger;
        /// <summary>
        /// Created only in the constructor and set to null by Close. Any member that reads the
        /// database or its connection string throws if called after Close.
        /// </summary>
        BIG.Database.BIGQuery bigQuery;

        /// <summary>
        /// Falcon gateway delegates and events. They are re-raised from the server event-sink
        /// handlers that AttachBIGServer3Events connects, and most of them pass their arguments
        /// straight through.
        /// </summary>
        public delegate void FalconGatewayEventGatewayInfo(long MessageID, bool SpontaneousEmission, string GatewayGUID, int InfoLevel, int InfoCode, string InfoDescription, string InfoParametersXML);
        public delegate void FalconGatewayEventMasterGatewayConnection(bool SpontaneousEmission);
        public delegate void FalconGatewayEventAddressAdded(string InstanceGUID, string Address, int ErrCode, long MessageRequestID);
        public delegate void FalconGatewayEventAddressUpdated(string GatewayGUID, string Address, string Value, string TechValue, string FormattedValue, int NodeIndex, DateTime TimeStamp, int Priority, string hiLevelDataFormat, int updateCase, string sourceClientGUID);
        public delegate void FalconGatewayEventTCPConnected(string InstanceGUID, bool TCPConnected);
        public delegate void FalconGatewayEventDeviceConnected(string InstanceGUID, bool DeviceConnected);
        public delegate void FalconGatewayEventTreePopulating(string CurrentNodeName);
        public delegate void FalconGatewayEventTreePopulated();
        public delegate void FalconGatewayEventError(int ErrorCode, string ErrorDescription);
        public delegate void FalconGatewayEventOperationResult(long MessageID, int Result, int Operation, string InstanceGUID, string Address, string Value, int ErrorCode, string ErrorDescription);
        public delegate void FalconGatewayEventReservedAddressUpdated(string InstanceGUID, string Address, string Value, string ClientInstanceGUID);

        public event FalconGatewayEventGatewayInfo OnFalconGatewayEventGatewayInfoMessage;
        public event FalconGatewayEventAddressUpdated OnFalconGatewayEventAddressUpdated;
        public event FalconGatewayEventError OnFalconGatewayEventError;
        public event FalconGatewayEventAddressAdded OnFalconGatewayEventAddressAdded;
        public event FalconGatewayEventTCPConnected OnFalconGatewayEventTCPConnected;
        public event FalconGatewayEventDeviceConnected OnFalconGatewayEventDeviceConnected;
        public event FalconGatewayEventTreePopulating OnFalconGatewayEventTreePopulating;
        public event FalconGatewayEventTreePopulated OnFalconGatewayEventTreePopulated;
        public event FalconGatewayEventMasterGatewayConnection OnFalconGatewayEventMasterGatewayConnection;
        public event FalconGatewayEventOperationResult OnFalconGatewayEventOperationResult;
        public event FalconGatewayEventReservedAddressUpdated OnFalconGatewayEventReservedAddressUpdated;

        // BIG Server 3
        BIGServer3.BIGServer bigSrv3;
        /// <summary>
        /// COM event sink that InitBIGServer3 advises on bigSrv3's connection point. Its events
        /// reach the BigSrv3EventSink handlers in this class only after AttachBIGServer3Events has
        /// run.
        /// </summary>
        BIG.Shared.Classes.BIGServer3EventSink bigSrv3EventSink;

        /// <summary>
        /// Card that WriteKey is programming while SaveOnDatabase is true. When a programmer
        /// confirmation containing CURRENT_CARD_UID arrives, the confirmation handler writes the
        /// UID and the programmed state onto this object and saves it. While the field is null,
        /// confirmations are only forwarded to subscribers.
        /// </summary>
        BIG.Database.Classes.BIGCardDB currentCardToWrite;

        /// <summary>
        /// User name recorded on every SaveChanges and Delete made by this class, except the
        /// confirmation handler's save, which uses cpEventManager.
        /// </summary>
        const string pmsUserName = "PMSInterface";

        /// <summary>
        /// Message IDs of blocking bus writes that failed in UpdateCardOnBus. When the server later
        /// reports an operation result for one of these IDs,
        /// BigSrv3EventSink_OnEventOperationResult reports it as an error and removes the ID, so
        /// each ID is reported once.
        /// </summary>
        private List<long> writeRequestIDs;

        // TIMING
        private const int writeDataMessageTiming = 5; //delay in DS (500 msec)

        /// <summary>
        /// Instance GUID of the first GATEWAYS row with KIND 10. It builds the plant-code setting
        /// name, filters suite rooms in CreateReservation, and is the target instance of the
        /// card-holder reset writes in CheckOut.
        /// </summary>
        string instanceGUID;

        /// <summary>
        /// Database IDs of known device models, looked up once in the constructor from numeric
        /// model codes. The reader, touch-reader and holder IDs choose which devices receive card
        /// telegrams in UpdateCardOnBus. The holder ID also selects addresses in SomeoneInRoom and
        /// CheckOut.
        /// </summary>
        int idMelvetoThermostatDevice;
        int idMelvetoDoubleThermostatDevice;
        int idMelvetoDoubleThermostatDevice21814;
        int idMelvetoDoubleThermostatDevice2972;
        int idMelvetoThermostatTouchDevice;
        int idMelvetoReaderDevice;
        int idMelvetoHolderDevice;
        int idMelvetoReaderTouchDevice;
        /// <summary>
        /// UID taken from the latest CURRENT_CARD_UID confirmation handled while a card was being
        /// written.
        /// </summary>
        private string lastReadUID = "";

        /// <summary>
        /// Passed to every database object constructor in this class. Nothing here assigns it, so
        /// it keeps the bool default of false.
        /// </summary>
        bool traceActive;
        /// <summary>
        /// Set by the TCP-connected and device-connected events respectively. KonnexBusConnected
        /// reports true only while both are true, and both start false.
        /// </summary>
        bool falconGatewayTCPConnected;
        bool falconGatewayBusConnected;

        /// <summary>
        /// Written by LogAndSendErrorEvent and cleared by ResetLastError. They are exposed through
        /// LastErrorCode and LastErrorDescription.
        /// </summary>
        int lastErrorCode;
        string lastErrorDescription;

        /// <summary>
        /// Pause between bus telegrams in milliseconds, 750 unless changed through TelegramDelayMs.
        /// A blocking write sleeps this long after each device. A queued write adds
        /// telegramDelay_ms / 100 deciseconds to the delay of the next device's telegram.
        /// </summary>
        int telegramDelay_ms;

        // PARAMETERS
        int plantCode;

        // LIST OF GATEWAYS

        List<BIGGatewayClient> cardProgrammerGateways;

        // CISA
        private bool cisaAccessControlInterfaceActive;
        /// <summary>
        /// True when the database holds any CISA-manufacturer device or any CISA building-lock or
        /// area-lock environment. CheckExistCISAObjects sets it at construction and again on
        /// database refresh notifications. WriteKey writes lock data only when this and the CISA
        /// active flag are both true.
        /// </summary>
        private bool existsCISAObjects;
        /// <summary>
        /// Seconds by which local time is ahead of the encoder clock, taken from info messages with
        /// code 3202. It is volatile because the gateway event handler writes it while WriteKey
        /// reads it when backdating a card's start.
        /// </summary>
        private volatile int _cisaEncoderTimestampDeltaSeconds;

        // ERRORS
        public int ERROR_NOERROR;
        /// <summary>
        /// Numeric error codes assigned in the constructor and passed to LogAndSendErrorEvent. They
        /// are public fields, so callers can compare LastErrorCode or the event's code against
        /// them. ERROR_NOERROR is never assigned and keeps the int default of 0, which is what
        /// ResetLastError stores.
        /// </summary>
        public int ERROR_EXCEPTION;
        public int REQUIRED_PARAMETER_NOT_FOUND;
        public int ERROR_FALCON_GATEWAY_SETTINGS_NOT_DEFINED;
        public int ERROR_FALCON_GATEWAY_DB_PARAMETER_NOT_DEFINED;
        public int ERROR_FALCON_GATEWAY_INVALID_SETTINGS;
        public int ERROR_CARDPROGRAMMER_GATEWAY_SETTINGS_NOT_DEFINED;
        public int ERROR_CARDPROGRAMMER_GATEWAY_DB_PARAMETER_NOT_DEFINED;
        public int ERROR_CARDPROGRAMMER_GATEWAY_INVALID_SETTINGS;
        public int ERROR_CARD_PROGRAMMER_ALREADY_DEFINED;
        public int ERROR_CARD_PROGRAMMER_NOT_FOUND;
        public int ERROR_TELEGRAM_ENQUEUING;
        public int ERROR_CARD_INITIALIZE_FAILED;
        public int ERROR_CARD_REINITIALIZE_FAILED;
        public int ERROR_CARD_WRITING_AC_DATA_FAILED;
        public int ERROR_CARD_CHECKING_CARD_VIRGIN_FAILED;
        public int ERROR_CARD_WRITING_CISA_DATA_FAILED;
        public int ACCESS_ALREADY_DEFINED;
        public int ACCESS_ALREADY_NOT_DEFINED;
        public int UNABLE_DELETE_NOT_BOOKED_RESERVATION;

        public int INVALID_ROOM_NUMBER;
        public int INVALID_RESERVATION_CODE;
        public int INVALID_CUSTOMER_CODE;
        public int INVALID_CUSTOMER_DATA;
        public int INVALID_COMMON_ACCESS_CODE;
        public int INVALID_EXPIRATION_DATE;
        public int INVALID_RESERVATION_CODE_MORE_THAN_ONE;
        public int INVALID_CUSTOMER_DBID;
        public int INVALID_CARD_DATA;
        public int INVALID_ENVIRONMENT_DBID;
        public int INVALID_ARRIVAL_DATE;
        public int INVALID_DEPARTURE_DATE;
        public int INVALID_RESERVATION_CODE_LESS_THAN_ONE;
        public int NO_DATA_CHANGES;
        public int CUSTOMER_NOT_FOUND;
        public int RESERVATION_NOT_FOUND;
        public int ENVIRONMENTS_NOT_FOUND;
        public int MORE_THAN_ONE_RESERVATION_FOUND;

        /// <summary>
        /// Prefixes joined with a database ID to build a code when the caller supplies none.
        /// Customer 57 gets PMSINTERFACE_CC_57, and reservation 230 gets PMSINTERFACE_RC_230. Both
        /// are public, so a caller can change them before creating records.
        /// </summary>
        public string CustomerCodePrefix;
        public string ReservationCodePrefix;

        /// <summary>
        /// Number of gateways loaded by LoadCardProgrammerGatewaySettings. It throws after Close,
        /// because Close sets the list to null.
        /// </summary>
        public int CardProgrammersCount
        {
            get { return cardProgrammerGateways.Count; }
        }

        /// <summary>
        /// The connection string as BIGQuery holds it, produced by GetConnectionStringForDotNet2
        /// from the registry value.
        /// </summary>
        public string DBConnectionString
        {
            get { return bigQuery.ConnectionString; }
        }

        /// <summary>
        /// True only when the Falcon gateway has reported both a TCP connection and a device
        /// connection.
        /// </summary>
        public bool KonnexBusConnected
        {
            get { return falconGatewayTCPConnected && falconGatewayBusConnected; }
        }

        public int LastErrorCode
        {
            get { return lastErrorCode; }
        }

        public string LastErrorDescription
        {
            get { return lastErrorDescription; }
        }

        /// <summary>
        /// A change applies from the next UpdateCardOnBus call. It alters both the sleep after each
        /// blocking write and the deciseconds added per queued telegram; at 750 ms that step is 7
        /// deciseconds.
        /// </summary>
        public int TelegramDelayMs
        {
            get { return telegramDelay_ms; }
            set { telegramDelay_ms = value; }
        }

        /// <summary>
        /// Read in the constructor from the SETTINGS row named &lt;instanceGUID&gt;_PlantCode, with
        /// 1234 when the row is missing. If the database check failed it stays 0. WriteKey puts it
        /// into every card's access-control data.
        /// </summary>
        public int PlantCode
        {
            get { return plantCode; }
        }

        /// <summary>
        /// Value of the CISAActive setting as last read by CheckExistCISAObjects.
        /// </summary>
        public bool CISA_AccessControlInterfaceActive
        {
            get { return cisaAccessControlInterfaceActive; }
        }

        public bool CISA_ExistsObjects
        {
            get { return existsCISAObjects; }
        }

        /// <summary>
        /// Constructor della classe PMSInterface.
        /// </summary>
        public PMSInterface(out int ErrorCode, out string ErrorMessage)
        {
            // The error codes and prefixes are assigned before the try block, so they are in place
            // even when registry or database access below throws.
            bigServerConnectionString = "";
            bigTransponder = new BIG.Static.AccessControl.BIGTransponder();
            writeRequestIDs = new List<long>();

            // ERRORS
            ERROR_EXCEPTION = 10000;
            REQUIRED_PARAMETER_NOT_FOUND = 10001;
            ERROR_FALCON_GATEWAY_SETTINGS_NOT_DEFINED = 100;
            ERROR_FALCON_GATEWAY_DB_PARAMETER_NOT_DEFINED = 101;
            ERROR_FALCON_GATEWAY_INVALID_SETTINGS = 102;
            ERROR_CARDPROGRAMMER_GATEWAY_SETTINGS_NOT_DEFINED = 200;
            ERROR_CARDPROGRAMMER_GATEWAY_DB_PARAMETER_NOT_DEFINED = 201;
            ERROR_CARDPROGRAMMER_GATEWAY_INVALID_SETTINGS = 202;
            ERROR_CARD_PROGRAMMER_ALREADY_DEFINED = 300;
            ERROR_CARD_PROGRAMMER_NOT_FOUND = 301;
            ERROR_TELEGRAM_ENQUEUING = 400;
            ERROR_CARD_INITIALIZE_FAILED = 500;
            ERROR_CARD_REINITIALIZE_FAILED = 501;
            ERROR_CARD_WRITING_AC_DATA_FAILED = 502;
            ERROR_CARD_CHECKING_CARD_VIRGIN_FAILED = 503;
            ERROR_CARD_WRITING_CISA_DATA_FAILED = 504;
            ACCESS_ALREADY_DEFINED = 600;
            ACCESS_ALREADY_NOT_DEFINED = 601;
            UNABLE_DELETE_NOT_BOOKED_RESERVATION = 602;

            INVALID_ROOM_NUMBER = 1000;
            INVALID_RESERVATION_CODE = 1001;
            INVALID_CUSTOMER_CODE = 1002;
            INVALID_CUSTOMER_DATA = 1003;
            INVALID_COMMON_ACCESS_CODE = 1006;
            INVALID_EXPIRATION_DATE = 1007;
            INVALID_RESERVATION_CODE_MORE_THAN_ONE = 1008;
            INVALID_CUSTOMER_DBID = 1009;
            INVALID_CARD_DATA = 1010;
            INVALID_ENVIRONMENT_DBID = 1011;
            INVALID_ARRIVAL_DATE = 1012;
            INVALID_DEPARTURE_DATE = 1013;
            INVALID_RESERVATION_CODE_LESS_THAN_ONE = 1014;
            NO_DATA_CHANGES = 1014;
            CUSTOMER_NOT_FOUND = 1100;
            RESERVATION_NOT_FOUND = 1101;
            ENVIRONMENTS_NOT_FOUND = 1102;
            MORE_THAN_ONE_RESERVATION_FOUND = 1200;

            // PREFIX
            CustomerCodePrefix = "PMSINTERFACE_CC_";
            ReservationCodePrefix = "PMSINTERFACE_RC_";
           
            // use for object initialization
            ErrorCode = 0;
            ErrorMessage = "No error";
            try
            {
                // Starts with LastErrorCode 0 and the text "No error".
                ResetLastError();

                // GET PARAMETERS FROM REGISTRY               
                bigServerConnectionString = BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\Melveto\\WCS\\WCSService", "DBConnectionString", "");               
                // Sets the Provider parameter in the registry connection string and lets
                // CheckAndUpdateSAPassword adjust it. If either step changed the string, the new
                // value is written back to the registry, so later starts read the adjusted form
                // directly.
                string connectionStringProvider = BIG.Static.ConnectionString.SetConnectionStringParameter("Provider", "SQLNCLI10.1", bigServerConnectionString);
                connectionStringProvider = BIG.Static.ConnectionString.CheckAndUpdateSAPassword(connectionStringProvider);
                if (connectionStringProvider != bigServerConnectionString)
                {
                    BIG.Static.Registry.WriteKeyIntoReg("SOFTWARE\\Melveto\\WCS\\WCSService", "DBConnectionString", connectionStringProvider);
                    bigServerConnectionString = connectionStringProvider;
                }

                this.telegramDelay_ms = 750; // default

                // GATEWAY CARD PROGRAMMERS
                cardProgrammerGateways = new List<BIGGatewayClient>();

                // BIG LOGGER
                StartLogging();

                // BIG QUERY
                bigQuery = new BIG.Database.BIGQuery(ref bigLogger,BIG.Static.ConnectionString.GetConnectionStringForDotNet2(bigServerConnectionString));
                // The logger must exist before BIGQuery is built, because BIGQuery receives it by
                // ref. If the connection check fails, the constructor reports ErrorCode 1 with the
                // check's message and leaves instanceGUID and plantCode unset. It still goes on to
                // look up the device IDs below.
                if (!BIG.Static.ConnectionString.CheckDBConnection(bigQuery.ConnectionString, out ErrorMessage))
                {
                    ErrorCode = 1;
                }
                else
                {
                    // LEGGO INSTANCEGUID SU DATABASE
                    instanceGUID = bigQuery.GetScalarRequestValue("SELECT TOP 1 INSTANCEGUID FROM GATEWAYS WHERE KIND=10;");

                    // Legge il parametro sul db
                    this.plantCode = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", this.instanceGUID + "_PlantCode", "VALUE", 1234, true);
                }

                // IDVIMARDEVICE
                idMelvetoThermostatDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.MELVETO_CLIMATE, BIG.Static.Enum.ManufacturerSystem.KONNEX, 14451);
                // Each lookup names a manufacturer, a device family, the KONNEX system and a
                // numeric model code. The reader, touch-reader and holder IDs select the devices
                // that receive card telegrams.
                idMelvetoDoubleThermostatDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.MELVETO_CLIMATE, BIG.Static.Enum.ManufacturerSystem.KONNEX, 14430);
                idMelvetoThermostatTouchDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.MELVETO_CLIMATE, BIG.Static.Enum.ManufacturerSystem.KONNEX, 2952);
                idMelvetoDoubleThermostatDevice21814 = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.MELVETO_CLIMATE, BIG.Static.Enum.ManufacturerSystem.KONNEX, 21814);
                idMelvetoDoubleThermostatDevice2972 = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.MELVETO_CLIMATE, BIG.Static.Enum.ManufacturerSystem.KONNEX, 2972);
                idMelvetoReaderDevice = bigQuery.IDKnowDevice("MELVETO",BIG.Static.Enum.DeviceFamily.MELVETO_CARD, BIG.Static.Enum.ManufacturerSystem.KONNEX, 14457);
                idMelvetoHolderDevice = bigQuery.IDKnowDevice("MELVETO",BIG.Static.Enum.DeviceFamily.MELVETO_CARD_HOLDER,BIG.Static.Enum.ManufacturerSystem.KONNEX,14453);
                idMelvetoReaderTouchDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.MELVETO_CARD, BIG.Static.Enum.ManufacturerSystem.KONNEX, 21457);

                bigTransponder.ManufacturerSystem = BIG.Static.Enum.ManufacturerSystem.KONNEX;

                // Sets existsCISAObjects and the CISA active flag. It needs bigQuery, so it runs
                // after everything else has been set up.
                CheckExistCISAObjects();
            }
            catch (Exception ex)
            {
                // Any exception is returned through the out parameters. The object is still
                // constructed, so callers must check ErrorCode before using it.
                ErrorCode = this.ERROR_EXCEPTION;
                ErrorMessage = ex.Message;
            }
        }

        #region GATEWAY CARD PROGRAMMER EVENTS
        /// <summary>
        /// Evento notifica errore gateway card prorgrammer.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="ErrorCode"></param>
        /// <param name="ErrorDescription"></param>
        private void CardProgrammerGateway_OnGatewayClientError(BIGGatewayClient Sender, int ErrorCode, string ErrorDescription)
        {
            // Logs the gateway client error at verbose level and forwards it under the gateway's
            // Name.
            if (bigLogger != null)
                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "Error received from card programmer gateway: " + ErrorCode + " " + ErrorDescription);
            if (this.OnCardProgrammerGatewayError != null)
                this.OnCardProgrammerGatewayError(Sender.Name, ErrorCode, ErrorDescription);
        }

        /// <summary>
        /// Evento notifica messaggio di info ricevuto da gateway card programmer.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="MessageID"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="InfoCode"></param>
        /// <param name="InfoLevel"></param>
        /// <param name="InfoDescription"></param>
        /// <param name="InfoParameters"></param>
        private void CardProgrammerGateway_OnGatewayClientInfoMessage(BIG.Gateways.Classes.BIGGatewayClient Sender, long MessageID, string InstanceGUID, int InfoCode, BIG.Static.Enum.InfoLevel InfoLevel, string InfoDescription, string InfoParameters, bool SpontaneousEmission)
        {
            if (bigLogger != null)
                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "Info received from card programmer gateway: " + InfoCode + " " + InfoLevel + " " + InfoDescription);
            // Info code 3202 with a non-empty description, other than the connection-ok text,
            // carries the encoder clock as yyyy-MM-dd HH:mm:ss. Local time minus that value,
            // rounded to whole seconds, becomes _cisaEncoderTimestampDeltaSeconds. If local time
            // is 30 seconds ahead, the delta is 30. A description that does not parse is ignored,
            // and the previous delta stays.
            if (InfoCode == 3202 && InfoDescription != "" && InfoDescription != "CISA Encoder connection ok")
            {
                try
                {
                    this._cisaEncoderTimestampDeltaSeconds = Convert.ToInt32(Math.Round((DateTime.Now - DateTime.ParseExact(InfoDescription, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)).TotalSeconds, 0));
                }
                catch
                { }
            }
            if (OnCardProgrammerGatewayInfoMessage != null)
                OnCardProgrammerGatewayInfoMessage(Sender.Name, MessageID, InstanceGUID, InfoCode, (int)InfoLevel, InfoDescription, InfoParameters, SpontaneousEmission);
        }

        /// <summary>
        /// Evento notifica variazione stato connessione su gateway card programmer.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="ConnectionStatus"></param>
        private void CardProgrammerGateway_OnGatewayClientConnectionStatusChange(BIG.Gateways.Classes.BIGGatewayClient Sender, bool ConnectionStatus)
        {
            if (bigLogger != null)
                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "Connection to card programmer gateway status change: " + ConnectionStatus);
            // Forwards the sender's current ConnectionStatus property rather than the
            // ConnectionStatus argument received.
            if (OnCardProgrammerGatewayConnectionStatusChange != null)
                OnCardProgrammerGatewayConnectionStatusChange(Sender.Name,Sender.ConnectionStatus);
        }

        /// <summary>
        /// Evento notifica messaggio di dato ricevuto da gateway card programmer.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="MessageID"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="Value"></param>
        /// <param name="HiLevelDataFormat"></param>
        /// <param name="Priority"></param>
        /// <param name="UpdateCase"></param>
        /// <param name="TimeStamp"></param>
        private void CardProgrammerGateway_OnGatewayClientDataMessage(BIG.Gateways.Classes.BIGGatewayClient Sender, long MessageID, string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat, BIG.Static.Enum.Priority Priority, BIG.Static.Enum.UpdateCase UpdateCase, DateTime TimeStamp, string SourceClientInstanceGUID)
        {
            // Forwards data messages without logging. TechValue and SourceClientInstanceGUID are
            // dropped, and the priority and update-case enums are passed as ints.
            if (OnCardProgrammerGatewayDataMessage != null)
                OnCardProgrammerGatewayDataMessage(Sender.Name, MessageID, InstanceGUID, Address, Value, HiLevelDataFormat, (int)Priority, (int)UpdateCase, TimeStamp);
        }

        /// <summary>
        /// Evento notifica messaggio di conferma da gateway card programmer.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="MessageID"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="Result"></param>
        /// <param name="ErrorCode"></param>
        /// <param name="ErrorDescription"></param>
        /// <param name="Parameters"></param>
        private void CardProgrammerGateway_OnGatewayClientConfirmationMessage(BIG.Gateways.Classes.BIGGatewayClient Sender, long MessageID, string InstanceGUID, string Result, int ErrorCode, string ErrorDescription, string Parameters)
        {
            // A positive ErrorCode is only logged. Zero or a negative code goes on to the UID
            // capture below. In every case the message is forwarded at the end.
            if (ErrorCode > 0)
            {
                if (bigLogger != null)
                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "Confirmation message received from card programmer gateway: " + MessageID + " " + Result);
            }
            else
            {
                // Assegniamo il CardUID alla BigCardDB in base a quello letto
                if (Parameters.Contains("CURRENT_CARD_UID") && currentCardToWrite!=null)
                {
                    // For Parameters such as
                    // <ParametersRoot>CURRENT_CARD_UID:04A1B2</ParametersRoot>, stripping the root
                    // tags and splitting on ':' leaves the UID 04A1B2 in element 1. The card held
                    // for WriteKey gets that UID and the programmed state. Subscribers then
                    // receive the stripped string rather than the original XML.
                    Parameters = Parameters.Replace("<ParametersRoot>", "").Replace("</ParametersRoot>", "");

                    var paramValue = Parameters.Split(':');
                    this.lastReadUID = paramValue[1];

                    currentCardToWrite.State = BIG.Static.Enum.CardState.programmed;
                    currentCardToWrite.CardUID = paramValue[1];
                    // The UID is saved as soon as the confirmation arrives, separately from the
                    // save WriteKey itself makes after the data write.
                    currentCardToWrite.SaveChanges("cpEventManager");
                }
            }

            if (OnCardProgrammerGatewayConfirmationMessage != null)
                OnCardProgrammerGatewayConfirmationMessage(Sender.Name, MessageID, InstanceGUID, Result, ErrorCode, ErrorDescription, Parameters);
        }

        #endregion

        #region FALCON GATEWAY
        /// <summary>
        /// Evento notifica update indirizzo riservato su falcon gateway.
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="Value"></param>
        /// <param name="ClientInstanceGUID"></param>
        private void BigSrv3EventSink_OnEventReservedAddressUpdated(string InstanceGUID, string Address, string Value, string ClientInstanceGUID)
        {
            // Every reserved-address update is forwarded first. When the constant-GUID instance
            // reports either of the two database-refresh addresses, CheckExistCISAObjects runs
            // again, so both CISA flags follow configuration changes without restarting.
            if (OnFalconGatewayEventReservedAddressUpdated != null)
                OnFalconGatewayEventReservedAddressUpdated(InstanceGUID, Address, Value, ClientInstanceGUID);

            if (InstanceGUID == "11111111-1111-1111-1111-111111111111")
                if (Address == "RESERVED_DB_CISA_REFRESH" || Address == "RESERVED_DB_ADDRESSES_REFRESH")
                    CheckExistCISAObjects();


        }

        /// <summary>
        /// Evento notifica indirizzo aggiornato su gateway falcon.
        /// </summary>
        private void BigSrv3EventSink_OnEventAddressUpdated()
        {
            // Close sets bigSrv3 to null, so a notification that arrives after Close is ignored.
            // The event itself carries no data: the loop drains every pending update from
            // GetUpdatedAddresses until it returns false.
            if (bigSrv3 != null)//stiamo chiudendo l'applicazione
            {
                try
                {
                    string instanceGUID;
                    string address;
                    string value;
                    int nodeIndex = 0;
                    string formattedValue;
                    string techValue;
                    BIGServer3.Priority priority;
                    string hiLevelDataFormat;
                    int updateCase;
                    string timeStamp;
                    string srcClientGUID = "";

                    while (bigSrv3.GetUpdatedAddresses(out instanceGUID, out address, out value, out techValue, out formattedValue, out nodeIndex, out timeStamp, out priority, out hiLevelDataFormat, out updateCase, out srcClientGUID))
                    {
                        // Status-snapshot updates are not forwarded, and null values are only
                        // logged. The timestamp string is converted with GetDateTimeWelbeRiaFormat
                        // before the update is raised.
                        if (value != null && (int)BIG.Static.Enum.UpdateCase.UC_STATUSSNAPSHOT != updateCase)
                        {
                            if (OnFalconGatewayEventAddressUpdated != null)
                                OnFalconGatewayEventAddressUpdated(instanceGUID, address, value, techValue, formattedValue, nodeIndex, BIG.Static.BIG.GetDateTimeWelbeRiaFormat(timeStamp), (int)priority, hiLevelDataFormat, updateCase, srcClientGUID);
                        }
                        else if (value == null)
                        {
                            if (bigLogger != null)
                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "BigSrv3EventSink_OnEventAddressUpdated, " + instanceGUID + "_" + address + " value is NULL");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the drain loop for this notification and is only logged.
                    // No error event is raised.
                    if (bigLogger != null)
                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, this.GetType().Name, "BigSrv3EventSink_OnEventAddressUpdated", ex.Message);
                }         
            }
        }

        /// <summary>
        /// Evento notifica errore gateway falcon.
        /// </summary>
        /// <param name="ErrorCode"></param>
        /// <param name="ErrorDescription"></param>
        private void BigSrv3EventSink_OnEventError(int ErrorCode, string ErrorDescription)
        {
            if (OnFalconGatewayEventError != null)
                OnFalconGatewayEventError(ErrorCode, ErrorDescription);
        }

        /// <summary>
        /// Evento notifica aggiunta indirizzo gateway falcon.
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="ErrCode"></param>
        /// <param name="MessageRequestID"></param>
        private void BigSrv3EventSink_OnEventAddressAdded(BIGServer3.Address Address, int ErrCode, long MessageRequestID)
        {
            // The server Address object is flattened to its instance GUID string and its address
            // text.
            if (OnFalconGatewayEventAddressAdded != null)
                OnFalconGatewayEventAddressAdded(Address.InstanceGUID.ToString(), Address.Address, ErrCode, MessageRequestID);            
        }

        /// <summary>
        /// Evento notifica connessione TCP su gateway falcon.
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="TCPConnected"></param>
        private void BigSrv3EventSink_OnEventGatewayTCPConnected(string InstanceGUID, bool TCPConnected)
        {
            // Stored for KonnexBusConnected before the event is forwarded.
            this.falconGatewayTCPConnected = TCPConnected;
            if (OnFalconGatewayEventTCPConnected != null)
                OnFalconGatewayEventTCPConnected(InstanceGUID, TCPConnected);
        }

        /// <summary>
        /// Evento notifica connessione rete su gateway falcon.
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="DeviceConnected"></param>
        private void BigSrv3EventSink_OnEventGatewayDeviceConnected(string InstanceGUID, bool DeviceConnected)
        {
            // Stored for KonnexBusConnected before the event is forwarded.
            this.falconGatewayBusConnected = DeviceConnected;
            if (OnFalconGatewayEventDeviceConnected != null)
                OnFalconGatewayEventDeviceConnected(InstanceGUID, DeviceConnected);            
        }

        /// <summary>
        /// Evento notifica avvio caricamento struttura su gateway falcon.
        /// </summary>
        /// <param name="Kind"></param>
        /// <param name="CurrentNodeName"></param>
        private void BIGSrv3EventSink_OnEventTreePopulating(BIGServer3.TreeKind Kind, string CurrentNodeName)
        {
            if (OnFalconGatewayEventTreePopulating != null)
                OnFalconGatewayEventTreePopulating(CurrentNodeName);
        }

        /// <summary>
        /// Evento notifica completamento caricamento struttura su gateway falcon.
        /// </summary>
        /// <param name="Kind"></param>
        private void BigSrv3EventSink_OnEventTreePopulated(BIGServer3.TreeKind Kind)
        {
            if (OnFalconGatewayEventTreePopulated != null)
                OnFalconGatewayEventTreePopulated();
        }

        /// <summary>
        /// Evento notifica connessione su gateway falcon.
        /// </summary>
        /// <param name="SpontaneousEmission"></param>
        private void BigSrv3EventSink_OnEventMasterGatewayConnection(bool SpontaneousEmission)
        {
            if (OnFalconGatewayEventMasterGatewayConnection != null)
                OnFalconGatewayEventMasterGatewayConnection(SpontaneousEmission);
            try
            {
                // When the master gateway is connected, the handler requests gateway info with a
                // 5000 argument, then fills gateway info. If no user is logged in, it logs in as
                // System with the password decrypted from the registry. Only after a successful
                // login are the tree and scenarios populated. An existing session only gets its
                // client info set to PMSInterface.
                if (bigSrv3.MasterGatewayConnected)
                {
                    long messageID;
                    bigSrv3.GetInfoFromGateway(5000, "00000000-0000-0000-0000-000000000000", out messageID);
                    bigSrv3.PopulateGatewaysInfo();                   
                    if (!bigSrv3.IsUserLogged)
                    {
                        if (bigSrv3.Login("System", BIG.Static.Registry.GetDecryptedKeyFromReg("Software\\Melveto\\WCS", "SystemPassword", "", true, null), "1040", "PMSInterface"))
                        {
                            bigSrv3.PopulateTree(false, false);
                            bigSrv3.PopulateScenarios();
                        }
                        else
                            bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "---------------- BIGSERVER3 LOGIN FAILED -----------------");
                    }
                    else
                    {
                        bigSrv3.SetClientInfo("", "", "", 0, "PMSInterface");
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions are turned into ERROR_EXCEPTION events here instead of propagating
                // into the event sink.
                LogAndSendErrorEvent(ERROR_EXCEPTION, "BigSrv3EventSink_OnEventMasterGatewayConnection", ex.Message);
            }
        }

        /// <summary>
        /// Evento notifica messaggio di info da gateway falcon.
        /// </summary>
        /// <param name="MessageID"></param>
        /// <param name="SpontaneousEmission"></param>
        /// <param name="GatewayGUID"></param>
        /// <param name="InfoLevel"></param>
        /// <param name="InfoCode"></param>
        /// <param name="InfoDescription"></param>
        /// <param name="InfoParametersXML"></param>
        private void BigSrv3EventSink_OnEventGatewayInfo(long MessageID, bool SpontaneousEmission, string GatewayGUID, int InfoLevel, int InfoCode, string InfoDescription, string InfoParametersXML)
        {
            if (OnFalconGatewayEventGatewayInfoMessage != null)
                OnFalconGatewayEventGatewayInfoMessage(MessageID, SpontaneousEmission, GatewayGUID, InfoLevel, InfoCode, InfoDescription, InfoParametersXML);         
        }

        /// <summary>
        /// Evento notifica operazione completata su gateway falcon.
        /// </summary>
        /// <param name="MessageID"></param>
        /// <param name="Result"></param>
        /// <param name="Operation"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="Value"></param>
        /// <param name="ErrorCode"></param>
        /// <param name="ErrorDescription"></param>
        private void BigSrv3EventSink_OnEventOperationResult(long MessageID, int Result, int Operation, string InstanceGUID, string Address, string Value, int ErrorCode, string ErrorDescription)
        {
            if (OnFalconGatewayEventOperationResult != null)
                OnFalconGatewayEventOperationResult(MessageID, Result, Operation, InstanceGUID, Address, Value, ErrorCode, ErrorDescription);
            // Only results for IDs recorded by a failed blocking write in UpdateCardOnBus become
            // errors. The reported ErrorCode and description are passed on, and the ID is removed
            // so a repeat result for it is only forwarded.
            if(writeRequestIDs.Contains(MessageID))
            {
                LogAndSendErrorEvent(ErrorCode, "UpdateCardOnBus", ErrorDescription);
                writeRequestIDs.Remove(MessageID);
            }
        }



        #endregion

        /// <summary>
        /// Recomputes both CISA flags from the database. The || short-circuits, so the environment
        /// query runs only when no CISA-manufacturer device is found. The fetched lists are used
        /// only as an existence test and are cleared at once. The active flag comes from the
        /// CISAActive setting, false when it is missing.
        /// </summary>
        private void CheckExistCISAObjects()
        {
            List<BIG.Database.Classes.BIGDeviceDB> devices = null;
            List<BIG.Database.Classes.BIGEnvironmentDB> environments = null;
            this.existsCISAObjects = 
                this.bigQuery.GetDevicesByManufacturerSystem(BIG.Static.Enum.ManufacturerSystem.CISA, out devices) ||
                this.bigQuery.GetEnvironmentsByWhereClause("TYPE_ENVIRONMENT = " + (int)BIG.Static.Enum.EnvironmentType.CISA_BuildingLock + " OR TYPE_ENVIRONMENT = " + (int)BIG.Static.Enum.EnvironmentType.CISA_AreaLock, out environments);
            if (devices != null)
                devices.Clear();
            devices = null;
            if (environments != null)
                environments.Clear();
            environments = null;
            this.cisaAccessControlInterfaceActive = BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CISAActive", "VALUE", false, true);
        }

        /// <summary>
        /// Collega gli eventi del gateway falcon.
        /// </summary>
        private void AttachBIGServer3Events()
        {            
            // Each handler is added once here and removed by DetachBIGServer3Events. Calling this
            // a second time without a detach in between would raise every forwarded event twice.
            bigSrv3EventSink.OnEventGatewayInfo += new BIG.Shared.Classes.EventGatewayInfoDelegate(BigSrv3EventSink_OnEventGatewayInfo);                        
            bigSrv3EventSink.OnEventMasterGatewayConnection += new BIG.Shared.Classes.EventMasterGatewayConnectionDelegate(BigSrv3EventSink_OnEventMasterGatewayConnection);            
            bigSrv3EventSink.OnEventAddressAdded += new BIG.Shared.Classes.EventAddressAddedDelegate(BigSrv3EventSink_OnEventAddressAdded);
            bigSrv3EventSink.OnEventTreePopulating += new BIG.Shared.Classes.EventTreePopulatingDelegate(BIGSrv3EventSink_OnEventTreePopulating);
            bigSrv3EventSink.OnEventTreePopulated += new BIG.Shared.Classes.EventTreePopulatedDelegate(BigSrv3EventSink_OnEventTreePopulated);                     
            bigSrv3EventSink.OnEventError += new BIG.Shared.Classes.EventErrorDelegate(BigSrv3EventSink_OnEventError);
            bigSrv3EventSink.OnEventAddressUpdated += new BIG.Shared.Classes.EventAddressUpdatedDelegate(BigSrv3EventSink_OnEventAddressUpdated);
            bigSrv3EventSink.OnEventReservedAddressUpdated += new BIG.Shared.Classes.EventReservedAddressUpdatedDelegate(BigSrv3EventSink_OnEventReservedAddressUpdated);
            bigSrv3EventSink.OnEventGatewayDeviceConnected += new BIG.Shared.Classes.EventGatewayDeviceConnectedDelegate(BigSrv3EventSink_OnEventGatewayDeviceConnected);
            bigSrv3EventSink.OnEventGatewayTCPConnected += new BIG.Shared.Classes.EventGatewayTCPConnectedDelegate(BigSrv3EventSink_OnEventGatewayTCPConnected);
            bigSrv3EventSink.OnEventOperationResult += new BIG.Shared.Classes.EventOperationResultDelegate(BigSrv3EventSink_OnEventOperationResult);
        }

        /// <summary>
        /// Scollega gli eventi del gateway falcon.
        /// </summary>
        private void DetachBIGServer3Events()
        {
            // Removing a newly created delegate works because delegate equality compares target
            // and method. Each line therefore undoes the matching addition in
            // AttachBIGServer3Events.
            bigSrv3EventSink.OnEventGatewayInfo -= new BIG.Shared.Classes.EventGatewayInfoDelegate(BigSrv3EventSink_OnEventGatewayInfo);
            bigSrv3EventSink.OnEventMasterGatewayConnection -= new BIG.Shared.Classes.EventMasterGatewayConnectionDelegate(BigSrv3EventSink_OnEventMasterGatewayConnection);
            bigSrv3EventSink.OnEventAddressAdded -= new BIG.Shared.Classes.EventAddressAddedDelegate(BigSrv3EventSink_OnEventAddressAdded);
            bigSrv3EventSink.OnEventTreePopulating -= new BIG.Shared.Classes.EventTreePopulatingDelegate(BIGSrv3EventSink_OnEventTreePopulating);
            bigSrv3EventSink.OnEventTreePopulated -= new BIG.Shared.Classes.EventTreePopulatedDelegate(BigSrv3EventSink_OnEventTreePopulated);            
            bigSrv3EventSink.OnEventError -= new BIG.Shared.Classes.EventErrorDelegate(BigSrv3EventSink_OnEventError);
            bigSrv3EventSink.OnEventAddressUpdated -= new BIG.Shared.Classes.EventAddressUpdatedDelegate(BigSrv3EventSink_OnEventAddressUpdated);
            bigSrv3EventSink.OnEventReservedAddressUpdated -= new BIG.Shared.Classes.EventReservedAddressUpdatedDelegate(BigSrv3EventSink_OnEventReservedAddressUpdated);
            bigSrv3EventSink.OnEventGatewayDeviceConnected -= new BIG.Shared.Classes.EventGatewayDeviceConnectedDelegate(BigSrv3EventSink_OnEventGatewayDeviceConnected);
            bigSrv3EventSink.OnEventGatewayTCPConnected -= new BIG.Shared.Classes.EventGatewayTCPConnectedDelegate(BigSrv3EventSink_OnEventGatewayTCPConnected);
            bigSrv3EventSink.OnEventOperationResult -= new BIG.Shared.Classes.EventOperationResultDelegate(BigSrv3EventSink_OnEventOperationResult);
        }

        /// <summary>
        /// Determina l'evento di errore associato ad un determinato evento
        /// </summary>
        /// <param name="ErrorCode"></param>
        /// <param name="ProcedureName"></param>
        /// <param name="ErrorMessage"></param>
        private void LogAndSendErrorEvent(int ErrorCode, string ProcedureName, string ErrorMessage)
        {
            try
            {
                // Stores the code and a description such as code 1000 with "CreateReservation
                // ErrorMessage: Invalid RoomNumber!", then logs it at exception level and raises
                // OnPMSInterfaceError. Any exception thrown by the logger or by a subscriber is
                // swallowed, so reporting an error never throws back into the caller.
                this.lastErrorCode = ErrorCode;
                this.lastErrorDescription = ProcedureName + " ErrorMessage: " + ErrorMessage;
                if (bigLogger != null)
                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilException, this.lastErrorDescription);
                if (OnPMSInterfaceError != null)
                    OnPMSInterfaceError(ErrorCode,this.lastErrorDescription);
            }
            catch
            { 
                // Nothing to do.
            }
        }


        /// <summary>
        /// Aggiorna le tessere del cliente
        /// </summary>
        /// <param name="Customer"></param>
        /// <param name="Environment"></param>
        /// <param name="PMSRequiredOperations"></param>
        /// <returns></returns>
        private bool UpdateCustomerCards(BIG.Database.Classes.BIGCustomerStaffDB Customer, BIG.Database.Classes.BIGEnvironmentDB Environment, BIG.Database.Classes.SelraLio Environment_Customer, DateTime DepartureDate, bool AddCard, bool WriteWaiting, ref PMSRequiredOperation[] PMSRequiredOperations)
        {
            // Re-synchronises every card of Customer with one reservation on Environment. AddCard
            // true keeps or extends access, as EditReservation uses it; false withdraws access, as
            // the delete and check-out paths use it. The return value is the outcome of the last
            // UpdateCardOnBus call, true when none ran, and false after an exception. The
            // DepartureDate argument is not read; the reservation row's own DepartureDate is used.
            bool result = true;
            if (PMSRequiredOperations == null)
                PMSRequiredOperations = new PMSRequiredOperation[0];

            try
            {
                if (bigLogger != null)
                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "UpdateCustomerCards customer:" + Customer.ID + ", environment:" + Environment.ID + ", envi_customer:" + Environment_Customer.ID);

                List<BIG.Database.Classes.BIGCardDB> cards;
                bigQuery.GetCardsByIDCustomerStaff(Customer.ID, out cards);
                for (int i = 0; i < cards.Count; i++)
                {
                    bool addCardUpdated = true;
                    // Whenever a card's start date differs from the reservation's arrival, the
                    // start is moved to that arrival. NeedToRewriteCISA with 0 then flags the
                    // card, and reloads its duplicates, if it holds CISA accesses.
                    if (cards[i].ValidFromDate.CompareTo(Environment_Customer.ArrivalDate)!=0)
                    {
                        cards[i].ValidFromDate = Environment_Customer.ArrivalDate;
                        cards[i].SaveChanges(PMSInterface.pmsUserName);
                        this.NeedToRewriteCISA(cards[i],0);
                    }
                    // Only cards already written to the bus get their links and telegrams
                    // adjusted. Every other card takes the else branch, so addCardUpdated is false
                    // and the card is saved with IsValid false.
                    if (cards[i].BusWritten)
                    {
                        // Controllo i collegamenti - Environment_Customer puo' essere unico o contenuto in una suite
                        List<BIG.Database.Classes.BIGCardEnvironmentDB> cardsEnvironment;
                        bigQuery.GetCardEnvironmentByIDCard(cards[i].ID, out cardsEnvironment);

                        // alreadyExistHotelOrSuiteCurrent means the card has a valid link to this
                        // environment. anotherReservation stays true until a valid link to a
                        // different environment of room type is found, which means the card still
                        // opens another room.
                        bool alreadyExistHotelOrSuiteCurrent = false;
                        bool anotherReservation = true;
                        bool expDateChanged = false;
                        for (int j = 0; j < cardsEnvironment.Count; j++)
                        {
                            if (cardsEnvironment[j].IsValid)
                            {
                                if (cardsEnvironment[j].IDEnvironment == Environment.ID)
                                {
                                    // Expiration can only move later here. A card expiring before
                                    // the reservation's departure is extended to it, and
                                    // expDateChanged then makes the second pass rewrite the card
                                    // on its other valid environments so they carry the new date.
                                    if (cards[i].ExpirationDate < Environment_Customer.DepartureDate)
                                    {
                                        cards[i].ExpirationDate = Environment_Customer.DepartureDate;
                                        cards[i].SaveChanges(PMSInterface.pmsUserName);
                                        expDateChanged = true;
                                    }
                                    cardsEnvironment[j].IsValid = AddCard;

                                    cardsEnvironment[j].SaveChanges(PMSInterface.pmsUserName);
                                
                                    int TimeDelayDS = 0;
                                    // TimeDelayDS restarts at 0 for each call, so telegrams queued
                                    // by separate calls here are not staggered against each other.
                                    result = UpdateCardOnBus(cards[i], Environment, AddCard, WriteWaiting, ref PMSRequiredOperations, ref TimeDelayDS);

                                    alreadyExistHotelOrSuiteCurrent = true;
                                }
                                else
                                {
                                    BIG.Database.Classes.BIGEnvironmentDB envRead;
                                    if (bigQuery.GetEnvironmentByID(cardsEnvironment[j].IDEnvironment, out envRead) && envRead.TypeEnvironment == BIG.Static.Enum.EnvironmentType.environmentRoom)
                                    {
                                        anotherReservation = false;
                                    }
                                        
                                }
                            }
                        }

                        // Decides whether the card stays valid. Take AddCard false with a card
                        // valid for this room and one common area: no other room exists, so
                        // addCardUpdated is false. The second pass then invalidates the
                        // common-area link and removes the card there, and the card is saved
                        // invalid. If the card also opens room 102, addCardUpdated is true and the
                        // card stays valid.
                        if (alreadyExistHotelOrSuiteCurrent)
                        {
                            if (anotherReservation)
                            {
                                addCardUpdated = AddCard;
                            }
 
                            else
                            {
                                addCardUpdated = true;
                            }
                            if (!addCardUpdated || expDateChanged)
                            {
                                // The second pass walks the links that are still valid. This
                                // environment's link was already set to AddCard above, so during a
                                // removal it is skipped here. Each remaining link is set to
                                // AddCard and saved, and the card is rewritten on that environment
                                // with addCardUpdated as the add or remove flag.
                                for (int j = 0; j < cardsEnvironment.Count; j++)
                                {
                                    if (cardsEnvironment[j].IsValid)
                                    {
                                        BIG.Database.Classes.BIGEnvironmentDB envRead;
                                        if (bigQuery.GetEnvironmentByID(cardsEnvironment[j].IDEnvironment, out envRead))
                                        {
                                            cardsEnvironment[j].IsValid = AddCard;
                                            cardsEnvironment[j].SaveChanges(PMSInterface.pmsUserName);
                                            int TimeDelayDS = 0;
                                            result = UpdateCardOnBus(cards[i], envRead, addCardUpdated, WriteWaiting, ref PMSRequiredOperations, ref TimeDelayDS);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                        addCardUpdated = false;

                    // Only an invalidation is saved here. A card that stays valid is not saved
                    // again by this step.
                    if (!addCardUpdated)
                    {
                        cards[i].IsValid = addCardUpdated;
                        cards[i].SaveChanges(PMSInterface.pmsUserName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reported under the procedure name UpdateCustomerCardsOnBus.
                LogAndSendErrorEvent(ERROR_EXCEPTION, "UpdateCustomerCardsOnBus", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Aggiorna la tessera sui dispositivi del bus
        /// </summary>
        /// <param name="Card"></param>
        /// <param name="Environment"></param>
        /// <param name="Add"></param>
        /// <param name="WriteWaiting"></param>
        /// <param name="PMSRequiredOperations"></param>
        /// <param name="TimeDelayDS"></param>
        /// <returns></returns>
        private bool UpdateCardOnBus(BIG.Database.Classes.BIGCardDB Card, BIG.Database.Classes.BIGEnvironmentDB Environment, bool Add, bool WriteWaiting, ref PMSRequiredOperation[] PMSRequiredOperations, ref int TimeDelayDS)
        {
            // Sends one card's add or remove telegram to every reader, touch reader and holder in
            // Environment. When Environment is null, it covers every environment linked to the
            // card, whether or not that link is still valid. WriteWaiting true uses blocking
            // writes with a sleep after each one. Otherwise telegrams are queued with growing
            // delays and listed in PMSRequiredOperations. TimeDelayDS is passed by ref so callers
            // can chain calls on one timeline.
            if (bigLogger != null)
                if (Environment!=null)
                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "UpdateCardsOnBus: Environment.ID = " + Environment.ID + ", Card.ID = " + Card.ID+ ", writeWaiting= "+WriteWaiting);
                else
                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "UpdateCardsOnBus: Environment NULL, Card.ID = " + Card.ID + ", writeWaiting= " + WriteWaiting);

            bool result = true;
            if (PMSRequiredOperations == null)
                PMSRequiredOperations = new PMSRequiredOperation[0];

            try
            {
                List<BIG.Database.Classes.BIGDeviceDB> allDevices = new List<BIG.Database.Classes.BIGDeviceDB>();
                List<BIG.Database.Classes.BIGCardEnvironmentDB> cardsEnvironment;
                List<BIG.Database.Classes.BIGDeviceDB> devices;
                BIG.Database.Classes.BIGEnvironmentDB tempEnv;

                // PRENDERE TUTTI I DISPOSITIVI
                if (Environment!=null)
                    bigQuery.GetDevicesByIDEnvironment(Environment.ID,out allDevices);
                else
                    if(bigQuery.GetCardEnvironmentByIDCard(Card.ID,out cardsEnvironment))
                    {
                        int maxTimeDelay = 0;
                        for (int c = 0; c < cardsEnvironment.Count; c++)
                        {
                            if (bigQuery.GetEnvironmentByID(cardsEnvironment[c].IDEnvironment, out tempEnv))
                            {
                                bigQuery.GetDevicesByIDEnvironment(tempEnv.ID, out devices);
                                for (int i = 0; i < devices.Count; i++)
                                {
                                    allDevices.Add(devices[i]);
                                    maxTimeDelay++;
                                }
                            }
                        }
                    }

                // Access is enabled on every day and every time strip, so the bus telegram itself
                // carries no schedule restriction.
                bigTransponder.SetAllDays(true);
                bigTransponder.SetAllTimeStrips(true);

                byte[] structForWrite;
                // An add telegram encodes the card number and the card's ExpirationDate. A remove
                // telegram needs only the card number. The bytes are then sent as a hex string.
                if (Add)
                {
                    structForWrite = bigTransponder.GetArrayForAddTag(Card.CardNumber, Card.ExpirationDate);
                }
                else
                {
                    structForWrite = bigTransponder.GetArrayForRemoveTag(Card.CardNumber);
                }
                string hexa = BIG.Static.BIG.GetHexStringFromByteArray(structForWrite, false, false);

                long messageID;

                // PER OGNI DISPOSITIVO SUL QUALE GIRA LA TESSERA -> SCRIZIONE
                for (int i = 0; i< allDevices.Count; i++)
                {
                    // SCRITTURA
                    if (allDevices[i].IDMelvetoDevice == idMelvetoHolderDevice ||
                        allDevices[i].IDMelvetoDevice == idMelvetoReaderDevice || 
                        allDevices[i].IDMelvetoDevice == idMelvetoReaderTouchDevice)
                    {
                        if (bigLogger!=null)
                        {
                            bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "UpdateCardsOnBus: device " + allDevices[i].PhysicalAddress + " with guest data "+ allDevices[i].GuestData);
                            bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "UpdateCardsOnBus: Calling bigSrv3.Write '" + hexa + "' on address " + allDevices[i].GuestData + " instanceGUID " + allDevices[i].InstanceGUID);
                        }

                        // GuestData is the bus address that receives the card telegram. A device
                        // without it is reported as ENVIRONMENTS_NOT_FOUND and makes the result
                        // false, while the remaining devices are still written.
                        if (allDevices[i].GuestData!="")
                        {
                            if (WriteWaiting)
                            {
                                object result1;
                                // A failed blocking write keeps its messageID in writeRequestIDs,
                                // so a later operation result for it is reported by
                                // BigSrv3EventSink_OnEventOperationResult. The sleep follows every
                                // device whether or not the write succeeded, so three devices at
                                // 750 ms take at least 2.25 s.
                                if (!bigSrv3.WriteWaiting(allDevices[i].InstanceGUID, allDevices[i].GuestData, hexa, out messageID, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite, 50, out result1))
                                {
                                    if (bigLogger != null)
                                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "UpdateCardsOnBus: FAILED bigSrv3.WriteWaiting '" + hexa + "' on address " + allDevices[i].GuestData + " instanceGUID " + allDevices[i].InstanceGUID);
                                    result = false;
                                    this.writeRequestIDs.Add(messageID);                                    
                                }
                                System.Threading.Thread.Sleep(this.telegramDelay_ms);
                            }
                            else
                            {
                                // A queued write starts after TimeDelayDS deciseconds. A failed
                                // enqueue is reported as ERROR_TELEGRAM_ENQUEUING and makes the
                                // result false.
                                if (!bigSrv3.Write(allDevices[i].InstanceGUID, allDevices[i].GuestData, hexa, TimeDelayDS, out messageID, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite))
                                {
                                    if (bigLogger != null)
                                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "UpdateCardsOnBus: FAILED TO ENQUEUE bigSrv3.Write '" + hexa + "' on address " + allDevices[i].GuestData + " instanceGUID " + allDevices[i].InstanceGUID);
                                    result = false;
                                    this.LogAndSendErrorEvent(ERROR_TELEGRAM_ENQUEUING, "UpdateCardOnBus", "Unable to enqueue telegram request for write " + hexa + " on " + allDevices[i].GuestData);
                                }
                                else
                                {
                                    // Each successful enqueue grows PMSRequiredOperations by one
                                    // (instance GUID, message ID) entry. The delay then grows by
                                    // integer division, so 750 ms adds 7. With three devices the
                                    // telegrams go out at 0, 7 and 14 deciseconds, and TimeDelayDS
                                    // leaves at 21 for the caller's next call. The delay grows
                                    // even after a failed enqueue.
                                    PMSRequiredOperation PMSRequiredOperation = new PMSRequiredOperation(allDevices[i].InstanceGUID, messageID);
                                    Array.Resize<PMSRequiredOperation>(ref PMSRequiredOperations, PMSRequiredOperations.Length + 1);
                                    PMSRequiredOperations[PMSRequiredOperations.Length - 1] = PMSRequiredOperation;
                                }
                                // ----------------------------------------------------------------------------------------
                                // TIMING
                                TimeDelayDS += (this.telegramDelay_ms / 100);
                                // ----------------------------------------------------------------------------------------
                            }
                        }
                        else
                        {
                            result = false;
                            LogAndSendErrorEvent(ENVIRONMENTS_NOT_FOUND, "UpdateCardOnBus", "Device "+allDevices[i].PhysicalAddress+" without Guest Data");
                        }
                    }
                }

                // Metto la tessera come scritta a BUS sul database
                Card.BusWritten = true;
                // BusWritten is set after any pass that did not throw, including removals and
                // partial failures. UpdateCustomerCards and the key methods read this flag to
                // decide whether later access changes go to the bus.
                Card.SaveChanges(PMSInterface.pmsUserName);

            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "UpdateCardOnBus", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Ottine l'oggetto cliente in base ai parametri dati
        /// </summary>
        /// <param name="CustomerCode"></param>
        /// <param name="Name"></param>
        /// <param name="Surname"></param>
        /// <param name="City"></param>
        /// <param name="Customer"></param>
        /// <returns></returns>
        private bool GetCustomerObject(string CustomerCode, string Name, string Surname, string City, out BIG.Database.Classes.BIGCustomerStaffDB Customer)
        {
            // Inizializzazioni
            if (CustomerCode != null && CustomerCode.Trim() != "")
            {
                // A non-blank CustomerCode takes precedence and is looked up trimmed. The other
                // fields are ignored in that case.
                return bigQuery.GetCustomerStaffByCustomerCode(CustomerCode.Trim(), out Customer);
            }
            else
            {
                // Without a code, null parts become empty strings and the rest are trimmed.
                // GetCustomerStaffByNameAndCity receives the surname first, then the first name,
                // then the city.
                string sname = "", fname = "", cname = "";
                if (Surname != null)
                    sname = Surname.Trim();
                if (Name != null)
                    fname = Name.Trim();
                if (City != null)
                    cname = City.Trim();
                return this.bigQuery.GetCustomerStaffByNameAndCity(sname, fname, cname, out Customer);
            }
        }

        /// <summary>
        ///  Ottine l'oggetto tessera in base ai parametri dati
        /// </summary>
        /// <param name="CardCode"></param>
        /// <param name="TagCode"></param>
        /// <param name="Card"></param>
        /// <returns></returns>
        private bool GetCardObject(string CardCode, string TagCode, out BIG.Database.Classes.BIGCardDB Card)
        {
            // Inizializzazioni
            Card = null;

            // CardCode takes precedence when it is not blank. Otherwise TagCode chooses the
            // lookup: "0x04A1B2" searches CARDUID for 04A1B2, while "123456" parses to card number
            // 123456. Anything else, including an uppercase "0X" prefix, returns false with Card
            // null. CardCode must not be null, and TagCode must not be null when CardCode is
            // blank, because both are trimmed.
            string cardCode = CardCode.Trim();
            if(cardCode!="")
            {
                // Vedo se esiste la tessera
                return bigQuery.GetCardByCardCode(cardCode, out Card);
            }
            else
            {
                string cardUID = TagCode.Trim();
                if(cardUID.StartsWith("0x"))
                {
                    cardUID = cardUID.Substring(2);
                    List<BIG.Database.Classes.BIGCardDB> cards = new List<BIG.Database.Classes.BIGCardDB>();
                    // Single quotes are doubled so the UID stays inside the SQL string literal.
                    if (bigQuery.GetCardsByWhereClause("CARDUID='"+cardUID.Replace("'", "''")+"'", out cards))
                    {
                        if (cards.Count>0)
                        {
                            // Several cards can share a UID. The last one in the returned list is
                            // taken, and an empty list returns false.
                            Card = cards[cards.Count-1];
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                {
                    UInt64 tgCode = 0;
                    if (UInt64.TryParse(cardUID, out tgCode))
                    {
                        return bigQuery.GetCardByCardNumber(tgCode, out Card);
                    }
                    else
                    {
                        return false;
                    }
                }
                
            }
        }

        /// <summary>
        /// Scrive la tessera
        /// </summary>
        /// <param name="CardProgrammerCode"></param>
        /// <returns></returns>
        private bool WriteKey(ref BIG.Database.Classes.BIGCardDB Card, string CardProgrammerCode,bool SaveOnDatabase)
        {
            // Programs a physical card through the named programmer in blocking steps: check the
            // virgin state, initialise or re-initialise, write the access-control data, and
            // optionally write CISA lock data. It returns true once the access-control data is
            // written, whatever happens in the CISA step. The card is saved as programmed only
            // when SaveOnDatabase is true.
            if (bigLogger != null)
                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilMajor, "WriteKey: write card with ID "+Card.ID+", with CardProgrammerCode "+CardProgrammerCode + " (saveOnDatabase:"+SaveOnDatabase+")");
            
            bool result = false;
            try
            {
                // A card to be saved is kept in a field during the write so the confirmation
                // handler can store the UID the programmer returns. It is reset to null at the end
                // of the try block.
                this.currentCardToWrite = SaveOnDatabase ? Card : null;

                // Prendo il gateway del writer tag
                int indexWriterGateway = this.cardProgrammerGateways.FindIndex(delegate(BIGGatewayClient cp) { return cp.Name.ToUpper() == CardProgrammerCode.Trim().ToUpper(); });
                // Gateway codes are compared trimmed and uppercased, so " cp1 " finds gateway CP1.
                // An unknown code is reported as ERROR_CARD_PROGRAMMER_NOT_FOUND and the method
                // returns false.
                if (indexWriterGateway > -1)
                {
                    // Per prima cosa azzero la tessera e controllo se ho bisogno di inizializzarla
                    DataReceivedMessage result1;
                    long messageID;
                    // Check card unitializied
                    result1 = cardProgrammerGateways[indexWriterGateway].ReadWaiting(out messageID, "", "AC_CARD_VIRGIN", 0, BIG.Static.Enum.Priority.prForced);
                    bool ok = false;
                    // A card reported as present and unwritten is sent AC_INITIALIZE, and any
                    // other read value gets AC_REINITIALIZE. If the virgin check itself fails, ok
                    // stays false and no card data is written.
                    if (result1.Result)
                    {
                        if (result1.Value == ((short)BIG.Static.Enum.CardVirginInformation.ciPresentUnwritenSmartCard).ToString())
                        {
                            result1 = cardProgrammerGateways[indexWriterGateway].WriteWaiting(out messageID, "", "AC_INITIALIZE", "", BIG.Static.Enum.Priority.prLowest, BIG.Static.Enum.WriteCase.wcWrite);

                            if (result1.Result)
                                ok = true;
                            else
                                LogAndSendErrorEvent(ERROR_CARD_INITIALIZE_FAILED, "WriteKey", "Card initialize failed!");
                        }
                        else
                        {
                            result1 = cardProgrammerGateways[indexWriterGateway].WriteWaiting(out messageID, "", "AC_REINITIALIZE", "", BIG.Static.Enum.Priority.prLowest, BIG.Static.Enum.WriteCase.wcWrite);

                            if (result1.Result)
                                ok = true;
                            else
                                LogAndSendErrorEvent(ERROR_CARD_REINITIALIZE_FAILED, "WriteKey", "Card RE-initialize failed! "+ result1.GatewayErrorDescription);
                        }

                        if (bigLogger != null) bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilMajor, "WriteKey: inizialize card result "+ok);
                    }
                    else
                    {
                        LogAndSendErrorEvent(ERROR_CARD_CHECKING_CARD_VIRGIN_FAILED, "WriteKey", "Checking card virgin failed! " + result1.GatewayErrorDescription);
                    }

                    // Se risulta già inizializzato oppure dopo l'inizializzazione continuo
                    if (ok)
                    {
                        // The access-control payload combines plantCode, the card number and type,
                        // and the constant CARDEXPIRATIONDATE rather than the card's own
                        // ExpirationDate. The card's own expiry reaches the bus readers through
                        // UpdateCardOnBus.
                        string cardData = BIG.Static.AccessControl.MakeCardDataWCP(this.plantCode, Card.CardNumber, Card.CardType, BIG.Static.AccessControl.CARDEXPIRATIONDATE);
                        result1 = cardProgrammerGateways[indexWriterGateway].WriteWaiting(out messageID, "", "AC_CARDDATA", cardData, BIG.Static.Enum.Priority.prForced, BIG.Static.Enum.WriteCase.wcWrite);
                        if (bigLogger != null) bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilMajor, "WriteKey: write card result " +result1.Result + " (saveOnDatabase:" + SaveOnDatabase + ")");
                        
                        if (result1.Result)
                        {
                            // The lock step runs only when the CISAActive setting is on and CISA
                            // objects exist. Each of the three options is detected by searching
                            // CISAOptions for that option's integer value as text.
                            if (this.cisaAccessControlInterfaceActive && this.existsCISAObjects)
                            {
                                bool privacy = Card.CISAOptions.Contains(Convert.ToString((int)BIG.Static.Enum.CISAOption.privacy));
                                bool office = Card.CISAOptions.Contains(Convert.ToString((int)BIG.Static.Enum.CISAOption.office));
                                bool history = Card.CISAOptions.Contains(Convert.ToString((int)BIG.Static.Enum.CISAOption.history));


                                // Metto la differenza di orario d'ingresso
                                string cisaTimeScheduler = "";
                                string cisaBuildingNameDescription = "";
                                List<BIG.Database.Classes.BIGCardEnvironmentDB> currentCardsEnvironments;
                                // The first valid building-lock link of the card supplies the
                                // building description. Its second time slot supplies the
                                // schedule, unless that slot is 1.
                                if (this.bigQuery.GetCardEnvironmentByWhereClause("ID_CARD = " + Card.ID + " AND ID_ENVIRONMENT IN (SELECT DISTINCT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT = "+ (int)BIG.Static.Enum.EnvironmentType.CISA_BuildingLock + ") AND VALID = 1", out currentCardsEnvironments))
                                {
                                    BIG.Database.Classes.BIGEnvironmentDB envData;
                                    if (this.bigQuery.GetEnvironmentByID(currentCardsEnvironments[0].IDEnvironment, out envData))
                                    {
                                        cisaBuildingNameDescription = envData.CustomDescription;
                                        if (currentCardsEnvironments[0].IDTimeSlot2!=1)
                                            cisaTimeScheduler = this.bigQuery.GetCISATimeShiftAsString(currentCardsEnvironments[0].IDTimeSlot2);
                                    }
                                }

                                List<string> areas = new List<string>();
                                if (this.bigQuery.GetCardEnvironmentByIDCard(Card.ID, out currentCardsEnvironments))
                                {
                                    // Collects the area names. An area-lock link is always kept, a
                                    // room is kept only if it has at least one CISA-manufacturer
                                    // device, and any other environment type is skipped. Staff
                                    // cards list area-lock descriptions; guest cards list the
                                    // NRoom of every kept environment, area locks included. The
                                    // first link whose second time slot is not 1 sets the schedule
                                    // if the building did not.
                                    for (int i = 0; i < currentCardsEnvironments.Count; i++)
                                    {
                                        if (currentCardsEnvironments[i].IsValid)
                                        {
                                            BIG.Database.Classes.BIGEnvironmentDB envData;
                                            if (this.bigQuery.GetEnvironmentByID(currentCardsEnvironments[i].IDEnvironment, out envData))
                                            {
                                                if (envData.TypeEnvironment != BIG.Static.Enum.EnvironmentType.CISA_AreaLock)
                                                {
                                                    if (envData.TypeEnvironment != BIG.Static.Enum.EnvironmentType.environmentRoom)
                                                        continue;
                                                    List<BIG.Database.Classes.BIGDeviceDB> devices;
                                                    if (!bigQuery.GetDevicesByManufacturerSystemAndWhere(BIG.Static.Enum.ManufacturerSystem.CISA, " DEVICES.ID IN (SELECT ID_dEVICE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT = " + envData.ID + ")", out devices))
                                                    {
                                                        continue;
                                                    }
                                                }
                                                if (envData.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CISA_AreaLock && Card.CardType != BIG.Static.Enum.CardType.guest)
                                                    areas.Add(envData.CustomDescription);
                                                else if (Card.CardType == BIG.Static.Enum.CardType.guest)
                                                    areas.Add(envData.NRoom);
                                                // Inserisco l'unico slot
                                                if (currentCardsEnvironments[i].IDTimeSlot2!=1)
                                                    if (cisaTimeScheduler == "")
                                                        cisaTimeScheduler = this.bigQuery.GetCISATimeShiftAsString(currentCardsEnvironments[i].IDTimeSlot2);
                                            }
                                        }
                                    }
                                }
                                // When no time slot was found, a constant default schedule string
                                // is used.
                                if (cisaTimeScheduler == "")
                                    cisaTimeScheduler = "1111111%00:00%23:45%00:00%23:45";

                                // Lock data is written only when at least one area was collected.
                                // A building with no areas logs an error for a guest or staff card
                                // instead.
                                if (cisaBuildingNameDescription != "" || areas.Count>0)
                                {
                                    if (areas.Count > 0)
                                    {
                                        string nameSurname = "???";
                                        string firstName = "???";
                                        BIG.Database.Classes.BIGCustomerStaffDB cust;
                                        if (this.bigQuery.GetCustomerStaffByID(Card.IDCustomer, out cust))
                                        {
                                            nameSurname = cust.Surname;
                                            firstName = cust.Name;
                                        }
                                        // A start date already in the past is replaced by local
                                        // now minus the encoder delta, so it follows the encoder
                                        // clock. A resulting second above 50 is pushed 10 seconds
                                        // forward. With delta 0 at 10:00:55 the start becomes
                                        // 10:01:05. With delta 30 at 10:00:20 it becomes 09:59:50
                                        // and stays, because 50 is not above 50.
                                        DateTime now = DateTime.Now;
                                        if (Card.ValidFromDate.CompareTo(now) < 0)
                                        {
                                            Card.ValidFromDate = now.AddSeconds(-1 * this._cisaEncoderTimestampDeltaSeconds);
                                            if (Card.ValidFromDate.Second > 50)
                                                Card.ValidFromDate = Card.ValidFromDate.AddSeconds(10);
                                        }
                                        // Guest cards are capped at 365 days of lock validity. A
                                        // 400-day span is written as the start plus 365 days, at
                                        // the expiration's hour, minute and second. Other card
                                        // types keep their full expiration.
                                        Card.ExpirationDateWrittenCISA = Card.ExpirationDate;
                                        if (Card.CardType == BIG.Static.Enum.CardType.guest && (Card.ExpirationDate - Card.ValidFromDate).Days > 365)
                                        {
                                            DateTime tempDate = Card.ValidFromDate.AddDays(365);
                                            Card.ExpirationDateWrittenCISA = new DateTime(tempDate.Year,tempDate.Month,tempDate.Day,Card.ExpirationDate.Hour, Card.ExpirationDate.Minute, Card.ExpirationDate.Second);
                                        }
                                        // The card-type argument is the integer 0 for guest cards
                                        // and 1 for all others, cast to CardType. The customer
                                        // text is the surname followed by the first name, or "???
                                        // ???" when the customer is not found.
                                        string cardDataCISA = BIG.Static.AccessControl.MakeCardDataCISAWCP((BIG.Static.Enum.CardType)Convert.ToInt32(Card.CardType != BIG.Static.Enum.CardType.guest), Card.ValidFromDate, Card.ExpirationDateWrittenCISA, areas, cisaBuildingNameDescription, nameSurname + " " + firstName, privacy, office, history, Card.CISANCopy, cisaTimeScheduler);
                                        result1 = cardProgrammerGateways[indexWriterGateway].WriteWaiting(out messageID, "", "AC_CISA_CARDDATA", cardDataCISA, BIG.Static.Enum.Priority.prLow, BIG.Static.Enum.WriteCase.wcWrite);
                                        if (!result1.Result)
                                        {
                                            // MinValue marks that no lock expiration was written.
                                            // The card still counts as programmed, because result
                                            // is set true below.
                                            Card.ExpirationDateWrittenCISA = DateTime.MinValue;
                                            this.LogAndSendErrorEvent(ERROR_CARD_WRITING_CISA_DATA_FAILED, "WriteKey", "Writing CISA card data failed! " + result1.GatewayErrorDescription);
                                        }
                                    }
                                    else if (Card.CardType == BIG.Static.Enum.CardType.guest)
                                    {
                                        this.LogAndSendErrorEvent(ERROR_CARD_WRITING_CISA_DATA_FAILED, "WriteKey", "CISA guest card without access to room!");
                                    }
                                    else
                                    {
                                        this.LogAndSendErrorEvent(ERROR_CARD_WRITING_CISA_DATA_FAILED, "WriteKey", "CISA staff card without access to zone!");
                                    }

                                }
                            }
                            result = true;

                            // This save stores the CISA fields set above as well as the programmed
                            // state. When SaveOnDatabase is false, those changes stay only on the
                            // in-memory object.
                            if (SaveOnDatabase)
                            {
                                Card.State = BIG.Static.Enum.CardState.programmed;
                                Card.SaveChanges(PMSInterface.pmsUserName);
                            }

                        }
                        else
                        {
                            LogAndSendErrorEvent(ERROR_CARD_WRITING_AC_DATA_FAILED, "WriteKey", "Writing AC card data failed! " + result1.GatewayErrorDescription);
                        }
                    }

                }
                else
                {
                    LogAndSendErrorEvent(ERROR_CARD_PROGRAMMER_NOT_FOUND, "WriteKey", "Card programmer '"+CardProgrammerCode+"' not found!");
                }
                this.currentCardToWrite = null;
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "WriteKey", ex.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Aggiorna le tessere con gli accessi comuni
        /// </summary>
        /// <param name="IDCardNew"></param>
        /// <returns></returns>
        private bool AddCommonAccesses(int IDCardNew)
        {
            // Reads the PMS_CommonAccesses XML setting and links card IDCardNew, with time slot 1,
            // to every CommonAccess whose Default attribute is true. Only common environments
            // qualify, plus the first building-lock environment met. Other types and unknown room
            // numbers are skipped. A missing or non-boolean Default makes Convert.ToBoolean throw,
            // which ends the loop, keeps the links already saved, and returns false.
            bool result = true;

            try
            {
                // APRIAMO E LEGGIAMO CommonAccess Parametro
                string data = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "Name", "PMS_CommonAccesses", "Value", "", true).ToString();
                if (data != "")
                {
                    // CommonAccess
                    //	Codice, stringa
                    //	RoomNumber, stringa
                    //	Default (è modificabile via key con funzione apposita), bool			
                    XmlDocument myDoc = new XmlDocument();

                    //load the buffer into the XmlDocument 
                    myDoc.LoadXml(data);

                    //Provide a simple way to get to the navigational methods of the document
                    System.Xml.XPath.XPathNavigator nav = myDoc.CreateNavigator();
                    // The path is absolute, so the setting must be shaped like
                    // <Root><CommonAccesses><CommonAccess Code="POOL" RoomNumber="P1"
                    // Default="True"/></CommonAccesses></Root>. GetRoomNumber and
                    // GetDefaultRoomNumbers use //CommonAccess instead and accept any nesting.
                    System.Xml.XPath.XPathExpression expr = nav.Compile("/Root/CommonAccesses/CommonAccess");
                    System.Xml.XPath.XPathNodeIterator iterator = nav.Select(expr);
                    bool alreadyExistStaffCommonRoom = false;
                    while (iterator.MoveNext())
                    {
                        string roomNumber = iterator.Current.GetAttribute("RoomNumber", "");
                        string code = iterator.Current.GetAttribute("Code", "");
                        bool defaultGrant = Convert.ToBoolean(iterator.Current.GetAttribute("Default", ""));
                        if (defaultGrant)
                        {
                            BIG.Database.Classes.BIGEnvironmentDB env;
                            bigQuery.GetEnvironmentByRoomNumber(roomNumber, out env);
                            if (env!=null)
                            {
                                if (env.TypeEnvironment == BIG.Static.Enum.EnvironmentType.environmentCommon ||
                                    (env.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CISA_BuildingLock && !alreadyExistStaffCommonRoom))
                                {

                                    // At most one building-lock environment is linked per card,
                                    // however many building-lock entries have Default true.
                                    if (env.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CISA_BuildingLock)
                                        alreadyExistStaffCommonRoom = true;

                                    BIG.Database.Classes.BIGCardEnvironmentDB cardEnv = new BIG.Database.Classes.BIGCardEnvironmentDB(ref bigLogger, bigQuery.ConnectionString, this.traceActive);
                                    cardEnv.IDCard = IDCardNew;
                                    cardEnv.IDEnvironment = env.ID;
                                    cardEnv.IsValid = true;
                                    cardEnv.IDTimeSlot = 1;

                                    cardEnv.SaveChanges(PMSInterface.pmsUserName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "AddCommonAccesses", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Crea la tessera per l'ospite con gli accessi pressi dalle camere designate
        /// </summary>
        /// <param name="Customer"></param>
        /// <param name="RoomsID"></param>
        /// <param name="StartValidityDate"></param>
        /// <param name="ExpirationDate"></param>
        /// <param name="CardCode"></param>
        /// <param name="AddDefaultCommonAccess"></param>
        /// <returns></returns>
        private BIG.Database.Classes.BIGCardDB CreateCardForRoomsID(BIG.Database.Classes.BIGCustomerStaffDB Customer, List<int> RoomsID, DateTime StartValidityDate, DateTime ExpirationDate, string CardCode, bool AddDefaultCommonAccess)
        {
            try
            {
                // Creates and saves a guest card for Customer, then one valid, unlocked link with
                // time slot 1 for each ID in RoomsID, then optionally the default common accesses.
                // The card must be saved first because the links need its ID. Nothing is sent to
                // the bus or a programmer here. On an exception it returns null, and any rows
                // already saved stay in place.
                BIG.Database.Classes.BIGCardDB Card = new BIG.Database.Classes.BIGCardDB(ref bigLogger, bigQuery.ConnectionString,this.traceActive);
                Card.BusWritten = false; // lo supponiamo false
                Card.IDCustomer = Customer.ID;
                Card.CardCode = CardCode.Trim();
                Card.CardType = BIG.Static.Enum.CardType.guest;
                Card.CardIdentification = bigQuery.GetNewCardIDByIDCustomer(Customer.ID, Card.CardKind);
                Card.CardNumber = bigQuery.GetNewCardNumberByCardType(BIG.Static.Enum.CardType.guest);
                Card.ExpirationDate = ExpirationDate;
                Card.State = BIG.Static.Enum.CardState.created;
                Card.IsValid = true;
                Card.ValidFromDate = StartValidityDate;
                // When CisaDefaultOverridePrivacy is on, which is the default, the card's CISA
                // options hold only the privacy value.
                if (BIG.Static.DB.GetDatabaseParameterAsBool(this.bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CisaDefaultOverridePrivacy", "VALUE", true,true))
                {
                    Card.CISAOptions = ( ((int)BIG.Static.Enum.CISAOption.privacy).ToString());
                }
                Card.SaveChanges(PMSInterface.pmsUserName);

                for (int i = 0; i < RoomsID.Count; i++)
                {

                    BIG.Database.Classes.BIGCardEnvironmentDB cardEnv = new BIG.Database.Classes.BIGCardEnvironmentDB(ref bigLogger, bigQuery.ConnectionString,this.traceActive);
                    cardEnv.IDCard = Card.ID;
                    cardEnv.IDEnvironment = RoomsID[i];
                    cardEnv.IDTimeSlot = 1;
                    cardEnv.Locked = false;
                    cardEnv.IsValid = true;

                    cardEnv.SaveChanges(PMSInterface.pmsUserName);
                }

                if (AddDefaultCommonAccess)
                {
                    AddCommonAccesses(Card.ID);
                }

                return Card;
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "CreateCardForRoomsID", ex.Message);
                return null;
            }
        }

        // INIT BIG SERVER 3
        public bool InitBIGServer3()
        {
            // Creates the server COM object and its event sink, links them through the connection
            // point for IBIGServer3Events, attaches the handlers, then applies settings from the
            // registry. It does not connect; StartCommunications calls ConnectToMasterGateway, so
            // this method must run first.
            bool result = true;

            try
            {
                // Interfaccia BIG Server 3
                bigSrv3 = new BIGServer3.BIGServer();
                // Sink per BIG Server 3
                bigSrv3EventSink = new BIG.Shared.Classes.BIGServer3EventSink();
                // Collegamento server/sink
                System.Runtime.InteropServices.ComTypes.IConnectionPointContainer cpc = bigSrv3 as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
                System.Guid g = typeof(BIGServer3.IBIGServer3Events).GUID;
                int cookie;
                System.Runtime.InteropServices.ComTypes.IConnectionPoint cp;
                cpc.FindConnectionPoint(ref g, out cp);
                // Advise registers the sink with the server, so server events reach its handlers.
                cp.Advise(bigSrv3EventSink, out cookie);
                // Attacco gli eventi del BIGServer
                AttachBIGServer3Events();
                // Stringa di connessione
                bigSrv3.DBConnectionString = bigServerConnectionString;
                // Aggiornamento dati non presenti nel tree
                bigSrv3.UpdateNotTreeAddresses = true;
                // Indirizzo e porta
                bigSrv3.MasterGatewayHost = BIG.Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "MasterGatewayHost", "127.0.0.1", true);
                // The host and port fall back to the loopback host and 4321 when the registry has
                // no value. With MasterGatewayUseCrypto on, the key is decrypted from
                // MasterGatewayCryptoKey; otherwise the key is empty.
                bigSrv3.MasterGatewayPort = BIG.Static.Registry.GetKeyFromRegAsInt("Software\\Melveto\\WCS", "MasterGatewayPort", 4321, true);
                // Gestione criptografia
                if (BIG.Static.Registry.GetKeyFromRegAsBool("Software\\Melveto\\WCS", "MasterGatewayUseCrypto", false, false))
                    bigSrv3.CryptoKey = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.basicCyphering, BIG.Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "MasterGatewayCryptoKey", ""), "CRYPTO_KEY_PLACEHOLDER");
                else
                    bigSrv3.CryptoKey = "";
                // BIG Server 3 Decimal digit
                bigSrv3.DecimalDigits = 1;
            }
            catch (Exception ex)
            {
                // Failures are reported under the procedure name LoadFalconGatewaySettings.
                LogAndSendErrorEvent(ERROR_EXCEPTION, "LoadFalconGatewaySettings", ex.Message);
                result = false;
            }

            return result;

        }

        // LOAD CARD PROGRAMMER GATEWAY SETTINGS

        /// <summary>
        /// Recupera impostazioni gateway card programmer.
        /// Attenzione: i comandi per i gateway relativi ai card programer sono inseriti nel BIG Server 3
        /// </summary>
        public bool LoadCardProgrammerGatewaySettings()
        {
            // Rebuilds the programmer gateway list from the
            // PMS_CardProgrammerGatewayConnectionSettings XML setting. It creates one
            // BIGGatewayClient per Gateway element and wires its five events. The clients are only
            // configured here; StartCommunications connects them. Returns true when at least one
            // gateway was loaded.
            bool result;

            try
            {
                // LETTURA DATI DI CONFIGURAZIONE GATEWAY CARD PROGRAMMER
                cardProgrammerGateways?.Clear();
                cardProgrammerGateways = null;
                cardProgrammerGateways = new List<BIGGatewayClient>();
                string connectionSettings = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_CardProgrammerGatewayConnectionSettings", "VALUE", "", true);
                if (connectionSettings.Trim() != "")
                {
                    // Connection Settings
                    //	<Gateway   code ="" Host="" Port="" UseCryptography="" CryptoKey=""/>
                    XmlDocument data = new XmlDocument();
                    data.LoadXml(connectionSettings);
                    //Provide a simple way to get to the navigational methods of the document
                    System.Xml.XPath.XPathNavigator nav = data.CreateNavigator();
                    // Execute Query
                    string query = @"Root//Gateways//Gateway";
                    // Attributes are matched case-sensitively as Code, Host, Port, UseCryptography
                    // and CryptoKey, for example <Root><Gateways><Gateway Code="cp1" Host="prog1"
                    // Port="5000"/></Gateways></Root>. Code is trimmed and uppercased, so that
                    // gateway is named CP1 and WriteKey or ReadKey must be given cp1 or CP1.
                    System.Xml.XPath.XPathNodeIterator navIt = nav.Select(query);
                    while (navIt.MoveNext())
                    {
                        string gatewayCode = navIt.Current.GetAttribute("Code", "").Trim().ToUpper();
                        string gatewayHost = navIt.Current.GetAttribute("Host", "").Trim();
                        // A Gateway element without a Host or a Port aborts the whole load with
                        // false. Gateways added before it stay in the list.
                        if (gatewayHost != "")
                        {
                            string gatewayPort = navIt.Current.GetAttribute("Port", "");
                            if (gatewayPort != "")
                            {
                                string gatewayUseCrypto = navIt.Current.GetAttribute("UseCryptography", "");
                                // UseCryptography defaults to FALSE, and only a case-insensitive
                                // match of True decrypts CryptoKey. Convert.ToBoolean below
                                // accepts true or false in any case and throws on other text. The
                                // catch turns that into a false result, and a non-numeric Port
                                // does the same.
                                if (gatewayUseCrypto == "")
                                    gatewayUseCrypto = "FALSE";
                                bool promptUseCrypto = false;
                                if (gatewayUseCrypto.ToUpper() == bool.TrueString.ToUpper())
                                    promptUseCrypto = true;
                                string cryptoKey = "";
                                if (promptUseCrypto)
                                    cryptoKey = BIG.Static.Cryptography.DecryptMessage(BIG.Static.Enum.CryptographyAlgorithm.basicCyphering, navIt.Current.GetAttribute("CryptoKey", ""), "CRYPTO_KEY_PLACEHOLDER");
                                BIGGatewayClient cpgw = new BIGGatewayClient(gatewayCode);
                                cpgw.Host = gatewayHost;
                                cpgw.Port = Convert.ToInt32(gatewayPort);
                                cpgw.UseCryptography = Convert.ToBoolean(gatewayUseCrypto);
                                cpgw.CryptoKey = cryptoKey;
                                cpgw.TransactTimeout = 30000; //30 SECONDS
                                // The client is added to the list before its events are attached;
                                // both happen before any connection is opened.
                                this.cardProgrammerGateways.Add(cpgw);
                                // Collega Eventi Gateway
                                cpgw.OnGatewayClientDataMessage += new GatewayClientDataMessageDelegate(CardProgrammerGateway_OnGatewayClientDataMessage);
                                cpgw.OnGatewayClientConnectionStatusChange += new GatewayClientConnectionStatusChangeDelegate(CardProgrammerGateway_OnGatewayClientConnectionStatusChange);
                                cpgw.OnGatewayClientInfoMessage += new GatewayClientInfoMessageDelegate(CardProgrammerGateway_OnGatewayClientInfoMessage);
                                cpgw.OnGatewayClientConfirmationMessage += new GatewayClientConfirmationMessageDelegate(CardProgrammerGateway_OnGatewayClientConfirmationMessage);
                                cpgw.OnGatewayClientError += new GatewayClientErrorDelegate(CardProgrammerGateway_OnGatewayClientError);
                            }
                            else
                            {
                                LogAndSendErrorEvent(this.ERROR_CARDPROGRAMMER_GATEWAY_SETTINGS_NOT_DEFINED, "LoadCardProgrammerGatewaySettings", "Card programmer gateway settings not defined!");
                                return false;
                            }
                        }
                        else
                        {
                            LogAndSendErrorEvent(this.ERROR_CARDPROGRAMMER_GATEWAY_SETTINGS_NOT_DEFINED, "LoadCardProgrammerGatewaySettings", "Card programmer gateway settings not defined!");
                            return false;
                        }
                    }
                    if (this.cardProgrammerGateways.Count > 0)
                        result = true;
                    else
                    {
                        LogAndSendErrorEvent(this.ERROR_CARDPROGRAMMER_GATEWAY_SETTINGS_NOT_DEFINED, "LoadCardProgrammerGatewaySettings", "Card programmer gateway settings not defined!");
                        result = false;
                    }
                }
                else
                {
                    LogAndSendErrorEvent(this.ERROR_CARDPROGRAMMER_GATEWAY_DB_PARAMETER_NOT_DEFINED, "LoadCardProgrammerGatewaySettings", "Card programmer gateway settings database parameter not defined!");
                    result = false;
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "LoadCardProgrammerGatewaySettings", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Replaces the logger: an existing one is closed first, then a new one is created from the
        /// registry path, level and retention days, which default to the current directory, verbose
        /// and 15 days. The constructor calls this before creating BIGQuery, which receives the
        /// logger.
        /// </summary>
        public bool StartLogging()
        {
            try
            {
                if (bigLogger!=null)
                {
                    bigLogger.Close();
                    bigLogger = null;
                }

                // Logging levels
                string pLogFullPath = BIG.Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "LogFullPath", ".", true);
                int pLogLevel = BIG.Static.Registry.GetKeyFromRegAsInt("Software\\Melveto\\WCS", "LogLevel", (int)BIG.Static.Enum.InfoLevel.ilVerbose, true);
                int pLogFileExpirationDays = BIG.Static.Registry.GetKeyFromRegAsInt("Software\\Melveto\\WCS", "LogFileExpirationDays", 15, true);

                DateTime today = System.DateTime.Now;

                // Create new logger
                bigLogger = new BIG.Shared.Classes.Logger(pLogFullPath, "PMSInterface", pLogLevel, pLogFileExpirationDays, false);
                bigLogger.WriteLogHeader("PMSInterface");
                return true;
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "StartLogging", ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Avvia le comunicazioni con i gateway
        /// </summary>
        /// <returns></returns>
        public bool StartCommunications()
        {
            // Connects the server to the master gateway, then disconnects and reconnects each
            // programmer gateway that has a non-blank host and a positive port. An invalid entry
            // makes the result false, but the rest are still connected. ConnectToMasterGateway is
            // called outside the try, so it throws to the caller if InitBIGServer3 has not run.
            bool result = true;
            bigSrv3.ConnectToMasterGateway();
            try
            {
                for (int i=0;i<this.cardProgrammerGateways.Count;i++)
                {
                    this.cardProgrammerGateways[i].Disconnect();
                    if (this.cardProgrammerGateways[i].Host.Trim() != "" && this.cardProgrammerGateways[i].Port > 0)
                        this.cardProgrammerGateways[i].Connect();
                    else
                    {
                        result = false;
                        LogAndSendErrorEvent(ERROR_CARDPROGRAMMER_GATEWAY_INVALID_SETTINGS, "StartCommunications", "Card programmer gateway code " + this.cardProgrammerGateways[i].Name + " invalid settings (host or port)!");
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                LogAndSendErrorEvent(ERROR_EXCEPTION, "StartCommunications", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Stoppa tutte le comunicazioni
        /// </summary>
        public void StopCommunications()
        {
            // Disconnects the programmer gateways only. The server connection is closed by Close.
            try
            { 
                for (int i = 0; i < this.cardProgrammerGateways.Count; i++)
                {
                    this.cardProgrammerGateways[i].Disconnect();
                }                    
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "StopCommunications - Card programmer gateway", ex.Message);
            }
        }


        /// <summary>
        /// Chiusura e liberazione delle risorse
        /// </summary>
        public void Close()
        {
            // Tears down in order: the programmer gateways are disconnected, server events are
            // detached before logout and close, and bigSrv3 is set to null so
            // OnEventAddressUpdated ignores late callbacks. Then the logger is closed, the
            // gateways are disposed, and the list and bigQuery are set to null. The object cannot
            // be used afterwards, because bigQuery is created only in the constructor.
            try
            {
                StopCommunications();

                // Chiusura BIG Server 3
                if (this.bigSrv3 != null)
                {
                    DetachBIGServer3Events();
                    this.bigSrv3.Logout();
                    this.bigSrv3.Close();
                    this.bigSrv3 = null;
                }
                
                // Chiusura del logger
                if (bigLogger!=null)
                    bigLogger.Close();
                // Set to null even when it was already null, so any error logged below skips
                // logging through the null checks in LogAndSendErrorEvent.
                bigLogger = null;

                for (int i=0;i<this.cardProgrammerGateways.Count;i++)
                {
                    this.cardProgrammerGateways[i].Dispose();
                    this.cardProgrammerGateways[i] = null;
                }
                this.cardProgrammerGateways.Clear();
                this.cardProgrammerGateways = null;
                bigQuery = null;

              
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "Close", ex.Message);
            }
        }

        /// <summary>
        /// Annulla gli errori pendenti
        /// </summary>
        /// <returns></returns>
        public void ResetLastError()
        {
            // After this, LastErrorCode stays 0 until the next LogAndSendErrorEvent call, so a
            // caller can tell whether an operation recorded an error.
            this.lastErrorCode = ERROR_NOERROR;
            this.lastErrorDescription = "No error";
        }

        /// <summary>
        /// Set di un parametro
        /// </summary>
        /// <param name="ParameterName"></param>
        /// <param name="ParameterValue"></param>
        /// <returns></returns>
        public bool SetParameter(string ParameterName, string ParameterValue)
        {
            // Writes to the SETTINGS table by NAME and VALUE, the same table the settings read in
            // this class come from. The name is trimmed; the value is stored as given.
            return BIG.Static.DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", ParameterName.Trim(), "VALUE", ParameterValue);
        }

        /// <summary>
        /// Get di un parametro
        /// </summary>
        /// <param name="ParameterName"></param>
        /// <param name="ParameterDefaultValue"></param>
        /// <returns></returns>
        public string GetParameter(string ParameterName, string ParameterDefaultValue)
        {
            // Returns the default when the name is missing. The stored value is converted with
            // ToString.
            return BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", ParameterName.Trim(), "VALUE", ParameterDefaultValue, true).ToString();
        }

        /// <summary>
        /// Ottiene il tipo di un'ambiente in base al suo numero di camera
        /// </summary>
        /// <param name="NRoom"></param>
        /// <returns></returns>
        public BIG.Static.Enum.EnvironmentType GetEnvironmentTypeByNRomm(string NRoom)
        {
            // An unknown room number returns environmentCommon, the same as a real common
            // environment, so the result alone cannot tell the two apart.
            BIG.Database.Classes.BIGEnvironmentDB env = null;
            if (this.bigQuery.GetEnvironmentByRoomNumber(NRoom, out env))
            {
                return env.TypeEnvironment;
            }
            else
            {
                return BIG.Static.Enum.EnvironmentType.environmentCommon;
            }
        }

        #region RESERVATION MANAGEMENT
        
        /// <summary>
        /// Crea una prenotazione - CANCELLABLE
        /// </summary>
        /// <param name="RoomNumber"></param>
        /// <param name="Title"></param>
        /// <param name="FirstName"></param>
        /// <param name="SurName"></param>
        /// <param name="City"></param>
        /// <param name="CustomerCode"></param>
        /// <param name="ArrivalDate"></param>
        /// <param name="DepartureDate"></param>
        /// <param name="ReservationCode"></param>
        /// <param name="SuiteInfo"></param>
        /// <param name="IDCustomer"></param>
        /// <param name="IDReservation"></param>
        /// <param name="IsSuite"></param>
        /// <returns></returns>
        public bool CreateReservation(string RoomNumber, string Title, string FirstName, string SurName, string City, string CustomerCode, DateTime ArrivalDate, DateTime DepartureDate, string ReservationCode, string SuiteInfo, out int IDCustomer, out int IDReservation, out bool IsSuite)
        {
            // Creates or updates the customer, then creates a reserved SelraLio row on the room,
            // or on the suite that exactly matches SuiteInfo, with a child row for each suite
            // room. It then sets the customer state and refreshes preconditioning logics. Returns
            // true only when the reservation is saved. CustomerCode, Title, FirstName, SurName and
            // City are trimmed before the try, so a null among them throws to the caller.
            bool result = false;
            IDCustomer = -1;
            IDReservation = -1;
            IsSuite = false;

            BIG.Database.Classes.BIGCustomerStaffDB Customer = null;
            BIG.Database.Classes.BIGEnvironmentDB Environment = null;

            string customerCode = CustomerCode.Trim();
            string title = Title.Trim();
            string firstName = FirstName.Trim();
            string surName = SurName.Trim();
            string city = City.Trim();

            if (bigLogger != null)
                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "CreateReservation: " + firstName + " " + surName);

            try
            {
                // Either a customer code or a surname is required. Without both, nothing is saved
                // and the method returns false.
                if (customerCode == "" && surName=="")
                {
                    LogAndSendErrorEvent(REQUIRED_PARAMETER_NOT_FOUND, "CreateReservation", "Required parameter not found!");
                }
                else
                {
                    if (customerCode != "")
                    {
                        // With a code, an existing customer is reused and its title, first name
                        // and city are overwritten. The surname changes only when one is given.
                        this.bigQuery.GetCustomerStaffByCustomerCode(customerCode, out Customer);
                        if (Customer == null) // se esiste già non lo reinserisco
                        {
                            Customer = new BIG.Database.Classes.BIGCustomerStaffDB(ref bigLogger, bigQuery.ConnectionString,this.traceActive);
                            Customer.IDType = 1; //1 ospite - 2 staff, uguale in BIGCustomerDB.cs
                            Customer.CustomerCode = customerCode;
                            Customer.State = BIG.Static.Enum.CustomerStaffState.created;
                        }
                        Customer.Title = title;
                        Customer.Name = firstName;
                        Customer.City = city;
                        if (surName!="")
                        {
                            Customer.Surname = surName;
                        }
                        Customer.SaveChanges(PMSInterface.pmsUserName);
                        IDCustomer = Customer.ID;
                    }
                    else
                    {
                        // Without a code the customer is always new and is saved twice: first to
                        // obtain its ID, then with the code CustomerCodePrefix + ID.
                        Customer = new BIG.Database.Classes.BIGCustomerStaffDB(ref bigLogger, bigQuery.ConnectionString, this.traceActive);
                        Customer.Title = title;
                        Customer.Name = firstName;
                        Customer.Surname = surName;
                        Customer.City = city;
                        Customer.IDType = 1; //1 ospite - 2 staff, uguale in BIGCustomerDB.cs
                        Customer.State = BIG.Static.Enum.CustomerStaffState.created;
                        Customer.SaveChanges(PMSInterface.pmsUserName);
                        IDCustomer = Customer.ID;
                        Customer.CustomerCode = CustomerCodePrefix + IDCustomer;
                        Customer.SaveChanges(PMSInterface.pmsUserName);
                    }
                    if (bigLogger != null)
                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "CreateReservation " + Customer.ID);

                    // Inserisco anche la prenotazione
                    if (RoomNumber.Trim() != "")
                    {
                        // The customer is already saved at this point, so an invalid room leaves
                        // it in the database without a reservation. The non-blank check uses the
                        // trimmed number, but the lookup receives RoomNumber as passed.
                        if (bigQuery.GetEnvironmentByRoomNumber(RoomNumber, out Environment))
                        {
                            // SuiteInfo is a ';'-separated room list. The booked room is prepended
                            // when it is missing, then the query looks for a suite whose member
                            // room numbers, joined with ';' in the order the query returns them,
                            // equal that string exactly. Booking room 101 with SuiteInfo 102 gives
                            // 101;102, which matches a suite listing 101;102 but not 102;101. A
                            // match replaces Environment with the suite and sets IsSuite.
                            if (SuiteInfo != "")
                            {
                                var listRoom = SuiteInfo.Split(';');
                                bool alreadyExist = false;
                                for (int i=0; i <= listRoom.GetUpperBound(0);i++)
                                {
                                    if(listRoom[i]== Environment.NRoom)
                                    {
                                        alreadyExist = true;
                                        break;
                                    }
                                }
                                if (!alreadyExist)
                                    SuiteInfo = Environment.NRoom + ";" + SuiteInfo;
                                object idSuite = bigQuery.GetScalarRequestValue("SELECT v1.ID FROM ENVIRONMENT v1 CROSS APPLY(SELECT N_ROOM + ';' FROM ENVIRONMENT_SUITE v2 INNER JOIN ENVIRONMENT ON ENVIRONMENT.ID = v2.ROOM_ID WHERE v2.SUITE_ID = v1.ID FOR XML PATH('')) D (RoomNumbers) WHERE TYPE_ENVIRONMENT="+(int)BIG.Static.Enum.EnvironmentType.environmentSuite+" AND LEFT(RoomNumbers, LEN(RoomNumbers)-1)='"+SuiteInfo.Replace("'", "''")+"'");
                                int IDEnvironmentSuiteFind = 0;
                                if(idSuite!=null && int.TryParse(idSuite.ToString(),out IDEnvironmentSuiteFind))
                                {
                                    IsSuite = true;
                                    bigQuery.GetEnvironmentByID(IDEnvironmentSuiteFind, out Environment);
                                }
                            }
                            if (bigLogger != null)
                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "CreateReservation " + Environment.ID);
                            // The server object is passed to SaveChanges by ref. AutoCheckOut and
                            // AutoCheckIn are true when their integer settings are non-zero, and
                            // are read again for every row created.
                            BIG.Database.Classes.SelraLio Reservation = new BIG.Database.Classes.SelraLio(ref bigLogger, bigQuery.ConnectionString,this.traceActive);
                            Reservation.ArrivalDate = ArrivalDate;
                            Reservation.DepartureDate = DepartureDate;
                            Reservation.IDCustomer = Customer.ID;
                            Reservation.IDEnvironment = Environment.ID;
                            Reservation.ReservationCode = ReservationCode.Trim();
                            Reservation.State = BIG.Static.Enum.ReservationState.reserved;
                            Reservation.AutoCheckOut = Convert.ToBoolean(BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckOut", "VALUE", 0, true));
                            Reservation.AutoCheckIn = Convert.ToBoolean(BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckIn", "VALUE", 0, true));
                            Reservation.SaveChanges(PMSInterface.pmsUserName, ref this.bigSrv3);
                            IDReservation = Reservation.ID;

                            // An empty code is replaced by ReservationCodePrefix + ID, which needs
                            // the first save to have produced the ID; reservation 230 becomes
                            // PMSINTERFACE_RC_230.
                            if (ReservationCode.Trim() == "")
                            {
                                Reservation.ReservationCode = ReservationCodePrefix + Reservation.ID;
                                Reservation.SaveChanges(PMSInterface.pmsUserName);
                            }
                            if (bigLogger != null)
                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "CreateReservation " + Reservation.ID);
                            // LOGICS AUTOMAGIC
                            List<int> idReservationSuite = new List<int>();
                            // For a suite, each room of the suite that belongs to this
                            // instanceGUID gets a child row. The child copies the parent's dates,
                            // code and auto flags, points to the parent through
                            // IDSuiteReservation, and gets its own preconditioning logics. The
                            // child IDs are kept so their preconditioning can be checked at the
                            // end.
                            if (Environment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.environmentSuite)
                            {
                                List<BIG.Database.Classes.BIGEnvironmentDB> environmentSuite;
                                if (bigQuery.GetEnvironmentsByQuery("SELECT ENVIRONMENT.* FROM ENVIRONMENT INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT_SUITE.ROOM_ID=ENVIRONMENT.ID AND ENVIRONMENT_SUITE.SUITE_ID=" + Environment.ID + " WHERE INSTANCEGUID='" + instanceGUID + "' AND TYPE_ENVIRONMENT=" + (int)BIG.Static.Enum.EnvironmentType.environmentRoom + ";", out environmentSuite))
                                {
                                    for (int i = 0; i < environmentSuite.Count; i++)
                                    {
                                        BIG.Database.Classes.SelraLio Reservation2 = new BIG.Database.Classes.SelraLio(ref bigLogger, bigQuery.ConnectionString, this.traceActive);
                                        Reservation2.Allday = false;
                                        Reservation2.ArrivalDate = Reservation.ArrivalDate;
                                        Reservation2.DepartureDate = Reservation.DepartureDate;
                                        Reservation2.IDEnvironment = environmentSuite[i].ID;
                                        Reservation2.IDSuiteReservation = Reservation.ID;
                                        Reservation2.State = BIG.Static.Enum.ReservationState.reserved;
                                        Reservation2.ReservationCode = Reservation.ReservationCode;
                                        Reservation2.AutoCheckOut = Convert.ToBoolean(BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckOut", "VALUE", 0, true));
                                        Reservation2.AutoCheckIn = Convert.ToBoolean(BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckIn", "VALUE", 0, true));
                                        Reservation2.SaveChanges(PMSInterface.pmsUserName, ref this.bigSrv3);

                                        idReservationSuite.Add(Reservation2.ID);

                                        // Editing records that has logics associated
                                        this.bigQuery.UpdatePreConditioningLogics(PMSInterface.pmsUserName, environmentSuite[i], Reservation2.ID);
                                        environmentSuite[i].PreConditioningEnd_Activation = BIG.Static.Enum.PreConditioningEndActivation.Reservation;
                                        environmentSuite[i].SaveChanges(PMSInterface.pmsUserName);
                                        this.bigQuery.UpdatePreConditioningEndLogics(PMSInterface.pmsUserName, environmentSuite[i], Reservation2.ID);

                                    }
                                }
                            }

                            // A customer already in hotel on another reservation stays enabled;
                            // otherwise the customer waits for check-in.
                            if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.inhotel))
                            {
                                Customer.State = BIG.Static.Enum.CustomerStaffState.enabled;
                            }
                            else
                            {
                                Customer.State = BIG.Static.Enum.CustomerStaffState.waitingcheckin;                              
                            }
                            Customer.SaveChanges(PMSInterface.pmsUserName);

                            // Editing records that has logics associated
                            this.bigQuery.UpdatePreConditioningLogics(PMSInterface.pmsUserName, Environment, Reservation.ID);
                            Environment.PreConditioningEnd_Activation = BIG.Static.Enum.PreConditioningEndActivation.Reservation;
                            Environment.SaveChanges(PMSInterface.pmsUserName);
                            this.bigQuery.UpdatePreConditioningEndLogics(PMSInterface.pmsUserName, Environment, Reservation.ID);

                            // Per il ricalcolo degli inibitori (tabella BIG GATEWAYS) devo fare il refresh del parametro
                            long msgID;
                            // The RESERVED_DB_BIGLOGICS_REFRESH write follows every
                            // preconditioning change in this class. After it,
                            // CheckForPreconditioningExecution runs for the parent and for each
                            // child with no delay.
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out msgID, BIGServer3.Priority.prLow, "srvWCSService");

                            // Check for preconditioning (today resevation) 
                            this.bigQuery.CheckForPreconditioningExecution(ref this.bigSrv3, Reservation.ID, 0);
                            for (int i = 0; i < idReservationSuite.Count; i++)
                            {
                                this.bigQuery.CheckForPreconditioningExecution(ref this.bigSrv3, idReservationSuite[i], 0);
                            }
                            result = true;
                            if (bigLogger != null)
                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "CreateReservation " + result);
                        }
                        else
                        {
                            LogAndSendErrorEvent(INVALID_ROOM_NUMBER, "CreateReservation", "Invalid RoomNumber!");
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(INVALID_ROOM_NUMBER, "CreateReservation", "Invalid RoomNumber!");
                    }
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "CreateReservation", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Aggiorna inizio fine della prenotazione in base ai parametri - ANche le tessere vengono aggiornate
        /// </summary>
        /// <param name="CurrentReservation"></param>
        /// <param name="ArrivalDate"></param>
        /// <param name="DepartureDate"></param>
        private void UpdateReservationData(ref BIG.Database.Classes.SelraLio CurrentReservation, DateTime ArrivalDate, DateTime DepartureDate)
        {
            // Data di arrivo
            bool arrivalDateModify = false;
            // DateTime.MinValue means "leave unchanged". A date equal to the stored one is not a
            // change either, so with no change nothing is saved and no logics are touched.
            if (ArrivalDate != DateTime.MinValue && CurrentReservation.ArrivalDate != ArrivalDate)
            {
                CurrentReservation.ArrivalDate = ArrivalDate;
                arrivalDateModify = true;
            }

            // Data di partenza
            bool departureDateModify = false;
            if (DepartureDate != DateTime.MinValue && CurrentReservation.DepartureDate != DepartureDate)
            {
                CurrentReservation.DepartureDate = DepartureDate;
                departureDateModify = true;
            }

            // Logics are adjusted only for reserved rows whose save succeeded. If the arrival
            // moved and preconditioning had already started, the end logic is requested at once
            // and the next preconditioning check is delayed by 30. The request value is
            // endLogicID|True|reservationID|environmentID, for example 12|True|340|8.
            if ((arrivalDateModify || departureDateModify) && CurrentReservation.SaveChanges(PMSInterface.pmsUserName))
            {
                if (CurrentReservation.State == BIG.Static.Enum.ReservationState.reserved)
                {
                    BIG.Database.Classes.BIGEnvironmentDB Environment = null;

                    if(bigQuery.GetEnvironmentByID(CurrentReservation.IDEnvironment, out Environment))
                    {
                        // Editing records that has logics associated
                        long msgID;
                        int delaySec = 0;
                        if (arrivalDateModify)
                        {
                            if (CurrentReservation.IDBigLogicPreconditioningEnd > -1 && this.bigQuery.PreconditioningStartedForReservation(CurrentReservation))
                            {
                                delaySec = 30;
                                if (bigLogger != null)
                                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "PRECONDITIONING END (ID " + CurrentReservation.IDBigLogicPreconditioningEnd + ") REQUEST EXECUTION for reservation " + CurrentReservation.ID + " on room " + CurrentReservation.NRoom);
                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", CurrentReservation.IDBigLogicPreconditioningEnd + "|" + true + "|" + CurrentReservation.ID + "|" + CurrentReservation.IDEnvironment, 0, "STRING", out msgID, BIGServer3.Priority.prLow, "srvWCSService");
                            }

                            this.bigQuery.UpdatePreConditioningLogics(PMSInterface.pmsUserName, Environment, CurrentReservation.ID);
                        }
                        if (departureDateModify)
                        {
                            this.bigQuery.UpdatePreConditioningEndLogics(PMSInterface.pmsUserName, Environment, CurrentReservation.ID);
                        }
                            // Per il ricalcolo degli inibitori (tabella BIG GATEWAYS) devo fare il refresh del parametro
                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out msgID, BIGServer3.Priority.prLow, "srvWCSService");

                        // The start and end checks run only for the date that changed, and only
                        // after the refresh.
                        if (arrivalDateModify)
                            this.bigQuery.CheckForPreconditioningExecution(ref this.bigSrv3, CurrentReservation.ID, delaySec);
                        if (departureDateModify)
                            this.bigQuery.CheckForPreconditioningEndExecution(ref this.bigSrv3, CurrentReservation.ID, 0);
                    }
                }
            }
        }

        /// <summary>
        ///  Modifica una prenotazione.
        /// </summary>
        /// <returns></returns>
        public bool EditReservation(string ReservationCode, string RoomNumber, string CustomerCode, string FirstName, string SurName, string City, DateTime ArrivalDate, DateTime DepartureDate, bool WriteWaiting, out PMSRequiredOperation[] PMSRequiredOperations)
        {
            // Changes the dates and customer details of a reservation, found by code or, when the
            // code is blank, by room plus customer. When a departure is given, it re-synchronises
            // the customer's cards with AddCard true. Returns the result of the last card update,
            // true when no departure was given, and false when nothing matched.
            bool result = false;
            PMSRequiredOperations = new PMSRequiredOperation[0];

            // Inizializzazioni
            BIG.Database.Classes.BIGCustomerStaffDB Customer = null;
            List<BIG.Database.Classes.SelraLio> Reservation = null;

            string reservationCode = ReservationCode.Trim();
            string customerCode = CustomerCode.Trim();

            try
            {
                // Esite una prenotazione con il codice corrispondente
                if (reservationCode != "")
                {
                    if (bigQuery.GetReservationByReservationCode(reservationCode, out Reservation))
                    {
                        // An empty result logs INVALID_RESERVATION_CODE, the loop below does
                        // nothing, and the method returns false.
                        if (Reservation.Count == 0)
                        {
                            LogAndSendErrorEvent(INVALID_RESERVATION_CODE, "EditReservation", "Invalid reservation code");
                        }

                        for (int i = 0; i < Reservation.Count; i++)
                        {
                            // Every non-archived row with the code is updated, so a suite's parent
                            // and children all receive the new dates.
                            if (Reservation[i].State != BIG.Static.Enum.ReservationState.archived)
                            {
                                BIG.Database.Classes.SelraLio tempRes = Reservation[i];
                                UpdateReservationData(ref tempRes, ArrivalDate, DepartureDate);

                                // Verifica esistenza cliente
                                bigQuery.GetCustomerStaffByID(Reservation[i].IDCustomer, out Customer,false);
                                // Eventualmente modifica i dati del cliente
                                if (SurName != "")
                                    Customer.Surname = SurName.Trim();
                                if (FirstName != "")
                                    Customer.Name = FirstName.Trim();
                                if (City != "")
                                    Customer.City = City.Trim();
                                // Each non-empty field is copied trimmed, but the customer is
                                // saved only when surname, first name and city are all non-empty.
                                // With only a surname given, the change is not saved.
                                if (SurName != "" && FirstName != "" && City != "")
                                    Customer.SaveChanges(PMSInterface.pmsUserName);

                                // Aggiorna le tessere
                                if (DepartureDate != DateTime.MinValue)
                                {
                                    BIG.Database.Classes.BIGEnvironmentDB envRead;
                                    // Cards are reconciled against the row's own environment with
                                    // AddCard true, which can only extend expirations.
                                    // UpdateCustomerCards reads the departure from the row, which
                                    // has already been updated above.
                                    if (bigQuery.GetEnvironmentByID(Reservation[i].IDEnvironment, out envRead))
                                        result = UpdateCustomerCards(Customer, envRead, Reservation[i], DepartureDate, true, WriteWaiting, ref PMSRequiredOperations);
                                }
                                else
                                    result = true;
                            }
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(INVALID_RESERVATION_CODE, "EditReservation", "Invalid reservation code");
                    }
                }
                // Non esiste una prenotazione con il codice corrispondente, i dati arrivano dal BigOffice
                else
                {

                    // Inizializzazioni
                    string roomNumber = RoomNumber.Trim();
                    // Blank-code path: the room must exist, and the customer is found by code or
                    // by name and city. The same save rule applies to the customer fields.
                    BIG.Database.Classes.BIGEnvironmentDB Room = null;

                    // Verifico l'esistenza della camera
                    if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Room))
                    {
                        // Verifico l'esistenza del cliente
                        if (GetCustomerObject(customerCode, FirstName, SurName, City, out Customer))
                        {
                            // Eventualmente modifica i dati del cliente
                            if (SurName != "")
                                Customer.Surname = SurName.Trim();
                            if (FirstName != "")
                                Customer.Name = FirstName.Trim();
                            if (City != "")
                                Customer.City = City.Trim();
                            if (SurName != "" && FirstName != "" && City != "")
                                Customer.SaveChanges(PMSInterface.pmsUserName);

                            // Verifico la prenotazione
                            if (bigQuery.GetReservationByCustomerIDAndEnvironmentID(Customer.ID, Room.ID, out Reservation))
                            {
                                for (int i = 0; i < Reservation.Count; i++)
                                {
                                    // Each non-archived reservation of this customer in this room
                                    // gets the new dates and, when a departure is given, a card
                                    // update.
                                    if (Reservation[i].State != BIG.Static.Enum.ReservationState.archived)
                                    {
                                        BIG.Database.Classes.SelraLio tempRes = Reservation[i];
                                        UpdateReservationData(ref tempRes, ArrivalDate, DepartureDate);

                                        // Aggiorna le tessere
                                        if (DepartureDate != DateTime.MinValue)
                                            result = UpdateCustomerCards(Customer, Room, Reservation[i], DepartureDate, true, WriteWaiting, ref PMSRequiredOperations);
                                        else
                                            result = true;
                                    }
                                }
                            }
                            else
                            {
                                LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "EditReservation", "Reservation not found");
                            }
                        }
                        else
                        {
                            LogAndSendErrorEvent(INVALID_CUSTOMER_DATA, "EditReservation", "Invalid customer data");
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(INVALID_ROOM_NUMBER, "EditReservation", "Invalid RoomNumber");
                    }
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "EditReservation", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Aggiunge una stanza ad una reservazione esistente data, la prenotazione viene Clonata - CANCELLABLE
        /// </summary>
        /// <param name="RoomNumber"></param>
        /// <param name="ReservationCode"></param>
        /// <returns></returns>
        public bool AddRoomToReservation(string RoomNumber, string ReservationCode)
        {
            // Adds a room to an existing reservation code by cloning one of its active rows onto
            // the new room with the same customer, dates, code and state, then sets up
            // preconditioning for that room. Cards are not changed here. Returns true only when
            // the clone is saved.
            bool result = false;

            // Inizializzazioni
            BIG.Database.Classes.BIGEnvironmentDB Room = null;
            BIG.Database.Classes.SelraLio Reservation;

            string reservationCode = ReservationCode.Trim();
            string roomNumber = RoomNumber.Trim();

            try
            {
                // Verifico i parametri inseriti
                if (reservationCode == "" || roomNumber == "")
                {
                    LogAndSendErrorEvent(REQUIRED_PARAMETER_NOT_FOUND, "AddRoomToReservation", "Required parameter not found!");
                }
                else
                {
                    List<BIG.Database.Classes.SelraLio> tempReservations;
                    // Recupero la prenotazione
                    if (bigQuery.GetReservationByReservationCode(reservationCode, out tempReservations))
                    {
                        if (tempReservations.Count > 0)
                        {
                            // Verifico se non è gia stata inserita la stanza
                            bool bAlreadyPresent = false;
                            int checkin_reservationID = -1;
                            // Scans the rows in reserved or in-hotel state. checkin_reservationID
                            // ends on the last such row, or on a row already on this room, which
                            // stops the scan and blocks the add. The room comparison and the room
                            // lookup use RoomNumber as passed, not the trimmed copy.
                            for (int j = 0; j < tempReservations.Count; j++)
                            {
                                if (tempReservations[j].State == BIG.Static.Enum.ReservationState.inhotel || tempReservations[j].State == BIG.Static.Enum.ReservationState.reserved)
                                {
                                    checkin_reservationID = j;
                                    if (tempReservations[j].NRoom == RoomNumber)
                                    {
                                        bAlreadyPresent = true;
                                        break;
                                    }
                                }
                            }
                            if (checkin_reservationID > -1)
                            {
                                if (!bAlreadyPresent)
                                {
                                    // Verifico esistenza Stanza
                                    bigQuery.GetEnvironmentByRoomNumber(RoomNumber, out Room);
                                    if (Room != null)
                                    {
                                        // Verifiche effettuate con successo, clono la prenotazione nella nuova stanza
                                        int tempCustomerID = tempReservations[checkin_reservationID].IDCustomer;
                                        DateTime tempArrivalDate = tempReservations[checkin_reservationID].ArrivalDate;
                                        DateTime tempDepartureDate = tempReservations[checkin_reservationID].DepartureDate;

                                        Reservation = new BIG.Database.Classes.SelraLio(ref bigLogger, bigQuery.ConnectionString, this.traceActive);
                                        Reservation.ArrivalDate = tempArrivalDate;
                                        Reservation.DepartureDate = tempDepartureDate;
                                        Reservation.IDCustomer = tempCustomerID;
                                        Reservation.IDEnvironment = Room.ID;
                                        Reservation.ReservationCode = reservationCode;
                                        // The clone takes the source row's state, so adding a room
                                        // to a reservation already in hotel creates an in-hotel
                                        // row.
                                        Reservation.State = tempReservations[checkin_reservationID].State;
                                        Reservation.AutoCheckOut = Convert.ToBoolean(BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckOut", "VALUE", 0, true));
                                        Reservation.AutoCheckIn = Convert.ToBoolean(BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckIn", "VALUE", 0, true));
                                        Reservation.SaveChanges(PMSInterface.pmsUserName, ref this.bigSrv3);

                                        // Editing records that has logics associated
                                        this.bigQuery.UpdatePreConditioningLogics(PMSInterface.pmsUserName, Room, Reservation.ID);
                                        Room.PreConditioningEnd_Activation = BIG.Static.Enum.PreConditioningEndActivation.Reservation;
                                        Room.SaveChanges(PMSInterface.pmsUserName);
                                        this.bigQuery.UpdatePreConditioningEndLogics(PMSInterface.pmsUserName, Room, Reservation.ID);

                                        // Per il ricalcolo degli inibitori (tabella BIG GATEWAYS) devo fare il refresh del parametro
                                        long msgID;
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out msgID, BIGServer3.Priority.prLow, "srvWCSService");
                                        // Check for preconditioning
                                        this.bigQuery.CheckForPreconditioningExecution(ref this.bigSrv3, Reservation.ID, 0);

                                        result = true;
                                    }
                                    else
                                    {
                                        LogAndSendErrorEvent(INVALID_RESERVATION_CODE, "AddRoomToReservation", "Invalid reservation code");
                                    }
                                }
                                else
                                {
                                    LogAndSendErrorEvent(INVALID_ROOM_NUMBER, "AddRoomToReservation", "Invalid RoomNumber! Room already present!");
                                }
                            }
                            else
                            {
                                LogAndSendErrorEvent(INVALID_RESERVATION_CODE, "AddRoomToReservation", "Invalid ReservationCode! Reservation State is not 'CheckIn-in' or 'Prenotata'!");
                            }
                        }
                        else
                        {
                            LogAndSendErrorEvent(INVALID_RESERVATION_CODE, "AddRoomToReservation", "Invalid reservation code");
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(INVALID_RESERVATION_CODE, "AddRoomToReservation", "Invalid reservation code");
                    }
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "AddRoomToReservation", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Elimina una prenotazione.
        /// </summary>
        /// <param name="ReservationCode"></param>
        /// <param name="RoomNumber"></param>
        /// <param name="CustomerCode"></param>
        /// <param name="FirstName"></param>
        /// <param name="SurName"></param>
        /// <param name="City"></param>
        /// <returns></returns>
        public bool DeleteReservation(string ReservationCode, string RoomNumber, string CustomerCode, string FirstName, string SurName, string City, bool WriteWaiting, out PMSRequiredOperation[] PMSRequiredOperations)
        {
            // Removes reserved rows, found by code or by customer and room, together with their
            // suite children. Cards lose access to the room, the rows are deleted, and the
            // customer state is recomputed. Rows in any other state are refused with
            // UNABLE_DELETE_NOT_BOOKED_RESERVATION.
            bool result = false;
            PMSRequiredOperations = new PMSRequiredOperation[0];

            // Inizializzazioni
            BIG.Database.Classes.BIGCustomerStaffDB Customer = null;
            List<BIG.Database.Classes.SelraLio> Reservation = null;

            string reservationCode = ReservationCode.Trim();
            string customerCode = CustomerCode.Trim();
            string firstName = FirstName.Trim();
            string surName = SurName.Trim();
            string city = City.Trim();

            try
            {
                // Esite una prenotazione con il codice corrispondente
                if (reservationCode != "")
                {
                    if (bigQuery.GetReservationByReservationCode(reservationCode, out Reservation))
                    {
                        // verifica se non è un checkin o suite
                        for (int i = 0; i < Reservation.Count; i++)
                        {
                            if(Reservation[i].State == BIG.Static.Enum.ReservationState.reserved)
                            {
                                // Verifica esistenza cliente
                                if (bigQuery.GetCustomerStaffByID(Reservation[i].IDCustomer, out Customer,false))
                                {
                                    // Verifica esistenza stanza
                                    BIG.Database.Classes.BIGEnvironmentDB Room;
                                    if (bigQuery.GetEnvironmentByID(Reservation[i].IDEnvironment, out Room))
                                    {
                                        int delaySec = 0;
                                        BIG.Database.Classes.SelraLio tempRow = Reservation[i];
                                        // If preconditioning has already started, the end logic is
                                        // requested, the thread waits 40 × 50 ms = 2 s, and
                                        // delaySec becomes 10. That value later delays the logics
                                        // refresh by delaySec * 10.
                                        if (Reservation[i].IDBigLogicPreconditioningEnd > -1 && this.bigQuery.PreconditioningStartedForReservation(tempRow))
                                        {
                                            if (bigLogger != null)
                                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "PRECONDITIONING END (ID " + Reservation[i].IDBigLogicPreconditioningEnd + ") REQUEST EXECUTION for reservation " + tempRow.ID + " on room " + tempRow.NRoom);
                                            long msgID;
                                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", Reservation[i].IDBigLogicPreconditioningEnd + "|" + true + "|" + tempRow.ID + "|" + tempRow.IDEnvironment, 0, "STRING", out msgID, BIGServer3.Priority.prLow, "srvWCSService");
                                            for (int s = 0; s < 40; s++)
                                                System.Threading.Thread.Sleep(50);
                                            delaySec = 10;
                                        }

                                        // Cards are withdrawn before the row is deleted, using the
                                        // row's departure date.
                                        UpdateCustomerCards(Customer, Room, Reservation[i], Reservation[i].DepartureDate, false, WriteWaiting, ref PMSRequiredOperations);

                                        // Verifica se è una suite e quindi prendo i figli
                                        List<BIG.Database.Classes.SelraLio> tempReservationInSuite;
                                        // Children are fetched before the parent is deleted, so
                                        // they can still be found through ID_SUITE_RESERVATION.
                                        bigQuery.GetReservationByWhereClause("ID_SUITE_RESERVATION=" + Reservation[i].ID, out tempReservationInSuite);

                                        // Verifico e cancello la relazione
                                        Reservation[i].Delete(PMSInterface.pmsUserName);

                                        if (tempReservationInSuite!=null && tempReservationInSuite.Count > 0)
                                        {
                                            for (int j=0; j < tempReservationInSuite.Count; j++)
                                            {
                                                tempRow = tempReservationInSuite[j];
                                                if (tempReservationInSuite[j].IDBigLogicPreconditioningEnd > -1 && this.bigQuery.PreconditioningStartedForReservation(tempRow))
                                                {
                                                    if (bigLogger != null)
                                                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "PRECONDITIONING END (ID " + tempReservationInSuite[j].IDBigLogicPreconditioningEnd + ") REQUEST EXECUTION for reservation " + tempRow.ID + " on room " + tempRow.NRoom);
                                                    long msgID;
                                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", tempReservationInSuite[j].IDBigLogicPreconditioningEnd + "|" + true + "|" + tempRow.ID + "|" + tempRow.IDEnvironment, 0, "STRING", out msgID, BIGServer3.Priority.prLow, "srvWCSService");
                                                    for (int s = 0; s < 40; s++)
                                                        System.Threading.Thread.Sleep(50);
                                                    delaySec = 10;
                                                }
                                                UpdateCustomerCards(Customer, Room, tempReservationInSuite[j], tempReservationInSuite[j].DepartureDate, false, WriteWaiting, ref PMSRequiredOperations);

                                                // Verifico e cancello la relazione
                                                tempReservationInSuite[j].Delete(PMSInterface.pmsUserName);
                                            }
                                        }
                                        long msgID2;
                                        // One refresh covers the parent and all children. Its
                                        // delay argument is 100 when preconditioning had started
                                        // and 0 otherwise.
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", delaySec * 10, "STRING", out msgID2, BIGServer3.Priority.prLow, "srvWCSService");

                                        // The customer state rule applied after removals in this
                                        // class: enabled if any reservation is in hotel,
                                        // waitingcheckin if any is still reserved, otherwise
                                        // created.
                                        if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.inhotel))
                                        {
                                            Customer.State = BIG.Static.Enum.CustomerStaffState.enabled;
                                        }
                                        else if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.reserved))
                                        {
                                            Customer.State = BIG.Static.Enum.CustomerStaffState.waitingcheckin;
                                        }
                                        else
                                        {
                                            Customer.State = BIG.Static.Enum.CustomerStaffState.created;
                                        }
                                        Customer.SaveChanges(PMSInterface.pmsUserName);

                                    }
                                    else
                                    {
                                        LogAndSendErrorEvent(INVALID_ENVIRONMENT_DBID, "DeleteReservation", "Invalid environment DBID from ReservationCode");
                                    }
                                }
                                else
                                {
                                    LogAndSendErrorEvent(INVALID_CUSTOMER_DBID, "DeleteReservation", "Invalid customer DBID from ReservationCode");
                                }
                                // result becomes true for every reserved row, even when the
                                // customer or room lookup above failed and only an error was
                                // logged.
                                result = true;
                            }
                            else
                            {
                                LogAndSendErrorEvent(UNABLE_DELETE_NOT_BOOKED_RESERVATION, "DeleteReservation", "Unable to delete reservation where state is not \"booked\"");
                            }
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(INVALID_RESERVATION_CODE, "DeleteReservation", "Invalid reservation code");
                    }
                }
                else
                {
                    // Verifico esistenza cliente
                    if (GetCustomerObject(customerCode, FirstName, SurName, City, out Customer))
                    {
                        // Verifica la camera
                        string roomNumber = RoomNumber.Trim();
                        BIG.Database.Classes.BIGEnvironmentDB Room = null;
                        if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Room))
                        {

                            // Verifica la prenotazione
                            if (bigQuery.GetReservationByCustomerIDAndEnvironmentID(Customer.ID, Room.ID, out Reservation))
                            {
                                for (int j = 0; j < Reservation.Count; j++)
                                {
                                    if (Reservation[j].State == BIG.Static.Enum.ReservationState.reserved)
                                    {
                                        // Blank-code path: each reserved row loses its card access
                                        // and is deleted. result is then set true whenever the
                                        // reservation lookup succeeded.
                                        result = UpdateCustomerCards(Customer, Room, Reservation[j], Reservation[j].DepartureDate, false, WriteWaiting, ref PMSRequiredOperations);
                                        Reservation[j].Delete(PMSInterface.pmsUserName);
                                    }
                                    else
                                    {
                                        LogAndSendErrorEvent(UNABLE_DELETE_NOT_BOOKED_RESERVATION, "DeleteReservation", "Unable to delete reservation where state is not \"booked\"");
                                    }
                                }
                                result = true;
                            }
                            else//else prenotazione non esiste
                            {
                                LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "DeleteReservation", "Reservation not found for given customer and RoomNumber");
                            }
                        }

                        if (result)
                        {
                            if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.inhotel))
                            {
                                Customer.State = BIG.Static.Enum.CustomerStaffState.enabled;
                            }
                            else if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.reserved))
                            {
                                Customer.State = BIG.Static.Enum.CustomerStaffState.waitingcheckin;
                            }
                            else
                            {
                                Customer.State = BIG.Static.Enum.CustomerStaffState.created;
                            }
                            Customer.SaveChanges(PMSInterface.pmsUserName);
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(INVALID_CUSTOMER_DATA, "DeleteReservation", "Invalid customer data!");
                    }
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "EditReservation", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Modifica i dati di un cliente
        /// </summary>
        /// <returns></returns>
        public bool EditData(string CustomerCode, string OldFirstName, string OldSurname, string OldCity, string NewTitle, string NewFirstName, string NewSurname, string NewCity)
        {
            // Finds the customer by code, or by the old name and city, and overwrites title, first
            // name, surname and city with the new values, empty strings included.
            bool result = false;

            // Inizializzazioni

            BIG.Database.Classes.BIGCustomerStaffDB Customer = null;
            string customerCode = CustomerCode.Trim();
            string oldFirstName = OldFirstName.Trim();
            string oldSurname = OldSurname.Trim();
            string oldCity = OldCity.Trim();
            string newTitle = NewTitle.Trim();
            string newFirstName = NewFirstName.Trim();
            string newSurname = NewSurname.Trim();
            string newCity = NewCity.Trim();

            try
            {
                if (GetCustomerObject(customerCode, oldFirstName, oldSurname, oldCity, out Customer))
                {
                    Customer.Title = newTitle;
                    Customer.Name = newFirstName;
                    Customer.Surname = newSurname;
                    Customer.City = newCity;
                    Customer.SaveChanges(PMSInterface.pmsUserName);
                    result = true;
                }
                else
                {
                    LogAndSendErrorEvent(INVALID_CUSTOMER_DATA, "EditData", "Invalid customer data!");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "EditData", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// With a positive environment ID, the check applies only while CISA is active and objects
        /// exist, and only to programmed or bidirectional cards. The environment must also be
        /// found, and the card must be a guest card or the environment a lock; then
        /// env.HasCISAInformation decides. With 0, as UpdateCustomerCards passes, the card's own
        /// CISA accesses decide. A positive result sets NeedToRewrite and saves the card.
        /// Duplicates are reloaded when either that result or the card's accesses hold. Returns the
        /// result.
        /// </summary>
        private bool NeedToRewriteCISA(BIG.Database.Classes.BIGCardDB CurrentCard, int IDEnvironmentAddOrRemove)
        {
            bool alreadyExist = false;
            try
            {
                if (IDEnvironmentAddOrRemove > 0)
                {
                    if (this.cisaAccessControlInterfaceActive && this.existsCISAObjects && (CurrentCard.State == BIG.Static.Enum.CardState.programmed || CurrentCard.State == BIG.Static.Enum.CardState.bidirectional))
                    {
                        BIG.Database.Classes.BIGEnvironmentDB env = null;
                        if (this.bigQuery.GetEnvironmentByID(IDEnvironmentAddOrRemove, out env) && (CurrentCard.CardType == BIG.Static.Enum.CardType.guest || 
                            env.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CISA_AreaLock || env.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CISA_BuildingLock))
                            alreadyExist = env.HasCISAInformation();
                    }
                }
                else
                {
                    alreadyExist = CurrentCard.HasCISAEnvironamentsAccesses();
                }
                if (alreadyExist)
                {
                    CurrentCard.NeedToRewrite = true;
                    CurrentCard.SaveChanges(PMSInterface.pmsUserName);
                }
                if (alreadyExist || CurrentCard.HasCISAEnvironamentsAccesses())
                {
                    this.ReloadDuplicatedCISAData(CurrentCard);
                }
            }
            catch (Exception ex)
            {
                this.LogAndSendErrorEvent(ERROR_EXCEPTION, "NeedToRewriteCISA", ex.Message);
            }

            return alreadyExist;
        }

        /// <summary>
        /// Copies customer, reservation, validity dates and CISA options from CurrentCard onto
        /// every card whose ORIGINAL_CARD is its ID. Each copy is flagged for rewrite and receives
        /// a clone of the access links. DuplicateKey always points copies at the root card, so when
        /// CurrentCard is the root, every copy is covered.
        /// </summary>
        private void ReloadDuplicatedCISAData(BIG.Database.Classes.BIGCardDB CurrentCard)
        {
            List<string> secondaryCardRewriteTag;
            List<BIG.Database.Classes.BIGCardDB> cardsAfromB;
            try
            {
                if (CurrentCard != null)
                {
                    secondaryCardRewriteTag = new List<string>();
                    if (this.bigQuery.GetCardsByWhereClause("ORIGINAL_CARD = " + CurrentCard.ID, out cardsAfromB))
                    {
                        for (int i = 0; i < cardsAfromB.Count(); i++)
                        {
                            cardsAfromB[i].IDCustomer = CurrentCard.IDCustomer;
                            cardsAfromB[i].IDReservation = CurrentCard.IDReservation;
                            cardsAfromB[i].ExpirationDate = CurrentCard.ExpirationDate;
                            cardsAfromB[i].ValidFromDate = CurrentCard.ValidFromDate;
                            cardsAfromB[i].CISAOptions = CurrentCard.CISAOptions;
                            cardsAfromB[i].NeedToRewrite = true;
                            cardsAfromB[i].SaveChanges(PMSInterface.pmsUserName);
                            this.bigQuery.CloneAccessBetweenCard(CurrentCard, cardsAfromB[i], PMSInterface.pmsUserName, ref this.bigSrv3, ref secondaryCardRewriteTag,true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogAndSendErrorEvent(ERROR_EXCEPTION, "ReloadDuplicatedCISAData", ex.Message);
            }
        }

        /// <summary>
        /// Notifica che il cliente è entrato nella camera
        /// </summary>
        /// <param name="ReservationCode"></param>
        /// <param name="CustomerCode"></param>
        /// <param name="FirstName"></param>
        /// <param name="SurName"></param>
        /// <param name="City"></param>
        /// <param name="RoomNumber"></param>
        /// <returns></returns>
        public bool CheckIn(string ReservationCode, string CustomerCode, string FirstName, string SurName, string City, string RoomNumber)
        {
            // Moves reserved rows to in hotel, enables the customer, and starts preconditioning
            // through PreconditioningStartOnCheckIn. The code path keeps the planned arrival date.
            // The customer-and-room path stamps the arrival with the current time and also checks
            // in reserved suite children. Returns true when at least one row was checked in.
            bool result = false;

            // Inizializzazioni
            BIG.Database.Classes.BIGCustomerStaffDB Customer = null;
            List<BIG.Database.Classes.SelraLio> Reservation = null;

            string reservationCode = ReservationCode.Trim();
            string customerCode = CustomerCode.Trim();
            string firstName = FirstName.Trim();
            string surName = SurName.Trim();
            string city = City.Trim();

            if (bigLogger != null)
                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilMajor, "CheckIn: " + firstName + " " + surName);

            try
            {
                // delaySec is passed by ref to every PreconditioningStartOnCheckIn call, so
                // whatever value one call leaves in it is the value the next row's call starts
                // from.
                int delaySec = 0;
                // Verifico se è stato inserito il codice prenotazione
                if (reservationCode != "")
                {
                    // Esiste una prenotazione con il codice corrispondente per cui modifico lo stato della prenotazione in "In Hotel"
                    this.bigQuery.GetReservationByReservationCode(reservationCode, out Reservation);
                    // An empty list logs INVALID_RESERVATION_CODE and leaves result false.
                    if (Reservation.Count == 0)
                    {
                        LogAndSendErrorEvent(INVALID_RESERVATION_CODE, "CheckIn", "Invalid ReservationCode");
                    }
                    for (int i = 0; i < Reservation.Count; i++)
                    {
                        if (Reservation[i].State == BIG.Static.Enum.ReservationState.reserved)
                        {
                            Reservation[i].State = BIG.Static.Enum.ReservationState.inhotel;
                            Reservation[i].SaveChanges(PMSInterface.pmsUserName);

                            // The customer is loaded and enabled for each checked-in row. Suite
                            // children created by CreateReservation carry the same code, so this
                            // same loop reaches them.
                            this.bigQuery.GetCustomerStaffByID(Reservation[i].IDCustomer, out Customer, false);
                            Customer.State = BIG.Static.Enum.CustomerStaffState.enabled;
                            Customer.SaveChanges(PMSInterface.pmsUserName);

                            // Scrittura e/o attivazione automatismi BIG
                            BIG.Database.Classes.SelraLio tempRes = Reservation[i];
                            this.bigQuery.PreconditioningStartOnCheckIn(tempRes, ref this.bigSrv3, ref delaySec, PMSInterface.pmsUserName, true, false);
                            result = true;
                        }
                    }

                }
                // Non esiste una prenotazione con il codice corrispondente, i dati arrivano dal BigOffice
                else
                {
                    // Verifico l'esistenza del cliente
                    if (GetCustomerObject(customerCode, FirstName, SurName, City, out Customer))
                    {
                        // Verifico l'esistenza della camera
                        string roomNumber = RoomNumber.Trim();
                        BIG.Database.Classes.BIGEnvironmentDB Room = null;
                        if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Room))
                        {
                            // Verifico la prenotazione
                            if (bigQuery.GetReservationByCustomerIDAndEnvironmentID(Customer.ID, Room.ID, out Reservation))
                            {
                                for (int i = 0; i < Reservation.Count; i++)
                                {
                                    if (Reservation[i].State == BIG.Static.Enum.ReservationState.reserved)
                                    {
                                        // Arrival becomes the current time, and the children below
                                        // reuse exactly that value, so parent and children stay
                                        // aligned.
                                        Reservation[i].ArrivalDate = System.DateTime.Now;
                                        Reservation[i].State = BIG.Static.Enum.ReservationState.inhotel;
                                        Reservation[i].SaveChanges(PMSInterface.pmsUserName);

                                        // Verifica se è una suite e quindi prendo i figli
                                        List<BIG.Database.Classes.SelraLio> tempReservationInSuite;
                                        if (bigQuery.GetReservationByWhereClause("ID_SUITE_RESERVATION=" + Reservation[i].ID, out tempReservationInSuite))
                                        {
                                            for (int j = 0; j < tempReservationInSuite.Count; j++)
                                            {
                                                if (tempReservationInSuite[j].State == BIG.Static.Enum.ReservationState.reserved)
                                                {
                                                    // Sistemo la data di effettivo ingresso
                                                    tempReservationInSuite[j].ArrivalDate = Reservation[i].ArrivalDate;

                                                    // Metto la prenotazione in hotel
                                                    tempReservationInSuite[j].State = BIG.Static.Enum.ReservationState.inhotel;
                                                    tempReservationInSuite[j].SaveChanges(PMSInterface.pmsUserName);
                                                }
                                            }
                                        }

                                        // Scrittura e/o attivazione automatismi BIG
                                        BIG.Database.Classes.SelraLio tempRes = Reservation[i];
                                        this.bigQuery.PreconditioningStartOnCheckIn(tempRes, ref this.bigSrv3, ref delaySec, PMSInterface.pmsUserName, true, false);
                                        result = true;

                                    }
                                }

                                if (result)
                                {
                                    Customer.State = BIG.Static.Enum.CustomerStaffState.enabled;
                                    Customer.SaveChanges(PMSInterface.pmsUserName);
                                }
                            }
                            else
                            {
                                LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "CheckIn", "Reservation not found");
                            }
                        }
                        else
                        {
                            LogAndSendErrorEvent(INVALID_ROOM_NUMBER, "CheckIn", "Invalid RoomNumber!");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "CheckIn", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Controlla se c'è qualcuno nella stanza
        /// </summary>
        /// <param name="IDEnvironment"></param>
        /// <returns></returns>
        private bool SomeoneInRoom(int IDEnvironment)
        {
            // Reads seven holder properties, HolderPID_AccessType1 to HolderPID_AccessType7, of
            // the environment's holder device from the logged-in user's tree. It returns true when
            // any of them has an assigned value of "1". Properties the environment lacks stay null
            // and are skipped. AccessType1 returns at once; the others are checked in order. An
            // exception logs an error and returns false.
            bool someone = false;

            try
            {
                
                // Prendo indirizzi collegati ai sensori
                BIGServer3.Address holderP1_value = null;
                BIGServer3.Address holderP2_value = null;
                BIGServer3.Address holderP3_value = null;
                BIGServer3.Address holderP4_value = null;
                BIGServer3.Address holderP5_value = null;
                BIGServer3.Address holderP6_value = null;
                BIGServer3.Address holderP7_value = null;

                BIG.Database.Classes.BIGAddressDB singleAddress;
                if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType1", idMelvetoHolderDevice, out singleAddress))
                    holderP1_value = bigSrv3.UserLoggedTree.Address2Address(singleAddress.InstanceGUID, singleAddress.Address);
                if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType2", idMelvetoHolderDevice, out singleAddress))
                    holderP2_value = bigSrv3.UserLoggedTree.Address2Address(singleAddress.InstanceGUID, singleAddress.Address);
                if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType3", idMelvetoHolderDevice, out singleAddress))
                    holderP3_value = bigSrv3.UserLoggedTree.Address2Address(singleAddress.InstanceGUID, singleAddress.Address);
                if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType4", idMelvetoHolderDevice, out singleAddress))
                    holderP4_value = bigSrv3.UserLoggedTree.Address2Address(singleAddress.InstanceGUID, singleAddress.Address);
                if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType5", idMelvetoHolderDevice, out singleAddress))
                    holderP5_value = bigSrv3.UserLoggedTree.Address2Address(singleAddress.InstanceGUID, singleAddress.Address);
                if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType6", idMelvetoHolderDevice, out singleAddress))
                    holderP6_value = bigSrv3.UserLoggedTree.Address2Address(singleAddress.InstanceGUID, singleAddress.Address);
                if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType7", idMelvetoHolderDevice, out singleAddress))
                    holderP7_value = bigSrv3.UserLoggedTree.Address2Address(singleAddress.InstanceGUID, singleAddress.Address);
                

                // Controllo i valori
                if (holderP1_value != null && holderP1_value.ValueAssigned && holderP1_value.Value != null && holderP1_value.Value.ToString() == "1")
                    return true;

                if (holderP2_value != null && holderP2_value.ValueAssigned && holderP2_value.Value != null && holderP2_value.Value == "1")
                    someone = true;
                else if (holderP3_value != null && holderP3_value.ValueAssigned && holderP3_value.Value != null && holderP3_value.Value == "1")
                    someone = true;
                else if (holderP4_value != null && holderP4_value.ValueAssigned && holderP4_value.Value != null && holderP4_value.Value == "1")
                    someone = true;
                else if (holderP5_value != null && holderP5_value.ValueAssigned && holderP5_value.Value != null && holderP5_value.Value == "1")
                    someone = true;
                else if (holderP6_value != null && holderP6_value.ValueAssigned && holderP6_value.Value != null && holderP6_value.Value == "1")
                    someone = true;
                else if (holderP7_value != null && holderP7_value.ValueAssigned && holderP7_value.Value != null && holderP7_value.Value == "1")
                    someone = true;
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "SomeoneInRoom", ex.Message);
                someone = false;
            }

            // Restituisco il risultato
            return someone;
        }

        /// <summary>
        /// Notifica che il cliente è uscito dalla camera con il numero di camera
        /// </summary>
        /// <param name="RoomNumber"></param>
        /// <param name="WriteWaiting"></param>
        /// <param name="PMSRequiredOperations"></param>
        /// <returns></returns>
        public bool CheckOut(string RoomNumber, bool WriteWaiting, out PMSRequiredOperation[] PMSRequiredOperations, bool RunScenarioOnCheckOut = true)
        {
            // Checks out every in-hotel reservation on a room: departure is set to now, the row is
            // archived, the end logic is requested, cards are withdrawn, and the customer state is
            // recomputed. In-hotel suite children are handled the same way, and their card holders
            // are reset. This overload has no try/catch, so exceptions reach the caller. Returns
            // the last card update's result, false when nothing was in hotel.
            bool result = false;
            PMSRequiredOperations = new PMSRequiredOperation[0];

            long requestID;
            
            // Verifico l'esistenza della camera
            BIG.Database.Classes.BIGEnvironmentDB Environment;
            // The room is looked up with RoomNumber exactly as passed, without trimming.
            if (this.bigQuery.GetEnvironmentByRoomNumber(RoomNumber, out Environment))
            {
                // Verifico la prenotazione
                List<BIG.Database.Classes.SelraLio> Reservation = null;
                if (this.bigQuery.GetReservationByEnvironmentID(Environment.ID, out Reservation))
                {
                    for (int i = 0; i < Reservation.Count; i++)
                    {
                        if (Reservation[i].State == BIG.Static.Enum.ReservationState.inhotel)
                        {
                            // Metto la data di uscita effettiva a ORA
                            Reservation[i].DepartureDate = System.DateTime.Now;

                            // Metto la prenotazione come archiviata
                            Reservation[i].State = BIG.Static.Enum.ReservationState.archived;
                            // After archiving, a positive end-logic ID is requested for execution
                            // with the value endLogicID|True|reservationID|environmentID.
                            Reservation[i].SaveChanges(PMSInterface.pmsUserName);

                            // Logics
                            if (Reservation[i].IDBigLogicPreconditioningEnd > 0)
                                this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", Reservation[i].IDBigLogicPreconditioningEnd + "|" + true + "|" + Reservation[i].ID + "|" + Reservation[i].IDEnvironment, 0, "STRING", out requestID, BIGServer3.Priority.prLow, "");

                            BIG.Database.Classes.BIGCustomerStaffDB Customer = null;
                            if (bigQuery.GetCustomerStaffByID(Reservation[i].IDCustomer, out Customer, false))
                            {
                                result = UpdateCustomerCards(Customer, Environment, Reservation[i], Reservation[i].DepartureDate, false, WriteWaiting, ref PMSRequiredOperations);
                                if (result)
                                {
                                    if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.inhotel))
                                    {
                                        Customer.State = BIG.Static.Enum.CustomerStaffState.enabled;
                                    }
                                    else if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.reserved))
                                    {
                                        Customer.State = BIG.Static.Enum.CustomerStaffState.waitingcheckin;
                                    }
                                    else
                                    {
                                        Customer.State = BIG.Static.Enum.CustomerStaffState.created;
                                    }
                                    Customer.SaveChanges(PMSInterface.pmsUserName);
                                }
                            }
                            else
                            {
                                LogAndSendErrorEvent(INVALID_CUSTOMER_DBID, "CheckOut", "Invalid customer DBID from ReservationCode");
                            }
                        }

                        // Verifica se è una suite e quindi prendo i figli
                        List<BIG.Database.Classes.SelraLio> tempReservationInSuite;
                        // Children are looked up for every row on the room, whatever its state,
                        // and each in-hotel child is checked out.
                        if (this.bigQuery.GetReservationByWhereClause("ID_SUITE_RESERVATION=" + Reservation[i].ID, out tempReservationInSuite))
                        {
                            for (int j = 0; j < tempReservationInSuite.Count; j++)
                            {
                                if (tempReservationInSuite[j].State == BIG.Static.Enum.ReservationState.inhotel)
                                {
                                    // Azzero la tessera inserita nel portatessera della camera
                                    string holderAddress = this.bigQuery.GetScalarRequestValue("SELECT [ADDRESS] FROM ENVIRONMENT_DEVICES INNER JOIN DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE AND DEVICES.ID_MELVETO_DEVICE=" + idMelvetoHolderDevice +
                                        " INNER JOIN ADDRESSES_DEVICES ON DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS" +
                                        " INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = DEVICES.ID_MELVETO_DEVICE AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK = 1" +
                                        " WHERE ID_ENVIRONMENT = " + tempReservationInSuite[j].IDEnvironment + " AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = 'HolderPID_CardInserted'");
                                    // The holder's card-inserted address is reset to 0 only when
                                    // the query returns a valid KNX group address. Writes are
                                    // staggered by j * 5, so the first three children are written
                                    // at 0, 5 and 10.
                                    if (BIG.Static.Gateways.KNX.IsValidGroupAddress(holderAddress))
                                        this.bigSrv3.Write(this.instanceGUID, holderAddress, "0", j * 5, out requestID, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);

                                    // Metto la data di effettivo uscita
                                    tempReservationInSuite[j].DepartureDate = System.DateTime.Now;

                                    // Metto la prenotazione come archiviata
                                    tempReservationInSuite[j].State = BIG.Static.Enum.ReservationState.archived;
                                    tempReservationInSuite[j].SaveChanges(PMSInterface.pmsUserName);

                                    if (tempReservationInSuite[j].IDBigLogicPreconditioningEnd > 0)
                                        this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", tempReservationInSuite[j].IDBigLogicPreconditioningEnd + "|" + true + "|" + tempReservationInSuite[j].ID + "|" + tempReservationInSuite[j].IDEnvironment, 0, "STRING", out requestID, BIGServer3.Priority.prLow, "");

                                    // Verifico l'esistenza del cliente
                                    BIG.Database.Classes.BIGCustomerStaffDB suiteCustomer = null;
                                    if (this.bigQuery.GetCustomerStaffByID(tempReservationInSuite[j].IDCustomer, out suiteCustomer, false))
                                    {
                                        // A child's cards are reconciled against the parent room's
                                        // Environment, using the child row's departure date.
                                        result = UpdateCustomerCards(suiteCustomer, Environment, tempReservationInSuite[j], tempReservationInSuite[j].DepartureDate, false, WriteWaiting, ref PMSRequiredOperations);
                                        if (result)
                                        {
                                            if (this.bigQuery.CustomerHaveReservationByState(suiteCustomer.ID, BIG.Static.Enum.ReservationState.inhotel))
                                            {
                                                suiteCustomer.State = BIG.Static.Enum.CustomerStaffState.enabled;
                                            }
                                            else if (this.bigQuery.CustomerHaveReservationByState(suiteCustomer.ID, BIG.Static.Enum.ReservationState.reserved))
                                            {
                                                suiteCustomer.State = BIG.Static.Enum.CustomerStaffState.waitingcheckin;
                                            }
                                            else
                                            {
                                                suiteCustomer.State = BIG.Static.Enum.CustomerStaffState.created;
                                            }
                                            suiteCustomer.SaveChanges(PMSInterface.pmsUserName);
                                        }
                                    }
                                    else
                                    {
                                        LogAndSendErrorEvent(INVALID_CUSTOMER_DBID, "CheckOut", "Invalid customer DBID from ReservationCode");
                                    }

                                    // Se l'ambiente ha uno scenario di check-out lo eseguo
                                    BIG.Database.Classes.BIGEnvironmentDB Environment2;
                                    // A child environment's check-out scenario runs when
                                    // RunScenarioOnCheckOut is set and the environment has one.
                                    // The parent room's scenario runs once, after the loop.
                                    if (RunScenarioOnCheckOut && this.bigQuery.GetEnvironmentByID(tempReservationInSuite[j].IDEnvironment, out Environment2) && Environment2.IDScenarioOnCheckout > 0)
                                    {
                                        this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIO_EXECUTE", Environment2.IDScenarioOnCheckout.ToString(), 0, "INTEGER", out requestID, BIGServer3.Priority.prLow, "srvWCSService");// esegue lo scenario dall'IDscenario
                                    }
                                }
                            }
                        }
                    }
                    if (RunScenarioOnCheckOut && Environment.IDScenarioOnCheckout > 0)
                    {
                        this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIO_EXECUTE", Environment.IDScenarioOnCheckout.ToString(), 0, "INTEGER", out requestID, BIGServer3.Priority.prLow, "srvWCSService");// esegue lo scenario 
                    }
                }
                else
                {
                    LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "CheckOut", "Reservation not found for given customer and RoomNumber");
                }
            }
            else
            {
                LogAndSendErrorEvent(INVALID_ROOM_NUMBER, "CheckOut", "Invalid RoomNumber!");
            }

            return result;
        }

        /// <summary>
        /// Notifica che il cliente è uscito dalla camera
        /// </summary>
        /// <param name="ReservationCode"></param>
        /// <param name="CustomerCode"></param>
        /// <param name="FirstName"></param>
        /// <param name="SurName"></param>
        /// <param name="City"></param>
        /// <param name="RoomNumber"></param>
        /// <param name="WriteWaiting"></param>
        /// <param name="PMSRequiredOperations"></param>
        /// <returns></returns>
        public bool CheckOut(string ReservationCode, string CustomerCode, string FirstName, string SurName, string City, string RoomNumber, bool WriteWaiting, out PMSRequiredOperation[] PMSRequiredOperations, bool RunScenarioOnCheckOut = true)
        {
            // Checks out by reservation code; by customer and room; or, when code, customer code,
            // names and city are all blank, by room alone for every enabled customer in it. Each
            // in-hotel row is archived with departure now, its end logic is requested, and its
            // cards are withdrawn. Check-out scenarios run per environment when
            // RunScenarioOnCheckOut is true.
            bool result = false;
            PMSRequiredOperations = new PMSRequiredOperation[0];

            // Inizializzazioni
            BIG.Database.Classes.BIGCustomerStaffDB Customer = null;
            List<BIG.Database.Classes.SelraLio> Reservation = null;

            string reservationCode = ReservationCode.Trim();
            string customerCode = CustomerCode.Trim();
            string firstName = FirstName.Trim();
            string surName = SurName.Trim();
            string city = City.Trim();

            long requestID;

            try
            {
                // Verifico se è stato inserito il codice prenotazione
                if (reservationCode != "")
                {
                    // Esiste una prenotazione con il codice corrispondente per cui modifico lo stato della prenotazione in "Archiviata"
                    if (bigQuery.GetReservationByReservationCode(reservationCode, out Reservation))
                    {
                        // Holds the environment IDs of the rows checked out, each stored once, so
                        // a scenario runs at most once per environment. Rows on environments 8, 8
                        // and 9 run two scenarios.
                        List<int> environmentsCheckOutWithScenario = new List<int>();
                        for (int i = 0; i < Reservation.Count; i++)
                        {
                            if (Reservation[i].State == BIG.Static.Enum.ReservationState.inhotel)
                            {
                                // Metto la data di uscita effettiva a ORA
                                Reservation[i].DepartureDate = System.DateTime.Now;

                                // Metto la prenotazione come archiviata
                                Reservation[i].State = BIG.Static.Enum.ReservationState.archived;
                                Reservation[i].SaveChanges(PMSInterface.pmsUserName);

                                // Logics
                                if (Reservation[i].IDBigLogicPreconditioningEnd > 0)
                                    this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", Reservation[i].IDBigLogicPreconditioningEnd + "|" + true + "|" + Reservation[i].ID + "|" + Reservation[i].IDEnvironment, 0, "STRING", out requestID, BIGServer3.Priority.prLow, "");

                                // Lo scenario di check-out deve essere eseguito al massimo per ogni ambiente distinto
                                if (!environmentsCheckOutWithScenario.Contains(Reservation[i].IDEnvironment))
                                    environmentsCheckOutWithScenario.Add(Reservation[i].IDEnvironment);

                                // Verifico l'esistenza del cliente
                                if (bigQuery.GetCustomerStaffByID(Reservation[i].IDCustomer, out Customer, false))
                                {
                                    // Verifico l'esistenza della camera
                                    BIG.Database.Classes.BIGEnvironmentDB Environment;
                                    if (bigQuery.GetEnvironmentByID(Reservation[i].IDEnvironment, out Environment))
                                    {
                                        result = UpdateCustomerCards(Customer, Environment, Reservation[i], Reservation[i].DepartureDate, false, WriteWaiting, ref PMSRequiredOperations);
                                        if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.inhotel))
                                        {
                                            Customer.State = BIG.Static.Enum.CustomerStaffState.enabled;
                                        }
                                        else if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.reserved))
                                        {
                                            Customer.State = BIG.Static.Enum.CustomerStaffState.waitingcheckin;
                                        }
                                        else
                                        {
                                            Customer.State = BIG.Static.Enum.CustomerStaffState.created;
                                        }
                                        Customer.SaveChanges(PMSInterface.pmsUserName);
                                    }
                                    else
                                    {
                                        LogAndSendErrorEvent(INVALID_ENVIRONMENT_DBID, "CheckOut", "Invalid environment DBID from ReservationCode");
                                    }
                                }
                                else
                                {
                                    LogAndSendErrorEvent(INVALID_CUSTOMER_DBID, "CheckOut", "Invalid customer DBID from ReservationCode");
                                }
                            }
                            // result becomes true for every row with the code, whether or not it
                            // was in hotel, overwriting any false from UpdateCustomerCards.
                            result = true;
                        }
                        
                        // Lanciamo lo scenario di checkout per ogni ambiente proprietario
                        if (RunScenarioOnCheckOut)
                        {
                            for (int i = 0; i < environmentsCheckOutWithScenario.Count; i++)
                            {
                                BIG.Database.Classes.BIGEnvironmentDB Environment;
                                if (this.bigQuery.GetEnvironmentByID(environmentsCheckOutWithScenario[i], out Environment) && Environment.IDScenarioOnCheckout>0)
                                    this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIO_EXECUTE", Environment.IDScenarioOnCheckout.ToString(), 0, "INTEGER", out requestID, BIGServer3.Priority.prLow, "srvWCSService");// esegue lo scenario dall'IDscenario
                            }
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(INVALID_RESERVATION_CODE, "CheckOut", "Invalid reservation code");
                    }
                }
                // Non esiste una prenotazione con il codice corrispondente, i dati arrivano dal BigOffice
                else
                {
                    // Verifico l'esistenza del cliente
                    if (GetCustomerObject(customerCode, FirstName, SurName, City, out Customer))
                    {
                        // Verifico l'esistenza della camera
                        string roomNumber = RoomNumber.Trim();
                        BIG.Database.Classes.BIGEnvironmentDB Environment = null;
                        if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Environment))
                        {
                            // Verifico la prenotazione
                            if (bigQuery.GetReservationByCustomerIDAndEnvironmentID(Customer.ID, Environment.ID, out Reservation))
                            {
                                for (int i = 0; i < Reservation.Count; i++)
                                {
                                    if (Reservation[i].State == BIG.Static.Enum.ReservationState.inhotel)
                                    {
                                        // Metto la data di uscita effettiva a ORA
                                        Reservation[i].DepartureDate = System.DateTime.Now;

                                        // Metto la prenotazione come archiviata
                                        Reservation[i].State = BIG.Static.Enum.ReservationState.archived;
                                        Reservation[i].SaveChanges(PMSInterface.pmsUserName);

                                        // Logics
                                        if (Reservation[i].IDBigLogicPreconditioningEnd > 0)
                                            this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", Reservation[i].IDBigLogicPreconditioningEnd + "|" + true + "|" + Reservation[i].ID + "|" + Reservation[i].IDEnvironment, 0, "STRING", out requestID, BIGServer3.Priority.prLow, "");

                                        // On this path result is set only by the card updates. It
                                        // is then set true below once the reservation lookup has
                                        // succeeded.
                                        result = UpdateCustomerCards(Customer, Environment, Reservation[i], Reservation[i].DepartureDate, false, WriteWaiting, ref PMSRequiredOperations);
                                    }
                                }

                                // Se l'ambiente ha checkout allora manda lo scenario

                                if (RunScenarioOnCheckOut && Environment.IDScenarioOnCheckout > 0)
                                    this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIO_EXECUTE", Environment.IDScenarioOnCheckout.ToString(), 0, "INTEGER", out requestID, BIGServer3.Priority.prLow, "srvWCSService");// esegue lo scenario dall'IDscenario

                                result = true;
                            }
                            else
                            {
                                LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "CheckOut", "Reservation not found for given customer and RoomNumber");
                            }
                        }
                        
                        if (result)
                        {
                            if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.inhotel))
                            {
                                Customer.State = BIG.Static.Enum.CustomerStaffState.enabled;
                            }
                            else if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.reserved))
                            {
                                Customer.State = BIG.Static.Enum.CustomerStaffState.waitingcheckin;
                            }
                            else
                            {
                                Customer.State = BIG.Static.Enum.CustomerStaffState.created;
                            }
                            Customer.SaveChanges(PMSInterface.pmsUserName);
                        }
                    }
                    else if (customerCode == "" && firstName == "" && surName == "" && city == "")
                    {
                        // Viene data la sola camera
                        // Verifico l'esistenza della camera
                        string roomNumber = RoomNumber.Trim();
                        // Room-only branch, reached only when GetCustomerObject returned false and
                        // every identifying field is blank.
                        BIG.Database.Classes.BIGEnvironmentDB Environment = null;
                        if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Environment))
                        {
                            Exception Exc;
                            List<BIG.Database.Classes.BIGCustomerStaffDB> allCustomers;
                            // Only customers in the enabled state are checked out. For each one,
                            // every in-hotel reservation on this room is archived and its cards
                            // are withdrawn, and the customer is reloaded before its state is
                            // recomputed. An empty customer list logs RESERVATION_NOT_FOUND.
                            this.bigQuery.GetCustomerStaffByIDEnvironment(Environment.ID, out allCustomers,out Exc);
                            if (allCustomers.Count > 0)
                            {
                                for (int c = 0; c < allCustomers.Count; c++)
                                {
                                    if (allCustomers[c].State == BIG.Static.Enum.CustomerStaffState.enabled)
                                    {
                                        Customer = allCustomers[c];
                                        if (!this.bigQuery.GetReservationByCustomerIDAndEnvironmentID(Customer.ID, Environment.ID, out Reservation))
                                            continue;
                                        for (int i = 0; i < Reservation.Count; i++)
                                        {
                                        if (Reservation[i].State != BIG.Static.Enum.ReservationState.inhotel)
                                            continue;
                                        // Metto la data di uscita effettiva a ORA
                                        Reservation[i].DepartureDate = System.DateTime.Now;

                                        // Metto la prenotazione come archiviata
                                        Reservation[i].State = BIG.Static.Enum.ReservationState.archived;
                                        Reservation[i].SaveChanges(PMSInterface.pmsUserName);

                                        // Logics
                                        if (Reservation[i].IDBigLogicPreconditioningEnd > 0)
                                        {
                                            long requestID2;
                                            this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", Reservation[i].IDBigLogicPreconditioningEnd + "|" + true + "|" + Reservation[i].ID + "|" + Reservation[i].IDEnvironment, 0, "STRING", out requestID2, BIGServer3.Priority.prLow, "");
                                        }

                                        // result reflects the last card update. With no enabled
                                        // customer it stays false, even though the scenario below
                                        // still runs.
                                        result = this.UpdateCustomerCards(Customer, Environment, Reservation[i], Reservation[i].DepartureDate, false, WriteWaiting, ref PMSRequiredOperations);
                                        if (this.bigQuery.GetCustomerStaffByID(Reservation[i].IDCustomer, out Customer, false))
                                        {
                                            if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.inhotel))
                                            {
                                                Customer.State = BIG.Static.Enum.CustomerStaffState.enabled;
                                            }
                                            else if (this.bigQuery.CustomerHaveReservationByState(Customer.ID, BIG.Static.Enum.ReservationState.reserved))
                                            {
                                                Customer.State = BIG.Static.Enum.CustomerStaffState.waitingcheckin;
                                            }
                                            else
                                            {
                                                Customer.State = BIG.Static.Enum.CustomerStaffState.created;
                                            }
                                            Customer.SaveChanges(PMSInterface.pmsUserName);
                                        }
                                        }
                                    }
                                }

                                // Se l'ambiente ha checkout allora manda lo scenario
                                if (RunScenarioOnCheckOut && Environment.IDScenarioOnCheckout > 0)
                                {
                                    long requestID2;
                                    this.bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIO_EXECUTE", Environment.IDScenarioOnCheckout.ToString(), 0, "INTEGER", out requestID2, BIGServer3.Priority.prLow, "srvWCSService");// esegue lo scenario dall'IDscenario
                                }
                            }
                            else
                            {
                                LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "CheckOut", "Reservation not found for given customer and RoomNumber");
                            }
                        }
                        else
                        {
                            LogAndSendErrorEvent(INVALID_ROOM_NUMBER, "CheckOut", "Invalid RoomNumber!");
                        }
                    }
                        // Non è un cliente valido
                    else
                    {
                        LogAndSendErrorEvent(INVALID_CUSTOMER_DATA, "CheckOut", "Invalid customer data!");
                    }
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "CheckOut", ex.Message);
                result = false;
            }

            return result;
        }

        #endregion RESERVATION MANAGEMENT

        #region KEY MANAGEMENT

        /// <summary>
        /// Crea una chiave da una prenotazione precedentemente prodotta
        /// </summary>
        /// <param name="ReservationCode"></param>
        /// <param name="CardCode"></param>
        /// <param name="ExpirationDate"></param>
        /// <param name="CardProgrammerCode"></param>
        /// <param name="AddDefaultCommonAccess"></param>
        /// <param name="CommonAccessColl"></param>
        /// <param name="TagCode"></param>
        /// <returns></returns>
        public bool CreateKeyForReservation(string ReservationCode, string CardCode, DateTime ExpirationDate, string CardProgrammerCode, bool AddDefaultCommonAccess, List<string> CommonAccessColl, out string TagCode)
        {
            // Creates a guest card for the single active top-level reservation with the given
            // code. The card is linked to the reservation room, its suite rooms and the requested
            // common accesses, and is then programmed. On success TagCode is 0x plus the UID
            // reported by the programmer. When writing fails, the card row is deleted and TagCode
            // keeps the card number.
            if (bigLogger != null)
                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "CreateKeyForReservation: ReservationCode " + ReservationCode);
            bool result = false;
            TagCode = "";

            string reservationCode = ReservationCode.Trim();

            try
            {
                // Verifico se è stato inserito il codice prenotazione
                if (reservationCode == "")
                {
                    LogAndSendErrorEvent(INVALID_RESERVATION_CODE, "CreateKeyForReservation", "Invalid reservation code");
                }
                else
                {
                    // Cerco la reservazione
                    List<BIG.Database.Classes.SelraLio> Reservation = null;
                    if (bigQuery.GetReservationByReservationCode(reservationCode, out Reservation))
                    {
                        // Verifico che ci sia una sola prenotazione attiva con quel codice, nel caso ci siano due prenotazioni restituisco un errore per
                        // segnalare con un messaggio al pulitore 'c'è qualche cosa che non va e si deve contattare l'assistenza'
                        int OK = 0;
                        int checkin_reservationID = -1;
                        for (int i = 0; i < Reservation.Count; i++)
                        {
                            // Counts the non-archived rows that are not suite children, meaning
                            // IDSuiteReservation below 1, and keeps the first one. A second match
                            // only logs INVALID_RESERVATION_CODE_MORE_THAN_ONE; the first row is
                            // still used.
                            if (Reservation[i].State != BIG.Static.Enum.ReservationState.archived && Reservation[i].IDSuiteReservation < 1)
                            {
                                OK++;
                                if (OK == 1)
                                {
                                    checkin_reservationID = i;
                                }
                            }
                        }
                        // Verifico che ce n'è uno solo
                        if (OK > 1)
                        {
                            LogAndSendErrorEvent(INVALID_RESERVATION_CODE_MORE_THAN_ONE, "CreateKeyForReservation", "More than one reservation with same ReservationCode. Use first one.");
                        }

                        // Recupero i dati della prenotazione
                        if (checkin_reservationID > -1)
                        {
                            // Prendo il cliente
                            BIG.Database.Classes.BIGCustomerStaffDB Customer = null;
                            if (bigQuery.GetCustomerStaffByID(Reservation[checkin_reservationID].IDCustomer, out Customer,false))
                            {
                                // Creo la lista delle camere a cui il cliente ha accesso
                                List<int> RoomsID = new List<int>();

                                // Prima aggiungo la camera principale
                                RoomsID.Add(Reservation[checkin_reservationID].IDEnvironment);

                                // Poi aggiungo quelle della suite
                                List<BIG.Database.Classes.SelraLio> reservationSuites;
                                // Suite children are added whatever their state.
                                if (bigQuery.GetReservationByWhereClause("ID_SUITE_RESERVATION=" + Reservation[checkin_reservationID].ID, out reservationSuites))
                                {
                                    for (int i = 0; i < reservationSuites.Count; i++)
                                        RoomsID.Add(reservationSuites[i].IDEnvironment);
                                }

                                // A MinValue expiration means the reservation's departure date,
                                // and the card starts at the reservation's arrival.
                                DateTime tempExpirationDate = ExpirationDate;
                                if (tempExpirationDate == DateTime.MinValue)
                                    tempExpirationDate = Reservation[checkin_reservationID].DepartureDate;

                                // Creo la carta da inserire in database
                                BIG.Database.Classes.BIGCardDB tempCard = CreateCardForRoomsID(Customer, RoomsID, Reservation[checkin_reservationID].ArrivalDate, tempExpirationDate, CardCode, AddDefaultCommonAccess);
                                if (tempCard != null)
                                {
                                    tempCard.IDReservation = Reservation[checkin_reservationID].ID;
                                    tempCard.SaveChanges(PMSInterface.pmsUserName);

                                    // TagCode holds the card number for now, so AddAccessToKey can
                                    // find the card through GetCardObject's numeric branch. The
                                    // card is not yet BusWritten, so those calls only add database
                                    // links. An unknown common-access code yields an empty room
                                    // number, which AddAccessToKey reports as an invalid room.
                                    TagCode = tempCard.CardNumber.ToString();

                                    foreach (string commonAccessCode in CommonAccessColl)
                                    {
                                        // Controlliamo se è presente in common accesses
                                        string roomNumber = this.GetRoomNumber(commonAccessCode);
                                        PMSRequiredOperation[] PMSRequiredOperations;
                                        bool cisaConsistencyNeeded;
                                        this.AddAccessToKey(String.Empty, TagCode, roomNumber, false, out PMSRequiredOperations, out cisaConsistencyNeeded);
                                    }

                                    // WriteKey saves the card as programmed. CardUID is read
                                    // afterwards and holds whatever the confirmation handler
                                    // stored on this object during the write.
                                    result = WriteKey(ref tempCard, CardProgrammerCode,true);
                                    if (result)
                                    {
                                        TagCode = "0x" + tempCard.CardUID;
                                    }
                                    else
                                    {
                                        // Non è andata a buon fine la scrittura, non registro la tessera nel database.
                                        tempCard.Delete(PMSInterface.pmsUserName);
                                    }
                                    if (bigLogger != null)
                                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "CreateKeyForReservation: tagCode " + TagCode);
                                }
                            }
                            else
                            {
                                LogAndSendErrorEvent(INVALID_CUSTOMER_DBID, "CreateKeyForReservation", "Invalid customer DBID");
                            }
                        }
                        else
                        {
                            LogAndSendErrorEvent(INVALID_RESERVATION_CODE_LESS_THAN_ONE, "CreateKeyForReservation", "All reservation are archived.");
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "CreateKeyForReservation", "Reservation not found");
                    }
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "CreateKeyForReservation", ex.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Crea una chiave per un cliente es. membri dello staff
        /// </summary>
        /// <param name="CustomerCode"></param>
        /// <param name="FirstName"></param>
        /// <param name="SurName"></param>
        /// <param name="City"></param>
        /// <param name="RoomNumber"></param>
        /// <param name="ExpirationDate"></param>
        /// <param name="CardCode"></param>
        /// <param name="CardProgrammerCode"></param>
        /// <param name="AddDefaultCommonAccess"></param>
        /// <param name="TagCode"></param>
        /// <returns></returns>
        public bool CreateKeyForCustomer(string CustomerCode, string FirstName, string SurName, string City, string RoomNumber, DateTime ExpirationDate, string CardCode, string CardProgrammerCode, bool AddDefaultCommonAccess, out string TagCode)
        {
            // Creates a guest card for an existing customer and programs it. The card is valid
            // from the earliest non-archived arrival and, without an explicit expiration, until
            // the latest non-archived departure. TagCode returns 0x plus the UID; when programming
            // fails, the card is deleted.
            if (bigLogger != null)
                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilMajor, "CreateKeyForCustomer: CustomerCode " + CustomerCode);
            bool result = false;
            TagCode = "";
            // Inizializzazioni
            BIG.Database.Classes.BIGCustomerStaffDB Customer;
            BIG.Database.Classes.BIGCardDB tempCard;
            List<BIG.Database.Classes.SelraLio> tempReservations = null;
            BIG.Database.Classes.BIGEnvironmentDB Room = null;

            string customerCode = CustomerCode.Trim();
            string firstName = FirstName.Trim();
            string surName = SurName.Trim();
            string city = City.Trim();
            string roomNumber = RoomNumber.Trim();

           

            try
            {
                // Verifico se si tratta di colleghi interni
                if (GetCustomerObject(customerCode, firstName, surName, city, out Customer))
                {
                    // A missing room or reservation in this block is logged but does not stop the
                    // method. The card's expiry comes from the local expirationDate, which is
                    // filled from MaxDepartureDate further down when it is still MinValue.
                    DateTime expirationDate = ExpirationDate;

                    // Se non è impostata la data di scadenza metto quella della prenotazione in hotel
                    if (expirationDate == DateTime.MinValue)
                    {
                        // Verifico l'esistenza della camera
                        if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Room))
                        {
                            // Verifico la prenotazione
                            if (bigQuery.GetReservationByCustomerIDAndEnvironmentID(Customer.ID, Room.ID, out tempReservations))
                            {
                                // Cerco la prenotazione più lunga per poter dare la scadenza più lunga possibile
                                for (int i = 0; i < tempReservations.Count; i++)
                                {
                                    if (tempReservations[i].State != BIG.Static.Enum.ReservationState.archived)
                                    {
                                        if ((tempReservations[i].DepartureDate > ExpirationDate))
                                        {
                                            ExpirationDate = tempReservations[i].DepartureDate;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "CreateKeyForCustomer", "Reservation not found");
                            }
                        }
                        else
                        {
                            LogAndSendErrorEvent(INVALID_ROOM_NUMBER, "CreateKeyForCustomer", "Invalid RoomNumber");
                        }
                    }

                    // Creo la lista delle camere a cui il cliente ha accesso
                    List<int> RoomsID = new List<int>();

                    // Aggiungo la camera passata come parametro
                    bool roomPresent;
                    // When the given room exists, the card opens only that room. Otherwise it
                    // opens the room of every reserved or in-hotel reservation of the customer.
                    if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Room))
                    {
                        roomPresent = true;
                        RoomsID.Add(Room.ID);
                    }
                    else
                        roomPresent = false;

                    // Non-archived reservations arriving on days 1 and 3 and leaving on days 5 and
                    // 9 give a card valid from day 1 to day 9. With no such reservation the start
                    // is now and, without an explicit expiration, INVALID_EXPIRATION_DATE is
                    // reported and no card is created.
                    DateTime MaxDepartureDate = DateTime.MinValue;
                    DateTime MinArrivalDate = DateTime.MaxValue;


                    // Prendo la prenotazione con lo stato "in hotel" a questo cliente e non archiviate per prendere tutte le camere a cui ha accesso
                    bigQuery.GetReservationByIDCustomer(Customer.ID, out tempReservations);

                    // Se non troviamo prenotazioni ritorniamo errore e non facciamo la scrittura in modo che lo staff non citofoni in reception.
                    if (tempReservations.Count == 0)
                    {
                        // Zero reservations are logged, but an explicit expiration still lets a
                        // card be created for the given room.
                        LogAndSendErrorEvent(ENVIRONMENTS_NOT_FOUND, "CreateKeyForCustomer", "No environments related with customer!");
                    }

                    for (int i = 0; i < tempReservations.Count; i++)
                    {
                        if (tempReservations[i].State != BIG.Static.Enum.ReservationState.archived)
                        {
                            if ((tempReservations[i].DepartureDate > MaxDepartureDate))
                            {
                                MaxDepartureDate = tempReservations[i].DepartureDate;
                            }
                            if ((tempReservations[i].ArrivalDate < MinArrivalDate))
                            {
                                MinArrivalDate = tempReservations[i].ArrivalDate;
                            }

                            // Se la stanza non è già stata inserita la aggiungo
                            if (!roomPresent)
                            {
                                if ((tempReservations[i].State == BIG.Static.Enum.ReservationState.inhotel || tempReservations[i].State == BIG.Static.Enum.ReservationState.reserved))
                                {
                                    RoomsID.Add(tempReservations[i].IDEnvironment);
                                }
                            }
                        }
                    }

                    if (expirationDate == DateTime.MinValue)
                        expirationDate = MaxDepartureDate;

                    if (MinArrivalDate == DateTime.MaxValue)
                        MinArrivalDate = DateTime.Now;

                    if (expirationDate == DateTime.MinValue)
                        LogAndSendErrorEvent(INVALID_EXPIRATION_DATE, "CreateKeyForCustomer", "Invalid expiration date!");
                    else
                    {
                        // Se arrivo qui ho le camere a cui il cliente deve avere accesso con le relative date di inizio vistia e fine visita, 
                        // creo la tessera e la scrivo sul transponder
                        tempCard = CreateCardForRoomsID(Customer, RoomsID, MinArrivalDate, expirationDate, CardCode, AddDefaultCommonAccess);
                        if (tempCard != null)
                        {
                            TagCode = tempCard.CardNumber.ToString();
                            result = WriteKey(ref tempCard, CardProgrammerCode, true);
                            if (result)
                            {
                                TagCode = "0x" + tempCard.CardUID;
                            }
                            else
                            {
                                // Non è andata a buon fine la scrittura, non registro la tessera nel database.
                                tempCard.Delete(PMSInterface.pmsUserName);
                            }
                        }
                    }
                }
                else
                {
                    LogAndSendErrorEvent(INVALID_CUSTOMER_DATA, "CreateKeyForCustomer", "Invalid customer data!");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "CreateKeyForCustomer", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Restituisce l'UID della tessera data
        /// </summary>
        /// <param name="CardCode"></param>
        /// <param name="TagCode"></param>
        /// <returns></returns>
        public string GetCardUID(string CardCode, string TagCode)
        {
            // Returns the stored UID of a card found by code or tag, or an empty string when none
            // is found or an error occurs.
            try
            {
                BIG.Database.Classes.BIGCardDB Card = null;
                if (GetCardObject(CardCode, TagCode, out Card))
                {
                    return Card.CardUID;
                }
                else
                    return "";
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "ActivateKey", ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Metodo di attivazione della chiave
        /// </summary>
        /// <param name="CardCode"></param>
        /// <param name="TagCode"></param>
        /// <param name="WriteWaiting"></param>
        /// <param name="PMSRequiredOperations"></param>
        /// <returns></returns>
        public bool ActivateKey(string CardCode, string TagCode, bool WriteWaiting, out PMSRequiredOperation[] PMSRequiredOperations)
        {
            // Sends an add telegram for the card to every environment linked to it, valid or not,
            // by passing a null environment. Database links are left unchanged.
            if (bigLogger != null)
                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ActivateKey CardCode= " + CardCode + ", TagCode=" + TagCode);
            bool result = false;
            PMSRequiredOperations = new PMSRequiredOperation[0];
            try
            {
                // Vedo se esiste la tessera
                BIG.Database.Classes.BIGCardDB Card;
                if (GetCardObject(CardCode, TagCode, out Card))
                {
                    // Attivazione
                    int TimeDelayDS = 0;
                    result = UpdateCardOnBus(Card, null, true, WriteWaiting, ref PMSRequiredOperations, ref TimeDelayDS);
                }
                else
                {
                    LogAndSendErrorEvent(INVALID_CARD_DATA, "ActivateKey", "Invalid card data (CardCode or CardNumber)");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "ActivateKey", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Metodo di disattivazione della chiave
        /// </summary>
        /// <param name="CardCode"></param>
        /// <param name="TagCode"></param>
        /// <param name="WriteWaiting"></param>
        /// <returns></returns>
        public bool DeleteKey(string CardCode, string TagCode, bool WriteWaiting, out PMSRequiredOperation[] PMSRequiredOperations)
        {
            // Sends a remove telegram to every environment linked to the card, then marks the card
            // invalid and ExpiredAndRemoved. The card is saved even if the bus removal failed, and
            // UpdateCardOnBus has already set BusWritten.
            if (bigLogger != null)
                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "DeleteKey CardCode= " + CardCode + ", TagCode=" + TagCode);
            bool result = false;
            PMSRequiredOperations = new PMSRequiredOperation[0];
            
            try
            {
                                
                // Vedo se esiste la tessera
                BIG.Database.Classes.BIGCardDB Card;
                if (GetCardObject(CardCode, TagCode, out Card))
                {
                    // Se era attiva la rimuovo da bus
                    int TimeDelayDS = 0;
                    result = UpdateCardOnBus(Card, null, false, WriteWaiting, ref PMSRequiredOperations, ref TimeDelayDS);
                    
                    // Salvo la tessera come non valida su DB
                    Card.IsValid = false;
                    Card.ExpiredAndRemoved = true;

                    Card.SaveChanges(PMSInterface.pmsUserName);

                }
                else
                {
                    LogAndSendErrorEvent(INVALID_CARD_DATA, "DeleteKey", "Invalid card data (CardCode or CardNumber)");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "DeleteKey", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Sbianca la tessera
        /// </summary>
        /// <param name="CardProgrammerCode"></param>
        /// <returns></returns>
        public bool WhiteKey(string CardProgrammerCode)
        {
            // Reprograms the card on the programmer with card number 0, guest type and the
            // constant expiration. The temporary card object is never saved, and SaveOnDatabase is
            // false, so currentCardToWrite stays null and no UID is stored.
            bool result = false;           

            try
            {
                BIG.Database.Classes.BIGCardDB tempCard = new BIG.Database.Classes.BIGCardDB(ref bigLogger, bigQuery.ConnectionString, this.traceActive);
                tempCard.CardNumber = 0;
                tempCard.CardType = BIG.Static.Enum.CardType.guest;
                tempCard.ExpirationDate = BIG.Static.AccessControl.CARDEXPIRATIONDATE;

                result = WriteKey(ref tempCard, CardProgrammerCode,false);
                
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "WhiteKey", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Legge i dati presenti sulla chiave
        /// </summary>
        /// <param name="CardProgrammerCode"></param>
        /// <param name="TagCode"></param>
        /// <param name="CardCode"></param>
        /// <param name="ExpirationDate"></param>
        /// <param name="ACDataReaded"></param>
        /// <param name="Countdown"></param>
        /// <param name="EPDataReaded"></param>
        /// <param name="Rooms"></param>
        /// <param name="CommonAccesses"></param>
        /// <param name="CustomerFirstName"></param>
        /// <param name="CustomerSurName"></param>
        /// <param name="CustomerCode"></param>
        /// <param name="ReservationCodes"></param>
        /// <returns></returns>
        public bool ReadKey(string CardProgrammerCode, out string TagCode, out string CardCode, out DateTime ExpirationDate, out bool ACDataReaded, out Int64 Countdown, out bool EPDataReaded, out string[] Rooms, out string[] CommonAccesses, out string CustomerFirstName, out string CustomerSurName, out string CustomerCity, out string CustomerCode, out string[] ReservationCodes, out int CISACardType, out DateTime CISAStartDate, out DateTime CISAEndDate, out string CISARooms, out string CISACategory, out string CISACustomer, out string CISAFlags, out bool CISACopy)
        {
            // Reads the card with the CISA lock step enabled.
            return this.ReadKey(CardProgrammerCode, true, out TagCode, out CardCode, out ExpirationDate, out ACDataReaded, out Countdown, out EPDataReaded, out Rooms, out CommonAccesses, out CustomerFirstName, out CustomerSurName, out CustomerCity, out CustomerCode, out ReservationCodes, out CISACardType, out CISAStartDate, out CISAEndDate, out CISARooms, out CISACategory, out CISACustomer, out CISAFlags, out CISACopy);
        }


        /// <summary>
        /// Legge i dati presenti sulla chiave
        /// </summary>
        /// <param name="CardProgrammerCode"></param>
        /// <param name="TagCode"></param>
        /// <param name="CardCode"></param>
        /// <param name="ExpirationDate"></param>
        /// <param name="ACDataReaded"></param>
        /// <param name="Countdown"></param>
        /// <param name="EPDataReaded"></param>
        /// <param name="Rooms"></param>
        /// <param name="CommonAccesses"></param>
        /// <param name="CustomerFirstName"></param>
        /// <param name="CustomerSurName"></param>
        /// <param name="CustomerCode"></param>
        /// <param name="ReservationCodes"></param>
        /// <returns></returns>
        public bool ReadKey(string CardProgrammerCode, out string TagCode, out string CardCode, out DateTime ExpirationDate, out bool ACDataReaded, out Int64 Countdown, out bool EPDataReaded, out string[] Rooms, out string[] CommonAccesses, out string CustomerFirstName, out string CustomerSurName, out string CustomerCity, out string CustomerCode, out string[] ReservationCodes)
        {
            // Reads the card without the CISA step. The lock outputs are received into locals and
            // discarded.
            int tempCardType;
            DateTime tempCISAStartDate;
            DateTime tempCISAEndDate;
            string tempCISARooms;
            string tempCISACategory;
            string tempCISACustomer;
            string tempCISAFlags;
            bool tempCISACopy;
            return ReadKey(CardProgrammerCode, false, out TagCode, out CardCode, out ExpirationDate, out ACDataReaded, out Countdown, out EPDataReaded, out Rooms, out CommonAccesses, out CustomerFirstName, out CustomerSurName, out CustomerCity, out CustomerCode, out ReservationCodes, out tempCardType, out tempCISAStartDate, out tempCISAEndDate, out tempCISARooms, out tempCISACategory, out tempCISACustomer, out tempCISAFlags, out tempCISACopy);
        }
            
        /// <summary>
        /// Metodo per leggere il contenuto di una chiave.
        /// </summary>
        /// <param name="CardProgrammerCode"></param>
        /// <param name="TagCode"></param>
        /// <param name="CardCode"></param>
        /// <param name="ExpirationDate"></param>
        /// <param name="ACDataReaded"></param>
        /// <param name="Countdown"></param>
        /// <param name="EPDataReaded"></param>
        /// <param name="Rooms"></param>
        /// <param name="CommonAccesses"></param>
        /// <param name="CustomerFirstName"></param>
        /// <param name="CustomerSurName"></param>
        /// <param name="CustomerCity"></param>
        /// <param name="CustomerCode"></param>
        /// <param name="ReservationCodes"></param>
        /// <returns></returns>
            private bool ReadKey(string CardProgrammerCode, bool CISA, out string TagCode, out string CardCode, out DateTime ExpirationDate, out bool ACDataReaded, out Int64 Countdown, out bool EPDataReaded, out string[] Rooms, out string[] CommonAccesses, out string CustomerFirstName, out string CustomerSurName, out string CustomerCity, out string CustomerCode, out string[] ReservationCodes, out int CISACardType, out DateTime CISAStartDate, out DateTime CISAEndDate, out string CISARooms, out string CISACategory, out string CISACustomer, out string CISAFlags, out bool CISACopy)
            {
                // Reads CARD_UID, AC_CARDDATA and EP_CARDDATA from the programmer, plus
                // AC_CISA_CARDDATA when CISA is requested and active. It then looks the card
                // number up to fill the card code, room lists, customer and in-hotel reservation
                // codes. Returns true once the card number is found in the database, even when the
                // customer is missing. Every output starts empty, so a failed read leaves its
                // defaults.
                if (bigLogger != null)
                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadKey STARTED");
                bool result = false;
                TagCode = "";
                UInt64 cardNumber = 0;
                CardCode = "";
                ExpirationDate = DateTime.MinValue;
                Countdown = 0;
                ACDataReaded = false;
                EPDataReaded = false;
                Rooms = new string[0];
                CommonAccesses = new string[0];
                ReservationCodes = new string[0];
                CustomerFirstName = "";
                CustomerSurName = "";
                CustomerCity = "";
                CustomerCode = "";


                CISACardType = 0;
                CISAStartDate = DateTime.MinValue;
                CISAEndDate = DateTime.MinValue;
                CISARooms = "";
                CISACategory = "";
                CISACustomer = "";
                CISAFlags = "";
                CISACopy = false;

                // Valid environments of the card, keyed by ID, used to search the customer's
                // reservations without visiting an environment twice.
                Hashtable accesses = new Hashtable();


            if (bigLogger != null)
                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadKey: cardProgrammerCode="+ CardProgrammerCode);

            try
                {
                    // Prendo il gateway del writer tag
                    int indexCardProgrammerGateway = this.cardProgrammerGateways.FindIndex(delegate(BIGGatewayClient cp) { return cp.Name.ToUpper() == CardProgrammerCode.Trim().ToUpper(); });
                    if (bigLogger != null)
                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadKey: index=" + indexCardProgrammerGateway);
                    // An unknown programmer code skips every read without logging an error, so the
                    // method returns false.
                    if (indexCardProgrammerGateway > -1)
                    {
                        long messageID;
                        // LEGGO CARD UID

                        DataReceivedMessage readResult = cardProgrammerGateways[indexCardProgrammerGateway].ReadWaiting(out messageID, "", "CARD_UID", 0, BIG.Static.Enum.Priority.prForced);
                        if (bigLogger != null)
                            bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadUID: DRM=" + readResult.Result);
                        // A successful UID read also sets ACDataReaded. If AC_CARDDATA then fails,
                        // the database lookup below still runs, with cardNumber 0.
                        if (readResult.Result)
                        {
                            TagCode = "0x" + readResult.Value;                            
                            ACDataReaded = true;
                        }
                        else
                        {
                            result = false;
                            if (bigLogger != null)
                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadUID: result="+result);
                        }

                        
                        // LEGGO ACCESS CONTROL DATI 1
                        readResult = cardProgrammerGateways[indexCardProgrammerGateway].ReadWaiting(out messageID, "", "AC_CARDDATA", 0, BIG.Static.Enum.Priority.prForced);
                        if (bigLogger != null)
                            bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadKey: DRM=" + readResult.Result);
                        if (readResult.Result)
                        {
                            int plantCodeRead;
                            BIG.Static.Enum.CardType cardTypeRead;
                            // The plant code and card type read are discarded; only the card
                            // number and expiration are used.
                            BIG.Static.AccessControl.SplitCardDataWCP(readResult.Value, out plantCodeRead, out cardNumber, out cardTypeRead, out ExpirationDate);
                            ACDataReaded = true;
                        }
                        else
                        {
                            result = false;
                            if (bigLogger != null)
                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadKey: result=" + result);
                        }

                        // LEGGO EVOLVED PORTAL DATI 
                        readResult = cardProgrammerGateways[indexCardProgrammerGateway].ReadWaiting(out messageID, "", "EP_CARDDATA", 0, BIG.Static.Enum.Priority.prForced);
                        if (bigLogger != null)
                            bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadKey: DRMBis=" + readResult.Result);
                        if (readResult.Result)
                        {
                            // EP_CARDDATA must be an integer string. Any other value throws, and
                            // the catch returns false.
                            Countdown = System.Convert.ToInt64(readResult.Value);
                            EPDataReaded = true;
                        }
                        else
                        {
                            result = false;
                            if (bigLogger != null)
                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadKey: result=" + result);
                        }
                        // LEGGO CISA DATI 
                        if (CISA && this.cisaAccessControlInterfaceActive)
                        {
                            readResult = cardProgrammerGateways[indexCardProgrammerGateway].ReadWaiting(out messageID, "", "AC_CISA_CARDDATA", 0, BIG.Static.Enum.Priority.prLow);
                            if (readResult.Result)
                            {
                                // Lock data is '_'-separated, and element 0 is not read. Element 1
                                // "0" gives type 0 and anything else 1; 2 and 3 are start and end.
                                // Element 4 is a comma list with empty entries dropped, and 5 and
                                // 6 are category and customer. Elements 7 to 9 are the privacy,
                                // office and history flags, so True, False, True gives
                                // Privacy,History. Element 10 of 0 or 1 means not a copy. Fewer
                                // than eleven elements throws, and the read fails.
                                var text = readResult.Value.Split('_');
                                if (text[1] == "0")
                                    CISACardType = 0;
                                else
                                    CISACardType = 1;

                                CISAStartDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(text[2]);
                                CISAEndDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(text[3]);
                                var av = text[4].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                                CISARooms = String.Join(",", av);
                                CISACategory = text[5];
                                CISACustomer = text[6];
                                if (text[7].ToUpper() == bool.TrueString.ToUpper())
                                    CISAFlags += "Privacy";
                                if (text[8].ToUpper() == bool.TrueString.ToUpper())
                                {
                                    if (CISAFlags != "")
                                        CISAFlags += ",";
                                    CISAFlags += "Office";
                                }
                                if (text[9].ToUpper() == bool.TrueString.ToUpper())
                                {
                                    if (CISAFlags != "")
                                        CISAFlags += ",";
                                    CISAFlags += "History";
                                    
                                }
                                if (text[10].ToUpper() == "0" || text[10].ToUpper() == "1")
                                    CISACopy = false;
                                else
                                    CISACopy = true;
                            }
                            else if (bigLogger != null)
                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadKey CISA: result=" + result);
                        }

                    }
                    if (bigLogger != null)
                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadKey: ACDataReaded=" + ACDataReaded);

                    if (ACDataReaded)
                    {
                        // Cerco il codice carta in base all'UID, controllo se è una tessera valida
                        BIG.Database.Classes.BIGCardDB tempCard;
                        if (bigQuery.GetCardByCardNumber(cardNumber, out tempCard))
                        {
                            CardCode = tempCard.CardCode;
                            int tempIDCard = tempCard.ID;
                            // When the UID read failed or returned an empty value, TagCode falls
                            // back to the UID stored in the database.
                            if (TagCode == "" || TagCode =="0x")
                                TagCode = "0x"+tempCard.CardUID;
                            if (bigLogger != null)
                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadKey: card=" + tempIDCard);
                            // Cerco gli accessi
                            List<BIG.Database.Classes.BIGCardEnvironmentDB> tempCardEnvs;
                            if (bigQuery.GetCardEnvironmentByIDCard(tempIDCard, out tempCardEnvs))
                            {
                                for (int i = 0; i < tempCardEnvs.Count; i++)
                                {
                                    // Solo se l'accesso è valido carico l'ambiente
                                    if (tempCardEnvs[i].IsValid)
                                    {
                                        BIG.Database.Classes.BIGEnvironmentDB tempEnv;
                                        if (bigQuery.GetEnvironmentByID(tempCardEnvs[i].IDEnvironment, out tempEnv))
                                        {
                                            // Room-type links fill Rooms and common links fill
                                            // CommonAccesses. Every valid environment, of any
                                            // type, enters accesses for the reservation search.
                                            if (tempEnv.TypeEnvironment == BIG.Static.Enum.EnvironmentType.environmentRoom)
                                            {
                                                Array.Resize<string>(ref Rooms, Rooms.Length + 1);
                                                Rooms[Rooms.Length - 1] = tempEnv.NRoom;
                                            }
                                            else if (tempEnv.TypeEnvironment == BIG.Static.Enum.EnvironmentType.environmentCommon)
                                            {
                                                Array.Resize<string>(ref CommonAccesses, CommonAccesses.Length + 1);
                                                CommonAccesses[CommonAccesses.Length - 1] = tempEnv.NRoom;
                                            }
                                            if (!accesses.Contains(tempEnv.ID))
                                                accesses.Add(tempEnv.ID, tempEnv);
                                        }
                                    }
                                }
                            }

                            // Leggo i dati del cliente
                            BIG.Database.Classes.BIGCustomerStaffDB Customer;
                            if (bigQuery.GetCustomerStaffByID(tempCard.IDCustomer, out Customer,false))
                            {
                                CustomerFirstName = Customer.Name;
                                CustomerSurName = Customer.Surname;
                                CustomerCity = Customer.City;
                                CustomerCode = Customer.CustomerCode;
                                // Devo trovare le tessere valide e in hotel relative a questo cliente e leggere il relativo prenotazioneCode
                                List<BIG.Database.Classes.SelraLio> tempReservations = null;
                                // Hashtable enumeration order is unspecified, so ReservationCodes
                                // has no set order. A code appears once for each matching in-hotel
                                // row found.
                                IDictionaryEnumerator enu = accesses.GetEnumerator();
                                while (enu.MoveNext())
                                {
                                    bigQuery.GetReservationByCustomerIDAndEnvironmentID(Customer.ID, ((BIG.Database.Classes.BIGEnvironmentDB)enu.Value).ID, out tempReservations);
                                    if (tempReservations != null)
                                    {
                                        for (int i = 0; i < tempReservations.Count; i++)
                                        {
                                            if (tempReservations[i].ReservationCode != "" && tempReservations[i].State == BIG.Static.Enum.ReservationState.inhotel)
                                            {
                                                Array.Resize<string>(ref ReservationCodes, ReservationCodes.Length + 1);
                                                ReservationCodes[ReservationCodes.Length - 1] = tempReservations[i].ReservationCode;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (bigLogger != null)
                                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "ReadKey log and send row 3148");
                            LogAndSendErrorEvent(INVALID_CUSTOMER_DBID, "ReadKey", "Invalid customer DBID from card IDCustomer");
                            }

                            result = true;
                        }
                        else
                        {
                            LogAndSendErrorEvent(INVALID_CARD_DATA, "ReadKey", "Invalid CardNumber");
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogAndSendErrorEvent(ERROR_EXCEPTION, "ReadKey", ex.Message);
                    result = false;
                }

                return result;
            }

        /// <summary>
        /// Aggiunge l'accesso ad una tessera
        /// </summary>
        /// <param name="CardCode"></param>
        /// <param name="TagCode"></param>
        /// <param name="RoomNumber"></param>
        /// <param name="WriteWaiting"></param>
        /// <param name="PMSRequiredOperations"></param>
        /// <returns></returns>
        public bool AddAccessToKey(string CardCode, string TagCode, string RoomNumber, bool WriteWaiting, out PMSRequiredOperation[] PMSRequiredOperations, out bool CISARewriteCard)
        {
            // Links a card to a room, re-validating an existing link. For a card already written
            // to the bus, it also sends the add telegram to that room's devices. CISARewriteCard
            // tells the caller the card needs reprogramming because the room is a lock environment
            // or contains a CISA lock. Returns true once the link is saved, whatever the bus
            // result.
            bool result = false;
            PMSRequiredOperations = new PMSRequiredOperation[0];
            CISARewriteCard = false;
            try
            {
                if (bigLogger != null)
                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "AddAccessToKey: cardCode=" + CardCode+", tagCode=" + TagCode + ", room=" + RoomNumber);

                // Vedo se esiste la tessera
                BIG.Database.Classes.BIGCardDB Card = null;
                if (GetCardObject(CardCode, TagCode, out Card))
                {
                    // Verifica la camera
                    string roomNumber = RoomNumber.Trim();
                    BIG.Database.Classes.BIGEnvironmentDB Room = null;
                    if (bigLogger != null)
                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "AddAccessToKey " + Card.ID);
                    if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Room))
                    {
                        if (bigLogger != null)
                            bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "AddAccessToKey " + Room.ID);
                        // Verifica se già presente la registrazione card - room
                        BIG.Database.Classes.BIGCardEnvironmentDB CardEnvironment;
                        if (bigQuery.GetCardEnvironmentByCardIDAndEnvironmentID(Card.ID, Room.ID, out CardEnvironment))
                        {
                            // An existing link still raises ACCESS_ALREADY_DEFINED through
                            // OnPMSInterfaceError, even though the call re-validates the link and
                            // returns true.
                            LogAndSendErrorEvent(ACCESS_ALREADY_DEFINED, "AddAccessToKey", "Access already defined");
                            CardEnvironment.IsValid = true;
                            CardEnvironment.SaveChanges(PMSInterface.pmsUserName);
                            result = true;
                        }
                        else //else aggiunge
                        {
                            CardEnvironment = new BIG.Database.Classes.BIGCardEnvironmentDB(ref bigLogger, bigQuery.ConnectionString,this.traceActive);
                            CardEnvironment.IDCard = Card.ID;
                            CardEnvironment.IDEnvironment = Room.ID;
                            // New links use time slot 1, the same default as CreateCardForRoomsID.
                            CardEnvironment.IDTimeSlot = 1;
                            CardEnvironment.Locked = false;
                            CardEnvironment.IsValid = true;
                            CardEnvironment.SaveChanges(PMSInterface.pmsUserName);
                            result = true;
                            if (bigLogger != null)
                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "AddAccessToKey " + CardEnvironment.ID);
                        }

                        if (Card.BusWritten) // se tessera è attiva apro anche su BUS
                        {
                            int TimeDelayDS = 0;
                            // The bus result is not used; result stays true.
                            this.UpdateCardOnBus(Card, Room, true, WriteWaiting, ref PMSRequiredOperations, ref TimeDelayDS);
                            CISARewriteCard = Room.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CISA_AreaLock || 
                                Room.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CISA_BuildingLock || 
                                this.bigQuery.EnvironmentHaveCISALock(Room.ID);
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(INVALID_ROOM_NUMBER, "AddAccessToKey", "Invalid RoomNumber!");
                    }
                }
                else
                {
                    LogAndSendErrorEvent(INVALID_CARD_DATA, "AddAccessToKey", "Invalid card data (CardCode or CardNumber)");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "AddAccessToKey", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Aggiunge l'accesso ad una tessera
        /// </summary>
        /// <param name="CardCode"></param>
        /// <param name="TagCode"></param>
        /// <param name="RoomNumber"></param>
        /// <param name="WriteWaiting"></param>
        /// <param name="PMSRequiredOperations"></param>
        /// <returns></returns>
        public bool AddAccessToKey(string CardCode, string TagCode, string RoomNumber, int IDTimeSlot, bool WriteWaiting, out PMSRequiredOperation[] PMSRequiredOperations)
        {
            // Database-only variant: it creates or re-validates the link with the given time slot,
            // also forcing that slot onto an existing link. Nothing is sent to the bus and no CISA
            // flag is returned.
            bool result = false;
            PMSRequiredOperations = new PMSRequiredOperation[0];

            try
            {
                if (bigLogger != null)
                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "AddAccessToKey: cardCode=" + CardCode + ", tagCode=" + TagCode + ", room=" + RoomNumber);

                // Vedo se esiste la tessera
                BIG.Database.Classes.BIGCardDB Card = null;
                if (GetCardObject(CardCode, TagCode, out Card))
                {
                    // Verifica la camera
                    string roomNumber = RoomNumber.Trim();
                    BIG.Database.Classes.BIGEnvironmentDB Room = null;
                    if (bigLogger != null)
                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "AddAccessToKey " + Card.ID);
                    if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Room))
                    {
                        if (bigLogger != null)
                            bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "AddAccessToKey " + Room.ID);
                        // Verifica se già presente la registrazione card - room
                        BIG.Database.Classes.BIGCardEnvironmentDB CardEnvironment;
                        if (bigQuery.GetCardEnvironmentByCardIDAndEnvironmentID(Card.ID, Room.ID, out CardEnvironment))
                        {
                            LogAndSendErrorEvent(ACCESS_ALREADY_DEFINED, "AddAccessToKey", "Access already defined; force new timeslot ID.");
                            CardEnvironment.IDTimeSlot = IDTimeSlot;
                            CardEnvironment.IsValid = true;
                            CardEnvironment.SaveChanges(PMSInterface.pmsUserName);
                            result = true;
                        }
                        else //else aggiunge
                        {
                            CardEnvironment = new BIG.Database.Classes.BIGCardEnvironmentDB(ref bigLogger, bigQuery.ConnectionString,this.traceActive);
                            CardEnvironment.IDCard = Card.ID;
                            CardEnvironment.IDEnvironment = Room.ID;
                            CardEnvironment.IDTimeSlot = IDTimeSlot;
                            CardEnvironment.Locked = false;
                            CardEnvironment.IsValid = true;
                            CardEnvironment.SaveChanges(PMSInterface.pmsUserName);
                            result = true;
                            if (bigLogger != null)
                                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "AddAccessToKey " + CardEnvironment.ID);
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(INVALID_ROOM_NUMBER, "AddAccessToKey", "Invalid RoomNumber!");
                    }
                }
                else
                {
                    LogAndSendErrorEvent(INVALID_CARD_DATA, "AddAccessToKey", "Invalid card data (CardCode or CardNumber)");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "AddAccessToKey", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Rimuove l'accesso ad una tessera
        /// </summary>
        /// <param name="CardCode"></param>
        /// <param name="TagCode"></param>
        /// <param name="RoomNumber"></param>
        /// <param name="WriteWaiting"></param>
        /// <param name="PMSRequiredOperations"></param>
        /// <returns></returns>
        public bool RemoveAccessToKey(string CardCode, string TagCode, string RoomNumber, bool WriteWaiting, out PMSRequiredOperation[] PMSRequiredOperations, out bool CISARewriteCard)
        {
            // Marks a card's link to a room invalid rather than deleting it. For a bus-written
            // card, it also sends the remove telegram to that room. A missing link is not a
            // failure: it logs ACCESS_ALREADY_NOT_DEFINED and returns true.
            bool result = false;
            PMSRequiredOperations = new PMSRequiredOperation[0];
            CISARewriteCard = false;
            try
            {
                // Vedo se esiste la tessera
                BIG.Database.Classes.BIGCardDB Card = null;
                if (GetCardObject(CardCode, TagCode, out Card))
                {
                    // Verifica la camera
                    string roomNumber = RoomNumber.Trim();
                    BIG.Database.Classes.BIGEnvironmentDB Room = null;
                    if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Room))
                    {
                        // Verifica se già presente la registrazione card - room
                        BIG.Database.Classes.BIGCardEnvironmentDB CardEnvironment;
                        if (bigQuery.GetCardEnvironmentByCardIDAndEnvironmentID(Card.ID, Room.ID, out CardEnvironment))
                        {
                            // ACCESS_ALREADY_DEFINED is raised here as well, on the normal removal
                            // path.
                            LogAndSendErrorEvent(ACCESS_ALREADY_DEFINED, "RemoveAccessToKey", "Access already defined");
                            CardEnvironment.IsValid = false;
                            CardEnvironment.SaveChanges(PMSInterface.pmsUserName);

                            if (Card.BusWritten) // se tessera è attiva rimuovo su BUS
                            {
                                int TimeDelayDS = 0;
                                this.UpdateCardOnBus(Card, Room, false, WriteWaiting, ref PMSRequiredOperations, ref TimeDelayDS);
                                CISARewriteCard = Room.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CISA_AreaLock || 
                                    Room.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CISA_BuildingLock ||
                                    this.bigQuery.EnvironmentHaveCISALock(Room.ID);
                            }

                            result = true;
                        }
                        else
                        {
                            LogAndSendErrorEvent(ACCESS_ALREADY_NOT_DEFINED, "RemoveAccessToKey", "Access already NOT defined");
                            result = true;
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(INVALID_ROOM_NUMBER, "RemoveAccessToKey", "Invalid RoomNumber!");
                    }
                }
                else
                {
                    LogAndSendErrorEvent(INVALID_CARD_DATA, "RemoveAccessToKey", "Invalid card data (CardCode or CardNumber)");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "RemoveAccessToKey", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Bus-only: looks the card and environment up by ID and sends an add telegram if the card
        /// is bus-written, without touching database links. TimeDelayDS is ref so calls share one
        /// timeline. Two calls on three-device rooms at 750 ms queue at 0, 7, 14 and then 21, 28,
        /// 35. PMSRequiredOperations is reset on each call, so callers must collect it after each
        /// one.
        /// </summary>
        public bool GrantAccessToKey(int IDCard, int IDEnvironment, bool WriteWaiting, out PMSRequiredOperation[] PMSRequiredOperations,ref int TimeDelayDS)
        {
            bool result = false;
            PMSRequiredOperations = new PMSRequiredOperation[0];

            try
            {
                if (bigLogger != null)
                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "GrantAccessToKey: idcard="+IDCard+", idenv="+IDEnvironment);
                BIG.Database.Classes.BIGCardDB Card = null;
                BIG.Database.Classes.BIGEnvironmentDB Environment = null;
                if (bigQuery.GetCardByIDCard(IDCard, out Card) && bigQuery.GetEnvironmentByID(IDEnvironment, out Environment))
                {
                    if (Card.BusWritten) // se tessera è attiva apro anche su BUS
                    {
                        this.UpdateCardOnBus(Card, Environment, true, WriteWaiting, ref PMSRequiredOperations, ref TimeDelayDS);

                    }
                    result = true;
                }


            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "GrantAccessToKey", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Same as GrantAccessToKey, but sends the remove telegram.
        /// </summary>
        public bool DenyAccessToKey(int IDCard, int IDEnvironment, bool WriteWaiting, out PMSRequiredOperation[] PMSRequiredOperations, ref int TimeDelayDS)
        {
            bool result = false;
            PMSRequiredOperations = new PMSRequiredOperation[0];

            try
            {
                if (bigLogger != null)
                    bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "DenyAccessToKey: idcard=" + IDCard + ", idenv=" + IDEnvironment);
                BIG.Database.Classes.BIGCardDB Card = null;
                BIG.Database.Classes.BIGEnvironmentDB Environment = null;
                if (bigQuery.GetCardByIDCard(IDCard, out Card) && bigQuery.GetEnvironmentByID(IDEnvironment, out Environment))
                {
                    if (Card.BusWritten) // se tessera è attiva rimuovo su BUS
                    {
                        this.UpdateCardOnBus(Card, Environment, false, WriteWaiting, ref PMSRequiredOperations, ref TimeDelayDS);
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "DenyAccessToKey", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Scrive su chiave
        /// </summary>
        /// <param name="CardCode"></param>
        /// <param name="TagCode"></param>
        /// <param name="CardProgrammerCode"></param>
        /// <returns></returns>
        public bool WriteKey(string CardCode, string TagCode, string CardProgrammerCode)
        {
            // Programs an existing card found by code or tag and saves it as programmed.
            bool result = false;

            try
            {
                // Vedo se esiste la tessera
                BIG.Database.Classes.BIGCardDB tempCard = null;
                if (GetCardObject(CardCode, TagCode, out tempCard))
                {
                    result = this.WriteKey(ref tempCard, CardProgrammerCode,true);
                }
                else
                {
                    LogAndSendErrorEvent(INVALID_CARD_DATA, "WriteKey", "Invalid card data (CardCode or CardNumber)");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "WriteKey", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Duplica la tessera
        /// </summary>
        /// <param name="CardCode"></param>
        /// <param name="NewCardCode"></param>
        /// <param name="TagCode"></param>
        /// <param name="NewTagCode"></param>
        /// <returns></returns>
        public bool DuplicateKey(string CardCode, out string NewCardCode, string TagCode, out string NewTagCode)
        {
            // Creates a new database card for the same customer, with the same code, type,
            // expiration and CISA options and a number from the guest sequence. The source card's
            // accesses are cloned onto it. The new card is not programmed, and NewTagCode is its
            // card number. CISANCopy is set only when CISA objects exist.
            bool result = false;
            NewCardCode = "";
            NewTagCode = "";          

            try
            {
                // Vedo se esiste la tessera
                BIG.Database.Classes.BIGCardDB Card = null;
                if (GetCardObject(CardCode, TagCode, out Card))
                {
                    // Controlliamo se esiste Customer, senza controllare la prenotazione.
                    BIG.Database.Classes.BIGCustomerStaffDB customer = null;
                    if (bigQuery.GetCustomerStaffByID(Card.IDCustomer, out customer,false))
                    {
                        // Creo la nuova tessera
                        BIG.Database.Classes.BIGCardDB newTempCard = new BIG.Database.Classes.BIGCardDB(ref bigLogger, bigQuery.ConnectionString, this.traceActive);
                        newTempCard.BusWritten = false; // lo supponiamo false
                        newTempCard.IDCustomer = Card.IDCustomer;
                        newTempCard.CardCode = Card.CardCode;
                        newTempCard.CardType = Card.CardType;
                        newTempCard.CardIdentification = bigQuery.GetNewCardIDByIDCustomer(customer.ID, newTempCard.CardKind);
                        newTempCard.CardNumber = bigQuery.GetNewCardNumberByCardType(BIG.Static.Enum.CardType.guest);
                        newTempCard.ExpirationDate = Card.ExpirationDate;
                        newTempCard.State = BIG.Static.Enum.CardState.created;
                        newTempCard.IsValid = true;
                        newTempCard.CISAOptions = Card.CISAOptions;
                        // OriginalCardID always points to the root card. Copying card 10 gives 10,
                        // and copying that copy gives 10 again.
                        if (Card.OriginalCardID > 0)
                            newTempCard.OriginalCardID = Card.OriginalCardID;
                        else
                            newTempCard.OriginalCardID = Card.ID;

                        if (this.existsCISAObjects)
                        {
                            // Existing copies are counted before the new card is saved. The first
                            // copy therefore gets 0 + 2 = 2, and the second gets 3.
                            int countCopy = Convert.ToInt32(this.bigQuery.ExecuteScalarRequest("SELECT COUNT(*) FROM CARDS WHERE ORIGINAL_CARD = "+ newTempCard.OriginalCardID.ToString(), 30));
                            newTempCard.CISANCopy = countCopy + 2;
                        }
                        
                        newTempCard.SaveChanges(PMSInterface.pmsUserName);
                        
                        NewCardCode = newTempCard.CardCode;
                        NewTagCode = newTempCard.CardNumber.ToString();
                        // Devo scorrere le camere a cui ha accesso la vecchia tessera per assegnarle anche alla nuova
                        List<string> secondaryCardRewriteTag = new List<string>();
                        result = this.bigQuery.CloneAccessBetweenCard(Card, newTempCard, PMSInterface.pmsUserName, ref this.bigSrv3, ref secondaryCardRewriteTag, true);
                    }
                    else
                    {
                        LogAndSendErrorEvent(INVALID_CUSTOMER_DBID, "DuplicateKey", "Invalid customer DBID");
                    }
                }
                else
                {
                    LogAndSendErrorEvent(INVALID_CARD_DATA, "DuplicateKey", "Invalid card data (CardCode or CardNumber)");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "AddAccessToKey", ex.Message);
                result = false;
            }

            return result;
        }

        #endregion KEY MANAGEMENT

        #region COMMON ACCESSES

        /// <summary>
        /// Restituisce il numero di camera in base al codice passato.
        /// </summary>
        /// <param name="CommonAccessCode"></param>
        /// <returns></returns>
        public string GetRoomNumber(string CommonAccessCode)
        {
            // Returns the RoomNumber of the first CommonAccess element in PMS_CommonAccesses whose
            // Code matches exactly and case-sensitively. When none matches, or the setting is
            // blank, it returns an empty string and reports INVALID_COMMON_ACCESS_CODE.
            string result = "";

            try
            {
                string data = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_CommonAccesses", "VALUE", "", true).ToString();
                if (data.Trim() != "")
                {
                    // CommonAccess
                    //	Codice, stringa
                    //	RoomNumber, stringa
                    //	Default (è modificabile via key con funzione apposita), bool			
                    XmlDocument myDoc = new XmlDocument();

                    //load the buffer into the XmlDocument 
                    myDoc.LoadXml(data);

                    //Provide a simple way to get to the navigational methods of the document
                    System.Xml.XPath.XPathNavigator nav = myDoc.CreateNavigator();

                    string query = @"//CommonAccess";
                    System.Xml.XPath.XPathNodeIterator navIt = nav.Select(query);
                    bool found = false;
                    while (navIt.MoveNext())
                    {
                        if (navIt.Current.GetAttribute("Code", "") == CommonAccessCode)
                        {
                            result = navIt.Current.GetAttribute("RoomNumber", "");
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        LogAndSendErrorEvent(INVALID_COMMON_ACCESS_CODE, "GetRoomNumber", "Invalid CommonAccessCode parameter!");
                    }
                }
                else
                {
                    LogAndSendErrorEvent(INVALID_COMMON_ACCESS_CODE, "GetRoomNumber", "Invalid CommonAccessCode parameter!");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "GetRoomNumber", ex.Message);
                result = "";
            }

            return result;
        }

        /// <summary>
        /// Restituisce i numeri di camera
        /// </summary>
        /// <returns></returns>
        public string[] GetDefaultRoomNumbers()
        {
            // Lists the room numbers of CommonAccess elements whose Default is true; a missing or
            // invalid Default counts as false. A blank setting makes LoadXml throw, which logs
            // ERROR_EXCEPTION and returns an empty array.
            string[] result = new string[0];
            string roomNumber = "";
            bool bCommonAccess = false;
            try
            {
                string data = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_CommonAccesses", "VALUE", "", true).ToString();

                // CommonAccess
                //	Codice, stringa
                //	RoomNumber, stringa
                //	Default (è modificabile via key con funzione apposita), bool			
                XmlDocument myDoc = new XmlDocument();

                //load the buffer into the XmlDocument 
                myDoc.LoadXml(data);

                //Provide a simple way to get to the navigational methods of the document
                System.Xml.XPath.XPathNavigator nav = myDoc.CreateNavigator();

                string query = @"//CommonAccess";
                System.Xml.XPath.XPathNodeIterator navIt = nav.Select(query);
                while (navIt.MoveNext())
                {
                    roomNumber = navIt.Current.GetAttribute("RoomNumber", "");
                    try
                    {
                        bCommonAccess = Convert.ToBoolean(navIt.Current.GetAttribute("Default", ""));
                    }
                    catch
                    {
                        bCommonAccess = false;
                    }

                    if (bCommonAccess)
                    {
                        Array.Resize<string>(ref result, result.Length + 1);
                        result[result.Length - 1] = roomNumber;
                    }
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "GetDefaultRoomNumbers", ex.Message);
            }

            return result;
        }
        #endregion COMMON ACCESSES

        /// <summary>
        /// Resitutisce la lista dei numeri di camere della prenotazione con lo stato inhotel.
        /// </summary>
        /// <param name="ReservationCode"></param>
        /// <param name="RoomNumbers"></param>
        /// <returns></returns>
        public bool GetRoomNumbersByReservationCode(string ReservationCode, out ArrayList RoomNumbers)
        {
            // Passes straight through to BIGQuery, with no trimming or error reporting.
            return bigQuery.GetRoomNumbersByReservationCode(ReservationCode, out RoomNumbers);
        }

        /// <summary>
        /// Resituisce i dati per la prenotazione passata.
        /// </summary>
        /// <param name="ReservationCode"></param>
        /// <param name="CustomerTitle"></param>
        /// <param name="CustomerFirstName"></param>
        /// <param name="CustomerSurName"></param>
        /// <param name="CustomerCity"></param>
        /// <param name="CustomerCode"></param>
        /// <param name="ArrivalDate"></param>
        /// <param name="DepartureDate"></param>
        /// <param name="ReservationState"></param>
        /// <param name="TagCodes"></param>
        /// <returns></returns>
        public bool GetReservationData(string ReservationCode, out string CustomerTitle, out string CustomerFirstName, out string CustomerSurName, out string CustomerCity, out string CustomerCode, out DateTime ArrivalDate, out DateTime DepartureDate, out BIG.Static.Enum.ReservationState ReservationState, out System.Collections.ArrayList TagCodes)
        {
            // Fills customer details and dates from the first row with the code in state inhotel,
            // hotelexpired or reserved. It collects tag data for every card of that customer
            // linked to the environment of any such row. Returns true when the first valid row's
            // customer is found. More than one valid row still returns true, but raises
            // MORE_THAN_ONE_RESERVATION_FOUND.
            bool result = false;
            if (bigLogger != null)
                bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "GetReservationData " + ReservationCode);
            ArrivalDate = DateTime.MinValue;
            DepartureDate = DateTime.MinValue;
            CustomerTitle = "";
            CustomerFirstName = "";
            CustomerSurName = "";
            CustomerCity = "";
            CustomerCode = "";
            ReservationState = BIG.Static.Enum.ReservationState.archived;
            TagCodes = new ArrayList();
            ArrayList cardNumbers = new ArrayList();

            string reservationCode = ReservationCode.Trim();

            try
            {
                // Prendo tutti gli ambienti coinvolti

                List<BIG.Database.Classes.SelraLio> Reservation;
                
                if (bigQuery.GetReservationByReservationCode(reservationCode, out Reservation))
                {
                    if (bigLogger != null)
                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "GetReservationData " + Reservation.Count);
                    int validReservation = 0;
                    BIG.Database.Classes.BIGCustomerStaffDB Customer = null;
                    for (int i = 0; i < Reservation.Count; i++)
                    {
                        if (Reservation[i].State == BIG.Static.Enum.ReservationState.inhotel || Reservation[i].State == BIG.Static.Enum.ReservationState.hotelexpired || Reservation[i].State == BIG.Static.Enum.ReservationState.reserved)
                        {
                            validReservation++;
                            if (validReservation == 1)
                            {
                                ArrivalDate = Reservation[i].ArrivalDate;
                                DepartureDate = Reservation[i].DepartureDate;

                                // If the first valid row's customer is not found, Customer stays
                                // null and no tags are collected for any row.
                                if (bigQuery.GetCustomerStaffByID(Reservation[i].IDCustomer, out Customer,false))
                                {
                                    CustomerTitle = Customer.Title;
                                    CustomerFirstName = Customer.Name;
                                    CustomerSurName = Customer.Surname;
                                    CustomerCity = Customer.City;
                                    CustomerCode = Customer.CustomerCode;
                                    ReservationState = Reservation[i].State;

                                    // Customer Data
                                    result = true;
                                    if (bigLogger != null)
                                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "GetReservationData " + result);
                                }
                            }

                            // Prendo tutte le tessere
                            if (Customer != null)
                            {
                                List<BIG.Database.Classes.BIGCardDB> Cards;
                                bigQuery.GetCardsByIDCustomerStaff(Customer.ID, out Cards);
                                for (int i2 = 0; i2 < Cards.Count; i2++)
                                {
                                    List<BIG.Database.Classes.BIGCardEnvironmentDB> cardsEnv;
                                    if (bigQuery.GetCardEnvironmentByIDCard(Cards[i2].ID, out cardsEnv))
                                    {
                                        for (int i3 = 0; i3 < cardsEnv.Count; i3++)
                                        {
                                            // Tessere della prenotazione corrente
                                            if (cardsEnv[i3].IDEnvironment == Reservation[i].IDEnvironment)
                                            {
                                                // Tags are keyed as 0x plus the UID, while the other
                                                // two overloads use the card number. A link of any
                                                // validity to the row's environment qualifies the
                                                // card, and its room list contains every valid link.
                                                if (!cardNumbers.Contains("0x" + Cards[i2].CardUID.ToString()))
                                                {
                                                    cardNumbers.Add("0x" + Cards[i2].CardUID.ToString());
                                                    TagAccesses tagAccesses = new TagAccesses();
                                                    tagAccesses.TagCode = "0x" + Cards[i2].CardUID.ToString();
                                                    tagAccesses.TagState = Cards[i2].State;
                                                    for (int i4 = 0; i4 < cardsEnv.Count; i4++)
                                                    {
                                                        if (cardsEnv[i4].IsValid)
                                                        {
                                                            BIG.Database.Classes.BIGEnvironmentDB env = null;
                                                            bigQuery.GetEnvironmentByID(cardsEnv[i4].IDEnvironment, out env);
                                                            if (env!=null)
                                                                tagAccesses.AddRoomAccess(env.NRoom);
                                                        }
                                                    }
                                                    TagCodes.Add(tagAccesses);
                                                    if (bigLogger != null)
                                                        bigLogger.Log((int)BIG.Static.Enum.InfoLevel.ilVerbose, "GetReservationData " + tagAccesses.TagCode);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (!result)
                    {
                        LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "GetReservationData (ReservationCode=" + ReservationCode + ")", "Reservation not found");
                    }
                    else if (validReservation > 1)
                    {
                        LogAndSendErrorEvent(MORE_THAN_ONE_RESERVATION_FOUND, "GetReservationData (ReservationCode=" + ReservationCode + ")", "More than one valid reservation found");
                    }
                }
                else
                {
                    LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "GetReservationData (ReservationCode=" + ReservationCode + ")", "Reservation not found");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "GetReservationData (ReservationCode=" + ReservationCode + ")", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Fornisce i dati della prenotazione cercando con il numero di camera e il codice cliente
        /// </summary>
        /// <param name="RoomNumber"></param>
        /// <param name="CustomerCode"></param>
        /// <param name="CustomerTitle"></param>
        /// <param name="CustomerFirstName"></param>
        /// <param name="CustomerSurName"></param>
        /// <param name="CustomerCity"></param>
        /// <param name="ArrivalDate"></param>
        /// <param name="DepartureDate"></param>
        /// <param name="ReservationState"></param>
        /// <param name="TagCodes"></param>
        /// <returns></returns>
        public bool GetReservationData(string RoomNumber, string CustomerCode, out string CustomerTitle, out string CustomerFirstName, out string CustomerSurName, out string CustomerCity, out DateTime ArrivalDate, out DateTime DepartureDate, out BIG.Static.Enum.ReservationState ReservationState, out ArrayList TagCodes)
        {
            // Same collection for a customer found by code and a room found by number. TagCode
            // values here are card numbers, not UIDs. A missing customer, room or reservation each
            // logs its own error code.
            bool result = false;

            ArrivalDate = DateTime.MinValue;
            DepartureDate = DateTime.MinValue;
            CustomerTitle = "";
            CustomerFirstName = "";
            CustomerSurName = "";
            CustomerCity = "";
            ReservationState = BIG.Static.Enum.ReservationState.archived;
            TagCodes = new ArrayList();
            ArrayList cardNumbers = new ArrayList();

            // Inizializzazioni        
            string customerCode = CustomerCode.Trim();
            string roomNumber = RoomNumber.Trim();

            try
            {
                BIG.Database.Classes.BIGCustomerStaffDB Customer = null;
                if (bigQuery.GetCustomerStaffByCustomerCode(customerCode, out Customer))
                {
                    BIG.Database.Classes.BIGEnvironmentDB Environment = null;
                    if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Environment))
                    {
                        int customerID = Customer.ID;
                        int environmentID = Environment.ID;
                        List<BIG.Database.Classes.SelraLio> Reservation = null;
                        if (bigQuery.GetReservationByCustomerIDAndEnvironmentID(customerID, environmentID, out Reservation))
                        {
                            int validReservation = 0;
                            for (int i = 0; i < Reservation.Count; i++)
                            {
                                if (Reservation[i].State == BIG.Static.Enum.ReservationState.inhotel || Reservation[i].State == BIG.Static.Enum.ReservationState.hotelexpired || Reservation[i].State == BIG.Static.Enum.ReservationState.reserved)
                                {
                                    validReservation++;
                                    if (validReservation == 1)
                                    {
                                        ArrivalDate = Reservation[i].ArrivalDate;
                                        DepartureDate = Reservation[i].DepartureDate;
                                        CustomerTitle = Customer.Title;
                                        CustomerFirstName = Customer.Name;
                                        CustomerSurName = Customer.Surname;
                                        CustomerCity = Customer.City;
                                        ReservationState = Reservation[i].State;
                                        result = true;
                                    }

                                    // Prendo tutte le tessere
                                    List<BIG.Database.Classes.BIGCardDB> Cards;
                                    bigQuery.GetCardsByIDCustomerStaff(Customer.ID, out Cards);
                                    for (int i2 = 0; i2 < Cards.Count; i2++)
                                    {
                                        List<BIG.Database.Classes.BIGCardEnvironmentDB> cardsEnv;
                                        if (bigQuery.GetCardEnvironmentByIDCard(Cards[i2].ID, out cardsEnv))
                                        {
                                            for (int i3 = 0; i3 < cardsEnv.Count; i3++)
                                            {
                                                // Tessere della prenotazione corrente
                                                if (cardsEnv[i3].IDEnvironment == Reservation[i].IDEnvironment)
                                                {
                                                    if (!cardNumbers.Contains(Cards[i2].CardNumber.ToString()))
                                                    {
                                                        cardNumbers.Add(Cards[i2].CardNumber.ToString());
                                                        TagAccesses tagAccesses = new TagAccesses();
                                                        tagAccesses.TagCode = Cards[i2].CardNumber.ToString();
                                                        tagAccesses.TagState = Cards[i2].State;
                                                        for (int i4 = 0; i4 < cardsEnv.Count; i4++)
                                                        {
                                                            if (cardsEnv[i4].IsValid)
                                                            {
                                                                BIG.Database.Classes.BIGEnvironmentDB env = null;
                                                                bigQuery.GetEnvironmentByID(cardsEnv[i4].IDEnvironment, out env);
                                                                if (env!=null)
                                                                    tagAccesses.AddRoomAccess(env.NRoom);
                                                            }
                                                        }
                                                        TagCodes.Add(tagAccesses);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (!result)
                            {
                                LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "GetReservationData (RoomNumber=" + RoomNumber + " - CustomerCode=" + CustomerCode + ")", "Reservation not found");
                            }
                            else if (validReservation > 1)
                            {
                                LogAndSendErrorEvent(MORE_THAN_ONE_RESERVATION_FOUND, "GetReservationData (RoomNumber=" + RoomNumber + " - CustomerCode=" + CustomerCode + ")", "More than one valid reservation found");
                            }
                        }
                        else
                        {
                            LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "GetReservationData (RoomNumber=" + RoomNumber + " - CustomerCode=" + CustomerCode + ")", "Reservation not found");
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(ENVIRONMENTS_NOT_FOUND, "GetReservationData (RoomNumber=" + RoomNumber + " - CustomerCode=" + CustomerCode + ")", "Environment not found");
                    }
                }
                else
                {
                    LogAndSendErrorEvent(CUSTOMER_NOT_FOUND, "GetReservationData (RoomNumber=" + RoomNumber + " - CustomerCode=" + CustomerCode + ")", "Customer not found");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "GetReservationData (RoomNumber=" + RoomNumber + " - CustomerCode=" + CustomerCode + ")", ex.Message);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Fornisce i dati della prenotazione cercando in base al nome cognome e citta dell'ospite
        /// </summary>
        /// <param name="RoomNumber"></param>
        /// <param name="FirstName"></param>
        /// <param name="SurName"></param>
        /// <param name="City"></param>
        /// <param name="CustomerTitle"></param>
        /// <param name="CustomerCode"></param>
        /// <param name="ArrivalDate"></param>
        /// <param name="DepartureDate"></param>
        /// <param name="ReservationState"></param>
        /// <param name="TagCodes"></param>
        /// <returns></returns>
        public bool GetReservationData(string RoomNumber, string FirstName, string SurName, string City, out string CustomerTitle, out string CustomerCode, out DateTime ArrivalDate, out DateTime DepartureDate, out BIG.Static.Enum.ReservationState ReservationState, out ArrayList TagCodes)
        {
            // Same as the customer-code overload, except that the customer is found by surname,
            // first name and city.
            bool result = false;

            ArrivalDate = DateTime.MinValue;
            DepartureDate = DateTime.MinValue;
            CustomerTitle = "";
            CustomerCode = "";
            ReservationState = BIG.Static.Enum.ReservationState.archived;
            TagCodes = new ArrayList();
            ArrayList cardNumbers = new ArrayList();

            // Inizializzazioni
            string firstName = FirstName.Trim();
            string surName = SurName.Trim();
            string city = City.Trim();
            string roomNumber = RoomNumber.Trim();

            try
            {
                BIG.Database.Classes.BIGCustomerStaffDB Customer = null;
                if (bigQuery.GetCustomerStaffByNameAndCity(surName, firstName, city, out Customer))
                {
                    BIG.Database.Classes.BIGEnvironmentDB Environment = null;
                    if (bigQuery.GetEnvironmentByRoomNumber(roomNumber, out Environment))
                    {
                        int customerID = Customer.ID;
                        int environmentID = Environment.ID;
                        List<BIG.Database.Classes.SelraLio> Reservation;
                        if (bigQuery.GetReservationByCustomerIDAndEnvironmentID(customerID, environmentID, out Reservation))
                        {
                            int validReservation = 0;
                            for (int i = 0; i < Reservation.Count; i++)
                            {
                                if (Reservation[i].State == BIG.Static.Enum.ReservationState.inhotel || Reservation[i].State == BIG.Static.Enum.ReservationState.hotelexpired || Reservation[i].State == BIG.Static.Enum.ReservationState.reserved)
                                {
                                    validReservation++;
                                    if (validReservation == 1)
                                    {
                                        ArrivalDate = Reservation[i].ArrivalDate;
                                        DepartureDate = Reservation[i].DepartureDate;
                                        CustomerTitle = Customer.Title;
                                        CustomerCode = Customer.CustomerCode;
                                        ReservationState = Reservation[i].State;
                                        result = true;
                                    }

                                    // Prendo tutte le tessere
                                    List<BIG.Database.Classes.BIGCardDB> Cards;
                                    bigQuery.GetCardsByIDCustomerStaff(Customer.ID, out Cards);
                                    for (int i2 = 0; i2 < Cards.Count; i2++)
                                    {
                                        List<BIG.Database.Classes.BIGCardEnvironmentDB> cardsEnv;
                                        if (bigQuery.GetCardEnvironmentByIDCard(Cards[i2].ID, out cardsEnv))
                                        {
                                            for (int i3 = 0; i3 < cardsEnv.Count; i3++)
                                            {
                                                // Tessere della prenotazione corrente
                                                if (cardsEnv[i3].IDEnvironment == Reservation[i].IDEnvironment)
                                                {
                                                    if (!cardNumbers.Contains(Cards[i2].CardNumber.ToString()))
                                                    {
                                                        cardNumbers.Add(Cards[i2].CardNumber.ToString());
                                                        TagAccesses tagAccesses = new TagAccesses();
                                                        tagAccesses.TagCode = Cards[i2].CardNumber.ToString();
                                                        tagAccesses.TagState = Cards[i2].State;
                                                        for (int i4 = 0; i4 < cardsEnv.Count; i4++)
                                                        {
                                                            if (cardsEnv[i4].IsValid)
                                                            {
                                                                BIG.Database.Classes.BIGEnvironmentDB env = null;
                                                                bigQuery.GetEnvironmentByID(cardsEnv[i4].IDEnvironment, out env);
                                                                if (env!=null)
                                                                    tagAccesses.AddRoomAccess(env.NRoom);
                                                            }
                                                        }
                                                        TagCodes.Add(tagAccesses);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (!result)
                            {
                                LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "GetReservationData (RoomNumber=" + RoomNumber + " - Surname=" + SurName + " - Name = " + FirstName + " + City=" + City + ")", "Reservation not found");
                            }
                            else if (validReservation > 1)
                            {
                                LogAndSendErrorEvent(MORE_THAN_ONE_RESERVATION_FOUND, "GetReservationData (RoomNumber=" + RoomNumber + " - Surname=" + SurName + " - Name = " + FirstName + " + City=" + City + ")", "More than one valid reservation found");
                            }
                        }
                        else
                        {
                            LogAndSendErrorEvent(RESERVATION_NOT_FOUND, "GetReservationData (RoomNumber=" + RoomNumber + " - Surname=" + SurName + " - Name = " + FirstName + " + City=" + City + ")", "Reservation not found");
                        }
                    }
                    else
                    {
                        LogAndSendErrorEvent(ENVIRONMENTS_NOT_FOUND, "GetReservationData (RoomNumber=" + RoomNumber + " - Surname=" + SurName + " - Name = " + FirstName + " + City=" + City + ")", "Environment not found");
                    }
                }
                else
                {
                    LogAndSendErrorEvent(CUSTOMER_NOT_FOUND, "GetReservationData (RoomNumber=" + RoomNumber + " - Surname=" + SurName + " - Name = " + FirstName + " + City=" + City + ")", "Customer not found");
                }
            }
            catch (Exception ex)
            {
                LogAndSendErrorEvent(ERROR_EXCEPTION, "GetReservationData (RoomNumber=" + RoomNumber + " - Surname=" + SurName + " - Name = " + FirstName + " + City=" + City + ")", ex.Message);
                result = false;
            }

            return result;
        }
    }
}

/*
 * Connects this gateway to a master gateway over TCP, queues and sends data, acknowledgement and
 * info messages, and decides when a changed address value is worth forwarding. The constructor
 * reads the master's host and port from the registry, wraps the socket in a BIGTCPClient, attaches
 * its events and starts a background thread running ElaborateNewMessage. Start optionally prepares
 * database device kinds and then begins reading from the master, and Stop aborts the worker
 * threads and empties the shared collections. Incoming values pass through HandleAddressReceived,
 * which applies offsets and allowed ranges, queues an update and asks CheckForSendValue whether to
 * send it. The static CreateNewFinalGateway builds and saves settings for a new gateway and, with
 * database settings, links it to the local master.
 */
using System;
using System.Net.Sockets;
using System.Xml;
using System.Threading;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System.ServiceProcess;
using System.Globalization;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Database;

namespace BIG.Gateways.Classes
{
    public partial class BIGGatewayClient4FinalGateway
    {
        #region CLASS DATAMEMBERS

        /// <summary>
        /// Guards mMessageID so GetNewMessageID hands out distinct, increasing IDs when several
        /// threads call it; being private, no outside code can take this lock.
        /// </summary>
        private readonly Object messageIDLock = new Object();

        #endregion CLASS DATAMEMBERS

        /// <summary>
        /// Builds the object and connects at once, so a master that can't be reached shows up here.
        /// Any exception from any step is logged and swallowed, leaving the fields after the
        /// failing step unset; for example _BIGtcpClient stays null when the connection fails, and
        /// every sender below then quietly skips sending.
        /// </summary>
        public BIGGatewayClient4FinalGateway(Static.Enum.GatewayKind Kind, ref Logger BIGLogger, ref XmlDocument Settings, Int32 TCPPort, String InstanceGUID, Boolean KeepAliveHelloMessageEnabled = false, Int32 KeepAliveHelloIntervalSeconds = 60)
        {
                try
                {
                    // The logger is assigned first because the catch block logs through it; a
                    // later step that throws can still be reported.
                    this.bigLogger = BIGLogger;
                    this.instanceGUID = InstanceGUID;

                    this.settings = Settings;
                    this.gatewayKind = Kind;
                    // messages is a non-generic Queue that GetOldestMessage and MessageCount lock
                    // on, and the counter reset to 0 makes the first GetNewMessageID call return
                    // 1.
                    this.messageFromMaster = new System.Xml.XmlDocument();
                    this.messages = new System.Collections.Queue();
                    this.mMessageID = 0;
                    // The static CheckForSendValue reads this culture, so it must be a static
                    // field, and every constructed instance rebuilds the one shared object.
                    // Passing false for useUserOverride keeps the machine's regional settings out
                    // of it, and the separators are then forced, so "12.5" parses as twelve and a
                    // half on any host.
                    welbeRiaCultureInfo = new System.Globalization.CultureInfo(1033, false);
                    welbeRiaCultureInfo.NumberFormat.NumberDecimalSeparator = '.'.ToString();
                    welbeRiaCultureInfo.DateTimeFormat.TimeSeparator = ':'.ToString();
                    welbeRiaCultureInfo.DateTimeFormat.DateSeparator = '-'.ToString();
                    // Host and port come from the registry, defaulting to "" and 0 when the values
                    // are absent.
                    String TCPHost = BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "MasterGatewayHost", "", false, "HKEY_LOCAL_MACHINE");
                    Int32 TCPPortMaster = BIG.Static.Registry.GetKeyFromRegAsInt("SOFTWARE\\BIG\\WelbeRia2", "MasterGatewayPort", 0, false, "HKEY_LOCAL_MACHINE");
                    //TRY CONNECT TO MASTER SERVER
                    this.tcpClient = new System.Net.Sockets.TcpClient(TCPHost, TCPPortMaster);
                    this._BIGtcpClient = new Shared.Classes.BIGTCPClient(ref bigLogger, this.tcpClient);
                    // Handlers are attached here, before Start can call BeginRead, so the client
                    // has its exception, disconnect and line callbacks wired in advance of any
                    // read.
                    this._BIGtcpClient.ClientException += new ClientExceptionDelegate(TCPServer_ClientException);
                    this._BIGtcpClient.Disconnected += new ClientDisconnectedDelegate(TCPServer_Disconnected);
                    this._BIGtcpClient.LineReceived += new LineReceivedDelegate(TCPServer_LineReceived);
                    ReadCryptographySettingsFromFile(Settings);
                    // ElaborateNewMessage is virtual and empty in this class, so the thread does
                    // whatever a derived class supplies; as a background thread it won't keep the
                    // process alive, and Stop aborts it.
                    this.elaborateThread = new Thread(new ThreadStart(ElaborateNewMessage));
                    this.elaborateThread.IsBackground = true;
                    this.elaborateThread.Start();
                }
                catch (Exception ex)
                {
                    this.bigLogger.Log(99, this.Name, "FinalGatewayServer", ex.Message);
                }
        }

        /// <summary>
        /// Always returns true: there is no other return, and exceptions propagate to the caller.
        /// With ReadSettingsFromDB false nothing happens, not even BeginRead. With it true, the
        /// basic device kinds are created first, because their three IDs feed the variable, address
        /// and tree-node creation that follows.
        /// </summary>
        public virtual Boolean Start(Boolean ReadSettingsFromDB)
        {
            #region SET GATEWAYS DATABASE PARAMETERS

            if (ReadSettingsFromDB)
            {

                // One query object is shared by reference with both helpers and dropped once the
                // database setup is done.
                BIGQuery bigQueryDatabase = new BIGQuery(ref this.bigLogger, this.dbConnectionString,false);

                Int32 deviceKindID;
                Int32 deviceKindSectionID;
                Int32 deviceKindValueID;
                // Called with GatewayKind.Unknown; the three out IDs are passed straight to
                // CreateVariablesAddressesAndTreeNodes below.
                CreateBasicDeviceKinds(ref bigQueryDatabase, out deviceKindID, out deviceKindSectionID, out deviceKindValueID, Static.Enum.GatewayKind.Unknown);

                // Looks up the LicenceVersion entry in SETTINGS with "" as the default; an empty
                // result skips creating variables, addresses and tree nodes but still lets reading
                // begin.
                String licenceVersion = DB.GetDatabaseParameter(this.dbConnectionString, "SETTINGS", new String[] { }, new String[] { }, "NAME", "LicenceVersion", "VALUE", "");
                if (licenceVersion != "")
                {
                    CreateVariablesAddressesAndTreeNodes(ref bigQueryDatabase, deviceKindID, deviceKindSectionID, deviceKindValueID);
                }

                // Reading from the master only begins when settings come from the database and the
                // master was reached at construction. With file settings, Start begins no reads.
                if (this._BIGtcpClient != null)
                {
                    this._BIGtcpClient.BeginRead();
                }
                bigQueryDatabase = null;
            }
            #endregion SET GATEWAYS DATABASE PARAMETERS
            return true;
        }

        /// <summary>
        /// Reads the same LicenceVersion entry as Start, but a database error is logged rather than
        /// thrown.
        /// </summary>
        private void CheckLicence()
        {
            String LicenceVersion = "";
            try
            {
                LicenceVersion = DB.GetDatabaseParameter(this.dbConnectionString, "SETTINGS", new String[] { }, new String[] { }, "NAME", "LicenceVersion", "VALUE", "");
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, Name, "CheckLicence", e.Message);
            }
        }

        public void Refresh(Int32 TCPPort, Boolean ReadSettingsFromDatabase, XmlDocument XMLSettings)
        {

        }

        public virtual void PreStop()
        {
        }

        /// <summary>
        /// Each nested finally makes sure the next thread's abort is still tried when an earlier
        /// one throws. The order is the elaboration thread, the address-value saver, the log and
        /// command saver and the periodical reader, and only then are the shared collections
        /// cleared. The outer catch therefore logs only errors raised by the cleanup block.
        /// </summary>
        public virtual void Stop()
        {
            try
            {
                try
                {
                    try
                    {
                        if (this.elaborateThread != null)
                        {
                            // Any exception from Abort is caught and dropped here, so a failure on
                            // one thread never prevents the later ones from being handled.
                            this.elaborateThread.Abort();
                        }
                    }
                    catch(Exception e) { String ExceptionMessage = e.Message; }
                }
                finally
                {
                    try
                    {
                        if (this.saveAddressValueThread != null)
                        {
                            this.saveAddressValueThread.Abort();
                        }
                    }
                    catch (Exception e) { String ExceptionMessage = e.Message; }
                    finally
                    {
                        try
                        {
                            if (this.saveLogValueAndCommandThread != null)
                            {
                                this.saveLogValueAndCommandThread.Abort();
                            }
                        }
                        catch (Exception e) { String ExceptionMessage = e.Message;}
                        finally
                        {
                            try
                            {
                                if (this.periodicalReadAddressThread != null)
                                {
                                    this.periodicalReadAddressThread.Abort();
                                }
                            }
                            catch (Exception e) { String ExceptionMessage = e.Message; }
                            finally
                            {
                                #region CLEAR AND DISPOSE OBJECTS
                                // Each collection is cleared before its reference is dropped, so
                                // any other code still holding the same instance also sees it
                                // empty.
                                if (this.hashDevicesByPhysicalAddress != null)
                                {
                                    this.hashDevicesByPhysicalAddress.Clear();
                                }
                                this.hashDevicesByPhysicalAddress = null;

                                //CLOSE PERIODICAL READ TIMER
                                if (this.timerAddressServiceRead != null)
                                {
                                    this.timerAddressServiceRead.Stop();
                                }

                                // These two helpers run before addressPeriodicalRead and
                                // addressCheckReceived are cleared below, so the lists still hold
                                // their contents when the helpers are called.
                                ClearAddressPeriodicalRead();

                                ClearAddressCheckReceived();

                                if (this.addressLogRequired != null)
                                {
                                    this.addressLogRequired.Clear();
                                }
                                this.addressLogRequired = null;
                                if (this.addressPeriodicalRead != null)
                                {
                                    this.addressPeriodicalRead.Clear();
                                }
                                this.addressPeriodicalRead = null;
                                // addressCheckReceived is cleared but its reference is kept,
                                // unlike the other collections in this block, which are set to
                                // null.
                                if (this.addressCheckReceived != null)
                                {
                                    this.addressCheckReceived.Clear();
                                }
                                if (this.addressToReadOnStart != null)
                                {
                                    this.addressToReadOnStart.Clear();
                                }
                                // Once this is null, StartServiceReadTimer takes its else branch
                                // and goes straight to the periodical read timers.
                                this.addressToReadOnStart = null;
                                if (this.sqlCommandText != null)
                                {
                                    this.sqlCommandText.Clear();
                                }
                                // SaveReadRequestInCommanHistory recreates this list on demand, so
                                // queuing read requests after Stop begins a new, empty list.
                                this.sqlCommandText = null;
                                if (this.valuesUpdated != null)
                                {
                                    this.valuesUpdated.Clear();
                                }
                                this.valuesUpdated = null;

                                #endregion CLEAR AND DISPOSE OBJECTS

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.Name, MiddleStopServiceName, e.Message);
            }
        }

        /// <summary>
        /// The increment and the read happen under the same lock, so two threads never get the same
        /// value. The Int32 result widens implicitly where the send methods take Int64 IDs.
        /// </summary>
        public Int32 GetNewMessageID()
        {
            lock (this.messageIDLock)
            {
                this.mMessageID++;
                return this.mMessageID;
            }
        }

        /// <summary>
        /// Builds a "Data" message for an explicit instance GUID and sends it on the connection to
        /// the master. If that connection was never made, nothing is sent, and send errors are
        /// logged rather than thrown, so a caller can't tell whether the message went out.
        /// </summary>
        protected void SendMessage2Clients(Int64 MessageID, String InstanceGUID, String Address, String TechValue, String Value, String HiLevelDataFormat, String TimeStamp, BIG.Static.Enum.Priority Priority, BIG.Static.Enum.UpdateCase UpdateCase, String SourceClientInstanceGUID)
        {
            try
            {
                String currentMessage = BIG.Static.MakeMessage.MakeDataMessage(MessageID, "Data", InstanceGUID, Address, TechValue, Value, HiLevelDataFormat, Priority, UpdateCase, SourceClientInstanceGUID);

                if (this._BIGtcpClient != null)
                {
                    this._BIGtcpClient.SendData(currentMessage);
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.Name, "SendMessage2Clients", e.Message);
            }
        }

        /// <summary>
        /// Same as the overload above, but it always stamps the message with this gateway's own
        /// instanceGUID.
        /// </summary>
        protected void SendMessage2Clients(Int64 MessageID, String Address, String TechValue, String Value, String HiLevelDataFormat, String TimeStamp, BIG.Static.Enum.Priority Priority, BIG.Static.Enum.UpdateCase UpdateCase, String SourceClientInstanceGUID)
        {
            try
            {
                String currentMessage = BIG.Static.MakeMessage.MakeDataMessage(MessageID, "Data", this.instanceGUID, Address, TechValue, Value, HiLevelDataFormat, Priority, UpdateCase, SourceClientInstanceGUID);

                if (this._BIGtcpClient != null)
                {
                    this._BIGtcpClient.SendData(currentMessage);
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.Name, "SendMessage2Clients", e.Message);
            }
        }

        /// <summary>
        /// Sends an already built message and passes Delay on to SendData, with 0 as the default.
        /// </summary>
        protected void SendMessage2Clients(String Message, Int32 Delay = 0)
        {
            try
            {
                if (this._BIGtcpClient != null)
                {
                    this._BIGtcpClient.SendData(Message, Delay);
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.Name, "SendMessage2Clients(string Message, Int32 Delay = 0)", e.Message);
            }
        }

        /// <summary>
        /// Replies on the TCPClient it is given, not on the connection to the master, so the ACK
        /// goes back over whichever connection the request came from. Extra parameters are wrapped
        /// only when present: "&lt;A&gt;1&lt;/A&gt;" becomes
        /// "&lt;ParametersRoot&gt;&lt;A&gt;1&lt;/A&gt;&lt;/ParametersRoot&gt;", while "" is passed
        /// on unchanged. A null XMLOtherParameters throws on .Length, and the error is logged with
        /// no ACK sent.
        /// </summary>
        protected void SendACK(Int32 MessageID, BIG.Shared.Classes.BIGTCPClient TCPClient, String XMLOtherParameters = "")
        {
            try
            {
                if (XMLOtherParameters.Length > 0)
                {
                    XMLOtherParameters = "<ParametersRoot>" + XMLOtherParameters + "</ParametersRoot>";
                }

                String currentMessage = BIG.Static.MakeMessage.MakeAcknowledgeMessage(Convert.ToInt64(MessageID), "ACK", "", "", XMLOtherParameters);
                TCPClient.SendData(currentMessage);
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.Name, "SendACK", e.Message);
            }
        }

        /// <summary>
        /// Works like SendACK but builds a "NACK" carrying the error code and description. The same
        /// wrapping and null behaviour apply to the extra parameters.
        /// </summary>
        protected void SendNACK(Int32 MessageID, String ErrorCode, String ErrorDescription, BIG.Shared.Classes.BIGTCPClient TCPClient, String XMLOtherParameters = "")
        {
            try
            {
                if (XMLOtherParameters.Length > 0)
                {
                    XMLOtherParameters = "<ParametersRoot>" + XMLOtherParameters + "</ParametersRoot>";
                }
                String currentMessage = BIG.Static.MakeMessage.MakeAcknowledgeMessage(Convert.ToInt64(MessageID), "NACK", ErrorCode, ErrorDescription, XMLOtherParameters);
                TCPClient.SendData(currentMessage);
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.Name, "SendACK", e.Message);
            }
        }

        /// <summary>
        /// Builds an info message stamped with this gateway's instanceGUID and sends it to the
        /// master, passing along whether it was spontaneous; it does nothing when not connected.
        /// </summary>
        protected void SendInfoMessage(Int32 MessageID, Boolean SpontaneousEmission, Static.Enum.InfoLevel InfoLevel, Int32 InfoCode, String InfoDescription, String InfoParametersXML)
        {
            try
            {
                String currentMessage = BIG.Static.MakeMessage.MakeInfoMessage(MessageID, SpontaneousEmission, this.instanceGUID, InfoLevel, InfoCode, InfoDescription, InfoParametersXML);

                if (this._BIGtcpClient != null)
                {
                    this._BIGtcpClient.SendData(currentMessage);
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.Name, "SendInfoMessage", e.Message);
            }
        }

        /// <summary>
        /// Removes items in first-in, first-out order under a lock on the queue itself, so any
        /// producer must lock the same object while enqueueing. It returns null when the queue is
        /// empty, so a consumer has to poll. Only TClientMessage items may be queued: any other
        /// item fails the cast after it has already been dequeued, and the call then logs and
        /// returns null.
        /// </summary>
        protected TClientMessage GetOldestMessage()
        {
            TClientMessage newMessage = null;
            try
            {
                lock (this.messages)
                {
                    if (this.messages.Count > 0)
                    {
                        newMessage = (TClientMessage)this.messages.Dequeue();
                    }
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.Name, "GetOldestMessage", e.Message);
            }
            return newMessage;
        }

        /// <summary>
        /// Returns a count taken under the lock, which may be out of date as soon as the lock is
        /// released; any error yields 0.
        /// </summary>
        protected Int32 MessageCount()
        {
            Int32 contatore = 0;
            try
            {
                lock (this.messages)
                {
                    contatore = this.messages.Count;
                }
            }
            catch (Exception) { }
            return contatore;
        }

        /// <summary>
        /// A time rule is checked first and a value rule only when it fails. The value rule is "0"
        /// (or "0%") to send every value, "" to rely on time alone, a number for an absolute band,
        /// or a number followed by % for a band relative to the last sent value. Numeric formats
        /// compare against that band, and every other format listed sends on any textual
        /// difference. A format not listed leaves the result false unless the time rule already
        /// passed.
        /// </summary>
        public static Boolean CheckForSendValue(DateTime CurrentValueDateTime, String CurrentValue, String LastValueSended, DateTime LastSendDateTime, String SendOnValueMinChange, Int32 SendOnSecondsElapsed, String HiLevelDataFormat)
        {
            Boolean check = false;
            if (SendOnSecondsElapsed > 0)
            {
                // Sends once the interval has fully passed, including the exact boundary: last
                // sent 10:00:00 with 60 seconds, then a value stamped 10:01:00 compares equal and
                // returns true.
                DateTime test = LastSendDateTime.AddSeconds(SendOnSecondsElapsed);
                check = ((int)test.CompareTo(CurrentValueDateTime)) <= 0;
            }

            if (!check)
            {
                // The % is removed before trimming, so "0", "0%" and " 0 % " all mean send every
                // value; "0.0" does not match here.
                check = SendOnValueMinChange.Replace("%", "").Trim() == "0";
                // An empty rule skips every format check, so such an address is sent only through
                // the time rule above.
                if (!check && SendOnValueMinChange != "")
                {
                    Double lastValueNumber;
                    Double checkIfValueMatchCondition = 0;
                    Double deltaNumber = 0;

                    switch (HiLevelDataFormat)
                    {
                        case "TIME":
                            check = CurrentValue != LastValueSended;
                            break;
                        case "FLOAT":
                        case "INTEGER":
                            // With nothing sent yet, or a last value that won't parse with the
                            // shared culture, the else branch sends straight away.
                            if (LastValueSended != "" && Double.TryParse(LastValueSended, System.Globalization.NumberStyles.Any, welbeRiaCultureInfo, out lastValueNumber))
                            {
                                if (SendOnValueMinChange.Trim().EndsWith("%"))
                                {
                                    try
                                    {
                                        // If the percentage can't be converted, delta becomes 0,
                                        // and a threshold of 0 makes the band test below true for
                                        // every value.
                                        deltaNumber = BIG.Static.Conversion.SQLToFloat(SendOnValueMinChange.Replace("%", "").Trim());
                                    }
                                    catch (Exception) { deltaNumber = 0; }

                                    if (deltaNumber > 0)
                                    {
                                        // Example: last 100 with "5%" gives 100 / 100 * 5 = 5, so
                                        // the band runs from 95 to 105.
                                        checkIfValueMatchCondition = Math.Round(lastValueNumber / 100 * deltaNumber,5);
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // An absolute rule such as "2" is used as it stands; with
                                        // a last value of 10, the values 12 and 8 both send.
                                        checkIfValueMatchCondition = BIG.Static.Conversion.SQLToFloat(SendOnValueMinChange);
                                    }
                                    catch (Exception) { checkIfValueMatchCondition = 0; }
                                }

                                Double CurrentValueDouble = 0;
                                try
                                {
                                    CurrentValueDouble = BIG.Static.Conversion.SQLToFloat(CurrentValue);
                                    // Both edges are inclusive after rounding to six decimals:
                                    // with last 100 and threshold 5, a value of 104 returns false
                                    // and 105 returns true. A current value that can't be
                                    // converted throws, and the catch below sends it anyway.
                                    check = (CurrentValueDouble >= Math.Round(lastValueNumber + checkIfValueMatchCondition, 6) || CurrentValueDouble <= Math.Round(lastValueNumber - checkIfValueMatchCondition, 6));
                                }
                                catch (Exception)
                                {
                                    check = true;
                                }
                            }
                            else { check = true; }
                            break;
                        case "DATE":
                            // For text-like formats, C# string inequality is ordinal, so a change
                            // in letter case alone counts as a change and is sent.
                            check = CurrentValue != LastValueSended;
                            break;
                        case "CHAR":
                            check = CurrentValue != LastValueSended;
                            break;
                        case "STRING":
                            check = CurrentValue != LastValueSended;
                            break;
                        case "BYTE_ARRAY":
                            check = CurrentValue != LastValueSended;
                            break;
                        case "DATE_TIME":
                            check = CurrentValue != LastValueSended;
                            break;
                        case "BOOLEAN":
                            check = CurrentValue != LastValueSended;
                            break;
                    }
                }
            }
            return check;
        }
        //CLASS METHODS
        //Static
        public static Boolean CreateNewFinalGateway(Boolean ReadSettingsFromDB, String ConnectionString, String FilePath, Int32 IPPort, String Description, Static.Enum.GatewayKind kind, out String Error)
        {
            // Uses the loopback address as the host recorded for the new gateway.
            return CreateNewFinalGateway(ReadSettingsFromDB, ConnectionString, FilePath, IPPort, Description, kind, out Error, "127.0.0.1");
        }

        /// <summary>
        /// Creates settings for a new gateway under a fresh upper-case GUID, picking the settings
        /// class from kind, and saves them. With database settings it also records the GUID in the
        /// registry and inserts a GATEWAYS_RELATIONS row linking the gateway to the local master,
        /// with cryptography off. Any exception puts the full exception text in Error and returns
        /// false. Steps that ran before the failure, such as SaveSettings or the registry write,
        /// are not undone here.
        /// </summary>
        public static Boolean CreateNewFinalGateway(Boolean ReadSettingsFromDB, String ConnectionString, String FilePath, Int32 IPPort, String Description, Static.Enum.GatewayKind kind, out String Error, String IP = "127.0.0.1")
        {
            Error = "";
            Boolean check = true;
            SqlCommand cmd;
            SqlConnection con = null;
            try
            {
                String dbIndex = ConnectionString;
                // dbIndex is the connection string for database settings and the file path
                // otherwise; the settings constructors receive it together with the flag.
                if (!ReadSettingsFromDB)
                {
                    dbIndex = FilePath;
                }
                BasicGatewaySettings Gateway;
                // Kinds without their own case, including Unknown, fall to BasicGatewaySettings,
                // and three different kinds share the 5577 programmer settings class.
                switch (kind)
                {
                    case Static.Enum.GatewayKind.CalraViaMyHome:
                        Gateway = new CalraViaMyHomeGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                    case Static.Enum.GatewayKind.RfidCardProgrammerPCSC:
                    case Static.Enum.GatewayKind.CPUSerialRead:
                    case Static.Enum.GatewayKind.CardPrg5577:
                        Gateway = new Rfid5577CardProgrammerGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                    case Static.Enum.GatewayKind.Crestron:
                        Gateway = new CrestronGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                    case Static.Enum.GatewayKind.Master:
                        Gateway = new MasterGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                    case Static.Enum.GatewayKind.MBus:
                        Gateway = new MBusGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                    case Static.Enum.GatewayKind.Modbus:
                        Gateway = new ModbusGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                    case Static.Enum.GatewayKind.MelvetoWCPCardPrg:
                        Gateway = new SelviRelSettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                    case Static.Enum.GatewayKind.MifareCardPrg:
                        Gateway = new BIGMifareCardProgrammerGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                    case Static.Enum.GatewayKind.DormaKabaSaflokSystem6000:
                        Gateway = new KabaSaflok6000GatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                    case Static.Enum.GatewayKind.KNX:
                        Gateway = new FalconGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                    case Static.Enum.GatewayKind.BlueWave:
                        Gateway = new BlueWaveGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                    default:
                        Gateway = new BasicGatewaySettings(System.Guid.NewGuid().ToString().ToUpper(), ReadSettingsFromDB, dbIndex);
                        break;
                }

                Gateway.Kind = System.Convert.ToInt32(kind);
                Gateway.Active = true;

                Gateway.Description = Description;
                Gateway.PCName = "LOCALHOST";
                Gateway.CurrentStatus = Static.Enum.GatewayCurrentStatus.New;

                Gateway.Port = IPPort;

                // Saving happens before any database relation work, so the settings exist even
                // when the relation insert below fails.
                Gateway.SaveSettings(false);

                if (ReadSettingsFromDB)
                {
                    BIG.Static.Registry.WriteKeyIntoReg("SOFTWARE\\BIG\\WelbeRia2", "GATEWAY" + "_" + Gateway.InstanceGUID, Gateway.InstanceGUID, true, "HKEY_LOCAL_MACHINE");
                    con = new SqlConnection(ConnectionString);
                    con.Open();
                    cmd = new SqlCommand();
                    cmd.Connection = con;
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = ("SELECT ID FROM GATEWAYS WHERE PC_NAME = 'LOCALHOST' AND Kind = " + Convert.ToInt32(Static.Enum.GatewayKind.Master));
                    // When no matching master row exists, ExecuteScalar returns null and
                    // Convert.ToInt32 turns it into 0, so the relation row is inserted with master
                    // ID 0.
                    Int32 MasterGatewayID = System.Convert.ToInt32(cmd.ExecuteScalar());
                    cmd.CommandText = "INSERT INTO GATEWAYS_RELATIONS (ID_MASTERGATEWAY,ID_FINALGATEWAY,FG_HOST,FG_PORT,FG_USECRYPTOGRAPHY,FG_CRYPTOKEY) VALUES (" + MasterGatewayID + "," + Gateway.ID + ",@FG_HOST," + Gateway.Port + ",0,NULL);";
                    // Only the host goes in as a SQL parameter, with null mapped to ""; the IDs
                    // and port are numbers placed directly in the text.
                    cmd.Parameters.AddWithValue("@FG_HOST", IP ?? "");
                    cmd.ExecuteNonQuery();
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                // The return inside catch still runs the finally below, which closes the
                // connection if it was left open.
                Error = ex.ToString();
                check = false;
                return check;
            }
            finally
            {
                if (ReadSettingsFromDB)
                {
                    if (con != null)
                    {
                        if (con.State != ConnectionState.Closed)
                        {
                            con.Close();
                        }
                    }
                }
            }
            return check;
        }

        protected virtual void RemoveClientTCPFromList(String TCPHost, Int32 TCPPort)
        {
        }
        //THREAD
        protected virtual void ElaborateNewMessage()
        {
        }
        protected void ExecuteWrite()
        {
        }
        // The periodical read timers (BIGAddressReadTimer) call back without the Modbus range: it is
        // the range of the timer that reads the address.
        private void OnAddressReadRequest(String InstanceGUIDToRead, String AddressToRead, Double MinDelayFromLastRead)
        {
            // Null entries are skipped, and the first match wins if an address is listed twice. A
            // null list or no match gives -1, which is then passed on as the range ID.
            Int32 index = addressToReadPeriodical == null ? -1 : addressToReadPeriodical.FindIndex(a => a != null && a.InstanceGUID == InstanceGUIDToRead && a.Address == AddressToRead);
            OnAddressReadRequest(InstanceGUIDToRead, AddressToRead, index > -1 ? addressToReadPeriodical[index].ModbusRangeID : -1, MinDelayFromLastRead);
        }
        /// <summary>
        /// Hook for derived classes, called both directly and through the private overload above,
        /// which looks up the range ID first.
        /// </summary>
        protected virtual void OnAddressReadRequest(String InstanceGUIDToRead, String AddressToRead, Int32 ModbusRangeID, Double MinDelayFromLastRead)
        {
        }

        /// <summary>
        /// Takes a comma-separated list and drops empty entries, so "A,,B" pings A and then B.
        /// Matching against devicesToPing is exact, with no trimming, so "A, B" looks for " B" and
        /// skips it. The caller is blocked for 500 ms after each device that is pinged. All errors,
        /// including a null list, are swallowed.
        /// </summary>
        protected void PingDevices(String DevicesToPing)
        {
            try
            {
                String[] DevicesToPingSplit = DevicesToPing.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < DevicesToPingSplit.Length; i++)
                {
                    Int32 index = devicesToPing.FindIndex(device => device.Address == DevicesToPingSplit[i]);

                    if (index >= 0)
                    {
                        devicesToPing[index].ExecutePing();
                        System.Threading.Thread.Sleep(500);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        protected virtual void OnDevicePingRequest(String Address)
        {
        }

        /// <summary>
        /// Does nothing unless both database settings and command-history saving are on. Success is
        /// written as 0 and failure as 1. The statement is only added as text to sqlCommandText
        /// under its lock; this method never runs it.
        /// </summary>
        protected void SaveReadRequestInCommanHistory(String InstanceGUID, String Address, Boolean Succeded, Int32 ErrorCode)
        {
            if (readSettingsFromDB && savePeriodicalReadRequestInCommandsHistory)
            {
                String Succeded_S = "1";
                if (Succeded)
                {
                    Succeded_S = "0";
                }

                if (this.sqlCommandText == null)
                {
                    sqlCommandText = new List<String>();
                }

                lock (this.sqlCommandText)
                {
                    // The INSERT takes its rows from ADDRESSES, so an address that isn't there
                    // inserts no row at all. The ISNULL fallbacks to 'NOT FOUND' cover only NULL
                    // columns, such as a missing tree node from the outer join, and each matching
                    // tree node adds another row.
                    this.sqlCommandText.Add("INSERT INTO [LOG_COMMANDS] " +
                                                "([ADDRESS],[DESCRIPTION_ADDRESS],[DESCRIPTION_ADDRESS_FULL],[INSTANCEGUID],[DESCRIPTION_GATEWAY],[PCNAME],[USERNAME],[LOG_DATETIME],[OPERATION_RESULT],[ERROR_CODE],[COMMANDCASE],[ID_DEVICE_KIND]) " +
                                                "SELECT '" + BIG.Static.Conversion.StrToSQL(Address) +
                                                "', ISNULL(ADDRESSES.NAME, 'NOT FOUND'), ISNULL(TREENODES.FULL_NAME, 'NOT FOUND'), '" +
                                                BIG.Static.Conversion.StrToSQL(InstanceGUID) +
                                                "','" + BIG.Static.Conversion.StrToSQL(this.name) +
                                                "','" + BIG.Static.Conversion.StrToSQL(Environment.MachineName) +
                                                "', 'System', " + BIG.Static.Conversion.DateTimeToSQL(DateTime.Now) + "," + Succeded_S + "," + ErrorCode.ToString() + "," + ((Int32)Static.Enum.WriteCase.Write).ToString() + ",ISNULL(ADDRESSES.ID_DEVICE_KIND, 'NOT FOUND') FROM ADDRESSES LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID WHERE ADDRESSES.INSTANCEGUID='" +
                                                BIG.Static.Conversion.StrToSQL(InstanceGUID) + "' AND ADDRESSES.ADDRESS='" + BIG.Static.Conversion.StrToSQL(Address) + "';");
                }
            }
        }

        /// <summary>
        /// By default it reports success, with ErrorCode -1 and an empty format; derived classes
        /// override it to apply a setup.
        /// </summary>
        protected virtual Boolean ElaborateWriteSetupRequest(String Setup, Boolean Force, Boolean Save, out Int32 ErrorCode, out String HiLevelDataFormat)
        {
            ErrorCode = -1;
            HiLevelDataFormat = "";
            Boolean Succeded = true;
            return Succeded;
        }

        /// <summary>
        /// By default it reports the device as connected.
        /// </summary>
        protected virtual Boolean DeviceConnected()
        {
            return true;
        }

        #region SERVICE

        /// <summary>
        /// Stops each non-null periodical read timer. An exception from one timer ends the loop and
        /// is logged, so the timers after it stay running.
        /// </summary>
        protected void StopPeriodicalReadTimers()
        {
            try
            {
                if (this.addressToReadPeriodical != null && this.addressToReadPeriodical.Count > 0)
                {
                    for (Int32 i = 0; i < this.addressToReadPeriodical.Count; i++)
                    {
                        if (this.addressToReadPeriodical[i] != null)
                        {
                            this.addressToReadPeriodical[i].TimerStop();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.GetType().Name, "StopPeriodicalReadTimers", e.Message);
            }
        }

        /// <summary>
        /// Entries are not null-checked, so they must all be non-null: a null entry throws, ends
        /// the loop and is logged, and later timers keep running.
        /// </summary>
        protected void StopDevicePingTimers()
        {
            try
            {
                if (this.devicesToPing != null && this.devicesToPing.Count > 0)
                {
                    for (Int32 i = 0; i < this.devicesToPing.Count; i++)
                    {
                        this.devicesToPing[i].TimerStop();
                    }
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.GetType().Name, "StopDevicePingTimers", e.Message);
            }
        }

        /// <summary>
        /// Stops only the service read timer; the periodical and ping timers are handled by their
        /// own methods above.
        /// </summary>
        protected void StopServiceReadTimer()
        {
            try
            {
                if (this.timerAddressServiceRead != null)
                {
                    this.timerAddressServiceRead.Stop();
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.GetType().Name, "StopServiceReadTimer", e.Message);
            }
        }

        #region ServiceRead Methods

        /// <summary>
        /// Addresses queued for a read at start go to the service read timer, which must therefore
        /// exist whenever that list has entries; otherwise the periodical timers start directly. An
        /// empty or null list, as after Stop, takes the periodical path.
        /// </summary>
        protected void StartServiceReadTimer()
        {
            if (this.addressToReadOnStart != null && this.addressToReadOnStart.Count > 0)
            {
                this.timerAddressServiceRead.Start();
            }
            else
            {
                this.StartPeriodicalReadTimers();
            }
        }

        /// <summary>
        /// Index above -1 means GatewayAddress is a configured address; a negative Index marks an
        /// undefined group, which skips the offset, range and throttle logic. Values outside the
        /// allowed send range can still be logged if they fall inside the history range. When
        /// sendUpdate is on, the value is also copied to each address in updateAddresses. The
        /// method returns true in every case; errors are logged only.
        /// </summary>
        protected Boolean HandleAddressReceived(String Address, String DecodedValue, Byte[] Value, Int32 Index, String HiLevelDataFormat, Int32 TelegramPriority, Boolean GroupValueIsRead, Boolean GroupValueIsResponse, Boolean GroupValueIsWrite, String IndividualAddress, ref BIGGatewayAddress GatewayAddress, String LastAddressReaded,
                  ref List<BIGGatewayAddress> updateAddresses,
                  Boolean FactorAndOffset = false)
        {
            Boolean check = true;
            try
            {
                DateTime timeStamp = System.DateTime.Now;
                Double LogOffset = 0;
                Double DoubleValueToCheck;
                Boolean AddressValueIsAllowed = true;
                Boolean AddressValueIsAllowedForHistory = true;
                // Only values that parse with the shared culture get offset and range handling:
                // "12.5" does, while "ON" keeps both range flags true and LogOffset at 0.
                if ((Index > -1) && (Double.TryParse(DecodedValue, System.Globalization.NumberStyles.Any, welbeRiaCultureInfo, out DoubleValueToCheck)))
                {
                    if (GatewayAddress.RestoreAfterReset)
                    {
                        // A value that drops below the last total is treated as a counter restart,
                        // and the previous total becomes the new offset. Example: LastValue 1000
                        // and offset 0, then a reading of 5 gives offset 1000 and LastValue 1005,
                        // and a later 7 gives 1007.
                        if (DoubleValueToCheck + GatewayAddress.LogOffset < GatewayAddress.LastValue)
                        {
                            GatewayAddress.LogOffset = GatewayAddress.LastValue;
                            this.UpdateAddressLogOffset(GatewayAddress.Address, GatewayAddress.LogOffset);
                            GatewayAddress.LastValue = DoubleValueToCheck + GatewayAddress.LogOffset;
                            GatewayAddress.LastValueString = GatewayAddress.LastValue.ToString();
                        }
                        else
                        {
                            GatewayAddress.LastValue = DoubleValueToCheck + GatewayAddress.LogOffset;
                            GatewayAddress.LastValueString = GatewayAddress.LastValue.ToString();
                        }
                    }
                    else
                    {
                        GatewayAddress.LastValue = DoubleValueToCheck + GatewayAddress.LogOffset;
                        GatewayAddress.LastValueString = GatewayAddress.LastValue.ToString();
                    }

                    LogOffset = GatewayAddress.LogOffset;
                    // Both range checks use the raw reading, not the offset total: with a range of
                    // 0 to 100, a raw value of 150 is not sent but may still be logged if the
                    // history range allows it.
                    if (DoubleValueToCheck < GatewayAddress.MinAllowedValue || DoubleValueToCheck > GatewayAddress.MaxAllowedValue)
                    {
                        AddressValueIsAllowed = false;
                    }

                    if (DoubleValueToCheck < GatewayAddress.MinAllowedValueLog || DoubleValueToCheck > GatewayAddress.MaxAllowedValueLog)
                    {
                        AddressValueIsAllowedForHistory = false;
                    }
                }
                if (AddressValueIsAllowed || AddressValueIsAllowedForHistory)
                {

                    // The hex form of the raw bytes goes along as the technical value in both the
                    // queued update and the message.
                    String HexString = BIG.Static.BIG.GetHexStringFromByteArray(Value, false, false);
                    BIG.Static.Enum.UpdateCase UpdateCase = BIG.Static.Enum.UpdateCase.UpdateCase_Update;

                    // Read takes precedence over Response, which takes precedence over Write; when
                    // all three flags are false the case stays Update.
                    if (GroupValueIsRead)
                    {
                        UpdateCase = BIG.Static.Enum.UpdateCase.UpdateCase_Read;
                    }
                    else if (GroupValueIsResponse)
                    {
                        UpdateCase = BIG.Static.Enum.UpdateCase.UpdateCase_Response;
                    }
                    else if (GroupValueIsWrite)
                    {
                        UpdateCase = BIG.Static.Enum.UpdateCase.UpdateCase_Update;
                    }

                    // The history-range result is passed on as the last argument, so an update
                    // outside that range is still queued.
                    this.AddAddressValueUpdate(this.instanceGUID, IndividualAddress, Address, HexString, DecodedValue, LogOffset, timeStamp, (Int32)UpdateCase, TelegramPriority, HiLevelDataFormat, -1, AddressValueIsAllowedForHistory);

                    if (AddressValueIsAllowed)
                    {
                        //SENDMESSAGE TO MASTER
                        Boolean check2 = (Index < 0);
                        // An undefined group starts as send-worthy with no throttling. A
                        // configured address is forced through when it is the last address read
                        // and sendAlwaysReadedAddress is on; otherwise CheckForSendValue decides.
                        if (Index > -1)
                        {
                            check2 = GatewayAddress.Address == LastAddressReaded && this.sendAlwaysReadedAddress;
                            if (!check2)
                            {
                                check2 = CheckForSendValue(timeStamp, DecodedValue, GatewayAddress.LastValueSended, GatewayAddress.LastSendDateTime, GatewayAddress.SendOnValueMinChange, GatewayAddress.SendOnSecondsElapsed, GatewayAddress.HiLevelDataFormat);
                            }

                        }
                        if (check2)
                        {
                            // Only configured addresses record what was sent and when, and the
                            // next CheckForSendValue call compares against those values.
                            if (Index > -1)
                            {
                                GatewayAddress.LastSendDateTime = timeStamp;
                                GatewayAddress.LastValueSended = DecodedValue;
                            }

                            // Undefined groups reach the master only when notifyUndefinedGroups is
                            // on.
                            if ((Index > -1) || (this.notifyUndefinedGroups))
                            {
                                SendMessage2Clients(GetNewMessageID(), Address, HexString, DecodedValue, HiLevelDataFormat, BIG.Static.BIG.GetTimeStampWelbeRiaFormat(timeStamp), (BIG.Static.Enum.Priority)TelegramPriority, UpdateCase, "");
                            }
                        }

                        // Each linked address gets its own queued update and its own throttle
                        // check against its own last-sent state, but the message carries the
                        // source's data format.
                        if (this.sendUpdate)
                        {
                            if (updateAddresses.Count > 0)
                            {
                                for (Int32 index5 = 0; index5 < updateAddresses.Count; index5++)
                                {

                                    this.AddAddressValueUpdate(this.instanceGUID, updateAddresses[index5].Address, HexString, DecodedValue, LogOffset, timeStamp, (Int32)UpdateCase, TelegramPriority, HiLevelDataFormat, true);
                                    check2 = updateAddresses[index5].Address == LastAddressReaded && this.sendAlwaysReadedAddress;
                                    if (!check2)
                                    {
                                        check2 = CheckForSendValue(timeStamp, DecodedValue, updateAddresses[index5].LastValueSended, updateAddresses[index5].LastSendDateTime, updateAddresses[index5].SendOnValueMinChange, updateAddresses[index5].SendOnSecondsElapsed, updateAddresses[index5].HiLevelDataFormat);
                                    }
                                    if (check2)
                                    {
                                        updateAddresses[index5].LastSendDateTime = timeStamp;
                                        updateAddresses[index5].LastValueSended = DecodedValue;

                                        SendMessage2Clients(GetNewMessageID(), updateAddresses[index5].Address, HexString, DecodedValue, HiLevelDataFormat, BIG.Static.BIG.GetTimeStampWelbeRiaFormat(timeStamp), (BIG.Static.Enum.Priority)TelegramPriority, UpdateCase, "");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.bigLogger.Log(99, this.GetType().Name, "HandleAddressReceived", e.Message);
            }
            return check;
        }

        /// <summary>
        /// Forwards with this gateway's instanceGUID and the fixed values "0.0.0", "NOT FOUND" and
        /// -1 in the remaining positions.
        /// </summary>
        protected void AddAddressValueUpdate(String Address, String TechValue, String Value, Double LogOffset, DateTime TimeStamp, Int32 UpdateCase, Int32 Priority, String HiLevelDataFormat, Boolean SaveLog = true)
        {
            AddAddressValueUpdate(this.instanceGUID, "0.0.0", "NOT FOUND", Address, TechValue, Value, LogOffset, TimeStamp, UpdateCase, Priority, HiLevelDataFormat, -1, SaveLog);
        }

        /// <summary>
        /// Same as the overload above, but the caller supplies the instance GUID.
        /// </summary>
        protected void AddAddressValueUpdate(String InstanceGUID, String Address, String TechValue, String Value, Double LogOffset, DateTime TimeStamp, Int32 UpdateCase, Int32 Priority, String HiLevelDataFormat, Boolean SaveLog = true)
        {
            AddAddressValueUpdate(InstanceGUID, "0.0.0", "NOT FOUND", Address, TechValue, Value, LogOffset, TimeStamp, UpdateCase, Priority, HiLevelDataFormat, -1, SaveLog);
        }


        #endregion ServiceRead Methods

        #endregion SERVICE
    }
}

/*
 * Runs the master gateway, a hub between TCP clients and final gateways. Start creates setup
 * addresses, loads the final gateways from the database, connects a BIGGatewayClient to each, and
 * starts the astronomical clock and maintenance timers. ElaborateNewMessage drains queued client
 * XML messages. It handles login, logout, value refreshes and info requests itself and relays
 * targeted operations to a final gateway, storing a MessageObject so that the gateway's later
 * confirmation or info event reaches the requesting socket under the master's message ID. The
 * event handlers turn final gateway events into address updates, client broadcasts and database
 * status. Refresh reconciles connections with the database, and PreStop and Stop publish a
 * disconnected state and tear everything down.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Gateways.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using Innovative.Geometry;
using Innovative.SolarCalculator;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Net.Mail;
using System.Threading;
using System.Timers;
using System.Xml;

namespace BIG.Gateways
{
    public partial class MasterGateway : BIGGatewayServer
    {
        // connection status of final gateway
        public partial class FinalGatewayConnectionStatus
        {
            /// <summary>
            /// Used as the description when ReloadGateways and Refresh create the
            /// {InstanceGUID}/Connection/Device setup address for this final gateway. For example,
            /// a gatewayName of "Boiler" yields "Boiler device connection".
            /// </summary>
            public string AddressName_ConnectionDevice
            {
                get
                {
                    return this.gatewayName + " device connection";
                }
            }
            /// <summary>
            /// Description for the {InstanceGUID}/Connection/TCP setup address, built the same way
            /// from gatewayName, so "Boiler" yields "Boiler TCP connection".
            /// </summary>
            public string AddressName_ConnectionTCP
            {
                get
                {
                    return gatewayName + " TCP connection";
                }
            }
            /// <summary>
            /// Description for the {InstanceGUID}/Connection/Summary setup address. Unlike the
            /// other two it carries no qualifier, so "Boiler" gives "Boiler connection".
            /// </summary>
            public string AddressName_ConnectionSummary
            {
                get
                {
                    return gatewayName + " connection";
                }
            }
            /// <summary>
            /// Key that the master's handlers pass to FindIndex to pair this status object with the
            /// BIGGatewayClient of the same InstanceGUID. If the two strings differ, events from
            /// that client update nothing here.
            /// </summary>
            public string InstanceGUID
            {
                get { return instanceGUID; }
                set { instanceGUID = value; }
            }

            /// <summary>
            /// Assigning this flag drives the disconnection alarm. A false starts a countdown timer
            /// whose expiry may send an error mail, and a true cancels that countdown and, if the
            /// error mail already went out, sends a success mail. These side effects run only when
            /// isBig is set and the timer exists; otherwise the value is just stored. The device
            /// info handler, the TCP status handler and PreStop all assign it, so each of those
            /// paths can log and mail.
            /// </summary>
            public bool DeviceConnected
            {
                get { return deviceConnected; }
                set
                {
                    // Stored before any check, so DeviceConnected_Value, ConnectionSummary and
                    // UpdateGatewayStatusOnDB see the new value even when the alarm logic below is
                    // skipped.
                    deviceConnected = value;
                    if (this.isBig)
                    {
                        if (deviceConnected == false)
                        {

                            // start timer to send message after a defined timeout
                            if (timerSendMessageOnClientDisconnection != null)
                                if (timerSendMessageOnClientDisconnection.Enabled == false)
                                {

                                    // The database connection string comes from the registry here.
                                    // The disconnection is recorded in the gateway log as an error
                                    // with status TcpConnected, and a failed insert is only
                                    // written to the logger at level 10.
                                    string connectionstring = BIG.Static.Registry.GetKeyFromReg(Constants.BIG3_REF, "DBConnectionString", "", false, Constants.REGISTRY_HIVE);
                                    string message2 = "";
                                    if (!BIG.Static.BIG.InsertIntoLogGateways(connectionstring, this.InstanceGUID,
                                        this.gatewayName, LogGatewaySuccessFailed.Error, LogGatewayEventKind.GatewayDisconnectedFromDevice, GatewayStatus.TcpConnected, ref message2))
                                    {
                                        this.bigLogger.Log(10, "InsertIntoLogGateways - " + message2);
                                    }


                                    // Reached only while the timer is idle, so repeated false
                                    // assignments during a running countdown neither restart it
                                    // nor log again. Once the timer has fired and disabled itself,
                                    // another false starts a fresh countdown and logs again.
                                    this.bigLogger.Log(99, "Gateway :" + gatewayName + " (" + instanceGUID + ") disconnected from the controlled device! Start disconnection timer...");
                                    timerSendMessageOnClientDisconnection.Enabled = true;
                                }
                        }
                        else
                        {
                            // stop timer to send message after a defined timeout
                            if (timerSendMessageOnClientDisconnection != null)
                                if (timerSendMessageOnClientDisconnection.Enabled == true || sendedMessageOnClientDisconnected)
                                {

                                    // Runs only if a countdown is in progress or the error mail
                                    // was already sent. A true assignment when neither holds, such
                                    // as the first connection, writes nothing to the log table. A
                                    // reconnection is recorded as a success with status
                                    // DeviceConnected.
                                    string connectionstring = BIG.Static.Registry.GetKeyFromReg(Constants.BIG3_REF, "DBConnectionString", "", false, Constants.REGISTRY_HIVE);
                                    string message2 = "";
                                    if (!BIG.Static.BIG.InsertIntoLogGateways(connectionstring, this.InstanceGUID,
                                        this.gatewayName, LogGatewaySuccessFailed.Success, LogGatewayEventKind.GatewayConnectedToDevice, GatewayStatus.DeviceConnected, ref message2))
                                    {
                                        this.bigLogger.Log(10, "InsertIntoLogGateways - " + message2);
                                    }

                                    this.bigLogger.Log(99, "Gateway :" + gatewayName + " (" + instanceGUID + ") connected to the controlled device! Stop disconnection timer...");
                                    // Cancels a pending countdown, so a device that reconnects
                                    // before the interval ends produces no error mail at all.
                                    timerSendMessageOnClientDisconnection.Enabled = false;

                                    // send gateway reconnected mail
                                    if (sendedMessageOnClientDisconnected &&
                                                this.Kind != GatewayKind.ServiceMqttBrokerGateway
                                                && this.Kind != GatewayKind.ServiceVirtualCounterGateway
                                                && this.Kind != GatewayKind.ServiceVariablesGateway)
                                    {

                                        // The success mail goes out only after an earlier error
                                        // mail, and never for the MQTT broker, virtual counter or
                                        // variables gateway kinds, the same exclusion as in the
                                        // timer handler. Recipient, plant name and server
                                        // parameters are read from the registry on each call, with
                                        // "Unknown" as the plant name fallback.
                                        string mailReciver = BIG.Static.Registry.GetKeyFromReg(Constants.BIG3_REF, "MailPassiveCheckService", "", true, Constants.REGISTRY_HIVE);
                                        string plantname = BIG.Static.Registry.GetKeyFromReg(Constants.BIG3_REF, "WelbeRia2PlantName", "Unknown", true, Constants.REGISTRY_HIVE);
                                        string mailServerParamsString = BIG.Static.Registry.GetKeyFromReg(Constants.BIG3_REF, Constants.SETTING_MAIL_SERVER_PARAMETERS, "", true, Constants.REGISTRY_HIVE);
                                        // An empty recipient or an empty server setting skips
                                        // mailing silently, with no log entry.
                                        if (mailServerParamsString != "" && mailReciver != "")
                                        {
                                            // The server setting is a single string of eight
                                            // fields split on SEPARATOR_SETTING_CHAR, in this
                                            // order: SMTP server, port, sender, sender password,
                                            // domain, authentication user, SSL flag and TLS flag.
                                            // Any other field count skips mailing without a log
                                            // entry.
                                            string[] mailServerParams = mailServerParamsString.Split(new char[] { Constants.SEPARATOR_SETTING_CHAR });
                                            if (mailServerParams.Length == 8)
                                            {
                                                string mailSMTPServer = mailServerParams[0];
                                                // Convert.ToInt32 throws FormatException when the
                                                // port field is not numeric. The setter has no catch
                                                // of its own, so that exception leaves the
                                                // DeviceConnected assignment and reaches the
                                                // caller's handler.
                                                int mailSMTPPort = Convert.ToInt32(mailServerParams[1]);
                                                string mailFrom = mailServerParams[2];
                                                string mailFromPassword = mailServerParams[3];
                                                string mailDomain = mailServerParams[4];
                                                string mailAuthenticationUser = mailServerParams[5];
                                                bool mailSSL = BIG.Static.Conversion.GetBoolFromObjectValue(mailServerParams[6]);
                                                bool mailTLS = BIG.Static.Conversion.GetBoolFromObjectValue(mailServerParams[7]);
                                                string message = "";
                                                // SendMail reports failure through its return value
                                                // and puts the reason in message, which is logged
                                                // only when bigLogger is set.
                                                if (!BIG.Static.Mail.SendMail(mailSMTPServer, mailSMTPPort, mailFrom, mailFromPassword, mailAuthenticationUser, mailDomain, mailReciver, "Success in " + plantname, "Final gateway " + this.gatewayName + " (" + this.instanceGUID + ") reconnected to the device after error during connection!", MailPriority.Normal, ref message, mailTLS, mailSSL))
                                                {
                                                    if (bigLogger != null)
                                                    {
                                                        bigLogger.Log(10, "TimerSendMessageOnClientDisconnection_Elapsed ", "ATTENTION!!! SendMail with server " + mailSMTPServer + ":" + mailSMTPPort + ":", message);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Cleared whenever this branch runs, so the next disconnection
                                    // cycle starts with no pending success mail.
                                    sendedMessageOnClientDisconnected = false;
                                }
                        }
                    }
                }
            }
            /// <summary>
            /// Built from the negated flag. The string is GetBitFromBoolean(!deviceConnected), so a
            /// connected device gives the bit for false and a disconnected one gives the bit for
            /// true. PreStop, the info handler, LOGIN and the status READ reply all publish this
            /// string as the Device address value.
            /// </summary>
            public string DeviceConnected_Value
            {
                get { return BIG.Static.Conversion.GetBitFromBoolean(!deviceConnected).ToString(); }
            }
            /// <summary>
            /// The same negated bit with a leading "0", so a Value of "1" becomes TechValue "01".
            /// This two-character form is sent as the technical value next to the plain value.
            /// </summary>
            public string DeviceConnected_TechValue
            {
                get { return "0" + BIG.Static.Conversion.GetBitFromBoolean(!deviceConnected).ToString(); }
            }
            /// <summary>
            /// Plain storage with no timer side effects. The TCP status handler and PreStop set it,
            /// and in both places a false is followed by DeviceConnected = false.
            /// </summary>
            public bool TCPConnected
            {
                get { return tcpConnected; }
                set { tcpConnected = value; }
            }
            /// <summary>
            /// Negated bit built the same way as DeviceConnected_Value, but from tcpConnected, and
            /// published as the TCP address value.
            /// </summary>
            public string TCPConnected_Value
            {
                get { return BIG.Static.Conversion.GetBitFromBoolean(!tcpConnected).ToString(); }
            }
            public string TCPConnected_TechValue
            {
                get { return "0" + BIG.Static.Conversion.GetBitFromBoolean(!tcpConnected).ToString(); }
            }
            /// <summary>
            /// TCP state dominates. Without TCP the result is Disconnected even if deviceConnected
            /// is still true; with TCP it is DeviceConnected or TcpConnected depending on the
            /// device flag. UpdateGatewayStatusOnDB applies the same three-way mapping when it
            /// writes the database status.
            /// </summary>
            public BIG.Static.Enum.GatewayStatus ConnectionSummary
            {
                get
                {
                    if (tcpConnected)
                    {
                        if (deviceConnected)
                            return BIG.Static.Enum.GatewayStatus.DeviceConnected;
                        else
                            return BIG.Static.Enum.GatewayStatus.TcpConnected;
                    }
                    else
                        return BIG.Static.Enum.GatewayStatus.Disconnected;
                }
            }
            /// <summary>
            /// The enum's integer value as text. For example, if the chosen member has value 2 this
            /// gives "2" and the TechValue below gives "02". Both feed the Summary address, which
            /// is published with DATA_TYPE_INTEGER_BIG.
            /// </summary>
            public string ConnectionSummary_Value
            {
                get { return Convert.ToInt32(ConnectionSummary).ToString(); }
            }
            public string ConnectionSummary_TechValue
            {
                get { return "0" + Convert.ToInt32(ConnectionSummary).ToString(); }
            }
            /// <summary>
            /// Short constructor. It leaves Kind at NONE and bigLogger unset and uses a fixed
            /// countdown of 120000 ms, which is two minutes. The timer is created only if isBig is
            /// already true at this point; without a timer the DeviceConnected setter skips its
            /// alarm logic.
            /// </summary>
            public FinalGatewayConnectionStatus(string InstanceGUID, string GatewayName)
            {
                // ServiceStarted must be true for the timer handler to send mail.
                // LastHelloReceived starts at construction time and is refreshed by the hello
                // branch of the master's info handler.
                this.ServiceStarted = true;
                this.LastHelloReceived = DateTime.Now;
                this.gatewayName = "";
                this.Kind = GatewayKind.NONE;
                this.instanceGUID = "";
                this.instanceGUID = InstanceGUID;
                this.gatewayName = GatewayName;
                if (this.isBig)
                {
                    // Created disabled. Only the DeviceConnected setter enables it, and its
                    // handler disables it again on expiry, so it acts as a one-shot countdown.
                    timerSendMessageOnClientDisconnection = new System.Timers.Timer(120000);
                    timerSendMessageOnClientDisconnection.Elapsed += new ElapsedEventHandler(TimerSendMessageOnClientDisconnection_Elapsed);
                    timerSendMessageOnClientDisconnection.Enabled = false;
                }
            }
            /// <summary>
            /// Constructor used by ReloadGateways and Refresh. It stores the logger, which the
            /// setter and timer handler write to, and the gateway kind, which decides whether mails
            /// are sent. The countdown length comes from the settings table instead of being fixed.
            /// </summary>
            public FinalGatewayConnectionStatus(string ConnectionString, string InstanceGUID, string GatewayName, ref Logger BigLogger, GatewayKind kind)
            {
                this.ServiceStarted = true;
                this.LastHelloReceived = DateTime.Now;
                this.gatewayName = "";
                this.Kind = GatewayKind.NONE;
                this.instanceGUID = "";
                this.bigLogger = BigLogger;
                this.instanceGUID = InstanceGUID;
                this.gatewayName = GatewayName;
                this.Kind = kind;


                if (this.isBig)
                {
                    // Reads the CheckconnectionsMaxWait row from the settings table as a number of
                    // seconds, defaulting to 60. For example, a stored 90 gives a 90000 ms
                    // countdown, and the default gives 60000 ms.
                    int connectionsMaxWaitCheck = BIG.Static.DB.GetDatabaseParameterAsInt(ConnectionString, Constants.TABLE_SETTINGS, new string[0], new string[0],
                                "NAME", "CheckconnectionsMaxWait", "VALUE", 60, true);
                    timerSendMessageOnClientDisconnection = new System.Timers.Timer(connectionsMaxWaitCheck * 1000);
                    timerSendMessageOnClientDisconnection.Elapsed += new ElapsedEventHandler(TimerSendMessageOnClientDisconnection_Elapsed);
                    timerSendMessageOnClientDisconnection.Enabled = false;

                }
            }
            /// <summary>
            /// Fires on a thread-pool timer thread once the countdown ends while the device is
            /// still disconnected. The error mail is sent only if the service is marked started and
            /// neither an unstarted-service message nor a missed-hello message has been sent.
            /// Otherwise only a log line is written, stating that the mail was held back because of
            /// a previous error.
            /// </summary>
            private void TimerSendMessageOnClientDisconnection_Elapsed(Object sender, ElapsedEventArgs e)
            {
                // Disabled first so the countdown does not repeat; a new countdown needs another
                // false assignment to DeviceConnected.
                timerSendMessageOnClientDisconnection.Enabled = false;
                if (ServiceStarted && !ServiceUnstartedMessageSend && !sendedMessageOnMissedHello)
                {
                    // Set before the kind and mail-setting checks. So even when no mail is sent
                    // for this kind or configuration, the next true assignment to DeviceConnected
                    // takes the reconnect branch, logs the reconnection and clears the flag.
                    sendedMessageOnClientDisconnected = true;

                    if (this.Kind != GatewayKind.ServiceMqttBrokerGateway
                                        && this.Kind != GatewayKind.ServiceVirtualCounterGateway
                                        && this.Kind != GatewayKind.ServiceVariablesGateway)
                    {

                        string mailReciver = BIG.Static.Registry.GetKeyFromReg(Constants.BIG3_REF, "MailPassiveCheckService", "", true, Constants.REGISTRY_HIVE);
                        string plantname = BIG.Static.Registry.GetKeyFromReg(Constants.BIG3_REF, "WelbeRia2PlantName", "Unknown", true, Constants.REGISTRY_HIVE);
                        string mailServerParamsString = BIG.Static.Registry.GetKeyFromReg(Constants.BIG3_REF, Constants.SETTING_MAIL_SERVER_PARAMETERS, "", true, Constants.REGISTRY_HIVE);
                        if (mailServerParamsString != "" && mailReciver != "")
                        {
                            string[] mailServerParams = mailServerParamsString.Split(new char[] { Constants.SEPARATOR_SETTING_CHAR });
                            if (mailServerParams.Length == 8)
                            {
                                string mailSMTPServer = mailServerParams[0];
                                int mailSMTPPort = Convert.ToInt32(mailServerParams[1]);
                                string mailFrom = mailServerParams[2];
                                string mailFromPassword = mailServerParams[3];
                                string mailDomain = mailServerParams[4];
                                string mailAuthenticationUser = mailServerParams[5];
                                bool mailSSL = BIG.Static.Conversion.GetBoolFromObjectValue(mailServerParams[6]);
                                bool mailTLS = BIG.Static.Conversion.GetBoolFromObjectValue(mailServerParams[7]);

                                string message = "";

                                // Interval is in milliseconds, so dividing by 1000 logs the wait
                                // in seconds; 120000 prints as 120.
                                this.bigLogger.Log(99, "Gateway :" + gatewayName + " (" + instanceGUID + ") has been disconnected from the device from more then " + (this.timerSendMessageOnClientDisconnection.Interval / 1000) + " seconds! Sending mail!");

                                if (!BIG.Static.Mail.SendMail(mailSMTPServer, mailSMTPPort, mailFrom, mailFromPassword, mailAuthenticationUser, mailDomain, mailReciver, "Error in " + plantname, "Final gateway " + this.gatewayName + " (" + this.instanceGUID + ") not connected to the device!", MailPriority.Normal, ref message, mailTLS, mailSSL))
                                    if (bigLogger != null)
                                        this.bigLogger.Log(10, "TimerSendMessageOnClientDisconnection_Elapsed ", "ATTENTION!!! SendMail with server " + mailSMTPServer + ":" + mailSMTPPort + ":", message);
                            }
                        }
                    }
                }
                else
                    this.bigLogger.Log(99, "Gateway :" + gatewayName + " (" + instanceGUID + ") has been disconnected from the device from more then " + (this.timerSendMessageOnClientDisconnection.Interval / 1000) + " seconds! Mail not sended because there are previous error!");
            }
        }

        // GatewayClient details for client connected to the master
        public partial class GatewayClientDetails
        {
            public string InstanceGUID
            {
                get { return instanceGUID; }
                set { instanceGUID = value; }
            }
            public string UserName
            {
                get { return userName; }
                set { userName = value; }
            }
            public string MachineName
            {
                get { return machineName; }
                set { machineName = value; }
            }
            public string OperatingSystem
            {
                get { return os; }
                set { os = value; }
            }
            /// <summary>
            /// Replaced on a repeated LOGIN with the same InstanceGUID, so sends through this
            /// property go to the most recent socket for that client.
            /// </summary>
            public BIGTCPClient ClientManager
            {
                get { return clientManager; }
                set { clientManager = value; }
            }
            /// <summary>
            /// Reads the address from the TCP client manager. A null manager or any exception while
            /// reading gives an empty string, so GetClientInfoList and the lookup in
            /// RemoveClientTCPFromList get no exception from here.
            /// </summary>
            public string TCPClientIP
            {
                get
                {
                    try
                    {
                        if (clientManager != null)
                            return clientManager.TCPClientIP;
                        else
                            return "";
                    }
                    catch
                    {
                        return "";
                    }
                }
            }
            /// <summary>
            /// Same pattern as TCPClientIP, with 0 as the fallback. RemoveClientTCPFromList matches
            /// a closed socket on both IP and port, so a fallback entry matches only a call with an
            /// empty host and port 0.
            /// </summary>
            public int TCPClientPort
            {
                get
                {
                    try
                    {
                        if (clientManager != null)
                            return clientManager.TCPClientPort;
                        else
                            return 0;
                    }
                    catch
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Identifies the kind of client. RefreshOmniaConnectionStatus, the status READ reply
            /// and the REFRESH broadcast filter compare it with IDEA_CLIENT_TAG and
            /// WCS_SERVICE_TAG.
            /// </summary>
            public string Tag
            {
                get { return tag; }
                set { tag = value; } // variables, device controller, etc.
            }

            // status
            public bool LoggedIn
            {
                // Set true by the constructor. LOGOUT and socket removal delete the whole entry
                // rather than clearing this flag.
                get { return loggedIn; }
                set { loggedIn = value; }
            }
            /// <summary>
            /// Set to the construction time and refreshed on each repeated LOGIN with the same
            /// InstanceGUID; GetClientInfoList formats it for the clients list.
            /// </summary>
            public DateTime LoginTimestamp
            {
                get { return loginTimestamp; }
                set { loginTimestamp = value; }
            }

            // constructor
            public GatewayClientDetails(string InstanceGUID, string UserName, string OS, string ClientName, string Tag, BIGTCPClient ClientManager)
            {
                // The MinValue assignment is overwritten with DateTime.Now below, so a new entry
                // always reports its creation time as its login time.
                loginTimestamp = DateTime.MinValue;

                // set parameters
                instanceGUID = InstanceGUID;
                userName = UserName;
                os = OS;
                machineName = ClientName;
                clientManager = ClientManager;
                tag = Tag;

                // set status
                loggedIn = true;
                loginTimestamp = DateTime.Now;
            }
        }

        // stores the data needed to send replies to the clients (ACK,NAK or INFO)
        // messages are generated by the FinalGateway and then propagated back to the clients with the correct message ID
        private partial class MessageObject
        {
            public string InstanceGUID
            {
                get { return instanceGUID; }
            }
            /// <summary>
            /// The ID returned by reference from the BIGGatewayClient call that forwarded the
            /// request. Together with InstanceGUID it is the lookup key when the final gateway's
            /// confirmation or info reply comes back.
            /// </summary>
            public long IDMessageFinalgateway
            {
                get { return idMessageFinalgateway; }
            }
            /// <summary>
            /// The ID of the client's original request. It is put on the routed reply so the client
            /// can match that reply to what it sent.
            /// </summary>
            public long IDMessageMaster
            {
                get { return idMessageMaster; }
            }
            /// <summary>
            /// The socket that receives the routed reply. The info handler skips the send when this
            /// is null but still removes the route.
            /// </summary>
            public BIGTCPClient Client
            {
                get { return client; }
            }
            /// <summary>
            /// Takes the master ID as int and widens it to long. Entries are added under thisLock
            /// in ElaborateNewMessage, and the confirmation and info handlers remove one entry per
            /// matched reply.
            /// </summary>
            public MessageObject(string InstanceGUID, long IDMessageFinalgateway, int IDMessageMaster, BIGTCPClient Client)
            {
                instanceGUID = InstanceGUID;
                idMessageFinalgateway = IDMessageFinalgateway;
                idMessageMaster = IDMessageMaster;
                client = Client;
            }
        }

        // destructor
        ~MasterGateway()
        {
        }

        // start the gateway (read settings from the file on the disk or read them from the database)
        public override bool Start(bool ReadSettingsFromDB)
        {
            // Startup order matters here. base.Start runs first, then device kinds and setup
            // addresses are created, the culture and solar timer are prepared, clock settings and
            // final gateways are loaded, the access control gateway is checked, and maintenance
            // data, addresses and forward addresses are loaded. Any exception is logged and skips
            // every step after the one that threw.
            bool result = false;
            try
            {
                Thread.Sleep(1000);

                // initialize variables   
                this.bigLogger.Log(99, InstanceGUID + " Starting...");
                base.Start(ReadSettingsFromDB);


                // Placeholders that CreateBasicDeviceKinds fills by reference with device kind
                // IDs; bitUsedForSetup then serves as the kind for the boolean clock addresses. A
                // value that is not filled stays -1.
                int guidlUsedForSetup = -1;
                int bitUsedForSetup = -1;
                int booUsedForSetup = -1;

                int deviceKindTimeID = -1;

                //DEVICE_KIND: SETUP -> GUID//BIT/TIME/STRING				
                CreateBasicDeviceKinds(ref bigQuery, ref guidlUsedForSetup, ref booUsedForSetup, ref bitUsedForSetup, BIG.Static.Enum.GatewayKind.MasterGateway);

                List<BIGDeviceKindDB> deviceKindList;
                // Looks up the master's device kind whose high-level format is TIME and takes the
                // first row's ID for the time-valued clock addresses. If the call returns false,
                // deviceKindTimeID stays -1. If it returns true, the code relies on at least one
                // row, since an empty list makes the [0] index throw into the catch at the end.
                if (bigQuery.GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + ((int)GatewayKind.MasterGateway).ToString() + " and [HILEVELDATAFORMAT] = 'TIME'", out deviceKindList))
                {
                    deviceKindTimeID = deviceKindList[0].ID;
                }

                // create astronomical clock variable addresses
                CreateVariableAddress(ref bigQuery, "AstronomicalClock", "SunsetTime", "", "Sunset time", deviceKindTimeID, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                // Eight AstronomicalClock setup addresses: the four time values use the TIME kind
                // and the four flags use the bit kind. TimerSolarCalculator_Elapsed writes every
                // one of these names, so renaming one here means renaming it there as well.
                CreateVariableAddress(ref bigQuery, "AstronomicalClock", "SunriseTime", "", "Sunrise time", deviceKindTimeID, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                CreateVariableAddress(ref bigQuery, "AstronomicalClock", "IsDay", "", "Is day", bitUsedForSetup, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                CreateVariableAddress(ref bigQuery, "AstronomicalClock", "IsNight", "", "Is night", bitUsedForSetup, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                CreateVariableAddress(ref bigQuery, "AstronomicalClock", "SunsetOffsetVerified", "", "Sunset offset verified", bitUsedForSetup, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                CreateVariableAddress(ref bigQuery, "AstronomicalClock", "SunriseOffsetVerified", "", "Sunrise offset verified", bitUsedForSetup, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                CreateVariableAddress(ref bigQuery, "AstronomicalClock", "SunsetTimeWithOffset", "", "Sunset time with offset", deviceKindTimeID, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                CreateVariableAddress(ref bigQuery, "AstronomicalClock", "SunriseTimeWithOffset", "", "Sunrise time with offset", deviceKindTimeID, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                               

                // get big studio culture
                mWelbeRiaCultureInfo = new CultureInfo(1033, false);
                // LCID 1033 is en-US, and passing false ignores user overrides from the machine
                // settings. The separators are then set explicitly: "." for decimals, ":" for
                // times and "-" for dates.
                mWelbeRiaCultureInfo.NumberFormat.NumberDecimalSeparator = ".";
                mWelbeRiaCultureInfo.DateTimeFormat.TimeSeparator = ":";
                mWelbeRiaCultureInfo.DateTimeFormat.DateSeparator = "-";

                // Created disabled, and must exist before ReloadAstronomicalClockParam runs,
                // because that method sets Interval and Enabled on this timer. Calling it first
                // would hit a null timer and only log the exception.
                timerSolarCalculator = new System.Timers.Timer(1000);
                timerSolarCalculator.Elapsed += new ElapsedEventHandler(TimerSolarCalculator_Elapsed);


                // astronomical clock parameters
                ReloadAstronomicalClockParam();

                // read gateways from the database, and open connections with them
                ReloadGateways();

                string message = "";
                // Records the master's start in the gateway log under the fixed GUID and the name
                // "Master Gateway"; a failed insert is only logged.
                if (!BIG.Static.BIG.InsertIntoLogGateways(this.dbConnectionString, "00000000-0000-0000-0000-000000000000",
                "Master Gateway", LogGatewaySuccessFailed.Success, LogGatewayEventKind.GatewayStarted,
                GatewayStatus.DeviceConnected, ref message))
                {
                    this.bigLogger.Log(10, "InsertIntoLogGateways - " + message);
                }

                // Ensures a ServiceAccessControlComponentGateway row exists and stores its GUID,
                // which ElaborateNewMessage compares with the InstanceGUID of incoming operations.
                CheckAccessControlComponentGateway();

                // load maintenance data 
                LoadMaintenanceDataAndTimer();
                // Fills listAddresses, which the REFRESH branch uses for factor and offset
                // scaling; until it has run, incoming values pass through unscaled.
                LoadBIGAddressesFromDB();
                LoadForwardAddresses();
            }
            catch (Exception ex)
            {
                // log exception
                this.bigLogger.Log(10, GetType().Name, "Start", ex.Message);
            }

            // returns
            return result;
        }


        /// <summary>
        /// Looks up a gateway of kind ServiceAccessControlComponentGateway. If none exists, it
        /// creates an active LOCALHOST row with a new GUID, saves it, and creates the basic device
        /// kinds for that kind. Either path sets InstanceGUIDAccessControlGateway. If an exception
        /// is thrown, it is logged and the field keeps its previous value.
        /// </summary>
        private void CheckAccessControlComponentGateway()
        {
            BIGGatewayDB gatewayAccessControl;

            int guidlUsedForSetup = 0;
            int bitUsedForSetup = 0;
            int booUsedForSetup = 0;
            try
            {
                // Access Control Gateway
                if (!this.bigQuery.GetGatewayByKind(GatewayKind.ServiceAccessControlComponentGateway, out gatewayAccessControl))
                {
                    gatewayAccessControl = new BIGGatewayDB(ref this.bigLogger, this.dbConnectionString, true);
                    // Guid.ToString gives the hyphenated form in lower case, and ToUpper stores it
                    // in upper case. The GUID comparisons in ElaborateNewMessage use ==, which is
                    // case-sensitive.
                    gatewayAccessControl.InstanceGUID = Guid.NewGuid().ToString().ToUpper();
                    gatewayAccessControl.Active = true;
                    gatewayAccessControl.Description = "Access Control Gateway";
                    gatewayAccessControl.PcName = "LOCALHOST";
                    gatewayAccessControl.Kind = GatewayKind.ServiceAccessControlComponentGateway;
                    gatewayAccessControl.SaveChanges("MasterGateway");

                    // Set here for a new row and in the else branch for an existing one.
                    // ElaborateNewMessage routes access control writes by comparing against this
                    // value.
                    this.InstanceGUIDAccessControlGateway = gatewayAccessControl.InstanceGUID;

                    CreateBasicDeviceKinds(ref this.bigQuery, ref guidlUsedForSetup, ref bitUsedForSetup, ref booUsedForSetup, GatewayKind.ServiceAccessControlComponentGateway);

                    return;
                }
                else
                    this.InstanceGUIDAccessControlGateway = gatewayAccessControl.InstanceGUID;

            }
            catch (Exception ex)
            {
                // log exception
                this.bigLogger.Log(10, GetType().Name, "CheckAccessControlComponentGateway", ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the final gateway connections from the database. It fetches the gateways linked
        /// to this master and creates the connection device kind and two fixed status addresses.
        /// Only if at least one row came back does it tear down every current client, clear the
        /// message routes, create status objects and addresses, and connect a client per eligible
        /// gateway. An empty or failed fetch leaves the existing clients running. It is also
        /// triggered at run time by the IPC_RESERVED_GATEWAYS_REFRESH address.
        /// </summary>
        private void ReloadGateways()
        {
            try
            {
                this.bigLogger.Log(99, InstanceGUID + " Load related final gateway...");

                List<BIGGatewayDB> gateways = new List<BIGGatewayDB>();
                // usingBIGGatewaysDB selects the overload that takes an explicit connection
                // string; both fill the same list.
                if (this.usingBIGGatewaysDB)
                    bigQuery.GetGatewaysByMasterID(this.mDBID, this.dbConnectionString, ref gateways);
                else
                    bigQuery.GetGatewaysByMasterID(this.mDBID, ref gateways);

                int deviceKindTCPID = -1;
                // Fills deviceKindTCPID by reference. Every Connection address created here uses
                // it, including Summary, whereas Refresh uses DeviceKindConnection.Int32 for
                // Summary.
                CreateConnectionDeviceKinds(ref bigQuery, ref deviceKindTCPID);

                // create final gateway status variables
                CreateVariableAddress(ref bigQuery, "BIGOmnia", "Connection", "TCP", "BIG Omnia TCP connection", deviceKindTCPID, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                CreateVariableAddress(ref bigQuery, "Master", "Connection", "TCP", "Master Gateway TCP connection", deviceKindTCPID, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);


                // with the list of logical gateway, connect to all of them
                if (gateways != null && gateways.Count > 0)
                {
                    // Before reconnecting, each existing client is detached from all five events
                    // and disposed, so its handlers no longer run on this master. The entries are
                    // nulled and the list is cleared, then a new list is allocated below.
                    if (this.listFinalGatewayClients != null && this.listFinalGatewayClients.Count > 0)
                    {
                        for (int x = 0; x < this.listFinalGatewayClients.Count; x++)
                        {
                            this.bigLogger.Log(99, "Final Gateway: " + listFinalGatewayClients[x].Name + " " + listFinalGatewayClients[x].InstanceGUID.ToString() + " remove it!");


                            // unsubscribe GatewayClient event
                            this.listFinalGatewayClients[x].OnGatewayClientConfirmationMessage -= new GatewayClientConfirmationMessageDelegate(finalgateway_OnGatewayClientConfirmationMessage);
                            this.listFinalGatewayClients[x].OnGatewayClientConnectionStatusChange -= new GatewayClientConnectionStatusChangeDelegate(finalgateway_OnGatewayClientConnectionStatusChange);
                            this.listFinalGatewayClients[x].OnGatewayClientDataMessage -= new GatewayClientDataMessageDelegate(finalgateway_OnGatewayClientDataMessage);
                            this.listFinalGatewayClients[x].OnGatewayClientError -= new GatewayClientErrorDelegate(finalgateway_OnGatewayClientError);
                            this.listFinalGatewayClients[x].OnGatewayClientInfoMessage -= new GatewayClientInfoMessageDelegate(finalgateway_OnGatewayClientInfoMessage);

                            // dispose object
                            this.listFinalGatewayClients[x].Dispose();
                            this.listFinalGatewayClients[x] = null;
                        }
                        this.listFinalGatewayClients.Clear();
                    }
                    this.listFinalGatewayClients = null;
                    this.listFinalGatewayClients = new List<BIGGatewayClient>();
                    // Cleared under thisLock, the lock that the confirmation and info handlers
                    // take when they read and remove routes. Pending routes are dropped, so
                    // replies to requests sent through the old clients find no entry and are not
                    // forwarded.
                    lock(thisLock)
                    {
                        if (this.listMessagesObjects != null && this.listMessagesObjects.Count > 0)
                        {
                            this.listMessagesObjects.Clear();
                        }
                        this.listMessagesObjects = null;
                        this.listMessagesObjects = new List<MessageObject>();
                    }

                    // open
                    for (int i = 0; i < gateways.Count; i++)
                    {
                        // Only active gateways that are neither MQTT nor access control kinds get
                        // a status object and a client. The same filter is repeated in the second
                        // loop, so both passes cover the same gateways.
                        if (gateways[i].Active == true && gateways[i].Kind!= GatewayKind.ServiceMqttGateway && gateways[i].Kind != GatewayKind.ServiceAccessControlComponentGateway)
                        {
                            // Status objects for all eligible gateways are created in this first
                            // pass, before any Connect call. The connection status and info
                            // handlers locate entries by InstanceGUID, so they already find them
                            // when the first events arrive. isBig is copied from the master
                            // afterwards.
                            FinalGatewayConnectionStatus fgcs = new FinalGatewayConnectionStatus(this.dbConnectionString, gateways[i].InstanceGUID, gateways[i].Description, ref bigLogger, gateways[i].Kind);
                            fgcs.isBig = this.isBig;
                            // Connection addresses are created only when settings come from the
                            // database; their descriptions come from the AddressName_ properties.
                            if (this.readSettingsFromDB)
                            {
                                CreateVariableAddress(ref bigQuery, gateways[i].InstanceGUID, "Connection", "Device", fgcs.AddressName_ConnectionDevice, deviceKindTCPID, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                                CreateVariableAddress(ref bigQuery, gateways[i].InstanceGUID, "Connection", "TCP", fgcs.AddressName_ConnectionTCP, deviceKindTCPID, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                                CreateVariableAddress(ref bigQuery, gateways[i].InstanceGUID, "Connection", "Summary", fgcs.AddressName_ConnectionSummary, deviceKindTCPID, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                            }
                            this.listFinalGatewayConnectionStatus.Add(fgcs);
                        }
                    }

                    Thread.Sleep(500);
                    for (int i = 0; i < gateways.Count; i++)
                    {
                        if (gateways[i].Active == true && gateways[i].Kind != GatewayKind.ServiceMqttGateway && gateways[i].Kind != GatewayKind.ServiceAccessControlComponentGateway)
                        {
                            this.bigLogger.Log(99, "Defined active Final Gateway: " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);

                            // start connection
                            BIGGatewayClient newgateway = new BIGGatewayClient(gateways[i].Description);
                            // Each client takes the gateway row's own cryptography flag and key
                            // here, whereas Refresh compares against and assigns the master's
                            // useCryptography and cryptoKey.
                            newgateway.UseCryptography = gateways[i].UseCryptography;
                            newgateway.CryptoKey = gateways[i].CryptoKey;
                            newgateway.InstanceGUID = gateways[i].InstanceGUID;
                            newgateway.Host = gateways[i].IP;
                            newgateway.Port = gateways[i].Port;

                            // subscribe GatewayClient event
                            newgateway.OnGatewayClientConfirmationMessage += new GatewayClientConfirmationMessageDelegate(finalgateway_OnGatewayClientConfirmationMessage);
                            // All five handlers are attached before Connect, so events raised
                            // during the connection attempt reach the master. The same five are
                            // detached in ReloadGateways, Stop and Refresh.
                            newgateway.OnGatewayClientConnectionStatusChange += new GatewayClientConnectionStatusChangeDelegate(finalgateway_OnGatewayClientConnectionStatusChange);
                            newgateway.OnGatewayClientDataMessage += new GatewayClientDataMessageDelegate(finalgateway_OnGatewayClientDataMessage);
                            newgateway.OnGatewayClientError += new GatewayClientErrorDelegate(finalgateway_OnGatewayClientError);
                            newgateway.OnGatewayClientInfoMessage += new GatewayClientInfoMessageDelegate(finalgateway_OnGatewayClientInfoMessage);

                            // Only clients whose Connect returns true are added to
                            // listFinalGatewayClients. A later Refresh therefore finds no entry
                            // for a failed gateway's GUID and treats that gateway as new.
                            if (newgateway.Connect())
                            {
                                this.listFinalGatewayClients.Add(newgateway);
                                this.bigLogger.Log(99, "Connecting to Final Gateway: " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);
                            }
                            else
                            {
                                this.bigLogger.Log(99, "Unable to connect to Final Gateway: " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);
                            }
                        }
                        else
                        {
                            this.bigLogger.Log(99, "Defined NOT active Final Gateway: " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);
                        }
                    }

                    // update status
                    AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Constants.SETTING_MASTER, "Connection", "TCP" }), "01", "1", 0, DateTime.Now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                }
                else
                {
                    this.bigLogger.Log(99, InstanceGUID + " Unable to load related final gateway: GetGatewaysByMasterID error or return 0 rows!");
                }

                // update status
                UpdateGatewayStatusOnDB("00000000-0000-0000-0000-000000000000", true, true);
            }
            catch (Exception ex)
            {
                // log exception
                this.bigLogger.Log(10, GetType().Name, "ReloadGateways", ex.Message);
            }
        }

        /// <summary>
        /// Reads the clock enable flag from the settings table. When it is set, it also reads the
        /// latitude, longitude and two offsets in minutes, then enables the solar timer with a
        /// one-second first tick; when it is clear, it disables the timer. Called from Start and
        /// whenever the IPC_RESERVED_ASTRONOMICAL_CLOCK_CHANGE address arrives in a REFRESH.
        /// </summary>
        private void ReloadAstronomicalClockParam()
        {
            try
            {
                this.enableAstronomicalClock = BIG.Static.DB.GetDatabaseParameterAsBool(this.dbConnectionString, Constants.TABLE_SETTINGS, new string[0], new string[0], "NAME", Constants.CLOCK_ASTRONOMICAL_ENABLE, "VALUE", false, true);
                if (this.enableAstronomicalClock)
                {
                    // Coordinates are stored with "." and rewritten to the current culture's
                    // decimal separator, because the timer handler parses them with
                    // double.TryParse, which uses the current culture. For example, "45.5" stays
                    // "45.5" under en-US and becomes "45,5" under a culture that uses a comma. A
                    // missing row gives "0".
                    strLatitude = BIG.Static.DB.GetDatabaseParameter(this.dbConnectionString, Constants.TABLE_SETTINGS, new string[0], new string[0],
                                "NAME", Constants.CLOCK_ASTRONOMICAL_LATITUDE, "VALUE", "0", true).Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                    strLongitude = BIG.Static.DB.GetDatabaseParameter(this.dbConnectionString, Constants.TABLE_SETTINGS, new string[0], new string[0],
                                "NAME", Constants.CLOCK_ASTRONOMICAL_LONGITUDE, "VALUE", "0", true).Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                    // Offsets are whole minutes added to sunset and sunrise, and a negative value
                    // moves the event earlier. For example, -15 with an 18:40 sunset gives 18:25.
                    this.sunsetOffset = BIG.Static.DB.GetDatabaseParameterAsInt(this.dbConnectionString, Constants.TABLE_SETTINGS, new string[0], new string[0],
                                "NAME", Constants.CLOCK_ASTRONOMICAL_OFFSETSUNSET, "VALUE", 0, true);
                    this.sunriseOffset = BIG.Static.DB.GetDatabaseParameterAsInt(this.dbConnectionString, Constants.TABLE_SETTINGS, new string[0], new string[0],
                                "NAME", Constants.CLOCK_ASTRONOMICAL_OFFSETSUNRISE, "VALUE", 0, true);

                    this.bigLogger.Log(99, GetType().Name, "ReloadAstronomicalClockParam", this.sunsetOffset + "    " + this.sunriseOffset);
                    // Resetting Interval to 1000 makes the next tick arrive within a second; the
                    // tick itself then switches the interval to 60000.
                    this.timerSolarCalculator.Interval = 1000;
                    this.timerSolarCalculator.Enabled = true;
                }
                else
                {
                    this.timerSolarCalculator.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                // log exception
                this.bigLogger.Log(10, GetType().Name, "ReloadAstronomicalClockParam", ex.Message);
            }
        }

        /// <summary>
        /// The timer is disabled while the work runs and re-enabled in finally with a 60-second
        /// interval, so ticks do not overlap. The body runs at most once per wall-clock minute,
        /// tracked by lastMinuteSolarCalculatorExecuted. It computes sunrise and sunset for the
        /// configured coordinates and publishes each derived address to the store and to all
        /// clients only when it differs from the tracked previous value.
        /// </summary>
        private void TimerSolarCalculator_Elapsed(Object sender, ElapsedEventArgs e)
        {
            try
            {
                timerSolarCalculator.Enabled = false;
                DateTime now = DateTime.Now;
                // Only the minute number is compared, not the hour or the date. The guard
                // therefore blocks a second run within the same minute, for example two ticks at
                // 14:07:02 and 14:07:58.
                if (lastMinuteSolarCalculatorExecuted != now.Minute)
                {
                    double latitude = 0;
                    double longitude = 0;

                    // If either stored coordinate fails to parse under the current culture,
                    // nothing is computed this minute, but the minute is still marked as done
                    // below.
                    if (double.TryParse(strLatitude, out latitude) && double.TryParse(strLongitude, out longitude))
                    {
                        // SolarTimes from Innovative.SolarCalculator takes the date of now and the
                        // coordinates converted to Angle values.
                        SolarTimes solarTimes = new SolarTimes(now, (Angle)latitude, (Angle)longitude);

                        // update address only if day changed
                        if (lastDaySolarCalculatorExecuted != now.Day)
                        {
                            // Sunset and sunrise are written only when now's day number differs
                            // from lastDaySolarCalculatorExecuted. They are formatted by
                            // GetTimeWelbeRiaFormat and sent as string values both to the store
                            // and to every client.
                            string sunsetTime = BIG.Static.BIG.GetTimeWelbeRiaFormat(solarTimes.Sunset);
                            string sunriseTime = BIG.Static.BIG.GetTimeWelbeRiaFormat(solarTimes.Sunrise);

                            AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunsetTime" }), sunsetTime, sunsetTime, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_STRING_BIG, true);
                            AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunriseTime" }), sunriseTime, sunriseTime, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_STRING_BIG, true);
                            SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunsetTime" }), sunsetTime, sunsetTime, Constants.DATA_TYPE_STRING_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                            SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunriseTime" }), sunriseTime, sunriseTime, Constants.DATA_TYPE_STRING_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);

                        }

                        // day/night
                        if (now.CompareTo(solarTimes.Sunset) < 0 && now.CompareTo(solarTimes.Sunrise) >= 0)
                        {
                            // day
                            if (lastIsDay != 1)
                            {
                                // Day is the half-open range from sunrise inclusive to sunset
                                // exclusive. With a 06:30 sunrise and an 18:40 sunset, 06:30
                                // counts as day and 18:40 as night. lastIsDay holds the last
                                // published state, so IsDay and IsNight are written as a
                                // complementary pair only on a flip, or on a run where lastIsDay
                                // holds neither 1 nor 0.
                                AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "IsDay" }), "01", "1", 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                                SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "IsDay" }), "01", "1", Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                                AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "IsNight" }), "00", "0", 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                                SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "IsNight" }), "00", "0", Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                                lastIsDay = 1;
                            }
                        }
                        else
                        {
                            // night
                            if (lastIsDay != 0)
                            {
                                AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "IsNight" }), "01", "1", 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                                SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "IsNight" }), "01", "1", Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                                AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "IsDay" }), "00", "0", 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                                SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "IsDay" }), "00", "0", Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                                lastIsDay = 0;
                            }
                        }

                        // check sunset offset condition verification
                        string set = "0";
                        // set and av are the plain and technical values of the offset flag. They
                        // stay "0" and "00" unless the offset time falls in the current minute.
                        string av = "00";
                        DateTime dt = solarTimes.Sunset;
                        dt = dt.AddMinutes(this.sunsetOffset);
                        // The offset time matches only if both its hour and minute equal now's, so
                        // the flag is "1" only during the minute at sunset plus sunsetOffset.
                        // Example: sunset 18:40 with offset -15 gives 18:25, so the tick in the
                        // 18:25 minute sets "1" and the next tick resets it to "0". The date is
                        // not compared.
                        if (dt.Hour == now.Hour)
                        {
                            dt = solarTimes.Sunset;
                            dt = dt.AddMinutes(this.sunsetOffset);
                            if (dt.Minute == now.Minute)
                            {
                                set = "1";
                                av = "01";
                            }
                        }
                        // A lastSunsetOffsetVerified of -1 forces a first write. After that only a
                        // change between 0 and 1 is published, so the address gets one rising and
                        // one falling update around the matching minute.
                        if (lastSunsetOffsetVerified == -1 || (lastSunsetOffsetVerified == 1 && set == "0") ||
                           (lastSunsetOffsetVerified == 0 && set == "1"))
                        {

                            AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunsetOffsetVerified" }), av, set, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                            SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunsetOffsetVerified" }), av, set, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                            lastSunsetOffsetVerified = Convert.ToInt32(set);
                        }
                        // update address with value that containt the sunset offset
                        dt = solarTimes.Sunset;
                        // Published only when the formatted time differs from
                        // lastSunsetWithOffset, which happens when the computed sunset or the
                        // offset changes.
                        string sunsetWithOffset = BIG.Static.BIG.GetTimeWelbeRiaFormat(dt.AddMinutes(this.sunsetOffset));
                        if (lastSunsetWithOffset != sunsetWithOffset)
                        {
                            AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunsetTimeWithOffset" }), sunsetWithOffset, sunsetWithOffset, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_STRING_BIG, true);
                            SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunsetTimeWithOffset" }), sunsetWithOffset, sunsetWithOffset, Constants.DATA_TYPE_STRING_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                            lastSunsetWithOffset = sunsetWithOffset;
                        }

                        // check sunrise offset condition verification
                        set = "0";
                        // Same one-minute pulse logic as for sunset, using sunriseOffset and its
                        // own last-state fields lastSunriseOffsetVerified and
                        // lastSunriseWithOffset.
                        av = "00";
                        dt = solarTimes.Sunrise;
                        dt = dt.AddMinutes(this.sunriseOffset);
                        if (dt.Hour == now.Hour)
                        {
                            dt = solarTimes.Sunrise;
                            dt = dt.AddMinutes(this.sunriseOffset);
                            if (dt.Minute == now.Minute)
                            {
                                set = "1";
                                av = "01";
                            }
                        }
                        if (lastSunriseOffsetVerified == -1 || (lastSunriseOffsetVerified == 1 && set == "0") ||
                           (lastSunriseOffsetVerified == 0 && set == "1"))
                        {
                            AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunriseOffsetVerified" }), av, set, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                            SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunriseOffsetVerified" }), av, set, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                            lastSunriseOffsetVerified = Convert.ToInt32(set);
                        }
                        // update address with value that containt the sunrise offset
                        dt = solarTimes.Sunrise;
                        string sunriseWithOffset = BIG.Static.BIG.GetTimeWelbeRiaFormat(dt.AddMinutes(this.sunriseOffset));
                        if (lastSunriseWithOffset != sunriseWithOffset)
                        {
                            AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunriseTimeWithOffset" }), sunriseWithOffset, sunriseWithOffset, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_STRING_BIG, true);
                            SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { "AstronomicalClock", "SunriseTimeWithOffset" }), sunriseWithOffset, sunriseWithOffset, Constants.DATA_TYPE_STRING_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                            lastSunriseWithOffset = sunriseWithOffset;
                        }

                    }

                    // Marks this minute as done even when parsing failed above, so the next
                    // attempt waits for the minute number to change.
                    lastMinuteSolarCalculatorExecuted = DateTime.Now.Minute;
                }
            }
            catch (Exception ex)
            {
                // log exception
                this.bigLogger.Log(10, GetType().Name, "TimerSolarCalculator_Elapsed", ex.Message);
            }
            finally
            {
                // Runs even after an exception, so the clock keeps ticking every 60 seconds after
                // the first one-second tick.
                timerSolarCalculator.Interval = 60000;
                timerSolarCalculator.Enabled = true;
            }
        }


        /// <summary>
        /// Publishes a fully disconnected state before shutdown. It stops and drops the solar timer
        /// and writes the BIGOmnia TCP flag as "00"/"0". It then sets every final gateway's TCP and
        /// device flags false, publishes their Device, TCP and Summary addresses, writes Master TCP
        /// as "00"/"0", and saves each database status row. Called by Stop, and by a SYSTEM write
        /// before ElaborateWriteRequest.
        /// </summary>
        private void PreStop()
        {
            try
            {
                // stop solarCalculator
                if (timerSolarCalculator != null)
                {
                    // Detaching the handler and nulling the field stop further clock ticks; Stop's
                    // later check on timerSolarCalculator then finds null.
                    timerSolarCalculator.Enabled = false;
                    timerSolarCalculator.Elapsed -= new ElapsedEventHandler(TimerSolarCalculator_Elapsed);
                    timerSolarCalculator = null;
                }

                // update status
                DateTime now = DateTime.Now;

                // The BIGOmnia TCP flag is forced to "00"/"0" and the fixed 2222 row is saved as
                // Disconnected, whatever clients are still connected. RefreshOmniaConnectionStatus
                // recomputes this from the client list on the next LOGIN or LOGOUT.
                AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Constants.SETTING_BIGOMNIA, "Connection", "TCP" }), "00", "0", 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Constants.SETTING_BIGOMNIA, "Connection", "TCP" }), "00", "0", Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);

                // update status database
                UpdateGatewayStatusOnDB("22222222-2222-2222-2222-222222222222", false, false);

                // update status final gateway BIT
                for (int i = 0; i < listFinalGatewayConnectionStatus.Count; i++)
                {
                    // TCPConnected is set first, so ConnectionSummary reads Disconnected.
                    // DeviceConnected = false then runs the setter's alarm logic, which for isBig
                    // instances may start the disconnection countdown.
                    listFinalGatewayConnectionStatus[i].TCPConnected = false;
                    listFinalGatewayConnectionStatus[i].DeviceConnected = false;

                    //_{InstanceGUID}/Connection/Device
                    AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[i].InstanceGUID, "Connection", "Device" }), listFinalGatewayConnectionStatus[i].DeviceConnected_TechValue, listFinalGatewayConnectionStatus[i].DeviceConnected_Value, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                    // Device, TCP and Summary are each written to the store and then sent to
                    // clients, using the status object's negated bit strings and integer summary.
                    AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[i].InstanceGUID, "Connection", "TCP" }), listFinalGatewayConnectionStatus[i].TCPConnected_TechValue, listFinalGatewayConnectionStatus[i].TCPConnected_Value, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                    AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[i].InstanceGUID, "Connection", "Summary" }), listFinalGatewayConnectionStatus[i].ConnectionSummary_TechValue, listFinalGatewayConnectionStatus[i].ConnectionSummary_Value, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_INTEGER_BIG, true);

                    SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[i].InstanceGUID, "Connection", "Device" }), listFinalGatewayConnectionStatus[i].DeviceConnected_TechValue, listFinalGatewayConnectionStatus[i].DeviceConnected_Value, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                    SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[i].InstanceGUID, "Connection", "TCP" }), listFinalGatewayConnectionStatus[i].TCPConnected_TechValue, listFinalGatewayConnectionStatus[i].TCPConnected_Value, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                    SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[i].InstanceGUID, "Connection", "Summary" }), listFinalGatewayConnectionStatus[i].ConnectionSummary_TechValue, listFinalGatewayConnectionStatus[i].ConnectionSummary_Value, Constants.DATA_TYPE_INTEGER_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);

                    // update status database
                    UpdateGatewayStatusOnDB(listFinalGatewayConnectionStatus[i].InstanceGUID, false, false);
                }

                // update status master gateway
                AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Constants.SETTING_MASTER, "Connection", "TCP" }), "00", "0", 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                // Master TCP is written last, after all final gateway updates, and the row under
                // the fixed zero GUID is then saved as Disconnected.
                SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Constants.SETTING_MASTER, "Connection", "TCP" }), "00", "0", Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);


                this.bigLogger.Log(1, "PreStop...");

                UpdateGatewayStatusOnDB("00000000-0000-0000-0000-000000000000", false, false);
            }
            catch (Exception ex)
            {
                // log exception
                this.bigLogger.Log(10, GetType().Name, "PreStop", ex.Message);
            }
        }

        /// <summary>
        /// Shuts the master down. PreStop publishes the disconnected status first. Then, under
        /// thisLock, base.Stop stops TCP, the status, client, routing and connected-client lists
        /// are cleared and set to null, each final gateway client is detached and disposed, and the
        /// remaining timers are stopped. After Stop these lists are null, so code that reads them
        /// afterwards must allow for null.
        /// </summary>
        public override void Stop()
        {
            // log
            this.bigLogger.Log(99, InstanceGUID + " Stopping...");


            // Runs before thisLock is taken; PreStop itself takes no lock.
            PreStop();




            // stop works
            lock (thisLock)
            {

                try
                {
                    // stop TCP
                    base.Stop();

                    if (listFinalGatewayConnectionStatus != null && listFinalGatewayConnectionStatus.Count > 0)
                        listFinalGatewayConnectionStatus.Clear();
                    listFinalGatewayConnectionStatus = null;

                    // Same teardown as in ReloadGateways: detach all five handlers, dispose, then
                    // null the slot, so a disposed client raises nothing into the master.
                    if (this.listFinalGatewayClients != null && this.listFinalGatewayClients.Count > 0)
                    {
                        for (int x = 0; x < this.listFinalGatewayClients.Count; x++)
                        {
                            this.bigLogger.Log(99, "Final Gateway: " + listFinalGatewayClients[x].Name + " " + listFinalGatewayClients[x].InstanceGUID.ToString() + " remove it!");


                            // unsubscribe GatewayClient event
                            this.listFinalGatewayClients[x].OnGatewayClientConfirmationMessage -= new GatewayClientConfirmationMessageDelegate(finalgateway_OnGatewayClientConfirmationMessage);
                            this.listFinalGatewayClients[x].OnGatewayClientConnectionStatusChange -= new GatewayClientConnectionStatusChangeDelegate(finalgateway_OnGatewayClientConnectionStatusChange);
                            this.listFinalGatewayClients[x].OnGatewayClientDataMessage -= new GatewayClientDataMessageDelegate(finalgateway_OnGatewayClientDataMessage);
                            this.listFinalGatewayClients[x].OnGatewayClientError -= new GatewayClientErrorDelegate(finalgateway_OnGatewayClientError);
                            this.listFinalGatewayClients[x].OnGatewayClientInfoMessage -= new GatewayClientInfoMessageDelegate(finalgateway_OnGatewayClientInfoMessage);

                            // dispose object
                            this.listFinalGatewayClients[x].Dispose();
                            this.listFinalGatewayClients[x] = null;
                        }
                        this.listFinalGatewayClients.Clear();
                    }
                    this.listFinalGatewayClients = null;
                    // Locking thisLock again here is allowed because .NET monitors are re-entrant
                    // for the thread that already holds them.
                    lock(thisLock)
                    {
                        if (this.listMessagesObjects != null && this.listMessagesObjects.Count > 0)
                        {
                            this.listMessagesObjects.Clear();
                        }
                        this.listMessagesObjects = null;
                    }
                    if (this.listClientConnected != null && this.listClientConnected.Count > 0)
                        this.listClientConnected.Clear();
                    this.listClientConnected = null;

                    // stop solar calculator if aren't already
                    if (timerSolarCalculator != null)
                    {
                        // After a successful PreStop, timerSolarCalculator is null and this step
                        // is skipped.
                        timerSolarCalculator.Stop();
                    }
                    // stop timer maintenance if aren't already
                    if (timerMaintenanceHourMeter != null)
                    {
                        timerMaintenanceHourMeter.Stop();
                    }

                    // log
                    this.bigLogger.Log(99, InstanceGUID + " Cleared all hashtables and lists.");
                }
                catch (Exception ex)
                {
                    // log exception
                    this.bigLogger.Log(10, GetType().Name, "Stop", ex.Message);
                }
            }
        }

        /// <summary>
        /// Reconciles the running final gateway clients with the database without a restart, using
        /// mark and sweep. Every client is marked ToDelete; each active database row unmarks its
        /// client or creates a new one; marked clients are then torn down with their status object,
        /// connection addresses and the BIGLOGICS rows that reference them. A changed listening
        /// port is applied first. Clients receive a configuration broadcast if anything was added,
        /// removed or reconnected with new parameters.
        /// </summary>
        public void Refresh(int TCPPort, bool ReadSettingsFromDatabase, XmlDocument XMLSettings)
        {
            bool reconnectGateway = false;
            try
            {
                // The listening port is compared and changed before the settings flag is checked,
                // so a port change applies even when ReadSettingsFromDatabase is false.
                // XMLSettings is not read by this method.
                if (this.tcpServer.GetServerTCPPort != TCPPort)
                {
                    this.tcpServer.ChangeListenigPort(TCPPort);
                }

                // Cryptography settings are reloaded first; the comparison and the new clients
                // below use useCryptography and cryptoKey.
                if (ReadSettingsFromDatabase)
                {
                    // read cryptography settings
                    base.ReadCryptographySettingsFromDatabase();

                    // 1 read connections and status
                    List<BIGGatewayDB> gateways = new List<BIGGatewayDB>();
                    if (this.usingBIGGatewaysDB)
                        bigQuery.GetGatewaysByMasterID(this.mDBID, this.dbConnectionString, ref gateways);
                    else
                        bigQuery.GetGatewaysByMasterID(this.mDBID, ref gateways);


                    //2 update or delete connections
                    if (gateways != null && gateways.Count > 0)
                    {
                        // update
                        List<int> listToDelete;
                        // Mark phase: every existing client starts flagged, and only an active
                        // database row clears the flag. Clients whose rows are inactive or gone
                        // are removed in the sweep.
                        if (this.listFinalGatewayClients != null)
                        {
                            for (int i = 0; i < this.listFinalGatewayClients.Count; i++)
                            {
                                this.listFinalGatewayClients[i].ToDelete = true;
                            }
                        }
                        else
                        {
                            this.listFinalGatewayClients = new List<BIGGatewayClient>();
                        }

                        for (int i = 0; i < gateways.Count; i++)
                        {
                            // FindIndex runs synchronously inside the loop, so the lambda reads
                            // gateways[i] for the current i.
                            int index = this.listFinalGatewayClients.FindIndex(client => client.InstanceGUID == gateways[i].InstanceGUID);
                            if (index > -1)
                            {
                                // An inactive row leaves its client flagged and sets
                                // reconnectGateway, which later triggers the configuration
                                // broadcast.
                                if (!gateways[i].Active)
                                {
                                    reconnectGateway = true;
                                    this.listFinalGatewayClients[index].ToDelete = true;
                                }
                                else
                                {
                                    this.listFinalGatewayClients[index].ToDelete = false;
                                    // A change of host, port, cryptography flag or key updates the
                                    // client and calls Connect again, and an unchanged but
                                    // disconnected client is only reconnected. Example: for a row
                                    // whose port changed from 5000 to 5001, Port becomes 5001,
                                    // Connect is called and reconnectGateway becomes true.
                                    if (this.listFinalGatewayClients[index].Host != gateways[i].IP || this.listFinalGatewayClients[index].Port != gateways[i].Port ||
                                        this.listFinalGatewayClients[index].UseCryptography != this.useCryptography ||
                                        this.listFinalGatewayClients[index].CryptoKey != this.cryptoKey)
                                    {
                                        this.bigLogger.Log(99, "Final Gateway connection parameters changed.");

                                        reconnectGateway = true;
                                        this.listFinalGatewayClients[index].Host = gateways[i].IP;
                                        this.listFinalGatewayClients[index].Port = gateways[i].Port;
                                        this.listFinalGatewayClients[index].UseCryptography = this.useCryptography;
                                        this.listFinalGatewayClients[index].CryptoKey = this.cryptoKey;
                                        // Connect is called on the same client object after the
                                        // new settings are assigned, so its event subscriptions
                                        // stay in place.
                                        if (this.listFinalGatewayClients[index].Connect())
                                        {
                                            this.bigLogger.Log(99, "Connecting to Final Gateway after refresh (UPDATE): " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);
                                        }
                                        else
                                        {
                                            this.bigLogger.Log(99, "Unable to connect to Final Gateway after refresh (UPDATE): " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);
                                        }
                                    }
                                    else if (this.listFinalGatewayClients[index].ConnectionStatus == false)
                                    {

                                        if (this.listFinalGatewayClients[index].Connect())
                                        {
                                            this.bigLogger.Log(99, "Connecting to Final Gateway after refresh (UPDATE): " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);
                                        }
                                        else
                                        {
                                            this.bigLogger.Log(99, "Unable to connect to Final Gateway after refresh (UPDATE): " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);
                                        }

                                    }
                                }
                            }
                            else
                            {
                                // A database row with no client. If the row is active, a status
                                // object with its three addresses and a new client are created as
                                // in ReloadGateways; if not, it is only logged.
                                if (gateways[i].Active)
                                {
                                    reconnectGateway = true;
                                    this.bigLogger.Log(99, "Defined active Final Gateway: " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);

                                    FinalGatewayConnectionStatus fgcs = new FinalGatewayConnectionStatus(this.dbConnectionString, gateways[i].InstanceGUID, gateways[i].Description, ref this.bigLogger, gateways[i].Kind);
                                    fgcs.isBig = this.isBig;
                                    if (this.readSettingsFromDB)
                                    {
                                        // Here Device and TCP use DeviceKindConnection.Bit and
                                        // Summary uses DeviceKindConnection.Int32, each cast to
                                        // int, instead of the kind ID that ReloadGateways obtains
                                        // from CreateConnectionDeviceKinds.
                                        CreateVariableAddress(ref bigQuery, gateways[i].InstanceGUID, "Connection", "Device", fgcs.AddressName_ConnectionDevice, (int)BIG.Static.Enum.DeviceKindConnection.Bit, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                                        CreateVariableAddress(ref bigQuery, gateways[i].InstanceGUID, "Connection", "TCP", fgcs.AddressName_ConnectionTCP, (int)BIG.Static.Enum.DeviceKindConnection.Bit, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                                        CreateVariableAddress(ref bigQuery, gateways[i].InstanceGUID, "Connection", "Summary", fgcs.AddressName_ConnectionSummary, (int)BIG.Static.Enum.DeviceKindConnection.Int32, Constants.SETUP_PRIMARY_INSTANCEGUID, false, 0, "", true);
                                    }
                                    this.listFinalGatewayConnectionStatus.Add(fgcs);

                                    // start connection
                                    BIGGatewayClient newgateway = new BIGGatewayClient(gateways[i].Description);
                                    newgateway.UseCryptography = this.useCryptography;
                                    newgateway.CryptoKey = this.cryptoKey;
                                    newgateway.Host = gateways[i].IP;
                                    newgateway.Port = gateways[i].Port;
                                    newgateway.InstanceGUID = gateways[i].InstanceGUID;

                                    // subscribe GatewayClient event
                                    newgateway.OnGatewayClientConfirmationMessage += new GatewayClientConfirmationMessageDelegate(finalgateway_OnGatewayClientConfirmationMessage);
                                    newgateway.OnGatewayClientConnectionStatusChange += new GatewayClientConnectionStatusChangeDelegate(finalgateway_OnGatewayClientConnectionStatusChange);
                                    newgateway.OnGatewayClientDataMessage += new GatewayClientDataMessageDelegate(finalgateway_OnGatewayClientDataMessage);
                                    newgateway.OnGatewayClientError += new GatewayClientErrorDelegate(finalgateway_OnGatewayClientError);
                                    newgateway.OnGatewayClientInfoMessage += new GatewayClientInfoMessageDelegate(finalgateway_OnGatewayClientInfoMessage);

                                    // As in ReloadGateways, a client whose Connect fails is not
                                    // added to the list, so the next Refresh tries again with a
                                    // new client.
                                    if (newgateway.Connect())
                                    {
                                        this.listFinalGatewayClients.Add(newgateway);
                                        this.bigLogger.Log(99, "Connecting to Final Gateway after refresh (NEW): " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);
                                    }
                                    else
                                    {
                                        this.bigLogger.Log(99, "Unable to connect to Final Gateway after refresh (NEW): " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);
                                    }
                                }
                                else
                                {
                                    this.bigLogger.Log(99, "Defined NOT active Final Gateway: " + gateways[i].Description + " " + gateways[i].InstanceGUID + " at " + gateways[i].IP + ":" + gateways[i].Port);
                                }
                            }
                        }

                        // delete connection that aren't more defined
                        listToDelete = new List<int>();
                        // Sweep phase: collects the indexes of flagged clients and tears each one
                        // down. List entries are removed only after this loop, so the indexes stay
                        // valid while iterating.
                        for (int i = 0; i < this.listFinalGatewayClients.Count; i++)
                        {
                            if (this.listFinalGatewayClients[i].ToDelete)
                            {
                                listToDelete.Add(i);

                                this.bigLogger.Log(99, "Final Gateway: " + this.listFinalGatewayClients[i].Name + " " + this.listFinalGatewayClients[i].InstanceGUID + "no more defined... remove it!");


                                // unsubscribe GatewayClient event
                                this.listFinalGatewayClients[i].OnGatewayClientConfirmationMessage -= new GatewayClientConfirmationMessageDelegate(finalgateway_OnGatewayClientConfirmationMessage);
                                this.listFinalGatewayClients[i].OnGatewayClientConnectionStatusChange -= new GatewayClientConnectionStatusChangeDelegate(finalgateway_OnGatewayClientConnectionStatusChange);
                                this.listFinalGatewayClients[i].OnGatewayClientDataMessage -= new GatewayClientDataMessageDelegate(finalgateway_OnGatewayClientDataMessage);
                                this.listFinalGatewayClients[i].OnGatewayClientError -= new GatewayClientErrorDelegate(finalgateway_OnGatewayClientError);
                                this.listFinalGatewayClients[i].OnGatewayClientInfoMessage -= new GatewayClientInfoMessageDelegate(finalgateway_OnGatewayClientInfoMessage);

                                // The status object is found by the client's InstanceGUID. The
                                // database cleanup below runs only if one was found.
                                int index = this.listFinalGatewayConnectionStatus.FindIndex(fgStatus => fgStatus.InstanceGUID == this.listFinalGatewayClients[i].InstanceGUID);
                                if (index > -1)
                                {
                                    this.listFinalGatewayConnectionStatus.RemoveAt(index);

                                    // Single quotes are doubled so the GUID can sit inside SQL
                                    // string literals, and a null GUID becomes empty. Three
                                    // statements then run in order: BIGLOGICS rows whose
                                    // conditions use this gateway's Device, TCP or Summary
                                    // address, then those conditions, then the addresses.
                                    // BIGLOGICS goes first because its subquery reads the
                                    // conditions that the second statement deletes.
                                    string finalGatewayGUID = (this.listFinalGatewayClients[i].InstanceGUID ?? "").Replace("'", "''");

                                    // delete boligs that have this addresses as trigger or condition
                                    this.bigQuery.ExecuteNonQueryRequest("DELETE FROM BIGLOGICS WHERE ID IN (SELECT DISTINCT [ID_BIGLogic] FROM [BIGLOGIC_CONDITIONS] WHERE Operand1 IN ('11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/Device'," +
                                        "'11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/TCP', " +
                                        "'11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/Summary') OR Operand2 IN ('11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/Device'," +
                                        "'11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/TCP', " +
                                        "'11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/Summary'))", 30);
                                    this.bigQuery.ExecuteNonQueryRequest("DELETE FROM [BIGLOGIC_CONDITIONS] WHERE Operand1 IN ('11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/Device'," +
                                        "'11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/TCP', " +
                                        "'11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/Summary') OR Operand2 IN ('11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/Device'," +
                                        "'11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/TCP', " +
                                        "'11111111-1111-1111-1111-111111111111_" + finalGatewayGUID + "/Connection/Summary')", 30);
                                    // Removes the three connection addresses stored under the
                                    // literal INSTANCEGUID in the query, matched by their address
                                    // text without the prefix used in the condition operands.
                                    this.bigQuery.ExecuteNonQueryRequest("DELETE FROM ADDRESSES WHERE INSTANCEGUID='11111111-1111-1111-1111-111111111111' AND ADDRESS IN ('" + finalGatewayGUID + "/Connection/Device'," +
                                        "'" + finalGatewayGUID + "/Connection/TCP', " +
                                        "'" + finalGatewayGUID + "/Connection/Summary');", 30);

                                }

                                // dispose object
                                this.listFinalGatewayClients[i].Dispose();
                                // The slot is nulled but stays in the list until the reverse
                                // removal below.
                                this.listFinalGatewayClients[i] = null;
                            }
                        }
                        // Removing from the highest index down keeps the smaller stored indexes
                        // valid. With flagged indexes [1, 3], index 3 goes first and index 1 still
                        // points at the right entry.
                        for (int i = listToDelete.Count - 1; i >= 0; i--)
                        {
                            this.listFinalGatewayClients.RemoveAt(listToDelete[i]);
                        }
                        listToDelete.Clear();
                        listToDelete = null;

                        // reset welberia gateway configuration
                        if (reconnectGateway)
                        {
                            // Broadcasts the configuration built by GetGatewayConfiguration, which
                            // rereads the gateway rows and settings from the database.
                            SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), false,
                                instanceGUID, InfoLevel.System, (int)InfoCodes.INFOCODE_GATEWAY_CONFIGURATION, "Gateway configuration",
                                GetGatewayConfiguration()));
                        }
                    }
                    else
                    {
                        this.bigLogger.Log(99, InstanceGUID + " Unable to load related final gateway: GetGatewaysByMasterID error or return 0 rows!");
                    }
                }
            }
            catch (Exception ex)
            {
                // log exception
                this.bigLogger.Log(10, GetType().Name, "Refresh", ex.Message);
            }
        }

        /// <summary>
        /// Builds the XML text sent with INFOCODE_CONNECTED_CLIENTS_LIST: a &lt;Clients&gt; root
        /// with one &lt;Client&gt; element per connected client. Each element carries InstanceGUID,
        /// User, LoginTimestamp, MachineName, OS, Tag, Host and Port, concatenated as they are. An
        /// empty list gives "&lt;Clients&gt;&lt;/Clients&gt;".
        /// </summary>
        private string GetClientInfoList()
        {
            string infoString = "<Clients>";

            for (int i = 0; i < this.listClientConnected.Count; i++)
            {
                // Host and Port come from getters that return "" and 0 instead of throwing, so a
                // client whose socket is closing does not abort the list.
                infoString += "<Client><InstanceGUID>" + listClientConnected[i].InstanceGUID + "</InstanceGUID><User>" + listClientConnected[i].UserName +
                    "</User><LoginTimestamp>" + BIG.Static.BIG.GetTimeStampWelbeRiaFormat(listClientConnected[i].LoginTimestamp, false) +
                    "</LoginTimestamp><MachineName>" + listClientConnected[i].MachineName + "</MachineName><OS>" + listClientConnected[i].OperatingSystem +
                    "</OS><Tag>" + listClientConnected[i].Tag + "</Tag><Host>" + listClientConnected[i].TCPClientIP + "</Host><Port>" + listClientConnected[i].TCPClientPort + "</Port></Client>";
            }

            infoString += "</Clients>";

            return infoString;
        }

        /// <summary>
        /// Builds the &lt;Gateways&gt; XML sent with INFOCODE_GATEWAY_CONFIGURATION. It has one
        /// &lt;Gateway&gt; element per row linked to this master, carrying DBID, numeric Kind,
        /// InstanceGUID, Host, Port, Description, PCName and Active. A &lt;Settings&gt; element
        /// follows inside the same root only if this master has settings rows. Both queries run on
        /// every call, so the text reflects the database at that moment.
        /// </summary>
        private string GetGatewayConfiguration()
        {
            string configuration = "<Gateways>";

            List<BIGGatewayDB> gateways = new List<BIGGatewayDB>();
            if (this.usingBIGGatewaysDB)
                bigQuery.GetGatewaysByMasterID(this.mDBID, this.dbConnectionString, ref gateways);
            else
                bigQuery.GetGatewaysByMasterID(this.mDBID, ref gateways);

            if (gateways != null && gateways.Count > 0)
            {
                for (int i = 0; i < gateways.Count; i++)
                {
                    // Kind is written as its integer value and Active through bool.ToString, so it
                    // reads "True" or "False".
                    configuration += "<Gateway><DBID>" + gateways[i].ID.ToString() + "</DBID><Kind>" + ((int)gateways[i].Kind).ToString() +
                        "</Kind><InstanceGUID>" + gateways[i].InstanceGUID + "</InstanceGUID><Host>" + gateways[i].IP +
                        "</Host><Port>" + gateways[i].Port.ToString() + "</Port><Description>" + gateways[i].Description +
                        "</Description><PCName>" + gateways[i].PcName + "</PCName><Active>" + gateways[i].Active.ToString() + "</Active></Gateway>";
                }
            }


            // Settings are fetched with this master's mDBID, so only the master's own settings
            // appear, not those of each final gateway.
            List<BIGGatewaySettingDB> gatewaySettings = new List<BIGGatewaySettingDB>();
            if (this.usingBIGGatewaysDB)
                bigQuery.GetGatewaySettingsByGatewayID(this.mDBID, this.dbConnectionString, ref gatewaySettings);
            else
                bigQuery.GetGatewaySettingsByGatewayID(this.mDBID, ref gatewaySettings);


            if (gatewaySettings != null && gatewaySettings.Count > 0)
            {
                configuration += "<Settings>";
                for (int i = 0; i < gatewaySettings.Count; i++)
                {
                    configuration += "<Setting><DBID>" + gatewaySettings[i].ID.ToString() + "</DBID>" +
                        "<Name>" + gatewaySettings[i].Name + "</Name>" +
                        "<Value>" + gatewaySettings[i].Value + "</Value></Setting>";
                }
                configuration += "</Settings>";
            }

            configuration += "</Gateways>";

            return configuration;
        }

        /// <summary>
        /// Called when a client socket, identified by host and port, goes away. Under a lock on
        /// listClientConnected it finds the entry and calls EndPeriodicalRead on every connected
        /// final gateway, passing the client's InstanceGUID as source client with an empty address
        /// list. It then removes the entry and, after the lock, broadcasts the new clients list.
        /// Every exception is swallowed without a log.
        /// </summary>
        protected override void RemoveClientTCPFromList(string TCPHost, int TCPPort)
        {
            long finalMessageID = 0;
            try
            {
                int index = -1;
                lock (listClientConnected)
                {
                    index = this.listClientConnected.FindIndex(client => client.TCPClientIP == TCPHost && client.TCPClientPort == TCPPort);
                    if (index > -1)
                    {
                        try
                        {
                            if (this.listClientConnected[index].TCPClientIP == TCPHost && this.listClientConnected[index].TCPClientPort == TCPPort)
                            {
                                if (this.listFinalGatewayClients != null && this.listFinalGatewayClients.Count > 0)
                                {
                                    for (int i = 0; i < this.listFinalGatewayClients.Count; i++)
                                    {
                                        if (this.listFinalGatewayClients[i].ConnectionStatus)
                                        {
                                            // finalMessageID receives an ID by reference, but no
                                            // MessageObject is stored for these calls.
                                            this.listFinalGatewayClients[i].EndPeriodicalRead(ref finalMessageID, this.listFinalGatewayClients[i].InstanceGUID, "", this.listClientConnected[index].InstanceGUID, "");
                                        }
                                    }
                                }
                                this.listClientConnected.RemoveAt(index);
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                            // On ObjectDisposedException the same end-read calls and removal are
                            // repeated, so a disposed socket still leads to the entry being
                            // removed.
                            if (this.listFinalGatewayClients != null && this.listFinalGatewayClients.Count > 0)
                            {
                                for (int i = 0; i < this.listFinalGatewayClients.Count; i++)
                                {
                                    if (this.listFinalGatewayClients[i].ConnectionStatus)
                                    {
                                        this.listFinalGatewayClients[i].EndPeriodicalRead(ref finalMessageID, this.listFinalGatewayClients[i].InstanceGUID, "", this.listClientConnected[index].InstanceGUID, "");
                                    }
                                }
                            }
                            this.listClientConnected.RemoveAt(index);
                        }
                    }
                }
                // The broadcast runs after the lock is released, and only if an entry was found.
                if (index > -1)
                {
                    SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), true,
                                    instanceGUID, InfoLevel.System, (int)InfoCodes.INFOCODE_CONNECTED_CLIENTS_LIST, "Connected clients list",
                                    GetClientInfoList()));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Derives the BIGOmnia TCP flag from whether any connected client carries the IDEA or WCS
        /// service tag. The flag is published with its "0"-prefixed technical value to the store
        /// and all clients, and the same presence is written as both TCP and device state for the
        /// fixed 2222 gateway row. Called after each LOGIN and LOGOUT.
        /// </summary>
        private void RefreshOmniaConnectionStatus()
        {
            int index = this.listClientConnected.FindIndex(client => client.Tag == Constants.IDEA_CLIENT_TAG || client.Tag == BIG.Static.Constants.WCS_SERVICE_TAG);
            // Unlike the final gateway strings, this bit is not negated: GetBitFromBoolean
            // receives whether a tagged client exists, and "0" is prepended for the two-character
            // technical value.
            string statusOmniaBit = BIG.Static.Conversion.GetBitFromBoolean(index >= 0).ToString();

            AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Constants.SETTING_BIGOMNIA, "Connection", "TCP" }), "0" + statusOmniaBit, statusOmniaBit, 0, DateTime.Now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
            SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Constants.SETTING_BIGOMNIA, "Connection", "TCP" }), "0" + statusOmniaBit, statusOmniaBit, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);

            UpdateGatewayStatusOnDB("22222222-2222-2222-2222-222222222222", index >= 0, index >= 0);

        }

        /// <summary>
        /// Sends an acknowledgement with the given response, error code, message and parameters,
        /// using the LZMA-compressed XML metadata format, only when the socket exists and reports
        /// connected. Otherwise nothing is sent and nothing is logged. Send failures are logged,
        /// not thrown.
        /// </summary>
        private void SendAckNack(BIGTCPClient TCPClient, long messageID, string AckNAck, string ErrorCode, string ErrorMessage, string Parameters)
        {
            try
            {
                if (TCPClient != null && TCPClient.TCPClientConnected)
                {
                    TCPClient.SendData(MakeMessage.MakeAcknowledgeMessage(messageID, AckNAck, ErrorCode, ErrorMessage, Parameters), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                }
            }
            catch (Exception ex)
            {
                // log exception
                this.bigLogger.Log(10, GetType().Name, "SendAckNack", ex.Message);
            }
        }

        // elaborate generic message
        protected override void ElaborateNewMessage()
        {
            // Worker loop for queued client messages. Each iteration takes the oldest message,
            // parses it into messageFromMaster, reads the message ID and the first Operation
            // element's Kind, and dispatches on it. REFRESH, LOGIN and LOGOUT are handled here.
            // Listed targeted operations are handled by the master itself, through the MQTT or
            // access control shortcuts, as status reads, or by forwarding to the final gateway
            // named by InstanceGUID. Any other kind is NACKed, and each iteration ends with a 10
            // ms sleep.
            string splitAddress = "";
            // index is shared across branches and iterations, so each branch sets it before use.
            // In REFRESH it keeps an older value when no destination is given, but the check below
            // tests destinationClientGUID first.
            int index = -1;

            while (this.elaborateThread.IsAlive == true)
            {
                try
                {
                    TClientMessage message = null;

                    // read message from queue
                    message = this.GetOldestMessage();
                    // Null or whitespace-only messages are skipped without any reply.
                    if (message != null && message.MessageText.Trim().Length > 0)
                    {
                        try
                        {
                            // check client request
                            if (messageFromMaster == null)
                                messageFromMaster = new XmlDocument();
                            // messageFromMaster is a field that is recreated when null and set
                            // back to null in finally, so each message is parsed into a fresh
                            // document. Malformed XML, a missing or non-numeric ID attribute, or
                            // an undecodable payload throws into the inner catch below.
                            messageFromMaster.Load(new System.IO.StringReader(message.MessageText));
                            // int.Parse of the root element's ID attribute. This value is echoed
                            // in ACK and NACK replies and, for forwarded operations, stored as the
                            // master message ID.
                            int messageId = int.Parse(this.messageFromMaster.DocumentElement.GetAttribute(Constants.ID_SETTING));
                            XmlNodeList operationNodeList = this.messageFromMaster.GetElementsByTagName(Constants.OPERATION_ELEMENT);
                            // Without an Operation element nothing is answered; the message is
                            // only logged.
                            if (operationNodeList.Count == 0)
                            {
                                this.bigLogger.Log(10, "ElaborateNewMessage - MessageFromMaster.GetElementsByTagName(Constants.OPERATION_ELEMENT): return 0 elements!!!");
                                this.bigLogger.Log(99, "Message received: " + message.MessageText);
                            }
                            else
                            {
                                // Only the first Operation element's Kind attribute is used; a
                                // missing attribute throws into the inner catch.
                                string kind = operationNodeList[0].Attributes[Constants.KIND_ATTRIBUTE].Value;

                                if (kind == Constants.REFRESH_OPERATION)
                                {
                                    // REFRESH carries a value published by a client: instance
                                    // GUID, address, an optional GatewayDataFormat (string by
                                    // default), value, optional timestamp, priority, source and
                                    // destination client GUIDs. For a missing required element,
                                    // XmlNodeList's [0] returns null and the following InnerXml
                                    // access throws into the inner catch.
                                    string clientGUID = this.messageFromMaster.GetElementsByTagName(Constants.INSTANCEGUID_ELEMENT)[0].InnerXml;
                                    XmlNodeList addressNode = this.messageFromMaster.GetElementsByTagName(Constants.ADDRESS_ELEMENT);
                                    string address = addressNode[0].InnerXml;
                                    XmlNodeList dataFormatNode = this.messageFromMaster.GetElementsByTagName("GatewayDataFormat");
                                    string hiLevelDataFormat;
                                    if (dataFormatNode[0] != null)
                                        hiLevelDataFormat = dataFormatNode[0].InnerXml;
                                    else
                                        hiLevelDataFormat = Constants.DATA_TYPE_STRING_BIG;

                                    string value;
                                    XmlNodeList valueNode = this.messageFromMaster.GetElementsByTagName(Constants.VALUE_ELEMENT);
                                    // XML-format values keep their markup through InnerXml. Other
                                    // formats use InnerText, which decodes entities, so "&lt;"
                                    // arrives as "<".
                                    if (hiLevelDataFormat.ToUpper() == Constants.DATA_FORMAT_XML)
                                        value = valueNode[0].InnerXml;
                                    else
                                        value = valueNode[0].InnerText;



                                    // time stamp
                                    XmlNodeList timeStampNode = this.messageFromMaster.GetElementsByTagName(Constants.TIMESTAMP_ELEMENT);
                                    DateTime timestamp;
                                    // Without a timestamp element the processing time is used.
                                    if (timeStampNode[0] != null)
                                        timestamp = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(timeStampNode[0].InnerXml);
                                    else
                                        timestamp = DateTime.Now;


                                    // priority
                                    XmlNodeList priorityNode = this.messageFromMaster.GetElementsByTagName(Constants.PRIORITY_ELEMENT);
                                    Priority priority;
                                    // Priority is the integer in the Priority element cast to the
                                    // enum; if the element is absent, FastPoll is used.
                                    if (priorityNode[0] != null)
                                        priority = (Priority)Convert.ToInt32(priorityNode[0].InnerXml);
                                    else
                                        priority = Priority.FastPoll;

                                    XmlNodeList sourceClientGUIDNode = this.messageFromMaster.GetElementsByTagName(Constants.SOURCECLIENTGUID_ELEMENT);
                                    string sourceClientGUID;
                                    if (sourceClientGUIDNode[0] != null)
                                        sourceClientGUID = sourceClientGUIDNode[0].InnerXml;
                                    else
                                        sourceClientGUID = "";

                                    XmlNodeList destinationClientGUIDNode = this.messageFromMaster.GetElementsByTagName(Constants.DESTINATIONCLIENTGUID_ELEMENT);
                                    string destinationClientGUID;
                                    if (destinationClientGUIDNode[0] != null)
                                        destinationClientGUID = destinationClientGUIDNode[0].InnerXml;
                                    else
                                        destinationClientGUID = "";

                                    // Addresses starting with SETTING_RESERVED act as control
                                    // channels. They are not scaled, stored or saved as last
                                    // value; they are only relayed under the filter below and
                                    // checked against the IPC switch.
                                    if (!address.StartsWith(Constants.SETTING_RESERVED))
                                    {
                                        int index2 = -1;


                                        // factor and offset
                                        index2 = this.listAddresses.FindIndex(addressVirtual => addressVirtual.Address == address);
                                        double vreal;
                                        // Scaling applies only if the address is in listAddresses
                                        // and the value parses as a number under
                                        // welbeRiaCultureInfo. The result is value × Factor +
                                        // Offset, rounded to five decimals. Example: "2.5" with
                                        // factor 10 and offset 1 becomes 26 and is written back as
                                        // "26". Non-numeric values pass unchanged.
                                        if (index2 > -1 && double.TryParse(value, NumberStyles.Any, welbeRiaCultureInfo, out vreal))
                                        {
                                            vreal = Math.Round(Convert.ToDouble(vreal * this.listAddresses[index2].Factor + this.listAddresses[index2].Offset), 5);
                                            value = vreal.ToString(welbeRiaCultureInfo);
                                        }

                                        // The scaled value is used as both technical and plain
                                        // value and stored as WriteFromDevice with the message's
                                        // priority and format. It is then saved as the last value
                                        // with the timestamp's ToString text.
                                        AddAddressValueUpdate(clientGUID, address, value, value, 0, timestamp, (int)UpdateCase.WriteFromDevice, (int)priority, hiLevelDataFormat, true);
                                        bigQuery.UpdateLastAddressValue(clientGUID, address, value, value, timestamp.ToString(), "it");
                                        ForwardAddressesCheckToSend(clientGUID, address, value, sourceClientGUID);
                                    }
                                    // 
                                    if (destinationClientGUID.Length > 0)
                                    {
                                        // A destination is used only if that client is currently
                                        // connected; an unknown destination falls back to the
                                        // broadcast branch.
                                        index = this.listClientConnected.FindIndex(client => client.InstanceGUID == destinationClientGUID);
                                    }

                                    if (destinationClientGUID.Length == 0 || index < 0)
                                    {
                                        int newMessageID;
                                        for (int i = 0; i < this.listClientConnected.Count; i++)
                                        {
                                            // Broadcast filter: IDEA and WCS clients receive every
                                            // address, and for a normal address every client
                                            // receives it. For a reserved address, the client
                                            // whose InstanceGUID equals sourceClientGUID is
                                            // skipped, so the sender does not get its own control
                                            // message back.
                                            if (listClientConnected[i].Tag == BIG.Static.Constants.WCS_SERVICE_TAG || listClientConnected[i].Tag == Constants.IDEA_CLIENT_TAG || !address.StartsWith(Constants.SETTING_RESERVED) || (address.StartsWith(Constants.SETTING_RESERVED) && listClientConnected[i].InstanceGUID != sourceClientGUID))
                                            {
                                                // The BIGOmnia hello address is never relayed to
                                                // clients; it only feeds the hello bookkeeping in
                                                // the switch.
                                                if (address != Constants.IPC_RESERVED_HELLO_BIGOMNIA)
                                                {
                                                    // raise event
                                                    newMessageID = GetNewMessageID();
                                                    // Each relayed copy gets a new message ID instead of
                                                    // the sender's ID.
                                                    this.listClientConnected[i].ClientManager.SendData(MakeMessage.MakeDataMessage(newMessageID, Constants.MESSAGEID_DATA, clientGUID, address, value, value, hiLevelDataFormat, priority, UpdateCase.WriteFromDevice, sourceClientGUID), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                }
                                            }
                                        }

                                        // internal service comunication
                                        switch (address)
                                        {
                                            // Reserved addresses trigger reloads whatever their
                                            // value: clock settings, maintenance data and timer,
                                            // forward addresses, or a full gateway reconnection.
                                            // These run only on the broadcast path, not when a
                                            // connected destination was named.
                                            case Constants.IPC_RESERVED_ASTRONOMICAL_CLOCK_CHANGE:
                                                ReloadAstronomicalClockParam();
                                                break;
                                            case Constants.IPC_RESERVED_MAINTENANCE_REFRESH:
                                                LoadMaintenanceDataAndTimer();
                                                break;
                                            case Constants.IPC_RESERVED_ADDRESSES_FORWARD_REFRESH:
                                                LoadForwardAddresses();
                                                break;
                                            case Constants.IPC_RESERVED_GATEWAYS_REFRESH:
                                                ReloadGateways();
                                                break;
                                            case Constants.IPC_RESERVED_HELLO_BIGOMNIA:
                                                // The BIGOmnia hello counts only with the value "0".
                                                // If more than one attempt had been counted, its
                                                // return is logged as a reconnection in the gateway
                                                // log, and then the counter resets to 0.
                                                if (value == "0")
                                                {

                                                    if (this.BIGOmniaHelloAttempt > 1)
                                                    {
                                                        string message2 = "";
                                                        if (!BIG.Static.BIG.InsertIntoLogGateways(this.bigQuery.ConnectionString, "22222222-2222-2222-2222-222222222222", "srvBIGOmnia", LogGatewaySuccessFailed.Success, LogGatewayEventKind.GatewayConnectedToDatabase,
                                                            GatewayStatus.DeviceConnected, ref message2))
                                                        {
                                                            this.bigLogger.Log(10, "InsertIntoLogGateways - " + message2);
                                                        }
                                                    }
                                                    this.BIGOmniaHelloAttempt = 0;
                                                    this.bigLogger.Log(99, "CheckAliveBIGServices received hello from  BIGOmnia");
                                                }
                                                break;
                                        }

                                    }
                                    else
                                    {
                                        if (index > -1)
                                        {
                                            this.listClientConnected[index].ClientManager.SendData(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, clientGUID, address, value, value, hiLevelDataFormat, priority, UpdateCase.WriteFromDevice, sourceClientGUID), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                        }
                                    }

                                    // Once processing reaches here, REFRESH is acknowledged with
                                    // the request's ID, whatever the routing outcome.
                                    SendAckNack(message.TCPClient, messageId, Constants.ACK_RESPONSE, "", "", "");
                                }
                                else if (kind == Constants.LOGIN_OPERATION)
                                {
                                    // LOGIN reads InstanceGUID, User, MachineName, OS and Tag. If
                                    // any of them is missing, the exception is logged, all five
                                    // become empty strings, and the login continues with those
                                    // values.
                                    string operatingSystem;
                                    string userName;
                                    string machineName;
                                    string tag;
                                    string clientInstanceGUID;
                                    try
                                    {
                                        XmlNodeList instanceguidNode = this.messageFromMaster.GetElementsByTagName("InstanceGUID");
                                        clientInstanceGUID = instanceguidNode[0].InnerXml;

                                        userName = this.messageFromMaster.GetElementsByTagName("User")[0].InnerXml;
                                        machineName = this.messageFromMaster.GetElementsByTagName("MachineName")[0].InnerXml;
                                        operatingSystem = this.messageFromMaster.GetElementsByTagName("OS")[0].InnerXml;
                                        tag = this.messageFromMaster.GetElementsByTagName("Tag")[0].InnerXml;
                                    }
                                    catch (Exception ex)
                                    {
                                        this.bigLogger.Log(99, "--------------- Required client operation: LOGIN EXCEPTION ----------------");
                                        this.bigLogger.Log(99, ex.Message);
                                        this.bigLogger.Log(99, "---------------------------------------------------------------------------");
                                        clientInstanceGUID = "";
                                        userName = "";
                                        machineName = "";
                                        operatingSystem = "";
                                        tag = "";
                                    }

                                    // add or update client in connected client list
                                    lock (listClientConnected)
                                    {
                                        // Adds or updates by InstanceGUID under a lock on
                                        // listClientConnected. A known GUID has its details,
                                        // timestamp and socket replaced; an unknown one is added
                                        // as a new entry.
                                        index = this.listClientConnected.FindIndex(client => client.InstanceGUID == clientInstanceGUID);
                                        if (index > -1)
                                        {
                                            this.listClientConnected[index].OperatingSystem = operatingSystem;
                                            this.listClientConnected[index].UserName = userName;
                                            this.listClientConnected[index].MachineName = machineName;
                                            this.listClientConnected[index].Tag = tag;
                                            this.listClientConnected[index].InstanceGUID = clientInstanceGUID;
                                            this.listClientConnected[index].LoginTimestamp = DateTime.Now;
                                            this.listClientConnected[index].ClientManager = message.TCPClient;
                                        }
                                        else
                                        {
                                            this.listClientConnected.Add(new GatewayClientDetails(clientInstanceGUID, userName,
                                                operatingSystem, machineName, tag, message.TCPClient));
                                        }
                                    }

                                    // send connection confirm
                                    message.TCPClient.SendData(MakeMessage.MakeInfoMessage(
                                        GetNewMessageID(), true, Constants.SETUP_PRIMARY_INSTANCEGUID, InfoLevel.System, (int)InfoCodes.INFOCODE_DEVICE_CONNECTED, "Connected to Variables Final Gateway.", ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);

                                    // After the connection confirm, every client receives the new
                                    // list. The logging-in client then gets the Master TCP value
                                    // "00"/"0" and the Device, TCP and Summary values of every
                                    // final gateway, so it starts from the current status without
                                    // waiting for changes.
                                    string clientsList = GetClientInfoList();
                                    SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), true,
                                        instanceGUID, InfoLevel.System, (int)InfoCodes.INFOCODE_CONNECTED_CLIENTS_LIST, "Connected clients list",
                                        clientsList));

                                    // send master status
                                    message.TCPClient.SendData(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Constants.SETTING_MASTER, "Connection", "TCP" }), "00", "0", Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);

                                    // send final gateway connection status
                                    for (int i = 0; i < listFinalGatewayConnectionStatus.Count; i++)
                                    {
                                        // Sent directly on the logging-in socket rather than
                                        // broadcast, using the status objects' current strings.
                                        message.TCPClient.SendData(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[i].InstanceGUID, "Connection", "Device" }), listFinalGatewayConnectionStatus[i].DeviceConnected_TechValue, listFinalGatewayConnectionStatus[i].DeviceConnected_Value, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                        message.TCPClient.SendData(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[i].InstanceGUID, "Connection", "TCP" }), listFinalGatewayConnectionStatus[i].TCPConnected_TechValue, listFinalGatewayConnectionStatus[i].TCPConnected_Value, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                        message.TCPClient.SendData(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[i].InstanceGUID, "Connection", "Summary" }), listFinalGatewayConnectionStatus[i].ConnectionSummary_TechValue, listFinalGatewayConnectionStatus[i].ConnectionSummary_Value, Constants.DATA_TYPE_INTEGER_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);

                                    }

                                    // send wtsservice and idea status instance guid (device connected or TCP)  
                                    RefreshOmniaConnectionStatus();
                                }
                                else if (kind == Constants.LOGOUT_OPERATION)
                                {
                                    // remove client from list
                                    XmlNodeList instanceguidNode = this.messageFromMaster.GetElementsByTagName(Constants.INSTANCEGUID_ELEMENT);
                                    // LOGOUT removes the entry with this InstanceGUID; the socket
                                    // itself is not closed here.
                                    string clientInstanceGUID = instanceguidNode[0].InnerXml;
                                    // remove client from connected client list
                                    if (this.listClientConnected != null && this.listClientConnected.Count > 0)
                                    {
                                        lock (listClientConnected)
                                        {
                                            index = this.listClientConnected.FindIndex(client => client.InstanceGUID == clientInstanceGUID);
                                            if (index > -1 && index < this.listClientConnected.Count)
                                            {
                                                // After removal, the BIGOmnia status is refreshed
                                                // and the new list is sent directly to each
                                                // remaining client. RefreshOmniaConnectionStatus
                                                // runs once more after the lock, whether or not an
                                                // entry was removed.
                                                this.listClientConnected.RemoveAt(index);

                                                // send omnia/wts status update
                                                RefreshOmniaConnectionStatus();

                                                // send client list update
                                                string clientsList = GetClientInfoList();
                                                for (int i = 0; i < this.listClientConnected.Count; i++)
                                                {
                                                    if (this.listClientConnected[i].InstanceGUID != clientInstanceGUID)
                                                    {
                                                        // send message
                                                        listClientConnected[i].ClientManager.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), true,
                                                            instanceGUID, InfoLevel.System, (int)InfoCodes.INFOCODE_CONNECTED_CLIENTS_LIST, "Connected clients list",
                                                            clientsList), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // send omnia/wts status update
                                    RefreshOmniaConnectionStatus();
                                }
                                else if (kind == Constants.READ_OPERATION || kind == Constants.STARTPERIODICALREAD_OPERATION ||
                                    kind == Constants.ENDPERIODICALREAD_OPERATION || kind == Constants.SETADDRESSLOG_OPERATION ||
                                    kind == Constants.RESETADDRESSLOG_OPERATION || kind == Constants.SETADDRESSREADINTERVAL_OPERATION ||
                                    kind == Constants.RESETADDRESSREADINTERVAL_OPERATION || kind == Constants.WRITE_OPERATION ||
                                    kind == Constants.WRITESETUP_OPERATION || kind == Constants.RELOADSETTINGS_OPERATION ||
                                    kind == Constants.RELOADCONFIG_OPERATION || kind == Constants.DELETEALLADDRESSES_OPERATION ||
                                    kind == Constants.READLOGSETTINGSREFRESH_OPERATION || kind == Constants.ADDRESSESREADLOGREFRESH_OPERATION ||
                                    kind == Constants.GETINFO_OPERATION || kind == Constants.PINGDEVICES_OPERATION)
                                {
                                    // Targeted operations are routed by the InstanceGUID element.
                                    // The master's own GUID, the fixed zero GUID and a blank value
                                    // are handled by the master itself. Next come the MQTT and
                                    // access control GUIDs. Everything else falls through to
                                    // status reads on the setup instance, the 2222 instance, or
                                    // forwarding to a final gateway.
                                    XmlNodeList instanceGUIDNode = this.messageFromMaster.GetElementsByTagName(Constants.INSTANCEGUID_ELEMENT);
                                    string operationInstanceGUID = instanceGUIDNode[0].InnerXml;

                                    if (operationInstanceGUID == this.instanceGUID ||
                                        operationInstanceGUID == "00000000-0000-0000-0000-000000000000" || operationInstanceGUID.Trim().Length == 0)
                                    {
                                        // check command and distribute to gateway client
                                        if (kind == Constants.GETINFO_OPERATION)
                                        {
                                            // GETINFO's Value element holds the info code. Each
                                            // known code is answered on the requesting socket, and
                                            // an unknown code gets a Warning-level info reply
                                            // instead of a NACK.
                                            int infoCode = Convert.ToInt32(this.messageFromMaster.GetElementsByTagName(Constants.VALUE_ELEMENT)[0].InnerXml);
                                            switch (infoCode)
                                            {
                                                case (int)InfoCodes.INFOCODE_HELLO:

                                                    message.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false,
                                                        operationInstanceGUID, InfoLevel.System, infoCode, "Hello!",
                                                        ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                    break;
                                                // INFOCODE_PC_NAME answers with
                                                // Environment.MachineName as the description text.
                                                case (int)InfoCodes.INFOCODE_PC_NAME:

                                                    message.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false,
                                                        operationInstanceGUID, InfoLevel.System, infoCode, System.Environment.MachineName,
                                                        ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                    break;
                                                case (int)InfoCodes.INFOCODE_ID:

                                                    // INFOCODE_ID answers with mDBID, the database ID
                                                    // used to load this master's gateways and settings.
                                                    message.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false,
                                                        operationInstanceGUID, InfoLevel.System, infoCode, this.mDBID.ToString(),
                                                        ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                    break;
                                                case (int)InfoCodes.INFOCODE_GATEWAY_CONFIGURATION:

                                                    // The configuration is rebuilt from the database for
                                                    // each request.
                                                    message.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false,
                                                        operationInstanceGUID, InfoLevel.System, infoCode, "Gateway configuration",
                                                        GetGatewayConfiguration()), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                    break;
                                                case (int)InfoCodes.INFOCODE_CONNECTED_CLIENTS_LIST:
                                                    string clientsList = GetClientInfoList();
                                                    this.bigLogger.Log(99, "______________ ElaborateMessages OPERATION_GETINFO - INFOCODE_CONNECTED_CLIENTS: " + clientsList);
                                                    message.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), true,
                                                        operationInstanceGUID, InfoLevel.System, (int)InfoCodes.INFOCODE_CONNECTED_CLIENTS_LIST, "Connected clients list",
                                                        clientsList), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                    break;
                                                case (int)InfoCodes.INFOCODE_CLIENT_LISTED_CONNECTIONS:

                                                    // Sends one info message per final gateway client:
                                                    // connected ones report
                                                    // INFOCODE_TCP_FINALGATEWAY_CONNECTED and the others
                                                    // INFOCODE_DEVICE_DISCONNECTED, each with host and
                                                    // port. Gateways whose Connect failed at load are
                                                    // not in the list and are not reported. No clients
                                                    // means no reply at all.
                                                    if (this.listFinalGatewayClients != null && this.listFinalGatewayClients.Count > 0)
                                                    {
                                                        for (int i = 0; i < this.listFinalGatewayClients.Count; i++)
                                                        {
                                                            if (this.listFinalGatewayClients[i].ConnectionStatus)
                                                                message.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false,
                                                                    listFinalGatewayClients[i].InstanceGUID, InfoLevel.System, (int)InfoCodes.INFOCODE_TCP_FINALGATEWAY_CONNECTED,
                                                                    "Connected to Final Gateway at " + listFinalGatewayClients[i].Host + ":" + listFinalGatewayClients[i].Port,
                                                                    ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                            else
                                                                message.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false,
                                                                    listFinalGatewayClients[i].InstanceGUID, InfoLevel.System, (int)InfoCodes.INFOCODE_DEVICE_DISCONNECTED,
                                                                    "Not connected to Final Gateway at " + listFinalGatewayClients[i].Host + ":" + listFinalGatewayClients[i].Port,
                                                                    ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                        }
                                                    }
                                                    break;
                                                default:
                                                    message.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false,
                                                     operationInstanceGUID, InfoLevel.Warning, infoCode, "Required InfoCode not recognized!",
                                                     ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                    break;
                                            }
                                        }
                                        else if (kind == Constants.STARTPERIODICALREAD_OPERATION || kind == Constants.ENDPERIODICALREAD_OPERATION)
                                        {
                                            // Periodic read requests addressed to the master are
                                            // split per final gateway. The Addresses element is
                                            // split on RELATED_ADDRESS_SEPARATOR with empty
                                            // entries dropped, and AddressSplit separates each
                                            // entry into a gateway GUID and a local address,
                                            // grouped in InstanceGUIDAddress objects. Example: two
                                            // entries for gateway A and one for gateway B give two
                                            // groups, A with two addresses and B with one.
                                            long idMessage = -1;
                                            char[] charSeparators = new char[] { Constants.RELATED_ADDRESS_SEPARATOR };
                                            string addresses = this.messageFromMaster.GetElementsByTagName(Constants.ADDRESSES_ELEMENT)[0].InnerXml;
                                            string sourceClientGUID = this.messageFromMaster.GetElementsByTagName(Constants.SOURCECLIENTGUID_ELEMENT)[0].InnerXml;
                                            string sourceWEBClientGUID = this.messageFromMaster.GetElementsByTagName(Constants.SOURCEWEBCLIENTGUID_ELEMENT)[0].InnerXml;
                                            List<InstanceGUIDAddress> instanceGUIDs = new List<InstanceGUIDAddress>();
                                            // store addresses requested, if there's any

                                            if (addresses.Length > 0)
                                            {
                                                string[] addrs = addresses.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);

                                                // prepare a structure to send addresses directly to each interested final gateway
                                                for (int i = 0; i <= addrs.GetUpperBound(0); i++)
                                                {
                                                    string guid = "";
                                                    BIG.Static.BIG.AddressSplit(addrs[i], ref splitAddress, ref guid);

                                                    index = instanceGUIDs.FindIndex(instanceGUIDaddress => instanceGUIDaddress.InstanceGUID == guid);
                                                    if (index < 0)
                                                    {
                                                        InstanceGUIDAddress instanceGUIDaddress = new InstanceGUIDAddress(guid);
                                                        instanceGUIDaddress.AddAddress(splitAddress);
                                                        instanceGUIDs.Add(instanceGUIDaddress);
                                                    }
                                                    else
                                                    {
                                                        instanceGUIDs[index].AddAddress(splitAddress);
                                                    }
                                                }
                                            }

                                            // With at least one group, each group gets
                                            // StartPeriodicalRead on its client and its own ACK or
                                            // NACK, so one request can produce several replies
                                            // with the same message ID. With no groups, the read
                                            // starts on every connected client with an empty
                                            // address list and a single ACK, or a NACK if there
                                            // are no clients.
                                            if (kind == Constants.STARTPERIODICALREAD_OPERATION)
                                            {
                                                // ReadInterval is required to start a read; if it is
                                                // missing, the exception reaches the inner catch
                                                // before any client is called.
                                                int readInterval = Convert.ToInt32(this.messageFromMaster.GetElementsByTagName("ReadInterval")[0].InnerXml);

                                                // check operation
                                                if (instanceGUIDs.Count > 0 && this.listFinalGatewayClients != null && this.listFinalGatewayClients.Count > 0)
                                                {
                                                    // write to interested final gateway
                                                    for (int i = 0; i < instanceGUIDs.Count; i++)
                                                    {
                                                        index = listFinalGatewayClients.FindIndex(client => client.InstanceGUID == instanceGUIDs[i].InstanceGUID);
                                                        if (index > -1)
                                                        {
                                                            if (this.listFinalGatewayClients[index].ConnectionStatus)
                                                            {
                                                                this.listFinalGatewayClients[index].StartPeriodicalRead(ref idMessage, instanceGUIDs[i].InstanceGUID, instanceGUIDs[i].Addresses, readInterval, sourceClientGUID, sourceWEBClientGUID);


                                                                // send ACK
                                                                SendAckNack(
                                                                            message.TCPClient, // client to send ack
                                                                            messageId,
                                                                            Constants.ACK_RESPONSE, "", "", "");
                                                            }
                                                            else
                                                                SendAckNack(
                                                                    message.TCPClient, // client to send ack
                                                                    messageId,
                                                                    Constants.NACK_RESPONSE, ((int)InfoCodes.INFOCODE_DEVICE_DISCONNECTED).ToString(), "Final gateway disconnected.", "");
                                                        }
                                                        else
                                                            SendAckNack(
                                                                message.TCPClient, // client to send ack
                                                                messageId,
                                                                Constants.NACK_RESPONSE, ((int)InfoCodes.INFOCODE_CANT_FIND_DEVICE).ToString(), "Final gateway not found.", "");
                                                    }
                                                }
                                                else
                                                {
                                                    if (this.listFinalGatewayClients != null && this.listFinalGatewayClients.Count > 0)
                                                    {
                                                        // write data to all final gateway
                                                        for (int i = 0; i < this.listFinalGatewayClients.Count; i++)
                                                        {
                                                            if (this.listFinalGatewayClients[i].ConnectionStatus)
                                                            {
                                                                this.listFinalGatewayClients[i].StartPeriodicalRead(ref idMessage, this.listFinalGatewayClients[i].InstanceGUID, "", readInterval, sourceClientGUID, sourceWEBClientGUID);

                                                            }
                                                        }
                                                        SendAckNack(
                                                                    message.TCPClient, // client to send ack
                                                                    messageId,
                                                                    Constants.ACK_RESPONSE, "", "", "");
                                                    }
                                                    else
                                                        SendAckNack(
                                                                message.TCPClient, // client to send ack
                                                                messageId,
                                                                Constants.NACK_RESPONSE, ((int)InfoCodes.INFOCODE_CANT_FIND_DEVICE).ToString(), "Final gateway not found.", "");

                                                }
                                            }
                                            else
                                            {
                                                // distribute work to final gateway
                                                if (addresses.Length > 0)
                                                {
                                                    // Ending mirrors starting: per-group calls with a
                                                    // per-group ACK or NACK when addresses were given,
                                                    // otherwise EndPeriodicalRead on every connected
                                                    // client followed by one ACK.
                                                    for (int i = 0; i < instanceGUIDs.Count; i++)
                                                    {
                                                        int indexFinalgate = this.listFinalGatewayClients.FindIndex(client => client.InstanceGUID == instanceGUIDs[i].InstanceGUID);
                                                        if (indexFinalgate > -1)
                                                        {
                                                            if (this.listFinalGatewayClients[indexFinalgate].ConnectionStatus)
                                                            {
                                                                this.listFinalGatewayClients[indexFinalgate].EndPeriodicalRead(ref idMessage, instanceGUIDs[i].InstanceGUID, instanceGUIDs[i].Addresses, sourceClientGUID, sourceWEBClientGUID);

                                                                // send ACK
                                                                SendAckNack(
                                                                            message.TCPClient, // client to send ack
                                                                            messageId,
                                                                            Constants.ACK_RESPONSE, "", "", "");
                                                            }
                                                            else
                                                                SendAckNack(
                                                                    message.TCPClient, // client to send ack
                                                                    messageId,
                                                                    Constants.NACK_RESPONSE, ((int)InfoCodes.INFOCODE_DEVICE_DISCONNECTED).ToString(), "Final gateway disconnected.", "");
                                                        }
                                                        else
                                                            SendAckNack(
                                                                message.TCPClient, // client to send ack
                                                                messageId,
                                                                Constants.NACK_RESPONSE, ((int)InfoCodes.INFOCODE_CANT_FIND_DEVICE).ToString(), "Final gateway not found.", "");
                                                    }
                                                }
                                                else
                                                {
                                                    for (int i = 0; i < this.listFinalGatewayClients.Count; i++)
                                                    {
                                                        if (this.listFinalGatewayClients[i].ConnectionStatus)
                                                        {
                                                            this.listFinalGatewayClients[i].EndPeriodicalRead(ref idMessage, this.listFinalGatewayClients[i].InstanceGUID, "", sourceClientGUID, sourceWEBClientGUID);

                                                        }
                                                    }
                                                    SendAckNack(
                                                                message.TCPClient, // client to send ack
                                                                messageId,
                                                                Constants.ACK_RESPONSE, "", "", "");
                                                }

                                            }
                                        }
                                        else if (kind == Constants.WRITE_OPERATION)
                                        {
                                            // The address and value are taken by position, as the
                                            // Operation element's second and third child nodes,
                                            // not by element name.
                                            string address;
                                            string value = "";
                                            address = operationNodeList[0].ChildNodes[1].InnerXml;
                                            value = operationNodeList[0].ChildNodes[2].InnerXml;
                                            this.bigLogger.Log(5, "ElaborateNewMessage - write " + kind + " | address = " + address + " = value");

                                            // A write whose first '/' segment equals SYSTEM first
                                            // runs PreStop, which publishes a disconnected state
                                            // and stops the clock timer. ElaborateWriteRequest
                                            // then handles the address and value with
                                            // "srvMasterGateway" as sender. Other writes addressed
                                            // to the master get no reply.
                                            if (address.Split('/')[0] == Constants.SYSTEM)
                                            {
                                                // stop gateway before sending values to devices
                                                PreStop();


                                                string senderDescription = "srvMasterGateway";
                                                ElaborateWriteRequest(address, value, senderDescription);
                                            }
                                        }
                                    }
                                    // operation for mqtt gateway
                                    else if (operationInstanceGUID == this.InstanceGUIDMQTTGateway)
                                    {
                                        if (kind == Constants.WRITE_OPERATION)
                                        {
                                            string address;
                                            string value = "";
                                            address = operationNodeList[0].ChildNodes[1].InnerXml;
                                            value = operationNodeList[0].ChildNodes[2].InnerXml;
                                            this.bigLogger.Log(99, "ElaborateNewMessage on mqtt gateway - write " + kind + " | address = " + address + " = value");

                                            ForwardAddressesCheckToSend(operationInstanceGUID, address, value, operationInstanceGUID);

                                        }
                                        else if (kind == Constants.GETINFO_OPERATION)
                                        {
                                            // GETINFO for the MQTT gateway GUID is answered by
                                            // broadcasting its Summary address with the integer
                                            // value of DeviceConnected.
                                            string status = ((int)GatewayStatus.DeviceConnected).ToString();
                                            SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { InstanceGUIDMQTTGateway, "Connection", "Summary" }), status, status, Constants.DATA_TYPE_INTEGER_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);

                                        }
                                    }
                                    // access control gateway
                                    else if (operationInstanceGUID == this.InstanceGUIDAccessControlGateway)
                                    {
                                        // Access control writes are stored like device values. The
                                        // value is stored as a string with the current time and
                                        // saved as the last value, then passed to
                                        // finalgateway_OnGatewayClientDataMessage with a null
                                        // sender and ReadFromDevice, so it is broadcast like any
                                        // final gateway data.
                                        if (kind == Constants.WRITE_OPERATION)
                                        {
                                            string address;
                                            string value = "";
                                            address = operationNodeList[0].ChildNodes[1].InnerXml;
                                            value = operationNodeList[0].ChildNodes[2].InnerXml;
                                            // Removes the literal "<![CDATA[" and "]]>" text
                                            // wherever it occurs, so "<![CDATA[abc]]>" becomes
                                            // "abc".
                                            value = value.Replace("<![CDATA[", "").Replace("]]>", "");
                                            this.bigLogger.Log(99, "ElaborateNewMessage on access control gateway - write " + kind + " | address = " + address + " = value");

                                            AddAddressValueUpdate(operationInstanceGUID, address, value, value, 0, DateTime.Now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, "string", true);

                                            bigQuery.UpdateLastAddressValue(operationInstanceGUID, address, value, value, DateTime.Now.ToString(), "it");

                                            ForwardAddressesCheckToSend(operationInstanceGUID, address, value, operationInstanceGUID);

                                            this.finalgateway_OnGatewayClientDataMessage
                                                (
                                                    null,
                                                    messageId,
                                                    operationInstanceGUID,
                                                    address,
                                                    value,
                                                    value,
                                                    BIG.Static.Constants.DATA_TYPE_STRING_BIG,
                                                    BIG.Static.Enum.Priority.FastPoll,
                                                    BIG.Static.Enum.UpdateCase.ReadFromDevice,
                                                    DateTime.Now,
                                                    operationInstanceGUID
                                            );
                                        }
                                        else if (kind == Constants.GETINFO_OPERATION)
                                        {
                                            string status = ((int)GatewayStatus.DeviceConnected).ToString();
                                            SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { InstanceGUIDMQTTGateway, "Connection", "Summary" }), status, status, Constants.DATA_TYPE_INTEGER_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);

                                        }
                                    }
                                    else
                                    {
                                        // distribute operation to final gateway
                                        try
                                        {
                                            // Status reads on the setup instance: the address must
                                            // have exactly three '/'-separated parts.
                                            // "{GUID}/Connection/Device", "TCP" or "Summary" is
                                            // answered from listFinalGatewayConnectionStatus. The
                                            // SETTING_BIGOMNIA and SETTING_MASTER Connection/TCP
                                            // addresses are answered from local state. Comparisons
                                            // are case-insensitive. Replies reuse the request ID
                                            // and are marked WriteFromClient; an address that
                                            // matches none of these gets no reply.
                                            if (operationInstanceGUID == Constants.SETUP_PRIMARY_INSTANCEGUID && kind == Constants.READ_OPERATION)
                                            {
                                                // var/address
                                                string[] addressPart;
                                                XmlNodeList addressNode = this.messageFromMaster.GetElementsByTagName(Constants.ADDRESS_ELEMENT);
                                                string address = addressNode[0].InnerXml;
                                                addressPart = address.Split('/');
                                                if (addressPart.GetUpperBound(0) == 2)
                                                {
                                                    if (BIG.Static.BIG.IsValidGuid(addressPart[0]))
                                                    {
                                                        // The GUID part is compared with ==, so its letter
                                                        // case must match the stored InstanceGUID.
                                                        int indexStatus = listFinalGatewayConnectionStatus.FindIndex(fgStatus => fgStatus.InstanceGUID == addressPart[0]);
                                                        if (indexStatus > -1 && addressPart[1].ToUpper() == "Connection".ToUpper())
                                                        {
                                                            if (addressPart[2].ToUpper() == "Device".ToUpper())
                                                            {
                                                                // send Device connected value
                                                                message.TCPClient.SendData(MakeMessage.MakeDataMessage(messageId, Constants.MESSAGEID_DATA, operationInstanceGUID, address, listFinalGatewayConnectionStatus[indexStatus].DeviceConnected_TechValue, listFinalGatewayConnectionStatus[indexStatus].DeviceConnected_Value, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromClient, ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);

                                                            }
                                                            else if (addressPart[2].ToUpper() == "TCP".ToUpper())
                                                            {
                                                                // send tcp connection value
                                                                message.TCPClient.SendData(MakeMessage.MakeDataMessage(messageId, Constants.MESSAGEID_DATA, operationInstanceGUID, address, listFinalGatewayConnectionStatus[indexStatus].TCPConnected_TechValue, listFinalGatewayConnectionStatus[indexStatus].TCPConnected_Value, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromClient, ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);

                                                            }
                                                            else if (addressPart[2].ToUpper() == "Summary".ToUpper())
                                                            {
                                                                // send connection summary value
                                                                message.TCPClient.SendData(MakeMessage.MakeDataMessage(messageId, Constants.MESSAGEID_DATA, operationInstanceGUID, address, listFinalGatewayConnectionStatus[indexStatus].ConnectionSummary_TechValue, listFinalGatewayConnectionStatus[indexStatus].ConnectionSummary_Value, Constants.DATA_TYPE_INTEGER_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromClient, ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // internal variables
                                                        if (addressPart[0] == Constants.SETTING_BIGOMNIA)
                                                        {
                                                            if (addressPart[1].ToUpper() == Constants.STR_CONNECTION.ToUpper() && addressPart[2].ToUpper() == Constants.STR_TCP.ToUpper())
                                                            {
                                                                // Recomputed from the client list with the same tag
                                                                // test as RefreshOmniaConnectionStatus, but without
                                                                // publishing anything or touching the database.
                                                                int indexClient = this.listClientConnected.FindIndex(client => client.Tag == Constants.IDEA_CLIENT_TAG || client.Tag == BIG.Static.Constants.WCS_SERVICE_TAG);
                                                                string statusOmniaBit = BIG.Static.Conversion.GetBitFromBoolean(indexClient >= 0).ToString();
                                                                // send tcp connection value
                                                                message.TCPClient.SendData(MakeMessage.MakeDataMessage(messageId, Constants.MESSAGEID_DATA, operationInstanceGUID, address, "0" + statusOmniaBit, statusOmniaBit, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromClient, ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);

                                                            }
                                                        }
                                                        else if (addressPart[0] == Constants.SETTING_MASTER)
                                                        {
                                                            if (addressPart[1].ToUpper() == Constants.STR_CONNECTION.ToUpper() && addressPart[2].ToUpper() == Constants.STR_TCP.ToUpper())
                                                            {
                                                                // The master's own TCP value is answered with the
                                                                // constant "00"/"0".
                                                                message.TCPClient.SendData(MakeMessage.MakeDataMessage(messageId, Constants.MESSAGEID_DATA, operationInstanceGUID, address, "00", "0", Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromClient, ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else if (operationInstanceGUID == Constants.SETUP_PRIMARY_INSTANCEGUID && kind == Constants.RELOADCONFIG_OPERATION)
                                            {
                                                this.bigLogger.Log(99, GetType().Name, "ElaborateNewMesasge", instanceGUID + " Reload configuration");

                                                LoadBIGAddressesFromDB();

                                                base.SendACK(messageId, message.TCPClient, "");

                                            }
                                            else if (operationInstanceGUID == Constants.SETUP_PRIMARY_INSTANCEGUID && kind == Constants.ADDRESSESREADLOGREFRESH_OPERATION)
                                            {
                                                // If a refresh is already running, the request is
                                                // recorded in
                                                // requestExecuteRefreshAddressesReadAndLogs instead
                                                // of starting a second one; the ACK is sent in both
                                                // cases.
                                                if (!this.executingRefreshAddressesReadAndLogs)
                                                    this.RefreshAddressesReadAndLogs();
                                                else
                                                    this.requestExecuteRefreshAddressesReadAndLogs = true;

                                                base.SendACK(messageId, message.TCPClient, "");
                                            }
                                            else if (operationInstanceGUID == "22222222-2222-2222-2222-222222222222")
                                            {
                                                // Values for the fixed 2222 instance are stored as
                                                // booleans with the current time and broadcast.
                                                // Without an Address element nothing is stored and
                                                // no reply is sent; the Value element must be
                                                // present either way.
                                                string omniaValue = this.messageFromMaster.GetElementsByTagName(Constants.VALUE_ELEMENT)[0].InnerText;
                                                XmlNodeList addressNode = this.messageFromMaster.GetElementsByTagName(Constants.ADDRESS_ELEMENT);
                                                if (addressNode.Count > 0)
                                                {
                                                    string address = addressNode[0].InnerXml;
                                                    string sourceClientGUID = this.messageFromMaster.GetElementsByTagName(Constants.SOURCECLIENTGUID_ELEMENT)[0].InnerXml;
                                                    AddAddressValueUpdate("22222222-2222-2222-2222-222222222222", address, omniaValue, omniaValue, 0, DateTime.Now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                                                    ForwardAddressesCheckToSend("22222222-2222-2222-2222-222222222222", address, omniaValue, sourceClientGUID);
                                                    SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, "22222222-2222-2222-2222-222222222222", address, omniaValue, omniaValue, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, sourceClientGUID), 0);
                                                }
                                            }
                                            else if (this.listFinalGatewayClients != null && this.listFinalGatewayClients.Count > 0)
                                            {
                                                long idMessage = -1;
                                                string addrs;
                                                Priority priority;
                                                // Forwarding: the target client is found by GUID. It
                                                // must be connected, except for GETINFO, which is
                                                // passed on even to a disconnected client. Each case
                                                // reads its own elements and calls the client, which
                                                // returns the final gateway's message ID through
                                                // idMessage.
                                                index = this.listFinalGatewayClients.FindIndex(client => client.InstanceGUID == operationInstanceGUID);
                                                if (index > -1)
                                                {
                                                    if (this.listFinalGatewayClients[index].ConnectionStatus || kind == BIG.Static.Constants.GETINFO_OPERATION)
                                                    {
                                                        try
                                                        {
                                                            switch (kind)
                                                            {
                                                                case Constants.WRITESETUP_OPERATION:
                                                                    string valueToSave = this.messageFromMaster.GetElementsByTagName(Constants.VALUE_ELEMENT)[0].InnerText;
                                                                    // Value is read as InnerText, while Force and Save
                                                                    // are converted with GetBoolFromObjectValue.
                                                                    bool force = BIG.Static.Conversion.GetBoolFromObjectValue(this.messageFromMaster.GetElementsByTagName(Constants.FORCE_ELEMENT)[0].InnerXml);
                                                                    bool save = BIG.Static.Conversion.GetBoolFromObjectValue(this.messageFromMaster.GetElementsByTagName(Constants.SAVE_ELEMENT)[0].InnerXml);
                                                                    this.listFinalGatewayClients[index].WriteSetup(ref idMessage, operationInstanceGUID, valueToSave, force, save);
                                                                    break;
                                                                case Constants.DELETEALLADDRESSES_OPERATION:
                                                                    this.listFinalGatewayClients[index].DeleteAllAddresses(ref idMessage, operationInstanceGUID);
                                                                    break;
                                                                case Constants.RELOADSETTINGS_OPERATION:
                                                                    this.listFinalGatewayClients[index].ReloadSettings(ref idMessage, operationInstanceGUID);
                                                                    break;
                                                                case Constants.RELOADCONFIG_OPERATION:
                                                                    this.listFinalGatewayClients[index].ReloadConfig(ref idMessage, operationInstanceGUID);
                                                                    break;
                                                                case Constants.READLOGSETTINGSREFRESH_OPERATION:
                                                                    this.listFinalGatewayClients[index].RefreshReadLogSettings(ref idMessage, operationInstanceGUID);
                                                                    break;
                                                                case Constants.ADDRESSESREADLOGREFRESH_OPERATION:
                                                                    this.listFinalGatewayClients[index].RefreshAddressesReadLog(ref idMessage, operationInstanceGUID);
                                                                    break;
                                                                case Constants.PINGDEVICES_OPERATION:
                                                                    string deviceList = this.messageFromMaster.GetElementsByTagName(Constants.VALUE_ELEMENT)[0].InnerText;
                                                                    this.listFinalGatewayClients[index].PingDevices(ref idMessage, operationInstanceGUID, deviceList);
                                                                    break;
                                                                case Constants.READ_OPERATION: // read request
                                                                    {

                                                                        // priority
                                                                        priority = (Priority)Convert.ToInt32(this.messageFromMaster.GetElementsByTagName(Constants.PRIORITY_ELEMENT)[0].InnerXml);
                                                                        XmlNodeList addrNode = this.messageFromMaster.GetElementsByTagName(Constants.ADDRESS_ELEMENT);
                                                                        addrs = addrNode[0].InnerXml;
                                                                        this.listFinalGatewayClients[index].Read(ref idMessage, operationInstanceGUID, addrs, 0, priority, 0);
                                                                        break;
                                                                    }

                                                                case Constants.WRITE_OPERATION:
                                                                    priority = (Priority)Convert.ToInt32(this.messageFromMaster.GetElementsByTagName(Constants.PRIORITY_ELEMENT)[0].InnerXml);
                                                                    string val = this.messageFromMaster.GetElementsByTagName(Constants.VALUE_ELEMENT)[0].InnerText;
                                                                    // WriteCase is the integer in the WRITECASE element
                                                                    // cast to the enum. The write is then passed to the
                                                                    // client together with the source client GUID.
                                                                    WriteCase wmode = (WriteCase)Convert.ToInt32(this.messageFromMaster.GetElementsByTagName(Constants.WRITECASE_ELEMENT)[0].InnerXml);
                                                                    XmlNodeList addresNode = this.messageFromMaster.GetElementsByTagName(Constants.ADDRESS_ELEMENT);
                                                                    addrs = addresNode[0].InnerXml;
                                                                    string sourceClientGUID = this.messageFromMaster.GetElementsByTagName(Constants.SOURCECLIENTGUID_ELEMENT)[0].InnerXml;
                                                                    this.listFinalGatewayClients[index].Write(ref idMessage, operationInstanceGUID, addrs, val, priority, wmode, 0, sourceClientGUID);
                                                                    ForwardAddressesCheckToSend(operationInstanceGUID, addrs, val, sourceClientGUID);
                                                                    break;

                                                                case Constants.SETADDRESSLOG_OPERATION:
                                                                    val = this.messageFromMaster.GetElementsByTagName(Constants.VALUE_ELEMENT)[0].InnerText;
                                                                    addresNode = this.messageFromMaster.GetElementsByTagName(Constants.ADDRESS_ELEMENT);
                                                                    addrs = addresNode[0].InnerXml;
                                                                    this.listFinalGatewayClients[index].AddressLog(ref idMessage, operationInstanceGUID, addrs, val, 0);
                                                                    break;
                                                                case Constants.RESETADDRESSLOG_OPERATION:
                                                                    addresNode = this.messageFromMaster.GetElementsByTagName(Constants.ADDRESS_ELEMENT);
                                                                    addrs = addresNode[0].InnerXml;
                                                                    this.listFinalGatewayClients[index].ResetAddressLog(ref idMessage, operationInstanceGUID, addrs, 0);
                                                                    break;
                                                                case Constants.SETADDRESSREADINTERVAL_OPERATION:
                                                                    val = this.messageFromMaster.GetElementsByTagName(Constants.VALUE_ELEMENT)[0].InnerText;
                                                                    addresNode = this.messageFromMaster.GetElementsByTagName(Constants.ADDRESS_ELEMENT);
                                                                    addrs = addresNode[0].InnerXml;
                                                                    this.listFinalGatewayClients[index].SetAddressReadInterval(ref idMessage, operationInstanceGUID, addrs, val, 0);
                                                                    break;
                                                                case Constants.RESETADDRESSREADINTERVAL_OPERATION:
                                                                    val = this.messageFromMaster.GetElementsByTagName(Constants.VALUE_ELEMENT)[0].InnerText;
                                                                    addresNode = this.messageFromMaster.GetElementsByTagName(Constants.ADDRESS_ELEMENT);
                                                                    addrs = addresNode[0].InnerXml;
                                                                    this.listFinalGatewayClients[index].ResetAddressReadInterval(ref idMessage, operationInstanceGUID, addrs, 0);
                                                                    break;
                                                                case Constants.GETINFO_OPERATION:
                                                                    int infoCode = Convert.ToInt32(this.messageFromMaster.GetElementsByTagName(Constants.VALUE_ELEMENT)[0].InnerXml);
                                                                    // GetInfo takes idMessage as out, so the call itself
                                                                    // must assign it before returning.
                                                                    this.listFinalGatewayClients[index].GetInfo(out idMessage, operationInstanceGUID, infoCode);
                                                                    break;
                                                                case Constants.STARTPERIODICALREAD_OPERATION:
                                                                case Constants.ENDPERIODICALREAD_OPERATION:
                                                                    val = this.messageFromMaster.GetElementsByTagName(Constants.ADDRESSES_ELEMENT)[0].InnerXml;
                                                                    sourceClientGUID = this.messageFromMaster.GetElementsByTagName(Constants.SOURCECLIENTGUID_ELEMENT)[0].InnerXml;
                                                                    string sourceWebClientGUID = this.messageFromMaster.GetElementsByTagName(Constants.SOURCEWEBCLIENTGUID_ELEMENT)[0].InnerXml;
                                                                    char[] charSeparators = new char[] { Constants.RELATED_ADDRESS_SEPARATOR };
                                                                    // The address list is split and rejoined with the
                                                                    // same separator, which drops empty entries. With
                                                                    // ';' as the separator, "a;;b;" would be sent as
                                                                    // "a;b".
                                                                    string[] addrss = val.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
                                                                    if (kind == Constants.STARTPERIODICALREAD_OPERATION)
                                                                    {
                                                                        int readInterval;
                                                                        readInterval = Convert.ToInt32(this.messageFromMaster.GetElementsByTagName("ReadInterval")[0].InnerXml);
                                                                        this.listFinalGatewayClients[index].StartPeriodicalRead(ref idMessage, operationInstanceGUID, string.Join(Constants.RELATED_ADDRESS_SEPARATOR.ToString(), addrss), readInterval, sourceClientGUID, sourceWebClientGUID);
                                                                    }
                                                                    else
                                                                    {
                                                                        this.listFinalGatewayClients[index].EndPeriodicalRead(ref idMessage, operationInstanceGUID, string.Join(Constants.RELATED_ADDRESS_SEPARATOR.ToString(), addrss), sourceClientGUID, sourceWebClientGUID);
                                                                    }

                                                                    // send ACK
                                                                    SendAckNack(
                                                                                message.TCPClient, // client to send ack
                                                                                messageId,
                                                                                Constants.ACK_RESPONSE, "", "", "");

                                                                    // Reset to -1 because these operations were already
                                                                    // acknowledged above; no MessageObject is stored for
                                                                    // them.
                                                                    idMessage = -1;
                                                                    break;
                                                                default:
                                                                    SendAckNack(
                                                                        message.TCPClient, // client to send ack
                                                                        messageId,
                                                                        Constants.NACK_RESPONSE, ((int)InfoCodes.INFOCODE_REQUEST_NOT_VALID).ToString(), "Unknown operation requested: " + kind + ".", "");
                                                                    break;
                                                            }

                                                            // add message object to list
                                                            if (idMessage > -1)
                                                            {
                                                                // The route pairs the final gateway's ID with the
                                                                // request ID and socket. It is recorded only when
                                                                // the call produced an ID, and under thisLock, the
                                                                // same lock the confirmation and info handlers take
                                                                // when they look routes up and remove them.
                                                                lock (thisLock)
                                                                {
                                                                    this.bigLogger.Log(1, "listMessagesObjects " + operationInstanceGUID + " finalMessageID:" + idMessage + " | messageID:" + messageId);
                                                                    this.listMessagesObjects.Add(new MessageObject(operationInstanceGUID, idMessage, messageId, message.TCPClient));
                                                                }
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                            // Any exception while reading elements or calling
                                                            // the client is answered with a "Final gateway
                                                            // disconnected" NACK, whatever the real cause.
                                                            SendAckNack(
                                                                message.TCPClient, // client to send ack
                                                                messageId,
                                                                Constants.NACK_RESPONSE, ((int)InfoCodes.INFOCODE_DEVICE_DISCONNECTED).ToString(), "Final gateway disconnected.", "");
                                                        }
                                                    }
                                                    else
                                                        SendAckNack(
                                                            message.TCPClient, // client to send ack
                                                            messageId,
                                                            Constants.NACK_RESPONSE, ((int)InfoCodes.INFOCODE_DEVICE_DISCONNECTED).ToString(), "Final gateway disconnected.", "");
                                                }
                                                else
                                                    SendAckNack(
                                                        message.TCPClient, // client to send ack
                                                        messageId,
                                                        Constants.NACK_RESPONSE, ((int)InfoCodes.INFOCODE_CANT_FIND_DEVICE).ToString(), "Final gateway not found.", "");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            this.bigLogger.Log(99, GetType().Name, "ElaborateMessages (READ-WRITE-CONFIGADD-GETINFO)", ex.Message);
                                        }
                                    }
                                }
                                else
                                {
                                    // protocol error: no operation type
                                    SendAckNack(
                                        message.TCPClient, // client to send ack
                                        messageId,
                                        Constants.NACK_RESPONSE, ((int)InfoCodes.INFOCODE_REQUEST_NOT_VALID).ToString(), "Unknown operation requested: " + kind + ".", "");
                                    this.bigLogger.Log(99, "Unknown operation requested: " + kind);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A message that fails to parse or process is answered with a Hello
                            // info under the fixed zero GUID instead of a NACK, and logged with
                            // its raw text. When settings come from the database, cryptography
                            // settings are reloaded, matching the "wrong XML or cryptography
                            // error" case named in the log.
                            message.TCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false,
                                    "00000000-0000-0000-0000-000000000000", InfoLevel.System, (int)InfoCodes.INFOCODE_HELLO, "Hello!",
                                    ""), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                            this.bigLogger.Log(99, GetType().Name, "ElaborateMessages [wrong XML or cryptography error]", ex.Message);
                            this.bigLogger.Log(99, "Message received: " + message.MessageText);
                            if (readSettingsFromDB)
                            {
                                this.bigLogger.Log(99, "Force reload cryptography settings...");
                                base.ReadCryptographySettingsFromDatabase();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.bigLogger.Log(99, GetType().Name, "ElaborateMessages", ex.Message);
                }
                finally
                {
                    // reset document
                    this.messageFromMaster = null;

                    // attendo un po prima di ripetere il loop
                    Thread.Sleep(10);
                }
            }
        }

        // evento di informazione da BIG Gateways
        private void finalgateway_OnGatewayClientInfoMessage(BIGGatewayClient Sender, long MessageID, string InstanceGUID, int InfoCode, InfoLevel InfoLevel, string InfoDescription, string InfoParameters, bool SpontaneousEmission)
        {
            // Handles info messages from a final gateway in three independent steps. Device
            // connection codes update the status object and publish Device and Summary. A hello
            // resets the hello bookkeeping. Finally the message is either broadcast to all
            // clients, if spontaneous, or routed back to the single requester through
            // listMessagesObjects.
            try
            {
                // send device connection status
                if (InfoCode == (int)InfoCodes.INFOCODE_DEVICE_CONNECTED || InfoCode == (int)InfoCodes.INFOCODE_DEVICE_CONNECTION_LOST ||
                    InfoCode == (int)InfoCodes.INFOCODE_DEVICE_NOT_CONNECTED)
                {
                    // DEVICE_CONNECTED sets the flag true, while CONNECTION_LOST and NOT_CONNECTED
                    // set it false. The assignment runs the DeviceConnected setter, which may
                    // start or cancel the disconnection countdown and send mail, before the
                    // addresses are published.
                    int index = this.listFinalGatewayConnectionStatus.FindIndex(fgStatus => fgStatus.InstanceGUID == Sender.InstanceGUID);
                    if (index > -1 && this.listFinalGatewayConnectionStatus[index] != null)
                    {
                        this.listFinalGatewayConnectionStatus[index].DeviceConnected = (InfoCode == (int)InfoCodes.INFOCODE_DEVICE_CONNECTED);

                        // update address !
                        DateTime now = DateTime.Now;
                        //_{InstanceGUID}/Connection/Device
                        AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[index].InstanceGUID, "Connection", "Device" }), listFinalGatewayConnectionStatus[index].DeviceConnected_TechValue, listFinalGatewayConnectionStatus[index].DeviceConnected_Value, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                        // The TCP address is not republished here because only the device state
                        // changed; Summary is, since it depends on the device flag.
                        AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[index].InstanceGUID, "Connection", "Summary" }), listFinalGatewayConnectionStatus[index].ConnectionSummary_TechValue, listFinalGatewayConnectionStatus[index].ConnectionSummary_Value, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_INTEGER_BIG, true);


                        // send message to all clients
                        SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[index].InstanceGUID, "Connection", "Device" }), listFinalGatewayConnectionStatus[index].DeviceConnected_TechValue, listFinalGatewayConnectionStatus[index].DeviceConnected_Value, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                        SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { listFinalGatewayConnectionStatus[index].InstanceGUID, "Connection", "Summary" }), listFinalGatewayConnectionStatus[index].ConnectionSummary_TechValue, listFinalGatewayConnectionStatus[index].ConnectionSummary_Value, Constants.DATA_TYPE_INTEGER_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);

                        // update status database
                        UpdateGatewayStatusOnDB(listFinalGatewayConnectionStatus[index].InstanceGUID, listFinalGatewayConnectionStatus[index].TCPConnected, listFinalGatewayConnectionStatus[index].DeviceConnected);

                    }
                }

                // Hello from a final gateway. If more than one attempt had been counted, its
                // return is logged with TcpConnected or DeviceConnected according to the current
                // device flag. Then LastHelloReceived, HelloAttempt and sendedMessageOnMissedHello
                // are reset; the last one re-allows the disconnection mail in the status object's
                // timer handler.
                if (InfoCode == (int)InfoCodes.INFOCODE_HELLO &&
                    this.listFinalGatewayConnectionStatus != null &&
                    this.listFinalGatewayConnectionStatus.Count > 0)
                {
                    int index = listFinalGatewayConnectionStatus.FindIndex(client => client.InstanceGUID == Sender.InstanceGUID);
                    if (index > -1)
                    {
                        // hello received reset value
                        if (this.listFinalGatewayConnectionStatus[index].HelloAttempt > 1)
                        {
                            string message2 = "";
                            GatewayStatus newDeviceStatus = GatewayStatus.DeviceConnected;
                            if (!this.listFinalGatewayConnectionStatus[index].DeviceConnected)
                                newDeviceStatus = GatewayStatus.TcpConnected;

                            if (!BIG.Static.BIG.InsertIntoLogGateways(this.bigQuery.ConnectionString, this.listFinalGatewayConnectionStatus[index].InstanceGUID,
                                    this.listFinalGatewayConnectionStatus[index].gatewayName, LogGatewaySuccessFailed.Success, LogGatewayEventKind.GatewayConnectedToDatabase,
                                    newDeviceStatus, ref message2))
                            {
                                this.bigLogger.Log(10, "InsertIntoLogGateways - " + message2);
                            }
                        }
                        this.listFinalGatewayConnectionStatus[index].LastHelloReceived = DateTime.Now;
                        this.listFinalGatewayConnectionStatus[index].HelloAttempt = 0;
                        this.listFinalGatewayConnectionStatus[index].sendedMessageOnMissedHello = false;


                        this.bigLogger.Log(99, "CheckAliveBIGServices received hello from  " + this.listFinalGatewayConnectionStatus[index].InstanceGUID);
                    }
                }



                // Spontaneous messages keep the final gateway's MessageID and go to every
                // connected client that has a manager.
                if (SpontaneousEmission == true)
                {
                    // send to all connected clients
                    if (this.listClientConnected != null && this.listClientConnected.Count > 0)
                    {
                        for (int i = 0; i < this.listClientConnected.Count; i++)
                        {
                            if (this.listClientConnected[i].ClientManager != null)
                                this.listClientConnected[i].ClientManager.SendData(MakeMessage.MakeInfoMessage(MessageID, SpontaneousEmission, InstanceGUID, InfoLevel, InfoCode, InfoDescription, InfoParameters), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);
                        }
                    }
                }
                else
                {

                    // Replies to a forwarded request are matched by the final gateway's GUID and
                    // message ID. The first match receives the info under its master ID and is
                    // removed, so a second info for the same ID is not delivered. Unlike the
                    // confirmation handler, there is no fallback that matches on the ID alone.
                    lock (thisLock)
                    {
                        // this info message is related to a previous message sended to the final gateway, so check the object table
                        // and send back the confirmation packet on the original TCPClient socket with the correct message ID
                        if (this.listMessagesObjects != null && this.listMessagesObjects.Count > 0)
                        {
                            int index;
                            // search with guid
                            index = this.listMessagesObjects.FindIndex(message => message.InstanceGUID == InstanceGUID && message.IDMessageFinalgateway == MessageID);
                            if (index > -1 && index < this.listMessagesObjects.Count)
                            {
                                if (this.listMessagesObjects[index].Client != null)
                                    this.listMessagesObjects[index].Client.SendData(MakeMessage.MakeInfoMessage(this.listMessagesObjects[index].IDMessageMaster, SpontaneousEmission, InstanceGUID,
                                        InfoLevel, InfoCode, InfoDescription, InfoParameters), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);

                                // remove processed object
                                this.listMessagesObjects.RemoveAt(index);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.bigLogger.Log(99, GetType().Name, "finalgateway_OnGatewayClientInfoMessage", ex.Message);
            }
        }

        // evento di errore imput da BIG Gateways
        private void finalgateway_OnGatewayClientError(BIGGatewayClient Sender, int ErrorCode, string ErrorDescription)
        {
            // Logs the error with the sender's endpoint and, if any client is connected,
            // broadcasts it as an Error-level info message with the error code as info code. A
            // blank sender GUID is replaced by the master's own GUID.
            try
            {
                if (Sender != null)
                {
                    this.bigLogger.Log(99, "Finalgateway_OnGatewayClientError, " + Sender.Host + ":" + Sender.Port + ", ErrorCode = " + ErrorCode.ToString() + ", ErrorDescription = " + ErrorDescription);

                    if (this.listClientConnected != null && this.listClientConnected.Count > 0)
                    {
                        string instanceguid = Sender.InstanceGUID;
                        if (instanceguid == "")
                        {
                            instanceguid = this.instanceGUID;
                        }
                        this.SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), true,
                            instanceguid, InfoLevel.Error, ErrorCode, ErrorDescription, ""));
                    }
                }
                else
                {
                    this.bigLogger.Log(99, "Finalgateway_OnGatewayClientError, Sender is NULL, ErrorCode = " + ErrorCode.ToString() + ", ErrorDescription = " + ErrorDescription);
                }
            }
            catch (Exception ex)
            {
                this.bigLogger.Log(99, GetType().Name, "finalgateway_OnGatewayClientError", ex.Message);
            }
        }

        // evento di valore modificato da BIG Gateways
        private void finalgateway_OnGatewayClientDataMessage(BIGGatewayClient Sender, long MessageID, string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat, Priority Priority, UpdateCase UpdateCase, DateTime TimeStamp, string SourceClientInstanceGUID)
        {
            // Value reports from a final gateway: the last value is saved with the timestamp text,
            // the data message is broadcast with the gateway's original MessageID, and the value
            // is passed to ForwardAddressesCheckToSend. It is also called from the access control
            // write path with a null sender, which this method does not read.
            try
            {
                bigQuery.UpdateLastAddressValue(InstanceGUID, Address, Value, TechValue, TimeStamp.ToString(), "it");

                // send message to connected clients
                SendMessage2Clients(MakeMessage.MakeDataMessage(MessageID, Constants.MESSAGEID_DATA, InstanceGUID, Address, TechValue, Value, HiLevelDataFormat, Priority, UpdateCase, SourceClientInstanceGUID), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);

                ForwardAddressesCheckToSend(InstanceGUID, Address, Value, SourceClientInstanceGUID);
            }
            catch (Exception ex)
            {
                this.bigLogger.Log(99, GetType().Name, "finalgateway_OnGatewayClientDataMessage", ex.Message);
            }
        }

        // stato della connessione dalla parte della gateway
        private void finalgateway_OnGatewayClientConnectionStatusChange(BIGGatewayClient Sender, bool ConnectionStatus)
        {
            // Reacts to a change in a final gateway client's TCP state. If a status object is
            // found, TCPConnected is stored. On loss, DeviceConnected is forced false and the
            // Device address published; on connect, a hello GetInfo is sent to the gateway. TCP
            // and Summary are published in both cases, then a connected or lost info message is
            // broadcast and the database status is updated.
            try
            {
                // A blank sender GUID falls back to the master's GUID for the broadcast info
                // message only; the lookup below still uses the sender's GUID.
                string instanceguid = Sender.InstanceGUID;
                if (instanceguid == "")
                {
                    instanceguid = this.instanceGUID;
                }

                int index = this.listFinalGatewayConnectionStatus.FindIndex(fgStatus => fgStatus.InstanceGUID == Sender.InstanceGUID);
                if (index > -1)
                {
                    bool notFireConnection = false;
                    this.listFinalGatewayConnectionStatus[index].TCPConnected = ConnectionStatus;

                    // On TCP loss the device flag is forced false through the setter, so the
                    // disconnection countdown can start, and the Device address is published only
                    // in this case.
                    if (this.listFinalGatewayConnectionStatus[index].TCPConnected == false)
                    {
                        this.listFinalGatewayConnectionStatus[index].DeviceConnected = false;
                        notFireConnection = true;
                    }
                    else
                    {
                        // Send command to gateway
                        long finalMessageId;
                        // The returned finalMessageId is not stored in listMessagesObjects, so a
                        // non-spontaneous reply to this hello finds no route in the info handler.
                        Sender.GetInfo(out finalMessageId, Sender.InstanceGUID, BIG.Static.Constants.INFOCODE_CLIENT_HELLO);
                    }

                    //update address
                    DateTime now = DateTime.Now;
                    AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Sender.InstanceGUID, "Connection", "TCP" }), listFinalGatewayConnectionStatus[index].TCPConnected_TechValue, listFinalGatewayConnectionStatus[index].TCPConnected_Value, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                    AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Sender.InstanceGUID, "Connection", "Summary" }), listFinalGatewayConnectionStatus[index].ConnectionSummary_TechValue, listFinalGatewayConnectionStatus[index].ConnectionSummary_Value, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_INTEGER_BIG, true);

                    if (notFireConnection == true)
                    {
                        AddAddressValueUpdate(Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Sender.InstanceGUID, "Connection", "Device" }), listFinalGatewayConnectionStatus[index].DeviceConnected_TechValue, listFinalGatewayConnectionStatus[index].DeviceConnected_Value, 0, now, (int)UpdateCase.WriteFromDevice, (int)Priority.FastPoll, Constants.DATA_TYPE_BOOLEAN_BIG, true);
                        SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Sender.InstanceGUID, "Connection", "Device" }), listFinalGatewayConnectionStatus[index].DeviceConnected_TechValue, listFinalGatewayConnectionStatus[index].DeviceConnected_Value, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                    }


                    // send message to all clients
                    SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Sender.InstanceGUID, "Connection", "TCP" }), listFinalGatewayConnectionStatus[index].TCPConnected_TechValue, listFinalGatewayConnectionStatus[index].TCPConnected_Value, Constants.DATA_TYPE_BOOLEAN_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);
                    SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), Constants.MESSAGEID_DATA, Constants.SETUP_PRIMARY_INSTANCEGUID, string.Join(Constants.SEPARATOR_CHAR, new string[] { Sender.InstanceGUID, "Connection", "Summary" }), listFinalGatewayConnectionStatus[index].ConnectionSummary_TechValue, listFinalGatewayConnectionStatus[index].ConnectionSummary_Value, Constants.DATA_TYPE_INTEGER_BIG, (Priority)(int)Priority.FastPoll, UpdateCase.WriteFromDevice, ""), 0);

                }

                // send info message
                if (ConnectionStatus == true)
                {
                    string description = "Connected to Final Gateway at " + Sender.Host + ":" + Sender.Port;
                    this.bigLogger.Log(99, "Finalgateway_OnGatewayClientConnectionStatusChange: " + description);
                    SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), true,
                        instanceguid, InfoLevel.System, (int)InfoCodes.INFOCODE_TCP_FINALGATEWAY_CONNECTED, description, ""));

                    // update status database
                    UpdateGatewayStatusOnDB(Sender.InstanceGUID, ConnectionStatus, this.listFinalGatewayConnectionStatus[index].DeviceConnected);
                }
                else
                {
                    string description = "TCP connection lost with Final Gateway at " + Sender.Host + ":" + Sender.Port;
                    this.bigLogger.Log(99, "Finalgateway_OnGatewayClientConnectionStatusChange: " + description);
                    SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), true,
                        instanceguid, InfoLevel.Error, (int)InfoCodes.INFOCODE_TCP_FINALGATEWAY_LOST, description, ""));

                    // update status database
                    UpdateGatewayStatusOnDB(Sender.InstanceGUID, ConnectionStatus, false);
                }
            }
            catch (Exception ex)
            {
                this.bigLogger.Log(99, GetType().Name, "finalgateway_OnGatewayClientConnectionStatusChange", ex.Message);
            }
        }

        /// <summary>
        /// Loads the gateway row by InstanceGUID and saves its status: Disconnected without TCP,
        /// DeviceConnected with both flags, TcpConnected with TCP only, the same mapping as
        /// ConnectionSummary. A GUID with no row is ignored, and errors are logged.
        /// </summary>
        private void UpdateGatewayStatusOnDB(string InstanceGUID, bool TCPConnected, bool DeviceConnected)
        {
            try
            {
                BIGGatewayDB gateway = null;
                if (this.bigQuery.GetGatewayByInstanceGUID(InstanceGUID, ref gateway))
                {
                    // update static information of master gateway
                    if (TCPConnected == false)
                        gateway.Status = GatewayStatus.Disconnected;
                    else if (DeviceConnected)
                        gateway.Status = GatewayStatus.DeviceConnected;
                    else
                        gateway.Status = GatewayStatus.TcpConnected;

                    gateway.SaveChanges("MasterGateway");
                }
            }
            catch (Exception ex)
            {
                this.bigLogger.Log(99, GetType().Name, "UpdateGatewayStatusOnDB", ex.Message);
            }
        }

        // evento di conferma operazione da BIG Gateways
        private void finalgateway_OnGatewayClientConfirmationMessage(BIGGatewayClient Sender, long MessageID, string InstanceGUID, string Result, int ErrorCode, string ErrorDescription, string Parameters)
        {
            // Routes a final gateway's ACK or NACK back to the requesting client under thisLock.
            // The route is looked up by GUID and message ID, and the reply is sent under the
            // master's original request ID before the route is removed. If no route matches, the
            // confirmation is dropped.
            try
            {
                lock (thisLock)
                {
                    if (this.listMessagesObjects != null && this.listMessagesObjects.Count > 0)
                    {
                        this.bigLogger.Log(99, "finalgateway_OnGatewayClientConfirmationMessage PRE:" + InstanceGUID + "_" + Result + " mesageid = " + MessageID);

                        int index;
                        // search with guid
                        index = this.listMessagesObjects.FindIndex(message => message.InstanceGUID == InstanceGUID && message.IDMessageFinalgateway == MessageID);
                        if (index > -1)
                        {
                            this.bigLogger.Log(99, "finalgateway_OnGatewayClientConfirmationMessage " + InstanceGUID + "_" + Result + " mesageid = " + MessageID);
                            this.listMessagesObjects[index].Client.SendData(MakeMessage.MakeAcknowledgeMessage(this.listMessagesObjects[index].IDMessageMaster,
                                        Result, ErrorCode.ToString(), ErrorDescription, Parameters), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);

                            SendAckNack(this.listMessagesObjects[index].Client, this.listMessagesObjects[index].IDMessageMaster, Result, ErrorCode.ToString(), ErrorDescription, Parameters);

                            // remove processed object
                            this.listMessagesObjects.RemoveAt(index);
                        }
                        else
                        {
                            // search with message id only
                            index = this.listMessagesObjects.FindIndex(message => message.IDMessageFinalgateway == MessageID);
                            // The ID-only fallback takes the first route with this final gateway
                            // ID, whichever gateway it was stored for.
                            if (index > -1)
                            {
                                this.bigLogger.Log(99, "finalgateway_OnGatewayClientConfirmationMessage " + InstanceGUID + "_" + Result + " mesageid = " + MessageID);
                                this.listMessagesObjects[index].Client.SendData(MakeMessage.MakeAcknowledgeMessage(this.listMessagesObjects[index].IDMessageMaster,
                                            Result, ErrorCode.ToString(), ErrorDescription, Parameters), (int)TCPMessageAttribute.Format_XML_Metadata_LZMACompression);

                                SendAckNack(this.listMessagesObjects[index].Client, this.listMessagesObjects[index].IDMessageMaster, Result, ErrorCode.ToString(), ErrorDescription, Parameters);

                                // remove processed object
                                this.listMessagesObjects.RemoveAt(index);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.bigLogger.Log(99, GetType().Name, "finalgateway_OnGatewayClientConfirmationMessage", ex.Message);
            }
        }

        /// <summary>
        /// Replaces listAddresses with the addresses stored under the literal instance GUID in the
        /// query, joined with their device kind formats and, through a left join on
        /// ADDRESSES_DEVICES with SEND_FLAG=1, with their device links. The list is replaced before
        /// the query runs, so a failure leaves it empty rather than holding old data.
        /// </summary>
        private void LoadBIGAddressesFromDB()
        {
            SqlConnection dbconnection = new SqlConnection();
            SqlDataReader dbdatareader = null;
            try
            {
                listAddresses = new List<BIGGatewayAddress>();

                // open connection to database
                dbconnection.ConnectionString = this.dbConnectionString;
                SqlCommand dbcommand = new SqlCommand();
                dbcommand.Connection = dbconnection;
                dbcommand.CommandType = CommandType.Text;
                dbconnection.Open();

                // An address linked to several devices with SEND_FLAG=1 returns one row per link,
                // so it appears more than once in listAddresses, and the FindIndex lookup in
                // ElaborateNewMessage takes the first. FACTOR and OFFSET are selected twice.
                dbcommand.CommandText = "SELECT [ADDRESSES].[ADDRESS],[ADDRESSES].[NAME],[ADDRESSES].FACTOR,[ADDRESSES].OFFSET," +
                    "[DEVICE_KINDS].[HILEVELDATAFORMAT],[DEVICE_KINDS].[GATEWAYDATAFORMAT],[ADDRESSES].[PRIORITY],[ADDRESSES].[RELATED_ADDRESSES]," +
                    "[SEND_ON_VALUE_MIN_CHANGE],[SEND_ON_SECONDS_ELAPSED],[MAX_ALLOWED_VALUE],[MIN_ALLOWED_VALUE],[LOG_OFFSET],[RESTORE_AFTER_RESET]," +
                    "[PHYSICAL_ADDRESS],[LASTVALUE],ADDRESSES.FACTOR, ADDRESSES.OFFSET,[MAX_ALLOWED_VALUE_LOG],[MIN_ALLOWED_VALUE_LOG]" +
                    "  FROM ADDRESSES " +
                    "INNER JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID]=[ADDRESSES].[ID_DEVICE_KIND] " +
                    "LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.ID_ADDRESS=ADDRESSES.ID AND SEND_FLAG=1 " +
                    "LEFT OUTER JOIN DEVICES ON DEVICES.ID=ADDRESSES_DEVICES.ID_DEVICE " +
                    "WHERE [ADDRESSES].[INSTANCEGUID]='11111111-1111-1111-1111-111111111111'";

                // read data
                dbdatareader = dbcommand.ExecuteReader();
                // load addresses
                if (dbdatareader.HasRows)
                {
                    while (dbdatareader.Read())
                    {
                        // BIGGatewayAddress takes the reader by reference and builds an entry from
                        // the current row.
                        listAddresses.Add(new BIGGatewayAddress(ref dbdatareader));
                    }
                }

                // close sql database objects
                dbdatareader.Close();
                dbconnection.Close();
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    this.bigLogger.Log(99, GetType().Name, this.instanceGUID + " LoadAddressesFromDB, exception: ", ex.Message);
            }
            finally
            {
                // Closes the reader and the connection on the exception path too; after a
                // successful load they are already closed and these checks skip.
                if (dbdatareader != null && !dbdatareader.IsClosed)
                {
                    dbdatareader.Close();
                }
                if (dbconnection != null && dbconnection.State != ConnectionState.Closed)
                {
                    dbconnection.Close();
                }
            }
        }

        #region "Forwarding addresses logic"
        private void ForwardAddressesCheckToSend(string InstanceGUIDSource, string AddressSource, string Value, string SourceClientInstanceGUID)
        {
        }

        private void LoadForwardAddresses()
        {
        }
        #endregion

        #region "Maintenance Logic"
        /// <summary>
        /// Fills maintenanceAddresses with the address rows named by each maintenance's total,
        /// next-partial and previous-partial hour meter columns, matched as INSTANCEGUID + '_' +
        /// ADDRESS. UNION removes identical rows, so an address used by several maintenances
        /// appears once. The INNER JOIN on DEVICE_KINDS after the LEFT JOIN drops maintenance rows
        /// whose column names no existing address.
        /// </summary>
        private void LoadAddressesMaintenanceFromDB()
        {
            SqlConnection dbconnection = new SqlConnection();
            SqlDataReader dbdatareader = null;
            try
            {
                maintenanceAddresses = new List<BIGGatewayAddress>();

                // open connection to database
                dbconnection.ConnectionString = this.dbConnectionString;
                SqlCommand dbcommand = new SqlCommand();
                dbcommand.Connection = dbconnection;
                dbcommand.CommandType = CommandType.Text;
                dbconnection.Open();

                // Example of the match: a TOTAL_HOUR_METER_ADDRESS of "G_counter" joins the
                // address row with INSTANCEGUID "G" and ADDRESS "counter".
                dbcommand.CommandText = "SELECT [ADDRESSES].[ADDRESS],[ADDRESSES].[NAME],[DEVICE_KINDS].[HILEVELDATAFORMAT],   [DEVICE_KINDS].[GATEWAYDATAFORMAT],[ADDRESSES].[PRIORITY],FACTOR,OFFSET,  [SEND_ON_VALUE_MIN_CHANGE],[SEND_ON_SECONDS_ELAPSED],[MAX_ALLOWED_VALUE],[MIN_ALLOWED_VALUE],   [LOG_OFFSET],[RESTORE_AFTER_RESET],[LASTVALUE],[MAX_ALLOWED_VALUE_LOG],[MIN_ALLOWED_VALUE_LOG]" +
                              "          FROM MAINTENANCE  LEFT JOIN ADDRESSES ON ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.ADDRESS = MAINTENANCE.TOTAL_HOUR_METER_ADDRESS  INNER JOIN[DEVICE_KINDS] ON[DEVICE_KINDS].[ID]=[ADDRESSES].[ID_DEVICE_KIND]" +
                              "          UNION  SELECT[ADDRESSES].[ADDRESS],[ADDRESSES].[NAME],[DEVICE_KINDS].[HILEVELDATAFORMAT],   [DEVICE_KINDS].[GATEWAYDATAFORMAT],[ADDRESSES].[PRIORITY],FACTOR,OFFSET,  [SEND_ON_VALUE_MIN_CHANGE],[SEND_ON_SECONDS_ELAPSED],[MAX_ALLOWED_VALUE],[MIN_ALLOWED_VALUE],   [LOG_OFFSET],[RESTORE_AFTER_RESET],[LASTVALUE],[MAX_ALLOWED_VALUE_LOG],[MIN_ALLOWED_VALUE_LOG]" +
                              "          FROM MAINTENANCE  LEFT JOIN ADDRESSES ON ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.ADDRESS = MAINTENANCE.PARTIAL_NEXT_HOUR_METER_ADDRESS  INNER JOIN[DEVICE_KINDS] ON[DEVICE_KINDS].[ID]=[ADDRESSES].[ID_DEVICE_KIND]" +
                              "          UNION   SELECT[ADDRESSES].[ADDRESS],[ADDRESSES].[NAME],[DEVICE_KINDS].[HILEVELDATAFORMAT],   [DEVICE_KINDS].[GATEWAYDATAFORMAT],[ADDRESSES].[PRIORITY],FACTOR,OFFSET,  [SEND_ON_VALUE_MIN_CHANGE],[SEND_ON_SECONDS_ELAPSED],[MAX_ALLOWED_VALUE],[MIN_ALLOWED_VALUE],   [LOG_OFFSET],[RESTORE_AFTER_RESET],[LASTVALUE] ,[MAX_ALLOWED_VALUE_LOG],[MIN_ALLOWED_VALUE_LOG]" +
                              "         FROM MAINTENANCE  LEFT JOIN ADDRESSES ON ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.ADDRESS = MAINTENANCE.PARTIAL_PREVIOUS_HOUR_METER_ADDRESS  INNER JOIN[DEVICE_KINDS] ON[DEVICE_KINDS].[ID]=[ADDRESSES].[ID_DEVICE_KIND]  ";
                // read data
                dbdatareader = dbcommand.ExecuteReader();
                // load addresses
                if (dbdatareader.HasRows)
                {
                    while (dbdatareader.Read())
                    {
                        maintenanceAddresses.Add(new BIGGatewayAddress(ref dbdatareader));
                    }
                }

                // close sql database objects
                dbdatareader.Close();
                dbconnection.Close();
            }
            catch (Exception ex)
            {
                if (this.bigLogger != null)
                    this.bigLogger.Log(99, GetType().Name, "LoadAddressesFromDB, exception: ", ex.Message);
            }
            finally
            {
                if (dbdatareader != null && !dbdatareader.IsClosed)
                {
                    dbdatareader.Close();
                }
                if (dbconnection != null && dbconnection.State != ConnectionState.Closed)
                {
                    dbconnection.Close();
                }
            }
        }
        /// <summary>
        /// Reloads the maintenance records and their addresses and restarts the hour meter timer.
        /// Any existing timer is stopped and dropped, and a new one with a 10-second first interval
        /// is started only if the maintenance query succeeds. Called from Start and when the
        /// IPC_RESERVED_MAINTENANCE_REFRESH address arrives.
        /// </summary>
        public void LoadMaintenanceDataAndTimer()
        {
            try
            {
                this.bigLogger.Log(1, "LoadMaintenanceDataAndTimer: started...");

                // stop maintenance hour meter timer
                if (timerMaintenanceHourMeter != null)
                {
                    this.timerMaintenanceHourMeter.Stop();
                    this.timerMaintenanceHourMeter = null;
                }

                // load maintenances
                if (this.bigQuery.GetBIGMaintenanceByWhereClause("", ref this.maintenances))
                {
                    // Addresses are loaded before the timer starts, because the timer handler
                    // looks each partial address up in maintenanceAddresses.
                    LoadAddressesMaintenanceFromDB();
                    timerMaintenanceHourMeter = new System.Timers.Timer();
                    this.timerMaintenanceHourMeter.Interval = 10000;
                    this.timerMaintenanceHourMeter.Elapsed += new ElapsedEventHandler(this.timerMaintenance_Elapsed);
                    this.timerMaintenanceHourMeter.Start();
                }
            }
            catch (Exception ex)
            {
                // log exception
                this.bigLogger.Log(99, GetType().Name, "LoadMaintenanceDataAndTimer", ex.Message);
            }
        }

        /// <summary>
        /// Recomputes the partial hour meters of each maintenance and writes them through
        /// UpdateAddress. The timer is stopped during the work and restarted in finally with a
        /// five-minute interval, so after the 10-second first run it ticks every five minutes. An
        /// exception, such as one from an address missing in maintenanceAddresses, ends the loop
        /// for the remaining maintenances of that tick.
        /// </summary>
        private void timerMaintenance_Elapsed(Object sender, ElapsedEventArgs e)
        {
            //declare
            string addressTotal = "";
            string gatewayInstanceAddressTotal = "";
            string gatewayInstanceAddressPartialPre = "";
            string gatewayInstanceAddressPartialpost = "";
            try
            {
                this.bigLogger.Log(1, "timerMaintenance_Elapsed: started...");

                // stop timer
                this.timerMaintenanceHourMeter.Stop();
                // check triggered calendar
                for (int i = 0; i < maintenances.Count; i++)
                {
                    // check data
                    string addressPartialPre = "";
                    string addressPartialpost = "";

                    // Hour-meter maintenances have a total address and at least one partial
                    // address. A maintenance without a total address is handled as a calendar
                    // maintenance if IdCalendar is positive; otherwise it is skipped.
                    if (maintenances[i].TotalHourMeterAddress != "")
                    {
                        if (maintenances[i].PartialNextHourMeterAddress != "" || maintenances[i].PartialPreviousHourMeterAddress != "")
                        {
                            // get addresses
                            BIG.Static.BIG.AddressSplit(maintenances[i].TotalHourMeterAddress, ref addressTotal, ref gatewayInstanceAddressTotal);
                            // Each address string is split into gateway GUID and local address,
                            // then resolved with Address2Address. A partial address that resolves
                            // to null is skipped below.
                            BIGCustomInterfaceAddress customInterfaceAddressTotal = bigQuery.Address2Address(gatewayInstanceAddressTotal, addressTotal, "");
                            BIG.Static.BIG.AddressSplit(maintenances[i].PartialPreviousHourMeterAddress, ref addressPartialPre, ref gatewayInstanceAddressPartialPre);
                            BIGCustomInterfaceAddress customInterfaceAddressPartialPre = bigQuery.Address2Address(gatewayInstanceAddressPartialPre, addressPartialPre, "");
                            BIG.Static.BIG.AddressSplit(maintenances[i].PartialNextHourMeterAddress, ref addressPartialpost, ref gatewayInstanceAddressPartialpost);
                            BIGCustomInterfaceAddress customInterfaceAddressPartialpost = bigQuery.Address2Address(gatewayInstanceAddressPartialpost, addressPartialpost, "");
                            // if partial range hour is defined
                            if (maintenances[i].HourlyRange > 0)
                            {
                                // update address with remain hour
                                if (customInterfaceAddressPartialPre != null)
                                {
                                    // Previous partial = total − HourLastExecution, and next
                                    // partial = HourLastExecution − total + HourlyRange. Example:
                                    // total 1250, last execution at 1000 and range 500 give 250
                                    // hours since the last run and 250 hours until the next is
                                    // due. Both require HourlyRange above zero and a total
                                    // LastValue that converts to an integer.
                                    int index = this.maintenanceAddresses.FindIndex(add => add.Address == addressPartialPre);
                                    // calcola e scrive per timer partiale
                                    UpdateAddress(customInterfaceAddressPartialPre, (Convert.ToInt32(customInterfaceAddressTotal.LastValue) - maintenances[i].HourLastExecution).ToString(), this.maintenanceAddresses[index]);
                                    this.bigLogger.Log(1, "timerMaintenance_Elapsed: updated partial address previous to value " + (Convert.ToInt32(customInterfaceAddressTotal.LastValue) - maintenances[i].HourLastExecution).ToString());

                                }
                                if (customInterfaceAddressPartialpost != null)
                                {

                                    int index = this.maintenanceAddresses.FindIndex(add => add.Address == addressPartialpost);
                                    // calcola e scrive per timer partiale
                                    UpdateAddress(customInterfaceAddressPartialpost, (maintenances[i].HourLastExecution - Convert.ToInt32(customInterfaceAddressTotal.LastValue) + maintenances[i].HourlyRange).ToString(), this.maintenanceAddresses[index]);
                                    this.bigLogger.Log(1, "timerMaintenance_Elapsed: updated partial address next to value " + (Convert.ToInt32(customInterfaceAddressTotal.LastValue) - maintenances[i].HourLastExecution).ToString());
                                }
                            }

                        }

                    }
                    // in caso di calendario
                    else
                    if (maintenances[i].IdCalendar > 0)
                    {
                        // Calendar maintenances work from dates: previous is the hours since
                        // DateTimeLastExecution, and next is the hours until the first calendar
                        // day after now.
                        if (maintenances[i].PartialNextHourMeterAddress != "" || maintenances[i].PartialPreviousHourMeterAddress != "")
                        {
                            // get address
                            BIG.Static.BIG.AddressSplit(maintenances[i].PartialPreviousHourMeterAddress, ref addressPartialPre, ref gatewayInstanceAddressPartialPre);
                            BIGCustomInterfaceAddress customInterfaceAddressPartialPre = bigQuery.Address2Address(gatewayInstanceAddressPartialPre, addressPartialPre, "");
                            BIG.Static.BIG.AddressSplit(maintenances[i].PartialNextHourMeterAddress, ref addressPartialpost, ref gatewayInstanceAddressPartialpost);
                            BIGCustomInterfaceAddress customInterfaceAddressPartialpost = bigQuery.Address2Address(gatewayInstanceAddressPartialpost, addressPartialpost, "");

                            // calendario da database
                            BIGCalendarDB calendar = null;
                            // A calendar that cannot be loaded leaves both partial addresses
                            // unchanged.
                            if (this.bigQuery.GetCalendarByID(maintenances[i].IdCalendar, ref calendar))
                            {
                                // GetFirstDayAfterDate gives the next scheduled day.
                                // DateTime.MinValue means there is none, and then the next partial
                                // address is left unchanged.
                                DateTime dateStart = calendar.GetFirstDayAfterDate(DateTime.Now);

                                if (customInterfaceAddressPartialPre != null)
                                {

                                    int index = this.maintenanceAddresses.FindIndex(add => add.Address == addressPartialPre);

                                    // calcolo da data ultima esecuzione
                                    if (maintenances[i].DateTimeLastExecution != DateTime.MinValue)
                                    {
                                        // Skipped while DateTimeLastExecution is MinValue.
                                        // Convert.ToInt32 on a double rounds to the nearest
                                        // integer with ties to even, so 36.5 hours becomes 36 and
                                        // 37.5 becomes 38.
                                        UpdateAddress(customInterfaceAddressPartialPre, Convert.ToInt32((DateTime.Now - maintenances[i].DateTimeLastExecution).TotalHours).ToString(), this.maintenanceAddresses[index]);
                                        this.bigLogger.Log(1, "timerMaintenance_Elapsed: updated partial address previous to value " + (DateTime.Now - maintenances[i].DateTimeLastExecution).TotalHours);

                                    }
                                }
                                if (dateStart != DateTime.MinValue)
                                if (customInterfaceAddressPartialpost != null)
                                {

                                    // Hours until the next calendar day, rounded the same way; for
                                    // example, a day 49.6 hours away writes "50".
                                    int index = this.maintenanceAddresses.FindIndex(add => add.Address == addressPartialpost);
                                    // calcolo da data prossima esecuzione calendario - now
                                    UpdateAddress(customInterfaceAddressPartialpost, Convert.ToInt32((dateStart -DateTime.Now).TotalHours).ToString(), this.maintenanceAddresses[index]);
                                    this.bigLogger.Log(1, "timerMaintenance_Elapsed: updated partial address next to value " + Convert.ToInt32((dateStart - DateTime.Now).TotalHours).ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // log exception
                this.bigLogger.Log(99, GetType().Name, "timerMaintenance_Elapsed", ex.Message);
            }
            finally
            {
                // Set in finally, so later runs come every 300000 ms even when this run threw.
                this.timerMaintenanceHourMeter.Interval = 300000; // 5 min
                this.timerMaintenanceHourMeter.Start();
            }
        }

        /// <summary>
        /// Passes a computed value to HandleAddressReceived as a WriteFromDevice update for the
        /// resolved address, using the HiLevelDataFormat of the matching BIGGatewayAddress entry. A
        /// null AddressKNX throws at the format access.
        /// </summary>
        public void UpdateAddress(BIGCustomInterfaceAddress Address, string Value, BIGGatewayAddress AddressKNX)
        {

            List<BIGGatewayAddress> buNotelaborate = null;
            HandleAddressReceived(Address.Address, Value, null, (int)UpdateCase.WriteFromDevice, AddressKNX.HiLevelDataFormat,
                                   0, false, false, false, "", ref AddressKNX, "", ref buNotelaborate, false);
        }

        #endregion
    }
}

/*
 * Relays messages between logged-in TCP clients and a set of downstream final gateways, which are
 * read from the database for this master's mDBID. At start, ReloadGateways builds one status entry
 * and one BIGGatewayClient per qualifying gateway and wires each client's events back to the
 * handlers here. LoadBIGAddressesFromDB then loads the master's own address table, which is used
 * to scale refresh values. Requests for a final gateway are forwarded, and each is kept in
 * _listMessagesObjects under the final gateway's message ID, so the confirmation or info reply can
 * go back to the right client with that client's own message ID. Stop writes every gateway as
 * disconnected to the database and empties the shared lists.
 */
using System;
using System.Reflection;
using System.Data;
using System.Data.SqlClient;
using System.ServiceProcess;
using System.Threading;
using System.Xml;
using System.Collections.Generic;
using BIG.Gateways.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using BIG.Database.Classes;

namespace BIG.Gateways
{
    public partial class MasterGateway : BIGGatewayServer
    {
        #region PROTECTED METHODS
        //======================================================================================================================================
        /// <summary>
        /// Override BIGGatewayServer method called before Server Start and after Gateways Settings Load
        /// </summary>
        /// <param name="DevicekindInt">integer value of Device_Kind to be used by gateway to transmit integer value</param>
        /// <param name="DevicekindString">integer value of Device_Kind to be used by gateway to transmit string value</param>
        /// <param name="DevicekindBoolean">integer value of Device_Kind to be used by gateway to transmit boolean value</param>
        /// <returns>true if all operation performed success</returns>
        public override bool FinalGatewayStart(int DevicekindInt = 0, int DevicekindString = 0, int DevicekindBoolean = 0)
        {
            // Result stays false unless all three start-up steps complete. Any exception is logged
            // and turned into a false return, so the caller sees a failed start rather than an
            // exception.
            bool Result = false;
            try
            {
                // ReloadGateways polls the database once a second until it finds final gateways
                // for mDBID, or until clients already exist. Start-up cannot complete while the
                // gateway table has no rows for this master.
                ReloadGateways();
                // Writes the master's own start to the gateway log under Defines.GUID_EMPTY.
                // UpdateGatewayStatusOnDB uses the same key for the master's row when reloading
                // and stopping.
                bigQuery.InsertIntoLogGateways(Defines.GUID_EMPTY, "Master Gateway", LogGatewaySuccessFailed.success, default(LogGatewayEventKind), GatewayStatus.Connected);
                // The address table is loaded after the gateways. ExecuteOperationRefresh reads
                // Factor and Offset from these entries, so refresh values stay unscaled until this
                // list is filled.
                LoadBIGAddressesFromDB();
                Result = true;
            }
            catch (Exception e)
            {
                bigLogger.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            return Result;
        }
        //======================================================================================================================================
        /// <summary>
        /// Override BIGGatewayServer method for additional operations performed before stop
        /// </summary>
        protected override void FinalGatewayStop()
        {
            // Logged before any cleanup, so the log shows the stop request even if a later step
            // throws.
            bigLogger.LogAlways(instanceGUID + " Stopping...", GetType().Name, MethodBase.GetCurrentMethod().Name);
            // PreStop runs while _listFinalGatewayConnectionStatus is still populated, so each
            // final gateway's row is written as disconnected before the entries are cleared just
            // below. Calling it after the Clear would leave the database rows in their last state.
            PreStop();
            try
            {
                // The null checks let stop run even when start-up failed before these lists were
                // created. Status entries are cleared first, then the clients are disposed.
                if (_listFinalGatewayConnectionStatus != null)
                    _listFinalGatewayConnectionStatus.Clear();

                // Disposes every final gateway client and empties _listFinalGatewayClients before
                // the pending requests that belong to those clients are dropped.
                ClearFinalGatewayClients();
                // Takes the same lock as AddMessageToList and the reply handlers, so a
                // confirmation arriving during stop cannot index into a half-cleared list.
                lock (_lockListMessagesObjects)
                {
                    if (_listMessagesObjects != null)
                        _listMessagesObjects.Clear();
                }
                // _lockListClientConnected is also taken by Login, Logout and
                // RemoveClientConnected, so a login racing with stop either finishes before the
                // Clear or waits for it.
                lock (_lockListClientConnected)
                {
                    if (_listGatewayClientsDetails != null)
                        _listGatewayClientsDetails.Clear();
                }
                bigLogger?.LogAlways(base.InstanceGUID + " Cleared all hashtables and lists.", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception e)
            {
                bigLogger.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

        }
        //======================================================================================================================================
        /// <summary>
        /// Override BIGGatewayServer method called when client connection close
        /// </summary>
        /// <param name="TCPHost">Host (IP address) of disconnected client</param>
        /// <param name="TCPPort">Port of disconnected client</param>
        protected override void FinalGatewayRemoveClientTCPFromList(string TCPHost, int TCPPort)
        {
            // Called with the endpoint of a TCP client that has closed. The lookup uses host and
            // port together, so two clients on the same host with different ports are told apart.
            try
            {
                bigLogger?.LogVerbose(string.Format("Requested remove of {0}:{1}", TCPHost, TCPPort), this.GetType().Name, MethodBase.GetCurrentMethod().Name);
                // RemoveClientConnected returns true even when no entry matched, so the client
                // list is rebroadcast after every disconnect unless the removal itself threw.
                if (RemoveClientConnected(TCPHost, TCPPort))
                {
                    // The remaining clients get the rebuilt <Clients> XML as a spontaneous Info
                    // message with code 5005, under a fresh master message ID and the master's
                    // instanceGUID.
                    SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), true, instanceGUID, InfoLevel.Info, 5005, "Connected clients list", GetClientInfoList()));
                }
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Override BIGGatewayServer method called when address requested to read
        /// </summary>
        /// <param name="InstanceGUIDToRead">Device InstanceGUID</param>
        /// <param name="AddressToRead">Address to read</param>
        /// <param name="MinDelayFromLastRead">Min read delay since last read</param>
        protected override void FinalGatewayOnAddressReadRequest(string InstanceGUIDToRead, string AddressToRead, double MinDelayFromLastRead)
        {
            // Nothing to do!
        }
        //======================================================================================================================================
        /// <summary>
        /// Override BIGGatewayServer method for ping command on device
        /// </summary>
        /// <param name="Address">Device address</param>
        protected override void FinalGatewayOnDevicePingRequest(string Address)
        {
            // Nothing to do!
        }
        //======================================================================================================================================
        /// <summary>
        /// Override BIGGatewayServer method for retrieve device status connection
        /// </summary>
        protected override bool FinalGatewayDeviceConnected()
        {
            // if here connection ok.
            return true;
        }
        //======================================================================================================================================

        /// <summary>
        /// Event raised when a Final Gateway sends an info message
        /// </summary>
        private void FinalGatewayEvent_OnGatewayClientInfoMessage(BIGGatewayClient Sender, long MessageID, string InstanceGUID, int InfoCode, InfoLevel InfoLevel, string InfoDescription, string InfoParameters, bool SpontaneousEmission)
        {
            // Two jobs per info message. First it updates the sender's connection-status entry.
            // Then it routes the message either to every logged-in client (spontaneous) or back to
            // the one client whose forwarded request it answers.
            try
            {
                // update finalgateway status
                if (_listFinalGatewayConnectionStatus != null && _listFinalGatewayConnectionStatus.Count > 0)
                {
                    // The entry is matched on Sender.InstanceGUID. The InstanceGUID parameter is
                    // used only to route and label the outgoing message further down.
                    int selectedFinalGateway = _listFinalGatewayConnectionStatus.FindIndex(fgStatus => fgStatus.InstanceGUID == Sender.InstanceGUID);
                    // --------------------------------------------------------
                    // Gestione risposta al Hello
                    // --------------------------------------------------------
                    if (selectedFinalGateway > -1 && _listFinalGatewayConnectionStatus[selectedFinalGateway] != null)
                    {
                        // Aggiorna flag stato device e tcp
                        if (InfoCode == 10007 /*ComandValueAck*/ || InfoCode == 3000 /*ConnectionStatusChange*/ || InfoCode == 3001 /*DeviceConnected*/)
                        {
                            // Any of the three listed codes rewrites the device flag: true only
                            // for 3001, false for 10007 and 3000. The database status is then
                            // recomputed from this flag together with the entry's current TCP
                            // flag.
                            _listFinalGatewayConnectionStatus[selectedFinalGateway].DeviceConnected = InfoCode == 3001;
                            UpdateGatewayStatusOnDB(_listFinalGatewayConnectionStatus[selectedFinalGateway].InstanceGUID, _listFinalGatewayConnectionStatus[selectedFinalGateway].TCPConnected, _listFinalGatewayConnectionStatus[selectedFinalGateway].DeviceConnected);
                        }
                        // Gestione tentativi hello!
                        if (InfoCode == 5004 /*Hello_BIG*/)
                        {
                            // A HelloAttempt count above 1 when the hello reply arrives is written
                            // to the gateway log as ServiceRespondToHello. A count of 0 or 1 logs
                            // nothing.
                            if (_listFinalGatewayConnectionStatus[selectedFinalGateway].HelloAttempt > 1)
                            {
                                // The logged status follows the device flag: Connected when the
                                // device is flagged connected, otherwise NotConnected.
                                GatewayStatus statusToSet = GatewayStatus.Connected;

                                if (!_listFinalGatewayConnectionStatus[selectedFinalGateway].DeviceConnected)
                                    statusToSet = GatewayStatus.NotConnected;

                                bigQuery.InsertIntoLogGateways(_listFinalGatewayConnectionStatus[selectedFinalGateway].InstanceGUID, _listFinalGatewayConnectionStatus[selectedFinalGateway].gatewayName, LogGatewaySuccessFailed.success, LogGatewayEventKind.ServiceRespondToHello, statusToSet);
                            }

                            // The timestamp, the attempt counter and the missed-hello flag are
                            // reset together, which restarts the hello tracking for this final
                            // gateway from zero.
                            _listFinalGatewayConnectionStatus[selectedFinalGateway].LastHelloReceived = DateTime.Now;
                            _listFinalGatewayConnectionStatus[selectedFinalGateway].HelloAttempt = 0;
                            _listFinalGatewayConnectionStatus[selectedFinalGateway].sendedMessageOnMissedHello = false;
                            bigLogger.LogAlways(string.Format("CheckAliveBIGServices received hello from {0}", Sender), null, null);
                        }
                    }
                }
                //Spontaneous -> vado in broadcast
                if (SpontaneousEmission)
                {
                    // Spontaneous messages keep the final gateway's own MessageID and go to each
                    // logged-in client. Entries with a null ClientManager are skipped by the
                    // null-conditional call.
                    foreach (GatewayClientDetails client in _listGatewayClientsDetails)
                    {
                        client.ClientManager?.SendData(MakeMessage.MakeInfoMessage(MessageID, SpontaneousEmission, InstanceGUID, InfoLevel, InfoCode, InfoDescription, InfoParameters));
                    }
                }
                else
                {
                    // estraggo la richiesta
                    lock (_lockListMessagesObjects)
                    {
                        // A reply is matched on the final gateway GUID plus the final gateway's
                        // message ID. This is the same pair that AddMessageToList stores when
                        // ElaborateNewMessage forwards a request.
                        int numMessageToSend = _listMessagesObjects.FindIndex(message => message.InstanceGUID == InstanceGUID && message.IDMessageFinalgateway == MessageID);

                        // The reply is rewritten with IDMessageMaster, the ID from the client's
                        // original request. Example: a client sends message 42, the forward gets
                        // final ID 7, and the reply carrying 7 reaches the client as 42. The entry
                        // is then removed, so a second reply with ID 7 is ignored.
                        if (numMessageToSend > -1 && numMessageToSend < _listMessagesObjects.Count)
                        {
                            _listMessagesObjects[numMessageToSend].Client?.SendData(MakeMessage.MakeInfoMessage(_listMessagesObjects[numMessageToSend].IDMessageMaster, SpontaneousEmission, InstanceGUID, InfoLevel, InfoCode, InfoDescription, InfoParameters));
                            // rimuovo dalla lista
                            _listMessagesObjects.RemoveAt(numMessageToSend);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bigLogger.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Event raised when a Final Gateway reports an error
        /// </summary>
        private void FinalGatewayEvent_OnGatewayClientError(BIGGatewayClient Sender, int ErrorCode, string ErrorDescription)
        {
            try
            {
                // Errors are logged in every case, but they are forwarded to clients only when the
                // sender is known and at least one client is logged in.
                if (Sender != null)
                {
                    bigLogger.LogError(string.Format("{0}, ErrorCode = {1}, ErrorDescription = {2}", Sender, ErrorCode, ErrorDescription), GetType().Name, MethodBase.GetCurrentMethod().Name);

                    // forwarding refresh to all clients
                    if (_listGatewayClientsDetails != null && _listGatewayClientsDetails.Count > 0)
                    {
                        string usedInstanceGUID;
                        usedInstanceGUID = Sender.InstanceGUID;
                        // A sender with an empty InstanceGUID is reported to clients under the
                        // master's own instanceGUID instead.
                        if (usedInstanceGUID == "")
                            usedInstanceGUID = instanceGUID;

                        // Sent as a spontaneous Error-level info message that carries the final
                        // gateway's error code and description unchanged, with an empty parameters
                        // field.
                        SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), true, usedInstanceGUID, InfoLevel.Error, ErrorCode, ErrorDescription, ""));
                    }
                }
                else
                {
                    bigLogger.LogError(string.Format("Sender is NULL, ErrorCode = {0}, ErrorDescription = {1}", ErrorCode, ErrorDescription), GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception e)
            {
                bigLogger.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Event raised when a Final Gateway sends a data message
        /// </summary>
        private void FinalGatewayEvent_OnGatewayClientDataMessage(BIGGatewayClient Sender, long MessageID, string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat, Priority Priority, UpdateCase UpdateCase, DateTime TimeStamp, string SourceClientInstanceGUID)
        {
            try
            {
                // The value is stored first, with the timestamp turned to text by
                // DateTime.ToString and "it" passed alongside. It is then relayed to every
                // logged-in client, keeping the final gateway's MessageID and the source client
                // GUID, so the originating client can recognise its own change.
                bigQuery.UpdateLastAddressValue(InstanceGUID, Address, Value, TechValue, TimeStamp.ToString(), "it");
                // send the datachange message to all connected clients
                SendMessage2Clients(MakeMessage.MakeDataMessage(MessageID, "Data", InstanceGUID, Address, TechValue, Value, HiLevelDataFormat, Priority, UpdateCase, SourceClientInstanceGUID));
            }
            catch (Exception e)
            {
                bigLogger.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Event if change status of Final Gateway TCP Connection
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="ConnectionStatus"></param>
        private void FinalGatewayEvent_OnGatewayClientConnectionStatusChange(BIGGatewayClient Sender, bool ConnectionStatus)
        {
            try
            {
                // forwarding refresh to all clients
                string usedInstanceGUID;
                // Sender is dereferenced at once, so a null sender goes straight to the catch
                // block and nothing is sent or stored.
                usedInstanceGUID = Sender.InstanceGUID;

                // As in the error handler, an empty sender GUID is replaced by the master's
                // instanceGUID for the messages sent to clients.
                if (usedInstanceGUID == "")
                    usedInstanceGUID = instanceGUID;

                // On TCP loss the device flag is forced to false as well, so it is not left true
                // after the link drops. On connect, the final gateway is asked AreYouConnected,
                // and its reply sets the device flag through the info-message handler.
                int selectedFinalGateway = _listFinalGatewayConnectionStatus.FindIndex(connectionStatus => connectionStatus.InstanceGUID == Sender.InstanceGUID);
                if (selectedFinalGateway > -1)
                {
                    _listFinalGatewayConnectionStatus[selectedFinalGateway].TCPConnected = ConnectionStatus;
                    if (!_listFinalGatewayConnectionStatus[selectedFinalGateway].TCPConnected)
                        _listFinalGatewayConnectionStatus[selectedFinalGateway].DeviceConnected = false;
                    else
                    {
                        // The generated request ID is discarded, so the reply is never stored in
                        // _listMessagesObjects. It still updates the status entry in the
                        // info-message handler, but it is relayed to clients only if the final
                        // gateway marks it spontaneous.
                        Sender.GetInfo(out long MessageIDToSend, Sender.InstanceGUID, (int)InfoCode.AreYouConnected);
                    }
                }
                string InfoDescription = "";
                bool deviceConnectionStatus = false;
                if (ConnectionStatus)
                {
                    InfoDescription = string.Format("Connected to Final Gateway {0}", Sender);
                    // On connect, the device state passed to the database is whatever the entry
                    // holds at this moment.
                    deviceConnectionStatus = _listFinalGatewayConnectionStatus[selectedFinalGateway].DeviceConnected;
                    SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), true, usedInstanceGUID, InfoLevel.Info, (int)GatewayError.ServiceConnectionOK, InfoDescription, ""));
                }
                else
                {
                    InfoDescription = string.Format("TCP connection lost with Final Gateway {0}", Sender);
                    // On disconnect deviceConnectionStatus stays false. UpdateGatewayStatusOnDB
                    // ignores the device flag when TCP is down, so the row becomes Unknown.
                    SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), true, usedInstanceGUID, InfoLevel.Error, (int)GatewayError.ConnectionLost, InfoDescription, ""));
                }

                bigLogger?.LogAlways(InfoDescription, GetType().Name, MethodBase.GetCurrentMethod().Name);
                // update db with gateway status
                UpdateGatewayStatusOnDB(Sender.InstanceGUID, ConnectionStatus, deviceConnectionStatus);

            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Event raised when a Final Gateway confirms a forwarded request
        /// </summary>
        private void FinalGatewayEvent_OnGatewayClientConfirmationMessage(BIGGatewayClient Sender, long MessageID, string InstanceGUID, string Result, int ErrorCode, string ErrorDescription, string Parameters)
        {
            // Confirmations are matched like info replies, on the sender's GUID and the final
            // gateway's message ID, and each entry is used once and then removed.
            try
            {
                // estraggo la richiesta
                lock (_lockListMessagesObjects)
                {
                    int numMessageToSend = _listMessagesObjects.FindIndex(message => message.InstanceGUID == Sender.InstanceGUID && message.IDMessageFinalgateway == MessageID);

                    if (numMessageToSend > -1)
                    {
                        // The client first gets the acknowledge message built here, then an ACK or
                        // NACK from SendACK or SendNACK, all under IDMessageMaster. Result is
                        // compared with the exact string ACK, so any other text, including lower
                        // case, takes the NACK path.
                        _listMessagesObjects[numMessageToSend].Client.SendData(MakeMessage.MakeAcknowledgeMessage(_listMessagesObjects[numMessageToSend].IDMessageMaster, Result, ErrorCode.ToString(), ErrorDescription, Parameters));
                        if (Result == "ACK")
                            SendACK(_listMessagesObjects[numMessageToSend].IDMessageMaster, _listMessagesObjects[numMessageToSend].Client, Parameters);
                        else
                            SendNACK(_listMessagesObjects[numMessageToSend].IDMessageMaster, ErrorCode.ToString(), ErrorDescription, _listMessagesObjects[numMessageToSend].Client, Parameters);

                        // rimuovo dalla lista
                        _listMessagesObjects.RemoveAt(numMessageToSend);
                    }
                }
            }
            catch (Exception e)
            {
                bigLogger.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Add message to List
        /// </summary>
        /// <returns></returns>
        private void AddMessageToList(string InstanceGUID, long FinalMessageID, int DBID_MessageID, BIGTCPClient RequestTCPClient)
        {
            // Negative IDs are not stored; ElaborateNewMessage starts FinalMessageIDToUse at -1.
            // Any reply that would have used such a request finds no match in the handlers and is
            // dropped.
            if (FinalMessageID > -1)
            {
                lock (_lockListMessagesObjects)
                {
                    // Each entry links the final gateway GUID and its message ID to the client's
                    // original message ID and TCP client. The confirmation and info handlers need
                    // all four to route the answer back.
                    _listMessagesObjects.Add(new MessageObject(InstanceGUID,
                                                                    FinalMessageID,
                                                                    DBID_MessageID,
                                                                    RequestTCPClient));
                }
            }
            else
            {
                bigLogger?.LogVerbose(string.Format("Message not added! FinalMessageID: {0}, MessageID: {1} | From {3}:{4} to {2}", FinalMessageID, DBID_MessageID, InstanceGUID, RequestTCPClient.TCPClientIP, RequestTCPClient.TCPClientPort));
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Request Gateways from database
        /// </summary>
        private void ReloadGateways()
        {
            //Creo la lista dei gateway connessi
            try
            {
                bigLogger.LogAlways(instanceGUID + " Load related final gateway...", GetType().Name, MethodBase.GetCurrentMethod().Name);
                List<BIGGatewayDB> listGateways = new List<BIGGatewayDB>();

                // The loop has no retry limit. It queries every 1000 ms until the database returns
                // gateways for mDBID or final gateway clients already exist.
                bool Completed = false;

                while (Completed == false)
                {
                    bigQuery.GetGatewaysByMasterID(mDBID, out listGateways);

                    // On a reload triggered by RESERVED_RELOAD_GATEWAYS, existing clients satisfy
                    // the condition after one query even if the database now returns no rows.
                    Completed = ((_listFinalGatewayClients != null && _listFinalGatewayClients.Count > 0) || (listGateways != null && listGateways.Count > 0));

                    if (!Completed)
                        Thread.Sleep(1000);
                }

                // Completed is always true here, because the loop above can only exit with it set.
                if (Completed == true)
                {
                    // The out parameter of CreateConnectionDeviceKinds overwrites -1. The
                    // resulting device kind is used for every connection address created during
                    // this reload.
                    int DeviceKindConnection = -1;
                    CreateConnectionDeviceKinds(ref bigQuery, out DeviceKindConnection);

                    // Two fixed TCP connection addresses are created under the master's GUID on
                    // every reload. Their three parts are the ones the non-GUID Read branch of
                    // ElaborateNewMessage answers.
                    CreateVariableAddress(ref bigQuery, "BIGOmnia", "Connection", "TCP", "BIG Omnia TCP connection", DeviceKindConnection, Defines.MASTERGATEWAY_INSTANCEGUID, false, 0, "", true);
                    CreateVariableAddress(ref bigQuery, "Master", "Connection", "TCP", "Master Gateway TCP connection", DeviceKindConnection, Defines.MASTERGATEWAY_INSTANCEGUID, false, 0, "", true);

                    // Existing clients and pending requests are dropped only when the query
                    // returned rows, so an empty result leaves the current connections in place.
                    if (listGateways != null && listGateways.Count > 0)
                    {
                        // ClearFinalGatewayClients
                        ClearFinalGatewayClients();
                        // INITIALIZE MESSAGE LIST
                        lock (_lockListMessagesObjects)
                        {
                            // Pending requests refer to the final gateway clients that were just
                            // disposed, so they are cleared with them.
                            if (_listMessagesObjects != null)
                                _listMessagesObjects.Clear();
                        }
                        //Populate list with new objects
                        foreach (BIGGatewayDB gateway in listGateways)
                        {
                            // Only active gateways whose Kind is neither Omnia nor WCS get a
                            // status entry and its three database addresses. All of these entries
                            // are created before any connection is opened, so the
                            // connection-status handler can find an entry when a client connects.
                            if (gateway.Active == true && gateway.Kind != GatewayKind.Omnia && gateway.Kind != GatewayKind.WCS)
                            {

                                AddFinalGatewayConnectionStatus(gateway, DeviceKindConnection);
                            }
                        }
                        // Half-second pause between creating the status entries and their
                        // addresses and opening the connections.
                        Thread.Sleep(500);
                        //CreateConnections
                        foreach (BIGGatewayDB gateway in listGateways)
                        {
                            if (gateway.Active == true && gateway.Kind != GatewayKind.Omnia && gateway.Kind != GatewayKind.WCS)
                            {
                                bigLogger.LogAlways(string.Format("Defined active Final Gateway: {0}", gateway), GetType().Name, MethodBase.GetCurrentMethod().Name);
                                // AddFinalGatewayClient keeps the client only if Connect succeeds.
                                // A gateway that is unreachable now has a status entry but no
                                // client, until a later settings load adds it again.
                                AddFinalGatewayClient(gateway);
                            }
                            else
                                bigLogger.LogAlways(string.Format("Defined NOT active Final Gateway: {0}", gateway), GetType().Name, MethodBase.GetCurrentMethod().Name);
                        }
                    }
                    else
                    {
                        bigLogger.LogAlways(instanceGUID + " Unable to load related final gateway: GetGatewaysByMasterID error or return 0 rows!", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    }
                    // The master's own row is set to Connected on every reload, including when no
                    // final gateway was loaded.
                    UpdateGatewayStatusOnDB(Defines.GUID_EMPTY, true, true);
                }
            }
            catch (Exception e)
            {
                bigLogger.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        private void PreStop()
        {
            // aggiorno flag stato device e tcp
            try
            {
                // Each final gateway row goes to Unknown, since both flags are passed as false,
                // and then the master's row does the same. The in-memory flags are cleared too, so
                // later reads report disconnected.
                foreach (FinalGatewayConnectionStatus status in _listFinalGatewayConnectionStatus)
                {
                    status.TCPConnected = false;
                    status.DeviceConnected = false;
                    UpdateGatewayStatusOnDB(status.InstanceGUID, status.TCPConnected, status.DeviceConnected);
                }
                bigLogger.LogInfo("PreStop...", GetType().Name, MethodBase.GetCurrentMethod().Name);
                UpdateGatewayStatusOnDB(Defines.GUID_EMPTY, false, false);
            }
            catch (Exception e)
            {
                bigLogger.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        private void UpdateGatewayStatusOnDB(string InstanceGUID, bool TCPConnected, bool DeviceConnected)
        {
            // Maps the two flags to a status. TCP and device up give Connected; TCP up with device
            // down gives NotConnected; TCP down gives Unknown whatever the device flag says.
            // Example: (true,false) gives NotConnected, and (false,true) gives Unknown.
            try
            {
                BIGGatewayDB Gateway;
                // A GUID with no gateway row makes the lookup return false, and the update is
                // skipped without a log entry.
                if (bigQuery.GetGatewayByInstanceGUID(InstanceGUID, out Gateway))
                {
                    GatewayStatus newStatus = GatewayStatus.Unknown;

                    if (TCPConnected)
                    {
                        if (DeviceConnected)
                            newStatus = GatewayStatus.Connected;
                        else
                            newStatus = GatewayStatus.NotConnected;
                    }
                    // The row is saved only when the status actually changes, so repeated events
                    // with the same flags do not write to the database.
                    if (Gateway.Status != newStatus)
                    {
                        Gateway.Status = newStatus;
                        Gateway.SaveChanges("MasterGateway");
                    }
                }
            }
            catch (Exception e)
            {
                bigLogger.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        private void Login(BIGTCPClient RequestTCPClient, string InstanceGUID, string Username, string MachineName, string OS, string Tag)
        {
            string ClientsInfoList;
            lock (_lockListClientConnected)
            {
                // A client logging in again with an InstanceGUID already in the list has that
                // entry overwritten, including its TCP client and login time, instead of gaining a
                // second entry.
                int numClient = _listGatewayClientsDetails.FindIndex(client => client.InstanceGUID == InstanceGUID);

                if (numClient > -1)
                {
                    _listGatewayClientsDetails[numClient].OperatingSystem = OS;
                    _listGatewayClientsDetails[numClient].UserName = Username;
                    _listGatewayClientsDetails[numClient].MachineName = MachineName;
                    _listGatewayClientsDetails[numClient].Tag = Tag;
                    _listGatewayClientsDetails[numClient].InstanceGUID = InstanceGUID;
                    _listGatewayClientsDetails[numClient].LoginTimestamp = DateTime.Now;
                    _listGatewayClientsDetails[numClient].ClientManager = RequestTCPClient;
                }
                else
                {
                    _listGatewayClientsDetails.Add(new GatewayClientDetails(InstanceGUID, Username, OS, MachineName, Tag, RequestTCPClient));
                }
            }
            // Once the list is updated, every logged-in client, including the new one, receives
            // the full clients list.
            ClientsInfoList = GetClientInfoList();
            SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), true, instanceGUID, InfoLevel.Info, 5005, "Connected clients list", ClientsInfoList));
            // The new client then gets three data messages per status entry, for addresses built
            // as GUID/Connection/Device, TCP and Summary, so it starts with the current connection
            // state without issuing reads. Example: a gateway with GUID G gives
            // G/Connection/Device, G/Connection/TCP and G/Connection/Summary.
            foreach (var item in _listFinalGatewayConnectionStatus)
            {
                RequestTCPClient.SendData(MakeMessage.MakeDataMessage(GetNewMessageID(), "Data", Defines.MASTERGATEWAY_INSTANCEGUID, string.Join("/", item.InstanceGUID, "Connection", "Device"), item.DeviceConnected_TechValue, item.DeviceConnected_Value, "BOOLEAN", Priority.Low, UpdateCase.UpdateCase_Update, ""));
                RequestTCPClient.SendData(MakeMessage.MakeDataMessage(GetNewMessageID(), "Data", Defines.MASTERGATEWAY_INSTANCEGUID, string.Join("/", item.InstanceGUID, "Connection", "TCP"), item.TCPConnected_TechValue, item.TCPConnected_Value, "BOOLEAN", Priority.Low, UpdateCase.UpdateCase_Update, ""));
                RequestTCPClient.SendData(MakeMessage.MakeDataMessage(GetNewMessageID(), "Data", Defines.MASTERGATEWAY_INSTANCEGUID, string.Join("/", item.InstanceGUID, "Connection", "Summary"), item.ConnectionSummary_TechValue, item.ConnectionSummary_Value, "INTEGER", Priority.Low, UpdateCase.UpdateCase_Update, ""));
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Performs the logout
        /// </summary>
        /// <param name="InstanceGUID">Instance GUID</param>
        private void Logout(string InstanceGUID)
        {
            lock (_lockListClientConnected)
            {
                // Logout matches on InstanceGUID. Unlike RemoveClientConnected, it does not end
                // periodical reads on the final gateways.
                int numClient = _listGatewayClientsDetails.FindIndex(client => client.InstanceGUID == InstanceGUID);
                // The notification loop runs inside the lock, so the list cannot change while the
                // updated clients list is being sent.
                if (numClient > -1 && numClient < _listGatewayClientsDetails.Count)
                {
                    //Rimuovo il client
                    _listGatewayClientsDetails.RemoveAt(numClient);

                    //Ricavo info per il messaggio da inviare
                    string ClientsInfoList = GetClientInfoList();
                    //Invio a tuti i client connessi la lista di quelli connessi
                    foreach (GatewayClientDetails item in _listGatewayClientsDetails)
                    {
                        if (item.InstanceGUID != InstanceGUID)
                            item.ClientManager.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), true, instanceGUID, InfoLevel.Info, 5005, "Connected clients list", ClientsInfoList));
                    }
                }
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Performs a refresh operation from FGs to all the clients
        /// </summary>
        /// <param name="RequestTCPClient">TCP Client that requested refreh</param>
        /// <param name="MessageID">Transaction ID</param>
        /// <param name="InstanceGUID">Gateway InstanceGUID</param>
        /// <param name="Address">Data change address</param>
        /// <param name="Value">Presentation value of datachange</param>
        /// <param name="GatewayDataFormat">Gateway data format </param>
        /// <param name="TimeStamp">Datachange timestamp</param>
        /// <param name="Priority">Data change message priority</param>
        private void ExecuteOperationRefresh(BIGTCPClient RequestTCPClient, int MessageID, string InstanceGUID, string Address, string Value, string GatewayDataFormat, DateTime Timestamp, Priority Priority, string SourceClientGUID, string DestinationClientGUID)
        {
            // Addresses starting with RESERVED_ are neither scaled nor stored. They are only
            // relayed and, on the broadcast path, acted on in the switch below.
            if (!Address.StartsWith("RESERVED_"))
            {
                //restituisce tutti gli address collegati alla variabile
                List<BIGGatewayAddress> selectedAddresses = _listAddresses.FindAll(addressKNX => addressKNX.RelatedToAddress(Address));
                //restituisce l'address collegata alla variabile, non ai relativi
                int numberAddress = _listAddresses.FindIndex(addressVirtual => addressVirtual.Address == Address);

                // Scaling happens only when the address is in _listAddresses and the value parses
                // as a number in welbeRiaCultureInfo; other values pass through unchanged.
                if (numberAddress > -1)
                {
                    if (double.TryParse(Value, System.Globalization.NumberStyles.Any, welbeRiaCultureInfo, out double TempValue))
                    {
                        // Example: value 20, Factor 0.1 and Offset 5 give 20*0.1+5 = 7, rounded to
                        // five decimals and written back in the same culture. This scaled text is
                        // stored and broadcast in place of the received one.
                        TempValue = Math.Round(Convert.ToDouble(TempValue * _listAddresses[numberAddress].Factor + _listAddresses[numberAddress].Offset), 5);
                        Value = TempValue.ToString(welbeRiaCultureInfo);
                    }
                }

                // prepare data to be stored in tbl_LastAddressValues and tbl_AddressesFilter
                AddAddressValueUpdate(instanceGUID, Address, Value, Value, 0.0, Timestamp, (int)UpdateCase.UpdateCase_Update, (int)Priority, GatewayDataFormat);
                // store data in tbl_LastAddressValues
                bigQuery.UpdateLastAddressValue(instanceGUID, Address, Value, Value, Timestamp.ToString(), "it");
            }

            // destinationGW stays -1 when no destination GUID is given or when that GUID is not
            // logged in. Both cases fall back to a broadcast.
            int destinationGW = -1;

            if (DestinationClientGUID.Length > 0)
                destinationGW = _listGatewayClientsDetails.FindIndex(client => client.InstanceGUID == DestinationClientGUID);

            // message sent to all the clients
            if (DestinationClientGUID.Length == 0 || destinationGW < 0)
            {
                for (int f = 0; f < _listGatewayClientsDetails.Count; f++)
                {
                    // A client is skipped only when the address is RESERVED_ and the client is the
                    // one that sent it, unless its Tag is srvWCSService. Ordinary addresses reach
                    // every client, including the sender.
                    if (_listGatewayClientsDetails[f].Tag == "srvWCSService" || !Address.StartsWith("RESERVED_") ||
                        (Address.StartsWith("RESERVED_") && _listGatewayClientsDetails[f].InstanceGUID != SourceClientGUID))
                        _listGatewayClientsDetails[f].ClientManager.SendData(MakeMessage.MakeDataMessage(GetNewMessageID(), "Data", InstanceGUID, Address, Value, Value, GatewayDataFormat, Priority, UpdateCase.UpdateCase_Update, SourceClientGUID));
                }

                // The reserved-address actions run only on the broadcast path. A RESERVED_ refresh
                // aimed at a logged-in destination client is relayed but not acted on.
                switch (Address)
                {
                    case "RESERVED_RELOAD_GATEWAYS":
                        {
                            // Runs synchronously on the request path. The ACK below is sent only
                            // after the reload, including any wait in its retry loop, has
                            // finished.
                            ReloadGateways();
                            break;
                        }
                    case "RESERVED_HELLO_BIGOMNIA":
                        {
                            // Only the value "0" counts as a hello reply. The counter is reset,
                            // and if it was above 1 the response is logged against
                            // Defines.WCSSERVICE_INSTANCEGUID.
                            if (Value == "0")
                            {
                                if (_wcsServiceHelloAttempt > 1)
                                {
                                    bigQuery.InsertIntoLogGateways(Defines.WCSSERVICE_INSTANCEGUID, "srvBIGOmnia", LogGatewaySuccessFailed.success, LogGatewayEventKind.ServiceRespondToHello, GatewayStatus.Connected);
                                }
                                _wcsServiceHelloAttempt = 0;
                                bigLogger.LogAlways("CheckAliveBIGServices received hello from BIGOmnia", null, null);
                            }
                            break;
                        }
                }
            }
            else
            {
                //we have to send the message only to the targeted GW
                if (destinationGW > -1)
                    _listGatewayClientsDetails[destinationGW].ClientManager.SendData(MakeMessage.MakeDataMessage(GetNewMessageID(), "Data", InstanceGUID, Address, Value, Value, GatewayDataFormat, Priority, UpdateCase.UpdateCase_Update, SourceClientGUID));
            }
            // Every refresh is acknowledged to the requester with the MessageID it sent, whichever
            // path the message took.
            SendACK(MessageID, RequestTCPClient);
        }
        //======================================================================================================================================
        /// <summary>
        /// Retrieve clients infos
        /// </summary>
        /// <returns>clients infos</returns>
        private string GetClientInfoList()
        {
            // Concatenates one <Client> block per logged-in client inside <Clients>. With no
            // clients the result is the empty pair <Clients></Clients>.
            string ClientsInfos = "<Clients>";
            foreach (GatewayClientDetails client in _listGatewayClientsDetails)
            {
                ClientsInfos += GetClientInfo(client);
            }
            ClientsInfos += "</Clients>";
            return ClientsInfos;
        }
        //======================================================================================================================================
        /// <summary>
        /// Retrieve single client infos
        /// </summary>
        /// <param name="ClientDetails">Object with client details</param>
        /// <returns>Client infos</returns>
        private string GetClientInfo(GatewayClientDetails ClientDetails)
        {
            // Returns an empty string if building the block throws, so that client is left out and
            // the rest of the list is still built.
            string ClientInfo = "";
            try
            {
                ClientInfo = "<Client>"
                                + "<InstanceGUID>" + ClientDetails.InstanceGUID + "</InstanceGUID>"
                                + "<User>" + ClientDetails.UserName + "</User>"
                                + "<LoginTimestamp>" + BIG.Static.BIG.GetTimeStampWelbeRiaFormat(ClientDetails.LoginTimestamp) + "</LoginTimestamp>"
                                + "<MachineName>" + ClientDetails.MachineName + "</MachineName>"
                                + "<OS>" + ClientDetails.OperatingSystem + "</OS>"
                                + "<Tag>" + ClientDetails.Tag + "</Tag>"
                                + "<Host>" + ClientDetails.TCPClientIP + "</Host>"
                                + "<" + "Port" + ">" + ClientDetails.TCPClientPort + "</" + "Port" + ">"
                            + "</Client>";
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            return ClientInfo;
        }
        //======================================================================================================================================
        private void LoadBIGAddressesFromDB()
        {
            var DBConnection = new SqlConnection();
            SqlDataReader pTableReader = null;
            try
            {
                // _listAddresses is replaced before the query runs, so a database failure leaves
                // it empty rather than holding the previously loaded addresses.
                _listAddresses = new List<BIGGatewayAddress>();

                DBConnection.ConnectionString = dbConnectionString;
                var Query = new SqlCommand
                {
                    Connection = DBConnection,
                    CommandType = CommandType.Text
                };
                DBConnection.Open();
                //----------------------------------
                Query.CommandText = "SELECT [ADDRESSES].[ADDRESS],[ADDRESSES].[NAME],[ADDRESSES].FACTOR,[ADDRESSES].OFFSET,[DEVICE_KINDS].[HILEVELDATAFORMAT],[DEVICE_KINDS].[GATEWAYDATAFORMAT],[ADDRESSES].[PRIORITY],[ADDRESSES].[RELATED_ADDRESSES],[SEND_ON_VALUE_MIN_CHANGE],[SEND_ON_SECONDS_ELAPSED],[MAX_ALLOWED_VALUE],[MIN_ALLOWED_VALUE],[LOG_OFFSET],[RESTORE_AFTER_RESET],[PHYSICAL_ADDRESS],[LASTVALUE],ADDRESSES.FACTOR, ADDRESSES.OFFSET,[MAX_ALLOWED_VALUE_LOG],[MIN_ALLOWED_VALUE_LOG]  FROM ADDRESSES INNER JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID]=[ADDRESSES].[ID_DEVICE_KIND] LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.ID_ADDRESS=ADDRESSES.ID AND SEND_FLAG=1 LEFT OUTER JOIN DEVICES ON DEVICES.ID=ADDRESSES_DEVICES.ID_DEVICE WHERE [ADDRESSES].[INSTANCEGUID]='11111111-1111-1111-1111-111111111111'";
                //----------------------------------
                pTableReader = Query.ExecuteReader();
                // Each row is passed by reference to the BIGGatewayAddress constructor, which
                // reads the reader's current row. One entry is added per row.
                if (pTableReader.HasRows)
                {
                    while (pTableReader.Read())
                        _listAddresses.Add(new BIGGatewayAddress(ref pTableReader));
                }

                // The finally block still runs after this return, closing the reader and the
                // connection whether the load succeeded or threw.
                return;
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Both closes are guarded, since an exception in Open or ExecuteReader can leave
                // the reader null or the connection already closed.
                if (pTableReader != null && !pTableReader.IsClosed)
                {
                    pTableReader.Close();
                }
                if (DBConnection != null && DBConnection.State != ConnectionState.Closed)
                {
                    DBConnection.Close();
                }
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Override BIGGatewayServer for eleborate new xml messsage received
        /// </summary>
        /// <param name="RequestTCPClient">client object that sended message</param>
        /// <param name="DestinationInstanceGUID">Destination message InstanceGUID</param>
        /// <param name="MessageID">Message ID</param>
        /// <param name="Operation">Message operation type</param>
        /// <param name="XMLMessageReceived">Message object</param>
        protected override void MasterGateway_ElaborateNewMessage(BIGTCPClient RequestTCPClient, string DestinationInstanceGUID, int MessageID, string Operation, XmlDocument XMLMessageReceived)
        {
            // Dispatch order matters. Refresh is handled first whatever its destination, then
            // values for the WCS service GUID, then operations addressed to the master GUID.
            // Everything else is handled locally or forwarded to a final gateway.
            try
            {
                // true means handle locally. It becomes false only when the destination looks like
                // a final gateway and final gateway clients exist, and it is later reused to hold
                // the outcome of the forwarding call.
                bool result = true;
                BIGGatewayClient selectedFinalGateway = null;

                if (Operation == "Refresh")
                {
                    //Estraggo gli Elementi
                    XmlNodeList elemAddress = XMLMessageReceived.GetElementsByTagName("Address");
                    // Address and Value are required. A missing element makes the XmlNodeList
                    // indexer return null, the dereference throws, and the outer catch logs it
                    // without sending a reply.
                    string address = elemAddress[0].InnerXml;

                    XmlNodeList elemGatewayDataFormat = XMLMessageReceived.GetElementsByTagName("GatewayDataFormat");
                    string GatewayDataFormat;
                    // Optional elements fall back to defaults: GatewayDataFormat STRING, TimeStamp
                    // now, Priority Low, and empty source and destination client GUIDs.
                    if (elemGatewayDataFormat[0] != null)
                        GatewayDataFormat = elemGatewayDataFormat[0].InnerXml;
                    else
                        GatewayDataFormat = "STRING";


                    XmlNodeList elemValue = XMLMessageReceived.GetElementsByTagName("Value");
                    string value;
                    // For XML-format values the inner markup is kept, so nested elements survive.
                    // Every other format takes only the text content.
                    if (GatewayDataFormat.ToUpper() == "XML")
                        value = elemValue[0].InnerXml;
                    else
                        value = elemValue[0].InnerText;

                    XmlNodeList elemTimestamp = XMLMessageReceived.GetElementsByTagName("TimeStamp");
                    DateTime TimeStamp;
                    if (elemTimestamp[0] != null)
                        TimeStamp = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(elemTimestamp[0].InnerXml);
                    else
                        TimeStamp = DateTime.Now;


                    XmlNodeList elemPriority = XMLMessageReceived.GetElementsByTagName("Priority");
                    Priority priority;
                    // The integer is cast straight to the enum, so a number outside its named
                    // members is passed on as is.
                    if (elemPriority[0] != null)
                        priority = (Priority)Convert.ToInt32(elemPriority[0].InnerXml);
                    else
                        priority = Priority.Low;

                    XmlNodeList elemSourceClientGUID = XMLMessageReceived.GetElementsByTagName("SourceClientGUID");
                    string SourceClientGUID;
                    if (elemSourceClientGUID[0] != null)
                        SourceClientGUID = elemSourceClientGUID[0].InnerXml;
                    else
                        SourceClientGUID = "";

                    XmlNodeList elemDestinationClientGUID = XMLMessageReceived.GetElementsByTagName("DestinationClientGUID");
                    string DestinationClientGUID;
                    if (elemDestinationClientGUID[0] != null)
                        DestinationClientGUID = elemDestinationClientGUID[0].InnerXml;
                    else
                        DestinationClientGUID = "";

                    //managing datachange received from another gateway (GATEWAYSERVER protocol)
                    ExecuteOperationRefresh(RequestTCPClient, MessageID, DestinationInstanceGUID, address, value, GatewayDataFormat, TimeStamp, priority, SourceClientGUID, DestinationClientGUID);
                }
                else if (DestinationInstanceGUID == Defines.WCSSERVICE_INSTANCEGUID)
                {
                    // ------------------------------------------------------------------------------
                    // Gestione refresh Service WCS (Hello)
                    // ------------------------------------------------------------------------------
                    XmlNodeList elemValue = XMLMessageReceived.GetElementsByTagName("Value");
                    // Value is read before Address is checked. When Address is absent, nothing is
                    // stored or broadcast and no reply is sent.
                    string value = elemValue[0].InnerText;

                    XmlNodeList elemAddress = XMLMessageReceived.GetElementsByTagName("Address");
                    if (elemAddress.Count > 0)
                    {
                        string address = elemAddress[0].InnerXml;

                        XmlNodeList elemSourceClientGUID = XMLMessageReceived.GetElementsByTagName("SourceClientGUID");
                        // Unlike in Refresh, SourceClientGUID is required here.
                        string SourceClientGUID = elemSourceClientGUID[0].InnerXml;

                        // prepare data to be stored in tbl_LastAddressValues and tbl_AddressesFilter
                        AddAddressValueUpdate(Defines.WCSSERVICE_INSTANCEGUID, address, value, value, 0.0, DateTime.Now, (int)UpdateCase.UpdateCase_Update, (int)Priority.Low, "BOOLEAN");
                        // message sent to all the clients
                        SendMessage2Clients(MakeMessage.MakeDataMessage(GetNewMessageID(), "Data", Defines.WCSSERVICE_INSTANCEGUID, address, value, value, "BOOLEAN", Priority.Low, UpdateCase.UpdateCase_Update, SourceClientGUID));
                    }
                }
                else if (DestinationInstanceGUID == Defines.MASTERGATEWAY_INSTANCEGUID)
                {
                    switch (Operation)
                    {
                        case ("Read"):
                            {
                                //Estraggo gli Elementi
                                XmlNodeList elemAddress = XMLMessageReceived.GetElementsByTagName("Address");
                                string address = elemAddress[0].InnerXml;

                                string[] addressPart = address.Split('/');

                                // Reads to the master expect exactly three '/'-separated parts,
                                // for example GUID/Connection/Device. GetUpperBound(0) == 2 means
                                // three elements.
                                if (addressPart.GetUpperBound(0) == 2)
                                {
                                    if (BIG.Static.BIG.IsValidGuid(addressPart[0]))
                                    {
                                        // A GUID first part selects a status entry. The other
                                        // parts are compared case-insensitively through ToUpper,
                                        // and a read that matches nothing gets no reply.
                                        int selectedStatus = _listFinalGatewayConnectionStatus.FindIndex(fgStatus => fgStatus.InstanceGUID == addressPart[0]);
                                        if (selectedStatus > -1 && addressPart[1].ToUpper() == "Connection".ToUpper())
                                        {
                                            if (addressPart[2].ToUpper() == "Device".ToUpper())
                                            {
                                                RequestTCPClient.SendData(MakeMessage.MakeDataMessage(MessageID, "Data", DestinationInstanceGUID, address, _listFinalGatewayConnectionStatus[selectedStatus].DeviceConnected_TechValue, _listFinalGatewayConnectionStatus[selectedStatus].DeviceConnected_Value, "BOOLEAN", Priority.Low, UpdateCase.UpdateCase_Response, ""));
                                            }
                                            else if (addressPart[2].ToUpper() == "TCP".ToUpper())
                                            {
                                                RequestTCPClient.SendData(MakeMessage.MakeDataMessage(MessageID, "Data", DestinationInstanceGUID, address, _listFinalGatewayConnectionStatus[selectedStatus].TCPConnected_TechValue, _listFinalGatewayConnectionStatus[selectedStatus].TCPConnected_Value, "BOOLEAN", Priority.Low, UpdateCase.UpdateCase_Response, ""));
                                            }
                                            else if (addressPart[2].ToUpper() == "Summary".ToUpper())
                                            {
                                                RequestTCPClient.SendData(MakeMessage.MakeDataMessage(MessageID, "Data", DestinationInstanceGUID, address, _listFinalGatewayConnectionStatus[selectedStatus].ConnectionSummary_TechValue, _listFinalGatewayConnectionStatus[selectedStatus].ConnectionSummary_Value, "INTEGER", Priority.Low, UpdateCase.UpdateCase_Response, ""));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (addressPart[0] == "BIGOmnia")
                                        {
                                            if (addressPart[1].ToUpper() == "Connection".ToUpper() && addressPart[2].ToUpper() == "TCP".ToUpper())
                                            {
                                                // The tech value is the computed bit with a leading
                                                // "0", while the presentation value is the bit
                                                // alone.
                                                string Value = BIG.Static.Conversion.GetBitFromBoolean((_listGatewayClientsDetails.FindIndex(client => client.Tag == "srvBIGOmnia" || client.Tag == "srvWCSService") < 0)).ToString();
                                                RequestTCPClient.SendData(MakeMessage.MakeDataMessage(MessageID, "Data", DestinationInstanceGUID, address, "0" + Value, Value, "BOOLEAN", Priority.Low, UpdateCase.UpdateCase_Response, ""));
                                            }
                                        }
                                        else if (addressPart[0] == "Master")
                                        {
                                            if (addressPart[1].ToUpper() == "Connection".ToUpper() && addressPart[2].ToUpper() == "TCP".ToUpper())
                                            {
                                                // The Master connection address is always answered
                                                // with fixed values, with UpdateCase_Response and
                                                // the request's own MessageID.
                                                RequestTCPClient.SendData(MakeMessage.MakeDataMessage(MessageID, "Data", DestinationInstanceGUID, address, "00", "0", "BOOLEAN", Priority.Low, UpdateCase.UpdateCase_Response, ""));
                                            }
                                        }
                                    }
                                }

                                break;
                            }
                        case ("ReloadConfig"):
                            {
                                bigLogger.Log(99, GetType().Name, "ElaborateNewMesasge", instanceGUID + " Reload configuration");
                                // ReloadConfig addressed to the master reloads only its own
                                // address table and leaves the final gateway connections alone.
                                LoadBIGAddressesFromDB();
                                SendACK(MessageID, RequestTCPClient);
                                break;
                            }
                        case ("AddressesReadLogRefresh"):
                            {
                                // While a refresh of addresses and logs is running, this only sets
                                // requestExecuteRefreshAddressesReadAndLogs instead of starting a
                                // second run. The ACK below goes out at once either way.
                                if (executingRefreshAddressesReadAndLogs)
                                {
                                    requestExecuteRefreshAddressesReadAndLogs = true;
                                }
                                else
                                    RefreshAddressesReadAndLogs();

                                SendACK(MessageID, RequestTCPClient);
                                break;
                            }
                    }
                }
                else
                {
                    // Any non-empty destination other than the master's instanceGUID and the empty
                    // GUID counts as a final gateway target when final gateway clients exist. From
                    // here on, result false means forward.
                    if (DestinationInstanceGUID != instanceGUID && DestinationInstanceGUID != Defines.GUID_EMPTY && DestinationInstanceGUID.Trim().Length > 0)
                    {
                        // ------------------------------------------------------------------------------
                        // This has to be forwarded to final gateways.
                        // ------------------------------------------------------------------------------
                        if (_listFinalGatewayClients != null && _listFinalGatewayClients.Count > 0)
                        {
                            result = false;
                            // check the selected gateway
                            int numGWClienttoSendMsg = _listFinalGatewayClients.FindIndex(client => client.InstanceGUID == DestinationInstanceGUID);

                            // selectedFinalGateway stays null when no client has the destination
                            // GUID. The operation switch below sends the NACK for that case.
                            if (numGWClienttoSendMsg > -1)
                            {
                                selectedFinalGateway = _listFinalGatewayClients[numGWClienttoSendMsg];
                            }
                        }

                        // For an unknown destination, the verbose log lists the known final
                        // gateway clients and the message text to help trace the mismatch.
                        if (!result && selectedFinalGateway == null)
                        {
                            bigLogger?.LogVerbose("Client with instanceguid (" + DestinationInstanceGUID + ") not found.", GetType().Name, MethodBase.GetCurrentMethod().Name);
                            bigLogger?.LogVerbose("Client list: [", GetType().Name, MethodBase.GetCurrentMethod().Name);
                            foreach (var c in _listFinalGatewayClients)
                            {
                                bigLogger?.LogVerbose(string.Format(" - {0}", c), GetType().Name, MethodBase.GetCurrentMethod().Name);
                            }
                            bigLogger?.LogVerbose("]", GetType().Name, MethodBase.GetCurrentMethod().Name);

                            bigLogger?.LogVerbose(string.Format("Message from {0}:{1}: ({2} - {3}) will be ignored!", RequestTCPClient.TCPClientIP, RequestTCPClient.TCPClientPort, Operation, XMLMessageReceived.InnerText), GetType().Name, MethodBase.GetCurrentMethod().Name);
                        }
                    }
                    // request handling
                    long FinalMessageIDToUse = -1L;

                    // Login and Logout are handled locally whatever result holds. Both use
                    // DestinationInstanceGUID as the client's own GUID.
                    switch (Operation)
                    {
                        case "Login":
                            {
                                string User;
                                try
                                {
                                    // Each login field is optional: a missing element throws on
                                    // the null node, and the catch substitutes an empty string.
                                    User = XMLMessageReceived.GetElementsByTagName("User")[0].InnerXml;
                                }
                                catch
                                {
                                    User = "";
                                }
                                string MachineName;
                                try
                                {
                                    MachineName = XMLMessageReceived.GetElementsByTagName("MachineName")[0].InnerXml;
                                }
                                catch
                                {
                                    MachineName = "";
                                }
                                string OS;
                                try
                                {
                                    OS = XMLMessageReceived.GetElementsByTagName("OS")[0].InnerXml;
                                }
                                catch
                                {
                                    OS = "";
                                }
                                string Tag;
                                try
                                {
                                    Tag = XMLMessageReceived.GetElementsByTagName("Tag")[0].InnerXml;
                                }
                                catch
                                {
                                    Tag = "";
                                }
                                Login(RequestTCPClient, DestinationInstanceGUID, User, MachineName, OS, Tag);
                                break;
                            }
                        case ("Logout"):
                            {
                                Logout(DestinationInstanceGUID);
                                break;
                            }
                        case ("GetInfo"):
                            {
                                // Local GetInfo answers by info code, under fresh IDs from
                                // GetNewMessageID rather than the request's MessageID.
                                if (result)
                                {
                                    // Value carries the requested info code as an integer.
                                    // Non-numeric text throws and is logged by the outer catch.
                                    int infoCode = Convert.ToInt32(XMLMessageReceived.GetElementsByTagName("Value")[0].InnerXml);
                                    switch (infoCode)
                                    {
                                        case (int)InfoCode.Command_Hello_BIG:
                                            {
                                                RequestTCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, DestinationInstanceGUID, InfoLevel.Info, infoCode, "Hello!", ""));
                                                break;
                                            }
                                        case (int)InfoCode.GetMachineName:
                                            {
                                                RequestTCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, DestinationInstanceGUID, InfoLevel.Info, infoCode, Environment.MachineName, ""));

                                                break;
                                            }
                                        case (int)InfoCode.Command_DBID:
                                            {
                                                RequestTCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, DestinationInstanceGUID, InfoLevel.Info, infoCode, mDBID.ToString(), ""));
                                                break;
                                            }
                                        case (int)InfoCode.ReadGatewayConfiguration:
                                            {
                                                RequestTCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, DestinationInstanceGUID, InfoLevel.Info, infoCode, "Gateway configuration", FinalGatewayGetInfo_GetGatewayConfiguration()));
                                                break;
                                            }
                                        case (int)InfoCode.ReadClients:
                                            {
                                                string ClientsInfoList = GetClientInfoList();
                                                RequestTCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), true, DestinationInstanceGUID, InfoLevel.Info, (int)InfoCode.ReadClients, "Connected clients list", ClientsInfoList));
                                                break;
                                            }
                                        case (int)InfoCode.ReadConnectionString:
                                            {
                                                RequestTCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), true, DestinationInstanceGUID, InfoLevel.Info, infoCode, dbConnectionString, ""));
                                                break;
                                            }
                                        case (int)InfoCode.AreYouConnected:
                                            {
                                                // Replies through
                                                // FinalGatewayGetInfo_DeviceConnectionStatus, which
                                                // reports a fixed DeviceConnectionOK.
                                                FinalGatewayGetInfo_DeviceConnectionStatus(RequestTCPClient, MessageID);
                                                break;
                                            }
                                        case (int)InfoCode.AreYouConnectedToFinalGateways:
                                            {
                                                // Sends one info message per final gateway client,
                                                // under that gateway's GUID, with
                                                // ServiceConnectionOK or ServiceConnectionKO
                                                // depending on its current ConnectionStatus.
                                                foreach (BIGGatewayClient Client in _listFinalGatewayClients)
                                                {
                                                    if (Client.ConnectionStatus)
                                                    {
                                                        RequestTCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, Client.InstanceGUID, InfoLevel.Info, (int)GatewayError.ServiceConnectionOK, string.Format("Connected to Final Gateway {0}", Client), ""));
                                                    }
                                                    else
                                                    {
                                                        RequestTCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, Client.InstanceGUID, InfoLevel.Info, (int)GatewayError.ServiceConnectionKO, string.Format("Not connected to Final Gateway {0}", Client), ""));
                                                    }
                                                }
                                                break;
                                            }
                                        default:
                                            {
                                                RequestTCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, DestinationInstanceGUID, InfoLevel.Warning, infoCode, "Required InfoCode not recognized!"));
                                                break;
                                            }
                                    }
                                }
                                //Final Gateway request.
                                else
                                {
                                    if (selectedFinalGateway != null)
                                    {
                                        int infoCode = Convert.ToInt32(XMLMessageReceived.GetElementsByTagName("Value")[0].InnerXml);
                                        // The final gateway's own message ID comes back through
                                        // FinalMessageIDToUse. After the switch, the request is
                                        // stored under it for reply routing.
                                        result = selectedFinalGateway.GetInfo(out FinalMessageIDToUse, DestinationInstanceGUID, infoCode);
                                    }
                                    else
                                        SendNACK(MessageID, ((int)InternalGatewayError.FinalGatewayNotFound).ToString(), "Final gateway not found.", RequestTCPClient);
                                }
                                break;
                            }
                        case ("Write"):
                            {
                                // Priority, Value, WriteCase and Address are read before the local
                                // or forwarded path is chosen, so all four are required even for
                                // local writes.
                                XmlNodeList elemPriority = XMLMessageReceived.GetElementsByTagName("Priority");
                                Priority priority = (Priority)Convert.ToInt32(elemPriority[0].InnerXml);

                                XmlNodeList elemValue = XMLMessageReceived.GetElementsByTagName("Value");
                                string value = elemValue[0].InnerText;

                                WriteCase writeCase = (WriteCase)Convert.ToInt32(XMLMessageReceived.GetElementsByTagName("WriteCase")[0].InnerXml);

                                XmlNodeList elemAddress = XMLMessageReceived.GetElementsByTagName("Address");
                                string address = elemAddress[0].InnerXml;
                                if (result)
                                {

                                    // Local writes go to FinalGatewayWrite, which acts on the
                                    // first part of the address. That method sends no ACK itself.
                                    FinalGatewayWrite(RequestTCPClient, MessageID, address, value, priority, writeCase);
                                }
                                else
                                {
                                    if (selectedFinalGateway != null)
                                    {
                                        // A disconnected target gets an immediate NACK with
                                        // FinalGatewayDisconnected, and the write is not
                                        // forwarded.
                                        if (selectedFinalGateway.ConnectionStatus)
                                        {
                                            XmlNodeList elemSourceClientGUID = XMLMessageReceived.GetElementsByTagName("SourceClientGUID");
                                            string SourceClientGUID = elemSourceClientGUID[0].InnerXml;

                                            // SourceClientGUID is required only when the write is
                                            // forwarded. It travels with the write so the data
                                            // change can later be tagged with its origin.
                                            result = selectedFinalGateway.Write(out FinalMessageIDToUse, DestinationInstanceGUID, address, value, priority, writeCase, 0, SourceClientGUID);
                                        }
                                        else
                                            SendNACK(MessageID, ((int)InternalGatewayError.FinalGatewayDisconnected).ToString(), "Final gateway disconnected.", RequestTCPClient);
                                    }
                                    else
                                        SendNACK(MessageID, ((int)InternalGatewayError.FinalGatewayNotFound).ToString(), "Final gateway not found.", RequestTCPClient);
                                }
                                break;
                            }
                        default:
                            {
                                // Unknown operations meant for the master get an
                                // OperationNotSupported NACK. Forwarded operations are mapped to
                                // the matching BIGGatewayClient call.
                                if (result)
                                {
                                    bigLogger.Log(5, DestinationInstanceGUID + " Required operation " + Operation + " not supported...");
                                    SendNACK(MessageID, ((int)InternalGatewayError.OperationNotSupported).ToString(), "Unknown operation requested: " + Operation + ".", RequestTCPClient);
                                }
                                else
                                {
                                    if (selectedFinalGateway != null)
                                    {
                                        switch (Operation)
                                        {
                                            case "WriteSetup":
                                                XmlNodeList elemValue = XMLMessageReceived.GetElementsByTagName("Value");
                                                string value = elemValue[0].InnerText;

                                                // Force and Save are required elements, converted by
                                                // GetBoolFromObjectValue.
                                                bool force = BIG.Static.Conversion.GetBoolFromObjectValue(XMLMessageReceived.GetElementsByTagName("Force")[0].InnerXml);
                                                bool save = BIG.Static.Conversion.GetBoolFromObjectValue(XMLMessageReceived.GetElementsByTagName("Save")[0].InnerXml);
                                                result = selectedFinalGateway.WriteSetup(out FinalMessageIDToUse, DestinationInstanceGUID, value, force, save);
                                                break;
                                            case ("DeleteAllAddresses"):
                                                result = selectedFinalGateway.DeleteAllAddresses(out FinalMessageIDToUse, DestinationInstanceGUID);
                                                break;
                                            case ("ReloadSettings"):
                                                result = selectedFinalGateway.ReloadSettings(out FinalMessageIDToUse, DestinationInstanceGUID);
                                                break;
                                            case ("ReloadConfig"):
                                                result = selectedFinalGateway.ReloadConfig(out FinalMessageIDToUse, DestinationInstanceGUID);
                                                break;
                                            case ("ReadLogSettingsRefresh"):
                                                result = selectedFinalGateway.RefreshReadLogSettings(out FinalMessageIDToUse, DestinationInstanceGUID);
                                                break;
                                            case ("AddressesReadLogRefresh"):
                                                result = selectedFinalGateway.RefreshAddressesReadLog(out FinalMessageIDToUse, DestinationInstanceGUID);
                                                break;
                                            case ("Read"):
                                                XmlNodeList elemPriority = XMLMessageReceived.GetElementsByTagName("Priority");
                                                Priority priority = (Priority)Convert.ToInt32(elemPriority[0].InnerXml);
                                                XmlNodeList elemAddress = XMLMessageReceived.GetElementsByTagName("Address");
                                                string address = elemAddress[0].InnerXml;
                                                // Forwarded reads need Priority and Address, and
                                                // pass 0 for both numeric arguments.
                                                result = selectedFinalGateway.Read(out FinalMessageIDToUse, DestinationInstanceGUID, address, 0, priority, 0);
                                                break;
                                            default:
                                                bigLogger.LogWarning(string.Format("{0} Required operation {1} to be forwarded to {2} not supported...", DestinationInstanceGUID, Operation, selectedFinalGateway), null, null);
                                                SendNACK(MessageID, ((int)InternalGatewayError.OperationNotSupported).ToString(), "Unknown operation requested: " + Operation + ".", RequestTCPClient);
                                                break;
                                        }
                                    }
                                    else
                                        SendNACK(MessageID, ((int)InternalGatewayError.FinalGatewayNotFound).ToString(), "Final gateway not found.", RequestTCPClient);
                                }

                                break;
                            }
                    }
                    // After a forwarding attempt, success stores the request so the final
                    // gateway's reply can be routed back. Failure sends a NACK with
                    // InternalErrorWriteSetupFailed whatever the operation was.
                    if (selectedFinalGateway != null)
                    {
                        if (result)
                        {
                            bigLogger?.LogVerbose(string.Format("Received Message! Operation: {0} | {1}:{2} -> {3}", Operation, RequestTCPClient.TCPClientIP, RequestTCPClient.TCPClientPort, selectedFinalGateway), GetType().Name, MethodBase.GetCurrentMethod().Name);
                            AddMessageToList(DestinationInstanceGUID, FinalMessageIDToUse, MessageID, RequestTCPClient);
                        }
                        else
                        {
                            bigLogger?.LogVerbose(string.Format("Problems forwarding request to {0}", selectedFinalGateway), GetType().Name, MethodBase.GetCurrentMethod().Name);
                            SendNACK(MessageID, ((int)InternalGatewayError.InternalErrorWriteSetupFailed).ToString(), "Write setup request failed!", RequestTCPClient);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Implementa lo Scrittura verso il gateway finale
        /// </summary>
        /// <param name="RequestTCPClient">Riferimento a BIGTCPClient che richiede il GetInfo</param>
        /// <param name="MessageID">Identificativo transazione</param>
        /// <param name="Address">Indirizzo da scrivere</param>
        /// <param name="Value">Valore da scrivere</param>
        /// <param name="Priority">Priorità della scrittura (default = BIGTCPClasses.Priority.Low)</param>
        /// <param name="WriteCase">WriteCase scrittura, distingue la richiesta di ack al MasterGateway (default = WriteCase.RequestACK)</param>
        protected override void FinalGatewayWrite(BIGTCPClient RequestTCPClient, int MessageID, string Address, string Value, Priority Priority, WriteCase WriteCase)
        {
            try
            {
                bigLogger?.LogInfo("Requested Write " + Address + " = " + Value, GetType().Name, MethodBase.GetCurrentMethod().Name);
                // Only the first '/'-separated part of Address selects the action. Any other first
                // part does nothing and sends nothing back.
                string[] address = Address.Split('/');
                if (address[0] == "System")
                {
                    // PreStop writes every gateway as disconnected to the database before the base
                    // class handles the System write for this service name.
                    PreStop();
                    string serviceName = "srvMasterGateway";
                    base.ElaborateWriteRequest(Address, Value, serviceName);
                }
                else if (address[0] == "ASSAABLOY_VINGCARD_ACTIVE")
                {
                    // For this service and the one in the next branch, "1" enables and starts it,
                    // and any other value stops and disables it. Settings are reloaded afterwards
                    // in both cases.
                    string serviceName = "srvMelvetoWCPAssaAbloyVingCardGateway";
                    string Message;
                    if (Value == "1")
                    {
                        //Ripristino impostazioni di avvio
                        bigLogger?.LogInfo("Enabling and starting " + serviceName, GetType().Name, MethodBase.GetCurrentMethod().Name);
                        // The start mode is set to Automatic only when it is currently Disabled,
                        // so any other start mode is left as it is. StartService is attempted even
                        // when the details could not be read.
                        if (BIG.Static.OperatingSystem.GetServiceDetails(serviceName, out string displayName, out string path, out bool canBeStopped, out int startMode, out Message))
                        {
                            if (startMode == (int)ServiceStartMode.Disabled)
                            {
                                if (!BIG.Static.OperatingSystem.SetServiceStartMode(serviceName, ServiceStartMode.Automatic, out Message))
                                {
                                    bigLogger?.LogError(string.Format("SetServiceStartMode {0} for service '{1}' return false: {2}", ServiceStartMode.Automatic, serviceName, Message));
                                }
                                else
                                {

                                    bigLogger?.Log(1, "_________________________ " + serviceName + " starting mode set to " + ServiceStartMode.Automatic.ToString());
                                }
                            }
                            else
                            {
                                bigLogger?.Log(1, "_________________________ " + serviceName + " starting mode not changed (" + ((ServiceStartMode)startMode).ToString() + ")");
                            }
                        }
                        else
                        {
                            bigLogger?.Log(1, "_________________________ Unable to retrieve " + serviceName + " details: " + Message);
                        }

                        //StartService
                        if (!BIG.Static.OperatingSystem.StartService(serviceName, out Message))
                        {
                            // A failed start is only logged. The write still ends with the
                            // settings reload below.
                            bigLogger?.LogError("StartService '" + serviceName + "' return false: " + Message);
                        }
                    }
                    else
                    {
                        // Stop is attempted first, and disabling is attempted even when the stop
                        // failed. Each failure is logged separately.
                        bigLogger?.LogInfo("Disabling and stopping " + serviceName, GetType().Name, MethodBase.GetCurrentMethod().Name);
                        //StopService
                        if (!BIG.Static.OperatingSystem.StopService(serviceName, out Message))
                        {
                            bigLogger?.LogError("StopService '" + serviceName + "' return false: " + Message, GetType().Name, MethodBase.GetCurrentMethod().Name);
                        }
                        // SetServiceStartMode      disabilito
                        if (!BIG.Static.OperatingSystem.SetServiceStartMode(serviceName, ServiceStartMode.Disabled, out Message))
                        {
                            bigLogger?.LogError(string.Format("SetServiceStartMode {0} for service '{1}' return false: {2}", ServiceStartMode.Disabled, serviceName, Message), GetType().Name, MethodBase.GetCurrentMethod().Name);
                        }
                    }
                    // FinalGatewayLoadSettings then resyncs the final gateway clients with the
                    // database.
                    FinalGatewayLoadSettings();
                }
                else if (address[0] == "SALTO_ACTIVE")
                {
                    // Same enable-and-start or stop-and-disable sequence as the branch above, for
                    // the service named here.
                    string serviceName = "srvMelvetoWCPSaltoGateway";
                    string Message;
                    if (Value == "1")
                    {
                        //Ripristino impostazioni di avvio
                        bigLogger?.LogInfo("Enabling and starting " + serviceName, GetType().Name, MethodBase.GetCurrentMethod().Name);
                        if (BIG.Static.OperatingSystem.GetServiceDetails(serviceName, out string displayName, out string path, out bool canBeStopped, out int startMode, out Message))
                        {
                            if (startMode == (int)ServiceStartMode.Disabled)
                            {
                                if (!BIG.Static.OperatingSystem.SetServiceStartMode(serviceName, ServiceStartMode.Automatic, out Message))
                                {
                                    bigLogger?.LogError(string.Format("SetServiceStartMode {0} for service '{1}' return false: {2}", ServiceStartMode.Automatic, serviceName, Message));
                                }
                                else
                                {

                                    bigLogger?.Log(1, "_________________________ " + serviceName + " starting mode set to " + ServiceStartMode.Automatic.ToString());
                                }
                            }
                            else
                            {
                                bigLogger?.Log(1, "_________________________ " + serviceName + " starting mode not changed (" + ((ServiceStartMode)startMode).ToString() + ")");
                            }
                        }
                        else
                        {
                            bigLogger?.Log(1, "_________________________ Unable to retrieve " + serviceName + " details: " + Message);
                        }

                        //StartService
                        if (!BIG.Static.OperatingSystem.StartService(serviceName, out Message))
                        {
                            bigLogger?.LogError("StartService '" + serviceName + "' return false: " + Message);
                        }
                    }
                    else
                    {
                        bigLogger?.LogInfo("Disabling and stopping " + serviceName, GetType().Name, MethodBase.GetCurrentMethod().Name);
                        //StopService
                        if (!BIG.Static.OperatingSystem.StopService(serviceName, out Message))
                        {
                            bigLogger?.LogError("StopService '" + serviceName + "' return false: " + Message, GetType().Name, MethodBase.GetCurrentMethod().Name);
                        }
                        // SetServiceStartMode      disabilito
                        if (!BIG.Static.OperatingSystem.SetServiceStartMode(serviceName, ServiceStartMode.Disabled, out Message))
                        {
                            bigLogger?.LogError(string.Format("SetServiceStartMode {0} for service '{1}' return false: {2}", ServiceStartMode.Disabled, serviceName, Message), GetType().Name, MethodBase.GetCurrentMethod().Name);
                        }
                    }
                    FinalGatewayLoadSettings();
                }
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

        }
        //======================================================================================================================================
        /// <summary>
        /// Check TCP Connection Status of the final gateways
        /// </summary>
        /// <param name="RequestTCPClient">Riferimento a BIGTCPClient che richiede il GetInfo</param>
        /// <param name="MessageID">Identificativo transazione</param>
        protected override void FinalGatewayGetInfo_TCPConnectionStatus(BIGTCPClient RequestTCPClient, int MessageID)
        {
            // Sends each final gateway client's TCP state to the requester, one info message per
            // client.
            UpdateFinalGatewaysConnectionStatus(RequestTCPClient, MessageID);
        }
        //======================================================================================================================================
        /// <summary>
        /// Call from MasterGateway to (Final Gateway)for check Gateway Connection Status
        /// </summary>
        /// <param name="RequestTCPClient">Riferimento a BIGTCPClient che richiede il GetInfo</param>
        /// <param name="MessageID">Identificativo transazione</param>
        protected override void FinalGatewayGetInfo_DeviceConnectionStatus(BIGTCPClient RequestTCPClient, int MessageID)
        {
            // Always reports DeviceConnectionOK through SendInfoMessage. RequestTCPClient is not
            // used here.
            SendInfoMessage(MessageID, false, InfoLevel.Info, (int)GatewayError.DeviceConnectionOK, "Device connection ok");
        }
        //======================================================================================================================================
        /// <summary>
        /// Call from MasterGateway to (Final Gateway)for check Gateway Connection's Configuration Version
        /// </summary>
        protected override string FinalGatewayGetInfo_GetGatewayConfiguration()
        {
            // Builds <Gateways> with one <Gateway> per final gateway of mDBID and, if any exist, a
            // <Settings> block. Example: one gateway and no settings give
            // <Gateways><Gateway>…</Gateway></Gateways>.
            string Message = "<Gateways>";

            // load gateways configuration
            List<BIGGatewayDB> gatewayList = new List<BIGGatewayDB>();

            bigQuery.GetGatewaysByMasterID(mDBID, out gatewayList);
            if (gatewayList != null && gatewayList.Count > 0)
            {
                for (int fg = 0; fg < gatewayList.Count; fg++)
                {
                    Message += "<Gateway>" + "<DBID>" + gatewayList[fg].ID + "</DBID>" + "<Kind>" + ((int)gatewayList[fg].Kind).ToString() + "</Kind>" + "<InstanceGUID>" + gatewayList[fg].InstanceGUID + "</InstanceGUID>" + "<Host>" + gatewayList[fg].IP + "</Host>" + "<Port>" + gatewayList[fg].Port + "</Port>" + "<Description>" + gatewayList[fg].Description + "</Description>" + "<PCName>" + gatewayList[fg].PcName + "</PCName>" + "<Active>" + gatewayList[fg].Active + "</Active>" + "</Gateway>";
                }
            }
            // load gateways settings
            List<BIGGatewaySettingDB> gatewaySettingsList = new List<BIGGatewaySettingDB>();
            // Settings are looked up with mDBID as the gateway ID, so they are the master's own
            // settings rather than those of the final gateways.
            bigQuery.GetGatewaySettingsByGatewayID(mDBID, out gatewaySettingsList);
            if (gatewaySettingsList != null && gatewaySettingsList.Count > 0)
            {
                Message += "<Settings>";
                for (int gs = 0; gs < gatewaySettingsList.Count; gs++)
                {
                    Message += "<Setting>" + "<DBID>" + gatewaySettingsList[gs].ID + "</DBID>" + "<Name>" + gatewaySettingsList[gs].Name + "</Name>" + "<Value>" + gatewaySettingsList[gs].Value + "</Value>" + "</Setting>";
                }
                Message += "</Settings>";
            }

            Message += "</Gateways>";

            return Message;
        }
        //======================================================================================================================================
        /// <summary>
        /// Call from MasterGateway to Final for Load Settings
        /// </summary>
        protected override void FinalGatewayLoadSettings()
        {
            bool Reload = false;
            int DeviceKindConnection = 0;
            try
            {
                bigLogger?.LogInfo("Loading settings...", GetType().Name, MethodBase.GetCurrentMethod().Name);

                // When readSettingsFromDB is false nothing is reloaded, and the method only logs
                // that it started.
                if (readSettingsFromDB == true)
                {
                    // Cryptography settings are read again before the clients are compared below.
                    ReadCryptographySettingsFromDatabase();

                    List<BIGGatewayDB> gatewayList = new List<BIGGatewayDB>();

                    bigQuery.GetGatewaysByMasterID(mDBID, out gatewayList);
                    // Mark and sweep. Every client is marked ToDelete, each gateway still active
                    // in the database clears its client's mark through UpdateFinalGatewayClient,
                    // and clients still marked are disposed at the end.
                    if (gatewayList.Count > 0)
                    {
                        // MARKIng ALL TO DELETE
                        foreach (BIGGatewayClient client in _listFinalGatewayClients)
                        {
                            client.ToDelete = true;
                        }

                        foreach (var item in gatewayList)
                        {
                            // Existing clients are matched by InstanceGUID. Gateways with no
                            // client are added only when active, together with a fresh status
                            // entry and its addresses.
                            int GatewayClientIndex = _listFinalGatewayClients.FindIndex(client => client.InstanceGUID == item.InstanceGUID);
                            if (GatewayClientIndex > -1)
                            {
                                if (this.UpdateFinalGatewayClient(item, _listFinalGatewayClients[GatewayClientIndex]))
                                    Reload = true;
                            }
                            else
                            {
                                /*adding new finalgateway client*/
                                if (item.Active)
                                {
                                    Reload = true;
                                    // The connection device kind is created or fetched for each
                                    // new gateway before its status entry and addresses are made.
                                    CreateConnectionDeviceKinds(ref bigQuery, out DeviceKindConnection);
                                    AddFinalGatewayConnectionStatus(item, DeviceKindConnection);
                                    AddFinalGatewayClient(item);
                                }
                                else
                                    bigLogger.LogAlways(string.Format("Defined NOT active Final Gateway: {0} {1} at {2}:{3}", item.Description, item.InstanceGUID, item.IP, item.Port));
                            }
                        }
                        /*removing finalgateway*/
                        RemoveFinalGatewayClientsToDelete();

                        // Clients are sent the new configuration only when a gateway was added,
                        // reconnected with changed parameters, or deactivated.
                        if (Reload)
                        {
                            SendMessage2Clients(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, instanceGUID, InfoLevel.Info, (int)InfoCode.ReadGatewayConfiguration, "Gateway configuration", FinalGatewayGetInfo_GetGatewayConfiguration()));
                        }
                    }
                    else
                    {
                        bigLogger.LogAlways(instanceGUID + " Unable to load related final gateway: GetGatewaysByMasterID error or return 0 rows!");
                    }
                }
            }
            catch (Exception e)
            {
                bigLogger.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            return;
        }
        //======================================================================================================================================
        /// <summary>
        /// Add a new Final Gateway Client to list
        /// </summary>
        /// <param name="Gateway">BIGGatewayDB</param>
        private void AddFinalGatewayClient(BIGGatewayDB Gateway)
        {
            try
            {
                // Events are subscribed before Connect, so any event raised during the connect
                // already reaches the handlers in this class.
                BIGGatewayClient gatewayClient = new BIGGatewayClient(Gateway.Description);
                gatewayClient.UseCryptography = Gateway.UseCryptography;
                gatewayClient.CryptoKey = Gateway.CryptoKey;
                gatewayClient.InstanceGUID = Gateway.InstanceGUID;
                gatewayClient.Host = Gateway.IP;
                gatewayClient.Port = Gateway.Port;

                gatewayClient.OnGatewayClientConfirmationMessage += new GatewayClientConfirmationMessageDelegate(FinalGatewayEvent_OnGatewayClientConfirmationMessage);
                gatewayClient.OnGatewayClientConnectionStatusChange += new GatewayClientConnectionStatusChangeDelegate(FinalGatewayEvent_OnGatewayClientConnectionStatusChange);
                gatewayClient.OnGatewayClientDataMessage += new GatewayClientDataMessageDelegate(FinalGatewayEvent_OnGatewayClientDataMessage);
                gatewayClient.OnGatewayClientError += new GatewayClientErrorDelegate(FinalGatewayEvent_OnGatewayClientError);
                gatewayClient.OnGatewayClientInfoMessage += new GatewayClientInfoMessageDelegate(FinalGatewayEvent_OnGatewayClientInfoMessage);

                // A client whose Connect fails is not added to _listFinalGatewayClients. A later
                // FinalGatewayLoadSettings then treats the gateway as new and tries again.
                if (gatewayClient.Connect())
                {
                    _listFinalGatewayClients.Add(gatewayClient);
                    bigLogger.LogAlways(string.Format("Connected to Final Gateway: {0}", gatewayClient), GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    bigLogger.LogAlways(string.Format("Unable to connect to Final Gateway: {0}", gatewayClient), GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Update Final Gateway Client connections
        /// </summary>
        /// <param name="Gateway">BIGGatewayDB</param>
        /// <param name="Client">BIGGatewayClient</param>
        private bool UpdateFinalGatewayClient(BIGGatewayDB Gateway, BIGGatewayClient Client)
        {
            // Returns true when a configuration broadcast is needed: connection parameters
            // changed, or the gateway became inactive. An active gateway with unchanged parameters
            // is only reconnected if it is down, and that returns false.
            bool FlagReloadNeeded = false;
            try
            {
                if (Gateway.Active)
                {
                    Client.ToDelete = false;
                    // The client's crypto settings are compared with the master's current
                    // useCryptography and cryptoKey, and it is updated to those same values.
                    if (Client.Host != Gateway.IP || Client.Port != Gateway.Port || Client.UseCryptography != useCryptography || Client.CryptoKey != cryptoKey)
                    {
                        bigLogger.LogAlways(string.Format("Final Gateway {0} connection parameters changed.", Client));
                        FlagReloadNeeded = true;
                        Client.Host = Gateway.IP;
                        Client.Port = Gateway.Port;
                        Client.UseCryptography = useCryptography;
                        Client.CryptoKey = cryptoKey;
                        if (Client.Connect())
                        {
                            bigLogger.LogAlways(string.Format("Connected to Final Gateway after refresh (UPDATE): {0}", Client), GetType().Name, MethodBase.GetCurrentMethod().Name);
                        }
                        else
                        {
                            bigLogger.LogAlways(string.Format("Unable to connect to Final Gateway after refresh (UPDATE): {0}", Client), GetType().Name, MethodBase.GetCurrentMethod().Name);
                        }
                    }
                    else
                    {
                        if (!Client.ConnectionStatus)
                        {
                            if (Client.Connect())
                            {
                                bigLogger.LogAlways(string.Format("Connected to Final Gateway after refresh (UPDATE): {0}", Client), GetType().Name, MethodBase.GetCurrentMethod().Name);
                            }
                            else
                            {
                                bigLogger.LogAlways(string.Format("Unable to connect to Final Gateway after refresh (UPDATE): {0}", Client), GetType().Name, MethodBase.GetCurrentMethod().Name);
                            }
                        }
                    }
                }
                else
                {
                    // An inactive gateway keeps its mark, and RemoveFinalGatewayClientsToDelete
                    // disposes it and its status entry.
                    FlagReloadNeeded = true;
                    Client.ToDelete = true;
                }
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            return FlagReloadNeeded;
        }
        //======================================================================================================================================
        /// <summary>
        /// Dispose of all FinalGatewayClients
        /// </summary>
        private void ClearFinalGatewayClients()
        {
            try
            {
                // Each client is disposed and its slot set to null before the list is cleared. An
                // exception from one Dispose ends the loop and is logged.
                if (_listFinalGatewayClients != null && _listFinalGatewayClients.Count > 0)
                {
                    for (int f = 0; f < _listFinalGatewayClients.Count; f++)
                    {
                        bigLogger?.LogAlways(string.Format("Final Gateway: {0} remove it!", _listFinalGatewayClients[f]), GetType().Name, MethodBase.GetCurrentMethod().Name);
                        _listFinalGatewayClients[f].Dispose();
                        _listFinalGatewayClients[f] = null;
                    }
                    if (_listFinalGatewayClients != null)
                        _listFinalGatewayClients.Clear();
                }
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Dispose of the FinalGatewayClients marked to delete
        /// </summary>
        private void RemoveFinalGatewayClientsToDelete()
        {
            try
            {
                // Indices are collected in a forward pass and removed in reverse order, so each
                // RemoveAt leaves the smaller indices valid. Example: marks at 1 and 3 remove
                // index 3 first, then 1.
                List<int> indexToRemove = new List<int>();
                for (int f = 0; f < _listFinalGatewayClients.Count; f++)
                {
                    if (_listFinalGatewayClients[f].ToDelete == true)
                    {
                        indexToRemove.Add(f);
                        bigLogger.LogAlways(string.Format("Final Gateway: {0} no more defined... remove it!", _listFinalGatewayClients[f]));
                        // The status entry is removed by GUID together with its client, so the two
                        // lists stay in step.
                        RemoveFinalGatewayConnectionStatus(_listFinalGatewayClients[f].InstanceGUID);
                        _listFinalGatewayClients[f].Dispose();
                        _listFinalGatewayClients[f] = null;
                    }
                }
                for (int i = indexToRemove.Count - 1; i >= 0; i--)
                {
                    _listFinalGatewayClients.RemoveAt(indexToRemove[i]);
                }
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Stop periodic read for a specific ClientInstanceGUID
        /// </summary>
        /// <param name="ClientInstanceGUID">Client dstination message</param>
        private void EndClientPeriodicalRead(string ClientInstanceGUID)
        {
            long FinalMessageIDToUse = 0;
            try
            {
                // Asks each connected final gateway to end periodical reads registered for the
                // given client GUID. Disconnected gateways are skipped, and the returned message
                // IDs are not stored.
                if (ClientInstanceGUID != null)
                {
                    foreach (var client in _listFinalGatewayClients)
                    {
                        if (client.ConnectionStatus)
                        {
                            client.EndPeriodicalRead(out FinalMessageIDToUse, client.InstanceGUID, "", ClientInstanceGUID, "");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Update the TCP Connection status of Final Gateway
        /// </summary>
        /// <param name="RequestTCPClient">Reference to client that request other client connection status</param>
        /// <param name="Client">Reference to client that need status reporting</param>
        /// <param name="MessageID">Message ID</param>
        private void UpdateFinalGatewayConnectionStatus(BIGTCPClient RequestTCPClient, BIGGatewayClient Client, int MessageID)
        {
            try
            {
                // Reports this client's TCP state, host and port to the requester as
                // ServiceConnectionOK or ServiceConnectionKO. MessageID is not placed in the
                // reply.
                if (Client.ConnectionStatus)
                {
                    bigLogger?.LogVerbose(string.Format("Connected to Final Gateway {0}", Client), null, null);
                    RequestTCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, Client.InstanceGUID, InfoLevel.Info, (int)GatewayError.ServiceConnectionOK, "Connected to Final Gateway at " + Client.Host + ":" + Client.Port));
                }
                else
                {
                    bigLogger?.LogVerbose(string.Format("Not Connected to Final Gateway {0}", Client), null, null);
                    RequestTCPClient.SendData(MakeMessage.MakeInfoMessage(GetNewMessageID(), false, Client.InstanceGUID, InfoLevel.Info, (int)GatewayError.ServiceConnectionKO, "Not connected to Final Gateway at " + Client.Host + ":" + Client.Port));
                }
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Update the TCP Connection status of Final Gateways
        /// </summary>
        /// <param name="RequestTCPClient">Reference to client that request other client connection status</param>
        /// <param name="MessageID">Message ID</param>
        private void UpdateFinalGatewaysConnectionStatus(BIGTCPClient RequestTCPClient, int MessageID)
        {
            foreach (BIGGatewayClient Client in _listFinalGatewayClients)
            {
                UpdateFinalGatewayConnectionStatus(RequestTCPClient, Client, MessageID);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Add a new Final Gateway Connection Status to list
        /// </summary>
        /// <param name="Gateway">BIGGatewayDB</param>
        private void AddFinalGatewayConnectionStatus(BIGGatewayDB Gateway, int DeviceKindConnection)
        {
            try
            {
                // Three connection addresses are created for the gateway, named by the new status
                // object, only when settings come from the database. The entry is added whether or
                // not that step ran.
                FinalGatewayConnectionStatus connectionStatus = new FinalGatewayConnectionStatus(dbConnectionString, Gateway.InstanceGUID, Gateway.Description, ref bigLogger, Gateway.Kind);
                if (readSettingsFromDB == true)
                {
                    CreateVariableAddress(ref bigQuery, Gateway.InstanceGUID, "Connection", "Device", connectionStatus.AddressName_ConnectionDevice, DeviceKindConnection, Defines.MASTERGATEWAY_INSTANCEGUID, false, 0, "", true);
                    CreateVariableAddress(ref bigQuery, Gateway.InstanceGUID, "Connection", "TCP", connectionStatus.AddressName_ConnectionTCP, DeviceKindConnection, Defines.MASTERGATEWAY_INSTANCEGUID, false, 0, "", true);
                    CreateVariableAddress(ref bigQuery, Gateway.InstanceGUID, "Connection", "Summary", connectionStatus.AddressName_ConnectionSummary, DeviceKindConnection, Defines.MASTERGATEWAY_INSTANCEGUID, false, 0, "", true);
                }

                _listFinalGatewayConnectionStatus.Add(connectionStatus);
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        /// <summary>
        /// Remove Final Gateway Connection Status from list
        /// </summary>
        /// <param name="FinalGatewayInstanceGUID">Final gateway Instance GUID</param>
        private void RemoveFinalGatewayConnectionStatus(string FinalGatewayInstanceGUID)
        {
            try
            {
                // Removes only the first entry with the given GUID. A GUID that is not in the list
                // is ignored.
                int selectedFGStatus = _listFinalGatewayConnectionStatus.FindIndex(fgStatus => fgStatus.InstanceGUID == FinalGatewayInstanceGUID);
                if (selectedFGStatus > -1)
                    _listFinalGatewayConnectionStatus.RemoveAt(selectedFGStatus);
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        //======================================================================================================================================
        private bool RemoveClientConnected(string ClientIP, int ClientPort)
        {
            bool Result = false;
            try
            {
                lock (_lockListClientConnected)
                {
                    //Vado a rimuoverlo dalla lista dei client connessi ai quali inviare i messaggi di config changed
                    int GatewayClientConnected = _listGatewayClientsDetails.FindIndex(client => ((client.TCPClientIP == ClientIP) && (client.TCPClientPort == ClientPort)));
                    // Matched on IP and port, the only details the disconnect callback supplies.
                    if (GatewayClientConnected > -1)
                    {
                        // Periodical reads for this client are ended on the final gateways before
                        // its entry is removed, still under the lock.
                        this.EndClientPeriodicalRead(_listGatewayClientsDetails[GatewayClientConnected].InstanceGUID);
                        _listGatewayClientsDetails.RemoveAt(GatewayClientConnected);
                    }
                    // Set to true whether or not a client matched; only an exception leaves it
                    // false.
                    Result = true;
                }
            }
            catch (Exception e)
            {
                bigLogger?.LogException(e, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            return Result;
        }
        //======================================================================================================================================

        #endregion
    }
}

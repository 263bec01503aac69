using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.XPath;
using BIG.Static;
using BIG.Shared.Classes;
using BIG.Gateways.Classes;
using BIG.Static.Gateways;
using BIG.Static.Models.EmergencyLamps;
using Knx.Bus.Common;
using Knx.Bus.Common.Configuration;
using Knx.Bus.Common.GroupValues;
using Knx.Falcon.Sdk;
using Enum = BIG.Static.Enum;

namespace BIG.Gateways
{
    public partial class FalconNETGateway : BIGGatewayServer
    {
        #region Fields

        /// <summary>
        /// Raised with the instance GUID by CreateBusConnection when an attempt fails and the
        /// attempt counter has reached three. It is invoked only when a handler is attached, and
        /// the retry loop keeps running after raising it for as long as loaded stays true.
        /// </summary>
        public event OnExitServiceRequestDelegate OnExitServiceRequest;

        #endregion

        #region Constructor & destructor

        /// <summary>
        /// The finalizer does no work. The bus is disconnected only through Stop or
        /// DisposeBusConnection, so an instance has to be stopped explicitly to release its KNX
        /// connection, its watchdog timer and any ping thread.
        /// </summary>
        ~FalconNETGateway()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Start the instance
        /// </summary>
        /// <param name="ReadSettingsFromDB">From database or from xml document?</param>
        /// <returns>Return true or false if the instance starts</returns>
        public override bool Start(bool ReadSettingsFromDB)
        {
            // Startup runs in a fixed order: base start, bus settings, other settings, address
            // lists, and only then the bus connection. The value from base.Start is stored but not
            // tested, and result becomes true once CreateBusConnection returns. An exception is
            // logged, and the method then returns whatever result held at that point, which is
            // base.Start's value once that call has returned.
            bool result = false;
            try
            {
                // Blocks the calling thread for a full second before any setting is read, so Start
                // never returns in less than a second.
                Thread.Sleep(1000);
                // The field is set first because later work reads the field, not this parameter:
                // the address loaders, LoadSettings, LoadAddresses and the retry path inside
                // CreateBusConnection all branch on readSettingsFromDB.
                readSettingsFromDB = ReadSettingsFromDB;
                bigLogger.Log(99, InstanceGUID + " Starting...");
                result = base.Start(ReadSettingsFromDB);
                bigLogger.Log(99, InstanceGUID + " base.Start ended...");
                // Fills busParameter, ediGUID and confirmedGroupData through out parameters. It
                // runs after base.Start and reads through dbConnectionString and mDBID, or through
                // the settings document. On a read error it logs and leaves the outputs it had not
                // yet read at empty strings and false.
                ReadBusConnectionSettings(ReadSettingsFromDB, out busParameter, out ediGUID, out confirmedGroupData);
                bigLogger.Log(99, InstanceGUID + " ReadBusConnectionSettings ended...");
                // Fills the flags the write path uses later (sendWriteNACK,
                // pingDeviceAfterWriteNack, resetAfterWriteRequestFailedCount) and the ESF file
                // name. Before any read the defaults are: no undefined-group notify, no send
                // update, an empty ESF path, NACK on a write failure, no ping after a NACK, and a
                // reconnect after 10 failures.
                ReadOtherSettings(ReadSettingsFromDB, out notifyUndefinedGroups, out sendUpdate, out esfFile, out sendWriteNACK, out pingDeviceAfterWriteNack, out resetAfterWriteRequestFailedCount);

                bigLogger.Log(99, InstanceGUID + " Konnex bus connection parameters:");
                bigLogger.Log(99, "\tBus connection parameter: " + busParameter);
                // EdiGUIDToString prints UNKNOWN for any kind other than the three known
                // constants, including the comma-separated .NET form, so UNKNOWN here does not by
                // itself mean the connection will fail.
                bigLogger.Log(99, "\tConnection kind: " + EdiGUIDToString(ediGUID));
                bigLogger.Log(99, "\tConfirmed telegrams: " + confirmedGroupData.ToString());
                bigLogger.Log(99, "\tNotify bus telegram for undefined groups: " + notifyUndefinedGroups.ToString());

                // With database settings, addresses and emergency lamps both load with Refresh
                // false, which clears any existing list first. With XML settings only the ESF file
                // is read, and emergency lamps are not loaded at all.
                if (readSettingsFromDB)
                {
                    LoadAddressesFromDB(false);
                    LoadEmergencyLamps(false);
                }
                else
                {
                    LoadAddressesFromESF(false);
                }

                // loaded must be true before CreateBusConnection runs, because that method returns
                // at once when it is false and retries only while it stays true. Stop clears it to
                // end a running retry loop.
                loaded = true;
                // Blocks until a Connect call returns without throwing. When the gateway is alone
                // this continues past the third failed attempt, where the exit event is raised.
                // Each earlier failed attempt sleeps ten seconds on this thread.
                CreateBusConnection();
                result = true;
            }
            catch (Exception ee)
            {
                bigLogger.Log(99, this.GetType().Name, "Start", ee.Message);
            }

            return result;
        }

        public void Refresh(int TCPPort, bool ReadSettingsFromDatabase, XmlDocument XMLSettings)
        {
            // Nothing happens unless ignoreRefreshTimer is true. ElaborateWriteSetupRequest sets
            // that flag while it works and clears it in its finally block. A call made while the
            // flag is false is dropped without a log entry.
            if (ignoreRefreshTimer)
            {
                try
                {
                    if (tcpServer.GetServerTCPPort != TCPPort)
                    {
                        tcpServer.ChangeListenigPort(TCPPort);
                    }
                    // Both fields are replaced before LoadSettings runs because it reads them.
                    // readSettingsFromDB chooses between database and file, and xmlSettings is the
                    // document given to the cryptography file reader. If the reloaded bus
                    // parameter differs from the current one, LoadSettings reconnects the bus on
                    // this calling thread.
                    readSettingsFromDB = ReadSettingsFromDatabase;
                    xmlSettings = XMLSettings;

                    LoadSettings();
                }
                catch (Exception ee)
                {
                    bigLogger.Log(99, this.GetType().Name, "Refresh", ee.Message);
                }
            }
        }

        /// <summary>
        /// Stop the instance
        /// </summary>
        public override void Stop()
        {
            try
            {
                // loaded goes false first so that CreateBusConnection stops retrying, whether it
                // is running a retry loop now or is called later by the watchdog timer or a state
                // event. Its loop tests this flag on every pass.
                this.loaded = false;

                // DisposeBusConnection detaches the handlers before it disconnects, so the Closed
                // state that follows does not reach KnxBus_StateChanged and start a reconnect
                // during shutdown.
                DisposeBusConnection();

                // Only the thread from the most recent PingDevices request is tracked here,
                // because every such request overwrites threadPingDevices.
                if (threadPingDevices != null && threadPingDevices.IsAlive)
                {
                    threadPingDevices.Abort();
                }

                // The watchdog is stopped and disposed only while it is enabled. Stopping it keeps
                // its Elapsed handler from sending a connection-closed message and calling
                // CreateBusConnection after shutdown.
                if ((this.timerWaitingConnectionEventFired != null) && this.timerWaitingConnectionEventFired.Enabled)
                {
                    bigLogger.Log(1, this.GetType().Name, "Stop: is timer enabled?", this.timerWaitingConnectionEventFired.Enabled.ToString());
                    this.timerWaitingConnectionEventFired.Stop();
                    this.timerWaitingConnectionEventFired.Dispose();
                }
                bigLogger.Log(1, this.GetType().Name, "Stop loaded is: ", this.loaded.ToString());
                // The base stop runs last, after the bus and this class's timers have been
                // released. An exception earlier in the block skips it and is only logged.
                base.Stop();
            }
            catch (Exception ee)
            {
                bigLogger.Log(99, this.GetType().Name, "Stop", ee.Message);
            }
        }

        /// <summary>
        /// Elaborate messages from master
        /// </summary>
        protected override void ElaborateNewMessage()
        {
            // Matches three runs of digits separated by any single character, because the dot is
            // not escaped. It is applied to the first slash segment of an address to recognise
            // physical-address-style requests such as device item reads.
            Regex reg = new Regex("[0-9]+.[0-9]+.[0-9]+", RegexOptions.IgnoreCase);

            // Runs for as long as elaborateThread is alive and takes at most one queued message
            // per pass. The finally block pauses 10 ms after every pass, including empty passes
            // and passes ended by continue or by an exception.
            while (this.elaborateThread.IsAlive)
            {
                try
                {
                    string address;
                    string value = "";

                    TClientMessage oldestMessage = null;
                    // GetOldestMessage comes from the base class and gives null when nothing is
                    // queued; the pass then does nothing but pause.
                    oldestMessage = GetOldestMessage();
                    if (oldestMessage != null)
                    {
                        // messageFromMaster is one XmlDocument field reused for every request, so
                        // all tag lookups below read the message loaded just now. A missing or
                        // non-numeric ID attribute makes int.Parse throw, and the outer catch logs
                        // the request, which gets no reply.
                        this.messageFromMaster.Load(new StringReader(oldestMessage.MessageText));
                        int messageID = int.Parse(this.messageFromMaster.DocumentElement.GetAttribute("ID"));
                        // The client is kept so each reply goes back to the connection that sent
                        // the request; ResponseToVariableReadRequest receives it by reference.
                        BIGTCPClient currentTcpClient = oldestMessage.TCPClient;

                        XmlNodeList nodeOperation = this.messageFromMaster.GetElementsByTagName("Operation");

                        // A message with no Operation element is logged and skipped with no reply;
                        // continue still runs the pause in the finally block.
                        if (nodeOperation.Count == 0)
                        {
                            bigLogger.Log(99, "ElaborateNewMessage - messageFromMaster.GetElementsByTagName(Constants.OPERATION_ELEMENT): return 0 elements!!!");
                            continue;
                        }

                        // Only the first Operation element counts. A missing Kind attribute throws
                        // a NullReferenceException, which the outer catch logs, so the sender gets
                        // no answer.
                        string operation = nodeOperation[0].Attributes["Kind"].Value;
                        switch (operation)
                        {
                            #region Gateway service builting Operations
                            case "SetAddressLog":
                                {// Operation for set only log for a specific address
                                    // Only the first Address and Value elements are read. A
                                    // missing one throws an index error, which the outer catch
                                    // logs, and the request gets no reply.
                                    XmlNodeList nodeAddress = messageFromMaster.GetElementsByTagName("Address");
                                    // The address is taken with InnerXml and the value with
                                    // InnerText, so any markup inside the Address element becomes
                                    // part of the address text.
                                    address = nodeAddress[0].InnerXml;

                                    XmlNodeList nodeValue = messageFromMaster.GetElementsByTagName("Value");
                                    value = nodeValue[0].InnerText;

                                    // A Value of "1", ignoring surrounding spaces, enables logging
                                    // for the address and anything else disables it. After
                                    // SetAddressLog has run, the master receives a NACK carrying
                                    // the Illegal_Function code.
                                    bool log = (value.Trim() == "1");
                                    SetAddressLog(address, log);
                                    SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.Exception_Illegal_Function).ToString(), Enum.Modbus_Errors.Exception_Illegal_Function.ToString(), oldestMessage.TCPClient, "");
                                }
                                break;

                            case "ResetAddressLog":
                                {// Operation for reset log for a specific address
                                    XmlNodeList nodeAddress = messageFromMaster.GetElementsByTagName("Address");
                                    address = nodeAddress[0].InnerXml;

                                    // Clears the per-address log override. As with the set
                                    // operation, the master gets an Illegal_Function NACK once
                                    // ResetAddressLog has run.
                                    ResetAddressLog(address);
                                    SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.Exception_Illegal_Function).ToString(), Enum.Modbus_Errors.Exception_Illegal_Function.ToString(), oldestMessage.TCPClient, "");
                                }
                                break;

                            case "SetAddressReadInterval":
                                {
                                    XmlNodeList nodeAddress = messageFromMaster.GetElementsByTagName("Address");
                                    address = nodeAddress[0].InnerXml;

                                    XmlNodeList nodeValue = messageFromMaster.GetElementsByTagName("Value");
                                    value = nodeValue[0].InnerText;

                                    // Value must be an integer string. Convert.ToInt32 throws on
                                    // anything else, and the outer catch logs the error without
                                    // replying. A valid interval is applied and then answered with
                                    // the same Illegal_Function NACK.
                                    SetAddressReadInterval(address, Convert.ToInt32(value));
                                    SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.Exception_Illegal_Function).ToString(), Enum.Modbus_Errors.Exception_Illegal_Function.ToString(), oldestMessage.TCPClient, "");
                                }
                                break;

                            case "ResetAddressReadInterval":
                                {
                                    XmlNodeList nodeAddress = messageFromMaster.GetElementsByTagName("Address");
                                    address = nodeAddress[0].InnerXml;

                                    // Resets the per-address read interval and replies with the
                                    // same Illegal_Function NACK as the other per-address
                                    // settings.
                                    ResetAddressReadInterval(address);
                                    SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.Exception_Illegal_Function).ToString(), Enum.Modbus_Errors.Exception_Illegal_Function.ToString(), oldestMessage.TCPClient, "");
                                }
                                break;

                            case "PingDevices":
                                {// Operation to ping registered devices (Device List)

                                    XmlNodeList nodeValue = messageFromMaster.GetElementsByTagName("Value");
                                    value = nodeValue[0].InnerXml;

                                    // Each request starts a new foreground thread running
                                    // PingDevices with the Value text, and this branch returns at
                                    // once without a reply. Earlier ping threads keep running,
                                    // since only the newest one is held in threadPingDevices.
                                    // value is declared inside the loop body, so the lambda
                                    // captures this request's copy.
                                    threadPingDevices = new Thread(() => PingDevices(value));
                                    threadPingDevices.Start();
                                    break;
                                }

                            #endregion Gateway service builting Operations

                            case "Write":
                                {
                                    XmlNodeList nodeAddress = messageFromMaster.GetElementsByTagName("Address");
                                    address = nodeAddress[0].InnerXml;
                                    // listAddresses supplies the configured format, factor,
                                    // offset, priority and physical address for the target; index
                                    // is -1 when the address is not configured.
                                    int index = listAddresses.FindIndex(delegate (BIGGatewayAddress addressKNX) { return addressKNX.Address == address; });

                                    XmlNodeList nodeValue = messageFromMaster.GetElementsByTagName("Value");
                                    value = nodeValue[0].InnerText;

                                    Enum.FalconOperationLayer falconOperationLayer = Enum.FalconOperationLayer.Undefined;
                                    // The address shape picks the path. Slash-separated addresses
                                    // and plain integers are group data, while the PR., FPR., MEM.
                                    // and NET. prefixes select property, function property, memory
                                    // or network management access.
                                    falconOperationLayer = RetrieveFalconOperationLayer(address);

                                    switch (falconOperationLayer)
                                    {
                                        // An address whose shape matches no layer leaves the
                                        // switch without any reply to the master.
                                        case Enum.FalconOperationLayer.Undefined:
                                            break;

                                        case Enum.FalconOperationLayer.GroupData:
                                            string[] addressSplitWrite;

                                            addressSplitWrite = address.Split('/');
                                            // Finds an emergency lamp whose main group equals the
                                            // first segment while this address is neither its
                                            // state address nor its result address, which marks
                                            // the address as one of that lamp's derived child
                                            // addresses.
                                            int result = listEmergencyLamps.FindIndex(emergencyLamp => emergencyLamp.StateAddress != address && emergencyLamp.ResultAddress != address && emergencyLamp.MainGroup == addressSplitWrite[0]);
                                            // Addresses whose first segment is Error, Warning,
                                            // Info or looks like a physical address are
                                            // gateway-side names rather than bus group addresses,
                                            // and writing them is refused with Illegal_Function.
                                            if (addressSplitWrite[0] == "Error" || addressSplitWrite[0] == "Warning" || addressSplitWrite[0] == "Info" || reg.IsMatch(addressSplitWrite[0]))
                                            {
                                                SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.Exception_Illegal_Function).ToString(), Enum.Modbus_Errors.Exception_Illegal_Function.ToString(), oldestMessage.TCPClient, "");
                                                break;
                                            }
                                            else if (result > -1 || addressSplitWrite[0].Split('_')[0] == "EMGROUP")
                                            {
                                                // Emergency lamp child addresses, found above or by
                                                // a first segment whose part before the first
                                                // underscore is EMGROUP, are not sent to the bus.
                                                // The written value is echoed to clients as a
                                                // Boolean read update, and no ACK or NACK goes back
                                                // to the master.
                                                SendMessage2Clients(GetNewMessageID(), address, value, value, EnumToString.HiLevelDataFormatAsString(Enum.HiLevelDataFormat.Boolean), BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Enum.Priority.PriorityDefault, Enum.UpdateCase.UpdateCase_Read, "");
                                                break;
                                            }
                                            else if (addressSplitWrite[0] == "System")
                                            {
                                                // A System address tears down the bus connection and
                                                // hands the request to ElaborateWriteRequest under a
                                                // fixed sender name. Nothing in this branch
                                                // reconnects the bus afterwards or replies to the
                                                // master.
                                                DisposeBusConnection();

                                                string operationSender = "srvKonnexFalcon.NETGateway";
                                                ElaborateWriteRequest(address, value, operationSender);
                                                break;
                                            }

                                            // Priority defaults to Low. A Priority of 254 or 255
                                            // for a configured address takes that address's stored
                                            // priority, and any other number is cast directly, so
                                            // 255 on an unconfigured address becomes the enum
                                            // value 255. A missing or non-numeric Priority element
                                            // is swallowed and Low is kept.
                                            Priority priority = Priority.Low;
                                            try
                                            {
                                                int parsedPriority = Convert.ToInt32(messageFromMaster.GetElementsByTagName("Priority")[0].InnerXml);
                                                if ((parsedPriority == 254 || parsedPriority == 255) && index > -1)
                                                {
                                                    priority = (Priority)listAddresses[index].Priority;
                                                }
                                                else
                                                {
                                                    priority = (Priority)parsedPriority;
                                                }
                                            }
                                            catch
                                            {
                                            }

                                            try
                                            {
                                                int parsedDataCase = Convert.ToInt32(messageFromMaster.GetElementsByTagName("WriteCase")[0].InnerXml);
                                            }
                                            catch
                                            {
                                            }

                                            // All three checks must pass: the bus object exists,
                                            // its State is Connected and IsConnected is true.
                                            // Otherwise the write is refused with
                                            // ModbusMaster_Not_Connected and the text Device
                                            // connection broken.
                                            if (knxBus != null && knxBus.State == BusConnectionStatus.Connected && knxBus.IsConnected)
                                            {
                                                // Unconfigured addresses keep an empty format,
                                                // factor 1 and offset 0. With no dot in the format,
                                                // EncodeValue treats the value as a hex string of
                                                // raw bytes.
                                                string gatewayDataFormat = "";
                                                double factor = 1;
                                                double offset = 0;
                                                if (index > -1)
                                                {
                                                    gatewayDataFormat = listAddresses[index].GatewayDataFormat;
                                                    factor = listAddresses[index].Factor;
                                                    offset = listAddresses[index].Offset;
                                                }

                                                try
                                                {
                                                    // Parsing the group address, encoding and the bus
                                                    // write all sit inside this try, so a malformed
                                                    // address text or an SDK write error counts as a
                                                    // failed write.
                                                    GroupAddress destinationAddress = new GroupAddress(address);
                                                    knxBus.WriteValue(destinationAddress, EncodeValue(value, gatewayDataFormat, factor, offset), priority);
                                                    bigLogger.Log(1, "ElaborateNewMessage -Write address pre send ack encode: " + (string)destinationAddress);
                                                    // Success sends the ACK and resets
                                                    // failedWriteOperationCount, which counts
                                                    // consecutive failures across all addresses and is
                                                    // shared with the property write tasks.
                                                    SendACK(messageID, oldestMessage.TCPClient, "");
                                                    failedWriteOperationCount = 0;
                                                }
                                                catch (Exception ee)
                                                {
                                                    // When the count equals
                                                    // resetAfterWriteRequestFailedCount the bus is
                                                    // rebuilt and no NACK is sent for that request. With
                                                    // the default of 10, failures one to nine get a NACK
                                                    // if sendWriteNACK is set, and the tenth reconnects.
                                                    // The count is not reset there, so failures eleven
                                                    // onward NACK again until one write succeeds.
                                                    failedWriteOperationCount++;
                                                    bigLogger.Log(99, "ElaborateNewMessage - Error writing address '" + address + "', value='" + value + "', priority='" + priority.ToString() + "' - exception: " + ee.Message + ", stack: " + ee.StackTrace);

                                                    if (failedWriteOperationCount == resetAfterWriteRequestFailedCount)
                                                    {
                                                        bigLogger.Log(99, "           Write request failed count: " + failedWriteOperationCount + "... Reset connnection!");
                                                        // CreateBusConnection runs on this message thread,
                                                        // so the queue is not served while it retries, for
                                                        // up to ten seconds per failed attempt.
                                                        CreateBusConnection();
                                                    }
                                                    else
                                                    {
                                                        if (sendWriteNACK)
                                                        {
                                                            int errorCode = Convert.ToInt32(Enum.Modbus_Errors.WRITE_REQUEST_FAIL);
                                                            SendNACK(messageID, errorCode.ToString(), ee.Message, oldestMessage.TCPClient, "");
                                                        }
                                                        // When enabled, a ping of the address's configured
                                                        // physical address follows the NACK, so clients get
                                                        // a fresh Reachable value for the device that
                                                        // refused the write.
                                                        if (pingDeviceAfterWriteNack && listAddresses[index].PhysicalAddress != "")
                                                        {
                                                            PingDevice(listAddresses[index].PhysicalAddress);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                int errorCode = Convert.ToInt32(Enum.Modbus_Errors.ModbusMaster_Not_Connected);
                                                SendNACK(messageID, errorCode.ToString(), "Device connection broken", oldestMessage.TCPClient, "");
                                            }

                                            break;
                                        case Enum.FalconOperationLayer.PropertyAccess:

                                            // Property writes need the same connected bus. The
                                            // address must parse as a PR. property address; when
                                            // it does not, the request is dropped with no reply.
                                            if (knxBus != null && knxBus.State == BusConnectionStatus.Connected && knxBus.IsConnected)
                                            {
                                                bigLogger.Log(1, "Write property using address : " + address + " with value " + value);

                                                byte OiD;
                                                byte PiD;
                                                byte NN;
                                                byte IdX;
                                                byte[] Mask;
                                                int Multiplier;
                                                int CustomDecodeCase;
                                                string mTargetAddress;
                                                int mFormatValue;

                                                if (RetrievePropertyAccessParameters(address, out OiD, out PiD, out NN, out IdX, out Mask, out Multiplier, out CustomDecodeCase, out mTargetAddress, out mFormatValue))
                                                {
                                                    // The device access runs in a new Task so the
                                                    // message loop is not held up, and the ACK or NACK
                                                    // is sent later from that task. messageID, address
                                                    // and value are locals of this pass, so the task
                                                    // keeps this request's values.
                                                    new Task(() =>
                                                    {
                                                        // Each request opens its own device object in
                                                        // Acknowledge mode for the individual address built
                                                        // from parts one to three of the PR. address.
                                                        Knx.Falcon.Sdk.Device mDevice = knxBus.OpenDevice(new IndividualAddress(mTargetAddress), ConnectionModes.Acknowledge);

                                                        // The value text is turned into bytes by
                                                        // GetByteArrayFromHexString with 100 as its size
                                                        // argument. It is written with the Generic01 data
                                                        // type, and FormatValue from the nine-part form goes
                                                        // in the argument after IdX.
                                                        byte[] aa = BIG.Static.BIG.GetByteArrayFromHexString(value, 100);
                                                        try
                                                        {
                                                            mDevice.WriteProperty(OiD, PiD, PropertyDataType.Generic01, IdX, mFormatValue, aa);
                                                            // On success clients receive the written hex text as
                                                            // a BYTE_ARRAY read update before the master gets
                                                            // its ACK.
                                                            SendMessage2Clients(GetNewMessageID(), InstanceGUID, address, value, value, "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Enum.Priority.PriorityLow, Enum.UpdateCase.UpdateCase_Read, "");
                                                            SendACK(messageID, oldestMessage.TCPClient, "");
                                                        }
                                                        catch (Exception ee)
                                                        {
                                                            // Failures share failedWriteOperationCount and the
                                                            // threshold rule of group writes. Reaching the
                                                            // threshold exactly reconnects the bus from this
                                                            // task thread; other failures NACK when
                                                            // sendWriteNACK is set and may ping the configured
                                                            // device.
                                                            failedWriteOperationCount++;
                                                            bigLogger.Log(99, "ElaborateNewMessage - Error writing address '" + address + "', value='" + value + "' - exception: " + ee.Message);

                                                            if (failedWriteOperationCount == resetAfterWriteRequestFailedCount)
                                                            {
                                                                bigLogger.Log(99, "           Write property request failed count: " + failedWriteOperationCount + "... Reset connnection!");
                                                                CreateBusConnection();
                                                            }
                                                            else
                                                            {
                                                                if (sendWriteNACK)
                                                                {
                                                                    int errorCode = Convert.ToInt32(Enum.Modbus_Errors.WRITE_REQUEST_FAIL);
                                                                    SendNACK(messageID, errorCode.ToString(), ee.Message, oldestMessage.TCPClient, "");
                                                                }
                                                                if (pingDeviceAfterWriteNack && listAddresses[index].PhysicalAddress != "")
                                                                {
                                                                    PingDevice(listAddresses[index].PhysicalAddress);
                                                                }
                                                            }
                                                        }
                                                    }).Start();
                                                }
                                            }
                                            else
                                            {
                                                int errorCode = Convert.ToInt32(Enum.Modbus_Errors.ModbusMaster_Not_Connected);
                                                SendNACK(messageID, errorCode.ToString(), "Device connection broken", oldestMessage.TCPClient, "");
                                            }

                                            break;
                                        // Function property, memory and network management writes
                                        // are not handled. Each is logged and refused with
                                        // Exception_UnknownError, and so is any layer value
                                        // outside the listed cases.
                                        case Enum.FalconOperationLayer.FunctionProperty:
                                            bigLogger.Log(99, "           Write FunctionProperty (address = " + address + ") not implemented yet!");
                                            {
                                                int errorCode = Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError);
                                                SendNACK(messageID, errorCode.ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                            }
                                            break;
                                        case Enum.FalconOperationLayer.MemoryAccess:
                                            bigLogger.Log(99, "           Write MemoryAccess (address = " + address + ") not implemented yet!");
                                            {
                                                int errorCode = Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError);
                                                SendNACK(messageID, errorCode.ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                            }
                                            break;
                                        case Enum.FalconOperationLayer.NetworkManagement:
                                            bigLogger.Log(99, "           Write NetworkManagement (address = " + address + ") not implemented yet!");
                                            {
                                                int errorCode = Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError);
                                                SendNACK(messageID, errorCode.ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                            }
                                            break;
                                        default:
                                            bigLogger.Log(99, "           Write unkown (address = " + address + ") not implemented yet!");
                                            {
                                                int errorCode = Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError);
                                                SendNACK(messageID, errorCode.ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                            }
                                            break;
                                    }
                                }
                                break;

                            case "Read":
                                {// Request to read data from falcon connection
                                    XmlNodeList nodeAddress = messageFromMaster.GetElementsByTagName("Address");
                                    address = nodeAddress[0].InnerXml;

                                    Enum.FalconOperationLayer falconOperationLayer = Enum.FalconOperationLayer.Undefined;
                                    // Reads use the same address-shape dispatch as writes; only
                                    // group data and property access reach the bus.
                                    falconOperationLayer = RetrieveFalconOperationLayer(address);

                                    switch (falconOperationLayer)
                                    {
                                        case Enum.FalconOperationLayer.Undefined:
                                            break;

                                        case Enum.FalconOperationLayer.GroupData:
                                            {
                                                // index is used only to turn a requested priority of
                                                // 254 or 255 into the address's configured priority.
                                                int index = listAddresses.FindIndex(delegate (BIGGatewayAddress addressKNX) { return addressKNX.Address == address; });

                                                string[] addressSplitRead;
                                                addressSplitRead = address.Split('/');
                                                // Gateway-side names are answered without a group
                                                // read. Physical-address forms read device items,
                                                // and Error, Warning and Info go to the runtime
                                                // variable handler.
                                                if (addressSplitRead[0] == "Error" || addressSplitRead[0] == "Warning" || addressSplitRead[0] == "Info" || reg.IsMatch(addressSplitRead[0]))
                                                {
                                                    Regex regDevRead = new Regex("[0-9]+.[0-9]+.[0-9]+", RegexOptions.IgnoreCase);
                                                    if (regDevRead.IsMatch(addressSplitRead[0]))
                                                    {// is a physical address: try to read device addresses (configuration data)
                                                        string physicalAddress = addressSplitRead[0];

                                                        // Passing the loose pattern is not enough:
                                                        // KNX.IsValidPhysicalAddress must also accept the
                                                        // first segment. An address that matches the pattern
                                                        // but fails this check leaves through the break
                                                        // below with no reply.
                                                        if (KNX.IsValidPhysicalAddress(physicalAddress))
                                                        {
                                                            ushort maskVersion = 0;

                                                            // The second segment names the device item. For the
                                                            // listed configuration names only the mask version
                                                            // is read, and whether that read succeeds decides
                                                            // between ACK and NACK; no value is sent to clients
                                                            // for them.
                                                            switch (addressSplitRead[1])
                                                            {
                                                                case "AddressTableLoadState":
                                                                case "ApplicationProgram1":
                                                                case "ApplicationProgram2":
                                                                case "AssociationTableLoadState":
                                                                case "LoadState1":
                                                                case "LoadState2":
                                                                case "OrderNumber":
                                                                case "ProgrammingMode":
                                                                case "RunState1":
                                                                case "RunState2":
                                                                case "SerialNumber":

                                                                    if (ReadMaskVersion(physicalAddress, out maskVersion))
                                                                    {
                                                                        SendACK(messageID, oldestMessage.TCPClient, "");
                                                                    }
                                                                    else
                                                                    {
                                                                        SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError).ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                                                    }
                                                                    break;

                                                                case "Reachable":
                                                                    // PingDevice pushes the ping result to clients under
                                                                    // the physical address followed by /Reachable, and
                                                                    // the ACK follows whether or not the device
                                                                    // answered.
                                                                    PingDevice(physicalAddress);
                                                                    SendACK(messageID, oldestMessage.TCPClient, "");
                                                                    break;

                                                                case "MaskVersion":

                                                                    if (ReadMaskVersion(physicalAddress, out maskVersion))
                                                                    {
                                                                        SendACK(messageID, oldestMessage.TCPClient, "");
                                                                        // The mask version is sent as four-digit decimal
                                                                        // text: 7 becomes 0007 and 1793 stays 1793.
                                                                        string maskVersionName = maskVersion.ToString().PadLeft(4, '0');

                                                                        DateTime valueDateTime = DateTime.Now;

                                                                        // The value is stored with the base class first and
                                                                        // then pushed to clients as a STRING read update
                                                                        // carrying the same timestamp.
                                                                        AddAddressValueUpdate(InstanceGUID, physicalAddress, address, maskVersionName, maskVersionName, 0, valueDateTime, 10, 3, "STRING", -1, true);
                                                                        SendMessage2Clients(GetNewMessageID(), address, maskVersionName, maskVersionName, "STRING", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(valueDateTime), Enum.Priority.PriorityLow, Enum.UpdateCase.UpdateCase_Read, "");
                                                                    }
                                                                    else
                                                                    {
                                                                        SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError).ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                                                    }
                                                                    SendACK(messageID, oldestMessage.TCPClient, "");
                                                                    break;

                                                                default:
                                                                    // Any other item name after a valid physical address
                                                                    // is refused with Illegal_Function.
                                                                    SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.Exception_Illegal_Function).ToString(), Enum.Modbus_Errors.Exception_Illegal_Function.ToString(), oldestMessage.TCPClient, "");
                                                                    break;
                                                            }
                                                        }
                                                        break;
                                                    }

                                                    // manage runtime readed variables
                                                    if (ResponseToVariableReadRequest(messageID, address, ref currentTcpClient))
                                                    {
                                                        // When ResponseToVariableReadRequest returns true it
                                                        // has handled the request; otherwise the master gets
                                                        // an Illegal_Function NACK.
                                                        break;
                                                    }

                                                    SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.Exception_Illegal_Function).ToString(), Enum.Modbus_Errors.Exception_Illegal_Function.ToString(), oldestMessage.TCPClient, "");
                                                    break;
                                                }

                                                Priority priority = Priority.Low;
                                                try
                                                {
                                                    // Same priority rule as for writes: 254 or 255 on a
                                                    // configured address use its stored priority, any
                                                    // other number is cast, and a missing element leaves
                                                    // Low.
                                                    int parsedPriority = Convert.ToInt32(messageFromMaster.GetElementsByTagName("Priority")[0].InnerXml);
                                                    if ((parsedPriority == 254 || parsedPriority == 255) && index > -1)
                                                    {
                                                        priority = (Priority)listAddresses[index].Priority;
                                                    }
                                                    else
                                                    {
                                                        priority = (Priority)parsedPriority;
                                                    }
                                                }
                                                catch
                                                {
                                                }

                                                if (knxBus != null && knxBus.State == BusConnectionStatus.Connected && knxBus.IsConnected)
                                                {
                                                    try
                                                    {
                                                        GroupAddress destinationAddress = new GroupAddress(address);
                                                        // lastAddressReaded is set before ReadValue so the
                                                        // answer telegram, handled by
                                                        // KnxBus_GroupValueReceived, carries this read's
                                                        // address to the base class.
                                                        // KnxBus_GroupValueReceivedSend2Client clears it
                                                        // after each telegram, so only the first telegram
                                                        // handled afterwards sees it.
                                                        lastAddressReaded = address;
                                                        // ReadValue blocks this message thread for up to the
                                                        // 500 passed as its timeout. The value itself
                                                        // reaches clients through the telegram handler; this
                                                        // branch only replies with ACK or NACK.
                                                        Knx.Bus.Common.GroupValues.GroupValue res = knxBus.ReadValue(destinationAddress, priority, 500);
                                                        bigLogger.Log(99, "ElaborateNewMessage -group value received after read " + address + ":  " + (string)res.Value.ToString());
                                                        if (res != null)
                                                        {
                                                            SendACK(messageID, oldestMessage.TCPClient, "");
                                                        }
                                                        else
                                                        {
                                                            int errorCode = Convert.ToInt32(Enum.Modbus_Errors.READ_REQUEST_FAIL);
                                                            SendNACK(messageID, errorCode.ToString(), "Error reading, no response received from " + address + "!", oldestMessage.TCPClient, "");
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        // On an exception the read marker is cleared so a
                                                        // later unrelated telegram is not reported as this
                                                        // read's answer, and the master gets
                                                        // READ_REQUEST_FAIL.
                                                        lastAddressReaded = "";
                                                        int errorCode = Convert.ToInt32(Enum.Modbus_Errors.READ_REQUEST_FAIL);
                                                        SendNACK(messageID, errorCode.ToString(), "Error reading, no response received from " + address + "!", oldestMessage.TCPClient, "");
                                                    }
                                                }
                                                else
                                                {
                                                    int errorCode = Convert.ToInt32(Enum.Modbus_Errors.ModbusMaster_Not_Connected);
                                                    SendNACK(messageID, errorCode.ToString(), "Device connection broken", oldestMessage.TCPClient, "");
                                                }
                                            }
                                            break;
                                        case Enum.FalconOperationLayer.PropertyAccess:

                                            // Property reads skip the connected-bus check used by
                                            // the other paths. An address that is not a valid PR.
                                            // form falls through with no reply.
                                            bigLogger.Log(1, " Read property using address : " + address);

                                            byte OiD;
                                            byte PiD;
                                            byte NN;
                                            byte IdX;
                                            byte[] Mask;
                                            int Multiplier;
                                            int CustomDecodeCase;
                                            string mTargetAddress;
                                            int mFormatValue;

                                            if (RetrievePropertyAccessParameters(address, out OiD, out PiD, out NN, out IdX, out Mask, out Multiplier, out CustomDecodeCase, out mTargetAddress, out mFormatValue))
                                            {/* use custom read Task */
                                                // The device is opened on the message thread in
                                                // Acknowledge mode before the inner try. An
                                                // exception here reaches the outer catch of the
                                                // loop, and the request gets no reply.
                                                Knx.Falcon.Sdk.Device mDevice = knxBus.OpenDevice(new IndividualAddress(mTargetAddress), ConnectionModes.Acknowledge);
                                                /* await for responce */
                                                try
                                                {
                                                    bool valid = true;
                                                    PropertyDataType PropertyDataType = PropertyDataType.Generic01;

                                                    // The property id picks the SDK data type: 204 maps
                                                    // to Generic10, and 205 and 206 to Generic09. Any
                                                    // other id marks the request invalid, and it is
                                                    // refused with READ_REQUEST_FAIL without touching
                                                    // the device.
                                                    switch (PiD)
                                                    {
                                                        case 204:

                                                            PropertyDataType = PropertyDataType.Generic10;
                                                            break;

                                                        case 205:

                                                            PropertyDataType = PropertyDataType.Generic09;
                                                            break;

                                                        case 206:

                                                            PropertyDataType = PropertyDataType.Generic09;
                                                            break;

                                                        default:

                                                            bigLogger.Log(1, " Read property using address : " + address);
                                                            valid = false;
                                                            break;
                                                    }

                                                    if (valid)
                                                    {
                                                        // The read runs on a new Task and requests NN
                                                        // entries starting at IdX; the reply is sent from
                                                        // the task once the device answers or fails.
                                                        new Task(() =>
                                                        {
                                                            try
                                                            {
                                                                if (mDevice != null)
                                                                {
                                                                    byte[] res = mDevice.ReadProperty(OiD, PiD, PropertyDataType, IdX, NN);
                                                                    // A non-empty answer is sent to clients as hex text
                                                                    // under the PR. address, as a BYTE_ARRAY read
                                                                    // update, followed by the ACK. A null or empty
                                                                    // answer gets READ_REQUEST_FAIL.
                                                                    if (res != null && res.Length != 0)
                                                                    {
                                                                        bigLogger.Log(1, "FalconAdapter - Read property using address : " + address + " value lenght readed:" + res.Length);

                                                                        if (res.Length != 0)
                                                                        {
                                                                            string current_vals = BIG.Static.BIG.GetHexStringFromByteArray(res, false, false);

                                                                            SendMessage2Clients(GetNewMessageID(), InstanceGUID, address, current_vals, current_vals, "BYTE_ARRAY", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now), Enum.Priority.PriorityLow, Enum.UpdateCase.UpdateCase_Read, "");
                                                                            SendACK(messageID, oldestMessage.TCPClient, "");
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        bigLogger.Log(1, "FalconAdapter - Read property using address : " + address + " no response received!");
                                                                        SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.READ_REQUEST_FAIL).ToString(), "Error reading, no response received from " + address + "!", oldestMessage.TCPClient, "");

                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // A null device is only logged, and this path sends
                                                                    // no reply.
                                                                    bigLogger.Log(1, "FalconAdapter - Read property using address : " + address + " unable to open device!");
                                                                }
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                // Exceptions inside the task are caught here, so
                                                                // they do not escape the task, and the master
                                                                // receives Exception_UnknownError.
                                                                bigLogger.Log(1, "FalconAdapter - Read property using address : " + address + " no response received exception: " + e.Message + "!");
                                                                SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError).ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                                            }


                                                        }).Start();

                                                    }
                                                    else
                                                    {
                                                        bigLogger.Log(1, "FalconAdapter - Read property using address : " + address + " no response received!");
                                                        SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.READ_REQUEST_FAIL).ToString(), "Error reading, no response received from " + address + "!", oldestMessage.TCPClient, "");
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    bigLogger.Log(1, "FalconAdapter - Read property using address : " + address + " no response received exception: " + e.Message + "!");
                                                    SendNACK(messageID, Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError).ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                                }
                                            }
                                            break;
                                        // The remaining layers cannot be read; each is logged and
                                        // answered with Exception_UnknownError.
                                        case Enum.FalconOperationLayer.FunctionProperty:
                                            bigLogger.Log(99, "           Write FunctionProperty (address = " + address + ") not implemented yet!");
                                            {
                                                int errorCode = Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError);
                                                SendNACK(messageID, errorCode.ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                            }
                                            break;
                                        case Enum.FalconOperationLayer.MemoryAccess:
                                            bigLogger.Log(99, "           Write MemoryAccess (address = " + address + ") not implemented yet!");
                                            {
                                                int errorCode = Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError);
                                                SendNACK(messageID, errorCode.ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                            }
                                            break;
                                        case Enum.FalconOperationLayer.NetworkManagement:
                                            bigLogger.Log(99, "           Write NetworkManagement (address = " + address + ") not implemented yet!");
                                            {
                                                int errorCode = Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError);
                                                SendNACK(messageID, errorCode.ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                            }
                                            break;
                                        default:
                                            bigLogger.Log(99, "           Write unkown (address = " + address + ") not implemented yet!");
                                            {
                                                int errorCode = Convert.ToInt32(Enum.Modbus_Errors.Exception_UnknownError);
                                                SendNACK(messageID, errorCode.ToString(), Enum.Modbus_Errors.Exception_UnknownError.ToString(), oldestMessage.TCPClient, "");
                                            }
                                            break;
                                    }
                                }
                                break;

                            case "GetInfo":
                                {
                                    XmlNodeList nodeValue = messageFromMaster.GetElementsByTagName("Value");
                                    value = nodeValue[0].InnerText;

                                    // GetInfo takes a numeric code from Value; non-numeric text
                                    // throws before any reply is sent.
                                    int code = Convert.ToInt32(value);
                                    // Each known code is answered with an info message: 5004
                                    // echoes 5004, 5001 reports 3001 or 3000 from the same three
                                    // connection checks used for writes, and 5009 returns the text
                                    // produced by GetSettings. Any other code gets warning 1001.
                                    switch (code)
                                    {
                                        case 5004: // Hello
                                            SendInfoMessage(messageID, false, Enum.InfoLevel.Info, 5004, "Hello!", "");
                                            bigLogger.Log(99, "infocode response hello to  master");
                                            break;

                                        case 5001: // Check openStatus when connection was lost (connection recovery)
                                            if (knxBus != null && knxBus.State == BusConnectionStatus.Connected && knxBus.IsConnected)
                                            {
                                                SendInfoMessage(messageID, false, Enum.InfoLevel.Info, 3001, "Device connection ok", "");
                                            }
                                            else
                                            {
                                                SendInfoMessage(messageID, false, Enum.InfoLevel.Info, 3000, "Device connection broken", "");
                                            }
                                            break;

                                        case 5009: //GetInfoSettings
                                            string settings = GetSettings();
                                            SendInfoMessage(messageID, false, Enum.InfoLevel.Info, 5009, "Gateway Settings", settings);
                                            break;

                                        default:
                                            bigLogger.Log(5, InstanceGUID + " Required operation " + operation + ", InfoCode " + value.ToString() + " not supported...");
                                            SendInfoMessage(messageID, false, Enum.InfoLevel.Warning, 1001, "Required InfoCode not supported!", "");
                                            break;
                                    }
                                }
                                break;

                            case "WriteSetup":
                                {
                                    XmlNodeList nodeValue = messageFromMaster.GetElementsByTagName("Value");
                                    value = nodeValue[0].InnerText;

                                    // Force and Save must both be present. A missing element
                                    // throws, and the request ends in the outer catch with no
                                    // reply; GetBoolFromObjectValue interprets their text.
                                    bool force = Conversion.GetBoolFromObjectValue(messageFromMaster.GetElementsByTagName("Force")[0].InnerXml);
                                    bool save = Conversion.GetBoolFromObjectValue(messageFromMaster.GetElementsByTagName("Save")[0].InnerXml);

                                    int errCode;
                                    string highLevelDF;
                                    // The setup document in Value either lists addresses or
                                    // carries settings. A false return for either kind becomes a
                                    // WRITE_SETUP_REQUEST_FAIL NACK, and the out values are not
                                    // used here.
                                    if (!ElaborateWriteSetupRequest(value, force, save, out errCode, out highLevelDF))
                                    {
                                        int errorCode = Convert.ToInt32(Enum.Modbus_Errors.WRITE_SETUP_REQUEST_FAIL);
                                        SendNACK(messageID, errorCode.ToString(), "Write setup request failed!", oldestMessage.TCPClient, "");
                                    }
                                    else
                                    {
                                        SendACK(messageID, oldestMessage.TCPClient, "");
                                    }
                                }
                                break;

                            case "DeleteAllAddresses":
                                {
                                    // With database settings this deletes every address row of
                                    // this instance and the rows linked to them; with XML settings
                                    // it cuts the ESF file down to one line. A false return
                                    // becomes a DELETE_ALL_ADDRESSES_FAIL NACK.
                                    if (!ElaborateDeleteAllAddressesRequest())
                                    {
                                        int errorCode = Convert.ToInt32(Enum.Modbus_Errors.DELETE_ALL_ADDRESSES_FAIL);
                                        SendNACK(messageID, errorCode.ToString(), "Delete all addresses failed!", oldestMessage.TCPClient, "");
                                    }
                                    else
                                    {
                                        SendACK(messageID, oldestMessage.TCPClient, "");
                                    }
                                }
                                break;

                            case "ReloadConfig":
                                {
                                    // Elaborate reload configuration
                                    if (LoadAddresses())
                                    {
                                        // LoadAddresses reloads with Refresh true, merging updated
                                        // entries into the current lists. It returns true in every
                                        // case, so the request is acknowledged after the reload.
                                        SendACK(messageID, oldestMessage.TCPClient, "");
                                    }
                                    else
                                    {
                                        int errorCode = Convert.ToInt32(Enum.Modbus_Errors.BIGMODBUSGATEWAYCONFIGURATIONNOTFOUND);
                                        SendNACK(messageID, errorCode.ToString(), "Reload configuration failed!", oldestMessage.TCPClient, "");
                                    }
                                }
                                break;

                            case "ReloadSettings":
                                {
                                    // Elaborate reload settings
                                    LoadSettings();
                                    // LoadSettings reapplies the settings and reconnects the bus
                                    // if the connection parameter changed, all before this ACK.
                                    // The ACK is sent even when LoadSettings only logged an error.
                                    SendACK(messageID, oldestMessage.TCPClient, "");
                                }
                                break;

                            case "ReadLogSettingsRefresh":
                                {
                                    // Elaborate reload settings
                                    GetReadAndLogSettings();

                                    // Rebuilds the periodic write timer from the SETTINGS table
                                    // after the base read and log settings are refreshed. An
                                    // exception escaping either call skips the ACK.
                                    ReloadBlumotixPeriodicWrite();

                                    SendACK(messageID, oldestMessage.TCPClient, "");
                                }
                                break;

                            case "AddressesReadLogRefresh":
                                {
                                    // Elaborate reload addresses read and log
                                    if (!executingRefreshAddressesReadAndLogs)
                                    {
                                        // A refresh already in progress is not started twice. The
                                        // request is recorded in
                                        // requestExecuteRefreshAddressesReadAndLogs instead, and
                                        // the ACK is sent either way.
                                        RefreshAddressesReadAndLogs();
                                    }
                                    else
                                    {
                                        requestExecuteRefreshAddressesReadAndLogs = true;
                                    }

                                    SendACK(messageID, oldestMessage.TCPClient, "");
                                }
                                break;

                            case "StartPeriodicalRead":
                                {// Operation only to allow compatibility with alert generator iServices and control dei servizi
                                 // is not implemented in this gateway instance and acknowledge the operation
                                    SendACK(messageID, oldestMessage.TCPClient, "");
                                }
                                break;

                            case "EndPeriodicalRead":
                                {// Operation only to allow compatibility with alert generator iServices and control dei servizi
                                 // is not implemented in this gateway instance and acknowledge the operation
                                    SendACK(messageID, oldestMessage.TCPClient, "");
                                }
                                break;

                            default:
                                // Unknown operations are answered with warning info 1001 rather
                                // than with a NACK.
                                bigLogger.Log(5, InstanceGUID + " Required operation " + operation + " not supported...");
                                SendInfoMessage(messageID, false, Enum.InfoLevel.Warning, 1001, "Required InfoCode not supported!", "");
                                break;
                        }
                    }
                }
                catch (Exception ee)
                {
                    // One malformed or failing request is logged here and the loop moves on to the
                    // next. A request that failed before any reply was sent gets no answer.
                    bigLogger.Log(10, this.GetType().Name, "ElaborateMessages", ee.Message);
                }
                finally
                {
                    // The pause runs after every pass, so an idle loop polls the queue about every
                    // 10 ms.
                    Thread.Sleep(10);
                }

            }//while (this.elaborateThread.IsAlive)
        }//private void ElaborateNewMessage()


        protected override void FinalGatewayOnAddressReadRequest(string InstanceGUIDToRead, string AddressToRead, double MinDelayFromLastRead)
        {
            try
            {
                // Called by the base class for scheduled reads. It issues a Low priority group
                // read with the 500 timeout and records the outcome in the command history:
                // success with code 0, failure with code 1. A null answer and any exception,
                // including one from a missing bus, both count as failure.
                GroupAddress destinationAddress = new GroupAddress(AddressToRead);
                Knx.Bus.Common.GroupValues.GroupValue res = knxBus.ReadValue(destinationAddress, Priority.Low, 500);

                if (res != null)
                {
                    SaveReadRequestInCommanHistory(InstanceGUIDToRead, AddressToRead, true, 0);
                }
                else
                {
                    SaveReadRequestInCommanHistory(InstanceGUIDToRead, AddressToRead, false, 1);
                }
            }
            catch
            {
                SaveReadRequestInCommanHistory(InstanceGUIDToRead, AddressToRead, false, 1);
            }
        }

        protected void OnAddressWriteRequest(string InstanceGUIDToWrite, string AddressToWrite, string Value, double MinDelayFromLastRead)
        {
            bool fvalue = true;
            try
            {
                // Handler for the periodic write timer. The text "1" writes true and any other
                // text writes false, as a Boolean group value at Low priority. Errors, including a
                // missing bus, are swallowed without a log entry.
                if (Value == "1")
                {
                    fvalue = true;
                }
                else
                {
                    fvalue = false;
                }

                knxBus.WriteValue(new GroupAddress(AddressToWrite), new Knx.Bus.Common.GroupValues.GroupValue(fvalue), Priority.Low);
            }
            catch
            {
            }
        }

        public static Enum.FalconOperationLayer RetrieveFalconOperationLayer(string Address)
        {
            try
            {
                int rootNumber = -1;
                // Two or three slash segments mean group data, and this test runs before any
                // prefix test, so "Error/Name" or "PR.x/y" count as group data too. Then the PR.,
                // FPR., MEM. and NET. prefixes pick their layers, and an integer with no slash is
                // group data. Everything else is Undefined: A/B/C/D has four segments and no
                // prefix, and a null address throws into the catch.
                if ((Address.Split('/').Length == 2 || Address.Split('/').Length == 3))
                {
                    return Enum.FalconOperationLayer.GroupData;
                }
                else if (Address.StartsWith("PR."))
                {
                    return Enum.FalconOperationLayer.PropertyAccess;
                }
                else if (Address.StartsWith("FPR."))
                {
                    return Enum.FalconOperationLayer.FunctionProperty;
                }
                else if (Address.StartsWith("MEM."))
                {
                    return Enum.FalconOperationLayer.MemoryAccess;
                }
                else if (Address.StartsWith("NET."))
                {
                    return Enum.FalconOperationLayer.NetworkManagement;
                }
                else if ((!(Address.Contains("/"))) && (int.TryParse(Address, out rootNumber)))
                {
                    return Enum.FalconOperationLayer.GroupData;
                }
                else
                {
                    return Enum.FalconOperationLayer.Undefined;
                }
            }
            catch
            {
                return Enum.FalconOperationLayer.Undefined;
            }
        }

        private bool RetrievePropertyAccessParameters(string Address, out byte OiD, out byte PiD, out byte NN, out byte IdX, out byte[] Mask, out int Multiplier, out int CustomDecodeCase, out string TargetAddress, out int FormatValue)
        {
            int iValue = 0;
            // Every output gets a value before parsing, so a false return leaves zeros, an empty
            // target and a four-byte mask built from the integer 0.
            Mask = BitConverter.GetBytes(iValue);
            OiD = 0;
            PiD = 0;
            NN = 0;
            IdX = 0;
            Multiplier = 0;
            CustomDecodeCase = 0;
            TargetAddress = "";
            FormatValue = 0;

            try
            {
                // Address = PR.<TargetPhysicalAddress>.OiD.PiD.NN.IdX.Mask.Multiplier.CustomDecodeCase          = PR.1.1.2.204.1.255.32.1.32     (11 parts)
                //           PR.<TargetPhysicalAddress>.OiD.PiD.NN.IdX.FormatValue                                 = PR.1.1.2.206.1.0.32            (9 parts)

                /*  1) OiD  (0x00 to 0x05; Object index)
                 *  2) PiD  (0xCC to 0xCE; Property id)
                 *  3) NN to define how many entries you want read (Read all = 255)
                 *  4) IdX to define your start entry of reading
                 *  5) Mask your expect value when read
                 *  6) Multiplier for your expect real value when read
                 *  7) CustomDecodeCase
                 *  With 9 parts the last one is FormatValue */

                char[] delimiterChars = { '.' };
                // After the split, index 0 is the prefix, which is not checked here. Indices 1 to
                // 3 form the target individual address and 4 to 7 give OiD, PiD, NN and IdX. For
                // PR.a.b.c.O.P.N.I.F the target is a.b.c and FormatValue is F.
                string[] splitPropertyDevice = Address.Split(delimiterChars);

                if (splitPropertyDevice.Length == 11)
                {
                    // Convert.ToByte throws for non-numeric text or numbers outside 0 to 255, and
                    // the catch turns that into false. Any part count other than nine or eleven
                    // also returns false.
                    OiD = Convert.ToByte(splitPropertyDevice[4]);
                    PiD = Convert.ToByte(splitPropertyDevice[5]);
                    NN = Convert.ToByte(splitPropertyDevice[6]);
                    IdX = Convert.ToByte(splitPropertyDevice[7]);
                    iValue = Convert.ToInt32(splitPropertyDevice[8]);
                    Multiplier = Convert.ToInt32(splitPropertyDevice[9]);
                    CustomDecodeCase = Convert.ToInt32(splitPropertyDevice[10]);
                    // Mask holds the four bytes of the integer from BitConverter, least
                    // significant first on a little-endian host; for example 255 gives 255, 0, 0,
                    // 0.
                    Mask = BitConverter.GetBytes(iValue);
                    TargetAddress = splitPropertyDevice[1] + "." + splitPropertyDevice[2] + "." + splitPropertyDevice[3];
                    return true;
                }

                if (splitPropertyDevice.Length == 9)
                {
                    OiD = Convert.ToByte(splitPropertyDevice[4]);
                    PiD = Convert.ToByte(splitPropertyDevice[5]);
                    NN = Convert.ToByte(splitPropertyDevice[6]);
                    IdX = Convert.ToByte(splitPropertyDevice[7]);
                    // The nine-part form leaves Mask, Multiplier and CustomDecodeCase at their
                    // defaults, and the eleven-part form leaves FormatValue at 0.
                    FormatValue = Convert.ToInt32(splitPropertyDevice[8]);
                    TargetAddress = splitPropertyDevice[1] + "." + splitPropertyDevice[2] + "." + splitPropertyDevice[3];
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        protected void ReloadBlumotixPeriodicWrite()
        {
            string ENABLE_PERIODIC_WRITE = "BlumotixKeypad_EnablePeriodicWrite";
            string ADDRESS_PERIODIC_WRITE = "BlumotixKeypad_PeriodicWriteAddress";
            string FREQUENCY_PERIODIC_WRITE = "BlumotixKeypad_PeriodicWriteFrequency";

            string settingsTable = "SETTINGS";
            // All three settings are read from the SETTINGS table with no filter columns, unlike
            // the per-gateway reads that filter on ID_GATEWAY. Missing rows give false, an empty
            // address and 0.
            bool eneblePeriodicWrite = DB.GetDatabaseParameterAsBool(dbConnectionString, settingsTable, new string[0], new string[0], "NAME", ENABLE_PERIODIC_WRITE, "VALUE", false, true);
            string addressPeriodicWrite = DB.GetDatabaseParameter(dbConnectionString, settingsTable, new string[0], new string[0], "NAME", ADDRESS_PERIODIC_WRITE, "VALUE", "", true);
            int frequencyPeriodicWrite = DB.GetDatabaseParameterAsInt(dbConnectionString, settingsTable, new string[0], new string[0], "NAME", FREQUENCY_PERIODIC_WRITE, "VALUE", 0, true);

            // Any existing timer is stopped and dropped before the enabled flag is checked, so
            // turning the setting off stops the periodic writes.
            if (TimerBlumotixPeriodicWrite != null)
            {
                TimerBlumotixPeriodicWrite.TimerStop();
                TimerBlumotixPeriodicWrite = null;
            }

            if (eneblePeriodicWrite == true)
            {
                TimerBlumotixPeriodicWrite = new BIGAddressWriteTimer(ref this.bigLogger);
                // The interval is the stored frequency, 0 when the row is missing. The timer
                // raises OnAddressWriteRequest, which writes a Boolean to the configured address.
                TimerBlumotixPeriodicWrite.TimerInterval = frequencyPeriodicWrite;
                // The address setting is split on underscores: for the stored value G_A/B/C the
                // timer gets instance G and address A/B/C. A value without an underscore makes
                // index 1 throw, and the exception leaves this method with the old timer already
                // stopped.
                TimerBlumotixPeriodicWrite.InstanceGUID = addressPeriodicWrite.Split('_')[0];
                TimerBlumotixPeriodicWrite.Address = addressPeriodicWrite.Split('_')[1];
                TimerBlumotixPeriodicWrite.OnAddressWriteRequest += OnAddressWriteRequest;
                TimerBlumotixPeriodicWrite.TimerStart();
            }
        }

        protected override void FinalGatewayOnDevicePingRequest(string Address)
        {
            // Base class ping requests go straight to PingDevice, which ignores empty or invalid
            // physical addresses.
            PingDevice(Address);
        }

        protected bool ElaborateWriteSetupRequest(string Setup, bool Force, bool Save, out int ErrorCode, out string HiLevelDataFormat)
        {
            // An Addresses root saves each Address element to the database when Save is set and
            // updates the in-memory list. A Settings root is handed to ElaborateSettingsWriteSetup
            // and then reapplied through LoadSettings. Any other document, and any exception,
            // returns false. HiLevelDataFormat ends up holding the format derived for the last
            // address handled.
            bool res = true;
            ErrorCode = -1;
            HiLevelDataFormat = "";

            // Created before the try so the finally block can close it on every path.
            SqlConnection cn = new SqlConnection();
            try
            {
                XmlDocument mySetup = new XmlDocument();
                StringReader sr = new StringReader(Setup);
                mySetup.Load(sr);
                if (mySetup.GetElementsByTagName("Addresses").Count > 0)
                {
                    // GetElementsByTagName returns every Address element in the document, wherever
                    // it sits.
                    XmlNodeList addresses = mySetup.GetElementsByTagName("Address");

                    cn.ConnectionString = dbConnectionString;
                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = cn;
                    cmd.CommandType = CommandType.Text;

                    // The connection is opened even when Save is false and nothing gets written.
                    cn.Open();
                    // ignoreRefreshTimer is raised for the whole update, and Refresh acts only
                    // while it is set. The finally block lowers it again, even after an exception.
                    ignoreRefreshTimer = true;
                    for (int i = 0; i < addresses.Count; i++)
                    {
                        // Every listed attribute must exist. A missing one throws, the loop stops,
                        // and addresses handled before it stay saved and in memory while the
                        // method returns false.
                        string address = addresses[i].Attributes["Address"].Value;
                        string name = addresses[i].Attributes["Name"].Value;
                        string gatewayDataFormat = addresses[i].Attributes["GatewayDataFormat"].Value;
                        HiLevelDataFormat = KNX.GetHiLevelDataFormatFromDPT(gatewayDataFormat);
                        string sendOnValueMinChange;
                        // The Priority attribute must be numeric; the enum value is turned back
                        // into its text form for the database column.
                        Enum.Priority priority = (Enum.Priority)Convert.ToInt32(addresses[i].Attributes["Priority"].Value);
                        string relatedAddresses = addresses[i].Attributes["RelatedAddresses"].Value;
                        int sendOnSecondsElapsed = Convert.ToInt32(addresses[i].Attributes["SendOnSecondsElapsed"].Value);
                        sendOnValueMinChange = addresses[i].Attributes["SendOnValueMinChange"].Value;

                        string priorityStr = EnumToString.PriorityAsString(priority);

                        if (Save)
                        {
                            // Saving happens only with database settings and an Initial Catalog of
                            // BIGGateways, in any case; otherwise it is just logged.
                            if (readSettingsFromDB && ConnectionString.GetConnectionStringParameter("Initial Catalog", dbConnectionString).ToLower() == "BIGGateways".ToLower())
                            {
                                // Values go in as SQL parameters after StrToSQL, while the gateway
                                // id mDBID is written into the command text as a number.
                                string sqlAddress = Conversion.StrToSQL(address);
                                string sqlInstanceGUID = Conversion.StrToSQL(instanceGUID);
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("@ADDRESS", sqlAddress);
                                cmd.Parameters.AddWithValue("@INSTANCEGUID", sqlInstanceGUID);
                                cmd.Parameters.AddWithValue("@NAME", Conversion.StrToSQL(name));
                                cmd.Parameters.AddWithValue("@GATEWAYDATAFORMAT", Conversion.StrToSQL(gatewayDataFormat));
                                cmd.Parameters.AddWithValue("@PRIORITY", Conversion.StrToSQL(priorityStr));
                                cmd.Parameters.AddWithValue("@RELATED_ADDRESSES", Conversion.StrToSQL(relatedAddresses));
                                // With Force the command is an upsert that overwrites name,
                                // format, priority and related addresses and marks the row active
                                // and updated. Without it only a missing row is inserted, and an
                                // existing row is left alone.
                                if (Force)
                                {
                                    cmd.CommandText = "IF EXISTS (SELECT ID FROM ADDRESSES WHERE [ADDRESS]=@ADDRESS AND INSTANCEGUID=@INSTANCEGUID) " +
                                                        "BEGIN " +
                                                            "UPDATE ADDRESSES SET NAME=@NAME,GATEWAYDATAFORMAT=@GATEWAYDATAFORMAT,[PRIORITY]=@PRIORITY,RELATED_ADDRESSES=@RELATED_ADDRESSES,ACTIVE='True', UPDATED='True' WHERE [ADDRESS]=@ADDRESS AND INSTANCEGUID=@INSTANCEGUID " +
                                                        "END " +
                                                        "ELSE " +
                                                        "BEGIN " +
                                                            "INSERT INTO ADDRESSES ([ADDRESS],ID_GATEWAY,INSTANCEGUID,NAME,GATEWAYDATAFORMAT,[PRIORITY],UPDATED,RELATED_ADDRESSES,ACTIVE,[TIMESTAMP]) VALUES (@ADDRESS," + mDBID.ToString() + ",@INSTANCEGUID,@NAME,@GATEWAYDATAFORMAT,@PRIORITY,'True',@RELATED_ADDRESSES,'True',GETDATE()) " +
                                                        "END";
                                }
                                else
                                {
                                    cmd.CommandText = "IF NOT EXISTS (SELECT ID FROM ADDRESSES WHERE [ADDRESS]=@ADDRESS AND INSTANCEGUID=@INSTANCEGUID) " +
                                                        "BEGIN " +
                                                            "INSERT INTO ADDRESSES ([ADDRESS],ID_GATEWAY,INSTANCEGUID,NAME,GATEWAYDATAFORMAT,[PRIORITY],UPDATED,RELATED_ADDRESSES,ACTIVE,[TIMESTAMP]) VALUES (@ADDRESS," + mDBID.ToString() + ",@INSTANCEGUID,@NAME,@GATEWAYDATAFORMAT,@PRIORITY,'True',@RELATED_ADDRESSES,'True',GETDATE()) " +
                                                        "END";
                                }

                                cmd.ExecuteNonQuery();

                                // Related addresses are space-separated, and each becomes its own
                                // row with the same name, format and priority and an empty related
                                // list, under the same Force rule. The text "A B" adds or updates
                                // rows for A and for B.
                                if (relatedAddresses.Length > 0)
                                {
                                    char[] delimiters = { ' ' };
                                    string[] relatedAddressesSplit = relatedAddresses.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (string relatedAddress in relatedAddressesSplit)
                                    {
                                        string sqlRelatedAddress = Conversion.StrToSQL(relatedAddress);
                                        cmd.Parameters.Clear();
                                        cmd.Parameters.AddWithValue("@ADDRESS", sqlRelatedAddress);
                                        cmd.Parameters.AddWithValue("@INSTANCEGUID", sqlInstanceGUID);
                                        cmd.Parameters.AddWithValue("@NAME", Conversion.StrToSQL(name));
                                        cmd.Parameters.AddWithValue("@GATEWAYDATAFORMAT", Conversion.StrToSQL(gatewayDataFormat));
                                        cmd.Parameters.AddWithValue("@PRIORITY", Conversion.StrToSQL(priorityStr));
                                        if (Force)
                                        {
                                            cmd.CommandText = "IF EXISTS (SELECT ID FROM ADDRESSES WHERE [ADDRESS]=@ADDRESS AND INSTANCEGUID=@INSTANCEGUID) " +
                                                                "BEGIN " +
                                                                    "UPDATE ADDRESSES SET NAME=@NAME,[PRIORITY]=@PRIORITY,RELATED_ADDRESSES='',ACTIVE='True', UPDATED='True' WHERE [ADDRESS]=@ADDRESS AND INSTANCEGUID=@INSTANCEGUID " +
                                                                "END " +
                                                                "ELSE " +
                                                                "BEGIN " +
                                                                    "INSERT INTO ADDRESSES ([ADDRESS],ID_GATEWAY,INSTANCEGUID,NAME,GATEWAYDATAFORMAT,[PRIORITY],UPDATED,RELATED_ADDRESSES,ACTIVE,[TIMESTAMP]) VALUES (@ADDRESS," + mDBID.ToString() + ",@INSTANCEGUID,@NAME,@GATEWAYDATAFORMAT,@PRIORITY,'True','','True',GETDATE()) " +
                                                                "END";
                                        }
                                        else
                                        {
                                            cmd.CommandText = "IF NOT EXISTS (SELECT ID FROM ADDRESSES WHERE [ADDRESS]=@ADDRESS AND INSTANCEGUID=@INSTANCEGUID) " +
                                                                "BEGIN " +
                                                                    "INSERT INTO ADDRESSES ([ADDRESS],ID_GATEWAY,INSTANCEGUID,NAME,GATEWAYDATAFORMAT,[PRIORITY],UPDATED,RELATED_ADDRESSES,ACTIVE,[TIMESTAMP]) VALUES (@ADDRESS," + mDBID.ToString() + ",@INSTANCEGUID,@NAME,@GATEWAYDATAFORMAT,@PRIORITY,'True','','True',GETDATE()) " +
                                                                "END";
                                        }
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                            }
                            else
                            {
                                bigLogger.Log(99, "ElaborateWriteSetupRequest, save data into ESF file not implemented!!!");
                            }
                        }
                        #region Update memory data if stored in memory or data are just stored in database

                        // The in-memory entry is updated in place only when it exists and Force is
                        // set; every other case appends a new BIGGatewayAddress with the fields
                        // sent.
                        int foundIndex = listAddresses.FindIndex(delegate (BIGGatewayAddress addressKNX) { return addressKNX.Address == address; });
                        if (foundIndex > -1 && Force)
                        {
                            listAddresses[foundIndex].Name = name;
                            listAddresses[foundIndex].GatewayDataFormat = gatewayDataFormat;
                            listAddresses[foundIndex].HiLevelDataFormat = HiLevelDataFormat;
                            listAddresses[foundIndex].Priority = priority;
                            listAddresses[foundIndex].RelatedAddress = relatedAddresses;
                            listAddresses[foundIndex].SendOnSecondsElapsed = sendOnSecondsElapsed;
                            listAddresses[foundIndex].SendOnValueMinChange = sendOnValueMinChange;
                            //In this moment memory aggregated addresses are not updated: you need to stop this instance of the service to ask aggregation elaboration
                        }
                        else
                        {
                            this.listAddresses.Add(new BIGGatewayAddress(address, name, gatewayDataFormat, HiLevelDataFormat, priority, relatedAddresses));
                            this.listAddresses[this.listAddresses.Count - 1].SendOnSecondsElapsed = sendOnSecondsElapsed;
                            this.listAddresses[this.listAddresses.Count - 1].SendOnValueMinChange = sendOnValueMinChange;
                        }

                        #endregion Update memory data if stored in memory or data are just stored in database
                    }

                    // Closed here on success; the finally block closes it again only if it is
                    // still open, which covers the exception path.
                    cn.Close();
                    ignoreRefreshTimer = false;
                }
                else if (mySetup.GetElementsByTagName("Settings").Count > 0)
                {
                    ignoreRefreshTimer = true;
                    // Settings documents are applied by ElaborateSettingsWriteSetup and then
                    // reread through LoadSettings, which may reconnect the bus if the connection
                    // parameter changed.
                    this.ElaborateSettingsWriteSetup(mySetup);
                    bigLogger.Log(99, InstanceGUID + " ElaborateWriteSetupRequest [SETTINGS] made: call LoadSettings()...");
                    LoadSettings();
                    ignoreRefreshTimer = false;
                }
                else
                {
                    // A document with neither an Addresses nor a Settings element is rejected.
                    res = false;
                }
            }
            catch (Exception ee)
            {
                bigLogger.Log(99, this.GetType().Name, "ElaborateWriteSetupRequest", ee.Message);
                res = false;
            }
            finally
            {
                ignoreRefreshTimer = false;

                if (cn != null && cn.State != ConnectionState.Closed)
                {
                    cn.Close();
                }
            }

            return res;
        }

        private bool ElaborateDeleteAllAddressesRequest()
        {
            // Removes every address of this instance. With database settings the rows referring to
            // those addresses go first; with XML settings the ESF file is cut down to one line.
            bool res = true;

            SqlConnection cn = new SqlConnection();
            try
            {
                if (readSettingsFromDB)
                {
                    cn.ConnectionString = dbConnectionString;
                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = cn;
                    cmd.CommandType = CommandType.Text;

                    cn.Open();
                    string sqlInstanceGUID = Conversion.StrToSQL(instanceGUID);
                    //For the moment cascade delete of address related key is not implemented
                    //Do it manually
                    cmd.CommandText = "DELETE FROM USERGROUPS_TREENODES WHERE ID_TREENODE IN (SELECT ID FROM TREENODES WHERE ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='" + sqlInstanceGUID + "'));";
                    // Each DELETE finds its rows through a subquery on ADDRESSES for this
                    // instance, so ADDRESSES is deleted last; removing it earlier would leave the
                    // other subqueries matching nothing. User and group links go before TREENODES
                    // because they are found through tree nodes. The statements are not in one
                    // transaction, so an error midway keeps the earlier deletes and returns false.
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "DELETE FROM USERS_TREENODES WHERE ID_TREENODE IN (SELECT ID FROM TREENODES WHERE ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='" + sqlInstanceGUID + "'));";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "DELETE FROM TREENODES WHERE ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='" + sqlInstanceGUID + "');";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "DELETE FROM ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='" + sqlInstanceGUID + "');";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "DELETE FROM ADDRESSES_DEVICES WHERE ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='" + sqlInstanceGUID + "');";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "DELETE FROM ADDRESSES WHERE INSTANCEGUID='" + sqlInstanceGUID + "';";
                    cmd.ExecuteNonQuery();
                    cn.Close();
                }
                else
                {
                    // A missing file or an empty path does nothing and still returns true.
                    if (esfFile.Length > 0 && File.Exists(esfFile))
                    {
                        String[] allData = new String[1];
                        try
                        {
                            using (StreamReader reader = new StreamReader(esfFile))
                            {
                                // Only the first line is read. A read error is swallowed and
                                // leaves the entry null, so base.Name is used.
                                allData[0] = reader.ReadLine();
                            }
                        }
                        catch { }
                        // The kept line must contain a tab; an empty first line, one without a
                        // tab, or one that could not be read is replaced by base.Name.
                        if (String.IsNullOrEmpty(allData[0]) || !allData[0].Contains("\t"))
                        {
                            allData[0] = base.Name;
                        }
                        // WriteAllLines replaces the whole file, so every address line after the
                        // kept first line is lost.
                        File.WriteAllLines(esfFile, allData);
                    }
                }
            }
            catch (Exception ee)
            {
                bigLogger.Log(99, this.GetType().Name, "ElaborateDeleteAllAddressesRequest", ee.Message);
                res = false;
            }
            finally
            {
                if (cn != null && cn.State != ConnectionState.Closed)
                {
                    cn.Close();
                }
            }

            return res;
        }

        private void DisposeBusConnection()
        {
            // Detaches both handlers before disconnecting, so the Closed state raised by
            // Disconnect does not reach KnxBus_StateChanged and start a reconnect. Dispose and the
            // reset to null run in finally, so after a normal return knxBus is null, and
            // CreateBusConnection relies on that to tell whether a branch built a new bus.
            if (knxBus != null)
            {
                try
                {
                    // Removing a newly created delegate for the same method removes the existing
                    // subscription, because delegates compare equal by target and method.
                    knxBus.GroupValueReceived -= new Action<GroupValueEventArgs>(KnxBus_GroupValueReceived);
                    knxBus.StateChanged -= new Action<BusConnectionStatus>(KnxBus_StateChanged);

                    knxBus.Disconnect();
                }
                catch (Exception ee)
                {
                    bigLogger.Log(99, this.GetType().Name, "CreateBusConnection - Disposing knxBus object", ee.Message);
                }
                finally
                {
                    knxBus.Dispose();
                    knxBus = null;
                }
            }
        }

        private bool SaveFileToPath(int IDImage, string path, out string FileName)
        {
            // Writes the IMAGES row selected by IDImage to a file named after its NAME column
            // inside path and returns the full name. An existing file with that name is kept and
            // not rewritten. When no row matches, FileName stays empty and the method still
            // returns true; database and file errors return false.
            bool result = true;
            FileName = "";
            SqlConnection cn = new SqlConnection();
            SqlDataReader reader = null;
            try
            {
                SqlCommand cmd = new SqlCommand();
                cn.ConnectionString = dbConnectionString;
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;

                cn.Open();
                // IDImage is an int, so it is joined into the command text as a number.
                cmd.CommandText = "SELECT * FROM IMAGES WHERE ID = " + IDImage;
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Every returned row is written in turn, and FileName ends up naming the
                        // last one.
                        FileName = path + "\\" + reader["NAME"].ToString();
                        if (!File.Exists(FileName))
                        {
                            // The IMAGE column is cast to a byte array, so a null column throws
                            // and the method returns false.
                            File.WriteAllBytes(FileName, (byte[])reader["IMAGE"]);
                        }
                    }
                }
                cn.Close();
                result = true;
            }
            catch (Exception ee)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "SaveFileToPath  exception: ", ee.Message);
                }
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }

                if (cn != null && cn.State != ConnectionState.Closed)
                {
                    cn.Close();
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateBusConnection()
        {
            // Builds and connects a Bus from busParameter. Each pass disposes the previous bus,
            // derives the kind from the parameter text when ediGUID is not a known kind, creates
            // the connector for that kind and calls Connect. It blocks its caller through all
            // retries and is called from Start, the message loop, the watchdog timer, state events
            // and LoadSettings.
            if (this.loaded)
            {
                bool connectionCreated = false;
                int currentConnectionAttemptCount = 1;
                // While this flag is set, KnxBus_StateChanged ignores Broken and Closed events, so
                // the disposals and connects below do not trigger nested reconnects.
                this.creatingBusConnectionInProgress = true;
                // Loops until Connect returns without throwing or until Stop clears loaded. A
                // Connect that returns but never reaches Connected is left to the watchdog timer,
                // not to this loop.
                while ((!connectionCreated) && this.loaded)
                {
                    // Disposing first leaves knxBus null, so each branch below can test for null
                    // to learn whether it created a bus.
                    DisposeBusConnection();
                    // The three known kinds use semicolon-separated name=value pairs; the .NET
                    // kind splits busParameter again on commas further down.
                    string[] connectionParameters = busParameter.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    // When ediGUID is none of the three known kinds, the first key decides: Name=
                    // gives tunneling, NIC= routing and Device= USB. A parameter starting any
                    // other way keeps ediGUID, so the .NET or default branch handles it.
                    if (ediGUID != ediNet && ediGUID != ediRouting && ediGUID != ediUSB)
                    {
                        if (busParameter.StartsWith("Name="))
                        {
                            ediGUID = ediNet;
                        }
                        else if (busParameter.StartsWith("NIC="))
                        {
                            ediGUID = ediRouting;
                        }
                        else if (busParameter.StartsWith("Device="))
                        {
                            ediGUID = ediUSB;
                        }
                    }
                    switch (ediGUID)
                    {
                        #region KNX Net

                        case ediNet:

                            string connectionName = "";
                            string ipAddr = "";
                            string port = "";
                            string NAT = "";
                            string KNXSecure = "";
                            string PhyAddr = "";
                            string PassKeyring = "";
                            string IDMediaKeyRing = "";

                            for (int s = 0; s < connectionParameters.GetUpperBound(0) + 1; s++)
                            {
                                /* Example Parameter
                                 * Name=Tunneling_158;IpAddr=192.168.88.158, 192.168.88.159;Port=3671;NAT=off;KNXSecure=off;PhyAddr=15.15.240, 15.15.241
                                 *             or
                                 * Name=Tunneling_158;IpAddr=192.168.88.158 ;Port=3671;NAT=off;KNXSecure=on;PhyAddr=15.15.240, 15.15.241;PassKeyring=<password>;IDMediaKeyRing=40
                                 */
                                string[] nvp = connectionParameters[s].Split('=');
                                // Keys are matched exactly and case-sensitively, unknown keys are
                                // ignored, and single quotes are removed from values.
                                switch (nvp[0])
                                {
                                    case "Name":
                                        connectionName = nvp[1].Replace("'", "");
                                        break;

                                    case "IpAddr":
                                        ipAddr = nvp[1].Replace("'", "");
                                        break;

                                    case "Port":
                                        port = nvp[1].Replace("'", "");
                                        break;

                                    case "NAT":
                                        NAT = nvp[1].Replace("'", "");
                                        break;

                                    case "KNXSecure":
                                        KNXSecure = nvp[1].Replace("'", "");
                                        break;

                                    case "PhyAddr":
                                        PhyAddr = nvp[1].Replace("'", "");
                                        break;

                                    case "PassKeyring":
                                        PassKeyring = nvp[1].Replace("'", "");
                                        break;

                                    case "IDMediaKeyRing":
                                        IDMediaKeyRing = nvp[1].Replace("'", "");
                                        break;
                                }
                            }

                            // NAT and KNXSecure default to off. Any other text, compared
                            // case-insensitively, turns the option on, so On, yes and 1 all enable
                            // it.
                            if (NAT.Length == 0)
                            {
                                NAT = "off";
                            }
                            bool useNAT = NAT.ToUpper() != "OFF";
                            if (KNXSecure.Length == 0)
                            {
                                KNXSecure = "off";
                            }
                            bool useKNXSecure = KNXSecure.ToUpper() != "OFF";

                            // A missing IpAddr, or a Port that is not a number from 0 to 65535,
                            // leaves knxBus null, and the attempt counts as failed.
                            if (ipAddr.Length > 0 && UInt16.TryParse(port, out ushort iPort))
                            {
                                try
                                {
                                    if (useKNXSecure)
                                    {
                                        // The keyring file comes from the IMAGES row whose id is
                                        // IDMediaKeyRing and is written into TempFiles under the
                                        // InstallPath value fetched by Registry.GetKeyFromReg. A
                                        // missing or non-numeric IDMediaKeyRing throws in
                                        // Convert.ToInt32, which the catch below logs. If
                                        // SaveFileToPath returns false, no bus is built for this
                                        // attempt.
                                        string startUpPath = Registry.GetKeyFromReg(@"SOFTWARE\BIG\WelbeRia2", "InstallPath", "", false, "HKEY_LOCAL_MACHINE");
                                        startUpPath += "\\TempFiles\\";
                                        string mFileName = "";
                                        if (SaveFileToPath(Convert.ToInt32(IDMediaKeyRing), startUpPath, out mFileName))
                                        {
                                            KnxIpSecureTunnelingConnectorParameters kNXSecureconnParams = new KnxIpSecureTunnelingConnectorParameters(ipAddr, iPort, useNAT);
                                            string[] PhyAddrList = PhyAddr.Split(',');
                                            // The tunnel's individual address rotates through the
                                            // PhyAddr list by attempt: with two entries, attempt
                                            // one uses the first, attempt two the second and
                                            // attempt three the first again. When gatewayAlone is
                                            // false the attempt count stays at one, so the first
                                            // entry is always used. Entries are not trimmed after
                                            // the comma split.
                                            kNXSecureconnParams.IndividualAddress = (IndividualAddress)PhyAddrList[(currentConnectionAttemptCount - 1) % PhyAddrList.Length];  // Select individual physical address to use
                                            bigLogger.Log(99, "CreateBusConnection - Creating KnxNet knxBus object by IP address '" + ipAddr + "', port '" + port + "', physical address " + (kNXSecureconnParams.IndividualAddress.HasValue ? (string)kNXSecureconnParams.IndividualAddress.GetValueOrDefault() : null));

                                            // The keyring password is copied into a SecureString
                                            // one character at a time for LoadSecurityData.
                                            SecureString secureString = new SecureString();
                                            foreach (char secureChar in PassKeyring)
                                            {
                                                secureString.AppendChar(secureChar);
                                            }

                                            // The keyring is loaded before the Bus is created, so
                                            // a failure here is caught below and leaves no bus for
                                            // this attempt.
                                            kNXSecureconnParams.LoadSecurityData(mFileName, secureString); // Load KNX security data
                                            knxBus = new Knx.Falcon.Sdk.Bus(kNXSecureconnParams);
                                        }
                                    }
                                    else
                                    {
                                        // Without KNXSecure a plain tunneling connector is built
                                        // from the same address, port and NAT flag.
                                        knxBus = new Bus(new KnxIpTunnelingConnectorParameters(ipAddr, iPort, useNAT));
                                    }
                                }
                                catch (Exception ee)
                                {
                                    bigLogger.Log(99, this.GetType().Name, "CreateBusConnection - Creating KnxNet knxBus object by IP address '" + ipAddr + "', port '" + port + "'", ee.Message);
                                }
                            }
                            break;
                        #endregion KNX Net

                        #region Routing

                        case ediRouting:

                            // Routing needs IpAddr. KnxAddr defaults to 15.15.255 when missing,
                            // and the cast to IndividualAddress throws for text it cannot parse,
                            // which is logged and leaves no bus.
                            string physicalAddr = "";
                            string ipAddrRouting = "";
                            string knxAddr = "";

                            for (int s = 0; s < connectionParameters.GetUpperBound(0) + 1; s++)
                            {
                                string[] nvp = connectionParameters[s].Split('=');
                                switch (nvp[0])
                                {
                                    case "NIC":
                                        physicalAddr = nvp[1].Replace("'", "");
                                        break;

                                    case "IpAddr":
                                        ipAddrRouting = nvp[1].Replace("'", "");
                                        break;

                                    case "Port":
                                        port = nvp[1].Replace("'", "");
                                        break;

                                    case "KnxAddr":
                                        knxAddr = nvp[1].Replace("'", "");
                                        break;
                                }
                            }

                            if (knxAddr.Length == 0)
                            {
                                knxAddr = "15.15.255";
                            }
                            if (ipAddrRouting.Length > 0)
                            {
                                try
                                {
                                    knxBus = new Bus(new KnxIpRoutingConnectorParameters(ipAddrRouting, (IndividualAddress)knxAddr));
                                }
                                catch (Exception ee)
                                {
                                    bigLogger.Log(99, this.GetType().Name, "CreateBusConnection - Creating Routing knxBus object by ipAddrRouting '" + ipAddrRouting + "', knxAddr '" + knxAddr + "'", ee.Message);
                                }
                            }
                            break;
                        #endregion Routing

                        #region USB

                        case ediUSB:
                            // Example IND Plus      Device='0',Path='USB#VID_0E77&PID_0104#3931363035313538353738#{E5D73796-41AD-4A70-9CEE-C65B156953F9}'"   for windows 10
                            //         IND Plus      Device='2',Path='USB#VID_145F&PID_0103#0010350763#{E5D73796-41AD-4A70-9CEE-C65B156953F9}'"   for Windows XP
                            string usbDevice = "";
                            // USB tries the numeric Device index first, then the Path, then
                            // default connector parameters, logged as the first USB device; each
                            // later step runs only while knxBus is still null.
                            string usbPath = "";
                            for (int s = 0; s < connectionParameters.GetUpperBound(0) + 1; s++)
                            {
                                string[] nvp = connectionParameters[s].Split('=');
                                switch (nvp[0])
                                {
                                    case "Device":
                                        usbDevice = nvp[1].Replace("'", "");
                                        break;

                                    case "Path":
                                        usbPath = nvp[1].Replace("'", "");
                                        break;
                                }
                            }

                            if (usbDevice.Length > 0)
                            {
                                try
                                {
                                    int intUSBDevice;
                                    // A Device value that is not an integer is skipped without a
                                    // log entry, and the Path is tried next.
                                    if (int.TryParse(usbDevice, out intUSBDevice))
                                    {
                                        knxBus = new Bus(UsbConnectorParameters.FromIndex(intUSBDevice));
                                    }
                                }
                                catch (Exception ee)
                                {
                                    bigLogger.Log(99, this.GetType().Name, "CreateBusConnection - Creating USB knxBus object by index " + usbDevice, ee.Message);
                                }
                            }

                            // The path is tried only when the index step produced no bus, because
                            // Device was missing, was not an integer, or the SDK threw.
                            if ((this.knxBus == null) && (usbPath.Length > 0))
                            {
                                try
                                {
                                    this.knxBus = new Bus(new UsbConnectorParameters() { DevicePath = usbPath });
                                }
                                catch (Exception ee)
                                {
                                    bigLogger.Log(99, this.GetType().Name, "CreateBusConnection - Creating USB knxBus object by path '" + usbPath + "'", ee.Message);
                                }
                            }

                            if (knxBus == null)
                            {
                                try
                                {
                                    knxBus = new Bus(new UsbConnectorParameters());
                                }
                                catch (Exception ee)
                                {
                                    bigLogger.Log(99, this.GetType().Name, "CreateBusConnection - Creating USB knxBus object using first USB device", ee.Message);
                                }
                            }
                            break;
                        #endregion USB

                        #region Net Falcon SDK Compatibility
                        case ".NET":
                            #region Tunneling

                            // The .NET kind reads busParameter as comma-separated text whose first
                            // item names the connection: Tunneling, Routing or USB. Any other
                            // first item leaves knxBus null, and the attempt fails.
                            connectionParameters = busParameter.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            string netConnectionKind = connectionParameters[0].Trim();
                            switch (netConnectionKind)
                            {
                                case "Tunneling":

                                    string IPAddressTunneling = "";
                                    string IPPortTunneling = "";
                                    string NATTunneling = "";
                                    // Items after the first are trimmed key=value pairs. UseNat
                                    // defaults to False, and any other text turns NAT on.
                                    for (int nParameter = 1; nParameter <= connectionParameters.GetUpperBound(0); nParameter++)
                                    {
                                        string[] nvp = connectionParameters[nParameter].Trim().Split('=');
                                        switch (nvp[0].Trim())
                                        {
                                            case "IPAddress":
                                                IPAddressTunneling = nvp[1].Trim().Replace("'", "");
                                                break;
                                            case "IPPort":
                                                IPPortTunneling = nvp[1].Trim().Replace("'", "");
                                                break;
                                            case "UseNat":
                                                NATTunneling = nvp[1].Trim().Replace("'", "");
                                                break;
                                        }
                                    }

                                    if (NATTunneling.Length == 0)
                                    {
                                        NATTunneling = "False";
                                    }
                                    bool useNATTunneling = NATTunneling.ToUpper() != "FALSE";

                                    if (IPAddressTunneling.Length > 0 && UInt16.TryParse(IPPortTunneling, out ushort iPortTunneling))
                                    {
                                        try
                                        {
                                            knxBus = new Knx.Falcon.Sdk.Bus(new KnxIpTunnelingConnectorParameters(IPAddressTunneling, iPortTunneling, useNATTunneling));
                                        }
                                        catch (Exception ee)
                                        {
                                            bigLogger.Log(99, this.GetType().Name, "CreateBusConnection - Creating KnxNet knxBus object by IP address '" + IPAddressTunneling + "', port '" + IPPortTunneling + "'", ee.Message);
                                        }
                                    }
                                    break;
                                #endregion Tunneling

                                #region Routing

                                case "Routing":
                                    string MulticastAddress = "";
                                    string KnxAddress = "";
                                    // Routing in this form needs MulticastAddress, and KnxAddr
                                    // falls back to the same default as in the semicolon form.
                                    for (int nParameter = 1; nParameter <= connectionParameters.GetUpperBound(0); nParameter++)
                                    {
                                        string[] nvp = connectionParameters[nParameter].Split('=');
                                        switch (nvp[0])
                                        {
                                            case "MulticastAddress":
                                                MulticastAddress = nvp[1].Trim().Replace("'", "");
                                                break;
                                            case "Port":
                                                port = nvp[1].Trim().Replace("'", "");
                                                break;
                                            case "KnxAddr":
                                                KnxAddress = nvp[1].Trim().Replace("'", "");
                                                break;
                                        }
                                    }

                                    if (KnxAddress.Length == 0)
                                    {
                                        KnxAddress = "15.15.255";
                                    }

                                    if (MulticastAddress.Length > 0)
                                    {
                                        try
                                        {
                                            knxBus = new Knx.Falcon.Sdk.Bus(new KnxIpRoutingConnectorParameters(MulticastAddress, (IndividualAddress)KnxAddress));
                                        }
                                        catch (Exception ee)
                                        {
                                            bigLogger.Log(99, this.GetType().Name, "CreateBusConnection - Creating Routing knxBus object by ipAddrRouting '" + MulticastAddress + "', knxAddr '" + KnxAddress + "'", ee.Message);
                                        }
                                    }
                                    break;

                                #endregion Routing

                                #region USB

                                case "USB":
                                    // Example parameter USB,Index=0

                                    string usbIndex = "";
                                    // The loop starts at item zero, the USB kind itself, which
                                    // matches no key. An Index that is not an integer falls
                                    // through to the default USB connector.
                                    for (int nParameter = 0; nParameter <= connectionParameters.GetUpperBound(0); nParameter++)
                                    {
                                        string[] nvp = connectionParameters[nParameter].Split('=');
                                        switch (nvp[0].Trim())
                                        {
                                            case "Index":
                                                usbIndex = nvp[1].Trim().Replace("'", "");
                                                break;
                                        }
                                    }

                                    if (usbIndex.Length > 0)
                                    {
                                        try
                                        {
                                            int intUSBDevice;
                                            if (int.TryParse(usbIndex, out intUSBDevice))
                                            {
                                                knxBus = new Bus(UsbConnectorParameters.FromIndex(intUSBDevice));
                                            }
                                        }
                                        catch (Exception ee)
                                        {
                                            bigLogger.Log(99, this.GetType().Name, "CreateBusConnection - Creating USB knxBus object by index " + usbIndex, ee.Message);
                                        }
                                    }

                                    if (this.knxBus == null)
                                    {
                                        try
                                        {
                                            knxBus = new Bus(new UsbConnectorParameters());
                                        }
                                        catch (Exception ee)
                                        {
                                            bigLogger.Log(99, this.GetType().Name, "CreateBusConnection - Creating USB knxBus object using first USB device", ee.Message);
                                        }
                                    }
                                    break;
                                #endregion USB
                            }
                            break;
                        #endregion Net Falcon SDK Compatibility

                        default:
                            // An unknown kind is logged, and the attempt counts as failed.
                            bigLogger.Log(5, InstanceGUID + " Unknown/Unmanaged setting EDIGUID '" + ediGUID + "'!");
                            break;
                    }

                    // Handlers are attached only when a branch created a bus; otherwise the
                    // attempt is logged as unable to create a connection and counted as failed.
                    if (this.knxBus != null)
                    {
                        try
                        {
                            // Removing before adding keeps exactly one subscription of each
                            // handler, even if this bus instance had them already.
                            this.knxBus.GroupValueReceived -= new Action<GroupValueEventArgs>(KnxBus_GroupValueReceived);
                            this.knxBus.StateChanged -= new Action<BusConnectionStatus>(KnxBus_StateChanged);
                            this.knxBus.GroupValueReceived += new Action<GroupValueEventArgs>(KnxBus_GroupValueReceived);
                            this.knxBus.StateChanged += new Action<BusConnectionStatus>(KnxBus_StateChanged);

                            bigLogger.Log(99, InstanceGUID + " CreateBusConnection: connecting to bus...");

                            // The watchdog is created once and reused across attempts. Started
                            // before Connect, it fires 30 seconds later unless KnxBus_StateChanged
                            // stops it first, and its handler reconnects.
                            if (this.timerWaitingConnectionEventFired == null)
                            {
                                this.timerWaitingConnectionEventFired = new System.Timers.Timer();
                                this.timerWaitingConnectionEventFired.Interval = 30000;
                                this.timerWaitingConnectionEventFired.Elapsed += new System.Timers.ElapsedEventHandler(timerWaitingConnectionEventFired_Elapsed);
                            }
                            this.timerWaitingConnectionEventFired.Start();
                            // Connect may throw, for example when the interface cannot be reached.
                            // Only a return without an exception sets connectionCreated and ends
                            // the loop.
                            this.knxBus.Connect();
                            connectionCreated = true;
                        }
                        catch (Exception ee)
                        {
                            bigLogger.Log(99, this.GetType().Name, InstanceGUID + " CreateBusConnection - knxBus.Connect()", ee.Message);
                        }
                    }
                    else
                    {
                        bigLogger.Log(99, InstanceGUID + " CreateBusConnection: Unable to create Bus Conection from connection parameter '" + busParameter + "'.");
                    }

                    if ((connectionCreated == false))
                    {
                        // Failed attempts one and two sleep 10 seconds on the calling thread and
                        // then try again. When gatewayAlone is false the counter is stepped back,
                        // so it stays at one and the loop retries every 10 seconds without limit.
                        // Only a gateway that is alone reaches attempt three, where every further
                        // failure logs and raises OnExitServiceRequest.
                        if (currentConnectionAttemptCount < 3)
                        {
                            bigLogger.Log(99, InstanceGUID + " CreateBusConnection attempts " + currentConnectionAttemptCount.ToString() + "... Wait 10 seconds then retry.");
                            Thread.Sleep(10000);
                            // Both settings groups are reread with the stored readSettingsFromDB
                            // before the next attempt, so a corrected parameter in the database or
                            // the XML is used on the next pass.
                            ReadBusConnectionSettings(readSettingsFromDB, out busParameter, out ediGUID, out confirmedGroupData);
                            ReadOtherSettings(readSettingsFromDB, out notifyUndefinedGroups, out sendUpdate, out esfFile, out sendWriteNACK, out pingDeviceAfterWriteNack, out resetAfterWriteRequestFailedCount);
                            currentConnectionAttemptCount++;

                            if (gatewayAlone == false)
                            {
                                currentConnectionAttemptCount--;
                            }

                        }
                        else
                        {
                            bigLogger.Log(99, InstanceGUID + " CreateBusConnection attempts " + currentConnectionAttemptCount.ToString() + "... Exit with error (cause restart of gateway).");
                            if (OnExitServiceRequest != null)
                            {
                                OnExitServiceRequest(this.instanceGUID);
                            }
                        }
                    }
                }

                // Cleared only when the loop ends, after a successful Connect or once loaded has
                // become false.
                this.creatingBusConnectionInProgress = false;
            }
        }

        private void timerWaitingConnectionEventFired_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Fires when no state event arrives within 30 seconds of a Connect call. The timer
                // is stopped first because System.Timers.Timer repeats by default; then clients
                // get info 10007, the code KnxBus_StateChanged uses for Closed, and a new
                // connection is built on this timer thread.
                this.timerWaitingConnectionEventFired.Stop();
                bigLogger.Log(99, "    - no KNX connection event fired... restart connection!");
                SendInfoMessage(GetNewMessageID(), true, Enum.InfoLevel.Error, 10007, "Device connection closed - " + instanceGUID + "Connection state: CLOSED");
                this.CreateBusConnection();
            }
            catch (Exception ee)
            {
                bigLogger.Log(99, this.GetType().Name, "timerWaitingConnectionEventFired_Elapsed", ee.Message + " " + ee.StackTrace);
            }
        }

        private void KnxBus_StateChanged(BusConnectionStatus BusConnectionStatus)
        {
            bigLogger.Log(99, instanceGUID + " - connection state changed: " + BusConnectionStatus.ToString().ToUpper());

            // Any state event shows the connection attempt got an answer, so the watchdog is
            // stopped before the state is handled.
            if (this.timerWaitingConnectionEventFired != null)
            {
                this.timerWaitingConnectionEventFired.Stop();
            }

            switch (BusConnectionStatus)
            {
                case BusConnectionStatus.Broken:
                    // Broken and Closed are ignored while CreateBusConnection runs, so the dispose
                    // and connect inside it do not start a second reconnect. Otherwise the service
                    // read, device ping and periodical read timers stop, clients get info 3000 for
                    // Broken or 10007 for Closed, and the bus is rebuilt on the thread raising the
                    // event.
                    if (!this.creatingBusConnectionInProgress)
                    {
                        StopServiceReadTimer();
                        StopDevicePingTimers();
                        StopPeriodicalReadTimers();
                        SendInfoMessage(GetNewMessageID(), true, Enum.InfoLevel.Error, 3000, "Device connection broken - " + instanceGUID + "Connection state: BROKEN");
                        CreateBusConnection();
                    }
                    break;

                case BusConnectionStatus.Closed:
                    if (!this.creatingBusConnectionInProgress)
                    {
                        StopServiceReadTimer();
                        StopPeriodicalReadTimers();
                        StopDevicePingTimers();
                        SendInfoMessage(GetNewMessageID(), true, Enum.InfoLevel.Error, 10007, "Device connection closed - " + instanceGUID + "Connection state: CLOSED");
                        CreateBusConnection();
                    }
                    break;

                case BusConnectionStatus.Connected:
                    // Registra la ricezione del pacchetto broadcast di tunneling dei telegrammi bus
                    knxBus.GroupValueReceived -= new Action<GroupValueEventArgs>(KnxBus_GroupValueReceived);
                    // Resubscribing on Connected leaves exactly one subscription of the telegram
                    // handler after any reconnect.
                    knxBus.GroupValueReceived += new Action<GroupValueEventArgs>(KnxBus_GroupValueReceived);

                    // Service reads and device pings start again once connected, followed by info
                    // 3001 to clients. States other than Broken, Closed and Connected only stop
                    // the watchdog and are logged.
                    StartServiceReadTimer();

                    StartDevicePingTimers();
                    SendInfoMessage(GetNewMessageID(), true, Enum.InfoLevel.Info, 3001, "Device connection ok - " + instanceGUID + "Connection state: CONNECTED");
                    break;
            }
        }


        private void KnxBus_GroupValueReceivedSend2Client(String Address, String DecodedValue, Byte[] Value, int Index, string HiLevelDataFormat, int TelegramPriority, Boolean GroupValueIsRead, Boolean GroupValueIsResponse, Boolean GroupValueIsWrite, string IndividualAddress)
        {
            // Collects every configured address that RelatedToAddress links to this one and passes
            // them, with the configured entry or null when Index is -1, to the base class's
            // HandleAddressReceived. lastAddressReaded is passed and then cleared, so the marker
            // set by a Read request applies only to the first telegram handled after it.
            List<BIGGatewayAddress> RelatedAddresses = listAddresses.FindAll(addressKNX => addressKNX.RelatedToAddress(Address));
            /* In the base class method check the default logging of the value */
            BIGGatewayAddress KNXAddress = Index > -1 ? listAddresses[Index] : null;
            HandleAddressReceived(Address, DecodedValue, Value, Index, HiLevelDataFormat, TelegramPriority, GroupValueIsRead, GroupValueIsResponse, GroupValueIsWrite, IndividualAddress, ref KNXAddress, lastAddressReaded, ref RelatedAddresses, false);
            lastAddressReaded = "";
        }

        private void KnxBus_GroupValueReceivedEmergencyLamp(GroupValueEventArgs GroupValue)
        {
            /* Search in emergencyLampList if there is a result or state address */
            int result = listEmergencyLamps.FindIndex(emergencyLamp => emergencyLamp.StateAddress == GroupValue.Address.ToString() || emergencyLamp.ResultAddress == GroupValue.Address.ToString());
            // Turns emergency lamp status and result telegrams into child address updates. The
            // lamp is found by its state or result address, and its DeviceFamily selects the
            // decoder. Only child addresses present in listAddresses are sent, each as a write
            // update carrying a one-byte value and the decoded text.
            if (result > -1)
            {
                /* Check the manufacturer of the emergency lamp */
                if (listEmergencyLamps[result].DeviceFamily == Enum.DeviceFamily.EmergencyLighting)
                {
                    // A single status byte, the first byte of the telegram, is decoded into eight
                    // flags sent to child addresses 1001 to 1008 under the lamp's main group.
                    BIGEmergencyLamps lampGewiss = new BIGEmergencyLamps();

                    if (GroupValue.Value != null)
                    {
                        byte[] value = new byte[1];
                        /* Upon receipt of group value, it is decoded on the basis of the manufacturer */
                        lampGewiss.DecodeAddressEmergencyLamp(GroupValue.Value.Value[0]);

                        List<object> statusMemory = new List<object>();
                        statusMemory.Add(lampGewiss.PermanentMode);
                        statusMemory.Add(lampGewiss.FluorescentTubeAlarm);
                        statusMemory.Add(lampGewiss.BatteryAlarm);
                        statusMemory.Add(lampGewiss.StatusTestInProgress);
                        statusMemory.Add(lampGewiss.StatusEmergency);
                        statusMemory.Add(lampGewiss.StatusRestMode);
                        statusMemory.Add(lampGewiss.StatusLowConsumption);
                        statusMemory.Add(lampGewiss.StatusInhibitionModeActivation);

                        /* for the address father there is another cycle to retrieve the child address of the emergency lamp */
                        for (int i = 0; i < statusMemory.Count; i++)
                        {
                            // The child address for flag i is MainGroup/0/(1001 + i); for main
                            // group M the third flag, i = 2, goes to M/0/1003.
                            string address = listEmergencyLamps[result].MainGroup + "/" + "0" + "/" + (1000 + i + 1);
                            int foundAddressChild = listAddresses.FindIndex(addressKNX => addressKNX.Address == address);

                            if (foundAddressChild > -1)
                            {
                                string addressGatewayDataFormat = listAddresses[foundAddressChild].HiLevelDataFormat;
                                value[0] = Convert.ToByte(statusMemory[i]);
                                string statusValueStr = statusMemory[i].ToString();
                                // A flag is sent only when its text differs from the last text
                                // sent for that child, so repeated identical status bytes produce
                                // no updates.
                                if (listAddresses[foundAddressChild].LastValueSended != statusValueStr)
                                {
                                    listAddresses[foundAddressChild].LastValueSended = statusValueStr;
                                    KnxBus_GroupValueReceivedSend2Client(address, statusValueStr, value, foundAddressChild, addressGatewayDataFormat, (int)GroupValue.TelegramPriority, false, false, true, GroupValue.IndividualAddress.ToString());
                                }
                            }
                        }
                    }
                }
                else if (listEmergencyLamps[result].DeviceFamily == Enum.DeviceFamily.DALIGateway)
                {
                    BIGEmergencyLampsDaliGateway lampDali = new BIGEmergencyLampsDaliGateway();

                    if (GroupValue.Value != null)
                    {
                        byte[] value = new byte[1];
                        // For a DALI gateway the state address carries test status, sent to child
                        // items 1001 to 1005, and the result address carries test results, sent to
                        // 1006 to 1019. Nothing is sent while StatusValueRequest is set.
                        if (listEmergencyLamps[result].StateAddress == GroupValue.Address.ToString())
                        {
                            lampDali.DecodeStatusAddressEmergencyLampDALI(GroupValue.Value.Value);

                            if (!lampDali.StatusValueRequest)
                            {
                                List<object> statusMemory = new List<object>();
                                statusMemory.Add(lampDali.TestStatus_TestKind);
                                statusMemory.Add(lampDali.TestStatus);
                                statusMemory.Add(lampDali.TestStatus_TestManuallyStarted);
                                statusMemory.Add(lampDali.TestStatus_LampFault);
                                statusMemory.Add(lampDali.TestStatus_DeviceFault);

                                /* for the address father there is another cycle to retrieve the child address of the emergency lamp */
                                for (int i = 0; i < statusMemory.Count; i++)
                                {
                                    // DALI status children use the decoded device number as the
                                    // middle segment: for device 4 the second item goes to
                                    // M/4/1002.
                                    string address = listEmergencyLamps[result].MainGroup + "/" + lampDali.NDaliDevice.ToString() + "/" + (1000 + i + 1);
                                    int foundAddressChild = listAddresses.FindIndex(addressKNX => addressKNX.Address == address);

                                    if (foundAddressChild > -1)
                                    {
                                        string addressGatewayDataFormat = listAddresses[foundAddressChild].HiLevelDataFormat;
                                        value[0] = Convert.ToByte(statusMemory[i]);
                                        string statusValueStr = statusMemory[i].ToString();
                                        if (listAddresses[foundAddressChild].LastValueSended != statusValueStr)
                                        {
                                            listAddresses[foundAddressChild].LastValueSended = statusValueStr;
                                            KnxBus_GroupValueReceivedSend2Client(address, statusValueStr, value, foundAddressChild, addressGatewayDataFormat, (int)GroupValue.TelegramPriority, false, false, true, GroupValue.IndividualAddress.ToString());
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            lampDali.DecodeResultAddressEmergencyLampDALI(GroupValue.Value.Value);

                            List<object> statusMemory = new List<object>();
                            statusMemory.Add(lampDali.TestResult_LastTestKind);
                            statusMemory.Add(lampDali.TestResult_FaultPresent);
                            statusMemory.Add(lampDali.TestResult_BatteryRequestedCompleted);
                            statusMemory.Add(lampDali.TestResult_InvalidTestStatus);
                            statusMemory.Add(lampDali.TestResult_CircuitFault);
                            statusMemory.Add(lampDali.TestResult_BatteryFaultBatteryDischarged);
                            statusMemory.Add(lampDali.TestResult_BatteryFaultBatteryDamaged);
                            statusMemory.Add(lampDali.TestResult_LampFault);
                            statusMemory.Add(lampDali.TestResult_FunctionalTestNotStarted);
                            statusMemory.Add(lampDali.TestResult_DurationTestNotStarted);
                            statusMemory.Add(lampDali.TestResult_FunctionalTestFault);
                            statusMemory.Add(lampDali.TestResult_DurationTestFault);
                            statusMemory.Add(lampDali.TestResult_BatteryChargePercentage);
                            statusMemory.Add(lampDali.TestResult_TestDurationBeforeBatteryDischarge);

                            // Result values are sent on every telegram, without the last-value
                            // check used for status. Items 0 to 3 always go out; items 4 onward go
                            // out only when TestResult_InvalidTestStatus is false.
                            if (!lampDali.StatusValueRequest)
                            {
                                for (int i = 0; i < statusMemory.Count; i++)
                                {
                                    /* Checking whether or not there were test results, otherwise sending the 0 value for the first addresses */
                                    if (i + 6 <= 9 || (i + 6 > 9 && !lampDali.TestResult_InvalidTestStatus))
                                    {
                                        // Result item i goes to M/device/(1006 + i), so items 0 to
                                        // 3 land on 1006 to 1009 and the last item, i = 13, on
                                        // 1019.
                                        string address = listEmergencyLamps[result].MainGroup + "/" + lampDali.NDaliDevice.ToString() + "/" + (1000 + i + 6);
                                        int foundAddressChild = listAddresses.FindIndex(addressKNX => addressKNX.Address == address);

                                        if (foundAddressChild > -1)
                                        {
                                            string addressGatewayDataFormat = listAddresses[foundAddressChild].HiLevelDataFormat;
                                            // Only the last two items carry a numeric byte. Item
                                            // 12 sends its value unchanged; item 13 sends half its
                                            // value rounded by Convert.ToInt32, so 100 sends 50
                                            // and 7 sends 4, since 3.5 rounds to even. A negative
                                            // value, and every other item, sends 0 while the text
                                            // still carries the decoded value.
                                            if (i == 12 && Convert.ToInt32(statusMemory[i]) >= 0)
                                            {
                                                value[0] = Convert.ToByte(statusMemory[i]);
                                            }
                                            else if (i == 13 && Convert.ToInt32(statusMemory[i]) >= 0)
                                            {
                                                value[0] = Convert.ToByte((Convert.ToInt32(Convert.ToDouble(statusMemory[i]) / 2)));
                                            }
                                            else
                                            {
                                                value[0] = Convert.ToByte(0);
                                            }
                                            string statusValueStr = statusMemory[i].ToString();
                                            // When a fault is present, the fault item's text gains
                                            // the error byte in hex inside parentheses.
                                            if (i == 1 && lampDali.TestResult_FaultPresent == true)
                                            {
                                                statusValueStr += " (" + Conversion.IntToHexString(Convert.ToInt16(lampDali.TestResult_ErrorByte), 8) + ") ";
                                            }
                                            KnxBus_GroupValueReceivedSend2Client(address, statusValueStr, value, foundAddressChild, addressGatewayDataFormat, (int)GroupValue.TelegramPriority, false, false, true, GroupValue.IndividualAddress.ToString());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        private void KnxBus_GroupValueReceived(GroupValueEventArgs GroupValue)
        {
            // Entry point for every group telegram. Telegrams whose source address prints as 0.0.0
            // are dropped. Emergency lamp expansion runs before the telegram itself is decoded and
            // forwarded with its read, response and write flags.
            if (GroupValue.IndividualAddress.ToString() != "0.0.0")
            {
                string gatewayDataFormat = "";
                string addressHiLevelDataFormat = "BYTE_ARRAY";
                double factor = 1;
                double offset = 0;

                // The destination's text form is compared with each configured Address and the
                // first match wins. Unknown addresses keep BYTE_ARRAY, factor 1 and offset 0 and
                // decode to hex text.
                int foundAddress = listAddresses.FindIndex(addressKNX => addressKNX.Address == GroupValue.Address.ToString());
                if (foundAddress > -1)
                {
                    gatewayDataFormat = listAddresses[foundAddress].GatewayDataFormat;
                    addressHiLevelDataFormat = listAddresses[foundAddress].HiLevelDataFormat;
                    offset = listAddresses[foundAddress].Offset;
                    factor = listAddresses[foundAddress].Factor;
                }

                /* Send message to emergency lamp retrieval */
                KnxBus_GroupValueReceivedEmergencyLamp(GroupValue);

                // DecodeValue takes offset before factor, matching its parameter order, and the
                // raw bytes are forwarded alongside the decoded text.
                string decodedValue = DecodeValue(GroupValue.Value.Value, gatewayDataFormat, offset, factor);
                KnxBus_GroupValueReceivedSend2Client(GroupValue.Address.ToString(), decodedValue, GroupValue.Value.Value, foundAddress, addressHiLevelDataFormat, (int)GroupValue.TelegramPriority, GroupValue.IsRead, GroupValue.IsResponse, GroupValue.IsWrite, GroupValue.IndividualAddress.ToString());

            }
        }

        private void LoadSettings()
        {
            // Rereads the settings and applies only what changed. Only a changed bus parameter
            // reconnects; a changed kind alone takes effect at the next reconnection.
            try
            {
                if (readSettingsFromDB)
                {
                    // Cryptography settings come from the database or from xmlSettings, following
                    // readSettingsFromDB.
                    ReadCryptographySettingsFromDatabase();
                }
                else
                {
                    ReadCryptographySettingsFromFile(xmlSettings);
                }

                string connParameter;
                string eDIGuid;
                bool confirmed;
                // This local shadows the field; its value of 10 is overwritten by
                // ReadOtherSettings before it is compared.
                int resetAfterWriteRequestFailedCount = 10;
                ReadBusConnectionSettings(readSettingsFromDB, out connParameter, out eDIGuid, out confirmed);
                bool notifyUndefGroup, doSendUpdate, sendWriteNACK, pingDevAfterWriteNack;
                string _ESFFile;
                ReadOtherSettings(readSettingsFromDB, out notifyUndefGroup, out doSendUpdate, out _ESFFile, out sendWriteNACK, out pingDevAfterWriteNack, out resetAfterWriteRequestFailedCount);

                // The header line is logged when any of the four main values changed; the flags
                // compared further down change without any log entry.
                if (eDIGuid != ediGUID || connParameter != busParameter || confirmed != confirmedGroupData || notifyUndefGroup != notifyUndefinedGroups)
                {
                    bigLogger.Log(99, InstanceGUID + " settings changed:");
                }

                if (eDIGuid != ediGUID)
                {// Conections Kind changed
                    bigLogger.Log(99, "\tConnection kind: " + EdiGUIDToString(eDIGuid));
                    // The kind is updated before the parameter check below, so a reconnect started
                    // there uses the new kind.
                    ediGUID = eDIGuid;
                }

                if (connParameter != busParameter)
                {// connectionParameter
                    bigLogger.Log(99, "\t\"Bus connection parameter\": " + connParameter);
                    // A changed parameter triggers the reconnect: clients get info 10007 and
                    // CreateBusConnection runs on this thread, blocking it through any retries.
                    busParameter = connParameter;
                    SendInfoMessage(GetNewMessageID(), true, Enum.InfoLevel.Error, 10007, "Device connection closed - " + instanceGUID + "Connection state: CLOSED");
                    CreateBusConnection();
                }

                if (confirmed != confirmedGroupData)
                {// READ Link confirmed
                    bigLogger.Log(99, "\tConfirmed telegrams: " + confirmed.ToString());
                    confirmedGroupData = confirmed;
                }

                if (notifyUndefGroup != notifyUndefinedGroups)
                {// write undefined addresses to log
                    bigLogger.Log(99, "\tNotify bus telegram for undefined groups: " + notifyUndefGroup.ToString());
                    notifyUndefinedGroups = notifyUndefGroup;
                }

                if (doSendUpdate != sendUpdate)
                {
                    sendUpdate = doSendUpdate;
                }
                if (sendWriteNACK != this.sendWriteNACK)
                {
                    this.sendWriteNACK = sendWriteNACK;
                }
                if (pingDevAfterWriteNack != pingDeviceAfterWriteNack)
                {
                    this.pingDeviceAfterWriteNack = pingDevAfterWriteNack;
                }
                if (resetAfterWriteRequestFailedCount != this.resetAfterWriteRequestFailedCount)
                {
                    this.resetAfterWriteRequestFailedCount = resetAfterWriteRequestFailedCount;
                }
            }
            catch (Exception ee)
            {
                bigLogger.Log(99, this.GetType().Name, "LoadSettings", ee.Message);
            }
        }

        private bool LoadAddresses()
        {
            bool result = true;

            if (readSettingsFromDB)
            {
                LoadAddressesFromDB(true);
                LoadEmergencyLamps(true);
            }
            else
            {
                LoadAddressesFromESF(true);
            }

            return result;
        }

        private void ReadBusConnectionSettings(bool ReadSettingsFromDB, out string Parameter, out string EDIGuid, out bool Confirmed)
        {
            Parameter = "";
            EDIGuid = "";
            Confirmed = false;

            // Database values come from SETTINGS when the connection's Initial Catalog matches the
            // name compared below, case-insensitively, and otherwise from GATEWAYS_SETTINGS. XML
            // values come from the Parameters element of the Gateway whose InstanceGUID attribute
            // equals this instance's. An error keeps what was read so far and leaves the rest at
            // empty or false.
            try
            {
                if (ReadSettingsFromDB)
                {
                    string settingsTableName = "SETTINGS";
                    if (ConnectionString.GetConnectionStringParameter("Initial Catalog", dbConnectionString).ToLower() != "BIGGateways".ToLower())
                    {
                        settingsTableName = "GATEWAYS_SETTINGS";
                    }

                    // Each value is looked up by NAME in the chosen table for this gateway's
                    // ID_GATEWAY, with an empty or false default when the row is missing.
                    Parameter = DB.GetDatabaseParameter(dbConnectionString, settingsTableName, new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "BusConnectionParameter", "VALUE", "", true);
                    EDIGuid = DB.GetDatabaseParameter(dbConnectionString, settingsTableName, new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "BusConnectionEDIGuid", "VALUE", "", true);
                    Confirmed = DB.GetDatabaseParameterAsBool(dbConnectionString, settingsTableName, new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "BusConnectionConfirmed", "VALUE", false, true);
                }
                else
                {
                    XPathNavigator navigator = settings.CreateNavigator();
                    XPathNodeIterator iterator;
                    // InstanceGUID is placed between single quotes in the XPath predicate, and
                    // only the first matching node is used; a missing element keeps the default.
                    string path = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/BusConnectionParameter";

                    iterator = navigator.Select(path);
                    if (iterator.MoveNext()) { Parameter = iterator.Current.Value; }

                    path = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/BusConnectionEDIGuid";
                    iterator = navigator.Select(path);
                    if (iterator.MoveNext()) { EDIGuid = iterator.Current.Value; }

                    path = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/BusConnectionConfirmed";
                    iterator = navigator.Select(path);
                    if (iterator.MoveNext()) { Confirmed = Conversion.GetBoolFromObjectValue(iterator.Current.Value); }
                }
            }
            catch (Exception ee)
            {
                bigLogger.Log(99, this.GetType().Name, "ReadBusConnectionSettings", ee.Message);
            }
        }

        private void ReadOtherSettings(bool ReadSettingsFromDB, out bool NotifyUndefinedGroups, out bool SendUpdate, out string ESFFile, out bool SendWriteNACK, out bool PingDeviceAfterWriteNack, out int ResetAfterWriteRequestFailedCount)
        {
            NotifyUndefinedGroups = false;
            SendUpdate = false;
            ESFFile = "";
            SendWriteNACK = true;
            PingDeviceAfterWriteNack = false;
            ResetAfterWriteRequestFailedCount = 10;
            // Uses the same table choice and gateway filter as the bus settings. Defaults differ
            // by source: a missing NotifyUndefinedGroups row means true in the database but false
            // from XML. The XML branch never reads PingDeviceAfterWriteNack or
            // ResetAfterWriteRequestFailedCount, so they stay false and 10, and ESFFile is read
            // only from XML.
            try
            {
                if (ReadSettingsFromDB)
                {
                    string settingsTableName = "SETTINGS";
                    if (ConnectionString.GetConnectionStringParameter("Initial Catalog", dbConnectionString).ToLower() != "BIGGateways".ToLower())
                    {
                        settingsTableName = "GATEWAYS_SETTINGS";
                    }

                    NotifyUndefinedGroups = DB.GetDatabaseParameterAsBool(dbConnectionString, settingsTableName, new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "NotifyUndefinedGroups", "VALUE", true, true);
                    SendUpdate = DB.GetDatabaseParameterAsBool(dbConnectionString, settingsTableName, new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "SendUpdate", "VALUE", false, true);
                    // Besides its out parameters, the method writes sendAlwaysReadedAddress
                    // directly, with true as the default when the database row is missing.
                    sendAlwaysReadedAddress = DB.GetDatabaseParameterAsBool(dbConnectionString, settingsTableName, new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "SendAlwaysReadAddress", "VALUE", true, true);

                    SendWriteNACK = DB.GetDatabaseParameterAsBool(dbConnectionString, settingsTableName, new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "SendWriteNack", "VALUE", true, true);
                    PingDeviceAfterWriteNack = DB.GetDatabaseParameterAsBool(dbConnectionString, settingsTableName, new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "PingDeviceAfterWriteNack", "VALUE", false, true);
                    ResetAfterWriteRequestFailedCount = DB.GetDatabaseParameterAsInt(dbConnectionString, settingsTableName, new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "ResetAfterWriteRequestFailedCount", "VALUE", 10, true);
                }
                else
                {
                    XPathNavigator navigator = settings.CreateNavigator();
                    XPathNodeIterator iterator;
                    string path = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/SendAlwaysReadAddress";

                    iterator = navigator.Select(path);
                    if (iterator.MoveNext()) { sendAlwaysReadedAddress = Conversion.GetBoolFromObjectValue(iterator.Current.Value); }

                    path = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/NotifyUndefinedGroups";
                    iterator = navigator.Select(path);
                    if (iterator.MoveNext()) { NotifyUndefinedGroups = Conversion.GetBoolFromObjectValue(iterator.Current.Value); }

                    path = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/SendUpdate";
                    iterator = navigator.Select(path);
                    if (iterator.MoveNext()) { SendUpdate = Conversion.GetBoolFromObjectValue(iterator.Current.Value); }

                    path = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/SendWriteNack";
                    iterator = navigator.Select(path);
                    if (iterator.MoveNext()) { SendWriteNACK = Conversion.GetBoolFromObjectValue(iterator.Current.Value); }

                    path = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/ESFFile";
                    iterator = navigator.Select(path);
                    if (iterator.MoveNext()) { ESFFile = iterator.Current.Value; }
                }
            }
            catch (Exception ee)
            {
                bigLogger.Log(99, this.GetType().Name, "ReadOtherSettings", ee.Message);
            }
        }

        #region Little conversion methods

        private string EdiGUIDToString(string EdiGUID)
        {
            // Maps the three known kind constants to display names; any other value, including the
            // comma-separated .NET kind, gives UNKNOWN.
            string eDIGuidName = "UNKNOWN";
            switch (EdiGUID)
            {
                case ediNet:
                    eDIGuidName = "KNX Net/IP";
                    break;

                case ediRouting:
                    eDIGuidName = "KNX Net/IP Routing";
                    break;

                case ediUSB:
                    eDIGuidName = "USB";
                    break;
            }
            return eDIGuidName;
        }

        private double ValueFromPercent(long Range, long PercentValue, bool IsNegative)
        {
            double result = 0;
            // Returns PercentValue percent of Range, negated when IsNegative is set. Range is
            // divided as a double, so 40 percent of 255 is 102, and 50 percent of 128 with
            // IsNegative is -64.
            result = (Range / 100d) * PercentValue;

            if (IsNegative)
            {
                result = result * (-1);
            }

            return result;
        }

        private bool GetHourMinuteSeconds(string Time, out int Hours, out int Minutes, out int Seconds)
        {
            Hours = 0;
            Minutes = 0;
            Seconds = 0;

            try
            {
                // Accepts H:M or H:M:S text, wrapping each part by modulo: 25:61 gives 1 hour and
                // 1 minute. For 10:20:30.5 only the whole seconds, 30, are kept. Fewer than two
                // parts or non-numeric parts return false, and negative numbers stay negative
                // because C# modulo keeps the sign.
                string[] HMS = Time.Split(':');
                if (HMS.Length < 2)
                {
                    return false;
                }
                else if (HMS.Length == 2)
                {
                    Hours = Convert.ToInt32(HMS[0]) % 24;
                    Minutes = Convert.ToInt32(HMS[1]) % 60;
                    Seconds = 0;
                    return true;
                }
                else if (HMS.Length > 2)
                {
                    Hours = Convert.ToInt32(HMS[0]) % 24;
                    Minutes = Convert.ToInt32(HMS[1]) % 60;
                    string[] secondsSplit = HMS[2].Split('.');
                    if (secondsSplit.Length == 2)
                    {
                        Seconds = Convert.ToInt32(secondsSplit[0]) % 60;
                    }
                    else
                    {
                        Seconds = Convert.ToInt32(HMS[2]) % 60;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private string GetDayNameFromIndex(int Index)
        {
            // Maps 1 to 7 onto Monday through Sunday for DPT 10 and 19 decoding; 0 and every index
            // outside 1 to 7 give No Day.
            string dayName = "No Day";
            switch (Index)
            {
                case 0:
                    dayName = "No Day";
                    break;

                case 1:
                    dayName = "Monday";
                    break;

                case 2:
                    dayName = "Tuesday";
                    break;

                case 3:
                    dayName = "Wednesday";
                    break;

                case 4:
                    dayName = "Thursday";
                    break;

                case 5:
                    dayName = "Friday";
                    break;

                case 6:
                    dayName = "Saturday";
                    break;

                case 7:
                    dayName = "Sunday";
                    break;
            }
            return dayName;
        }

        private int GetDayIndexFromDayName(string DayName)
        {
            int indexDay = -1;

            // Compares in upper case: No Day or NoDay gives 0, the English and Italian day names
            // give 1 to 7, and anything else gives -1. DayOfWeek.ToString yields English names,
            // which is how the TODAY form in EncodeValue maps onto this scale.
            string uDayName = DayName.ToUpper();
            if (uDayName == "NODAY" || uDayName == "NO DAY")
            {
                indexDay = 0;
            }
            else if (uDayName == "MONDAY" || uDayName == "LUNEDI'" || uDayName == "LUNEDÌ")
            {
                indexDay = 1;
            }
            else if (uDayName == "TUESDAY" || uDayName == "MARTEDI'" || uDayName == "MARTEDÌ")
            {
                indexDay = 2;
            }
            else if (uDayName == "WEDNESDAY" || uDayName == "MERCOLEDI'" || uDayName == "MERCOLEDÌ")
            {
                indexDay = 3;
            }
            else if (uDayName == "THURSDAY" || uDayName == "GIOVEDI'" || uDayName == "GIOVEDÌ")
            {
                indexDay = 4;
            }
            else if (uDayName == "FRIDAY" || uDayName == "VENERDI'" || uDayName == "VENERDÌ'")
            {
                indexDay = 5;
            }
            else if (uDayName == "SATURDAY" || uDayName == "SABATO")
            {
                indexDay = 6;
            }
            else if (uDayName == "SUNDAY" || uDayName == "DOMENICA")
            {
                indexDay = 7;
            }

            return indexDay;
        }

        private void LoadAddressesFromDB(bool Refresh)
        {
            SqlConnection cn = new SqlConnection();
            SqlDataReader reader = null;
            try
            {
                // Refresh false empties an existing list, and a null list is created in either
                // mode. Refresh true reads only rows flagged UPDATED, updates matching entries
                // column by column and appends the rest, then clears UPDATED for this instance.
                // The method also decides gatewayAlone, which controls whether CreateBusConnection
                // ever gives up.
                if (listAddresses != null)
                {
                    if (!Refresh)
                    {
                        listAddresses.Clear();
                    }
                }
                else
                {
                    this.listAddresses = new List<BIGGatewayAddress>();
                }

                cn.ConnectionString = dbConnectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;

                cn.Open();
                cmd.CommandText = "SELECT [ADDRESSES].[ADDRESS],[ADDRESSES].[NAME],[DEVICE_KINDS].[HILEVELDATAFORMAT],[DEVICE_KINDS].[GATEWAYDATAFORMAT],[ADDRESSES].[PRIORITY],[ADDRESSES].[RELATED_ADDRESSES],[SEND_ON_VALUE_MIN_CHANGE],[SEND_ON_SECONDS_ELAPSED],[MAX_ALLOWED_VALUE],[MIN_ALLOWED_VALUE],[LOG_OFFSET],[RESTORE_AFTER_RESET],[PHYSICAL_ADDRESS],[LASTVALUE],[OFFSET],[FACTOR],[MAX_ALLOWED_VALUE_LOG],[MIN_ALLOWED_VALUE_LOG] FROM ADDRESSES INNER JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID]=[ADDRESSES].[ID_DEVICE_KIND] LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.ID_ADDRESS=ADDRESSES.ID AND SEND_FLAG=1 LEFT OUTER JOIN DEVICES ON DEVICES.ID=ADDRESSES_DEVICES.ID_DEVICE WHERE [ADDRESSES].[INSTANCEGUID]='" + Conversion.StrToSQL(instanceGUID) + "'";

                if (Refresh)
                {
                    // The refresh filter is appended before the reader runs, so only rows changed
                    // since the last refresh are read.
                    cmd.CommandText += " AND [ADDRESSES].[UPDATED]=1";
                }
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        int foundIndex = -1;
                        if (Refresh)
                        {
                            // Entries are matched on address text after SQLToStr is applied to the
                            // ADDRESS column.
                            foundIndex = listAddresses.FindIndex(delegate (BIGGatewayAddress address) { return address.Address == Conversion.SQLToStr(reader["ADDRESS"].ToString()); });
                        }

                        if (foundIndex < 0)
                        {
                            // New addresses are built straight from the reader row by the
                            // BIGGatewayAddress constructor.
                            this.listAddresses.Add(new BIGGatewayAddress(ref reader));
                        }
                        else
                        {
                            // A null column leaves the existing value unchanged, except FACTOR and
                            // OFFSET, which fall back to 1 and 0 so a cleared scale stops being
                            // applied.
                            if (!DBNull.Value.Equals(reader["NAME"]))
                            {
                                listAddresses[foundIndex].Name = Conversion.SQLToStr(Convert.ToString(reader["NAME"]));
                            }
                            if (!DBNull.Value.Equals(reader["HILEVELDATAFORMAT"]))
                            {
                                listAddresses[foundIndex].HiLevelDataFormat = Conversion.SQLToStr(Convert.ToString(reader["HILEVELDATAFORMAT"]));
                            }
                            if (!DBNull.Value.Equals(reader["GATEWAYDATAFORMAT"]))
                            {
                                listAddresses[foundIndex].GatewayDataFormat = Conversion.SQLToStr(Convert.ToString(reader["GATEWAYDATAFORMAT"]));
                            }
                            if (!DBNull.Value.Equals(reader["PRIORITY"]))
                            {
                                listAddresses[foundIndex].Priority = StringToEnum.PriorityFromString(Conversion.SQLToStr(Convert.ToString(reader["PRIORITY"])));
                            }
                            if (!DBNull.Value.Equals(reader["RELATED_ADDRESSES"]))
                            {
                                listAddresses[foundIndex].RelatedAddress = Conversion.SQLToStr(Convert.ToString(reader["RELATED_ADDRESSES"]));
                            }
                            if (!DBNull.Value.Equals(reader["SEND_ON_VALUE_MIN_CHANGE"]))
                            {
                                listAddresses[foundIndex].SendOnValueMinChange = Convert.ToString(reader["SEND_ON_VALUE_MIN_CHANGE"]);
                            }
                            if (!DBNull.Value.Equals(reader["SEND_ON_SECONDS_ELAPSED"]))
                            {
                                listAddresses[foundIndex].SendOnSecondsElapsed = Convert.ToInt32(reader["SEND_ON_SECONDS_ELAPSED"]);
                            }
                            if (!DBNull.Value.Equals(reader["MAX_ALLOWED_VALUE"]))
                            {
                                listAddresses[foundIndex].MaxAllowedValue = Conversion.SQLToFloat(reader["MAX_ALLOWED_VALUE"].ToString());
                            }
                            if (!DBNull.Value.Equals(reader["MIN_ALLOWED_VALUE"]))
                            {
                                listAddresses[foundIndex].MinAllowedValue = Conversion.SQLToFloat(reader["MIN_ALLOWED_VALUE"].ToString());
                            }
                            if (!DBNull.Value.Equals(reader["LOG_OFFSET"]))
                            {
                                listAddresses[foundIndex].LogOffset = Conversion.SQLToFloat(reader["LOG_OFFSET"].ToString());
                            }
                            if (!DBNull.Value.Equals(reader["RESTORE_AFTER_RESET"]))
                            {
                                listAddresses[foundIndex].RestoreAfterReset = Conversion.GetBoolFromObjectValue(reader["RESTORE_AFTER_RESET"]);
                            }
                            if (!DBNull.Value.Equals(reader["PHYSICAL_ADDRESS"]))
                            {
                                listAddresses[foundIndex].PhysicalAddress = Convert.ToString(reader["PHYSICAL_ADDRESS"]);
                            }
                            if (!DBNull.Value.Equals(reader["LASTVALUE"]))
                            {
                                listAddresses[foundIndex].LastValue = Conversion.SQLToFloat(reader["LASTVALUE"].ToString());
                            }
                            if (!DBNull.Value.Equals(reader["FACTOR"]))
                            {
                                listAddresses[foundIndex].Factor = Conversion.SQLToFloat(reader["FACTOR"].ToString());
                            }
                            else
                            {
                                listAddresses[foundIndex].Factor = 1;
                            }

                            if (!DBNull.Value.Equals(reader["OFFSET"]))
                            {
                                listAddresses[foundIndex].Offset = Conversion.SQLToFloat(reader["OFFSET"].ToString());
                            }
                            else
                            {
                                listAddresses[foundIndex].Offset = 0;
                            }
                        }
                    }
                }
                // The reader is closed before the commands below run on the same connection.
                reader.Close();
                if (Refresh)
                {
                    cmd.CommandText = "UPDATE [ADDRESSES] SET [UPDATED]=0 WHERE [UPDATED]=1 AND [INSTANCEGUID] = @InstanceGUID";
                    cmd.Parameters.AddWithValue("@InstanceGUID", instanceGUID);
                    cmd.ExecuteNonQuery();
                }
                // Counts only KNX gateway rows and excludes this instance's own row.
                cmd.CommandText = "SELECT count(*) FROM GATEWAYS WHERE KIND = " + (int)Enum.GatewayKind.KNX + " and INSTANCEGUID <> '" + Conversion.StrToSQL(this.instanceGUID) + "'";

                // gatewayAlone is set to false when any other KNX gateway row exists and is left
                // unchanged otherwise.
                if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
                {
                    gatewayAlone = false;
                }
                if (bigLogger != null)
                {
                    bigLogger.Log(99, "gatewat alone = " + this.gatewayAlone.ToString());
                }
                cn.Close();
                if (bigLogger != null)
                {
                    bigLogger.Log(99, "LoadAddressesFromDB ended!");
                }
            }
            catch (Exception ee)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "LoadAddressesFromDB, exception: ", ee.Message);
                }
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }

                if (cn != null && cn.State != ConnectionState.Closed)
                {
                    cn.Close();
                }
            }
        }

        private bool LoadEmergencyLamps(bool refresh)
        {
            bool result = true;
            SqlConnection cn = new SqlConnection();
            SqlDataReader reader = null;
            try
            {
                #region Load Emergency lamps of Gewiss

                // A null list is created in either mode; Refresh false clears an existing one.
                if (listEmergencyLamps == null)
                {
                    listEmergencyLamps = new List<BIGEmergencyLamp>();
                }
                else if (!refresh)
                {
                    listEmergencyLamps.Clear();
                }

                cn.ConnectionString = dbConnectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;

                cn.Open();

                // The first query loads lamps found through a status byte address. Addresses
                // containing EM are excluded, only links with SEND_FLAG set count, deleted lamps
                // are skipped, and the result address column is left empty for this kind.
                cmd.CommandText = "SELECT EMERGENCY_LAMPS.ID,EMERGENCY_LAMPS.NAME, DEVICE_FAMILY, DEVICES.CUSTOM_ID, MANUFACTURER_SYSTEM, addresses.ADDRESS, '' AS ADDRESSRESULT, DEVICES.ID AS DEVICE_ID, EMERGENCY_LAMPS.PARAM1   " +
                                    "FROM EMERGENCY_LAMPS   " +
                                    "INNER join DEVICES ON DEVICES.ID = EMERGENCY_LAMPS.ID_DEVICE   " +
                                    "inner join MELVETO_DEVICE_DEVICE_KIND on DEVICES.ID_MELVETO_DEVICE = MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE   " +
                                    "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID   " +
                                    "INNER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION = MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION and ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID   " +
                                    "INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS   " +
                                    "WHERE MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION]='EmergencyLightingPID_StatusByte' AND ADDRESSES_DEVICES.SEND_FLAG=1 and addresses.ADDRESS not like '%EM%' and (EMERGENCY_LAMPS.deleted = 0 or EMERGENCY_LAMPS.deleted is null)";
                if (refresh)
                {
                    cmd.CommandText += " AND EMERGENCY_LAMPS.UPDATED = 1";
                }

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Rows from the first query are appended without looking for an existing
                        // entry.
                        listEmergencyLamps.Add(new BIGEmergencyLamp(ref reader));
                    }
                }

                bigLogger.Log(99, "numero lampade gewiss caricate -> " + listEmergencyLamps.Count.ToString());
                reader.Close();
                #endregion
                #region Load Emergency Lamps of DALI Gateway
                // The second query loads DALI gateway devices. DEVICES is joined to itself under
                // the alias DEVICES2 so one row pairs the same device's test status address with
                // its test result address; result addresses containing DGNS are excluded.
                cmd.CommandText = "SELECT DISTINCT DEVICES.ID,'LAMPADA_DALI' as NAME, DEVICE_FAMILY,DEVICES.CUSTOM_ID, MANUFACTURER_SYSTEM, addresses.ADDRESS,addresses2.ADDRESS as ADDRESSRESULT, DEVICES.ID AS DEVICE_ID, '' AS PARAM1 " +
                                  "FROM DEVICES " +
                                  "left join EMERGENCY_LAMPS on DEVICES.id = EMERGENCY_LAMPS.ID_DEVICE and EMERGENCY_LAMPS.deleted = 0 " +
                                  "inner join MELVETO_DEVICE_DEVICE_KIND on DEVICES.ID_MELVETO_DEVICE = MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE " +
                                  "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
                                  "INNER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION = MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION and ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID " +
                                  "INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS " +
                                  "INNER join DEVICES AS DEVICES2 ON DEVICES2.ID = DEVICES.ID " +
                                  "inner join MELVETO_DEVICE_DEVICE_KIND AS MELVETO_DEVICE_DEVICE_KIND2 on DEVICES2.ID_MELVETO_DEVICE = MELVETO_DEVICE_DEVICE_KIND2.ID_MELVETO_DEVICE " +
                                  "INNER JOIN ADDRESSES_DEVICES AS ADDRESSES_DEVICES2 ON ADDRESSES_DEVICES2.PROPERTY_IDENTIFICATION = MELVETO_DEVICE_DEVICE_KIND2.PROPERTY_IDENTIFICATION and ADDRESSES_DEVICES2.ID_DEVICE = DEVICES2.ID " +
                                  "INNER JOIN ADDRESSES AS ADDRESSES2 ON ADDRESSES2.ID = ADDRESSES_DEVICES2.ID_ADDRESS " +
                                  "WHERE(MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = 'DALIGatewayEmergencyLightingPID_TestStatus' AND MELVETO_DEVICE_DEVICE_KIND2.[DESCRIPTION] = 'DALIGatewayEmergencyLightingPID_TestResult') AND ADDRESSES_DEVICES.SEND_FLAG = 1 AND ADDRESSES_DEVICES2.SEND_FLAG = 1 and addresses.ADDRESS not like '%EM%' AND addresses2.ADDRESS not like '%DGNS%'";
                if (refresh)
                {
                    // Because EMERGENCY_LAMPS is left-joined, a device with no EMERGENCY_LAMPS row
                    // has a null UPDATED and is dropped by this refresh filter.
                    cmd.CommandText += " AND (EMERGENCY_LAMPS.UPDATED = 1)";
                }

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        int foundIndex = -1;
                        if (refresh)
                        {
                            // Refreshed DALI rows are matched on device id and family. A match
                            // updates the name and both addresses; otherwise the row is appended.
                            foundIndex = listEmergencyLamps.FindIndex(delegate (BIGEmergencyLamp emergencyLamp) { return emergencyLamp.Id == Convert.ToInt32(reader["ID"]) && (int)emergencyLamp.DeviceFamily == Convert.ToInt32(reader["DEVICE_FAMILY"]); });
                        }

                        if (foundIndex < 0)
                        {
                            this.listEmergencyLamps.Add(new BIGEmergencyLamp(ref reader));
                        }
                        else
                        {
                            if (!DBNull.Value.Equals(reader["NAME"]))
                            {
                                listEmergencyLamps[foundIndex].Name = Conversion.SQLToStr(Convert.ToString(reader["NAME"]));
                            }
                            if (!DBNull.Value.Equals(reader["ADDRESS"]))
                            {
                                listEmergencyLamps[foundIndex].StateAddress = Conversion.SQLToStr(Convert.ToString(reader["ADDRESS"]));
                            }
                            if (!DBNull.Value.Equals(reader["ADDRESSRESULT"]))
                            {
                                listEmergencyLamps[foundIndex].ResultAddress = Conversion.SQLToStr(Convert.ToString(reader["ADDRESSRESULT"]));
                            }
                        }
                    }
                }
                bigLogger.Log(99, "numero lampade caricate -> " + listEmergencyLamps.Count.ToString());
                if (refresh)
                {
                    if (reader != null && !reader.IsClosed)
                    {
                        reader.Close();
                    }
                    // The reader is closed before these commands because a connection cannot run a
                    // command while a reader is open on it, unless multiple active result sets are
                    // enabled. Refresh then removes lamps flagged DELETED and clears UPDATED on
                    // every lamp row.
                    cmd.CommandText = "DELETE FROM EMERGENCY_LAMPS WHERE DELETED=1;";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "UPDATE [EMERGENCY_LAMPS] SET [UPDATED]=0 WHERE [UPDATED]=1";
                    cmd.ExecuteNonQuery();
                }
                reader.Close();
                cn.Close();
                #endregion
            }
            catch (Exception ee)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(99, this.GetType().Name, "LoadEmergencyLamps, exception: ", ee.Message);
                }
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (cn != null && cn.State != ConnectionState.Closed)
                {
                    cn.Close();
                }
            }
            return result;
        }

        private void LoadAddressesFromESF(bool Refresh)
        {
            // A missing file or an empty path leaves the list untouched, even when Refresh is
            // false.
            if (esfFile.Length > 0 && File.Exists(esfFile))
            {
                StreamReader reader = null;
                char[] delimiter = { '\t' };
                char[] delimiter2 = { '.' };
                try
                {
                    // Refresh false empties an existing list; a null list is created in either
                    // mode.
                    if (listAddresses != null)
                    {
                        if (!Refresh)
                        {
                            listAddresses.Clear();
                        }
                    }
                    else
                    {
                        this.listAddresses = new List<BIGGatewayAddress>();
                    }
                    reader = new StreamReader(esfFile);
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        // Only lines containing a tab are read as addresses, so a line holding
                        // just a name, like the one ElaborateDeleteAllAddressesRequest may write,
                        // is skipped.
                        if (line.Length > 0 && line.Contains("\t"))
                        {
                            // Fields are tab-separated with empty fields removed, so an empty
                            // column shifts the following fields left. Field 1 is the name, field
                            // 2 the type, field 3 the priority and an optional field 4 the related
                            // addresses.
                            string[] splitAddr = line.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                            string[] currAddrStringArr = splitAddr[0].Split(delimiter2, StringSplitOptions.RemoveEmptyEntries);
                            // Field 0 is a dotted path whose last segment is the address, so
                            // X.Y.A/B/C gives A/B/C.
                            string currentAddress = currAddrStringArr[currAddrStringArr.Length - 1];

                            // The same type text feeds both converters. A line with fewer than
                            // four fields throws here or on the priority line, and the catch logs
                            // it without reading the rest of the file.
                            string gatewayDataFormat = KNX.GetGatewayDataFormatDPTFromEISType(splitAddr[2]);
                            string HiLevelDataFormat = KNX.GetHiLevelDataFormatFromDPT(splitAddr[2]);
                            Enum.Priority priority = StringToEnum.PriorityFromString(splitAddr[3]);
                            string relatedAddresses = "";
                            if (splitAddr.Length > 4)
                            {
                                relatedAddresses = splitAddr[4];
                            }

                            int foundIndex = -1;
                            if (Refresh)
                            {
                                // On refresh an existing entry is updated in place for name,
                                // formats, priority and related addresses; its other fields keep
                                // their values.
                                foundIndex = listAddresses.FindIndex(delegate (BIGGatewayAddress address) { return address.Address == currentAddress; });
                            }

                            if (foundIndex < 0)
                            {
                                this.listAddresses.Add(new BIGGatewayAddress(currentAddress, splitAddr[1], gatewayDataFormat, HiLevelDataFormat, priority, relatedAddresses));
                            }
                            else
                            {
                                listAddresses[foundIndex].Name = splitAddr[1];
                                listAddresses[foundIndex].GatewayDataFormat = gatewayDataFormat;
                                listAddresses[foundIndex].HiLevelDataFormat = HiLevelDataFormat;
                                listAddresses[foundIndex].Priority = priority;
                                listAddresses[foundIndex].RelatedAddress = relatedAddresses;
                            }
                        }
                    }
                    reader.Close();
                }
                catch (Exception ee)
                {
                    if (bigLogger != null)
                    {
                        bigLogger.Log(99, this.GetType().Name, "LoadAddressesFromESF, exception: ", ee.Message);
                    }
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
        }

        #endregion Little conversion methods

        #region Make conversion

        /// <summary>
        /// Encode DPT value
        /// </summary>
        /// <param name="Value">Value to encode in DPT</param>
        /// <param name="DPT">DPT to use</param>
        /// <returns>Value encoded for KNX bus</returns>
        private GroupValue EncodeValue(string Value, string DPT, double Factor, double Offset)
        {
            // The part before the first dot picks the main type, and the part after it up to the
            // first space picks the sub-type. Most numeric input is parsed with the gateway's
            // culture field, scaled back as round((value - Offset) / Factor, 5) and truncated
            // toward zero: with Factor 0.1 and Offset 0, 23.47 becomes 234. A failure leaves the
            // result null.
            GroupValue result = null;

            // Without a dot, as with the empty format of an unconfigured address, the value is
            // treated as a hex string of raw bytes.
            if (DPT.IndexOf('.') > -1)
            {
                bool error = false;
                byte[] byteValue = new byte[1];
                double valDouble;
                long valLong;
                string DTPmain = DPT.Substring(0, DPT.IndexOf('.'));

                switch (DTPmain)
                {
                    #region DPT 1 1-bit boolean value

                    case "1":
                        byteValue = new byte[1];
                        byteValue[0] = 0;
                        // DPT 1 accepts true or false in any case, 1 or 0, or else text passed to
                        // GetByteArrayFromHexString whose lowest bit decides; Factor and Offset do
                        // not apply.
                        string Bits = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);


                        try
                        {
                            bool boolValue;
                            if (!Boolean.TryParse(Value, out boolValue))
                            {
                                if (Value == "1")
                                {
                                    boolValue = true;
                                }
                                else if (Value == "0")
                                {
                                    boolValue = false;
                                }
                                else
                                {
                                    byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 1);
                                    if ((byteValue[0] & 0x01) > 0)
                                    {
                                        boolValue = true;
                                    }
                                    else
                                    {
                                        boolValue = false;
                                    }
                                }
                            }

                            result = new GroupValue(boolValue);
                        }
                        catch (Exception ee)
                        {
                            bigLogger.Log(99, "Format Falcon value 1-bit DPT 1.* " + ee.Message);
                        }

                        break;

                    #endregion DPT 1 1-bit boolean value

                    #region DPT 2 1-bit controlled

                    case "2":
                        byteValue = new byte[1];
                        byteValue[0] = 0;
                        string Bits2 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                        try
                        {
                            // DPT 2 clamps the scaled number to 0..3 for a TwoBit value: 2 stays
                            // 2, 5 becomes 3 and -1 becomes 0. Non-numeric text is read as hex,
                            // keeping its low two bits.
                            if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                            {
                                valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                valLong = (long)valDouble;
                                if (valLong < 0)
                                {
                                    valLong = 0;
                                }
                                if (valLong > 3)
                                {
                                    valLong = 3;
                                }
                            }
                            else
                            {
                                byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 1);
                                valLong = byteValue[0] & 0x03;
                            }

                            result = new GroupValue(new TwoBit((int)valLong));
                        }
                        catch (Exception ee)
                        {
                            bigLogger.Log(99, "Format Falcon value 1-bit controlled DPT 2.* " + ee.Message);
                        }

                        break;

                    #endregion DPT 2 1-bit controlled

                    #region DPT 3 3-bit controlled

                    case "3":
                        byteValue = new byte[1];
                        byteValue[0] = 0;
                        string Bits3 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                        try
                        {
                            // DPT 3 clamps to 0..15 and builds a FourBit value; hex input keeps
                            // its low four bits.
                            if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                            {
                                valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                valLong = (long)valDouble;
                                if (valLong < 0)
                                {
                                    valLong = 0;
                                }
                                if (valLong > 15)
                                {
                                    valLong = 15;
                                }
                            }
                            else
                            {
                                byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 1);
                                valLong = byteValue[0] & 0x0F;
                            }

                            result = new GroupValue(new FourBit((int)valLong));
                        }
                        catch (Exception ee)
                        {
                            bigLogger.Log(99, "Format Falcon value 3-bit controlled DPT 3.* " + ee.Message);
                        }
                        break;

                    #endregion DPT 3 3-bit controlled

                    #region DPT 4 8-bit character

                    case "4":
                        byteValue = new byte[1];
                        byteValue[0] = 0;
                        string Bits4 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                        try
                        {
                            // DPT 4 takes a number clamped to 0..255, or else the code of the
                            // first character, so A gives 65. Empty text throws on the character
                            // path, and the result stays null.
                            if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                            {
                                valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                valLong = (long)valDouble;
                                if (valLong < 0)
                                {
                                    valLong = 0;
                                }
                                if (valLong > 255)
                                {
                                    valLong = 255;
                                }

                                byteValue[0] = Convert.ToByte(valLong);
                            }
                            else
                            {
                                char[] value = Value.ToCharArray();
                                byteValue[0] = (byte)value[0];
                            }

                            result = new GroupValue(byteValue[0]);
                        }
                        catch (Exception ee)
                        {
                            bigLogger.Log(99, "Format Falcon value DPT 4.* " + ee.Message);
                        }

                        break;

                    #endregion DPT 4 8-bit character

                    #region DPT 5 8-bit unsigned value

                    case "5":
                        byteValue = new byte[1];
                        byteValue[0] = 0;

                        // For DPT 5 the sub-type picks the scaling. A caught exception sets error,
                        // so no GroupValue is built after the switch.
                        switch (DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1))
                        {
                            #region DPT5.001    0 to 255%

                            case "001":
                                try
                                {
                                    // 5.001 takes a percentage clamped to 0..100 and sends round(p
                                    // × 2.55), with halves rounded to even: 50 gives 127.5 and so
                                    // 128, and 100 gives 255. Text with % fails this parse and
                                    // goes to the percent branch, which strips % and every minus
                                    // sign, so 40% and -40% both send 102.
                                    if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                    {
                                        valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                        valLong = (long)valDouble;
                                        if (valLong < 0)
                                        {
                                            valLong = 0;
                                        }
                                        if (valLong > 100)
                                        {
                                            valLong = 100;
                                        }

                                        double CalcValueEncode = Math.Round((valLong * 2.55));
                                        byteValue[0] = (byte)CalcValueEncode;
                                    }
                                    else if (Value.Contains("%"))
                                    {
                                        Value = Value.Replace("%", "").Replace("-", "");
                                        if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                        {
                                            valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                            valLong = (long)valDouble;
                                            if (valLong < 0)
                                            {
                                                valLong = 0;
                                            }
                                            if (valLong > 100)
                                            {
                                                valLong = 100;
                                            }

                                            double CalcValue = Math.Round(ValueFromPercent(100, valLong, false) * 2.55);
                                            byteValue[0] = (byte)CalcValue;
                                        }
                                    }
                                    else
                                    {
                                        byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 1);
                                    }
                                }
                                catch (Exception ee)
                                {
                                    error = true;
                                    bigLogger.Log(99, "Format Falcon value 8-bit unsigned DPT 5.001 " + ee.Message);
                                }

                                break;

                            #endregion DPT5.001    0 to 255%

                            #region DPT5.003     0 to 360 angle

                            case "003":

                                try
                                {
                                    // 5.003 clamps an angle to 0..360, multiplies by
                                    // DPT5_003_ANGLE_SCALE and caps at 255. This numeric path
                                    // builds its GroupValue and leaves the switch at once. The
                                    // percent path first turns the percentage into degrees of 360.
                                    if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                    {
                                        valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                        valLong = (long)valDouble;
                                        if (valLong < 0)
                                        {
                                            valLong = 0;
                                        }
                                        if (valLong > 360)
                                        {
                                            valLong = 360;
                                        }

                                        double CalcValueEncode = Math.Round(valLong * DPT5_003_ANGLE_SCALE);
                                        if (CalcValueEncode > 255)
                                        {
                                            CalcValueEncode = 255;
                                        }

                                        byteValue[0] = (byte)CalcValueEncode;
                                        result = new GroupValue(byteValue[0]);
                                        break;
                                    }
                                    else if (Value.Contains("%"))
                                    {
                                        Value = Value.Replace("%", "").Replace("-", "");
                                        if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                        {
                                            valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                            valLong = (long)valDouble;
                                            if (valLong < 0)
                                            {
                                                valLong = 0;
                                            }
                                            if (valLong > 100)
                                            {
                                                valLong = 100;
                                            }

                                            double CalcValue = Math.Round(ValueFromPercent(360, valLong, false) * DPT5_003_ANGLE_SCALE);
                                            byteValue[0] = (byte)CalcValue;
                                        }
                                    }
                                    else
                                    {
                                        byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 1);
                                    }
                                }
                                catch (Exception ee)
                                {
                                    error = true;
                                    bigLogger.Log(99, "Format Falcon value 8-bit unsigned DPT 5.003 " + ee.Message);
                                }

                                break;

                            #endregion DPT5.003     0 to 360 angle

                            #region DPT5.798     Percentage (0..100%) melveto2000
                            case "798":
                                try
                                {
                                    // Sub-type 798 maps 0 to 0 and 1 to 1, and 2..100 to round(v ×
                                    // DPT5_798_VIMAROLD_SCALE). Values below 0 or above 100 leave
                                    // the byte at 0. A percent input is rounded first and then
                                    // mapped the same way.
                                    if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                    {
                                        valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                        valLong = (long)valDouble;

                                        double CalcValueEncode = 0;
                                        if (valLong == 0)
                                        {
                                            byteValue[0] = 0;
                                        }
                                        else if (valLong == 1)
                                        {
                                            byteValue[0] = 1;
                                        }
                                        else if (valLong >= 2 && valLong <= 100)
                                        {
                                            CalcValueEncode = 0;
                                            CalcValueEncode = Math.Round((valLong * DPT5_798_VIMAROLD_SCALE));

                                            byteValue[0] = (byte)CalcValueEncode;
                                        }
                                    }
                                    else if (Value.Contains("%"))
                                    {
                                        Value = Value.Replace("%", "").Replace("-", "");
                                        if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                        {
                                            valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                            valLong = (long)valDouble;
                                            if (valLong < 0)
                                            {
                                                valLong = 0;
                                            }
                                            if (valLong > 100)
                                            {
                                                valLong = 100;
                                            }

                                            double CalcValueEncode = Math.Round(ValueFromPercent(100, valLong, false));
                                            if (CalcValueEncode == 0)
                                            {
                                                byteValue[0] = 0;
                                            }
                                            else if (CalcValueEncode == 1)
                                            {
                                                byteValue[0] = 1;
                                            }
                                            else if (CalcValueEncode >= 2 && CalcValueEncode <= 100)
                                            {
                                                CalcValueEncode = Math.Round((valLong * DPT5_798_VIMAROLD_SCALE));
                                                byteValue[0] = (byte)CalcValueEncode;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 1);
                                    }
                                }
                                catch (Exception ee)
                                {
                                    error = true;
                                    bigLogger.Log(99, "Format Falcon value percentage (0..100%) melveto convimar DPT 5.998 " + ee.Message);
                                }

                                break;
                            #endregion

                            #region DPT5.799     Percentage (0..100%) melveto1000
                            case "799":
                                try
                                {
                                    // 799 follows the same rule with 2.55 as the scale: 0 stays 0,
                                    // 1 stays 1 and 50 gives 128. Values outside 0..100 send 0.
                                    if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                    {
                                        valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                        valLong = (long)valDouble;

                                        double CalcValueEncode = 0;
                                        if (valLong == 0)
                                        {
                                            byteValue[0] = 0;
                                        }
                                        else if (valLong == 1)
                                        {
                                            byteValue[0] = 1;
                                        }
                                        else if (valLong >= 2 && valLong <= 100)
                                        {
                                            CalcValueEncode = 0;
                                            CalcValueEncode = Math.Round((valLong * 2.55));

                                            byteValue[0] = (byte)CalcValueEncode;
                                        }
                                    }
                                    else if (Value.Contains("%"))
                                    {
                                        Value = Value.Replace("%", "").Replace("-", "");
                                        if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                        {
                                            valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                            valLong = (long)valDouble;
                                            if (valLong < 0)
                                            {
                                                valLong = 0;
                                            }
                                            if (valLong > 100)
                                            {
                                                valLong = 100;
                                            }

                                            double CalcValueEncode = Math.Round(ValueFromPercent(100, valLong, false));
                                            if (CalcValueEncode == 0)
                                            {
                                                byteValue[0] = 0;
                                            }
                                            else if (CalcValueEncode == 1)
                                            {
                                                byteValue[0] = 1;
                                            }
                                            else if (CalcValueEncode >= 2 && CalcValueEncode <= 100)
                                            {
                                                CalcValueEncode = Math.Round((valLong * 2.55));
                                                byteValue[0] = (byte)CalcValueEncode;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 1);
                                    }
                                }
                                catch (Exception ee)
                                {
                                    error = true;
                                    bigLogger.Log(99, "Format Falcon value 8-bit unsigned DPT 5.003 " + ee.Message);
                                }

                                break;
                            #endregion
                            #region DPT5.*       0 to 255

                            default:
                                try
                                {
                                    // Other DPT 5 sub-types send the number clamped to 0..255 as
                                    // its low byte, while a percentage maps onto 0..255, so 40%
                                    // gives 102.
                                    if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                    {
                                        valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                        valLong = (long)valDouble;
                                        if (valLong < 0)
                                        {
                                            valLong = 0;
                                        }
                                        if (valLong > 255)
                                        {
                                            valLong = 255;
                                        }

                                        byte[] converted = BitConverter.GetBytes(valLong);
                                        byteValue[0] = converted[0];
                                    }
                                    else if (Value.Contains("%"))
                                    {
                                        Value = Value.Replace("%", "").Replace("-", "");
                                        if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                        {
                                            valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                            valLong = (long)valDouble;
                                            if (valLong < 0)
                                            {
                                                valLong = 0;
                                            }
                                            if (valLong > 100)
                                            {
                                                valLong = 100;
                                            }

                                            double CalcValue = Math.Round(ValueFromPercent(255, valLong, false));
                                            byteValue[0] = (byte)CalcValue;
                                        }
                                    }
                                    else
                                    {
                                        byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 1);
                                    }
                                }
                                catch (Exception ee)
                                {
                                    error = true;
                                    bigLogger.Log(99, "Format Falcon value 8-bit unsigned DPT 5.* " + ee.Message);
                                }

                                break;

                                #endregion DPT5.*       0 to 255
                        }

                        // error is set only by the caught exceptions above, so a value that
                        // matched no branch still sends the initial zero byte.
                        if (!error)
                        {
                            result = new GroupValue(byteValue[0]);
                        }

                        break;

                    #endregion DPT 5 8-bit unsigned value

                    #region DPT 6 8-bit signed value

                    case "6":
                        byteValue = new byte[1];
                        byteValue[0] = 0;
                        // DPT 6 percentages scale to 127 when positive and 128 when negative: -50%
                        // gives -64, sent as the two's complement byte 0xC0. Offset and Factor are
                        // applied to the percentage before scaling.
                        if (Value.Contains("%"))
                        {
                            bool negative = false;
                            Value = Value.Replace("%", "");
                            if (Value.StartsWith("-"))
                            {
                                negative = true;
                                Value = Value.Replace("-", "");
                            }

                            if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                            {
                                valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                valLong = (long)valDouble;
                                if (valLong < 0)
                                {
                                    valLong = 0;
                                }
                                if (valLong > 100)
                                {
                                    valLong = 100;
                                }

                                double CalcValue = 0;
                                if (negative)
                                {
                                    CalcValue = Math.Round(ValueFromPercent(128, valLong, negative));
                                }
                                else
                                {
                                    CalcValue = Math.Round(ValueFromPercent(127, valLong, negative));
                                }

                                valLong = (long)CalcValue;
                                byte[] converted = BitConverter.GetBytes(valLong);
                                byteValue[0] = converted[0];
                            }
                        }
                        else
                        {
                            string Bits6 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                            try
                            {
                                // Plain numbers are clamped to -128..127 and sent as their low
                                // byte, so -1 becomes 0xFF.
                                if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                {
                                    valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                    valLong = (long)valDouble;
                                    if (valLong < -128)
                                    {
                                        valLong = -128;
                                    }
                                    if (valLong > 127)
                                    {
                                        valLong = 127;
                                    }

                                    byte[] converted = BitConverter.GetBytes(valLong);
                                    byteValue[0] = converted[0];
                                }
                                else
                                {
                                    byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 1);
                                }
                            }
                            catch (Exception ee)
                            {
                                error = true;
                                bigLogger.Log(99, "Format Falcon value 8-bit signed DPT 6.* " + ee.Message);
                            }
                        }

                        if (!error)
                        {
                            result = new GroupValue(byteValue[0]);
                        }

                        break;

                    #endregion DPT 6 8-bit signed value

                    #region DPT 7 2-byte unsigned value

                    case "7":
                        byteValue = new byte[2];
                        byteValue[0] = 0;
                        byteValue[1] = 0;
                        // DPT 7 sends a big-endian 16-bit value. A percentage maps onto 0..65535,
                        // so 50% is 32767.5, rounded to even as 32768 and sent as 0x80, 0x00.
                        if (Value.Contains("%"))
                        {
                            bool negative = false;
                            Value = Value.Replace("%", "").Replace("-", "");

                            if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                            {
                                valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                valLong = (long)valDouble;
                                if (valLong < 0)
                                {
                                    valLong = 0;
                                }
                                if (valLong > 100)
                                {
                                    valLong = 100;
                                }

                                valLong = (long)Math.Round(ValueFromPercent(65535, valLong, negative));

                                byte[] converted = BitConverter.GetBytes(valLong);

                                byteValue[0] = converted[1];
                                byteValue[1] = converted[0];
                            }
                        }
                        else
                        {
                            string Bits7 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                            try
                            {
                                if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                {
                                    valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                    valLong = (long)valDouble;
                                    if (valLong < 0)
                                    {
                                        valLong = 0;
                                    }
                                    if (valLong > 65535)
                                    {
                                        valLong = 65535;
                                    }

                                    // BitConverter gives the low byte first on a little-endian
                                    // host, hence the swapped indexes: 1000 becomes 0x03, 0xE8.
                                    byte[] converted = BitConverter.GetBytes(valLong);

                                    byteValue[0] = converted[1];
                                    byteValue[1] = converted[0];
                                }
                                else
                                {
                                    byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 2);
                                }
                            }
                            catch (Exception ee)
                            {
                                error = true;
                                bigLogger.Log(99, "Format Falcon value 2-byte unsigned DPT 7.* " + ee.Message);
                            }
                        }

                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }

                        break;

                    #endregion DPT 7 2-byte unsigned value

                    #region DPT 8 2-byte signed value

                    case "8":
                        byteValue = new byte[2];
                        byteValue[0] = 0;
                        byteValue[1] = 0;
                        // DPT 8 percentages scale to 32768 when negative and 32767 when positive.
                        // Plain numbers are clamped to -32768..32767 and sent as big-endian two's
                        // complement, so -2 becomes 0xFF, 0xFE.
                        if (Value.Contains("%"))
                        {
                            bool negative = false;
                            Value = Value.Replace("%", "");
                            if (Value.StartsWith("-"))
                            {
                                negative = true;
                                Value = Value.Replace("-", "");
                            }

                            if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                            {
                                valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                valLong = (long)valDouble;
                                if (valLong < 0)
                                {
                                    valLong = 0;
                                }
                                if (valLong > 100)
                                {
                                    valLong = 100;
                                }

                                double CalcValue = 0;
                                if (negative)
                                {
                                    CalcValue = Math.Round(ValueFromPercent(Math.Abs((long)Int16.MinValue), valLong, negative));
                                }
                                else
                                {
                                    CalcValue = Math.Round(ValueFromPercent(Int16.MaxValue, valLong, negative));
                                }

                                valLong = (long)CalcValue;
                                byte[] converted = BitConverter.GetBytes(valLong);
                                byteValue[0] = converted[1];
                                byteValue[1] = converted[0];
                            }
                        }
                        else
                        {
                            string Bits8 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                            try
                            {
                                if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                                {
                                    valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                    valLong = (long)valDouble;
                                    if (valLong < -32768)
                                    {
                                        valLong = -32768;
                                    }
                                    if (valLong > 32767)
                                    {
                                        valLong = 32767;
                                    }

                                    byte[] converted = BitConverter.GetBytes(valLong);

                                    byteValue[0] = converted[1];
                                    byteValue[1] = converted[0];
                                }
                                else
                                {
                                    byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 2);
                                }
                            }
                            catch (Exception ee)
                            {
                                error = true;
                                bigLogger.Log(99, "Format Falcon value 2-byte signed DPT 8.* " + ee.Message);
                            }
                        }

                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }

                        break;

                    #endregion DPT 8 2-byte signed value

                    #region DPT 9 2-octet float value

                    case "9":
                        byteValue = new byte[2];
                        byteValue[0] = 0;
                        byteValue[1] = 0;
                        string Bits9 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                        // Commas become dots before the value is parsed with the gateway's culture
                        // field.
                        Value = Value.Replace(',', '.');

                        try
                        {
                            // DPT 9 stores value × 100 as an 11-bit signed mantissa with a 4-bit
                            // power-of-two exponent. The value is halved until it fits
                            // -2048..2047, and the halvings are counted as the exponent. For 21.5,
                            // 2150 halves once to 1075, so the raw word is 0x0800 + 1075 = 0x0C33.
                            if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                            {
                                valDouble = Math.Round((valDouble - Offset) / Factor, 5);
                                valDouble *= 100; //The mantissa in Euro KNX has 2 decimal precision

                                uint exponent = 0;
                                bool isNegative = false;

                                if (valDouble < 0)
                                {
                                    isNegative = true;

                                    while (valDouble < -2048)
                                    {
                                        exponent++;
                                        valDouble /= 2;
                                    }
                                }
                                else
                                {
                                    isNegative = false;

                                    while (valDouble > 2047)
                                    {
                                        exponent++;
                                        valDouble /= 2;
                                    }
                                }

                                // Rounding away from zero happens after the halving, so a half
                                // step rounds up in magnitude.
                                uint mantissa = Convert.ToUInt32(Math.Abs(Math.Round(valDouble, MidpointRounding.AwayFromZero)));

                                // A negative value stores its mantissa as 11-bit two's complement
                                // and sets bit 15: -1 becomes mantissa 100, then 1948, giving the
                                // word 0x879C.
                                if (isNegative == true)//Two's complement is used for negative numbers
                                {
                                    mantissa = (~mantissa & 0x7FF) + 1 & 0x7FF;
                                }

                                // An exponent above 15 cannot be stored; it is logged, and both
                                // bytes stay zero without error being set.
                                if (exponent > 0xF) //Too big to be encoded
                                {
                                    bigLogger.Log(99, "Format Falcon value 2-byte float DPT 9.* Exponent grater than 15");
                                }
                                else
                                {
                                    UInt32 rawValue = 0;

                                    if (isNegative == true)
                                    {
                                        rawValue = rawValue + 0x8000;
                                    }

                                    rawValue = rawValue + (uint)(exponent << 11);
                                    rawValue = rawValue + mantissa;

                                    byteValue[1] = (byte)(rawValue & 0xFF);
                                    byteValue[0] = (byte)((rawValue & 0xFF00) >> 8);
                                }
                            }
                            else
                            {
                                byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 2);
                            }
                        }
                        catch (Exception ee)
                        {
                            error = true;
                            bigLogger.Log(99, "Format Falcon value 2-byte float DPT 9.* " + ee.Message);
                        }

                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }

                        break;

                    #endregion DPT 9 2-octet float value

                    #region DPT10 Time

                    case "10":
                        byteValue = new byte[3];
                        byteValue[0] = 0;
                        byteValue[1] = 0;
                        byteValue[2] = 0;
                        string TDPT10 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        // DPT 10.001 takes HH:MM[:SS] with no day, a day name or TODAY followed by
                        // the time, or three tokens whose third is the time, with no day. An
                        // unparsable time sets error; other 10.x sub-types send three zero bytes.
                        switch (TDPT10)
                        {
                            case "001":
                                try
                                {
                                    bool acceptEncode = false;
                                    int day = -1;
                                    int hour = 0;
                                    int min = 0;
                                    int sec = 0;

                                    string[] dayHourMinSec = Value.Split(' ');

                                    if (dayHourMinSec.Length == 1)
                                    {
                                        day = 0;
                                        acceptEncode = GetHourMinuteSeconds(dayHourMinSec[0], out hour, out min, out sec);
                                    }

                                    if (dayHourMinSec.Length == 2)
                                    {
                                        if (dayHourMinSec[0].ToUpper() == "TODAY")
                                        {
                                            DayOfWeek todayDayOfWeek = DateTime.Today.DayOfWeek;
                                            // TODAY uses the English DayOfWeek name of the local
                                            // date, which GetDayIndexFromDayName maps to 1 for
                                            // Monday through 7 for Sunday.
                                            day = GetDayIndexFromDayName(todayDayOfWeek.ToString());
                                        }
                                        else
                                        {
                                            day = GetDayIndexFromDayName(dayHourMinSec[0]);
                                        }

                                        acceptEncode = GetHourMinuteSeconds(dayHourMinSec[1], out hour, out min, out sec);
                                    }

                                    if (dayHourMinSec.Length == 3)
                                    {
                                        day = 0;
                                        acceptEncode = GetHourMinuteSeconds(dayHourMinSec[2], out hour, out min, out sec);
                                    }

                                    if (acceptEncode == true)
                                    {
                                        // The first byte is hour + DPT10_001_DAY_MULTIPLIER × day,
                                        // and minutes and seconds take one byte each.
                                        byteValue[0] = (byte)(hour + DPT10_001_DAY_MULTIPLIER * day);
                                        byteValue[1] = (byte)(min);
                                        byteValue[2] = (byte)(sec);
                                    }
                                    else
                                    {
                                        error = true;
                                        bigLogger.Log(99, "Format Falcon value DPT 10.001 Time " + Value + " not valid format!");
                                    }
                                }
                                catch (Exception ee)
                                {
                                    error = true;
                                    bigLogger.Log(99, "Format Falcon value DPT 10.001 " + ee.Message);
                                }

                                break;

                            default:
                                break;
                        }
                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }

                        break;

                    #endregion DPT10 Time

                    #region DPT11 Date

                    case "11":
                        byteValue = new byte[3];
                        byteValue[0] = 0;
                        byteValue[1] = 0;
                        byteValue[2] = 0;
                        string TDPT11 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        // DPT 11.001 expects D-M-Y with three dash-separated parts; other 11.x
                        // sub-types send three zero bytes.
                        switch (TDPT11)
                        {
                            case "001":
                                try
                                {
                                    string[] dateSplit = Value.Split('-');
                                    if (dateSplit.GetUpperBound(0) == 2)
                                    {
                                        try
                                        {
                                            byteValue[0] = Convert.ToByte(dateSplit[0]);
                                            byteValue[1] = Convert.ToByte(dateSplit[1]);
                                            int year = Convert.ToInt32(dateSplit[2]);
                                            // Years after 1999 are stored as year - 2000 and years
                                            // 1990 to 1999 as year - 1900, so 2015 gives 15 and
                                            // 1995 gives 95; earlier years set error.
                                            if (year > 1999)
                                            {
                                                byteValue[2] = (byte)(year - 2000);
                                            }
                                            else if (year >= 1990)
                                            {
                                                byteValue[2] = (byte)(year - 1900);
                                            }
                                            else
                                            {
                                                error = true;
                                                bigLogger.Log(99, "Format Falcon value DPT 11.001 Date " + Value + " older than 01-01-1990!");
                                            }
                                        }
                                        catch (Exception ee)
                                        {
                                            error = true;
                                            bigLogger.Log(99, "Format Falcon value DPT 11.001 " + ee.Message);
                                            bigLogger.Log(99, "Format Falcon value DPT 11.001 Date " + Value + " not valid format!");
                                        }
                                    }
                                    else
                                    {
                                        error = true;
                                        bigLogger.Log(99, "Format Falcon value DPT 11.001 Date " + Value + " not valid format!");
                                    }
                                }
                                catch (Exception ee)
                                {
                                    error = true;
                                    bigLogger.Log(99, "Format Falcon value DPT 11.001 " + ee.Message);
                                }

                                break;

                            default:
                                break;
                        }

                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }

                        break;

                    #endregion DPT11 Date

                    #region DPT 12 4-byte unsigned value

                    case "12":
                        byteValue = new byte[4];
                        byteValue[0] = 0;
                        byteValue[1] = 0;
                        byteValue[2] = 0;
                        byteValue[3] = 0;
                        // DPT 12 maps a percentage onto 0..4294967295.
                        if (Value.Contains("%"))
                        {
                            bool negative = false;
                            Value = Value.Replace("%", "").Replace("-", "");
                            if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                            {
                                valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                valLong = (long)valDouble;
                                if (valLong < 0)
                                {
                                    valLong = 0;
                                }
                                if (valLong > 100)
                                {
                                    valLong = 100;
                                }

                                valLong = (long)Math.Round(ValueFromPercent(4294967295, valLong, negative));

                                byte[] converted = BitConverter.GetBytes(valLong);

                                byteValue[0] = converted[3];
                                byteValue[1] = converted[2];
                                byteValue[2] = converted[1];
                                byteValue[3] = converted[0];
                            }
                        }
                        else
                        {
                            string Bits12 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                            try
                            {
                                // Plain numbers go through long.TryParse, without the culture
                                // field or Offset and Factor, are clamped to 0..4294967295 and
                                // sent as four big-endian bytes: 70000 becomes 00 01 11 70.
                                if (long.TryParse(Value, out valLong))
                                {
                                    if (valLong < 0)
                                    {
                                        valLong = 0;
                                    }
                                    if (valLong > 4294967295)
                                    {
                                        valLong = 4294967295;
                                    }

                                    byte[] converted = BitConverter.GetBytes(valLong);

                                    byteValue[0] = converted[3];
                                    byteValue[1] = converted[2];
                                    byteValue[2] = converted[1];
                                    byteValue[3] = converted[0];
                                }
                                else
                                {
                                    byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 4);
                                }
                            }
                            catch (Exception ee)
                            {
                                error = true;
                                bigLogger.Log(99, "Format Falcon value 4-byte unsigned DPT 12.* " + ee.Message);
                            }
                        }

                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }

                        break;

                    #endregion DPT 12 4-byte unsigned value

                    #region DPT 13 4-byte signed value

                    case "13":
                        byteValue = new byte[4];
                        byteValue[0] = 0;
                        byteValue[1] = 0;
                        byteValue[2] = 0;
                        byteValue[3] = 0;
                        // DPT 13 percentages use 2147483648 as the negative range and 2147483647
                        // as the positive one.
                        if (Value.Contains("%"))
                        {
                            bool negative = false;
                            Value = Value.Replace("%", "");
                            if (Value.StartsWith("-"))
                            {
                                negative = true;
                                Value = Value.Replace("-", "");
                            }
                            if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                            {
                                valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                valLong = (long)valDouble;
                                if (valLong < 0)
                                {
                                    valLong = 0;
                                }
                                if (valLong > 100)
                                {
                                    valLong = 100;
                                }

                                double CalcValue = 0;
                                if (negative)
                                {
                                    CalcValue = Math.Round(ValueFromPercent(Math.Abs((long)Int32.MinValue), valLong, negative));
                                }
                                else
                                {
                                    CalcValue = Math.Round(ValueFromPercent(Int32.MaxValue, valLong, negative));
                                }

                                valLong = (long)CalcValue;
                                byte[] converted = BitConverter.GetBytes(valLong);
                                byteValue[0] = converted[3];
                                byteValue[1] = converted[2];
                                byteValue[2] = converted[1];
                                byteValue[3] = converted[0];
                            }
                        }
                        else
                        {
                            string Bits13 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                            try
                            {
                                // Plain numbers are clamped to the Int32 range and sent as four
                                // big-endian bytes, so -1 becomes FF FF FF FF; non-numeric text is
                                // read as four hex bytes.
                                if (long.TryParse(Value, out valLong))
                                {
                                    if (valLong < -2147483648)
                                    {
                                        valLong = -2147483648;
                                    }
                                    if (valLong > 2147483647)
                                    {
                                        valLong = 2147483647;
                                    }

                                    byte[] converted = BitConverter.GetBytes(valLong);
                                    byteValue[0] = converted[3];
                                    byteValue[1] = converted[2];
                                    byteValue[2] = converted[1];
                                    byteValue[3] = converted[0];
                                }
                                else
                                {
                                    byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 4);
                                }
                            }
                            catch (Exception ee)
                            {
                                error = true;
                                bigLogger.Log(99, "Format Falcon value 4-byte signed DPT 13.* " + ee.Message);
                            }
                        }

                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }

                        break;

                    #endregion DPT 13 4-byte signed value

                    #region DPT 14 4-byte float value

                    case "14":
                        byteValue = new byte[4];
                        byteValue[0] = 0;
                        byteValue[1] = 0;
                        byteValue[2] = 0;
                        byteValue[3] = 0;
                        string Bits14 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                        Value = Value.Replace(',', '.');

                        try
                        {
                            // Convert.ToSingle parses with the current thread culture. The value
                            // is then scaled and sent as a big-endian IEEE single.
                            valDouble = Convert.ToSingle(Value);
                            // Offset and Factor are applied after parsing, and the result is
                            // narrowed to float before its bytes are reversed. There is no hex
                            // fallback: unparsable text sets error.
                            valDouble = Math.Round((valDouble - Offset) / Factor, 5);

                            byte[] converted = BitConverter.GetBytes((float)valDouble);
                            byteValue[0] = converted[3];
                            byteValue[1] = converted[2];
                            byteValue[2] = converted[1];
                            byteValue[3] = converted[0];
                        }
                        catch (Exception ee)
                        {
                            error = true;
                            bigLogger.Log(99, "Format Falcon value 4-byte float DPT 14.* " + ee.Message);
                        }

                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }

                        break;

                    #endregion DPT 14 4-byte float value

                    #region DPT 15 Access data with 4-byt

                    case "15":
                        byteValue = new byte[4];
                        byteValue[0] = 0;
                        byteValue[1] = 0;
                        byteValue[2] = 0;
                        byteValue[3] = 0;
                        string TDPT15 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        // Only 15.000 is encoded, from four hex bytes; other sub-types send four
                        // zero bytes.
                        switch (TDPT15)
                        {
                            case "000":
                                try
                                {
                                    byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 4);
                                }
                                catch (Exception ee)
                                {
                                    error = true;
                                    bigLogger.Log(99, "Format Falcon value DPT 15.000 " + ee.Message);
                                }

                                break;

                            default:
                                break;
                        }

                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }

                        break;

                    #endregion DPT 15 Access data with 4-byt

                    #region DPT 16 Character string (14 Bytes)

                    case "16":
                        // DPT 16 copies characters into a zero-filled buffer of
                        // MAX_TELEGRAM_BYTES, one byte each, keeping only the low eight bits of a
                        // character. Copying stops when the buffer is full.
                        byteValue = new byte[MAX_TELEGRAM_BYTES];
                        for (int i = 0; i <= byteValue.GetUpperBound(0); i++)
                        {
                            byteValue[i] = 0;
                        }
                        string TDPT16 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        try
                        {
                            short pos = 0;
                            int pos0x = Value.IndexOf("0x");

                            // A 0x followed by two hex digits inserts that raw byte: AB0x21C
                            // becomes A, B, 0x21, C and then zeros. A 0x without two following
                            // characters throws and sets error.
                            while ((pos0x > -1 || Value.Length > 0) && pos < MAX_TELEGRAM_BYTES)
                            {
                                char[] value;
                                if (pos0x > -1)
                                {
                                    value = Value.Substring(0, pos0x).ToCharArray();
                                }
                                else
                                {
                                    value = Value.ToCharArray();
                                }

                                for (int i = 0; i < value.Length; i++)
                                {
                                    if (pos >= MAX_TELEGRAM_BYTES)
                                    {
                                        break;
                                    }

                                    byteValue[pos] = (byte)value[i];
                                    pos++;
                                }

                                if (pos >= MAX_TELEGRAM_BYTES)
                                {
                                    break;
                                }
                                //0x21 --> 33 35 13
                                if (pos0x > -1)
                                {
                                    byteValue[pos] = (byte)int.Parse(Value.Substring(pos0x + 2, 2), NumberStyles.HexNumber);
                                    pos++;
                                }

                                if (pos0x > -1)
                                {
                                    Value = Value.Substring(pos0x + 4);
                                    pos0x = Value.IndexOf("0x");
                                }
                                else
                                {
                                    Value = "";
                                }
                            }
                        }
                        catch (Exception ee)
                        {
                            error = true;
                            bigLogger.Log(99, "Format Falcon value DPT 16.* " + ee.Message);
                        }
                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }
                        break;

                    #endregion DPT 16 Character string (14 Bytes)

                    #region DPT 19 Date and time

                    case "19":
                        byteValue = new byte[8];
                        byteValue[0] = 0;
                        byteValue[1] = 0;
                        byteValue[2] = 0;
                        byteValue[3] = 0;
                        byteValue[4] = 0;
                        byteValue[5] = 0;
                        byteValue[6] = 0;
                        byteValue[7] = 0;
                        string TDPT19 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        // DPT 19.001 expects date|time or date|time|flags. Text without a | leaves
                        // all eight bytes zero without setting error.
                        switch (TDPT19)
                        {
                            case "001":
                                try
                                {
                                    string[] dateDayStatus = Value.Split('|');
                                    if (dateDayStatus.GetUpperBound(0) > 0)
                                    {
                                        bool[] myStatus = new bool[16];
                                        bool dstSet = false;
                                        DateTime now = DateTime.Now;
                                        if (now.IsDaylightSavingTime())
                                        {
                                            dstSet = true;
                                        }

                                        // Flag defaults before overrides: WD and NWD are set, and
                                        // SUTI is set when the current local time is in daylight
                                        // saving time. A third part such as F=1;NWD=0 overrides
                                        // single flags.
                                        myStatus[1] = true;
                                        myStatus[2] = true;
                                        myStatus[7] = dstSet;
                                        if (dateDayStatus.GetUpperBound(0) == 2)
                                        {
                                            foreach (string sett in dateDayStatus[2].Trim().Split(';'))
                                            {
                                                string[] nvp = sett.Trim().Split('=');
                                                switch (nvp[0].Trim().ToUpper())
                                                {
                                                    case "F":
                                                        myStatus[0] = Conversion.GetBooleanFromBit(nvp[1].Trim());
                                                        break;
                                                    case "WD":
                                                        myStatus[1] = Conversion.GetBooleanFromBit(nvp[1].Trim());
                                                        break;
                                                    case "NWD":
                                                        myStatus[2] = Conversion.GetBooleanFromBit(nvp[1].Trim());
                                                        break;
                                                    case "NY":
                                                        myStatus[3] = Conversion.GetBooleanFromBit(nvp[1].Trim());
                                                        break;
                                                    case "ND":
                                                        myStatus[4] = Conversion.GetBooleanFromBit(nvp[1].Trim());
                                                        break;
                                                    case "NDOW":
                                                        myStatus[5] = Conversion.GetBooleanFromBit(nvp[1].Trim());
                                                        break;
                                                    case "NT":
                                                        myStatus[6] = Conversion.GetBooleanFromBit(nvp[1].Trim());
                                                        break;
                                                    case "SUTI":
                                                        myStatus[7] = Conversion.GetBooleanFromBit(nvp[1].Trim());
                                                        break;
                                                    case "CLQ":
                                                        myStatus[8] = Conversion.GetBooleanFromBit(nvp[1].Trim());
                                                        break;
                                                }
                                            }
                                        }

                                        #region Date encoding

                                        DateTime dd;
                                        // The date, parsed with DateTime.TryParse, needs a year
                                        // above 1990 and is stored as year - 1900, month and day.
                                        if (DateTime.TryParse(dateDayStatus[0], out dd))
                                        {
                                            if (dd.Year > 1990)
                                            {
                                                byteValue[0] = (byte)(dd.Year - 1900);
                                                byteValue[1] = (byte)dd.Month;
                                                byteValue[2] = (byte)dd.Day;
                                            }
                                            else
                                            {
                                                error = true;
                                                bigLogger.Log(99, "Format Falcon value DPT 19.001 Date " + dateDayStatus[0].ToString() + " older than 01-01-1900!");
                                            }
                                        }
                                        else
                                        {
                                            error = true;
                                            bigLogger.Log(99, "Format Falcon value DPT 19.001 Date " + dateDayStatus[0].ToString() + " not valid format!");
                                        }

                                        #endregion Date encoding

                                        #region Time encoding

                                        if (error == false)
                                        {
                                            bool acceptEncode19001 = false;
                                            int day = -1;
                                            int hour = 0;
                                            int min = 0;
                                            int sec = 0;

                                            // The time follows the DPT 10 rules, except that with
                                            // three or four space-separated tokens the second
                                            // token is taken as the time.
                                            string[] dayHourMinSec = dateDayStatus[1].Split(' ');

                                            if (dayHourMinSec.Length == 1)
                                            {
                                                day = 0;
                                                acceptEncode19001 = GetHourMinuteSeconds(dayHourMinSec[0], out hour, out min, out sec);
                                            }

                                            if (dayHourMinSec.Length == 2)
                                            {
                                                if (dayHourMinSec[0].ToUpper() == "TODAY")
                                                {
                                                    DayOfWeek todayDayOfWeek = DateTime.Today.DayOfWeek;
                                                    day = GetDayIndexFromDayName(todayDayOfWeek.ToString());
                                                }
                                                else
                                                {
                                                    day = GetDayIndexFromDayName(dayHourMinSec[0]);
                                                }

                                                acceptEncode19001 = GetHourMinuteSeconds(dayHourMinSec[1], out hour, out min, out sec);
                                            }

                                            if (dayHourMinSec.Length == 3)
                                            {
                                                day = 0;
                                                acceptEncode19001 = GetHourMinuteSeconds(dayHourMinSec[1], out hour, out min, out sec);
                                            }

                                            if (dayHourMinSec.Length == 4)
                                            {
                                                day = 0;
                                                acceptEncode19001 = GetHourMinuteSeconds(dayHourMinSec[1], out hour, out min, out sec);
                                            }

                                            if (acceptEncode19001 == true)
                                            {
                                                byteValue[3] = (byte)(hour + DPT10_001_DAY_MULTIPLIER * day);
                                                byteValue[4] = (byte)(min);
                                                byteValue[5] = (byte)(sec);
                                            }
                                            else
                                            {
                                                error = true;
                                                bigLogger.Log(99, "Format Falcon value DPT 19.001 Time " + Value + " not valid format!");
                                            }
                                        }

                                        #endregion Time encoding

                                        #region Quality encoding

                                        if (error == false)
                                        {
                                            // Flags are packed most significant bit first: flag 0,
                                            // F, is bit 7 of byte 6 and flag 7, SUTI, is bit 0;
                                            // flag 8, CLQ, is bit 7 of byte 7.
                                            for (byte i = 0; i < 8; i++)
                                            {
                                                if (myStatus[i] == true)
                                                {
                                                    byteValue[6] = (byte)(byteValue[6] | (1 << (7 - i)));
                                                }
                                            }
                                            for (byte i = 0; i < 8; i++)
                                            {
                                                if (myStatus[i + 8] == true)
                                                {
                                                    byteValue[7] = (byte)(byteValue[7] | (1 << (7 - i)));
                                                }
                                            }
                                        }

                                        #endregion Quality encoding
                                    }
                                }
                                catch (Exception ee)
                                {
                                    error = true;
                                    bigLogger.Log(99, "Format Falcon value DPT 19.001 " + ee.Message);
                                }

                                break;

                            default:
                                break;
                        }

                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }

                        break;

                    #endregion DPT 19 Date and time

                    #region DPT 29 0-byte signed value

                    case "29":
                        byteValue = new byte[8];
                        byteValue[0] = 0;
                        byteValue[1] = 0;
                        byteValue[2] = 0;
                        byteValue[3] = 0;
                        byteValue[4] = 0;
                        byteValue[5] = 0;
                        byteValue[6] = 0;
                        byteValue[7] = 0;
                        // DPT 29 percentages scale against Int64.MaxValue for both signs, with the
                        // minus sign restored by ValueFromPercent.
                        if (Value.Contains("%"))
                        {
                            bool negative = false;
                            Value = Value.Replace("%", "");
                            if (Value.StartsWith("-"))
                            {
                                negative = true;
                                Value = Value.Replace("-", "");
                            }
                            if (double.TryParse(Value, NumberStyles.Any, welbeRiaCultureInfo, out valDouble))
                            {
                                valDouble = Math.Round(((valDouble - Offset) / Factor), 5);
                                valLong = (long)valDouble;
                                if (valLong < 0)
                                {
                                    valLong = 0;
                                }
                                if (valLong > 100)
                                {
                                    valLong = 100;
                                }

                                double CalcValue = 0;
                                if (negative)
                                {
                                    CalcValue = Math.Round(ValueFromPercent(Int64.MaxValue, valLong, negative));
                                }
                                else
                                {
                                    CalcValue = Math.Round(ValueFromPercent(Int64.MaxValue, valLong, negative));
                                }

                                valLong = (long)CalcValue;
                                byte[] converted = BitConverter.GetBytes(valLong);
                                byteValue[0] = converted[7];
                                byteValue[1] = converted[6];
                                byteValue[2] = converted[5];
                                byteValue[3] = converted[4];
                                byteValue[4] = converted[3];
                                byteValue[5] = converted[2];
                                byteValue[6] = converted[1];
                                byteValue[7] = converted[0];
                            }
                        }
                        else
                        {
                            string Bits29 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                            try
                            {
                                // Plain numbers go through long.TryParse and are sent as eight
                                // big-endian bytes, so -1 gives eight FF bytes.
                                if (long.TryParse(Value, out valLong))
                                {
                                    if (valLong < -9223372036854775808)
                                    {
                                        valLong = -9223372036854775808;
                                    }
                                    if (valLong > 9223372036854775807)
                                    {
                                        valLong = 9223372036854775807;
                                    }

                                    byte[] converted = BitConverter.GetBytes(valLong);

                                    byteValue[0] = converted[7];
                                    byteValue[1] = converted[6];
                                    byteValue[2] = converted[5];
                                    byteValue[3] = converted[4];
                                    byteValue[4] = converted[3];
                                    byteValue[5] = converted[2];
                                    byteValue[6] = converted[1];
                                    byteValue[7] = converted[0];
                                }
                                else
                                {
                                    byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, 8);
                                }
                            }
                            catch (Exception ee)
                            {
                                error = true;
                                bigLogger.Log(99, "Format Falcon value 8-byte signed DPT 29.* " + ee.Message);
                            }
                        }

                        if (!error)
                        {
                            result = new GroupValue(byteValue);
                        }

                        break;

                    #endregion DPT 29 0-byte signed value

                    #region Unknown DPT

                    default:

                        try
                        {
                            // Unknown main types are read by GetByteArrayFromHexString with
                            // MAX_TELEGRAM_BYTES as its size argument.
                            byteValue = new byte[MAX_TELEGRAM_BYTES];
                            for (int i = 0; i <= byteValue.GetUpperBound(0); i++)
                            {
                                byteValue[i] = 0;
                            }
                            byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, MAX_TELEGRAM_BYTES);
                            result = new GroupValue(byteValue);
                        }
                        catch (Exception ee)
                        {
                            bigLogger.Log(99, "Format Falcon value Unknown " + ee.Message);
                        }
                        break;
                        #endregion Unknown DPT
                }
            }
            else
            {
                try
                {
                    byte[] byteValue = new byte[MAX_TELEGRAM_BYTES];
                    for (int i = 0; i <= byteValue.GetUpperBound(0); i++)
                    {
                        byteValue[i] = 0;
                    }
                    byteValue = BIG.Static.BIG.GetByteArrayFromHexString(Value, MAX_TELEGRAM_BYTES);
                    result = new GroupValue(byteValue);
                }
                catch (Exception ee)
                {
                    bigLogger.Log(99, "Format Falcon value Unknown " + ee.Message);
                }
            }

            return result;
        }

        /// <summary>
        /// Decode DPT value
        /// </summary>
        /// <param name="Value">Value to encode in DPT</param>
        /// <param name="DPT">DPT to use</param>
        /// <returns>Value encoded for KNX bus</returns>
        private string DecodeValue(byte[] Value, string DPT, double Offset, double Factor)
        {
            // Inverse of EncodeValue for received bytes. Numeric results are raw × Factor +
            // Offset, rounded to five decimals and formatted with welbeRiaCultureInfo.
            // Unknown types and formats without a dot give the hex string. Value must hold as many
            // bytes as the type uses, or the indexing throws out of this method.
            string result = BIG.Static.BIG.GetHexStringFromByteArray(Value, false, false);
            // The hex string set above stays the result for sub-types with no branch below, such
            // as 10.x and 11.x other than 001, 15.x other than 000 and 19.x other than 001.
            if (DPT.IndexOf('.') > -1)
            {
                string DTPmain = DPT.Substring(0, DPT.IndexOf('.'));

                switch (DTPmain)
                {
                    #region DPT 1 1-bit boolean value

                    case "1":
                        string Bits = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        // DPT 1 gives 0 or 1 from the lowest bit of the first byte; Factor and
                        // Offset do not apply.
                        int decodeValue_1 = (Value[0] & 0x01);
                        result = decodeValue_1.ToString();
                        break;

                    #endregion DPT 1 1-bit boolean value

                    #region DPT 2 1-bit controlled

                    case "2":
                        string Bits2 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        // DPT 2 and 3 keep the low two or four bits and then apply raw × Factor +
                        // Offset.
                        result = Convert.ToString(Math.Round(((Value[0] & 0x03) * Factor + Offset), 5), welbeRiaCultureInfo);

                        break;

                    #endregion DPT 2 1-bit controlled

                    #region DPT 3 3-bit controlled

                    case "3":
                        string Bits3 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        result = Convert.ToString(Math.Round(((Value[0] & 0x0F) * Factor + Offset), 5), welbeRiaCultureInfo);
                        break;

                    #endregion DPT 3 3-bit controlled

                    #region DPT 4 8-bit character

                    case "4":
                        string Bits4 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        result = Convert.ToString(Math.Round((Value[0] * Factor + Offset), 5), welbeRiaCultureInfo);
                        break;

                    #endregion DPT 4 8-bit character

                    #region DPT 5 8-bit unsigned value

                    case "5":
                        switch (DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1))
                        {
                            #region DPT5.001    0 to 255%

                            case "001":
                                // 5.001 turns 0..255 back into a percentage: 128 / 2.55 is 50.2,
                                // rounded to 50, and 255 gives 100. Factor and Offset apply after
                                // the rounding.
                                result = Convert.ToString(Math.Round((Convert.ToInt32(Math.Round(Value[0] / 2.55)) * Factor + Offset), 5), welbeRiaCultureInfo);
                                break;

                            #endregion DPT5.001    0 to 255%

                            #region DPT5.003     0 to 360 angle

                            case "003":
                                // 5.003 divides by the same angle scale that the encoder
                                // multiplies by.
                                result = Convert.ToString(Math.Round((Convert.ToInt32(Math.Round(Value[0] / DPT5_003_ANGLE_SCALE)) * Factor + Offset), 5), welbeRiaCultureInfo);
                                break;

                            #endregion DPT5.003     0 to 360 angle

                            #region DPT5.798     Percentage (0..100%)

                            case "798":
                                // Sub-type 798 divides by the same scale constant that the encoder
                                // multiplies by.
                                int valueOld = Convert.ToInt32(Math.Round(Value[0] / DPT5_798_VIMAROLD_SCALE));

                                result = Convert.ToString(Math.Round((Convert.ToInt32(valueOld) * Factor + Offset), 5), welbeRiaCultureInfo);
                                break;

                            #endregion

                            #region DPT5.799     Percentage 1000 (-1, 0..100%)
                            case "799":
                                // 799 decodes like 5.001.
                                result = Convert.ToString(Math.Round((Convert.ToInt32(Math.Round((Value[0] / 2.55))) * Factor + Offset), 5), welbeRiaCultureInfo);
                                break;
                            #endregion
                            #region DPT5.*       0 to 255

                            default:
                                result = Convert.ToString(Math.Round((Convert.ToInt32(Value[0]) * Factor + Offset), 5), welbeRiaCultureInfo);
                                break;

                                #endregion DPT5.*       0 to 255
                        }

                        break;

                    #endregion DPT 5 8-bit unsigned value

                    #region DPT 6 8-bit signed value

                    case "6":
                        string Bits6 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        // Casting to sbyte reads the byte as two's complement, so 0xC0 gives -64.
                        result = Convert.ToString(Math.Round(((sbyte)Value[0] * Factor + Offset), 5), welbeRiaCultureInfo);
                        break;

                    #endregion DPT 6 8-bit signed value

                    #region DPT 7 2-byte unsigned value

                    case "7":
                        // Bytes arrive most significant first, so they are swapped for
                        // BitConverter on a little-endian host: 0x03, 0xE8 gives 1000.
                        byte[] convert2byteUnsigned = new byte[] { Value[1], Value[0] };
                        string Bits7 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        result = Convert.ToString(Math.Round((BitConverter.ToUInt16(convert2byteUnsigned, 0) * Factor + Offset), 5), welbeRiaCultureInfo);
                        break;

                    #endregion DPT 7 2-byte unsigned value

                    #region DPT 8 2-byte signed value

                    case "8":
                        byte[] convert2byteSigned = new byte[] { Value[1], Value[0] };
                        string Bits8 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        result = Convert.ToString(Math.Round((BitConverter.ToInt16(convert2byteSigned, 0) * Factor + Offset), 5), welbeRiaCultureInfo);
                        break;

                    #endregion DPT 8 2-byte signed value

                    #region DPT 9 2-octet float value

                    case "9":
                        string Bits9 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                        // For 0x0C 0x33 the mantissa is 0x433, which is 1075, and the exponent
                        // (0x0C & 0x7F) >> 3 is 1, giving 0.01 × 1075 × 2 = 21.5. With the sign
                        // bit set, as in 0x87 0x9C, the mantissa 1948 becomes 2048 - 1948 = 100,
                        // and the value is -1.
                        int maEncode = ((Value[0] & 0x07) << 8) + Value[1];     //Mantissa with bitmask 0000000000000111
                        int exEncode = (Value[0] & 0x7F) >> 3;                 //Exponent with bitmask 0000000001111000
                        int maNegativeEncode = (Value[0] & 0x80) >> 7;          //Negative bit with bitmask 0000000010000000

                        if (maNegativeEncode == 1)
                        {
                            maEncode = (int)Math.Pow(2, 11) - maEncode; //If negative make 2's complement of mantissa

                            maNegativeEncode = -1;
                        }
                        else
                        {
                            maNegativeEncode = 1;
                        }

                        result = Convert.ToString(Math.Round((maNegativeEncode * 0.01 * maEncode * Math.Pow(2, exEncode) * Factor + Offset), 5), welbeRiaCultureInfo);
                        break;

                    #endregion DPT 9 2-octet float value

                    #region DPT10 Time

                    case "10":
                        string TDPT10 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        switch (TDPT10)
                        {
                            case "001":
                                // The top three bits hold the day and the low five the hour: 0x6E
                                // gives day 3, Wednesday, and hour 14. Minutes and seconds are
                                // printed without padding, as in Wednesday 14:5:9.
                                int dayIndex = (Value[0] & 0xE0) >> 5;
                                int hourInt = Value[0] & 0x1F;
                                int minInt = Value[1];
                                int secInt = Value[2];

                                result = GetDayNameFromIndex(dayIndex) + " " + hourInt + ":" + minInt + ":" + secInt;
                                break;

                            default:
                                break;
                        }
                        break;

                    #endregion DPT10 Time

                    #region DPT11 Date

                    case "11":
                        string TDPT11 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        switch (TDPT11)
                        {
                            case "001":

                                int dayInt = Value[0];
                                int monthInt = Value[1];
                                // The year byte is always read as an offset from 2000.
                                int yearInt = Value[2] + 2000;

                                result = dayInt + "-" + monthInt + "-" + yearInt;

                                break;

                            default:
                                break;
                        }
                        break;

                    #endregion DPT11 Date

                    #region DPT 12 4-byte unsigned value

                    case "12":
                        // The four bytes are reversed for BitConverter and then scaled by Factor
                        // and Offset.
                        byte[] convert4byteUnsigned = new byte[] { Value[3], Value[2], Value[1], Value[0] };
                        string Bits12 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        result = Convert.ToString(Math.Round(Convert.ToDouble(BitConverter.ToUInt32(convert4byteUnsigned, 0) * Factor + Offset), 5), welbeRiaCultureInfo);
                        break;

                    #endregion DPT 12 4-byte unsigned value

                    #region DPT 13 4-byte signed value

                    case "13":
                        byte[] convert4byteSigned = new byte[] { Value[3], Value[2], Value[1], Value[0] };
                        string Bits13 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        result = Convert.ToString(Math.Round(Convert.ToDouble(BitConverter.ToInt32(convert4byteSigned, 0) * Factor + Offset), 5), welbeRiaCultureInfo);
                        break;

                    #endregion DPT 13 4-byte signed value

                    #region DPT 14 4-byte float value

                    case "14":
                        byte[] convert4byteFloat = new byte[] { Value[3], Value[2], Value[1], Value[0] };
                        string Bits14 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);

                        result = Convert.ToString(Math.Round(Convert.ToDouble(BitConverter.ToSingle(convert4byteFloat, 0) * Factor + Offset), 5), welbeRiaCultureInfo);
                        break;

                    #endregion DPT 14 4-byte float value 4-byte float value

                    #region DPT 15 Character String

                    case "15":
                        string TDPT15 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        switch (TDPT15)
                        {
                            case "000":
                                result = BIG.Static.BIG.GetHexStringFromByteArray(Value, false, false);
                                break;

                            default:
                                break;
                        }
                        break;

                    #endregion DPT 15 Character String

                    #region DPT 16 Character String

                    case "16":
                        string text = "";

                        // DPT 16 text comes from Conversion.ByteArrayToString over the whole byte
                        // array.
                        text = Conversion.ByteArrayToString(Value);
                        result = text;

                        break;

                    #endregion DPT 16 Character String

                    #region DPT 19 Date and time

                    case "19":
                        string TDPT19 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        switch (TDPT19)
                        {
                            case "001":
                                // The year byte is added to 0x076C, 1900, the base the encoder
                                // subtracts. The remainder of byte 3 by DPT10_001_DAY_MULTIPLIER,
                                // held in dayIntDPT19, is printed as the hour, and the quotient
                                // picks the day name.
                                int yearIntDPT19 = Value[0] + 0x076C;

                                int dayIntDPT19 = Value[3] % DPT10_001_DAY_MULTIPLIER;
                                int dayName = (int)((Value[3] - dayIntDPT19) / DPT10_001_DAY_MULTIPLIER);

                                string fullDate = Value[2] + "-" + Value[1] + "-" + yearIntDPT19;
                                string fullTimeDPT19 = GetDayNameFromIndex(dayName) + " " + dayIntDPT19 + ":" + Value[4] + ":" + Value[5];
                                byte[] AntiMask00 = new byte[1];
                                AntiMask00[0] = Value[6];
                                // BitArray indexes from the least significant bit, so index 7 is
                                // the top bit: byte 6 yields F through SUTI and the top bit of
                                // byte 7 gives CLQ, matching the encoder's packing. The result
                                // reads date|day time|F=..;WD=..;...;CLQ=..
                                BitArray quality1to8 = new BitArray(AntiMask00);
                                string quality = "F=" + Conversion.GetBitFromBoolean(quality1to8[7]) + ";WD=" + Conversion.GetBitFromBoolean(quality1to8[6]) + ";NWD=" + Conversion.GetBitFromBoolean(quality1to8[5]) + ";NY=" + Conversion.GetBitFromBoolean(quality1to8[4]) + ";ND=" + Conversion.GetBitFromBoolean(quality1to8[3]) + ";NDOW=" + Conversion.GetBitFromBoolean(quality1to8[2]) + ";NT=" + Conversion.GetBitFromBoolean(quality1to8[1]) + ";SUTI=" + Conversion.GetBitFromBoolean(quality1to8[0]) + ";";
                                AntiMask00[0] = Value[7];
                                quality1to8 = new BitArray(AntiMask00);
                                quality = quality + "CLQ=" + Conversion.GetBitFromBoolean(quality1to8[7]);
                                result = fullDate + "|" + fullTimeDPT19 + "|" + quality;
                                break;

                            default:
                                break;
                        }

                        break;

                    #endregion DPT 19 Date and time

                    #region DPT 20 8-bit enumeration

                    case "20":
                        string TDPT20 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        switch (TDPT20)
                        {
                            case "102":
                                break;

                            default:
                                break;
                        }
                        // Every DPT 20 sub-type decodes as the byte value with Factor and Offset;
                        // the 102 case changes nothing.
                        result = Convert.ToString(Math.Round(Convert.ToDouble(Convert.ToInt32(Value[0]) * Factor + Offset), 5), welbeRiaCultureInfo);
                        break;

                    #endregion DPT 20 8-bit enumeration

                    #region DPT 29 8-byte signed value

                    case "29":
                        // The eight bytes are reversed for BitConverter, and the signed 64-bit
                        // value is turned into a double, so very large values lose precision.
                        byte[] convert8byteSigned = new byte[] { Value[7], Value[6], Value[5], Value[4], Value[3], Value[2], Value[1], Value[0] };
                        string Bits29 = DPT.Split(' ')[0].Substring(DPT.IndexOf('.') + 1);
                        result = Convert.ToString(Math.Round(Convert.ToDouble(BitConverter.ToInt64(convert8byteSigned, 0) * Factor + Offset), 5), welbeRiaCultureInfo);
                        break;

                    #endregion DPT 29 8-byte signed value

                    #region Unknown DPT

                    default:
                        result = BIG.Static.BIG.GetHexStringFromByteArray(Value, false, false);
                        break;
                        #endregion Unknown DPT
                }
            }
            else
            {
                result = BIG.Static.BIG.GetHexStringFromByteArray(Value, false, false);
            }

            return result;
        }

        private void PingDevice(string PhysicalAddress)
        {
            // Empty or invalid addresses do nothing. The ping blocks until the SDK returns;
            // GetBitFromBoolean turns its answer into 1 or 0, and the result is reported as a
            // BOOLEAN under the physical address followed by /Reachable.
            if (PhysicalAddress != "" && KNX.IsValidPhysicalAddress(PhysicalAddress))
            {
                string address = PhysicalAddress + "/Reachable";
                short result = Conversion.GetBitFromBoolean(knxBus.Network.PingIndividualAddress((IndividualAddress)PhysicalAddress));
                DateTime valueDateTime = DateTime.Now;

                // The value is stored with the base class and then pushed to clients with the same
                // timestamp, both as the plain digit and with a leading zero, such as 1 and 01.
                AddAddressValueUpdate(InstanceGUID, PhysicalAddress, address, "0" + result.ToString(), result.ToString(), 0, valueDateTime, 10, 3, "BOOLEAN", -1, true);
                SendMessage2Clients(GetNewMessageID(), address, result.ToString(), "0" + result.ToString(), "BOOLEAN", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(valueDateTime), Enum.Priority.PriorityLow, Enum.UpdateCase.UpdateCase_Read, "");
            }
        }

        private bool ReadMaskVersion(string Address, out ushort MaskVersion)
        {
            bool result = true;
            MaskVersion = 0;
            try
            {
                // The device is opened in Repeat mode. Any exception, including one from a missing
                // bus or an unreachable device, is logged and returns false with MaskVersion left
                // at 0.
                Knx.Falcon.Sdk.Device mDevice = knxBus.OpenDevice(new IndividualAddress(Address), ConnectionModes.Repeat);
                MaskVersion = mDevice.ReadMaskVersion();
                mDevice = null;
            }
            catch (Exception ee)
            {
                bigLogger.Log(99, this.GetType().Name, "ReadMaskVersion", ee.Message);
                result = false;
            }

            return result;
        }

        #endregion Make conversion

        #endregion Methods
    }
}

/*
 * Connects this gateway client to a master gateway over TCP and keeps its in-memory read, log,
 * ping and not-received schedules in step with SQL Server tables. Either constructor stores the
 * logger, kind, instance and database data, opens the TCP link from registry values, hooks the
 * client events, applies cryptography settings and then starts the worker threads.
 * RefreshAddressesReadAndLogs takes the ADDRESSES rows flagged UPDATED for this instance and adds,
 * retunes or removes log entries and read timers. It then rebuilds the ping and not-received lists
 * and clears the flags in the database. Cryptography comes from the GATEWAYS row or an XML
 * settings document, and both paths push the resulting flag and key into the TCP client.
 */
using BIG.Static;
using BIG.Static.Enum;

using BIG.Gateways.Classes;

using BIG.Database;
using BIG.Shared.Classes;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using System.ServiceProcess;
using System.Linq;
using System.Net.Sockets;
using System.Globalization;
using static System.Math;

namespace BIG.Gateways.Classes
{
    public partial class BIGGatewayClient4FinalGateway
    {
        /// <summary>
        /// The last error, warning and info text each start empty and pair with a timestamp that
        /// starts at DateTime.MinValue.
        /// </summary>
        private string lastErrorDescription = "";
        private DateTime lastErrorTimestamp = DateTime.MinValue;
        private string lastWarningDescription = "";
        private DateTime lastWarningTimestamp = DateTime.MinValue;
        private string lastInfoDescription = "";
        private DateTime lastInfoTimestamp = DateTime.MinValue;
        private string name = "";
        protected string instanceGUID = "";
        /// <summary>
        /// Declared volatile so that every thread reads the current list reference.
        /// </summary>
        private volatile List<string> sqlCommandText = new List<string>();
        private volatile List<AddressValueUpdate> valuesUpdated = new List<AddressValueUpdate>();
        /// <summary>
        /// Forces the first ReadCryptographySettingsFromDatabase call to apply and log its result
        /// even when the database values equal the current fields.
        /// </summary>
        protected bool firstTimeReadCryptographySettings = true;
        protected string cryptoKey = "";
        /// <summary>
        /// When false, RefreshAddressesReadAndLogs returns at once and the in-memory lists stay as
        /// they are.
        /// </summary>
        protected bool readSettingsFromDB = true;
        protected bool makePeriodicalRead = true;
        protected bool savePeriodicalReadRequestInCommandsHistory = true;
        protected bool sendAlwaysReadedAddress = true;
        protected bool sendUpdate = true;
        protected bool notifyUndefinedGroups = true;
        /// <summary>
        /// Connects to the master gateway, applies cryptography settings and starts the worker
        /// threads. The GATEWAYS id, which the cryptography read uses, is looked up by
        /// InstanceGUID. This overload loads no read or log settings. Exceptions are only logged,
        /// so a failed connection leaves the object without threads.
        /// </summary>
        public BIGGatewayClient4FinalGateway(GatewayKind Kind, ref Logger BIGLogger, string DBConnectionString, int TCPPort, string InstanceGUID, bool ForceCrypto = false, bool UseCrypto = false, string CryptoKey = "", bool KeepAliveHelloMessageEnabled = false, int KeepAliveHelloIntervalSeconds = 60)
        {
            // Every step is inside the try, so a failure at any point leaves the later steps
            // undone, for example no worker threads, and only logs the message.
            try
            {
                bigLogger = BIGLogger;
                gatewayKind = Kind;
                instanceGUID = InstanceGUID;
                dbConnectionString = DBConnectionString;
                // The id must be known before ReadCryptographySettingsFromDatabase runs, because
                // that query selects the GATEWAYS row by mDBID.
                mDBID = DB.GetDatabaseParameterAsInt(dbConnectionString, "GATEWAYS", new string[] { }, new string[] { }, "INSTANCEGUID", instanceGUID, "ID");

                CheckLicence();

                // Resets the delete flag, the incoming XML buffer, the message queue and the
                // message counter before any thread can read them.
                toDelete = false;
                messageFromMaster = new XmlDocument();
                messages = new Queue();
                mMessageID = 0;
                // Built with useUserOverride false, and then the separators are forced to ".", ":"
                // and "-", so 3.5 is written as "3.5" and dates use dashes whatever the machine's
                // regional settings are.
                welbeRiaCultureInfo = new CultureInfo(0x409, false);
                welbeRiaCultureInfo.NumberFormat.NumberDecimalSeparator = ".";
                welbeRiaCultureInfo.DateTimeFormat.TimeSeparator = ":";
                welbeRiaCultureInfo.DateTimeFormat.DateSeparator = "-";
                // Host and port come from the registry, with "" and 0 as defaults. The TcpClient
                // constructor connects at once, so an unreachable or missing host throws here and
                // ends the constructor in the catch.
                string requiredHost = Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "MasterGatewayHost", "", false, "HKEY_LOCAL_MACHINE");
                int reqPort = Registry.GetKeyFromRegAsInt("SOFTWARE\\BIG\\WelbeRia2", "MasterGatewayPort", 0, false, "HKEY_LOCAL_MACHINE");
                tcpClient = new TcpClient(requiredHost, reqPort);
                _BIGtcpClient = new BIGTCPClient(ref bigLogger, tcpClient);
                // The handlers are attached before cryptography is set, so lines received from now
                // on reach TCPServer_LineReceived.
                _BIGtcpClient.ClientException += new ClientExceptionDelegate(TCPServer_ClientException);
                _BIGtcpClient.Disconnected += new ClientDisconnectedDelegate(TCPServer_Disconnected);
                _BIGtcpClient.LineReceived += new LineReceivedDelegate(TCPServer_LineReceived);

                // With ForceCrypto the caller's flag and key are used as given and the database is
                // not read. Otherwise the GATEWAYS row for mDBID decides.
                if (!ForceCrypto)
                {
                    ReadCryptographySettingsFromDatabase();
                }
                else
                {
                    useCryptography = UseCrypto;
                    cryptoKey = CryptoKey;
                    _BIGtcpClient.UseCryptography = useCryptography;
                    _BIGtcpClient.CryptographyKey = cryptoKey;
                }

                // Only this thread is marked as background. The threads started below keep the
                // default foreground setting, so they can keep the process alive.
                elaborateThread = new Thread(new ThreadStart(ElaborateNewMessage));
                elaborateThread.IsBackground = true;
                elaborateThread.Start();
                // Only a Modbus gateway gets the SaveAddressValue thread. Every kind gets the
                // log-saving thread and the periodical-read thread.
                if (gatewayKind == GatewayKind.Modbus)
                {
                    saveAddressValueThread = new Thread(new ThreadStart(SaveAddressValue));
                    saveAddressValueThread.Start();
                }
                saveLogValueAndCommandThread = new Thread(new ThreadStart(SaveLogValueAndCommand));
                saveLogValueAndCommandThread.Start();
                periodicalReadAddressThread = new Thread(new ThreadStart(PeriodicalReadAddresses));
                periodicalReadAddressThread.Start();
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)Logger.BIGMessageClass.Error, this.Name, "FinalGatewayServer", exc.Message);
            }
        }

        /// <summary>
        /// Same as the other constructor but with the GATEWAYS id given. Read and log settings are
        /// loaded before the threads start.
        /// </summary>
        public BIGGatewayClient4FinalGateway(GatewayKind Kind, ref Logger BIGLogger, string DBConnectionString, int TCPPort, int DBID, string InstanceGUID, bool ForceCrypto = false, bool UseCrypto = false, string CryptoKey = "")
        {
            try
            {
                bigLogger = BIGLogger;
                gatewayKind = Kind;
                instanceGUID = InstanceGUID;
                // The GATEWAYS id is taken from the caller here instead of being looked up by
                // InstanceGUID.
                mDBID=DBID;
                dbConnectionString = DBConnectionString;

                CheckLicence();

                toDelete = false;
                messageFromMaster = new XmlDocument();
                messages = new Queue();
                mMessageID = 0;
                welbeRiaCultureInfo = new CultureInfo(0x409, false);
                welbeRiaCultureInfo.NumberFormat.NumberDecimalSeparator = ".";
                welbeRiaCultureInfo.DateTimeFormat.TimeSeparator = ":";
                welbeRiaCultureInfo.DateTimeFormat.DateSeparator = "-";
                string requiredHost = Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2", "MasterGatewayHost", "", false, "HKEY_LOCAL_MACHINE");
                int reqPort = Registry.GetKeyFromRegAsInt("SOFTWARE\\BIG\\WelbeRia2", "MasterGatewayPort", 0, false, "HKEY_LOCAL_MACHINE");
                tcpClient = new TcpClient(requiredHost, reqPort);
                _BIGtcpClient = new BIGTCPClient(ref bigLogger, tcpClient);
                _BIGtcpClient.ClientException += new ClientExceptionDelegate(TCPServer_ClientException);
                _BIGtcpClient.Disconnected += new ClientDisconnectedDelegate(TCPServer_Disconnected);
                _BIGtcpClient.LineReceived += new LineReceivedDelegate(TCPServer_LineReceived);

                if (!ForceCrypto)
                {
                    ReadCryptographySettingsFromDatabase();
                }
                else
                {
                    useCryptography = UseCrypto;
                    cryptoKey = CryptoKey;
                    _BIGtcpClient.UseCryptography = useCryptography;
                    _BIGtcpClient.CryptographyKey = cryptoKey;
                }

                // Read and log settings are loaded before the threads start, so the first
                // periodical read sees them. A Modbus gateway skips this step.
                if (gatewayKind != GatewayKind.Modbus)
                {
                    LoadReadAndLogSettings();
                    if (gatewayKind == GatewayKind.Master)
                    {
                        // A Master gateway also loads settings for the MQTT gateway and for two
                        // fixed instance GUIDs. If the MQTT lookup fails, the empty string is
                        // passed on.
                        string mqttInstanceGUID = ReadMQTTInstanceGUID();
                        LoadReadAndLogSettings("11111111-1111-1111-1111-111111111111");
                        LoadReadAndLogSettings(mqttInstanceGUID);
                        LoadReadAndLogSettings("22222222-2222-2222-2222-222222222222");
                    }
                }

                elaborateThread = new Thread(new ThreadStart(ElaborateNewMessage));
                elaborateThread.IsBackground = true;
                elaborateThread.Start();
                if (gatewayKind == GatewayKind.Modbus)
                {
                    saveAddressValueThread = new Thread(new ThreadStart(SaveAddressValue));
                    saveAddressValueThread.Start();
                }
                saveLogValueAndCommandThread = new Thread(new ThreadStart(SaveLogValueAndCommand));
                saveLogValueAndCommandThread.Start();
                periodicalReadAddressThread = new Thread(new ThreadStart(PeriodicalReadAddresses));
                periodicalReadAddressThread.Start();
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)Logger.BIGMessageClass.Error, this.Name, "FinalGatewayServer", exc.Message);
            }
        }

        protected void RefreshAddressesReadAndLogs()
        {
            // Returns before the busy flag is set, so a disabled refresh never changes the flag or
            // the pending request.
            if (!readSettingsFromDB) return;
            SqlConnection conn = null;
            int deviceIndex;
            SqlCommand cmd;
            SqlDataReader dr = null;
            // Set before the try and cleared in finally. A request raised while this runs is
            // served by one more call at the end.
            executingRefreshAddressesReadAndLogs = true;
            try
            {
                // The timers are stopped before the lists change, so no read or ping fires against
                // a half-updated list.
                StopPeriodicalReadTimers();
                ClearDevicesToPing();
                conn = new SqlConnection(dbConnectionString);
                conn.Open();
                cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                // Two parameters: @InstanceGUID, from the property, filters the SELECTs, and
                // @GatewayInstanceGUID, from the field, filters the DELETE and UPDATE below.
                cmd.Parameters.AddWithValue("@InstanceGUID", (object)this.InstanceGUID ?? string.Empty);
                cmd.Parameters.AddWithValue("@GatewayInstanceGUID", (object)this.instanceGUID ?? string.Empty);
                // Only rows flagged UPDATED are returned, so each call applies changes since the
                // last refresh. ISNULL turns missing intervals, range ids and flags into 0, and
                // rows come ordered by range id, so addresses of one Modbus range come together.
                cmd.CommandText = @"SELECT ADDRESSES.[INSTANCEGUID],[ADDRESS],[LASTVALUE],[LASTVALUE_TIMESTAMP],[LOG_ON_VALUE_MIN_CHANGE],
[LOG_ON_SECONDS_ELAPSED],ISNULL(LOGREQUIRED,0) AS LOGREQUIRED,ISNULL([READINTERVAL],0) AS READINTERVAL,ISNULL([AUTOMATIC_READINTERVAL],0) AS AUTOMATIC_READINTERVAL,ISNULL([MODBUS_RANGE_ID],0) AS MODBUS_RANGE_ID,
ISNULL(DELETED,0) AS DELETED,ADDRESSES.NAME,DEVICES.[PHYSICAL_ADDRESS],DEVICES.DESCRIPTION,ADDRESSES.ID_DEVICE_KIND,TREENODES.FULL_NAME 
FROM ADDRESSES LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.[ID_ADDRESS]=ADDRESSES.ID 
LEFT OUTER JOIN DEVICES ON DEVICES.ID=ADDRESSES_DEVICES.ID_DEVICE WHERE UPDATED=1 AND ADDRESSES.INSTANCEGUID=@InstanceGUID ORDER BY ISNULL([MODBUS_RANGE_ID],0),ISNULL([READINTERVAL],0),ISNULL([AUTOMATIC_READINTERVAL],0);";
                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    // The lists are created on first use and otherwise kept, because they are
                    // updated in place instead of being rebuilt.
                    if (addressLogRequired == null) addressLogRequired = new List<BIGAddressLogRequired>();
                    if (addressToReadPeriodical == null) addressToReadPeriodical = new List<BIGAddressReadTimer>();
                    while (dr.Read())
                    {
                        // Both indexes are searched again for every row, because removals in
                        // earlier rows shift the positions.
                        deviceIndex = addressToReadPeriodical.FindIndex(o => o.Address == dr["ADDRESS"].ToString());
                        int addressLogIndex = 0;
                        addressLogIndex = addressLogRequired.FindIndex(o => o.Address == dr["ADDRESS"].ToString());
                        ///Se il record è da cancellare, vado a vedere se devo cancellarlo dalla mia lista interna...
                        if (Conversion.GetBoolFromObjectValue(dr["DELETED"]))
                        {
                            // A deleted address leaves both lists. Its timer is stopped and the
                            // handler detached, so it can no longer raise OnAddressReadRequest.
                            if (addressLogIndex > -1) lock (addressLogRequired) { addressLogRequired.RemoveAt(addressLogIndex); }
                            if (deviceIndex > -1)
                            {
                                addressToReadPeriodical[deviceIndex].TimerStop();
                                addressToReadPeriodical[deviceIndex].OnAddressReadRequest -= new OnAddressReadRequestEventHandler(OnAddressReadRequest);
                                addressToReadPeriodical[deviceIndex] = null;
                                addressToReadPeriodical.RemoveAt(deviceIndex);
                            }
                        }
                        else
                        {
                            // With LOGREQUIRED an entry is added, or the existing one is refreshed
                            // from the row. Without it, any existing entry is removed.
                            if (Conversion.GetBoolFromObjectValue(dr["LOGREQUIRED"]))
                            {
                                if (addressLogIndex < 0) lock (addressLogRequired) { addressLogRequired.Add(new BIGAddressLogRequired(ref dr)); }
                                else lock (addressLogRequired) { addressLogRequired[addressLogIndex].UpdateData(ref dr); }
                            }
                            else
                            {
                                if (addressLogIndex > -1) lock (addressLogRequired) { addressLogRequired.RemoveAt(addressLogIndex); }
                            }
                            // The effective delay is the smaller nonzero interval. READINTERVAL 30
                            // and AUTOMATIC_READINTERVAL 10 give 10, 0 and 20 give 20, and 15 and
                            // 0 give 15.
                            int tDelay = Convert.ToInt32(dr["READINTERVAL"]);
                            int aDelay = Convert.ToInt32(dr["AUTOMATIC_READINTERVAL"]);
                            int delay = tDelay;
                            if(aDelay>0)
                            {
                                if (tDelay > 0)
                                {
                                    delay = Min(aDelay,tDelay);
                                }
                                else
                                {
                                    delay = aDelay;
                                }
                            }
                         //Inserisco nella lista periodica solo quelli per cui è stata richiesta la lettura periodica...
                            if (delay > 0)
                            {
                                // A range id of 0 never matches, so rangeIndex is -1 for addresses
                                // outside a Modbus range.
                                int rangeID = Convert.ToInt32(dr["MODBUS_RANGE_ID"]);
                                int rangeIndex = addressToReadPeriodical.FindIndex(o => rangeID > 0 && o.ModbusRangeID == rangeID);
                                // Outside Modbus each address has its own timer: an existing one
                                // gets the new interval, and otherwise a new timer is created and
                                // hooked.
                                if (gatewayKind != GatewayKind.Modbus)
                                {
                                    if (deviceIndex > -1)
                                    {
                                        addressToReadPeriodical[deviceIndex].TimerInterval = (double)delay;
                                    }
                                    else
                                    {
                                        BIGAddressReadTimer temp = new BIGAddressReadTimer(ref bigLogger, dr["INSTANCEGUID"].ToString(), dr["ADDRESS"].ToString(), (double)delay);
                                        temp.OnAddressReadRequest += new OnAddressReadRequestEventHandler(OnAddressReadRequest);
                                        addressToReadPeriodical.Add(temp);
                                    }
                                }
                                else
                                {
                                    // For Modbus a new timer is made only when neither the address
                                    // nor its range has one, so all addresses of one range share
                                    // the timer of the first such address.
                                    if ((deviceIndex < 0) && (rangeIndex < 0))
                                    {
                                        BIGAddressReadTimer temp = new BIGAddressReadTimer(ref bigLogger, dr["INSTANCEGUID"].ToString(), dr["ADDRESS"].ToString(), (double)delay);
                                        temp.OnAddressReadRequest += new OnAddressReadRequestEventHandler(OnAddressReadRequest);
                                        addressToReadPeriodical.Add(temp);
                                    }
                                    else
                                    {
                                        // When the address and its range have different timers,
                                        // they are merged. The lower index keeps the smallest of
                                        // the two intervals and the new delay. With timers at 2
                                        // (60) and 5 (30) and delay 45, index 2 gets 30 and index
                                        // 5 is stopped and removed, and removing the higher index
                                        // leaves the lower one valid.
                                        if ((deviceIndex > -1) && (rangeIndex > -1) && (deviceIndex != rangeIndex))
                                        {
                                            double tempDelay = Min(addressToReadPeriodical[deviceIndex].TimerInterval, addressToReadPeriodical[rangeIndex].TimerInterval);
                                            addressToReadPeriodical[Min(deviceIndex, rangeIndex)].TimerInterval = Min((double)delay, tempDelay);
                                            addressToReadPeriodical[Max(deviceIndex, rangeIndex)].TimerStop();
                                            addressToReadPeriodical[Max(deviceIndex, rangeIndex)].OnAddressReadRequest -= new OnAddressReadRequestEventHandler(OnAddressReadRequest);
                                            addressToReadPeriodical[Max(deviceIndex, rangeIndex)] = null;
                                            addressToReadPeriodical.RemoveAt(Max(deviceIndex, rangeIndex));

                                        }
                                        else
                                        {
                                            // If only the range has a timer, nothing changes. If
                                            // the address has its own timer, or the two indexes
                                            // are the same, that timer takes the new delay.
                                            if (deviceIndex > -1)
                                            {
                                                addressToReadPeriodical[deviceIndex].TimerInterval = (double)delay;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A delay of 0 ends periodical reading: the timer is stopped,
                                // detached and removed.
                                if (deviceIndex > -1)
                                {
                                    addressToReadPeriodical[deviceIndex].TimerStop();
                                    addressToReadPeriodical[deviceIndex].OnAddressReadRequest -= new OnAddressReadRequestEventHandler(OnAddressReadRequest);
                                    addressToReadPeriodical[deviceIndex] = null;
                                    addressToReadPeriodical.RemoveAt(deviceIndex);
                                }
                            }
                        }
                    }
                }
                // Reuses the same command and parameters for the devices with ping enabled. Each
                // row adds a new BIGDevicePing, and the list is not searched for an existing
                // entry.
                dr.Close();
                cmd.CommandText = "SELECT PHYSICAL_ADDRESS,PING_DELAY FROM DEVICES WHERE ENABLE_PING=1 AND INSTANCEGUID=@InstanceGUID;";
                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    if (devicesToPing == null) devicesToPing = new List<BIGDevicePing>();
                    while (dr.Read())
                    {
                        int delay = Convert.ToInt32(dr["PING_DELAY"]);
                        BIGDevicePing temp = new BIGDevicePing(ref bigLogger, dr["PHYSICAL_ADDRESS"].ToString(), (double)delay);
                        temp.OnDevicePingRequest += new OnDevicePingRequestEventHandler(OnDevicePingRequest);
                        devicesToPing.Add(temp);
                    }
                }
                dr.Close();
                // Derived classes get the still-open connection here, before the deleted rows are
                // removed and the UPDATED flags are cleared.
                RefreshAddressesSend(ref conn);
                // These writes must follow the reads above. Deleting or clearing first would drop
                // changes before the in-memory lists had applied them.
                cmd.CommandText = "DELETE FROM ADDRESSES WHERE DELETED=1 AND INSTANCEGUID=@GatewayInstanceGUID;";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "UPDATE ADDRESSES SET UPDATED=0 WHERE UPDATED=1 AND INSTANCEGUID=@GatewayInstanceGUID;";
                cmd.ExecuteNonQuery();
                // Read timers restart only while a device is connected. Ping timers restart in
                // every case.
                if (this.DeviceConnected())
                {
                    StartPeriodicalReadTimers();
                }
                StartDevicePingTimers();

                // Apro i timer per il controllo del get received ................
                cmd.CommandText = "SELECT ADDRESSES.INSTANCEGUID, ADDRESSES.ADDRESS, TREENODES.FULL_NAME, ADDRESSES.CHECK_RECEIVED_SAME_VALUE,ADDRESSES.TIMESTAMP_LAST_VALUE_NOT_CHANGED,ADDRESSES.LASTVALUE_TIMESTAMP, ADDRESSES.LASTVALUE, ADDRESSES.MAX_NOT_RECEIVED_TIME, ADDRESSES.NOT_RECEIVED_NOTIFICATION FROM ADDRESSES INNER JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID WHERE ADDRESSES.DELETED=0 AND ADDRESSES.ACTIVE=1 AND ADDRESSES.INSTANCEGUID=@InstanceGUID AND ISNULL(ADDRESSES.MAX_NOT_RECEIVED_TIME,0)>0 ";
                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    // A new BIGQuery is made, and the check list is reset, only when this query
                    // returns rows.
                    bigQuery = new BIGQuery(ref bigLogger, dbConnectionString, false);
                    ClearAddressCheckReceived();
                    if (addressCheckReceived == null) addressCheckReceived = new List<BIGAddressCheckReceived>();
                    while (dr.Read())
                    {
                        // Without a last value timestamp the first check waits the full
                        // MAX_NOT_RECEIVED_TIME.
                        double periodSeconds = Convert.ToDouble(dr["MAX_NOT_RECEIVED_TIME"].ToString());

                        if (!DBNull.Value.Equals(dr["LASTVALUE_TIMESTAMP"]))
                        {
                            // The time left until the last value plus the maximum, with at least
                            // 60 seconds. With a maximum of 300, a value 100 s old gives 200 and
                            // one 400 s old gives -100, which becomes 60.
                            periodSeconds = Math.Max((Convert.ToDateTime(dr["LASTVALUE_TIMESTAMP"], BIG.Static.BIG.ITCultureInfo()).AddSeconds(Convert.ToInt32(dr["MAX_NOT_RECEIVED_TIME"].ToString())) - DateTime.Now).TotalSeconds, 60);
                        }
                        // A missing TIMESTAMP_LAST_VALUE_NOT_CHANGED counts as now. Database dates
                        // are parsed with ITCultureInfo.
                        BIGAddressCheckReceived temp = new BIGAddressCheckReceived(ref bigQuery, ref bigLogger, dr["INSTANCEGUID"].ToString(), dr["ADDRESS"].ToString(), dr["FULL_NAME"].ToString(), DBNull.Value.Equals(dr["TIMESTAMP_LAST_VALUE_NOT_CHANGED"]) ? DateTime.Now : Convert.ToDateTime(dr["TIMESTAMP_LAST_VALUE_NOT_CHANGED"], BIG.Static.BIG.ITCultureInfo()), dr["LASTVALUE"].ToString(), periodSeconds, Convert.ToDouble(dr["MAX_NOT_RECEIVED_TIME"].ToString()), Conversion.GetBoolFromObjectValue(dr["CHECK_RECEIVED_SAME_VALUE"].ToString()), dr["NOT_RECEIVED_NOTIFICATION"].ToString());
                        // The not-received timer always starts. The value-changed timer starts
                        // only when same-value checking is enabled.
                        temp.TimerValueReceivedStart();
                        if (temp.CheckSameValueReceived)
                        {temp.TimerValueChangedStart();}
                        addressCheckReceived.Add(temp);
                    }
                }
                dr.Close();
                conn.Close();
                // Returning from inside the try still runs finally, which closes the reader and
                // connection, clears the busy flag and serves any pending request.
                return;
            }
            catch (Exception exc) { bigLogger.Log((int)Logger.BIGMessageClass.Error, this.Name, "RefreshAddressesReadAndLogs", exc.Message); }
            finally
            {
                if (dr != null) { dr.Close(); }
                if (conn != null) conn.Close();
                executingRefreshAddressesReadAndLogs = false;
                if (requestExecuteRefreshAddressesReadAndLogs)
                {
                    requestExecuteRefreshAddressesReadAndLogs = false;
                    // The flag is cleared before the call, so each pending request leads to one
                    // more run.
                    RefreshAddressesReadAndLogs();
                }
            }
        }
        /// <summary>
        /// Empty hook called during a refresh with an open connection. A derived class can override
        /// it to work with that connection.
        /// </summary>
        protected virtual void RefreshAddressesSend(ref SqlConnection Connection)
        {
        }
        /// <summary>
        /// Changes only the TCP client's settings. The useCryptography and cryptoKey fields keep
        /// their values.
        /// </summary>
        protected void ResetCryptographySetting(bool UseCrypto, string CryptoKey)
        {
            try
            {
                _BIGtcpClient.UseCryptography = UseCrypto;
                _BIGtcpClient.CryptographyKey = CryptoKey;
            }
            catch (Exception excp)
            {
                bigLogger.Log((int)Logger.BIGMessageClass.Error, this.Name, "ResetCryptographiSetting", excp.Message);
            }
        }
        /// <summary>
        /// Returns the INSTANCEGUID of a GATEWAYS row whose KIND equals the MQTT enum value. With
        /// no row ExecuteScalar gives null, ToString throws, the exception is logged and "" is
        /// returned.
        /// </summary>
        protected string ReadMQTTInstanceGUID()
        {
            string res = "";
            SqlConnection conn = new SqlConnection();
            try
            {
                SqlCommand cmd = new SqlCommand();
                //Setta la stringa di connessione.
                conn.ConnectionString = dbConnectionString;

                //Apre la connesione.
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();
                //Setta la query di lettura del recordset
                cmd.CommandText = "SELECT TOP 1 INSTANCEGUID FROM GATEWAYS WHERE KIND = " + Convert.ToString((int)GatewayKind.MQTT);
                res = cmd.ExecuteScalar().ToString();
                conn.Close();

            }
            catch (Exception excp)
            {
                bigLogger.Log((int)Logger.BIGMessageClass.Error, this.Name, "ReadMQTTInstanceGUID", excp.Message);
            }
            finally
            {
                //Chiude la connessione 
                if ((conn != null) && (conn.State != System.Data.ConnectionState.Closed))
                    conn.Close();
            }
            return res;
        }
        /// <summary>
        /// Reads the flag and encrypted key of the GATEWAYS row with id mDBID. It decrypts the key
        /// and applies the result to the fields and the TCP client.
        /// </summary>
        protected void ReadCryptographySettingsFromDatabase()
        {
            SqlConnection conn = new SqlConnection();
            SqlDataReader dr = null;
            try
            {
                bool tempUseCrypto = false;
                string tempKey = "";
                SqlCommand cmd = new SqlCommand();
                //Setta la stringa di connessione.
                conn.ConnectionString = dbConnectionString;

                //Apre la connesione.
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();
                //Setta la query di lettura del recordset
                cmd.CommandText = "SELECT USECRYPTOGRAPHY, CRYPTOKEY FROM GATEWAYS WHERE ID = " + mDBID.ToString();
                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    if (!DBNull.Value.Equals(dr["USECRYPTOGRAPHY"]))
                    {
                        tempUseCrypto = Conversion.GetBoolFromObjectValue(dr["USECRYPTOGRAPHY"]);
                    }
                    if (!DBNull.Value.Equals(dr["CRYPTOKEY"]))
                    {
                        // A stored key is decrypted with a fixed key before use. A NULL column
                        // leaves the key empty.
                        tempKey = Cryptography.DecryptMessage(CryptographyAlgorithm.RijndaelCSP, dr["CRYPTOKEY"].ToString(), "PLACEHOLDERKEY16");
                    }
                    // The fields change only when the flag or key differs from the current values,
                    // or on the first call. Enabled with an empty decrypted key disables
                    // cryptography.
                    if ((tempUseCrypto != useCryptography) || (cryptoKey != tempKey) || firstTimeReadCryptographySettings)
                    {
                        firstTimeReadCryptographySettings = false;
                        if (tempUseCrypto)
                        {
                            if (tempKey != "")
                            {
                                cryptoKey = tempKey;
                                useCryptography = true;
                                bigLogger.Log((int)Logger.BIGMessageClass.Error, instanceGUID + " Using defined crypto key..." );
                            }
                            else
                            {
                                useCryptography = false;
                                cryptoKey = "";
                                bigLogger.Log((int)Logger.BIGMessageClass.Error, instanceGUID + " Crypto key not valid, transmission crypthography DISABLED!");
                            }
                        }
                        else
                        {
                            useCryptography = false;
                            cryptoKey = "";
                            bigLogger.Log((int)Logger.BIGMessageClass.Error, instanceGUID + " USECRYPTOGRAPHY = False, Transmission crypthography DISABLED!");
                        }
                    }
                }
                else
                {
                    // A missing row disables cryptography and clears the key.
                    useCryptography = false;
                    cryptoKey = "";
                    bigLogger.Log((int)Logger.BIGMessageClass.Error, instanceGUID + " Unable to find cryptography settings, transmission crypthography DISABLED!");
                }
                dr.Close();
                conn.Close();
                // The client always gets the current fields, changed or not. An exception before
                // this point leaves the client as it was.
                _BIGtcpClient.UseCryptography = useCryptography;
                _BIGtcpClient.CryptographyKey = cryptoKey;

            }
            catch (Exception excp)
            {
                bigLogger.Log((int)Logger.BIGMessageClass.Error, this.Name, "ReadCryptographySettingsFromDatabase", excp.Message);
            }
            finally
            {
                if ((dr != null) && (!dr.IsClosed)) dr.Close();
                //Chiude la connessione 
                if ((conn != null) && (conn.State != System.Data.ConnectionState.Closed))
                    conn.Close();
            }
        }
        /// <summary>
        /// Reads the same settings from an XML document by the Gateway element whose InstanceGUID
        /// attribute matches. Unlike the database path, it applies and logs the result on every
        /// call.
        /// </summary>
        protected void ReadCryptographySettingsFromFile(XmlDocument Settings)
        {
            try
            {
                bool tempUseCrypto;
                XPathNavigator nav = Settings.CreateNavigator();
                XPathNodeIterator xIterator;
                // The instance GUID is placed inside a single-quoted XPath literal, and a missing
                // UseCryptography node counts as false.
                string xPath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/UseCryptography";
                xIterator = nav.Select(xPath);
                if (xIterator.MoveNext())
                {
                    tempUseCrypto = Conversion.GetBoolFromObjectValue(xIterator.Current.Value);
                }
                else
                {
                    tempUseCrypto = false;
                }
                if (tempUseCrypto)
                {
                    string tempKey = "";

                    bigLogger.Log((int)Logger.BIGMessageClass.Error, instanceGUID + " Transmission cryptography ENABLED!");
                    xPath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters/CryptoKey";
                    xIterator = nav.Select(xPath);
                    if (xIterator.MoveNext())
                    {
                        tempKey = xIterator.Current.Value;
                        // A blank or whitespace key, a missing CryptoKey node, or a decryption
                        // that yields "" each disable cryptography and clear the key.
                        if (tempKey.Trim() != "")
                        {
                            string tempDKey = Cryptography.DecryptMessage(CryptographyAlgorithm.RijndaelCSP, tempKey, "PLACEHOLDERKEY16");
                            if (tempDKey != "")
                            {
                                cryptoKey = tempDKey;
                                useCryptography = true;
                                bigLogger.Log((int)Logger.BIGMessageClass.Error, instanceGUID + " Using defined crypto key...");
                            }
                            else
                            {
                                useCryptography = false;
                                cryptoKey = "";
                                bigLogger.Log((int)Logger.BIGMessageClass.Error, instanceGUID + " Crypto key not valid, transmission crypthography DISABLED!");
                            }
                        }
                        else
                        {
                            useCryptography = false;
                            cryptoKey = "";
                            bigLogger.Log((int)Logger.BIGMessageClass.Error, instanceGUID + " Crypto key not defined, transmission crypthography DISABLED!");
                        }
                    }
                    else
                    {
                        useCryptography = false;
                        cryptoKey = "";
                        bigLogger.Log((int)Logger.BIGMessageClass.Error, instanceGUID + " Crypto key not defined, transmission crypthography DISABLED!");
                    }
                }
                else
                {
                    useCryptography = false;
                    cryptoKey = "";
                    bigLogger.Log((int)Logger.BIGMessageClass.Error, instanceGUID + " Transmission cryptography NOT enabled!");
                }
                // The final flag and key are pushed to the TCP client in every branch that
                // completes without an exception.
                _BIGtcpClient.UseCryptography = useCryptography;
                _BIGtcpClient.CryptographyKey = cryptoKey;
            }
            catch (Exception exc)
            {
                bigLogger.Log((int)Logger.BIGMessageClass.Error, this.Name, "ReadConfigurationParametersFromFile", exc.Message);
            }
        }
    }
}

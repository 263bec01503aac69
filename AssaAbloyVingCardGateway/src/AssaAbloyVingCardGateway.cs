/*
 * Connects a door-lock client to this gateway's address table and keeps both in step.
 * FinalGatewayStart creates the client, attaches its event, connection and door-state callbacks,
 * loads settings (which may start ConnectionTask) and then loads all addresses. Lock events arrive
 * in OnEventReceived and are mapped, per door, to default property addresses and to a per-event
 * address. Every value goes through SetAddressValue, which finds the address in
 * _listGatewayAddresses under _lockListGatewayAddresses and passes it to HandleAddressReceived.
 * Settings loading, the connection callback and the retry loop share
 * executingConnectionAfterSettingsChanged, so that a deliberate disconnect does not trigger a
 * reconnect.
 */
using BIG.Database.Classes;
using BIG.Gateways.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Melveto.TalteTia.AssaAbloy;
using Melveto.TalteTia.Gateways.Models;
using static BIG.Static.Gateways.AssaAbloy;

namespace Melveto.TalteTia.Gateways
{
    public partial class AssaAbloyVingCardGateway : BIGGatewayServer
    {
        #region Connection
        /// <summary>
        /// Starts the background connection loop unless one is still running. If settings have not
        /// loaded yet, it loads them instead, and that load calls back here when the connection
        /// settings changed. Exceptions are logged, not thrown, because this runs from event
        /// callbacks.
        /// </summary>
        private void Connect()
        {
            try
            {
                if (_loaded)
                {
                    // Only one ConnectionTask runs at a time. A finished or never-started task is
                    // replaced; a running one is left alone.
                    if (_connectionTask == null || _connectionTask.IsCompleted)
                    {
                        // A cancelled source cannot be reused, so a fresh one is made after a
                        // cancel from FinalGatewayStop or a settings change. A source that was not
                        // cancelled is kept and shared with the new task.
                        if (_ctConnectionTask == null || _ctConnectionTask.IsCancellationRequested)
                            _ctConnectionTask = new CancellationTokenSource();
                        // The task is not awaited. It runs synchronously up to its first await and
                        // then continues asynchronously. The Task is kept so the check above can
                        // tell whether it has finished.
                        _connectionTask = ConnectionTask(_ctConnectionTask.Token);
                    }
                }
                else
                {
                    FinalGatewayLoadSettings();
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Retries until the client reports connected or the token is cancelled. Each attempt
        /// renews the event subscription and connects with the current settings. After a failure it
        /// reloads settings and waits up to maxDelaySec seconds in one-second steps, leaving early
        /// on a connection or a cancel. With maxDelaySec = 15, attempts are about 15 s apart unless
        /// the wait is cut short.
        /// </summary>
        private async Task ConnectionTask(CancellationToken ct)
        {
            try
            {
                string methodName = "ConnectionTask";
                bigLogger?.LogInfo("Started Task", GetType().Name, methodName);

                try
                {
                    int attemptNumber = 1;
                    int maxDelaySec = 15;
                    while (!_client.Connected && !ct.IsCancellationRequested)
                    {
                        bigLogger.LogWarning($"Connecting to Assa Abloy (attempt {attemptNumber})", GetType().Name, methodName);
                        // The subscription is set before each connect, so it holds the active
                        // events of the settings loaded most recently.
                        RefreshEventSubscription();
                        // This call blocks; success is read back from _client.Connected right
                        // after it.
                        _client.Connect(_settings.Server, _settings.Username, _settings.Password);
                        if (_client.Connected)
                            break;
                        attemptNumber++;
                        // Settings are reloaded after every failed attempt, so changed credentials
                        // or a disabled gateway take effect without a restart. If the connection
                        // settings changed, that call cancels this task's token while this task is
                        // still running, so its own Connect starts nothing; the task then goes on
                        // with a fresh token and the new settings.
                        bool cancelledBeforeReload = ct.IsCancellationRequested;
                        // When the task was started from FinalGatewayLoadSettings, this first
                        // reload runs before the first await. That call's
                        // executingConnectionAfterSettingsChanged flag is still set at that point,
                        // so the reload is skipped and nothing is reloaded until a later failed
                        // attempt.
                        FinalGatewayLoadSettings();
                        // The token is renewed only when all of these hold: the cancel came during
                        // this reload, no other code has replaced _ctConnectionTask since, and the
                        // reloaded settings are loaded and active. A cancel that was already set
                        // before the reload still ends the loop.
                        if (!cancelledBeforeReload && ct.IsCancellationRequested && _ctConnectionTask.Token == ct && _loaded && _settings.Active)
                        {
                            _ctConnectionTask = new CancellationTokenSource();
                            ct = _ctConnectionTask.Token;
                        }
                        bigLogger.LogError($"Connection failed, waiting {maxDelaySec}s then retry", GetType().Name, methodName);

                        // Polling each second, rather than using one long delay, lets a connection
                        // made elsewhere or a cancel end the wait within about a second. Example:
                        // a cancel 3.4 s into the wait is seen after the fourth delay.
                        for(int i = 0; i < maxDelaySec; i++)
                        {
                            await Task.Delay(1000);
                            if (_client.Connected)
                                break;
                            if (ct.IsCancellationRequested)
                                break;
                        }

                    }
                }
                catch (Exception ex)
                {
                    bigLogger?.LogException(ex, GetType().Name, methodName);
                }

                // Logged both after a connection and after a cancel. An exception during an
                // attempt is logged above and ends this task's loop with no further retry from it.
                bigLogger?.LogInfo("Completed Task", GetType().Name, methodName);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Errors are logged and swallowed, so stopping and settings reloading go on after a failed
        /// disconnect.
        /// </summary>
        private void Disconnect()
        {
            try
            {
                _client.Disconnect();
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion
        #region SDK Events
        /// <summary>
        /// Handles one lock event for a door. The event definition is read from the event table for
        /// logging and for the per-event address. The rest runs only when the door matches a device
        /// of this instance by physical address. Codes known to DefaultEvents update the door's
        /// default property addresses; then an active event definition sets the event's own address
        /// to "1". FinalGatewayWrite also calls this to replay an event.
        /// </summary>
        private void OnEventReceived(int AssaAbloyEventCode, int DoorID, DateTime EventTime)
        {
            try
            {
                string destinationAddress = "";

                // The filter selects by event code, so the first row is taken as the definition of
                // this code.
                if (AssaAbloyEventDB.Load(bigLogger, bigQuery, out List<AssaAbloyEventDB> lstEventsDB, $"[ASSA_ABLOY_EVENT].[EVENT_CODE] = {AssaAbloyEventCode}"))
                {
                    bigLogger?.LogWarning($"Assa Abloy event received: ({lstEventsDB[0].EventCode}) {lstEventsDB[0].EventName}, {DoorID}, {EventTime}", null, null);
                }

                // The device list itself is not used. The query only decides whether DoorID
                // belongs to this gateway instance; doors without a device go no further than the
                // log line.
                if (bigQuery.GetDevicesByWhereClause($"[DEVICES].[PHYSICAL_ADDRESS] = {DoorID} AND [DEVICES].[INSTANCEGUID] = '{InstanceGUID}'", out List<BIGDeviceDB> lDevices))
                {
                    // Codes not in DefaultEvents skip the mapping but can still set their event
                    // address below.
                    if (Enum.IsDefined(typeof(DefaultEvents), AssaAbloyEventCode))
                    {
                        switch ((DefaultEvents)AssaAbloyEventCode)
                        {
                            // Accepted cards without the M_ prefix change no address and no
                            // remembered card type.
                            case DefaultEvents.CARD_ACCEPTED:
                            case DefaultEvents.GUEST_CARD_ACCEPTED:
                                break;
                            case DefaultEvents.M_EMPLOYEE_CARD_ACCEPTED:
                                // This remembers which kind of card opened the door last. A later
                                // latch open or close uses it to decide whether IsMaid or
                                // IsEmployee is set. The value is kept for each door.
                                _lastCardAcceptedIsGuest[DoorID] = false;
                                break;
                            case DefaultEvents.M_CARD_ACCEPTED:
                            case DefaultEvents.M_GUEST_CARD_ACCEPTED:
                            case DefaultEvents.M_FIRST_GUEST_CARD_ACCEPTED:
                                _lastCardAcceptedIsGuest[DoorID] = true;
                                break;

                            // All five lock codes set IsLocked to "1"; no case here sets it back
                            // to "0".
                            case DefaultEvents.LOCK_IN:
                            case DefaultEvents.LOCK_OUT:
                            case DefaultEvents.M_LOCK_OUT:
                            case DefaultEvents.M_LOCK_IN:
                            case DefaultEvents.M_IN_LOCK_IN:
                                destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.IsLocked);
                                SetAddressValue(destinationAddress, "1");
                                break;

                            // Both latch events set IsGuestMode to "1", then exactly one of IsMaid
                            // or IsEmployee, chosen by the last card accepted at this door.
                            case DefaultEvents.LOCK_LATCH_OPEN:
                            case DefaultEvents.LOCK_LATCH_CLOSE:
                                destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.IsGuestMode);
                                SetAddressValue(destinationAddress, "1");

                                // A door with no remembered card, or whose last accepted card was
                                // M_EMPLOYEE_CARD_ACCEPTED, falls to IsEmployee. The memory is not
                                // cleared here, so repeated latch events repeat the same choice.
                                if (_lastCardAcceptedIsGuest.TryGetValue(DoorID, out bool lastCardAcceptedIsGuest) && lastCardAcceptedIsGuest)
                                {
                                    destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.IsMaid);
                                    SetAddressValue(destinationAddress, "1");
                                }
                                else
                                {
                                    destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.IsEmployee);
                                    SetAddressValue(destinationAddress, "1");
                                }
                                break;

                            // Sets IsGuestMode to "1", the same value the latch events write.
                            case DefaultEvents.LOCK_GUEST_MODE_EXIT:
                                destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.IsGuestMode);
                                SetAddressValue(destinationAddress, "1");
                                break;

                            // Clears all four mode flags of the door at once: IsEmployee, IsMaid,
                            // IsGuestMode and IsLatchlocked all become "0".
                            case DefaultEvents.LOCK_MAID_MODE_ENTER:
                            case DefaultEvents.LOCK_OPEN_DURING_MAID:
                                destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.IsEmployee);
                                SetAddressValue(destinationAddress, "0");
                                destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.IsMaid);
                                SetAddressValue(destinationAddress, "0");
                                destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.IsGuestMode);
                                SetAddressValue(destinationAddress, "0");
                                destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.IsLatchlocked);
                                SetAddressValue(destinationAddress, "0");
                                break;

                            // Only IsLatchlocked is set; IsGuestMode is left as it is.
                            case DefaultEvents.LOCK_GUEST_MODE_ENTER:
                                destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.IsLatchlocked);
                                SetAddressValue(destinationAddress, "1");
                                break;

                            default:
                                // No case above handles the battery-level codes 1056 to 1081,
                                // so they are handled here. Any other code is only logged.
                                if (AssaAbloyEventCode >= 1056 && AssaAbloyEventCode <= 1081)
                                {
                                    destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.BatteryStatus);

                                    float batteryVoltage;
                                    // Codes 1072 to 1081 map to 3.0 to 4.8 and codes 1056 to 1071
                                    // map to 6.0 to 9.0, in steps of 0.2. Example: 1075 gives 3 +
                                    // 3 × 0.2 = 3.6, and 1060 gives 6 + 4 × 0.2 = 6.8.
                                    if (AssaAbloyEventCode >= 1072)
                                        batteryVoltage = 3F + ((AssaAbloyEventCode - 1072) * .2F);
                                    else
                                        batteryVoltage = 6F + ((AssaAbloyEventCode - 1056) * .2F);
                                    // The value is formatted with the current culture, so a
                                    // decimal comma can appear; SetAddressValue turns it into a
                                    // dot.
                                    string strBatteryVoltage = $"{batteryVoltage}";

                                    SetAddressValue(destinationAddress, strBatteryVoltage);

                                }
                                else
                                    bigLogger?.LogWarning($"Assa Abloy default event code {AssaAbloyEventCode} not handled", null, null);
                                break;
                        }

                    }

                    // Runs for every code, mapped or not, so one event can set both a default
                    // property address and its event address.
                    if (lstEventsDB.Count > 0)
                    {
                        if (lstEventsDB[0].Active)
                        {
                            // The event address is only ever set to "1" here. A write of any other
                            // value through FinalGatewayWrite sets it back to "0".
                            destinationAddress = EventAddressString(DoorID, lstEventsDB[0].EventCode);
                            SetAddressValue(destinationAddress, "1");
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Publishes the new connection status and, when the connection is lost, restarts the retry
        /// loop. While FinalGatewayLoadSettings disconnects on purpose the flag is set, so no
        /// reconnect starts from here. Connect itself does nothing if a retry loop is already
        /// running.
        /// </summary>
        private void OnClientConnectionStateChanged(bool Connected)
        {
            try
            {
                UpdateConnectionStatus();

                if (!Connected && !executingConnectionAfterSettingsChanged)
                    Connect();
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Sends the currently active events as code and name pairs. A failure is logged, so a
        /// connection attempt that calls this still goes on.
        /// </summary>
        private void RefreshEventSubscription()
        {
            try
            {
                this._client.SetEventSubscription(_settings.ListAssaAbloyActiveEvents.Select(x => new KeyValuePair<int, string>(x.EventCode, x.EventName)).ToList());
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Door state is stored inverted in DoorDisconnected: a connected door writes "0" and a
        /// disconnected one writes "1". Doors that match no device of this instance are ignored.
        /// </summary>
        private void OnDoorConnectionStateChanged(int DoorID, bool ConnectionState)
        {
            try
            {
                if (bigQuery.GetDevicesByWhereClause($"[DEVICES].[PHYSICAL_ADDRESS] = {DoorID} AND [DEVICES].[INSTANCEGUID] = '{InstanceGUID}'", out List<BIGDeviceDB> lDevices))
                {
                    string destinationAddress = DefaultAddressString(DoorID, LockPropertyIdentification.DoorDisconnected);
                    if (ConnectionState)
                    {
                        SetAddressValue(destinationAddress, "0");
                    }
                    else
                    {
                        SetAddressValue(destinationAddress, "1");
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        #endregion
        #region Addresses
        /// <summary>
        /// Fills _listGatewayAddresses from the database for this instance. With Refresh false the
        /// list is rebuilt from all rows. With Refresh true only rows flagged UPDATED are read and
        /// merged into existing entries by Address, and rows not yet in the list are added. The
        /// whole load holds _lockListGatewayAddresses, so SetAddressValue waits until it ends.
        /// Errors are logged, and the reader and connection are closed in finally.
        /// </summary>
        private void LoadAddressesFromDB(bool Refresh)
        {
            SqlConnection dbConnection = new SqlConnection();
            SqlDataReader reader = null;
            try
            {
                lock (_lockListGatewayAddresses)
                {
                    // A full load starts from an empty list, so every entry afterwards comes from
                    // this query.
                    if (!Refresh)
                        _listGatewayAddresses.Clear();

                    dbConnection.ConnectionString = dbConnectionString;
                    SqlCommand dbCommand = new SqlCommand();
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandType = CommandType.Text;
                    dbConnection.Open();
                    dbCommand.CommandText =
                        @"
                        SELECT 
                            [ADDRESSES].[ADDRESS],
                            [ADDRESSES].[NAME],
                            [DEVICE_KINDS].[HILEVELDATAFORMAT],
                            [DEVICE_KINDS].[GATEWAYDATAFORMAT],
                            [ADDRESSES].[PRIORITY],
                            [ADDRESSES].[RELATED_ADDRESSES],
                            [SEND_ON_VALUE_MIN_CHANGE],
                            [SEND_ON_SECONDS_ELAPSED],
                            [MAX_ALLOWED_VALUE], [MIN_ALLOWED_VALUE],
                            [LOG_OFFSET],
                            [RESTORE_AFTER_RESET],
                            [PHYSICAL_ADDRESS],
                            [LASTVALUE],
                            [OFFSET],[FACTOR],
                            [MAX_ALLOWED_VALUE_LOG],[MIN_ALLOWED_VALUE_LOG]
                        FROM ADDRESSES 
                            INNER JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID] = [ADDRESSES].[ID_DEVICE_KIND]
                            LEFT JOIN ADDRESSES_DEVICES ON 
                                ADDRESSES_DEVICES.ID_ADDRESS = ADDRESSES.ID AND 
                                SEND_FLAG = 1
                            LEFT JOIN DEVICES ON DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE
                        WHERE [ADDRESSES].[INSTANCEGUID] = '" + Conversion.StrToSQL(InstanceGUID) + "'";
                    // The UPDATED filter limits a refresh to rows changed since the last refresh,
                    // because the flags are cleared further down.
                    if (Refresh)
                        dbCommand.CommandText += " AND [ADDRESSES].[UPDATED]=1";

                    reader = dbCommand.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            int address_index = -1;
                            // On a full load the index stays -1, so every row is added as a new
                            // entry.
                            if (Refresh)
                                address_index = _listGatewayAddresses.FindIndex(delegate (BIGGatewayAddress address) { return address.Address == Conversion.SQLToStr(reader["ADDRESS"].ToString()); });
                            if (address_index < 0)                              //Everything is fine.. the address is not found
                                _listGatewayAddresses.Add(new BIGGatewayAddress(ref reader));
                            else
                            {
                                //If Address is found... refresh the address
                                if (!DBNull.Value.Equals(reader["NAME"]))
                                    _listGatewayAddresses[address_index].Name = Conversion.SQLToStr(System.Convert.ToString(reader["NAME"]));
                                if (!DBNull.Value.Equals(reader["HILEVELDATAFORMAT"]))
                                    _listGatewayAddresses[address_index].HiLevelDataFormat = Conversion.SQLToStr(System.Convert.ToString(reader["HILEVELDATAFORMAT"]));
                                if (!DBNull.Value.Equals(reader["GATEWAYDATAFORMAT"]))
                                    _listGatewayAddresses[address_index].GatewayDataFormat = Conversion.SQLToStr(System.Convert.ToString(reader["GATEWAYDATAFORMAT"]));
                                if (!DBNull.Value.Equals(reader["PRIORITY"]))
                                    _listGatewayAddresses[address_index].Priority = StringToEnum.PriorityFromString(Conversion.SQLToStr(System.Convert.ToString(reader["PRIORITY"])));
                                if (!DBNull.Value.Equals(reader["RELATED_ADDRESSES"]))
                                    _listGatewayAddresses[address_index].RelatedAddress = Conversion.SQLToStr(System.Convert.ToString(reader["RELATED_ADDRESSES"]));
                                if (!DBNull.Value.Equals(reader["SEND_ON_VALUE_MIN_CHANGE"]))
                                    _listGatewayAddresses[address_index].SendOnValueMinChange = System.Convert.ToString(reader["SEND_ON_VALUE_MIN_CHANGE"]);
                                if (!DBNull.Value.Equals(reader["SEND_ON_SECONDS_ELAPSED"]))
                                    _listGatewayAddresses[address_index].SendOnSecondsElapsed = System.Convert.ToInt32(reader["SEND_ON_SECONDS_ELAPSED"]);
                                if (!DBNull.Value.Equals(reader["MAX_ALLOWED_VALUE"]))
                                    _listGatewayAddresses[address_index].MaxAllowedValue = Conversion.SQLToFloat(reader["MAX_ALLOWED_VALUE"].ToString());
                                if (!DBNull.Value.Equals(reader["MIN_ALLOWED_VALUE"]))
                                    _listGatewayAddresses[address_index].MinAllowedValue = Conversion.SQLToFloat(reader["MIN_ALLOWED_VALUE"].ToString());
                                if (!DBNull.Value.Equals(reader["LOG_OFFSET"]))
                                    _listGatewayAddresses[address_index].LogOffset = Conversion.SQLToFloat(reader["LOG_OFFSET"].ToString());
                                if (!DBNull.Value.Equals(reader["RESTORE_AFTER_RESET"]))
                                    _listGatewayAddresses[address_index].RestoreAfterReset = Conversion.GetBoolFromObjectValue(reader["RESTORE_AFTER_RESET"]);

                                if (!DBNull.Value.Equals(reader["PHYSICAL_ADDRESS"]))
                                    _listGatewayAddresses[address_index].PhysicalAddress = Convert.ToString(reader["PHYSICAL_ADDRESS"]);
                                if (!DBNull.Value.Equals(reader["LASTVALUE"]))
                                    _listGatewayAddresses[address_index].LastValue = Conversion.SQLToFloat(reader["LASTVALUE"].ToString());

                                // For most columns a null keeps the old value, but a null FACTOR
                                // resets to 1 and a null OFFSET resets to 0.
                                if (!DBNull.Value.Equals(reader["FACTOR"]))
                                    _listGatewayAddresses[address_index].Factor = Conversion.SQLToFloat(reader["FACTOR"].ToString());
                                else
                                    _listGatewayAddresses[address_index].Factor = 1;
                                if (!DBNull.Value.Equals(reader["OFFSET"]))
                                    _listGatewayAddresses[address_index].Offset = Conversion.SQLToFloat(reader["OFFSET"].ToString());
                                else
                                    _listGatewayAddresses[address_index].Offset = 0;
                            }
                        }
                    }
                    // The reader is closed before the command is reused, because a connection
                    // serves one open reader at a time unless multiple active result sets are
                    // enabled.
                    reader.Close();

                    // The UPDATED flags are cleared only after all the flagged rows have been
                    // merged, and only for this instance's rows. The parameter serves this
                    // update and the last query. A null InstanceGUID is sent as an empty string.
                    dbCommand.Parameters.AddWithValue("@InstanceGUID", InstanceGUID ?? "");
                    if (Refresh)
                    {
                        dbCommand.CommandText = @"UPDATE [ADDRESSES] SET [UPDATED]=0 WHERE [UPDATED]=1 AND [INSTANCEGUID] = @InstanceGUID";
                        dbCommand.ExecuteNonQuery();
                    }

                    // Counts gateways with KIND 380 under other instance GUIDs; the result only
                    // chooses the log message.
                    dbCommand.CommandText = @"SELECT count(*) FROM GATEWAYS WHERE KIND = " + 380.ToString() + @" and INSTANCEGUID <> @InstanceGUID";
                    var result = Convert.ToInt32(dbCommand.ExecuteScalar());
                    if (result > 0)
						bigLogger?.LogInfo("gateway not alone", GetType().Name, MethodBase.GetCurrentMethod().Name);
					else
						bigLogger?.LogInfo("gateway alone", GetType().Name, MethodBase.GetCurrentMethod().Name);

                    bigLogger?.LogInfo("LoadAddressesFromDB ended!", GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Both checks let finally run correctly whether the failure came before or after
                // the reader was opened or closed.
                if (reader != null)
                    if (!reader.IsClosed)
                        reader.Close();

                if (dbConnection != null)
                    if (dbConnection.State != ConnectionState.Closed)
                        dbConnection.Close();
            }
        }
        /// <summary>
        /// Writes one value to a known address. Commas become dots first, so "3,6" becomes "3.6".
        /// The address and every address related to it are found under the list lock.
        /// HandleAddressReceived then runs outside the lock with those references, at low priority,
        /// with the value also passed as ASCII bytes. An unknown address is only logged.
        /// </summary>
        private void SetAddressValue(string Address, string Value)
        {
            try
            {
                Value = Value.Replace(',', '.');
                int indexAddress = -1;
                BIGGatewayAddress gAddress = null;
                List<BIGGatewayAddress> gateways = new List<BIGGatewayAddress>();

                lock (_lockListGatewayAddresses)
                {
                    indexAddress = _listGatewayAddresses.FindIndex(delegate (BIGGatewayAddress a) { return a.Address == Address; });
                    gateways = _listGatewayAddresses.FindAll(delegate (BIGGatewayAddress a) { return a.RelatedToAddress(Address); });
                    if (indexAddress != -1)
                        gAddress = _listGatewayAddresses[indexAddress];
                }
                if (indexAddress > -1)
                {
                    HandleAddressReceived(Address, Value, System.Text.Encoding.ASCII.GetBytes(Value),
                          indexAddress, gAddress.HiLevelDataFormat, (int)Priority.PriorityLow, false, false,
                          true, "", ref gAddress, "", ref gateways, false);
                    // LastValue is read after HandleAddressReceived, so the log shows the value as
                    // it is after handling.
                    bigLogger?.LogWarning($"{InstanceGUID} Updated address {gAddress.Address} = {gAddress.LastValue}", GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
                else
                {
                    bigLogger?.LogWarning($"InstanceGUID :{InstanceGUID} , Address {Address} not found", GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Reports the client's connection state as an info message. The default -1 means no
        /// request is being answered, so a new message id is taken and new_method is set.
        /// FinalGatewayGetInfo_DeviceConnectionStatus passes the id of the request it answers
        /// instead.
        /// </summary>
        private void UpdateConnectionStatus(int MessageID = -1)
        {
            try
            {
                bool new_method = false;
                if (MessageID == -1)
                {
                    MessageID = GetNewMessageID();
                    new_method = true;
                }

                // Both outcomes send an info message, with either the ok or the broken code and
                // text.
                if (FinalGatewayDeviceConnected())
                {
                    bigLogger?.LogWarning("Device connection OK!", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    SendInfoMessage(MessageID, new_method, InfoLevel.Info, 3001, "Device connection ok", "");
                }
                else
                {
                    bigLogger?.LogWarning("Device connection BROKEN!", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    SendInfoMessage(MessageID, new_method, InfoLevel.Info, 3000, "Device connection broken", "");
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        #endregion
        #region Gateway inherited functions
        /// <summary>
        /// The handlers are attached before settings load, because loading settings can start the
        /// connection and its state changes must reach OnClientConnectionStateChanged. Addresses
        /// are loaded in full afterwards. Returns false only when an exception was logged; the
        /// three device-kind parameters are not used.
        /// </summary>
        public override bool FinalGatewayStart(int DevicekindInt = 0, int DevicekindString = 0, int DevicekindBoolean = 0)
        {
            bool success = false;
            try
            {
                bigLogger?.LogInfo("Starting Gateway", GetType().Name, MethodBase.GetCurrentMethod().Name);

                _client = new AssaAbloyClient(bigLogger);
                _client.EventReceived += OnEventReceived;
                _client.ConnectionStateChanged += OnClientConnectionStateChanged;
                _client.DoorConnectionStateChanged += OnDoorConnectionStateChanged;
                _settings = new AssaAbloySettings(bigLogger, bigQuery);

                FinalGatewayLoadSettings();
                LoadAddressesFromDB(false);

                success = true;
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            return success;
        }
        /// <summary>
        /// Cancels the retry loop first, then detaches the handlers before disconnecting. This way
        /// the disconnect does not reach OnClientConnectionStateChanged and start a new connection.
        /// </summary>
        protected override void FinalGatewayStop()
        {
            try
            {
                bigLogger?.LogInfo("Stopping Gateway", GetType().Name, MethodBase.GetCurrentMethod().Name);
                // A running loop sees the cancel within about a second of its wait.
                _ctConnectionTask?.Cancel();
                if (_client != null)
                {
                    _client.EventReceived -= OnEventReceived;
                    _client.ConnectionStateChanged -= OnClientConnectionStateChanged;
                    _client.DoorConnectionStateChanged -= OnDoorConnectionStateChanged;
                    Disconnect();
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Read requests are not served; only a warning is logged.
        /// </summary>
        protected override void FinalGatewayOnAddressReadRequest(string InstanceGUIDToRead, string AddressToRead, double MinDelayFromLastRead)
        {
            try
            {
                bigLogger?.LogWarning("FinalGatewayOnAddressReadRequest not implemented", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            catch
            {
                SaveReadRequestInCommanHistory(InstanceGUIDToRead, AddressToRead, false, 1);
            }
        }
        protected override void FinalGatewayOnDevicePingRequest(string Address)
        {
            bigLogger?.LogWarning("FinalGatewayOnDevicePingRequest not implemented", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }
        /// <summary>
        /// False before FinalGatewayStart has created the client.
        /// </summary>
        protected override bool FinalGatewayDeviceConnected()
        {
            return _client?.Connected ?? false;
        }
        /// <summary>
        /// Address is read as "door/part". When the part is a number it is an event code: Value "1"
        /// replays that event for the door through OnEventReceived, and any other value sets the
        /// address to "0". A non-numeric part writes Value unchanged to the address. Example:
        /// "12/1056" with "1" calls OnEventReceived(1056, 12, now). Addresses without exactly one
        /// slash are ignored apart from the log line.
        /// </summary>
        protected override void FinalGatewayWrite(BIGTCPClient RequestTCPClient, int MessageID, string Address, string Value, Priority Priority, WriteCase WriteCase)
        {
            try
            {
                bigLogger?.LogWarning($"OPERATION_WRITE requested for {Address} = {Value}", GetType().Name, MethodBase.GetCurrentMethod().Name);

                var requestedAddress = Address.Split(new char[] { '/' });
                if (requestedAddress.Length == 2)
                {
                    int eventCode;
                    if (int.TryParse(requestedAddress[1], out eventCode))
                    {
                        if (Value == "1")
                            OnEventReceived(eventCode, Convert.ToInt32(requestedAddress[0]), DateTime.Now);
                        else
                            SetAddressValue(Address, "0");
                    }
                    else
                        SetAddressValue(Address, Value);
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        protected override void FinalGatewayGetInfo_DeviceConnectionStatus(BIGTCPClient RequestTCPClient, int MessageID)
        {
            try
            {
                bigLogger?.LogInfo("OPERATION_GETINFO - INFOCODE_DEVICE_CONNECTION_STATUS requested", GetType().Name, MethodBase.GetCurrentMethod().Name);
                UpdateConnectionStatus(MessageID);
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Refreshes only the flagged address rows, and only when readSettingsFromDB is set;
        /// returns true either way.
        /// </summary>
        protected override bool FinalGatewayLoadAddresses()
        {
            bigLogger?.LogInfo("Loading addresses", GetType().Name, MethodBase.GetCurrentMethod().Name);
            bool success = true;
            if (readSettingsFromDB)
            {
                LoadAddressesFromDB(true);
            }
            else
            {
				bigLogger.LogWarning("LoadAddresses readSettingsFromDB = false", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            return success;
        }
        /// <summary>
        /// Reloads the base settings and this gateway's settings, setting _loaded only when the
        /// load succeeds. When the gateway is active and the connection settings changed, it
        /// disconnects, cancels the retry loop and connects anew. When only the subscribed events
        /// changed, it just renews the subscription. The flag also blocks reentry: calls arriving
        /// while it is set return at once, including the reload from a retry loop started during
        /// this call.
        /// </summary>
        protected override void FinalGatewayLoadSettings()
        {
            if (!executingConnectionAfterSettingsChanged)
            {
                try
                {
                    bigLogger?.LogInfo("Loading settings", GetType().Name, MethodBase.GetCurrentMethod().Name);

                    // _loaded stays false when LoadFromDB fails, so Connect loads settings again
                    // instead of starting a connection.
                    _loaded = false;
                    base.FinalGatewayLoadSettings();

                    if (_settings.LoadFromDB())
                    {
                        _loaded = true;

                        if (_settings.Active)
                        {
                            if (_settings.ConnectionSettingsChanged)
                            {
                                // Set before Disconnect, so the disconnect event does not start a
                                // reconnect from OnClientConnectionStateChanged.
                                executingConnectionAfterSettingsChanged = true;

                                Disconnect();
                                // The two pauses give the disconnect time to settle. They also
                                // give a running retry loop, which checks its token about once a
                                // second, time to see the cancel and finish, so Connect can start
                                // a new loop with a fresh token.
                                Thread.Sleep(2000);

                                if (_ctConnectionTask != null)
                                {
                                    _ctConnectionTask.Cancel();
                                    Thread.Sleep(2000);
                                }

                                // Connect sees _loaded true here, so it starts a ConnectionTask
                                // rather than loading settings again.
                                Connect();
                            }
                            else if (_settings.EventSubscriptionsChanged)
                            {
                                RefreshEventSubscription();
                            }
                        }
                        else
                        {
                            bigLogger?.LogInfo("Gateway is disabled", GetType().Name, MethodBase.GetCurrentMethod().Name);
                            // A disabled gateway only disconnects. Its token is not cancelled, so
                            // a running retry loop keeps going until it is cancelled or connects.
                            // The flag keeps OnClientConnectionStateChanged from reconnecting; the
                            // finally block clears it.
                            executingConnectionAfterSettingsChanged = true;
                            Disconnect();
                        }
                    }
                }
                catch (Exception ex)
                {
                    bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
                finally
                {
                    // Cleared on every path, so the next state change or settings load acts
                    // normally again.
                    executingConnectionAfterSettingsChanged = false;
                }
            }
        }

        #endregion
    }
}

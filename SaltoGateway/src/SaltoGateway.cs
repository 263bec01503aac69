/*
 * Turns lock notifications, which arrive as JSON lines over a TCP listener, into values on the
 * gateway's configured addresses, and reports whether the lock system is reachable.
 * FinalGatewayStart builds the settings and the listener, hooks the client and line events, then
 * loads the settings and the address list. Each received line goes through
 * TCPServer_OnSaltoNotificationReceived, then OnEventsReceived, then SwitchOnEventReceived, and
 * every value is written through SetAddressValue, which looks addresses up in
 * _listGatewayAddresses under _lockListGatewayAddresses. Connection health combines two pieces of
 * shared state: the "ip:port" set _saltoTCPClientConnected and the _pollingSaltoWSSuccess flag
 * kept by the polling task. Writes from clients arrive in FinalGatewayWrite and are mirrored onto
 * opposite event addresses the same way.
 */
using BIG.Database.Classes;
using BIG.Gateways.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using static BIG.Static.Gateways.Salto;
using BIGTCPClasses.Static;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Melveto.TalteTia.Gateways.Models;

namespace Melveto.TalteTia.Gateways
{
    public partial class SaltoGateway : BIGGatewayServer
    {
        // Gateway

        /// <summary>
        /// Avvio del server tcp
        /// </summary>
        private void StartTCPServer()
        {
            // Clearing the client set first means FinalGatewayDeviceConnected reports false after
            // a restart until a client connects again or sends a line.
            _saltoTCPClientConnected.Clear();
            if (_tcpServer != null)
                _tcpServer.StartListen();
        }

        /// <summary>
        /// Blocco del server tcp
        /// </summary>
        private void StopTCPServer()
        {
            // With the set emptied, FinalGatewayDeviceConnected returns false from here on,
            // because its final test needs at least one registered client.
            _saltoTCPClientConnected.Clear();
            if (_tcpServer != null)
                _tcpServer.StopListen();
        }

        /// <summary>
        /// update degli stati on/off di tutti gli indirizzi correlati all'evento switch-on ricevuto
        /// </summary>
        /// <param name="DevicePhysicalAddress"></param>
        /// <param name="EventCode"></param>
        private void SwitchOnEventReceived(string DevicePhysicalAddress, int EventCode, string EventUserName, bool Value)
        {
            // Value picks the polarity: true gives on="1" and off="0", while false swaps them, so
            // the same statements clear a state instead of setting it. For example, a write of "0"
            // to a DoorOpenedKey address arrives here with Value false, so UnlockActive is set to
            // "0".
            string on = "1";
            string off = "0";
            if (!Value)
            {
                on = "0";
                off = "1";
            }
            string addressString;
            // The int is cast straight to DefaultEvents, so any code that matches no case below
            // changes nothing.
            switch ((DefaultEvents)EventCode)
            {
                // Every kind of door opening drives the single UnlockActive property of the
                // device, whatever opened it.
                case DefaultEvents.DoorOpenedInsideHandle:
                case DefaultEvents.DoorOpenedKey:
                case DefaultEvents.DoorOpenedKeyAndKeyboard:
                case DefaultEvents.DoorOpenedMultipleGuestKey:
                case DefaultEvents.DoorOpenedUniqueOpening:
                case DefaultEvents.DoorOpenedSwitch:
                case DefaultEvents.DoorOpenedMechanicalKey:
                case DefaultEvents.DoorOpenedPPD:
                case DefaultEvents.DoorOpenedKeyboard:
                case DefaultEvents.DoorOpenedSpareCard:
                case DefaultEvents.DoorOpenedOnlineCommand:
                    addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.UnlockActive);
                    SetAddressValue(addressString, on);
                    // Only with Value true, meaning a real event or a nonzero write, are the user
                    // flags and the paired closed event touched. A "0" write only clears
                    // UnlockActive.
                    if (Value)
                    {
                        // Coming from OnEventsReceived the name has already been defaulted to "",
                        // and FinalGatewayWrite always passes "". An empty name therefore clears
                        // both KnownUser and UnknownUser.
                        if (EventUserName != "")
                        {
                            // A name starting with "@" or "&" sets KnownUser=1 and UnknownUser=0.
                            // Any other non-empty name gives the reverse, so exactly one of the
                            // two flags is 1 after an opening by a named user.
                            if (EventUserName.StartsWith("@") || EventUserName.StartsWith("&"))
                            {
                                addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.KnownUser);
                                SetAddressValue(addressString, "1");
                                addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.UnknownUser);
                                SetAddressValue(addressString, "0");
                            }
                            else
                            {
                                addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.KnownUser);
                                SetAddressValue(addressString, "0");
                                addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.UnknownUser);
                                SetAddressValue(addressString, "1");
                            }
                        }
                        else
                        {
                            addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.KnownUser);
                            SetAddressValue(addressString, "0");
                            addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.UnknownUser);
                            SetAddressValue(addressString, "0");
                        }
                        // Only four opening kinds have a matching closing event. Setting that
                        // closing address to off, which is "0" here, keeps each open/closed pair
                        // from showing 1 at the same time. Other opening kinds leave no closed
                        // address to reset.
                        switch ((DefaultEvents)EventCode)
                        {
                            case DefaultEvents.DoorOpenedKey:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.DoorClosedKey);
                                SetAddressValue(addressString, off);
                                break;
                            case DefaultEvents.DoorOpenedKeyAndKeyboard:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.DoorClosedKeyAndKeyboard);
                                SetAddressValue(addressString, off);
                                break;
                            case DefaultEvents.DoorOpenedKeyboard:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.DoorClosedKeyboard);
                                SetAddressValue(addressString, off);
                                break;
                            case DefaultEvents.DoorOpenedSwitch:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.DoorClosedSwitch);
                                SetAddressValue(addressString, off);
                                break;
                        }
                    }
                    break;
                // The four closing kinds mirror the four paired opening kinds above.
                case DefaultEvents.DoorClosedKey:
                case DefaultEvents.DoorClosedKeyAndKeyboard:
                case DefaultEvents.DoorClosedKeyboard:
                case DefaultEvents.DoorClosedSwitch:
                    // A close clears UnlockActive. When Value is false, off becomes "1" and
                    // UnlockActive is set instead.
                    addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.UnlockActive);
                    SetAddressValue(addressString, off);
                    if (Value)
                    {
                        // A real close resets the whole open state: both user flags go to off, and
                        // the open-until-next-passage event and LockMode go to a literal "0". So a
                        // close also ends any hub-held open mode.
                        addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.KnownUser);
                        SetAddressValue(addressString, off);
                        addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.UnknownUser);
                        SetAddressValue(addressString, off);
                        addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.OpenUntilNextPassageByHUB);
                        SetAddressValue(addressString, "0");
                        addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.LockMode);
                        SetAddressValue(addressString, "0");
                        // The paired opening event is cleared so that the pair stays exclusive,
                        // matching the reset done in the opening branch.
                        switch ((DefaultEvents)EventCode)
                        {
                            case DefaultEvents.DoorClosedKey:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.DoorOpenedKey);
                                SetAddressValue(addressString, off);
                                break;
                            case DefaultEvents.DoorClosedKeyAndKeyboard:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.DoorOpenedKeyAndKeyboard);
                                SetAddressValue(addressString, off);
                                break;
                            case DefaultEvents.DoorClosedKeyboard:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.DoorOpenedKeyboard);
                                SetAddressValue(addressString, off);
                                break;
                            case DefaultEvents.DoorClosedSwitch:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.DoorOpenedSwitch);
                                SetAddressValue(addressString, off);
                                break;
                        }
                    }
                    break;
                // Both office-mode starts and the device-online event share the single Online
                // property, so any of them marks the lock online.
                case DefaultEvents.StartOfOfficeMode:
                case DefaultEvents.StartOfOfficeModeOnline:
                case DefaultEvents.DeviceOnline:
                    addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.Online);
                    SetAddressValue(addressString, on);
                    if (Value)
                    {
                        // Only the ending event that matches the received start is cleared. For
                        // example, StartOfOfficeMode clears EndOfOfficeMode and leaves
                        // DeviceOffline untouched.
                        switch ((DefaultEvents)EventCode)
                        {
                            case DefaultEvents.StartOfOfficeMode:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.EndOfOfficeMode);
                                SetAddressValue(addressString, off);
                                break;
                            case DefaultEvents.StartOfOfficeModeOnline:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.EndOfOfficeModeOnline);
                                SetAddressValue(addressString, off);
                                break;
                            case DefaultEvents.DeviceOnline:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.DeviceOffline);
                                SetAddressValue(addressString, off);
                                break;
                        }
                    }
                    break;
                // Any ending or offline event clears Online, even if another "online" condition is
                // still active.
                case DefaultEvents.EndOfOfficeMode:
                case DefaultEvents.EndOfOfficeModeOnline:
                case DefaultEvents.DeviceOffline:
                    addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.Online);
                    SetAddressValue(addressString, off);
                    if (Value)
                    {
                        // The matching start event is cleared with off. For a real event, off is
                        // "0".
                        switch ((DefaultEvents)EventCode)
                        {
                            case DefaultEvents.EndOfOfficeMode:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.StartOfOfficeMode);
                                SetAddressValue(addressString, off);
                                break;
                            case DefaultEvents.EndOfOfficeModeOnline:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.StartOfOfficeModeOnline);
                                SetAddressValue(addressString, off);
                                break;
                            case DefaultEvents.DeviceOffline:
                                addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.DeviceOnline);
                                SetAddressValue(addressString, off);
                                break;
                        }
                    }
                    break;
                // Nothing happens here when Value is false. In that case FinalGatewayWrite has
                // already written the event address itself, and LockMode keeps its value.
                case DefaultEvents.OpenUntilNextPassageByHUB:
                    if (Value)
                    {
                        // The hub-held open mode is shown as LockMode=1, and the cancel event is
                        // cleared so that only one of the two events reads 1.
                        addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.LockMode);
                        SetAddressValue(addressString, on);
                        addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.CancelOpenUntilNextPassageByHUB);
                        SetAddressValue(addressString, off);
                    }
                    break;
                // A cancel reverses the block above: LockMode and the open-until event both go to
                // "0".
                case DefaultEvents.CancelOpenUntilNextPassageByHUB:
                    if (Value)
                    {
                        addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.LockMode);
                        SetAddressValue(addressString, off);
                        addressString = EventAddressString(DevicePhysicalAddress, (int)DefaultEvents.OpenUntilNextPassageByHUB);
                        SetAddressValue(addressString, off);
                    }
                    break;
                // Tampering only raises the alarm (or clears it on a "0" write). No other event
                // handled here resets TamperingAlarm.
                case DefaultEvents.Tampering:
                    addressString = DefaultAddressString(DevicePhysicalAddress, LockPropertyIdentification.TamperingAlarm);
                    SetAddressValue(addressString, on);
                    break;
            }
        }

        /// <summary>
        /// In caso di null assegno una stringa vuota
        /// </summary>
        /// <param name="Event"></param>
        private void SetEventNullValueAsEmpty(ref SaltoNotification Event)
        {
            // Later steps call Replace and StartsWith on these fields, which would throw on null,
            // so each is turned into "". DoorExtID is not covered here and gets its own "??" at
            // the device lookup.
            if (Event.DoorGPF1 == null)
                Event.DoorGPF1 = "";

            if (Event.DoorGPF2 == null)
                Event.DoorGPF2 = "";

            if (Event.DoorName == null)
                Event.DoorName = "";

            if (Event.UserCardSerialNumber == null)
                Event.UserCardSerialNumber = "";

            if (Event.UserGPF1 == null)
                Event.UserGPF1 = "";

            if (Event.UserGPF2 == null)
                Event.UserGPF2 = "";

            if (Event.UserGPF3 == null)
                Event.UserGPF3 = "";

            if (Event.UserGPF4 == null)
                Event.UserGPF4 = "";

            if (Event.UserGPF5 == null)
                Event.UserGPF5 = "";

            if (Event.UserName == null)
                Event.UserName = "";
        }

        /// <summary>
        /// scrive nel db gli eventi in formato standard per gli indirizzi interessati
        /// </summary>
        /// <param name="Events"></param>
        private void OnEventsReceived(List<SaltoNotification> Events)
        {
            // Each event has its own try/catch, so one bad entry is logged and the loop moves on
            // to the next. The Count read sits outside the try, so a null list fails up to the
            // caller.
            for (int i = 0; i < Events.Count; i++)
            {
                try
                {
                    SaltoNotification Event = Events[i];
                    // The defaults must be applied before any field is used below, because GPF
                    // values and the user name flow straight into SetAddressValue and StartsWith.
                    SetEventNullValueAsEmpty(ref Event);

                    string addressString = "";

                    // Every event is logged at warning level, whether or not a device matches it.
                    bigLogger?.LogWarning(string.Format("Salto event received: ({0}) {1}, {2}, {3}", Event.OperationID, Event.OperationDescription, Event.DoorExtID, Event.EventDateTime));

                    //update dello stato on/off di tutti gli indirizzi che dovrebbero rimanere acceso cn 1 e spegnersi cn 0
                    if (bigQuery.GetDevicesByWhereClause("[DEVICES].[ACCESS_CODE] = '" + (Event.DoorExtID ?? "").Replace("'", "''") + "' AND [DEVICES].[INSTANCEGUID] = '" + InstanceGUID + "'", out List<BIGDeviceDB> Devices))
                    {
                        // The device is the one whose ACCESS_CODE equals DoorExtID within this
                        // instance, with quotes doubled inside the literal; only Devices[0] is
                        // used. Derived state is updated only for operation IDs defined in
                        // DefaultEvents, always with Value true.
                        if (Enum.IsDefined(typeof(DefaultEvents), Event.OperationID))
                            SwitchOnEventReceived(Devices[0].PhysicalAddress, (int)Event.OperationID, Event.UserName, true);

                        // Only events enabled in the settings get their own address set to 1, plus
                        // the five user GPF addresses. Because SwitchOnEventReceived has already
                        // run, DoorOpenedKey first resets DoorClosedKey to 0, and then its own
                        // address becomes 1.
                        if (_settings.IsEventActive(Event.OperationID))
                        {
                            addressString = EventAddressString(Devices[0].PhysicalAddress, (int)Event.OperationID);
                            SetAddressValue(addressString, "1");
                            addressString = EventAddressString(Devices[0].PhysicalAddress, "GPF1");
                            SetAddressValue(addressString, Event.UserGPF1);
                            addressString = EventAddressString(Devices[0].PhysicalAddress, "GPF2");
                            SetAddressValue(addressString, Event.UserGPF2);
                            addressString = EventAddressString(Devices[0].PhysicalAddress, "GPF3");
                            SetAddressValue(addressString, Event.UserGPF3);
                            addressString = EventAddressString(Devices[0].PhysicalAddress, "GPF4");
                            SetAddressValue(addressString, Event.UserGPF4);
                            addressString = EventAddressString(Devices[0].PhysicalAddress, "GPF5");
                            SetAddressValue(addressString, Event.UserGPF5);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop continues with the next event.
                    bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Effettua la query sul DB per recuperare gli indirizzi configurati nel campo "SEND_FLAG"
        /// </summary>
        private void LoadAddressesFromDB(bool Refresh)
        {
            // Two modes. With Refresh false the list is emptied and every address of this instance
            // is loaded. With Refresh true only rows flagged UPDATED=1 are read and merged into
            // the existing list, and the flags are then cleared.
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            try
            {
                // The lock is held for all the database work, so SetAddressValue lookups from
                // incoming events wait until the list is consistent again.
                lock (_lockListGatewayAddresses)
                {
                    if (!Refresh)
                        _listGatewayAddresses.Clear();

                    conn.ConnectionString = dbConnectionString;
                    SqlCommand command = new SqlCommand();
                    command.Connection = conn;
                    command.CommandType = CommandType.Text;
                    conn.Open();

                    // The LEFT JOINs keep addresses that have no SEND_FLAG device link, with
                    // PHYSICAL_ADDRESS null. An address linked to several flagged devices comes
                    // back once per link.
                    command.CommandText = @"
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
                        WHERE [ADDRESSES].[INSTANCEGUID] = '" + Conversion.StrToSQL(instanceGUID) + "'";
                    // Refresh narrows the read to changed rows only. The UPDATE below clears those
                    // flags, so each change is picked up once.
                    if (Refresh)
                        command.CommandText += " AND [ADDRESSES].[UPDATED]=1";

                    reader = command.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // In full mode addressIndex stays -1, so every row is appended through
                            // the reader constructor. In refresh mode an address already present
                            // is updated in place, matched on its unescaped ADDRESS text.
                            int addressIndex = -1;
                            if (Refresh)
                                addressIndex = _listGatewayAddresses.FindIndex(address => address.Address == Conversion.SQLToStr(reader["ADDRESS"].ToString()));

                            if (addressIndex < 0)
                            {
                                _listGatewayAddresses.Add(new BIGGatewayAddress(ref reader));
                            }
                            else
                            {
                                // A DBNull column leaves the existing property unchanged, so
                                // clearing a column in the database does not clear the loaded
                                // value. FACTOR and OFFSET are the only exceptions.
                                if (!System.DBNull.Value.Equals(reader["NAME"]))
                                    _listGatewayAddresses[addressIndex].Name = Conversion.SQLToStr(Convert.ToString(reader["NAME"]));
                                if (!System.DBNull.Value.Equals(reader["HILEVELDATAFORMAT"]))
                                    _listGatewayAddresses[addressIndex].HiLevelDataFormat = Conversion.SQLToStr(Convert.ToString(reader["HILEVELDATAFORMAT"]));
                                if (!System.DBNull.Value.Equals(reader["GATEWAYDATAFORMAT"]))
                                    _listGatewayAddresses[addressIndex].GatewayDataFormat = Conversion.SQLToStr(Convert.ToString(reader["GATEWAYDATAFORMAT"]));
                                if (!System.DBNull.Value.Equals(reader["PRIORITY"]))
                                    _listGatewayAddresses[addressIndex].Priority = StringToEnum.PriorityFromString(Conversion.SQLToStr(Convert.ToString(reader["PRIORITY"])));
                                if (!System.DBNull.Value.Equals(reader["RELATED_ADDRESSES"]))
                                    _listGatewayAddresses[addressIndex].RelatedAddress = Conversion.SQLToStr(Convert.ToString(reader["RELATED_ADDRESSES"]));
                                if (!System.DBNull.Value.Equals(reader["SEND_ON_VALUE_MIN_CHANGE"]))
                                    _listGatewayAddresses[addressIndex].SendOnValueMinChange = Convert.ToString(reader["SEND_ON_VALUE_MIN_CHANGE"]);
                                if (!System.DBNull.Value.Equals(reader["SEND_ON_SECONDS_ELAPSED"]))
                                    _listGatewayAddresses[addressIndex].SendOnSecondsElapsed = Convert.ToInt32(reader["SEND_ON_SECONDS_ELAPSED"]);
                                if (!System.DBNull.Value.Equals(reader["MAX_ALLOWED_VALUE"]))
                                    _listGatewayAddresses[addressIndex].MaxAllowedValue = Conversion.SQLToFloat(reader["MAX_ALLOWED_VALUE"].ToString());
                                if (!System.DBNull.Value.Equals(reader["MIN_ALLOWED_VALUE"]))
                                    _listGatewayAddresses[addressIndex].MinAllowedValue = Conversion.SQLToFloat(reader["MIN_ALLOWED_VALUE"].ToString());
                                if (!System.DBNull.Value.Equals(reader["LOG_OFFSET"]))
                                    _listGatewayAddresses[addressIndex].LogOffset = Conversion.SQLToFloat(reader["LOG_OFFSET"].ToString());
                                if (!System.DBNull.Value.Equals(reader["RESTORE_AFTER_RESET"]))
                                    _listGatewayAddresses[addressIndex].RestoreAfterReset = Conversion.GetBoolFromObjectValue(reader["RESTORE_AFTER_RESET"]);
                                if (!System.DBNull.Value.Equals(reader["PHYSICAL_ADDRESS"]))
                                    _listGatewayAddresses[addressIndex].PhysicalAddress = Convert.ToString(reader["PHYSICAL_ADDRESS"]);
                                if (!System.DBNull.Value.Equals(reader["LASTVALUE"]))
                                    _listGatewayAddresses[addressIndex].LastValue = Conversion.SQLToFloat(reader["LASTVALUE"].ToString());
                                // Unlike the other columns, a null FACTOR or OFFSET resets the
                                // value to 1.0 or 0.0, so a cleared scaling column does not keep
                                // its old number.
                                if (!System.DBNull.Value.Equals(reader["FACTOR"]))
                                    _listGatewayAddresses[addressIndex].Factor = Conversion.SQLToFloat(reader["FACTOR"].ToString());
                                else
                                    _listGatewayAddresses[addressIndex].Factor = 1.0;
                                if (!System.DBNull.Value.Equals(reader["OFFSET"]))
                                    _listGatewayAddresses[addressIndex].Offset = Conversion.SQLToFloat(reader["OFFSET"].ToString());
                                else
                                    _listGatewayAddresses[addressIndex].Offset = 0.0;
                            }
                        }
                    }
                    // The reader must be closed before the same command and connection run the
                    // UPDATE and the count query. ADO.NET allows only one open reader per
                    // connection unless multiple active result sets are enabled.
                    reader.Close();

                    if (Refresh)
                    {
                        // This clears only the flags of this instance and uses a parameter.
                        // UPDATED=1 rows of other instances are left for their own gateways.
                        command.CommandText = "UPDATE [ADDRESSES] SET [UPDATED]=0 WHERE [UPDATED]=1 AND [INSTANCEGUID] = @InstanceGUID";
                        command.Parameters.AddWithValue("@InstanceGUID", instanceGUID);
                        command.ExecuteNonQuery();
                    }

                    //verifica se la gateway é da sola o su topologia
                    command.CommandText = "SELECT count(*) FROM GATEWAYS WHERE KIND = " + (int)GatewayKind.Salto + " and INSTANCEGUID <> '" + instanceGUID + "'";
                    // The count of other Salto-kind gateways only chooses which message to log.
                    // Nothing else here depends on it.
                    if (Convert.ToInt32(command.ExecuteScalar()) > 0)
                    {
                        bigLogger?.LogInfo("gateway not alone", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    }
                    else
                    {
                        bigLogger?.LogInfo("gateway alone", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    }

                    bigLogger?.LogInfo("LoadAddressesFromDB ended!", GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                // Reader and connection are closed whether the load succeeded or threw. The reader
                // is null if the failure came before ExecuteReader.
                if (reader != null)
                    if (!reader.IsClosed)
                        reader.Close();
                if (conn != null)
                    if (!conn.State.Equals(ConnectionState.Closed))
                        conn.Close();
            }
        }

        /// <summary>
        /// Aggiornamento del valore dell'address
        /// </summary>
        /// <param name="Address"></param>
        /// <param name="Value"></param>
        private void SetAddressValue(string Address, string Value)
        {
            try
            {
                // Decimal commas become points, so "21,5" is stored as "21.5". A null Value makes
                // Replace throw, and the catch below logs it.
                Value = Value.Replace(',', '.');
                int addressIndex = -1;
                BIGGatewayAddress address = null;
                List<BIGGatewayAddress> relatedAddress = new List<BIGGatewayAddress>();
                lock (_lockListGatewayAddresses)
                {
                    // The index, the address object and the related addresses are captured under
                    // the lock. HandleAddressReceived then runs outside it with those snapshots,
                    // so it never holds the list lock.
                    addressIndex = _listGatewayAddresses.FindIndex(a => a.Address == Address);
                    relatedAddress = _listGatewayAddresses.FindAll(a => a.RelatedToAddress(Address));
                    if (addressIndex != -1)
                        address = _listGatewayAddresses[addressIndex];
                }
                // An address missing from the list is only logged. Derived updates for properties
                // with no configured address therefore drop out quietly apart from the warning.
                if (addressIndex > -1)
                {
                    // The value is passed both as text and as UTF-8 bytes, together with the
                    // address's HiLevelDataFormat.
                    HandleAddressReceived(Address, Value, Encoding.UTF8.GetBytes(Value), addressIndex, address.HiLevelDataFormat, 3, false, false, true, "", ref address, "", ref relatedAddress, false);
                    bigLogger?.LogWarning(instanceGUID + " Updated address " + Address + " = " + Value, GetType().Name, MethodBase.GetCurrentMethod().Name);
                }
                else
                    bigLogger?.LogWarning("InstanceGUID :" + instanceGUID + " , Address " + Address + " not found", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Aggiorna lo stato della connessione
        /// </summary>
        private void UpdateConnectionStatus(int MessageID = -1)
        {
            try
            {
                bool dbMessageID = false;
                // The default of -1 marks a change the gateway noticed on its own: a fresh ID is
                // generated and dbMessageID is set. A GETINFO request passes its own ID so that
                // the reply matches the request.
                if (MessageID == -1)
                {
                    MessageID = GetNewMessageID();
                    dbMessageID = true;
                }

                // The result depends on FinalGatewayDeviceConnected. Both outcomes are sent at
                // InfoLevel.Info and differ only in the info code and text.
                if (FinalGatewayDeviceConnected())
                {
                    bigLogger?.LogWarning("Device connection OK!", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    SendInfoMessage(MessageID, dbMessageID, InfoLevel.Info, (int)BIGInfoCodes.INFOCODE_DEVICE_CONNECTION_OK, "Device connection ok");
                }
                else
                {
                    bigLogger?.LogWarning("Device connection BROKEN!", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    SendInfoMessage(MessageID, dbMessageID, InfoLevel.Info, (int)BIGInfoCodes.INFOCODE_DEVICE_CONNECTION_BROKEN, "Device connection broken");
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Verifica se il valore sia valido rispetto al tipo 
        /// </summary>
        /// <param name="AddressHiLevelDataFormat"></param>
        /// <param name="Value"></param>
        private bool ValueAllowed(string AddressHiLevelDataFormat, string Value)
        {
            bool result = true;
            // The format name is upper-cased, so "Boolean" matches too. Only BOOLEAN is
            // restricted, to exactly "1" or "0", which means "true" or "1.0" are rejected. Every
            // other format accepts any value.
            switch (AddressHiLevelDataFormat.ToUpper())
            {
                case "BOOLEAN":
                    if (Value.Equals("1") || Value.Equals("0"))
                        result = true;
                    else
                        result = false;
                    break;
                case "STRING":
                    result = true;
                    break;
                default:
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Avvio del thread per il controllo periodico della connessione
        /// </summary>
        private void StartTaskCheckConnectionToSaltoWS()
        {
            try
            {
                // Any earlier loop is cancelled first and ends within about a second. Since Cancel
                // has just been requested on any existing source, the test below is always true
                // and a new source is created every time.
                _ctTaskCheckConnectionToSaltoWS?.Cancel();
                if (_ctTaskCheckConnectionToSaltoWS == null || _ctTaskCheckConnectionToSaltoWS.IsCancellationRequested)
                {
                    _ctTaskCheckConnectionToSaltoWS = new CancellationTokenSource();
                }
                // The task is not awaited. Its first check, including an HTTP request of up to 5
                // s, runs on the caller's thread until the first Task.Delay, and then control
                // returns here.
                TaskCheckConnectionToSaltoWS(_ctTaskCheckConnectionToSaltoWS.Token);
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// Task di controllo periodico della connessione
        /// </summary>
        private async Task TaskCheckConnectionToSaltoWS(CancellationToken ct)
        {
            string MethodName = "TaskCheckConnectionToSaltoWS";
            try
            {
                bigLogger?.LogInfo("Started Task", GetType().Name, MethodName);
                // Each pass checks reachability, sends status only on a change, then waits 10 s if
                // the check passed or 5 s if it failed. The wait is split into 1 s steps so that a
                // cancel stops the loop within about a second.
                while (!ct.IsCancellationRequested)
                {
                    bool WSConnectionOk = CheckConnectionToSaltoWS();
                    // Only transitions send a status message. Notifications also set
                    // _pollingSaltoWSSuccess to true, so the next failed poll after a notification
                    // counts as a change.
                    if (WSConnectionOk != _pollingSaltoWSSuccess)
                    {
                        _pollingSaltoWSSuccess = WSConnectionOk;
                        UpdateConnectionStatus();
                    }

                    int DelayInSeconds = 10;
                    if (!WSConnectionOk)
                    {
                        DelayInSeconds = 5;
                    }

                    for (int i = 0; i < DelayInSeconds && !ct.IsCancellationRequested; i++)
                    {
                        await Task.Delay(1000);
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodName);
            }
            bigLogger?.LogInfo("Task Completed", GetType().Name, MethodName);
        }
        /// <summary>
        /// Verifica che la connessione al WS di Salto sia corretta
        /// </summary>
        /// <returns></returns>
        private bool CheckConnectionToSaltoWS()
        {
            string MethodName = "CheckConnectionToSaltoWS";
            bool WSConnectionOk = false;
            try
            {
                // With no server configured the check reports success. FinalGatewayDeviceConnected
                // then depends only on TCP clients, and the loop uses the 10 s interval.
                if (_settings.Server != "")
                {
                    // A plain request with a 5000 ms timeout. A timeout, a DNS failure or a
                    // 4xx/5xx status makes GetResponse throw WebException, which lands in the
                    // catch and returns false.
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_settings.Server);
                    request.Timeout = 5000;
                    HttpWebResponse httpWebResponse = (HttpWebResponse)request.GetResponse();
                    // Only 200 counts as reachable. Another success status such as 204 is logged
                    // and reported as a failure.
                    if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                    {
                        WSConnectionOk = true;
                    }
                    else
                    {
                        bigLogger?.LogInfo(string.Format("Check connection to {0} returned {1}:{2}", _settings.Server, httpWebResponse.StatusCode, httpWebResponse.StatusDescription), GetType().Name, MethodName);
                    }
                    httpWebResponse.Dispose();
                }
                else
                {
                    //Se il server non è configurato setto a true in modo che non resti in attesa
                    WSConnectionOk = true;
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodName);
            }
            return WSConnectionOk;
        }

        private void TCPServer_ClientDisconnected(BIGTCPClient Sender)
        {
            try
            {
                bigLogger?.LogAlways(string.Format("{0} Client disconnection from {1}", instanceGUID, Sender), GetType().Name, MethodBase.GetCurrentMethod().Name);
                // Clients are keyed by "ip:port". Status is sent only when the key was actually
                // present, so a repeated disconnect for the same client sends nothing.
                if (_saltoTCPClientConnected.Contains(Sender.TCPClientIP + ":" + Sender.TCPClientPort))
                {
                    _saltoTCPClientConnected.Remove(Sender.TCPClientIP + ":" + Sender.TCPClientPort);
                    UpdateConnectionStatus();
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void TCPServer_ClientConnected(BIGTCPClient Sender)
        {
            try
            {
                bigLogger?.LogAlways(string.Format("{0} Client connection from {1}", instanceGUID, Sender), GetType().Name, MethodBase.GetCurrentMethod().Name);
                // Status is sent only on the first registration of an "ip:port" key. A client
                // already added by a received line does not trigger a second message.
                if (!_saltoTCPClientConnected.Contains(Sender.TCPClientIP + ":" + Sender.TCPClientPort))
                {
                    _saltoTCPClientConnected.Add(Sender.TCPClientIP + ":" + Sender.TCPClientPort);
                    UpdateConnectionStatus();
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void TCPServer_ClientException(BIGTCPClient Sender)
        {
            try
            {
                // A socket exception is handled like a disconnect: the client key is removed and
                // status is updated if it was registered.
                bigLogger.Log(Logger.LOG_ERROR, instanceGUID + " Client with IP " + Sender.TCPClientIP + " port " + Sender.TCPClientPort.ToString() + " exception on socket.");
                if (_saltoTCPClientConnected.Contains(Sender.TCPClientIP + ":" + Sender.TCPClientPort))
                {
                    _saltoTCPClientConnected.Remove(Sender.TCPClientIP + ":" + Sender.TCPClientPort);
                    UpdateConnectionStatus();
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        private void TCPServer_OnSaltoNotificationReceived(BIGTCPClient Sender, string Data)
        {
            try
            {
                bool ConnectionStatusChanged = false;
                // Receiving data proves the link works, so the polling flag is forced to true and
                // the sender is registered even if ClientConnected was never seen. At most one
                // status message is sent, even when both changed.
                if (!_pollingSaltoWSSuccess)
                {
                    _pollingSaltoWSSuccess = true;
                    ConnectionStatusChanged = true;
                }

                if (!_saltoTCPClientConnected.Contains(Sender.TCPClientIP + ":" + Sender.TCPClientPort))
                {
                    _saltoTCPClientConnected.Add(Sender.TCPClientIP + ":" + Sender.TCPClientPort);
                    ConnectionStatusChanged = true;
                }

                if (ConnectionStatusChanged)
                    UpdateConnectionStatus();

                // Each line is expected to be a JSON array of notifications. A malformed line
                // throws here, is logged, and all of its events are dropped.
                List<SaltoNotification> Events = JsonConvert.DeserializeObject<List<SaltoNotification>>(Data);

                OnEventsReceived(Events);
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        public override bool FinalGatewayStart(int DevicekindInt = 0, int DevicekindString = 0, int DevicekindBoolean = 0)
        {
            bool result = false;
            try
            {
                bigLogger?.LogInfo("Starting Gateway", GetType().Name, MethodBase.GetCurrentMethod().Name);

                // The settings object must exist before the listener, because the listener's port
                // comes from it. FinalGatewayLoadSettings later loads the stored values and, if
                // the connection settings changed, moves the listener to the loaded port.
                _settings = new SaltoSettings(bigLogger, bigQuery);

                _tcpServer = new BIGTCPServer(_settings.Port, ref bigLogger, false, 60);
                _tcpServer.UsedToReceiveDataFromSalto = true;
                // All four handlers are attached before the settings load, so status changes
                // raised from FinalGatewayLoadSettings already see the handlers in place.
                _tcpServer.ClientConnected += TCPServer_ClientConnected;
                _tcpServer.ClientException += TCPServer_ClientException;
                _tcpServer.ClientDisconnected += TCPServer_ClientDisconnected;
                _tcpServer.LineReceived += TCPServer_OnSaltoNotificationReceived;
                // Settings come first and then a full address load. The Refresh=false mode empties
                // the list before filling it.
                FinalGatewayLoadSettings();
                LoadAddressesFromDB(false);

                // The result is true only when every step above ran without throwing.
                // LoadAddressesFromDB catches its own errors, so a failed address load still
                // returns true.
                result = true;
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            return result;
        }

        protected override void FinalGatewayStop()
        {
            try
            {
                bigLogger?.LogInfo("Stopping Gateway", GetType().Name, MethodBase.GetCurrentMethod().Name);

                // Cancelling first stops the polling loop from sending status for a gateway that
                // is shutting down.
                _ctTaskCheckConnectionToSaltoWS?.Cancel();

                // Stopping also empties the client set before the handlers are detached.
                StopTCPServer();

                if (_tcpServer != null)
                {
                    // Detaching the handlers keeps late callbacks from the old listener away from
                    // this instance. Once _tcpServer is null, FinalGatewayDeviceConnected returns
                    // false.
                    _tcpServer.ClientConnected -= TCPServer_ClientConnected;
                    _tcpServer.ClientException -= TCPServer_ClientException;
                    _tcpServer.ClientDisconnected -= TCPServer_ClientDisconnected;
                    _tcpServer.LineReceived -= TCPServer_OnSaltoNotificationReceived;
                    _tcpServer = null;
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        protected override void FinalGatewayOnAddressReadRequest(string InstanceGUIDToRead, string AddressToRead, double MinDelayFromLastRead)
        {
            try
            {
                // Reads are not served and are only logged. The failure entry in the command
                // history is written only if this logging itself throws.
                bigLogger?.LogWarning("FinalGatewayOnAddressReadRequest not implemented", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            catch (Exception)
            {
                SaveReadRequestInCommanHistory(InstanceGUIDToRead, AddressToRead, false, (int)BIGError.BIGGatewayServerWriteError);
            }
        }

        protected override void FinalGatewayOnDevicePingRequest(string Address)
        {
            // Pings are not served and are only logged.
            bigLogger?.LogWarning("FinalGatewayOnDevicePingRequest not implemented", GetType().Name, MethodBase.GetCurrentMethod().Name);
        }

        protected override bool FinalGatewayDeviceConnected()
        {
            // If a server is configured and the last poll failed, the result is false even with
            // clients connected. If no server is configured, one registered "ip:port" is enough
            // for true.
            if (_settings.Server != "" && !_pollingSaltoWSSuccess)
                return false;

            return _tcpServer != null && _saltoTCPClientConnected != null && _saltoTCPClientConnected.Count > 0;
        }

        protected override void FinalGatewayWrite(BIGTCPClient RequestTCPClient, int MessageID, string Address, string Value, Priority Priority, WriteCase WriteCase)
        {
            try
            {
                bigLogger?.LogWarning("OPERATION_WRITE requested for " + Address + " = " + Value, GetType().Name, MethodBase.GetCurrentMethod().Name);
                // Only addresses of exactly two "/"-separated parts are handled. Any other shape
                // is dropped without a log entry.
                string[] addressParts = Address.Split('/');
                if (addressParts.Length == 2)
                {
                    // The lookup here is only used to fetch the data format and check the value
                    // before anything is written.
                    int addressIndex = _listGatewayAddresses.FindIndex(address => address.Address == Address);
                    if (addressIndex > -1)
                    {
                        if (ValueAllowed(_listGatewayAddresses[addressIndex].HiLevelDataFormat, Value))
                        {
                            // The written address gets its value first, and the mirroring below
                            // follows. The device is the first one linked to this address through
                            // ADDRESSES_DEVICES within this instance.
                            SetAddressValue(Address, Value);
                            if (bigQuery.GetDevicesByWhereClause("[DEVICES].ID IN (SELECT TOP 1 ID_DEVICE FROM ADDRESSES_DEVICES WHERE ID_ADDRESS=(SELECT ID FROM ADDRESSES WHERE [ADDRESS]='" + Address.Replace("'", "''") + "')) AND [DEVICES].[INSTANCEGUID]='" + InstanceGUID + "'", out List<BIGDeviceDB> Devices))
                            {
                                // A numeric second part is an event code and is replayed through
                                // SwitchOnEventReceived, with Value true for any text other than
                                // "0". For example, "5" or "1.0" count as true, while "0" clears
                                // through the swapped on/off values.
                                if (int.TryParse(addressParts[1], out int ValueInt))
                                {
                                    SwitchOnEventReceived(Devices[0].PhysicalAddress, ValueInt, "", Value != "0");
                                }
                                else
                                {
                                    // A non-numeric second part is compared with property names
                                    // from LockPropertyIdentification.ToString(). Properties not
                                    // listed below, such as KnownUser, get only the direct write
                                    // above.
                                    if (addressParts[1] == LockPropertyIdentification.TamperingAlarm.ToString())
                                    {
                                        string taAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.Tampering);
                                        SetAddressValue(taAddress, Value);
                                    }
                                    else if (addressParts[1] == LockPropertyIdentification.LockMode.ToString())
                                    {
                                        // LockMode is mirrored onto the open-until-next-passage
                                        // event. A nonzero value also clears the cancel event, as
                                        // the hub event does in SwitchOnEventReceived.
                                        string lmAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.OpenUntilNextPassageByHUB);
                                        SetAddressValue(lmAddress, Value);
                                        if (Value != "0")
                                        {
                                            lmAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.CancelOpenUntilNextPassageByHUB);
                                            SetAddressValue(lmAddress, "0");
                                        }
                                    }
                                    else if (addressParts[1] == LockPropertyIdentification.Online.ToString())
                                    {
                                        // Online only clears opposite events and never sets any to
                                        // 1. Nonzero clears the offline and end-of-office events,
                                        // and "0" clears the online and start-of-office events.
                                        if (Value != "0")
                                        {
                                            string onlAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DeviceOffline);
                                            SetAddressValue(onlAddress, "0");
                                            onlAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.EndOfOfficeMode);
                                            SetAddressValue(onlAddress, "0");
                                            onlAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.EndOfOfficeModeOnline);
                                            SetAddressValue(onlAddress, "0");
                                        }
                                        else
                                        {
                                            string onlAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DeviceOnline);
                                            SetAddressValue(onlAddress, "0");
                                            onlAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.StartOfOfficeMode);
                                            SetAddressValue(onlAddress, "0");
                                            onlAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.StartOfOfficeModeOnline);
                                            SetAddressValue(onlAddress, "0");
                                        }
                                    }
                                    else if (addressParts[1] == LockPropertyIdentification.UnlockActive.ToString())
                                    {
                                        // A nonzero UnlockActive clears the four closing events. A
                                        // "0" clears every opening event and then the same user
                                        // flags, hub open mode and LockMode that a real closing
                                        // event resets.
                                        if (Value != "0")
                                        {
                                            string uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorClosedKey);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorClosedKeyAndKeyboard);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorClosedKeyboard);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorClosedSwitch);
                                            SetAddressValue(uaAddress, "0");
                                        }
                                        else
                                        {
                                            string uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorOpenedInsideHandle);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorOpenedKey);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorOpenedKeyAndKeyboard);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorOpenedKeyboard);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorOpenedMechanicalKey);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorOpenedMultipleGuestKey);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorOpenedOnlineCommand);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorOpenedPPD);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorOpenedSpareCard);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorOpenedSwitch);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.DoorOpenedUniqueOpening);
                                            SetAddressValue(uaAddress, "0");

                                            uaAddress = DefaultAddressString(Devices[0].PhysicalAddress, LockPropertyIdentification.KnownUser);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = DefaultAddressString(Devices[0].PhysicalAddress, LockPropertyIdentification.UnknownUser);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = EventAddressString(Devices[0].PhysicalAddress, (int)DefaultEvents.OpenUntilNextPassageByHUB);
                                            SetAddressValue(uaAddress, "0");
                                            uaAddress = DefaultAddressString(Devices[0].PhysicalAddress, LockPropertyIdentification.LockMode);
                                            SetAddressValue(uaAddress, "0");
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A rejected value is logged with its format, and nothing is written,
                            // not even to the address itself.
                            bigLogger?.LogError("OPERATION_WRITE: '" + Value + "' not allowed for " + _listGatewayAddresses[addressIndex].HiLevelDataFormat + " - unable to write!", GetType().Name, MethodBase.GetCurrentMethod().Name);
                        }
                    }
                    else
                    {
                        // The address exists in the write request but is not in the loaded list,
                        // so nothing is written.
                        bigLogger?.LogError("OPERATION_WRITE: " + Address + " not found in _listGatewayAddresses - unable to write!", GetType().Name, MethodBase.GetCurrentMethod().Name);
                    }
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
                // The request's own MessageID is passed on, so UpdateConnectionStatus replies with
                // it instead of generating a new ID.
                UpdateConnectionStatus(MessageID);
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }

        protected override bool FinalGatewayLoadAddresses()
        {
            bigLogger?.LogInfo("Loading addresses", GetType().Name, MethodBase.GetCurrentMethod().Name);
            bool Result = true;

            // The refresh runs in incremental mode, reading only rows flagged UPDATED. The method
            // returns true in both branches and even if the load fails, since LoadAddressesFromDB
            // catches its own errors.
            if (readSettingsFromDB)
            {
                LoadAddressesFromDB(true);
            }
            else
            {
                bigLogger.LogWarning("LoadAddresses readSettingsFromDB = false", GetType().Name, MethodBase.GetCurrentMethod().Name);
            }

            return Result;
        }

        protected override void FinalGatewayLoadSettings()
        {
            try
            {
                bigLogger?.LogInfo("Loading settings", GetType().Name, MethodBase.GetCurrentMethod().Name);

                // _loaded is reset before loading and becomes true only when LoadFromDB succeeds.
                // The base settings are applied first.
                _loaded = false;
                base.FinalGatewayLoadSettings();

                if (_settings.LoadFromDB())
                {
                    _loaded = true;
                    // While active, a changed connection setting moves the listener port and
                    // empties the client set, since those clients belonged to the old port, and
                    // then sends status. A changed polling setting restarts the polling task with
                    // a new token.
                    if (_settings.Active)
                    {
                        if (_settings.ConnectionSettingsChanged)
                        {
                            if (_tcpServer != null)
                                _tcpServer.ChangeListenigPort(_settings.Port);
                            _saltoTCPClientConnected.Clear();
                            UpdateConnectionStatus();
                        }
                        if (_settings.PollingSettingsChanged)
                        {
                            StartTaskCheckConnectionToSaltoWS();
                        }
                    }
                    else
                    {
                        // When the gateway is inactive the listener stops and the client set is
                        // emptied. The polling task is not cancelled here.
                        bigLogger?.LogInfo("Gateway is disabled", GetType().Name, MethodBase.GetCurrentMethod().Name);
                        StopTCPServer();
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
    }
}

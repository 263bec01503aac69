/*
 * Builds in-memory lookup tables that tie access-control addresses to their devices, and drives
 * the per-gateway threads and command strings used by the access manager. LoadAccessAddresses
 * clears and refills hashAccessAddresses, hashRoomEnergyAddresses, listStandAloneHolder and
 * multipleAccessControl_EnvDeviceList from database queries. It also adds entries to listMACDevice
 * and alternativeAccessAddresses without clearing them first. ReloadAccessDevicesNotifications
 * only refreshes the device objects already stored in hashAccessAddresses, so it has an effect
 * only after LoadAccessAddresses has run. ExecPollingLoop restarts a startup thread for an
 * InstanceGUID or starts polling on one MACDevice, and ExecCommands turns a pipe-separated string
 * into delayed reads and writes through bigSrv3.
 */
using System;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Calrara.Managers.Classes;
using BIGDatabase;
using System.Collections.Generic;
using BIGServer3;
using BIG.AdSaveInterface.v3;
using System.Collections;
using System.Threading;
using BIG.Device;
using System.Linq;
using System.Drawing.Imaging;
using ZXing;
using ZXing.QrCode;
using ZXing.Rendering;
using BIG.AdSaveInterface;
using System.Net.NetworkInformation;
using BIG.Static.SystemFile;
using BIG.QL1003;
using BIG.Device.Calrara_GYEMS2;
using BIG.Database.Classes;
using BIG.Device.Melveto_20297;
using BIG.Device.Common_Driver;
using BIG.Datalayer.Common_Driver;
using BIG.AdSaveInterface.v3.Classes;
using Newtonsoft.Json;
using BIG.Basic.Classes;
using BIGStatic.Static.Enum;
using BIG.Device.Common_Driver.Classes;
using BIG.PMSInterface;

namespace BIG.Calrara.Managers
{
    public partial class CyriDor
    {
        /// <summary>
        /// Quando arriva una notifica di spegnimento infissi d aun tastierino devo spegnere anche le chiavi di quell'ambiente.
        /// Aggiorno la proprietà Notification degli hashAccessAddresses
        /// </summary>
        public void ReloadAccessDevicesNotifications()
        {
            // Each value in the table is cast to BIGDeviceDB, so the table must hold only device
            // objects. The device is re-read by ID, and only its Notification is copied onto the
            // cached object; the keys and all other fields stay as loaded.
            foreach (DictionaryEntry entry in hashAccessAddresses)
            {
                BIGDeviceDB DeviceToSearch = (BIGDeviceDB)entry.Value;
                BIGDeviceDB FoundDevice = null;
                // If no device with that ID is found, FoundDevice stays null and the cached
                // Notification is left unchanged.
                bigQuery.GetDeviceByID(DeviceToSearch.ID, ref FoundDevice);
                if (FoundDevice != null) DeviceToSearch.Notification = FoundDevice.Notification;
            }
        }

        /// <summary>
        /// Rebuilds the address tables in a fixed order: the main device query, stand-alone
        /// holders, gateway-based alternative addresses, then SMS, TGM and numeric-keypad open-door
        /// addresses.
        /// </summary>
        public void LoadAccessAddresses()
        {
            List<BIGDeviceDB>	deviceList = null;

            try
            {
                // Clearing first makes each call a full rebuild of these four collections, so
                // stale entries from a previous load do not survive.
                multipleAccessControl_EnvDeviceList.Clear();
                hashAccessAddresses.Clear();
                listStandAloneHolder.Clear();
                hashRoomEnergyAddresses.Clear();

                // Selects active devices that have an access code or guest data, or whose Melveto
                // device is a known DAHUA device. The stand-alone holder device is excluded here
                // because the second query handles it separately.
                if (bigQuery.GetDevicesByWhereClause("(ISNULL(ACCESS_CODE,'')<>'' OR ISNULL(GUEST_DATA,'')<>'' OR ID_MELVETO_DEVICE IN (SELECT ID FROM KNOWN_DEVICES WHERE MANUFACTURER = 'DAHUA')) AND ID_MELVETO_DEVICE<>" + idMelvetoHolderStandAloneDevice+ " AND DEVICES.ACTIVE = 1", ref deviceList))
                {
                    string idAddresses = "";
                    for (int i = 0; i < deviceList.Count; i++)
                    {
                        switch (deviceList[i].ManufacturerSystem)
                        {
                            // DAHUA and GYEMS2 devices only get a MACDevice wrapper and are not
                            // keyed in either hash table.
                            case ManufacturerSystem.DAHUA:
                            case ManufacturerSystem.GYEMS2:
                                listMACDevice.Add(new MACDevice(deviceList[i], ref bigLogger, ref bigSrv3, ref bigQuery, this));
                                break;

                            case ManufacturerSystem.ELSIST:
                                // The key joins the access code with the InstanceGUID. If two
                                // devices produce the same key, the first one kept and later ones
                                // are skipped without any log entry.
                                idAddresses = BIG.Static.BIG.AddressJoin(deviceList[i].AccessCode, deviceList[i].InstanceGUID);
                                if (!hashAccessAddresses.ContainsKey(idAddresses)) hashAccessAddresses.Add(idAddresses, deviceList[i]);
                                BIGAddressDB holderPID_CardInserted = null;
                                // ELSIST devices also register their HolderPID_CardInserted
                                // address, when present, as a room-energy key pointing to the same
                                // device. Unlike the Calravia branch, they also get a MACDevice
                                // wrapper.
                                if (bigQuery.GetAddressByPropertyAndDeviceID("HolderPID_CardInserted", deviceList[i].ID, ref holderPID_CardInserted))
                                {
                                    idAddresses = BIG.Static.BIG.AddressJoin(holderPID_CardInserted.Address, holderPID_CardInserted.InstanceGUID);
                                    if (!hashRoomEnergyAddresses.ContainsKey(idAddresses)) hashRoomEnergyAddresses.Add(idAddresses, deviceList[i]);
                                }
                                listMACDevice.Add(new MACDevice(deviceList[i], ref bigLogger, ref bigSrv3, ref bigQuery, this));
                                break;

                            case ManufacturerSystem.CALRAVIA_SB:
                            case ManufacturerSystem.CALRAVIA_N:
                            case ManufacturerSystem.CALRAVIA_M:
                            case ManufacturerSystem.CALRAVIA_LEGRAND:
                            case ManufacturerSystem.CALRAVIA_LEGRAND_MYHOME:
                                idAddresses = BIG.Static.BIG.AddressJoin(deviceList[i].AccessCode, deviceList[i].InstanceGUID);
                                if (!hashAccessAddresses.ContainsKey(idAddresses)) hashAccessAddresses.Add(idAddresses, deviceList[i]);
                                BIGAddressDB holderPID_Energy = null;
                                // The Calravia variants use the HolderPID_Energy property for the
                                // room-energy key and get no MACDevice wrapper.
                                if (bigQuery.GetAddressByPropertyAndDeviceID("HolderPID_Energy", deviceList[i].ID, ref holderPID_Energy))
                                {
                                    idAddresses = BIG.Static.BIG.AddressJoin(holderPID_Energy.Address, holderPID_Energy.InstanceGUID);
                                    if (!hashRoomEnergyAddresses.ContainsKey(idAddresses)) hashRoomEnergyAddresses.Add(idAddresses, deviceList[i]);
                                }
                                break;

                            case ManufacturerSystem.LIBRA:
                            case ManufacturerSystem.MYKEY:
                            case ManufacturerSystem.SCA_ENERGIA_NUOVA:
                            case ManufacturerSystem.SVILUPPO3_NUOVA:
                            case ManufacturerSystem.TENDA_MELODIA:
                            case ManufacturerSystem.TOR_MODULE:
                            case ManufacturerSystem.INIRIA:
                                // These manufacturers are keyed only by their access code and have
                                // no room-energy address.
                                idAddresses = BIG.Static.BIG.AddressJoin(deviceList[i].AccessCode, deviceList[i].InstanceGUID);
                                if (!hashAccessAddresses.ContainsKey(idAddresses)) hashAccessAddresses.Add(idAddresses, deviceList[i]);
                                break;

                            case ManufacturerSystem.ONYX:
                            case ManufacturerSystem.UDP:
                                // ONYX and UDP devices are keyed by a built address instead of
                                // their access code. For example, device ID 42 gives "DAHUA/42/6",
                                // which is then joined with its InstanceGUID.
                                idAddresses = BIG.Static.BIG.AddressJoin("DAHUA/" + deviceList[i].ID + "/6", deviceList[i].InstanceGUID);
                                if (!hashAccessAddresses.ContainsKey(idAddresses)) hashAccessAddresses.Add(idAddresses, deviceList[i]);
                                break;

                            default:
                                // Any other manufacturer is logged at level 99 and left out of
                                // every table.
                                bigLogger.Log(99, "CyriDor - LoadAccessAddresses, device ID " + deviceList[i].ID + " not loaded (manufacturer = " + deviceList[i].ManufacturerSystem.ToString() + ")");
                                break;
                        }
                    }
                }

                List<BIGDeviceDB> deviceMelvetoStandAlone = null;
                // Stand-alone holder devices treat AccessCode and GuestData as the addresses of
                // two relays. This query has no ACTIVE filter.
                if (bigQuery.GetDevicesByWhereClause(" (ISNULL(ACCESS_CODE,'')<>'' OR ISNULL(GUEST_DATA,'')<>'') AND ID_MELVETO_DEVICE=" + idMelvetoHolderStandAloneDevice, ref deviceMelvetoStandAlone))
                {
                    for (int j = 0; j < deviceMelvetoStandAlone.Count; j++)
                    {
                        StandAloneHolderRegistrationHistory standAloneDevice = new StandAloneHolderRegistrationHistory(ref bigLogger, ref bigQuery, ref bigSrv3);
                        standAloneDevice.InstanceGUID = deviceMelvetoStandAlone[j].InstanceGUID;
                        standAloneDevice.Rele1Address = deviceMelvetoStandAlone[j].AccessCode;
                        standAloneDevice.Rele2Address = deviceMelvetoStandAlone[j].GuestData;
                        // Relay values start empty, so each holder begins with no known relay
                        // state.
                        standAloneDevice.Rele1Value = "";
                        standAloneDevice.Rele2Value = "";
                        standAloneDevice.InstanceGUID = deviceMelvetoStandAlone[j].InstanceGUID;
                        standAloneDevice.DeviceID = deviceMelvetoStandAlone[j].ID;
                        standAloneDevice.DeviceName = deviceMelvetoStandAlone[j].GetCustomDescription(1);
                        List<BIGEnvironmentDB> environments = null;
                        // Only the first environment returned for the device is used for its ID,
                        // name and room number.
                        if (bigQuery.GetEnvironmentsByIDDevice(deviceMelvetoStandAlone[j].ID, ref environments))
                        {
                            standAloneDevice.EnvironmentID = environments[0].ID;
                            standAloneDevice.EnvironmentName = environments[0].CustomDescription;
                            standAloneDevice.EnvironmentNRoom = environments[0].NRoom;
                            environments.Clear();
                        }
                        environments = null;
                        listStandAloneHolder.Add(standAloneDevice);
                    }
                }

                // deviceList is reused through ref for the GPServer gateway devices, so it no
                // longer holds the access devices from the first query.
                if (bigQuery.GetDevicesByWhereClause(" GATEWAYS.KIND = " + ((int) Kind.Gateway_GPServer), ref deviceList))
                {
                    for (int i = 0; i < deviceList.Count; i++)
                    {
                        List<BIGAddressDB> addresses = null;
                        if (bigQuery.GetAddressesByIDDevice(deviceList[i].ID, ref addresses))
                        {
                            for (int j = 0; j < addresses.Count; j++)
                            {
                                // The test "/" + 1 is string concatenation giving "/1". Contains
                                // therefore matches any address with that text anywhere, such as
                                // ".../1" or ".../15". Keys here use InstanceGUID + "_" + Address,
                                // not AddressJoin.
                                if (addresses[j].Address.Contains("/" + 1))
                                    alternativeAccessAddresses.Add(addresses[j].InstanceGUID + "_" + addresses[j].Address, new AlternativeAccessAddressDevices(BIG.Static.Enum.CardKind.Luxor_PIC, deviceList[i]));
                            }
                        }
                    }
                }

                // Aliklan gateway devices are registered exactly like GPServer ones, also as
                // Luxor_PIC cards.
                if (bigQuery.GetDevicesByWhereClause(" GATEWAYS.KIND = " + ((int)Kind.Gateway_Aliklan), ref deviceList))
                {
                    for (int i = 0; i < deviceList.Count; i++)
                    {
                        List<BIGAddressDB> addresses = null;
                        if (bigQuery.GetAddressesByIDDevice(deviceList[i].ID, ref addresses))
                        {
                            for (int j = 0; j < addresses.Count; j++)
                            {
                                if (addresses[j].Address.Contains("/" + 1))
                                    alternativeAccessAddresses.Add(addresses[j].InstanceGUID + "_" + addresses[j].Address, new AlternativeAccessAddressDevices(BIG.Static.Enum.CardKind.Luxor_PIC, deviceList[i]));
                            }
                        }
                    }
                }

                List<BIGAddressDB> addressesSms = null;
                // Addresses on SMS gateways for the two GSM open-door commands are tagged SmsCFN
                // with no device attached.
                if (bigQuery.GetAddressByWhereClause(" and (ADDRESSES.ADDRESS = 'GSM/" + (int) GsmModemAdd.OpenDoorCFN + "' OR ADDRESSES.ADDRESS = 'GSM/" + (int) GsmModemAdd.OpenDoorCFNFrontDoor + "') AND GATEWAYS.Kind = " + (int) Kind.Gateway_SMS, "", ref addressesSms))
                    {
                        for (int i = 0; i < addressesSms.Count; i++)
                            alternativeAccessAddresses.Add(addressesSms[i].InstanceGUID + "_" + addressesSms[i].Address, new AlternativeAccessAddressDevices(BIG.Static.Enum.CardKind.SmsCFN, null));
                }

                List<BIGAddressDB> addressesX = null;
                // The GBridge TGM address for the door-opening reply is also tagged SmsCFN with no
                // device.
                if (bigQuery.GetAddressByWhereClause(" and  ADDRESSES.ADDRESS = 'TGM/"+(int) TuringStringAddress.RispostaAperturaPortone+"' AND GATEWAYS.Kind = "+ (int) FrameworkConfiguration.Kind.Gateway_GBridge, "", ref addressesX))
                    {
                    for (int i = 0; i < addressesX.Count; i++)
                        alternativeAccessAddresses.Add(addressesX[i].InstanceGUID + "_" + addressesX[i].Address, new AlternativeAccessAddressDevices(BIG.Static.Enum.CardKind.SmsCFN, null));
                }

                List<BIGAddressDB> addressesNumerix = null;
                // Any address matching Environment/<anything>/RequestOpenDoor is tagged
                // NUMERIX_PIC, whatever its gateway kind.
                if (bigQuery.GetAddressByWhereClause(" and  ADDRESSES.ADDRESS like 'Environment/%/RequestOpenDoor' ", "", ref addressesNumerix))
                {
                    for (int i = 0; i < addressesNumerix.Count; i++)
                        alternativeAccessAddresses.Add(addressesNumerix[i].InstanceGUID + "_" + addressesNumerix[i].Address, new AlternativeAccessAddressDevices(BIG.Static.Enum.CardKind.NUMERIX_PIC, null));
                }
                // This success line is logged only if every step above finished without throwing.
                bigLogger.Log(99, "CyriDor - LoadAccessAddresses executed succesfully.");
            }
            catch (Exception ex)
            {
                // An exception skips all remaining steps. Because the tables were cleared at the
                // start, they may be left only partly filled, and only the message is logged.
                bigLogger.Log(99, this.GetType().Name, "LoadAccessAddresses", ex.Message);
            }
        }

        /// <summary>
        /// Executes the polling loop for a specific InstanceGUID or ID device.
        /// If argument is valid InstanceGUID, a thread is fired relative to the InstanceGUI, and stops all the polling running on this InstanceGUID.
        /// If argument is valid device ID, we activate the polling for this device.
        /// </summary>
        public void ExecPollingLoop(string InstanceGUID_DeviceID)
        {
            // The argument is either an InstanceGUID or a device ID in text form. A string that is
            // neither a valid GUID nor an integer does nothing.
            if (BIG.Static.BIG.IsValidGuid(InstanceGUID_DeviceID))
            {
                // Any startup thread already tracked for this InstanceGUID is aborted, if still
                // running, and removed from the list.
                int idxEmpty = threadEmptyOnStartup.FindIndex(thread => thread.InstanceGUID == InstanceGUID_DeviceID);
                if (idxEmpty > -1)
                {
                    if (threadEmptyOnStartup[idxEmpty].Thread.IsAlive) threadEmptyOnStartup[idxEmpty].Thread.Abort();
                    threadEmptyOnStartup.RemoveAt(idxEmpty);
                }

                // idxEmpty still holds the index found before removal, so the polling thread for
                // this InstanceGUID is stopped only when a startup thread had existed.
                if (idxEmpty > -1)
                {
                    int idx = threadPolling.FindIndex(thread => thread.InstanceGUID == InstanceGUID_DeviceID);
                    if (idx > -1)
                    {
                        if (threadPolling[idx].Thread.IsAlive) threadPolling[idx].Thread.Abort();
                        threadPolling.RemoveAt(idx);
                    }
                }

                // A new EmptyMACDeviceOnStartup thread is always started for a valid GUID. It is
                // tracked in threadEmptyOnStartup so the next call for the same GUID can abort it.
                InstanceGUIDThread newEmpty = new InstanceGUIDThread(InstanceGUID_DeviceID);
                newEmpty.Thread = new Thread(() => EmptyMACDeviceOnStartup(InstanceGUID_DeviceID));
                newEmpty.Thread.Start();
                threadEmptyOnStartup.Add(newEmpty);
            }
            else
            {
                int idDevice;
                if (int.TryParse(InstanceGUID_DeviceID, out idDevice))
                {
                    // Only the first MACDevice with a matching IDDevice is started; if none
                    // matches, nothing happens.
                    int idx = listMACDevice.FindIndex(mac => mac.IDDevice == idDevice);
                    if (idx > -1) listMACDevice[idx].StartPolling(true);
                }
            }
        }

        /// <summary>
        /// Commands are separated by '|'. Each one holds three space-separated fields: a joined
        /// address, "#READ" or a value to write, and a delay in seconds. Missing fields or a
        /// non-numeric delay make this method throw.
        /// </summary>
        private void ExecCommands(string Commands, ref int CommandsDelay)
        {
            string[] cArray = Commands.Split('|');
            foreach (string command in cArray)
            {
                string[] cParam = command.Split(' ');

                string quartet;
                string InstanceGUID;
                // The first field is split into InstanceGUID and quartet, which bigSrv3 expects as
                // separate arguments.
                BIG.Static.BIG.AddressSplit(cParam[0], out InstanceGUID, out quartet);

                long toReturn;

                // Delays add up, and a 0 delay counts as 1. For example, starting at 0 with delays
                // 0 then 3 schedules the two commands at 1 and 4. The total is returned through
                // ref so the caller can chain further commands.
                int addSeconds = Convert.ToInt32(cParam[2]);
                if (addSeconds == 0) addSeconds = 1;
                CommandsDelay += addSeconds;

                // "#READ" is matched case-insensitively after trimming, and any other text is
                // written as a literal value.
                if (cParam[1].Trim().ToUpper() == "#READ")
                {
                    // Reads come from the device at low priority. A failure is only logged, and
                    // the remaining commands still run.
                    if (!bigSrv3.Read(quartet, InstanceGUID, CommandsDelay, BIGServer3.ReadFrom.rfDevice, out toReturn, Priority.prLow))
                        bigLogger.Log(99, "CyriDor - MultipleAccessDevice - Error reading " + quartet + "_" + InstanceGUID + "!");
                }
                else
                {
                    // Writes also use low priority and the wcWrite case. A failed write is logged
                    // and does not stop the loop.
                    if (!bigSrv3.Write(quartet, InstanceGUID, cParam[1], CommandsDelay, out toReturn, "", "", "", false, Priority.prLow, WriteCase.wcWrite))
                        bigLogger.Log(99, "CyriDor - MultipleAccessDevice - Error writing " + cParam[1] + " on " + quartet + "_" + InstanceGUID + "!");
                }
            }
        }
    }
}

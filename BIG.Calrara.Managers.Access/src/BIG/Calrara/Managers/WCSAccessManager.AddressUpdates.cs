/*
 * Handles a value change reported for a gateway address and routes it to one of three handlers,
 * chosen by a key made of the instance GUID, an underscore and the address: card reads on access
 * devices, door-closed signals on room-energy addresses, or a chain of stand-alone checks. Access
 * reads are decoded, adjusted by manufacturer, device family and access strategy, written to
 * access history through the shared RegisterAccessHistory helper, and then passed to
 * ExecActionAfterAccessOnDevice. Alternative credentials such as phone numbers, plates and user
 * IDs open the environments found for them or get a refusal sent back by SMS or Telegram, and
 * barrier transits are parsed from fixed-position strings. A timer empties the one-shot ignore
 * list, and a single catch logs and swallows every error.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Timers;
using Newtonsoft.Json;
using BIG.Database.Classes;
using BIG.Calrara.Managers.AcccessManager.Models;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Calrara.Managers.Classes;
using System.Globalization;

namespace BIG.Calrara.Managers
{
    public partial class WCSAccessManager
    {
        // Methods

        /// <summary>
        /// On Event Address Updated
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        /// <param name="Value"></param>
        /// <param name="AccessTimeStamp"></param>
        public void OnEventAddressUpdated(string InstanceGUID, string Address, string Value, DateTime AccessTimeStamp)
        {
            // Receives the notification instance GUID through the out parameter at the
            // alternative-access device step, so despite its name it carries an address key there,
            // not an error text.
            string errorDescription = null;
            // Shared by the access, alternative-access and barrier sections as the customer output
            // of RegisterAccessHistory; each section overwrites it before use.
            BIGCustomerStaffDB currentCustomer = null;
            string addressNotifyCom;
            // Kept apart from currentCustomer so the room-energy replay has its own customer
            // output.
            BIGCustomerStaffDB customerRoomStatus = null;
            // Filled only by the scenario lookup for incoming GSM messages.
            Exception exc = null;

            // Any exception below, including a failed number or date conversion on a malformed
            // Value, ends up in the catch at the bottom, which only logs it, so the rest of that
            // update is skipped.
            try
            {
                #region *** ACCESS HISTORY ***

                // The three top-level sections form one if / else-if / else chain, so an address
                // registered as an access address never reaches the room-energy or stand-alone
                // handling.
                if (hashAccessAddresses != null && hashAccessAddresses.ContainsKey(InstanceGUID + "_" + Address))
                {
                    // Stays true unless a maintenance or history call returns false; it then
                    // decides whether the server confirmation address is written back at the end
                    // of this section.
                    bool okToRead = true;
                    // The cast assumes the map stores a device object for every access key.
                    BIGDeviceDB currentDevice = (BIGDeviceDB)hashAccessAddresses[InstanceGUID + "_" + Address];

                    int result_event = 0;
                    int i = 0;
                    // Filled by DecodeData, or parsed directly from Value for the manufacturer
                    // handled separately below.
                    ulong cardNumber = 0;
                    string hexNewACCREG14 = "";
                    string recordType = "";

                    // Decodes the first 14 bytes of the hex Value once, before any ignore or sync
                    // checks, only so the result code can be tested on the next line.
                    BIG.Static.AccessControl.DecodeData(
                        Static.BIG.GetByteArrayFromHexString(Value, 14),
                        out cardNumber, out result_event, out hexNewACCREG14, out recordType, (BIG.Static.Enum.GatewayKind)currentDevice.GatewayKind);

                    // Returning here skips everything that follows, including the server
                    // confirmation write for this update.
                    if (result_event == 41 /*per ACCREG14 differenti*/)
                        return;

                    // While the key is in the suite-sync ignore set, the read is only logged, but
                    // the confirmation write below still runs because okToRead stays true.
                    if (!ignoreAccessAddresses_SuiteSynch.Contains(InstanceGUID + "_" + Address))
                    {
                        // Keys in ignoreAccessAddresses are one-shot: the else branch removes the
                        // key, so only the next update for that address is ignored.
                        if (!ignoreAccessAddresses.Contains(InstanceGUID + "_" + Address))
                        {
                            // The two tests cover every family, so i is always 1 or 2 here; it is
                            // then passed on as the skipped-bits argument of the history and
                            // action calls.
                            if (currentDevice.DeviceFamily != DeviceFamily.daHalfBuildingBlock)
                            {
                                // Any family other than half building block gets 1.
                                i = 1;
                            }
                            else if (currentDevice.DeviceFamily == DeviceFamily.daHalfBuildingBlock)
                            {
                                // Half building block devices get 2.
                                i = 2;
                            }

                            // Multiple-access devices go through MultipleAccessDeviceMaintenance
                            // instead of the direct history write in the branch below.
                            if (currentDevice.MultipleAccessDevice)
                            {
                                bigLogger.Log(99, "CyriDor - currentDevice IS MultipleAccessDevice!");

                                // Created lazily so later code that uses this shared list does not
                                // see null.
                                if (multipleAccessControl_EnvDeviceList == null)
                                    multipleAccessControl_EnvDeviceList = new List<BIGEnvironmentDeviceDB>();

                                // converti ACCREG14 per Kimatec Eco
                                if (currentDevice.ManufacturerSystem == ManufacturerSystem.Kimatec)
                                {
                                    // For this manufacturer Value is a plain decimal card number,
                                    // so a non-numeric Value throws and ends in the outer catch;
                                    // the result code is then fixed at 40.
                                    cardNumber = Convert.ToUInt64(Value);
                                    // Overwrites whatever the first DecodeData produced for this
                                    // manufacturer.
                                    result_event = 40;
                                }
                                else
                                {
                                    // Its outputs overwrite those of the first decode; the boolean
                                    // result is not checked on this path.
                                    BIG.Static.AccessControl.DecodeData(
                                        Static.BIG.GetByteArrayFromHexString(Value, 14),
                                        out cardNumber, out result_event, out hexNewACCREG14, out recordType, (BIG.Static.Enum.GatewayKind)currentDevice.GatewayKind);
                                }

                                // A card number of 0 means nothing usable was decoded, so
                                // maintenance is skipped and okToRead keeps its true value.
                                if (cardNumber > 0)
                                {
                                    // accetta solo dispositvi di accesso di tipo MS e KIMATEC e escludi esiti diversi da accesso accettato (40 o 60)
                                    if (currentDevice.ManufacturerSystem != ManufacturerSystem.MS && result_event == 40)
                                    {
                                        // Unlike the single-device branch, this mapping applies to
                                        // every device family as long as the manufacturer is not
                                        // MS.
                                        result_event = 60;
                                    }

                                    // The maintenance result becomes okToRead, so a false return
                                    // stops the confirmation write for this read.
                                    okToRead = MultipleAccessDeviceMaintenance(currentDevice, cardNumber, i, result_event, AccessTimeStamp);
                                }
                                else
                                {
                                    // Only logged; no history is written for a zero card number.
                                    bigLogger.Log(99, "CyriDor - MultipleAccessDevice maintenance: card number = 0");
                                }
                            }
                            else if (i > 0)
                            {
                                // The || short-circuits: for the separately handled manufacturer,
                                // DecodeData is not called and the branch is always entered; for
                                // the others, DecodeData's return value decides, and false leads
                                // to the log in the else branch.
                                if (currentDevice.ManufacturerSystem == ManufacturerSystem.Kimatec || BIG.Static.AccessControl.DecodeData(Static.BIG.GetByteArrayFromHexString(Value, 14), out cardNumber, out result_event, out hexNewACCREG14, out recordType, (BIG.Static.Enum.GatewayKind)currentDevice.GatewayKind))
                                {
                                    // converti ACCREG14 per Kimatec Eco
                                    if (currentDevice.ManufacturerSystem == ManufacturerSystem.Kimatec)
                                    {
                                        // Same decimal conversion as in the multiple-access
                                        // branch; it overrides any decode output.
                                        cardNumber = Convert.ToUInt64(Value);
                                        result_event = 40;
                                    }

                                    // Zero card numbers are ignored without a log on this path.
                                    if (cardNumber > 0)
                                    {
                                        // accetta solo dispositvi di accesso di tipo MS e KIMATEC e escludi esiti diversi da accesso accettato (40 o 60)
                                        if (currentDevice.DeviceFamily == DeviceFamily.daHalfBuildingBlock && currentDevice.ManufacturerSystem != ManufacturerSystem.MS && result_event == 40)
                                        {
                                            // Here the mapping also requires the half building
                                            // block family, so for example a non-MS device of
                                            // another family keeps 40.
                                            result_event = 60;
                                        }

                                        // regole di gestione differenti se device è di tipo OfflineWall
                                        if (currentDevice.AccessStrategy == AccessStrategy.asCentralizedAfterRefresh && i == 1)
                                        {
                                            // For centralized-after-refresh devices with i equal
                                            // to 1, which means families other than half building
                                            // block, the result code is replaced by the one
                                            // computed from the database for this card, whatever
                                            // the device reported.
                                            bigQuery.GetAccessResultOnDeviceCentralized(currentDevice, -1, cardNumber, "", out result_event);
                                        }

                                        #region write access log

                                        // Write/Execute access history and card command execution
                                        string addrHistoryInstanceGUID = "";
                                        // Both notification fields are filled from the device by
                                        // the next call and handed on to the history record.
                                        string addrHistoryAddress = "";

                                        BIG.Calrara.BIGPMSInterface.Static.AccessControl.GetNotificationInstanceGUIDAddress(
                                            currentDevice, out addrHistoryInstanceGUID, out addrHistoryAddress);

                                        // Set by RegisterAccessHistory when the card number
                                        // matches a stored card; it stays null for an unregistered
                                        // card.
                                        BIGCardDB currentCard = null;

                                        // The history call's return value replaces okToRead, and
                                        // it also supplies the card and customer used by the
                                        // actions that follow.
                                        okToRead = BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                            ref bigSrv3, ref bigQuery, ref bigLogger,
                                            currentDevice.ID, currentDevice.GetCustomDescription((int)BIG.Calrara.CustomDescriptionType.WelbeRia3),
                                            currentDevice.ManufacturerSystem, currentDevice.DeviceFamily, cardNumber, result_event, i,
                                            AccessTimeStamp, addrHistoryInstanceGUID, addrHistoryAddress, out currentCard, out currentCustomer,
                                            cryptCustomerStaffData, currentDevice.EntranceExit);

                                        // The action runs for every registered non-MS card; for an
                                        // MS card it runs only when the card type is ctAll or the
                                        // card type's integer, as a string, passes the Contains
                                        // test on execActionOnAccessByType.
                                        if (currentCard != null)
                                        {
                                            // execute action on access
                                            if (currentCard.ManufacturerSystem != ManufacturerSystem.MS || (
                                                currentCard.ManufacturerSystem == ManufacturerSystem.MS
                                                && (currentCard.CardType == CardType.ctAll ||
                                                    execActionOnAccessByType.Contains(Convert.ToString((int)currentCard.CardType)))))
                                            {
                                                // Hands on the stored card's ID and number, not the
                                                // decoded value.
                                                ExecActionAfterAccessOnDevice(currentDevice, result_event, i,
                                                    currentCard.ID, currentCard.CardNumber, currentCard.CardType, currentCustomer, AccessTimeStamp);
                                            }
                                        }
                                        else
                                        {
                                            // execute action on access even in case of unregistered card
                                            ExecActionAfterAccessOnDevice(currentDevice, result_event, i,
                                                0, cardNumber, CardType.ctUnknown, currentCustomer, AccessTimeStamp);
                                        }
                                        
                                        // The suite-room steps run only when all of these hold: an
                                        // MS half building block device, a positive result code
                                        // and a registered card of type ctAll.
                                        if (currentDevice.ManufacturerSystem == ManufacturerSystem.MS && currentDevice.DeviceFamily == DeviceFamily.daHalfBuildingBlock &&
                                            result_event > 0 && currentCard != null && currentCard.CardType == CardType.ctAll)
                                        {                                            
                                                // update preconditioningInProgress variable
                                                bigQuery.ExecuteNonQueryRequest(
                                                    @"UPDATE ENVIRONMENT SET PRECONDITIONING_IN_PROGRESS=0 WHERE ID IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_DEVICES WHERE ID_DEVICE=" + currentDevice.ID.ToString() + ");", 30);

                                                // exec Suite Room Insert
                                                string suiteStayRoomToSet;
                                                // Parsed from the scalar query result; values of
                                                // zero or below, or text that cannot be parsed, skip
                                                // the simulation.
                                                int nSuiteStayRoomToSet;
                                                // Among checked-in customers of the device's
                                                // environment, the DESC ordering puts the largest
                                                // reservation ID first, with NULL read as 0; for
                                                // example, rows with 0 and 17 make the first row 17.
                                                suiteStayRoomToSet = bigQuery.GetScalarRequestValue(
                                                        "SELECT ISNULL(ID_SUITE_RESERVATION,0) FROM ENVIRONMENT_DEVICES " +
                                                        "INNER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT=ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                                                        "AND ID_DEVICE=" + currentDevice.ID.ToString() + " WHERE STATE='Check-In' ORDER BY ISNULL(ID_SUITE_RESERVATION,0) DESC");
                                                // A result that cannot be parsed, such as when no
                                                // checked-in row exists, skips the simulation
                                                // without a log.
                                                if (Int32.TryParse(suiteStayRoomToSet, out nSuiteStayRoomToSet))
                                                {
                                                    if (nSuiteStayRoomToSet > 0)
                                                    {
                                                        // Blocks the calling thread for one second before
                                                        // the simulated card insert is written.
                                                        Thread.Sleep(1000);
                                                        // The numeric result code is cast straight to the
                                                        // result enum, so its value must be one the enum
                                                        // defines.
                                                        WriteCardInsertedSimulationToSuiteRoomAddress(currentDevice, nSuiteStayRoomToSet, (MelvetoWCS_AccessControlResult)result_event);
                                                    }
                                                }

                                        }
                                        // unreference card object
                                        currentCard = null;

                                        #endregion

                                    }
                                }
                                else
                                {
                                    // hexNewACCREG14 holds whatever DecodeData wrote before it
                                    // returned false.
                                    bigLogger.Log(99, "CyriDor - Static.AccessControl.DecodeData exception: " + hexNewACCREG14);
                                }
                            }
                        }
                        else
                        {
                            // Taking the key out lets the next update from this address be
                            // processed normally.
                            ignoreAccessAddresses.Remove(InstanceGUID + "_" + Address);

                            // Even an ignored read clears PRECONDITIONING_IN_PROGRESS on every
                            // environment linked to this device.
                            bigQuery.ExecuteNonQueryRequest(
                                    @"UPDATE ENVIRONMENT SET PRECONDITIONING_IN_PROGRESS=0 WHERE ID IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_DEVICES WHERE ID_DEVICE=" + currentDevice.ID.ToString() + ");", 30);
                        }
                    }
                    else
                    {
                        // No state changes here; the read is dropped while suite sync runs.
                        bigLogger.Log(99, "CyriDor - OnEventAddressUpdate SKYPPED becuase SUITE SYNCH in progress...");
                    }

                    // STANDARD ACCESS
                    if (okToRead == true)
                    {
                        // Only MS devices get the confirmation write-back.
                        if (currentDevice.ManufacturerSystem == ManufacturerSystem.MS)
                        {
                            // Reset 'Server Confirmation' address of WCS_Access_Control
                            if (currentDevice.ServerConfirmation.Trim().Length > 0)
                            {
                                // The write handle is received but not used further.
                                long handle;
                                // Echoes the received Value to the device's ServerConfirmation
                                // address at low priority; ServerConfirmation must not be null
                                // because Trim is called on it.
                                bigSrv3.Write(currentDevice.InstanceGUID, currentDevice.ServerConfirmation, Value, 0, out handle, "", "", "", false, BIGServer3.Priority.prLow);
                            }
                            else
                            {
                                // Without a configured address, the read is already recorded but
                                // nothing is echoed, so only this warning shows it.
                                bigLogger.Log(99, "CyriDor - OnEventDeviceUpdated WARNING: Server confirmation address not set for device '" + 
                                    currentDevice.Description + "', physical address '" + currentDevice.PhysicalAddress + "'.");
                            }
                        }
                    }
                }

                #endregion

                #region *** ROOM ENERGY ***

                else if (hashRoomEnergyAddresses != null && hashRoomEnergyAddresses.ContainsKey(InstanceGUID + "_" + Address))
                {
                    // Se viene rilevata l'avvenuta chiusura porta
                    int roomEnergyValue;
                    // Only a value that parses to 0 is handled; other values and non-numeric text
                    // are ignored.
                    if (Int32.TryParse(Value, out roomEnergyValue) && roomEnergyValue == 0)
                    {
                        // Recuperare....
                        BIGDeviceDB currentDevice = (BIGDeviceDB)hashRoomEnergyAddresses[InstanceGUID + "_" + Address];

                        // Solo per device di tipo HalfBuildingBlock / OW (ce ne potrebbe essere solo uno associato al'ambiente)...
                        if (currentDevice.DeviceFamily == DeviceFamily.daHalfBuildingBlock)
                        {
                            // recuperare cardnumber ultimo accesso "ok" del device corrente se presente
                            ulong cardNumber;
                            // Reads the card of the newest history row for this device with EVENT
                            // 2 and RESULT_EVENT 60; if there is no row or the text does not parse
                            // as ulong, nothing is replayed.
                            if (ulong.TryParse(bigQuery.GetScalarRequestValue(string.Concat("SELECT TOP 1 [CARD_NUMBER] FROM [ACCESS_HISTORY] WHERE [ID_DEVICE]=", currentDevice.ID, " AND [EVENT]=2 AND [RESULT_EVENT]=60 ORDER BY [TIMESTAMP] DESC;")), out cardNumber))
                            {
                                // The stored access is registered again with result 40 and skipped
                                // bits 2, matching the half building block value of i above.
                                int result_event = 40;
                                int skippedBits = 2;
                                // Filled by the history call below; its boolean result is not used
                                // in this section.
                                BIGCardDB currentCard = null;

                                // Filled by the next call from the device's notification settings.
                                string addrHistoryInstanceGUID = "";
                                string addrHistoryAddress = "";

                                BIG.Calrara.BIGPMSInterface.Static.AccessControl.GetNotificationInstanceGUIDAddress(
                                        currentDevice, out addrHistoryInstanceGUID, out addrHistoryAddress);

                                // registro evento di switch a WaitForExit e esecuzione comandi associati                            
                                BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                    ref bigSrv3, ref bigQuery, ref bigLogger,
                                    currentDevice.ID, currentDevice.GetCustomDescription((int)BIG.Calrara.CustomDescriptionType.WelbeRia3),
                                    currentDevice.ManufacturerSystem, currentDevice.DeviceFamily, cardNumber, result_event, skippedBits,
                                    AccessTimeStamp, addrHistoryInstanceGUID, addrHistoryAddress, out currentCard, out customerRoomStatus,
                                    cryptCustomerStaffData, currentDevice.EntranceExit);

                                // execute action on access
                                if (currentCard != null)
                                {
                                    // Unlike the access section, an MS card of type ctAll
                                    // qualifies here only if its type is also in
                                    // execActionOnAccessByType.
                                    if (currentCard.ManufacturerSystem != ManufacturerSystem.MS || (
                                        currentCard.ManufacturerSystem == ManufacturerSystem.MS
                                        && execActionOnAccessByType.Contains(Convert.ToString((int)currentCard.CardType))))
                                    {
                                        // Uses customerRoomStatus, the customer found by the
                                        // replayed history call.
                                        ExecActionAfterAccessOnDevice(currentDevice, result_event, skippedBits, currentCard.ID, currentCard.CardNumber, currentCard.CardType, customerRoomStatus, AccessTimeStamp);
                                    }
                                }
                                else
                                {
                                    // execute action on access even in case of unregistered card
                                    ExecActionAfterAccessOnDevice(currentDevice, result_event, skippedBits, 0, cardNumber, CardType.ctUnknown, customerRoomStatus, AccessTimeStamp);
                                }

                                // unreference card object
                                currentCard = null;
                            }
                        }
                    }
                }

                #endregion

                #region *** STAND ALONE ***

                else
                {
                    #region *** STAND ALONE HOLDER addresses ***

                    // The stand-alone checks below are separate ifs, not an else chain, so one
                    // update can match a holder, MAC devices, an alternative-access key and a
                    // barrier key all at once.
                    if (listStandAloneHolder != null)
                    {
                        // Verifica se è uno degli addresses previsti per un 'StandAloneHolder'
                        int pos = listStandAloneHolder.FindIndex(delegate (StandAloneHolderRegistrationHistory holder) { return (holder.InstanceGUID == InstanceGUID && (holder.Rele1Address == Address || holder.Rele2Address == Address)); });
                        // FindIndex returns only the first holder whose instance matches and whose
                        // relay 1 or relay 2 address equals this address, or -1 if none does.
                        if (pos > -1)
                        {
                            // Verifica se è un address RESET_RETURN
                            if (listStandAloneHolder[pos].WaitingForAddress == Address)
                            {
                                // This is the second relay of a pair, so the wait ends, the value
                                // is stored on the matching relay and ReceivedWaitingAddress
                                // completes the pair.
                                listStandAloneHolder[pos].WaitingForAddress = "";
                                // Both ifs can match when the two relays share one address, and
                                // then both values are set.
                                if (listStandAloneHolder[pos].Rele1Address == Address)
                                {
                                    listStandAloneHolder[pos].Rele1Value = Value;
                                }
                                if (listStandAloneHolder[pos].Rele2Address == Address)
                                {
                                    listStandAloneHolder[pos].Rele2Value = Value;
                                }

                                // Called only after both relay values of the pair are stored.
                                listStandAloneHolder[pos].ReceivedWaitingAddress();
                            }
                            else
                            {
                                // Registro evento
                                if (listStandAloneHolder[pos].Rele1Address == Address)
                                {
                                    // First relay of a new pair: the partner value is cleared and
                                    // the holder then waits for relay 2.
                                    listStandAloneHolder[pos].Rele1Value = Value;
                                    // Skipped when both relays share an address, so the value just
                                    // stored is not wiped.
                                    if (listStandAloneHolder[pos].Rele1Address != listStandAloneHolder[pos].Rele2Address)
                                    {
                                        // Clearing the partner keeps a stale value from an earlier
                                        // pair out of this one.
                                        listStandAloneHolder[pos].Rele2Value = "";
                                    }
                                    // If both relays share an address, the block below also runs
                                    // and overwrites this with the same address, so the next
                                    // update on it completes the pair.
                                    listStandAloneHolder[pos].WaitingForAddress = listStandAloneHolder[pos].Rele2Address;
                                }
                                if (listStandAloneHolder[pos].Rele2Address == Address)
                                {
                                    // Mirror of the relay 1 case: store this value, clear the
                                    // other one and wait for relay 1.
                                    listStandAloneHolder[pos].Rele2Value = Value;
                                    if (listStandAloneHolder[pos].Rele1Address != listStandAloneHolder[pos].Rele2Address)
                                    {
                                        listStandAloneHolder[pos].Rele1Value = "";
                                    }
                                    // Example: with relay addresses A and B, an update on B stores
                                    // it, clears relay 1 and sets the wait to A.
                                    listStandAloneHolder[pos].WaitingForAddress = listStandAloneHolder[pos].Rele1Address;
                                }

                                // The timestamp is that of the first relay of the pair, not of the
                                // completing one.
                                listStandAloneHolder[pos].EventTimeStamp = AccessTimeStamp;
                                // Starts the holder's wait using standAloneHolderReleWaiting as
                                // its setting.
                                listStandAloneHolder[pos].StartWaiting(standAloneHolderReleWaiting);
                            }
                        }
                    }

                    #endregion

                    // Each MAC device is tested against three kinds of address: card register,
                    // status register and a pending response address.
                    if (listMACDevice != null && listMACDevice.Count > 0)
                    {
                        // Several devices can share an instance and register address, and the same
                        // Value is passed to each.
                        List<MACDevice> tempMACDevice = listMACDevice.FindAll(delegate (MACDevice mac) { return (mac.InstanceGUID == InstanceGUID && mac.ACC14_Address == Address); });
                        for (int i = 0; i < tempMACDevice.Count; i++)
                        {
                            ulong cardNumber = 0;
                            int resultEvent = -1, skipBit = -1;
                            DateTime eventTimeStamp = DateTime.MinValue;
                            BIGDeviceDB currentDevice = null;

                            // ACC14_Updated parses Value and fills card number, result, skip bit
                            // and timestamp through the ref arguments, starting from the default
                            // values set just above.
                            tempMACDevice[i].ACC14_Updated(Value, ref cardNumber, ref resultEvent, ref skipBit, ref eventTimeStamp);

                            // Maintenance runs only when the device ID resolves to a device
                            // record.
                            if (bigQuery.GetDeviceByID(tempMACDevice[i].IDDevice, out currentDevice))
                            {
                                // The event timestamp comes from the parsed Value, not from
                                // AccessTimeStamp.
                                MultipleAccessDeviceMaintenance(currentDevice, cardNumber, resultEvent, skipBit, eventTimeStamp);
                            }
                        }

                        // Reuses the list variable for devices whose ACC1 address matches; they
                        // receive only the raw Value.
                        tempMACDevice = listMACDevice.FindAll(delegate (MACDevice mac) { return (mac.InstanceGUID == InstanceGUID && mac.ACC1_Address == Address); });
                        for (int i = 0; i < tempMACDevice.Count; i++)
                        {
                            tempMACDevice[i].ACC1_Updated(Value);
                        }

                        // Devices waiting on this address are matched by instance and address.
                        tempMACDevice = listMACDevice.FindAll(delegate (MACDevice mac) { return (mac.InstanceGUID == InstanceGUID && mac.WaitingResponseAddress == Address); });
                        // Matches devices that are waiting for a reply on this instance and
                        // address.
                        for (int i = 0; i < tempMACDevice.Count; i++)
                        {
                            // Only a response that CheckResponse reports as the access-data-sent
                            // state leads to parsing the access data.
                            if (tempMACDevice[i].CheckResponse(tempMACDevice[i].InstanceGUID, Address, Value) == MAC_Response.mac_RD_Acc_Data_Sent)
                            {
                                ulong cardNumber = 0;
                                int resultEvent = -1, skipBit = -1;
                                DateTime eventTimeStamp = DateTime.MinValue;

                                // Parses the access data into local variables.
                                tempMACDevice[i].RD_ACC_DATA_Updated(Value, ref cardNumber, ref resultEvent, ref skipBit, ref eventTimeStamp);
                            }
                        }

                        tempMACDevice = listMACDevice.FindAll(delegate (MACDevice mac) { return (mac.RoomClean == Address || mac.RoomUsable == Address || mac.MinibarFull == Address || mac.RoomInMaintenance == Address); });
                        for (int i = 0; i < tempMACDevice.Count; i++)
                        {
                        }
                    }

                    #region *** ALTERNATIVE ACCESS addresses ***

                    // Alternative credentials are looked up by the same instance-and-address key
                    // as the access map.
                    if (alternativeAccessAddresses != null && alternativeAccessAddresses.Contains(InstanceGUID + "_" + Address))
                    {
                        // se è un Address riservato all'identificazione di 'ospiti', verifica il numero di ruolo
                        CardKind cardKind;

                        // The cast assumes every entry in this map is an
                        // AlternativeAccessAddressDevices object.
                        cardKind = ((AlternativeAccessAddressDevices)alternativeAccessAddresses[InstanceGUID + "_" + Address]).CardKind;

                        // Stays false for any card kind without a case below, so those updates do
                        // nothing more.
                        bool okToRead = false;

                        // Phone numbers can be blocked by the scenario or media checks, while
                        // plates and user names always pass to the environment lookup.
                        switch (cardKind)
                        {
                            case CardKind.PhoneNumber:
                                #region *** PHONE CALL ***

                                // Logs the raw Value, which for GSM messages still holds the
                                // message text after the underscore.
                                bigLogger.Log(1, "OnEventDeviceUpdated: request access from incoming number " + Value);
                                // Allowed by default; the scenario or media checks below can still
                                // set it back to false.
                                okToRead = true;

                                // A substring test, so any address that contains this text counts
                                // as the message channel.
                                if (Address.Contains("GSM/" + 16.ToString()))
                                {
                                    // Value is read as phone_message; only the part before the
                                    // first underscore is checked against known users.
                                    if (bigQuery.GetUserByPhoneNumber(Value.Split('_')[0]) != null)
                                    {
                                        // Rejoins everything after the first underscore, so
                                        // underscores inside the message survive; for example
                                        // "N_open_gate" gives "open_gate".
                                        string originalMeesage = String.Join("_", Value.Split('_').Skip(1)).Trim();
                                        // Upper-cased and with single quotes doubled, so the text
                                        // can sit inside the quoted SQL literal built below.
                                        string normalizedMessage = originalMeesage.ToUpper().Trim().Replace("'", "''");

                                        #region *** SCENARIO exec (CALL) ***

                                        List<BIGScenarioDB> scenariosToExec = null;

                                        // When a scenario with that NAME or TXT exists, okToRead
                                        // becomes false and the message skips the access steps
                                        // below.
                                        okToRead = !bigQuery.GetScenariosByWhereClause("NAME = '" + normalizedMessage + "' OR TXT = '" + normalizedMessage + "'", out scenariosToExec, out exc);

                                        #endregion
                                    }
                                }
                                else if (Address.Contains("GSM/" + 13.ToString()))
                                {
                                    // Only the outcome of the lookup is used here.
                                    List<BIGMediaDB> videoToStart = null;

                                    // A media row of kind 2 whose PROPERTY_1 equals Value, with
                                    // PROPERTY_2 set and not "-1", makes okToRead false; a null
                                    // Value is matched as an empty string.
                                    okToRead = !bigQuery.GetMediaByWhereClause(
                                        "PROPERTY_1 = '" + (Value ?? "").Replace("'", "''") + "' AND KIND = "
                                        + 2.ToString() + " AND ISNULL(PROPERTY_2, '') <> '' AND PROPERTY_2 <> '-1'", out videoToStart);
                                }

                                #endregion
                                // Phone calls that matched no scenario or media row still carry
                                // okToRead true into the access steps.
                                break;

                            // Plates are always passed on to the environment lookup.
                            case CardKind.CarPlate:
                                bigLogger.Log(1, "OnEventDeviceUpdated: request access from incoming plate " + Value);
                                okToRead = true;
                                break;

                            // For this kind Value is a numeric user ID, as the conversions below
                            // require.
                            case CardKind.Username:
                                bigLogger.Log(1, "OnEventDeviceUpdated: request access from user " + Value);
                                okToRead = true;
                                break;
                        }

                        // Everything below runs once per accepted credential, even when no
                        // environments are found.
                        if (okToRead)
                        {
                            int result_event;
                            // A fixed value of 1 is passed as skip bit to every history and action
                            // call in this section.
                            int skipBit = 1; // non voglio avere delle idecisioni

                            bigLogger.Log(1, "OnEventDeviceUpdated: request accesss from " + Value + " with Address=" + Address);

                            // gestione tessere ospite autenticate
                            List<BIGEnvironmentDB> environmentsToOpen = null;
                            // Chooses between the success path, which opens doors, and the refusal
                            // path.
                            bool getEnvironmentOk = false;
                            // Stays empty unless the user ID resolves, and both later uses accept
                            // the empty name.
                            string userName = "";

                            if (cardKind == CardKind.Username)
                            {
                                // Environments for a user request come from the user, instance and
                                // address, not from a card code.
                                getEnvironmentOk = bigQuery.GetEnvironmentsToOpenOnUserRequest(Value, InstanceGUID, Address, out environmentsToOpen);

                                // Convert.ToInt32 on a non-numeric Value throws and ends in the
                                // outer catch.
                                BIGUserDB user = null;
                                // get username
                                if (bigQuery.GetUserByID(Convert.ToInt32(Value), out user))
                                {
                                    userName = user.Username;
                                }


                            }
                            else
                            {
                                // Phone numbers and plates go through the card-code lookup, with
                                // the kind telling which field to match.
                                getEnvironmentOk = bigQuery.GetEnvironmentsToOpenOnIncomingCallByCardCode(Value, cardKind, InstanceGUID, Address, out environmentsToOpen);
                            }

                            // Declared without a value and assigned before each use further down.
                            BIGCardDB currentCard;

                            if (getEnvironmentOk)
                            {
                                // Every environment on the success path is recorded with result
                                // 40.
                                result_event = 40;

                                // Passed by ref to ExecCommands and shared across all environments
                                // in the loop.
                                int success = 0;

                                // environmentsToOpen is expected to be filled whenever the lookup
                                // returns true.
                                for (int i = 0; i < environmentsToOpen.Count; i++)
                                {
                                    bigLogger.Log(1, "OnEventDeviceUpdated Apertura ambiente : " + environmentsToOpen[i].NRoom + " with commands -> " + environmentsToOpen[i].OpenDoorsCommand);
                                    // An environment with a blank command is still recorded in
                                    // history but nothing is sent.
                                    if (environmentsToOpen[i].OpenDoorsCommand.Trim() != "")
                                    {
                                        // Sends the environment's door command string; the 500 ms
                                        // pause after it spaces out consecutive environments.
                                        ExecCommands(environmentsToOpen[i].OpenDoorsCommand, ref success);

                                        // Attesa 
                                        Thread.Sleep(500);
                                    }

                                    // Plates have no case here, so they get no per-environment
                                    // history row.
                                    switch (cardKind)
                                    {
                                        // One history row per opened environment, keyed by the
                                        // phone part of Value and the environment ID, with no
                                        // device.
                                        case CardKind.PhoneNumber:
                                            //PROPRIETA_1 = PHONE NUMBER
                                            currentCard = null;

                                            // The trailing arguments carry the credential and the
                                            // environment ID, because device ID -1 and card number
                                            // 0 identify no device or card.
                                            BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                                ref bigSrv3, ref bigQuery, ref bigLogger,
                                                -1, "", ManufacturerSystem.msUnknown, DeviceFamily.daUnknown, 0,
                                                result_event, skipBit, AccessTimeStamp, "", "", out currentCard,
                                                out currentCustomer, cryptCustomerStaffData,
                                                DeviceEntranceExit.None, false, Value.Split('_')[0], CardKind.PhoneNumber, environmentsToOpen[i].ID);
                                            break;

                                        // User requests are recorded with the resolved user name
                                        // and CardKind.user.
                                        case CardKind.Username:

                                            //PROPRIETA_1 = USERNAME
                                            currentCard = null;

                                            // Same shape as the phone case, but the device
                                            // description is a fixed text.
                                            BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                                ref bigSrv3, ref bigQuery, ref bigLogger,
                                                -1, "WelbeRia3 App", ManufacturerSystem.msUnknown, DeviceFamily.daUnknown, 0,
                                                result_event, skipBit, AccessTimeStamp, "", "", out currentCard, out currentCustomer, cryptCustomerStaffData,
                                                DeviceEntranceExit.None, false, userName, CardKind.user, environmentsToOpen[i].ID);

                                            break;
                                    }
                                }                           
                            }
                            else
                            {

                                //DATO NEGATIVO
                                result_event = 0;
                                // Phone number from Value, which becomes the SMS recipient or the
                                // Telegram lookup key.
                                string text;
                                // Parsed from the address for user name refusals.
                                int clientId;

                                // A refused plate gets no reply and no history row here.
                                switch (cardKind)
                                {
                                    // Refused phone credentials get a localized reply on the
                                    // channel they came from.
                                    case CardKind.PhoneNumber:

                                        // INVIO SMS DI AVVISO SU DATO NEGATIVO
                                        text = Value;
                                        string text2 = "";

                                        // Sets the UI culture of the current thread from
                                        // country_code so the resource texts below are read in
                                        // that language; the setting stays on this thread
                                        // afterwards.
                                        System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(country_code);

                                        // For message channels Value is phone_message, so the
                                        // reply echoes the message after the refusal text.
                                        if (Address.Contains("GSM/" + 16.ToString()) || Address.Contains("TGM/" + 5.ToString()))
                                        {
                                            // Splitting on every underscore: index 0 is the phone
                                            // number and the rest is rejoined as the message.
                                            string[] messageParams = Value.Split('_');
                                            text = messageParams[0];

                                            // Example: "N_open_gate" gives text "N" and text2 as
                                            // the refusal resource followed by "open_gate".
                                            text2 = Properties.Resources.Accesso_non_autorizzato + String.Join("_", messageParams.Skip(1).ToArray());
                                        }
                                        else
                                        {
                                            // For a plain call Value is the whole number, so text
                                            // stays the full Value.
                                            text2 = Properties.Resources.Nessun_accesso_associato_allo_;
                                        }

                                        // SMS replies only for the GSM message channel; the other
                                        // channels in the test above are handled next.
                                        if (Address.Contains("GSM/" + 16.ToString()))
                                        {
                                            // Riposta al cliente
                                            string errorDescriptionSms = null;

                                            // The error text from SendSMS is not logged, only the
                                            // fact that sending failed.
                                            if (!bigQuery.SendSMS(InstanceGUID, text, text2, "", ref bigSrv3, out errorDescriptionSms))
                                            {
                                                bigLogger.Log(99, "OnEventAddressUpdated: request access from phoneNumber " + text + ": unable to send message of response");
                                            }
                                        }
                                        else if (Address.Contains("TGM/" + 5.ToString()))
                                        {
                                            //Identificare chi manda il tlgm
                                            List<BIGTelegramUsersDB> telegramUsers = null;
                                            // The sender is found by PHONE_NUMBER with quotes
                                            // doubled; the first matching Telegram user gets the
                                            // reply.
                                            if (bigQuery.GetTelegramUsersByWhereClause(" PHONE_NUMBER = '" + text.Replace("'", "''") + "'", out telegramUsers))
                                            {
                                                //chiamo SendTelgram
                                                string errorDescription2 = null;

                                                // Assumes the lookup that returned true gave at
                                                // least one user, because index 0 is read.
                                                if (!bigQuery.SendTelegram(InstanceGUID, telegramUsers[0].Chatid.ToString(),
                                                    text2, NotificationObjectKind.UserManual, 0, "", ref bigSrv3, out errorDescription2))
                                                {
                                                    bigLogger.Log(99, "OnEventAddressUpdated: request access from phoneNumber " + text
                                                        + ": unable to send message of response");
                                                }
                                            }
                                        }

                                        break;

                                    // A refused user request is checked again against the
                                    // centralized rule and recorded.
                                    case CardKind.Username:

                                        // The client ID is the second segment of the address; for
                                        // example "A/12/B" gives 12, and a missing or non-numeric
                                        // segment throws into the outer catch.
                                        clientId = Convert.ToInt32(Address.Split('/')[1]);
                                        // With no device and card number 0, the result code comes
                                        // only from the client ID and user name.
                                        bigQuery.GetAccessResultOnDeviceCentralized(null, clientId, 0, userName, out result_event);

                                        currentCard = null;
                                        // The last argument is the client ID, placed where the
                                        // success path passes an environment ID.
                                        BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                            ref bigSrv3, ref bigQuery, ref bigLogger,
                                            -1, "", ManufacturerSystem.msUnknown, DeviceFamily.daUnknown, 0,
                                            result_event, skipBit, AccessTimeStamp, "", "", out currentCard,
                                            out currentCustomer, cryptCustomerStaffData,
                                            DeviceEntranceExit.None, false, userName, CardKind.user, clientId);
                                        break;
                                }                               
                            }

                            // Reset so the device-level history call below starts from empty
                            // outputs.
                            currentCard = null;
                            addressNotifyCom = "";
                            currentCustomer = null;

                            // Esporta in varibaile la chiave di ricerca (se il device è attivo su database)...
                            BIGDeviceDB currentDevice = ((AlternativeAccessAddressDevices)alternativeAccessAddresses[InstanceGUID + "_" + Address]).Device;
                            // Logs whether the alternative address has a device attached.
                            bigLogger.Log(1, "OnEventDeviceUpdated current device = null?" + (currentDevice == null).ToString());
                            // Without a device only the steps above happen, with no device history
                            // or action.
                            if (currentDevice != null)
                            {
                                // The notification instance GUID goes into errorDescription and
                                // the address into addressNotifyCom, and both are handed to the
                                // history call below.
                                BIG.Calrara.BIGPMSInterface.Static.AccessControl.GetNotificationInstanceGUIDAddress(
                                       currentDevice, out errorDescription, out addressNotifyCom);


                                //Access History
                                BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                    ref bigSrv3, ref bigQuery, ref bigLogger,
                                    currentDevice.ID, currentDevice.GetCustomDescription((int)BIG.Calrara.CustomDescriptionType.WelbeRia3),
                                    currentDevice.ManufacturerSystem, currentDevice.DeviceFamily, 0, result_event, skipBit,
                                    AccessTimeStamp, errorDescription, addressNotifyCom, out currentCard, out currentCustomer,
                                    cryptCustomerStaffData, currentDevice.EntranceExit, false, Value, cardKind);

                                List<BIGCardDB> cardsOfThisCardCode = null;
                                // Looks up the stored cards by credential text and kind to choose
                                // the action arguments below.
                                bigQuery.GetCardsByCardCodesAndCardKind(Value, cardKind, out cardsOfThisCardCode);

                                // execute custom script on card access
                                if (cardsOfThisCardCode.Count > 0)
                                {
                                    // The manufacturer and type tested come from currentCard set
                                    // by the history call, while the ID and type passed on come
                                    // from the first card found by code.
                                    if (currentCard.ManufacturerSystem != ManufacturerSystem.MS || (
                                        currentCard.ManufacturerSystem == ManufacturerSystem.MS && execActionOnAccessByType.Contains(Convert.ToString((int)currentCard.CardType))))
                                    {
                                        // Passes card number 0 and the credential text and kind,
                                        // so the action is keyed by credential rather than card
                                        // number.
                                        ExecActionAfterAccessOnDevice(currentDevice, result_event, skipBit, cardsOfThisCardCode[0].ID, 0, cardsOfThisCardCode[0].CardType, currentCustomer, AccessTimeStamp, Value, cardKind);
                                    }
                                }
                                else
                                {
                                    // execute custom script on card access even in case of invalid number
                                    ExecActionAfterAccessOnDevice(currentDevice, result_event, skipBit, 0, 0, CardType.ctAll, currentCustomer, AccessTimeStamp, Value, cardKind);
                                }
                            }

                        }
                    }

                    #endregion

                    #region *** VIRTUAL ACCESS COMPONENT (IR-BARRIERS) addresses ***

                    // Barrier transit keys use the same instance-and-address form; the update is
                    // skipped silently if the device ID does not resolve.
                    if (virtualAccessComponentTransitAddresses != null && virtualAccessComponentTransitAddresses.Contains(InstanceGUID + "_" + Address))
                    {
                        // Get device id
                        int idDevice = Convert.ToInt32(Address.Split('/')[1]);
                        BIGCardDB currentCard = null;
                        BIGDeviceDB currentDevice = null;
                        // Everything below reads fixed positions of Value, so a value shorter than
                        // the layout expects throws into the outer catch.
                        if (bigQuery.GetDeviceByID(idDevice, out currentDevice))
                        {
                            // returns skipBits
                            int skippedBits = 1;

                            // returns Card Number of exited component - 6 digits
                            ulong cardNumber = Convert.ToUInt64(Value.Substring(0, 6));

                            // returns result_event on MelvetoWCS_AccessControlResult
                            int result_event = 0;

                            // returns card uid
                            string CardGUID = "";

                            // Card code is returned if card group is MelvetoWCS_CardGroup.cgCard
                            int cardCode = 0;

                            // returns event datetime
                            System.DateTime eventCorrectDatetime = new System.DateTime();

                            // A 24-character Value has card number (0–5), result (6–9), day
                            // (10–11), month (12–13), year (14–17), hour (18–19), minute (20–21)
                            // and second (22–23).
                            if (Value.Length == 24)
                            {
                                // AssociazioneTags_Ingresso
                                result_event = Convert.ToInt32(Value.Substring(6, 4));

                                // The DateTime constructor takes year, month and day, so the
                                // substrings are passed in reverse of the day-month-year order
                                // stored in Value.
                                eventCorrectDatetime = new System.DateTime(Convert.ToInt32(Value.Substring(14, 4)), Convert.ToInt32(Value.Substring(12, 2)), Convert.ToInt32(Value.Substring(10, 2)), Convert.ToInt32(Value.Substring(18, 2)), Convert.ToInt32(Value.Substring(20, 2)), Convert.ToInt32(Value.Substring(22, 2)));
                            }
                            else
                            {
                                // Any other length uses the longer layout: card GUID (6–13),
                                // result (14–17), day-month-year-time (18–31) and card code (32),
                                // so it needs at least 33 characters.
                                CardGUID = Value.Substring(6, 8);

                                // AssociazioneTags_Uscita
                                result_event = Convert.ToInt32(Value.Substring(14, 4));

                                eventCorrectDatetime = new System.DateTime(Convert.ToInt32(Value.Substring(22, 4)), Convert.ToInt32(Value.Substring(20, 2)), Convert.ToInt32(Value.Substring(18, 2)), Convert.ToInt32(Value.Substring(26, 2)), Convert.ToInt32(Value.Substring(28, 2)), Convert.ToInt32(Value.Substring(30, 2)));

                                // A single digit; it stays 0 for the 24-character layout, so that
                                // layout always runs the unassociated-card action below.
                                cardCode = Convert.ToInt32(Value.Substring(32, 1));
                            }

                            currentCustomer = null;

                            // The history time is the one parsed from Value, not AccessTimeStamp,
                            // and the card GUID is passed for the longer layout.
                            BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                        ref bigSrv3, ref bigQuery, ref bigLogger,
                                        idDevice, currentDevice.Description, currentDevice.ManufacturerSystem, currentDevice.DeviceFamily, cardNumber, result_event, skippedBits,
                                        eventCorrectDatetime, "", "", out currentCard, out currentCustomer, cryptCustomerStaffData,
                                        DeviceEntranceExit.None, false, "", CardKind.card, -1, CardGUID);

                            long handle;

                            // Sposto il tag nella sezione che gestisce gli accessi
                            bigSrv3.Write(InstanceGUID, ReplaceAfterDeviceSegment(Address, "/" + 7.ToString(), "/" + 8.ToString()), Value,
                            0, out handle, "", "", "", false, BIGServer3.Priority.prLow);

                            // The unassociated-card action runs only when the card code is 0.
                            if (cardCode == 0)
                            {
                                // card not associated to any customer
                                ExecActionAfterAccessOnDevice(currentDevice, result_event, skippedBits, 0, cardNumber, CardType.ctUnknown, currentCustomer, eventCorrectDatetime);
                            }

                        }
                    }

                    #endregion

                }

                #endregion
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged together with the key and Value; the exception is not
                // rethrown, so the caller sees a normal return.
                bigLogger.Log(99, GetType().Name, "OnEventDeviceUpdated (" + InstanceGUID + "_" + Address + " " + Value + ")", ex.Message);
            }
        }

        /// <summary>
        /// Stops the timer before clearing, so each Start gives one clearing, and any one-shot
        /// ignore entries not used by then are dropped.
        /// </summary>
        private void timerIgnoreAddressesSuite_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerIgnoreAddressesSuite.Stop();
            if (ignoreAccessAddresses != null)
            {
                // After clearing, the next update from any previously ignored address is processed
                // normally.
                ignoreAccessAddresses.Clear();
            }
        }

        /// <summary>
        /// Replaces text only after the second slash, so the first two segments, instance and
        /// device ID, are never changed.
        /// </summary>
        private static string ReplaceAfterDeviceSegment(string address, string oldValue, string newValue)
        {
            // Finds the first slash; the second search starts just past it.
            int first = address.IndexOf('/');
            // If there is no first slash, start is -1 without a second search.
            int start = first < 0 ? -1 : address.IndexOf('/', first + 1);
            // With fewer than two slashes the address comes back unchanged.
            if (start < 0)
                return address;
            // Keeps everything before the second slash and replaces every occurrence of oldValue
            // in the rest; for example "A/7/7" with "/7" to "/8" gives "A/7/8", leaving the device
            // ID 7 as it is.
            return address.Substring(0, start) + address.Substring(start).Replace(oldValue, newValue);
        }
    }
}

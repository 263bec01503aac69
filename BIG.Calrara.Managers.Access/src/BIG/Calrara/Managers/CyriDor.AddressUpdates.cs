/*
 * Handles a value change reported for one address on one instance. It looks up the key made of the
 * instance id, an underscore and the address in several shared tables and lists, and handles the
 * event in the first that matches. For access addresses it decodes a card read and records it,
 * either as a multiple-access device or through the access history. It then runs follow-up actions
 * and, for Bed devices, echoes the value to a confirmation address. For room-energy addresses,
 * when the energy switches off, it records the last checkout again. Other addresses go to
 * stand-alone relay pairs, mirror devices and phone, plate or user requests, and a timer handler
 * empties the set of addresses that skip one event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using BIG.Database.Classes;
using BIG.Calrara.Managers.Classes;
using BIG.Calrara.Managers.Properties;
using BIG.Static;
using BIG.Static.Enum;
using System.Globalization;

namespace BIG.Calrara.Managers
{
    public partial class CyriDor
    {
        #region PRIMITIVE
        /// <summary>
        /// evento di apertura su un determinato indirizzo
        /// </summary>
        /// <param name="InstanceGUID">
        /// bigServer3 id che ha inviato l'evento
        /// </param>
        /// <param name="Address">
        /// indirizzo dell'apertura
        /// </param>
        /// <param name="Value">
        /// valore letto sull'indirizzo
        /// </param>
        public void OnEventAddressUpdated(string InstanceGUID, string Address, string Value, DateTime AccessTimeStamp)
        {
            // Everything sits in one try block, so a failure in decoding, number conversion, a
            // query or a write is only logged with the key and value at the end. The exception is
            // not passed to whoever raised the event, and the rest of the handling for that event
            // is dropped.
            try
            {
                // Each lookup uses the composite key of instance id, underscore and address; for
                // example instance "A1" with address "X/5" gives "A1_X/5". The three top-level
                // branches exclude each other, so an address found among the access addresses
                // never reaches energy, stand-alone, mirror or alternative handling.
                if ((hashAccessAddresses != null) && (hashAccessAddresses.ContainsKey(InstanceGUID + "_" + Address)))
                {
                    // This starts as true, so any path that does not overwrite it still lets a Bed
                    // device receive the confirmation write at the end. That includes ignored
                    // events, suite synch skips and a card number of 0.
                    bool registerAccess = true;

                    // The table value is cast to BIGDeviceDB; an entry of another type would throw
                    // and end up in the catch.
                    BIGDeviceDB currentDevice = ((BIGDeviceDB)hashAccessAddresses[InstanceGUID + "_" + Address]);

                    // ResultEvent is filled by decoding or set directly below; DevieEvent stays 0
                    // until the device family sets it.
                    int ResultEvent = 0;
                    int DevieEvent = 0;

                    // These are filled by reference from DecodeData; Nome is also written into the
                    // log when decoding fails.
                    ulong CardNumber = 0;
                    string Nome = "";
                    string Cognome = "";

                    // This first decode runs before the ignore checks and its boolean result is
                    // not looked at. The hex text is turned into bytes with 14 as the second
                    // argument, and the device's gateway kind chooses how the bytes are read. The
                    // branches below decode again where they need the success flag.
                    Static.AccessControl.DecodeData(Static.BIG.GetByteArrayFromHexString(Value, 14), ref CardNumber, ref ResultEvent, ref Nome, ref Cognome, (GatewayKind)currentDevice.GatewayKind);

                    // The suite synch set comes first: the event is only logged and nothing is
                    // registered or removed. registerAccess stays true, so a Bed device still gets
                    // its confirmation write.
                    if (ignoreAccessAddresses_SuiteSynch.Contains(InstanceGUID + "_" + Address))
                    {
                        bigLogger.Log((int)EventsID.xErrorBIGDBTC, "CyriDor - OnEventAddressUpdate SKYPPED becuase SUITE SYNCH in progress...");
                    }
                    else
                        if (!ignoreAccessAddresses.Contains(InstanceGUID + "_" + Address))
                        {
                            // The family sets DevieEvent to 2 for KSB_BED and to 1 for any other
                            // family. Because the two conditions cover every case, DevieEvent is
                            // above 0 whenever the multiple-access branch is not taken.
                            if (currentDevice.DeviceFamily != DeviceFamily.KSB_BED)
                            {
                                DevieEvent = 1;
                            }
                            else if (currentDevice.DeviceFamily == DeviceFamily.KSB_BED)
                            {
                                DevieEvent = 2;
                            }

                            // Devices that serve several accesses are handed to
                            // MultipleAccessDeviceMaintenance instead of RegisterAccessHistory,
                            // and its result replaces registerAccess.
                            if (currentDevice.MultipleAccessDevice)
                            {
                                bigLogger.Log((int)EventsID.xErrorBIGDBTC, "CyriDor - currentDevice IS MultipleAccessDevice!");

                                // The shared list is created here, on first use, so the
                                // maintenance call finds it ready.
                                if (multipleAccessControl_EnvDeviceList == null)
                                {
                                    multipleAccessControl_EnvDeviceList = new List<BIGEnvironmentDeviceDB>();
                                }

                                // For BIG_RFID_Hotel_Manager the value is a plain decimal card
                                // number, not hex data. For example "12345" gives CardNumber 12345
                                // and ResultEvent 40. Text that is not a number throws and is
                                // caught by the outer handler.
                                if (currentDevice.ManufacturerSystem == ManufacturerSystem.BIG_RFID_Hotel_Manager)
                                {
                                    CardNumber = Convert.ToUInt64(Value);
                                    ResultEvent = 40;
                                }
                                else
                                {
                                    // Other manufacturers decode the hex value again; its success
                                    // flag is not checked, and only the card number below decides.
                                    Static.AccessControl.DecodeData(Static.BIG.GetByteArrayFromHexString(Value, 14), ref CardNumber, ref ResultEvent, ref Nome, ref Cognome, (GatewayKind)currentDevice.GatewayKind);
                                }

                                // A card number of 0 is only logged and nothing is maintained;
                                // registerAccess stays true.
                                if (CardNumber > 0)
                                {
                                    // In this branch a ResultEvent of 40 becomes 60 for every
                                    // manufacturer except Bed, whatever the device family. The
                                    // single-device branch also requires KSB_BED.
                                    if (currentDevice.ManufacturerSystem != ManufacturerSystem.Bed && ResultEvent == 40)
                                    {
                                        ResultEvent = 60;
                                    }

                                    // The maintenance result decides whether the Bed confirmation
                                    // is written at the end.
                                    registerAccess = this.MultipleAccessDeviceMaintenance(currentDevice, CardNumber, DevieEvent, ResultEvent, AccessTimeStamp);
                                }
                                else
                                {
                                    bigLogger.Log((int)EventsID.xErrorBIGDBTC, "CyriDor - MultipleAccessDevice maintenance: card number = 0");
                                }
                            }
                            else if (DevieEvent > 0)
                            {
                                // The OR stops early for the hotel manager, which skips
                                // DecodeData. Every other manufacturer must decode with success to
                                // go on; otherwise the else branch logs the failure.
                                if (currentDevice.ManufacturerSystem == ManufacturerSystem.BIG_RFID_Hotel_Manager || Static.AccessControl.DecodeData(Static.BIG.GetByteArrayFromHexString(Value, 14), ref CardNumber, ref ResultEvent, ref Nome, ref Cognome, (GatewayKind)currentDevice.GatewayKind))//scelta del GatewayKind(in base al dispositivo)
                                {

                                    // The hotel manager value is parsed here after the condition.
                                    // For example "987" gives CardNumber 987 and ResultEvent 40,
                                    // overriding anything set before.
                                    if (currentDevice.ManufacturerSystem == ManufacturerSystem.BIG_RFID_Hotel_Manager)
                                    {
                                        CardNumber = Convert.ToUInt64(Value);
                                        ResultEvent = 40;
                                    }

                                    // A card number of 0 skips registration and actions without a
                                    // log entry, and registerAccess stays true.
                                    if (CardNumber > 0)
                                    {
                                        // Only a KSB_BED device from a manufacturer other than Bed
                                        // has 40 turned into 60, so the same raw result is stored
                                        // differently by family.
                                        if (currentDevice.DeviceFamily == DeviceFamily.KSB_BED && currentDevice.ManufacturerSystem != ManufacturerSystem.Bed && ResultEvent == 40)
                                        {
                                            ResultEvent = 60;
                                        }

                                        //----ANTIPASSBACK O ANTI GEMELLAGGIO---
                                        if (currentDevice.AccessStrategy == AccessStrategy.ASR_ANTI_PASSBACK_CENTRAL && DevieEvent == (int)EventID.CHECKIN)
                                        {
                                            // Centralized anti-passback is only checked for
                                            // CHECKIN device events. The call may rewrite
                                            // ResultEvent by reference before it is recorded. It
                                            // passes -1 as the index and an empty user, because
                                            // the card number identifies the access here.
                                            bigQuery.GetAccessResultOnDeviceCentralized(currentDevice, -1, CardNumber, "", ref ResultEvent);
                                        }

                                        BIGCardDB AccessCard = null;
                                        BIGCustomerStaffDB customerStaff = null;

                                        // The notification instance and address are looked up from
                                        // the device and then passed into the history call.
                                        string InstanceGUIDNotification = null;
                                        string NotificationAddress = "";
                                        BIG.Calrara.BIGPMSInterface.Static.AccessControl.GetNotificationInstanceGUIDAddress(currentDevice, ref InstanceGUIDNotification, ref NotificationAddress);

                                        // RegisterAccessHistory records the access and, when it
                                        // can resolve them, fills AccessCard and customerStaff by
                                        // reference. Its boolean result becomes registerAccess for
                                        // the confirmation step.
                                        registerAccess =
                                            BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                                ref bigSrv3,
                                                ref bigQuery,
                                                ref bigLogger,
                                                currentDevice.ID,
                                                currentDevice.GetCustomDescription(1, ""),
                                                currentDevice.ManufacturerSystem, currentDevice.DeviceFamily,
                                                CardNumber,
                                                ResultEvent,
                                                DevieEvent,
                                                AccessTimeStamp,
                                                InstanceGUIDNotification,
                                                NotificationAddress,
                                                ref AccessCard, ref customerStaff, cryptCustomerStaffData, currentDevice.EntranceExit, true);

                                        // When the card is known, the follow-up actions use its
                                        // stored ID, number and type. When it is not, they still
                                        // run with ID 0.
                                        if (AccessCard != null)
                                        {
                                            // Cards from any manufacturer other than Bed always
                                            // trigger actions. Bed cards only do so when they are
                                            // Master or when their numeric type appears in
                                            // execActionOnAccessByType, compared as text; for
                                            // example type value 3 matches the entry "3".
                                            if (AccessCard.ManufacturerSystem != ManufacturerSystem.Bed ||
                                                (AccessCard.ManufacturerSystem == ManufacturerSystem.Bed &&
                                                 (AccessCard.CardType == CardType.Master || execActionOnAccessByType.Contains(Convert.ToString((int)AccessCard.CardType)))))
                                            {
                                                ExecActionAfterAccessOnDevice(
                                                    currentDevice,
                                                    ResultEvent,
                                                    DevieEvent,
                                                    AccessCard.ID,
                                                    AccessCard.CardNumber,
                                                    AccessCard.CardType,
                                                    customerStaff,
                                                    AccessTimeStamp);
                                            }
                                        }
                                        else
                                        {
                                            // An unknown card still triggers actions, with ID 0,
                                            // the decoded card number and CardType.Undefined.
                                            ExecActionAfterAccessOnDevice(
                                                    currentDevice,
                                                    ResultEvent,
                                                    DevieEvent,
                                                    0,
                                                    CardNumber,
                                                    CardType.Undefined,
                                                    customerStaff,
                                                    AccessTimeStamp);
                                        }

                                        //----CARD INSERTED IN SUITE ROOM
                                        if (currentDevice.ManufacturerSystem == ManufacturerSystem.Bed && currentDevice.DeviceFamily == DeviceFamily.KSB_BED && ResultEvent > 0 && AccessCard != null && AccessCard.CardType == CardType.Master)
                                        {
                                            int EnvBedID;
                                            // The query takes the highest suite reservation id
                                            // among checked-in customers of the environments
                                            // linked to this device. ISNULL turns a missing
                                            // reservation into 0, and an empty result fails to
                                            // parse; either way the simulation is skipped.
                                            if (Int32.TryParse(bigQuery.GetScalarRequestValue("SELECT ISNULL(ID_SUITE_RESERVATION,0) FROM ENVIRONMENT_DEVICES INNER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT=ENVIRONMENT_DEVICES.ID_ENVIRONMENT AND ID_DEVICE=" + currentDevice.ID.ToString() + " WHERE STATE='Check-In' ORDER BY ISNULL(ID_SUITE_RESERVATION,0) DESC"), out EnvBedID) && EnvBedID > 0)
                                            {
                                                // The calling thread is blocked for one second
                                                // before the simulated card insertion is written to
                                                // the suite room.
                                                System.Threading.Thread.Sleep(1000);
                                                WriteCardInsertedSimulationToSuiteRoomAddress(currentDevice, EnvBedID, ResultEvent);
                                            }
                                        }

                                        // The card reference is cleared at the end of each
                                        // processed read.
                                        AccessCard = null;
                                    }
                                }
                                else
                                {
                                    // Decoding failed: the log includes Nome as DecodeData left
                                    // it, and registerAccess stays true.
                                    bigLogger.Log((int)EventsID.xErrorBIGDBTC, "CyriDor - Static.AccessControl.DecodeData exception: " + Nome);
                                }
                            }
                        }
                        else
                        {
                            // An address in this set skips exactly one event. It is removed here,
                            // so the next event from it is processed normally.
                            // PRECONDITIONING_IN_PROGRESS is then cleared on every environment
                            // linked to the device, with a 30 second timeout argument.
                            ignoreAccessAddresses.Remove(InstanceGUID + "_" + Address);
                            bigQuery.ExecuteNonQueryRequest("UPDATE ENVIRONMENT SET PRECONDITIONING_IN_PROGRESS=0 WHERE ID IN (SELECT ID_ENVIRONMENT FROM ENVIRONMENT_DEVICES WHERE ID_DEVICE=" + currentDevice.ID + ");", 30);
                        }

                    // Bed devices echo the raw received value back to their ServerConfirmation
                    // address at low priority. This does not happen when maintenance or history
                    // registration returned false.
                    if ((registerAccess) && (currentDevice.ManufacturerSystem == ManufacturerSystem.Bed))
                    {
                        if (currentDevice.ServerConfirmation.Trim().Length > 0)
                        {
                            long hashKey;
                            bigSrv3.Write(currentDevice.InstanceGUID, currentDevice.ServerConfirmation, Value, 0, out hashKey, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                        }
                        else
                        {
                            // With no confirmation address configured, only a warning naming the
                            // device and its physical address is logged.
                            bigLogger.Log((int)EventsID.xErrorBIGDBTC, "CyriDor - OnEventDeviceUpdated WARNING: Server confirmation address not set for device '"
                                + currentDevice.Description + "', physical address '" + currentDevice.PhysicalAddress + "'.");
                        }
                    }
                }
                else if ((hashRoomEnergyAddresses != null) && (hashRoomEnergyAddresses.ContainsKey(InstanceGUID + "_" + Address)))
                {
                    int KeyInputStatus;

                    //spegnimento dell'energia
                    if (Int32.TryParse(Value, out KeyInputStatus) && KeyInputStatus == 0)
                    {
                        BIGDeviceDB currentDevice = ((BIGDeviceDB)hashRoomEnergyAddresses[InstanceGUID + "_" + Address]);

                        // Only KSB_BED devices replay a checkout; other families do nothing when
                        // the energy switches off.
                        if (currentDevice.DeviceFamily == DeviceFamily.KSB_BED)
                        {
                            ulong CardNumber;
                            //----SE L'ULTIMO ACCESSO SCODATOSULL'ENERGIA DELLA STANZA E' STATO UN CHECKOUT 
                            //    REGISTRA IL CHECKOUT ALLO SPEGNIMENTO DELL'ENERGIA PER NON PERMETTERE 
                            //    APPLICAZIONI "HACK" CHE SPEGNENDO USCENDO DALLA STANZA E REINFILANDO LA TESSERA FORZINO UN CHECKIN
                            if (ulong.TryParse(bigQuery.GetScalarRequestValue("SELECT TOP 1 [CARD_NUMBER] FROM [ACCESS_HISTORY] WHERE [ID_DEVICE]=" + currentDevice.ID.ToString() + " AND [EVENT]=" + ((int)EventID.CHECKOUT).ToString() + " AND [RESULT_EVENT]=60 ORDER BY [TIMESTAMP] DESC;"), out CardNumber))
                            {
                                // The replayed entry uses a fixed ResultEvent of 40 and the
                                // CHECKOUT device event, with the time of the energy event.
                                int ResultEvent = 40;
                                int DevieEvent = (int)EventID.CHECKOUT;

                                BIGCardDB AccessCard = null;
                                BIGCustomerStaffDB customerStaff = null;

                                string InstanceGUIDNotification = null;
                                string NotificationAddress = "";
                                BIG.Calrara.BIGPMSInterface.Static.AccessControl.GetNotificationInstanceGUIDAddress(currentDevice, ref InstanceGUIDNotification, ref NotificationAddress);

                                // Unlike the access branch, the result of this registration is not
                                // kept, and no confirmation is written in the energy branch.
                                BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                    ref bigSrv3,
                                    ref bigQuery,
                                    ref bigLogger,
                                    currentDevice.ID,
                                    currentDevice.GetCustomDescription(1, ""),
                                    currentDevice.ManufacturerSystem, currentDevice.DeviceFamily,
                                    CardNumber,
                                    ResultEvent,
                                    DevieEvent,
                                    AccessTimeStamp,
                                    InstanceGUIDNotification,
                                    NotificationAddress,
                                    ref AccessCard, ref customerStaff, cryptCustomerStaffData, currentDevice.EntranceExit, true);

                                if (AccessCard != null)
                                {
                                    // Here a Bed card triggers actions only when its type is
                                    // listed in execActionOnAccessByType; Master cards get no
                                    // automatic exception as they do in the access branch.
                                    if (AccessCard.ManufacturerSystem != ManufacturerSystem.Bed ||
                                        (AccessCard.ManufacturerSystem == ManufacturerSystem.Bed &&
                                         execActionOnAccessByType.Contains(Convert.ToString((int)AccessCard.CardType))))
                                    {
                                        ExecActionAfterAccessOnDevice(
                                            currentDevice,
                                            ResultEvent,
                                            DevieEvent,
                                            AccessCard.ID,
                                            AccessCard.CardNumber,
                                            AccessCard.CardType,
                                            customerStaff,
                                            AccessTimeStamp);
                                    }
                                }
                                else
                                {
                                    // An unknown card still gets the follow-up actions, with ID 0
                                    // and CardType.Undefined.
                                    ExecActionAfterAccessOnDevice(
                                            currentDevice,
                                            ResultEvent,
                                            DevieEvent,
                                            0,
                                            CardNumber,
                                            CardType.Undefined,
                                            customerStaff,
                                            AccessTimeStamp);
                                }

                                AccessCard = null;

                            }
                        }
                    }
                }
                else
                {
                    #region StandAloneHolder

                    // A stand-alone holder watches two relay addresses. The first update from one
                    // of them stores its value and starts waiting for the other; the update from
                    // the awaited address completes the pair.
                    if (listStandAloneHolder != null)
                    {
                        // Only the first holder on this instance that matches either relay address
                        // is used; -1 means none matched and nothing happens.
                        int idx = listStandAloneHolder.FindIndex(holder => holder.InstanceGUID == InstanceGUID && (holder.Rele1Address == Address || holder.Rele2Address == Address));

                        if (idx > -1)
                        {
                            // The awaited address arrived: waiting is cleared, the value is stored
                            // in the matching relay slot or slots, and ReceivedWaitingAddress
                            // finishes the pair.
                            if (listStandAloneHolder[idx].WaitingForAddress == Address)
                            {
                                listStandAloneHolder[idx].WaitingForAddress = "";

                                if (listStandAloneHolder[idx].Rele1Address == Address)
                                    listStandAloneHolder[idx].Rele1Value = Value;

                                if (listStandAloneHolder[idx].Rele2Address == Address)
                                    listStandAloneHolder[idx].Rele2Value = Value;

                                listStandAloneHolder[idx].ReceivedWaitingAddress();
                            }
                            else
                            {
                                // A new pair begins. The value is stored, the other slot is
                                // emptied when the addresses differ, and the other address becomes
                                // the awaited one. For example, with Rele1 "R1" and Rele2 "R2", an
                                // update "1" on R1 sets Rele1Value "1", Rele2Value "" and waits
                                // for "R2".
                                if (listStandAloneHolder[idx].Rele1Address == Address)
                                {
                                    listStandAloneHolder[idx].Rele1Value = Value;

                                    if (listStandAloneHolder[idx].Rele1Address != listStandAloneHolder[idx].Rele2Address)
                                        listStandAloneHolder[idx].Rele2Value = "";

                                    listStandAloneHolder[idx].WaitingForAddress = listStandAloneHolder[idx].Rele2Address;
                                }

                                // When both relay addresses are the same, both blocks run. The
                                // value fills both slots and the holder waits for that same
                                // address, so its next update completes the pair.
                                if (listStandAloneHolder[idx].Rele2Address == Address)
                                {
                                    listStandAloneHolder[idx].Rele2Value = Value;
                                    if (listStandAloneHolder[idx].Rele1Address != listStandAloneHolder[idx].Rele2Address)
                                        listStandAloneHolder[idx].Rele1Value = "";

                                    listStandAloneHolder[idx].WaitingForAddress = listStandAloneHolder[idx].Rele1Address;
                                }

                                // The timestamp comes from the event that opened the pair, and the
                                // wait starts with the standAloneHolderReleWaiting setting.
                                listStandAloneHolder[idx].EventTimeStamp = AccessTimeStamp;
                                listStandAloneHolder[idx].StartWaiting(standAloneHolderReleWaiting);
                            }
                        }
                    }

                    #endregion

                    #region MIRROR EXE MANAGEMENT
                    
                    // Mirror devices go through three separate passes over the same list, each
                    // matching the instance and a different address field. One device can take
                    // part in more than one pass.
                    if (listMACDevice != null && listMACDevice.Count > 0)
                    {
                        // Each matching device decodes the value into card number, floor, event
                        // and date. The physical device is loaded by ID, and when loading fails
                        // the event is skipped for that device.
                        List<MACDevice> listEvent = listMACDevice.FindAll(mac => mac.InstanceGUID == InstanceGUID && mac.ACC14_Address == Address);

                        for (int i = 0; i < listEvent.Count; i++)
                        {
                            ulong CardNumber = 0;
                            int FloorID = -1;
                            int AccessEvent = -1;
                            DateTime ORepDate = DateTime.MinValue;

                            BIGDeviceDB phyDevice = null;

                            listEvent[i].ACC14_Updated(Value, ref CardNumber, ref FloorID, ref AccessEvent, ref ORepDate);

                            if (bigQuery.GetDeviceByID(listEvent[i].IDDevice, ref phyDevice))
                            {
                                // FloorID goes in the position where the multiple-access branch
                                // passes DevieEvent, AccessEvent where it passes ResultEvent, and
                                // the decoded date as the timestamp. The maintenance result is not
                                // kept.
                                MultipleAccessDeviceMaintenance(phyDevice, CardNumber, FloorID, AccessEvent, ORepDate);
                            }
                        }

                        // Devices whose ACC1 address matches only receive the raw value.
                        listEvent = listMACDevice.FindAll(mac => mac.InstanceGUID == InstanceGUID && mac.ACC1_Address == Address);

                        for (int i = 0; i < listEvent.Count; i++)
                        {
                            listEvent[i].ACC1_Updated(Value);
                        }


                        // Devices waiting on this address are matched by instance and address.
                        // Each one checks the response against its own InstanceGUID.
                        listEvent = listMACDevice.FindAll(mac => mac.InstanceGUID == InstanceGUID && mac.WaitingResponseAddress == Address);

                        for (int i = 0; i < listEvent.Count; i++)
                        {
                            // Only a response that CheckResponse accepts as MAC_Response.Ok is
                            // decoded; the decoded outputs are not used further in this method.
                            if (listEvent[i].CheckResponse(listEvent[i].InstanceGUID, Address, Value) == MAC_Response.Ok)
                            {
                                ulong CardNumber = 0;
                                int FloorID = -1;
                                int AccessEvent = -1;
                                DateTime ORepDate = DateTime.MinValue;

                                listEvent[i].RD_ACC_DATA_Updated(Value, ref CardNumber, ref FloorID, ref AccessEvent, ref ORepDate);
                            }
                        }
                    }

                    #endregion

                    #region ACCESS ADDRESS EXTENSION

                    // Alternative access addresses let a phone call, a car plate or a user request
                    // open environments. proceed decides whether the request goes on to the
                    // environment lookup.
                    if (alternativeAccessAddresses != null && alternativeAccessAddresses.Contains(InstanceGUID + "_" + Address))
                    {
                        CardKind kind = ((AlternativeAccessAddressDevices)alternativeAccessAddresses[InstanceGUID + "_" + Address]).CardKind;

                        bool proceed = false;

                        switch (kind)
                        {
                            // Phone requests go ahead by default. GSM relay and service request
                            // addresses can turn this off through the queries below.
                            case CardKind.Phone: //chiamata entrante
                                bigLogger.Log((int)EventsID.ksbIDDEV, "OnEventDeviceUpdated: request access from incoming number " + Value);
                                proceed = true;
                                if (Address.Contains("GSM/" + (int)AddressKind.GSM_Rele))
                                {
                                    //anche se gestisco le autorizzazioni allora il comportamento cambia
                                    if (bigQuery.GetUserByPhoneNumber(Value.Split('_')[0]) != null)
                                    {
                                        string txt = string.Join("_", Value.Split('_').Skip(1)).Trim();
                                        List<BIGScenarioDB> AllListScenario = null;
                                        Exception exBIG = null;
                                        // The text is upper-cased, trimmed, and has its single
                                        // quotes doubled to fit the SQL literal. It is then
                                        // matched against scenario NAME or TXT, and proceed is the
                                        // negation of the query's result.
                                        proceed = !bigQuery.GetScenariosByWhereClause("NAME = '" + txt.ToUpper().Trim().Replace("'", "''") + "' OR TXT = '" + txt.ToUpper().Trim().Replace("'", "''") + "'", ref AllListScenario, ref exBIG);
                                    }
                                }
                                else if (Address.Contains("GSM/" + (int)AddressKind.GSM_ServiceRequest))
                                {
                                    List<BIGMediaDB> listMedia = null;
                                    // For service requests proceed is the negation of a lookup of
                                    // message media whose PROPERTY_1 equals the value and whose
                                    // PROPERTY_2 is neither empty nor -1; a null value becomes an
                                    // empty string.
                                    proceed = !bigQuery.GetMediaByWhereClause("PROPERTY_1 = '" + (Value ?? "").Replace("'", "''") + "' AND KIND = " + (int)MediaKind.Messages + " AND ISNULL(PROPERTY_2, '') <> '' AND PROPERTY_2 <> '-1'", ref listMedia);
                                }
                                break;
                            case CardKind.CarPlate: //mail ricevuta (targha)
                                bigLogger.Log((int)EventsID.ksbIDDEV, "OnEventDeviceUpdated: request access from incoming plate " + Value);
                                // Plate requests go ahead unconditionally.
                                proceed = true;
                                break;
                            case CardKind.User:
                                bigLogger.Log((int)EventsID.ksbIDDEV, "OnEventDeviceUpdated: request access from user " + Value);
                                // User requests go ahead unconditionally; the value is read as a
                                // user ID further down.
                                proceed = true;
                                break;
                            default:
                                //nessuna azione
                                break;
                        }

                        if (proceed)
                        {
                            int ResultEvent = 0;
                            // Alternative requests are recorded with a fixed device event of 1.
                            int DevieEvent = 1;

                            bigLogger.Log((int)EventsID.ksbIDDEV, "OnEventDeviceUpdated: request accesss from " + Value + " with Address=" + Address);
                            List<BIGEnvironmentDB> envList = null;
                            bool retval = false;
                            string CustomerStaffUser = "";

                            if (kind == CardKind.User)
                            {
                                // For users the value is a user ID. The username is looked up for
                                // the history record; a value that is not a number throws in
                                // Convert.ToInt32 after the environment lookup has already run.
                                retval = bigQuery.GetEnvironmentsToOpenOnUserRequest(Value, InstanceGUID, Address, ref envList);

                                BIGUserDB user = null;
                                if (bigQuery.GetUserByID(Convert.ToInt32(Value), ref user))
                                {
                                    CustomerStaffUser = user.Username;
                                }
                            }
                            else
                                retval = bigQuery.GetEnvironmentsToOpenOnIncomingCallByCardCode(Value, kind, InstanceGUID, Address, ref envList);

                            if (retval)
                            {
                                // Access granted: each environment with a non-blank
                                // OpenDoorsCommand is opened in turn.
                                ResultEvent = (int)RESULTEVENT.ACCESS_GRANTED;

                                // CommandsAfter is passed by reference and shared by all
                                // environments in the loop.
                                int CommandsAfter = 0; //nessun comando successivo a quello di apertura

                                for (int i = 0; i < envList.Count; i++)
                                {
                                    bigLogger.Log((int)EventsID.ksbIDDEV, "OnEventDeviceUpdated Apertura ambiente : " + envList[i].NRoom + " with commands -> " + envList[i].OpenDoorsCommand);
                                    if (envList[i].OpenDoorsCommand.Trim() != "")
                                    {
                                        // After the commands run there is a 500 ms pause before
                                        // the history entry for that environment is written.
                                        ExecCommands(envList[i].OpenDoorsCommand, ref CommandsAfter);
                                        System.Threading.Thread.Sleep(500);

                                        // Phone and user requests get one history entry per opened
                                        // environment, with device ID -1 and the environment ID as
                                        // the last argument. Plate requests get none here.
                                        switch (kind)
                                        {
                                            case CardKind.Phone:
                                                BIGCardDB card1 = null;
                                                BIGCustomerStaffDB staff1 = null;
                                                // The phone entry stores only the number before the
                                                // first underscore, with the Phone kind.
                                                BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                                   ref bigSrv3,
                                                   ref bigQuery,
                                                   ref bigLogger,
                                                   -1,
                                                   "",
                                                   ManufacturerSystem.BigNotification, DeviceFamily.KSB_ROOM,
                                                   0, ResultEvent, DevieEvent,
                                                   AccessTimeStamp,
                                                   "",
                                                   "",
                                                   ref card1, ref staff1, cryptCustomerStaffData, DeviceEntranceExit.Undefined, true,
                                                   Value.Split('_')[0], kind, envList[i].ID);
                                                break;
                                            case CardKind.User:
                                                BIGCardDB card2 = null;
                                                BIGCustomerStaffDB staff2 = null;
                                                // The user entry stores the username under the
                                                // CustomerStaff kind instead of the raw ID.
                                                BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                                   ref bigSrv3,
                                                   ref bigQuery,
                                                   ref bigLogger,
                                                   -1,
                                                   "",
                                                   ManufacturerSystem.BigNotification, DeviceFamily.KSB_ROOM,
                                                   0, ResultEvent, DevieEvent,
                                                   AccessTimeStamp,
                                                   "",
                                                   "",
                                                   ref card2, ref staff2, cryptCustomerStaffData, DeviceEntranceExit.Undefined, true,
                                                   CustomerStaffUser, CardKind.CustomerStaff, envList[i].ID);
                                                break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Access denied: phone callers get a reply message, users go
                                // through the centralized check, and plates only get the denied
                                // result.
                                ResultEvent = (int)RESULTEVENT.ACCESS_DENIED_TO_DEVICE;
                                switch (kind)
                                {
                                    case CardKind.Phone:
                                        string destNum = Value;
                                        string destTxt = "";

                                        // The current thread's UI culture is set from country_code
                                        // so the Resources texts come out localized; it stays set
                                        // on this thread after the method returns.
                                        CultureInfo ci = new CultureInfo(country_code);
                                        System.Threading.Thread.CurrentThread.CurrentUICulture = ci;

                                        // On GSM or TGM relay addresses the reply goes to the
                                        // number before the first underscore, with the remaining
                                        // text appended to the unauthorized message. Elsewhere the
                                        // whole value is the number and the generic resource text
                                        // is used.
                                        if (Address.Contains("GSM/" + (int)AddressKind.GSM_Rele) || Address.Contains("TGM/" + (int)AddressKind.TGM_Rele))
                                        {
                                            string[] ALValue = Value.Split('_');
                                            destNum = ALValue[0];
                                            destTxt = Resources.Accesso_non_autorizzato + String.Join("_", ALValue.Skip(1).ToArray());
                                        }
                                        else
                                            destTxt = Resources.Nessun_accesso_associato_allo_;
                                        
                                        // GSM relay replies go out by SMS and TGM relay replies by
                                        // Telegram. Any other address builds a reply text but
                                        // sends nothing.
                                        if (Address.Contains("GSM/" + (int)AddressKind.GSM_Rele))
                                        {
                                            string hashKey = null;
                                            if (!bigQuery.SendSMS(InstanceGUID, destNum, destTxt, "", ref bigSrv3, ref hashKey))
                                            {
                                                bigLogger.Log((int)EventsID.xErrorBIGDBTC, "OnEventAddressUpdated: request access from phoneNumber " + destNum + ": unable to send message of response");
                                            }
                                        }
                                        else if (Address.Contains("TGM/" + (int)AddressKind.TGM_Rele))
                                        {
                                            List<BIGTelegramUsersDB> listTU = null;

                                            // The Telegram reply goes only to the first user whose
                                            // PHONE_NUMBER matches.
                                            if (bigQuery.GetTelegramUsersByWhereClause(" PHONE_NUMBER = '" + (destNum ?? "").Replace("'", "''") + "'", ref listTU))
                                            {
                                                string hashKey2 = null;
                                                if (!bigQuery.SendTelegram(InstanceGUID, listTU[0].Chatid.ToString(), destTxt, NotificationObjectKind.DirectMessage, 0, "", ref bigSrv3, ref hashKey2))
                                                {
                                                    bigLogger.Log((int)EventsID.xErrorBIGDBTC, "OnEventAddressUpdated: request access from phoneNumber " + destNum + ": unable to send message of response");
                                                }
                                            }

                                        }
                                        break;
                                    case CardKind.User:
                                        // The relay index is the second segment of the address
                                        // split on '/'. For example "X/7" gives 7, and a segment
                                        // that is not a number throws.
                                        int ReleIndex1 = Convert.ToInt32(Address.Split('/')[1]);
                                        // The centralized check may change ResultEvent by
                                        // reference for this user before it is recorded.
                                        bigQuery.GetAccessResultOnDeviceCentralized(null, ReleIndex1, 0, CustomerStaffUser, ref ResultEvent);

                                        BIGCardDB card1 = null;
                                        BIGCustomerStaffDB staff1 = null;
                                        BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                           ref bigSrv3,
                                           ref bigQuery,
                                           ref bigLogger,
                                           -1,
                                           "",
                                           ManufacturerSystem.BigNotification, DeviceFamily.KSB_ROOM,
                                           0, ResultEvent, DevieEvent,
                                           AccessTimeStamp,
                                           "",
                                           "",
                                           ref card1, ref staff1, cryptCustomerStaffData, DeviceEntranceExit.Undefined, true,
                                           CustomerStaffUser, CardKind.CustomerStaff, ReleIndex1);
                                        break;
                                }
                            }

                            BIGCardDB card = null;
                            BIGCustomerStaffDB staff = null;
                            string InstanceGUIDNotification = null;
                            string NotificationAddress = "";

                            // After either outcome, an alternative address linked to a device also
                            // gets a device-level history entry and follow-up actions. The entry
                            // holds the raw value and kind.
                            BIGDeviceDB currentDevice = ((AlternativeAccessAddressDevices)alternativeAccessAddresses[InstanceGUID + "_" + Address]).Device;
                            bigLogger.Log((int)EventsID.ksbIDDEV, "OnEventDeviceUpdated current device = null?" + (currentDevice == null).ToString());

                            if (currentDevice != null)
                            {
                                BIG.Calrara.BIGPMSInterface.Static.AccessControl.GetNotificationInstanceGUIDAddress(currentDevice, ref InstanceGUIDNotification, ref NotificationAddress);
                                BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(
                                    ref bigSrv3, ref bigQuery,
                                    ref bigLogger,
                                    currentDevice.ID,
                                    currentDevice.GetCustomDescription(1, ""),
                                    currentDevice.ManufacturerSystem, currentDevice.DeviceFamily, 0, ResultEvent, DevieEvent, AccessTimeStamp, InstanceGUIDNotification, NotificationAddress, ref card, ref staff, cryptCustomerStaffData, currentDevice.EntranceExit, true, Value, kind);

                                List<BIGCardDB> listcardDB = null;
                                // The cards with this code and kind decide the follow-up. The
                                // first card's ID and type go to the actions, while the Bed filter
                                // reads the manufacturer and type of the card returned by
                                // RegisterAccessHistory.
                                bigQuery.GetCardsByCardCodesAndCardKind(Value, kind, ref listcardDB);

                                if (listcardDB.Count > 0)
                                {
                                    if (card.ManufacturerSystem != ManufacturerSystem.Bed ||
                                        (card.ManufacturerSystem == ManufacturerSystem.Bed && execActionOnAccessByType.Contains(Convert.ToString((int)card.CardType))))
                                    {
                                        ExecActionAfterAccessOnDevice(currentDevice, ResultEvent, DevieEvent, listcardDB[0].ID, 0, listcardDB[0].CardType, staff,
                                            AccessTimeStamp, Value, kind);
                                    }
                                }
                                else
                                {
                                    // When no card matches, actions still run with ID 0 and
                                    // CardType.Master.
                                    ExecActionAfterAccessOnDevice(currentDevice, ResultEvent, DevieEvent, 0, 0, CardType.Master, staff, AccessTimeStamp, Value, kind);
                                }
                            }
                        }
                    }

                    #endregion
                }
            }
            catch (Exception exc)
            {
                // The log holds the class name, the key, the value and the exception message;
                // nothing is rethrown.
                bigLogger.Log((int)EventsID.xErrorBIGDBTC, GetType().Name, "OnEventDeviceUpdated (" + InstanceGUID + "_" + Address + " " + Value + ")", exc.Message);
            }
        }
        #endregion

        #region CONTROLLER TIMER
        /// <summary>
        /// The timer fires once per start, because it is stopped first. It then empties
        /// ignoreAccessAddresses, so any address still waiting to skip one event is processed
        /// normally again.
        /// </summary>
        private void timerIgnoreAddressesSuite_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerIgnoreAddressesSuite.Stop();
            if (ignoreAccessAddresses != null)
                ignoreAccessAddresses.Clear();
        }

        #endregion
    }
}

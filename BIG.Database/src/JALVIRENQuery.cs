/*
 * Queues card-programming work for access-control devices: for each device it builds a payload
 * that fits the device's manufacturer system and gateway kind, and hands it to
 * AddFailedBusOperation together with an address. The entry point by environment ID first checks
 * that the card's link to that environment exists, is valid and is not locked. The second overload
 * loads the environment's access-control devices and calls AccessControl_WriteCardToTransponder
 * once per device. It then marks the card as bus-written and valid, and saves it. InstanceGUIDs is
 * passed by ref through every level and collects, without duplicates, the instance GUID of each
 * device whose operation was accepted.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using static BIG.Static.AccessControl;
using BIG.Shared.Classes;
using System.Net.Sockets;
using Gateways = BIG.Static.Gateways;

namespace BIG.Database
{
      public partial class BIGQuery
    {
        /// <summary>
        /// Chooses a payload format from Device.ManufacturerSystem and, for most systems, from
        /// Device.GatewayKind and AccessStrategy as well. Each queued operation uses
        /// OperationKind_Write, FailedBusOperation_Priority_Min and the caller's RequestGUID. When
        /// AddFailedBusOperation returns true, the device's InstanceGUID is added to InstanceGUIDs;
        /// when it returns false, only a log line is written. The method returns nothing, so
        /// callers cannot tell whether anything was queued.
        /// </summary>
        public void AccessControl_WriteCardToTransponder(string Username, int IDTimeSlot, ulong CardNumber, DateTime CardExpirationDate, BIGDeviceDB Device, FailedBusOperation_Priority Priority, ref List<string> InstanceGUIDs, string RequestGUID = "", int IDCustomer = 0, string CardCode = "", int MaxConnections = 0, string CardUID = "00000000")
        {
            // Receives the out error from GetCustomerStaffByID in the Mikrotik branch; nothing
            // else reads or sets it.
            Exception ex = null;

            // Written once per device before any branching; every logging call is skipped when no
            // logger is configured.
            if (_bigLogger != null)
                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "]");

            // A manufacturer system that no case lists falls out of the switch with nothing queued
            // and nothing logged beyond the entry above.
            switch (Device.ManufacturerSystem)
            {
                // Both MyHome variants share one path. A Crono4 gateway gets a key-code update
                // built by BIGTransponderMAC, and a Building_Net gateway on a door-entry device
                // gets a fixed-width user-table record. Any other gateway kind or strategy queues
                // nothing.
                case ManufacturerSystem.ManufacturerSystem_CalraViaMyHome:
                case ManufacturerSystem.ManufacturerSystem_CalraViaMyHomeAlternative:
                    if (Device.GatewayKind == (int)Gateways.CalraViaMyHome.GatewayKind.Crono4)
                    {
                        // A fresh transponder object is cleared and given only this card's key
                        // code, so the generated update carries this single card. ACC1 comes from
                        // the device access code and ACC14 from its GuestData.
                        BIGTransponderMAC tm = new BIGTransponderMAC();
                        tm.ClearKeyCodes();
                        tm.AddKeyCode(CardNumber);
                        tm.ACC1_Address = Device.AccessCode;
                        tm.ACC14_Address = Device.GuestData;

                        string queue = "";
                        // The update string becomes the operation payload. The remote address
                        // returned through the out parameter is turned into the bus address by
                        // this gateway's GenerateGenericAddressString.
                        queue = tm.GetStringForUpdateKeyCodes(0, true, true, out string remoteAddress);

                        if (AddFailedBusOperation(Gateways.CalraViaMyHome.GenerateGenericAddressString(remoteAddress), Device.InstanceGUID, queue, OperationKind.OperationKind_Write, Username, FailedBusOperation_Kind.FailedBusOperation_Crono4, FailedBusOperation_Priority.FailedBusOperation_Priority_Min, RequestGUID))
                        {
                            // The Contains check keeps each device GUID in the shared list once,
                            // even across repeated calls for several cards or environments.
                            if (!InstanceGUIDs.Contains(Device.InstanceGUID))
                                InstanceGUIDs.Add(Device.InstanceGUID);
                        }
                        else
                        {
                            if (_bigLogger != null)
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "] UNABLE TO ADD FAILED BUS OPERATION!");
                        }
                    }
                    else if (Device.GatewayKind == (int)Gateways.CalraViaMyHome.GatewayKind.Building_Net && Device.AccessStrategy == AccessStrategy.AccessStrategy_DoorEntry)
                    {
                        // Both staff IDs stay zero here, so their two fields in the record below
                        // are always "000000".
                        int IDInternalStaff = 0;
                        int IDExternalStaff = 0;

                        // Record layout: card number left-padded to six digits, then day, month,
                        // year, hour and minute, then time slot, internal staff and external staff
                        // as six-digit fields, then CardUID. A time slot of zero or below is
                        // written as "000000". Example: card 1234, day 5, month 3, hour 9, minute
                        // 7, slot 12 gives "001234" "05" "03" + year + "09" "07" "000012" "000000"
                        // "000000" + "00000000". PadLeft never truncates, so a four-digit year
                        // stays four characters and a card number longer than six digits shifts
                        // every later field.
                        string CardData = CardNumber.ToString().PadLeft(6, '0') + CardExpirationDate.Day.ToString().PadLeft(2, '0') +
                            CardExpirationDate.Month.ToString().PadLeft(2, '0') + CardExpirationDate.Year.ToString().PadLeft(2, '0') +
                            CardExpirationDate.Hour.ToString().PadLeft(2, '0') + CardExpirationDate.Minute.ToString().PadLeft(2, '0') +
                            (IDTimeSlot > 0 ? IDTimeSlot.ToString().PadLeft(6, '0') : "000000") +
                            (IDInternalStaff > 0 ? IDInternalStaff.ToString().PadLeft(6, '0') : "000000") +
                            (IDExternalStaff > 0 ? IDExternalStaff.ToString().PadLeft(6, '0') : "000000") +
                            CardUID;

                        // The record is addressed to Device.GuestData and queued as a user-table
                        // operation.
                        if (AddFailedBusOperation(Device.GuestData, Device.InstanceGUID, CardData, OperationKind.OperationKind_Write, Username, FailedBusOperation_Kind.FailedBusOperation_UserTable, FailedBusOperation_Priority.FailedBusOperation_Priority_Min, RequestGUID))
                        {
                            if (!InstanceGUIDs.Contains(Device.InstanceGUID))
                                InstanceGUIDs.Add(Device.InstanceGUID);
                        }
                        else
                        {
                            if (_bigLogger != null)
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "] UNABLE TO ADD FAILED BUS OPERATION!");
                        }
                    }
                    break;

                // Dahua devices need no gateway or strategy check. The address is "DAHUA/" +
                // device ID + "/2" and the payload is the plain decimal card number; for example,
                // device 15 with card 1234 gives "DAHUA/15/2" and "1234".
                case ManufacturerSystem.ManufacturerSystem_Dahua:
                    if (AddFailedBusOperation("DAHUA/" + Device.ID.ToString() + "/2", Device.InstanceGUID, CardNumber.ToString(), OperationKind.OperationKind_Write, Username,
                        FailedBusOperation_Kind.FailedBusOperation_Dahua_Badge, FailedBusOperation_Priority.FailedBusOperation_Priority_Min, RequestGUID))
                    {
                        if (!InstanceGUIDs.Contains(Device.InstanceGUID))
                            InstanceGUIDs.Add(Device.InstanceGUID);
                    }
                    else
                    {
                        if (_bigLogger != null)
                            _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "] UNABLE TO ADD FAILED BUS OPERATION!");
                    }
                    break;

                // Both systems use the same BIGTransponderMAC key-code path as MyHome, but with
                // the CalraVia gateway enum and address helper. Only Crono4 gateways are handled;
                // other kinds queue nothing.
                case ManufacturerSystem.ManufacturerSystem_CalraVia:
                case ManufacturerSystem.ManufacturerSystem_GewissCalraVia:
                    if (Device.GatewayKind == (int) Gateways.CalraVia.GatewayKind.Crono4)
                    {
                        BIGTransponderMAC tm = new BIGTransponderMAC();
                        tm.ClearKeyCodes();
                        tm.AddKeyCode(CardNumber);
                        tm.ACC1_Address = Device.AccessCode;
                        tm.ACC14_Address = Device.GuestData;

                        string queue = "";
                        queue = tm.GetStringForUpdateKeyCodes(0, true, true, out string remoteAddress);

                        if (AddFailedBusOperation(Gateways.CalraVia.GenerateGenericAddressString(remoteAddress), Device.InstanceGUID, queue, OperationKind.OperationKind_Write, Username, FailedBusOperation_Kind.FailedBusOperation_Crono4, FailedBusOperation_Priority.FailedBusOperation_Priority_Min, RequestGUID))
                        {
                            if (!InstanceGUIDs.Contains(Device.InstanceGUID))
                                InstanceGUIDs.Add(Device.InstanceGUID);
                        }
                        else
                        {
                            if (_bigLogger != null)
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "] UNABLE TO ADD FAILED BUS OPERATION!");
                        }
                    }
                    break;

                // The AzureWave variant handles only Crono4 gateways and builds its address with
                // its own gateway helper.
                case ManufacturerSystem.ManufacturerSystem_CalraViaMyHomeAzureWave:
                    if (Device.GatewayKind == (int)Gateways.CalraViaMyHomeAzureWave.GatewayKind.Crono4)
                    {
                        BIGTransponderMAC tm = new BIGTransponderMAC();
                        tm.ClearKeyCodes();
                        tm.AddKeyCode(CardNumber);
                        tm.ACC1_Address = Device.AccessCode;
                        tm.ACC14_Address = Device.GuestData;

                        string queue = "";
                        queue = tm.GetStringForUpdateKeyCodes(0, true, true, out string remoteAddress);

                        if (AddFailedBusOperation(Gateways.CalraViaMyHomeAzureWave.GenerateGenericAddressString(remoteAddress), Device.InstanceGUID, queue, OperationKind.OperationKind_Write, Username, FailedBusOperation_Kind.FailedBusOperation_Crono4, FailedBusOperation_Priority.FailedBusOperation_Priority_Min, RequestGUID))
                        {
                            if (!InstanceGUIDs.Contains(Device.InstanceGUID))
                                InstanceGUIDs.Add(Device.InstanceGUID);
                        }
                        else
                        {
                            if (_bigLogger != null)
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "] UNABLE TO ADD FAILED BUS OPERATION!");
                        }
                    }
                    break;

                // Class A devices use BIGTransponder with time-slot data instead of a key-code
                // update, and they also accept Building_Net door-entry devices. The gateway kind
                // is compared against the CalraVia enum.
                case ManufacturerSystem.ManufacturerSystem_CalraViaClassA:
                    if (Device.GatewayKind == (int)Gateways.CalraVia.GatewayKind.Crono4)
                    {
                        BIGTransponder tm = new BIGTransponder();

                        // Without a matching time slot, nothing is queued and the unknown slot is
                        // logged.
                        if (GetTimeSlotByID(IDTimeSlot, out BIGTimeSlotDB ts))
                        {
                            // The device's manufacturer, family and program version are copied
                            // onto the transponder before the time-slot fill, which receives it by
                            // ref. If the fill returns false, nothing is queued and nothing is
                            // logged.
                            tm.ManufacturerSystem = Device.ManufacturerSystem;
                            tm.DeviceFamily = Device.DeviceFamily;
                            tm.ProgramVersion = Device.ProgramVersion;

                            if (AccessControl_FillTransponderWithTimeSlot24Data(ref tm, ts))
                            {
                                if (_bigLogger != null)
                                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to manufacturer " + Device.ManufacturerSystem.ToString() + " filltransponder ok...");

                                // A tag is queued only when the device is not the known device
                                // with code 20468 from IDKnowDevice. It must also be either not a
                                // door-entry device or from the Melveto device family. Door-entry
                                // devices of other families are skipped without logging.
                                if (Device.IDMelvetoDevice != IDKnowDevice("MELVETO", DeviceFamily.DeviceFamily_Melveto, ManufacturerSystem.ManufacturerSystem_Melveto, 20468) &&
                                    (Device.AccessStrategy != AccessStrategy.AccessStrategy_DoorEntry || Device.DeviceFamily == DeviceFamily.DeviceFamily_Melveto))
                                {
                                    if (_bigLogger != null)
                                        _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to manufacturer " + Device.ManufacturerSystem.ToString() + " add failed bus operation...");

                                    // The payload comes from GetStringForAddTag with the decimal
                                    // card number and the expiration date. It is addressed to
                                    // Device.GuestData and queued as a Crono4 user-card operation.
                                    if (AddFailedBusOperation(Device.GuestData, Device.InstanceGUID, tm.GetStringForAddTag(CardNumber.ToString(), CardExpirationDate),
                                        OperationKind.OperationKind_Write, Username, FailedBusOperation_Kind.FailedBusOperation_Crono4_UserCardUse,
                                        FailedBusOperation_Priority.FailedBusOperation_Priority_Min, RequestGUID))
                                    {
                                        if (!InstanceGUIDs.Contains(Device.InstanceGUID))
                                            InstanceGUIDs.Add(Device.InstanceGUID);
                                    }
                                    else
                                    {
                                        if (_bigLogger != null)
                                            _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "] UNABLE TO ADD FAILED BUS OPERATION!");
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (_bigLogger != null)
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to manufacturer " + Device.ManufacturerSystem.ToString() + " timeslot " + IDTimeSlot.ToString() + " unknown!");
                        }
                    }
                    else if (Device.GatewayKind == (int)Gateways.CalraVia.GatewayKind.Building_Net && Device.AccessStrategy == AccessStrategy.AccessStrategy_DoorEntry)
                    {
                        int IDInternalStaff = 0;
                        int IDExternalStaff = 0;

                        // Uses the same fixed-width layout as the MyHome Building_Net record:
                        // six-digit card, date and time parts, three six-digit ID fields and
                        // CardUID.
                        string CardData = CardNumber.ToString().PadLeft(6, '0') + CardExpirationDate.Day.ToString().PadLeft(2, '0') +
                            CardExpirationDate.Month.ToString().PadLeft(2, '0') + CardExpirationDate.Year.ToString().PadLeft(2, '0') +
                            CardExpirationDate.Hour.ToString().PadLeft(2, '0') + CardExpirationDate.Minute.ToString().PadLeft(2, '0') +
                            (IDTimeSlot > 0 ? IDTimeSlot.ToString().PadLeft(6, '0') : "000000") +
                            (IDInternalStaff > 0 ? IDInternalStaff.ToString().PadLeft(6, '0') : "000000") +
                            (IDExternalStaff > 0 ? IDExternalStaff.ToString().PadLeft(6, '0') : "000000") +
                            CardUID;

                        if (AddFailedBusOperation(Device.GuestData, Device.InstanceGUID, CardData, OperationKind.OperationKind_Write, Username, FailedBusOperation_Kind.FailedBusOperation_UserTable, FailedBusOperation_Priority.FailedBusOperation_Priority_Min, RequestGUID))
                        {
                            if (!InstanceGUIDs.Contains(Device.InstanceGUID))
                                InstanceGUIDs.Add(Device.InstanceGUID);
                        }
                        else
                        {
                            if (_bigLogger != null)
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "] UNABLE TO ADD FAILED BUS OPERATION!");
                        }                        
                    }
                    break;

                // For Mikrotik, the payload comes from the customer staff record rather than the
                // card number, and it is addressed to "MIKROTIK/" + device ID + "/1".
                case ManufacturerSystem.ManufacturerSystem_MikrotikHotspot:
                    //Dati da scrivere su mikrotik
                    string tagCard = "";

                    // When the staff lookup fails, this device gets no operation and no failure
                    // log.
                    if (GetCustomerStaffByID(IDCustomer, out BIGCustomerStaffDB cs, out ex, false))
                    {
                        // CardCode is matched against the personal email first, which uses
                        // Password, and then the work email, which uses Password2. With
                        // MaxConnections 3 the payload ends in "sharedUsers=3". If both emails
                        // equal CardCode, the personal one wins.
                        if (cs.EmailPersonal == CardCode)
                            tagCard = "name=" + CardCode + "|" + "password=" + cs.Password + "|" + "sharedUsers=" + MaxConnections.ToString();
                        else
                        {
                            if (cs.EmailWork == CardCode)
                                tagCard = "name=" + CardCode + "|" + "password=" + cs.Password2 + "|" + "sharedUsers=" + MaxConnections.ToString();
                        }

                        // An empty tagCard means CardCode matched neither email; the device is
                        // then skipped without logging.
                        if (tagCard != "")
                        {
                            if (AddFailedBusOperation("MIKROTIK/" + Device.ID.ToString() + "/1", Device.InstanceGUID, tagCard,
                                OperationKind.OperationKind_Write, Username, FailedBusOperation_Kind.FailedBusOperation_Mikrotik,
                                FailedBusOperation_Priority.FailedBusOperation_Priority_Min, RequestGUID))
                            {
                                if (!InstanceGUIDs.Contains(Device.InstanceGUID))
                                    InstanceGUIDs.Add(Device.InstanceGUID);
                            }
                            else
                            {
                                if (_bigLogger != null)
                                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "] UNABLE TO ADD FAILED BUS OPERATION!");
                            }
                        }
                    }
                    break;

                // 3MC devices skip the gateway-kind check. Only door-entry devices are handled,
                // and they get the same user-table record as the Building_Net paths.
                case ManufacturerSystem.ManufacturerSystem_CalraVia3MC:
                    if (Device.AccessStrategy == AccessStrategy.AccessStrategy_DoorEntry)
                    {
                        int IDInternalStaff = 0;
                        int IDExternalStaff = 0;

                        // Built field by field exactly like the Building_Net records above,
                        // including the untruncated card number and the four-digit year.
                        string CardData = CardNumber.ToString().PadLeft(6, '0') + CardExpirationDate.Day.ToString().PadLeft(2, '0') +
                            CardExpirationDate.Month.ToString().PadLeft(2, '0') + CardExpirationDate.Year.ToString().PadLeft(2, '0') +
                            CardExpirationDate.Hour.ToString().PadLeft(2, '0') + CardExpirationDate.Minute.ToString().PadLeft(2, '0') +
                            (IDTimeSlot > 0 ? IDTimeSlot.ToString().PadLeft(6, '0') : "000000") +
                            (IDInternalStaff > 0 ? IDInternalStaff.ToString().PadLeft(6, '0') : "000000") +
                            (IDExternalStaff > 0 ? IDExternalStaff.ToString().PadLeft(6, '0') : "000000") +
                            CardUID;

                        if (AddFailedBusOperation(Device.GuestData, Device.InstanceGUID, CardData, OperationKind.OperationKind_Write, Username, FailedBusOperation_Kind.FailedBusOperation_UserTable, FailedBusOperation_Priority.FailedBusOperation_Priority_Min, RequestGUID))
                        {
                            if (!InstanceGUIDs.Contains(Device.InstanceGUID))
                                InstanceGUIDs.Add(Device.InstanceGUID);
                        }
                        else
                        {
                            if (_bigLogger != null)
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "] UNABLE TO ADD FAILED BUS OPERATION!");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes a card to one environment given only its ID. It returns false when the
        /// card-environment link is missing, invalid or locked, and in those cases no device is
        /// touched and the card is not saved. Otherwise it returns the result of the overload
        /// below.
        /// </summary>
        public bool AccessControl_WriteCardToEnvironmentTransponders(string Username, BIGCardDB CurrentCard, int IDEnvironment,
            FailedBusOperation_Priority Priority, ref List<string> InstanceGUIDs)
        {
            bool Out = false;

            // The link is looked up by card number and environment ID; its IsValid, Locked and
            // IDTimeSlot values drive what happens next.
            if (GetCardEnvironmentByCardNumberAndEnvironmentID(CurrentCard.CardNumber, IDEnvironment, out BIGCardEnvironmentDB CardEnv))
            {
                if (CardEnv.IsValid && !CardEnv.Locked)
                    Out = AccessControl_WriteCardToEnvironmentTransponders(Username, CurrentCard, CardEnv, Priority, ref InstanceGUIDs);
            }
            else
            {
                Out = false;
            }

            return Out;
        }

        /// <summary>
        /// Writes the card to every access-control device of the linked environment, using the
        /// link's time slot and the card's expiry, customer, code, connection limit and UID. It
        /// returns true unless an exception is thrown. If the device lookup returns false, it still
        /// returns true, with nothing written and the card unchanged.
        /// </summary>
        public bool AccessControl_WriteCardToEnvironmentTransponders(string Username, BIGCardDB CurrentCard, BIGCardEnvironmentDB CardEnv,
            FailedBusOperation_Priority Priority, ref List<string> InstanceGUIDs)
        {
            bool Out = true;

            try
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_WriteCardToEnvironmentTransponders card " + CurrentCard.CardNumber.ToString() + " on environment " + CardEnv.IDEnvironment.ToString());


                // The device list comes from the environment ID stored on the card-environment
                // link.
                if (GetAccessControlDevicesByIDEnvironment(CardEnv.IDEnvironment, out List<BIGDeviceDB> devices))
                {
                    for (int i = 0; i < devices.Count; i++)
                    {
                        // RequestGUID is passed as an empty string here. Because the per-device
                        // call returns nothing, a device whose operation could not be queued does
                        // not change the result.
                        AccessControl_WriteCardToTransponder(Username, CardEnv.IDTimeSlot, CurrentCard.CardNumber, CurrentCard.ExpirationDate, devices[i], Priority, ref InstanceGUIDs,
                            "", CurrentCard.IDCustomer, CurrentCard.CardCode, CurrentCard.MaxConnection, CurrentCard.CardUID);
                    }

                    // Both flags are set after the loop no matter how many operations were
                    // accepted, including when the device list is empty, and SaveChanges persists
                    // them under Username.
                    CurrentCard.BusWritten = true;
                    CurrentCard.IsValid = true;

                    CurrentCard.SaveChanges(Username);
                }
            }
            catch (Exception ex)
            {
                // An exception from the device lookup, a per-device write or the save is logged
                // and turns the result into false. Devices handled earlier in the loop keep their
                // queued operations, and their GUIDs remain in InstanceGUIDs.
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "AccessControl_WriteCardToTransponder, exception: ", ex.Message);
                Out = false;
            }
            return Out;
        }

    }
}

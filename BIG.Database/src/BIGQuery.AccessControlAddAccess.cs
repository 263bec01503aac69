/*
 * Grants and revokes a card's access to environments and to the transponder devices behind them.
 * Removal builds a command string for each device according to its manufacturer system and queues
 * it through AddFailedBusOperation. The GUID of each device instance whose operation was accepted
 * is added to the caller's InstanceGUIDs list. Granting access finds or creates the
 * card-environment link, checks manufacturer compatibility and access limits, may convert the
 * card's manufacturer system and state, and saves the link. It then writes the card to the
 * environment's transponders through AccessControl_WriteCardToEnvironmentTransponders. Area grants
 * add the card to the area, then run the environment grant for each environment in it.
 */
using System;
using System.Collections.Generic;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Gateways;
using BIG.Database.Classes;

namespace BIG.Database {
    public partial class BIGQuery {
        

        #region AccessControl
        /// <summary>
        /// Queues one removal command for one device, chosen by Device.ManufacturerSystem; a system
        /// not listed in the switch gets nothing queued. InstanceGUIDs gains Device.InstanceGUID
        /// only when AddFailedBusOperation returns true, and never twice. Every case queues at IDLE
        /// priority except DAF, which queues at Keypad priority and reads the Priority argument
        /// only to pick its address suffix.
        /// </summary>
        public void AccessControl_RemoveCardFromTransponder(string Username, ulong CardNumber, BIGDeviceDB Device, BIG.Static.Enum.FailedBusOperation_Priority Priority, ref List<string> InstanceGUIDs, string CardUID, string CardCode = "") {
            switch (Device.ManufacturerSystem) {
                case Static.Enum.ManufacturerSystem.CAS:
                case Static.Enum.ManufacturerSystem.SNF:
                    {
                        // The key-code list is emptied and then holds only this card number, so
                        // the generated string carries just this one removal; the device's
                        // AccessCode and GuestData become the two addresses of the builder.
                        Static.AccessControl.BIGTransponderMAC TransponderMAC = new Static.AccessControl.BIGTransponderMAC();
                        TransponderMAC.ClearKeyCodes();
                        TransponderMAC.AddKeyCode(CardNumber);
                        TransponderMAC.ACC1_Address = Device.AccessCode;
                        TransponderMAC.ACC14_Address = Device.GuestData;
                        string strValue = "";
                        string deviceAddress = "";
                        // Badge and Keys differ only in the second flag passed to
                        // GetStringForUpdateKeyCodes; for any other strategy strValue and
                        // deviceAddress stay empty strings and are still passed to
                        // AddFailedBusOperation.
                        if (Device.AccessStrategy == Static.Enum.AccessStrategy.Badge)
                            strValue = TransponderMAC.GetStringForUpdateKeyCodes((int)Static.Enum.OperationKind_WriteKeyCode.MAC_RF_Mod_READ_REMOVE, true, false, out deviceAddress);
                        else if (Device.AccessStrategy == Static.Enum.AccessStrategy.Keys)
                            strValue = TransponderMAC.GetStringForUpdateKeyCodes((int)Static.Enum.OperationKind_WriteKeyCode.MAC_RF_Mod_READ_REMOVE, false, false, out deviceAddress);
                        // The target address is the deviceAddress returned by the builder, not a
                        // field of the device record, and the operation is stored as E2Code.
                        if (AddFailedBusOperation(deviceAddress, Device.InstanceGUID, strValue, Static.Enum.OperationKind.SendCommand, Username, Static.Enum.FailedBusOperation_Kind.E2Code, Static.Enum.FailedBusOperation_Priority.IDLE) && !InstanceGUIDs.Contains(Device.InstanceGUID))
                            InstanceGUIDs.Add(Device.InstanceGUID);
                    }
                    break;

                case Static.Enum.ManufacturerSystem.IN9:
                case Static.Enum.ManufacturerSystem.VER:
                case Static.Enum.ManufacturerSystem.QAZ:
                case Static.Enum.ManufacturerSystem.LUV:
                case Static.Enum.ManufacturerSystem.GHT:
                case Static.Enum.ManufacturerSystem.DOM:
                case Static.Enum.ManufacturerSystem.ELK_EXTERNAL:
                case Static.Enum.ManufacturerSystem.EUT:
                case Static.Enum.ManufacturerSystem.IN2:
                case Static.Enum.ManufacturerSystem.CMD:
                    {
                        // The remove string depends on the device's manufacturer system, family
                        // and program version, so all three are copied onto the transponder
                        // builder before GetStringForRemoveTag is called.
                        BIG.Static.AccessControl.BIGTransponder BIGTransponder = new Static.AccessControl.BIGTransponder();
                        BIGTransponder.ManufacturerSystem = Device.ManufacturerSystem;
                        BIGTransponder.DeviceFamily = Device.DeviceFamily;
                        BIGTransponder.ProgramVersion = Device.ProgramVersion;

                        // A device whose IDMelvetoDevice equals the ID returned by IDKnowDevice
                        // for these fixed arguments makes the whole method return at once, so
                        // nothing is queued and InstanceGUIDs is unchanged.
                        if (Device.IDMelvetoDevice == IDKnowDevice("MELVETO", Static.Enum.DeviceFamily.IP, Static.Enum.ManufacturerSystem.VER, 20468))
                            return;

                        // The decimal card number is wrapped by GetStringForRemoveTag and sent to
                        // the device's GuestData address as a WMBus operation.
                        if (AddFailedBusOperation(Device.GuestData, Device.InstanceGUID, BIGTransponder.GetStringForRemoveTag(CardNumber.ToString()), Static.Enum.OperationKind.SendCommand, Username, Static.Enum.FailedBusOperation_Kind.WMBus, Static.Enum.FailedBusOperation_Priority.IDLE) && !InstanceGUIDs.Contains(Device.InstanceGUID))
                            InstanceGUIDs.Add(Device.InstanceGUID);

                    }
                    break;

                case Static.Enum.ManufacturerSystem.VIM:
                    {
                        // Only Badge-strategy devices get a removal here; any other strategy
                        // leaves the method with nothing queued and nothing logged.
                        if (Device.AccessStrategy == Static.Enum.AccessStrategy.Badge)
                        {
                            // Payload layout: the card number zero-padded to six digits, then 28
                            // zeros, then CardUID left-padded with zeros to eight characters. For
                            // example, card 1234 with UID "AB12" gives "001234", 28 zeros, then
                            // "0000AB12", 42 characters in all. PadLeft never truncates, so longer
                            // values lengthen the string, and CardUID must not be null.
                            string strValue = new string('0', 28);
                            strValue = CardNumber.ToString().PadLeft(6, '0') + strValue + CardUID.PadLeft(8, '0');
                            if (AddFailedBusOperation(Device.GuestData, Device.InstanceGUID, strValue, Static.Enum.OperationKind.SendCommand, Username, Static.Enum.FailedBusOperation_Kind.WMBus, Static.Enum.FailedBusOperation_Priority.IDLE))
                            {
                                if (!InstanceGUIDs.Contains(Device.InstanceGUID))
                                    InstanceGUIDs.Add(Device.InstanceGUID);
                            }
                            else
                            {
                                // In this branch a rejected queue attempt is logged as a warning
                                // with the card, device description, physical address and
                                // manufacturer.
                                if (_bigLogger != null)
                                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "AccessControl_RemoveCardFromTransponder card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "] " + "UNABLE TO ADD FAILED BUS OPERATION!");
                            }
                        }
                    }
                    break;
                case Static.Enum.ManufacturerSystem.VIA:
                    {
                        // The address is a generic one built from "1" by the gateway helper rather
                        // than taken from the device record, and the payload is the bare decimal
                        // card number; only InstanceGUID comes from Device.
                        if (AddFailedBusOperation(CalraViaMyHome.GenerateGenericAddressString(1.ToString()), Device.InstanceGUID, CardNumber.ToString(), Static.Enum.OperationKind.SendCommand, Username, Static.Enum.FailedBusOperation_Kind.E2Code, Static.Enum.FailedBusOperation_Priority.IDLE) && !InstanceGUIDs.Contains(Device.InstanceGUID))
                            InstanceGUIDs.Add(Device.InstanceGUID);
                    }
                    break;
                case Static.Enum.ManufacturerSystem.PRT:
                case Static.Enum.ManufacturerSystem.DAH:
                    {
                        // PRT and DAH share an address made of a fixed prefix, the device ID and
                        // "/3"; device ID 17, for example, ends in "/17/3". The payload is the
                        // decimal card number.
                        if (AddFailedBusOperation("DAHUA/" + Device.ID.ToString() + "/3", Device.InstanceGUID, CardNumber.ToString(), Static.Enum.OperationKind.SendCommand, Username, Static.Enum.FailedBusOperation_Kind.E2Code, Static.Enum.FailedBusOperation_Priority.IDLE) && !InstanceGUIDs.Contains(Device.InstanceGUID))
                            InstanceGUIDs.Add(Device.InstanceGUID);
                    }
                    break;
                    case Static.Enum.ManufacturerSystem.SPR:
                    case Static.Enum.ManufacturerSystem.CWS:
                    {
                        if (Device.AccessStrategy == Static.Enum.AccessStrategy.Badge)
                        {
                            // Payload is the card number zero-padded to six digits followed by 34
                            // zeros. For example, card 42 gives "000042" plus 34 zeros, 40
                            // characters. As with VIM, only Badge-strategy devices are queued, and
                            // a rejection is logged.
                            string strValue = new string('0', 34);
                            strValue = CardNumber.ToString().PadLeft(6, '0') + strValue;
                            if (AddFailedBusOperation(Device.GuestData, Device.InstanceGUID, strValue, Static.Enum.OperationKind.SendCommand, Username, Static.Enum.FailedBusOperation_Kind.WMBus, Static.Enum.FailedBusOperation_Priority.IDLE))
                            {
                                if (!InstanceGUIDs.Contains(Device.InstanceGUID))
                                    InstanceGUIDs.Add(Device.InstanceGUID);
                            }
                            else
                            {
                                if (_bigLogger != null)
                                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_WARNING, "AccessControl_RemoveCardFromTransponder card " + CardNumber.ToString() + " to device " + Device.Description + " (" + Device.PhysicalAddress + ") [" + Device.ManufacturerSystem.ToString() + "] " + "UNABLE TO ADD FAILED BUS OPERATION!");
                            }
                        }
                    }
                    break;
                case Static.Enum.ManufacturerSystem.DAF:
                    {
                        // The address ends in "/2" unless the caller's Priority is IDLE, which
                        // switches it to "/4". For example, device 5 called at PMS priority gets
                        // ".../5/2", and at IDLE ".../5/4". The payload is CardCode, which
                        // defaults to an empty string, and the stored priority is always Keypad.
                        string devicePriority = "MIKROTIK/" + Device.ID.ToString() + "/2";
                        if (Priority == Static.Enum.FailedBusOperation_Priority.IDLE)
                            devicePriority = "MIKROTIK/" + Device.ID.ToString() + "/4";
                        if (AddFailedBusOperation(devicePriority, Device.InstanceGUID, CardCode, Static.Enum.OperationKind.SendCommand, Username, Static.Enum.FailedBusOperation_Kind.ComposizioneRF, Static.Enum.FailedBusOperation_Priority.Keypad, "") && !InstanceGUIDs.Contains(Device.InstanceGUID))
                            InstanceGUIDs.Add(Device.InstanceGUID);
                    }
                    break;
            }
        }

        /// <summary>
        /// Remove a card to all enabled transponders of Environment
        /// </summary>
        public bool AccessControl_RemoveCardFromEnvironmentTransponders(string Username, int IDEnvironment, ulong CardNumber, Static.Enum.FailedBusOperation_Priority Priority, ref List<string> InstanceGUIDs, string UID, string CardCode = "") {
            // Returns false only when an exception escapes; finding no devices, or having every
            // queue attempt rejected, still returns true.
            bool returnVal = true;
            try {
                List<BIGDeviceDB> BIGDeviceDBList;
                // If the device lookup reports failure, nothing is queued and the result stays
                // true.
                if (GetAccessControlDevicesByIDEnvironment(IDEnvironment, out BIGDeviceDBList)) {
                    for (int i = 0; i < BIGDeviceDBList.Count; i++) {
                        // All devices share one InstanceGUIDs list, so a GUID already present from
                        // an earlier device or call is not added again.
                        AccessControl_RemoveCardFromTransponder(Username, CardNumber, BIGDeviceDBList[i], Priority, ref InstanceGUIDs, UID, CardCode);
                    }
                }
            }
            catch (Exception e) {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "AccessControl_RemoveCardFromTransponder, exception: ", e.Message);
                returnVal = false;
            }
            return returnVal;

        }

        /// <summary>
        /// Grant entry point taking an environment rather than a link. It loads the existing
        /// card-environment link or creates one, then delegates to the overload that reports an
        /// AccessControlException. CheckUserValidity is stored only on a newly created link; an
        /// existing link keeps its own value.
        /// </summary>
        public bool AccessControl_AddAccess(string Username, 
                                            string WorkStation, 
                                            bool Unlock, 
                                            BIGEnvironmentDB EnvToAdd, 
                                            BIGCardDB CurrentCard, 
                                            out Static.Enum.AccessControlException AccessControlException, 
                                            ref List<string> InstanceGUIDs,
                                            bool UpdateCommonAccessExpirationDate = false, 
                                            bool ForceCardWriteToTransponders = false, 
                                            bool SendOnlyBusWritten = false,
                                            bool CheckUserValidity = true
                                            ) {
            AccessControlException = Static.Enum.AccessControlException.NoError;
            //get or save card environment
            BIGCardEnvironmentDB CardEnvToAdd;
            // A new link is created already valid, with the default time slot. It is saved before
            // any compatibility check, so it is marked not valid again if the grant is later
            // rejected.
            bool NewCardEnv = false;
            if (GetCardEnvironmentByCardIDAndEnvironmentID(CurrentCard.ID, EnvToAdd.ID, out CardEnvToAdd) == false) {
                CardEnvToAdd = new BIGCardEnvironmentDB(ref _bigLogger, _connectionString, true);
                CardEnvToAdd.IDCard = CurrentCard.ID;
                CardEnvToAdd.IDEnvironment = EnvToAdd.ID;
                CardEnvToAdd.TimeSlotIsDefault = true;
                CardEnvToAdd.IsValid = true;
                CardEnvToAdd.CheckUser = CheckUserValidity;
                CardEnvToAdd.SaveChanges(Username);
                NewCardEnv = true;
            }
            // SendOnlyBusWritten is passed through, and the manufacturer system returned by the
            // delegated call is not used here.
            bool bResult = AccessControl_AddAccess(Username, WorkStation, Unlock, CardEnvToAdd, CurrentCard, ref InstanceGUIDs, out Static.Enum.ManufacturerSystem ManufacturerSystem, out AccessControlException, UpdateCommonAccessExpirationDate, ForceCardWriteToTransponders, SendOnlyBusWritten);
            // Only a link created in this call is rolled back to not valid. An existing link keeps
            // whatever the delegated call saved into it, even when the grant fails.
            if (!bResult && NewCardEnv) {
                CardEnvToAdd.IsValid = false;
                CardEnvToAdd.SaveChanges(Username);
            }
            return bResult;
        }


        /// <summary>
        /// Convenience overload that forwards to the manufacturer-returning overload and discards
        /// that value.
        /// </summary>
        public bool AccessControl_AddAccess(string Username, string WorkStation, bool Unlock, BIGCardEnvironmentDB CardEnvToAdd, BIGCardDB CurrentCard, ref List<string> InstanceGUIDs, bool UpdateCommonAccessExpirationDate = false, bool ForceCardWriteToTransponders = false) {
            return AccessControl_AddAccess(Username, WorkStation, Unlock, CardEnvToAdd, CurrentCard, ref InstanceGUIDs, out Static.Enum.ManufacturerSystem _, UpdateCommonAccessExpirationDate, ForceCardWriteToTransponders);
        }

        /// <summary>
        /// Grant without exception reporting. It has no ELK-environment rejection, holder limits,
        /// toolbox or UTC checks, and does not add the card to areas. It returns true only when the
        /// link saves, the card is StateEnabled, ForceCardWriteToTransponders or BusWritten is
        /// true, and the link is valid and unlocked.
        /// </summary>
        public bool AccessControl_AddAccess(string Username, string WorkStation, bool Unlock, BIGCardEnvironmentDB CardEnvToAdd, BIGCardDB CurrentCard, ref List<string> InstanceGUIDs, out Static.Enum.ManufacturerSystem ManufacturerSystem, bool UpdateCommonAccessExpirationDate = false, bool ForceCardWriteToTransponders = false) {
            bool bReturn = false;
            ManufacturerSystem = Static.Enum.ManufacturerSystem.NoManufacturer;
            if (_bigLogger != null)
                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_AddAccess card " + CurrentCard.CardNumber.ToString());
            try {
                // The environment's manufacturer system decides both compatibility and the system
                // an ELK key is converted to; the resolved value is also returned through the out
                // parameter.
                ManufacturerSystem = GetAccessManufacturerSystemByEnvironmentID(CardEnvToAdd.IDEnvironment);
                if (BIG.Static.AccessControl.ManufacturerSystemsCompatible(CurrentCard.ManufacturerSystem, ManufacturerSystem)) {
                    // An ELK key or guest key takes on the environment's manufacturer and gets a
                    // new number from GetNewCardNumber, so the stored CardNumber changes before
                    // anything is written.
                    if (CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.ELK && (CurrentCard.CardKind == Static.Enum.CardKind.Key || CurrentCard.CardKind == Static.Enum.CardKind.GuestKey)) {
                        CurrentCard.ManufacturerSystem = ManufacturerSystem;
                        CurrentCard.CardNumber = GetNewCardNumber(CurrentCard.ManufacturerSystem, CurrentCard.CardType);
                        
                        string surname = "";
                        Static.Enum.CustomerStaffState state = Static.Enum.CustomerStaffState.Active;
                        // A card with no customer (IDCustomer 0 or less) keeps the default Active
                        // holder state.
                        if (CurrentCard.IDCustomer > 0)
                            GetCustomerStaffSurnameAndStateByID(CurrentCard.IDCustomer, out surname, out state);
                        
                        // For systems in the state-written set the card becomes StateEnabled, or
                        // StateDisableAccessControl when the holder is disabled. Otherwise it
                        // becomes StateDisableAllSystem, or StateDisable, and either of these
                        // fails the StateEnabled test before the write below.
                        if (BIG.Static.AccessControl.AccessManufacturerSystemStateWritten.Contains(CurrentCard.ManufacturerSystem)) {
                            if (state == Static.Enum.CustomerStaffState.Disabled)
                                CurrentCard.State = Static.Enum.CardState.StateDisableAccessControl;
                            else
                                CurrentCard.State = Static.Enum.CardState.StateEnabled;
                        }
                        else {
                            if (state == Static.Enum.CustomerStaffState.Disabled)
                                CurrentCard.State = Static.Enum.CardState.StateDisable;
                            else CurrentCard.State = Static.Enum.CardState.StateDisableAllSystem;
                        }
                        CurrentCard.SaveChanges(Username);
                    }
                    else if (BIG.Static.AccessControl.CompatibleAccessManufacturerSystemKeypad.Contains(CurrentCard.ManufacturerSystem) && !BIG.Static.AccessControl.AccessManufacturerSystemStateWritten.Contains(ManufacturerSystem)) {
                        // A keypad-compatible card moving to a system outside the state-written
                        // set is converted, left in a non-enabled state and marked not
                        // bus-written, so the write step below never runs for it.
                        CurrentCard.ManufacturerSystem = ManufacturerSystem;
                        
                        string surname = "";
                        Static.Enum.CustomerStaffState state = Static.Enum.CustomerStaffState.Active;
                        if (CurrentCard.IDCustomer > 0)
                            GetCustomerStaffSurnameAndStateByID(CurrentCard.IDCustomer, out surname, out state);
                        if (state == Static.Enum.CustomerStaffState.Disabled)
                            CurrentCard.State = Static.Enum.CardState.StateDisable;
                        else CurrentCard.State = Static.Enum.CardState.StateDisableAllSystem;

                        CurrentCard.BusWritten = false;
                        CurrentCard.SaveChanges(Username);
                    }
                    // Unlock only clears Locked and leaves IsValid as loaded. Otherwise the link
                    // is made valid but Locked is untouched, so a locked link stays locked and is
                    // not written.
                    if (Unlock) 
                        CardEnvToAdd.Locked = false;
                    else CardEnvToAdd.IsValid = true;
                    if (CardEnvToAdd.SaveChanges(Username)) {
                        if (_bigLogger != null)
                            _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_AddAccess card " + CurrentCard.ID.ToString() + 
                                           " precheck: CurrentCard.State" + CurrentCard.State.ToString() +
                                           "| ForceCardWriteToTransponders:" + ForceCardWriteToTransponders.ToString() + 
                                           "| CardEnvToAdd.IsValid:" + 
                                           CardEnvToAdd.IsValid.ToString());
                        // Three nested conditions gate the write, and any one failing makes the
                        // result false even though the link was saved. Passpartout cards are
                        // queued at Calendar priority and all other card types at PMS.
                        if (CurrentCard.State == Static.Enum.CardState.StateEnabled)
                            if (ForceCardWriteToTransponders || CurrentCard.BusWritten)
                                if (CardEnvToAdd.IsValid == true && CardEnvToAdd.Locked == false) {
                                    if (CurrentCard.CardType == Static.Enum.CardType.Passpartout)
                                        AccessControl_WriteCardToEnvironmentTransponders(Username, CurrentCard, CardEnvToAdd, Static.Enum.FailedBusOperation_Priority.Calendar, ref InstanceGUIDs);
                                    else AccessControl_WriteCardToEnvironmentTransponders(Username, CurrentCard, CardEnvToAdd, Static.Enum.FailedBusOperation_Priority.PMS, ref InstanceGUIDs);
                                    bReturn = true;
                                }
                                    else bReturn = false;
                            else bReturn = false;
                        else bReturn = false;
                        // The common expiration date is updated whenever the link saved, whether
                        // or not the card was written.
                        if (UpdateCommonAccessExpirationDate)
                            AccessControl_UpdateCardCommonAccessExpirationDate(Username, WorkStation, CurrentCard, ref InstanceGUIDs);
                    }
                }
                else bReturn = false;
            }
            catch (Exception e) {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "AccessControl_AddAccess exception: " + e.Message);
            }
            // A failed link save, an incompatible card, or a thrown exception returns false; an
            // exception is only logged.
            return bReturn;
        }

        /// <summary>
        /// Main grant. Checks run in this order: refuse ELK environments, require compatible
        /// manufacturers, check self-check-in toolboxes, apply closed-room limits by holder type,
        /// then apply UTC rules. After that it converts the card if needed, saves the link, adds
        /// the card to the environment's areas and writes it to transponders. The reason for a
        /// refusal is reported in ExceptionMessage. It returns true whenever the link saves without
        /// an exception, even if nothing was written.
        /// </summary>
        public bool AccessControl_AddAccess(string Username, string WorkStation, bool Unlock, BIGCardEnvironmentDB CardEnvToAdd, BIGCardDB CurrentCard, ref List<string> InstanceGUIDs, out Static.Enum.ManufacturerSystem ManufacturerSystem, out Static.Enum.AccessControlException ExceptionMessage, bool UpdateCommonAccessExpirationDate = false, bool ForceCardWriteToTransponders = false, bool SendOnlyBusWritten = false) {
            Exception ExceptionMain = null;
            ExceptionMessage = Static.Enum.AccessControlException.NoError;
            bool bReturn = false;
            ManufacturerSystem = Static.Enum.ManufacturerSystem.NoManufacturer;
            if (_bigLogger != null)
                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_AddAccess card " + CurrentCard.CardNumber.ToString());

            try {
                ManufacturerSystem = GetAccessManufacturerSystemByEnvironmentID(CardEnvToAdd.IDEnvironment);
                // An environment whose own manufacturer resolves to ELK is refused before any
                // other check or save.
                if (ManufacturerSystem == Static.Enum.ManufacturerSystem.ELK) {
                    ExceptionMessage = Static.Enum.AccessControlException.EnvironmentManufacturerNotValid;
                    return false;
                }
                if (BIG.Static.AccessControl.ManufacturerSystemsCompatible(CurrentCard.ManufacturerSystem, ManufacturerSystem)) {
                    BIG.Database.Classes.BIGEnvironmentDB EnvToAdd;
                    if (GetEnvironmentByID(CardEnvToAdd.IDEnvironment, out EnvToAdd))
                        if (EnvToAdd.TypeEnvironment == Static.Enum.EnvironmentType.SelfCheckin) {
                            // For self-check-in environments on CAS, SNF or SYLA, an enabled or
                            // access-control-disabled card is flagged KeyNotCompatibleWithToolbox
                            // when any of the environment's devices is of the Toolbox family. The
                            // loop stops at the first such device, and the grant carries on with
                            // only the message set.
                            if (ManufacturerSystem == Static.Enum.ManufacturerSystem.CAS || ManufacturerSystem == Static.Enum.ManufacturerSystem.SNF || ManufacturerSystem == Static.Enum.ManufacturerSystem.SYLA) {
                                if (CurrentCard.State == Static.Enum.CardState.StateEnabled || CurrentCard.State == Static.Enum.CardState.StateDisableAccessControl) {
                                    List<BIG.Database.Classes.BIGDeviceDB> BIGDeviceDBList;
                                    if (GetAccessControlDevicesByIDEnvironment(EnvToAdd.ID, out BIGDeviceDBList))
                                        for (int i = 0; i < BIGDeviceDBList.Count; i++) {
                                            BIGDeviceDB Device;
                                            if (GetDeviceByID(BIGDeviceDBList[i].ID, out Device))
                                                if (Device.DeviceFamily == Static.Enum.DeviceFamily.Toolbox) {
                                                    ExceptionMessage = Static.Enum.AccessControlException.KeyNotCompatibleWithToolbox;
                                                    break;
                                                }
                                        }
                                }
                            }
                        }
                    BIG.Database.Classes.BIGCustomerStaffDB CustomerStaff;
                    // IDType 1 is checked against the CustomerKeyRoomAccessesLimit setting and
                    // IDType 2 against StaffKeyRoomAccessesLimit, each defaulting to 1. The user
                    // is looked up by currentUserID, not by Username, and holding the matching
                    // bypass function skips the check. The comparison is strictly greater: with a
                    // limit of 1, a card counting 2 valid closed-room accesses is refused and one
                    // counting 1 is not.
                    if (GetCustomerStaffByID(CurrentCard.IDCustomer, out CustomerStaff, out ExceptionMain, false)) {
                        if (CustomerStaff.IDType == 1) {
                            BIG.Database.Classes.BIGUserDB UserInfo;
                            if (GetUserByID(currentUserID, out UserInfo, out ExceptionMain))
                                if (UserInfo.IsFunctionAllowed("NotLimitCustomerKeyAccesses") == false)
                                    if (CurrentCard.GetValidAccessCountByEnvironmentType(Static.Enum.EnvironmentType.ClosedRoom) > BIG.Static.DB.GetDatabaseParameterAsInt(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "CustomerKeyRoomAccessesLimit", "VALUE", 1, true)) {
                                        ExceptionMessage = Static.Enum.AccessControlException.CardClosedRoomEnvironmentLimitExceeded;
                                        return false;
                                    }
                        }
                        else if (CustomerStaff.IDType == 2) {
                            BIG.Database.Classes.BIGUserDB UserInfo;
                            if (GetUserByID(currentUserID, out UserInfo, out ExceptionMain))
                                if (UserInfo.IsFunctionAllowed("NotLimitCustomerStaffAccesses") == false)
                                    if (CurrentCard.GetValidAccessCountByEnvironmentType(Static.Enum.EnvironmentType.ClosedRoom) > BIG.Static.DB.GetDatabaseParameterAsInt(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "StaffKeyRoomAccessesLimit", "VALUE", 1, true)) {
                                        ExceptionMessage = Static.Enum.AccessControlException.StaffCardClosedRoomEnvironmentLimitExceeded;
                                        return false;
                                    }
                        }
                    }
                    // For UTC, a closed-room grant is refused when the card already counts exactly
                    // one valid closed-room access. An uncontrolled grant is refused at 12 or more
                    // valid uncontrolled accesses, so 11 passes and 12 fails. Any other
                    // environment type is refused as UnknownExceptionError.
                    if (ManufacturerSystem == Static.Enum.ManufacturerSystem.UTC) {
                        if (EnvToAdd.TypeEnvironment == Static.Enum.EnvironmentType.ClosedRoom) {
                            if (CurrentCard.GetValidAccessCountByEnvironmentType(Static.Enum.EnvironmentType.ClosedRoom) == 1) {
                                ExceptionMessage = Static.Enum.AccessControlException.UTCAlreadyExistsClosedRoomKeyForCard;
                                return false;
                            }
                        }
                        else if (EnvToAdd.TypeEnvironment == Static.Enum.EnvironmentType.Uncontrolled) {
                            if (CurrentCard.GetValidAccessCountByEnvironmentType(Static.Enum.EnvironmentType.Uncontrolled) >= 12) {
                                ExceptionMessage = Static.Enum.AccessControlException.UTCUncontrolledEnvironmentLimitExceeded;
                                return false;
                            }
                            // This only records the message; the grant is not refused here.
                            if (CurrentCard.State == Static.Enum.CardState.StateEnabled || CurrentCard.State == Static.Enum.CardState.StateDisableAccessControl) {
                                ExceptionMessage = Static.Enum.AccessControlException.KeyNotCompatibleWithToolbox;
                            }
                        }
                        else {
                            ExceptionMessage = Static.Enum.AccessControlException.UnknownExceptionError;
                            return false;
                        }
                    }

                    // Same ELK key conversion as in the shorter overload, except that the enabled
                    // outcome is chosen by this fixed list of systems rather than by the
                    // state-written set.
                    if (CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.ELK && (CurrentCard.CardKind == Static.Enum.CardKind.Key || CurrentCard.CardKind == Static.Enum.CardKind.GuestKey)) {
                        CurrentCard.ManufacturerSystem = ManufacturerSystem;
                        CurrentCard.CardNumber = GetNewCardNumber(CurrentCard.ManufacturerSystem, CurrentCard.CardType);
                        
                        string surname = "";
                        Static.Enum.CustomerStaffState state = Static.Enum.CustomerStaffState.Active;
                        if (CurrentCard.IDCustomer > 0)
                            GetCustomerStaffSurnameAndStateByID(CurrentCard.IDCustomer, out surname, out state);
                        if (CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.EUT ||
                            CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.IN2 ||
                            CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.PRT ||
                            CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.CWS ||
                            CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.PGR_WRITER ||
                            CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.CMD ||
                            CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.ELK_EXTERNAL
                            ) {
                            if (state == Static.Enum.CustomerStaffState.Disabled)
                                CurrentCard.State = Static.Enum.CardState.StateDisableAccessControl;
                            else
                                CurrentCard.State = Static.Enum.CardState.StateEnabled;
                        }
                        else {
                            if (state == Static.Enum.CustomerStaffState.Disabled)
                                CurrentCard.State = Static.Enum.CardState.StateDisable;
                            else CurrentCard.State = Static.Enum.CardState.StateDisableAllSystem;
                        }
                        CurrentCard.SaveChanges(Username);
                    }
                    else if (BIG.Static.AccessControl.CompatibleAccessManufacturerSystemKeypad.Contains(CurrentCard.ManufacturerSystem) && !BIG.Static.AccessControl.AccessManufacturerSystemStateWritten.Contains(ManufacturerSystem)) {
                        // As in the shorter overload, the converted keypad card ends up
                        // non-enabled and not bus-written, so it skips the transponder write
                        // below.
                        CurrentCard.ManufacturerSystem = ManufacturerSystem;
                        
                        string surname = "";
                        Static.Enum.CustomerStaffState state = Static.Enum.CustomerStaffState.Active;
                        if (CurrentCard.IDCustomer > 0)
                            GetCustomerStaffSurnameAndStateByID(CurrentCard.IDCustomer, out surname, out state);
                        if (state == Static.Enum.CustomerStaffState.Disabled)
                            CurrentCard.State = Static.Enum.CardState.StateDisable;
                        else CurrentCard.State = Static.Enum.CardState.StateDisableAllSystem;
                        CurrentCard.BusWritten = false;
                        CurrentCard.SaveChanges(Username);
                    }
                    if (Unlock)
                        CardEnvToAdd.Locked = false;
                    else CardEnvToAdd.IsValid = true;
                    if (CardEnvToAdd.SaveChanges(Username)) {
                        if (_bigLogger != null)
                            _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "AccessControl_AddAccess card " + CurrentCard.CardNumber.ToString()
                                           + " precheck: CurrentCard.State:" + CurrentCard.State.ToString()
                                           + "|ForceCardWriteToTransponders:"
                                           + ForceCardWriteToTransponders.ToString()
                                           + "CurrentCard.BusWritten:" + CurrentCard.BusWritten.ToString()
                                           + "|CardEnvToAdd.IsValid:" + CardEnvToAdd.IsValid.ToString()
                                           + "|CardEnvToAdd.Locked:" + CardEnvToAdd.Locked.ToString());

                        // After the link saves, the card is added to every area that contains the
                        // environment; an area that fails to load is skipped.
                        List<int> AreaIDs = GetAreaIDsByIDEnvironment(CardEnvToAdd.IDEnvironment);
                        for (int j = 0; j < AreaIDs.Count; j++) {
                            BIGAreaDB Area;
                            if (GetAreaByID(AreaIDs[j], out Area, true)) {
                                AddCardToCardArea(CurrentCard, Area, Username);
                            }
                        }

                        if (CurrentCard.State == Static.Enum.CardState.StateEnabled) {
                            // With SendOnlyBusWritten, the card is written only if it is already
                            // bus-written. Otherwise it is written when forced or when not yet
                            // bus-written. For example, SendOnlyBusWritten false, BusWritten true
                            // and not forced means no write.
                            if ((SendOnlyBusWritten && CurrentCard.BusWritten) || (!SendOnlyBusWritten && (ForceCardWriteToTransponders || CurrentCard.BusWritten == false)))
                                if (CardEnvToAdd.IsValid == true && CardEnvToAdd.Locked == false) {
                                    if (CurrentCard.CardType == Static.Enum.CardType.Passpartout)
                                        AccessControl_WriteCardToEnvironmentTransponders(Username, CurrentCard, CardEnvToAdd, Static.Enum.FailedBusOperation_Priority.Calendar, ref InstanceGUIDs);
                                    else AccessControl_WriteCardToEnvironmentTransponders(Username, CurrentCard, CardEnvToAdd, Static.Enum.FailedBusOperation_Priority.PMS, ref InstanceGUIDs);

                                }
                        }
                        // UTC cards are marked bus-written and saved after the send step, whether
                        // or not a write was queued.
                        if (CurrentCard.ManufacturerSystem == Static.Enum.ManufacturerSystem.UTC) {
                            CurrentCard.BusWritten = true;
                            CurrentCard.SaveChanges(Username);
                        }

                        if (UpdateCommonAccessExpirationDate)
                            AccessControl_UpdateCardCommonAccessExpirationDate(Username, WorkStation, CurrentCard, ref InstanceGUIDs);

                        // True here means the link was saved, not that any transponder write was
                        // queued.
                        bReturn = true;
                    }
                }
                else {
                    // Incompatible manufacturer systems are refused before this overload saves
                    // anything.
                    ExceptionMessage = Static.Enum.AccessControlException.KeyToAddNotCompatible;
                    return false;
                }
            }
            catch (Exception e) {
                // After an exception the result is false and ExceptionMessage keeps whatever value
                // was set before the throw.
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "AccessControl_AddAccess exception: " + e.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// Loads the card and the area by ID; if either lookup fails, it returns false without
        /// calling the object overload.
        /// </summary>
        public bool AccessControl_AddCardToArea(int IDCard, int IDArea, string username) {
            bool returnVal;
            BIG.Database.Classes.BIGCardDB currentCard;
            BIG.Database.Classes.BIGAreaDB currentArea;
            if (GetCardByIDCard(IDCard, out currentCard) && GetAreaByID(IDArea, out currentArea, true))
                returnVal = AccessControl_AddCardToArea(currentCard, currentArea, username);
            else returnVal = false;
            return returnVal;
        }

        /**
         * Il metodo chiama AddCardToCardArea per aggiungere la carda alle aree. 
         * Per aggiungere la carta agli ambienti dell\'area,chiama GetEnvironmentsByIDArea per avere la lista di ambienti 
         * e chiama la AccessControl_AddAccess per aggiungere la carta a tutti gli ambienti trovati. 
        */
        public bool AccessControl_AddCardToArea(BIGCardDB CurrentCard, BIGAreaDB CurrentArea, string username) {
            // The result reflects only AddCardToCardArea; the outcome and exception code of each
            // environment grant are not included.
            bool bReturn = false;
            try {
                //Aggiungi la card all'area
                bReturn = AddCardToCardArea(CurrentCard, CurrentArea, username);

                //Aggiungi la card agli ambienti dell'area
                List<BIGEnvironmentDB> EnvironmentList;
                if (GetEnvironmentsByIDArea(CurrentArea.ID, out EnvironmentList)) {
                    // One GUID list, local to this call, is shared by all environment grants so
                    // that each instance is collected once.
                    List<string> InstanceGUIDs = new List<string>();
                    foreach (BIG.Database.Classes.BIGEnvironmentDB EnvToAdd in EnvironmentList)
                        AccessControl_AddAccess(username, "", false, EnvToAdd, CurrentCard, out Static.Enum.AccessControlException ExceptionMessage, ref InstanceGUIDs, false, false, false, true);

                }
            }
            catch (Exception e) {
                // An exception from the area add or the environment lookup is logged and turns the
                // result false.
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "AddCardToArea exception: " + e.Message);
                bReturn = false;
            }
            return bReturn;

        #endregion
        }
    }
}

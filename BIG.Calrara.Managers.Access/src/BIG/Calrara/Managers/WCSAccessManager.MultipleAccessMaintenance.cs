/*
 * Decides the outcome of a card read at a device tied to several environments, and merges
 * ';'-separated notification media strings. MultipleAccessDeviceMaintenance loads the device's
 * environments and needs exactly one non-custom ("real") one. For an Intern or Entrance real
 * environment with AccessResult 0, it records one history entry and stops. Otherwise it checks the
 * card, then each card-to-environment link, time slot and lock on the custom environments. It then
 * runs scenarios and commands, records history per allowed environment, and sends the result
 * through SendResultOnScanQRCode. multipleAccessControl_EnvDeviceList is a shared in-memory cache
 * of environment-device relations, filled from the database whenever a lookup misses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Shared.Classes;

namespace BIG.Calrara.Managers
{
    public partial class WCSAccessManager
    {
        #region BIG.PMS.UNIT CORE INTERFACE - PRIVATE METHODs

        /// <summary>
        /// Builds a ';'-separated media list by appending the query result for this notification to
        /// PreviousMediaValues, then dropping duplicate and blank entries. Only four
        /// NotificationKind values pick a specific MediaKind; any other kind queries with
        /// MediaKind.NotDefined.
        /// </summary>
        private string GetUsersMediaFromUsersUsersgroupForNotifications(int NotificationID, string PreviousMediaValues, NotificationKind NotificationKind)
        {
            // Stays empty if the query throws, so the exception path returns "" and drops even
            // PreviousMediaValues.
            string Media = "";
            try
            {
                MediaKind MediaKind = MediaKind.NotDefined;
                switch (NotificationKind)
                {
                    case NotificationKind.SmokeAlarm: MediaKind = MediaKind.SmokeAlarmSMS; break;
                    case NotificationKind.SmokeAlarm_RoomCleaned: MediaKind = MediaKind.SmokeAlarmEmail; break;
                    case NotificationKind.UnauthorizedUser: MediaKind = MediaKind.UnauthorizedUserSMS; break;
                    case NotificationKind.UnauthorizedUser_UserCall: MediaKind = MediaKind.UnauthorizedUserEmail; break;
                }
                // The two strings are joined with no separator between them, so "a;b;" plus "b;c"
                // gives "a;b;b;c", while "a" plus "b;c" gives "ab;c". A null PreviousMediaValues
                // is treated as empty by string concatenation.
                Media = PreviousMediaValues + bigQuery.GetMediaForNotificationFromUserUserGroup(NotificationID, NotificationKind, MediaKind);
                // Distinct uses exact string equality on untrimmed entries, so "b" and " b" both
                // survive. For "a;b;b;c" the pieces a, b, b, c reduce to a, b, c.
                string[] AuxArray = Media.Split(new char[] { ';' }).Distinct().ToArray<string>();
                Media = "";
                for (int i = 0; i < AuxArray.Length; i++)
                {
                    // Blank or whitespace-only pieces, such as the empty piece left by a trailing
                    // ';', are skipped. Kept entries are added without trimming.
                    if (AuxArray[i].Trim().Length > 0)
                    {
                        // The separator goes only between kept entries, so the result never starts
                        // or ends with ';'. Continuing the example, a, b and c rejoin as "a;b;c".
                        if (Media.Length > 0) { Media += ";"; }
                        Media += AuxArray[i];
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures are only logged at VERBOSE level and never rethrown, so callers can't
                // tell an error from an empty result.
                bigLogger.Log((int)LogType.VERBOSE, this.GetType().Name, "GetUsersMediaFromUsersUsersgroupForNotifications", exc.Message);
            }
            return Media;
        }

        /// <summary>
        /// Returns ResultSuccess, which only RegisterAccessHistory calls or the outer catch change.
        /// A denied card still returns true unless a history registration or an exception says
        /// otherwise. Inside the per-environment loops each call overwrites ResultSuccess, so only
        /// the last registration's outcome is returned.
        /// </summary>
        private bool MultipleAccessDeviceMaintenance(BIG.Database.Classes.BIGDeviceDB CurrentDevice, UInt64 CardNumber, int EventOccurred,
                                                     int AccessResult, DateTime AccessTimeStamp)
        {
            List<BIG.Database.Classes.BIGEnvironmentDB> BIGEnvironmentList = null;
            string DeviceGUID = "";
            BIG.Database.Classes.BIGCardEnvironmentDB CurrentCardEnvironment = null;
            BIG.Database.Classes.BIGTimeSlotDB CurrentTimeSlot = null;
            BIG.Database.Classes.BIGCustomerStaffDB BIGCustomerStaff = null;

            // Starts true so that the paths that register no history, such as a wrong environment
            // count or a rejected card, report success.
            bool ResultSuccess = true;
            try
            {
                BIG.Database.Classes.BIGCardDB BIGCard = null;
                bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDeviceMaintenance enter...");

                // Fills BIGEnvironmentList with every environment linked to the device, custom and
                // real alike. The custom ones are filtered again from this same list further down.
                if (bigQuery.GetEnvironmentsByIDDevice(CurrentDevice.ID, out BIGEnvironmentList))
                {
                    // Any environment whose type isn't TheCustomOne counts as a real environment.
                    List<BIG.Database.Classes.BIGEnvironmentDB> realEnvs = BIGEnvironmentList.FindAll(env => env.TypeEnvironment != BIG.Static.Enum.EnvironmentType.TheCustomOne);
                    // Exactly one real environment is required. With zero or two or more, the
                    // count is logged and nothing else runs, so no history, actions or result
                    // message follow.
                    if (realEnvs.Count == 1)
                    {
                        string ProxyGUID = "";
                        // DeviceGUID and ProxyGUID come out of this call and are passed unchanged
                        // to every RegisterAccessHistory call below.
                        BIGPMSInterface.Static.AccessControl.GetNotificationInstanceGUIDAddress(CurrentDevice, out DeviceGUID, out ProxyGUID);

                        BIG.Database.Classes.BIGCustomerStaffDB customerStaff = null;
                        // Set only by the direct registration below. While it stays false, the
                        // custom-environment evaluation runs, even after a real environment of
                        // another type or a nonzero AccessResult.
                        bool AccessRegistered = false;
                        if (realEnvs[0].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Intern || realEnvs[0].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Entrance)
                        {
                            // Only AccessResult 0 takes the direct path. Here the device's own
                            // result code is recorded with environment ID -1, and no
                            // custom-environment checks, scenarios or result message follow.
                            if (AccessResult == 0)
                            {
                                ResultSuccess = BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger, CurrentDevice.ID, CurrentDevice.GetCustomDescription(1),
                                                                                                           CurrentDevice.ManufacturerSystem, CurrentDevice.DeviceFamily, CardNumber, AccessResult, EventOccurred, AccessTimeStamp,
                                                                                                           DeviceGUID, ProxyGUID, out BIGCard, out customerStaff, cryptCustomerStaffData,
                                                                                                           CurrentDevice.EntranceExit, false, "", CardKind.NotDefined, -1);
                                AccessRegistered = true;
                            }
                        }
                        if (!AccessRegistered)
                        {
                            // Taken from the full list, not realEnvs, so these are the
                            // environments that the filter at the top left out.
                            List<BIG.Database.Classes.BIGEnvironmentDB> customEnvs = BIGEnvironmentList.FindAll(env => env.TypeEnvironment == BIG.Static.Enum.EnvironmentType.TheCustomOne);
                            if (customEnvs.Count > 0)
                            {
                                // Becomes true when the outcome should trigger the device's own
                                // scenario and commands after the card checks. It stays false only
                                // in the mixed allowed/denied case, where per-environment actions
                                // run instead.
                                bool OperationsDeactivated = false;
                                // Starts as the device-reported AccessResult, and most card
                                // branches below overwrite it with a
                                // MelvetoWCS_AccessControlResult code. It is the code sent by
                                // SendResultOnScanQRCode and the one that picks valid or invalid
                                // device actions.
                                int ReasonOfError = AccessResult;
                                // An unknown card number falls to the else branch further down,
                                // which sets CardNotEmit. In that case BIGCard and customerStaff
                                // stay null.
                                if (bigQuery.GetCardByCardNumber(CardNumber, out BIGCard))
                                {
                                    if (BIGCard.IsValid)
                                    {
                                        // The deleted and pending-deletion states are rejected
                                        // before any other card field is checked.
                                        if (BIGCard.State == CardState.PendindDeletion || BIGCard.State == CardState.Deleted)
                                        {
                                            bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber.ToString() +
                                                                                " State=" + BIGCard.State.ToString() + "! Access denied.");
                                            ReasonOfError = (int)MelvetoWCS_AccessControlResult.CardAlreadyDeleted;
                                            OperationsDeactivated = true;
                                        }
                                        else if (BIGCard.State == CardState.AllowedToWrite)
                                        {
                                            // Only AllowedToWrite cards reach this test. A card
                                            // that is in that state but not written to the bus is
                                            // rejected as CardNotInitialized in the else branch.
                                            if (BIGCard.BusWritten)
                                            { //la tessera ha le informazioni scritte su bus, la sto considerando come utilizzabile ... per cui procediamo con quanto segue ...
                                                // Read once and reused, so the branches below all
                                                // see the same value.
                                                CardExpirationState ExpirationState = BIGCard.ExpirationState;
                                                // Only a card inside its validity window has its
                                                // custom environments evaluated. The else branch
                                                // handles cards whose window hasn't started yet or
                                                // has already passed.
                                                if (ExpirationState == CardExpirationState.BetweenValidFromAndExpireDate)
                                                {
                                                    // Each custom environment index lands in exactly one
                                                    // of these two lists. That is why the tests further
                                                    // down can compare each list's count with
                                                    // customEnvs.Count. For example, three custom
                                                    // environments with two allowed give Allowed={0,2}
                                                    // and Denied={1}.
                                                    List<int> customEnvsIndexAllowed = new List<int>(); List<int> customEnvsIndexDenied = new List<int>();
                                                    for (int i = 0; i < customEnvs.Count; i++)
                                                    {
                                                        bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: searching for card " + BIGCard.ID.ToString() +
                                                                                            " and environment " + customEnvs[i].ID.ToString());

                                                        // A missing card-to-environment link, an invalid
                                                        // link and a locked link each send the index to the
                                                        // denied list.
                                                        if (bigQuery.GetCardEnvironmentByCardIDAndEnvironmentID(BIGCard.ID, customEnvs[i].ID, out CurrentCardEnvironment))
                                                        {
                                                            if (CurrentCardEnvironment.IsValid)
                                                            {
                                                                if (!CurrentCardEnvironment.Locked)
                                                                {
                                                                    // Only time slot IDs above 1 are looked up. An ID of
                                                                    // 1 or less means no time check applies, and the
                                                                    // environment is allowed.
                                                                    if (CurrentCardEnvironment.IDTimeSlot > 1)
                                                                    {
                                                                        if (bigQuery.GetTimeSlotByID(CurrentCardEnvironment.IDTimeSlot, out CurrentTimeSlot))
                                                                        {
                                                                            // Called before CurrentState is read, and its return
                                                                            // value is ignored.
                                                                            CurrentTimeSlot.IsCurrentStateChanged();
                                                                            // Any state other than Valid denies this
                                                                            // environment.
                                                                            if (CurrentTimeSlot.CurrentState == TimeSlotState.Valid)
                                                                            {
                                                                                bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: timeslot ID=" + CurrentCardEnvironment.IDTimeSlot.ToString() + " access allowed!");
                                                                                customEnvsIndexAllowed.Add(i);
                                                                            }
                                                                            else
                                                                            {
                                                                                bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: timeslot ID=" + CurrentCardEnvironment.IDTimeSlot.ToString() + " access denied!");
                                                                                customEnvsIndexDenied.Add(i);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // A time slot ID that can't be found still allows
                                                                            // access, so a dangling slot reference doesn't block
                                                                            // the card.
                                                                            bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: unable to find timeslot ID=" + CurrentCardEnvironment.IDTimeSlot.ToString() +
                                                                                                                ". Access allowed!");
                                                                            customEnvsIndexAllowed.Add(i);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // For example, IDTimeSlot 0 or 1 lands here and the
                                                                        // environment is allowed with no slot lookup.
                                                                        bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: timeslot ID<2. Access allowed!");
                                                                        customEnvsIndexAllowed.Add(i);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    customEnvsIndexDenied.Add(i);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                customEnvsIndexDenied.Add(i);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            customEnvsIndexDenied.Add(i);
                                                        }
                                                    }
                                                    // Since every index is in exactly one list, this is
                                                    // the all-denied case. The card is reported as
                                                    // CardNotEmit for the device, and no history is
                                                    // registered per environment.
                                                    if (customEnvsIndexAllowed.Count == 0 && customEnvsIndexDenied.Count == customEnvs.Count)
                                                    {
                                                        bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber.ToString() + " access denied to all custom envs!");
                                                        ReasonOfError = (int)MelvetoWCS_AccessControlResult.CardNotEmit;
                                                        OperationsDeactivated = true;
                                                    }
                                                    else if (customEnvsIndexDenied.Count == 0 && customEnvsIndexAllowed.Count == customEnvs.Count)
                                                    {
                                                        bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber.ToString() + " access allowed to all custom envs!");
                                                        if (CurrentDevice.DeviceFamily == DeviceFamily.ToiletteExit) { ReasonOfError = (int)MelvetoWCS_AccessControlResult.SuccessToiletteExit; } else { ReasonOfError = (int)MelvetoWCS_AccessControlResult.Success; }
                                                        for (int i = 0; i < customEnvsIndexAllowed.Count; i++)
                                                        {
                                                            BIG.Database.Classes.BIGEnvironmentDeviceDB EnvDev = null;
                                                            // The relation is fetched here only to keep
                                                            // multipleAccessControl_EnvDeviceList filled. On a
                                                            // cache miss the database row is added, and EnvDev
                                                            // isn't used after that in this loop.
                                                            int EnvDevIndex = multipleAccessControl_EnvDeviceList.FindIndex(envDev => envDev.IDEnvironment == customEnvs[customEnvsIndexAllowed[i]].ID && envDev.IDDevice == CurrentDevice.ID);
                                                            if (EnvDevIndex > -1)
                                                            {
                                                                EnvDev = multipleAccessControl_EnvDeviceList[EnvDevIndex];
                                                            }
                                                            else
                                                            {
                                                                //non dovremmo entrare mai qua, i CRUD on multipleAccessControl_EnvDeviceList se tutto ok devono lasciare differenze rispetto la tabella degli envdev in DB
                                                                if (bigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(customEnvs[customEnvsIndexAllowed[i]].ID, CurrentDevice.ID, out EnvDev))
                                                                {
                                                                    multipleAccessControl_EnvDeviceList.Add(EnvDev);
                                                                }
                                                                else
                                                                {
                                                                    bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: unable to find EnvironmentDevice relation (EnvironmentID=" + customEnvs[customEnvsIndexAllowed[i]].ID.ToString() +
                                                                                                        ", DeviceID=" + CurrentDevice.ID.ToString() + ").");
                                                                }
                                                            }
                                                            // Each allowed environment gets its own history row,
                                                            // with the same ReasonOfError and its own
                                                            // environment ID as the last argument.
                                                            ResultSuccess = BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger, CurrentDevice.ID, CurrentDevice.GetCustomDescription(1),
                                                                                                                                      CurrentDevice.ManufacturerSystem, CurrentDevice.DeviceFamily, CardNumber, ReasonOfError,
                                                                                                                                      EventOccurred, AccessTimeStamp, DeviceGUID, ProxyGUID, out BIGCard, out customerStaff,
                                                                                                                                      cryptCustomerStaffData, CurrentDevice.EntranceExit, false, "", CardKind.NotDefined, customEnvs[customEnvsIndexAllowed[i]].ID);
                                                        }
                                                        // With every environment allowed, the device-level
                                                        // scenario and commands run in the block after the
                                                        // card checks, instead of per-environment actions.
                                                        OperationsDeactivated = true;
                                                    }
                                                    else
                                                    {
                                                        // Mixed case, where some environments are allowed
                                                        // and some denied. Per-environment actions run here,
                                                        // and the device-level block after the card checks
                                                        // is skipped.
                                                        OperationsDeactivated = false;
                                                        // Loads the customer record for the card's
                                                        // IDCustomer into BIGCustomerStaff. This is separate
                                                        // from customerStaff, which only
                                                        // RegisterAccessHistory fills.
                                                        bigQuery.GetCustomerStaffByID(BIGCard.IDCustomer, out BIGCustomerStaff, true);

                                                        // The overall code is still success even though some
                                                        // environments were denied. The denials show up only
                                                        // through the per-environment invalid actions below.
                                                        if (CurrentDevice.DeviceFamily == DeviceFamily.ToiletteExit) { ReasonOfError = (int)MelvetoWCS_AccessControlResult.SuccessToiletteExit; } else { ReasonOfError = (int)MelvetoWCS_AccessControlResult.Success; }

                                                        // Shared by ref across every ExecCommands call in
                                                        // both loops below, so it carries whatever the last
                                                        // call left in it.
                                                        int EnvOperationResult = 0;
                                                        // Denied environments only run their invalid-access
                                                        // scenario and commands. No history row is
                                                        // registered for them.
                                                        for (int i = 0; i < customEnvsIndexDenied.Count; i++)
                                                        {
                                                            BIG.Database.Classes.BIGEnvironmentDeviceDB EnvDev = null;
                                                            // This uses the same cache-then-database lookup as
                                                            // the allowed loops. A database hit is added to the
                                                            // shared list so later reads find it in memory.
                                                            int EnvDevIndex = multipleAccessControl_EnvDeviceList.FindIndex(envDev => envDev.IDEnvironment == customEnvs[customEnvsIndexDenied[i]].ID && envDev.IDDevice == CurrentDevice.ID);
                                                            if (EnvDevIndex > -1)
                                                            {
                                                                EnvDev = multipleAccessControl_EnvDeviceList[EnvDevIndex];
                                                            }
                                                            else
                                                            {
                                                                if (bigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(customEnvs[customEnvsIndexDenied[i]].ID, CurrentDevice.ID, out EnvDev))
                                                                {
                                                                    multipleAccessControl_EnvDeviceList.Add(EnvDev);
                                                                }
                                                                else
                                                                {
                                                                    bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: unable to find EnvironmentDevice relation (EnvironmentID=" + customEnvs[customEnvsIndexDenied[i]].ID.ToString() +
                                                                                                        ", DeviceID=" + CurrentDevice.ID.ToString() + ").");
                                                                }
                                                            }
                                                            // When the relation exists neither in the cache nor
                                                            // in the database, the miss has already been logged,
                                                            // and this environment gets no actions.
                                                            if (EnvDev != null)
                                                            {
                                                                // A scenario runs only when it has an ID above 0 and
                                                                // a handler is subscribed. The handler receives
                                                                // bigSrv3.GUID() as its second argument.
                                                                if (EnvDev.InvalidAccessIDScenario > 0 && ScenarioExecutionRequest != null)
                                                                {
                                                                    ScenarioExecutionRequest(EnvDev.InvalidAccessIDScenario, bigSrv3.GUID());
                                                                }
                                                                // A null command string would throw here and end in
                                                                // the outer catch, which makes the method return
                                                                // false.
                                                                if (EnvDev.InvalidAccessCommands.Trim().Length > 0)
                                                                {
                                                                    this.ExecCommands(EnvDev.InvalidAccessCommands, ref EnvOperationResult);
                                                                }
                                                            }
                                                        }

                                                        // Denied environments are handled first, and then
                                                        // each allowed environment runs its valid-access
                                                        // scenario and commands before its history row is
                                                        // written.
                                                        for (int i = 0; i < customEnvsIndexAllowed.Count; i++)
                                                        {
                                                            BIG.Database.Classes.BIGEnvironmentDeviceDB EnvDev = null;
                                                            int EnvDevIndex = multipleAccessControl_EnvDeviceList.FindIndex(envDev => envDev.IDEnvironment == customEnvs[customEnvsIndexAllowed[i]].ID && envDev.IDDevice == CurrentDevice.ID);
                                                            if (EnvDevIndex > -1)
                                                            {
                                                                EnvDev = multipleAccessControl_EnvDeviceList[EnvDevIndex];
                                                            }
                                                            else
                                                            {
                                                                //non dovremmo entrare mai qua, i CRUD on multipleAccessControl_EnvDeviceList se tutto ok devono lasciare differenze rispetto la tabella degli envdev in DB
                                                                if (bigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(customEnvs[customEnvsIndexAllowed[i]].ID, CurrentDevice.ID, out EnvDev))
                                                                {
                                                                    multipleAccessControl_EnvDeviceList.Add(EnvDev);
                                                                }
                                                                else
                                                                {
                                                                    bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: unable to find EnvironmentDevice relation (EnvironmentID=" + customEnvs[customEnvsIndexAllowed[i]].ID.ToString() +
                                                                                                        ", DeviceID=" + CurrentDevice.ID.ToString() + ").");
                                                                }
                                                            }
                                                            if (EnvDev != null)
                                                            {
                                                                if (EnvDev.ValidAccessIDScenario > 0 && ScenarioExecutionRequest != null)
                                                                {
                                                                    ScenarioExecutionRequest(EnvDev.ValidAccessIDScenario, bigSrv3.GUID());
                                                                }
                                                                if (EnvDev.ValidAccessCommands.Trim().Length > 0)
                                                                {
                                                                    this.ExecCommands(EnvDev.ValidAccessCommands, ref EnvOperationResult);
                                                                }
                                                            }
                                                            // Registration runs even when no EnvironmentDevice
                                                            // relation was found. In that case the history row
                                                            // is written without any per-environment actions.
                                                            ResultSuccess = BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger, CurrentDevice.ID, CurrentDevice.GetCustomDescription(1),
                                                                                                                                      CurrentDevice.ManufacturerSystem, CurrentDevice.DeviceFamily, CardNumber, ReasonOfError,
                                                                                                                                      EventOccurred, AccessTimeStamp,
                                                                                                                                      DeviceGUID, ProxyGUID, out BIGCard, out customerStaff, cryptCustomerStaffData,
                                                                                                                                      CurrentDevice.EntranceExit, false, "", CardKind.NotDefined, customEnvs[customEnvsIndexAllowed[i]].ID);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // If ExpirationState matches neither case below,
                                                    // ReasonOfError keeps the original AccessResult, but
                                                    // the device-level actions still run.
                                                    if (ExpirationState == CardExpirationState.LowerOfValidFromDate)
                                                    {
                                                        bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber.ToString() + " access not yet allowed (ValidFromDate=" +
                                                                                            BIGCard.ValidFromDate.ToString() + ")! Access denied.");
                                                        // A card whose ValidFromDate hasn't arrived yet is
                                                        // reported with the same code as an uninitialised
                                                        // card.
                                                        ReasonOfError = (int)MelvetoWCS_AccessControlResult.CardNotInitialized;
                                                    }
                                                    else if (ExpirationState == CardExpirationState.GreaterOfExpireDate)
                                                    {
                                                        bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber.ToString() + " expired (ExpirationDate=" +
                                                                                            BIGCard.ExpirationState.ToString() + ")! Access denied.");
                                                        ReasonOfError = (int)MelvetoWCS_AccessControlResult.DateNotValid;
                                                    }
                                                    // Set for both expiry cases and the fall-through
                                                    // case, so every card outside its validity window
                                                    // triggers the device-level actions.
                                                    OperationsDeactivated = true;
                                                }
                                            }
                                            else
                                            {
                                                // Reached only by AllowedToWrite cards that haven't
                                                // been written to the bus.
                                                bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber.ToString() + " BusWritten=FALSE! Access denied.");
                                                ReasonOfError = (int)MelvetoWCS_AccessControlResult.CardNotInitialized;
                                                OperationsDeactivated = true;
                                            }
                                        }
                                        else
                                        {
                                            // Any state other than the two deletion states and
                                            // AllowedToWrite is treated as not initialised.
                                            bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber.ToString() +
                                                                                " State=" + BIGCard.State.ToString() + "! Access denied.");
                                            ReasonOfError = (int)MelvetoWCS_AccessControlResult.CardNotInitialized;
                                            OperationsDeactivated = true;
                                        }
                                    }
                                    else
                                    {
                                        // A card record that exists but has IsValid false is
                                        // rejected as not initialised.
                                        bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber.ToString() + " IsValid=FALSE! Access denied.");
                                        ReasonOfError = (int)MelvetoWCS_AccessControlResult.CardNotInitialized;
                                        OperationsDeactivated = true;
                                    }
                                }
                                else
                                {
                                    // The card number has no record, so the device is told the
                                    // card was never issued.
                                    bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber.ToString() + " not exist!");
                                    ReasonOfError = (int)MelvetoWCS_AccessControlResult.CardNotEmit;
                                    OperationsDeactivated = true;
                                }
                                // Device-level actions use the scenario and command fields of
                                // CurrentDevice itself, not of an environment relation.
                                if (OperationsDeactivated)
                                {
                                    int OperationResult = 0;
                                    // Picks the device's invalid actions for CardNotEmit, or for
                                    // any code whose numeric value is at least that of
                                    // DateNotValid. Every other code, including AccessResult when
                                    // it was kept, gets the valid actions.
                                    if (ReasonOfError == (int)MelvetoWCS_AccessControlResult.CardNotEmit || ReasonOfError >= (int)MelvetoWCS_AccessControlResult.DateNotValid)
                                    {
                                        if (CurrentDevice.InvalidAccessIDScenario > 0 && ScenarioExecutionRequest != null)
                                        {
                                            ScenarioExecutionRequest(CurrentDevice.InvalidAccessIDScenario, bigSrv3.GUID());
                                        }
                                        // A null InvalidAccessCommands would throw here and end in
                                        // the outer catch, returning false.
                                        if (CurrentDevice.InvalidAccessCommands.Trim().Length > 0)
                                        {
                                            this.ExecCommands(CurrentDevice.InvalidAccessCommands, ref OperationResult);
                                        }
                                    }
                                    else
                                    {
                                        if (CurrentDevice.ValidAccessIDScenario > 0 && ScenarioExecutionRequest != null)
                                        {
                                            ScenarioExecutionRequest(CurrentDevice.ValidAccessIDScenario, bigSrv3.GUID());
                                        }
                                        if (CurrentDevice.ValidAccessCommands.Trim().Length > 0)
                                        {
                                            this.ExecCommands(CurrentDevice.ValidAccessCommands, ref OperationResult);
                                        }
                                    }
                                }

                                // Runs after every card outcome on the custom-environment path.
                                // customerStaff is set only by RegisterAccessHistory, so it is
                                // null whenever no history was registered: a rejected card, the
                                // all-denied case, or an expiry failure.
                                SendResultOnScanQRCode(ref CurrentDevice, ref customerStaff, ReasonOfError);
                            }
                            else
                            {
                                // A device with one real environment but no custom ones gets
                                // neither a result message nor any actions.
                                bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: device ID " + CurrentDevice.ID +
                                                                    " not related with 'CUSTOM' environments!");
                            }
                        }
                    }
                    else
                    {
                        bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: device ID " + CurrentDevice.ID.ToString() +
                                                            " related with " + realEnvs.Count + " 'REAL' environments!");
                    }
                    // realEnvs is dropped before the method returns. The environment objects
                    // themselves still sit in BIGEnvironmentList until it is cleared next.
                    realEnvs.Clear(); realEnvs = null;
                }
                else
                {
                    bigLogger.Log((int)LogType.VERBOSE, "CyriDor - MultipleAccessDevice maintenance: device ID " + CurrentDevice.ID.ToString() + " not related with environments!");
                }
                // Runs after both outcomes of the environment query. If the query left the list
                // null, the exception is caught below and the method returns false.
                BIGEnvironmentList.Clear(); BIGEnvironmentList = null;
            }
            catch (Exception)
            {
                // Any exception makes the method return false without logging, unlike the media
                // helper, which logs its exception message.
                ResultSuccess = false;
            }
            return ResultSuccess;
        }

        #endregion
    }
}

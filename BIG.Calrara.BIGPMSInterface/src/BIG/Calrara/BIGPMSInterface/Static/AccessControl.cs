/*
 * Records card access events and keeps access rights and building-bus state in step with them.
 * RegisterAccessHistory is the main path: it resolves the device's environments and the card,
 * writes one history row per environment, then pushes room, customer and notification values
 * through BIGServer. It can also reschedule preconditioning logics through
 * CheckPreconditioningLogics. The static Crestron_* and IsWCS fields are shared settings read on
 * each access, so they must be set before events are processed. The Allow/Deny helpers add or
 * remove a card's environment rights and either dispatch failed bus operations themselves or hand
 * them back to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BIG.Database;
using BIG.Database.Classes;
using BIGServer3;
using BIG.Static;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using System.Xml;
using System.Xml.XPath;

namespace BIG.Calrara.BIGPMSInterface.Static
{
    /// <summary>
    /// Holds no instance state; every member is static, so the settings fields below are shared by
    /// all callers in the process.
    /// </summary>
    public static class AccessControl
    {
        /// <summary>
        /// Master switch for pushing guest details when a guest card is read on a reader or IO
        /// board; the push also needs Crestron_GatewayGUID to be non-empty.
        /// </summary>
        public static bool Crestron_SendDetailsOnAccess = false;
        /// <summary>
        /// Instance GUID that receives the guest-detail writes; an empty string turns the whole
        /// push off even when Crestron_SendDetailsOnAccess is true.
        /// </summary>
        public static string Crestron_GatewayGUID = "";
        /// <summary>
        /// Address that receives the trimmed customer name; when empty, that write is skipped.
        /// </summary>
        public static string Crestron_GuestNameOnAccessSerialAddress = "";
        /// <summary>
        /// Address that receives the room number found for the accessed environment; when empty,
        /// that write is skipped.
        /// </summary>
        public static string Crestron_RoomNumberOnAccessSerialAddress = "";
        /// <summary>
        /// Address pulsed with "1" then "0" after at least one of the serial writes above was sent;
        /// when empty, no pulse is sent.
        /// </summary>
        public static string Crestron_DetailsOnAccessDigitalAddress = "";
        /// <summary>
        /// When true, the details are only pushed for an environment that has no earlier successful
        /// (AccessResult40.True) history row for the same card number.
        /// </summary>
        public static bool Crestron_SendOnlyFirstAccess = false;
        /// <summary>
        /// When true, RegisterAccessHistory still saves history rows but skips the per-environment
        /// RoomBusy/LastAccess writes; the PRECONDITIONING_IN_PROGRESS reset still runs.
        /// </summary>
        public static bool IsWCS = false;

    

        #region CheckPreconditioningLogics
        /// <summary>
        /// Reschedules the preconditioning logic of reservations in the given environments so that
        /// it fires about five minutes from now, then asks the server once to reload logics.
        /// WhereIDEnvsIn is a comma-separated ID list that is put into the SQL IN clause as given.
        /// </summary>
        public static void CheckPreconditioningLogics(ref global::BIGServer3.BIGServer BIGSrv3, ref BIGQuery BigQry, CardType CardType, DeviceFamily DeviceFamily, int AccessResult, string WhereIDEnvsIn)
        {
            Exception Ex;
            // Only non-guest cards on lock devices trigger this, and an empty ID list is skipped
            // because "IN ()" would not be a valid query.
            if ((CardType != CardType.ctGuest) && (DeviceFamily == DeviceFamily.df_Lock) && (WhereIDEnvsIn.Length > 0))
            {
                List<SelraLio> Reservations;
                // Only reservations in the checked-in or checked-out state are considered; other
                // states leave their logics untouched.
                if (BigQry.GetReservationByWhereClause("ID_ENVIRONMENT IN (" + WhereIDEnvsIn + ") AND (STATE='" + EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState._004Checkout) + "' or STATE='" + EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState._003Checkin) + "')", out Reservations))
                {
                    bool ReloadLogics = false;
                    for (int i = 0; i < Reservations.Count; i++)
                    {
                        // Only an AccessResult equal to AccessResult40.True rewrites the logic,
                        // and reservations with IDBigLogicPreconditioning of -1 or lower have no
                        // logic to touch.
                        if ((AccessResult == (int)AccessResult40.True) && (Reservations[i].IDBigLogicPreconditioning > -1))
                        {
                            BIGLogicDB BIGLogic;
                            if (BigQry.GetBIGLogicByID(Reservations[i].IDBigLogicPreconditioning, out BIGLogic, out Ex))
                            {
                                // Rounds now+5 minutes to the nearest whole minute: at 10:12:45 it
                                // becomes 10:17:45, seconds 45 > 30 adds a minute to 10:18:45, and
                                // truncation gives 10:18:00; at 10:12:20 the result is 10:17:00.
                                DateTime Now = DateTime.Now.AddMinutes(5);
                                if (Now.Second > 30)
                                {
                                    Now = Now.AddMinutes(1);
                                }
                                DateTime ActualTime= new DateTime(Now.Year, Now.Month, Now.Day, Now.Hour, Now.Minute, 0);
                                // Replaces the logic expression with a match on today's date and
                                // that exact minute, using the WelbeRia date and time formats, so
                                // the logic fires once at that time.
                                BIGLogic.LogicFunction = "TODAY " + BIG.Static.BIG.GetDateWelbeRiaFormat(ActualTime) + " DATE= NOW " + BIG.Static.BIG.GetTimeWelbeRiaFormat(ActualTime) + " = AND";
                                // The logic is forced active and undeleted and flagged as updated,
                                // so a disabled or removed logic is revived by this access.
                                BIGLogic.Active = true;
                                BIGLogic.Updated = true;
                                BIGLogic.Deleted = false;
                                BIGLogic.SaveChanges("System");
                                ReloadLogics = true;
                            }
                        }
                    }
                    // The reload request is sent once after the loop, no matter how many logics
                    // were saved, and not at all when none were.
                    if (ReloadLogics)
                    {
                        long RequestID;
                        BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True",0,"STRING", out RequestID,  global::BIGServer3.Priority.prLow);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the ID list for the string overload. For environments with IDs 3, 7 and 12 it
        /// passes "3,7,12"; a null or empty list does nothing.
        /// </summary>
        public static void CheckPreconditioningLogics(ref global::BIGServer3.BIGServer BIGSrv3, ref BIGQuery BigQry, CardType CardType, DeviceFamily DeviceFamily, int AccessResult, List<BIGEnvironmentDB> Environments)
        {

            if (Environments != null && Environments.Count > 0)
            {
                string WhereIDEnvsIn = "";
                for (int i = 0; i < Environments.Count; i++)
                {
                    // A comma is added only between items, so the list has no leading or trailing
                    // separator.
                    if (WhereIDEnvsIn.Length > 0)
                        WhereIDEnvsIn += ",";
                    WhereIDEnvsIn += Environments[i].ID.ToString();
                }
                CheckPreconditioningLogics(ref BIGSrv3, ref BigQry, CardType, DeviceFamily, AccessResult, WhereIDEnvsIn);
            }
        }
        #endregion //CheckPreconditioningLogics

        #region RegisterAccessHistory
        public static bool RegisterAccessHistory(
            ref global::BIGServer3.BIGServer BIGSrv3,
            ref BIGQuery BigQry,
            ref Logger BIGLog,
            int IDDevice,
            string DeviceDescription,
            ManufacturerSystem ManufacturerSystem,
            DeviceFamily DeviceFamily,
            UInt64 CardNumber,
            int AccessResult,
            int EventOccurred,
            DateTime TimeStamp,
            string NotificationInstanceGUID,
            string NotificationAddress,
            out BIGCardDB CurrentCard,
            out BIGCustomerStaffDB CurrentCustomerStaff,
            bool UseCryptography,
            DeviceEntranceExit DeviceEntranceExit,
            bool CheckPreconditioningLogics = true,
            string CardCode = "",
            CardKind CardKind = BIG.Static.Enum.CardKind.Physical,
            int EnvironmentID = -1,
            string cardUID = ""
            )
        {
            // Logs every call before any lookup, so a failed registration can still be traced from
            // its inputs.
            BIGLog.Log((int)LogDebugFlags.Messages, "RegisterAccessHistory: IDDevice:" + IDDevice.ToString() + " | Timestamp: " + TimeStamp.ToString() + " | Manufacturer System: " + ((int)ManufacturerSystem).ToString() + " | CardNumber: " + CardNumber.ToString() + " | AccessResult" + AccessResult.ToString()+" | CardCode:"+CardCode+" | CardKind:"+CardKind.ToString()+" | EnvironmentID:"+EnvironmentID.ToString()+ "| crypt:"+ UseCryptography.ToString());
            
            
            bool Ok = false;
            CurrentCard = null;
            CurrentCustomerStaff = null;

            int IDCustomer = 0;
            // "???" stays as the stored name when no card or customer is found; for a
            // ReceptionPreauthorization card the card code is used instead.
            string CustomerName = "???";
            int IDCard = 0;
            int CardIdentification = 0;
            CardType CardType = CardType.ctUnknown;
            // The X copies start from the caller's values and are replaced by the stored card's
            // code and kind when a card is found.
            string CardCodeX = CardCode;
            CardKind CardKindX = CardKind;
            try
            {
                List<BIGEnvironmentDB> Environments=null;
                BIGCustomerStaffDB customerStaff = null;
                CurrentCustomerStaff = null;
                if(CardKind == CardKind.ReceptionPreauthorization)
                    CustomerName = CardCode;
                // A positive EnvironmentID limits the access to that one environment; if it cannot
                // be loaded, the list stays empty and the history falls through to the
                // environment-less record below.
                if (EnvironmentID > 0)
                {
                    Environments = new List<BIGEnvironmentDB>();
                    BIGEnvironmentDB environment;
                    if (BigQry.GetEnvironmentByID(EnvironmentID, out environment))
                        Environments.Add(environment);
                }
                else
                {
                    BigQry.GetEnvironmentsByIDDevice(IDDevice, out Environments);
                }
                
                CurrentCard = null;
                bool cardFound = false;
                // Physical cards are looked up by number and manufacturer first; any other kind,
                // or a physical card not found that way, falls back to the code-and-kind lookup.
                if (CardKind == CardKind.Physical)
                {
                    cardFound = BigQry.GetCardByCardNumberAndManufacturerSystem(CardNumber, ManufacturerSystem, out CurrentCard);
                    BIGLog.Log((int)LogDebugFlags.Messages, $"RegisterAccessHistory: Real card found {CurrentCard?.ID}");
                }
                
                if (!cardFound)
                {
                    List<BIGCardDB> Cards;
                    cardFound = BigQry.GetCardsByCardCodesAndCardKind(CardCode, CardKind, out Cards);
                    if (cardFound)
                    {
                        // Only the first match is used when several cards share the code and kind.
                        CurrentCard = Cards[0];
                    }
                }

                
                BIGLog.Log((int)LogDebugFlags.Messages, $"RegisterAccessHistory: card found {CurrentCard?.ID}");
                if (cardFound)
                {
                    IDCard = CurrentCard.ID;
                    CardIdentification = CurrentCard.CardIdentification;
                    CardType = CurrentCard.CardType;
                    CardCodeX = CurrentCard.CardCode;
                    CardKindX = CurrentCard.CardKind;
                    // The parameter named CheckPreconditioningLogics hides the method of the same
                    // name, so the call below has to be qualified with AccessControl.
                    if ((AccessResult == (int)AccessResult40.True || AccessResult == (int)AccessResult60.True) & CheckPreconditioningLogics)
                    {
                        AccessControl.CheckPreconditioningLogics(ref BIGSrv3, ref BigQry, CurrentCard.CardType, DeviceFamily, AccessResult, Environments);
                    }
                    // The name is stored as "Surname Name"; if the customer record cannot be
                    // loaded, IDCustomer stays 0 and the name keeps its earlier value.
                    if (BigQry.GetCustomerStaffByID(CurrentCard.IDCustomer, out customerStaff, true))
                    {
                        IDCustomer = customerStaff.ID;
                        CustomerName = customerStaff.Surname + " " + customerStaff.Name;
                        CurrentCustomerStaff = customerStaff;
                        if (DeviceFamily == DeviceFamily.df_Reader || DeviceFamily == DeviceFamily.df_BoardIO)
                        {
                            if (CurrentCard.CardType == CardType.ctGuest && AccessControl.Crestron_SendDetailsOnAccess && AccessControl.Crestron_GatewayGUID != "")
                            {
                                BIGLog.Log((int)LogDebugFlags.Info, "RegisterAccessHistory: Send info to Crestron start...");
                                // The fourth argument of each Write gets the next value of this
                                // counter, so successive writes in one access get 0, 1, 2 and so
                                // on in send order.
                                int localInstances = 0;
                                bool somethingSent = false;
                                if (Environments != null && Environments.Count > 0)
                                {
                                    string environmentsNRoom = "";
                                    for (int i = 0; i < Environments.Count; i++)
                                    {
                                        // The first-access check runs before this access's own
                                        // history row is saved later in the method, so the current
                                        // event is not counted as an earlier one.
                                        if (!(Crestron_SendOnlyFirstAccess && BigQry.GetAccessesHistoryByWhereClause(" CARD_NUMBER = " + CurrentCard.CardNumber.ToString() + " AND ID_ENVIRONMENT=" + Environments[i].ID.ToString() + " AND RESULT_EVENT = "+((int)AccessResult40.True).ToString(),out var history)))
                                        {
                                            BIGLog.Log((int)LogDebugFlags.Info, "RegisterAccessHistory: send info: !Crestron_SendOnlyFirstAccess or is first access!");
                                            // A room environment supplies its own room number,
                                            // while a card-type environment takes the number of
                                            // the first room-type environment among the card's
                                            // valid, unlocked relations.
                                            if (Environments[i].TypeEnvironment == EnvironmentType.Enviroment_Room)
                                            {
                                                environmentsNRoom = Environments[i].NRoom;
                                            }
                                            else if (Environments[i].TypeEnvironment == EnvironmentType.Enviroment_Card)
                                            {
                                                List<BIGEnvironmentDB> roomEnvs;
                                                if (BigQry.GetEnvironmentsByWhereClause(" ENVIRONMENT.ID IN (SELECT ID_ENVIRONMENT FROM CARD_ENVIRONMENT WHERE ID_CARD = " + CurrentCard.ID.ToString() + " AND VALID = 1 AND LOCKED = 0 )", out roomEnvs))
                                                {
                                                    for (int j = 0; j < roomEnvs.Count; j++)
                                                    {
                                                        if (roomEnvs[j].TypeEnvironment==EnvironmentType.Enviroment_Room)
                                                        {
                                                            environmentsNRoom = roomEnvs[j].NRoom;
                                                            break;
                                                        }
                                                    }
                                                    
                                                }
                                            }
                                            BIGLog.Log((int)LogDebugFlags.Info, "RegisterAccessHistory: send info: environmentsNRoom = " + environmentsNRoom);

                                            // Nothing is written when no room number was found,
                                            // and then somethingSent stays false, so the digital
                                            // pulse is skipped too.
                                            if (environmentsNRoom != "")
                                            {
                                                if (AccessControl.Crestron_GuestNameOnAccessSerialAddress != "")
                                                {
                                                    somethingSent = true;
                                                    long RequestID;
                                                    BIGSrv3.Write(AccessControl.Crestron_GatewayGUID, AccessControl.Crestron_GuestNameOnAccessSerialAddress, CustomerName.Trim(), localInstances, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow);
                                                    localInstances++;
                                                }
                                                if (AccessControl.Crestron_RoomNumberOnAccessSerialAddress != "")
                                                {
                                                    somethingSent = true;
                                                    long RequestID;
                                                    BIGSrv3.Write(AccessControl.Crestron_GatewayGUID, AccessControl.Crestron_RoomNumberOnAccessSerialAddress, environmentsNRoom.Trim(), localInstances, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow);
                                                    localInstances++;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            BIGLog.Log((int)LogDebugFlags.Info, "RegisterAccessHistory: NOT send info: Crestron_SendOnlyFirstAccess or is not first access!");
                                        }
                                    }
                                }
                                 // The pulse (1 then 0 on consecutive counter values) follows the
                                 // serial writes, so it is only sent after the name and room
                                 // values.
                                 if (somethingSent && AccessControl.Crestron_DetailsOnAccessDigitalAddress != "")
                                {
                                    long RequestID;
                                    BIGSrv3.Write(AccessControl.Crestron_GatewayGUID, AccessControl.Crestron_DetailsOnAccessDigitalAddress, "1", localInstances, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow);
                                    localInstances++;
                                    BIGSrv3.Write(AccessControl.Crestron_GatewayGUID, AccessControl.Crestron_DetailsOnAccessDigitalAddress, "0", localInstances, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow);
                                }
                            }
                        }
                    }

                    
                }

                // Keeps the plain name for the bus writes below, because CustomerName may be
                // replaced by its encrypted form for storage.
                string customerNameTemp = CustomerName;
                if (UseCryptography)
                {
                    
                    // After this, history rows store the hexadecimal-encrypted name, while the
                    // Crestron writes above and the RoomBusy/LastAccess writes below use the plain
                    // text.
                    CustomerName = Cryptography.EncryptMessage(CryptographyAlgorithm.Hexadecimal, CustomerName, "CHANGE_ME_KEY_16");
                }

                // Writes one history row per environment, so an access on a device serving three
                // environments creates three rows that differ only in their environment fields.
                if (Environments!=null && Environments.Count > 0)
                    {
                        // Collects the IDs of the environments processed so far, for the
                        // preconditioning reset after the loop.
                        string wcsEnvironmentsIDs = "";
                        for (int i = 0; i < Environments.Count; i++)
                        {
                            if (wcsEnvironmentsIDs.Length > 0)
                                wcsEnvironmentsIDs += ",";
                            wcsEnvironmentsIDs += Environments[i].ID.ToString();
                        BIGAccessHistoryDB AccessHistory = new BIGAccessHistoryDB(ref BIGLog, BigQry.ConnectionString, BigQry.TraceActive);
                        AccessHistory.Event = EventOccurred;
                        AccessHistory.ResultEvent = AccessResult;
                        AccessHistory.IDCard = IDCard;
                        AccessHistory.CardNumber = CardNumber;
                        AccessHistory.CardIdentification = CardIdentification;
                        AccessHistory.IDDevice = IDDevice;
                        AccessHistory.EntranceExit = DeviceEntranceExit;
                        AccessHistory.DeviceName = DeviceDescription;
                        AccessHistory.IDEnvironment = Environments[i].ID;
                        AccessHistory.NRoom = Environments[i].NRoom;
                        AccessHistory.EnvironmentName = Environments[i].EnvironmentDescription;
                        AccessHistory.TimeStamp = TimeStamp;
                        AccessHistory.IDCustomer = IDCustomer;
                        AccessHistory.CustomerName = CustomerName;
                        AccessHistory.CardCode = CardCodeX;
                            AccessHistory.CardKind = CardKindX;
                            AccessHistory.CardUID = cardUID;
                        // The creator user is copied only when a card was found; otherwise the
                        // field keeps its default.
                        if (CurrentCard != null) AccessHistory.IDCreatorUser = CurrentCard.IdCreationUser;
                        Ok = AccessHistory.SaveChanges("");
                        // The first failed save stops the loop with Ok false, so later
                        // environments get no row and no bus writes.
                        if (!Ok) break;
                        if (!IsWCS)
                        {
                            // An insert event with AccessResult60.True marks the room busy and
                            // records the customer and card type; any other result clears these to
                            // "0", "_" and "-1".
                            if (EventOccurred == (int)Event.Insert)
                            {
                                if (AccessResult == (int)AccessResult60.True)
                                {
                                    long RequestID;
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/RoomBusy", "1", 0, out RequestID,"","","",false,global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/CustomerInRoom", customerNameTemp, 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/TypeCardInserted", CardType, 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                }
                                else
                                {
                                    long RequestID;
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/RoomBusy", "0", 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/CustomerInRoom", "_", 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/TypeCardInserted", "-1", 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                }
                            }
                            else if ((EventOccurred == (int)Event.Key) && (AccessResult == (int)AccessResult40.True))
                            {
                                long RequestID;
                                if (CardType == CardType.ctGuest)
                                {
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/LastAccessCustomerID", IDCustomer.ToString(), 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/LastAccessCustomer", customerNameTemp, 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/LastAccessCustomerTimeStamp", DateTime.Now.ToString(), 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                }
                                else
                                {
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/LastAccessStaffID", IDCustomer.ToString(), 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/LastAccessStaff", customerNameTemp, 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                    // This writes the time of the staff access to its own
                                    // timestamp property.
                                    BIGSrv3.Write("22222222-2222-2222-2222-222222222222", "Environment/" + Environments[i].ID.ToString() + "/LastAccessStaffTimeStamp", DateTime.Now.ToString(), 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite);
                                }
                            }
                        }
                    }
                    // Clears the in-progress flag for all the environments in one statement, only
                    // when every row was saved and a guest card succeeded on a lock with
                    // AccessResult60.True.
                    if (Ok && wcsEnvironmentsIDs.Length > 0)
                    {
                        if (DeviceFamily == DeviceFamily.df_Lock && AccessResult == (int)AccessResult60.True && CardType == CardType.ctGuest)
                        {
                            BigQry.ExecuteNonQueryRequest($"UPDATE ENVIRONMENT SET PRECONDITIONING_IN_PROGRESS=0 WHERE ID IN ({wcsEnvironmentsIDs});", 30);
                        }
                    }
                }
                else
                    {
                        // With no environments, one row is still written with IDEnvironment 0 and
                        // empty room and environment names, so the access is not lost.
                        BIGAccessHistoryDB AccessHistory = new BIGAccessHistoryDB(ref BIGLog, BigQry.ConnectionString, BigQry.TraceActive);
                        AccessHistory.Event = EventOccurred;
                        AccessHistory.ResultEvent = AccessResult;
                        AccessHistory.IDCard = IDCard;
                        AccessHistory.CardNumber = CardNumber;
                        AccessHistory.CardIdentification = CardIdentification;
                        AccessHistory.IDDevice = IDDevice;
                        AccessHistory.EntranceExit = DeviceEntranceExit;
                        AccessHistory.DeviceName = DeviceDescription;
                        AccessHistory.IDEnvironment = 0;
                        AccessHistory.NRoom = "";
                        AccessHistory.EnvironmentName = "";
                        AccessHistory.TimeStamp = TimeStamp;
                        AccessHistory.IDCustomer = IDCustomer;
                        AccessHistory.CustomerName = CustomerName;
                        AccessHistory.CardCode = CardCodeX;
                        AccessHistory.CardKind = CardKindX;
                        AccessHistory.CardUID = cardUID;
                        if (CurrentCard != null) AccessHistory.IDCreatorUser = CurrentCard.IdCreationUser;
                        Ok = AccessHistory.SaveChanges("");
                    }

                    customerStaff = null;
                    // The list is cleared only here, after its last use for the rows and the flag
                    // reset.
                    if (Environments != null)
                    {
                        Environments.Clear();
                        Environments = null;
                    }
                    if (Ok)
                    {
                        // The notification is a pulse: "1" with 0 as the fourth argument, then "0"
                        // with 20, and the "0" is only attempted when the "1" write succeeded.
                        if (NotificationInstanceGUID != "" && NotificationAddress != "")
                        {
                            long RequestID;
                            if (BIGSrv3.Write(NotificationInstanceGUID, NotificationAddress, "1", 0, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite))
                            {
                                if (!BIGSrv3.Write(NotificationInstanceGUID, NotificationAddress, "0", 20, out RequestID, "", "", "", false, global::BIGServer3.Priority.prLow, global::BIGServer3.WriteCase.wcWrite))
                                    BIGLog.Log((int)LogDebugFlags.Messages, "RegisterAccessHistory," + "BIGSrv3.Write failed writing 0 on notification address " + NotificationInstanceGUID + "_" + NotificationAddress);
                            }
                            else BIGLog.Log((int)LogDebugFlags.Messages, "RegisterAccessHistory," + "BIGSrv3.Write failed writing 1 on notification address " + NotificationInstanceGUID + "_" + NotificationAddress);
                        }
                    }
                    else
                    {
                        // A failed save is logged with the key fields of the record, because the
                        // row itself was not stored.
                        BIGLog.Log((int)LogDebugFlags.Messages, "RegisterAccessHistory, unable to register access history record: Event=" + EventOccurred.ToString() + ", ResultEvent=" + AccessResult.ToString() + ", IDCard=" + IDCard.ToString() + ", CardNumber=" + CardNumber.ToString() + ", CardIdentification=" + CardIdentification.ToString() + ", IDDevice=" + IDDevice.ToString() + ", DeviceName=" + DeviceDescription + ", TimeStamp=" + TimeStamp.ToString());
                    }
            }
            catch (Exception Ex)
            {
                // Any exception makes the method return false; the out parameters keep whatever
                // had been assigned before the failure.
                Ok = false;
                BIGLog.Log((int)LogDebugFlags.Exceptions, "RegisterAccessHistory: " + Ex.Message);
                BIGLog.Log((int)LogDebugFlags.Exceptions, "RegisterAccessHistory: " + Ex.StackTrace);
            }

            return Ok;
        }
        #endregion //RegisterAccessHistory

        #region GetNotificationInstanceGUIDAddress
        /// <summary>
        /// Splits a device's Notification setting into the target instance and address. Without
        /// "_", the whole string is the address on the device's own instance; "abc_Out1" gives
        /// instance "abc" and address "Out1".
        /// </summary>
        public static void GetNotificationInstanceGUIDAddress(BIGDeviceDB CurrentDevice, out string NotificationInstanceGUID, out string NotificationAddress)
        {
            // A null Notification throws here, and an empty one yields an empty address, which
            // makes RegisterAccessHistory skip its notification writes.
            if (!CurrentDevice.Notification.Contains("_"))
            {
                NotificationAddress = CurrentDevice.Notification;
                NotificationInstanceGUID = CurrentDevice.InstanceGUID;
            }
            else
            {
                // Only the first two parts are used, so "a_b_c" gives instance "a" and address
                // "b".
                string[] Sa = CurrentDevice.Notification.Split('_');
                NotificationAddress = Sa[1];
                NotificationInstanceGUID = Sa[0];
            }
        }
        #endregion //GetNotificationInstanceGUIDAddress

        #region AddDefaultCommonAccessesRelations
        /// <summary>
        /// Gives a card the common-access relations marked as default in the PMS_CommonAccesses
        /// setting. It returns false on an exception, and the out list then holds only the
        /// relations created before it.
        /// </summary>
        public static bool AddDefaultCommonAccessesRelations(int IDCard, string Username, ref Logger BIGLog, ref BIGQuery BigQry, out List<BIGCardEnvironmentDB> CardEnvironments)
        {
            bool Ok = true;
            CardEnvironments = new List<BIGCardEnvironmentDB>();
            try
            {
                string CommonAccessesSTR = BIG.Static.DB.GetDatabaseParameter(BigQry.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_CommonAccesses", "VALUE", "", true);
                // An empty setting means there are no common accesses; the method returns true
                // with an empty list.
                if (CommonAccessesSTR != "")
                {
                    // The XML is read with DTD processing ignored and no resolver, so the setting
                    // cannot pull in external content.
                    var sh = new System.Xml.XPath.XPathDocument(XmlReader.Create(new StringReader(CommonAccessesSTR), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }));
                    XPathNavigator nav = sh.CreateNavigator();
                    // Each /Root/CommonAccesses/CommonAccess element with a Default attribute that
                    // converts to true is mapped to the card-type environment carrying its
                    // RoomNumber.
                    XPathExpression expr = nav.Compile("/Root/CommonAccesses/CommonAccess");
                    XPathNodeIterator iterator = nav.Select(expr);
                    while (iterator.MoveNext())
                    {
                        string RoomNumber = iterator.Current.GetAttribute("RoomNumber", "");
                        string InstanceGUID = iterator.Current.GetAttribute("InstanceGUID", "");
                        if (Conversion.GetBoolFromObjectValue(iterator.Current.GetAttribute("Default", "")))
                        {
                            int IDEnvironment = BigQry.GetIDEnvironmentByRoomNumber(RoomNumber, EnvironmentType.Enviroment_Card);
                            // Room numbers with no matching card-type environment (ID 0 or lower)
                            // are skipped without an error.
                            if (IDEnvironment > 0)
                            {
                                BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref BIGLog, BigQry.ConnectionString, BigQry.TraceActive);
                                CardEnvironment.IDCard = IDCard;
                                CardEnvironment.IDEnvironment = IDEnvironment;
                                CardEnvironment.IsValid = true;
                                // Default common accesses get the AlwaysEnabled time slot and are
                                // saved under the given username before being added to the result.
                                CardEnvironment.IDTimeSlot = (int)TimeSlots.AlwaysEnabled;
                                CardEnvironment.SaveChanges(Username);
                                CardEnvironments.Add(CardEnvironment);
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                BIGLog.Log((int)LogDebugFlags.Messages, "BIG.Calrara.Managers.Static.AddDefaultCommonAccessesRelations exception: " + Ex.Message);
                Ok = false;
            }
            return Ok;
        }
        #endregion region AddDefaultCommonAccessesRelations

        #region DenyAllAccessToCard
        /// <summary>
        /// Removes every valid environment right of a card whose access is on the bus, then sends
        /// one refresh per bus operation that failed. Cards with BusWritten false are left
        /// untouched.
        /// </summary>
        public static void DenyAllAccessToCard(string Username, bool Lock, ref BIGCardDB CurrentCard, ref Logger Logger, ref BIGQuery BIGQuery, ref global::BIGServer3.BIGServer  BIGSrv3)
        {
            if (CurrentCard.BusWritten)
            {
                List<BIGCardEnvironmentDB> CardEnvironments;
                if (BIGQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CurrentCard.ID.ToString() + " AND VALID=1", out CardEnvironments))
                {
                    List<string> AccessControlFailedBusOperationList = new List<string>();
                    long RequestID;
                    for (int i = 0; i < CardEnvironments.Count; i++)
                    {
                        BIGCardEnvironmentDB CardEnvironment = CardEnvironments[i];
                        // Every removal shares one list, which collects the bus operations that
                        // failed across all of the card's relations.
                        BIGQuery.AccessControl_RemoveAccess(Username, Username, Lock, CardEnvironment, CurrentCard, ref AccessControlFailedBusOperationList, false, false, false);
                    }
                    for (int i = 0; i < AccessControlFailedBusOperationList.Count; i++)
                    {
                        // Each failed operation is announced separately, with the fourth argument
                        // stepping 0, 10, 20 and so on for successive entries.
                        BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", AccessControlFailedBusOperationList[i], i * 10, "STRING", out RequestID,  global::BIGServer3.Priority.prLow);
                    }
                    AccessControlFailedBusOperationList.Clear();
                    AccessControlFailedBusOperationList = null;
                }
                CardEnvironments.Clear();
                CardEnvironments = null;
            }
        }

        /// <summary>
        /// Does the same removals as DenyAllAccessToCard but sends nothing; failed bus operations
        /// are added to the caller's list, which the caller must dispatch.
        /// </summary>
        public static void DenyAllAccessToCardWithoutBigsrv3(string Username, bool Lock, ref BIGCardDB CurrentCard, ref Logger Logger, ref BIGQuery BIGQuery, ref List<string> AccessControlFailedBusOperationList )
        {
            if (CurrentCard.BusWritten)
            {
                List<BIGCardEnvironmentDB> CardEnvironments;
                if (BIGQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CurrentCard.ID.ToString() + " AND VALID=1", out CardEnvironments))
                {
                    // A fresh list is passed to the removals so that only this card's failures are
                    // appended to the caller's list, after its existing entries.
                    List<string> AccessControlFailedBusOperationList2 = new List<string>();
                    for (int i = 0; i < CardEnvironments.Count; i++)
                    {
                        BIGCardEnvironmentDB CardEnvironment = CardEnvironments[i];
                        BIGQuery.AccessControl_RemoveAccess(Username, Username, Lock, CardEnvironment, CurrentCard, ref AccessControlFailedBusOperationList2, false, false, false);
                    }
                    for (int i = 0; i < AccessControlFailedBusOperationList2.Count; i++)
                    {
                        AccessControlFailedBusOperationList.Add(AccessControlFailedBusOperationList2[i]);
                    }
                    AccessControlFailedBusOperationList2.Clear();
                    AccessControlFailedBusOperationList2 = null;
                }
                CardEnvironments.Clear();
                CardEnvironments = null;
            }
        }
        #endregion //DenyAllAccessToCard

        #region AllowAllAccessToCard
        /// <summary>
        /// Grants a card its environment rights on the bus. FirstTime decides and saves BusWritten
        /// and grants all valid relations; otherwise only valid relations that are locked are
        /// re-granted, and only for cards already on the bus.
        /// </summary>
        public static void AllowAllAccessToCard(string Username, string WorkStation, bool Unlock, ref BIGCardDB CurrentCard, ref Logger Logger, ref BIGQuery BIGQuery, ref global::BIGServer3.BIGServer BIGSrv3, bool FirstTime = false, bool ForceWriteOnBus = false)
        {
            SelraLio Reservation;
            if (CurrentCard.BusWritten || FirstTime)
            {
                List<BIGCardEnvironmentDB> CardEnvironments = null;
                if (FirstTime)
                {
                    
                    // On first use the card goes on the bus only when it has a loadable
                    // reservation that is checked in, or when ForceWriteOnBus is set; a card
                    // without a reservation (IDReservation 0) is stored with BusWritten false.
                    if (CurrentCard.IDReservation>0 && BIGQuery.GetReservationByID(CurrentCard.IDReservation, out Reservation) && (ForceWriteOnBus || Reservation.State == ReservationState._003Checkin))
                    {
                        CurrentCard.BusWritten = true;
                    }
                    else
                    {
                        CurrentCard.BusWritten = false;
                    }
                    
                    // The card is saved before its relations are granted, so the BusWritten
                    // decision is stored even if a grant fails later.
                    CurrentCard.SaveChanges(Username);
                    BIGQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CurrentCard.ID.ToString() + " AND VALID=1", out CardEnvironments);
                }
                else
                {
                    // Outside the first-time path, only locked relations are picked up, which
                    // undoes an earlier lock done through DenyAllAccessToCard.
                    BIGQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CurrentCard.ID.ToString() + " AND VALID=1 AND LOCKED=1", out CardEnvironments);
                }
                if (CardEnvironments != null && CardEnvironments.Count > 0)
                {
                    List<string> AccessControlFailedBusOperationList = new List<string>();
                    long RequestID;
                    for (int i = 0; i < CardEnvironments.Count; i++)
                    {
                        BIGCardEnvironmentDB Rel = CardEnvironments[i];
                        // AddAccess runs for every loaded relation, whatever value BusWritten was
                        // just given.
                        BIGQuery.AccessControl_AddAccess(Username, WorkStation, Unlock, Rel, CurrentCard, ref AccessControlFailedBusOperationList, false, false);
                    }
                    for (int i = 0; i < AccessControlFailedBusOperationList.Count; i++)
                    {
                        // Each failed operation is announced separately, with the fourth argument
                        // stepping 0, 10, 20 and so on, as in DenyAllAccessToCard.
                        BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", AccessControlFailedBusOperationList[i], i * 10, "STRING", out RequestID,  global::BIGServer3.Priority.prLow);
                    }
                    AccessControlFailedBusOperationList.Clear();
                    AccessControlFailedBusOperationList = null;
                }
                // The null check covers a lookup that produced no list.
                CardEnvironments?.Clear();
                CardEnvironments = null;
            }
        }

        /// <summary>
        /// Same decision and grants as AllowAllAccessToCard, but nothing is sent to the server; the
        /// caller's InstanceGUIDs list is handed to each AddAccess call as its failed-operation
        /// list.
        /// </summary>
        public static void AllowAllAccessToCardWithoutBIGSrv3(string Username, string WorkStation, bool Unlock, ref BIGCardDB CurrentCard, ref Logger Logger, ref BIGQuery BIGQuery, ref List<string> InstanceGUIDs, bool FirstTime = false, bool ForceWriteOnBus = false)
        {
            SelraLio Reservation;
            if (CurrentCard.BusWritten || FirstTime)
            {
                List<BIGCardEnvironmentDB> CardEnvironments=null;
                if(FirstTime)
                {
                    if (CurrentCard.IDReservation > 0 && BIGQuery.GetReservationByID(CurrentCard.IDReservation, out Reservation) && (ForceWriteOnBus || Reservation.State == ReservationState._003Checkin))
                    {
                        CurrentCard.BusWritten = true;
                    }
                    else
                    {
                        CurrentCard.BusWritten = false;
                    }
                    CurrentCard.SaveChanges(Username);
                    BIGQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CurrentCard.ID.ToString() + " AND VALID=1", out CardEnvironments);
                }
                else
                {
                    BIGQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CurrentCard.ID.ToString() + " AND VALID=1 AND LOCKED=1", out CardEnvironments);
                }
                if (CardEnvironments != null && CardEnvironments.Count > 0)
                {
                    for (int i = 0; i < CardEnvironments.Count; i++)
                    {
                        BIGCardEnvironmentDB Rel = CardEnvironments[i];
                        // The caller's list is passed directly, so it is shared by all relations
                        // of this card and by whatever the caller already put in it.
                        BIGQuery.AccessControl_AddAccess(Username, WorkStation, Unlock, Rel, CurrentCard, ref InstanceGUIDs, false, false);
                    }
                }
                CardEnvironments?.Clear();
                CardEnvironments = null;
            }
        }
        #endregion //AllowAllAccessToCard

        #region RequestToClientsPMS
        /// <summary>
        /// For every workstation mapped to the PMS workstation name, this can store a request
        /// record and then notify that workstation's WelbeRia client if it is connected.
        /// </summary>
        public static void RequestToClientsPMS(bool CreateBIGPMSRequestToClientDB, string Username, string PMSWorkStation, bool Value, PMSAction Action, int IDCard, ref Logger Logger, ref BIGQuery BIGQuery, ref global::BIGServer3.BIGServer BIGSrv3)
        {
            List<BIGWorkstationDB> Workstations;
            // Workstations are matched by their PMS name, so one PMS workstation can fan out to
            // several rows here.
            if (BIGQuery.GetWorkstationByPMSName(PMSWorkStation, out Workstations))
            {
                for (int i = 0; i < Workstations.Count; i++)
                {
                    if (CreateBIGPMSRequestToClientDB)
                    {
                        // The request record is saved for each matched workstation, whether or not
                        // its client is connected at that moment.
                        new BIGPMSRequestToClientDB(ref Logger, BIGQuery.ConnectionString, BIGQuery.TraceActive)
                        {
                            RequestKind = Action,
                            TimeStamp = DateTime.Now,
                            PMSWorkstation = PMSWorkStation,
                            IDCard = IDCard,
                            IDWorkstation = Workstations[i].ID
                        }.SaveChanges(Username);
                    }
                    // The refresh goes only to a connected client whose instance GUID can be
                    // resolved from the workstation tag; otherwise nothing is sent.
                    if (BIGSrv3.IsWelbeRiaClientConnectedByTag(Workstations[i].BIGWorkstation))
                    {
                        string InstanceGUID = BIGSrv3.GetWelbeRiaClientInstanceGUIDByTag(Workstations[i].BIGWorkstation);
                        if (InstanceGUID != "")
                        {
                            long RequestID;
                            // Value is sent as its bool string, "True" or "False", and targeted at
                            // that single client instance.
                            BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_PMSREQUESTTOCLIENT_INSERTED", Value.ToString(), 0, "STRING", out RequestID,  global::BIGServer3.Priority.prLow, InstanceGUID);
                        }
                    }
                }
            }
        }
        #endregion //RequestToClientsPMS
    }
}

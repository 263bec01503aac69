/*
 * Carries out access-control state changes for reservations, cards, card environments and customer
 * staff. Each change is saved, and notifications go out through a BIGServer when one is supplied.
 * Most operations come as layered overloads. An ID overload loads the record. A middle overload
 * prepares the InstanceGUIDs list and sends each entry left in it as a
 * RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED refresh. An inner overload does the database
 * work, passing that list by ref to AccessControl_AddAccess and AccessControl_RemoveAccess. The
 * WithoutBIGSrv3 variants pass a null server, so no refresh is sent and the collected list stays
 * with the caller.
 */
using System;
using System.Collections.Generic;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIGServer3;
using System.Windows.Forms;
using BIG.Static;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region BIGReservation Methods
        /// <summary>
        /// Checks out a reservation. It closes the reservation, runs its end logic or the
        /// environment's checkout scenario, strips card access and deletes cards left without valid
        /// access. It then checks out the suite reservations linked to it, reports failed bus
        /// operations and sends a customer data update. Returns true only when the reservation was
        /// in a state that allows checkout and nothing threw.
        /// </summary>
        public bool AccessControl_CheckOut(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, SelraLio Reservation, bool SomeOneInRoom = false)
        {
            bool bReturn = false;
            long lItemID = 0;
            Exception exError = null;

            try
            {
                // Only a Validated reservation, or an Occupied one whose IDEnvironment is exactly
                // -1, is checked out. Any other case returns false and changes nothing. For
                // example, an Occupied reservation with IDEnvironment 5 is skipped.
                if (Reservation.State == BIG.Static.Enum.ReservationState.Validated || (Reservation.State == BIG.Static.Enum.ReservationState.Occupied && Reservation.IDEnvironment == -1))
                {
                    Reservation.State = BIG.Static.Enum.ReservationState.Closed;
                    Reservation.DepartureDate = DateTime.Now;
                    // The closed state is saved before any card work. If a later step throws, the
                    // reservation stays closed in the database even though the method returns
                    // false.
                    Reservation.SaveChanges(Username, ref BIGServer);
                    if (Reservation.IDBigLogicPreconditioningEnd > 0)
                    {
                        // The message is pipe-separated; with IDBigLogicPreconditioningEnd 7, ID
                        // 42 and IDEnvironment 3 it reads "7|True|42|3", because bool formats as
                        // "True".
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", String.Format("{0}|{1}|{2}|{3}", Reservation.IDBigLogicPreconditioningEnd, true, Reservation.ID, Reservation.IDEnvironment), 0, "STRING", out lItemID, Priority.prLow);
                    }
                    else
                    {
                        // This branch runs only when no preconditioning-end logic is set, so the
                        // logic and the checkout scenario never both run. ISNULL turns a missing
                        // scenario into 0, which skips the execute request.
                        string strSQL = "SELECT ISNULL(ID_ScenarioOnCheckout, 0) FROM ENVIRONMENT WHERE ID=" + Reservation.IDEnvironment.ToString() + ";";
                        int iScenarioID = Convert.ToInt32(GetScalarRequestValue(strSQL));
                        if (iScenarioID > 0)
                        {
                            BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_SCENARIO_EXECUTE", iScenarioID.ToString(), 0, "INTEGER", out lItemID, Priority.prLow, "srvWCSService");
                        }
                    }
                    // Collects failure entries from every access removal for this reservation's
                    // cards; they are sent as refreshes near the end. Each recursive suite
                    // checkout builds and sends its own list.
                    List<string> InstanceGUIDs = new List<string>();
                    // Delete customer's cards 
                    List<BIGCardDB> Cards = new List<BIGCardDB>();
                    // If the card lookup returns false, no card is touched, but the suite checkout
                    // and the notifications still run.
                    if (GetCardsByIDCustomerStaff(Reservation.IDCustomer, true, out Cards))
                    {
                        // If the reservation was not binded to any environment
                        if (Reservation.IDEnvironment <= 0)
                        {
                            // Each pass works on the first card and then removes it from the list,
                            // so the loop ends when the list is empty. Every card is deleted.
                            // Access is removed only for cards written to the bus, and only on
                            // their environments that are still valid.
                            while (Cards.Count > 0)
                            {
                                List<BIGCardEnvironmentDB> CardEnvironments;
                                if(Cards[0].BusWritten && GetCardEnvironmentByIDCard(Cards[0].ID, out CardEnvironments))
                                {
                                    for (int i = 0; i < CardEnvironments.Count; i++)
                                    {
                                        if (CardEnvironments[i].IsValid == true)
                                            AccessControl_RemoveAccess(Username, WorkStation, false, CardEnvironments[i], Cards[0], ref InstanceGUIDs, false, false, false);
                                    }
                                }
                                Cards[0].Delete(Username);
                                Cards.RemoveAt(0);
                            }
                        }
                        else
                        {
                            // Modify access to all cards
                            for (int i = 0; i < Cards.Count; i++)
                            {
                                // A card whose access covers only this environment loses all of
                                // its card environments. A card that also opens other environments
                                // loses only the entry for this reservation's environment.
                                if (Cards[i].AccessAllowedOnlyToEnvironment(Reservation.IDEnvironment, true))
                                {
                                    List<BIGCardEnvironmentDB> CardEnvironments;
                                    if (GetCardEnvironmentByIDCard(Cards[i].ID, out CardEnvironments))
                                    {
                                        for (int k = 0; k < CardEnvironments.Count; k++)
                                            AccessControl_RemoveAccess(Username, WorkStation, false, CardEnvironments[k], Cards[i], ref InstanceGUIDs, false, false, false);
                                    }
                                }
                                else
                                {
                                    BIGCardEnvironmentDB CardEnvironment = null;
                                    // Uses the overload that takes no card object and different
                                    // trailing flags from the full removal above.
                                    if (GetCardEnvironmentByCardIDAndEnvironmentID(Cards[i].ID, Reservation.IDEnvironment, out CardEnvironment))
                                        AccessControl_RemoveAccess(Username, WorkStation, false, CardEnvironment, ref InstanceGUIDs, true, false);
                                }
                                // Delete card if it has no valid access left
                                List<BIGCardEnvironmentDB> CEEvironments = null;
                                // Environments are read again after the removals, so the check
                                // sees the updated validity. If that lookup fails, the flag stays
                                // false and the card is deleted. For example, a card with
                                // environments 3 and 5 checked out of 3 keeps valid access to 5
                                // and survives.
                                bool bStillValidAccess = false;
                                if (GetCardEnvironmentByIDCard(Cards[i].ID, out CEEvironments))
                                {
                                    for (int k = 0; k < CEEvironments.Count; k++)
                                    {
                                        if (CEEvironments[k].IsValid == true)
                                        {
                                            bStillValidAccess = true;
                                            break;
                                        }
                                    }
                                }
                                if (bStillValidAccess == false)
                                {
                                    Cards[i].Delete(Username);
                                }
                            }
                        }
                    }
                    // Check out the other reservations of the suite
                    List<SelraLio> Reservations = new List<SelraLio>();
                    // Suite members are the reservations whose ID_SUITE_RESERVATION equals this
                    // reservation's ID. Each one goes through this same method, so its own suite
                    // members are handled in turn.
                    if (GetReservationByWhereClause("ID_SUITE_RESERVATION=" + Reservation.ID.ToString(), out Reservations))
                    {
                        for (int i = 0; i < Reservations.Count; i++)
                        {
                            SelraLio reservation = Reservations[i];
                            // The child's result is not checked, so the card-holder write below
                            // happens even when the child was not in a state that allows checkout.
                            AccessControl_CheckOut(ref BIGServer, Username, WorkStation, reservation, SomeOneInRoom);
                            List<BIGAddressDB> CardExitAddresses = null;
                            // Finds addresses of the device in the child's environment that
                            // matches the device id returned by IDKnowDevice and whose databank
                            // property is described as HolderPID_CardInserted. TREENODES is
                            // left-joined, so an address without a tree node is still returned.
                            if (GetAddressesByQuery(String.Format(
                                    "SELECT DISTINCT [ADDRESSES].[ID],CHECK_RECEIVED_SAME_VALUE,[MAX_NOT_RECEIVED_TIME],[NOT_RECEIVED_NOTIFICATION],IDMQTT_DEVICE_KIND, IDAPI_DEVICE_KIND,ADDRESSES.CounterMaster,[ADDRESSES].UPDATED_BY_RELATED_ADDRESS,TREENODES.FULL_NAME, [ADDRESS],[ADDRESSES].[INSTANCEGUID],[NAME],[ACTIVE],[DISPLAYED],[CENTRALFUNCTION],[ID_STATE_ADDRESS],[ID_ALARM],[LOGREQUIRED],[UPDATED],[DELETED],[READINTERVAL],[SERVICEREAD],[PRIORITY],[ADDRESSES].[ID_DEVICE_KIND],[READONLY],[REQUIRE_CONFIRMATION],CONVERT(VARCHAR(MAX), [RELATED_ADDRESSES]) AS RELATED_ADDRESSES,[SWRESPONSE],[INSTANCEGUIDSWRESPONSE],[ADDRESSSWRESPONSE],[SWRESPONSECASE],[ADDRESSES].[USERNAME],[ADDRESSES].[TIMESTAMP],[RESTORE_CASE],[LASTVALUE],[LASTVALUE_TIMESTAMP],[ID_MEASURE_UNIT],[LOG_ON_VALUE_MIN_CHANGE],[LOG_ON_SECONDS_ELAPSED],[USER_LOCKED],[LASTTECHVALUE],[MODBUS_RANGE_ID],[SEND_ON_VALUE_MIN_CHANGE],[SEND_ON_SECONDS_ELAPSED],[AUTOMATIC_READINTERVAL],[ADDRESSES].[IsVariable],[MAX_ALLOWED_VALUE],[MIN_ALLOWED_VALUE],[MAX_ALLOWED_VALUE_LOG],[MIN_ALLOWED_VALUE_LOG],[LOG_OFFSET],[RESTORE_AFTER_RESET],[OFFSET],[FACTOR],[COUNTER_KIND],TREENODES.Handle , [ADDRESSES].REFERENCE_USER_VALUE, [ADDRESSES].USER_OFFSET_LOWER, [ADDRESSES].USER_OFFSET_GREATER " +
                                    "FROM ENVIRONMENT_DEVICES " +
                                    "INNER JOIN DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE AND DEVICES.ID_MELVETO_DEVICE={0} " +

                                    "INNER JOIN ADDRESSES_DEVICES ON DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE " +
                                    "INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS " +

                                    "INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = DEVICES.ID_MELVETO_DEVICE AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK = 1 " +
                                    "LEFT OUTER JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID  " +
                                    "WHERE ID_ENVIRONMENT = {1} AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = 'HolderPID_CardInserted'", IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.ElectricDevice, BIG.Static.Enum.ManufacturerSystem.MelvetoElectricDevice, 14453), Reservations[i].IDEnvironment), out CardExitAddresses))
                            {
                                // Only the first returned address is used.
                                string strDest = CardExitAddresses[0].Address;
                                if (BIG.Static.Gateways.KNX.IsValidGroupAddress(strDest))
                                {
                                    // Writes "0" only when the address parses as a KNX group
                                    // address. The delay grows with the suite index, giving 0, 5
                                    // and 10 for the first three suite reservations.
                                    BIGServer.Write(CardExitAddresses[0].InstanceGUID, strDest, "0", i * 5, out lItemID, "", "", "");
                                }
                            }
                        }
                    }

                    // Notification of access control error
                    for (int i = 0; i < InstanceGUIDs.Count; i++)
                    {
                        // Refreshes are staggered by index. The third entry (i = 2) is sent with a
                        // delay of 2 × DEFAULT_REFRESH_DELAY, the first with none.
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out lItemID, Priority.prLow);
                    }

                    BIGCustomerStaffDB CustomerStaff = null;
                    if (GetCustomerStaffByID(Reservation.IDCustomer, out CustomerStaff, out exError))
                    {
                        // The staff record's state is recomputed after the cards change and is
                        // then saved. If the staff lookup fails, this step is skipped silently.
                        GetCurrentCustomerStaffState(ref CustomerStaff, true);
                        CustomerStaff.SaveChanges(Username);
                    }
                    // Tells listeners that this customer's data and this reservation changed. The
                    // message is built with the customer and reservation IDs and no card ID.
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName, true, Reservation.IDCustomer, true, Reservation.ID, false, 0, 0), 0, "XML", out lItemID, Priority.prLow);
                    bReturn = true;
                }
            }
            catch (Exception exp)
            {
                // Any exception is logged when a logger exists and leads to a false result. Steps
                // that were already saved are not undone.
                if (_bigLogger != null)
                    _bigLogger.LogException(exp);
            }

            return bReturn;
        }
        #endregion

        #region BIGCardEnvironment Methods
        /// <summary>
        /// Runs the toggle with a null server, so no refresh is sent and failure entries stay in
        /// InstanceGUIDs for the caller. An unknown CardEnvironmentID returns false with
        /// ACException left at None.
        /// </summary>
        public bool AccessControl_SwitchCardEnvironmentActiveWithoutBIGSrv3(string Username, string WorkStation, int CardEnvironmentID, ref List<string> InstanceGUIDs, out BIG.Static.Enum.AccessControlException ACException, bool ForceWriteCardToTrasponder = false)
        {
            BIGServer3.BIGServer BIGServer = null;
            BIGCardEnvironmentDB CardEnvironment = null;
            bool bReturn = false;
            ACException = BIG.Static.Enum.AccessControlException.None;
            if (GetCardEnvironmentByID(CardEnvironmentID, out CardEnvironment))
            {
                bReturn = AccessControl_SwitchCardEnvironmentActive(ref BIGServer, Username, WorkStation, ref CardEnvironment, ref InstanceGUIDs, out ACException, ForceWriteCardToTrasponder);
            }
            return bReturn;
        }
        /// <summary>
        /// Loads the card environment by ID and delegates to the object overload. A lookup failure
        /// returns false with ACException left at None, not CardNotFound.
        /// </summary>
        public bool AccessControl_SwitchCardEnvironmentActive(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CardEnvironmentID, ref List<string> InstanceGUIDs, out BIG.Static.Enum.AccessControlException ACException, bool ForceWriteCardToTrasponder = false)
        {
            bool bReturn = false;
            BIGCardEnvironmentDB CardEnvironment = null;
            ACException = BIG.Static.Enum.AccessControlException.None;
            if (GetCardEnvironmentByID(CardEnvironmentID, out CardEnvironment))
            {
                bReturn = AccessControl_SwitchCardEnvironmentActive(ref BIGServer, Username, WorkStation, ref CardEnvironment, ref InstanceGUIDs, out ACException, ForceWriteCardToTrasponder);
            }
            CardEnvironment = null;
            return bReturn;
        }
        /// <summary>
        /// Flips one card environment. A valid entry has its access removed, and an invalid entry
        /// has access added, forcing a transponder write when ForceWriteCardToTrasponder is set.
        /// </summary>
        public bool AccessControl_SwitchCardEnvironmentActive(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardEnvironmentDB CardEnvironment, ref List<string> InstanceGUIDs, out BIG.Static.Enum.AccessControlException ACException, bool ForceWriteCardToTrasponder = false)
        {
            bool bReturn = false;
            BIGCardDB Card = new BIGCardDB();
            long lItem = 0;
            ACException = BIG.Static.Enum.AccessControlException.None;
            try
            {
                // The owning card is found through the environment's ID. If it is missing, the
                // method returns false with CardNotFound.
                if (GetCardByIDCardEnvironment(CardEnvironment.ID, out Card))
                {
                    if (CardEnvironment.IsValid == true)
                        bReturn = AccessControl_RemoveAccess(Username, WorkStation, false, CardEnvironment, ref InstanceGUIDs, false, true);
                    else
                        bReturn = AccessControl_AddAccess(Username, WorkStation, false, CardEnvironment, Card, ref InstanceGUIDs, false, ForceWriteCardToTrasponder);

                    if (BIGServer != null)
                    {
                        // The card data update is sent whenever a server is present, whatever the
                        // add or remove call did.
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName, false, 0, false, 0, true, CardEnvironment.IDCard, 0), 0, "XML", out lItem, Priority.prLow);
                    }

                    // Failure entries become refreshes only for a bus-written, Validated card with
                    // a server present. Otherwise they stay in the ref list for the caller.
                    if ((Card.BusWritten) && (Card.State==BIG.Static.Enum.CardState.Validated))
                    {
                        if (BIGServer != null)
                        {
                            for (int i = 0; i < InstanceGUIDs.Count; i++)
                            {
                                BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out lItem, Priority.prLow);
                            }
                        }

                    }
                    bReturn = true;
                }
                else
                {
                    bReturn = false;
                    ACException = BIG.Static.Enum.AccessControlException.CardNotFound;
                }
            }
            catch (Exception exp)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "AccessControl_SwitchCardEnvironmentActive, exception: ", exp.Message);
                // Any exception is reported as CardEnvironmentError. Details are logged only when
                // a logger exists.
                ACException = BIG.Static.Enum.AccessControlException.CardEnvironmentError;
                bReturn = false;
            }

            return bReturn;
        }
        #endregion
        #region BIGCard Methods
        /// <summary>
        /// Locks a card without a server. InstanceGUIDs is replaced with a new list, so entries the
        /// caller passed in are dropped and only this lock's failures come back.
        /// </summary>
        public bool AccessControl_LockCardWithoutBIGSrv3(int CardID, string Username, string WorkStation, out BIG.Static.Enum.AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            bool bReturn = false;
            BIGServer3.BIGServer BIGServer = null;
            BIGCardDB Card = null;
            ACException = BIG.Static.Enum.AccessControlException.None;
            InstanceGUIDs = new List<string>();
            if(GetCardByIDCard(CardID, out Card))
            {
                bReturn = AccessControl_LockCard(ref BIGServer, Username, WorkStation, ref Card, out ACException, ref InstanceGUIDs);
            }
            Card = null;

            return bReturn;
        }
        /// <summary>
        /// Loads the card by ID and delegates. An unknown ID returns false with ACException at
        /// None, and the ref list is still replaced with an empty one.
        /// </summary>
        public bool AccessControl_LockCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CardID, out BIG.Static.Enum.AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            bool bReturn = false;
            BIGCardDB Card = null;
            ACException = BIG.Static.Enum.AccessControlException.None;
            InstanceGUIDs = new List<string>();
            if (GetCardByIDCard(CardID, out Card))
            {
                bReturn = AccessControl_LockCard(ref BIGServer, Username, WorkStation, ref Card, out ACException, ref InstanceGUIDs);
            }
            Card = null;

            return bReturn;
        }
        /// <summary>
        /// All cards cannot be used, if this card was lost, its not working correctly, etc.
        /// </summary>
        public bool AccessControl_LockCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB Card, out BIG.Static.Enum.AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            bool bReturn = false;

            // Starts a fresh list so that only this card's failures are sent. The inner overload
            // appends to the list without resetting it.
            InstanceGUIDs = new List<string>();
            bReturn = AccessControl_LockCard(ref BIGServer, Username, WorkStation, ref Card, ref InstanceGUIDs, out ACException);
            // With a server, each failure entry is sent as a staggered refresh. Without one, the
            // entries are only left in the ref list and a log line is written.
            if (BIGServer != null)
            {
                long lItemID;
                for (int i = 0; i < InstanceGUIDs.Count; i++)
                {
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out lItemID, Priority.prLow);
                }
            }
            else if (_bigLogger != null)
                    _bigLogger.Log(99, "AccessControl_LockCard <<<<<<<<<<<<<<<<<<<<<<<: BIGSRV3 REFERENCE IS NULL - FIND OTHER WAY TO PROPAGATE FAILED BUS OPERATION RESERVED");

            return bReturn;
        }
        
        /// <summary>
        /// Only Created or Validated cards are locked. Any other state returns true with no change
        /// and ACException at None.
        /// </summary>
        public bool AccessControl_LockCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB Card, ref List<string> InstanceGUIDs, out BIG.Static.Enum.AccessControlException ACException)
        {
            bool bReturn = true;
            ACException = BIG.Static.Enum.AccessControlException.None;
            try
            {
                if ( (Card.State  == BIG.Static.Enum.CardState.Created) || (Card.State  == BIG.Static.Enum.CardState.Validated))
                {
                    List<BIGCardEnvironmentDB> CardsEnvironment;
                    // Access is removed from every card environment of the card, valid or not,
                    // before the new state is saved.
                    if (GetCardEnvironmentByIDCard(Card.ID, out CardsEnvironment))
                    {
                        for (int i = 0; i < CardsEnvironment.Count; i++)
                            AccessControl_RemoveAccess(Username, WorkStation, true, CardsEnvironment[i], Card, ref InstanceGUIDs, false, false, false);
                    }
                    // Created becomes Locked and Validated becomes Blocked.
                    // AccessControl_UnLockCard maps Locked back to Created and Blocked back to
                    // Validated.
                    if (Card.State == BIG.Static.Enum.CardState.Created)
                        Card.State = BIG.Static.Enum.CardState.Locked;
                    else
                        Card.State = BIG.Static.Enum.CardState.Blocked;
                    Card.SaveChanges(Username);
                    if (BIGServer != null)
                    {
                        long lItemID;
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName, false, 0, false, 0, true, Card.ID, 0), 0, "XML", out lItemID, Priority.prLow);
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception gives false and DBError, even when it comes from a notification
                // rather than the database.
                bReturn = false;
                ACException = BIG.Static.Enum.AccessControlException.DBError;
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "AccessControl_LockCard, exception: ", exp.Message);
            }
            return bReturn;
        }
        /// <summary>
        /// Set on lock all cards that has the specified template
        /// </summary>
        public void AccessControl_LockCardsByIDTemplateCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int TemplateCardID, out BIG.Static.Enum.AccessControlException ACException)
        {
            // Locks every card built from the given template and collects all failure entries in
            // one shared list. ACException is overwritten for each card, so after the loop it
            // holds the last card's result only.
            ACException = BIG.Static.Enum.AccessControlException.None;
            List<BIGCardDB> Cards;
            if (GetCardsByWhereClause("ID_TEMPLATE=" + TemplateCardID.ToString(), out Cards))
            {
                List<string> InstanceGUIDs = new List<string>();
                long lItemID;
                for (int i = 0; i < Cards.Count; i++)
                {
                    BIGCardDB Card = Cards[i];
                    AccessControl_LockCard(ref BIGServer, Username, WorkStation, ref Card, ref InstanceGUIDs, out ACException);
                }
                // The failure entries of all cards are sent together, staggered by their position
                // in the combined list.
                for (int i = 0; i < InstanceGUIDs.Count; i++)
                {
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out lItemID, Priority.prLow);
                }
                Cards.Clear();
                InstanceGUIDs.Clear();
                InstanceGUIDs = null;
            }
            Cards = null;
        }
        /// <summary>
        /// Re-grants access on the bus for cards that are written, valid and inside their validity
        /// window. It is limited to card environments that use the given time slot, or every time
        /// slot when IDTimeSlot is -1.
        /// </summary>
        public bool AccessControl_ResendAllCardAfterChangeTimeSlot(int IDTimeSlot, ref BIGServer3.BIGServer BIGServer, string Username)
        {
            bool bReturn = false;
            List<BIGCardDB> CardsToResend;
            List<string> InstanceGUIDs = new List<string>();
            // The date bounds are strict: a card whose validity starts or expires exactly at the
            // current time is left out.
            if (GetCardsByWhereClause("BUS_WRITTEN = 1 and VALIDITY_START_DATE < GETDATE() AND EXPIRATION_DATE > GETDATE() AND VALID = 1",out CardsToResend))
            {
                for (int i = 0; i < CardsToResend.Count; i++)
                {
                    BIGCardDB Card = CardsToResend[i];
                    List<BIGCardEnvironmentDB> CardEnvironments;
                    if (GetCardEnvironmentByIDCard(Card.ID, out CardEnvironments))
                    {
                        for (int k = 0; k < CardEnvironments.Count; k++)
                        {
                            // Locked environments are skipped, as are environments whose
                            // IDTimeSlot is 0 or 1. Only slot IDs above 1 are resent.
                            if (CardEnvironments[k].Locked == false && CardEnvironments[k].IDTimeSlot > 1)
                            {
                                // -1 works as a wildcard. For example, IDTimeSlot 4 resends only
                                // environments on slot 4, while -1 resends those on slots 2, 3, 4
                                // and higher.
                                if (IDTimeSlot == -1 || IDTimeSlot == CardEnvironments[k].IDTimeSlot)
                                {
                                    // The add is made with an empty workstation. Its result is
                                    // ignored, and failures show up only through InstanceGUIDs.
                                    AccessControl_AddAccess(Username, "", true, CardEnvironments[k],Card,ref InstanceGUIDs, false, false);
                                }
                            }
                        }
                    }
                }
                long lItemID;
                for (int i = 0; i < InstanceGUIDs.Count; i++)
                {
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out lItemID, Priority.prLow);
                }
                bReturn = true;
            }
            // bReturn is true only when the card lookup succeeded.
            return bReturn;
        }
        /// <summary>
        /// Unlocks a card without a server. Unlike the lock variants, this path does not reset the
        /// caller's InstanceGUIDs, so new failure entries are appended to whatever it already
        /// holds.
        /// </summary>
        public bool AccessControl_UnLockCardWithouBigSrv3(int CardID, string Username, string WorkStation, out BIG.Static.Enum.AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            BIGServer3.BIGServer BIGServer = null;
            bool bReturn = false;
            ACException = BIG.Static.Enum.AccessControlException.None;
            BIGCardDB Card;
            if (GetCardByIDCard(CardID, out Card))
            {
                bReturn = AccessControl_UnLockCard(ref BIGServer, Username, WorkStation, ref Card, out ACException, ref InstanceGUIDs);
            }
            Card = null;

            return bReturn;
        }
        /// <summary>
        /// Loads the card by ID and delegates. An unknown ID returns false with ACException at
        /// None.
        /// </summary>
        public bool AccessControl_UnLockCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CardID, out BIG.Static.Enum.AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            bool bReturn = false;
            BIGCardDB Card = null; ;
            ACException = BIG.Static.Enum.AccessControlException.None;
            if (GetCardByIDCard(CardID, out Card))
            {
                bReturn = AccessControl_UnLockCard(ref BIGServer, Username, WorkStation, ref Card, out ACException, ref InstanceGUIDs);
            }
            Card = null;

            return bReturn;
        }
        /// <summary>
        /// Card can be used back
        /// </summary>
        public bool AccessControl_UnLockCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB Card, ref List<string> InstanceGUIDs)
        {
            // Wraps the inner unlock and sends each entry in InstanceGUIDs as a staggered refresh
            // when a server is present. ACException is not passed back to the caller.
            bool bReturn = false;
            long lItem;

            BIG.Static.Enum.AccessControlException ACException = BIG.Static.Enum.AccessControlException.None;
            bReturn = AccessControl_UnLockCard(ref BIGServer, Username, WorkStation, ref Card, out ACException, ref InstanceGUIDs);
            if (BIGServer != null)
            {
                for (int i = 0; i < InstanceGUIDs.Count; i++)
                {
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out lItem, Priority.prLow);
                }
            }
            return bReturn;
        }
        public bool AccessControl_UnLockCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB Card, out BIG.Static.Enum.AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            // Starts as true, so a card in a state that does not qualify returns true with no
            // change.
            bool bReturn = true;
            ACException = BIG.Static.Enum.AccessControlException.None;
            try
            {
                // Qualifying states are Locked, Blocked, or Validated and already written to the
                // bus. The last case keeps its state and has all its access granted again.
                if ((Card.State == BIG.Static.Enum.CardState.Locked) || (Card.State == BIG.Static.Enum.CardState.Blocked) || (Card.State == BIG.Static.Enum.CardState.Validated && Card.BusWritten == true))
                {
                    // Locked goes back to Created. Blocked, and Validated-and-written, end up
                    // Validated.
                    if (Card.State == BIG.Static.Enum.CardState.Locked)
                        Card.State = BIG.Static.Enum.CardState.Created;
                    else
                        Card.State = BIG.Static.Enum.CardState.Validated;
                    // The restored state is saved before access is granted again on each card
                    // environment.
                    Card.SaveChanges(Username);

                    List<BIGCardEnvironmentDB> CardsEnvironment;
                    // Access is added for every card environment of the card, including ones that
                    // are not currently valid.
                    if (GetCardEnvironmentByIDCard(Card.ID, out CardsEnvironment))
                    {
                        for (int i = 0; i < CardsEnvironment.Count; i++)
                            AccessControl_AddAccess(Username, WorkStation, true, CardsEnvironment[i], Card,ref InstanceGUIDs,false);
                    }

                    if (BIGServer != null)
                    {
                        long lItemID;
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName, false, 0, false, 0, true, Card.ID, 0), 0, "XML", out lItemID, Priority.prLow);
                    }
                }
            }
            catch (Exception)
            {
                // Any exception gives false and DBError. Nothing is logged on this path.
                ACException = BIG.Static.Enum.AccessControlException.DBError;
                bReturn = false;
            }
            return bReturn;
        }
        public void AccessControl_UnlockCardsByIDTemplateCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int TemplateCardID)
        {
            List<BIGCardDB> Cards;
            // Unlocks every card built from the given template, sharing one InstanceGUIDs list
            // across all of the cards.
            if (GetCardsByWhereClause("ID_TEMPLATE=" + TemplateCardID.ToString(), out Cards))
            {
                List<string> InstanceGUIDs = new List<string>();
                long lItemID;
                for (int i = 0; i < Cards.Count; i++)
                {
                    BIGCardDB Card = Cards[i];
                    AccessControl_UnLockCard(ref BIGServer, Username, WorkStation, ref Card, ref InstanceGUIDs);
                }
                for (int i = 0; i < InstanceGUIDs.Count; i++)
                {
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out lItemID, Priority.prLow);
                }
                Cards.Clear();
                InstanceGUIDs.Clear();
                InstanceGUIDs = null;
            }
            Cards = null;
        }
        /// <summary>
        /// Removes a card with a null server, so failure entries are returned to the caller through
        /// InstanceGUIDs rather than sent.
        /// </summary>
        public bool AccessControl_RemoveCardWithoutBIGSrv3(int CardID, string Username, string WorkStation, ref List<string> InstanceGUIDs, out BIG.Static.Enum.AccessControlException ACException)
        {
            BIGServer3.BIGServer BIGServer = null;
            InstanceGUIDs = new List<string>();
            ACException = BIG.Static.Enum.AccessControlException.None;
            return AccessControl_RemoveCard(ref BIGServer, Username, WorkStation, CardID, ref InstanceGUIDs, out ACException);
        }
        public bool AccessControl_RemoveCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CardID, ref List<string> InstanceGUIDs, out BIG.Static.Enum.AccessControlException ACException)
        {
            bool bReturn = false;
            BIGCardDB Card = null;
            ACException = BIG.Static.Enum.AccessControlException.None;
            
            // An unknown CardID returns false with ACException at None.
            if (GetCardByIDCard(CardID, out Card))
            {
                bReturn = AccessControl_RemoveCard(ref BIGServer, Username, WorkStation, ref Card, out ACException, ref InstanceGUIDs);
            }

            return bReturn;
        }
        /// <summary>
        /// Card cannot be used back
        /// </summary>
        public bool AccessControl_RemoveCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB Card, out BIG.Static.Enum.AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            bool bReturn = false;
            long lItemID = 0;
            ACException = BIG.Static.Enum.AccessControlException.None;
            // The inner overload replaces InstanceGUIDs with a new list. Because it is passed by
            // ref, the loop below sends that new list.
            bReturn = AccessControl_RemoveCard(ref BIGServer, Username, WorkStation, ref Card, ref InstanceGUIDs, out ACException);
            if (BIGServer != null)
            {
                for (int i = 0; i < InstanceGUIDs.Count; i++)
                {
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out lItemID, Priority.prLow);
                }
            }
            return bReturn;
        }
        public bool AccessControl_RemoveCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB Card, ref List<string> InstanceGUIDs, out BIG.Static.Enum.AccessControlException ACException)
        {
            // Starts as true. Invalid cards, failed saves and exceptions set it to false.
            bool bReturn = true;
            ACException = BIG.Static.Enum.AccessControlException.None;
            // Any list passed in is discarded. Only failures from this removal are collected.
            InstanceGUIDs = new List<string>();

            try
            {
                // Only a valid card can be removed. An already invalid card returns false with
                // CardInvalid.
                if (Card.IsValid)
                {
                    List<BIGCardEnvironmentDB> CardsEnvironments;
                    if (GetCardEnvironmentByIDCard(Card.ID,out CardsEnvironments))
                    {
                        for (int i = 0; i < CardsEnvironments.Count; i++)
                            AccessControl_RemoveAccess(Username, WorkStation, true, CardsEnvironments[i], Card, ref InstanceGUIDs, false, false, false);
                    }
                    // Clearing IsValid is permanent here. None of the unlock paths in this class
                    // set it back to true.
                    Card.IsValid = false;

                    // A failed save returns false with DBError, even though access has already
                    // been removed from every card environment.
                    if (Card.SaveChanges(Username))
                    {
                        if (BIGServer != null)
                        {
                            long lItemID;
                            BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName, false, 0, false, 0, true, Card.ID, 0), 0, "XML", out lItemID, Priority.prLow);
                        }
                        else if (_bigLogger != null)
                            _bigLogger.Log(99, "AccessControl_RemoveCard <<<<<<<<<<<<<<<<<<<<<<<: BIGSRV3 REFERENCE IS NULL - FIND OTHER WAY TO PROPAGATE FAILED BUS OPERATION RESERVED");
                    }
                    else
                    {
                        ACException = BIG.Static.Enum.AccessControlException.DBError;
                        bReturn = false;
                    }
                }
                else
                {
                    ACException = BIG.Static.Enum.AccessControlException.CardInvalid;
                    bReturn = false;
                }
            }
            catch (Exception exp)
            {
                bReturn = false;
                // Any exception gives false and DBError. The message is logged when a logger
                // exists.
                ACException = BIG.Static.Enum.AccessControlException.DBError;
                if (_bigLogger != null)
                    _bigLogger.Log(99, "AccessControl_RemoveCard exception: " + exp.Message);
            }
            return bReturn;
        }
        #endregion

        #region CustomerStaff Methods
        public bool AccessControl_LockCustomerStaff(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CustomerStaffID)
        {
            bool bReturn = false;
            Exception exError = null;

            BIGCustomerStaffDB CustomerStaff;

            // Loads the staff member and delegates. The lookup error in exError is not passed on,
            // and an unknown ID returns false.
            if (GetCustomerStaffByID(CustomerStaffID, out CustomerStaff, out exError))  
            {
                bReturn = AccessControl_LockCustomerStaff(ref BIGServer, Username, WorkStation, ref CustomerStaff);
            }
            CustomerStaff = null;
            return bReturn;
        }
        public bool AccessControl_LockCustomerStaff(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCustomerStaffDB CustomerStaff)
        {
            bool bReturn = false;

            List<string> InstanceGUIDs = new List<string>();
            // Collects failure entries in a fresh list and then sends each one as a staggered
            // refresh through the supplied server.
            bReturn = AccessControl_LockCustomerStaff(ref BIGServer, Username, WorkStation, ref CustomerStaff, ref InstanceGUIDs);
            long lItemID;
            for (int i = 0; i < InstanceGUIDs.Count; i++)
            {
                BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out lItemID, Priority.prLow);
            }

            return bReturn;
        }
        #endregion
    }
}

/*
 * Applies reservation lifecycle changes (edit, removal, assignment to a customer, check-in and
 * check-out) to the access-control data: reservations, cards, card-to-environment relations,
 * customer state and preconditioning logics. Each operation changes database objects, saves them
 * under the acting username and then notifies other services through BIGServer.Refresh messages,
 * which are often staggered by multiples of DEFAULT_REFRESH_DELAY. Bus operations that fail while
 * access is written or removed are collected in a list that the helpers share during one
 * operation, and that list is broadcast as failed-operation messages at the end. The by-id
 * overloads look up the reservation and delegate to the by-reference overloads. The main
 * operations catch and log exceptions, so callers get false, or no effect for removal, instead of
 * an exception.
 */
using System;
using System.Security.Cryptography;
using BIG.Shared.Classes;
using System.Collections.Generic;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Database.Classes;
using BIGServer3;
using Priority = BIGServer3.Priority;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region AccessControl
        //*******************************************
        //*******************************************
        //*******************************************
        // RESERVATION MANAGEMENT (EDIT RESERVATION)
        /// <summary>
        /// Executes all steps which are needed, in case the reservation information is changed.
        /// </summary>
        public bool AccessControl_EditReservation(ref BIGServer BIGServer, string Username, string WorkStation, ref SelraLio Reservation, ref BIGEnvironmentDB Environment, DateTime ArrivalDate, DateTime DepartureDate, int IDTimeSlot = 1, int NewMaxConnectionAvailable = -1)
        {
            // Stays false unless every step of the edit completes without an exception.
            bool returnValue = false;

            try
            {
                long RefreshID;
                // Receives the IDs of bus operations that failed while access was removed or
                // written; after all card work each ID is broadcast on two failed-operation
                // channels.
                List<string> FaildOperationBusIDList = new List<string>();

                // Only pending or active reservations are checked here, because only for them can
                // a later arrival or a move to another environment require the preconditioning end
                // logic to run at once.
                if (Reservation.State == ReservationState.TO_BE_RESERVED || Reservation.State == ReservationState.RESERVED)
                {
                    // CompareTo is negative when the stored arrival is earlier than the new one.
                    // Example: stored arrival on the 10th and new arrival on the 12th gives a
                    // negative result, so the branch is entered even if the environment stays the
                    // same.
                    if (Reservation.ArrivalDate.CompareTo(ArrivalDate) < 0 || Reservation.IDEnvironment != Environment.ID)
                    {
                        // The end logic is requested only when one is assigned (ID above -1) and
                        // preconditioning has already started for this reservation.
                        if (Reservation.IDBigLogicPreconditioningEnd > -1 && PreconditioningStartedForReservation(Reservation))
                        {
                            string param;

                            // The parameter is the end-logic ID, the text "True", the reservation
                            // ID and the environment ID joined by "|". The environment is still
                            // the old one here, because the reservation is overwritten only
                            // further down.
                            param = Reservation.IDBigLogicPreconditioningEnd.ToString() + "|" + true.ToString() + "|" + Reservation.ID.ToString() + "|" + Reservation.IDEnvironment.ToString();

                            // Sent with no delay; the returned RefreshID is not used here.
                            BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", param, 0, "STRING", out RefreshID);
                        }
                    }
                }
                // Captured before the reservation is overwritten, so that the relation pass below
                // can still find the cards' relations to the previous room or suite.
                int OldIDEnvironment = Reservation.IDEnvironment;

                // EDIT PRECONDITION LOGIC ACTIVATION
                AccessControl_CheckPreconditioningOnEditReservation(ref BIGServer, Username, ref Reservation, ref Environment, ArrivalDate, DepartureDate);

                // EDIT RESERVATION
                Reservation.IDEnvironment = Environment.ID;
                Reservation.ArrivalDate = ArrivalDate;
                Reservation.DepartureDate = DepartureDate;
                // The new environment and dates are persisted before any card work, so the later
                // lookups by reservation and the new relations use Reservation.IDEnvironment with
                // its new value.
                Reservation.SaveChanges(Username);

                // Filled only by the date pass at the end, which runs whether or not the
                // environment changed.
                List<BIGCardDB> CardList;
                // EDIT CARD AND CARD ENVIRONMENTS
                if (OldIDEnvironment != Environment.ID)
                {
                    // True when the customer still has an active (RESERVED) reservation on the old
                    // environment or on one of the environments related to it; in that case the
                    // customer's access there is kept.
                    bool thisCustomerHasReservationOnSameEnvironment = false;

                    List<SelraLio> HasSameActiveOnEnviornmentList;
                    // The flag is set only when the query succeeds, and then only from whether it
                    // returned at least one reservation.
                    if (GetReservationByCustomerIDAndEnvironmentIDAndState(Reservation.IDCustomer, OldIDEnvironment, ReservationState.RESERVED, out HasSameActiveOnEnviornmentList))
                        thisCustomerHasReservationOnSameEnvironment = HasSameActiveOnEnviornmentList.Count > 0;

                    if (!thisCustomerHasReservationOnSameEnvironment)
                    {
                        // The related environment IDs come from GetSuiteIDByRoomID for the old
                        // environment; the results are OR-ed, so one active reservation on any of
                        // them is enough to keep access.
                        List<int> oldSuiteIDList;
                        if (GetSuiteIDByRoomID(OldIDEnvironment, out oldSuiteIDList))
                        {
                            for (int indexES = 0; indexES < oldSuiteIDList.Count; indexES++)
                            {
                                if (GetReservationByCustomerIDAndEnvironmentIDAndState(Reservation.IDCustomer, oldSuiteIDList[indexES], ReservationState.RESERVED, out HasSameActiveOnEnviornmentList))
                                    thisCustomerHasReservationOnSameEnvironment = thisCustomerHasReservationOnSameEnvironment || HasSameActiveOnEnviornmentList.Count > 0;
                            }
                        }
                    }

                    // The list is reused by the queries above and is released here once the active
                    // check is done.
                    HasSameActiveOnEnviornmentList.Clear();
                    HasSameActiveOnEnviornmentList = null;

                    // Second flag: whether any reservation of the customer in a state other than
                    // EXPIRED exists on the old environment or its related IDs. Below it chooses
                    // between invalidating a relation and deleting it.
                    bool thisCustomerHasReservationNotActiveOnEnvironment = false;
                    List<SelraLio> HasSamePendingOnEnviornmentList;

                    // Unlike the active check, this flag is the query's return value itself and
                    // not a count of the returned list.
                    thisCustomerHasReservationNotActiveOnEnvironment = GetReservationByCustomerIDAndEnvironmentIDAndNotState(Reservation.IDCustomer, OldIDEnvironment, ReservationState.EXPIRED, out HasSamePendingOnEnviornmentList);

                    if (!thisCustomerHasReservationNotActiveOnEnvironment)
                    {
                        List<int> oldSuiteIDList;
                        if (GetSuiteIDByRoomID(OldIDEnvironment, out oldSuiteIDList))
                        {
                            for (int indexES = 0; indexES < oldSuiteIDList.Count; indexES++)
                            {
                                // Because of the short-circuit ||, once one related ID yields true
                                // the remaining queries are skipped.
                                thisCustomerHasReservationNotActiveOnEnvironment = thisCustomerHasReservationNotActiveOnEnvironment || GetReservationByCustomerIDAndEnvironmentIDAndNotState(Reservation.IDCustomer, oldSuiteIDList[indexES], ReservationState.EXPIRED, out HasSamePendingOnEnviornmentList);
                            }
                        }
                    }

                    HasSamePendingOnEnviornmentList.Clear();
                    HasSamePendingOnEnviornmentList = null;

                    List<BIGCardDB> CustomerCardList;

                    // Every card of the customer is reprocessed here, not only the cards issued
                    // for this reservation.
                    if (GetCardsByIDCustomerStaff(Reservation.IDCustomer, out CustomerCardList))
                    {
                        // Declared outside the card loop, so its value persists from one card to
                        // the next until a relation is found; it carries the validity of the old
                        // relation over to the new one.
                        bool isValidCardEnvironment = false;
                        for (int c = 0; c < CustomerCardList.Count; c++)
                        {
                            BIGCardDB Card = CustomerCardList[c];
                            BIGCardEnvironmentDB CardEnvironment = null;

                            // Each customer card is flagged for rewrite and saved before its
                            // relations change.
                            Card.NeedToRewrite = true;
                            Card.SaveChanges(Username);

                            // If GetRoomIDBySuiteID returns a non-empty list for the old
                            // environment, each of those rooms is processed; otherwise only the
                            // old environment itself is processed.
                            List<int> oldRoomIDList;
                            //Check if is a suite, and get the list of rooms
                            if (GetRoomIDBySuiteID(OldIDEnvironment, out oldRoomIDList) && oldRoomIDList.Count > 0)
                            {
                                //this is a suite, do everything for the suite and all his rooms.
                                for (int indexRoom = 0; indexRoom < oldRoomIDList.Count; indexRoom++)
                                {
                                    // Only rooms where this card has a relation are handled. Its
                                    // validity is remembered before the relation may be
                                    // invalidated or deleted.
                                    if (GetCardEnvironmentByCardIDAndEnvironmentID(Card.ID, oldRoomIDList[indexRoom], out CardEnvironment))
                                    {
                                        isValidCardEnvironment = CardEnvironment.IsValid;
                                        // Relations are left untouched when the customer still has
                                        // an active reservation there. Otherwise, if a non-expired
                                        // reservation remains, only this reservation's cards lose
                                        // access and keep an invalid relation; if none remains,
                                        // every card loses access and the relation is deleted.
                                        if (!thisCustomerHasReservationOnSameEnvironment)
                                        {
                                            if (thisCustomerHasReservationNotActiveOnEnvironment)
                                            {
                                                if (Card.IDReservation == Reservation.ID)
                                                {
                                                    AccessControl_RemoveAccess(Username, WorkStation, false, CardEnvironment, Card, ref FaildOperationBusIDList, false, false, false);
                                                    CardEnvironment.IsValid = false;
                                                    CardEnvironment.SaveChanges(Username);
                                                }
                                            }
                                            else
                                            {
                                                AccessControl_RemoveAccess(Username, WorkStation, false, CardEnvironment, Card, ref FaildOperationBusIDList, false, false, false);
                                                CardEnvironment.Delete(Username);
                                            }
                                        }

                                        // A card of this reservation gets a relation to the new
                                        // environment with the remembered validity. Another
                                        // customer card gets true when it already has a valid
                                        // relation there, and otherwise the remembered validity.
                                        if (Card.IDReservation == Reservation.ID)
                                            AccessControl_CreateCardEnvironmentsRelations(Username, Card, Reservation.IDEnvironment, IDTimeSlot, ref FaildOperationBusIDList, Reservation.IDCustomer, false, isValidCardEnvironment);
                                        else
                                        {
                                            BIGCardEnvironmentDB newCardEnvironment;
                                            if (GetCardEnvironmentByCardIDAndEnvironmentID(Card.ID, Reservation.IDEnvironment, out newCardEnvironment) && newCardEnvironment.IsValid)
                                                AccessControl_CreateCardEnvironmentsRelations(Username, Card, Reservation.IDEnvironment, IDTimeSlot, ref FaildOperationBusIDList, Reservation.IDCustomer, false, newCardEnvironment.IsValid);
                                            else
                                                AccessControl_CreateCardEnvironmentsRelations(Username, Card, Reservation.IDEnvironment, IDTimeSlot, ref FaildOperationBusIDList, Reservation.IDCustomer, false, isValidCardEnvironment);
                                        }

                                        // One update message per card and room, delayed by c times
                                        // DEFAULT_REFRESH_DELAY: the first card goes at once and
                                        // the third after twice the delay. All rooms of a suite
                                        // share the delay of the same card.
                                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName
                                            , false, 0, // it's false beacuse we will write a new state for customer
                                            false, 0, // it's false beacuse we don't have new reservation info
                                            true, Card.ID, 0), c * DEFAULT_REFRESH_DELAY, "XML", out RefreshID);
                                    }
                                }
                                
                            }
                            else
                            {
                                //this is a single room
                                if (GetCardEnvironmentByCardIDAndEnvironmentID(Card.ID, OldIDEnvironment, out CardEnvironment))
                                {
                                    // The single-environment path follows the same rules as the
                                    // suite path, applied to the old environment directly.
                                    isValidCardEnvironment = CardEnvironment.IsValid;
                                    // Access is removed only when no active reservation of the
                                    // customer remains on the old environment.
                                    if (!thisCustomerHasReservationOnSameEnvironment)
                                    {
                                        // A remaining non-expired reservation means only this
                                        // reservation's cards are invalidated, and their relation
                                        // rows are kept.
                                        if (thisCustomerHasReservationNotActiveOnEnvironment)
                                        {
                                            if (Card.IDReservation == Reservation.ID)
                                            {
                                                AccessControl_RemoveAccess(Username, WorkStation, false, CardEnvironment, Card, ref FaildOperationBusIDList, false, false, false);
                                                CardEnvironment.IsValid = false;
                                                CardEnvironment.SaveChanges(Username);
                                            }
                                        }
                                        else
                                        {
                                            // With no reservation left there, the card's access is
                                            // removed from the bus and the relation row is
                                            // deleted.
                                            AccessControl_RemoveAccess(Username, WorkStation, false, CardEnvironment, Card, ref FaildOperationBusIDList, false, false, false);
                                            CardEnvironment.Delete(Username);
                                        }
                                    }

                                    // The new relation inherits the old relation's validity for
                                    // this reservation's cards.
                                    if (Card.IDReservation == Reservation.ID)
                                        AccessControl_CreateCardEnvironmentsRelations(Username, Card, Reservation.IDEnvironment, IDTimeSlot, ref FaildOperationBusIDList, Reservation.IDCustomer, false, isValidCardEnvironment);
                                    else
                                    {
                                        BIGCardEnvironmentDB newCardEnvironment;
                                        if (GetCardEnvironmentByCardIDAndEnvironmentID(Card.ID, Reservation.IDEnvironment, out newCardEnvironment) && newCardEnvironment.IsValid)
                                            AccessControl_CreateCardEnvironmentsRelations(Username, Card, Reservation.IDEnvironment, IDTimeSlot, ref FaildOperationBusIDList, Reservation.IDCustomer, false, newCardEnvironment.IsValid);
                                        else
                                            AccessControl_CreateCardEnvironmentsRelations(Username, Card, Reservation.IDEnvironment, IDTimeSlot, ref FaildOperationBusIDList, Reservation.IDCustomer, false, isValidCardEnvironment);
                                    }

                                    // Card-data message for the card just reassigned, staggered by
                                    // card index.
                                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName
                                        , false, 0, // it's false beacuse we will write a new state for customer
                                        false, 0, // it's false beacuse we don't have new reservation info
                                        true, Card.ID, 0), c * DEFAULT_REFRESH_DELAY, "XML", out RefreshID);
                                }
                            }
                        }
                    }
                }

                // EDIT CARD DATES
                if (GetCardsByIDReservation(Reservation.ID, out CardList))
                {
                    // Every card of this reservation gets the new validity window and is flagged
                    // for rewrite, whether or not the environment changed.
                    for (int c = 0; c < CardList.Count; c++)
                    {
                        CardList[c].ValidFromDate = ArrivalDate;
                        CardList[c].ExpirationDate = DepartureDate;
                        CardList[c].NeedToRewrite = true;
                        CardList[c].SaveChanges(Username);
                        // The connection limit changes only for a positive value that differs from
                        // the card's. Example: a new value of 3 on a card with 2 updates the card
                        // and rewrites it; the default -1, or 0, leaves it unchanged.
                        if (NewMaxConnectionAvailable != CardList[c].MaxConnection && NewMaxConnectionAvailable > 0)
                        {
                            CardList[c].MaxConnection = NewMaxConnectionAvailable;
                            CardList[c].SaveChanges(Username);

                            List<BIGCardEnvironmentDB> CardEnvironmentList;
                            if (GetCardEnvironmentByIDCard(CardList[c].ID, out CardEnvironmentList))
                            {
                                for (int i = 0; i < CardEnvironmentList.Count; i++)
                                {
                                    // Only valid, unlocked relations are written to the
                                    // transponders again with the new limit.
                                    if (CardEnvironmentList[i].IsValid && !CardEnvironmentList[i].Locked)
                                    {
                                        BIGCardDB cardDB = CardList[c];
                                        AccessControl_WriteCardToEnvironmentTransponders(Username, cardDB, CardEnvironmentList[i], FailedBusOperation_Priority.notPriority, ref FaildOperationBusIDList);
                                    }
                                }
                            }
                        }
                    }
                }

                // Each failed ID is sent on both channels with the same delay, i times
                // DEFAULT_REFRESH_DELAY.
                for (int i = 0; i < FaildOperationBusIDList.Count; i++)
                {
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", FaildOperationBusIDList[i], i * DEFAULT_REFRESH_DELAY, "STRING", out RefreshID);
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", FaildOperationBusIDList[i], i * DEFAULT_REFRESH_DELAY, "STRING", out RefreshID);
                }
                returnValue = true;
            }
            catch (Exception ex)
            {
                // Changes already saved before the exception stay in place; the caller only gets
                // false.
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "AccessControl_EditReservation, exception: ", ex.Message);
            }
            return returnValue;
        }

        //*******************************************
        //*******************************************
        //*******************************************
        // RESERVATION MANAGEMENT (REMOVE RESERVATION)
        /// <summary>
        /// Executes all steps which are needed, in case that a reservation is deleted by id.
        /// </summary>
        public void AccessControl_RemoveReservation(ref BIGServer BIGServer, string Username, string WorkStation, int IDReservation)
        {
            // When no reservation has this ID, nothing happens and nothing is logged.
            SelraLio Reservation;
            if (GetReservationByID(IDReservation, out Reservation))
                AccessControl_RemoveReservation(ref BIGServer, Username, WorkStation, ref Reservation);
            Reservation = null;
        }
        /// <summary>
        /// Executes all steps which are needed, in case that a reservation is deleted by reference.
        /// </summary>
        public void AccessControl_RemoveReservation(ref BIGServer BIGServer, string Username, string WorkStation, ref SelraLio Reservation)
        {
            // Receives any error from the customer lookup further down.
            Exception eAux = null;
            AccessControlException ACException = AccessControlException.Success;

            try
            {
                long RefreshID;

                // Unlike an edit, the end-logic request here does not depend on the reservation's
                // state.
                if (Reservation.IDBigLogicPreconditioningEnd > -1 && PreconditioningStartedForReservation(Reservation))
                {
                    string param;

                    param = Reservation.IDBigLogicPreconditioningEnd.ToString() + "|" + true.ToString() + "|" + Reservation.ID.ToString() + "|" + Reservation.IDEnvironment.ToString();

                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", param, 0, "STRING", out RefreshID);
                }

                // Both preconditioning logics are deactivated and marked as updated in BIGLOGICS,
                // with a timeout of 30; an ID of 0 or less is skipped.
                if (Reservation.IDBigLogicPreconditioning > 0 || Reservation.IDBigLogicPreconditioningEnd > 0)
                {
                    if (Reservation.IDBigLogicPreconditioning > 0)
                        ExecuteNonQueryRequest("UPDATE BIGLOGICS SET Active=0, Updated=1 WHERE ID = " + Reservation.IDBigLogicPreconditioning.ToString(), 30);
                    if (Reservation.IDBigLogicPreconditioningEnd > 0)
                        ExecuteNonQueryRequest("UPDATE BIGLOGICS SET Active=0, Updated=1 WHERE ID = " + Reservation.IDBigLogicPreconditioningEnd.ToString(), 30);
                }
                List<BIGCardDB> CardList;
                // For each card issued for this reservation, whether the whole card or only one
                // relation goes depends on the card's other valid room relations.
                if (GetCardsByIDReservation(Reservation.ID, out CardList))
                {
                    List<string> FaildOperationBusIDList = new List<string>();

                    for (int c = 0; c < CardList.Count; c++)
                    {
                        BIGCardDB Card = CardList[c];

                        // Counts valid relations of this card to ROOM-type environments other than
                        // the reservation's environment. The scalar comes back as a string and is
                        // converted.
                        string secondReservationIDs = GetScalarRequestValue("SELECT COUNT(CARD_ENVIRONMENT.ID) FROM CARD_ENVIRONMENT INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT=ENVIRONMENT.ID AND ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)EnvironmentType.ROOM_ENVIRONMENT).ToString() + " WHERE ID_CARD=" + Card.ID.ToString() + " AND ID_ENVIRONMENT<>" + Reservation.IDEnvironment.ToString() + " AND VALID = 1");
                        int countReservations = Convert.ToInt32(secondReservationIDs);

                        // Example: a card with valid relations to rooms 5 and 7 and a reservation
                        // on room 5 gives a count of 1, so only the room 5 relation is removed. A
                        // count of 0 removes the whole card.
                        if (countReservations == 0)
                        {
                            AccessControl_RemoveCard(ref BIGServer, Username, WorkStation, ref Card, ref FaildOperationBusIDList, out ACException);
                        }
                        else
                        {
                            BIGCardEnvironmentDB CardEnvironment;
                            if (GetCardEnvironmentByCardIDAndEnvironmentID(Card.ID, Reservation.IDEnvironment, out CardEnvironment))
                            {
                                AccessControl_RemoveAccess(Username, WorkStation, false, CardEnvironment, ref FaildOperationBusIDList, true, false);
                            }
                        }
                    }

                    // Failures collected from all cards are broadcast on both channels, staggered
                    // by index.
                    for (int c = 0; c < FaildOperationBusIDList.Count; c++)
                    {
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", FaildOperationBusIDList[c], c * DEFAULT_REFRESH_DELAY, "STRING", out RefreshID);
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", FaildOperationBusIDList[c], c * DEFAULT_REFRESH_DELAY, "STRING", out RefreshID);
                    }
                    FaildOperationBusIDList.Clear();
                    FaildOperationBusIDList = null;

                    CardList.Clear();
                    CardList = null;
                }

                // Copied before Delete, because they are needed afterwards to update the customer
                // and room access.
                int IDCustomer = Reservation.IDCustomer;
                int IDEnvironment = Reservation.IDEnvironment;
                ReservationState s = Reservation.State;
                Reservation.Delete(Username);

                BIGCustomerStaffDB Customer;

                // The customer's state is recomputed and saved after the reservation is deleted.
                if (GetCustomerStaffByID(IDCustomer, out Customer, out eAux, false))
                {
                    // Room-level access is removed only when the deleted reservation was RESERVED,
                    // meaning checked in.
                    if (s == ReservationState.RESERVED)
                        AccessControl_RemoveAccessToRoom(ref BIGServer, Username, WorkStation, IDCustomer, IDEnvironment);

                    GetCurrentCustomerStaffState(ref Customer, true);
                    Customer.SaveChanges(Username);

                    // Reservation.ID is still read from the deleted object to report it in the
                    // message.
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName
                                    , true, Customer.ID, // it's true beacuse we will write a new state for customer
                                    true, Reservation.ID,
                                    false, 0, 0), 0, "XML", out RefreshID);
                }
                else
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName
                                    , false, 0, // it's false beacuse we don't have new state for customer
                                    true, Reservation.ID,
                                    false, 0, 0), 0, "XML", out RefreshID);
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "AccessControl_RemoveReservation, exception: ", ex.Message);
            }
        }

        //*******************************************
        //*******************************************
        //*******************************************
        // RESERVATION MANAGEMENT (ASSIGN RESERVATION)
        /// <summary>
        /// Executes all steps which are needed, in case a reservation is assigned to a customer by id.
        /// </summary>
        public bool AccessControl_AssignReservation(ref BIGServer BIGServer, string Username, int ReservationID, int IDCustomer, out string CustomerName)
        {
            // The "???" placeholder is returned when the reservation or the customer is not found.
            CustomerName = "???";
            bool returnValue = false;

            SelraLio Reservation;
            if (GetReservationByID(ReservationID, out Reservation))
                returnValue = AccessControl_AssignReservation(ref BIGServer, Username, ref Reservation, IDCustomer, out CustomerName);
            Reservation = null;

            return returnValue;
        }
        /// <summary>
        /// Executes all steps which are needed, in case a reservation is assigned to a customer by reference.
        /// </summary>
        public bool AccessControl_AssignReservation(ref BIGServer BIGServer, string Username, ref SelraLio Reservation, int IDCustomer, out string CustomerName)
        {
            // The placeholder stays when the customer lookup fails, even though the reservation is
            // still reassigned.
            CustomerName = "???";
            bool returnValue = false;
            Exception eAux = null;

            try
            {
                // Captured before the state is forced, because it decides below whether the
                // preconditioning logics are rebuilt.
                ReservationState OldReservationState = Reservation.State;
                Reservation.IDCustomer = IDCustomer;
                // Any reservation is reset to TO_BE_RESERVED on assignment, whatever its previous
                // state, including RESERVED.
                Reservation.State = ReservationState.TO_BE_RESERVED;
                Reservation.SaveChanges(Username);

                BIGCustomerStaffDB Customer;
                bool isCustomerStaffStateChanged = false;
                int customerStaffID = 0;
                long RefreshID;

                if (GetCustomerStaffByID(Reservation.IDCustomer, out Customer, out eAux, false))
                {
                    // The name is built as surname, a space and first name, with the space only
                    // when the surname is not empty. Example: an empty surname and first name Ana
                    // give "Ana".
                    CustomerName = Customer.Surname;
                    if (CustomerName.Length > 0)
                        CustomerName = CustomerName + " ";
                    CustomerName = CustomerName + Customer.Name;

                    //must be before GetCurrentCustomerStaffState, so that the old state is still there
                    CustomerStaffState oldCustomerStaffState = Customer.State;

                    // The customer is saved only when the recomputation succeeds and actually
                    // changes the state, and only then does the message flag a customer change.
                    if (GetCurrentCustomerStaffState(ref Customer, true) && Customer.State != oldCustomerStaffState)
                    {
                        Customer.SaveChanges(Username);
                        isCustomerStaffStateChanged = true;
                        customerStaffID = Customer.ID;
                    }
                }
                Customer = null;

                // Sent whether or not the customer was found, always flagging the reservation as
                // changed.
                BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED" , MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName
                    , isCustomerStaffStateChanged, customerStaffID,
                    true, Reservation.ID,
                    false, 0, 0), 0, "XML", out RefreshID);

                // Skipped when the reservation already was TO_BE_RESERVED. Otherwise both
                // preconditioning logics are rebuilt for its environment, a logic refresh is
                // broadcast, and preconditioning execution is checked with DEFAULT_REFRESH_DELAY.
                if (OldReservationState != ReservationState.TO_BE_RESERVED)
                {
                    BIGEnvironmentDB Environment;   
                    if (GetEnvironmentByID(Reservation.IDEnvironment, out Environment))
                    {
                        UpdatePreConditioningLogics(Username, Environment, Reservation);
                        UpdatePreConditioningEndLogics(Username, Environment, Reservation.ID);
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out RefreshID);

                        CheckForPreconditioningExecution(ref BIGServer, Reservation.ID, DEFAULT_REFRESH_DELAY);

                    }
                }

                returnValue = true;
            }
            catch(Exception ex)
            {
                // Logged with LogException, unlike the other operations here, which log only the
                // message.
                if (_bigLogger != null)
                    _bigLogger.LogException(ex);
            }
            return returnValue;
        }

        //*******************************************
        //*******************************************
        //*******************************************
        // RESERVATION MANAGEMENT (CheckIn)
        /// <summary>
        /// Updates the reservation and all relevant remaining reservatons inside its SUITE, updates customer accordingly, creates a card, if needed, and do all relevant updates.
        /// </summary>
        /// <param name="BIGServer">identifies a valid bigserver object for writing purposes</param>
        /// <param name="Username">identifies the user responsible for the modifications</param>
        /// <param name="WorkStation">identifies the workstation responsible for the modifications</param>
        /// <param name="ReservationID">identifies the reservation to update</param>
        /// <param name="CreateFirstCard">identifies if it is to add a card in the reservation if it has none</param>
        /// <param name="CreatedCardID">output, contains the card ID if a card was created</param>
        /// <param name="CreatedCadManufactureSystem">output, contains the card manufactrer system if a card was created</param>
        /// <returns></returns>
        public bool AccessControl_CheckIn(ref BIGServer BIGServer, string Username, string WorkStation, int ReservationID, bool CreateFirstCard, out int CreatedCardID, out ManufacturerSystem CreatedCadManufactureSystem, bool AddMissingRelations = true)
        {
            bool bReturnValue = false;

            // Out values start as "no card created" and stay so when the reservation is not found.
            CreatedCardID = -1;
            
            CreatedCadManufactureSystem = ManufacturerSystem.NO_MANUFACTURER;

            SelraLio Reservation;
            if (GetReservationByID(ReservationID, out Reservation))
            {
                // The server object is attached to the reservation before delegating to the
                // by-reference overload.
                Reservation.bigsrv3 = BIGServer;
                bReturnValue = AccessControl_CheckIn(ref BIGServer, Username, WorkStation, ref Reservation, CreateFirstCard, out CreatedCardID, out CreatedCadManufactureSystem, AddMissingRelations);
            }
            Reservation = null;
            return bReturnValue;
        }
        /// <summary>
        /// Updates the reservation and all relevant remaining reservatons inside its SUITE, updates customer accordingly, creates a card, if needed, and do all relevant updates.
        /// </summary>
        /// <param name="BIGServer">identifies a valid bigserver object for writing purposes</param>
        /// <param name="Username">identifies the user responsible for the modifications</param>
        /// <param name="WorkStation">identifies the workstation responsible for the modifications</param>
        /// <param name="Reservation">identifies the reservation to update</param>
        /// <param name="CreateFirstCard">identifies if it is to add a card in the reservation if it has none</param>
        /// <param name="CreatedCardID">output, contains the card ID if a card was created</param>
        /// <param name="CreatedCadManufactureSystem">output, contains the card manufactrer system if a card was created</param>
        /// <returns></returns>
        public bool AccessControl_CheckIn(ref BIGServer BIGServer, string Username, string WorkStation, ref SelraLio Reservation, bool CreateFirstCard, out int CreatedCardID, out ManufacturerSystem CreatedCadManufactureSystem, bool AddMissingRelations = true)
        {
            // Only a TO_BE_RESERVED reservation is checked in; any other state returns false with
            // no changes and no log entry.
            bool returnValue = false;
            CreatedCardID = -1;
            CreatedCadManufactureSystem = ManufacturerSystem.NO_MANUFACTURER;

            if (Reservation.State == ReservationState.TO_BE_RESERVED)
            {
                try
                {
                    Reservation.bigsrv3 = BIGServer;
                    Reservation.State = ReservationState.RESERVED;
                    Reservation.SaveChanges(Username);


                    long RefreshID;
                    // Counts delay slots for preconditioning requests; each request adds 2.
                    // Example: a main room and two sub-rooms, all AT_CHECK_IN, send their requests
                    // at 0, 2 and 4 times DEFAULT_REFRESH_DELAY.
                    int day = 0;
                    BIGEnvironmentDB Environment;
                    // Both branches below require a preconditioning logic ID above -1, including
                    // the end-logic branch.
                    if (Reservation.IDBigLogicPreconditioning > -1 && GetEnvironmentByID(Reservation.IDEnvironment, out Environment))
                    {
                        // Both branches compare the same activation setting, so at most one runs:
                        // AT_CHECK_IN requests the start logic, and DAY_BEFORE_ARRIVAL with an end
                        // logic requests the end logic.
                        if (Environment.PreConditioning_Activation == PreConditioningActivation.AT_CHECK_IN)
                        {

                            _bigLogger.Log(99, "PRECONDITIONING (ID " + Reservation.IDBigLogicPreconditioning.ToString() + ") REQUEST EXECUTION ON CHECK-IN for reservation " + Reservation.ID.ToString() + " on room " + Reservation.NRoom);
                            // Sent with low priority, addressed to srvWCSService.
                            BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", Reservation.IDBigLogicPreconditioning.ToString() + "|" + true.ToString() + "|" + Reservation.ID.ToString() + "|" + Reservation.IDEnvironment.ToString(), day * DEFAULT_REFRESH_DELAY, "STRING", out RefreshID, Priority.prLow, "srvWCSService");

                            day += 2;

                        }
                        if (Environment.PreConditioning_Activation == PreConditioningActivation.DAY_BEFORE_ARRIVAL
                            && Reservation.IDBigLogicPreconditioningEnd > -1)
                        {
                            _bigLogger.Log(99, "PRECONDITIONING (ID " + Reservation.IDBigLogicPreconditioningEnd.ToString() + ") REQUEST EXECUTION ON CHECK-IN for reservation " + Reservation.ID.ToString() + " on room " + Reservation.NRoom);
                            BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", Reservation.IDBigLogicPreconditioningEnd.ToString() + "|" + true.ToString() + "|" + Reservation.ID.ToString() + "|" + Reservation.IDEnvironment.ToString(), day * DEFAULT_REFRESH_DELAY, "STRING", out RefreshID, Priority.prLow, "srvWCSService");

                            day += 2;
                        }
                    }
                    List<SelraLio> SubRooms;
                    // Reservations whose ID_SUITE_RESERVATION is this reservation's ID are checked
                    // in with it and share the same day counter.
                    if (GetReservationByWhereClause("ID_SUITE_RESERVATION=" + Reservation.ID.ToString(), out SubRooms))
                    {
                        for (int indexSub = 0; indexSub < SubRooms.Count; indexSub++)
                        {
                            // Each sub-reservation is set to RESERVED whatever its own previous
                            // state.
                            SubRooms[indexSub].State = ReservationState.RESERVED;
                            if (SubRooms[indexSub].IDBigLogicPreconditioning > -1
                                && GetEnvironmentByID(SubRooms[indexSub].IDEnvironment, out Environment))
                            {
                                if (Environment.PreConditioning_Activation == PreConditioningActivation.AT_CHECK_IN)
                                {

                                    _bigLogger.Log(99, "PRECONDITIONING (ID " + SubRooms[indexSub].IDBigLogicPreconditioning.ToString() + ") REQUEST EXECUTION ON CHECK-IN for reservation " + SubRooms[indexSub].ID.ToString() + " on room " + SubRooms[indexSub].NRoom);
                                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", SubRooms[indexSub].IDBigLogicPreconditioning.ToString() + "|" + true.ToString() + "|" + SubRooms[indexSub].ID.ToString() + "|" + SubRooms[indexSub].IDEnvironment.ToString(), day * DEFAULT_REFRESH_DELAY, "STRING", out RefreshID, Priority.prLow, "srvWCSService");

                                    day += 2;

                                }
                                // This branch sends the sub-room reservation's own end logic.
                                if (Environment.PreConditioning_Activation == PreConditioningActivation.DAY_BEFORE_ARRIVAL && SubRooms[indexSub].IDBigLogicPreconditioningEnd > -1)
                                {
                                    _bigLogger.Log(99, "PRECONDITIONING (ID " + SubRooms[indexSub].IDBigLogicPreconditioningEnd.ToString() + ") REQUEST EXECUTION ON CHECK-IN for reservation " + SubRooms[indexSub].ID.ToString() + " on room " + SubRooms[indexSub].NRoom);
                                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", SubRooms[indexSub].IDBigLogicPreconditioningEnd.ToString() + "|" + true.ToString() + "|" + SubRooms[indexSub].ID.ToString() + "|" + SubRooms[indexSub].IDEnvironment.ToString(), day * DEFAULT_REFRESH_DELAY, "STRING", out RefreshID, Priority.prLow, "srvWCSService");

                                    day += 2;
                                }
                            }
                            // Saved through the overload that also takes the server object.
                            SubRooms[indexSub].SaveChanges(Username, ref BIGServer);
                        }
                    }


                    // Both the customer and the reservation are flagged as changed.
                    BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName
                                        , true, Reservation.IDCustomer, // it's true beacuse we will write a new state for customer
                                        true, Reservation.ID, // it's true beacuse we have new reservation info
                                        false, 0, 0), 0, "XML", out RefreshID);


                    List<string> FaildOperationBusIDList = new List<string>();
                    List<BIGCardDB> Cards;
                    // When the customer has cards, each is handled by its state; only when none
                    // are returned can a first card be created.
                    if (GetCardsByIDCustomerStaff(Reservation.IDCustomer, true, out Cards))
                    {
                        for (int iCard = 0; iCard < Cards.Count; iCard++)
                        {
                            // Pending and validity-locked cards get access to the reservation's
                            // environment.
                            if (Cards[iCard].State == CardState.PENDING || Cards[iCard].State == CardState.VALIDITY_LOCKED)
                            {
                                #region Update CARD_ENVIRONMENT
                                bool cardWasUpdated = false;
                                BIGCardEnvironmentDB CardEnvironment = null;
                                // A missing relation is created only when AddMissingRelations is
                                // true: time slot 1 and marked valid.
                                if (!GetCardEnvironmentByCardIDAndEnvironmentID(Cards[iCard].ID, Reservation.IDEnvironment, out CardEnvironment))
                                {
                                    if (AddMissingRelations)
                                    {
                                        CardEnvironment = new BIGCardEnvironmentDB(ref _bigLogger, _connectionString, traceActive);
                                        CardEnvironment.IDCard = Cards[iCard].ID;
                                        CardEnvironment.IDEnvironment = Reservation.IDEnvironment;
                                        CardEnvironment.IDTimeSlot = 1;
                                        // Within this branch the card is PENDING or
                                        // VALIDITY_LOCKED, so the new relation is locked for
                                        // VALIDITY_LOCKED cards and unlocked for PENDING ones.
                                        CardEnvironment.Locked = Cards[iCard].State == CardState.PENDING_ACTIVE || Cards[iCard].State == CardState.VALIDITY_LOCKED;
                                        CardEnvironment.IsValid = true;
                                        CardEnvironment.SaveChanges(Username);
                                    }
                                }
                                if (CardEnvironment != null)
                                {
                                    // With AddMissingRelations, access is added for the found or
                                    // created relation; without it, only for an existing valid
                                    // relation.
                                    if (AddMissingRelations || (!AddMissingRelations && CardEnvironment.IsValid))
                                    {
                                        cardWasUpdated = AccessControl_AddAccess(Username, WorkStation, false, CardEnvironment, Cards[iCard], ref FaildOperationBusIDList, true, false);
                                    }
                                }

                                // If this card is to be recreated here, there is no need to create misssing CARD_ENVIRONMENTs for other rooms.
                                if (!AddMissingRelations)
                                {
                                    // Sub-reservations on non-suite environments where the card
                                    // already has a valid relation also get access. Each call
                                    // overwrites cardWasUpdated, so the last call's result counts.
                                    for (int i = 0; i < SubRooms.Count; i++)
                                    {
                                        BIGEnvironmentDB subEnvironment;
                                        if (GetEnvironmentByID(SubRooms[i].IDEnvironment, out subEnvironment) && subEnvironment.TypeEnvironment != EnvironmentType.SUITE_ENVIRONMENT)
                                        {
                                            BIGCardEnvironmentDB subCardEnvironment;
                                            if (GetCardEnvironmentByCardIDAndEnvironmentID(Cards[iCard].ID, SubRooms[i].IDEnvironment, out subCardEnvironment) && subCardEnvironment.IsValid)
                                                cardWasUpdated = AccessControl_AddAccess(Username, WorkStation, false, subCardEnvironment, Cards[iCard], ref FaildOperationBusIDList, true, false);
                                        }
                                    }
                                }
                                #endregion Update CARD_ENVIRONMENT

                                #region For new cards, write them to all CARD_ENVIRONMENTs
                                // A new (PENDING) card issued for this reservation is also written
                                // to every other valid relation. BY_BEDROOM cards use check-in
                                // priority, other types check-out priority.
                                if (Cards[iCard].State == CardState.PENDING && Cards[iCard].IDReservation == Reservation.ID)
                                {
                                    List<BIGCardEnvironmentDB> CardEnvironments;
                                    if (GetCardEnvironmentByWhereClause("ID_CARD=" + Cards[iCard].ID.ToString(), out CardEnvironments))
                                    {
                                        for (int i = 0; i < CardEnvironments.Count; i++)
                                        {
                                            // This compares the room ID with the relation's
                                            // IDEnvironment.
                                            if (Reservation.IDEnvironment != CardEnvironments[i].IDEnvironment && CardEnvironments[i].IsValid)
                                            {
                                                if(Cards[iCard].CardType == CardType.BY_BEDROOM)
                                                    AccessControl_WriteCardToEnvironmentTransponders(Username, Cards[iCard], CardEnvironments[i], FailedBusOperation_Priority.checkinPriority, ref FaildOperationBusIDList);
                                                else
                                                    AccessControl_WriteCardToEnvironmentTransponders(Username, Cards[iCard], CardEnvironments[i], FailedBusOperation_Priority.checkoutPriority, ref FaildOperationBusIDList);

                                                cardWasUpdated = true;
                                            }
                                        }
                                    }
                                }
                                #endregion For new cards, write them to all CARD_ENVIRONMENTs

                                #region Update CARD state and flags
                                // BusWritten is set only for a PENDING card that had at least one
                                // successful write; its state is not changed here.
                                if (cardWasUpdated && Cards[iCard].State == CardState.PENDING)
                                {
                                    Cards[iCard].BusWritten = true;
                                    Cards[iCard].SaveChanges(Username);
                                }
                                #endregion Update CARD state and flags
                            }
                            else if (Cards[iCard].State == CardState.PENDING_ACTIVE)
                            {
                                // A PENDING_ACTIVE card becomes VALIDITY_LOCKED and is marked as
                                // written without any bus write. Cards in other states are left as
                                // they are.
                                Cards[iCard].State = CardState.VALIDITY_LOCKED;
                                Cards[iCard].BusWritten = true;
                                Cards[iCard].SaveChanges(Username);
                            }
                        }
                    }
                    else if(CreateFirstCard)
                    {
                        // Runs only when the customer has no cards and CreateFirstCard is true.
                        // The card's manufacturer system comes from the reservation's environment,
                        // and its number is generated for that system.
                        BIGCardDB Card = new BIGCardDB(ref _bigLogger, _connectionString, traceActive);
                        Card.BusWritten = false;
                        Card.IDCustomer = Reservation.IDCustomer;
                        Card.ManufacturerSystem = GetAccessManufacturerSystemByEnvironmentID(Reservation.IDEnvironment);
                        Card.CardNumber = GetNewCardNumber(Card.ManufacturerSystem, CardType.BY_BEDROOM);
                        Card.CardType = CardType.BY_BEDROOM;
                        Card.CardIdentification = GetNewCardIDByIDCustomer(Reservation.IDCustomer, Card.CardKind);
                        Card.CardCode = Card.CardNumber.ToString(); // For By Bedroom cards, the code is the same as the card number.
                        // The card expires at the reservation's departure and starts in state
                        // VALIDITY_DUE.
                        Card.ExpirationDate = Reservation.DepartureDate;
                        Card.State = CardState.VALIDITY_DUE;
                        Card.IsValid = true;
                        Card.IDReservation = Reservation.ID;
                        Card.SaveChanges(Username);
                        // Read after SaveChanges, which gives the card its ID for the caller and
                        // the relation below.
                        CreatedCardID = Card.ID;
                        CreatedCadManufactureSystem = Card.ManufacturerSystem;

                        // The relation to the reservation's environment is created unlocked and
                        // valid with time slot 1; no bus write is made for it here.
                        BIGCardEnvironmentDB CardEnvironment = new BIGCardEnvironmentDB(ref _bigLogger, ConnectionString, traceActive);
                        CardEnvironment.IDCard = Card.ID;
                        CardEnvironment.IDEnvironment = Reservation.IDEnvironment;
                        CardEnvironment.IDTimeSlot = 1;
                        CardEnvironment.Locked = false;
                        CardEnvironment.IsValid = true;
                        CardEnvironment.SaveChanges(Username);


                        // Only the card is flagged as changed in this message.
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName
                                        , false, 0, // it's false beacuse we don't have new state for customer
                                        false, 0, // it's false beacuse we don't have new reservation info
                                        true, Card.ID, 0), 0, "XML", out RefreshID);
                    }
                    // Failures here are sent only on the access-control channel, unlike in edit
                    // and removal, which also use the other channel.
                    for (int i = 0; i < FaildOperationBusIDList.Count; i++)
                    {
                            BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", FaildOperationBusIDList[i], i * DEFAULT_REFRESH_DELAY, "STRING", out RefreshID);
                    }
                    BIGCustomerStaffDB Customer;

                    Exception eAux = null;
                    // The customer's state is recomputed last, after the reservation and card
                    // changes have been saved.
                    if (GetCustomerStaffByID(Reservation.IDCustomer, out Customer, out eAux, false))
                    {
                        GetCurrentCustomerStaffState(ref Customer, true);
                        Customer.SaveChanges(Username);
                    }
                    returnValue = true;
                }
                catch (Exception ex)
                {
                    // An exception returns false, but the state change saved earlier is not
                    // undone.
                    if (_bigLogger != null)
                        _bigLogger.Log(99, GetType().Name, "AccessControl_CheckIn, exception: ", ex.Message);
                }
            }
            return returnValue;
        }


        //*******************************************
        //*******************************************
        //*******************************************
        // RESERVATION MANAGEMENT (CheckOut)
        /// <summary>
        /// Checks out the reservation identified by id.
        /// </summary>
        /// <param name="BIGServer">identifies a valid bigserver object for writing purposes</param>
        /// <param name="Username">identifies the user responsible for the modifications</param>
        /// <param name="WorkStation">identifies the workstation responsible for the modifications</param>
        /// <param name="ReservationID">identifies the reservation to update</param>
        /// <returns></returns>
        public bool AccessControl_CheckOut(ref BIGServer BIGServer, string Username, string WorkStation, int ReservationID)
        {
            bool returnValue = false;
            SelraLio Reservation;
            // Delegates to the by-reference overload with a final false argument; returns false
            // when the reservation is not found.
            if (GetReservationByID(ReservationID, out Reservation))
            {
                returnValue = AccessControl_CheckOut(ref BIGServer, Username, WorkStation, Reservation, false);
            }
            Reservation = null;
            return returnValue;
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using Priority = BIGServer3.Priority;

namespace BIG.Database
{
    /// <summary>
    /// BIGQuery members that the PMS interface (022) and the access manager (027) call and that no
    /// piece held. The "WithoutBIGSrv3" variants do what their namesakes do, but instead of sending
    /// the server notifications they collect them for the caller, which sends them later:
    /// RESERVED_REQUEST_EXECLOGIC payloads in ReserverdRequestExecLogic, a RESERVED_DB_BIGLOGICS_REFRESH
    /// in ReserverdDBBIGLogicRequest, RESERVED_DB_ACCESSCONTROL_DATAUPDATED messages in
    /// ReservedDBAccessControlDataUpdated and failed-operation instances in ReservedAccessControlFailedOperationInserted.
    /// </summary>
    public partial class BIGQuery
    {
        #region PMS lookups

        private int GetFirstIDByInstanceGUID(string Sql, string InstanceGUID)
        {
            using (SqlConnection cn = new SqlConnection(_connectionString))
            using (SqlCommand cmd = new SqlCommand(Sql, cn))
            {
                cmd.Parameters.AddWithValue("@INSTANCEGUID", InstanceGUID ?? "");
                cn.Open();
                object id = cmd.ExecuteScalar();
                return (id == null || id == DBNull.Value) ? 0 : Convert.ToInt32(id);
            }
        }

        /// <summary>
        /// ID of the default MAC group of the instance (MAC_GROUPS.DEFAULT), else its first group; 0 when it has none.
        /// </summary>
        public int GetDefaultIDGroupForMAC(string InstanceGUID)
        {
            try
            {
                return GetFirstIDByInstanceGUID("SELECT TOP 1 ID FROM MAC_GROUPS WHERE INSTANCEGUID=@INSTANCEGUID ORDER BY ISNULL([DEFAULT],0) DESC, ID", InstanceGUID);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// ID of the first MAC plant code of the instance; 0 when it has none.
        /// </summary>
        public int GetDefaultIDPlantCodeForMAC(string InstanceGUID)
        {
            try
            {
                return GetFirstIDByInstanceGUID("SELECT TOP 1 ID FROM MAC_PLANT_CODES WHERE INSTANCEGUID=@INSTANCEGUID ORDER BY ID", InstanceGUID);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The first card of the first reservation with this code that has one.
        /// </summary>
        public bool GetFirstCardByReservationCode(string ReservationCode, ref BIGCardDB Card)
        {
            return GetFirstCardByReservationCodeAndRoomNumber(ReservationCode, null, ref Card);
        }

        /// <summary>
        /// The first card of the first reservation with this code (and, when RoomNumber is given, this room) that has one.
        /// </summary>
        public bool GetFirstCardByReservationCodeAndRoomNumber(string ReservationCode, string RoomNumber, ref BIGCardDB Card)
        {
            List<SelraLio> reservations;
            if (GetReservationByReservationCode(ReservationCode, out reservations))
            {
                foreach (SelraLio reservation in reservations)
                {
                    if (RoomNumber != null && reservation.NRoom != RoomNumber)
                        continue;
                    List<BIGCardDB> cards;
                    if (GetCardsByIDReservation(reservation.ID, out cards))
                    {
                        Card = cards[0];
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The cards with this code and kind.
        /// </summary>
        public bool GetCardsByCardCodesAndCardKind(string CardCode, CardKind CardKind, out List<BIGCardDB> Cards)
        {
            return GetCardsByQuery("SELECT CARDS.*, CUSTOMERS_STAFF.NAME AS CARD_CUSTOMER_STAFF_NAME, CUSTOMERS_STAFF.SURNAME AS CARD_CUSTOMER_STAFF_SURNAME FROM CARDS LEFT JOIN CUSTOMERS_STAFF ON CUSTOMERS_STAFF.ID = CARDS.ID_CUSTOMER WHERE CARDS.CARD_CODE=@CARD_CODE AND CARDS.CARD_KIND=@CARD_KIND",
                out Cards, new SqlParameter("@CARD_CODE", CardCode ?? ""), new SqlParameter("@CARD_KIND", (int)CardKind));
        }

        #endregion

        #region Preconditioning without BIGServer3

        /// <summary>
        /// As CheckForPreconditioningExecution: the execute request is added to ReserverdRequestExecLogic.
        /// </summary>
        public bool CheckForPreconditioningExecutionOnReservationEditWithoutBIGSrv3(SelraLio Reservation, BIGEnvironmentDB Environment, ref List<string> ReserverdRequestExecLogic, int WaitForSecond = 0)
        {
            bool executionStarted = false;
            try
            {
                bool startLogic = false;
                if (Environment == null)
                    GetEnvironmentByID(Reservation.IDEnvironment, out Environment);
                if (Environment != null && Reservation.IDBigLogicPreconditioning > -1)
                {
                    if (Reservation.State == ReservationState.CheckedIn && Environment.PreConditioning_Activation == PreConditioningActivation.AtCheckinPlusMinutes)
                    {
                        DateTime preConditioningStartTime = Reservation.ArrivalDate.AddMinutes((int)Environment.PreConditioning_Minutes * (-1));
                        if (DateTime.Compare(DateTime.Now, preConditioningStartTime) >= 0)
                        {
                            if (ReservationCanBeBooked(DateTime.Now, DateTime.Now.AddMinutes(1), Environment.ID, Reservation.ID, ReservationState.CheckedIn))
                                startLogic = true;
                        }
                    }
                    else if (Reservation.State == ReservationState.Reserved && Environment.PreConditioning_Activation == PreConditioningActivation.AtBooking)
                    {
                        startLogic = true;
                    }

                    if (startLogic)
                    {
                        ReserverdRequestExecLogic.Add($"{Reservation.IDBigLogicPreconditioning}|{true}|{Reservation.ID}|{Reservation.IDEnvironment}");
                        executionStarted = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
            return executionStarted;
        }

        public bool CheckForPreconditioningExecutionOnReservationEditWithoutBIGSrv3(int IDReservation, ref List<string> ReserverdRequestExecLogic, int WaitForSecond = 0)
        {
            SelraLio reservation;
            if (GetReservationByID(IDReservation, out reservation))
                return CheckForPreconditioningExecutionOnReservationEditWithoutBIGSrv3(reservation, null, ref ReserverdRequestExecLogic, WaitForSecond);
            return false;
        }

        /// <summary>
        /// As CheckForPreconditioningEndExecution: the execute request is added to ReserverdRequestExecLogic.
        /// </summary>
        public bool CheckForPreconditioningEndExecutionOnReservationEditWithoutBIGSrv3(SelraLio Reservation, BIGEnvironmentDB Environment, ref List<string> ReserverdRequestExecLogic, int WaitForSecond = 0, bool ForcePreconditioningEndExecution = false)
        {
            bool executionStarted = false;
            try
            {
                bool startLogic = ForcePreconditioningEndExecution;
                if (Environment == null)
                    GetEnvironmentByID(Reservation.IDEnvironment, out Environment);
                if (Environment != null && Reservation.IDBigLogicPreconditioningEnd > -1)
                {
                    if (DateTime.Compare(DateTime.Now, Reservation.DepartureDate) >= 0)
                    {
                        if (ReservationCanBeBooked(DateTime.Now, DateTime.Now.AddMinutes(1), Reservation.IDEnvironment, Reservation.ID, ReservationState.CheckedIn))
                            startLogic = true;
                    }

                    if (startLogic)
                    {
                        ReserverdRequestExecLogic.Add($"{Reservation.IDBigLogicPreconditioningEnd}|{true}|{Reservation.ID}|{Reservation.IDEnvironment}");
                        executionStarted = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
            return executionStarted;
        }

        public bool CheckForPreconditioningEndExecutionOnReservationEditWithoutBIGSrv3(int IDReservation, ref List<string> ReserverdRequestExecLogic, int WaitForSecond = 0)
        {
            SelraLio reservation;
            if (GetReservationByID(IDReservation, out reservation))
                return CheckForPreconditioningEndExecutionOnReservationEditWithoutBIGSrv3(reservation, null, ref ReserverdRequestExecLogic, WaitForSecond);
            return false;
        }

        /// <summary>
        /// As AccessControl_CheckPreconditioningOnEditReservation, with the notifications collected.
        /// </summary>
        private void AccessControl_CheckPreconditioningOnEditReservationWithoutBIGSrv3(string Username, ref SelraLio Reservation, ref BIGEnvironmentDB Environment, DateTime ArrivalDate, DateTime DepartureDate,
            ref List<string> ReserverdRequestExecLogic, ref bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated)
        {
            bool DatesChanged = false;
            bool OnEnvironmentChanged = false;
            int Retry = 0;

            int previousPreconditiongLogic = Reservation.IDBigLogicPreconditioning;
            int previousPreconditiongEndLogic = Reservation.IDBigLogicPreconditioningEnd;

            if (Reservation.ArrivalDate.CompareTo(ArrivalDate) != 0)
            {
                Reservation.ArrivalDate = ArrivalDate;
                DatesChanged = true;
            }
            if (Reservation.DepartureDate.CompareTo(DepartureDate) != 0)
            {
                Reservation.DepartureDate = DepartureDate;
                OnEnvironmentChanged = true;
            }
            if (Reservation.IDEnvironment != Environment.ID)
            {
                Reservation.IDEnvironment = Environment.ID;
                Reservation.IDBigLogicPreconditioning = -1;
                Reservation.IDBigLogicPreconditioningEnd = -1;
                OnEnvironmentChanged = true;
                DatesChanged = true;
            }

            if (DatesChanged || OnEnvironmentChanged)
            {
                Reservation.SaveChanges(Username);
                ReservedDBAccessControlDataUpdated.Add(MakeMessage.MakeUpdateCustomerDataMessage(Username, "", false, 0, true, Reservation.ID, false, 0, (int)CustomerEventKind.NoEvent));

                if (Environment.PreConditioning || Environment.PreConditioningEnd)
                {
                    if (DatesChanged && (Reservation.State == ReservationState.CheckedIn || Reservation.State == ReservationState.CheckingIn))
                        UpdatePreConditioningLogics(Username, Environment, Reservation);
                    if (OnEnvironmentChanged)
                        UpdatePreConditioningEndLogics(Username, Environment, Reservation);
                }
                ReserverdDBBIGLogicRequest = true;

                if (DatesChanged && (Reservation.State == ReservationState.CheckedIn || Reservation.State == ReservationState.CheckingIn))
                    CheckForPreconditioningExecutionOnReservationEditWithoutBIGSrv3(Reservation, Environment, ref ReserverdRequestExecLogic, Retry);
                if (OnEnvironmentChanged)
                    CheckForPreconditioningEndExecutionOnReservationEditWithoutBIGSrv3(Reservation, null, ref ReserverdRequestExecLogic, Retry, false);
            }

            if (Reservation.IDBigLogicPreconditioning != previousPreconditiongLogic)
            {
                Task One = new Task(() => { MarkLogicAsDeleted(previousPreconditiongLogic, "ID_BIGLOGIC_PRECONDITIONING"); });
                One.Start();
            }
            if (Reservation.IDBigLogicPreconditioningEnd != previousPreconditiongEndLogic)
            {
                Task Two = new Task(() => { MarkLogicAsDeleted(previousPreconditiongEndLogic, "ID_BIGLOGIC_PRECONDITIONING_END"); });
                Two.Start();
            }
            if (Reservation.IDBigLogicPreconditioning != previousPreconditiongLogic || Reservation.IDBigLogicPreconditioningEnd != previousPreconditiongEndLogic)
                ReserverdDBBIGLogicRequest = true;
        }

        #endregion

        #region Reservations without BIGServer3

        /// <summary>
        /// As AccessControl_EditReservation, with the notifications collected for the caller.
        /// </summary>
        public bool AccessControl_EditReservationWithoutBIGSrv3(string Username, string WorkStation, ref SelraLio Reservation, ref BIGEnvironmentDB Environment, DateTime ArrivalDate, DateTime DepartureDate,
            ref List<string> ReserverdRequestExecLogic, ref bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted,
            int IDTimeSlot = 1, int NewMaxConnectionAvailable = -1)
        {
            bool returnValue = false;
            try
            {
                List<string> FaildOperationBusIDList = new List<string>();

                if (Reservation.State == ReservationState.TO_BE_RESERVED || Reservation.State == ReservationState.RESERVED)
                {
                    if (Reservation.ArrivalDate.CompareTo(ArrivalDate) < 0 || Reservation.IDEnvironment != Environment.ID)
                    {
                        if (Reservation.IDBigLogicPreconditioningEnd > -1 && PreconditioningStartedForReservation(Reservation))
                            ReserverdRequestExecLogic.Add(Reservation.IDBigLogicPreconditioningEnd.ToString() + "|" + true.ToString() + "|" + Reservation.ID.ToString() + "|" + Reservation.IDEnvironment.ToString());
                    }
                }
                int OldIDEnvironment = Reservation.IDEnvironment;

                AccessControl_CheckPreconditioningOnEditReservationWithoutBIGSrv3(Username, ref Reservation, ref Environment, ArrivalDate, DepartureDate, ref ReserverdRequestExecLogic, ref ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated);

                Reservation.IDEnvironment = Environment.ID;
                Reservation.ArrivalDate = ArrivalDate;
                Reservation.DepartureDate = DepartureDate;
                Reservation.SaveChanges(Username);

                List<BIGCardDB> CardList;
                if (OldIDEnvironment != Environment.ID)
                {
                    bool thisCustomerHasReservationOnSameEnvironment = false;
                    List<SelraLio> HasSameActiveOnEnviornmentList;
                    if (GetReservationByCustomerIDAndEnvironmentIDAndState(Reservation.IDCustomer, OldIDEnvironment, ReservationState.RESERVED, out HasSameActiveOnEnviornmentList))
                        thisCustomerHasReservationOnSameEnvironment = HasSameActiveOnEnviornmentList.Count > 0;
                    if (!thisCustomerHasReservationOnSameEnvironment)
                    {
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

                    List<SelraLio> HasSamePendingOnEnviornmentList;
                    bool thisCustomerHasReservationNotActiveOnEnvironment = GetReservationByCustomerIDAndEnvironmentIDAndNotState(Reservation.IDCustomer, OldIDEnvironment, ReservationState.EXPIRED, out HasSamePendingOnEnviornmentList);
                    if (!thisCustomerHasReservationNotActiveOnEnvironment)
                    {
                        List<int> oldSuiteIDList;
                        if (GetSuiteIDByRoomID(OldIDEnvironment, out oldSuiteIDList))
                        {
                            for (int indexES = 0; indexES < oldSuiteIDList.Count; indexES++)
                                thisCustomerHasReservationNotActiveOnEnvironment = thisCustomerHasReservationNotActiveOnEnvironment || GetReservationByCustomerIDAndEnvironmentIDAndNotState(Reservation.IDCustomer, oldSuiteIDList[indexES], ReservationState.EXPIRED, out HasSamePendingOnEnviornmentList);
                        }
                    }

                    List<BIGCardDB> CustomerCardList;
                    if (GetCardsByIDCustomerStaff(Reservation.IDCustomer, out CustomerCardList))
                    {
                        for (int c = 0; c < CustomerCardList.Count; c++)
                        {
                            BIGCardDB Card = CustomerCardList[c];
                            Card.NeedToRewrite = true;
                            Card.SaveChanges(Username);

                            // A suite: each of its rooms; a single room: the room itself.
                            List<int> oldRoomIDList;
                            if (!(GetRoomIDBySuiteID(OldIDEnvironment, out oldRoomIDList) && oldRoomIDList.Count > 0))
                                oldRoomIDList = new List<int> { OldIDEnvironment };
                            for (int indexRoom = 0; indexRoom < oldRoomIDList.Count; indexRoom++)
                            {
                                BIGCardEnvironmentDB CardEnvironment;
                                if (GetCardEnvironmentByCardIDAndEnvironmentID(Card.ID, oldRoomIDList[indexRoom], out CardEnvironment))
                                {
                                    bool isValidCardEnvironment = CardEnvironment.IsValid;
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

                                    ReservedDBAccessControlDataUpdated.Add(MakeMessage.MakeUpdateCustomerDataMessage(Username, "", false, 0, false, 0, true, Card.ID, 0));
                                }
                            }
                        }
                    }
                }

                if (GetCardsByIDReservation(Reservation.ID, out CardList))
                {
                    for (int c = 0; c < CardList.Count; c++)
                    {
                        CardList[c].ValidFromDate = ArrivalDate;
                        CardList[c].ExpirationDate = DepartureDate;
                        CardList[c].NeedToRewrite = true;
                        CardList[c].SaveChanges(Username);
                        if (NewMaxConnectionAvailable != CardList[c].MaxConnection && NewMaxConnectionAvailable > 0)
                        {
                            CardList[c].MaxConnection = NewMaxConnectionAvailable;
                            CardList[c].SaveChanges(Username);

                            List<BIGCardEnvironmentDB> CardEnvironmentList;
                            if (GetCardEnvironmentByIDCard(CardList[c].ID, out CardEnvironmentList))
                            {
                                for (int i = 0; i < CardEnvironmentList.Count; i++)
                                {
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

                ReservedAccessControlFailedOperationInserted.AddRange(FaildOperationBusIDList);
                returnValue = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "AccessControl_EditReservationWithoutBIGSrv3, exception: ", ex.Message);
            }
            return returnValue;
        }

        /// <summary>
        /// As AccessControl_RemoveReservation, with the notifications collected for the caller.
        /// </summary>
        public void AccessControl_RemoveReservationWithoutBIGServer3(string Username, string WorkStation, ref SelraLio Reservation,
            ref List<string> ReserverdRequestExecLogic, ref bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted)
        {
            Exception eAux = null;
            AccessControlException ACException = AccessControlException.Success;
            BIGServer noServer = null;

            try
            {
                if (Reservation.IDBigLogicPreconditioningEnd > -1 && PreconditioningStartedForReservation(Reservation))
                    ReserverdRequestExecLogic.Add(Reservation.IDBigLogicPreconditioningEnd.ToString() + "|" + true.ToString() + "|" + Reservation.ID.ToString() + "|" + Reservation.IDEnvironment.ToString());

                if (Reservation.IDBigLogicPreconditioning > 0 || Reservation.IDBigLogicPreconditioningEnd > 0)
                {
                    if (Reservation.IDBigLogicPreconditioning > 0)
                        ExecuteNonQueryRequest("UPDATE BIGLOGICS SET Active=0, Updated=1 WHERE ID = " + Reservation.IDBigLogicPreconditioning.ToString(), 30);
                    if (Reservation.IDBigLogicPreconditioningEnd > 0)
                        ExecuteNonQueryRequest("UPDATE BIGLOGICS SET Active=0, Updated=1 WHERE ID = " + Reservation.IDBigLogicPreconditioningEnd.ToString(), 30);
                    ReserverdDBBIGLogicRequest = true;
                }
                List<BIGCardDB> CardList;
                if (GetCardsByIDReservation(Reservation.ID, out CardList))
                {
                    for (int c = 0; c < CardList.Count; c++)
                    {
                        BIGCardDB Card = CardList[c];
                        List<string> FaildOperationBusIDList = new List<string>();

                        string secondReservationIDs = GetScalarRequestValue("SELECT COUNT(CARD_ENVIRONMENT.ID) FROM CARD_ENVIRONMENT INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT=ENVIRONMENT.ID AND ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)EnvironmentType.ROOM_ENVIRONMENT).ToString() + " WHERE ID_CARD=" + Card.ID.ToString() + " AND ID_ENVIRONMENT<>" + Reservation.IDEnvironment.ToString() + " AND VALID = 1");
                        if (Convert.ToInt32(secondReservationIDs) == 0)
                        {
                            if (AccessControl_RemoveCard(ref noServer, Username, WorkStation, ref Card, ref FaildOperationBusIDList, out ACException))
                                ReservedDBAccessControlDataUpdated.Add(MakeMessage.MakeUpdateCustomerDataMessage(Username, "", false, 0, false, 0, true, Card.ID, 0));
                        }
                        else
                        {
                            BIGCardEnvironmentDB CardEnvironment;
                            if (GetCardEnvironmentByCardIDAndEnvironmentID(Card.ID, Reservation.IDEnvironment, out CardEnvironment))
                                AccessControl_RemoveAccess(Username, WorkStation, false, CardEnvironment, ref FaildOperationBusIDList, true, false);
                        }
                        ReservedAccessControlFailedOperationInserted.AddRange(FaildOperationBusIDList);
                    }
                }

                int IDCustomer = Reservation.IDCustomer;
                int IDEnvironment = Reservation.IDEnvironment;
                ReservationState s = Reservation.State;
                Reservation.Delete(Username);

                BIGCustomerStaffDB Customer;
                if (GetCustomerStaffByID(IDCustomer, out Customer, out eAux, false))
                {
                    if (s == ReservationState.RESERVED)
                        AccessControl_RemoveAccessToRoomWithoutBIGServer3(ref ReservedAccessControlFailedOperationInserted, Username, WorkStation, IDCustomer, IDEnvironment);

                    GetCurrentCustomerStaffState(ref Customer, true);
                    Customer.SaveChanges(Username);
                    ReservedDBAccessControlDataUpdated.Add(MakeMessage.MakeUpdateCustomerDataMessage(Username, "", true, Customer.ID, true, Reservation.ID, false, 0, 0));
                }
                else
                    ReservedDBAccessControlDataUpdated.Add(MakeMessage.MakeUpdateCustomerDataMessage(Username, "", false, 0, true, Reservation.ID, false, 0, 0));
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "AccessControl_RemoveReservationWithoutBIGServer3, exception: ", ex.Message);
            }
        }

        #endregion

        #region Card clone

        /// <summary>
        /// A new valid card for the same holder and reservation as Card, with its validity, kind, system and
        /// POS settings, recorded as a copy of Card's original (ORIGINAL_CARD, CISA_NCOPY), and given Card's
        /// accesses (written to the transponders). The failed-operation instances are collected in
        /// InstanceGUIDs and, with a server, announced to it.
        /// </summary>
        public bool AccessControl_CloneCard(ref BIGServer BIGServer, string Username, string WorkStation, BIGCardDB Card, ref BIGCardDB ClonedCard, ref AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            ClonedCard = null;
            ACException = AccessControlException.None;
            if (InstanceGUIDs == null)
                InstanceGUIDs = new List<string>();
            try
            {
                if (Card == null || !Card.IsValid)
                {
                    ACException = AccessControlException.CardInvalid;
                    return false;
                }
                int originalCardID = Card.OriginalCardID > 0 ? Card.OriginalCardID : Card.ID;

                BIGCardDB clone = new BIGCardDB(ref _bigLogger, _connectionString, traceActive);
                clone.IDCustomer = Card.IDCustomer;
                clone.IDReservation = Card.IDReservation;
                clone.CardKind = Card.CardKind;
                clone.CardType = Card.CardType;
                clone.ManufacturerSystem = Card.ManufacturerSystem;
                clone.CardNumber = GetNewCardNumber(clone.ManufacturerSystem, clone.CardType);
                clone.CardIdentification = GetNewCardIDByIDCustomer(Card.IDCustomer, Card.CardKind);
                clone.ValidFromDate = Card.ValidFromDate;
                clone.ExpirationDate = Card.ExpirationDate;
                clone.MaxConnection = Card.MaxConnection;
                clone.POSKind = Card.POSKind;
                clone.PriceProfileIndex = Card.PriceProfileIndex;
                clone.IDMACGroup = Card.IDMACGroup;
                clone.IDMACPlantCode = Card.IDMACPlantCode;
                clone.IDTemplate = Card.IDTemplate;
                clone.CISAOptions = Card.CISAOptions;
                clone.KeepAtCheckOut = Card.KeepAtCheckOut;
                clone.IsValid = true;
                clone.BusWritten = false;
                clone.OriginalCardID = originalCardID;
                clone.CISANCopy = CountCardCopies(originalCardID) + 2;
                if (!clone.SaveChanges(Username))
                {
                    ACException = AccessControlException.DBError;
                    return false;
                }

                CloneAccessBetweenCard(Card, clone, Username, ref BIGServer, ref InstanceGUIDs, true);

                if (BIGServer != null)
                {
                    long lItemID;
                    for (int i = 0; i < InstanceGUIDs.Count; i++)
                        BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", InstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out lItemID, Priority.prLow);
                }
                ClonedCard = clone;
                return true;
            }
            catch (Exception ex)
            {
                ACException = AccessControlException.DBError;
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "AccessControl_CloneCard, exception: ", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// As AccessControl_CloneCard for the card with this ID; the failed-operation instances are only collected.
        /// </summary>
        public bool AccessControl_CloneCardWithoutBIGSrv3(int CardID, string Username, string WorkStation, ref BIGCardDB ClonedCard, ref AccessControlException ACException, ref List<string> InstanceGUIDs)
        {
            BIGServer noServer = null;
            BIGCardDB card;
            ClonedCard = null;
            if (!GetCardByIDCard(CardID, out card))
            {
                ACException = AccessControlException.CardInvalid;
                return false;
            }
            return AccessControl_CloneCard(ref noServer, Username, WorkStation, card, ref ClonedCard, ref ACException, ref InstanceGUIDs);
        }

        /// <summary>
        /// How many cards are recorded as copies of this original card.
        /// </summary>
        private int CountCardCopies(int OriginalCardID)
        {
            using (SqlConnection cn = new SqlConnection(_connectionString))
            using (SqlCommand cmd = new SqlCommand("SELECT COUNT(ID) FROM CARDS WHERE ORIGINAL_CARD=@ORIGINAL_CARD", cn))
            {
                cmd.Parameters.AddWithValue("@ORIGINAL_CARD", OriginalCardID);
                cn.Open();
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        #endregion

        #region Thermostats on check-out

        /// <summary>
        /// Puts the room's thermostats (devices of the given known-device IDs: the single thermostat first,
        /// then the double and touch models) in the thermostat mode of their default WCS master function, or
        /// in StandBy when they have none. The writes are queued as bus operations (as Write_PropertyOnBus
        /// does), for the gateway to send on RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED.
        /// </summary>
        public void UpdateThermostatDevicesOnCheckout(int IDEnvironment, int IDThermostatDevice, int IDDoubleThermostatDevice, int IDThermostatTouchDevice, int IDThermostatTouch21814Device, int IDThermostatTouch2972Device, string Username)
        {
            try
            {
                List<BIGDeviceDB> devices;
                if (!GetDevicesByIDEnvironment(IDEnvironment, out devices) || devices == null)
                    return;
                foreach (BIGDeviceDB device in devices)
                {
                    bool isDouble = device.IDMelvetoDevice == IDDoubleThermostatDevice || device.IDMelvetoDevice == IDThermostatTouchDevice
                        || device.IDMelvetoDevice == IDThermostatTouch21814Device || device.IDMelvetoDevice == IDThermostatTouch2972Device;
                    if (device.IDMelvetoDevice <= 0 || !(isDouble || device.IDMelvetoDevice == IDThermostatDevice))
                        continue;

                    string mode = ((int)ThermostatMode.Standby).ToString();
                    int idMasterFunction = 0;
                    BIGMasterFunctionObjectDB masterFunctionObject = null;
                    BIGMasterFunctionDB masterFunction;
                    if (device.IDMasterFunctionDefault > 0 && GetMasterFunctionsByID(device.IDMasterFunctionDefault, out masterFunction))
                    {
                        idMasterFunction = masterFunction.ID;
                        List<BIGMasterFunctionObjectDB> objects;
                        if (GetMasterFunctionObjectsByIDMasterFunction(masterFunction.ID, out objects) && objects != null)
                            masterFunctionObject = objects.Find(o => o.IDDevice == device.ID);
                        List<BIGMasterFunctionDefaultDB> defaults;
                        if (GetMasterFunctionDefaultsByIDMasterFunction(masterFunction.ID, out defaults) && defaults != null)
                        {
                            int index = defaults.FindIndex(def => def.Name == MelvetoWCS.DefaultThermostatMode);
                            if (index > -1)
                                mode = defaults[index].DefaultValue;
                        }
                    }

                    // Thermostat A, and B on the double models when the master function (or, without one, the device) uses it.
                    if (!isDouble || masterFunctionObject == null || masterFunctionObject.DoubleThermostat == 0 || masterFunctionObject.DoubleThermostat == 2)
                        Write_PropertyOnBus(device.ID, "ThermostatPID_ThermostatMode", mode, Username, idMasterFunction, "");
                    if (isDouble && (masterFunctionObject != null ? (masterFunctionObject.DoubleThermostat == 1 || masterFunctionObject.DoubleThermostat == 2) : IsThermostatB_Active(device.ID)))
                        Write_PropertyOnBus(device.ID, "ThermostatPID_B_ThermostatMode", mode, Username, idMasterFunction, "");
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        #endregion
    }
}

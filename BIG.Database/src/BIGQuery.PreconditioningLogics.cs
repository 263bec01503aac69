/*
 * Builds, schedules and fires the stored logics that precondition an environment before a
 * reservation's arrival and restore it after departure. UpdatePreConditioningLogics and
 * UpdatePreConditioningEndLogics write a logic row for each checked-in reservation. Each row holds
 * a date-and-time match function and a command string from the GetLogicCommands builders, and the
 * new logic ID is stored back on the reservation. The Disable methods mark those rows deleted and
 * reset the reservation's IDs to -1, which everywhere here means that no logic is attached. The
 * Check methods and PreconditioningStartOnCheckIn fire a stored logic at once by sending a
 * RESERVED_REQUEST_EXECLOGIC refresh through the BIGServer passed by ref. Most methods catch and
 * log their own exceptions and report failure only through their return value.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using BIGServer3;
using BIG.Shared.Classes;
using System.Security.Cryptography;
using BIG.Database.Classes;
using BIG.Database.DataManager;
using BIG.Static;
using BIG.Static.Enum;
using OperationKind = BIG.Static.Enum.OperationKind;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Logic

        /// <summary>
        /// Executes PreConditioning If here are no other reservation in the same environment at the same arrival date time
        /// </summary>
        public bool CheckForPreconditioningExecution(ref BIGServer BIGSrv3, SelraLio Reservation, BIGEnvironmentDB Environment = null, int WaitForSecond = 0)
        {
            // Returns true once the execution request has been sent, not when the logic has
            // finished running. Every path that sends nothing, including one that ends in an
            // exception before the send, returns false.
            bool executionStarted = false;

            try
            {
                bool startLogic = false;

                // When the lookup leaves Environment null, the check below skips all work and
                // false is returned.
                if (Environment == null)
                {
                    GetEnvironmentByID(Reservation.IDEnvironment, out Environment);
                }

                // An IDBigLogicPreconditioning of -1 means no preconditioning logic is attached to
                // this reservation, so there is nothing to execute.
                if (Environment != null && Reservation.IDBigLogicPreconditioning > -1)
                {
                    // A checked-in reservation fires only when the environment activates at
                    // check-in plus minutes and the lead time has been reached.
                    if (Reservation.State == ReservationState.CheckedIn && Environment.PreConditioning_Activation == PreConditioningActivation.AtCheckinPlusMinutes)
                    {
                        // The start time is arrival minus PreConditioning_Minutes: an arrival at
                        // 10:00 with 30 minutes gives 09:30.
                        DateTime preConditioningStartTime = Reservation.ArrivalDate.AddMinutes((int)Environment.PreConditioning_Minutes * (-1));

                        // A result of 0 or more means now is at or after the start. At 09:45 the
                        // branch runs and at 09:15 it does not, and a late call still fires.
                        if (DateTime.Compare(DateTime.Now, preConditioningStartTime) >= 0)
                        {
                            // The one-minute window starting now is checked for this environment,
                            // excluding this reservation itself. startLogic is set only when
                            // ReservationCanBeBooked returns true.
                            if (ReservationCanBeBooked(DateTime.Now, DateTime.Now.AddMinutes(1), Environment.ID, Reservation.ID, ReservationState.CheckedIn))
                            {
                                startLogic = true;
                            }
                        }
                    }
                    else if (Reservation.State == ReservationState.Reserved && Environment.PreConditioning_Activation == PreConditioningActivation.AtBooking)
                    {
                        // With AtBooking activation, a reservation still in the Reserved state
                        // fires at once, with no time or availability check.
                        startLogic = true;
                    }

                    if (startLogic)
                    {
                        long outValue;
                        // The payload joins logic ID, True, reservation ID and environment ID with
                        // '|'. For example, logic 42, reservation 7 and environment 3 give
                        // "42|True|7|3", because a bool interpolates as True. The delay is
                        // WaitForSecond scaled by DEFAULT_REFRESH_DELAY, so 0 asks for no delay.
                        BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", $"{Reservation.IDBigLogicPreconditioning}|{true}|{Reservation.ID}|{Reservation.IDEnvironment}", WaitForSecond * DEFAULT_REFRESH_DELAY, "STRING", out outValue, BIGServer3.Priority.prLow, "");

                        executionStarted = true;                        
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged, so the caller sees false unless the refresh call
                // had already returned and set executionStarted.
                _bigLogger?.LogException(ex);
            }

            return executionStarted;
        }

        /// <summary>
        /// Executes PreConditioning If here are no other reservation in the same environment at the same arrival date time
        /// </summary>
        public bool CheckForPreconditioningExecution(ref BIGServer BIGSrv3, int IDReservation, int WaitForSecond = 0)
        {
            bool executionStarted = false;

            try
            {
                SelraLio Reservation;
                // An unknown reservation ID leaves the result false and sends nothing. A found
                // reservation is passed with a null environment, so the overload loads the
                // environment itself.
                if (GetReservationByID(IDReservation, out Reservation))
                {
                    executionStarted = CheckForPreconditioningExecution(ref BIGSrv3, Reservation, null, WaitForSecond);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }

            return executionStarted;
        }

        /// <summary>
        /// Executes PreConditioningEnd If here are no other reservation in the same environment at the same departure date time
        /// </summary>
        public bool CheckForPreconditioningEndExecution(ref BIGServer BIGSrv3, SelraLio Reservation, BIGEnvironmentDB Environment, int WaitForSecond = 0, bool ForcePreconditioningEndExecution = false)
        {
            bool executionStarted = false;
            try
            {
                // ForcePreconditioningEndExecution only preselects startLogic. A loaded
                // environment and an end logic ID above -1 are still required before anything is
                // sent.
                bool startLogic = ForcePreconditioningEndExecution;

                if (Environment == null)
                {
                    GetEnvironmentByID(Reservation.IDEnvironment, out Environment);
                }

                if (Environment != null && Reservation.IDBigLogicPreconditioningEnd > -1)
                {
                    // For the end logic, the threshold is the departure time itself with no minute
                    // offset, even though the local is named as a start time.
                    DateTime preConditioningStartTime = Reservation.DepartureDate;

                    if (DateTime.Compare(DateTime.Now, preConditioningStartTime) >= 0)
                    {
                        // Once departure has passed, the same one-minute ReservationCanBeBooked
                        // check as in the start path is made, here keyed on the reservation's own
                        // IDEnvironment rather than Environment.ID.
                        if (ReservationCanBeBooked(DateTime.Now, DateTime.Now.AddMinutes(1), Reservation.IDEnvironment, Reservation.ID, ReservationState.CheckedIn))
                        {
                            startLogic = true;
                        }
                    }

                    if (startLogic)
                    {
                        long outValue;
                        // This uses the same payload layout and delay scaling as the start
                        // request, but carries IDBigLogicPreconditioningEnd.
                        BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", $"{Reservation.IDBigLogicPreconditioningEnd}|{true}|{Reservation.ID}|{Reservation.IDEnvironment}", WaitForSecond * DEFAULT_REFRESH_DELAY, "STRING", out outValue, BIGServer3.Priority.prLow, "");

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

        /// <summary>
        /// Executes PreConditioningEnd If here are no other reservation in the same environment at the same departure date time
        /// </summary>
        public bool CheckForPreconditioningEndExecution(ref BIGServer BIGSrv3, int IDReservation, int WaitForSecond = 0)
        {
            bool executionStarted = false;

            try
            {
                SelraLio Reservation;
                if (GetReservationByID(IDReservation, out Reservation))
                {
                    // The force flag keeps its default of false here, so the departure-time and
                    // availability checks always decide.
                    executionStarted = CheckForPreconditioningEndExecution(ref BIGSrv3, Reservation, null, WaitForSecond);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }

            return executionStarted;
        }

        /// <summary>
        /// Executes Preconditioning end logic if preconditioning started when reservation is deleted
        /// </summary>
        /// <param name="Reservation"></param>
        public void ExecutePreConditioningOperationgOnReservationDelete(ref BIGServer BIGSrv3, SelraLio Reservation, BIGEnvironmentDB Environment, int WaitTimer = 0)
        {
            try
            {
                // All three conditions must hold: an end logic is attached,
                // PreconditioningStartedForReservation reports that the start already ran, and the
                // environment is not AtBooking.
                if (Reservation.IDBigLogicPreconditioningEnd > -1 && PreconditioningStartedForReservation(Reservation) && Environment.PreConditioning_Activation != PreConditioningActivation.AtBooking)
                {
                    _bigLogger?.LogAlways(Reservation.GetPreConditioningEndExecutionMessage());

                    long outValue;
                    // Unlike the Check methods, WaitTimer is passed as given, without scaling by
                    // DEFAULT_REFRESH_DELAY, and the request names srvWCSService as its last
                    // argument.
                    BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", $"{Reservation.IDBigLogicPreconditioningEnd}|{true}|{Reservation.ID}|{Reservation.IDEnvironment}", WaitTimer, "STRING", out outValue, BIGServer3.Priority.prLow, "srvWCSService");
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Update the preconditioning and preconditioning end logics. If the reservation ID is not first set will be updated for all reservation in the environment state checked-in
        /// </summary>
        public bool UpdateAllPreConditioningLogics(string CurrentUsername, string InstanceGUID)
        {
            // Returns false only when an exception escapes here. Failures inside the
            // per-environment updates are logged by those methods and do not change this result.
            bool result = true;
            try
            {
                List<BIGEnvironmentDB> E;
                // Single quotes in InstanceGUID are doubled so the value stays inside the SQL
                // string literal; for example, ab'c becomes ab''c.
                if (GetEnvironmentsByWhereClause($"INSTANCEGUID = '{InstanceGUID?.Replace("'", "''")}'", out E))
                {
                    for (int i = 0; i < E.Count; i++)
                    {
                        // Both calls use the default ReservationID of -1, so every checked-in
                        // reservation of each matching environment gets both its start and end
                        // logic rebuilt.
                        UpdatePreConditioningLogics(CurrentUsername, E[i]);
                        UpdatePreConditioningEndLogics(CurrentUsername, E[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Update the preconditioning logic. If the reservation ID is not first set will be updated for all reservation in the environment state checked-in
        /// </summary>
        public void UpdatePreConditioningLogics(string CurrentUsername, BIGEnvironmentDB CurrentEnvironment, SelraLio Reservation)
        {
            try
            {
                // Get old preconditioning logic
                BIGLogicDB PreConditioningLogic = null;
                Exception Ex = null;
                // Only an ID above -1 is looked up. A missing or deleted logic is replaced below
                // by a new object that shares this query's logger and connection string.
                if (Reservation.IDBigLogicPreconditioning > -1)
                {
                    GetBIGLogicByID(Reservation.IDBigLogicPreconditioning, out PreConditioningLogic, out Ex);
                }

                // Create the new logic if not exists
                if (PreConditioningLogic == null || PreConditioningLogic.Deleted)
                {
                    PreConditioningLogic = new BIGLogicDB(ref _bigLogger, _connectionString, traceActive);
                }

                // Remove all the old logics Structs Relations
                PreConditioningLogic.RemoveScenarioRelation(true);

                // This applies the same arrival-minus-minutes rule as
                // CheckForPreconditioningExecution. The same value is later compared with the end
                // times of other reservations in this environment.
                DateTime preConditioningStartTime = Reservation.ArrivalDate.AddMinutes((int)CurrentEnvironment.PreConditioning_Minutes * (-1));

                // Set preconditioning logic function
                PreConditioningLogic.LogicFunction = $"TODAY {BIG.Static.BIG.GetDateWelbeRiaFormat(preConditioningStartTime)} DATE= NOW {BIG.Static.BIG.GetTimeWelbeRiaFormat(preConditioningStartTime)} = AND";

                // Set preconditioning logic description
                PreConditioningLogic.Description = $"PreConditioning for reservation {Reservation.ID}";
                // LogicFunction now reads TODAY <date> DATE= NOW <time> = AND. When split on
                // spaces, the date is token 1 and the time is token 4, and the overlap loop below
                // relies on that layout.
                PreConditioningLogic.Kind = BIGLogicKind.blkPreConditioning;
                PreConditioningLogic.GroupID = 0;
                // Set Active = 0 if the environment preconditioning is setted as "On booking"
                PreConditioningLogic.Active = CurrentEnvironment.PreConditioning_Activation == PreConditioningActivation.AtCheckinPlusMinutes;
                // Active was set to true only for AtCheckinPlusMinutes. Under AtBooking the row is
                // stored inactive, and the logic is fired through explicit
                // RESERVED_REQUEST_EXECLOGIC requests instead.
                PreConditioningLogic.Deleted = false;
                PreConditioningLogic.Updated = true;
                PreConditioningLogic.Log = true;
                PreConditioningLogic.IDEnvironment = CurrentEnvironment.ID;

                // TrueCommands takes the '|'-separated list built from PreConditioning_Mode, which
                // is an empty string when no mode case matches.
                PreConditioningLogic.TrueCommands = GetLogicCommandsForPreconditioning(CurrentEnvironment);

                // ID is forced to -1 before saving. The ID read back afterwards is what the
                // scenario relation and the reservation store, so the code depends on SaveChanges
                // assigning the saved row's ID.
                PreConditioningLogic.ID = -1;
                PreConditioningLogic.SaveChanges(CurrentUsername);

                // Setting scenario for scenario activation preconditioning mode
                if (CurrentEnvironment.PreConditioning_Mode == PreConditioningMode.Scenario)
                {
                    // In scenario mode, a relation row links the saved logic ID to
                    // PreConditioning_IDScenario. It has to follow SaveChanges so that IDBigLogic
                    // holds the real ID.
                    BIGLogicScenarioTrueDB LogicForScenario = new BIGLogicScenarioTrueDB(ref _bigLogger, _connectionString, traceActive);
                    LogicForScenario.IDBigLogic = PreConditioningLogic.ID;
                    LogicForScenario.IDScenario = CurrentEnvironment.PreConditioning_IDScenario;
                    LogicForScenario.SaveChanges(CurrentUsername);
                }

                // Storing the new ID on the reservation is what later lets
                // CheckForPreconditioningExecution and DisablePreConditioningLogics find this
                // logic.
                Reservation.IDBigLogicPreconditioning = PreConditioningLogic.ID;
                Reservation.SaveChanges(CurrentUsername);

                // SET PRECONDITIONING FOR ROOM SHARING IN THE SAME OVERLAPPED RESERVATION TIME
                List<BIGLogicDB> overlappedRoomsLogics;
                // Loads the active end logics of this environment so that any whose scheduled end
                // is not earlier than this reservation's start can be retired.
                if (GetBIGLogicsByWhereClause("Kind=" + (int)BIGLogicKind.blkPreConditioningEnd + " AND Active=1 AND ID_ENVIRONMENT=" + CurrentEnvironment.ID, out overlappedRoomsLogics, out Ex))
                {
                    for (int i = 0; i < overlappedRoomsLogics.Count; i++)
                    {
                        // Tokens 1 and 4 are the date and time written by
                        // UpdatePreConditioningEndLogics, so together they rebuild that departure
                        // moment, provided the formatted parts contain no spaces.
                        string[] splittedFunction = overlappedRoomsLogics[i].LogicFunction.Split(' ');
                        DateTime overlappedPreconditioningStart = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(splittedFunction[1] + " " + splittedFunction[4]);
                        // Suppose this start is 14:00. Another reservation's end at 14:00 or 16:00
                        // compares as 0 or less, so that end logic is deactivated and flagged
                        // ToDelete; an end at 12:00 is kept.
                        if (preConditioningStartTime.CompareTo(overlappedPreconditioningStart) <= 0)
                        {
                            overlappedRoomsLogics[i].Active = false;
                            overlappedRoomsLogics[i].ToDelete = true;
                            overlappedRoomsLogics[i].SaveChanges(CurrentUsername);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }
        /// <summary>
        /// Update the preconditioning logic. If the reservation ID is not first set will be updated for all reservation in the environment state checked-in
        /// </summary>
        public bool UpdatePreConditioningLogics(string CurrentUsername, BIGEnvironmentDB CurrentEnvironment, int ReservationID = -1)
        {
            // Returns false only for an exception caught here; the per-reservation overload logs
            // its own failures.
            bool result = true;
            try
            {
                if (CurrentEnvironment != null)
                {
                    if (CurrentEnvironment.PreConditioning)
                    {
                        // Get reservations checked-in foreach environment
                        List<SelraLio> ReservationList = null;
                        // Only checked-in reservations are rebuilt here. Reservations still in the
                        // Reserved state keep whatever logic they have.
                        if (GetReservationByIDEnvironmentAndState(CurrentEnvironment.ID, ReservationState.CheckedIn, out ReservationList))
                        {
                            for (int k = 0; k < ReservationList.Count; k++)
                            {
                                // If single reservation iteration skip all the others
                                if (ReservationID > 0 && ReservationList[k].ID != ReservationID)
                                {
                                    // A ReservationID above 0 narrows the loop to that one
                                    // reservation. An ID of -1 or 0 rebuilds all of them, and an
                                    // ID that is not in the checked-in list rebuilds none.
                                    continue;
                                }

                                SelraLio Reservation = ReservationList[k];
                                // Each call creates and saves a fresh logic row and reassigns the
                                // reservation's IDBigLogicPreconditioning.
                                UpdatePreConditioningLogics(CurrentUsername, CurrentEnvironment, Reservation);
                            }
                        }
                    }
                    else if (CurrentEnvironment.PreConditioning == false) // If preconditioning now is not setted for the environment, disable the current logics
                    {
                        // The logics are marked inactive and deleted while ENVIRONMENT_CUSTOMERS
                        // still holds their IDs. Running the next statement first would leave the
                        // subquery returning only -1, and nothing would be disabled.
                        ExecuteNonQueryRequest(
                           $@"
                            UPDATE [BIGLOGICS] 
                            SET 
                                Active=0, 
                                Deleted=1, 
                                Updated=1 
                            WHERE ID IN (
                                SELECT [ID_BIGLOGIC_PRECONDITIONING] 
                                FROM [ENVIRONMENT_CUSTOMERS] 
                                WHERE [ID_ENVIRONMENT] = {CurrentEnvironment.ID}
                            )", 30);

                        // Every reservation row of the environment, in any state, then has its
                        // start-logic reference cleared to -1.
                        ExecuteNonQueryRequest(
                            $@"
                            UPDATE [ENVIRONMENT_CUSTOMERS] 
                            SET [ID_BIGLOGIC_PRECONDITIONING] = -1 
                            WHERE [ID_ENVIRONMENT] = {CurrentEnvironment.ID}", 30);
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Update the preconditioning logic. If the reservation ID is not first set will be updated for all reservation in the environment state checked-in
        /// </summary>
        public void UpdatePreConditioningEndLogics(string CurrentUsername, BIGEnvironmentDB CurrentEnvironment, SelraLio Reservation)
        {
            try
            {
                // Get olf preconditioning logic
                BIGLogicDB PreConditioningEndLogic = null;
                Exception Ex = null;
                // Unlike the start logic, only IDs above 0 are looked up here. An ID of 0 is
                // therefore treated as unset, and a new logic is created.
                if (Reservation.IDBigLogicPreconditioningEnd > 0)
                {
                    GetBIGLogicByID(Reservation.IDBigLogicPreconditioningEnd, out PreConditioningEndLogic, out Ex);
                }

                // Create the new logic if not exists
                if (PreConditioningEndLogic == null || PreConditioningEndLogic.Deleted)
                {
                    PreConditioningEndLogic = new BIGLogicDB(ref _bigLogger, _connectionString, traceActive);
                }

                // Remove all the old logics Structs Relations
                PreConditioningEndLogic.RemoveScenarioRelation(true);

                // Set preconditioning logic function
                PreConditioningEndLogic.LogicFunction = $"TODAY {BIG.Static.BIG.GetDateWelbeRiaFormat(Reservation.DepartureDate)} DATE= NOW {BIG.Static.BIG.GetTimeWelbeRiaFormat(Reservation.DepartureDate)} = AND";

                // Set preconditioning logic description
                PreConditioningEndLogic.Description = $"PreConditioningEnd for reservation {Reservation.ID}";
                // The function string matches the departure date and time directly, with no
                // offset, in the same token layout that the start method parses.
                PreConditioningEndLogic.Kind = BIGLogicKind.blkPreConditioningEnd;
                PreConditioningEndLogic.GroupID = 0;
                // Active only for AtCheckoutMinutes activation; otherwise the row is saved
                // inactive.
                PreConditioningEndLogic.Active = CurrentEnvironment.PreConditioningEnd_Activation == PreConditioningEndActivation.AtCheckoutMinutes;
                PreConditioningEndLogic.Updated = true;
                PreConditioningEndLogic.Deleted = false;
                PreConditioningEndLogic.Log = true;
                PreConditioningEndLogic.IDEnvironment = CurrentEnvironment.ID;

                // TrueCommands comes from the end builder, which is driven by
                // PreConditioningEnd_Mode.
                PreConditioningEndLogic.TrueCommands = GetLogicCommandsForPreconditioningEnd(CurrentEnvironment);

                // As in the start method, the ID read back after saving feeds the scenario
                // relation and the reservation.
                PreConditioningEndLogic.ID = -1;
                PreConditioningEndLogic.SaveChanges(CurrentUsername);

                // Setting scenario for scenario activation preconditioning mode
                if (CurrentEnvironment.PreConditioningEnd_Mode == PreConditioningMode.Scenario)
                {
                    BIGLogicScenarioTrueDB LogicForScenario = new BIGLogicScenarioTrueDB(ref _bigLogger, _connectionString, traceActive);
                    LogicForScenario.IDBigLogic = PreConditioningEndLogic.ID;
                    LogicForScenario.IDScenario = CurrentEnvironment.PreConditioningEnd_IDScenario;
                    LogicForScenario.SaveChanges(CurrentUsername);
                }

                // This ID is what the Check end, delete and DisablePreConditioningEndLogics paths
                // use to find the logic.
                Reservation.IDBigLogicPreconditioningEnd = PreConditioningEndLogic.ID;
                Reservation.SaveChanges(CurrentUsername);
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Update the preconditioning end logic. If the reservation ID is not first set will be updated for all reservation in the environment state checked-in
        /// </summary>
        public bool UpdatePreConditioningEndLogics(string CurrentUsername, BIGEnvironmentDB CurrentEnvironment, int ReservationID = -1)
        {
            bool result = true;
            try
            {
                if (CurrentEnvironment != null)
                {
                    // Rebuilding runs when either start or end preconditioning is enabled, so end
                    // logics are recreated even when only the start side is on. The disable branch
                    // is reached only when both are off.
                    if (CurrentEnvironment.PreConditioning || CurrentEnvironment.PreConditioningEnd)
                    {
                        // Get reservations checked-in foreach environment
                        List<SelraLio> ReservationList;
                        if (GetReservationByIDEnvironmentAndState(CurrentEnvironment.ID, ReservationState.CheckedIn, out ReservationList))
                        {
                            for (int k = 0; k < ReservationList.Count; k++)
                            {
                                // If single reservation iteration skip all the others
                                if (ReservationID > 0 && ReservationList[k].ID != ReservationID)
                                {
                                    continue;
                                }

                                SelraLio Reservation = ReservationList[k];
                                UpdatePreConditioningEndLogics(CurrentUsername, CurrentEnvironment, Reservation);
                            }
                        }
                    }
                    else if (CurrentEnvironment.PreConditioningEnd == false) // If preconditioning now is not setted for the environment, disable the current logics
                    {
                        // The same ordering applies as in the start variant: mark the referenced
                        // end logics first, then clear ID_BIGLOGIC_PRECONDITIONING_END.
                        ExecuteNonQueryRequest(
                            $@"
                            UPDATE [BIGLOGICS] 
                            SET 
                                [Active] = 0, 
                                [Deleted] = 1, 
                                [Updated] = 1 
                            WHERE ID IN (
                                SELECT [ID_BIGLOGIC_PRECONDITIONING_END] 
                                FROM [ENVIRONMENT_CUSTOMERS]
                                WHERE [ID_ENVIRONMENT] = {CurrentEnvironment.ID})", 30);

                        // The clear is environment-wide, so reservations in every state lose their
                        // end-logic reference.
                        ExecuteNonQueryRequest(
                            $@"
                            UPDATE [ENVIRONMENT_CUSTOMERS] 
                            SET [ID_BIGLOGIC_PRECONDITIONING_END] = -1 
                            WHERE [ID_ENVIRONMENT] = {CurrentEnvironment.ID}", 30);
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Return preconditioning commands to execute in BIGLogic base environment preconditioning modality
        /// </summary>
        public string GetLogicCommandsForPreconditioning(BIGEnvironmentDB Environment, int StartDelay = 0, int CommandInterval = 1)
        {
            // Each builder returns entries of the form "address value delay" joined by '|'. An
            // unmatched mode or an exception yields the empty string.
            string ret = "";
            int StartTimer = StartDelay;
            try
            {
                switch (Environment.PreConditioning_Mode)
                {
                    // CARD INSERTED ON HOLDER ON
                    case PreConditioningMode.CardHolder:
                        List<BIGAddressDB> Addresses;
                        // The lookup is limited to GeneralControlUnit devices of this environment
                        // that expose the HolderPID_CardInserted property.
                        if (GetAddressByIDEnvironmentAndPropertyAndDeviceFamily(Environment.ID, "HolderPID_CardInserted", DeviceFamily.GeneralControlUnit, out Addresses, true))
                        {
                            for (int j = 0; j < Addresses.Count; j++)
                            {
                                if (ret.Length > 0) { ret += "|"; }
                                // Writes 1 to each holder address. With StartDelay 0 and
                                // CommandInterval 1, three addresses give "a 1 0|b 1 1|c 1 2". The
                                // delay here stays unscaled, unlike in the thermostat builder.
                                ret += $"{BIG.Static.BIG.AddressJoin(Addresses[j].Address, Addresses[j].InstanceGUID)} 1 {StartTimer}";
                                StartTimer += CommandInterval;
                            }
                        }
                        break;

                    // THERMOSTAT MODE = ECO
                    case PreConditioningMode.Thermostat_ECO:
                        // Thermostat modes hand over StartTimer and CommandInterval unscaled; the
                        // delegate multiplies them by DEFAULT_REFRESH_DELAY.
                        ret = GetLogicCommandsForPreConditioningByThermostatMode(ThermostatMode.ECO, Environment.ID, StartTimer, CommandInterval);
                        break;

                    // THERMOSTAT MODE = ANTIFROST/ANTIICE 
                    case PreConditioningMode.Thermostat_ANTIICE:
                        ret = GetLogicCommandsForPreConditioningByThermostatMode(ThermostatMode.Antifrost_AntiIce, Environment.ID, StartTimer, CommandInterval);
                        break;

                    // THERMOSTAT MODE = OFF
                    case PreConditioningMode.Thermostat_OFF:
                        ret = GetLogicCommandsForPreConditioningByThermostatMode(ThermostatMode.Off, Environment.ID, StartTimer, CommandInterval);
                        break;

                    // THERMOSTAT MODE = AUTO
                    case PreConditioningMode.Thermostat_Schedule:
                        ret = GetLogicCommandsForPreConditioningByThermostatMode(ThermostatMode.Schedule, Environment.ID, StartTimer, CommandInterval);
                        break;

                    // THERMOSTAT MODE = SUMMER
                    case PreConditioningMode.Thermostat_SUMMER:
                        ret = GetLogicCommandsForPreConditioningByThermostatMode(ThermostatMode.Sumemr, Environment.ID, StartTimer, CommandInterval);
                        break;

                    // GLOBAL COMMANDS
                    case PreConditioningMode.GlobalCommands:
                        // The stored command string is returned verbatim, ignoring StartDelay and
                        // CommandInterval.
                        ret = Environment.PreConditioning_Commands;
                        break;
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
            return ret;
        }

        /// <summary>
        /// Return preconditioning end commands to execute in BIGLogic base environment preconditioning modality
        /// </summary>
        public string GetLogicCommandsForPreconditioningEnd(BIGEnvironmentDB Environment, int StartDelay = 0, int CommandInterval = 1)
        {
            string ret = "";
            int StartTimer = StartDelay;
            try
            {
                // This switch has no GlobalCommands case, so that end mode yields an empty command
                // list.
                switch (Environment.PreConditioningEnd_Mode)
                {
                    // CARD INSERTED ON HOLDER OFF
                    case PreConditioningMode.CardHolder:
                        List<BIGAddressDB> Addresses;
                        if (GetAddressByIDEnvironmentAndPropertyAndDeviceFamily(Environment.ID, "HolderPID_CardInserted", DeviceFamily.GeneralControlUnit, out Addresses, true))
                        {
                            for (int j = 0; j < Addresses.Count; j++)
                            {
                                if (ret.Length > 0) { ret += "|"; }
                                // The end variant writes 0 instead of 1 to the same holder
                                // addresses.
                                ret += $"{BIG.Static.BIG.AddressJoin(Addresses[j].Address, Addresses[j].InstanceGUID)} 0 {StartTimer}";
                                StartTimer += CommandInterval;
                            }
                        }
                        break;

                    // THERMOSTAT MODE = ECO
                    case PreConditioningMode.Thermostat_ECO:
                        ret = GetLogicCommandsForPreConditioningByThermostatMode(ThermostatMode.ECO, Environment.ID, StartTimer, CommandInterval);
                        break;

                    // THERMOSTAT MODE = ANTIFROST/ANTIICE 
                    case PreConditioningMode.Thermostat_ANTIICE:
                        ret = GetLogicCommandsForPreConditioningByThermostatMode(ThermostatMode.Antifrost_AntiIce, Environment.ID, StartTimer, CommandInterval);
                        break;

                    // THERMOSTAT MODE = OFF
                    case PreConditioningMode.Thermostat_OFF:
                        ret = GetLogicCommandsForPreConditioningByThermostatMode(ThermostatMode.Off, Environment.ID, StartTimer, CommandInterval);
                        break;

                    // THERMOSTAT MODE = AUTO
                    case PreConditioningMode.Thermostat_Schedule:
                        ret = GetLogicCommandsForPreConditioningByThermostatMode(ThermostatMode.Schedule, Environment.ID, StartTimer, CommandInterval);
                        break;

                    // THERMOSTAT MODE = SUMMER
                    case PreConditioningMode.Thermostat_SUMMER:
                        ret = GetLogicCommandsForPreConditioningByThermostatMode(ThermostatMode.Sumemr, Environment.ID, StartTimer, CommandInterval);
                        break;
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
            return ret;
        }

        /// <summary>
        /// Return a string with commands to execute to set thermostat mode
        /// </summary>
        public string GetLogicCommandsForPreConditioningByThermostatMode(ThermostatMode ThermostatMode, int EnvironmentID, int StartDelay = 0, int CommandInterval = 1)
        {
            string ret = "";
            try
            {
                // List devices having thermostat property
                List<BIGDeviceDB> Devices;
                // Only TFT-family devices of the environment are scanned. If the lookup fails, the
                // empty string is returned.
                if (GetDevicesByIDEnvironmentAndDeviceFamily(EnvironmentID, DeviceFamily.TFT, out Devices))
                {
                    // Delays are scaled here. With D as DEFAULT_REFRESH_DELAY, a StartDelay of 1
                    // and a CommandInterval of 1 give delays of D, 2D and 3D to successive
                    // commands.
                    int StartTimer = StartDelay * DEFAULT_REFRESH_DELAY;
                    CommandInterval = CommandInterval * DEFAULT_REFRESH_DELAY;

                    // Cycle all devices
                    for (int i = 0; i < Devices.Count; i++)
                    {
                        // Both values are reset for each device, so a device without a matching
                        // property adds nothing and does not advance the timer.
                        BIGAddressDB Address = null;
                        string thermostatValue = null;

                        // Check whether the device handles a second thermostat
                        bool isTresHalfManaged = _deviceRecognizer.IsDoubleThermostat(Devices[i].IDMelvetoDevice, false);

                        // Caso A - Using Thermostat Mode Property
                        if (GetAddressByPropertyAndDeviceID("ThermostatPID_ThermostatMode", Devices[i].ID, out Address, true))
                        {
                            // When the device exposes a mode property, the mode's integer value is
                            // written for any requested mode.
                            thermostatValue = ((int)ThermostatMode).ToString();
                        }
                        // Caso B - Using Comfort and Antifrost/AntiIce Property
                        else if (ThermostatMode == ThermostatMode.Antifrost_AntiIce || ThermostatMode == ThermostatMode.ECO)
                        {
                            // Without a mode property, only Antifrost_AntiIce and ECO can be
                            // expressed, through the comfort flag: 0 for antifrost and 1 for ECO.
                            // Other modes add no command for that device.
                            if (GetAddressByPropertyAndDeviceID("ThermostatPID_Comfort", Devices[i].ID, out Address, true))
                            {
                                if (ThermostatMode == ThermostatMode.Antifrost_AntiIce)
                                {
                                    thermostatValue = "0";
                                }
                                else
                                {
                                    thermostatValue = "1";
                                }
                            }
                        }

                        // Writing command if set all the flags
                        if (Address != null && thermostatValue != null)
                        {
                            // The separator goes before every entry except the first, so the
                            // result never starts or ends with '|'.
                            if (ret.Length > 0) { ret += "|"; }
                            ret += $"{BIG.Static.BIG.AddressJoin(Address.Address, Address.InstanceGUID)} {thermostatValue} {StartTimer}";
                            StartTimer += CommandInterval;
                        }

                        // Case C - Using thermostat properties type B (if present)
                        if (isTresHalfManaged && IsThermostatB_Active(Devices[i].ID))
                        {
                            // Reset variables
                            Address = null;
                            // The second thermostat needs both IsDoubleThermostat and
                            // IsThermostatB_Active to be true. It repeats cases A and B on the _B_
                            // properties and continues the same StartTimer, so its command follows
                            // the first thermostat's.
                            thermostatValue = null;

                            // Caso A - Using Thermostat Mode Property - Termostato B
                            if (GetAddressByPropertyAndDeviceID("ThermostatPID_B_ThermostatMode", Devices[i].ID, out Address, true))
                            {
                                thermostatValue = ((int)ThermostatMode).ToString();
                            }
                            // Caso B - Using Comfort and Antifrost/AntiIce Property - Termostato B
                            else if (ThermostatMode == ThermostatMode.Antifrost_AntiIce || ThermostatMode == ThermostatMode.ECO)
                            {
                                if (GetAddressByPropertyAndDeviceID("ThermostatPID_B_Comfort", Devices[i].ID, out Address, true))
                                {
                                    if (ThermostatMode == ThermostatMode.Antifrost_AntiIce)
                                    {
                                        thermostatValue = "0";
                                    }
                                    else
                                    {
                                        thermostatValue = "1";
                                    }
                                }
                            }

                            // Writing command if set all the flags - Termostato B
                            if (Address != null && thermostatValue != null)
                            {
                                if (ret.Length > 0) { ret += "|"; }
                                ret += $"{BIG.Static.BIG.AddressJoin(Address.Address, Address.InstanceGUID)} {thermostatValue} {StartTimer}";
                                StartTimer += CommandInterval;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { _bigLogger?.LogException(ex); }
            return ret;
        }

        /// <summary>
        /// Execute preconditioning logic when reservation is checked-in
        /// If there is already a reservation in checked-in state for the same environment, execute the preconditioning immediately.
        /// If reservation is a suite reservation, this method is fired on every suite room (similar to preconditioning) 
        /// </summary>
        public bool PreconditioningStartOnCheckIn(SelraLio Reservation, ref BIGServer BIGSrv3, ref int waitForSecond, string UsernameEdit, bool IncludeSuites = true, bool DisableEndLogics = false)
        {
            bool result = true;
            try
            {
                // The attached start logic ID is logged before anything else, so the log shows -1
                // when no logic is attached.
                _bigLogger?.LogAlways($"PRECONDITIONING (ID {Reservation.IDBigLogicPreconditioning})");

                // The state is saved before any request so that later checks see the reservation
                // as checked in.
                Reservation.State = ReservationState.CheckedIn;
                Reservation.SaveChanges(UsernameEdit, ref BIGSrv3);

                long outValue;
                // Without an attached start logic, no execution request is sent, but the state
                // change and the suite handling below still run.
                if (Reservation.IDBigLogicPreconditioning > -1)
                {
                    BIGEnvironmentDB Environment;
                    if (GetEnvironmentByID(Reservation.IDEnvironment, out Environment))
                    {
                        _bigLogger?.LogAlways($"PRECONDITIONING (activation {Environment.PreConditioning_Activation})");
                        // The start logic is fired here only for AtBooking environments, whose row
                        // is saved inactive. AtCheckinPlusMinutes environments rely on the active
                        // scheduled logic instead.
                        if (Environment.PreConditioning_Activation == PreConditioningActivation.AtBooking)
                        {
                            _bigLogger?.LogAlways($"PRECONDITIONING (ID {Reservation.IDBigLogicPreconditioning}) REQUEST EXECUTION ON CHECK-IN for reservation {Reservation.ID} on room {Reservation.NRoom}");

                            // waitForSecond is scaled by DEFAULT_REFRESH_DELAY, and because it is
                            // passed by ref, the caller sees the increment that follows.
                            BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", $"{Reservation.IDBigLogicPreconditioning}|{true}|{Reservation.ID}|{Reservation.IDEnvironment}", waitForSecond * DEFAULT_REFRESH_DELAY, "STRING", out outValue, BIGServer3.Priority.prLow, "srvWCSService");

                            // Incrementing wait for avoid parallel command execution
                            waitForSecond = waitForSecond + 2;
                        }
                    }
                }
                
                if (DisableEndLogics)
                {
                    // The end logic is retired after the state save, and this happens even when no
                    // start logic was attached.
                    DisablePreConditioningEndLogics(Reservation, UsernameEdit);
                }

                // Suite handling on check-in
                if (IncludeSuites)
                {
                    List<SelraLio> I;

                    // Suite rooms are the reservations whose ID_SUITE_RESERVATION equals this
                    // reservation's ID.
                    if (GetReservationByWhereClause($"[ID_SUITE_RESERVATION] = {Reservation.ID}", out I))
                    {
                        // Each suite room recurses with IncludeSuites set to false, so nesting
                        // stops after one level. The rooms share waitForSecond, so successive
                        // AtBooking requests are spaced 2 apart: 0, 2, 4.
                        foreach (SelraLio r in I)
                        {
                            // Preconditioning start-up - execute client actions (address change)
                            PreconditioningStartOnCheckIn(r, ref BIGSrv3, ref waitForSecond, UsernameEdit, false, DisableEndLogics);
                        }
                    }

                    // Both flags are true inside this block, so the BIGLOGICS refresh is requested
                    // once, after the main reservation and all its suite rooms. The recursive
                    // calls pass IncludeSuites as false and never reach it.
                    if (IncludeSuites & DisableEndLogics)
                    {
                        BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out outValue, BIGServer3.Priority.prLow, "srvWCSService");
                    }
                }
                
            }
            catch (Exception ex)
            {
                // An exception stops the remaining steps, but the checked-in state may already
                // have been saved.
                result = false;
                _bigLogger?.LogException(ex);
            }
            return result;

        }

        /// <summary>
        /// Reset preconditioning logics rescheduling the logic
        /// </summary>
        public bool DisablePreConditioningLogics(SelraLio Reservation, string Username)
        {
            bool ret = false;
            try
            {
                // Preconditioning
                BIGLogicDB PreconditioningLogic;
                Exception Ex;
                // Returns true only when the logic row was found and updated. A reservation with
                // -1 or an unknown logic ID returns false and is left unchanged.
                if (Reservation.IDBigLogicPreconditioning > -1 && GetBIGLogicByID(Reservation.IDBigLogicPreconditioning, out PreconditioningLogic, out Ex))
                {
                    PreconditioningLogic.Active = false;
                    PreconditioningLogic.Deleted = true;
                    PreconditioningLogic.Updated = true;
                    PreconditioningLogic.SaveChanges(Username);
                    ret = true;

                    // Clearing the reference to -1 makes the start Check path skip this
                    // reservation and makes UpdatePreConditioningLogics create a new logic rather
                    // than look this one up.
                    Reservation.IDBigLogicPreconditioning = -1;
                    Reservation.SaveChanges(Username);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
            return ret;
        }

        /// <summary>
        /// Reset preconditioning logics rescheduling the logic
        /// </summary>
        public bool DisablePreConditioningEndLogics(SelraLio Reservation, string Username)
        {
            bool ret = false;
            try
            {
                // Preconditioning End
                BIGLogicDB PreconditioningEndLogic;
                Exception Ex;
                // This mirrors the start variant for the end logic. It is also the step that
                // PreconditioningStartOnCheckIn runs when DisableEndLogics is set.
                if (Reservation.IDBigLogicPreconditioningEnd > -1 && GetBIGLogicByID(Reservation.IDBigLogicPreconditioningEnd, out PreconditioningEndLogic, out Ex))
                {
                    PreconditioningEndLogic.Active = false;
                    PreconditioningEndLogic.Deleted = true;
                    PreconditioningEndLogic.Updated = true;
                    PreconditioningEndLogic.SaveChanges(Username);
                    ret = true;

                    // With -1 stored, the Check end and delete paths skip this reservation.
                    // UpdatePreConditioningEndLogics treats only IDs above 0 as set.
                    Reservation.IDBigLogicPreconditioningEnd = -1;
                    Reservation.SaveChanges(Username);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
            return ret;
        }

        /// <summary>
        /// Resolves the device property to an instance GUID and address, maps them through the
        /// logged-in user's tree and writes Value with Delay scaled by DEFAULT_REFRESH_DELAY.
        /// Returns the Write result, or false when resolution or mapping fails.
        /// </summary>
        private bool WriteDeviceAddressOnBus(ref BIGServer BIGSrv3, int IDDevice, string Property, string Value, int Delay)
        {
            bool ret = false;
            try
            {
                string InstanceGUID;
                string Address;
                if (GetInstanceGUIDAndAddressFromDeviceIDAndPropertyID(IDDevice, Property, out InstanceGUID, out Address, true))
                {

                    // Address2Address turns the stored GUID and address pair into the server's bus
                    // address object. A null result means nothing is written and false is
                    // returned.
                    BIGServer3.Address BusAddress = BIGSrv3.UserLoggedTree.Address2Address(InstanceGUID, Address);

                    if (BusAddress != null)
                    {
                        int delay = Delay * DEFAULT_REFRESH_DELAY;
                        long outValue;
                        ret = BusAddress.Write(Value, delay, out outValue, false, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                    }
                }

            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }

            return ret;
        }

        /// <summary>
        /// Write a device property value on bus operation using an incremental time update for multiple write operation
        /// </summary>
        public bool Write_PropertyOnBus(int IDDevice, string Property, string Value, ref int StartTiming, int IntervalTiming, ref BIGServer BIGSrv3)
        {
            long outValue = 0;
            string address;
            string instanceGUID;

            bool result = false;

            try
            {
                // Resolution uses the same lookup as WriteDeviceAddressOnBus. When it fails,
                // StartTiming is left unchanged and false is returned.
                if (GetInstanceGUIDAndAddressFromDeviceIDAndPropertyID(IDDevice, Property, out instanceGUID, out address, true))
                {
                    BIGServer3.Address BusAddress = BIGSrv3.UserLoggedTree.Address2Address(instanceGUID, address);
                    if (BusAddress != null)
                    {
                        // The return value of Write is ignored: result becomes true once the
                        // address is mapped, and StartTiming advances. For example, a StartTiming
                        // of 3 with an IntervalTiming of 2 writes at 3×DEFAULT_REFRESH_DELAY and
                        // leaves 5 for the next call.
                        BusAddress.Write(Value, StartTiming * DEFAULT_REFRESH_DELAY, out outValue, false, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                        StartTiming = StartTiming + IntervalTiming;
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }

            return result;

        }

        /// <summary>
        /// Write a device property value on bus operation with zero delay
        /// </summary>
        public bool Write_PropertyOnBus(int IDDevice, string Property, string Value, string UserName, int Delay = 0)
        {
            // Forwards with IDMasterFunction 0 and an empty RequestGUID.
            return Write_PropertyOnBus(IDDevice, Property, Value, UserName, 0, "", Delay);
        }

        /// <summary>
        /// Write a device property value on bus operation with zero delay
        /// </summary>
        public bool Write_PropertyOnBus(int IDDevice, string Property, string Value, string UserName, int IDMasterFunction, string RequestGUID, int Delay = 0)
        {
            string InstanceGUID;
            string Address;
            // Nothing is written to the bus directly here. The write is recorded through
            // AddFailedBusOperation as an okWrite of kind fbokWrite at fbopPriority_5, and true
            // means it was recorded. Exceptions are not caught in this overload.
            if (GetInstanceGUIDAndAddressFromDeviceIDAndPropertyID(IDDevice, Property, out InstanceGUID, out Address, true))
            {
                if (AddFailedBusOperation(Address, InstanceGUID, Value, OperationKind.okWrite, UserName, FailedBusOperation_Kind.fbokWrite, FailedBusOperation_Priority.fbopPriority_5, IDMasterFunction, RequestGUID))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

    }
}

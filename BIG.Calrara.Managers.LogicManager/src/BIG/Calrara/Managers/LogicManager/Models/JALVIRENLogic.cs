/*
 * Evaluates a rule written as space-separated postfix (RPN) tokens over device addresses, dates,
 * literals and timers, and then acts on the result. Assigning LogicFunctionToEvaluate splits the
 * rule into tokens and records the addresses it reads and writes. OnEventDeviceUpdated,
 * ExecuteEvaluation and the internal timer all call Evaluate, which runs LogicEvaluateCycle over
 * the tokens on rpnEvaluate's stack. LogicEvaluateCycleEnd then turns the popped value into a
 * boolean, stores it in BIGLOGICS and decides whether LogicEvaluationValueChange must run. That
 * method runs true or false commands and scenarios through bigSrv3, handles preconditioning and
 * alarm log rows, and raises OnNotificationRequest. Fields kept between calls (token position,
 * continueEvaluate, waitingForTimer, old and new results, masking timestamp) let a TIMER token
 * pause a cycle and resume it where it stopped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using static BIG.Static.BIG;

using BIGServer3;

namespace BIG.Calrara.Managers.LogicManager.Models
{
    public partial class BIGLogic : BIGLogicDB, IDisposable
    {
        #region Events...
        /// <summary>
        /// Raised from LogicEvaluationValueChange with the logic ID, the alarm type, kind,
        /// description, solution notes, the current time and the current value; when a true
        /// Alarm-kind logic resets another logic, resetOfLogicID is passed in place of this logic's
        /// ID.
        /// </summary>
        public event NotificationRequestHandler         OnNotificationRequest;
        /// <summary>
        /// Raised from LogicEvaluateCycleEnd after every result other than TYPE_MISMATCH, carrying
        /// the ID and the new boolean, and only when ID is greater than -1.
        /// </summary>
        public event EvaluationEndEventHandler          OnEvaluationEnd;
        public event LogicManagerScenarioExecutionRequestEventHandler ScenarioExecutionRequest;
        #endregion Events...

        #region Public properties...
        /// <summary>
        /// Becomes true once the function setter finds any address token, and it is never reset;
        /// OnEventDeviceUpdated ignores all device updates while it is false.
        /// </summary>
        public bool ContainAddresses
        {
            get { return containAddresses; }
        }
        /// <summary>
        /// Distinct upper-cased address tokens in the order they first appear in the rule; stays
        /// null until an address is found, so callers must handle null.
        /// </summary>
        public List<string> AddressesInLogic
        {
            get { return listAddressesInLogic; }
        }
        /// <summary>
        /// ID of the logic whose open log rows a true Alarm-kind logic closes in
        /// LogicEvaluationValueChange, and the ID used in that reset notification.
        /// </summary>
        public int ResetOfLogicID
        {
            get { return resetOfLogicID; }
            set { resetOfLogicID = value; }
        }
        /// <summary>
        /// When false, a SecondaryAlarm that turns false closes its own open log rows and may
        /// notify; when true and all reset fields are filled, that work is left to the reset logic.
        /// </summary>
        public bool HaveResetLogic
        {
            get { return haveResetLogic; }
            set { haveResetLogic = value; }
        }
        /// <summary>
        /// Boolean result of the latest evaluation, written by LogicEvaluateCycleEnd;
        /// LogicEvaluationValueChange reads it to choose between the true and false paths and
        /// LogLogic reads it to choose between closing and creating log rows.
        /// </summary>
        public bool CurrentValue
        {
            get { return currentValue; }
            set { currentValue = value; }
        }
        /// <summary>
        /// Must be true together with Active for CanEvaluate, so device updates and periodic
        /// evaluation skip the logic while either flag is off.
        /// </summary>
        public bool ActiveRelatedLogic
        {
            get { return activeRelatedLogic; }
            set { activeRelatedLogic = value; }
        }
        /// <summary>
        /// When true, preconditioning start may run for a reservation in any state, not only Booked
        /// or CheckIn.
        /// </summary>
        public bool IgnoreReservationState
        {
            get { return ignoreReservationState; }
            set { ignoreReservationState = value; }
        }
        /// <summary>
        /// While true, Evaluate empties the old result and LogicEvaluateCycleEnd treats the next
        /// result as the baseline instead of a change; LogicEvaluateCycle also clears it when the
        /// function is empty.
        /// </summary>
        public bool FirstEvaluation
        {
            get { return firstEvaluation; }
            set { firstEvaluation = value; }
        }
        /// <summary>
        /// The getter returns the text as assigned, not upper-cased; only the token array is
        /// upper-cased.
        /// </summary>
        public string LogicFunctionToEvaluate
        {
            get { return LogicFunction; }
            set
            {
                try
                {
                    LogicFunction = value;

                    // The rule text is upper-cased once here, so every keyword match and address
                    // lookup (including OnEventDeviceUpdated) compares against upper-case tokens;
                    // tokens are split on single spaces, so double spaces yield empty tokens.
                    arrayRPNFields = LogicFunction.ToUpper().Split(' ');
                    // A new function starts from an empty stack at token zero, so nothing left
                    // from an earlier or paused cycle leaks into it.
                    rpnEvaluate.ClearStack();
                    // Setting correctSyntax back to true is what lets a rule marked broken by
                    // LogicEvaluateCycle run again after its text is reassigned.
                    correctSyntax = true;
                    arrayRPNFieldsPosition = 0;

                    // Scanning the tokens is additive only: containAddresses, containDate and the
                    // address lists are never cleared here, so assigning a new function keeps
                    // flags and addresses from the previous one.
                    for (int index = 0; index <= arrayRPNFields.GetUpperBound(0); index++)
                    {
                        // IsValidGuidAddress alone decides which tokens count as addresses; the
                        // same test later decides, in LogicEvaluateCycle, whether a token is
                        // pushed as an address.
                        if (IsValidGuidAddress(arrayRPNFields[index]))
                        {
                            containAddresses = true;
                            if (listAddressesInLogic == null)
                                listAddressesInLogic = new List<string>();

                            // A rule that reads the same address twice lists it once, e.g. tokens
                            // [A, A, AND] add A a single time.
                            if (!listAddressesInLogic.Contains(arrayRPNFields[index]))
                                listAddressesInLogic.Add(arrayRPNFields[index]);
                        }

                        // Any date keyword from PopulateArrayKeywordLogics sets containDate, which
                        // ExecuteEvaluation needs to re-run the rule once a minute.
                        if (arrayDateKeyword.Contains(arrayRPNFields[index]))
                            containDate = true;

                        // A SET token marks the token just before it as a written address; those
                        // addresses are later ignored as triggers so the rule does not re-evaluate
                        // itself when it writes them.
                        if ((arrayRPNFields[index] == "SET") && (index > 0))
                        {
                            if (addressesSet == null)
                                addressesSet = new List<string>();

                            // Unlike listAddressesInLogic this list has no duplicate check, so an
                            // address written by two SET tokens appears twice; only Contains is
                            // used on it, so this does no harm.
                            addressesSet.Add(arrayRPNFields[index - 1].ToUpper());
                        }
                    }
                }
                catch (Exception Error)
                {
                    bigLogger?.LogException(Error);
                }
            }
        }
        /// <summary>
        /// True while a TIMER or WAITTIMER pause is pending; ExecuteEvaluation skips the logic
        /// while it is set, and OnEventDeviceUpdated skips it only for WAITTIMER pauses.
        /// </summary>
        public bool WaitingForTimer
        {
            get { return waitingForTimer; }
            set { waitingForTimer = value; }
        }
        /// <summary>
        /// These per-channel timestamps, one True and one False for each channel, are only stored
        /// and exposed here; ResetLastNotificationTimestamp sets most True-side values back to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LastNotificationWithMail_Timestamp_True
        {
            get { return lastNotificationWithMail_Timestamp_True; }
            set { lastNotificationWithMail_Timestamp_True = value; }
        }
        public DateTime LastNotificationWithPopup_Timestamp_True
        {
            get { return lastNotificationWithPopup_Timestamp_True; }
            set { lastNotificationWithPopup_Timestamp_True = value; }
        }
        public DateTime LastNotificationWithPush_Timestamp_True
        {
            get { return lastNotificationWithPush_Timestamp_True; }
            set { lastNotificationWithPush_Timestamp_True = value; }
        }
        public DateTime LastNotificationWithPush_Timestamp_False
        {
            get { return lastNotificationWithPush_Timestamp_False; }
            set { lastNotificationWithPush_Timestamp_False = value; }
        }
        public DateTime LastNotificationWithBalloon_Timestamp_True
        {
            get { return lastNotificationWithBalloon_Timestamp_True; }
            set { lastNotificationWithBalloon_Timestamp_True = value; }
        }
        public DateTime LastNotificationWithPageJump_Timestamp_True
        {
            get { return lastNotificationWithPageJump_Timestamp_True; }
            set { lastNotificationWithPageJump_Timestamp_True = value; }
        }
        public DateTime LastNotificationWithAudio_Timestamp_True
        {
            get { return lastNotificationWithAudio_Timestamp_True; }
            set { lastNotificationWithAudio_Timestamp_True = value; }
        }
        public DateTime LastNotificationWithSMS_Timestamp_True
        {
            get { return lastNotificationWithSMS_Timestamp_True; }
            set { lastNotificationWithSMS_Timestamp_True = value; }
        }
        public DateTime LastNotificationWithTelegram_Timestamp_True
        {
            get { return lastNotificationWithTelegram_Timestamp_True; }
            set { lastNotificationWithTelegram_Timestamp_True = value; }
        }
        public DateTime LastNotificationWithSIP_Timestamp_True
        {
            get { return lastNotificationWithSIP_Timestamp_True; }
            set { lastNotificationWithSIP_Timestamp_True = value; }
        }
        public DateTime LastNotificationWithReport_Timestamp_True
        {
            get { return lastNotificationWithReport_Timestamp_True; }
            set { lastNotificationWithReport_Timestamp_True = value; }
        }
        public DateTime LastNotificationWithMail_Timestamp_False
        {
            get { return lastNotificationWithMail_Timestamp_False; }
            set { lastNotificationWithMail_Timestamp_False = value; }
        }
        public DateTime LastNotificationWithPopup_Timestamp_False
        {
            get { return lastNotificationWithPopup_Timestamp_False; }
            set { lastNotificationWithPopup_Timestamp_False = value; }
        }
        public DateTime LastNotificationWithBalloon_Timestamp_False
        {
            get { return lastNotificationWithBalloon_Timestamp_False; }
            set { lastNotificationWithBalloon_Timestamp_False = value; }
        }
        public DateTime LastNotificationWithPageJump_Timestamp_False
        {
            get { return lastNotificationWithPageJump_Timestamp_False; }
            set { lastNotificationWithPageJump_Timestamp_False = value; }
        }
        public DateTime LastNotificationWithAudio_Timestamp_False
        {
            get { return lastNotificationWithAudio_Timestamp_False; }
            set { lastNotificationWithAudio_Timestamp_False = value; }
        }
        public DateTime LastNotificationWithSMS_Timestamp_False
        {
            get { return lastNotificationWithSMS_Timestamp_False; }
            set { lastNotificationWithSMS_Timestamp_False = value; }
        }
        public DateTime LastNotificationWithTelegram_Timestamp_False
        {
            get { return lastNotificationWithTelegram_Timestamp_False; }
            set { lastNotificationWithTelegram_Timestamp_False = value; }
        }
        public DateTime LastNotificationWithSIP_Timestamp_False
        {
            get { return lastNotificationWithSIP_Timestamp_False; }
            set { lastNotificationWithSIP_Timestamp_False = value; }
        }
        public DateTime LastNotificationWithReport_Timestamp_False
        {
            get { return lastNotificationWithReport_Timestamp_False; }
            set { lastNotificationWithReport_Timestamp_False = value; }
        }
        #endregion Public properties...

        #region Public methods...
        /// <summary>
        /// Standard dispose pattern: the private Dispose(true) releases the timer and lists, and
        /// the finalizer call is suppressed because nothing is left for it.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only forwarded by reference to the evaluator; this class keeps no copy of its own.
        /// </summary>
        public void UpdateListBIGCalendars(ref List<BIGCalendarDB> BIGCalendars)
        {
            rpnEvaluate.UpdateListBIGCalendars(ref BIGCalendars);
        }

        /// <summary>
        /// Enabling starts a countdown with whatever Interval was set last; when it elapses,
        /// OnTimerLogicElapsed resumes evaluation with continueEvaluate set.
        /// </summary>
        public void SetTimerEnable(bool Value)
        {
            _internalTimer.Enabled = Value;
        }

        /// <summary>
        /// Addresses collected here are read from the device when a cycle ends in TYPE_MISMATCH;
        /// Evaluate makes a new list at the start of each fresh cycle, so additions last for one
        /// cycle only.
        /// </summary>
        public void AddDeviceToRead(Address AddressToRead)
        {
            if (!_arrayDeviceToRead.Contains(AddressToRead))
                _arrayDeviceToRead.Add(AddressToRead);
        }

        /// <summary>
        /// Reloads the scenario ID lists that ExecuteTrueScenario and ExecuteFalseScenario walk; it
        /// has to run again after the logic's scenario links change.
        /// </summary>
        public void PopulateIDScenarios()
        {
            try
            {
                _arrayIDScenarioTrue?.Clear();
                _arrayIDScenarioFalse?.Clear();

                // The boolean picks the list: true for scenarios run on a true result, false for
                // those run on a false result; each out call replaces the list reference.
                _bigQuery.GetLogicScenariosIDsListByLogic(ID, true, out _arrayIDScenarioTrue);
                _bigQuery.GetLogicScenariosIDsListByLogic(ID, false, out _arrayIDScenarioFalse);
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }
        }

        /// <summary>
        /// Entry point for every evaluation. OnlyEvaluate stores and publishes the result but skips
        /// LogicEvaluationValueChange, so no commands, scenarios or notifications run.
        /// </summary>
        public void Evaluate(bool OnlyEvaluate = false)
        {
            try
            {
                // A rule marked broken is never evaluated again until LogicFunctionToEvaluate is
                // reassigned; every call until then only logs.
                if (correctSyntax)
                {
                    // Resetto flag nel caso di TIMER
                    if (waitingForTimer && (timerKind == 0))
                        currentEvaluating = false;

                    // currentEvaluating guards against re-entry: a call that arrives while a cycle
                    // runs, for example from a device update during a command, is logged and
                    // dropped rather than queued.
                    if (!currentEvaluating)
                    {
                        currentEvaluating = true;

                        // Rientro nel ciclo
                        if (!continueEvaluate)
                        {
                            // A fresh cycle stops any pending timer, so a new trigger during a
                            // plain TIMER pause throws away the paused cycle and starts again from
                            // the first token; a resumed cycle skips this block and keeps its
                            // stack and position.
                            _internalTimer.Enabled = false;

                            // On the first evaluation the old value is emptied so any result
                            // differs from it; the end-of-cycle code handles that case separately
                            // through FirstEvaluation.
                            if (firstEvaluation)
                                evaluationValueOld = "";
                            else
                                evaluationValueOld = evaluationValue;
                            // Emptied before the cycle, so a cycle that pauses, fails or hits
                            // BREAK without a value leaves it empty and the result is recorded as
                            // Unknown.
                            evaluationValue = "";
                            // ExecuteEvaluation compares the minute of this timestamp with the
                            // clock to run date rules at most once a minute.
                            lastEvaluationLogicDate = DateTime.Now;
                            rpnEvaluate.ClearStack();
                            arrayRPNFieldsPosition = 0;

                            // A new list per fresh cycle, so the device reads triggered by
                            // TYPE_MISMATCH cover only the addresses added during this cycle.
                            _arrayDeviceToRead?.Clear();
                            _arrayDeviceToRead = null;
                            _arrayDeviceToRead = new List<Address>();
                        }
                        else
                            continueEvaluate = false;

                        // When the cycle pauses on a timer, evaluationValue stays empty, so the
                        // branch below records the logic as Unknown until the timer resumes it.
                        LogicEvaluateCycle();
                        // Copied before the guard is released, so the end-of-cycle logic works on
                        // this cycle's result even if evaluationValue changes later.
                        string CurrentEvaluationValue = evaluationValue;
                        currentEvaluating = false;

                        // correctSyntax is checked again because the cycle itself may have marked
                        // the rule broken.
                        if (correctSyntax && (CurrentEvaluationValue != ""))
                        {
                            // Chiamata a fine ciclo di valutazione logica
                            LogicEvaluateCycleEnd(CurrentEvaluationValue, OnlyEvaluate);
                        }
                        else
                        {
                            // An empty result with correct syntax is stored as Unknown; a broken
                            // rule is stored as SyntaxError.
                            LogicEvaluationResul result = !correctSyntax ? LogicEvaluationResul.SyntaxError : LogicEvaluationResul.Unknown;

                            // Stores the numeric result code for the logic row;
                            // LogicEvaluateCycleEnd writes a bit instead when there is a real
                            // result.
                            _bigQuery.ExecuteNonQueryRequest($@"
                                UPDATE [BIGLOGICS] 
                                SET 
                                    [LAST_EVALUATION] = {(int)result}, 
                                    [LAST_EVALUATION_DATETIME] = GETDATE()
                                WHERE [ID] = {ID}");

                            // Same low-priority refresh as at the end of LogicEvaluateCycleEnd, so
                            // a failed or pending evaluation is published as well.
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_LOGIC_EVALUATED", ID, 0, "STRING", out _, BIGServer3.Priority.prLow);
                        }

                        // Only schedulations that evaluated true get a last-execution timestamp
                        // written, as text in the current culture.
                        if ((Kind == BIGLogicKind.Schedulation) && ((CurrentEvaluationValue == "1") || (CurrentEvaluationValue.ToUpper() == "TRUE")))
                            bigSrv3.Write("22222222-2222-2222-2222-222222222222", $@"{"Schedulation"}/{ID}/{"LastExecution"}", DateTime.Now.ToString(), 0, out _, "", "", "");
                    }
                    else
                        bigLogger?.LogAlways($"BIGLOGIC - Evaluate logic {ID} ({Description}) - Evaluating in progress! Lock timeout. Ignore current.");
                }
                else
                    bigLogger?.LogAlways($"BIGLOGIC - Evaluate logic {ID} ({Description}) - Unable to proceed with logic evaluation! Check logic function syntax!");
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }
        }

        /// <summary>
        /// Runs the consequences of a new logic value: commands and scenarios, preconditioning
        /// state, alarm logging and listener notifications. The reservation and environment IDs,
        /// when greater than zero, override the ones looked up from this logic.
        /// </summary>
        public void LogicEvaluationValueChange(int IDReservation = 0, int IDEnvironment = 0)
        {
            // Collects the largest command or scenario delay of this call; the preconditioning
            // path passes it down into PreConditioningEndOperations.
            int MaxTimeDelay = 0;

            try
            {
                // Valore risultante logica
                if (currentValue)
                {
                    // Both stay null for kinds other than preconditioning, so
                    // ExecuteCommandsAndScenarios then skips the environment flag update.
                    SelraLio Reservation = null;
                    BIGEnvironmentDB Environment = null;

                    // Recupero record reservation
                    if (Kind == BIGLogicKind.PreConditioningStart)
                    {
                        // An explicit reservation ID wins; otherwise the reservation that points
                        // to this logic as its preconditioning logic is looked up.
                        if (IDReservation > 0)
                            _bigQuery.GetReservationByID(IDReservation, out Reservation);
                        else
                            _bigQuery.GetReservationByPreconditioningID(ID, out Reservation);

                        // An explicit environment ID wins; otherwise the reservation's environment
                        // is used, and with neither the environment stays null and the start check
                        // refuses to run.
                        if (IDEnvironment > 0)
                            _bigQuery.GetEnvironmentByID(IDEnvironment, out Environment);
                        else
                        if (Reservation != null)
                            _bigQuery.GetEnvironmentByID(Reservation.IDEnvironment, out Environment);
                    }
                    else
                    if (Kind == BIGLogicKind.PreConditioningEnd)
                    {
                        // Preconditioning end has no lookup by logic, so without an explicit
                        // reservation ID the reservation stays null and the end check uses its
                        // no-reservation query.
                        if (IDReservation > 0)
                            _bigQuery.GetReservationByID(IDReservation, out Reservation);
                        if (IDEnvironment > 0)
                            _bigQuery.GetEnvironmentByID(IDEnvironment, out Environment);
                        else
                        if (Reservation != null)
                            _bigQuery.GetEnvironmentByID(Reservation.IDEnvironment, out Environment);
                    }

                    // Alarms never run their true commands here; every other kind does, unless a
                    // preconditioning check below vetoes it.
                    bool ExecuteCommand = (Kind != BIGLogicKind.Alarm);

                    // The preconditioning checks replace the default completely, so their result
                    // alone decides whether true commands run for those kinds.
                    if (Kind == BIGLogicKind.PreConditioningStart)
                        ExecuteCommand = CheckExecutionCommandOnPreconditioningStart(Reservation, Environment);
                    else
                    if (Kind == BIGLogicKind.PreConditioningEnd)
                        ExecuteCommand = CheckExecutionCommandOnPreconditioningEnd(Reservation, Environment);

                    // Disattivo la logica se PRE_CONDITIONING_START o PRE_CONDITIONING_END
                    if ((Kind == BIGLogicKind.PreConditioningStart) || (Kind == BIGLogicKind.PreConditioningEnd))
                    {
                        // Preconditioning logics fire once: they are deactivated and saved after
                        // any true result, even when the check refused to run the commands.
                        Active = false;
                        Updated = true;
                        SaveChanges("WCSLogicManager");
                    }

                    // Esecuzione comandi e scenari su TRUE
                    if (ExecuteCommand)
                        MaxTimeDelay = ExecuteCommandsAndScenarios(Reservation, Environment, ref MaxTimeDelay, 0, 1);
                }
                else
                {
                    // Esecuzione comandi e Scenari su FALSE (a parte per Kind == Alarm)
                    if (Kind != BIGLogicKind.Alarm)
                    {
                        // The masking time suppresses false commands if any scenario ran within
                        // EvaluationMaskingTime seconds; a value change resets the timestamp to
                        // MinValue so a real change always passes.
                        if ((lastScenarioExecutionTimeStamp.AddSeconds(EvaluationMaskingTime)).CompareTo(DateTime.Now) <= 0)
                        {
                            // Stamped before running, so a second false result within
                            // EvaluationMaskingTime seconds is skipped unless a value change has
                            // cleared the stamp.
                            lastScenarioExecutionTimeStamp = DateTime.Now;
                            MaxTimeDelay = 0;

                            // False commands are sent first, then the false scenarios; both add to
                            // the same MaxTimeDelay and neither has a start offset.
                            ExecCommands(FalseCommands, ref MaxTimeDelay);
                            ExecuteFalseScenario(ref MaxTimeDelay);
                        }
                    }

                    // A false preconditioning logic whose scheduled time has already passed is
                    // deactivated so it cannot fire late.
                    CheckActivationForPreconditioning();
                }

                // Tratto l'allarme RESET_ADDRESS (prima del controllo sulla _onNotificationRequest per lanciare sempre il reset) 23/11/2015
                string SolutionNotes = "";

                // A true Alarm-kind logic acts as the reset of the logic in resetOfLogicID: it
                // closes that logic's open log rows and notifies only if that logic had an
                // unresolved entry.
                if ((Kind == BIGLogicKind.Alarm) && currentValue)
                {
                    // Clears the True-side notification timestamps of this logic before the reset
                    // is processed.
                    ResetLastNotificationTimestamp();
                    SolutionNotes = "Alarm solved (reset address).";
                    // The count is nonzero only when the target logic has at least one open row
                    // below ALARM_FROM_OMNIA, because the subquery picks the earliest such row's
                    // timestamp.
                    string whereClause = $@"
                        SELECT COUNT(BIGLOGICS_LOG.[ID])
                        FROM [BIGLOGICS_LOG]
                        WHERE 
                            [ID_BIGLogic] = {resetOfLogicID} AND 
                            [STATE] < {(int)BIGLogicLogState.ALARM_FROM_OMNIA} AND 
                            [BIGLOGICS_LOG].[TIMESTAMP] = (
                                SELECT MIN([TIMESTAMP]) 
                                FROM [BIGLOGICS_LOG] log2 
                                WHERE 
                                    [BIGLOGICS_LOG].[ID_BIGLogic] = log2.[ID_BIGLogic] AND 
                                    log2.[STATE] < {(int)BIGLogicLogState.ALARM_FROM_OMNIA})";

                    // The count must be read before LogLogic closes the open rows, or it would
                    // always be zero and the solved notification would never be sent.
                    int currentLogicNotSolved = Convert.ToInt32(_bigQuery.GetScalarRequestValue(whereClause));
                    // LogLogic closes the target logic's open rows and replaces SolutionNotes with
                    // the notes handed back, which may come from an earlier closed row.
                    LogLogic(resetOfLogicID, SolutionNotes, DateTime.Now, out SolutionNotes);

                    // The refresh carries the reset logic's ID, not this logic's, so listeners
                    // update the alarm that was solved.
                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM_TRIP", resetOfLogicID, 0, "STRING", out _, BIGServer3.Priority.prLow);

                    // Segnalazione solo se allarme diverso e non secondaria
                    if (currentLogicNotSolved > 0)
                        OnNotificationRequest?.Invoke(resetOfLogicID, IDTypeAlarm, Kind, Description, SolutionNotes, DateTime.Now, currentValue);
                }
                else
                if (Kind == BIGLogicKind.SecondaryAlarm)
                {
                    // A true secondary alarm first writes a new log row, which LogLogic may
                    // already park in ALARM_LATER.
                    if (currentValue)
                    {
                        // An empty note is passed because this call creates a row instead of
                        // closing one.
                        LogLogic(ID, "", DateTime.Now, out SolutionNotes);

                        // Low-priority refresh so listeners see the new alarm row.
                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM", ID, 0, "STRING", out _, BIGServer3.Priority.prLow);

                        // Scrittura su miniallarmi su Omnia LAN solo se non ci sono allarmi aperti non secondari
                        string whereClause = $@"
                            SELECT COUNT([BIGLOGICS_LOG].[ID])
                            FROM [BIGLOGICS_LOG]
                            WHERE 
                                [ID_BIGLogic] = {ID} AND 
                                [STATE] = {(int)BIGLogicLogState.ALARM_LATER} AND 
                                [BIGLOGICS_LOG].[TIMESTAMP] = (
                                    SELECT MIN([TIMESTAMP]) 
                                    FROM [BIGLOGICS_LOG] log2 
                                    WHERE 
                                        [BIGLOGICS_LOG].[ID_BIGLogic] = log2.[ID_BIGLogic] AND 
                                        log2.[STATE] = {(int)BIGLogicLogState.ALARM_LATER}
                                )";

                        // A secondary alarm is announced only when no instance of it is already
                        // parked in ALARM_LATER state.
                        if (Convert.ToInt32(_bigQuery.GetScalarRequestValue(whereClause)) == 0)
                            OnNotificationRequest?.Invoke(ID, IDTypeAlarm, Kind, Description, SolutionNotes, DateTime.Now, currentValue);
                    }
                    else
                    {
                        // Se il resetInstanceGUID il resetAddress e il resetValue sono valorizzati oppure se havingResetLogic = true,
                        // non chiamo l'evento perchè di resetto se ne occupa l'allarme di riferimento
                        // (verifico se era vero il reset prima che aspettassi 30 secondi prima di fare il false, perchè
                        // il reset è uno stato istantaneo a valore)
                        if ((ResetInstanceGuid.Length == 0) || (ResetAddress.Length == 0) || (ResetValue.Length == 0) || (!haveResetLogic))
                        {
                            // Reached when any reset field is empty or no reset logic exists, so
                            // the secondary alarm must close its own open rows.
                            ResetLastNotificationTimestamp();

                            string whereClause =
                                $@"
                                SELECT COUNT(BIGLOGICS_LOG.[ID])
                                FROM [BIGLOGICS_LOG]
                                WHERE 
                                    [ID_BIGLogic] = {ID} AND 
                                    [STATE] < {(int)BIGLogicLogState.ALARM_FROM_OMNIA} AND 
                                    [BIGLOGICS_LOG].[TIMESTAMP] = (
                                        SELECT MIN([TIMESTAMP]) 
                                        FROM [BIGLOGICS_LOG] log2 
                                        WHERE [BIGLOGICS_LOG].[ID_BIGLogic] = log2.ID_BIGLogic AND 
                                        log2.[STATE] < {(int)BIGLogicLogState.ALARM_FROM_OMNIA}
                                    )";

                            // This note is written into the closed rows and, through LogLogic's
                            // out value, into the notification.
                            SolutionNotes = "Alarm solved.";

                            // Segnalazione solo se allarme diverso
                            // The count must be read before LogLogic closes the open rows, or it
                            // would always be zero and the solved notification never sent.
                            int currentLogicNotSolved = Convert.ToInt32(_bigQuery.GetScalarRequestValue(whereClause));
                            // Closes this logic's own open rows, stamping them with the current
                            // time.
                            LogLogic(ID, SolutionNotes, DateTime.Now, out SolutionNotes);

                            // Same refresh as for a reset: listeners learn that this alarm's rows
                            // changed state.
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM_TRIP", ID, 0, "STRING", out _, BIGServer3.Priority.prLow);

                            // Notifies only if a row was actually open, so a repeated false result
                            // does not send a second solved notification.
                            if (currentLogicNotSolved > 0)
                                OnNotificationRequest?.Invoke(ID, IDTypeAlarm, Kind, Description, SolutionNotes, DateTime.Now, currentValue);
                        }
                    }
                }
                else
                {
                    // Every other case, including a false Alarm-kind logic, notifies on each call
                    // with no duplicate check; any filtering is left to the listener.
                    OnNotificationRequest?.Invoke(ID, IDTypeAlarm, Kind, Description, SolutionNotes, DateTime.Now, currentValue);

                    // With Log set, a new ALARM_TRIE row is written for this value, because none
                    // of these cases meets LogLogic's closing condition.
                    if (Log)
                        LogLogic(ID, "", DateTime.Now, out SolutionNotes);
                }
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }
        }
        #endregion Public methods...

        #region Private methods...
        /// <summary>
        /// Only the True-side timestamps are cleared; the False-side ones keep their values.
        /// </summary>
        private void ResetLastNotificationTimestamp()
        {
            lastNotificationWithAudio_Timestamp_True = DateTime.MinValue;
            lastNotificationWithBalloon_Timestamp_True = DateTime.MinValue;
            lastNotificationWithMail_Timestamp_True = DateTime.MinValue;
            lastNotificationWithPageJump_Timestamp_True = DateTime.MinValue;
            lastNotificationWithPopup_Timestamp_True = DateTime.MinValue;
            lastNotificationWithReport_Timestamp_True = DateTime.MinValue;
            lastNotificationWithSMS_Timestamp_True = DateTime.MinValue;
            lastNotificationWithSIP_Timestamp_True = DateTime.MinValue;
            lastNotificationWithPush_Timestamp_True = DateTime.MinValue;
        }

        /// <summary>
        /// Returns how many commands were queued. Commands and scenarios run only outside the
        /// masking window, and the environment's preconditioning flag is saved before the commands.
        /// </summary>
        private int ExecuteCommandsAndScenarios(SelraLio Reservation, BIGEnvironmentDB Environment, ref int MaxTimeDelay, int StartDelay = 0, int CommandsInterval = 1)
        {
            // Stays zero when the masking window blocks the call or an exception stops it early.
            int AddedCommands = 0;

            try
            {
                // With EvaluationMaskingTime 30 and a last run at 10:00:00, a call at 10:00:20
                // does nothing and returns 0 while one at 10:00:30 runs; a value change sets the
                // stamp to MinValue, so the check passes at once.
                if ((lastScenarioExecutionTimeStamp.AddSeconds(EvaluationMaskingTime)).CompareTo(DateTime.Now) <= 0)
                {
                    lastScenarioExecutionTimeStamp = DateTime.Now;
                    // Without an environment the preconditioning flag is left alone, but commands
                    // still run below.
                    if (Environment != null)
                    {
                        // Imposto stato ambiente in fase di condizionamento
                        if ((Kind == BIGLogicKind.PreConditioningStart) || (Kind == BIGLogicKind.PreConditioningEnd))
                        {
                            if (Kind == BIGLogicKind.PreConditioningStart)
                                Environment.PreConditioningInProgress = true;
                            else
                            if (Kind == BIGLogicKind.PreConditioningEnd)
                                Environment.PreConditioningInProgress = false;

                            // 19/03/2018
                            Environment.SaveChanges(usernameEdit);
                        }
                    }
                    // Preconditioning end runs its own sequence, including checkout steps; every
                    // other kind runs true commands and then true scenarios with the same start
                    // delay.
                    if (Kind == BIGLogicKind.PreConditioningEnd)
                        AddedCommands += PreConditioningEndOperations(Reservation, Environment, ref MaxTimeDelay, StartDelay, CommandsInterval);
                    else
                    {
                        AddedCommands += ExecuteTrueCommands(ref MaxTimeDelay, StartDelay);
                        AddedCommands += ExecuteTrueScenario(ref MaxTimeDelay, StartDelay);
                    }
                }
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }

            return AddedCommands;
        }

        /// <summary>
        /// An empty TrueCommands string sends nothing and returns 0; ExecCommands would also return
        /// 0 for a string of blanks.
        /// </summary>
        private int ExecuteTrueCommands(ref int MaxTimeDelay, int StartDelay = 0)
        {
            int AddedCommands = 0;

            try
            {
                if (TrueCommands.Length > 0)
                    AddedCommands = ExecCommands(TrueCommands, ref MaxTimeDelay, StartDelay);
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }

            return AddedCommands;
        }

        /// <summary>
        /// Walks the list loaded by PopulateIDScenarios; each scenario starts through
        /// ExecuteScenario and may raise MaxTimeDelay.
        /// </summary>
        private int ExecuteTrueScenario(ref int MaxTimeDelay, int StartDelay = 0)
        {
            int AddedCommands = 0;

            try
            {
                // Each scenario overwrites the count, so the result is only the last scenario's
                // command count, not a sum.
                foreach (int IDScenario in _arrayIDScenarioTrue)
                    AddedCommands = ExecuteScenario(IDScenario, ref MaxTimeDelay);
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }

            return AddedCommands;
        }

        /// <summary>
        /// Mirror of ExecuteTrueScenario for the false list; called only from the false path of
        /// LogicEvaluationValueChange.
        /// </summary>
        private int ExecuteFalseScenario(ref int MaxTimeDelay, int StartDelay = 0)
        {
            int AddedCommands = 0;

            try
            {
                foreach (int IDScenario in _arrayIDScenarioFalse)
                    AddedCommands = ExecuteScenario(IDScenario, ref MaxTimeDelay);
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }

            return AddedCommands;
        }

        /// <summary>
        /// Starts the scenario without awaiting it, then loads the scenario again only to count its
        /// commands and extend MaxTimeDelay. Scenario Duration is divided by 10, so a Duration of
        /// 300 plus a StartDelay of 5 gives 35.
        /// </summary>
        private int ExecuteScenario(int IDScenario, ref int MaxTimeDelay, int StartDelay = 0)
        {
            // Stays zero if the scenario is not found or loading it throws.
            int CommandsCount = 0;

            try
            {
                // Eseguo ritardato...
                DelayedExecuteScenario(IDScenario, StartDelay);

                // A second, separate load of the scenario; only its command count and duration are
                // used here, while the copy that runs is loaded in DelayedExecuteScenario.
                Scenario scenario = bigSrv3.GetScenarioByDBID(IDScenario, true);

                if (scenario != null)
                {
                    scenario.LoadCommands();
                    CommandsCount = scenario.CommandsCount;

                    // Correggero il tempo di maschera sul pre condizionamento di MaxTimeDelay (in secondi) su mascheramento
                    int DurationAndDelayForEnvEvaluation = scenario.Duration / 10 + StartDelay;

                    // MaxTimeDelay only grows: with MaxTimeDelay 40 and a value of 35 it stays 40.
                    if (DurationAndDelayForEnvEvaluation > MaxTimeDelay) 
                        MaxTimeDelay = DurationAndDelayForEnvEvaluation;
                }
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }

            return CommandsCount;
        }

        /// <summary>
        /// With StartDelay 0, Task.Delay(0) returns an already completed task, so the scenario
        /// loads and runs on the caller's thread before the call returns; a positive delay moves
        /// the rest onto a later continuation.
        /// </summary>
        private async Task DelayedExecuteScenario(int IDScenario, int StartDelay)
        {
            try
            {
                // StartDelay is in seconds here; 3 waits 3000 ms before the scenario runs.
                await Task.Delay(StartDelay * 1000);

                Scenario scenario = bigSrv3.GetScenarioByDBID(IDScenario, true);

                if (scenario != null)
                {
                    scenario.LoadCommands();
                    // Runs the freshly loaded copy, so each execution uses the scenario's commands
                    // as they are stored at that moment.
                    scenario.Execute(bigSrv3.GUID());
                }
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }
        }

        /// <summary>
        /// Runs ResetCommands with no start offset; the largest delay collected is thrown away.
        /// </summary>
        public void ExecBIGLogicResetCommands()
        {
            int maxTimeDelay = 0;
            ExecCommands(ResetCommands, ref maxTimeDelay);
        }

        /// <summary>
        /// Runs ViewCommands the same way as the reset commands: no start offset, and the largest
        /// delay is discarded.
        /// </summary>
        public void ExecBIGLogicViewCommands()
        {
            int maxTimeDelay = 0;
            ExecCommands(ViewCommands, ref maxTimeDelay);
        }

        /// <summary>
        /// ListCommands is pipe-separated; each entry is "address value... delay", so the first
        /// token is the address, the last the delay, and everything in between forms the value. An
        /// entry with fewer than two tokens throws and aborts the remaining entries.
        /// </summary>
        private int ExecCommands(string ListCommands, ref int MaxTimeDelay, int StartDelay = 0)
        {
            // The incoming delay is multiplied by ten to match the server's delay unit, so 3
            // becomes 30; the per-command delay from the list is passed through unscaled.
            StartDelay = StartDelay * 10; // Intervallo operazioni su db a 100 ms (evito eccessivi deadlock)

            // Counts only commands the server accepted; an entry that fails to read or write is
            // logged and does not stop the loop.
            int OKCommands = 0;

            try
            {
                // A list of only blanks sends nothing and returns 0.
                if (ListCommands.Trim().Length > 0)
                {
                    string[] ArrayDBCommands = ListCommands.Split('|');
                    string[] arrayCMND;


                    // With entry "ADDR ON 20", the address part is ADDR, the value is ON and the
                    // delay 20; with "ADDR 21.5 C 0" the value becomes "21.5 C" and the delay 0.
                    for (int j = 0; j <= ArrayDBCommands.GetUpperBound(0); j++)
                    {
                        arrayCMND = ArrayDBCommands[j].Split(' ');

                        // AddressSplit separates the first token into the instance and the address
                        // passed to the server.
                        AddressSplit(arrayCMND[0], out string Instance, out string Address);

                        // A last token that is not an integer throws here; commands already sent
                        // stay sent and the remaining entries are skipped.
                        int CommandDelay = Convert.ToInt32(arrayCMND[arrayCMND.GetUpperBound(0)]);
                        // MaxTimeDelay follows the raw delay from the list, without the scaled
                        // StartDelay added below.
                        if (CommandDelay > MaxTimeDelay)
                            MaxTimeDelay = CommandDelay;

                        string CommandValue = arrayCMND[1];
                        // The loop stops before the last index, so for tokens [ADDR, A, B, 10] the
                        // value is "A B" and 10 stays the delay.
                        for (int k = 2; k < arrayCMND.GetUpperBound(0); k++)
                            CommandValue = CommandValue + " " + arrayCMND[k];

                        // The pseudo-value #READ asks the device for a fresh read instead of
                        // writing.
                        if (CommandValue.Trim().ToUpper() == "#READ")
                        {
                            // The read delay is the list delay plus the scaled StartDelay, e.g. 20
                            // + 3 × 10 = 50.
                            if (!bigSrv3.Read(Address, Instance, CommandDelay + StartDelay, BIGServer3.ReadFrom.rfDevice, out long _, BIGServer3.Priority.prLow))
                                bigLogger?.LogAlways("BIGLogic - Error reading " + Address + "_" + Instance + "!");
                            else
                                OKCommands++;
                        }
                        else
                        if (!bigSrv3.Write(Address, Instance, CommandValue, CommandDelay + StartDelay, out long _, "", "", ""))
                            bigLogger?.LogAlways("BIGLogic - Error writing " + arrayCMND[1] + " on " + Address + "_" + Instance + "!");
                        else
                            OKCommands++;
                    }
                }
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }

            // The number of accepted commands is what ExecuteCommandsAndScenarios and
            // PreConditioningEndOperations add up to space out later steps.
            return OKCommands;
        }

        /// <summary>
        /// Called for each device update; it evaluates only when the changed address appears as an
        /// exact token in this rule.
        /// </summary>
        public void OnEventDeviceUpdated(string InstanceGUID, string Address, string Value)
        {
            try
            {
                // Inactive logics, or logics whose related logic is inactive, ignore updates
                // completely.
                if (CanEvaluate())
                {
                    if (containAddresses)
                    {
                        // The joined address is upper-cased to match the upper-cased rule tokens.
                        Address = AddressJoin(Address, InstanceGUID).ToUpper();

                        // Controllo se l'indirizzo è nella logica da valutare
                        if (Array.IndexOf(arrayRPNFields, Address) >= 0)
                        {
                            // Changes to an address the rule itself writes with SET never trigger
                            // it, which prevents self-triggered loops.
                            if ((addressesSet == null) || (!addressesSet.Contains(Address)))
                            {
                                // A plain TIMER pause (kind 0) can be cut short: Evaluate restarts
                                // the rule from the first token. A WAITTIMER pause (kind 1)
                                // ignores updates until the timer elapses.
                                if (!waitingForTimer || (timerKind == 0))
                                {
                                    // Forces a fresh cycle even if a paused cycle was waiting to
                                    // resume.
                                    continueEvaluate = false;
                                    Evaluate();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }
        }

        /// <summary>
        /// Polling entry for time-based rules; rules that only read device addresses rely on
        /// OnEventDeviceUpdated instead.
        /// </summary>
        public void ExecuteEvaluation()
        {
            try
            {
                // Rules with no date keyword are never evaluated from here, whatever their
                // addresses.
                if (CanEvaluate() && containDate)
                {
                    // Date-based rules are re-evaluated at most once per minute; comparing only
                    // the Minute field also skips a run exactly one hour later at the same minute.
                    if (!waitingForTimer)
                        if (lastEvaluationLogicDate.Minute != DateTime.Now.Minute)
                            Evaluate();
                }
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }
        }
        
        /// <summary>
        /// The timer is one-shot: it is stopped, then evaluation resumes from the saved token
        /// position rather than starting over.
        /// </summary>
        private void OnTimerLogicElapsed(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped before anything else, so it cannot fire again while the
                // resumed evaluation runs.
                _internalTimer.Stop();

                // Reset timer
                timerKind = 0;
                // The pause flags are cleared before Evaluate runs, so a new TIMER token inside
                // the resumed cycle can set them again.
                waitingForTimer = false;
                // Tells Evaluate to skip its reset and continue from the saved position on the
                // same stack.
                continueEvaluate = true;
                if (Active)
                    Evaluate();
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }
        }

        /// <summary>
        /// Both flags must be true; the same gate applies to device-triggered and periodic
        /// evaluation.
        /// </summary>
        private bool CanEvaluate()
        {
            return Active && activeRelatedLogic;
        }

        /// <summary>
        /// Called on false results so an expired preconditioning logic is switched off instead of
        /// waiting for a result that can no longer come.
        /// </summary>
        private void CheckActivationForPreconditioning()
        {
            try
            {
                // Preconditioning rules are expected to carry a date at token 1 as day-month-year
                // and a time at token 4 as h:m:s; other layouts throw and are only logged.
                if ((Kind == BIGLogicKind.PreConditioningStart) || (Kind == BIGLogicKind.PreConditioningEnd))
                {
                    string[] DayMonthYear = arrayRPNFields[1].Split('-');
                    string[] HoursMinuteSeconds = arrayRPNFields[4].Split(':');

                    // Non-numeric parts, or fewer than three parts on either side, throw here; the
                    // error is logged and the logic stays active.
                    int day = Convert.ToInt32(DayMonthYear[0]);
                    int month = Convert.ToInt32(DayMonthYear[1]);
                    int year = Convert.ToInt32(DayMonthYear[2]);
                    int hours = Convert.ToInt32(HoursMinuteSeconds[0]);
                    int minute = Convert.ToInt32(HoursMinuteSeconds[1]);
                    int second = Convert.ToInt32(HoursMinuteSeconds[2]);

                    // Impossible values such as month 13 make the constructor throw and are
                    // handled the same way.
                    DateTime Timestamp = new DateTime(year, month, day, hours, minute, second);

                    // Strictly later: at exactly the stored second the logic stays active.
                    if (DateTime.Compare(DateTime.Now, Timestamp) > 0)
                    {
                        // Saved under the same user name as the deactivation in
                        // LogicEvaluationValueChange.
                        Active = false;
                        SaveChanges("WCSLogicManager");
                    }
                }
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }
        }

        /// <summary>
        /// Maps the raw result to currentValue, stores it, decides whether this counts as an event,
        /// and runs the actions unless OnlyEvaluate is set.
        /// </summary>
        private void LogicEvaluateCycleEnd(string CurrentEvaluationValue, bool OnlyEvaluate = false)
        {
            try
            {
                // Receives the link IDs from the read and refresh calls; their values are not used
                // afterwards.
                long LinkID = 0;
                string AppendToStatusDescription = "";
                // Label for log lines; it becomes "GroupName Description" when the logic has a
                // group, e.g. group G and description D give "G D".
                string Value = Description;

                // TYPE_MISMATCH is a sentinel result from the evaluator; it leaves currentValue
                // unchanged and triggers device re-reads instead.
                if (CurrentEvaluationValue != "TYPE_MISMATCH")
                {
                    // Non-boolean results are mapped: "0"/"FALSE" to false, "1"/"TRUE" to true,
                    // other numbers parsed in the studio culture and converted, anything else
                    // false.
                    if (!bool.TryParse(CurrentEvaluationValue, out currentValue))
                    {
                        // Gestione risultato valutazione (se non boolean)
                        if (CurrentEvaluationValue == "0" || CurrentEvaluationValue.ToUpper() == "FALSE")
                            currentValue = false;
                        else
                        if (CurrentEvaluationValue == "1" || CurrentEvaluationValue.ToUpper() == "TRUE")
                            currentValue = true;
                        else
                        {
                            // For "2.5", parsing with welbeRiaCultureInfo gives a double that
                            // Conversion.GetBoolFromObjectValue turns into a boolean; text that
                            // does not parse, such as a raw token, becomes false.
                            if (double.TryParse(CurrentEvaluationValue, NumberStyles.Float, welbeRiaCultureInfo, out double canConvertToDouble))
                                currentValue = Conversion.GetBoolFromObjectValue(canConvertToDouble);
                            else
                                currentValue = false;
                        }
                    }

                    // Listeners hear the mapped boolean, not the raw text.
                    if (ID > -1)
                        OnEvaluationEnd?.Invoke(ID, currentValue);

                    // Stores the boolean as a bit, unlike the result codes written for Unknown,
                    // SyntaxError and TypeMismatch.
                    _bigQuery.ExecuteNonQueryRequest($@"
                        UPDATE BIGLOGICS 
                        SET 
                            [LAST_EVALUATION] = {Conversion.GetBitFromBoolean(currentValue)}, 
                            [LAST_EVALUATION_DATETIME] = GETDATE()
                        WHERE ID = {ID}");

                    // A char plus a string concatenates as text, so the space goes between group
                    // and description.
                    if (GroupName.Length > 0)
                        Value = GroupName + ' ' + Description;

                    if (currentValue)
                        AppendToStatusDescription = " (TRUE)";
                    else
                        AppendToStatusDescription = " (FALSE)";

                    bool LaunchEvent = false;

                    // The first evaluation only sets the baseline: with OnValueChanged it fires
                    // nothing, with OnEvery it fires only when the value is true.
                    if (FirstEvaluation)
                    {
                        // Cleared first, so only the first completed result is treated as the
                        // baseline.
                        FirstEvaluation = false;

                        // With OnValueChanged a false first result still triggers the
                        // preconditioning expiry check, even though no action fires.
                        if (NotificationKind == BIGLogicNotificationKind.OnValueChanged)
                        {
                            if (!currentValue)
                                CheckActivationForPreconditioning();
                        }
                        else
                            if (NotificationKind == BIGLogicNotificationKind.OnEvery)
                            LaunchEvent = currentValue;
                    }
                    else
                    {
                        // Notifiche solo in caso di variazione valore
                        if (CurrentEvaluationValue != evaluationValueOld)
                        {
                            // The comparison is between raw texts, so "1" followed by "TRUE"
                            // counts as a change even though both map to true.
                            bigLogger?.LogAlways(Value + " - evaluation new value: " + CurrentEvaluationValue.Trim() + AppendToStatusDescription);
                            LaunchEvent = true;

                            // Clearing the masking timestamp lets a real value change run commands
                            // at once regardless of EvaluationMaskingTime.
                            lastScenarioExecutionTimeStamp = DateTime.MinValue;
                        }
                        else
                            LaunchEvent = NotificationKind == BIGLogicNotificationKind.OnEvery;
                    }


                    // OnEvaluation-kind logics act on every evaluation, whether or not the value
                    // changed; OnlyEvaluate suppresses all actions.
                    if ((!OnlyEvaluate) && (LaunchEvent || Kind == BIGLogicKind.OnEvaluation))                    
                        LogicEvaluationValueChange();                    
                }
                else
                {
                    // Logged under the group and description label with no value mapping;
                    // currentValue keeps the previous result.
                    bigLogger?.LogAlways(Value + " - Result TYPE_MISMATCH");

                    // The row gets the TypeMismatch code, so the stored state shows the failure
                    // rather than a stale boolean.
                    _bigQuery.ExecuteNonQueryRequest($@"
                        UPDATE [BIGLOGICS] 
                        SET 
                            [LAST_EVALUATION] = {(int)LogicEvaluationResul.TypeMismatch}, 
                            [LAST_EVALUATION_DATETIME] = GETDATE()
                        WHERE [ID] = {ID}");

                    try
                    {
                        // Reads are queued only if addresses were added during this cycle through
                        // AddDeviceToRead; with three addresses the delays are 0, 1000 and 2000.
                        if ((_arrayDeviceToRead != null) && (_arrayDeviceToRead.Count > 0))
                        {
                            // Reads are spread one second apart, using the list index times 1000
                            // as the delay.
                            for (int j = 0; j < _arrayDeviceToRead.Count; j++)
                                _arrayDeviceToRead[j].Read(j * 1000, BIGServer3.ReadFrom.rfDevice, out LinkID, BIGServer3.Priority.prLow);
                            // Cleared after queuing, so the same reads are not queued again for a
                            // later mismatch in the same cycle.
                            _arrayDeviceToRead.Clear();
                        }
                    }
                    catch (Exception Error)
                    {
                        // The inner handler keeps a failed read from skipping the final refresh
                        // below.
                        bigLogger?.Log(99, GetType().Name, "BIGLogicEvaluateCycle - ArrayDeviceToRead loop - Logic ID " + ID, Error.Message);
                    }
                }

                // Notifiche...
                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_LOGIC_EVALUATED", ID, 0, "STRING", out LinkID, BIGServer3.Priority.prLow);
            }
            catch (Exception Error)
            {
                bigLogger?.Log(99, GetType().Name, "LogicEvaluateCycleEnd - Logic ID " + ID, Error.Message);
            }
        }
        
        /// <summary>
        /// Walks the tokens from arrayRPNFieldsPosition, pushes operands and applies operators on
        /// rpnEvaluate, and leaves the single result in evaluationValue; a TIMER or WAITTIMER token
        /// returns early with position and stack saved.
        /// </summary>
        private void LogicEvaluateCycle()
        {
            try
            {
                // An empty rule produces no result, so Evaluate records Unknown, and the baseline
                // flag is cleared because no first result will ever arrive.
                if (LogicFunctionToEvaluate.Trim() == "")
                    FirstEvaluation = false;
                else
                {
                    // Set by Function_Break when the rule asks to stop early.
                    bool Break = false;

                    try
                    {
                        // int.MinValue is the position set by Dispose, so a disposed logic stops
                        // evaluating even if a timer fires late.
                        while (arrayRPNFieldsPosition > int.MinValue && arrayRPNFieldsPosition <= arrayRPNFields.GetUpperBound(0) && correctSyntax)
                        {
                            #region ... CHECH...

                            // When BREAK stops the loop, the position is not advanced and the
                            // remaining tokens are skipped; the stack-count check below still
                            // decides whether there is a valid result.
                            if (arrayRPNFields[arrayRPNFieldsPosition] == "BREAK")
                            {
                                correctSyntax = rpnEvaluate.Function_Break(out Break);
                                if (Break)
                                    break;
                            }
                            else

                            if (arrayRPNFields[arrayRPNFieldsPosition] == "=")
                                correctSyntax = rpnEvaluate.Function_Equal();
                            else

                            if (arrayRPNFields[arrayRPNFieldsPosition] == "TRUE")
                                rpnEvaluate.Push("1");
                            else
                            if (arrayRPNFields[arrayRPNFieldsPosition] == "FALSE")
                                rpnEvaluate.Push("0");
                            else

                            if (arrayRPNFields[arrayRPNFieldsPosition] == "<")
                                correctSyntax = rpnEvaluate.Function_Lower();
                            else
                            if (arrayRPNFields[arrayRPNFieldsPosition] == ">")
                                correctSyntax = rpnEvaluate.Function_Greater();
                            else
                            if (arrayRPNFields[arrayRPNFieldsPosition] == "AND")
                                correctSyntax = rpnEvaluate.Function_And();
                            else
                            if (arrayRPNFields[arrayRPNFieldsPosition] == "OR")
                                correctSyntax = rpnEvaluate.Function_Or();
                            else
                            if (arrayRPNFields[arrayRPNFieldsPosition] == "NOT")
                                correctSyntax = rpnEvaluate.Function_Not();
                            else

                            if (arrayRPNFields[arrayRPNFieldsPosition] == "IF")
                                correctSyntax = rpnEvaluate.Function_If();
                            else

                            if (arrayRPNFields[arrayRPNFieldsPosition] == "SET")
                                correctSyntax = rpnEvaluate.Function_Set();
                            else

                            if (arrayRPNFields[arrayRPNFieldsPosition] == "HOLIDAY")
                                correctSyntax = rpnEvaluate.Holiday();
                            else
                            if (arrayRPNFields[arrayRPNFieldsPosition] == "CALENDAR")
                                correctSyntax = rpnEvaluate.Function_Calendar();
                            else
                            if (arrayRPNFields[arrayRPNFieldsPosition] == "WORKINGDAY")
                                correctSyntax = rpnEvaluate.WorkingDay();
                            else

                            if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE<")
                                correctSyntax = rpnEvaluate.DateLower();
                            else
                            if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE>")
                                correctSyntax = rpnEvaluate.DateGreater();
                            else
                            if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE=")
                                correctSyntax = rpnEvaluate.DateEqual();
                            else
                            {
                                #endregion ... CHECH...

                                #region ... TIMER...

                                // Keyword tests run in a fixed order before the address test, so a
                                // token equal to a keyword is never treated as an address or
                                // literal.
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "TIMER")
                                {
                                    // A zero or non-positive interval does not pause; evaluation
                                    // just moves on to the next token.
                                    if (rpnEvaluate.Function_Timer(out int TimerValue))
                                    {
                                        // Function_Timer takes the timer value off the stack; it
                                        // is used as the interval of a System.Timers.Timer, which
                                        // is in milliseconds.
                                        _internalTimer.Interval = TimerValue;

                                        if (_internalTimer.Interval > 0)
                                        {
                                            // The position is advanced before returning so the
                                            // resumed cycle starts after the timer token instead
                                            // of re-arming it.
                                            arrayRPNFieldsPosition++;

                                            waitingForTimer = true;
                                            // Kind 0 marks the pause as one that device updates
                                            // may interrupt.
                                            timerKind = 0;
                                            // Returning here leaves the stack and the advanced
                                            // position in place for OnTimerLogicElapsed to resume.
                                            _internalTimer.Enabled = true; // Riavvia ciclo

                                            return;
                                        }
                                    }
                                    else
                                        correctSyntax = false;
                                }
                                else

                                if (arrayRPNFields[arrayRPNFieldsPosition] == "WAITTIMER")
                                {
                                    // Same as TIMER except for the timer kind set below, which
                                    // makes the pause immune to device updates.
                                    if (rpnEvaluate.Function_Timer(out int TimerValue))
                                    {
                                        _internalTimer.Interval = TimerValue;

                                        if (_internalTimer.Interval > 0)
                                        {
                                            arrayRPNFieldsPosition++;

                                            waitingForTimer = true;
                                            // Kind 1 makes OnEventDeviceUpdated skip this logic
                                            // and keeps Evaluate from clearing the guard until the
                                            // timer elapses.
                                            timerKind = 1;
                                            _internalTimer.Enabled = true; // Riavvia ciclo

                                            return;
                                        }
                                    }
                                    else
                                        correctSyntax = false;
                                }
                                else

                                #endregion ... TIMER...

                                #region ... DATA...

                                if (arrayRPNFields[arrayRPNFieldsPosition] == "NOW")
                                {
                                    // NOW is the time of day truncated to minutes, in ticks, so it
                                    // compares directly with "hh:mm" literals below, which are
                                    // converted the same way.
                                    rpnEvaluate.Push(Math.Round(Convert.ToDouble(new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0).Ticks)).ToString());
                                }
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "HOUR")
                                {
                                    // HOUR pushes a plain number from 0 to 23, not ticks, so it
                                    // compares with numbers such as 8, not with "08:00" literals.
                                    rpnEvaluate.Push(DateTime.Now.Hour.ToString());
                                }
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "MINUTE")
                                {
                                    // MINUTE pushes a plain number from 0 to 59.
                                    rpnEvaluate.Push(DateTime.Now.Minute.ToString());
                                }
                                else

                                if (arrayRPNFields[arrayRPNFieldsPosition] == "BEFOREYESTERDAY")
                                    rpnEvaluate.Push(DateTime.Today.AddDays(-2).Ticks.ToString());
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "YESTERDAY")
                                    rpnEvaluate.Push(DateTime.Today.AddDays(-1).Ticks.ToString());
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "TODAY")
                                    rpnEvaluate.Push(DateTime.Today.Ticks.ToString());
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "TODAY_NOYEAR")
                                    rpnEvaluate.Push(DateTime.Today.AddYears(1 - DateTime.Today.Year).Ticks.ToString());
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "DAY")
                                {
                                    // DAY is the day of the month, from 1 to 31, as a plain
                                    // number; date keywords such as TODAY push ticks instead.
                                    rpnEvaluate.Push(DateTime.Today.Day.ToString());
                                }
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "MONTH")
                                {
                                    // MONTH pushes 1 to 12.
                                    rpnEvaluate.Push(DateTime.Today.Month.ToString());
                                }
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "YEAR")
                                {
                                    // YEAR pushes the four-digit year as a plain number.
                                    rpnEvaluate.Push(DateTime.Today.Year.ToString());
                                }
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "TOMORROW")
                                    rpnEvaluate.Push(DateTime.Today.AddDays(1).Ticks.ToString());
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "AFTERTOMORROW")
                                    rpnEvaluate.Push(DateTime.Today.AddDays(2).Ticks.ToString());
                                else

                                if (arrayRPNFields[arrayRPNFieldsPosition] == "MONDAY")
                                    rpnEvaluate.Push("1");
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "TUESDAY")
                                    rpnEvaluate.Push("2");
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "WEDNESDAY")
                                    rpnEvaluate.Push("3");
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "THURSDAY")
                                    rpnEvaluate.Push("4");
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "FRIDAY")
                                    rpnEvaluate.Push("5");
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "SATURDAY")
                                    rpnEvaluate.Push("6");
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "SUNDAY")
                                    rpnEvaluate.Push("7");
                                else

                                if (arrayRPNFields[arrayRPNFieldsPosition] == "EVERYMINUTE")
                                    correctSyntax = rpnEvaluate.EveryMinute();
                                else
                                if (arrayRPNFields[arrayRPNFieldsPosition] == "INTERVAL")
                                    correctSyntax = rpnEvaluate.Function_Interval(keywordIntervalValueTrue);
                                else
                                {
                                    #endregion ... DATA...

                                    #region ... OPERATIONS...

                                    // Arithmetic works on the two top stack values through
                                    // rpnEvaluate; a failure marks the rule broken.
                                    if (arrayRPNFields[arrayRPNFieldsPosition] == "+")
                                        correctSyntax = rpnEvaluate.Function_Sum();
                                    else
                                    if (arrayRPNFields[arrayRPNFieldsPosition] == "-")
                                        correctSyntax = rpnEvaluate.Function_Sub();
                                    else
                                    if (arrayRPNFields[arrayRPNFieldsPosition] == "*")
                                        correctSyntax = rpnEvaluate.Function_Mul();
                                    else
                                    if (arrayRPNFields[arrayRPNFieldsPosition] == "/")
                                        correctSyntax = rpnEvaluate.Function_Div();
                                    else
                                    if (arrayRPNFields[arrayRPNFieldsPosition] == "ABS")
                                        correctSyntax = rpnEvaluate.Function_Abs();
                                    else
                                    {
                                        #endregion ... OPERATIONS...

                                        #region ... GUID...

                                        // The address token itself goes on the stack, not a value
                                        // read here.
                                        if (IsValidGuidAddress(arrayRPNFields[arrayRPNFieldsPosition]))
                                        {
                                            // Pushed in upper case, as stored in the token array.
                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                        }
                                        else
                                        {
                                            #endregion ... GUID...

                                            // Literals are tried in order: three parts with '-' as
                                            // an Italian-culture date, two parts as day-month in
                                            // the current year, then hh:mm or hh:mm:ss times
                                            // (seconds ignored), then numbers with '.' as decimal
                                            // separator; anything unparseable is pushed as raw
                                            // text.
                                            string[] YMD = arrayRPNFields[arrayRPNFieldsPosition].Split('-');

                                            // Any conversion error in this block falls through to
                                            // the outer catch, which pushes the raw token.
                                            try
                                            {
                                                // Three '-' parts are parsed as a day-month-year
                                                // date with ITCultureInfo; the date's ticks go on
                                                // the stack so date keywords and literals compare
                                                // directly.
                                                if (YMD.Length == 3)
                                                {
                                                    DateTime Value = Convert.ToDateTime(arrayRPNFields[arrayRPNFieldsPosition], ITCultureInfo());
                                                    rpnEvaluate.Push(Value.Ticks.ToString());
                                                }
                                                else
                                                if (YMD.Length == 2)
                                                {
                                                    // Two parts are day then month in the current year:
                                                    // "10-4" gives day 10 of month 4, at midnight, as
                                                    // ticks.
                                                    DateTime Value = new DateTime(DateTime.Now.Year, Convert.ToInt32(YMD[1]), Convert.ToInt32(YMD[0]));
                                                    rpnEvaluate.Push(Value.Ticks.ToString());
                                                }
                                                else
                                                if (YMD.Length < 2)
                                                {
                                                    // Tentativo di conversione in data (senza separatore '-')
                                                    string[] HM = arrayRPNFields[arrayRPNFieldsPosition].Split(':');

                                                    // Tokens with no '-' are tried as times: three ':'
                                                    // parts are hh:mm:ss and two parts are hh:mm.
                                                    if (HM.Length == 3)
                                                    {
                                                        // Tentativo di valutazione in formato orario
                                                        try
                                                        {
                                                            // "08:30:15" becomes 8 h 30 min, i.e. 30600 seconds
                                                            // or 306000000000 ticks, the same value NOW pushes
                                                            // at 08:30.
                                                            rpnEvaluate.Push(Math.Round(Convert.ToDouble(new TimeSpan(Convert.ToInt32(HM[0]), Convert.ToInt32(HM[1]), 0).Ticks)).ToString());
                                                        }
                                                        catch
                                                        {
                                                            // A time-like token with non-numeric parts, such as
                                                            // "AB:CD", is pushed unchanged.
                                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                                        }
                                                    }
                                                    else
                                                    if (HM.Length == 2)
                                                    {
                                                        // Tentativo di valutazione in formato orario
                                                        try
                                                        {
                                                            // "08:30" gives the same 306000000000 ticks as the
                                                            // three-part form.
                                                            rpnEvaluate.Push(Math.Round(Convert.ToDouble(new TimeSpan(Convert.ToInt32(HM[0]), Convert.ToInt32(HM[1]), 0).Ticks)).ToString());
                                                        }
                                                        catch
                                                        {
                                                            // Pushed unchanged when the parts are not numbers.
                                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Conversione per calcoli
                                                        try
                                                        {
                                                            // A dedicated format with '.' as the decimal
                                                            // separator makes "21.5" parse as 21.5 whatever the
                                                            // machine culture.
                                                            System.Globalization.NumberFormatInfo NumberDecimalSeparatorPoint = new System.Globalization.NumberFormatInfo();
                                                            NumberDecimalSeparatorPoint.NumberDecimalSeparator = ".";

                                                            // The number is converted back to text with ','
                                                            // replaced by '.', so the stack always holds values
                                                            // with a point decimal separator whatever the
                                                            // culture.
                                                            rpnEvaluate.Push(Convert.ToDouble(arrayRPNFields[arrayRPNFieldsPosition], NumberDecimalSeparatorPoint).ToString().Replace(",", "."));
                                                        }
                                                        catch (Exception)
                                                        {
                                                            // Words that are neither keyword, address, date,
                                                            // time nor number are pushed as plain text instead
                                                            // of marking the rule broken, so a typo in a keyword
                                                            // only shows up as a wrong result.
                                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                                rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                            }
                                        }
                                    }
                                }
                            }

                            // On an unknown operator failure the loop exits after logging, leaving
                            // partial results on the stack.
                            if (!correctSyntax)
                                bigLogger.Log(99, Description + " - Check logic function syntax: wrong parameter index " + arrayRPNFieldsPosition + " (" + arrayRPNFields[arrayRPNFieldsPosition] + ")!");

                            // Also advances past a failed token, but the loop condition stops on
                            // the next test because correctSyntax is now false.
                            arrayRPNFieldsPosition++;
                        }

                        // A well-formed rule leaves exactly one value on the stack; any other
                        // count marks the rule as broken and stops further evaluation until the
                        // function is reassigned.
                        if (rpnEvaluate.StackCount != 1)
                        {
                            // Zero values (nothing computed) and two or more (operands left over)
                            // are both treated as a broken rule.
                            bigLogger.Log(99, "Error occured during logic evaluation! Check logic function syntax! (rpnEvaluate.StackCount = " + rpnEvaluate.StackCount + ")");
                            // Evaluate will refuse all later calls until the function is assigned
                            // again.
                            correctSyntax = false;
                        }
                        else
                        {
                            // Eseguo risultato
                            if (correctSyntax)
                                evaluationValue = rpnEvaluate.Pop();

                            // A completed cycle clears the resume flag, so the next Evaluate
                            // starts from the first token.
                            continueEvaluate = false;
                        }
                    }
                    catch (Exception Error)
                    {
                        // An exception leaves evaluationValue empty, so Evaluate records Unknown;
                        // correctSyntax keeps its value, so the rule is tried again next time.
                        bigLogger.Log(99, GetType().Name, "BIGLogicEvaluateCycle - Evaluation loop  - Logic ID " + ID + " - arrayRPNFieldsPosition=" + arrayRPNFieldsPosition, Error.Message);
                    }
                }
            }
            catch (Exception Error)
            {
                // Outer handler for failures outside the evaluation loop, such as reading the
                // function text.
                bigLogger.Log(99, GetType().Name, "BIGLogicEvaluateCycle - Logic ID " + ID, Error.Message);
            }
        }

        private void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                if (_internalTimer != null)
                {
                    // The handler is detached before stopping, so any later raise of Elapsed no
                    // longer reaches this logic.
                    _internalTimer.Elapsed -= OnTimerLogicElapsed;
                    _internalTimer.Stop();
                    _internalTimer = null;
                }

                // Each list is cleared and dropped; later calls that use them have to cope with
                // null.
                _arrayDeviceToRead?.Clear();
                _arrayDeviceToRead = null;

                _arrayIDScenarioTrue?.Clear();
                _arrayIDScenarioTrue = null;

                _arrayIDScenarioFalse?.Clear();
                _arrayIDScenarioFalse = null;

                listAddressesInLogic?.Clear();
                listAddressesInLogic = null;

                // A position of int.MinValue makes the evaluation loop refuse to run after
                // disposal.
                arrayRPNFieldsPosition = int.MinValue;
            }
        }

        /// <summary>
        /// Works in two modes: for a true Alarm or a false SecondaryAlarm it closes the open rows
        /// of IDLogic; for every other case it writes a new row for the current value.
        /// </summary>
        private void LogLogic(int IDLogic, string SolutionNotes, DateTime Timestamp, out string SolutionNoteFromDB)
        {
            // Empty unless the closing mode finds or looks up notes.
            SolutionNoteFromDB = "";

            try
            {
                // Risolvo precedente allarme con allarme secondario in Normale, solo stesso allarme
                if (((Kind == BIGLogicKind.Alarm) && currentValue) || ((Kind == BIGLogicKind.SecondaryAlarm) && (!currentValue)))
                {
                    // Risolvo solo alarmi con stato 0 e 1
                    // Recupero LOGIC LOG sulla base della LOGIC interessata
                    List<BIGLogicLogDB> ArrayBIGLogicLogDB = null;

                    // Only rows below ALARM_FROM_OMNIA that are not newer than the timestamp are
                    // closed; if none are found, the notes of the latest closed row are returned
                    // for the notification.
                    if (_bigQuery.GetBIGLogicLogByWhereClause("ID_BIGLOGIC=" + IDLogic + " AND STATE<" + ((int) BIGLogicLogState.ALARM_FROM_OMNIA) + " AND BIGLOGICS_LOG.TIMESTAMP<=" + Conversion.DateTimeToSQL(Timestamp), out ArrayBIGLogicLogDB))
                    {
                        // Each open row is marked ALARM_FROM_OMNIA with a system user, the machine
                        // name, the solution time and the notes, and saved one by one.
                        for (int index = 0; index < ArrayBIGLogicLogDB.Count; index++)
                        {
                            ArrayBIGLogicLogDB[index].State = BIGLogicLogState.ALARM_FROM_OMNIA;
                            ArrayBIGLogicLogDB[index].UserNameEdit = "System";
                            ArrayBIGLogicLogDB[index].Pcname = Environment.MachineName;
                            ArrayBIGLogicLogDB[index].TimestampSolution = Timestamp;
                            ArrayBIGLogicLogDB[index].Notes = SolutionNotes;

                            ArrayBIGLogicLogDB[index].SaveChanges("WCSLogicManager");
                        }
                        // Notes handed back are the ones just written, so the notification carries
                        // the same text as the rows.
                        ArrayBIGLogicLogDB.Clear();
                        ArrayBIGLogicLogDB = null;

                        // Valore notifica da passare...
                        SolutionNoteFromDB = SolutionNotes;
                    }
                    else SolutionNoteFromDB = _bigQuery.GetScalarRequestValue("SELECT TOP 1 ISNULL(NOTES,'') FROM BIGLOGICS_LOG WHERE ID_BIGLOGIC=" + IDLogic + " AND STATE=" + ((int) BIGLogicLogState.ALARM_FROM_OMNIA) + " AND TIMESTAMP<=" + Conversion.DateTimeToSQL(Timestamp) + " ORDER BY TIMESTAMP DESC");
                }
                else
                {
                    // The new row takes its alarm type, environment and description from this
                    // logic.
                    BIGLogicLogDB NewBIGLogicLogDB = new BIGLogicLogDB(ref bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);
                    NewBIGLogicLogDB.IDBIGLogic = IDLogic;
                    NewBIGLogicLogDB.IDTypeAlarm = IDTypeAlarm;
                    NewBIGLogicLogDB.IDEnvironment = IDEnvironment;
                    NewBIGLogicLogDB.Description = Description;

                    NewBIGLogicLogDB.TimeStamp = Timestamp;
                    // New rows start as ALARM_TRIE unless the secondary-alarm check below parks
                    // them.
                    NewBIGLogicLogDB.State = BIGLogicLogState.ALARM_TRIE;

                    NewBIGLogicLogDB.Kind = Kind;
                    // The boolean stored here is the value that caused the row.
                    NewBIGLogicLogDB.EvaluatedValue = currentValue;

                    // A new secondary alarm is parked in ALARM_LATER when an earlier instance is
                    // already parked, so it inherits the postponement.
                    if ((Kind == BIGLogicKind.SecondaryAlarm) && currentValue)
                    {
                        List<BIGLogicLogDB> ArrayBIGLogicLogDB = null;

                        // Looks for the oldest ALARM_LATER row of the logic not newer than this
                        // one and names its user in the new row's notes.
                        if (_bigQuery.GetBIGLogicLogByQuery("SELECT TOP 1 BIGLOGICS_LOG.*,TYPE_ALARM.LEVEL FROM BIGLOGICS_LOG LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=BIGLOGICS_LOG.ID_TYPEALARM WHERE ID_BIGLOGIC=" + IDLogic + " AND STATE=" + ((int)BIGLogicLogState.ALARM_LATER) + " AND BIGLOGICS_LOG.TIMESTAMP<=" + Conversion.DateTimeToSQL(Timestamp) + " ORDER BY BIGLOGICS_LOG.TIMESTAMP", out ArrayBIGLogicLogDB))
                        {
                            NewBIGLogicLogDB.TimestampSolveLater = DateTime.Now;
                            NewBIGLogicLogDB.SolveLaterNotes = "User " + ArrayBIGLogicLogDB[0].SolveLaterUsername + " works over a previous instance of same alarm (idLogicLog " + ArrayBIGLogicLogDB[0].ID + ") with the same idLogic";
                            NewBIGLogicLogDB.SolveLaterUsername = "System";
                            NewBIGLogicLogDB.State = BIGLogicLogState.ALARM_LATER;
                        }
                        // The list is cleared even when the query returned false, so the lookup
                        // must still hand back a list in that case.
                        ArrayBIGLogicLogDB.Clear();
                        ArrayBIGLogicLogDB = null;
                    }

                    // The row is saved under the same user name as the other writes in this class.
                    NewBIGLogicLogDB.SaveChanges("WCSLogicManager");
                }
            }
            catch (Exception Error)
            {
                bigLogger.Log(99, GetType().Name, "JalvirenLogic_OnLogLogic", Error.Message);
            }
        }
        
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so resumed evaluations run
        /// off the thread that armed the timer; OnTimerLogicElapsed stops it on each tick, so it
        /// acts as one-shot.
        /// </summary>
        private void CreateInternalTimer()
        {
            try
            {
                _internalTimer = new System.Timers.Timer();
                // Created disabled, so nothing fires until a TIMER or WAITTIMER token or
                // SetTimerEnable enables it.
                _internalTimer.Enabled = false;
                // Placeholder interval only; TIMER and WAITTIMER set the real value before
                // enabling.
                _internalTimer.Interval = 5000; // Start with 5 seconds                
                // The only handler attached; Dispose removes it.
                _internalTimer.Elapsed += OnTimerLogicElapsed;
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
            }
        }

        /// <summary>
        /// These keywords make a rule time-dependent so ExecuteEvaluation re-runs it each minute; a
        /// date keyword not listed here would never refresh on its own.
        /// </summary>
        private void PopulateArrayKeywordLogics()
        {
            try
            {
                // Entries are upper-case to match the upper-cased rule tokens they are compared
                // with.
                arrayDateKeyword.Add("TODAY");
                arrayDateKeyword.Add("TODAY_NOYEAR");
                arrayDateKeyword.Add("YESTERDAY");
                arrayDateKeyword.Add("BEFOREYESTERDAY");
                arrayDateKeyword.Add("TOMORROW");
                arrayDateKeyword.Add("AFTERTOMORROW");
                arrayDateKeyword.Add("MONDAY");
                arrayDateKeyword.Add("TUESDAY");
                arrayDateKeyword.Add("WEDNESDAY");
                arrayDateKeyword.Add("THURSDAY");
                arrayDateKeyword.Add("FRIDAY");
                arrayDateKeyword.Add("SATURDAY");
                arrayDateKeyword.Add("SUNDAY");
                arrayDateKeyword.Add("NOW");
                arrayDateKeyword.Add("EVERYMINUTE");
                arrayDateKeyword.Add("DAY");
                arrayDateKeyword.Add("MONTH");
                arrayDateKeyword.Add("YEAR");

                // 29/03/2018 AGGIUNTI
                arrayDateKeyword.Add("HOUR");
                arrayDateKeyword.Add("MINUTE");
            }
            catch (Exception Error)
            {
                bigLogger.Log(99, GetType().Name, "JalvirenLogic_OnLogLogic", Error.Message);
            }
        }


        /// <summary>
        /// Start runs only for a found reservation that is Booked or CheckIn (unless state is
        /// ignored), whose room is empty and has no other reservation starting within the next
        /// minute.
        /// </summary>
        private bool CheckExecutionCommandOnPreconditioningStart(SelraLio Reservation, BIGEnvironmentDB Environment)
        {
            // Every branch below overwrites this default, and only ReservationCanBeBooked can
            // produce a true result.
            bool ExecuteCommand = true;

            try
            {
                if (Reservation != null)
                {
                    // Eseguo solo su prenotazioni in stato BOOKED o CHECK_IN, oppure ignorando lo stato della prenotazione
                    if (ignoreReservationState || (Reservation.State == BIG.Static.Enum.ReservationState.Booked || Reservation.State == BIG.Static.Enum.ReservationState.CheckIn))
                    {
                        // Verifico se ci sono clienti in ambiente
                        if ((Environment != null) && (!_bigQuery.SomeoneInRoom(ref bigSrv3, Environment.ID)))
                        {
                            // Verifico se ci sono prenotazioni a breve (1 minuto)
                            ExecuteCommand = _bigQuery.ReservationCanBeBooked(DateTime.Now, DateTime.Now.AddMinutes(1), Environment.ID, Reservation.ID, ReservationState.CheckIn);
                            // The query covers the next minute for this environment, passing this
                            // reservation's ID and the CheckIn state; a false result blocks the
                            // start and is logged.
                            if (!ExecuteCommand)
                            {

                                bigLogger?.LogAlways(string.Format($"CANNOT START PRECONDITIONING LOGIC FOR RESERVATION ID={Reservation.ID} BECAUSE NEXT RESERVATION PRESENT."));
                            }
                        }
                        else
                        {
                            // The else branch has two causes: an occupied room or a missing
                            // environment, which get separate log lines.
                            if (Environment != null)
                                bigLogger?.LogAlways(string.Format($"CANNOT START PRECONDITIONING LOGIC FOR RESERVATION ID={Reservation.ID} BECAUSE SOMEONE IN ROOM."));
                            else
                                bigLogger?.LogAlways(string.Format($"CANNOT START PRECONDITIONING LOGIC ID={ID} BECAUSE RELATED ID_ENVIRONMENT <= 0."));

                            ExecuteCommand = false;
                        }
                    }
                    else
                    {
                        bigLogger?.LogAlways(string.Format("CANNOT START PRECONDITIONING LOGIC FOR RESERVATION ID={0} BECAUSE STATE IS NOT BOOKED OR CHECK-IN (AND NOT IGNORING RESERVATION STATE).", Reservation.ID));

                        ExecuteCommand = false;
                    }
                }
                else
                {
                    bigLogger?.LogAlways(string.Format("CANNOT START PRECONDITIONING LOGIC ID={0} BECAUSE RELATED RESERVATION NOT FOUND.", id));

                    ExecuteCommand = false;
                }
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
                // Rethrown, so LogicEvaluationValueChange's handler logs it again and skips
                // everything after the check: no deactivation, no commands and no notification.
                throw Error;
            }

            return ExecuteCommand;
        }


        /// <summary>
        /// With no environment nothing runs; otherwise the end runs only if the environment is free
        /// for the next minute.
        /// </summary>
        private bool CheckExecutionCommandOnPreconditioningEnd(SelraLio Reservation, BIGEnvironmentDB Environment)
        {
            // False by default, so a missing environment blocks the end commands without logging.
            bool ExecuteCommand = false;

            try
            {
                // A known reservation is passed to the availability query with the CheckIn state;
                // otherwise -1 and ReservationState.None are passed.
                if (Environment != null)
                {
                    // Verifico se ci sono prenotazioni a breve (1 minuto)
                    if ((Reservation != null) && (Reservation.ID > 0))
                        ExecuteCommand = _bigQuery.ReservationCanBeBooked(DateTime.Now, DateTime.Now.AddMinutes(1), Environment.ID, Reservation.ID, ReservationState.CheckIn);
                    else
                        ExecuteCommand = _bigQuery.ReservationCanBeBooked(DateTime.Now, DateTime.Now.AddMinutes(1), Environment.ID, -1, ReservationState.None);

                }
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
                // Rethrown like the start check, so an error stops LogicEvaluationValueChange
                // before any commands run.
                throw Error;
            }

            return ExecuteCommand;
        }


        /// <summary>
        /// After a checkout, starts the next guest's preconditioning early when its window has
        /// already opened.
        /// </summary>
        private void CheckPreconditioningEndForNextReservation(SelraLio CurrentReservation, BIGEnvironmentDB Environment, int PreconditioningEndDelay)
        {
            SelraLio NextReservation = null;
            BIGEnvironmentDB EnvironmentNextReservation = null;

            try
            {
                // Without a later reservation nothing happens.
                if (_bigQuery.GetFirstReservationAfter(CurrentReservation, out NextReservation))
                {
                    // Only reservations that have their own preconditioning logic and an
                    // environment that can be loaded qualify.
                    if ((NextReservation.IDBigLogicPreconditioning > 0) && _bigQuery.GetEnvironmentByID(NextReservation.IDEnvironment, out EnvironmentNextReservation))
                    {
                        // Verifico se ho abbastanza tempo per eseguire calcolo precondizionamento
                        DateTime PreconditioningEndTimestamp = NextReservation.ArrivalDate.AddMinutes(-EnvironmentNextReservation.PreConditioning_Minutes);

                        // If the next guest's preconditioning window has already opened, its logic
                        // is requested right away, delayed by the current command delay plus five,
                        // scaled by ten.
                        if (DateTime.Compare(DateTime.Now, PreconditioningEndTimestamp) >= 0)
                        {
                            // Metto 5 minuti di tampone
                            PreconditioningEndDelay += 5;

                            // With an arrival at 14:00 and 30 minutes of preconditioning the
                            // window opens at 13:30; at 13:45 with a PreconditioningEndDelay of
                            // 20, the request goes out with a delay of (20 + 5) × 10 = 250,
                            // carrying logic ID, True, reservation ID and environment ID joined by
                            // '|'.
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", $@"{NextReservation.IDBigLogicPreconditioning}|{true}|{NextReservation.ID}|{NextReservation.IDEnvironment}", PreconditioningEndDelay * 10, "STRING", out _, BIGServer3.Priority.prLow);
                        }
                    }
                }
            }
            catch (Exception Error)
            {
                bigLogger?.LogException(Error);
                throw Error;
            }
        }


        /// <summary>
        /// Checkout sequence: true commands, true scenarios, thermostat, frigobar state, the
        /// checkout scenario, then the next-reservation check, each started after the commands
        /// already queued.
        /// </summary>
        public int PreConditioningEndOperations(SelraLio Reservation, BIGEnvironmentDB Environment, ref int MaxTimeDelay, int StartDelay = 0, int CommandInterval = 1)
        {
            int AddedCommands = 0;

            try
            {
                if (Environment != null)
                {
                    // Without an environment none of the checkout steps run and the method returns
                    // 0.
                    AddedCommands += ExecuteTrueCommands(ref MaxTimeDelay, StartDelay);
                    AddedCommands += ExecuteTrueScenario(ref MaxTimeDelay, StartDelay);

                    // Termostato spento on checkout
                    AddedCommands += _bigQuery.ExecuteThermostatMasterOnCheckOut(ref bigSrv3, Environment.ID, StartDelay + (AddedCommands * CommandInterval), CommandInterval);
                    // Each step starts at StartDelay plus AddedCommands times CommandInterval:
                    // with StartDelay 0, interval 1 and five commands queued so far, the next step
                    // starts at 5; the checkout scenario is offset the same way.
                    AddedCommands += _bigQuery.UpdateCleanFrigobarStateOnCheckout(ref bigSrv3, Environment.ID, usernameEdit, StartDelay + (AddedCommands * CommandInterval), CommandInterval);

                    // Scenario al check-out per spegnimento luci
                    AddedCommands += ExecuteScenario(Environment.IDScenarioOnCheckout, ref MaxTimeDelay, StartDelay + (AddedCommands * CommandInterval));

                    // Verifico se la prossima prenotazione richiede subito l'avvio del precondizionamento
                    CheckPreconditioningEndForNextReservation(Reservation, Environment, MaxTimeDelay);
                }
            }
            catch (Exception Error)
            {
                // Errors from the rethrowing next-reservation check end here, after every earlier
                // step has already run.
                bigLogger?.LogException(Error);
            }

            return AddedCommands;
        }
        #endregion Private methods...
    }
}

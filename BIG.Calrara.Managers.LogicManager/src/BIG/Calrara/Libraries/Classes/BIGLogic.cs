/*
 * Evaluates a logic function written as space-separated postfix tokens and acts on its result.
 * Setting LogicFunctionToEvaluate splits the text into tokens and records which ones are
 * addresses, date keywords or SET targets. Evaluate resets the per-run state and calls
 * BIGLogicEvaluateCycle, which walks the tokens from arrayRPNFieldsPosition, pushing values onto
 * rpnEvaluate or applying operators to it. A TIMER or WAITTIMER token can pause the walk until the
 * internal timer's Elapsed handler resumes it. The single remaining value goes to
 * OnBIGLogicEvaluateCycleEnd, which turns it into a boolean and, when the notification rules call
 * for it, BIGLogicEvaluationValueChange runs commands, raises scenario and notification events and
 * writes logs. Device updates and a periodic tick start new evaluations.
 */
using System;
using System.Collections.Generic;
using BIG.Database.Classes;
using System.Timers;
using BIGLogger;
using BIGServer3;
using BIGDATABASE;
using BIG.Static;
using BIG.Static.Enum;
using BIG_Customs_Logics.Interfaces;

namespace BIG.Calrara.Libraries.Classes
{
    /// <summary>
    /// Builds on BIGLogicDB, whose stored fields (ID, Kind, Active, commands, masking time) it
    /// reads, and adds the runtime state of one evaluation: the token array, the read position, the
    /// RPN stack, the timer and the last result.
    /// </summary>
    public class BIGLogic : BIGLogicDB
    {
		#region events declaration

        /// <summary>
        /// Raised from BIGLogicEvaluationValueChange with the logic ID (or resetOfLogicID for
        /// precedence logics), alarm type, kind, description, note text, the current time and the
        /// boolean result.
        /// </summary>
        public event NotificationRequestHandler OnNotificationRequest;
        /// <summary>
        /// Raised after every evaluation whose result is not TYPE_MISMATCH, carrying the ID and the
        /// boolean result, and only when ID is greater than -1.
        /// </summary>
        public event EvaluationEndEventHandler OnEvaluationEnd;
        /// <summary>
        /// Raised once for each scenario ID in arrayIDScenarioTrue or arrayIDScenarioFalse,
        /// whenever the matching branch of BIGLogicEvaluationValueChange gets past its masking-time
        /// check.
        /// </summary>
        public event BIG.Calrara.Managers.LogicManagerScenarioExecutionRequestEventHandler ScenarioExecutionRequest;

		#endregion

		#region variables declaration

        #region public

        /// <summary>
        /// Set to true by the LogicFunctionToEvaluate setter when a token is a valid address; this
        /// class never sets it back to false. OnEventDeviceUpdated reacts to device updates only
        /// while it is true.
        /// </summary>
        public bool ContainAddresses
        {
            get
            {
                return containAddresses;
            }
        }
        /// <summary>
        /// Returns the live list, not a copy. It stays null until the setter has seen an address
        /// token, it holds each address once in upper case, and Dispose clears it and sets it to
        /// null.
        /// </summary>
        public List<string> AddressesInLogic
        {
            get
            {
                return listAddressesInLogic;
            }
        }
        /// <summary>
        /// For a BIGLOGIC_PRECEDENCE_VALUE logic that evaluates true, this is the logic whose open
        /// log entries are solved, whose RESERVED_ALARM_TRIP is refreshed, and whose ID goes out in
        /// the notification.
        /// </summary>
        public int ResetOfLogicID
        {
            get
            {
                return resetOfLogicID;
            }
            set
            {
                resetOfLogicID = value;
            }
        }
        /// <summary>
        /// Read only in the false branch of an alarm logic: when it is false, the alarm is solved
        /// even if a reset address, instance GUID and value are all configured and the logic is not
        /// running as BIG.
        /// </summary>
        public bool HaveResetLogic
        {
            get
            {
                return haveResetLogic;
            }
            set
            {
                haveResetLogic = value;
            }
        }

        /// <summary>
        /// The boolean from the last evaluation, written by OnBIGLogicEvaluateCycleEnd.
        /// BIGLogicEvaluationValueChange picks its true or false path from this field, so setting
        /// it before a direct call to that method selects the path.
        /// </summary>
        public bool CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                currentValue = value;
            }
        }
        /// <summary>
        /// Together with Active, this gates CanEvaluate, which guards device-update and periodic
        /// evaluations. A direct Evaluate call ignores it, and the timer's Elapsed handler checks
        /// only Active.
        /// </summary>
        public bool ActiveRelatedLogic
        {
            get
            {
                return activeRelatedLogic;
            }
            set
            {
                activeRelatedLogic = value;
            }
        }
        /// <summary>
        /// For a BIGLOGIC_PRECONDITIONING logic, true lets the true commands go ahead whatever the
        /// reservation state is, instead of requiring Booked or CheckIn.
        /// </summary>
        public bool IgnoreReservationState
        {
            get
            {
                return ignoreReservationState;
            }
            set
            {
                ignoreReservationState = value;
            }
        }

        /// <summary>
        /// While true, Evaluate stores an empty old value, and OnBIGLogicEvaluateCycleEnd applies
        /// the first-run notification rules and then clears it. An empty logic function also clears
        /// it.
        /// </summary>
        public bool FirstEvaluation
        {
            get
            {
                return firstEvaluation;
            }
            set
            {
                firstEvaluation = value;
            }
        }
        /// <summary>
        /// Chooses the solved-alarm note text, lets the output variable be refreshed, and decides
        /// whether notifications for alarms that are already open or solved are suppressed.
        /// </summary>
        public bool RunningAsBIG
        {
            get
            {
                return runningAsBIG;
            }
            set
            {
                runningAsBIG = value;
            }
        }
        
        /// <summary>
        /// The getter returns the stored text unchanged; the setter stores the text and rebuilds
        /// every token-derived field used by the evaluation.
        /// </summary>
        public string LogicFunctionToEvaluate
        {
            get
            {
                return base.LogicFunction;
            }
            set
            {
                try
                {
                    // The base value is stored first, so if a later step throws, the new text is
                    // kept while some derived fields still reflect the previous function.
                    base.LogicFunction = value;
                    // Upper-casing here makes every keyword and address comparison in
                    // BIGLogicEvaluateCycle and OnEventDeviceUpdated case-insensitive. Splitting
                    // on one space means two adjacent spaces give an empty token, which
                    // BIGLogicEvaluateCycle's last fallback pushes as it is.
                    arrayRPNFields = base.LogicFunction.ToUpper().Split(' ');
                    // Clears values left over from a run that was paused or failed under the
                    // previous function.
                    rpnEvaluate.ClearStack();

                    // Resetting the syntax flag and the read position makes the logic evaluable
                    // again after a syntax error, and also undoes the Int32.MinValue sentinel that
                    // Dispose leaves in the position.
                    correctSyntax = true;
                    arrayRPNFieldsPosition = 0;

                    // GetUpperBound(0) is the last index, so the loop visits every token including
                    // the final one.
                    for (int i = 0; i <= arrayRPNFields.GetUpperBound(0); i++)
                    {
                        // Each address is recorded once; the same tokens are later matched against
                        // updated addresses in OnEventDeviceUpdated.
                        if (BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[i]))
                        {
                            containAddresses = true;
                            if (listAddressesInLogic == null) listAddressesInLogic = new List<string>();
                            if (!listAddressesInLogic.Contains(arrayRPNFields[i])) listAddressesInLogic.Add(arrayRPNFields[i]);
                        }
                        // containDate is what lets OnTimerEvaluateLogicElapsed re-evaluate the
                        // logic on the periodic tick, since a date or time keyword changes value
                        // without any device update.
                        if (arrayDateKeyword.Contains(arrayRPNFields[i])) containDate = true;
                        // The token just before SET is recorded, so that OnEventDeviceUpdated does
                        // not start a new evaluation when an address this logic writes is itself
                        // updated.
                        if (arrayRPNFields[i] == "SET")
                        {
                            // A SET in first position has no preceding token and records nothing.
                            if (i > 0)
                            {
                                if (addressesSet == null)
                                    addressesSet = new List<string>();
                                addressesSet.Add(arrayRPNFields[i - 1].ToUpper());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged with code 99 and swallowed, so the caller cannot tell
                    // whether the tokens were rebuilt.
                    bigLogger.Log(99, this.GetType().Name, "Set_LogicFunction", ex.Message);
                }
            }
        }

        /// <summary>
        /// True while the walk is paused by TIMER or WAITTIMER. It blocks the periodic tick, and
        /// during a WAITTIMER it also blocks device-update evaluations; the Elapsed handler clears
        /// it.
        /// </summary>
        public bool WaitingForTimer 
        { 
            get 
            { 
                return waitingForTimer; 
            } 
            set 
            { 
                waitingForTimer = value; 
            } 
        }

        #region last notification sent

        /// <summary>
        /// Last-sent times of each notification channel for a true result.
        /// BIGLogicEvaluationValueChange only ever writes DateTime.MinValue into several of them,
        /// when an alarm clears or a precedence logic fires.
        /// </summary>
        public DateTime LastNotificationWithMail_Timestamp_True { get { return lastNotificationWithMail_Timestamp_True; } set { lastNotificationWithMail_Timestamp_True = value; } }
        public DateTime LastNotificationWithPopup_Timestamp_True { get { return lastNotificationWithPopup_Timestamp_True; } set { lastNotificationWithPopup_Timestamp_True = value; } }
        public DateTime LastNotificationWithPush_Timestamp_True { get { return lastNotificationWithPush_Timestamp_True; } set { lastNotificationWithPush_Timestamp_True = value; } }
        public DateTime LastNotificationWithPush_Timestamp_False { get { return lastNotificationWithPush_Timestamp_False; } set { lastNotificationWithPush_Timestamp_False = value; } }
        public DateTime LastNotificationWithBalloon_Timestamp_True { get { return lastNotificationWithBalloon_Timestamp_True; } set { lastNotificationWithBalloon_Timestamp_True = value; } }
        public DateTime LastNotificationWithPageJump_Timestamp_True { get { return lastNotificationWithPageJump_Timestamp_True; } set { lastNotificationWithPageJump_Timestamp_True = value; } }
        public DateTime LastNotificationWithAudio_Timestamp_True { get { return lastNotificationWithAudio_Timestamp_True; } set { lastNotificationWithAudio_Timestamp_True = value; } }
        public DateTime LastNotificationWithSMS_Timestamp_True { get { return lastNotificationWithSMS_Timestamp_True; } set { lastNotificationWithSMS_Timestamp_True = value; } }
        public DateTime LastNotificationWithTelegram_Timestamp_True { get { return lastNotificationWithTelegram_Timestamp_True; } set { lastNotificationWithTelegram_Timestamp_True = value; } }
        public DateTime LastNotificationWithSIP_Timestamp_True { get { return lastNotificationWithSIP_Timestamp_True; } set { lastNotificationWithSIP_Timestamp_True = value; } }
        public DateTime LastNotificationWithReport_Timestamp_True { get { return lastNotificationWithReport_Timestamp_True; } set { lastNotificationWithReport_Timestamp_True = value; } }

        /// <summary>
        /// Counterparts for a false result; this class reads and writes them only through these
        /// accessors.
        /// </summary>
        public DateTime LastNotificationWithMail_Timestamp_False { get { return lastNotificationWithMail_Timestamp_False; } set { lastNotificationWithMail_Timestamp_False = value; } }
        public DateTime LastNotificationWithPopup_Timestamp_False { get { return lastNotificationWithPopup_Timestamp_False; } set { lastNotificationWithPopup_Timestamp_False = value; } }
        public DateTime LastNotificationWithBalloon_Timestamp_False { get { return lastNotificationWithBalloon_Timestamp_False; } set { lastNotificationWithBalloon_Timestamp_False = value; } }
        public DateTime LastNotificationWithPageJump_Timestamp_False { get { return lastNotificationWithPageJump_Timestamp_False; } set { lastNotificationWithPageJump_Timestamp_False = value; } }
        public DateTime LastNotificationWithAudio_Timestamp_False { get { return lastNotificationWithAudio_Timestamp_False; } set { lastNotificationWithAudio_Timestamp_False = value; } }
        public DateTime LastNotificationWithSMS_Timestamp_False { get { return lastNotificationWithSMS_Timestamp_False; } set { lastNotificationWithSMS_Timestamp_False = value; } }
        public DateTime LastNotificationWithTelegram_Timestamp_False { get { return lastNotificationWithTelegram_Timestamp_False; } set { lastNotificationWithTelegram_Timestamp_False = value; } }
        public DateTime LastNotificationWithSIP_Timestamp_False { get { return lastNotificationWithSIP_Timestamp_False; } set { lastNotificationWithSIP_Timestamp_False = value; } }
        public DateTime LastNotificationWithReport_Timestamp_False { get { return lastNotificationWithReport_Timestamp_False; } set { lastNotificationWithReport_Timestamp_False = value; } }

        #endregion

        #endregion

        #endregion
		#region Functions

        /// <summary>
        /// Update contain Dates for the logic
        /// </summary>
        /// <param name="BIGCalendars"></param>
        public void UpdateListBIGCalendars(ref List<BIGCalendarDB> BIGCalendars)
        {
            // Hands the calendar list by reference to rpnEvaluate, which handles the HOLIDAY,
            // CALENDAR and WORKINGDAY tokens in BIGLogicEvaluateCycle.
            this.rpnEvaluate.UpdateListBIGCalendars(ref BIGCalendars);
        }

        /// <summary>
        /// Cleaning 
        /// </summary>
        public void Dispose()
        {
            // The handler is detached before the timer is disabled and dropped, so a timer event
            // raised afterwards does not reach this object.
            if (this.internalTimer != null)
            {
                this.internalTimer.Elapsed -= this.BIGLogicTimerElapsed;
                this.internalTimer.Enabled = false;
            }
            // SetTimerEnable, and any evaluation that touches the timer, must not run after this,
            // because the reference is null from here on.
            this.internalTimer = null;

            if (this.arrayDeviceToRead != null)
            {
                this.arrayDeviceToRead.Clear();
            }
            // AddDeviceToRead relies on this list, so after Dispose it can only be used again once
            // Evaluate has started a new run, which recreates the list.
            this.arrayDeviceToRead = null;

            if (this.arrayIDScenarioTrue != null)
            {
                this.arrayIDScenarioTrue.Clear();
            }
            this.arrayIDScenarioTrue = null;

            if (this.arrayIDScenarioFalse != null)
            {
                this.arrayIDScenarioFalse.Clear();
            }
            this.arrayIDScenarioFalse = null;

            if (this.listAddressesInLogic != null)
            {
                this.listAddressesInLogic.Clear();
            }
            this.listAddressesInLogic = null;

            // Int32.MinValue makes the first condition of the BIGLogicEvaluateCycle loop false, so
            // a disposed logic processes no tokens until LogicFunctionToEvaluate is set again,
            // which puts the position back to 0.
            this.arrayRPNFieldsPosition = Int32.MinValue;
        }

        /// <summary>
        /// Set the state of internal timer
        /// </summary>
        /// <param name="Value"></param>
        public void SetTimerEnable(bool Value)
        {
            // There is no null check: this must be called between creation of the timer and
            // Dispose.
            this.internalTimer.Enabled = Value;
        }

        /// <summary>
        /// Add Addres to read
        /// </summary>
        /// <param name="AddressToRead"></param>
        public void AddDeviceToRead(Address AddressToRead)
        {
            // The same Address is added only once. The list is read only on a TYPE_MISMATCH
            // result, where each entry is read from the device and the list is then cleared.
            if (!this.arrayDeviceToRead.Contains(AddressToRead))
            {
                this.arrayDeviceToRead.Add(AddressToRead);
            }
        }

        /// <summary>
        /// Populating the list of scenarios to execute when logic value is true or false
        /// </summary>
        public void PopulateIDScenarios()
        {
            // signs to clear any listed addresses
            if (this.arrayIDScenarioTrue != null)
            {
                // The old lists are emptied before being dropped, so any other holder of a
                // reference sees them empty rather than stale.
                this.arrayIDScenarioTrue.Clear();
            }
            this.arrayIDScenarioTrue = null;

            if (this.arrayIDScenarioFalse != null)
            {
                this.arrayIDScenarioFalse.Clear();
            }
            this.arrayIDScenarioFalse = null;

            // Both lists exist even when ID is not positive or the query fails, so the loops in
            // BIGLogicEvaluationValueChange never meet a null list after this call.
            this.arrayIDScenarioTrue = new List<int>();
            this.arrayIDScenarioFalse = new List<int>();

            // A logic with no positive ID gets empty scenario lists and no database query is made.
            if (this.ID > 0)
            {
                System.Data.SqlClient.SqlConnection SQLConnection = null;
                System.Data.SqlClient.SqlCommand SQLCmd = null;
                System.Data.SqlClient.SqlDataReader SQLReader = null;
                try
                {
                    SQLConnection = new System.Data.SqlClient.SqlConnection();
                    SQLCmd = new System.Data.SqlClient.SqlCommand();
                    SQLCmd.Connection = SQLConnection;
                    SQLCmd.CommandType = System.Data.CommandType.Text;
                    // Uses bigQuery's connection string, but opens its own connection, which this
                    // method owns and closes.
                    SQLConnection.ConnectionString = bigQuery.ConnectionString;

                    SQLConnection.Open();

                    // The ID is an integer and is concatenated directly into the query.
                    SQLCmd.CommandText = "SELECT ID_SCENARIO FROM BIGLOGIC_SCENARIO_TRUE WHERE ID_BIGLOGIC = " + this.ID;

                    SQLReader = SQLCmd.ExecuteReader();

                    while (SQLReader.Read())
                    {
                        arrayIDScenarioTrue.Add(Convert.ToInt32(SQLReader["ID_SCENARIO"]));
                    }
                    // The first reader must be closed before the same command runs again, because
                    // the connection carries only this one active reader.
                    SQLReader.Close();


                    // The second query reuses the same command and connection for the false-result
                    // scenarios.
                    SQLCmd.CommandText = "SELECT ID_SCENARIO FROM BIGLOGIC_SCENARIO_FALSE WHERE ID_BIGLOGIC = " + this.ID;

                    SQLReader = SQLCmd.ExecuteReader();

                    while (SQLReader.Read())
                    {
                        arrayIDScenarioFalse.Add(Convert.ToInt32(SQLReader["ID_SCENARIO"]));
                    }
                    SQLReader.Close();

                    // On success the connection is closed here; the finally block then finds it no
                    // longer open and only closes the reader again.
                    SQLConnection.Close();
                }
                catch (Exception Ex)
                {
                    // Logged under the name PopulateIDScenariosAndReports; whatever IDs were read
                    // before the failure stay in the lists.
                    this.bigLogger.Log(99, this.GetType().Name, "PopulateIDScenariosAndReports", Ex.Message);
                }
                finally
                {
                    // Always close DataReader  
                    if (SQLReader != null)
                        SQLReader.Close();

                    // This runs on both success and failure, so the connection is released even
                    // when a query throws.
                    if (SQLConnection != null)
                    {
                        if (SQLConnection.State == System.Data.ConnectionState.Open)
                        {
                            SQLConnection.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Evaluate the logic function on expiration of the internal timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BIGLogicTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Disabled first, so each start of the timer by TIMER or WAITTIMER gives one
                // resumption, whatever AutoReset is set to.
                this.internalTimer.Enabled = false;

                // Every resumption ends the wait as a normal timer, whichever of TIMER or
                // WAITTIMER started it.
                this.timerKind = 0; // timerKind 0 is a normal timer

                waitingForTimer = false;

                // Tells Evaluate to keep the saved stack and position and carry on from the token
                // after TIMER, instead of starting again from the first token.
                continueEvaluate = true;

                // When the logic is inactive, continueEvaluate stays true, so the next Evaluate
                // call resumes the paused walk rather than starting afresh.
                if (base.Active == true)
                {
                    Evaluate();
                }
            }
            catch (Exception Ex)
            {
                this.bigLogger.Log(99, this.GetType().Name, "BIGLogicTimerElapsed", Ex.Message);
            }
        }

        /// <summary>
        /// Evaluate the logic function
        /// </summary>
        public void Evaluate(bool OnlyEvaluate = false)
        {
            try
            {
                // After a syntax error, every call only logs until LogicFunctionToEvaluate is set
                // again, because only its setter resets correctSyntax to true.
                if (this.correctSyntax)
                {
					// to avoid lost of the event bitEvaluating is restarted (time elapsed)
					if (this.waitingForTimer == true && this.timerKind == 0) // timerKind = 0 is a normal timer
					{
						// The in-progress flag is cleared while a TIMER waits, so a device update
						// that arrives meanwhile (which sets continueEvaluate to false) starts a
						// fresh run instead of being dropped.
						this.currentEvaluating = false;
					}

					// Guard against overlapping runs: a second call that arrives while a run is
					// flagged as in progress is logged and ignored.
					if (!this.currentEvaluating)
                    {
                        this.currentEvaluating = true;
                        // False means a new run from the first token; true means this call resumes
                        // a walk paused by a timer.
                        if (this.continueEvaluate == false) // first evaluate cycle
                        {
                            // Stopping the timer cancels any pending resumption, so a paused walk
                            // is dropped when a new run starts.
                            this.internalTimer.Enabled = false;

                            // On the first run the old value is empty, so
                            // OnBIGLogicEvaluateCycleEnd never sees a change and uses its
                            // first-run rules instead.
                            if (this.firstEvaluation)
                            {
                                this.evaluationValueOld = "";
                            }
                            else
                            {
                                // Keeps the previous result, so that OnBIGLogicEvaluateCycleEnd
                                // can tell whether the new text differs from it.
                                this.evaluationValueOld = this.evaluationValue;
                            }

                            this.evaluationValue = "";
                            // OnTimerEvaluateLogicElapsed compares the minute of this timestamp
                            // with the current minute to decide whether to run again.
                            this.lastEvaluationLogicDate = DateTime.Now;

                            // A fresh run starts with an empty stack and at token 0; a resumed run
                            // keeps both.
                            this.rpnEvaluate.ClearStack();

                            this.arrayRPNFieldsPosition = 0;
                            // Devices queued by the previous run are dropped; the new list
                            // collects devices to read if this run ends in TYPE_MISMATCH.
                            if(this.arrayDeviceToRead != null) this.arrayDeviceToRead.Clear();
                            this.arrayDeviceToRead = null;
                            this.arrayDeviceToRead = new List<Address>();
                        }
                        else
                        {
                            this.continueEvaluate = false;
                        }

                        // The walk either finishes and leaves a value, or returns early on TIMER,
                        // WAITTIMER or an empty function, leaving evaluationValue empty.
                        this.BIGLogicEvaluateCycle();

                        // Copied before the flag is released, so a nested run started from the
                        // result handlers cannot change the value this call acts on.
                        string CurrentEvaluationValue = this.evaluationValue;

                        // Released before the result is handled, so code reached from
                        // OnBIGLogicEvaluateCycleEnd can start another evaluation.
                        currentEvaluating = false;

                        // LAST_EVALUATION records the outcome: 0 or 1 for a boolean result from
                        // OnBIGLogicEvaluateCycleEnd, 2 for TYPE_MISMATCH, 3 here for a syntax
                        // error, and 4 for an empty value, which includes a walk paused by a
                        // timer.
                        if (this.correctSyntax == true && CurrentEvaluationValue != "")
                        {
                            OnBIGLogicEvaluateCycleEnd(CurrentEvaluationValue, OnlyEvaluate);
                        }
                        else if (!this.correctSyntax)
                        {
                            // synthax error
                            this.bigQuery.ExecuteNonQueryRequest("UPDATE BIGLOGICS SET LAST_EVALUATION = " + 3 + ", LAST_EVALUATION_DATETIME = GETDATE()  WHERE ID = " + this.ID);

                            // The reserved refresh is made after writing 3 or 4, as
                            // OnBIGLogicEvaluateCycleEnd does after its own update.
                            long Elapsed;
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_LOGIC_EVALUATED", this.ID, 0, "STRING", out Elapsed, BIGServer3.Priority.prLow, "");
                        }
                        else
                        {
                            // error
                            this.bigQuery.ExecuteNonQueryRequest("UPDATE BIGLOGICS SET LAST_EVALUATION = " + 4 + ", LAST_EVALUATION_DATETIME = GETDATE()  WHERE ID = " + this.ID);

                            long Elapsed;
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_LOGIC_EVALUATED", this.ID, 0, "STRING", out Elapsed, BIGServer3.Priority.prLow, "");
                        }

                        // Applies only to BIGLOGIC_GENERIC logics, and runs even when OnlyEvaluate
                        // is true.
                        if (this.Kind == BIGLogicKind.BIGLOGIC_GENERIC && (CurrentEvaluationValue == "1" || CurrentEvaluationValue.ToUpper() == "TRUE")) // execution of scenario only if evaluated logic is true
                        {
                            // Set last execution of scenario
                            long Elapsed;
                            // The time is written with DateTime.ToString(), so its format follows
                            // the current culture of the process.
                            bigSrv3.Write("22222222-2222-2222-2222-222222222222", "Schedulation/" + this.ID + "/LastExecution", System.DateTime.Now.ToString(), 0, out Elapsed, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                        }
                    }
                    else
                    {
                        // Reached when another run still holds the flag, for example a call made
                        // from a thread other than the timer's while the timer resumes a walk.
                        bigLogger.Log(99, "BIGLOGIC - Evaluate logic " + this.ID + " (" + this.Description + ") - Evaluating in progress! Lock timeout. Ignore current.");
                    }
                }
                else
                {
                    //error
                    bigLogger.Log(99, "BIGLOGIC - Evaluate logic " + this.ID + " (" + this.Description + ") - Unable to proceed with logic evaluation! Check logic function syntax!");
                }
            }
            catch (Exception Ex)
            {
                this.bigLogger.Log(99, this.GetType().Name, "Evaluate", Ex.Message);
            }
        }

        /// <summary>
        /// End event for logic evaluation
        /// </summary>
        private void OnBIGLogicEvaluateCycleEnd(string CurrentEvaluationValue, bool OnlyEvaluate = false)
        {
            try
            {
                long Elapsed;

                if (CurrentEvaluationValue != "TYPE_MISMATCH")
                {
                    // Order of interpretation: Boolean.TryParse, then "0"/"1", then a number in
                    // welbeRiaCultureInfo. Text that is none of these, like a pushed unknown
                    // word, becomes false.
                    if (!Boolean.TryParse(CurrentEvaluationValue, out currentValue))
                    {
                        // Boolean.TryParse writes false into currentValue when it fails, so each
                        // branch below must assign it again.
                        if (CurrentEvaluationValue == "0" || CurrentEvaluationValue.ToUpper() == false.ToString().ToUpper())
                        {
                            currentValue = false;
                        }
                        else if (CurrentEvaluationValue == "1" || CurrentEvaluationValue.ToUpper() == true.ToString().ToUpper())
                        {
                            currentValue = true;
                        }
                        else
                        {
                            Double ConvertValue;
                            // Any number other than 0 or 1, such as "2.5", is parsed with
                            // welbeRiaCultureInfo and mapped to a boolean by
                            // Conversion.GetBoolFromObjectValue.
                            if (Double.TryParse(CurrentEvaluationValue, System.Globalization.NumberStyles.Float, this.welbeRiaCultureInfo, out ConvertValue))
                            {
                                currentValue = Conversion.GetBoolFromObjectValue(ConvertValue);
                            }
                            else
                            {
                                currentValue = false;
                            }
                        }
                    }

                    // Listeners hear every evaluated result, whether or not it changed and whether
                    // or not OnlyEvaluate is set.
                    if (OnEvaluationEnd != null)
                    {
                        if (ID > -1)
                            OnEvaluationEnd(ID, currentValue);
                    }

                    // Stores the boolean as produced by Conversion.GetBitFromBoolean, overwriting
                    // any 2, 3 or 4 from an earlier run.
                    this.bigQuery.ExecuteNonQueryRequest("UPDATE BIGLOGICS SET LAST_EVALUATION = " + Conversion.GetBitFromBoolean(currentValue) + ", LAST_EVALUATION_DATETIME = GETDATE()  WHERE ID = " + this.ID);

                    String sState = "";

                    // The group name, when present, is added in front of the description for the
                    // change log line.
                    String LogName = this.Description;
                    if (this.GroupName.Length > 0)
                    {
                        LogName = this.GroupName + " " + this.Description;

                    }

                    if (currentValue == true)
                    {
                        sState = " (TRUE)";
                    }
                    else
                    {
                        sState = " (FALSE)";
                    }

                    // Decides whether the result is acted on. On the first run, ON_EVERY_CALL acts
                    // only on true, and ON_EVERY_REQUIRED with false only checks for
                    // preconditioning deactivation. On later runs, any change of the raw text
                    // acts, and an unchanged value acts only for ON_EVERY_CALL.
                    bool ExecutionRequest = false;
                    // FirstEvaluation is cleared before anything else, so the first-run rules
                    // apply exactly once, even if a later step throws.
                    if (this.FirstEvaluation == true)
                    {
                        this.FirstEvaluation = false;

                        // For other notification kinds the first result is recorded but nothing is
                        // executed.
                        if (base.NotificationKind == BIGLogicNotificationKind.BIGLOGIC_NOTIFICATION_KIND_ON_EVERY_REQUIRED)
                        {
                            if (currentValue == false)
                            {
                                CheckActivationForPreconditioning();
                            }
                        }
                        else if (base.NotificationKind == BIGLogicNotificationKind.BIGLOGIC_NOTIFICATION_KIND_ON_EVERY_CALL)
                        {
                            ExecutionRequest = currentValue;
                        }
                    }
                    else
                    {
                        // The comparison is on the raw text, so "1" followed by "TRUE" counts as a
                        // change even though both give true.
                        if (CurrentEvaluationValue != this.evaluationValueOld)
                        {
                            this.bigLogger.Log(99, LogName + " - evaluation new value: " + CurrentEvaluationValue.Trim() + sState);

                            // Resetting the timestamp to MinValue makes the masking-time check in
                            // BIGLogicEvaluationValueChange pass, so masking only holds back
                            // repeated runs with the same value.
                            ExecutionRequest = true;

                            // reset timestamp to allow logic commands execution
                            this.lastScenarioExecutionTimeStamp = DateTime.MinValue;
                        }
                        else
                        {
                            // With ON_EVERY_CALL, an unchanged value still acts, subject to the
                            // masking time.
                            ExecutionRequest = (base.NotificationKind == BIGLogicNotificationKind.BIGLOGIC_NOTIFICATION_KIND_ON_EVERY_CALL);
                        }
                    }

                    // OnlyEvaluate stores and reports the result but skips commands, scenarios,
                    // notifications and the output variable.
                    if (OnlyEvaluate == false)
                    {
                        // BIGLOGIC_OUTPUT_VARIABLE logics act on every run, even when the
                        // notification rules found nothing to do.
                        if (ExecutionRequest || base.Kind == BIGLogicKind.BIGLOGIC_OUTPUT_VARIABLE)
                        {
                            this.BIGLogicEvaluationValueChange();

                            // The output variable receives the raw evaluation text, not the
                            // boolean, and only when running as BIG with a variable name
                            // configured.
                            if (this.runningAsBIG == true)
                            {
                                if (base.OutputVariable.Length > 0)
                                {
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", base.OutputVariable, CurrentEvaluationValue, 0, "STRING", out Elapsed, BIGServer3.Priority.prLow, "");
                                }
                            }
                        }
                    }
                }
                else
                {
                    // TYPE_MISMATCH is not converted; no events or actions follow, and only the
                    // queued devices are re-read.
                    bigLogger.Log(99, this.Description + " - Result TYPE_MISMATCH");

                    // Records 2 as the outcome code for a type mismatch.
                    this.bigQuery.ExecuteNonQueryRequest("UPDATE BIGLOGICS SET LAST_EVALUATION = " + 2 + ", LAST_EVALUATION_DATETIME = GETDATE()  WHERE ID = " + this.ID);

                    try
                    {
                        if (arrayDeviceToRead != null)
                        {
                            if (arrayDeviceToRead.Count > 0)
                            {
                                for (int i = 0; i < arrayDeviceToRead.Count; i++)
                                {
                                    // The delay argument grows by 1000 for each device (0, 1000,
                                    // 2000, ...), so the reads are spread out rather than all sent
                                    // at once.
                                    bool read_output = this.arrayDeviceToRead[i].Read(i * 1000, BIGServer3.ReadFrom.rfDevice, out Elapsed, BIGServer3.Priority.prLow);
                                }
                                // The queue is emptied after one pass, so each mismatch reads each
                                // queued device once.
                                arrayDeviceToRead.Clear();
                            }
                        }
                    }
                    catch (Exception Ex)
                    {
                        this.bigLogger.Log(99, this.GetType().Name, "BIGLogicEvaluateCycle - ArrayDeviceToRead loop - Logic ID " + this.ID, Ex.Message);
                    }
                }

                long ElapsedTime;
                // Refreshed after both the boolean and the mismatch path; an exception earlier in
                // the method skips it.
                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_LOGIC_EVALUATED", this.ID, 0, "STRING", out ElapsedTime, BIGServer3.Priority.prLow, "");
            }
            catch (Exception Ex)
            {
                this.bigLogger.Log(99, this.GetType().Name, "OnBIGLogicEvaluateCycleEnd - Logic ID " + this.ID, Ex.Message);
            }
        }

        /// <summary>
        /// Evaluation function for logic function
        /// </summary>
        private void BIGLogicEvaluateCycle()
        {
            try
            {
                // An empty function leaves evaluationValue empty, so Evaluate records outcome 4
                // and no action is taken.
                if (LogicFunctionToEvaluate.Trim() == "")
                {
                    this.FirstEvaluation = false;
                    return;
                }

                // Function_Break reports through this value whether the walk should stop at the
                // BREAK token.
                Boolean tmpBreak = false;

                try
                {
                    // The walk goes on while the position is not the Dispose sentinel, is inside
                    // the tokens, and no operator has reported a syntax error.
                    while ((this.arrayRPNFieldsPosition > Int32.MinValue) && (arrayRPNFieldsPosition <= arrayRPNFields.GetUpperBound(0)) && (correctSyntax == true))
                    {
                        // The first matching branch below decides how a token is handled; keywords
                        // are compared in upper case because the setter upper-cased every token.
                        if (arrayRPNFields[arrayRPNFieldsPosition] == "BREAK")
                        {
                            // When tmpBreak is true, the loop ends without advancing, and the
                            // stack still has to hold exactly one value.
                            correctSyntax = rpnEvaluate.Function_Break(out tmpBreak);
                            if (tmpBreak == true)
                            {
                                break;
                            }
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "=")
                        {
                            correctSyntax = rpnEvaluate.Function_Equal();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TRUE")
                        {
                            // TRUE and FALSE become "1" and "0", the same texts that
                            // OnBIGLogicEvaluateCycleEnd treats as booleans.
                            rpnEvaluate.Push("1");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "FALSE")
                        {
                            rpnEvaluate.Push("0");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "<")
                        {
                            correctSyntax = rpnEvaluate.Function_Lower();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == ">")
                        {
                            correctSyntax = rpnEvaluate.Function_Greater();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "AND")
                        {
                            correctSyntax = rpnEvaluate.Function_And();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "OR")
                        {
                            correctSyntax = rpnEvaluate.Function_Or();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "NOT")
                        {
                            correctSyntax = rpnEvaluate.Function_Not();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "IF")
                        {
                            correctSyntax = rpnEvaluate.Function_If();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "SET")
                        {
                            correctSyntax = rpnEvaluate.Function_Set();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "HOLIDAY")
                        {
                            correctSyntax = rpnEvaluate.Holiday();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "CALENDAR")
                        {
                            correctSyntax = rpnEvaluate.Function_Calendar();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "WORKINGDAY")
                        {
                            correctSyntax = rpnEvaluate.WorkingDay();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE<")
                        {
                            correctSyntax = rpnEvaluate.DateLower();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE>")
                        {
                            correctSyntax = rpnEvaluate.DateGreater();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DATE=")
                        {
                            correctSyntax = rpnEvaluate.DateEqual();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TIMER")
                        {
                            // Function_Timer supplies the wait; returning false marks the function
                            // as wrong.
                            int tmpTimeout = 0;
                            if (rpnEvaluate.Function_Timer(out tmpTimeout))
                            {
                                // The timer fires once this interval has passed and the Elapsed
                                // handler resumes the walk.
                                this.internalTimer.Interval = tmpTimeout;
                                if (this.internalTimer.Interval > 0)
                                {
                                    // The position is moved past TIMER before returning, so the
                                    // resumed walk starts with the next token and keeps the stack
                                    // as it is.
                                    arrayRPNFieldsPosition++;
                                    this.waitingForTimer = true;
                                    this.timerKind = 0; // timerKind = 0 -> normal timer
                                    this.internalTimer.Enabled = true;
                                    // Returning here skips the single-value check, leaving
                                    // evaluationValue empty, so the paused run records outcome 4
                                    // until the timer resumes it.
                                    return;
                                }
                            }
                            else
                            {
                                correctSyntax = false;
                            }
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "WAITTIMER")
                        {
                            // Same as TIMER, except that timerKind 1 stops OnEventDeviceUpdated
                            // from restarting the logic while it waits.
                            int tmpTimeout = 0;
                            if (rpnEvaluate.Function_Timer(out tmpTimeout))
                            {
                                this.internalTimer.Interval = tmpTimeout;
                                if (this.internalTimer.Interval > 0)
                                {
                                    arrayRPNFieldsPosition++;
                                    this.waitingForTimer = true;
                                    // With kind 1, device updates are ignored, but the periodic
                                    // tick is still blocked by waitingForTimer and a direct
                                    // Evaluate call still restarts.
                                    this.timerKind = 1; // timerKind = 1 -> wait timer
                                    this.internalTimer.Enabled = true;
                                    return;
                                }
                            }
                            else
                            {
                                correctSyntax = false;
                            }
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "NOW")
                        {
                            // Pushes the time of day to the minute as ticks. For example 14:30
                            // gives TimeSpan(14,30,0).Ticks = 52,200 s × 10,000,000 =
                            // 522000000000, the same text an "14:30" literal gives, so the two
                            // compare equal.
                            rpnEvaluate.Push(Math.Round(Convert.ToDouble((new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0)).Ticks)).ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "HOUR")
                        {
                            rpnEvaluate.Push(DateTime.Now.Hour.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "MINUTE")
                        {
                            rpnEvaluate.Push(DateTime.Now.Minute.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "BEFOREYESTERDAY")
                        {
                            // Day keywords push the ticks of midnight of the given day, so they
                            // compare with d-m-y literals, which also carry no time of day.
                            rpnEvaluate.Push(DateTime.Today.AddDays(-2).Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "YESTERDAY")
                        {
                            rpnEvaluate.Push(DateTime.Today.AddDays(-1).Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TODAY")
                        {
                            rpnEvaluate.Push(DateTime.Today.Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TODAY_NOYEAR")
                        {
                            // AddYears(1 - Year) moves today into year 1 with the same month and
                            // day, giving a ticks value that does not depend on the current year.
                            rpnEvaluate.Push(DateTime.Today.AddYears(1 - DateTime.Today.Year).Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "DAY")
                        {
                            rpnEvaluate.Push(DateTime.Today.Day.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "MONTH")
                        {
                            rpnEvaluate.Push(DateTime.Today.Month.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "YEAR")
                        {
                            rpnEvaluate.Push(DateTime.Today.Year.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TOMORROW")
                        {
                            rpnEvaluate.Push(DateTime.Today.AddDays(1).Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "AFTERTOMORROW")
                        {
                            rpnEvaluate.Push(DateTime.Today.AddDays(2).Ticks.ToString());
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "MONDAY")
                        {
                            // Weekdays are numbered 1 for Monday through 7 for Sunday.
                            rpnEvaluate.Push("1");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "TUESDAY")
                        {
                            rpnEvaluate.Push("2");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "WEDNESDAY")
                        {
                            rpnEvaluate.Push("3");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "THURSDAY")
                        {
                            rpnEvaluate.Push("4");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "FRIDAY")
                        {
                            rpnEvaluate.Push("5");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "SATURDAY")
                        {
                            rpnEvaluate.Push("6");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "SUNDAY")
                        {
                            rpnEvaluate.Push("7");
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "EVERYMINUTE")
                        {
                            // EVERYMINUTE and INTERVAL are handled entirely by rpnEvaluate;
                            // INTERVAL also gets keywordIntervalValueTrue.
                            correctSyntax = rpnEvaluate.EveryMinute();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "INTERVAL")
                        {
                            // The boolean returned is taken as the syntax result, as for the other
                            // operators.
                            correctSyntax = rpnEvaluate.Function_Interval(keywordIntervalValueTrue);
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "+")
                        {
                            correctSyntax = rpnEvaluate.Function_Sum();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "-")
                        {
                            correctSyntax = rpnEvaluate.Function_Sub();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "*")
                        {
                            correctSyntax = rpnEvaluate.Function_Mul();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "/")
                        {
                            correctSyntax = rpnEvaluate.Function_Div();
                        }
                        else if (arrayRPNFields[arrayRPNFieldsPosition] == "ABS")
                        {
                            correctSyntax = rpnEvaluate.Function_Abs();
                        }
                        else if (BIG.Static.BIG.IsValidGuidAddress(arrayRPNFields[arrayRPNFieldsPosition]))
                        {
                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                        }
                        else
                        {
                            // Anything else is tried as a date, then as a time, then as a number,
                            // and is otherwise pushed as it stands. Four or more '-' parts match
                            // no branch, so nothing is pushed for that token.
                            String[] arrayOfData = arrayRPNFields[arrayRPNFieldsPosition].Split('-');
                            try
                            {
                                // Three parts are parsed with ITCultureInfo as day-month-year and
                                // pushed as ticks.
                                if (arrayOfData.Length == 3) // Data in format day-month-year
                                {
                                    DateTime tmpDT = Convert.ToDateTime(arrayRPNFields[arrayRPNFieldsPosition], BIG.Static.BIG.ITCultureInfo());
                                    rpnEvaluate.Push(tmpDT.Ticks.ToString());
                                }
                                else if (arrayOfData.Length == 2) // Data in format day-mounth
                                {
                                    // Two parts give day and month in the current year. A negative
                                    // number such as "-5" also splits into two parts, "" and "5";
                                    // Convert.ToInt32("") throws, and the outer catch pushes "-5"
                                    // as text.
                                    DateTime tmpDT = new DateTime(DateTime.Now.Year, Convert.ToInt32(arrayOfData[1]), Convert.ToInt32(arrayOfData[0]));
                                    rpnEvaluate.Push(tmpDT.Ticks.ToString());
                                }
                                else if (arrayOfData.Length < 2)
                                {
                                    // Without '-', the token is tried as a time split on ':'.
                                    arrayOfData = arrayRPNFields[arrayRPNFieldsPosition].Split(':');
                                    if (arrayOfData.Length == 3) // Data in format ore:minuti:secondi
                                    {
                                        try
                                        {
                                            // For h:m:s the seconds are dropped, because the
                                            // TimeSpan is built with 0 seconds, so "08:15:40"
                                            // gives the same ticks as "08:15".
                                            rpnEvaluate.Push(Math.Round(Convert.ToDouble((new TimeSpan(Convert.ToInt32(arrayOfData[0]), Convert.ToInt32(arrayOfData[1]), 0)).Ticks)).ToString());
                                        }
                                        catch
                                        {
                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                        }
                                    }
                                    else if (arrayOfData.Length == 2) // Data in format ore:minuti
                                    {
                                        try
                                        {
                                            rpnEvaluate.Push(Math.Round(Convert.ToDouble((new TimeSpan(Convert.ToInt32(arrayOfData[0]), Convert.ToInt32(arrayOfData[1]), 0)).Ticks)).ToString());
                                        }
                                        catch
                                        {
                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                        }
                                    }
                                    else
                                    {
                                        // A plain token is tried as a number with '.' as the
                                        // decimal separator; words fail here and are pushed
                                        // unchanged.
                                        try
                                        {
                                            System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();

                                            nfi.NumberDecimalSeparator = ".";

                                            Double ConvertedValue = Convert.ToDouble(arrayRPNFields[arrayRPNFieldsPosition], nfi);

                                            // The number is written back in the current culture
                                            // and any ',' is replaced with '.'. For example "3.50"
                                            // becomes 3.5 and then "3.5" whether the culture
                                            // prints "3.5" or "3,5".
                                            String TextConverted = ConvertedValue.ToString().Replace(",", ".");

                                            rpnEvaluate.Push(TextConverted);
                                        }
                                        catch (Exception)
                                        {
                                            // Text that is not a number, such as an unknown word,
                                            // goes onto the stack as it is.
                                            rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                                        }
                                    }
                                }

                            }
                            catch
                            {
                                // Any failure in the date or time parsing above pushes the
                                // original token, so no token makes the walk fail by itself.
                                rpnEvaluate.Push(arrayRPNFields[arrayRPNFieldsPosition]);
                            }
                        }

                        // The log names the index of the token that failed; the position is
                        // advanced afterwards, but the loop condition then stops the walk.
                        if (!correctSyntax)
                        {
                            this.bigLogger.Log(99, base.Description + " - Check logic function syntax: wrong parameter index " + arrayRPNFieldsPosition + " (" + arrayRPNFields[arrayRPNFieldsPosition] + ")!");
                        }

                        // Advanced after every token, so a normal walk ends with the position one
                        // past the last token.
                        arrayRPNFieldsPosition++;
                    }

                    // A valid function leaves exactly one value. For example "A B" leaves two, and
                    // any count other than one marks the syntax wrong, which blocks later
                    // evaluations until the function is set again.
                    if (rpnEvaluate.StackCount != 1)
                    {
                        bigLogger.Log(99, "Error occured during logic evaluation! Check logic function syntax! (rpnEvaluate.StackCount = " + rpnEvaluate.StackCount + ")");
                        // From now on the logic only logs until LogicFunctionToEvaluate is set
                        // again.
                        correctSyntax = false;
                    }
                    else
                    {
                        if (correctSyntax == true)
                        {
                            // Popping leaves the stack empty, ready for the next fresh run.
                            evaluationValue = rpnEvaluate.Pop();
                        }
                        // The walk is complete, so the next Evaluate call starts from the first
                        // token.
                        continueEvaluate = false;
                    }
                }
                catch (Exception Ex)
                {
                    this.bigLogger.Log(99, this.GetType().Name, "BIGLogicEvaluateCycle - Evaluation loop  - Logic ID " + this.ID + " - arrayRPNFieldsPosition=" + arrayRPNFieldsPosition.ToString(), Ex.Message);
                }
            }
            catch (Exception Ex)
            {
                this.bigLogger.Log(99, this.GetType().Name, "BIGLogicEvaluateCycle - Logic ID " + this.ID, Ex.Message);
            }
        }

        /// <summary>
        /// Verify if someone is in the selected room
        /// </summary>
        /// <param name="IDEnvironment"></param>
        /// <returns>true if someone is in</returns>
        private bool SomeoneInRoom(int IDEnvironment)
        {
            // Stays false unless one of the checks below finds a holder; errors and unhandled
            // manufacturer systems also give false.
            bool tmpSomeoneInRoom = false;

            try
            {
                // Get Environment ManufacturerSystem
                BIG.Static.Enum.ManufacturerSystem ManufacturerSystem = bigQuery.GetAccessManufacturerSystemByEnvironmentID(IDEnvironment);

                // Only MELVETO_6000 environments are checked; every other system reports an empty
                // room.
                if (ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.MELVETO_6000)
                {
                    // Search Addresses
                    int IDKnowDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.BIGLIGHT_6000, BIG.Static.Enum.ManufacturerSystem.MELVETO_6000, 14453);
                    // One address per access type from HolderPID_AccessType1 to
                    // HolderPID_AccessType7, each resolved through UserLoggedTree when the
                    // environment has that property for the found device.
                    Address AddressPIDAccessType1 = null;
                    Address AddressPIDAccessType2 = null;
                    Address AddressPIDAccessType3 = null;
                    Address AddressPIDAccessType4 = null;
                    Address AddressPIDAccessType5 = null;
                    Address AddressPIDAccessType6 = null;
                    Address AddressPIDAccessType7 = null;
                    BIGAddressDB BIGAddress = null;

                    // BIGAddress is reused across all seven lookups; each assignment runs only
                    // when its own lookup reports success.
                    if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType1", IDKnowDevice, ref BIGAddress))
                    {
                        AddressPIDAccessType1 = bigSrv3.UserLoggedTree.Address2Address(BIGAddress.InstanceGUID, BIGAddress.Address);
                    }
                    if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType2", IDKnowDevice, ref BIGAddress))
                    {
                        AddressPIDAccessType2 = bigSrv3.UserLoggedTree.Address2Address(BIGAddress.InstanceGUID, BIGAddress.Address);
                    }
                    if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType3", IDKnowDevice, ref BIGAddress))
                    {
                        AddressPIDAccessType3 = bigSrv3.UserLoggedTree.Address2Address(BIGAddress.InstanceGUID, BIGAddress.Address);
                    }
                    if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType4", IDKnowDevice, ref BIGAddress))
                    {
                        AddressPIDAccessType4 = bigSrv3.UserLoggedTree.Address2Address(BIGAddress.InstanceGUID, BIGAddress.Address);
                    }
                    if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType5", IDKnowDevice, ref BIGAddress))
                    {
                        AddressPIDAccessType5 = bigSrv3.UserLoggedTree.Address2Address(BIGAddress.InstanceGUID, BIGAddress.Address);
                    }
                    if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType6", IDKnowDevice, ref BIGAddress))
                    {
                        AddressPIDAccessType6 = bigSrv3.UserLoggedTree.Address2Address(BIGAddress.InstanceGUID, BIGAddress.Address);
                    }
                    if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, "HolderPID_AccessType7", IDKnowDevice, ref BIGAddress))
                    {
                        AddressPIDAccessType7 = bigSrv3.UserLoggedTree.Address2Address(BIGAddress.InstanceGUID, BIGAddress.Address);
                    }

                    // Check test in sequence
                    if (AddressPIDAccessType1 != null && AddressPIDAccessType1.ValueAssigned)
                    {
                        // Access type 1 is checked first and returns at once when its value text
                        // is "1".
                        if (AddressPIDAccessType1.Value != null && AddressPIDAccessType1.Value.ToString() == "1")
                            return true;
                    }

                    // Of types 2 to 7, only the first one that was found and has an assigned value
                    // is examined; the later ones are skipped even if that value is not "1".
                    if (AddressPIDAccessType2 != null && AddressPIDAccessType2.ValueAssigned)
                    {
                        if (AddressPIDAccessType2.Value != null && AddressPIDAccessType2.Value == "1")
                            tmpSomeoneInRoom = true;
                    }
                    else if (AddressPIDAccessType3 != null && AddressPIDAccessType3.ValueAssigned)
                    {
                        if (AddressPIDAccessType3.Value != null && AddressPIDAccessType3.Value == "1")
                            tmpSomeoneInRoom = true;
                    }
                    else if (AddressPIDAccessType4 != null && AddressPIDAccessType4.ValueAssigned)
                    {
                        if (AddressPIDAccessType4.Value != null && AddressPIDAccessType4.Value == "1")
                            tmpSomeoneInRoom = true;
                    }
                    else if (AddressPIDAccessType5 != null && AddressPIDAccessType5.ValueAssigned)
                    {
                        if (AddressPIDAccessType5.Value != null && AddressPIDAccessType5.Value == "1")
                            tmpSomeoneInRoom = true;
                    }
                    else if (AddressPIDAccessType6 != null && AddressPIDAccessType6.ValueAssigned)
                    {
                        if (AddressPIDAccessType6.Value != null && AddressPIDAccessType6.Value == "1")
                            tmpSomeoneInRoom = true;
                    }
                    else if (AddressPIDAccessType7 != null && AddressPIDAccessType7.ValueAssigned)
                    {
                        if (AddressPIDAccessType7.Value != null && AddressPIDAccessType7.Value == "1")
                            tmpSomeoneInRoom = true;
                    }
                }
                else
                {
                    // Any system other than MELVETO_6000 counts as an empty room.
                    tmpSomeoneInRoom = false; //BIGLIGHT_7000 and HACTL not managed
                }
            }
            catch (Exception Ex)
            {
                this.bigLogger.Log(99, this.GetType().Name, "SomeoneInRoom", Ex.Message);
                // A failed lookup counts as an empty room, which lets preconditioning go ahead.
                tmpSomeoneInRoom = false;
            }

            // Read by BIGLogicEvaluationValueChange, where an empty room is a condition for
            // preconditioning.
            return tmpSomeoneInRoom;
        }

        /// <summary>
        /// Event for change of the logic evaluation value
        /// </summary>
        public void BIGLogicEvaluationValueChange(int IDReservation = 0)
        {
            // The longest delay, in the units used by ExecCommands and by Scenario.Duration / 10,
            // among the true commands and scenarios. Preconditioning-end uses it to schedule the
            // next reservation's logic after them.
            int ElapsedTime = 0;

            try
            {
                SelraLio TmpReservation = null;

                string tmpNotificationText = "";

                // The true branch may run true commands and scenarios and handle preconditioning;
                // the false branch runs false commands. Notification and logging, chosen by Kind,
                // follow in both cases.
                if (this.currentValue == true)
                {
                    // A precedence-value logic never runs true commands; the other kinds run them
                    // unless a preconditioning check below turns them off.
                    bool ExecuteTrueCommands = (this.Kind != BIGLogicKind.BIGLOGIC_PRECEDENCE_VALUE);

                    // Preconditioning is one-shot: whatever the checks decide, the logic is
                    // deactivated and saved at the end of this block.
                    if (this.Kind == BIGLogicKind.BIGLOGIC_PRECONDITIONING)
                    {
                        // The reservation linked to this logic is tried first; IDReservation is
                        // used only when no such reservation is found and it is positive.
                        if (bigQuery.GetReservationByPreconditioningID(this.ID, ref TmpReservation) == false && IDReservation > 0)
                        {
                            bigQuery.GetReservationByID(IDReservation, ref TmpReservation);
                        }

                        if (TmpReservation != null)
                        {
                            // Without IgnoreReservationState, only Booked or CheckIn reservations
                            // go ahead.
                            if (ignoreReservationState || TmpReservation.State == ReservationState.Booked || TmpReservation.State == ReservationState.CheckIn)
                            {
                                // Needs a positive environment with nobody in it, as reported by
                                // SomeoneInRoom.
                                if (base.IDEnvironment > 0 && SomeoneInRoom(base.IDEnvironment) == false)
                                {
                                    int IDReservationOnNextTurnover = TmpReservation.ID;
                                    // The true commands run only when ReservationCanBeBooked
                                    // returns true for the one-minute window starting now, given
                                    // this reservation's ID.
                                    ExecuteTrueCommands = bigQuery.ReservationCanBeBooked(DateTime.Now, DateTime.Now.AddMinutes(1), base.IDEnvironment, IDReservationOnNextTurnover, ReservationState.Booked);
                                    if (ExecuteTrueCommands == false)
                                    {
                                        this.bigLogger.Log(99, "CANNOT START PRECONDITIONING LOGIC FOR RESERVATION ID=" + TmpReservation.ID + " BECAUSE NEXT RESERVATION PRESENT.");
                                    }
                                }
                                else
                                {
                                    if (base.IDEnvironment > 0)
                                    {
                                        this.bigLogger.Log(99, "CANNOT START PRECONDITIONING LOGIC FOR RESERVATION ID=" + TmpReservation.ID + " BECAUSE SOMEONE IN ROOM.");
                                    }
                                    else
                                    {
                                        this.bigLogger.Log(99, "CANNOT START PRECONDITIONING LOGIC ID=" + this.ID + " BECAUSE RELATED ID_ENVIRONMENT <= 0.");
                                    }
                                    ExecuteTrueCommands = false;
                                }
                            }
                            else
                            {
                                this.bigLogger.Log(99, "CANNOT START PRECONDITIONING LOGIC FOR RESERVATION ID=" + TmpReservation.ID + " BECAUSE STATE IS NOT BOOKED OR CHECK-IN (AND NOT IGNORING RESERVATION STATE).");
                                ExecuteTrueCommands = false;
                            }
                        }
                        else
                        {
                            this.bigLogger.Log(99, "CANNOT START PRECONDITIONING LOGIC ID=" + this.id + " BECAUSE RELATED RESERVATION NOT FOUND.");
                            ExecuteTrueCommands = false;
                        }

                        // Deactivated after one evaluation, so the same preconditioning is not
                        // repeated; SaveChanges stores this.
                        base.Active = false;
                        this.Updated = true;
                        this.SaveChanges("System");
                    }
                    else if (this.Kind == BIGLogicKind.BIGLOGIC_PRECONDITIONING_END)
                    {
                        // Without a positive environment, no checks are made and the true commands
                        // run; the logic is still deactivated.
                        if (base.IDEnvironment > 0)
                        {
                            // When no reservation ID is passed, the one linked to this logic's
                            // preconditioning end is used, and TmpReservation is filled for the
                            // next-reservation step below.
                            if (IDReservation < 1)
                            {
                                if (bigQuery.GetReservationByPreconditioningEndID(this.ID, ref TmpReservation))
                                {
                                    IDReservation = TmpReservation.ID;
                                }
                            }

                            bool SomeoneInSelectedReservation = false;
                            if (IDReservation > 0)
                            {
                                // The name aside, this holds the result of ReservationCanBeBooked
                                // for the coming minute, with or without a reservation ID.
                                SomeoneInSelectedReservation = bigQuery.ReservationCanBeBooked(DateTime.Now, DateTime.Now.AddMinutes(1), base.IDEnvironment, IDReservation, ReservationState.Booked);
                            }
                            else
                            {
                                SomeoneInSelectedReservation = bigQuery.ReservationCanBeBooked(DateTime.Now, DateTime.Now.AddMinutes(1), base.IDEnvironment);
                            }

                            // When it returns false, the true commands are skipped and only a log
                            // line is written.
                            if (SomeoneInSelectedReservation)
                            {
                                BIGEnvironmentDB BIGEnvironment = null;
                                if (this.bigQuery.GetEnvironmentByID(this.IDEnvironment, ref BIGEnvironment))
                                {
                                    // Only ThermostatControlPanel mode resets the thermostats
                                    // directly, clears the preconditioning flag and skips the true
                                    // commands; in other modes the true commands run.
                                    if (BIGEnvironment.PreConditioningEnd_Mode == PreConditioningMode.ThermostatControlPanel)
                                    {
                                        this.bigQuery.UpdateThermostatDevicesOnCheckout(BIGEnvironment.ID, this.idMelvetoThermostatDevice, this.idMelvetoDoubleThermostatDevice, this.idMelvetoThermostatTouchDevice, this.idMelvetoThermostatTouch21814Device, this.idMelvetoThermostatTouch2972Device, "System");

                                        bigQuery.ExecuteNonQueryRequest(@"UPDATE ENVIRONMENT SET PRECONDITIONING_IN_PROGRESS=0 WHERE ID=" + IDEnvironment, 30);

                                        // Skips the true commands, since the thermostat update
                                        // above has already been done.
                                        ExecuteTrueCommands = false;

                                        long Elapsed;
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", BIGEnvironment.InstanceGUID, 0, "STRING", out Elapsed, BIGServer3.Priority.prLow, "");
                                    }
                                }
                            }
                            else
                            {
                                this.bigLogger.Log(99, "CANNOT START PRECONDITIONING_END LOGIC FOR RESERVATION ID=" + IDReservation + " ON ENVIRONMENT ID " + base.IDEnvironment + " BECAUSE NEXT RESERVATION PRESENT.");
                                ExecuteTrueCommands = false;
                            }
                        }

                        // Preconditioning end is also one-shot, whatever the checks decided.
                        base.Active = false;
                        this.Updated = true;
                        this.SaveChanges("System");
                    }

                    // Runs true commands and scenarios only if no check above turned them off.
                    if (ExecuteTrueCommands)
                    {
                        // Masking: for example with EvaluationMaskingTime 60 and a last run at
                        // time t, a new run at t + 30 s is skipped. The timestamp is shared with
                        // the false branch, and OnBIGLogicEvaluateCycleEnd resets it on every
                        // change of value.
                        if (this.lastScenarioExecutionTimeStamp.AddSeconds(this.EvaluationMaskingTime).CompareTo(DateTime.Now) <= 0)
                        {
                            // Stamped before anything runs, so a failure below still counts as a
                            // run for masking.
                            this.lastScenarioExecutionTimeStamp = DateTime.Now;

                            if (this.Kind == BIGLogicKind.BIGLOGIC_PRECONDITIONING)
                            {
                                // PRECONDITIONING_IN_PROGRESS is 1 after a preconditioning start
                                // and 0 after a preconditioning end.
                                this.bigQuery.ExecuteNonQueryRequest(@"UPDATE ENVIRONMENT SET PRECONDITIONING_IN_PROGRESS=1 WHERE ID=" + this.IDEnvironment, 30);
                            }
                            else if (this.Kind == BIGLogicKind.BIGLOGIC_PRECONDITIONING_END)
                            {
                                this.bigQuery.ExecuteNonQueryRequest(@"UPDATE ENVIRONMENT SET PRECONDITIONING_IN_PROGRESS=0 WHERE ID=" + this.IDEnvironment, 30);
                            }

                            // ExecCommands returns the largest delay among the command entries,
                            // which starts ElapsedTime.
                            if (this.TrueCommands.Length > 0)
                            {
                                // The false branch runs its commands the same way but discards the
                                // returned delay.
                                ElapsedTime = ExecCommands(this.TrueCommands);
                            }

                            BIGServer3.Scenario ScenarioA = null;
                            // Each scenario is both announced through the event and looked up
                            // here, so that its length can extend ElapsedTime.
                            for (Int32 i = 0; i < this.arrayIDScenarioTrue.Count; i++)
                            {
                                if(ScenarioExecutionRequest != null)
                                {
                                    ScenarioExecutionRequest(arrayIDScenarioTrue[i], bigSrv3.GUID());
                                }

                                // A null result only skips the duration step; the event has
                                // already been raised.
                                ScenarioA = bigSrv3.GetScenarioByDBID(arrayIDScenarioTrue[i], true);
                                if (ScenarioA != null)
                                {
                                    ScenarioA.LoadCommands();
                                    // Duration is divided by 10 with integer division, so 305
                                    // gives 30, and ElapsedTime keeps the larger of it and the
                                    // current value.
                                    if (ScenarioA.Duration / 10 > ElapsedTime)
                                    {
                                        ElapsedTime = ScenarioA.Duration / 10;
                                    }
                                }
                            }
                            ScenarioA = null;
                        }
                    }

                    // This runs even when the true commands were skipped, but only when
                    // TmpReservation was filled by the lookup, that is when no positive
                    // IDReservation was passed.
                    if (this.Kind == BIGLogicKind.BIGLOGIC_PRECONDITIONING_END)
                    {
                        if (TmpReservation != null)
                        {
                            SelraLio NextReservation = null;
                            BIGEnvironmentDB NextEnvironment = null;
                            // Looks for the reservation that follows the one ending now, to start
                            // its preconditioning if it is due.
                            if (bigQuery.GetFirstReservationAfter(TmpReservation, ref NextReservation))
                            {
                                // Only a next reservation that has a preconditioning logic is
                                // considered.
                                if (NextReservation.IDBigLogicPreconditioning > 0)
                                {
                                    if (bigQuery.GetEnvironmentByID(NextReservation.IDEnvironment, ref NextEnvironment))
                                    {
                                        // Preconditioning is due once now is at or after the
                                        // arrival minus the environment's PreConditioning_Minutes.
                                        DateTime PreconditioningTime = NextReservation.ArrivalDate.AddMinutes(NextEnvironment.PreConditioning_Minutes * -1);
                                        if (DateTime.Compare(DateTime.Now, PreconditioningTime) >= 0)
                                        {
                                            // Adds 5 to the wait. For example, commands and
                                            // scenarios ending at 30 give 35, and the request
                                            // below is then sent with delay 350.
                                            ElapsedTime += 5; // Wait for preconditioning load
                                            
                                            //Enablle next reservation preconditioning
                                            long Elapsed;
                                            // The value is "logicID|True|reservationID", since
                                            // true.ToString() is "True"; the delay is ElapsedTime
                                            // × 10, so the next preconditioning starts after this
                                            // logic's commands.
                                            bigSrv3.Refresh(
                                                "11111111-1111-1111-1111-111111111111",
                                                "RESERVED_REQUEST_EXECLOGIC",
                                                NextReservation.IDBigLogicPreconditioning.ToString() + "|"
                                                + true.ToString() + "|"
                                                + NextReservation.ID.ToString(),
                                                ElapsedTime * 10,
                                                "STRING",
                                                out Elapsed,
                                                BIGServer3.Priority.prLow,
                                                ""
                                                );
                                        }
                                    }
                                    NextEnvironment = null;
                                }
                            }
                            NextReservation = null;
                        }
                    }
                }
                else if (this.currentValue == false)
                {
                    // Precedence-value logics run no false commands or scenarios, but still reach
                    // CheckActivationForPreconditioning.
                    if (this.Kind != BIGLogicKind.BIGLOGIC_PRECEDENCE_VALUE)
                    {
                        // The same masking as the true branch, with the same shared timestamp.
                        if (this.lastScenarioExecutionTimeStamp.AddSeconds(this.EvaluationMaskingTime).CompareTo(DateTime.Now) <= 0)
                        {
                            this.lastScenarioExecutionTimeStamp = DateTime.Now;

                            if (this.FalseCommands.Length > 0)
                            {
                                // False scenarios are only announced through the event; unlike the
                                // true branch, they are not looked up for their duration.
                                ExecCommands(this.FalseCommands);
                            }


                            // arrayIDScenarioFalse must already exist, as PopulateIDScenarios
                            // creates it; with a null list the loop throws and the rest of the
                            // method is skipped.
                            for (Int32 i = 0; i < this.arrayIDScenarioFalse.Count; i++)
                            {
                                if (ScenarioExecutionRequest != null)
                                {
                                    ScenarioExecutionRequest(arrayIDScenarioFalse[i], bigSrv3.GUID());
                                }
                            }
                        }
                    }

                    // Runs on every false result, so a preconditioning logic whose configured
                    // moment has passed is deactivated even when its commands were masked.
                    CheckActivationForPreconditioning();
                }

                // What follows depends on Kind: precedence-value logics solve another logic's
                // alarm, alarm logics open or solve their own, and other kinds notify and
                // optionally log.
                if (this.Kind == BIGLogicKind.BIGLOGIC_PRECEDENCE_VALUE)
                {
                    // Only a true result does anything for a precedence-value logic; a false
                    // result sends no notification and writes no log.
                    if (this.currentValue == true)
                    {
                        this.lastNotificationWithAudio_Timestamp_True = DateTime.MinValue;
                        this.lastNotificationWithBalloon_Timestamp_True = DateTime.MinValue;
                        this.lastNotificationWithMail_Timestamp_True = DateTime.MinValue;
                        this.lastNotificationWithPageJump_Timestamp_True = DateTime.MinValue;
                        this.lastNotificationWithPopup_Timestamp_True = DateTime.MinValue;
                        this.lastNotificationWithReport_Timestamp_True = DateTime.MinValue;
                        this.lastNotificationWithSMS_Timestamp_True = DateTime.MinValue;
                        this.lastNotificationWithSIP_Timestamp_True = DateTime.MinValue;
                        this.lastNotificationWithPush_Timestamp_True = DateTime.MinValue;

                        if (this.runningAsBIG)
                        {
                            tmpNotificationText = "Allarme rientrato.";
                        }
                        else
                        {
                            tmpNotificationText = "Alarm solved (reset address).";
                        }

                        // Counts the unsolved log entries of the reset logic at its earliest
                        // unsolved timestamp. The count is taken before LogBIGLogic solves them,
                        // so it reflects the state before this reset.
                        string SQLQuery = "SELECT COUNT(BIGLOGICS_LOG.[ID]) FROM BIGLOGICS_LOG WHERE ID_BIGLogic=" + this.resetOfLogicID + " AND [STATE]<" + ((int)BIG.Static.Enum.BIGLogicLogState.BIGLOGIC_STATE_SOLVED).ToString() +
                                        " AND BIGLOGICS_LOG.[TIMESTAMP]=(SELECT MIN([TIMESTAMP]) FROM BIGLOGICS_LOG log2 WHERE BIGLOGICS_LOG.ID_BIGLogic=log2.ID_BIGLogic AND log2.[STATE]<" + ((int)BIG.Static.Enum.BIGLogicLogState.BIGLOGIC_STATE_SOLVED).ToString() + ")";
                        // NotSolved stays greater than 0 if any unsolved entry existed before the
                        // reset.
                        int NotSolved = Convert.ToInt32(bigQuery.GetScalarRequestValue(SQLQuery));

                        // LogBIGLogic takes its solve path because Kind is precedence value and
                        // the result is true. It solves the entries of resetOfLogicID, returns the
                        // note, and replaces tmpNotificationText with the stored note when nothing
                        // was left to solve.
                        this.LogBIGLogic(this.resetOfLogicID, tmpNotificationText, DateTime.Now, out tmpNotificationText);

                        long Elapsed;
                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM_TRIP", this.resetOfLogicID, 0, "STRING", out Elapsed, BIGServer3.Priority.prLow, "");

                        // se fuori dal BIG non notifico allarme rientrato se solved
                        if ((this.runningAsBIG == false || NotSolved > 0) && OnNotificationRequest != null)
                        {
                            // The notification carries resetOfLogicID, but the alarm type, kind
                            // and description of this logic.
                            OnNotificationRequest(this.resetOfLogicID, this.IDTypeAlarm, this.Kind, this.Description, tmpNotificationText, DateTime.Now, this.currentValue);
                        }
                    }
                }
                else if (this.Kind == BIGLogicKind.BIGLOGIC_ALARM)
                {
                    // A true result opens a new log entry; a false result solves the open ones,
                    // subject to the reset-address rules.
                    if (this.currentValue == true)
                    {
                        String tmpNote;
                        // Passes an empty note, so the notification below also has empty text.
                        LogBIGLogic(this.ID, "", DateTime.Now, out tmpNote);

                        long tmpElapsed;
                        // Queste righe hanno senso solo se il BIG è attivo, altrimetni scattano negli altri server anche se allarmi vecchi da annullare.
                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM", this.ID, 0, "STRING", out tmpElapsed, BIGServer3.Priority.prLow, "");

                        // Counts entries in the solve-later state at their earliest timestamp,
                        // meaning someone is already working on an earlier instance of this alarm.
                        string SQLQuery = "SELECT COUNT(BIGLOGICS_LOG.[ID]) FROM BIGLOGICS_LOG WHERE ID_BIGLogic=" + this.ID + " AND [STATE]=" + ((int)BIG.Static.Enum.BIGLogicLogState.BIGLOGIC_STATE_ONLY_SOLVE_LATER).ToString() +
                                        " AND BIGLOGICS_LOG.[TIMESTAMP]=(SELECT MIN([TIMESTAMP]) FROM BIGLOGICS_LOG log2 WHERE BIGLOGICS_LOG.ID_BIGLogic=log2.ID_BIGLogic AND log2.[STATE]=" + ((int)BIG.Static.Enum.BIGLogicLogState.BIGLOGIC_STATE_ONLY_SOLVE_LATER).ToString() + ")";
                        // When it is greater than 0 and running as BIG, the notification is
                        // suppressed; LogBIGLogic has also marked the new entry as solve-later.
                        int HasOlderOpenedBIGLogicLog = Convert.ToInt32(bigQuery.GetScalarRequestValue(SQLQuery));

                        // Se fuori dal BIG non notifico allarmi già aperti! Sia new che running non è affidabile! In questo caso devo impostarlo a Closed
                        if ((this.runningAsBIG == false || HasOlderOpenedBIGLogicLog == 0) && OnNotificationRequest != null)
                        {
                            OnNotificationRequest(this.ID, this.IDTypeAlarm, this.Kind, this.Description, tmpNotificationText, DateTime.Now, this.currentValue);
                        }
                    }
                    else // == false
                    {
                        // Solved here when running as BIG, when any of the reset instance GUID,
                        // address or value is empty, or when HaveResetLogic is false; otherwise
                        // the alarm stays open and nothing is sent.
                        if (this.runningAsBIG == true || this.ResetInstanceGuid.Length == 0 || this.ResetAddress.Length == 0 || this.ResetValue.Length == 0 || this.haveResetLogic == false)
                        {
                            this.lastNotificationWithAudio_Timestamp_True = DateTime.MinValue;
                            this.lastNotificationWithBalloon_Timestamp_True = DateTime.MinValue;
                            this.lastNotificationWithMail_Timestamp_True = DateTime.MinValue;
                            this.lastNotificationWithPageJump_Timestamp_True = DateTime.MinValue;
                            this.lastNotificationWithPopup_Timestamp_True = DateTime.MinValue;
                            this.lastNotificationWithReport_Timestamp_True = DateTime.MinValue;
                            this.lastNotificationWithSMS_Timestamp_True = DateTime.MinValue;
                            this.lastNotificationWithSIP_Timestamp_True = DateTime.MinValue;
                            this.lastNotificationWithPush_Timestamp_True = DateTime.MinValue;

                            String tmpNote;
                            // Counted before LogBIGLogic solves the entries, so the notification
                            // condition below sees whether anything was still open.
                            string SQLQuery = "SELECT COUNT(BIGLOGICS_LOG.[ID]) FROM BIGLOGICS_LOG WHERE ID_BIGLogic=" + this.ID + " AND [STATE]<" + ((int)BIG.Static.Enum.BIGLogicLogState.BIGLOGIC_STATE_SOLVED).ToString() +
                                            " AND BIGLOGICS_LOG.[TIMESTAMP]=(SELECT MIN([TIMESTAMP]) FROM BIGLOGICS_LOG log2 WHERE BIGLOGICS_LOG.ID_BIGLogic=log2.ID_BIGLogic AND log2.[STATE]<" + ((int)BIG.Static.Enum.BIGLogicLogState.BIGLOGIC_STATE_SOLVED).ToString() + ")";
                            int NotSolved = Convert.ToInt32(bigQuery.GetScalarRequestValue(SQLQuery));

                            if (this.runningAsBIG)
                            {
                                tmpNote = "Allarme rientrato.";
                            }
                            else
                            {
                                tmpNote = "Alarm solved.";
                            }
                            // The solve path of LogBIGLogic is taken because Kind is alarm and the
                            // result is false; tmpNote comes back as the stored note when nothing
                            // was left to solve.
                            LogBIGLogic(this.ID, tmpNote, DateTime.Now, out tmpNote);

                            long tmpElapsed;
                            // Queste righe hanno senso solo se il BIG è attivo, altrimetni scattano negli altri server anche se allarmi vecchi da annullare.
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_ALARM_TRIP", this.ID, 0, "STRING", out tmpElapsed, BIGServer3.Priority.prLow, "");

                            // se fuori dal BIG non notifico allarme rientrato se solved
                            if ((this.runningAsBIG == false || NotSolved > 0) && OnNotificationRequest != null)
                            {
                                OnNotificationRequest(this.ID, this.IDTypeAlarm, this.Kind, this.Description, tmpNote, DateTime.Now, this.currentValue);
                            }
                        }
                    }
                }
                else
                {
                    // Other kinds always notify with empty text, whatever the result.
                    if (OnNotificationRequest != null)
                    {
                        OnNotificationRequest(this.ID, this.IDTypeAlarm, this.Kind, this.Description, tmpNotificationText, DateTime.Now, this.currentValue);
                    }

                    // Logging for these kinds depends on the stored Log flag: true results are
                    // always logged.
                    if (this.Log == true)
                    {
                        if (this.currentValue == true)
                        {
                            String tmpNote;
                            LogBIGLogic(this.ID, "", DateTime.Now, out tmpNote);
                        }
                        else // == false
                        {
                            // False results are logged only for kinds outside this list;
                            // precedence value cannot reach here, since it took the first branch.
                            if (this.Kind != BIGLogicKind.BIGLOGIC_PRECONDITIONING &&
                                this.Kind != BIGLogicKind.BIGLOGIC_PRECONDITIONING_END &&
                                this.Kind != BIGLogicKind.BIGLOGIC_GENERIC &&
                                this.Kind != BIGLogicKind.BIGLOGIC_PRECEDENCE_VALUE)
                            {
                                String tmpNote;
                                LogBIGLogic(this.ID, "", DateTime.Now, out tmpNote);
                            }
                        }
                    }
                }

                TmpReservation = null;
            }
            catch (Exception Ex)
            {
                this.bigLogger.Log(99, this.GetType().Name, "BIGLogicEvaluationValueChange", Ex.Message);
            }
        }

        /// <summary>
        /// Record logic alarm in database
        /// </summary>
        /// <param name="SolutionNotes">notes to be stored with the event, ex: set note for "Alarm returned" description logic events</param>
        private void LogBIGLogic(int IDLogic, string SolutionNotes, DateTime Timestamp, out string SolutionNoteFromDB)
        {
            // Empty unless the solve path sets it.
            SolutionNoteFromDB = "";
            try
            {
                // Solve mode covers a precedence logic turning true, which acts on IDLogic (its
                // reset target), and an alarm turning false, which acts on itself; every other
                // case adds a new entry. The choice uses this logic's Kind even when IDLogic names
                // another logic.
                if ((this.Kind == BIGLogicKind.BIGLOGIC_PRECEDENCE_VALUE && this.currentValue == true) ||
                    (this.Kind == BIGLogicKind.BIGLOGIC_ALARM && this.currentValue == false))
                {
                    // I need to solve older open logs, if alarm is still in opened state change timestamp and saves notes.
                    List<BIGLogicLogDB> LogicLogsToSolve = null;
                    // Selects every entry of IDLogic below the solved state with a timestamp at or
                    // before the given time.
                    if (this.bigQuery.GetBIGLogicLogByWhereClause(
                        "ID_BIGLOGIC=" + IDLogic + " AND STATE<" + ((int)BIGLogicLogState.BIGLOGIC_STATE_SOLVED) + " AND BIGLOGICS_LOG.TIMESTAMP<=" + Conversion.DateTimeToSQL(Timestamp),
                        ref LogicLogsToSolve))
                    {
                        // Each entry is marked solved by "System" on this machine with the given
                        // notes, and saved on its own.
                        for (int i = 0; i < LogicLogsToSolve.Count; i++)
                        {
                            LogicLogsToSolve[i].State = BIGLogicLogState.BIGLOGIC_STATE_SOLVED;
                            LogicLogsToSolve[i].UserNameEdit = "System";
                            LogicLogsToSolve[i].Pcname = System.Environment.MachineName;
                            LogicLogsToSolve[i].TimestampSolution = Timestamp;
                            LogicLogsToSolve[i].Notes = SolutionNotes;
                            LogicLogsToSolve[i].SaveChanges("System");
                        }
                        LogicLogsToSolve.Clear();
                        LogicLogsToSolve = null;
                        // When entries were solved, the returned note is the one just written.
                        SolutionNoteFromDB = SolutionNotes;
                    }
                    else
                    {
                        // No log to modify and close, I need to look for the notes that were saved!
                        SolutionNoteFromDB = bigQuery.GetScalarRequestValue("SELECT TOP 1 ISNULL(NOTES,'') FROM BIGLOGICS_LOG WHERE ID_BIGLOGIC=" + IDLogic + " AND STATE=" + ((int)BIGLogicLogState.BIGLOGIC_STATE_SOLVED) + " AND TIMESTAMP<=" + Conversion.DateTimeToSQL(Timestamp) + " ORDER BY TIMESTAMP DESC");
                    }
                }
                else
                {
                    // A new entry, using this logic's connection string, logger and trace setting.
                    BIGLogicLogDB BIGLogicLog = new BIGLogicLogDB(ref this.bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);

                    BIGLogicLog.IDBIGLogic = IDLogic;
                    BIGLogicLog.IDTypeAlarm = base.IDTypeAlarm;
                    BIGLogicLog.IDEnvironment = base.IDEnvironment;

                    BIGLogicLog.Description = base.Description;
                    BIGLogicLog.TimeStamp = Timestamp;

                    // A new entry starts in the NONE state unless the solve-later check below
                    // changes it.
                    BIGLogicLog.State = BIGLogicLogState.BIGLOGIC_STATE_NONE;
                    BIGLogicLog.Kind = base.Kind;
                    BIGLogicLog.EvaluatedValue = this.currentValue;

                    // For a new alarm, an earlier entry still in the solve-later state makes the
                    // new one solve-later too, so that it follows the earlier instance.
                    if (this.Kind == BIGLogicKind.BIGLOGIC_ALARM && this.currentValue == true)
                    {
                        List<BIGLogicLogDB> LogicLogsToSolve = null;
                        // TOP 1 ordered by timestamp picks the oldest solve-later entry at or
                        // before the given time.
                        if (this.bigQuery.GetBIGLogicLogByQuery("SELECT TOP 1 BIGLOGICS_LOG.*,TYPE_ALARM.LEVEL FROM BIGLOGICS_LOG LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=BIGLOGICS_LOG.ID_TYPEALARM WHERE ID_BIGLOGIC=" + IDLogic + " AND STATE=" + ((int)BIGLogicLogState.BIGLOGIC_STATE_ONLY_SOLVE_LATER) + " AND BIGLOGICS_LOG.TIMESTAMP<=" + Conversion.DateTimeToSQL(Timestamp) + " ORDER BY BIGLOGICS_LOG.TIMESTAMP", ref LogicLogsToSolve))
                        {
                            BIGLogicLog.TimestampSolveLater = DateTime.Now;
                            // The note names the user from the earlier entry and its ID, so the
                            // new entry can be traced back to it.
                            BIGLogicLog.SolveLaterNotes = "User " + LogicLogsToSolve[0].SolveLaterUsername + " works over a previous instance of same alarm (idLogicLog " + LogicLogsToSolve[0].ID + ") with the same idLogic";
                            BIGLogicLog.SolveLaterUsername = "System";
                            BIGLogicLog.State = BIGLogicLogState.BIGLOGIC_STATE_ONLY_SOLVE_LATER;
                        }
                        LogicLogsToSolve.Clear();
                        LogicLogsToSolve = null;
                    }

                    // Saved with a null user name, unlike the solved entries, which use "System".
                    BIGLogicLog.SaveChanges(null);
                }
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, this.GetType().Name, "BigLogic_OnLogBIGLogic", Ex.Message);
            }
        }

        // Logic for automatic desactivation of logic for preconditioning or precheckout
        private void CheckActivationForPreconditioning()
        {
            try
            {
                // Applies only to the two preconditioning kinds; for any other kind this does
                // nothing.
                if (this.Kind == BIGLogicKind.BIGLOGIC_PRECONDITIONING || this.Kind == BIGLogicKind.BIGLOGIC_PRECONDITIONING_END)
                {
                    // Expects token 1 to be a day-month-year date and token 4 an
                    // hour:minute:second time; any other layout throws and is only logged, so the
                    // logic stays active.
                    string[] arrayDateDB = arrayRPNFields[1].Split('-');
                    string[] arrayTimeDB = arrayRPNFields[4].Split(':');

                    // Builds the moment as year from part 2, month from part 1 and day from part 0
                    // of the date, with hours, minutes and seconds from the time.
                    DateTime DateFromDB = new DateTime(Convert.ToInt32(arrayDateDB[2]), Convert.ToInt32(arrayDateDB[1]), Convert.ToInt32(arrayDateDB[0]), Convert.ToInt32(arrayTimeDB[0]), Convert.ToInt32(arrayTimeDB[1]), Convert.ToInt32(arrayTimeDB[2]));
                    // Only a moment strictly in the past deactivates the logic; the check runs on
                    // a false result.
                    if (DateTime.Compare(DateTime.Now, DateFromDB) > 0)
                    {
                        // Deactivation is saved as "System", so the logic is not evaluated again
                        // once it has been stored.
                        base.Active = false;
                        base.SaveChanges("System");
                    }
                }
            }
            catch (Exception Ex)
            {
                this.bigLogger.Log(99, this.GetType().Name, "CheckActivationForPreconditioning", Ex.Message);
            }
        }

        /// <summary>
        /// Runs the stored reset commands if they are not blank; the delay returned by ExecCommands
        /// is discarded.
        /// </summary>
        public void ExecBIGLogicResetCommands()
        {
            // A blank string skips ExecCommands, which would otherwise try to parse an empty
            // entry.
            if (this.ResetCommands.Trim().Length > 0)
            {
                ExecCommands(this.ResetCommands);
            }
        }

        public void ExecBIGLogicViewCommands()
        {
            // Same pattern for the stored view commands.
            if (this.ViewCommands.Trim().Length > 0)
            {
                ExecCommands(this.ViewCommands);
            }
        }

        /// <summary>
        /// Runs entries separated by '|', each of the form "address value... delay", and returns
        /// the largest delay. For example "A V1 V2 30" writes "V1 V2" to A with delay 30.
        /// </summary>
        private int ExecCommands(String Commands)
        {
            long Elapsed;
            String[] arrayCommands = null;
            String[] arrayDescription = null;

            int OutElapsed = 0;
            // A parse failure in any entry throws out of this method, so the entries after it are
            // not run; the callers catch the exception.
            arrayCommands = Commands.Split('|');
            for (int i = 0; i < arrayCommands.GetLength(0); i++)
            {
                arrayDescription = arrayCommands[i].Split(' ');

                String Addr;
                String InstanceGUID;

                // The first token is split into address and instance GUID by AddressSplit.
                BIG.Static.BIG.AddressSplit(arrayDescription[0], out Addr, out InstanceGUID);

                // The last token must be an integer delay. With only two tokens, the same token is
                // both value and delay: "A 5" writes "5" with delay 5.
                Int32 Elap = Convert.ToInt32(arrayDescription[arrayDescription.GetUpperBound(0)]);
                if (Elap > OutElapsed)
                {
                    OutElapsed = Elap;
                }
                // Middle tokens are joined with single spaces, so a value may contain spaces.
                String tmpValue = arrayDescription[1];
                for (int j = 2; j < arrayDescription.GetUpperBound(0); j++)
                {
                    tmpValue += " " + arrayDescription[j];
                }

                Priority tmpPriority = BIGServer3.Priority.prLow;

                // The special value #READ, in any case and with outer spaces trimmed, reads the
                // device instead of writing.
                if (tmpValue.Trim().ToUpper() == "#READ")
                {
                    if (!this.bigSrv3.Read(InstanceGUID, Addr, Elap, BIGServer3.ReadFrom.rfDevice, out Elapsed, tmpPriority))
                    {
                        bigLogger.Log(99, "BIGLogic - Error reading " + InstanceGUID + "_" + Addr + "!");
                    }
                }
                else
                {
                    // A failed write is logged and the loop goes on with the next entry.
                    if (!this.bigSrv3.Write(InstanceGUID, Addr, tmpValue, Elap, out Elapsed, "", "", "", false, tmpPriority, BIGServer3.WriteCase.wcWrite))
                    {
                        bigLogger.Log(99, "BIGLogic - Error writing " + arrayDescription[1] + " on " + InstanceGUID + "_" + Addr + "!");
                    }
                }
            }

            // The callers use this to decide how long to wait before dependent work.
            return OutElapsed;
        }

        /// <summary>
        /// Both the stored Active flag and ActiveRelatedLogic must be true for device-update and
        /// periodic evaluations.
        /// </summary>
        private bool CanEvaluate()
        {
            return (this.Active == true && this.activeRelatedLogic == true);
        }

        /// <summary>
        /// Evaluate the logic function due to address that are present in logic are updated
        /// </summary>
        /// <param name="InstanceGUID"></param>
        /// <param name="Address"></param>
        ///  <param name="Value"></param>
        public void OnEventDeviceUpdated(string InstanceGUID, string Address, string Value)
        {
            try
            {
                if (CanEvaluate() == true)
                {
                    // Joined and upper-cased to match the upper-case tokens built by the
                    // LogicFunctionToEvaluate setter.
                    String AddressToJoin = BIG.Static.BIG.AddressJoin(Address, InstanceGUID).ToUpper();

                    // Only an exact token match counts; addresses in the function that differ in
                    // form from the joined text are not matched.
                    if (containAddresses == true && Array.IndexOf(arrayRPNFields, AddressToJoin) >= 0)
                    {
                        // Updates of addresses this logic writes with SET are ignored, so its own
                        // writes do not start a new evaluation.
                        if (this.addressesSet == null || !this.addressesSet.Contains(AddressToJoin.ToUpper()))
                        {
                            // Ignored while a WAITTIMER waits; during a normal TIMER the update
                            // restarts the logic.
                            if (!this.waitingForTimer || this.timerKind == 0) // if logic is waiting (presence of function Timer in logic) then never evaluating (not reset timer)! timerKind = 0 is a normal timer
                            {
                                // Forces a fresh run: Evaluate stops the timer and starts from the
                                // first token, dropping any walk paused by TIMER.
                                continueEvaluate = false;
                                this.Evaluate();
                            }
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                this.bigLogger.Log(99, this.GetType().Name, "OnEventDeviceUpdated", Ex.Message);
            }
        }

        /// <summary>
        /// Function for check "Precedence Constraint" classes of logic
        /// </summary>
        public void OnTimerEvaluateLogicElapsed()
        {
            try
            {
                // Only logics with a date or time keyword are evaluated on this tick, and not
                // while a timer wait is in progress.
                if (CanEvaluate() == true && containDate == true && waitingForTimer == false)
                {
                    // Only the minute fields are compared, so a tick falling in the same
                    // minute-of-hour as the last evaluation, even an hour later, is skipped.
                    if (lastEvaluationLogicDate.Minute != DateTime.Now.Minute)
                    {
                        Evaluate();
                    }
                }
            }
            catch (Exception Ex)
            {
                this.bigLogger.Log(99, this.GetType().Name, "OnTimerEvaluateLogicElapsed", Ex.Message);
            }
        }

        #endregion
    }
}

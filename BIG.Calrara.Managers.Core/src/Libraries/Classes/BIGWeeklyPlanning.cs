/*
 * Runs one weekly planning. The constructor loads the planning's enabled calendars and its
 * actions, keyed by day and minute, and the handler then calls ExecuteCommandWithDelay with the
 * key of each tick. When the key has an action, sending is not suspended, the write case lets it
 * through and a calendar allows today, a one-shot timer fires SendCommand after a random delay.
 * SendCommand turns the action's command name into one of the planning's T1 to T5 values and
 * raises OnExecuteCoomandRequest. OnStateAddressReceived watches the state address and, on a value
 * other than the last one sent, clears sendCommand until a second timer sets it back, so both
 * paths share the last sent name and value.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using BIG.Shared.Classes;
using BIG.Database;
using BIG.Static.Enum;
using System.Timers;
using System.Resources;
using System.Collections;
using BIG.Database.Classes;

namespace BIG.Calrara.Libraries.Classes
{
    public partial class BIGWeeklyPlanning
    {
        private Logger bigLogger;
        private BIGWeeklyPlanningDB currentWeeklyPlanning;
        /// <summary>
        /// Maps the string "Day-ProgressiveTime" to a BIGWeeklyPlanningAction; the handler builds
        /// its tick keys in the same form, so a lookup hits only when the day index and minute of
        /// day match exactly.
        /// </summary>
        private Hashtable actions;
        private List<BIGCalendarDB> calendarsEnabled;
        private Random random;
        /// <summary>
        /// Upper bound in seconds of the random delay before a send; the lower bound is 1.
        /// </summary>
        private int randomWaitInterval;
        /// <summary>
        /// Holds the most recently armed send timer; each accepted call to ExecuteCommandWithDelay
        /// replaces it with a new one.
        /// </summary>
        private Timer sendCommandTimer;
        private Timer waitToRestartSendAfterSuspendTimer;
        /// <summary>
        /// Set only when a non-empty value is raised; OnStateAddressReceived compares incoming
        /// values with it, so the echo of our own write does not start a suspension.
        /// </summary>
        private String lastCommandValueSended;
        private String lastCommandNameSended;

        /// <summary>
        /// Gate for sending: cleared when an external change starts a suspension, and set back only
        /// by the suspension timer's callback.
        /// </summary>
        private bool sendCommand;

        #region  EVENTs

        public event OnNeedToExecCommandDelegate OnExecuteCoomandRequest;

        #endregion

        #region REGION
        public BIGWeeklyPlanningDB BIGWeeklyPlanningDB
        {
            get { return currentWeeklyPlanning; }
        }
        #endregion

        #region CTORs
        /// <summary>
        /// Calendars are loaded from one day back to two years ahead, so IsDayInCalendar can answer
        /// for today. If any step throws, the error is logged and the object keeps whatever was set
        /// up before the failure.
        /// </summary>
        public BIGWeeklyPlanning(ref Logger BIGLogger, ref BIGQuery BIGQuery, BIGWeeklyPlanningDB CurrentWeeklyPlanningDB, ref Random RandomGenerator)
        {
            actions = new Hashtable();
            randomWaitInterval = 10;
            lastCommandValueSended = "";
            lastCommandNameSended = "";
            sendCommand = true;
            try
            {
                bigLogger = BIGLogger;
                currentWeeklyPlanning = CurrentWeeklyPlanningDB;
                bigQuery = BIGQuery;
                random = RandomGenerator;
                lastCommandValueSended = "";
                sendCommand = true;
                bigLogger.Log(99, "BIGWeeklyPlanning: GetActions for " + currentWeeklyPlanning.Name.ToString());
                // Fills calendarsEnabled through the ref argument; the field is not initialised
                // before this call.
                bigQuery.GetEnabledCalendarsByWeeklyPlanningID(currentWeeklyPlanning.ID, ref calendarsEnabled);
                for (int i = 0; i < calendarsEnabled.Count; i++)
                    calendarsEnabled[i].LoadDaysByRange(DateTime.Now.AddDays(-1), DateTime.Now.AddYears(2), true);
                LoadActions();
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning " + ex.Message);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Rebuilds the action table from scratch for this planning's ID. Rows with a null Day are
        /// skipped. The finally block closes the reader and connection whether the load completed
        /// or failed.
        /// </summary>
        private void LoadActions()
        {
            actions.Clear();
            SqlConnection conn = new SqlConnection();
            SqlDataReader oReader = null;
            try
            {
                SqlCommand command = new SqlCommand();
                conn.ConnectionString = bigQuery.ConnectionString;
                command.Connection = conn;
                command.CommandType = System.Data.CommandType.Text;
                conn.Open();
                String where = "SELECT * FROM WEEKLY_PLANNING_ACTIONS WHERE IDWeeklyPlanning = " + currentWeeklyPlanning.ID;
                command.CommandText = where;
                oReader = command.ExecuteReader();
                if (oReader.HasRows)
                {
                    while (oReader.Read())
                    {
                        if (!Convert.IsDBNull(oReader["Day"]))
                        {
                            // A row with Day 1 and ProgressiveTime 615 is stored under "1-615".
                            // Hashtable.Add throws on a key already present, which ends the load
                            // at that row; rows read earlier are kept.
                            actions.Add(Convert.ToString(oReader["Day"]) + "-" + Convert.ToString(oReader["ProgressiveTime"]),
                           new BIGWeeklyPlanningAction(ref oReader, ref bigLogger, bigQuery.ConnectionString, this));
                        }
                    }
                }
                oReader.Close();
                conn.Close();

            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: GetActions " + ex.Message);
            }
            finally
            {
                if (oReader != null && !oReader.IsClosed)
                    oReader.Close();
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Arms a delayed send only when the key has an action, sending is not suspended, and the
        /// write case allows it. Start sends every matching action. Range skips an action whose
        /// command name equals the last one sent, so a repeat of the same level is not written
        /// again. A calendar must also allow today.
        /// </summary>
        public void ExecuteCommandWithDelay(String Key)
        {
            try
            {
                if (actions.ContainsKey(Key))
                {
                    if (sendCommand &&
                        (currentWeeklyPlanning.Writecase == WeeklyPlanningWriteCase.Start ||
                        (currentWeeklyPlanning.Writecase == WeeklyPlanningWriteCase.Range && ((BIGWeeklyPlanningAction)actions[Key]).BIGWeeklyPlanningActions.Commands != lastCommandNameSended)))
                    {
                        if (this.CalendarIsCurrentlyEnabled())
                        {
                            bigLogger.Log(1, "BIGWeeklyPlanning: ExecuteCommandWithDelay for weeklyplanning " +
                               currentWeeklyPlanning.Name.ToString() + " on day_time " + Key);
                            // random.Next(1, randomWaitInterval + 1) gives 1 to 10 seconds and
                            // Next(1, 999) gives 1 to 998 ms; for example 4 and 250 give a 4250 ms
                            // wait. The Random instance is shared across plannings.
                            int randomS = random.Next(1, randomWaitInterval + 1);
                            int randomMs = random.Next(1, 999);
                            sendCommandTimer = new Timer();
                            sendCommandTimer.Interval = (randomS * 1000 + randomMs);
                            // The lambda captures Key, so the callback reads the action that was
                            // matched when the timer was armed.
                            sendCommandTimer.Elapsed += (sender, e) => SendCommand(sender, e, Key);
                            sendCommandTimer.AutoReset = false;
                            sendCommandTimer.Enabled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: ExecuteCommand " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the timer thread. It resolves the action's command name to the matching T value
        /// of the planning. An unrecognised name is logged and leaves the value empty.
        /// </summary>
        private void SendCommand(object sender, ElapsedEventArgs e, String Key)
        {
            try
            {
                sendCommandTimer.Enabled = false;
                String valueCommand = "";
                switch (((BIGWeeklyPlanningAction)actions[Key]).BIGWeeklyPlanningActions.Commands)
                {
                    case "T1":
                        valueCommand = currentWeeklyPlanning.T1;
                        break;
                    case "T2":
                        valueCommand = currentWeeklyPlanning.T2;
                        break;
                    case "T3":
                        valueCommand = currentWeeklyPlanning.T3;
                        break;
                    case "T4":
                        valueCommand = currentWeeklyPlanning.T4;
                        break;
                    case "T5":
                        valueCommand = currentWeeklyPlanning.T5;
                        break;
                    default:
                        bigLogger.Log(99, "BIGWeeklyPlanning: SendCommand: No Action recognized " + ((BIGWeeklyPlanningAction)actions[Key]).BIGWeeklyPlanningActions.Commands);
                        break;
                }
                bigLogger.Log(1, "BIGWeeklyPlanning: SendCommand of weekly planning " +
                    currentWeeklyPlanning.Name.ToString() + " with value " + valueCommand);

                // An empty value, from an unknown command name or an empty T field, sends nothing
                // and leaves the last sent name and value unchanged.
                if (valueCommand != "")
                {
                    // The last sent value and name are recorded before the event is raised, so a
                    // state echo that arrives during or right after the write already compares
                    // equal.
                    lastCommandValueSended = valueCommand;
                    lastCommandNameSended = ((BIGWeeklyPlanningAction)actions[Key]).BIGWeeklyPlanningActions.Commands;
                    if (OnExecuteCoomandRequest != null)
                        OnExecuteCoomandRequest(currentWeeklyPlanning.Instanceguid.Trim(), currentWeeklyPlanning.Address, valueCommand);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: SendCommand " + ex.Message);
            }
        }
        /// <summary>
        /// Returns true when no calendar is linked, or as soon as any linked calendar contains
        /// today; the loop stops at the first hit.
        /// </summary>
        private Boolean CalendarIsCurrentlyEnabled()
        {
            // No calendars means no calendar restriction, so the result starts as true. For a null
            // list the loop throws, the catch logs it, and this initial true is returned.
            Boolean returnValue = (calendarsEnabled == null || calendarsEnabled.Count == 0);
            try
            {

                bigLogger.Log(99, "BIGWeeklyPlanning" + currentWeeklyPlanning.Description + ": CalendarIsCurrentlyEnabled: first returnValue " + returnValue);
                for (int i = 0; i < calendarsEnabled.Count; i++)
                {
                    returnValue = (returnValue || calendarsEnabled[i].IsDayInCalendar(DateTime.Now));

                    bigLogger.Log(99, "BIGWeeklyPlanning" + currentWeeklyPlanning.Description + ": CalendarIsCurrentlyEnabled: " + i + " returnValue " + returnValue);
                    if (returnValue)
                        break;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: CalendarIsCurrentlyEnabled " + ex.Message);
            }
            return returnValue;
        }
        /// <summary>
        /// The stored GUID is trimmed but the arguments are compared as given, with case-sensitive
        /// string equality. Any exception gives false.
        /// </summary>
        public Boolean ContainsStateAddress(String InstanceGUIDStateAddress, String StateAddress)
        {
            try
            {
                return (currentWeeklyPlanning.InstanceguidStateAddress.Trim() == InstanceGUIDStateAddress && currentWeeklyPlanning.StateAddress == StateAddress);
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: ContainsStateAddress " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// A suspension starts only when the received value differs from the last value sent,
        /// suspension on external variation is enabled, and the reset kind is not Null. Actions
        /// that fall due while suspended are dropped, not queued.
        /// </summary>
        public void OnStateAddressReceived(String ValueReceived)
        {
            try
            {
                if (lastCommandValueSended != ValueReceived && currentWeeklyPlanning.SuspendOnExternalVariation &&
                    currentWeeklyPlanning.Resetkind != WeeklyPlanningResetKind.Null)
                {

                    sendCommand = false;
                    double suspendMin = 0;
                    // Time kind: wait until Resettime, or until Resettime on the next day if the
                    // current time is at or past it. E.g. a 06:30 reset seen at 22:10 gives 500
                    // minutes.
                    if (currentWeeklyPlanning.Resetkind == WeeklyPlanningResetKind.Time)
                    {
                        DateTime dtNow = DateTime.Now;
                        DateTime dtNext;
                        if (dtNow.TimeOfDay >= new TimeSpan(currentWeeklyPlanning.Resettime.Hour, currentWeeklyPlanning.Resettime.Minute, currentWeeklyPlanning.Resettime.Second))
                            dtNext = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, currentWeeklyPlanning.Resettime.Hour,
                            currentWeeklyPlanning.Resettime.Minute, currentWeeklyPlanning.Resettime.Second).AddDays(1);
                        else
                            dtNext = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, currentWeeklyPlanning.Resettime.Hour,
                            currentWeeklyPlanning.Resettime.Minute, currentWeeklyPlanning.Resettime.Second);
                        suspendMin = (dtNext - dtNow).TotalMinutes;
                    }
                    else
                        suspendMin = currentWeeklyPlanning.Resetminutes;
                    bigLogger.Log(1, "BIGWeeklyPlanning: Write Action suspended for " + currentWeeklyPlanning.Name + " for " + suspendMin.ToString() + " minutes");

                    // A running suspension timer is stopped first, so each new external change
                    // restarts the window from now and an earlier timer cannot re-enable sending
                    // too soon.
                    if (waitToRestartSendAfterSuspendTimer != null)
                    {
                        waitToRestartSendAfterSuspendTimer.Stop();
                        waitToRestartSendAfterSuspendTimer = null;
                    }

                    waitToRestartSendAfterSuspendTimer = new Timer();
                    // Minutes are converted to milliseconds, for example 500 minutes gives
                    // 30,000,000 ms.
                    waitToRestartSendAfterSuspendTimer.Interval = suspendMin * 60 * 1000;
                    // The callback only sets the gate back; AutoReset is off, so it fires once.
                    waitToRestartSendAfterSuspendTimer.Elapsed += (sender, e) => { sendCommand = true; };
                    waitToRestartSendAfterSuspendTimer.AutoReset = false;
                    waitToRestartSendAfterSuspendTimer.Enabled = true;
                    
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: OnStateAddressReceived " + ex.Message);
            }
        }
        /// <summary>
        /// Timers are stopped only if still enabled. Each action is destroyed before the table is
        /// cleared, and the planning row reference is dropped.
        /// </summary>
        public void Destroy()
        {
            try
            {
                if (sendCommandTimer != null && sendCommandTimer.Enabled)
                {
                    sendCommandTimer.Enabled = false;
                    sendCommandTimer.Dispose();
                }
                if (waitToRestartSendAfterSuspendTimer != null && waitToRestartSendAfterSuspendTimer.Enabled)
                {
                    waitToRestartSendAfterSuspendTimer.Enabled = false;
                    waitToRestartSendAfterSuspendTimer.Dispose();
                }
                foreach (DictionaryEntry pair in actions)
                {
                    ((BIGWeeklyPlanningAction)pair.Value).Destroy();
                }
                actions.Clear();
                currentWeeklyPlanning = null;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: Reload " + ex.Message);
            }
        }
        #endregion
    }
}

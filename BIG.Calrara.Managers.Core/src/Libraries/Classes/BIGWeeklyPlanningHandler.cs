/*
 * Drives all active weekly plannings on one clock. The constructor loads every planning with
 * Active=1, wraps each in a BIGWeeklyPlanning and relays its command requests through this class's
 * own event. Start arms a one-shot timer to the next boundary of the command frequency. On each
 * tick ExecuteCommand builds a "day-minutes" key for that boundary, hands it to every planning and
 * re-arms the timer from the current time. OnAddressReceived routes incoming state values to the
 * plannings that watch that address, and Reload tears everything down and loads the plannings
 * again.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;

namespace BIG.Calrara.Libraries.Classes
{
    public partial class BIGWeeklyPlanningHandler
    {
        #region EVENTs
        /// <summary>
        /// Raised with the instance GUID, address and value of each send that any planning
        /// produces.
        /// </summary>
        public event OnNeedToWriteDelegate OnExecuteCoomandRequest;
        #endregion
        List<BIGWeeklyPlanning> weeklyPlannings;
        private Logger bigLogger;
        /// <summary>
        /// Step between ticks. GetDate converts the enum to an int and uses it as a minute count,
        /// both as the first candidate minute and as the increment. The constructor sets it to
        /// fifteenMinutes.
        /// </summary>
        private TimeForAction commandFrequency;
        private Timer execCommandsTimer;
        /// <summary>
        /// Time the timer was last armed; GetDate returns the first boundary strictly after it, so
        /// it must be set before GetIntervalTimer is called.
        /// </summary>
        private DateTime now;
        /// <summary>
        /// One generator, passed by reference to every planning, so all of their random send delays
        /// come from the same sequence.
        /// </summary>
        private Random randomGenerator;

        #region CTORs
        /// <summary>
        /// Loads the plannings at once but does not arm the timer; nothing is sent until Start is
        /// called.
        /// </summary>
        public BIGWeeklyPlanningHandler(ref Logger BIGLogger, ref BIGQuery BIGQuery)
        {
            weeklyPlannings = new List<BIGWeeklyPlanning>();
            commandFrequency = TimeForAction.fifteenMinutes;
            randomGenerator = new Random();
            try
            {
                bigQuery = BIGQuery;
                bigLogger = BIGLogger;
                LoadWeeklyPlannings();
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningHandler " + ex.Message);
            }
        }
        public List<BIGWeeklyPlanning> WeeklyPlannings
        {
            get { return weeklyPlannings; }
        }
        #endregion
        #region Events Methods
        /// <summary>
        /// Re-raises each planning's request unchanged; with no subscriber the request is only
        /// logged.
        /// </summary>
        private void WeeklyPlanning_OnExecuteCoomandRequest(String InstanceGUID, String Address, String Value)
        {
            try
            {
                bigLogger.Log(1, "BIGWeeklyPlanningHandler: NewWeeklyPlanning_OnExecuteCoomandRequest params: " +
                    InstanceGUID + " " + Address + " " + Value);
                bigLogger.Log(1, "BIGWeeklyPlanningHandler: NewWeeklyPlanning_OnExecuteCoomandRequest bool: " +
                (OnExecuteCoomandRequest == null).ToString());

                if (OnExecuteCoomandRequest != null)
                    OnExecuteCoomandRequest(InstanceGUID, Address, Value);
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningHandler: NewWeeklyPlanning_OnExecuteCoomandRequest " + ex.Message);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Only rows matching Active=1 are loaded, and nothing is added when the query reports
        /// failure. Plannings are appended to the existing list, so Reload depends on Destroy
        /// having cleared it.
        /// </summary>
        private void LoadWeeklyPlannings()
        {
            List<BIGWeeklyPlanningDB> currentWeeklyPlannings = default;
            Exception lastException = default;

            try
            {
                bigLogger.Log(99, "BIGWeeklyPlanningHandler: GetWeeklyPlannings");
                if (bigQuery.LoadWeeklyPlanningByWhere("Active=1", ref currentWeeklyPlannings, ref lastException, -1))
                {
                    foreach (BIGWeeklyPlanningDB item in currentWeeklyPlannings)
                    {
                        BIGWeeklyPlanning newWeeklyPlanning = new BIGWeeklyPlanning(ref bigLogger, ref bigQuery,
                            item, ref randomGenerator);
                        // Subscribed before the planning is added, so all of its sends flow
                        // through WeeklyPlanning_OnExecuteCoomandRequest.
                        newWeeklyPlanning.OnExecuteCoomandRequest += new OnNeedToExecCommandDelegate(WeeklyPlanning_OnExecuteCoomandRequest);
                        weeklyPlannings.Add(newWeeklyPlanning);
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningHandler: GetWeeklyPlannings " + ex.Message);
            }
        }
        /// <summary>
        /// The time is captured first so the interval is the number of seconds to the next
        /// boundary, converted to milliseconds. AutoReset is off, and ExecuteCommand re-arms the
        /// timer after each tick.
        /// </summary>
        public void Start()
        {
            try
            {
                bigLogger.Log(1, "BIGWeeklyPlanningHandler: First timer Started");
                now = DateTime.Now;
                execCommandsTimer = new Timer();
                execCommandsTimer.Interval = GetIntervalTimer() * 1000;
                execCommandsTimer.Elapsed += (sender1, e1) => ExecuteCommand(sender1, e1);
                execCommandsTimer.AutoReset = false;
                execCommandsTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningHandler: Start " + ex.Message);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Converts an English or Italian day name to 1 for Monday through 7 for Sunday, ignoring
        /// case through ToUpper. A no-day name gives 0 and anything unrecognised gives -1.
        /// ExecuteCommand passes DayOfWeek.ToString(), which yields the English names.
        /// </summary>
        private int GetDayIndexFromDayName(String DayName)
        {
            int returnValue = -1;
            String upper = DayName.ToUpper();
            if (upper == "NODAY" || upper == "NO DAY")
                returnValue = 0;
            else if (upper == "MONDAY" || upper == "LUNEDI'" || upper == "LUNEDÌ")
                returnValue = 1;
            else if (upper == "TUESDAY" || upper == "MARTEDI'" || upper == "MARTEDÌ")
                returnValue = 2;
            else if (upper == "WEDNESDAY" || upper == "MERCOLEDI'" || upper == "MERCOLEDÌ")
                returnValue = 3;
            else if (upper == "THURSDAY" || upper == "GIOVEDI'" || upper == "GIOVEDÌ")
                returnValue = 4;
            else if (upper == "FRIDAY" || upper == "VENERDI'" || upper == "VENERDÌ'")
                returnValue = 5;
            else if (upper == "SATURDAY" || upper == "SABATO")
                returnValue = 6;
            else if (upper == "SUNDAY" || upper == "DOMENICA")
                returnValue = 7;
            return returnValue;
        }
        /// <summary>
        /// Seconds from now to the boundary GetDate returns. The result is positive when GetDate
        /// completes normally, since its loop only returns a time after now. It is 0 if an
        /// exception is caught.
        /// </summary>
        private double GetIntervalTimer()
        {
            try
            {
                TimeSpan ts = GetDate() - now;
                return ts.TotalSeconds;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningHandler: GetIntervalTimer " + ex.Message);
                return 0;
            }
        }
        /// <summary>
        /// Outside sixtyMinutes, the first candidate is the minute equal to the step within the
        /// current hour, and the step is added until the candidate passes now. With a step of 15,
        /// 10:07 returns 10:15 directly, and 10:50 goes 10:15, 10:30, 10:45, 11:00. For
        /// sixtyMinutes the candidate starts at the next full hour.
        /// </summary>
        private DateTime GetDate()
        {
            try
            {
                DateTime returnValue;
                if (commandFrequency == TimeForAction.sixtyMinutes)
                    returnValue = new DateTime(now.Year, now.Month, now.Day, now.Hour + 1, 0, 0);
                else
                    returnValue = new DateTime(now.Year, now.Month, now.Day, now.Hour, Convert.ToInt32(commandFrequency), 0);

                while (returnValue <= now)
                {
                    returnValue = returnValue.AddMinutes(Convert.ToInt32(commandFrequency));
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningHandler: GetDate " + ex.Message);
                return DateTime.Now;
            }
        }
        /// <summary>
        /// now still holds the arming time, so the recomputed boundary is the one just reached.
        /// Armed at 10:07 on a Monday, the tick builds "1-615". Armed at 23:50 on a Monday, the
        /// midnight tick builds "2-0".
        /// </summary>
        private void ExecuteCommand(object sender1, ElapsedEventArgs e1)
        {
            try
            {
                // Disabled first; the finally block sets a new interval and enables the timer
                // again, so the cycle continues even if a planning throws.
                execCommandsTimer.Enabled = false;
                DateTime nexTimerRate = GetDate();
                // Day index 1 to 7, the same numbering as the Day column in the action keys.
                int iDay = GetDayIndexFromDayName(nexTimerRate.DayOfWeek.ToString());
                DateTime dtMidnight = new DateTime(nexTimerRate.Year, nexTimerRate.Month, nexTimerRate.Day, 0, 0, 0);
                // Minutes since midnight of the boundary, rounded to a whole number so the string
                // has no decimal part and can match a ProgressiveTime key.
                double minutes = Math.Round((nexTimerRate - dtMidnight).TotalMinutes);
                String value = iDay.ToString() + "-" + minutes.ToString();
                bigLogger.Log(1, "BIGWeeklyPlanningHandler: Timer ended: trying to execute command for day_time = " + value);
                // Every planning receives the same key and decides for itself whether it has an
                // action for it.
                foreach (BIGWeeklyPlanning weekly in WeeklyPlannings)
                {
                    weekly.ExecuteCommandWithDelay(value);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningHandler: ExecuteCommand " + ex.Message);
            }
            finally
            {
                bigLogger.Log(1, "BIGWeeklyPlanningHandler: Timer restarted");
                // Re-armed from the current time, so the next wait runs to the boundary after the
                // one just handled.
                now = DateTime.Now;
                execCommandsTimer.Interval = GetIntervalTimer() * 1000;
                execCommandsTimer.Enabled = true;
            }
        }
        /// <summary>
        /// Stops the timer if running, then unsubscribes and destroys every planning before
        /// emptying the list. Removing with a new delegate instance works because delegates compare
        /// equal by target and method.
        /// </summary>
        public void Destroy()
        {
            try
            {
                if (execCommandsTimer != null && execCommandsTimer.Enabled)
                {
                    execCommandsTimer.Enabled = false;
                    execCommandsTimer.Dispose();
                }
                foreach (BIGWeeklyPlanning item in weeklyPlannings)
                {
                    item.OnExecuteCoomandRequest -= new OnNeedToExecCommandDelegate(WeeklyPlanning_OnExecuteCoomandRequest);
                    item.Destroy();
                }
                weeklyPlannings.Clear();
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningHandler: Destroy " + ex.Message);
            }
        }
        /// <summary>
        /// Tears everything down first, so the list is empty and no old planning stays subscribed,
        /// then queries the active plannings again.
        /// </summary>
        public void Reload(String ConnectionToDB)
        {
            try
            {
                Destroy();
                LoadWeeklyPlannings();
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningHandler: Reload " + ex.Message);
            }
        }
        /// <summary>
        /// Passes the value to every planning whose state address matches both the instance GUID
        /// and the address; several plannings can match, and each handles the value on its own.
        /// </summary>
        public void OnAddressReceived(String InstanceGuid, String StateAddress, String Value)
        {
            try
            {
                foreach (BIGWeeklyPlanning key in weeklyPlannings)
                {
                    if (key.ContainsStateAddress(InstanceGuid, StateAddress))
                    {
                        key.OnStateAddressReceived(Value);
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanningHandler: UpdateStateAddress " + ex.Message);
            }
        }
        #endregion
    }
}

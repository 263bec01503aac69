/*
 * Runs a one-shot timer that wakes at each boundary of the configured command slot, turns that
 * slot into a day-and-minute key and passes the key to every held weekly planning. Start arms the
 * timer from a captured current time. Each tick dispatches, then in its finally block recaptures
 * the time and re-arms for the next boundary, so ticks never overlap. A private relay forwards a
 * planning's command request through the handler's own event. Incoming state values go to
 * whichever plannings claim the instance and address, and Destroy stops the timer, unhooks the
 * relay and empties the list.
 */
using System;
using System.Collections.Generic;
using JALVIREN.Shared.Classes;
using System.Timers;
using JALVIREN.Database;

namespace JALVIREN.Omnia.Managers.CoreManager.Models
{
    /// <summary>
    /// Carries the instance, the address to write and the value to write there, in that order.
    /// </summary>
    public delegate void OnNeedToWriteDelegate(string InstanceGuid, string ActionAddress, string Value);

    public partial class JALVIRENWeeklyPlanningHandler
    {
        /// <summary>
        /// Plannings driven by this handler; the timer tick, state routing and Destroy all walk
        /// this list. WeeklyPlannings returns the list itself rather than a copy, so changes made
        /// through the property change what the timer dispatches to.
        /// </summary>
        List<JALVIRENWeeklyPlanning> weeklyPlannings = new List<JALVIRENWeeklyPlanning>();


        Logger jalvirenLogger;
        /// <summary>
        /// Slot length. GetDate uses its numeric enum value as minutes, except for sixtyMinutes,
        /// which snaps to the next full hour.
        /// </summary>
        TimeForAction commandFrequency = TimeForAction.fifteenMinutes;

        Timer execCommandsTimer;
        /// <summary>
        /// Reference time for GetDate. Start and each re-arm set it just before computing the
        /// interval, and ExecuteCommand reads it unchanged to rebuild the slot that was scheduled.
        /// </summary>
        DateTime now;
        Random randomGenerator = new Random();
        private const string ACTIVE = "Active";
        public event OnNeedToWriteDelegate OnExecuteCoomandRequest;

        public JALVIRENWeeklyPlanningHandler(ref Logger JALVIRENLogger, ref JALVIRENQuery JALVIRENQuery)
        {
            try
            {
                this.jalvirenQuery = JALVIRENQuery;
                this.jalvirenLogger = JALVIRENLogger;
            }
            catch (Exception e) { jalvirenLogger.Log(99, "JALVIRENWeeklyPlanningHandler " + e.Message); }
        }

        public List<JALVIRENWeeklyPlanning> WeeklyPlannings { get { return weeklyPlannings; } }

        /// <summary>
        /// Relays a planning's command request to the handler's subscribers after logging it; with
        /// no subscriber the request is only logged.
        /// </summary>
        private void WeeklyPlanning_OnExecuteCoomandRequest(string InstanceGUID, string Address, string Value)
        {
            try
            {
                jalvirenLogger.Log(1, "JALVIRENWeeklyPlanningHandler: NewWeeklyPlanning_OnExecuteCoomandRequest params: " + InstanceGUID + " " + Address + " " + Value);
                jalvirenLogger.Log(1, "JALVIRENWeeklyPlanningHandler: NewWeeklyPlanning_OnExecuteCoomandRequest bool: " + (OnExecuteCoomandRequest == null).ToString());
                if (OnExecuteCoomandRequest != null) { this.OnExecuteCoomandRequest(InstanceGUID, Address, Value); }
            }
            catch (Exception e) { jalvirenLogger.Log(99, "JALVIRENWeeklyPlanningHandler: NewWeeklyPlanning_OnExecuteCoomandRequest " + e.Message); }
        }
        public void Start()
        {
            try
            {
                jalvirenLogger.Log(1, "JALVIRENWeeklyPlanningHandler: First timer Started");
                now = DateTime.Now;
                execCommandsTimer = new Timer();
                // Interval is in milliseconds, so the seconds until the next boundary are scaled
                // by 1000.
                execCommandsTimer.Interval = GetIntervalTimer() * 1000;
                execCommandsTimer.Elapsed += (sender1, e1) => ExecuteCommand(sender1, e1);
                // One-shot: ExecuteCommand re-arms it in its finally block, so a slow dispatch
                // cannot overlap the next tick.
                execCommandsTimer.AutoReset = false;
                execCommandsTimer.Enabled = true;
            }
            catch (Exception e) { jalvirenLogger.Log(99, "JALVIRENWeeklyPlanningHandler: Start " + e.Message); }
        }

        /// <summary>
        /// Case-insensitive through ToUpper. English or Italian names map Monday to 1 through
        /// Sunday to 7, the no-day names map to 0, and anything else gives -1.
        /// </summary>
        private int GetDayIndexFromDayName(string DayName)
        {
            int DayIndex = -1;
            string dayName = DayName.ToUpper();
            if (dayName == "NODAY" || dayName == "NO DAY") DayIndex = 0;
            else if (dayName == "MONDAY" || dayName == "LUNEDI'" || dayName == "LUNEDÌ") DayIndex = 1;
            else if (dayName == "TUESDAY" || dayName == "MARTEDI'" || dayName == "MARTEDÌ") DayIndex = 2;
            else if (dayName == "WEDNESDAY" || dayName == "MERCOLEDI'" ||  dayName == "MERCOLEDÌ") DayIndex = 3;
            else if (dayName == "THURSDAY" || dayName == "GIOVEDI'" || dayName == "GIOVEDÌ") DayIndex = 4;
            else if (dayName == "FRIDAY" || dayName == "VENERDI'" || dayName == "VENERDÌ'") DayIndex = 5;
            else if (dayName == "SATURDAY" || dayName == "SABATO") DayIndex = 6;
            else if (dayName == "SUNDAY"  || dayName == "DOMENICA" ) DayIndex = 7;
            return DayIndex;
        }

        private double GetIntervalTimer()
        {
            try
            {
                TimeSpan diff = GetDate() - now;
                return diff.TotalSeconds;
            }
            catch (Exception e) { jalvirenLogger.Log(99, "JALVIRENWeeklyPlanningHandler: GetIntervalTimer " + e.Message); return 0; }
        }

        private DateTime GetDate()
        {
            try
            {
                DateTime return_val;
                if (commandFrequency == TimeForAction.sixtyMinutes)
                {
                    return_val = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0).AddHours(1);
                }
                else
                {
                    // With a numeric frequency of 15, at 10:20 this starts at 10:15, and the loop
                    // below steps it to 10:30.
                    return_val = new DateTime(now.Year, now.Month, now.Day, now.Hour, Convert.ToInt32(commandFrequency), 0);
                }
                // Advances by whole slots until strictly after now, so a time exactly on a
                // boundary schedules the following slot rather than a zero delay.
                while (return_val <= now) { return_val = return_val.AddMinutes(Convert.ToInt32(commandFrequency)); }
                return return_val;
            }
            catch (Exception e) { jalvirenLogger.Log(99, "JALVIRENWeeklyPlanningHandler: GetDate " + e.Message); return System.DateTime.Now; }
        }
        private void ExecuteCommand(object sender1, ElapsedEventArgs e1)
        {
            try
            {
                execCommandsTimer.Enabled = false;
                // DayOfWeek.ToString yields English names, so only the English branches match
                // here. Monday is 1 and Sunday is 7.
                // Rebuilds the boundary from the same now the timer was armed with, so the slot is
                // the one scheduled rather than the moment the event actually fired.
                DateTime GivenTime = GetDate();
                int dayIndex = GetDayIndexFromDayName(GivenTime.DayOfWeek.ToString());
                DateTime Now = new DateTime(GivenTime.Year, GivenTime.Month, GivenTime.Day, 0, 0, 0);
                // Minutes since midnight of the slot's date, rounded. A 10:45 slot gives 645, so
                // DayTime reads "3-645" on a Wednesday.
                double Interval = (Math.Round((GivenTime - Now).TotalMinutes));
                string DayTime = dayIndex.ToString() + "-" + Interval.ToString();
                jalvirenLogger.Log(1, "JALVIRENWeeklyPlanningHandler: Timer ended: trying to execute command for day_time = " + DayTime);
                foreach (JALVIRENWeeklyPlanning weeklyPlanning in this.WeeklyPlannings)
                {
                    // Every planning receives the same key, one after another on the timer's
                    // thread.
                    weeklyPlanning.ExecuteCommandWithDelay(DayTime);
                }
            }
            catch (Exception exception) { jalvirenLogger.Log(99, "JALVIRENWeeklyPlanningHandler: ExecuteCommand " + exception.Message); }
            finally
            {
                jalvirenLogger.Log(1, "JALVIRENWeeklyPlanningHandler: Timer restarted");
                now = DateTime.Now;
                // Recomputed from a fresh now, so the time spent dispatching is not added to the
                // wait before the next boundary.
                execCommandsTimer.Interval = GetIntervalTimer() * 1000;
                execCommandsTimer.Enabled = true;
            }

        }
        public void Destroy()
        {
            try
            {
                // Only a timer that is still enabled is stopped and disposed.
                if (execCommandsTimer != null && execCommandsTimer.Enabled)
                {
                    execCommandsTimer.Enabled = false;
                    execCommandsTimer.Dispose();
                }
                foreach (JALVIRENWeeklyPlanning weeklyPlanning in this.WeeklyPlannings)
                {
                    // Unhooked before each planning is destroyed, so the handler no longer relays
                    // requests from plannings it is discarding.
                    weeklyPlanning.OnExecuteCoomandRequest -= WeeklyPlanning_OnExecuteCoomandRequest;
                    weeklyPlanning.Destroy();
                }
                weeklyPlannings.Clear();
            }
            catch (Exception e) { jalvirenLogger.Log(99, "JALVIRENWeeklyPlanningHandler: Destroy " + e.Message); }
        }

        public void Reload(string ConnectionToDB)
        {

        }

        public void OnAddressReceived(string InstanceGuid, string StateAddress, string Value)
        {

            try
            {
                string[] address = StateAddress.Split('/');

                // A value goes to every planning whose ContainsStateAddress accepts the instance
                // and full address, so several plannings can receive the same value.
                foreach (JALVIRENWeeklyPlanning JALVIRENWeeklyPlanning in this.weeklyPlannings)
                {
                    if (JALVIRENWeeklyPlanning.ContainsStateAddress(InstanceGuid, StateAddress)) { JALVIRENWeeklyPlanning.OnStateAddressReceived(Value); }
                }
            }
            catch (Exception exception) { jalvirenLogger.Log(99, "JALVIRENWeeklyPlanningHandler: UpdateStateAddress " + exception.Message); }
        }

    }
}

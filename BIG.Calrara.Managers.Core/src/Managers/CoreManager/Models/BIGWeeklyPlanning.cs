/*
 * Runs one weekly schedule. Each action row, keyed by day and progressive time, names one of five
 * command slots, and that slot's configured value is written to the planning's target address.
 * ExecuteCommandWithDelay takes such a key, checks the write rule, the sendCommand gate and the
 * enabled calendars, then starts a one-shot timer with a random delay between about 1 and 11
 * seconds that ends in SendCommand. When the state address reports a value other than the last one
 * sent, OnStateAddressReceived can close the gate until a reset time or for a set number of
 * minutes; a second timer then reopens it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System.Data.SqlClient;
using BIG.Database;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Database.Classes;

namespace BIG.Calrara.Managers.CoreManager.Models
{
    public partial class BIGWeeklyPlanning
    {
        private Logger bigLogger;
        private BIGWeeklyPlanningDB currentWeeklyPlanning;
        /// <summary>
        /// Maps keys of the form Day-ProgressiveTime, for example "2-37" for Day 2 and
        /// ProgressiveTime 37, to BIGWeeklyPlanningAction objects.
        /// </summary>
        private Hashtable actions;
        private List<BIGCalendarDB> calendarsEnabled;
        private int randomWaitInterval;
        /// <summary>
        /// Last value and slot name actually sent. The value lets OnStateAddressReceived tell its
        /// own echo from an outside change, and the name drives WRITE_ONLY_ONCE_AT_TIME.
        /// </summary>
        private string lastCommandValueSended;
        private string lastCommandNameSended;
        private Random random;
        private Timer sendCommandTimer;
        private Timer waitToRestartSendAfterSuspendTimer;
        /// <summary>
        /// Gate for ExecuteCommandWithDelay; a suspension clears it and only the suspension timer
        /// sets it again.
        /// </summary>
        private bool sendCommand;
        public event OnNeedToExecCommandDelegate OnExecuteCoomandRequest;

        public BIGWeeklyPlanningDB BIGWeeklyPlanningDB
        {
            get { return currentWeeklyPlanning; }
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="BIGLogger">Logger</param>
        /// <param name="CurrentWeeklyPlanningDB">L'oggetto del DB da cui partire</param>
        public BIGWeeklyPlanning(ref Logger BIGLogger, ref BIGQuery BIGQuery, BIGWeeklyPlanningDB CurrentWeeklyPlanningDB, ref Random RandomGenerator)
        {
            bigLogger = BIGLogger;
            bigQuery = BIGQuery;
            currentWeeklyPlanning = CurrentWeeklyPlanningDB;
            random = RandomGenerator;
            actions = new Hashtable();
            randomWaitInterval = 10;
            lastCommandValueSended = "";
            lastCommandNameSended = "";
            sendCommand = true;
        }






        //
        // Carica le azioni del settimanale con un query sql raw
        //
        private void LoadActions()
        {
            // Clearing first makes a reload replace the actions instead of adding to them.
            actions.Clear();
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            try
            {
                SqlCommand command = new SqlCommand();
                conn.ConnectionString = bigQuery.ConnectionString;
                command.Connection = conn;
                command.CommandType = System.Data.CommandType.Text;
                conn.Open();
                string queryString = "SELECT * FROM WEEKLY_PLANNING_ACTIONS WHERE IDWeeklyPlanning = @IDWeeklyPlanning";
                command.CommandText = queryString;
                command.Parameters.AddWithValue("@IDWeeklyPlanning", currentWeeklyPlanning.ID);
                reader = command.ExecuteReader();


                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Rows without a Day are skipped. Hashtable.Add throws on a duplicate key;
                        // the exception is logged, the remaining rows are not loaded, and the
                        // actions read before it stay.
                        if (!DBNull.Value.Equals(reader["Day"]))
                        {
                            // The action copies the reader's current row in its constructor, so it
                            // has to be built before the next Read.
                            actions.Add(System.Convert.ToString(reader["Day"]) + "-" + System.Convert.ToString(reader["ProgressiveTime"])
                                , new BIGWeeklyPlanningAction(ref reader, ref bigLogger, bigQuery.ConnectionString, this));
                        }
                    }
                }
                reader.Close();

                conn.Close();
            }
            catch (Exception e)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: GetActions " + e.Message);
            }
            finally
            {
                // Closes the reader and connection on the exception path, where the closes in the
                // try were skipped.
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (conn != null && conn.State != System.Data.ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
        }

        //
        //Invia il comando relativo se i parametri corrispondono,un click
        //
        public void ExecuteCommandWithDelay(string Key)
        {
            try
            {
                // The key must have a loaded action and sending must not be suspended. In the next
                // test && binds tighter than ||, so it means WRITE_ALWAYS, or
                // WRITE_ONLY_ONCE_AT_TIME with a slot name different from the last one sent; any
                // other write case never sends. For example, under WRITE_ONLY_ONCE_AT_TIME the
                // actions T1, T1, T2 send only the first T1 and the T2.
                if (actions.ContainsKey(Key) && sendCommand)
                {   // se non è stato settato il ogni azione scrivo ogni volta
                    // se è settato ogni azione ed è la prima volta
                    // se è settato ogni azione e il comando è diverso dall'ultimo scritto 


                    if (currentWeeklyPlanning.Writecase == BIG.Static.Enum.WeeklyPlanningWriteCase.WRITE_ALWAYS ||
                        currentWeeklyPlanning.Writecase == BIG.Static.Enum.WeeklyPlanningWriteCase.WRITE_ONLY_ONCE_AT_TIME &&
                        (((BIGWeeklyPlanningAction)actions[Key]).BIGWeeklyPlanningActions.Commands != lastCommandNameSended))
                    {


                        if (CalendarIsCurrentlyEnabled())
                        {

                            bigLogger.Log(1, "BIGWeeklyPlanning: ExecuteCommandWithDelay for weeklyplanning " + currentWeeklyPlanning.Name.ToString() + " on day_time " + Key);

                            // Random.Next excludes its upper bound, so currMax is 1 to
                            // randomWaitInterval seconds and waitInterval is 1 to 998 ms. With
                            // currMax 4 and waitInterval 250, the timer fires after 4250 ms.
                            int currMax = random.Next(1, (randomWaitInterval + 1));
                            int waitInterval = random.Next(1, 999);

                            sendCommandTimer = new Timer();
                            sendCommandTimer.Interval = (currMax * 1000) + waitInterval;
                            // The lambda captures Key so that the callback sends the action that
                            // armed this timer, and AutoReset false makes the timer fire once.
                            sendCommandTimer.Elapsed += (sender, e) => SendCommand(sender, e, Key);
                            sendCommandTimer.AutoReset = false;
                            sendCommandTimer.Enabled = true;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: ExecuteCommand " + e.Message);
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread when the timer elapses. It maps the action's slot name T1
        /// to T5 to the value configured for that slot. An unrecognised name or an empty configured
        /// value sends nothing and leaves the last-sent values unchanged.
        /// </summary>
        private void SendCommand(object sender, ElapsedEventArgs e, string Key)
        {
            try
            {
                sendCommandTimer.Enabled = false;
                string StringToSend = "";
                switch (((BIGWeeklyPlanningAction)actions[Key]).BIGWeeklyPlanningActions.Commands)
                {
                    case "T1":
                        StringToSend = currentWeeklyPlanning.T1;
                        break;
                    case "T2":
                        StringToSend = currentWeeklyPlanning.T2;
                        break;
                    case "T3":
                        StringToSend = currentWeeklyPlanning.T3;
                        break;
                    case "T4":
                        StringToSend = currentWeeklyPlanning.T4;
                        break;
                    case "T5":
                        StringToSend = currentWeeklyPlanning.T5;
                        break;
                    default:
                        bigLogger.Log(99, "BIGWeeklyPlanning: SendCommand: No Action recognized " + ((BIGWeeklyPlanningAction)actions[Key]).BIGWeeklyPlanningActions.Commands);
                        break;
                }
                bigLogger.Log(1, "BIGWeeklyPlanning: SendCommand of weekly planning " + currentWeeklyPlanning.Name.ToString() + " with value " + StringToSend);
                if (StringToSend != "")
                {
                    // The value is recorded before the event is raised, so an echo that arrives on
                    // the state address during the write is already recognised as this planning's
                    // own.
                    lastCommandValueSended = StringToSend;
                    lastCommandNameSended = ((BIGWeeklyPlanningAction)actions[Key]).BIGWeeklyPlanningActions.Commands;
                    if (OnExecuteCoomandRequest != null)
                    {
                        OnExecuteCoomandRequest(currentWeeklyPlanning.Instanceguid.Trim(), currentWeeklyPlanning.Address, StringToSend);
                    }

                }
            }
            catch (Exception ae)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: SendCommand " + ae.Message);
            }
        }


        /// <summary>
        /// Returns true when no calendar list is set or the list is empty; otherwise it returns
        /// true only if some calendar contains the current moment. With three calendars and only
        /// the second matching, the loop stops at index 1. For a null list, reading Count throws,
        /// the exception is logged, and the initial true is returned.
        /// </summary>
        private bool CalendarIsCurrentlyEnabled()
        {
            bool returnValue = !(calendarsEnabled != null && calendarsEnabled.Count > 0);
            try
            {
                bigLogger.Log(99, "BIGWeeklyPlanning" + currentWeeklyPlanning.Description + ": CalendarIsCurrentlyEnabled: first returnValue " + returnValue.ToString());
                for (int i = 0; i < calendarsEnabled.Count; i++)
                {
                    returnValue = returnValue || calendarsEnabled[i].IsDayInCalendar(DateTime.Now);
                    bigLogger.Log(99, "BIGWeeklyPlanning" + currentWeeklyPlanning.Description + ": CalendarIsCurrentlyEnabled: " + i.ToString() + " returnValue " + returnValue.ToString());
                    if (returnValue)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: CalendarIsCurrentlyEnabled " + e.Message);
            }

            return returnValue;
        }



        public bool ContainsStateAddress(string InstanceGUIDStateAddress, string StateAddress)
        {
            try
            {
                // The stored GUID is trimmed before the comparison, and any exception, for example
                // from a null field, yields false.
                return currentWeeklyPlanning.InstanceguidStateAddress.Trim() == InstanceGUIDStateAddress &&
                currentWeeklyPlanning.StateAddress == StateAddress;
            }
            catch (Exception e)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: ContainsStateAddress " + e.Message);
                return false;
            }
        }

        public void OnStateAddressReceived(string ValueReceived)
        {
            try
            {
                // Suspends only on an outside change: the value must differ from the last one this
                // planning sent, suspension must be enabled, and the reset kind must not be
                // NO_RESET. Each further outside value restarts the suspension.
                if (lastCommandValueSended != ValueReceived && currentWeeklyPlanning.SuspendOnExternalVariation && (currentWeeklyPlanning.Resetkind != BIG.Static.Enum.WeeklyPlanningResetKind.NO_RESET))
                {
                    sendCommand = false;
                    double minutesOfTheWait = 0;
                    if (currentWeeklyPlanning.Resetkind ==
                        BIG.Static.Enum.WeeklyPlanningResetKind.FROM_TIME)
                    {
                        DateTime oggi = DateTime.Now;
                        DateTime resetPart;
                        // If the reset time has passed, the reset is tomorrow; otherwise it stays
                        // today. Example: 09:10 with reset 08:00 gives 22 h 50 min.
                        if (oggi >= new DateTime(oggi.Year, oggi.Month, oggi.Day, currentWeeklyPlanning.Resettime.Hour, currentWeeklyPlanning.Resettime.Minute, currentWeeklyPlanning.Resettime.Second))
                        {
                            // The >= test sends a reset time equal to the current moment to the
                            // next day, so the wait is a full day instead of zero.
                            resetPart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, currentWeeklyPlanning.Resettime.Hour, currentWeeklyPlanning.Resettime.Minute, currentWeeklyPlanning.Resettime.Second).AddDays(1);

                        }
                        else
                        {
                            resetPart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, currentWeeklyPlanning.Resettime.Hour, currentWeeklyPlanning.Resettime.Minute, currentWeeklyPlanning.Resettime.Second);
                        }
                        minutesOfTheWait = (resetPart - oggi).TotalMinutes;
                    }
                    else
                    {
                        // For other reset kinds the wait is the configured minute count; the timer
                        // turns minutes into milliseconds, so 30 gives 1,800,000 ms.
                        minutesOfTheWait = currentWeeklyPlanning.Resetminutes;
                    }
                    bigLogger.Log(1, "BIGWeeklyPlanning: Write Action suspended for " + currentWeeklyPlanning.Name + " for " + minutesOfTheWait.ToString() + " minutes");
                    // An earlier suspension timer is stopped first so that it cannot reopen the
                    // gate before the new wait ends.
                    if (waitToRestartSendAfterSuspendTimer != null)
                    {
                        waitToRestartSendAfterSuspendTimer.Stop();
                        waitToRestartSendAfterSuspendTimer = null;
                    }

                    waitToRestartSendAfterSuspendTimer = new Timer();
                    waitToRestartSendAfterSuspendTimer.Interval = minutesOfTheWait * 60 * 1000;
                    waitToRestartSendAfterSuspendTimer.Elapsed += (object e, ElapsedEventArgs i) =>
                    {
                        sendCommand = true;
                    };
                    waitToRestartSendAfterSuspendTimer.AutoReset = false;
                    waitToRestartSendAfterSuspendTimer.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: OnStateAddressReceived " + ex.Message);
            }
        }

        public void Destroy()
        {
            try
            {
                // Timers are stopped and disposed only while enabled; one that has already fired
                // is left as is.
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
                foreach (DictionaryEntry entry in actions)
                {
                    ((BIGWeeklyPlanningAction)entry.Value).Destroy();
                }

                actions.Clear();
                // After this the planning record is null, so other members of this object would
                // throw and only log.
                currentWeeklyPlanning = null;
            }
            catch (Exception e)
            {
                bigLogger.Log(99, "BIGWeeklyPlanning: Reload " + e.Message);
            }
        }
    }
}

using System;
using System.Timers;
using BIG.Shared.Classes;

namespace BIG.Gateways.Classes
{
    public delegate void OnAddressWriteRequestEventHandler(string InstanceGUIDToWrite, string AddressToWrite, string Value, double MinDelayFromLastRead);

    /// <summary>
    /// Periodical write of one address (e.g. the keep-alive a keypad waits for): every TimerInterval
    /// seconds it asks its gateway to write Value ("1" unless set) to the address.
    /// </summary>
    public class BIGAddressWriteTimer
    {
        private System.Timers.Timer timer;
        private bool timerStarted;
        private Logger bigLogger;

        public string InstanceGUID { get; set; } = "";
        public string Address { get; set; } = "";
        public string Value { get; set; } = "1";

        /// <summary>Seconds between writes.</summary>
        public double TimerInterval { get; set; }

        public bool TimerStarted { get { return timerStarted; } }

        public event OnAddressWriteRequestEventHandler OnAddressWriteRequest;

        public BIGAddressWriteTimer(ref Logger BIGLogger)
        {
            bigLogger = BIGLogger;
            timer = new System.Timers.Timer();
            timer.AutoReset = false;
            timer.Elapsed += Timer_Elapsed;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (OnAddressWriteRequest != null)
                {
                    OnAddressWriteRequest(InstanceGUID, Address, Value, TimerInterval);
                }
            }
            catch (Exception ex)
            {
                bigLogger?.Log(99, GetType().Name, "Timer_Elapsed", ex.Message);
            }
            finally
            {
                if (timerStarted)
                {
                    timer.Start();
                }
            }
        }

        /// <summary>Starts the writes; an interval of 0 or less leaves the timer stopped.</summary>
        public void TimerStart()
        {
            if (TimerInterval <= 0)
            {
                return;
            }
            timer.Interval = TimerInterval * 1000;
            timerStarted = true;
            timer.Start();
        }

        public void TimerStop()
        {
            timerStarted = false;
            timer?.Stop();
        }
    }
}

using System;
using System.Timers;
using BIG.Shared.Classes;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Periodical read of one address: every TimerInterval seconds it asks its gateway to read the
    /// address (OnAddressReadRequest). Works like BIGDevicePing: the first tick comes after the
    /// milliseconds given to TimerStart, the following ones every TimerInterval seconds.
    /// </summary>
    public class BIGAddressReadTimer
    {
        private string instanceGUID = "";
        private string address = "";
        private double timerInterval = 0;
        private double previousTimerInterval = 0;
        private System.Timers.Timer timer;
        private bool timerStarted;
        private Logger bigLogger;

        /// <summary>
        /// Modbus range the address belongs to (-1: none); one timer reads a whole range.
        /// </summary>
        public int ModbusRangeID = -1;

        public event OnAddressReadRequestEventHandler OnAddressReadRequest;

        public string InstanceGUID { get { return instanceGUID; } }
        public string Address { get { return address; } }

        /// <summary>
        /// Seconds between reads.
        /// </summary>
        public double TimerInterval { get { return timerInterval; } set { timerInterval = value; } }

        /// <summary>
        /// Interval to go back to when a temporary interval set by a client is reset (0: none).
        /// </summary>
        public double PreviousTimerInterval { get { return previousTimerInterval; } set { previousTimerInterval = value; } }

        public bool TimerStarted { get { return timerStarted; } }

        public BIGAddressReadTimer(ref Logger BIGLogger, string InstanceGUID, string Address, double TimerInterval)
        {
            this.bigLogger = BIGLogger;
            this.instanceGUID = InstanceGUID;
            this.address = Address;
            this.timerInterval = TimerInterval;
            this.timer = new System.Timers.Timer();
            this.timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.TimerStop();
                if (OnAddressReadRequest != null)
                {
                    OnAddressReadRequest(instanceGUID, address, timerInterval);
                }
            }
            catch (Exception ex)
            {
                this.bigLogger?.Log(99, this.GetType().Name, "Timer_Elapsed", ex.Message);
            }
            finally
            {
                this.TimerStart();
            }
        }

        public void TimerStop()
        {
            if (this.timer != null)
            {
                this.timer.Stop();
            }
            this.timerStarted = false;
        }

        /// <summary>
        /// Starts the timer with a first tick after TimerFirstInterval milliseconds.
        /// </summary>
        public void TimerStart(int TimerFirstInterval)
        {
            if (TimerFirstInterval <= 0)
            {
                TimerFirstInterval = 1;
            }
            if (this.timer == null)
            {
                this.timer = new System.Timers.Timer();
                this.timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
            }
            this.timer.Interval = TimerFirstInterval;
            this.timer.Start();
            this.timerStarted = true;
        }

        /// <summary>
        /// Starts the timer with the full interval (seconds); an interval of 0 leaves it stopped.
        /// </summary>
        public void TimerStart()
        {
            if (this.timerInterval <= 0)
            {
                return;
            }
            if (this.timer == null)
            {
                this.timer = new System.Timers.Timer();
                this.timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
            }
            this.timer.Interval = this.timerInterval * 1000;
            this.timer.Start();
            this.timerStarted = true;
        }
    }
}

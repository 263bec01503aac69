using System;
using System.Timers;
using BIG.Shared.Classes;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Class BIGDevicePing to manage record information for natural ping devices or other kind of similar test not related to consumer.
    /// </summary>
    public class BIGDevicePing
    {
        /// <summary>
        /// The address
        /// </summary>
        private string address = "";

        /// <summary>
        /// The timer interval
        /// </summary>
        private double timerInterval = 1000;

        /// <summary>
        /// The timer
        /// </summary>
        private System.Timers.Timer timer;

        /// <summary>
        /// The timer started
        /// </summary>
        private Boolean timerStarted;

        /// <summary>
        /// The big logger
        /// </summary>
        private Logger bigLogger;

        /// <summary>
        /// Counts calls to TimerStop, so a tick can tell whether the timer was stopped while its handler ran.
        /// </summary>
        private int stopCount;

        /// <summary>
        /// To indicate that this device ping need to be remove.
        /// </summary>
        public bool ToRemove;
        /// <summary>
        /// Occurs when [on device ping request].
        /// </summary>
        public event OnDevicePingRequestEventHandler OnDevicePingRequest;

        /// <summary>
        /// Gets or sets the timer interval.
        /// </summary>
        /// <value>The timer interval.</value>
        public double TimerInterval
        {
            get
            {
                return timerInterval;
            }
            set
            {
                timerInterval = value;
            }
        }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public string Address
        {
            get
            {
                return this.address;
            }
            set
            {
                this.address = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the timer is started or not.
        /// </summary>
        /// <value><c>true</c> if timer started; otherwise, <c>false</c>.</value>
        public bool TimerStarted
        {
            get
            {
                return timerStarted;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BIGDevicePing" /> class.
        /// </summary>
        /// <param name="BIGLogger">The big logger.</param>
        public BIGDevicePing(ref Logger BIGLogger)
        {
            this.bigLogger = BIGLogger;
            this.timer = new System.Timers.Timer();
            this.timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BIGDevicePing" /> class.
        /// </summary>
        /// <param name="BIGLogger">The big logger.</param>
        /// <param name="Address">The address.</param>
        public BIGDevicePing(ref Logger BIGLogger, string Address) : this(ref BIGLogger)
        {
            this.address = Address;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BIGDevicePing" /> class.
        /// </summary>
        /// <param name="BIGLogger">The big logger.</param>
        /// <param name="Address">The address.</param>
        /// <param name="TimerInterval">The timer interval.</param>
        public BIGDevicePing(ref Logger BIGLogger, string Address, double TimerInterval) : this(ref BIGLogger, Address)
        {
            this.timerInterval = TimerInterval;
        }

        /// <summary>
        /// Handles the Elapsed event of the Timer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Natural ping.
            int stops = 0;
            try
            {
                // Stopping before the handler runs keeps a slow ping from overlapping the next
                // tick.
                this.TimerStop();
                stops = this.stopCount;
                if (OnDevicePingRequest != null)
                {
                    OnDevicePingRequest(address);
                }
                // The finally block still runs after this return, so unless the timer was stopped or
                // the device marked for removal meanwhile, the timer is restarted with the full
                // interval after every tick, whether the handler succeeded or threw.
                return;
            }
            catch (Exception ex)
            {
                // Handler exceptions are logged and swallowed, because an exception escaping a
                // System.Timers.Timer Elapsed handler would not reach the caller.
                this.bigLogger.Log(99, this.GetType().Name, "Timer_Elapsed", ex.Message);
            }
            finally
            {
                if (!this.ToRemove && this.stopCount == stops)
                {
                    this.TimerStart();
                }
            }
        }

        /// <summary>
        /// To stop Timer on this instance.
        /// </summary>
        public void TimerStop()
        {
            System.Threading.Interlocked.Increment(ref this.stopCount);
            if (this.timer != null)
            {
                this.timer.Stop();
            }
            this.timerStarted = false;
        }

        /// <summary>
        /// To start Timer on this instance for the fist time.
        /// </summary>
        /// <param name="TimerFirstInterval">Interval to start.</param>
        public void TimerStart(int TimerFirstInterval)
        {
            // Timer.Interval must be greater than zero, so a zero first interval becomes 1 ms and
            // fires almost at once.
            if (TimerFirstInterval == 0)
            {
                TimerFirstInterval = 1;
            }
            // The timer is recreated if null, so the start methods work even when the
            // constructor's timer is no longer present.
            if (this.timer == null)
            {
                this.timer = new System.Timers.Timer();
                this.timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
            }
            // Unlike the parameterless TimerStart, this value is used directly as milliseconds for
            // the first tick only. The restart after each tick uses timerInterval in seconds.
            this.timer.Interval = TimerFirstInterval;
            this.timer.Start();
            this.timerStarted = true;
        }

        /// <summary>
        /// To start Timer on this instance.
        /// </summary>
        public void TimerStart()
        {
            if (this.timer == null)
            {
                this.timer = new System.Timers.Timer();
                this.timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
            }
            // Timing here is in seconds and is converted to milliseconds. For example, an interval
            // of 5 gives 5000 ms.
            this.timer.Interval = (this.timerInterval * 1000);
            this.timer.Start();
            this.timerStarted = true;
        }

        /// <summary>
        /// To perform Natural Ping for device manually.
        /// </summary>
        public void ExecutePing()
        {
            try
            {
                // This manual ping does not touch the timer, so the periodic schedule continues
                // unchanged.
                if (OnDevicePingRequest != null)
                {
                    OnDevicePingRequest(address);
                }
            }
            catch (Exception ex)
            {
                this.bigLogger.Log(99, this.GetType().Name, "ExecutePing", ex.Message);
            }
        }
    }
}

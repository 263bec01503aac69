using System;
using System.Timers;
using BIG.Database;
using BIG.Shared.Classes;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Watches one address for values that stop arriving: when no value is received within
    /// MaxNotReceivedTime seconds (and, with CheckSameValueReceived, when the value does not change
    /// within that time) the missing value is reported to NotReceivedNotification. The first check
    /// waits FirstCheckSeconds, the time left of the address's last deadline.
    /// </summary>
    public class BIGAddressCheckReceived
    {
        private BIGQuery bigQuery;
        private Logger bigLogger;
        private string instanceGUID;
        private string address;
        private string fullName;
        private DateTime timestampLastValueNotChanged;
        private string lastValue;
        private double firstCheckSeconds;
        private double maxNotReceivedTime;
        private bool checkSameValueReceived;
        private string notReceivedNotification;

        private System.Timers.Timer timerValueReceived;
        private System.Timers.Timer timerValueChanged;

        public string InstanceGUID { get { return instanceGUID; } }
        public string Address { get { return address; } }
        public bool CheckSameValueReceived { get { return checkSameValueReceived; } }

        public BIGAddressCheckReceived(ref BIGQuery BIGQuery, ref Logger BIGLogger, string InstanceGUID, string Address, string FullName,
            DateTime TimestampLastValueNotChanged, string LastValue, double FirstCheckSeconds, double MaxNotReceivedTime,
            bool CheckSameValueReceived, string NotReceivedNotification)
        {
            bigQuery = BIGQuery;
            bigLogger = BIGLogger;
            instanceGUID = InstanceGUID;
            address = Address;
            fullName = FullName;
            timestampLastValueNotChanged = TimestampLastValueNotChanged;
            lastValue = LastValue;
            firstCheckSeconds = FirstCheckSeconds;
            maxNotReceivedTime = MaxNotReceivedTime;
            checkSameValueReceived = CheckSameValueReceived;
            notReceivedNotification = NotReceivedNotification;

            timerValueReceived = new System.Timers.Timer();
            timerValueReceived.AutoReset = false;
            timerValueReceived.Elapsed += TimerValueReceived_Elapsed;

            timerValueChanged = new System.Timers.Timer();
            timerValueChanged.AutoReset = false;
            timerValueChanged.Elapsed += TimerValueChanged_Elapsed;
        }

        private static double ToInterval(double Seconds)
        {
            return Math.Max(Seconds, 1) * 1000;
        }

        public void TimerValueReceivedStart()
        {
            timerValueReceived.Interval = ToInterval(firstCheckSeconds);
            timerValueReceived.Start();
        }

        public void TimerValueReceivedStop()
        {
            timerValueReceived?.Stop();
        }

        public void TimerValueChangedStart()
        {
            double secondsLeft = (timestampLastValueNotChanged.AddSeconds(maxNotReceivedTime) - DateTime.Now).TotalSeconds;
            timerValueChanged.Interval = ToInterval(secondsLeft);
            timerValueChanged.Start();
        }

        public void TimerValueChangedStop()
        {
            timerValueChanged?.Stop();
        }

        /// <summary>
        /// A value arrived: the not-received check starts again from now, and a changed value
        /// restarts the not-changed check.
        /// </summary>
        public void NewValueReceived(string Value)
        {
            try
            {
                timerValueReceived.Stop();
                timerValueReceived.Interval = ToInterval(maxNotReceivedTime);
                timerValueReceived.Start();

                if (Value != lastValue)
                {
                    lastValue = Value;
                    timestampLastValueNotChanged = DateTime.Now;
                    if (checkSameValueReceived)
                    {
                        timerValueChanged.Stop();
                        TimerValueChangedStart();
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger?.LogException(ex, GetType().Name, "NewValueReceived");
            }
        }

        private void TimerValueReceived_Elapsed(object sender, ElapsedEventArgs e)
        {
            Notify("no value received for " + maxNotReceivedTime.ToString() + " seconds");
            timerValueReceived.Interval = ToInterval(maxNotReceivedTime);
            timerValueReceived.Start();
        }

        private void TimerValueChanged_Elapsed(object sender, ElapsedEventArgs e)
        {
            Notify("value '" + lastValue + "' unchanged since " + timestampLastValueNotChanged.ToString("yyyy-MM-dd HH:mm:ss"));
            timerValueChanged.Interval = ToInterval(maxNotReceivedTime);
            timerValueChanged.Start();
        }

        private void Notify(string Reason)
        {
            bigLogger?.LogWarning(instanceGUID + " " + address + " (" + fullName + "): " + Reason + ", notification to: " + notReceivedNotification,
                GetType().Name, "Notify");
        }
    }
}

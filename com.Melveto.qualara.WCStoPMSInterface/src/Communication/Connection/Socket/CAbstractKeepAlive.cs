using System;
using System.Threading;

using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket
{
    /// <summary>
    /// Abstract class that allows implementing a "keep alive" messages heart beat for a communication channel.
    /// </summary>
    internal abstract class CAbstractKeepAlive
    {
        #region Protected Fields
        protected bool zbIsRunning;
        protected int ziHeartbeatMilliseconds;
        protected int ziPingHeartbeatCount;
        protected int ziCheckIntegrityHeartbeatCount;
        protected Thread tKeepAlive;
        #endregion

        /// <summary>
        /// A heartbeat of zero or less turns the keep-alive off, so start and stop do nothing.
        /// </summary>
        protected CAbstractKeepAlive(int iHeartbeatMilliseconds, int iPingHeartbeatCount, int iCheckIntegrityHeartbeatCount)
        {
            ziHeartbeatMilliseconds = iHeartbeatMilliseconds;
            ziPingHeartbeatCount = iPingHeartbeatCount;
            ziCheckIntegrityHeartbeatCount = iCheckIntegrityHeartbeatCount;
        }

        /// <summary>
        /// Abstract method that start the thread that manage the keep alive.
        /// </summary>
        protected abstract void StartThread();

        /// <summary>
        /// Method that terminate the keep alive thread.
        /// </summary>
        internal virtual void StopKeepingAlive()
        {
            if (ziHeartbeatMilliseconds > 0)
            {
                zbIsRunning = false;
                if (tKeepAlive != null)
                {
                    // ThreadState is a flags value, so Equals matches only these exact single
                    // states. A combined state such as Background together with WaitSleepJoin does
                    // not match, and the thread is not aborted.
                    if (tKeepAlive.ThreadState.Equals(ThreadState.Background) ||
                        tKeepAlive.ThreadState.Equals(ThreadState.Running) ||
                        tKeepAlive.ThreadState.Equals(ThreadState.Suspended) ||
                        tKeepAlive.ThreadState.Equals(ThreadState.SuspendRequested) ||
                        tKeepAlive.ThreadState.Equals(ThreadState.WaitSleepJoin)
                        )
                    {
                        tKeepAlive.Abort();
                    }
                }

            }
        }

        /// <summary>
        /// Method that start the keep alive thread
        /// </summary>
        internal virtual void StartKeepingAlive()
        {
            // The running flag prevents a second thread. It is cleared only by StopKeepingAlive,
            // so a thread that ends by itself leaves the flag set and blocks a restart.
            if (!this.zbIsRunning)
            {
                if (ziHeartbeatMilliseconds > 0)
                {
                    this.zbIsRunning = true;
                    // The thread is not marked as background, so a keep-alive thread that is still
                    // running keeps the process alive.
                    this.tKeepAlive = new Thread(this.StartThread);
                    this.tKeepAlive.Name = "KeepAlive";
                    this.tKeepAlive.Start();
                    CEventLogger.Instance.Debug("Start keeping alive");
                }
            }
        }

    }
}

/*
 * Runs the heartbeat loop for a Fidelio communication stack. While the inherited running flag
 * stays set, it sleeps a fixed number of milliseconds per heartbeat. On every Nth heartbeat it
 * asks the stack to ping, and on every Mth it asks the stack to check its integrity. The loop ends
 * when the flag is cleared or the thread is aborted.
 */
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros.Stack;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using System;
using System.Threading;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.Micros
{
    internal class CFidelioKeepAlive : CAbstractKeepAlive
    {
        private CFidelioCommunicationStack zPCommunicationStack;

        public CFidelioKeepAlive(CFidelioCommunicationStack PCommunicationStack
            , Int32 iHeartbeatMilliseconds, Int32 iPingHeartbeatCount, Int32 iCheckIntegrityHeartbeatCount) :
                    base(iHeartbeatMilliseconds, iPingHeartbeatCount, iCheckIntegrityHeartbeatCount)
        {
            this.zPCommunicationStack = PCommunicationStack;
        }

        #region Overridable

        /// <summary>
        /// Start Keeping Alive Thread. Cyclically try to send a Ping message to the PMS.
        /// Stop when closing Communication When the Thread is aborted.
        /// </summary>
        protected override void StartThread()
        {
            // The counter starts at 0 and 0 % n is 0, so both actions fire on the very first pass
            // before any sleep.
            Int32 iHeartbeat = 0;
            try
            {
                while (zbIsRunning)
                {
                    // A count of zero or less disables pings and also avoids a modulo by zero;
                    // with a count of 3, pings go out on heartbeats 0, 3, 6 and so on.
                    if (ziPingHeartbeatCount > 0 && (iHeartbeat % ziPingHeartbeatCount) == 0)
                    {
                        this.zPCommunicationStack.Ping();
                    }

                    if (ziCheckIntegrityHeartbeatCount > 0 && (iHeartbeat % ziCheckIntegrityHeartbeatCount) == 0)
                    {
                        this.zPCommunicationStack.CheckIntegrity();
                    }

                    CEventLogger.Instance.Trace("Sleep" + ziHeartbeatMilliseconds.ToString());
                    // An interrupt only cuts the sleep short; the exception is swallowed, the
                    // counter still advances and the running flag is rechecked.
                    try
                    {
                        Thread.Sleep(ziHeartbeatMilliseconds);
                    }
                    catch (ThreadInterruptedException)
                    { }

                    iHeartbeat++;
                    // The counter is reset to 0 once it comes within twice the integrity count of
                    // Int32.MaxValue, and after that reset both actions fire again on the next
                    // pass.
                    if (iHeartbeat > System.Int32.MaxValue - 2 * ziCheckIntegrityHeartbeatCount)
                    {
                        iHeartbeat = 0;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // An abort leaves the loop at once, with no further ping or integrity check.
                CEventLogger.Instance.Debug("Stop keeping alive");
            }
        }

        #endregion
    }
}

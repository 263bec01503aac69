/*
 * A single shared logger for the state machine. State transitions go to the application event
 * logger at debug level, while message traffic goes to the local file FSM.log. Inbound and
 * outbound text gets a direction arrow and a UTC timestamp before it is appended. The byte-array
 * overloads decode the payload as ASCII and pass it on to the string overloads, so every file
 * write ends up in LogText under one lock.
 */
using System;
using System.Text;
using System.IO;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM
{
    /// <summary>
    /// Represents an entity for logging into a file information about the FSM.
    /// </summary>
    internal class CFSMLogger
    {
        /// <summary>
        /// A relative name, so the file is created or appended in the process's current working
        /// directory.
        /// </summary>
        private const string LOG_FILE_NAME_STR = "FSM.log";
        /// <summary>
        /// Appends are serialized on this object, so lines from concurrent threads neither
        /// interleave nor collide on the open file.
        /// </summary>
        private object zSincronyzer = new object();
        /// <summary>
        /// Created eagerly when the type is initialized; the private constructor leaves Instance as
        /// the only way to reach it.
        /// </summary>
        private static CFSMLogger zInstance = new CFSMLogger();

        private CFSMLogger()
        { }

        internal static CFSMLogger Instance
        {
            get
            {
                return zInstance;
            }
        }
        
        /// <summary>
        /// Logs the state transition.
        /// </summary>
        /// <param name="PreviousState">The previous state.</param>
        /// <param name="NextState">The next state.</param>
        internal void LogStateTransition(IFSMState PreviousState, IFSMState NextState)
        {
            string lStateTransition = "";

            // PreviousState is null on the first transition, because a context starts with no
            // current state; NextState must not be null, or GetType throws.
            if (PreviousState != null)
            {
                lStateTransition = 
                    String.Format("State Transition. PreviousState=[{0}] NextState=[{1}]",
                    PreviousState.GetType().FullName,
                    NextState.GetType().FullName);
            }
            else
            {
                lStateTransition =
                    String.Format("State Transition. PreviousState=[{0}] NextState=[{1}]",
                    "NULL",
                    NextState.GetType().FullName);
            }

            // Goes to the event logger, not to FSM.log.
            CEventLogger.Instance.Debug(lStateTransition);
        }

        /// <summary>
        /// Logs the message arrived.
        /// </summary>
        /// <param name="Message">The message.</param>
        internal void LogMessageArrived(IFSMMessage Message)
        {
            LogMessageArrived(Message.GetType().ToString());
        }

        internal void LogMessageArrived(byte[] bMessage)
        {
            // ASCII decoding turns each byte above 127 into '?', so non-ASCII payload bytes are
            // not kept in the log.
            LogMessageArrived(Encoding.ASCII.GetString(bMessage));
        }

        internal void LogMessageArrived(string sMessage)
        {
            string s = "<--- " + sMessage;
            LogText(s);
        }

        /// <summary>
        /// Logs the message sent.
        /// </summary>
        /// <param name="Message">The message.</param>
        internal void LogMessageSent(IFSMMessage Message)
        {
            LogText(Message.GetType().ToString());
        }

        internal void LogMessageSent(byte[] bMessage)
        {
            LogMessageSent(Encoding.ASCII.GetString(bMessage));
        }

        internal void LogMessageSent(string sMessage)
        {
            string s = "---> " + sMessage;
            LogText(s);
        }

        internal void LogText(string sText)
        {
            lock (zSincronyzer)
            {
                // The file is opened per line and closed at once, which flushes each entry before
                // the lock is released.
                StreamWriter sw = File.AppendText(LOG_FILE_NAME_STR);
                sw.WriteLine(DateTime.UtcNow.ToString("yyyyMMdd HH:mm:ss.fff") + " : " + sText);
                sw.Close();
            }
        }
    }
}

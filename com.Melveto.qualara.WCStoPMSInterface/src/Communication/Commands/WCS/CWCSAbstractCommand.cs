/*
 * Template for single WCS commands. execute() runs under a per-instance lock and checks that the
 * configured command element exists and is enabled, and that the hardware key is enabled. It then
 * delegates to the subclass. On a failure it stores an error code and description for callers to
 * read through ErrorCode and ErrorDescription.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
 
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal abstract class CWCSAbstractCommand
    {
        /// <summary>
        /// Each instance has its own lock object, so concurrent execute calls are serialized only
        /// on the same command instance, not across commands.
        /// </summary>
        private Object zObject = new object();
        protected int errorCode = 0;
        internal int ErrorCode
        {
            get { return errorCode; }
        }
        protected String errorDescription = String.Empty;
        internal String ErrorDescription
        {
            get { return errorDescription; }
        }

        protected WCSCommandsARCElement WCSCommand;
        internal Boolean execute()
        {
            lock (zObject)
            {
                // Read before the checks so the same receiver is passed to the subclass and then
                // queried for its last error.
                global::Melveto.Classes.PMSInterface receiver = WCSConnectionManager.Instance.Receiver;
                if (WCSCommand != null && WCSCommand.Enabled)
                {
                    if (HardwareKeyMng.IsEnabled())
                    {
                        Boolean executeResult = DoProcessExecute(receiver);
                        if (executeResult)
                        {
                            return executeResult;
                        }
                        else
                        {
                            // A failed subclass call copies the receiver's last error. A null or
                            // disabled WCSCommand returns false with no error set, so ErrorCode
                            // keeps its prior value, which is 0 on a fresh instance.
                            errorCode = receiver.LastErrorCode;
                            errorDescription = receiver.LastErrorDescription;
                        }
                    }
                    else
                    {
                        // Set locally because the receiver was never called and has no error of
                        // its own to copy.
                        errorCode = 1111;
                        errorDescription = "Hardware Key Not Enabled";
                    }
                }
                return false;
            }
        }
        protected abstract Boolean DoProcessExecute(PMSInterface receiver);
    }
}

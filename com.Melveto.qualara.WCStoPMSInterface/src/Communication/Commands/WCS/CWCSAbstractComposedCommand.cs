/*
 * Base for commands that chain several single commands. execute() serializes calls on an instance
 * with its own lock and delegates to DoProcessExecute. Unlike the single-command base, it performs
 * no enabled or hardware-key check, because each sub-command checks for itself. The subclasses
 * shown copy the failing sub-command's error into errorCode and errorDescription.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using Melveto.Classes;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    internal abstract class CWCSAbstractComposedCommand
    {
        private Object zObject = new Object();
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

        internal Boolean execute()
        {
            lock (zObject)
            {
                return DoProcessExecute();
            }
        }
        protected abstract Boolean DoProcessExecute();
    }
}

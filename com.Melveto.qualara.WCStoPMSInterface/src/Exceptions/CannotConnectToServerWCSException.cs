/*
 * Exception type derived from WCSException for a failed server connection; it carries only a
 * message.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Exceptions
{
    class CannotConnectToServerWCSException : WCSException
    {
        internal CannotConnectToServerWCSException(String message)
            : base(message)
        {
        }
    }
}

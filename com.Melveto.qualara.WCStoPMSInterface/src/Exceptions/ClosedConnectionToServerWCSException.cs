/*
 * Exception type derived from WCSException for a closed server connection; it carries only a
 * message.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Exceptions
{
    class ClosedConnectionToServerWCSException : WCSException
    {
        internal ClosedConnectionToServerWCSException(String message)
            : base(message)
        {
        }
    }
}

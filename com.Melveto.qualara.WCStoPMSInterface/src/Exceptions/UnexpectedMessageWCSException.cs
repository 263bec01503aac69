/*
 * Exception type derived from WCSException for an unexpected message; it carries only a message.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Exceptions
{
    class UnexpectedMessageWCSException : WCSException
    {
        internal UnexpectedMessageWCSException(String message)
            : base(message)
        {
        }
    }
}

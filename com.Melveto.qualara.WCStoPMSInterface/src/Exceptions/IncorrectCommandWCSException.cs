/*
 * Exception type derived from WCSException for an incorrect command; it carries only a message.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Exceptions
{
    class IncorrectCommandWCSException : WCSException
    {
        internal IncorrectCommandWCSException(String message)
            : base(message)
        {
        }
    }
}

/*
 * Exception type derived from WCSException for an incorrect PMS field; it carries only a message.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Exceptions
{
    class IncorrectFieldPMSException : WCSException
    {
        internal IncorrectFieldPMSException(String message)
            : base(message)
        {
        }
    }
}

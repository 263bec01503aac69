/*
 * Exception type derived from WCSException for a communication network failure; it carries only a
 * message.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Exceptions
{
    class CommunicationNetworkWCSException : WCSException
    {
        internal CommunicationNetworkWCSException(String message)
            : base(message)
        {
        }
    }
}

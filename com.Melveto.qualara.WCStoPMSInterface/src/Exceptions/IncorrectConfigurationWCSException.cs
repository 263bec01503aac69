/*
 * WCSException subtype for bad configuration; the service thread logs it and stops the service
 * when caught.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Exceptions
{
    class IncorrectConfigurationWCSException : WCSException
    {
        internal IncorrectConfigurationWCSException(String message)
            : base(message)
        {
        }
        /// <summary>
        /// Keeps the underlying cause reachable through InnerException.
        /// </summary>
        internal IncorrectConfigurationWCSException(String message, Exception innerException)
            : base(message,innerException)
        {
        }
    }
}

using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Exceptions
{
    /// <summary>
    /// Carries a numeric error code alongside the message for a command that could not be run.
    /// </summary>
    class UnableToExecuteCommandWCSException : WCSException
    {
        /// <summary>
        /// Set once in the constructor; read-only afterwards.
        /// </summary>
        private Int32 zBigErrorCode;

        /// <summary>
        /// Getter of BigErrorCode
        /// </summary>
        internal Int32 BigErrorCode
        {
            get
            {
                return this.zBigErrorCode;
            }

        }

        /// <summary>
        /// Constructor of  UnableToExecuteCommandWCSException
        /// </summary>
        /// <param name="message">the message of exception</param>
        /// <param name="bigErrorCode">the errorCode</param>
        internal UnableToExecuteCommandWCSException(String message, Int32 bigErrorCode)
            : base(message)
        {
            this.zBigErrorCode = bigErrorCode;
        }   
    }
}

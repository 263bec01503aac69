/*
 * Licensing exception with the fixed message "Invalid Code"; the second constructor also keeps the
 * exception that caused it as the inner exception.
 */
using System;
namespace com.Melveto.Licencing
{

    

    public class CLicencingInvalidCodeException : CLicencingInvalidOperationException
    {
        #region Private Fields
        private const string zsMessage = "Invalid Code";
        #endregion

        #region Public Constructors
        public CLicencingInvalidCodeException()
            : base(zsMessage)
        { }

        public CLicencingInvalidCodeException(Exception innerException)
            : base(zsMessage, innerException)
        { }
        #endregion
    }
}

/*
 * Licensing exception with the fixed message "Licence Has Expired"; the second constructor also
 * keeps the causing exception as the inner exception.
 */
using System;
namespace com.Melveto.Licencing
{
    public class CLicencingLicenceExpiredException : CLicencingInvalidOperationException
    {
        #region Private Fields
        private const string zsMessage = "Licence Has Expired";
        #endregion

        #region Public Constructors
        public CLicencingLicenceExpiredException()
            : base(zsMessage)
        { }

        public CLicencingLicenceExpiredException(Exception innerException)
            : base(zsMessage, innerException)
        { }
        #endregion
    }
}

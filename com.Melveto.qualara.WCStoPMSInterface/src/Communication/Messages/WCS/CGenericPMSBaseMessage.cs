using System;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    /// <summary>
    /// Represents a Base Class for all incoming messages sents by the WCS
    /// </summary>
    public abstract class CGenericPMSBaseMessage : IFSMMessage, IValidableMessage
    {
        #region ABSTRACT METHODS

        /// <summary>
        /// Method for dynamically print a message in a given STRING BUILDER
        /// </summary>
        /// <param name="sb"></param>
        protected abstract void DoGetMessageString(StringBuilder sb);

        #endregion Methods

        /// <summary>
        /// Inserts on the String Builder a representation of the message withou any special delimiters, to let the client format the
        /// string in the desirable pattern
        /// </summary>
        /// <returns></returns>
        public System.String getMessageString()
        {
            // Each call builds a fresh string through the derived class, and no delimiters are
            // added here.
            StringBuilder sb = new StringBuilder();
            DoGetMessageString(sb);

            return sb.ToString();
        }

        /// <summary>
        /// Verifies if at least some of the fields within a message are valid
        /// </summary>
        /// <returns>Detail of the status with a complement reasons message</returns>
        public abstract CValidityResponse CheckValidity();

        /// <summary>
        /// The CONSTRUCTOR
        /// </summary>
        protected CGenericPMSBaseMessage()
        {
        }


    }
}

using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages
{
    /// <summary>
    /// A BASE CLASS FOR THE I/O CONTROL MESSAGES
    /// </summary>
    abstract class CControlMessage : CLowBaseMessage
    {
        #region CONSTRUCTORS

        /// <summary>
        /// The CONTROL MESSAGE EMISSION CONSTRUCTOR
        /// </summary>
        /// <param name="bBodyData"></param>
        internal CControlMessage(Byte[] bBodyData) : base(bBodyData)
        {
        }

        #endregion
    }
}

using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages
{
    /// <summary>
    /// An ATOMIC I/O DATA MESSAGE
    /// </summary>
    class CDataMessage : CLowBaseMessage
    {
        #region CONSTRUCTORS

        /// <summary>
        /// The DATA MESSAGE MASS EMISSION CONSTRUCTOR
        /// </summary>
        /// <param name="sBodyData"></param>
        internal CDataMessage(String sBodyData) : base(sBodyData) 
        {
        }
        
        /// <summary>
        /// The DATA MESSAGE MASS EMISSION CONSTRUCTOR
        /// </summary>
        /// <param name="bBodyData"></param>
        internal CDataMessage(Byte[] bBodyData) : base(bBodyData)
        {
        }
        #endregion

        /// <summary>
        /// Gets the Message I/O Format
        /// </summary>
        /// <returns></returns>
        internal override Byte[] getMessageByteArray()
        {
            //Get the data message
            Byte[] bResult = new Byte[BodyData.Length];//Makes a Copy
            // The copy keeps callers from changing the message's body array through the returned
            // array.
            System.Buffer.BlockCopy(BodyData, 0, bResult, 0, BodyData.Length);
            
            return bResult;
        }
    }
}

using System;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages
{
    /// <summary>
    /// BASE I/O LOW MESSAGES
    /// </summary>
    public abstract class CLowBaseMessage : IFSMMessage
    {
        protected Byte[] zBBodyData;

        /// <summary>
        /// Bytes that frame a telegram and answer it
        /// </summary>
        protected const byte TELEGRAM_BEGIN = CASCIIHelper.STX_ASCII_byte;
        protected const byte TELEGRAM_END = CASCIIHelper.ETX_ASCII_byte;
        protected const byte TELEGRAM_ENQUIRY = CASCIIHelper.ENQ_ASCII_byte;
        protected const byte TELEGRAM_ANSWER_YES = CASCIIHelper.ACK_ASCII_byte;
        protected const byte TELEGRAM_ANSWER_NO = CASCIIHelper.NAK_ASCII_byte;

        internal abstract byte[] getMessageByteArray();

        /// <summary>
        /// Gets the BODY DATA
        /// </summary>
        internal Byte[] BodyData
        {
            get { return zBBodyData; }
        }

        #region CONSTRUCTORS

        /// <summary>
        /// The low base constructor
        /// </summary>
        internal CLowBaseMessage()
        {

        }


        /// <summary>
        /// The MASS EMISSION BODY DATA
        /// </summary>
        internal CLowBaseMessage(string sBodyData)
        {
            // The body is encoded as UTF-8, so the number of bytes can exceed the number of
            // characters.
            zBBodyData = Encoding.UTF8.GetBytes(sBodyData);
        }

        /// <summary>
        /// The MASS EMISSION CONSTRUCTOR
        /// </summary>
        /// <param name="bBodyData"></param>
        internal CLowBaseMessage(Byte[] bBodyData)
        {
            // The array is stored by reference, so later changes to the caller's array change this
            // message.
            zBBodyData = bBodyData;
        }
        #endregion

        #region INSTANCE ELEMENTS (METHODS)

        /// <summary>
        /// Returns the message in the body data
        /// </summary>
        /// <returns></returns>
        internal virtual string getBodyDataString()
        {
            // A message built through the parameterless constructor has no body, so this call
            // throws.
            return Encoding.UTF8.GetString(zBBodyData);
        }

        /// <summary>
        /// Returns the body data as text (IFSMMessage)
        /// </summary>
        public string getMessageString()
        {
            return getBodyDataString();
        }

        #endregion
    }
}

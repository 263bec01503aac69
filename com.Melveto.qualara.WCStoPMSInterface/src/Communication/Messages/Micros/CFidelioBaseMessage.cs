/*
 * Base for text messages. getMessageString creates a buffer, lets the subclass append its content
 * through DoGetMessageString, and returns the text. The static helper tells which command a raw
 * line carries.
 */
using System;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    public abstract class CFidelioBaseMessage : IFSMMessage
    {
        #region Protected Constructors

        protected CFidelioBaseMessage()
        {
        }

        #endregion Protected Constructors

        #region Public Methods

        public string getMessageString()
        {
            StringBuilder buffer = new StringBuilder();
            DoGetMessageString(buffer);
            return buffer.ToString();
        }

        #endregion Public Methods

        #region Protected Methods

        protected abstract void DoGetMessageString(StringBuilder sb);

        #endregion Protected Methods

        #region Internal Methods

        /// <summary>
        /// Splits on the one-character separator from configuration and compares only the first
        /// piece, ignoring case. char.Parse throws if that setting is not exactly one character.
        /// With separator "|", "cmd|A|" matches command ID "CMD". Empty pieces are kept here, so a
        /// line starting with the separator has an empty first piece.
        /// </summary>
        internal static bool isMessageOfSelectedType(string message, string commandID)
        {
            bool rResult = false;

            Char separatorChar = char.Parse(CFidelioConfiguration.Instance.CommandFieldsSeparator);
            string[] parts = message.Split(separatorChar);
            if (parts[0].Equals(commandID, StringComparison.InvariantCultureIgnoreCase)) rResult = true;

            return rResult;
        }

        #endregion Internal Methods
    }
}

/*
 * Placeholder message with an empty command identifier. Both constructors ignore their input, and
 * DoGetMessageString appends nothing, so getMessageString returns an empty string.
 */
using System.Text;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    internal class CFidelioEmptyMessage : CFidelioBaseMessage
    {
        #region Private Fields

        private static string commandID = "";

        #endregion Private Fields

        #region Internal Constructors

        /// <summary>
        /// The text argument is accepted but neither stored nor parsed.
        /// </summary>
        internal CFidelioEmptyMessage(string message)
        {
        }

        internal CFidelioEmptyMessage()
            : this("")
        {
        }

        #endregion Internal Constructors

        #region Protected Methods

        protected override void DoGetMessageString(StringBuilder sb)
        {
        }

        #endregion Protected Methods

        #region Internal Properties

        internal static string CommandID
        {
            get { return commandID; }
        }

        #endregion Internal Properties
    }
}

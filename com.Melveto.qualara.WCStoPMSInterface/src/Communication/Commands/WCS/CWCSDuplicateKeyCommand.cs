/*
 * Asks the PMS receiver to duplicate an existing key. The constructor takes the DuplicateKey
 * definition from configuration and stores the original card and tag codes. DoProcessExecute
 * passes these codes to the receiver, which writes the new codes into the fields behind
 * NewCardCode and NewTagCode. The outcome is logged, as Info with the original tag code or as
 * Error with the receiver's last error, and then returned.
 */
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Duplicate Key Command
    /// </summary>
    internal class CWCSDuplicateKeyCommand : CWCSAbstractCommand
    {
        /// <summary>
        /// Both stay empty until a successful execution fills them from the receiver.
        /// </summary>
        internal string NewCardCode { get { return zNewCardCode; } }
        internal string NewTagCode { get { return zNewTagCode; } }

        string zCardCode = string.Empty;
        string zTagCode = string.Empty;

        /// <summary>
        /// The empty initial values mean the getters return empty strings rather than null if they
        /// are read before the command runs.
        /// </summary>
        string zNewCardCode = string.Empty;
        string zNewTagCode = string.Empty;

        //-------------------------------------------------------------------------
        internal CWCSDuplicateKeyCommand(string cardCode, string tagCode)
            : base()
        {
            // The definition is looked up by the DuplicateKey enum name as text, which must match
            // a configured command key.
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.DuplicateKey.ToString()];
            zCardCode = cardCode;
            zTagCode = tagCode;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // The out arguments are interleaved: each new code follows the original code it comes
            // from.
            bool result = receiver.DuplicateKey(zCardCode, out zNewCardCode, zTagCode, out zNewTagCode);
            if (result)
            {
                // Only the original tag code is logged, not the new codes just returned.
                CEventLogger.Instance.Info(
                    "Duplicate Key Command done without errors; " + "TagCode" + zTagCode);
                return result;
            }
            CEventLogger.Instance.Error(
                "An Error Occours in Duplicate Key Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}

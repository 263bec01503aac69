/*
 * Wraps a request that grants a key access to a room. The constructor takes the AddAccessToKey
 * definition from configuration and stores the card code, tag code, room number and write-waiting
 * flag. DoProcessExecute passes them to the receiver's AddAccessToKey. Its two out arguments fill
 * the required-operations array and the rewrite flag behind the getters. The boolean result is
 * logged as Info with tag and room, or as Error with the receiver's last error, then returned.
 */
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Add Access To Key Command
    /// </summary>
    internal class CWCSAddAccessToKeyCommand : CWCSAbstractCommand
    {
        /// <summary>
        /// Both values are set only by AddAccessToKey's out arguments and keep their defaults until
        /// the command runs.
        /// </summary>
        PMSRequiredOperation[] pmsRequiredOperations;
        bool zCISARewriteCard;
        internal PMSRequiredOperation[] PMSRequiredOperations { get { return pmsRequiredOperations; } }
        internal bool CISARewriteCard { get { return zCISARewriteCard; } }

        bool writeWaiting = true;
        string cardCode = string.Empty;
        string tagCode = string.Empty;
        /// <summary>
        /// The room number is used only as an argument to the receiver and in the success log line.
        /// </summary>
        string roomNumber = string.Empty;

        //-------------------------------------------------------------------------
        internal CWCSAddAccessToKeyCommand(string cardCode, string tagCode, string roomNumber, bool writeWaiting) : base()
        {
            // The command definition is found by the AddAccessToKey enum name as text, so that
            // name must be a key in the configured collection.
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.AddAccessToKey.ToString()];
            this.cardCode = cardCode;
            this.tagCode = tagCode;
            this.roomNumber = roomNumber;
            this.writeWaiting = writeWaiting;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // CISARewriteCard is the receiver's output flag; callers read it after a successful
            // run.
            bool result = receiver.AddAccessToKey(cardCode, tagCode, roomNumber, writeWaiting, out pmsRequiredOperations, out zCISARewriteCard);
            if (result)
            {
                CEventLogger.Instance.Info(
                    "Add Access To Key Command done without errors; " +
                    "TagCode: " + tagCode + " Room: " + roomNumber);
                return result;
            }
            // The tag and room are not in the error line, so only the receiver's code and
            // description identify which request failed.
            CEventLogger.Instance.Error(
                "An Error occours during Add Access To Key; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}

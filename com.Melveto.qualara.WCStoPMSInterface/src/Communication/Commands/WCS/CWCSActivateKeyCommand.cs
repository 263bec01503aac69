/*
 * Wraps a key-activation request as a command. The constructor takes the ActivateKey definition
 * from configuration and stores the card code, the tag code and the write-waiting flag.
 * DoProcessExecute passes these to the receiver's ActivateKey, whose out argument fills the array
 * read through PMSRequiredOperations. The boolean result is logged as Info with the tag code, or
 * as Error with the receiver's last error, and then returned unchanged.
 */
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Active Key Command
    /// </summary>
    internal class CWCSActivateKeyCommand : CWCSAbstractCommand
    {
        /// <summary>
        /// Set only by the out argument of ActivateKey; it stays null before execution.
        /// </summary>
        PMSRequiredOperation[] pmsRequiredOperations;
        internal PMSRequiredOperation[] PMSRequiredOperations { get { return pmsRequiredOperations; } }

        /// <summary>
        /// The true and empty defaults are always replaced by the constructor arguments.
        /// </summary>
        bool writeWaiting = true;
        string cardCode = string.Empty;
        string tagCode = string.Empty;

        //-------------------------------------------------------------------------
        internal CWCSActivateKeyCommand(string cardCode, string tagCode, bool writeWaiting) : base()
        {
            // The lookup key is the enum member's name as text, so it must match an entry in the
            // configured WCS command collection.
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.ActivateKey.ToString()];
            this.cardCode = cardCode;
            this.tagCode = tagCode;
            this.writeWaiting = writeWaiting;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // writeWaiting is passed straight to the receiver, which decides the returned required
            // operations.
            bool result = receiver.ActivateKey(cardCode, tagCode, writeWaiting, out pmsRequiredOperations);
            if (result)
            {
                CEventLogger.Instance.Info(
                    "Activate Key Command done without errors; " +
                    "TagCode: " + tagCode);
                return result;
            }
            // This is reached only when the call returned false, so the receiver's LastErrorCode
            // and LastErrorDescription, read after the call, describe this request.
            CEventLogger.Instance.Error(
                "An Error Occours in Activate Key Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}

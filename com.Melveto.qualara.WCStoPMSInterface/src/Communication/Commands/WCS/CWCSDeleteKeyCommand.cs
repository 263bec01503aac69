/*
 * Sends a delete-key request for a card code and tag code to the receiver, together with a
 * write-waiting flag, and keeps the array of required operations the receiver returns. Callers
 * read PMSRequiredOperations after execution. Success logs the tag code; failure logs the
 * receiver's last error.
 */
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using Melveto.Classes;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    /// <summary>
    /// Delete Key Command
    /// </summary>
    internal class CWCSDeleteKeyCommand : CWCSAbstractCommand
    {
        /// <summary>
        /// Null until DoProcessExecute runs; after that it holds whatever array DeleteKey assigned
        /// to its out parameter.
        /// </summary>
        PMSRequiredOperation[] zPMSRequiredOperations;
        internal PMSRequiredOperation[] PMSRequiredOperations { get { return zPMSRequiredOperations; } }

        /// <summary>
        /// The initial true is always replaced by the constructor's writeWaiting argument.
        /// </summary>
        bool isWriteWaiting = true;
        string zCardCode = string.Empty;
        string zTagCode = string.Empty;

        //-------------------------------------------------------------------------
        /// <param name="cardCode">Codice associato alla tessera</param>
        /// <param name="tagCode">Tag Code</param>
        /// <param name="writeWaiting">Scrittura separata</param>
        internal CWCSDeleteKeyCommand(string cardCode, string tagCode, bool writeWaiting)
            : base()
        {
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.DeleteKey.ToString()];
            zCardCode = cardCode;
            zTagCode = tagCode;
            this.isWriteWaiting = writeWaiting;
        }

        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // All three inputs go to DeleteKey unchanged, and the returned boolean becomes the
            // command's result.
            bool result = receiver.DeleteKey(zCardCode, zTagCode, this.isWriteWaiting, out zPMSRequiredOperations);
            if (result)
            {
                CEventLogger.Instance.Info(
                "Delete Key Command done without errors; " +
                "TagCode: " + zTagCode);
                return result;
            }
            CEventLogger.Instance.Error(
                "An Error Occours in Delete Key Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}

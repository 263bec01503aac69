/*
 * Writes a key through a card programmer. The constructor captures the card code, tag code and
 * programmer code, and DoProcessExecute hands all three to the receiver's WriteKey. The receiver's
 * result is returned unchanged. Success logs the programmer and tag code; failure logs the
 * receiver's last error code and description.
 */
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Write Key Command
    /// </summary>
    internal class CWCSWriteKeyCommand : CWCSAbstractCommand
    {
        string zCardCode = string.Empty;
        string zTagCode = string.Empty;
        string zCardProgrammerCode = string.Empty;
        //-------------------------------------------------------------------------
        /// <param name="cardCode">Codice associato alla tessera</param>
        /// <param name="cardProgrammerCode">Codice associato al lettore</param>
        internal CWCSWriteKeyCommand(string cardCode, string tagCode, string cardProgrammerCode)
            : base()
        {
            // Binds the command to the configuration entry keyed "WriteKey".
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.WriteKey.ToString()];
            zCardCode = cardCode;
            zTagCode = tagCode;
            zCardProgrammerCode = cardProgrammerCode;
        }

        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // Unlike the create-key commands, the tag code is an input here rather than something
            // the receiver returns.
            bool result = receiver.WriteKey(zCardCode, zTagCode, zCardProgrammerCode);
            if (result)
            {
                CEventLogger.Instance.Info(
                    "Write Key Command done without errors; " +
                    "CardProgrammer: " + zCardProgrammerCode + " " +
                    "TagCode: " + zTagCode);
                return result;
            }
            CEventLogger.Instance.Error(
                "An Error Occours in Write Key Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}

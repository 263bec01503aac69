/*
 * Asks the receiver to perform a white-key operation on the card programmer identified by the
 * given code, and returns the receiver's boolean result after logging it.
 */
using Melveto.Classes;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    //-----------------------------------------------------------------------------
    /// <summary>
    /// White Key Command
    /// </summary>
    internal class CWCSWhiteKeyCommand : CWCSAbstractCommand
    {
        string zCardProgrammerCode = string.Empty;
        //-------------------------------------------------------------------------
        /// <param name="cardProgrammerCode">Codice associato al lettore</param>
        internal CWCSWhiteKeyCommand(string cardProgrammerCode)
            : base()
        {
            // Bound to the configuration entry keyed "WhiteKey", the enum member's name.
            this.WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement[CWCSCommandElement.enumCommandName.WhiteKey.ToString()];
            zCardProgrammerCode = cardProgrammerCode;
        }
        //-------------------------------------------------------------------------
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            // The programmer code is the only input, so nothing about the card itself is sent or
            // kept.
            bool result = receiver.WhiteKey(zCardProgrammerCode);
            if (result)
            {
                CEventLogger.Instance.Info(
                    "White Key Command done without errors; " +
                    "Card Programmer" + zCardProgrammerCode);
                return result;
            }
              CEventLogger.Instance.Error(
                "An Error Occours in White Key Command; " +
                "Code: " + receiver.LastErrorCode + " " +
                "Description: " + receiver.LastErrorDescription);
            return result;
        }
    }
}

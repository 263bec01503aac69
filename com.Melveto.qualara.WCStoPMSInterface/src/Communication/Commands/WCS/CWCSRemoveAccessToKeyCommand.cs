using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using Melveto.Classes;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Commands.WCS
{
    /// <summary>
    /// Comando per eliminazione accesso a tessera, utilizzato ad esempio per il CheckOut
    /// </summary>
    internal class CWCSRemoveAccessToKeyCommand : CWCSAbstractCommand
    {
        /// <summary>
        /// Null until DoProcessExecute runs; the receiver fills it through a ref argument, so
        /// callers must read it only after execution.
        /// </summary>
        private PMSRequiredOperation[] zPMSRequiredOperations = null;
        internal PMSRequiredOperation[] PMSRequiredOperations { get { return zPMSRequiredOperations; } }

        /// <summary>
        /// Also set by the receiver through ref during execution; false until then.
        /// </summary>
        private bool zCISARewriteCard = false;
        internal bool CISARewriteCard { get { return zCISARewriteCard; } }

        /// <summary>
        /// Defaults to true but the constructor always overwrites it with writeWaiting.
        /// </summary>
        private bool isWriteWaiting = true;
        private string zCardCode = string.Empty;
        private string zTagCode = string.Empty;
        private string zRoomNumber = string.Empty;

        #region Constructors
        /// <summary>
        /// Costruttore della classe <see cref="CWCSRemoveAccessToKeyCommand"/>
        /// </summary>
        /// <param name="cardCode">Codice della scheda</param>
        /// <param name="tagCode">Stringa codificata letta dalla scheda</param>
        /// <param name="roomNumber">Numero della camera</param>
        /// <param name="writeWaiting">Indica se scrivere messaggi attesa sulla tessera o meno</param>
        internal CWCSRemoveAccessToKeyCommand(string cardCode, string tagCode, string roomNumber, bool writeWaiting)
        {
            // Looks up the configured command element by the fixed key "RemoveAccessToKey"; the
            // key must exist in the WCS command configuration.
            WCSCommand = CApplicationConfiguration.Instance.WCSCommandElement["RemoveAccessToKey"];
            zCardCode = cardCode;
            zTagCode = tagCode;
            zRoomNumber = roomNumber;
            isWriteWaiting = writeWaiting;
        }
        #endregion Constructors


        #region Protected methods
        /// <summary>
        /// Override in cui viene eseguito il <see cref="CWCSAbstractCommand"/> attraverso il receiver che lo esegue
        /// </summary>
        /// <param name="receiver">Esecutore del comando</param>
        protected override bool DoProcessExecute(PMSInterface receiver)
        {
            //Bool per verifica ref
            bool iSResultValueOk = receiver.RemoveAccessToKey(zCardCode, zTagCode, zRoomNumber, isWriteWaiting, out zPMSRequiredOperations, out zCISARewriteCard);

            // On failure the receiver's LastErrorCode and LastErrorDescription are logged; both
            // branches return the same result flag, so the caller sees only true or false.
            if (iSResultValueOk)
            {
                // The tag code and room number are concatenated without a separator after their
                // labels.
                CEventLogger.Instance.Info("Remove Access To Key Command done without errors; TagCode" + zTagCode + " RoomNumber" + zRoomNumber);
                return iSResultValueOk;
            }
            else
            {
                CEventLogger.Instance.Error("An Error Occours in Remove Access To Key Command; Code: " + receiver.LastErrorCode.ToString() + " Description: " + receiver.LastErrorDescription);
                return iSResultValueOk;
            }
        }

        #endregion
    }
}

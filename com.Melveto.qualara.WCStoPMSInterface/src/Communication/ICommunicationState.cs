using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication
{
    /// <summary>
    /// Il context di comunicazione in questo caso, è la classe <see cref="CConnectionManager"/>. Lo stato corrente del context deve implementare questa funzionalità se vuole accedere
    /// ai message in arrivo dal PMS e può leggerli qualora presenti
    /// </summary>
    internal interface ICommunicationState
    {
        /// <summary>
        /// Indica l'arrivo di un nuovo messaggio <see cref="CFidelioBaseMessage"/>
        /// </summary>
        /// <param name="message"></param>
        void NewMessageArrived(CFidelioBaseMessage message);
    }
}

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket {
    /// <summary>
    /// L'interfaccia definisce il comportamento dell'oggetto per lo stream
    /// </summary>
    public interface IStreamManager {
        /// <summary>
        /// ricezione del messaggio
        /// </summary>
        /// <param name="message">Messaggio in formato lista di byte</param>
        void receiveMessage(byte[] message);
    }
}

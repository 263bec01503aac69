namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection
{
    /// <summary>
    /// Contract only, with no state or shared logic: every link to the property management system
    /// supplies its own timeout check, connection test, close, incoming-message routing and
    /// sending. Callers depend only on these five members, so adding one breaks every subclass.
    /// </summary>
    public abstract class ConnectionManager
    {
        /// <summary>
        /// metodo che verifica il periodo trascorso dall'ultimo messaggio ricevuto 
        /// </summary>
        public abstract void checkComunicationStatus();
        /// <summary>
        /// metodi che verifica lo stato di una connessione
        /// </summary>
        public abstract bool isConnected();
        /// <summary>
        /// richiede la chiusura di una conessione
        /// </summary>
        public abstract void closeConnection();
        /// <summary>
        /// smista i messaggi ricevuti alla classe specifica
        /// </summary>
        /// <param name="message">messaggio ricevuto</param>
        public abstract void manageIncommingMessage(string message);
        /// <summary>
        /// richiede l'invio di un messaggio
        /// </summary>
        /// <param name="message">messaggio da inviare</param>
        public abstract void sendMessage(string message);
    }
}

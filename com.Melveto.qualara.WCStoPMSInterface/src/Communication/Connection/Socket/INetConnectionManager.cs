namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket {
    /// <summary>
    /// L'interfaccia definisce il comportamento dell'oggetto per la gestione della connessione
    /// </summary>
    public interface INetConnectionManager {
        /// <summary>
        /// Inizia la connessione
        /// </summary>
        void StartConnection();
        /// <summary>
        /// Chiude la connessione con break network
        /// </summary>
        void AbortConnection();
        /// <summary>
        /// Chiude la connessione
        /// </summary>
        void StopConnection();
        /// <summary>
        /// Test
        /// </summary>
        void Ping();
        /// <summary>
        /// Controlla il buon funzionamento della comunicazione
        /// </summary>
        void CheckIntegrity();
    }
}

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket {
    /// <summary>
    /// L'interfaccia definisce il comportamento dello stato
    ///  </summary>
    public interface IStateManager {
        /// <summary>
        /// Ritorna l'oggetto dello stato corrente
        /// </summary>
        /// <returns>Oggetto dello stato corrente</returns>
        object GetCurrentState();
    }
}

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket {
    /// <summary>
    /// L'interfaccia definisce un creator
    /// </summary>
    /// <typeparam name="T">Tipo dell'oggetto da creare</typeparam>
    /// <typeparam name="H">Tipo del parametro utilizzato per il passaggio di formazioni per la creazione dell'oggetto</typeparam>
    public interface ICreate<T, H> {
        /// <summary>
        /// Creazione del tipo T
        /// </summary>
        /// <param name="h">oggetto per la generazione</param>
        /// <returns>oggetto della creazione</returns>
        T Create(H h);
    }
}

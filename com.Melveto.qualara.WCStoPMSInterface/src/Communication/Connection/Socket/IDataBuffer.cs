namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket
{
    /// <summary>
    /// L'interfaccia definisce il comportamento dell'oggetto per la gestione del buffer 
    /// </summary>
    public interface IDataBuffer
    {
        /// <summary>
        /// inserimento nel buffer
        /// </summary>
        /// <param name="bData">messaggio nel formato lista di byte</param>
        void Enqueue(byte[] bData);

        /// <summary>
        /// inserimento nel buffer controllando la lunghezza di ricezione
        /// </summary>
        /// <param name="bData">messaggio in formato lista di byte</param>
        /// <param name="iLength">lunghezza del messaggio ricevuto</param>
        void Enqueue(byte[] bData, int iLength);

        /// <summary>
        /// metodo di estrazione dal buffer
        /// </summary>
        /// <returns>messaggio in formato lista di byte</returns>
        byte[] Dequeue();

        /// <summary>
        /// controlla se il buffer è vuoto
        /// </summary>
        /// <returns>Dati presenti nel buffer</returns>
        bool HasNext();
    }
}

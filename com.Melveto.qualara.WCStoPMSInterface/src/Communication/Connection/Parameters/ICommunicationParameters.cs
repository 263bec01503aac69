namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters
{
    /// <summary>
    /// Interfaccia dei parametri di comunicazione con il PMS
    /// </summary>
    internal interface ICommunicationParameters
    {
        /// <summary>
        /// Controlla che i parametri non siano nulli
        /// </summary>
        /// <returns>True se tutti i parametri sono nulli, false altrimenti</returns>
        bool IsNull();
    }

    /// <summary>
    /// Interfaccia dei parametri di comunicazione tramite file
    /// </summary>
    internal interface IFileCommunicationParameters : ICommunicationParameters
    {
        /// <summary>
        /// Path del file di comunicazione
        /// </summary>
        string Path { get; }
    }

    /// <summary>
    /// Interfaccia dei parametri di comunicazione tramite rete
    /// </summary>
    internal interface INetCommunicationParameters : ICommunicationParameters
    {
        /// <summary>
        /// Indirizzo IP del PMS
        /// </summary>
        string IP { get; }
        /// <summary>
        /// Porta di comunicazione del PMS
        /// </summary>
        int Port { get; }
    }
}

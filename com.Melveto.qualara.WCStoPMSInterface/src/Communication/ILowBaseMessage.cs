namespace com.Melveto.qualara.WCStoPMSInterface.Communication
{
    /// <summary>
    /// Interfaccia di un messaggio a basso livello, ovvero uno cge contiene la stringa utilizzata per la comunicazione con il PMS
    /// </summary>
    internal interface ILowBaseMessage
    {
        /// <summary>
        /// Messaggio in formato byte
        /// </summary>
        byte[] Message { get; }
    }
}

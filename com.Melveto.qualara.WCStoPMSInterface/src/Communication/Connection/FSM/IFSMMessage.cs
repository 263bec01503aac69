namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM
{
    /// <summary>
    /// Interfaccia di un messaggio in una <see cref="AbstractFSM"/>
    /// </summary>
    public interface IFSMMessage
    {
        /// <summary>
        /// Restituisce il messaggio in formato stringa
        /// </summary>
        /// <returns>Messaggio in formato stringa</returns>
        string getMessageString();
    }
}

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM
{
    /// <summary>
    /// Interfaccia di uno stato di una <see cref="AbstractFSM"/>
    /// </summary>
    internal interface IFSMState
    {
        /// <summary>
        /// Esecuzione dello stato
        /// </summary>
        void ProcessEnterState();
        /// <summary>
        /// Esecuzione dello stato con uno specifico messaggio
        /// </summary>
        /// <param name="Message">Messaggio da processare</param>
        void ProcessEnterState(IFSMMessage Message);
    }
}

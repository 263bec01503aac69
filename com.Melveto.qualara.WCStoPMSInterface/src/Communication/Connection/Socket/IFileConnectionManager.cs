namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket
{
    /// <summary>
    /// L'interfaccia contraddistingue il gestore dei messaggi di un PMS che comunica tramite file
    /// (Leonardo, PMS generico); ogni gestore espone il proprio ProcessEnterMessage.
    /// </summary>
    internal interface IFileConnectionManager
    {
    }
}

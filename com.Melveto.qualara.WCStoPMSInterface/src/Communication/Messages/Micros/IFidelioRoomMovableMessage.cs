namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    /// <summary>
    /// Interfaccia di un messaggio di configurazione <see cref="XML.IConfigurationMessage"/> che ha la gestione del room move
    /// </summary>
    internal interface IFidelioRoomMovableMessage
    {
        /// <summary>
        /// Indica se corrisponde ad un room move
        /// </summary>
        /// <returns>true se a è room move, false altrimenti</returns>
        bool IsRoomMove();
    }
}

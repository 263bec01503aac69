namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    /// <summary>
    /// Interfaccia di un messaggio di configurazione <see cref="XML.IConfigurationMessage"/> che ha una lista di campi 
    /// </summary>
    internal interface IFidelioMessageFieldListable
    {
        /// <summary>
        /// Ottengo la lista di campi sotto forma di stringa
        /// </summary>
        /// <returns>Lista di campi separati da una virgola</returns>
        string getFieldList();
        /// <summary>
        /// Recupera l'indicazione del nome del record del messaggio di configurazione
        /// </summary>
        /// <returns>Stringa che rappresenta il nome del record</returns>
        string getRecordIndicator();
    }
}

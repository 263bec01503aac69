namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    /// <summary>
    /// Rappresenta l'interfaccia dell'oggetto che si va a gestire la configurazione di comunicazione tramite testo attraverso il file xml di configurazione.
    /// </summary>
    internal interface IFileComunicationConfiguration
    {
        /// <summary>
        /// Rappresenta il namespace di riferimento per la gestione delle configurazioni
        /// </summary>
        string CultureInfo { get; }
        /// <summary>
        /// Accede all'elemento che rappresenta la configurazione delle comunicazioni file
        /// </summary>
        CFileManagerElement FileManagerElement { get; }
        /// <summary>
        /// Accede all'elemento che rappresenta la configurazione "record format"
        /// </summary>
        CRecordFormatManagerElement RecordFormatManagerElement { get; }
        /// <summary>
        /// Accede all'elemento che rappresenta la configurazione "Command"
        /// </summary>
        CCommandManagerElement CommandsManagerElement { get; }
        /// <summary>
        /// Accede all'elemento che rappresenta la configurazione "Field"
        /// </summary>
        CFieldManagerElement FieldManagerElement { get; }
    }
}

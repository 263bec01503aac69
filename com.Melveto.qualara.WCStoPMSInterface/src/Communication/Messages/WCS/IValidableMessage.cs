namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS
{
    /// <summary>
    /// Interfaccia di un messaggio di comando <see cref="CWCSBaseMessage"/> che ha la necessità di verificare le informazioni in ingresso per evitare situazioni impreviste
    /// </summary>
    internal interface IValidableMessage
    {
        /// <summary>
        /// Controllo della validità dei valori passati nel messaggio di comando
        /// </summary>
        /// <returns>Risposta di tipo <see cref="CValidityResponse"/></returns>
        CValidityResponse CheckValidity();
    }
}

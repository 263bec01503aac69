namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    /// <summary>
    /// Definisce i tipi di direzione dei messaggi
    /// </summary>
    internal enum EMessagesDirection
    {
        /// <summary>
        /// Messaggi in ingresso
        /// </summary>
        In,
        /// <summary>
        /// Messaggi in uscita
        /// </summary>
        Out,
        /// <summary>
        /// Messaggi in ingresso e uscita
        /// </summary>
        Both
    }
}

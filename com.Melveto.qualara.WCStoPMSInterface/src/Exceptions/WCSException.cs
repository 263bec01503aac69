using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Exceptions
{
    /// <summary>
    /// Base of the project's exceptions; a WCSException that is not handled more specifically is
    /// ignored silently by the worker loop, which then retries.
    /// </summary>
    class WCSException : ApplicationException
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe WCSException con il messaggio specificato.
        /// </summary>
        /// <param name="message">Messaggio che descrive l'errore.</param>
        internal WCSException(String message)
            : base(message)
        {
        }
        /// <summary>
        /// Inizializza una nuova istanza della classe WCSException con il messaggio specificato e
        /// l'eccezione che ha causato l'errore.
        /// </summary>
        /// <param name="message">Messaggio che descrive l'errore.</param>
        /// <param name="innerException">OGGETTO ECCEZIONE.</param>
        internal WCSException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

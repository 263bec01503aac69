using System;
using System.Runtime.Serialization;

namespace com.Melveto.SafeNet.LicenceBrowsing
{
  /// <summary>
  /// Rappresenta l'errore generato quando viene chiamata una funzionalità di un metodo/oggetto/componente/dll in uno stato che questray non può gestire.
  /// </summary>
  public class CSafeNetInvalidOperationException : CSafeNetException
  {
    #region COSTRUTTORI

    /// <summary>
    /// Restituisce una nuova istanza della classe CSafeNetInvalidOperationException.
    /// </summary>
    public CSafeNetInvalidOperationException() : base()
    {
    }

    /// <summary>
    /// Restituisce una nuova istanza della classe CSafeNetInvalidOperationException.
    /// </summary>
		/// <param name="message">Messaggio dell'eccezione.</param>
    public CSafeNetInvalidOperationException(string message) : base(message)
    {
    }

    /// <summary>
    /// Restituisce una nuova istanza della classe CSafeNetInvalidOperationException.
    /// </summary>
		/// <param name="message">Messaggio dell'eccezione.</param>
    /// <param name="innerException">Eccezione interna.</param>
    public CSafeNetInvalidOperationException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Restituisce una nuova istanza della classe CSafeNetInvalidOperationException.
    /// </summary>
    /// <param name="info">SerializationInfo con i dati serializati dell'oggetto eccezione.</param>
    /// <param name="context">StreamingContext che contiene il contesto della serializzazione.</param>
    public CSafeNetInvalidOperationException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion
  }
}

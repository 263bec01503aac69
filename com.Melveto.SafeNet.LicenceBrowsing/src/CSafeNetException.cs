using System;
using System.Runtime.Serialization;

namespace com.Melveto.SafeNet.LicenceBrowsing
{
  /// <summary>
  /// Exception specifica del framework.
  /// </summary>
  public class CSafeNetException : ApplicationException
	{
    #region COSTRUTTORI

    /// <summary>
    /// Restituisce una nuova istanza della classe CSafeNetException.
    /// </summary>
    public CSafeNetException() : base()
    { 
    }

    /// <summary>
    /// Restituisce una nuova istanza della classe CSafeNetException.
    /// </summary>
		/// <param name="message">Messaggio dell'eccezione.</param>
    public CSafeNetException(string message) : base(message) 
    {
    }

    /// <summary>
    /// Restituisce una nuova istanza della classe CSafeNetException.
    /// </summary>
		/// <param name="message">Messaggio dell'eccezione.</param>
    /// <param name="innerException">Eccezione interna.</param>
    public CSafeNetException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Restituisce una nuova istanza della classe CSafeNetException.
    /// </summary>
    /// <param name="info">SerializationInfo con i dati serializati dell'oggetto eccezione.</param>
    /// <param name="context">StreamingContext che contiene il contesto della serializzazione.</param>
    public CSafeNetException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion
  }
}

using System;
using System.Runtime.Serialization;

namespace com.Melveto.SafeNet.LicenceBrowsing
{
  /// <summary>
  /// Errore generato quando un dato non può essere letto dalla chiave SafeNet.
  /// </summary>
  public class CSafeNetCommunicationReadException : CSafeNetException
  {
    public CSafeNetCommunicationReadException() : base()
    {
    }

    public CSafeNetCommunicationReadException(string message) : base(message)
    {
    }

    public CSafeNetCommunicationReadException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public CSafeNetCommunicationReadException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }
}

/*
 * Thrown by CActivator.Activate when the code matches but IsActivable rejects the licence. It has
 * a fixed message and an optional inner exception.
 */
using System;
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public class CQualaraKeyNotActivableException : CQualaraKeyInvalidOperationException
  {
    public CQualaraKeyNotActivableException() : base(zsMessage)
    {
    }

    public CQualaraKeyNotActivableException(Exception innerException) : base(zsMessage, innerException)
    {
    }

    private const string zsMessage = "The licence is not activable in the current state";
  }
}

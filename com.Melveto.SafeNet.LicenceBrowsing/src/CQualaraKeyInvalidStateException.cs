/*
 * Thrown by CCRSLicence.GetState when a connected key has no activation, registration or
 * first-execution date. It has a fixed message and an optional inner exception.
 */
using System;
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public class CQualaraKeyInvalidStateException : CQualaraKeyInvalidOperationException
  {
    public CQualaraKeyInvalidStateException() : base(zsMessage)
    {
    }

    public CQualaraKeyInvalidStateException(Exception innerException) : base(zsMessage, innerException)
    {
    }

    private const string zsMessage = "Invalid State";
  }
}

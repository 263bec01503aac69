/*
 * Thrown by CActivator.Activate when the supplied code differs from the one derived from the
 * package code. It has a fixed message and an optional inner exception.
 */
using System;
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public class CQualaraKeyInvalidActivationException : CQualaraKeyInvalidOperationException
  {
    public CQualaraKeyInvalidActivationException() : base(zsMessage)
    {
    }

    public CQualaraKeyInvalidActivationException(Exception innerException) : base(zsMessage, innerException)
    {
    }

    private const string zsMessage = "Invalid Activation Code";
  }
}

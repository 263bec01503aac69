/*
 * Thrown by CCRSLicence.Extend when the activator reports that the licence cannot be extended, for
 * example because an extension date is already set.
 */
using System;
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public class CQualaraKeyNotExtendableException : CQualaraKeyInvalidOperationException
  {
    public CQualaraKeyNotExtendableException() : base(zsMessage)
    {
    }

    public CQualaraKeyNotExtendableException(Exception innerException) : base(zsMessage, innerException)
    {
    }

    private const string zsMessage = "The licence is not extendable in the current state";
  }
}

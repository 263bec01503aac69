/*
 * Builds activation and extension request buffers for a CCRSLicence and applies a typed-in
 * activation code to it. Both request builders put the current UTC time and the package code text
 * into an operation, then pass it to the Communicator, which wraps and encodes it. Activate
 * accepts a code only when it matches the code derived from the licence's own package code and the
 * licence can be activated.
 */
using System;
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public class CActivator : CAbstractActivator
  {
    public CActivator(CCommunicator PCommunicator) : base(PCommunicator)
    {
    }

    public override byte[] CreateActivationRequest(CLicence Licence)
    {
      COperationActivationRequest activationRequest = new COperationActivationRequest();

      activationRequest.UTCWhen = DateTime.UtcNow;
      // The licence must be a CCRSLicence, because this code reads its PackageCode through the
      // cast.
      activationRequest.PackageCode = (Licence as CCRSLicence).PackageCode.TextValue;

      CRequest request = Communicator.CreateRequest(activationRequest, Licence);

      return Communicator.CreateRequestBuffer(request);
    }

    public override void Activate(string sActivationCode, CLicence Licence)
    {
      CCRSLicence qualaraLicence = Licence as CCRSLicence;

      // The expected code is computed again from the package code on each call and compared with
      // ordinal string equality. A mismatch throws before anything is written to the key.
      if (qualaraLicence.PackageCode.CreateActivationCode().TextValue.Equals(sActivationCode))
      {
        if (IsActivable(Licence))
        {
          // The value returned by Connect is passed to Disconnect after both writes, which pairs
          // the two calls around the updates.
          bool bConnected = qualaraLicence.Connect();

          qualaraLicence.Feature_ActivationCode.SetKeyValue(sActivationCode);
          qualaraLicence.Feature_ActivationDate.SetKeyValue(DateTime.UtcNow);

          qualaraLicence.Disconnect(bConnected);
        }
        else
        {
          throw new CQualaraKeyNotActivableException();
        }
      }
      else
      {
        throw new CQualaraKeyInvalidActivationException();
      }
    }

    public override byte[] CreateExtensionRequest(CLicence Licence)
    {
      COperationExtensionRequest extensionRequest = new COperationExtensionRequest();
      extensionRequest.UTCWhen = DateTime.UtcNow;
      extensionRequest.PackageCode = (Licence as CCRSLicence).PackageCode.TextValue;

      CRequest request = Communicator.CreateRequest(extensionRequest, Licence);

      return Communicator.CreateRequestBuffer(request);
    }

    public bool IsExtended(CLicence Licence)
    {
      CCRSLicence qualaraLicence = Licence as CCRSLicence;

      return (qualaraLicence.Feature_ExtensionDate.IsDefined());
    }

    public override bool IsExtendable(CLicence Licence)
    {
      // A licence that already has an extension date is never extendable again, whatever the base
      // rules allow.
      return (!IsExtended(Licence) && base.IsExtendable(Licence));
    }
  }
}

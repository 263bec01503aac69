/*
 * Supplies the concrete types this licence communicates with: CQualaraRequest with its four info
 * items, CQualaraResponse, and an AES encoder for a given key.
 */
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public class CCommunicationFactory : CAbstractCommunicationFactory
  {
    public override CRequest CreateRequest()
    {
      return new CQualaraRequest();
    }

    public override CResponse CreateResponse()
    {
      return new CQualaraResponse();
    }

    public override CEncoder CreateEncoder(byte[] Key)
    {
      return new CAESEncoder(Key);
    }
  }
}

/*
 * A 16-byte key that CCRSLicence passes to the communicator's AES encoder.
 */
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public class CCommunicationKey : CKey
  {
    public CCommunicationKey()
    {
      SetBytes(new byte[16]);
    }
  }
}

/*
 * A 42-byte key given to the ECC feature that signs and verifies buffers.
 */
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
    public class CECCPublicKey : CKey
  {
    public CECCPublicKey()
    {
      SetBytes(new byte[42]);
    }
  }
}

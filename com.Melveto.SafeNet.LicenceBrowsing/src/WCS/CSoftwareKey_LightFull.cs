/*
 * Builds a CKey whose eight key bytes are fixed in code and are set through SetBytes when the
 * parameterless constructor runs.
 */
using com.Melveto.Licencing;
using com.Melveto.SafeNet.LicenceBrowsing;
using com.Melveto.SafeNet.LicenceBrowsing.Library;
using com.Melveto.SafeNet.LicenceBrowsing.Library.WCS;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library.WCS
{
	public class	CSoftwareKey_LightFull
	:
		CKey
	{
		public CSoftwareKey_LightFull()
		{
			//	Placeholder: supply the real software key bytes.
			this.SetBytes(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
		}
	}
}

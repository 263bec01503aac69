using com.Melveto.Licencing;
using com.Melveto.SafeNet.LicenceBrowsing.Library;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library.WCS
{
	/// <summary>
	/// Base of the WCS licences (one per edition); each passes its application K, licence ID and
	/// software key.
	/// </summary>
	public abstract class	CWCSAbstractLicence
	:
		CCRSLicence
	{
		protected	CWCSAbstractLicence(uint iApplicationK, uint iLicenceID, CKey SoftwareKey)
		:
			base(iApplicationK, iLicenceID, SoftwareKey)
		{
		}
	}
}

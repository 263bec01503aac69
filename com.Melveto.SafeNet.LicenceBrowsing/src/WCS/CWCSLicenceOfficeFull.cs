using com.Melveto.Licencing;
using com.Melveto.SafeNet.LicenceBrowsing;
using com.Melveto.SafeNet.LicenceBrowsing.Library;
using com.Melveto.SafeNet.LicenceBrowsing.Library.WCS;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library.WCS
{
	/// <summary>
	/// Software key of the Office Full edition; one new object is built for the licence's base
	/// constructor.
	/// </summary>
	public class	CSoftwareKey_OfficeFull
	:
		CKey
	{
		public CSoftwareKey_OfficeFull()
		{
			//	Placeholder: supply the real software key bytes.
			this.SetBytes(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
		}
	}

	public sealed class	CWCSLicenceOfficeFull
	:
		CWCSAbstractLicence
	{
		/// <summary>
		/// Shared Office Full licence with its two product identifiers and software key.
		/// </summary>
		public static CWCSLicenceOfficeFull	Instance
		{
			get
			{
				return(CWCSLicenceOfficeFull.zInstance);
			}
		}

		//	Costruttore propagato in questa specializzazione.
		//	Placeholder: the sources do not give this edition's licence ID; licence 0 is on no key,
		//	so until the real ID is supplied the check answers as for a missing key.
		private	CWCSLicenceOfficeFull()
		:
			base(138u, 0u, new CSoftwareKey_OfficeFull())
		{
		}

		#region private data
		/// <summary>
		/// Built once during type initialization; the private constructor keeps this the only
		/// instance, so Instance never returns null.
		/// </summary>
		private static readonly CWCSLicenceOfficeFull	zInstance =	new CWCSLicenceOfficeFull();
		#endregion
	}
}

using com.Melveto.Licencing;
using com.Melveto.SafeNet.LicenceBrowsing;
using com.Melveto.SafeNet.LicenceBrowsing.Library;
using com.Melveto.SafeNet.LicenceBrowsing.Library.WCS;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library.WCS
{
	/// <summary>
	/// Software key of the Client Full (hotel client) edition; one new object is built for the licence's base
	/// constructor.
	/// </summary>
	public class	CSoftwareKey_ClientFull
	:
		CKey
	{
		public CSoftwareKey_ClientFull()
		{
			//	Placeholder: supply the real software key bytes.
			this.SetBytes(new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
		}
	}

	public sealed class	CWCSLicenceClientFull
	:
		CWCSAbstractLicence
	{
		/// <summary>
		/// Shared Client Full (hotel client) licence with its two product identifiers and software key.
		/// </summary>
		public static CWCSLicenceClientFull	Instance
		{
			get
			{
				return(CWCSLicenceClientFull.zInstance);
			}
		}

		//	Costruttore propagato in questa specializzazione.
		//	Placeholder: the sources do not give this edition's licence ID; licence 0 is on no key,
		//	so until the real ID is supplied the check answers as for a missing key.
		private	CWCSLicenceClientFull()
		:
			base(138u, 0u, new CSoftwareKey_ClientFull())
		{
		}

		#region private data
		/// <summary>
		/// Built once during type initialization; the private constructor keeps this the only
		/// instance, so Instance never returns null.
		/// </summary>
		private static readonly CWCSLicenceClientFull	zInstance =	new CWCSLicenceClientFull();
		#endregion
	}
}

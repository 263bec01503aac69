/*
 * Exposes one shared licence object that hands two fixed numbers and a new CSoftwareKey_LightFull
 * to the CWCSAbstractLicence base constructor.
 */
using com.Melveto.Licencing;
using com.Melveto.SafeNet.LicenceBrowsing;
using com.Melveto.SafeNet.LicenceBrowsing.Library;
using com.Melveto.SafeNet.LicenceBrowsing.Library.WCS;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library.WCS
{
	public sealed class	CWCSLicenceLightFull
	:
		CWCSAbstractLicence
	{
		public static CWCSLicenceLightFull	Instance
		{
			get
			{
				return(CWCSLicenceLightFull.zInstance);
			}
		}

		//	Costruttore propagato in questa specializzazione.
		private	CWCSLicenceLightFull()
		:
			base(138u, 19736u, new CSoftwareKey_LightFull())
		{
		}

		#region private data
		/// <summary>
		/// The private constructor runs once, during static initialisation, so every read of
		/// Instance gets this same object.
		/// </summary>
		private static readonly CWCSLicenceLightFull	zInstance =	new CWCSLicenceLightFull();
		#endregion
	}
}

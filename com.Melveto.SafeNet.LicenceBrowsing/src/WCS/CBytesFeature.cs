using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library.WCS
{
	/// <summary>
	/// Raw bytes stored on the key, read and written as they are.
	/// </summary>
	public class	CBytesFeature
	:
		CValueFeature<byte[]>
	{
		public CBytesFeature(uint ID, string sName, CSafeNetLicence PLicence) : base(ID, sName, PLicence)
		{
		}

		protected override byte[] DoGetKeyValue()
		{
			return ((CSafeNetLicence)Licence).ReadFeature(ID);
		}

		protected override void DoSetKeyValue(byte[] Value)
		{
			((CSafeNetLicence)Licence).WriteFeature(ID, Value);
		}
	}
}

using com.Melveto.Licencing;
using com.Melveto.SafeNet.LicenceBrowsing.Library;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library.WCS
{
	/// <summary>
	/// Base of the WCS licences (one per edition); each passes its application K, licence ID and
	/// software key. Besides the CCRSLicence features the key holds the edition's limits and the
	/// AES key the system writes to the cards.
	/// </summary>
	public abstract class	CWCSAbstractLicence
	:
		CCRSLicence
	{
		//	Feature IDs of the WCS values on the key: the sources do not give them; these are the
		//	first IDs after the CCRSLicence ones.
		private const uint	MAX_CONNECTIONS_FEATURE_ID = 104u;
		private const uint	MAX_ROOMS_FEATURE_ID = 105u;
		private const uint	AES_FLASH_KEY_FEATURE_ID = 106u;

		protected	CWCSAbstractLicence(uint iApplicationK, uint iLicenceID, CKey SoftwareKey)
		:
			base(iApplicationK, iLicenceID, SoftwareKey)
		{
			AddFeature(new CUInt32Feature(MAX_CONNECTIONS_FEATURE_ID, "MaxConnections", this));
			AddFeature(new CUInt32Feature(MAX_ROOMS_FEATURE_ID, "MaxRooms", this));
			AddFeature(new CBytesFeature(AES_FLASH_KEY_FEATURE_ID, "AESFlashKey", this));
		}

		/// <summary>
		/// Number of connections the edition allows, read from the key.
		/// </summary>
		public uint	MaxConnections => GetFeature<CUInt32Feature>(MAX_CONNECTIONS_FEATURE_ID).GetKeyValue();

		/// <summary>
		/// Number of rooms the edition allows, read from the key.
		/// </summary>
		public uint	MaxRooms => GetFeature<CUInt32Feature>(MAX_ROOMS_FEATURE_ID).GetKeyValue();

		/// <summary>
		/// AES key of the cards, read from and written to the key.
		/// </summary>
		public byte[]	AESFlashKey
		{
			get { return GetFeature<CBytesFeature>(AES_FLASH_KEY_FEATURE_ID).GetKeyValue(); }
			set { GetFeature<CBytesFeature>(AES_FLASH_KEY_FEATURE_ID).SetKeyValue(value); }
		}
	}
}

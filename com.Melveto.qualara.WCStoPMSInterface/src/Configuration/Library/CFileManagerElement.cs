using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
	/// <summary>
	/// Groups optional general settings and the required list of exchange files.
	/// </summary>
	public class CFileManagerElement : ConfigurationElement
	{
		#region "Constants"
		private const string SETTINGS_ELEMENT_NAME_STR = "settings";
		private const string FILES_ELEMENT_NAME_STR = "files";
		#endregion
		#region "Static Variables"
		private static ConfigurationPropertyCollection s_properties = null;
		private static ConfigurationProperty s_settings = null;
		private static ConfigurationProperty s_files = null;
		#endregion
		#region "Constructor"
		/// <summary>
		/// Constructor
		/// </summary>
		static CFileManagerElement() {
			// Initialize variables
			s_settings						= new ConfigurationProperty(SETTINGS_ELEMENT_NAME_STR,typeof(CBaseARCElementsCollection<CSettingARCElement>),null,ConfigurationPropertyOptions.None);
			s_files							= new ConfigurationProperty(FILES_ELEMENT_NAME_STR,typeof(CBaseARCElementsCollection<CFileARCElement>),null,ConfigurationPropertyOptions.IsRequired);
			s_properties = new ConfigurationPropertyCollection();
			// Add properties
			s_properties.Add(s_settings);
			s_properties.Add(s_files);
			return;
		}
		#endregion
		#region "Internal properties"
		/// <summary>
		/// Generic settings
		/// </summary>
		[ConfigurationProperty(SETTINGS_ELEMENT_NAME_STR)]
		internal CBaseARCElementsCollection<CSettingARCElement> Settings { 
			get { 
				return (CBaseARCElementsCollection<CSettingARCElement>)this[s_settings];
			} 
		}
		/// <summary>
		/// Files
		/// </summary>
		[ConfigurationProperty(FILES_ELEMENT_NAME_STR,IsRequired=true)]
		internal CBaseARCElementsCollection<CFileARCElement> Files { 
			get { 
				return (CBaseARCElementsCollection<CFileARCElement>)this[s_files]; 
			} 
		}
		#endregion
	}
}

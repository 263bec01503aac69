using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library.Micros;
using System.Configuration;
using System.Xml.XPath;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
	/// <summary>
	/// Groups the general settings, field types and field descriptions. All three child collections
	/// must be present in the file.
	/// </summary>
	public class CFieldManagerElement : ConfigurationElement {
		#region "Constants"
		/// <summary>
		/// These defaults and the attribute names below are never registered in the property
		/// collection, so those attributes are not read from the file.
		/// </summary>
		private const int DEFAULT_FIELD_ID_LENGTH_INT = 2;
		private const int DEFAULT_MINIMUM_LENGTH_INT = 0;
		private const string DEFAULT_SUITE_INFO_ROOM_SEPARATOR_CHAR_STR = ";";
		private const string FIELDID_LENGTH_ATTRIBUTE_NAME_STR = "fieldIDLength";
		private const string MINIMUM_LENGTH_ATTRIBUTE_NAME_STR = "minimumLength";
		private const string SUITE_INFO_ROOM_SEPARATOR_CHAR_ATTRIBUTE_NAME_STR = "suiteInfoRoomSeparatorChar";
		private const string SETTINGS_ELEMENT_NAME_STR = "settings";
		private const string FIELD_TYPES_ELEMENT_NAME_STR = "fieldTypes";
		private const string FIELDS_ELEMENT_NAME_STR = "fields";
		#endregion
		#region "Static Variables"
		private static ConfigurationPropertyCollection s_properties;
		private static ConfigurationProperty s_fieldIDLength;
		private static ConfigurationProperty s_minimumLength;
		private static ConfigurationProperty s_suiteInfoRoomSeparatorChar;
		private static ConfigurationProperty s_settings;
		private static ConfigurationProperty s_types;
		private static ConfigurationProperty s_fields;
		#endregion
		#region "Constructor"
		/// <summary>
		/// Constructor
		/// </summary>
		static CFieldManagerElement() {
			// Initialize variables
			s_settings						= new ConfigurationProperty(SETTINGS_ELEMENT_NAME_STR,typeof(CBaseARCElementsCollection<CSettingARCElement>),null,ConfigurationPropertyOptions.IsRequired);
			s_types							= new ConfigurationProperty(FIELD_TYPES_ELEMENT_NAME_STR,typeof(CBaseARCElementsCollection<CFieldTypeARCElement>),null,ConfigurationPropertyOptions.IsRequired);
			s_fields						= new ConfigurationProperty(FIELDS_ELEMENT_NAME_STR,typeof(CBaseARCElementsCollection<CFieldDescriptionARCElement>),null,ConfigurationPropertyOptions.IsRequired);

			s_properties = new ConfigurationPropertyCollection();
			// Add properties to the collection
			s_properties.Add(s_settings);
			s_properties.Add(s_types);
			s_properties.Add(s_fields);
			return;
		}
		#endregion
		#region "Internal properties"
        /// <summary>
        /// Get general settings
        /// </summary>
        [ConfigurationProperty(SETTINGS_ELEMENT_NAME_STR, IsRequired = true)]
        internal CBaseARCElementsCollection<CSettingARCElement> Settings
        {
            get
            {
                return (CBaseARCElementsCollection<CSettingARCElement>)this[s_settings];
            }
        }
        /// <summary>
		/// Get field types
		/// </summary>
		[ConfigurationProperty(FIELD_TYPES_ELEMENT_NAME_STR,IsRequired=true)]
		internal CBaseARCElementsCollection<CFieldTypeARCElement> Types {
			get { 
				return (CBaseARCElementsCollection<CFieldTypeARCElement>)this[s_types]; 
			} 
		}
		/// <summary>
		/// Get fields
		/// </summary>
		[ConfigurationProperty(FIELDS_ELEMENT_NAME_STR,IsRequired=true)]
		internal CBaseARCElementsCollection<CFieldDescriptionARCElement> Fields {
			get { 
				return (CBaseARCElementsCollection<CFieldDescriptionARCElement>)this[s_fields]; 
			} 
		}
		#endregion
	}
}

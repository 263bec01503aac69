using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
	/// <summary>
	/// Describes a registry location made of a root key, a sub key and an item name; all three must
	/// be present in the file.
	/// </summary>
	internal class RegistryKeysARCElement : ConfigurationElement,IAttributeKey
	{
		#region "Constants"
		private const string ROOT_KEY_ATTRIBUTE_NAME_STR = "rootKey";
		private const string SUB_KEY_ATTRIBUTE_NAME_STR = "subKey";
		private const string ITEM_NAME_ATTRIBUTE_NAME_STR = "itemName";
		#endregion

		#region "Static Variables"
		private static ConfigurationPropertyCollection s_properties;
		private static ConfigurationProperty		 s_name;
		private static ConfigurationProperty		 s_rootKey;
		private static ConfigurationProperty		 s_subKey;
		private static ConfigurationProperty		 s_itemName;
		#endregion

		#region "Constructor"
		/// <summary>
		/// Constructor
		/// </summary>
		static RegistryKeysARCElement() {
			// Istanze delle variabili
			s_name			= new ConfigurationProperty("key",typeof(string),null,ConfigurationPropertyOptions.IsKey);
			// With no default, RootKey stays null until it is read from the file.
			s_rootKey		= new ConfigurationProperty(ROOT_KEY_ATTRIBUTE_NAME_STR,typeof(string),null,ConfigurationPropertyOptions.IsRequired);
			// The empty defaults for the sub key and item name never apply to elements loaded from
			// the file, because both attributes are required there.
			s_subKey		= new ConfigurationProperty(SUB_KEY_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.IsRequired);
			s_itemName		= new ConfigurationProperty(ITEM_NAME_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.IsRequired);
			s_properties	= new ConfigurationPropertyCollection();
			// Aggiunge le proprietàalla colletion
			s_properties.Add(s_name);
			s_properties.Add(s_rootKey);
			s_properties.Add(s_subKey);
			s_properties.Add(s_itemName);
			return;
		}
		#endregion

		#region "Public properties"
		/// <summary>
		/// Element key
		/// </summary>
		[ConfigurationProperty("key",IsKey=true)]
		public string Key {
			get {
				return (string)this[s_name];
			}
		}
		#endregion

		#region "Internal properties"
		/// <summary>
		/// Get root key
		/// </summary>
		[ConfigurationProperty(ROOT_KEY_ATTRIBUTE_NAME_STR,IsRequired = true)]
		internal string RootKey {
			get {
				return (string)this[s_rootKey];
			}
		}
		/// <summary>
		/// Get sub key
		/// </summary>
		[ConfigurationProperty(SUB_KEY_ATTRIBUTE_NAME_STR,IsRequired = true)]
		internal string SubKey {
			get {
				return (string)this[s_subKey];
			}
		}
		/// <summary>
		/// Get item name
		/// </summary>
		[ConfigurationProperty(ITEM_NAME_ATTRIBUTE_NAME_STR,IsRequired = true)]
		internal string ItemName {
			get {
				return (string)this[s_itemName];
			}
		}
		#endregion
	}
}

using System;
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
	/// <summary>
	/// Describes one product entry. Its key is optional with an empty default, so entries without a
	/// key collapse onto the same empty key.
	/// </summary>
	internal class PMSItemsARCElement : ConfigurationElement,IAttributeKey
	{
		#region "Constants"
		private const string IDENTIFIER_ATTRIBUTE_NAME_STR = "ID";
		private const string VERSION_ATTRIBUTE_NAME_STR = "version";
		private const string VENDOR_ATTRIBUTE_NAME_STR = "vendor";
		private const string TYPE_ATTRIBUTE_NAME_STR = "type";
		private const int DEFAULT_IDENTIFIER_VALUE_INT = 0;
		#endregion

		#region "Static Variables"
		private static ConfigurationPropertyCollection s_properties;
		private static ConfigurationProperty s_name;
		private static ConfigurationProperty s_identifier;
		private static ConfigurationProperty s_version;
		private static ConfigurationProperty s_vendor;
		private static ConfigurationProperty s_type;
		#endregion

		#region "Constructor"
		/// <summary>
		/// Constructor
		/// </summary>
		static PMSItemsARCElement() {
			// Istanze delle variabili
			s_name		  = new ConfigurationProperty("key",typeof(string),string.Empty,ConfigurationPropertyOptions.IsKey);
			// The identifier must be present in the file; the default of 0 is used only when the
			// element is created in code.
			s_identifier  = new ConfigurationProperty(IDENTIFIER_ATTRIBUTE_NAME_STR,typeof(int),DEFAULT_IDENTIFIER_VALUE_INT,ConfigurationPropertyOptions.IsRequired);
			s_version	  = new ConfigurationProperty(VERSION_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.None);
			// Vendor alone defaults to null, so a caller reading it must expect null rather than
			// an empty string.
			s_vendor	  = new ConfigurationProperty(VENDOR_ATTRIBUTE_NAME_STR,typeof(string),null,ConfigurationPropertyOptions.None);
			s_type		  = new ConfigurationProperty(TYPE_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.None);
			s_properties  = new ConfigurationPropertyCollection();
			// Aggiunge le proprietàalla colletion
			s_properties.Add(s_name);
			s_properties.Add(s_identifier);
			s_properties.Add(s_version);
			s_properties.Add(s_vendor);
			s_properties.Add(s_type);
			return;
		} 
		public PMSItemsARCElement() :base() {
			return;
		}
		#endregion

		#region "Public properties"
		/// <summary>
		/// Element key
		/// </summary>
		[ConfigurationProperty("key",IsKey = true)]
		public string Key {
			get {
				return (string)this[s_name];
			}
		}
		#endregion

		#region "Internal properties"
		/// <summary>
		/// Get item identifier
		/// </summary>
		[ConfigurationProperty(IDENTIFIER_ATTRIBUTE_NAME_STR)]
		internal int Identifier {
			get {
				return (int)this[s_identifier];
			}
		}
		/// <summary>
		/// Get item version
		/// </summary>
		[ConfigurationProperty(VERSION_ATTRIBUTE_NAME_STR)]
		internal string Version {
			get {
				return (string)this[s_version];
			}
		}
		/// <summary>
		/// Get item vendor
		/// </summary>
		[ConfigurationProperty(VENDOR_ATTRIBUTE_NAME_STR)]
		internal string Vendor {
			get {
				return (string)this[s_vendor];
			}
		}
		/// <summary>
		/// Get item type
		/// </summary>
		[ConfigurationProperty(TYPE_ATTRIBUTE_NAME_STR)]
		internal string Type {
			get {
				return (string)this[s_type];
			}
		}
		#endregion
	}
}

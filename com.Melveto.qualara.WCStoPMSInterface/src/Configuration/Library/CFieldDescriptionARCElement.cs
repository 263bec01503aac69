using System;
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
	/// <summary>
	/// Describes one field in a layout: an optional ID, a required type, a maximum length and free
	/// text.
	/// </summary>
	internal class CFieldDescriptionARCElement : ConfigurationElement,IAttributeKey
	{
		#region "Constants"
		private const string ID_ATTRIBUTE_NAME_STR = "fieldID";
		private const string TYPE_ATTRIBUTE_NAME_STR = "type";
		private const string MAX_LENGTH_ATTRIBUTE_NAME_STR = "maxLength";
		private const string DESCRIPTION_ATTRIBUTE_NAME_STR = "description";
		/// <summary>
		/// Used as the maximum length when the attribute is missing, so an omitted maxLength
		/// becomes 100 characters.
		/// </summary>
		private const int MAX_LENGTH_DEFAULT_VALUE_INT = 100;
		#endregion

		#region "Static Variables"
		private static ConfigurationPropertyCollection s_properties;
		private static ConfigurationProperty s_name;
		private static ConfigurationProperty s_id;
		private static ConfigurationProperty s_type;
		private static ConfigurationProperty s_maxLength;
		private static ConfigurationProperty s_description;
		#endregion

		#region "Constructor"
		/// <summary>
		/// Constructor
		/// </summary>
		static CFieldDescriptionARCElement() {
			// Initialize variables
			s_name = new ConfigurationProperty("key",typeof(string),string.Empty,ConfigurationPropertyOptions.IsKey);
			s_id = new ConfigurationProperty(ID_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.None);
			// The type must be given in the file. Its value is expected to match a key in the
			// field types collection, although nothing here enforces that.
			s_type = new ConfigurationProperty(TYPE_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.IsRequired);
			// Declared as int, so a non-numeric maxLength fails when the file is parsed.
			s_maxLength  = new ConfigurationProperty(MAX_LENGTH_ATTRIBUTE_NAME_STR,typeof(int),MAX_LENGTH_DEFAULT_VALUE_INT,ConfigurationPropertyOptions.None);
			s_description  = new ConfigurationProperty(DESCRIPTION_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.None);
			s_properties = new ConfigurationPropertyCollection();
			// Add properties to collection
			s_properties.Add(s_name);
			s_properties.Add(s_id);
			s_properties.Add(s_type);
			s_properties.Add(s_maxLength);
			s_properties.Add(s_description);
			return;
		}
		public CFieldDescriptionARCElement() :base() {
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
		/// Get ID
		/// </summary>
		[ConfigurationProperty(ID_ATTRIBUTE_NAME_STR)]
		internal string ID {
			get { 
				return (string)this[s_id]; 
			} 
		}
		/// <summary>
		/// Get type
		/// </summary>
		[ConfigurationProperty(TYPE_ATTRIBUTE_NAME_STR,IsRequired=true)]
		internal string Type { 
			get { 
				return (string)this[s_type]; 
			} 
		}
		/// <summary>
		/// Get maximum lenght
		/// </summary>
		[ConfigurationProperty(MAX_LENGTH_ATTRIBUTE_NAME_STR)]
		internal int MaxLength {
			get {
				return (int)this[s_maxLength];
			}
		}
		/// <summary>
		/// Get field description
		/// </summary>
		[ConfigurationProperty(DESCRIPTION_ATTRIBUTE_NAME_STR)]
		internal string Description {
			get { 
				return (string)this[s_description]; 
			} 
		}
		#endregion
	}
}

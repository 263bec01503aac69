using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using System;
using System.Configuration;
using System.Xml.Serialization;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library.Micros
{
	/// <summary>
	/// Describes one command: a required key and direction, an optional numeric value and
	/// identifier, a description, and a required fields map.
	/// </summary>
	internal class CFidelioCommandElement : ConfigurationElement,IAttributeKey {
		#region "Constants"
		private const string VALUE_ATTRIBUTE_NAME_STR = "value";
		private const string IDENTIFIER_ATTRIBUTE_NAME_STR = "identifier";
		private const string DIRECTION_ATTRIBUTE_NAME_STR = "direction";
		private const string DESCRIPTION_ATTRIBUTE_NAME_STR = "description";
		private const string FIELDS_ELEMENT_NAME_STR = "fields";
		/// <summary>
		/// A value of -1 means no value attribute was supplied. Callers can test for it instead of
		/// using a nullable int.
		/// </summary>
		private const int VALUE_UNDEFINED_INT = -1;
		#endregion
		#region "Static Variables"
		private static ConfigurationPropertyCollection s_properties;
		private static ConfigurationProperty s_name;
		private static ConfigurationProperty s_value;
		private static ConfigurationProperty s_identifier;
		private static ConfigurationProperty s_direction;
		private static ConfigurationProperty s_description;
		private static ConfigurationProperty s_fields;
		#endregion
		#region "Constructor"
		/// <summary>
		/// Constructor
		/// </summary>
		static CFidelioCommandElement() {
			// Initialize variables
			s_name				= new ConfigurationProperty("key",typeof(string),null,ConfigurationPropertyOptions.IsRequired);
			// Declared as int, so a non-numeric value fails when the file is parsed.
			s_value				= new ConfigurationProperty(VALUE_ATTRIBUTE_NAME_STR,typeof(int),VALUE_UNDEFINED_INT,ConfigurationPropertyOptions.None);
			s_identifier		= new ConfigurationProperty(IDENTIFIER_ATTRIBUTE_NAME_STR,typeof(string),null,ConfigurationPropertyOptions.None);
			s_direction			= new ConfigurationProperty(DIRECTION_ATTRIBUTE_NAME_STR,typeof(string),null,ConfigurationPropertyOptions.IsRequired);
			s_description		= new ConfigurationProperty(DESCRIPTION_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.None);
			// The fields child is required, so every command must list its fields, even when that
			// list is empty.
			s_fields			= new ConfigurationProperty(FIELDS_ELEMENT_NAME_STR,typeof(CFieldsBasicMap),null,ConfigurationPropertyOptions.IsRequired);

			s_properties = new ConfigurationPropertyCollection();
			// Aggiunge le proprietàalla colletion
			s_properties.Add(s_name);
			s_properties.Add(s_value);
			s_properties.Add(s_identifier);
			s_properties.Add(s_direction);
			s_properties.Add(s_description);
			s_properties.Add(s_fields);
			return;
		}
		public CFidelioCommandElement() :base() {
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
		/// Get value
		/// </summary>
		[ConfigurationProperty(VALUE_ATTRIBUTE_NAME_STR)]
		internal int Value {
			get {
				return (int)this[s_value];
			}
		}
		/// <summary>
		/// Get identifier
		/// </summary>
		[ConfigurationProperty(IDENTIFIER_ATTRIBUTE_NAME_STR)]
		internal string Identifier {
			get {
				return (string)this[s_identifier];
			}
		}
		/// <summary>
		/// Get direction
		/// </summary>
		[ConfigurationProperty(DIRECTION_ATTRIBUTE_NAME_STR,IsRequired=true)]
		internal string Direction {
			get {
				return (string)this[s_direction];
			}
		}
		/// <summary>
		/// Get description
		/// </summary>
		[ConfigurationProperty(DESCRIPTION_ATTRIBUTE_NAME_STR)]
		internal string Description {
			get {
				return (string)this[s_description];
			}
		}
		/// <summary>
		/// Get fields
		/// </summary>
		[ConfigurationProperty(FIELDS_ELEMENT_NAME_STR,IsRequired=true)]
		internal CFieldsBasicMap Fields {
			get {
				return (CFieldsBasicMap)this[s_fields];
			}
		}
		#endregion
	}
}
namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
	namespace Micros {
		/// <summary>
		/// A basic map has no add, remove or clear elements; each child is written directly as a
		/// "command" element.
		/// </summary>
		[ConfigurationCollection(typeof(CFidelioCommandElement),AddItemName="command",CollectionType=ConfigurationElementCollectionType.BasicMap)]
		internal class CFidelioCommandsBasicMap : ConfigurationElementCollection {
			#region "Static Variables"
			private static ConfigurationPropertyCollection m_properties;
			#endregion
			#region "Constructor"
			/// <summary>
			/// Constructor
			/// </summary>
			static CFidelioCommandsBasicMap() {
				// Initialize static values
				m_properties = new ConfigurationPropertyCollection();
				return;
			}
			internal CFidelioCommandsBasicMap() : base() {
				// Initialize variables
				return;
			}
			#endregion
			#region "Public properties"
			/// <summary>
			/// Collection type
			/// </summary>
			public override ConfigurationElementCollectionType CollectionType {
				get {
					// Must agree with the attribute above, and ElementName must agree with
					// AddItemName, or "command" children are rejected when the file is read.
					return ConfigurationElementCollectionType.BasicMap;
				}
			}
			/// <summary>
			/// Element name
			/// </summary>
			protected override string ElementName {
				get {
					// For a basic map, the framework uses this name to recognise child elements.
					return "command";
				}
			}
			/// <summary>
			/// Configuration properties
			/// </summary>
			protected override ConfigurationPropertyCollection Properties {
				get {
					// Kept empty, so the collection element itself carries no attributes.
					return m_properties;
				}
			}
			#endregion
			#region "Public indexer"
			/// <summary>
			/// Get configuration element at specifed index
			/// </summary>
			/// <param name="index">Index</param>
			internal new CFidelioCommandElement this[int index] {
				get {
					return (CFidelioCommandElement)BaseGet(index);
				}
				set {
					// Any element already at the index is removed first, so the new one replaces
					// it.
					if (BaseGet(index) != null)
						BaseRemoveAt(index);
					BaseAdd(index,value);
				}
			}
			/// <summary>
			/// Get configuration element with specifed key
			/// </summary>
			/// <param name="key">Key</param>
			/// <returns>A configuration element</returns>
			internal new CFidelioCommandElement this[string key] {
				get {
					return (CFidelioCommandElement)this.BaseGet(key);
				}
			}
			#endregion
			#region "Protected methods"
			/// <summary>
			/// Create a new configuration element
			/// </summary>
			/// <returns>Configuration element</returns>
			protected override ConfigurationElement CreateNewElement() {
				return new CFidelioCommandElement();
			}
			/// <summary>
			/// Get element key
			/// </summary>
			/// <param name="element">Board element</param>
			/// <returns>A key to wich looking for element</returns>
			protected override object GetElementKey(ConfigurationElement element) {
				// Commands with the same key share one entry in the map.
				return  (element as CFidelioCommandElement).Key;
			}
			#endregion
		}
	}
}

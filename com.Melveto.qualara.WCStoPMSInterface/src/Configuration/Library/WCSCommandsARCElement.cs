using System;
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
	/// <summary>
	/// Describes one command entry: a required key, an optional type and a required enabled flag.
	/// </summary>
	internal class WCSCommandsARCElement : ConfigurationElement,IAttributeKey
	{
		#region "Constants"
		private const string TYPE_ATTRIBUTE_NAME_STR = "type";
		private const string ENABLED_ATTRIBUTE_NAME_STR = "enabled";
		#endregion

		#region "Static Variables"
		private static ConfigurationPropertyCollection s_properties = null;
		private static ConfigurationProperty			 s_name = null;
		private static ConfigurationProperty			 s_type = null;
		private static ConfigurationProperty			 s_enabled = null;
		#endregion

		#region "Constructor"
		/// <summary>
		/// Constructor
		/// </summary>
		static WCSCommandsARCElement() {
			// Istanze delle variabili
			s_name			= new ConfigurationProperty("key",typeof(string),null,ConfigurationPropertyOptions.IsRequired);
			// The property object declares "type" optional, while the attribute on Type says
			// required. The runtime reads the static property collection, so a missing type yields
			// null.
			s_type			= new ConfigurationProperty(TYPE_ATTRIBUTE_NAME_STR,typeof(string),null,ConfigurationPropertyOptions.None);
			// The default of false applies only in code; the attribute itself still has to be
			// present because it is marked required.
			s_enabled		= new ConfigurationProperty(ENABLED_ATTRIBUTE_NAME_STR,typeof(bool),false,ConfigurationPropertyOptions.IsRequired);
			s_properties	= new ConfigurationPropertyCollection();
			// Aggiunge le proprietàalla colletion
			s_properties.Add(s_name);
			s_properties.Add(s_type);
			s_properties.Add(s_enabled);
			return;
		}
		public WCSCommandsARCElement() :base() {
			return;
		}
		#endregion

		#region "Public properties"
		/// <summary>
		/// Element key
		/// </summary>
		[ConfigurationProperty("key",IsKey=true)]
		public virtual string Key { 
			get { 
				return (string)this[s_name]; 
			} 
		}
		#endregion

		#region "Internal properties"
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
		/// Get enabled status
		/// </summary>
		[ConfigurationProperty(ENABLED_ATTRIBUTE_NAME_STR)]
		internal bool Enabled {
			get {
				return (bool)this[s_enabled];
			}
		}
		#endregion
	}
}

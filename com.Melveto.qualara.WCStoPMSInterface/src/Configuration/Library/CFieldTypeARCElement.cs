using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
	/// <summary>
	/// Describes a named field type with an optional format string; a missing format reads as null.
	/// </summary>
	internal class CFieldTypeARCElement : ConfigurationElement,IAttributeKey
	{
		#region "Constants"
		private const string FORMAT_ATTRIBUTE_NAME_STR = "format";
		#endregion

		#region "Static Variables"
		private static ConfigurationPropertyCollection s_properties = null;
		private static ConfigurationProperty s_name = null;
		private static ConfigurationProperty s_format = null;
		#endregion

		#region "Constructor"
		/// <summary>
		/// Constructor
		/// </summary>
		static CFieldTypeARCElement() {
			// Istanze delle variabili
			s_name = new ConfigurationProperty("key",typeof(string),null,ConfigurationPropertyOptions.IsKey);
			// A null default means callers must check Format for null before using it.
			s_format = new ConfigurationProperty(FORMAT_ATTRIBUTE_NAME_STR,typeof(string),null,ConfigurationPropertyOptions.None);
			s_properties = new ConfigurationPropertyCollection();
			// Aggiunge le proprietàalla colletion
			s_properties.Add(s_name);
			s_properties.Add(s_format);
			return;
		}
		public CFieldTypeARCElement() :base() {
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
		/// Get format
		/// </summary>
		[ConfigurationProperty(FORMAT_ATTRIBUTE_NAME_STR)]
		internal string Format {
			get {
				return (string)this[s_format];
			}
		}
		#endregion
	}
}

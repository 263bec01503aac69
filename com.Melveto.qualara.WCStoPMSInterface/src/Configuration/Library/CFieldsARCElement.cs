using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
	/// <summary>
	/// Describes a field reference with a required key and a direction.
	/// </summary>
	internal class CFieldsARCElement : ConfigurationElement,IAttributeKey
	{
        #region "Constants"
        private const string DIRECTION_ATTRIBUTE_NAME_STR = "direction";
        #endregion
        #region "Static Variables"
        private static ConfigurationPropertyCollection s_properties;
        private static ConfigurationProperty s_name;
        private static ConfigurationProperty s_direction;
        #endregion
        #region "Constructor"
        /// <summary>
        /// Constructor
        /// </summary>
        static CFieldsARCElement() {
			// Istanze delle variabili
			s_name			= new ConfigurationProperty("key",typeof(string),string.Empty,ConfigurationPropertyOptions.IsRequired);
			// The direction is declared here as a string with an empty default.
			s_direction	  = new ConfigurationProperty(DIRECTION_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.None);
			s_properties	= new ConfigurationPropertyCollection();
			// Aggiunge le proprietàalla colletion
			s_properties.Add(s_name);
            s_properties.Add(s_direction);
            return;
		}
		public CFieldsARCElement() :base() {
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
        /// Get direction
        /// </summary>
        [ConfigurationProperty(DIRECTION_ATTRIBUTE_NAME_STR)]
        internal int Direction {
            get {
                int direction;
                int.TryParse((string)this[s_direction], out direction);
                return direction;
            }
        }
        #endregion
    }
}

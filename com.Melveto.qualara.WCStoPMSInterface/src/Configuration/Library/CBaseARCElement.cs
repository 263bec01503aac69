/*
 * Defines a generic configuration entry with a "key" attribute, a required "value" typed as T and
 * an optional "description" that defaults to the empty string. It serves as a plain key/value item
 * in the keyed collections of this library, for example the answer status and key type collections
 * with T as string.
 */
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    internal class CBaseARCElement<T> : ConfigurationElement, IAttributeKey
    {
        #region Constants

        private const string VALUE_ATTRIBUTE_NAME_STR = "value";
        private const string DESCRIPTION_ATTRIBUTE_NAME_STR = "description";

        #endregion

        #region Static Attributes

        private static ConfigurationPropertyCollection s_properties;
        private static ConfigurationProperty s_name;
        private static ConfigurationProperty s_value;
        private static ConfigurationProperty s_description;

        #endregion

        #region Static Constructor

        /// <summary>
        /// A static constructor runs once for each closed generic type, so
        /// CBaseARCElement&lt;string&gt; and CBaseARCElement&lt;int&gt; each get their own s_value
        /// declared with their own typeof(T).
        /// </summary>
        static CBaseARCElement()
        {
            s_name = new ConfigurationProperty("key", typeof(string), null, ConfigurationPropertyOptions.IsKey);
            s_value = new ConfigurationProperty(VALUE_ATTRIBUTE_NAME_STR, typeof(T), null, ConfigurationPropertyOptions.IsRequired);
            s_description = new ConfigurationProperty(DESCRIPTION_ATTRIBUTE_NAME_STR, typeof(string), string.Empty, ConfigurationPropertyOptions.None);

            s_properties = new ConfigurationPropertyCollection();

            s_properties.Add(s_name);
            s_properties.Add(s_value);
            s_properties.Add(s_description);
        }

        #endregion

        #region Properties

        [ConfigurationProperty("key", IsKey = true)]
        public string Key
        {
            get { return (string)base[s_name]; }
        }

        [ConfigurationProperty(VALUE_ATTRIBUTE_NAME_STR, IsRequired = true)]
        internal T Value
        {
            // Value is marked required, so an entry without a value attribute fails when the
            // configuration is loaded rather than reading back as a default.
            get { return (T)base[s_value]; }
        }

        [ConfigurationProperty(DESCRIPTION_ATTRIBUTE_NAME_STR)]
        internal string Description
        {
            get { return (string)base[s_description]; }
        }

        #endregion
    }
}

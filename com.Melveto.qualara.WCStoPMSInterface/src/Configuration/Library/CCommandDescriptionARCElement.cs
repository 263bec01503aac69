/*
 * Describes one command entry: a "key", plus an optional "value" and an optional "description"
 * that both default to the empty string. Unlike CBaseARCElement<string>, where value is required,
 * an entry here may give only its key. Entries of this type fill the "commands" collection of
 * CCommandManagerElement.
 */
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    internal class CCommandDescriptionARCElement : ConfigurationElement, IAttributeKey
    {
        #region Constants

        private const string VALUE_ATTRIBUTE_NAME_STR = "value";
        private const string DESCRIPTION_ATTRIBUTE_NAME_STR = "description";

        private const int VALUE_UNDEFINED_INT = -1;

        #endregion

        #region Static Attributes

        private static ConfigurationPropertyCollection s_properties;
        private static ConfigurationProperty s_name;
        private static ConfigurationProperty s_value;
        private static ConfigurationProperty s_description;

        #endregion

        #region Static Constructor

        static CCommandDescriptionARCElement()
        {
            s_name = new ConfigurationProperty("key", typeof(string), null, ConfigurationPropertyOptions.IsKey);
            // With an empty-string default and no IsRequired, an entry that omits value reads back
            // as "" instead of failing to load.
            s_value = new ConfigurationProperty(VALUE_ATTRIBUTE_NAME_STR, typeof(string), string.Empty, ConfigurationPropertyOptions.None);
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

        [ConfigurationProperty(VALUE_ATTRIBUTE_NAME_STR)]
        internal string Value
        {
            get { return (string)base[s_value]; }
        }

        [ConfigurationProperty(DESCRIPTION_ATTRIBUTE_NAME_STR)]
        internal string Description
        {
            // An absent description reads back as the empty-string default, never null.
            get { return (string)base[s_description]; }
        }

        #endregion
    }
}

/*
 * Describes one named setting: required "key" and "value" strings plus an optional "type" name
 * that defaults to "System.String". The value is always returned as text and nothing here converts
 * it by its Type, so readers such as CFidelioConfiguration parse numeric settings themselves with
 * int.Parse.
 */
using System;
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    internal class CSettingARCElement : ConfigurationElement, IAttributeKey
    {
        #region Constants

        private const string VALUE_ATTRIBUTE_NAME_STR = "value";
        private const string TYPE_ATTRIBUTE_NAME_STR = "type";
        private const string TYPE_DEFAULT_VALUE_STR = "System.String";

        #endregion

        #region Static Attributes

        private static ConfigurationPropertyCollection s_properties;
        private static ConfigurationProperty s_name;
        private static ConfigurationProperty s_value;
        private static ConfigurationProperty s_type;

        #endregion

        #region Static Constructor

        static CSettingARCElement()
        {
            s_name = new ConfigurationProperty("key", typeof(string), string.Empty, ConfigurationPropertyOptions.IsRequired);
            // The value is required, so an empty setting must still be written explicitly.
            s_value = new ConfigurationProperty(VALUE_ATTRIBUTE_NAME_STR, typeof(string), string.Empty, ConfigurationPropertyOptions.IsRequired);
            // When the type attribute is omitted it reads "System.String"; it is stored only and
            // does not affect how Value is returned.
            s_type = new ConfigurationProperty(TYPE_ATTRIBUTE_NAME_STR, typeof(string), TYPE_DEFAULT_VALUE_STR, ConfigurationPropertyOptions.None);
            
            s_properties = new ConfigurationPropertyCollection();

            s_properties.Add(s_name);
            s_properties.Add(s_value);
            s_properties.Add(s_type);
        }

        #endregion

        #region Properties

        [ConfigurationProperty("key", IsKey = true)]
        public string Key
        {
            get { return (string)base[s_name]; }
        }

        [ConfigurationProperty(VALUE_ATTRIBUTE_NAME_STR, IsRequired = true)]
        internal string Value
        {
            // Always a string whatever Type says; for example, a value of "4" is returned as "4"
            // and must be parsed by the caller.
            get { return (string)base[s_value]; }
        }
        [ConfigurationProperty(TYPE_ATTRIBUTE_NAME_STR)]
        internal string Type
        {
            get { return (string)base[s_type]; }
        }

        #endregion
    }
}

/*
 * Describes one record format entry: a "key", a required "commandIDField" attribute and a required
 * nested <fields> element holding a CFieldsBasicMap of field definitions, so each record layout is
 * configured as a unit. These entries fill the "recordFormats" collection of
 * CRecordFormatManagerElement, keyed by their "key" attribute.
 */
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    internal class CRecordFormatARCElement : ConfigurationElement, IAttributeKey
    {
        #region Constants

        private const string COMMAND_ID_FIELD_ATTRIBUTE_NAME_STR = "commandIDField";
        private const string FIELDS_ELEMENT_NAME_STR = "fields";

        #endregion

        #region Static Attributes

        private static ConfigurationPropertyCollection s_properties;
        private static ConfigurationProperty s_name;
        private static ConfigurationProperty s_commandIDField;
        private static ConfigurationProperty s_fields;

        #endregion

        #region Static Constructor

        static CRecordFormatARCElement()
        {
            s_name = new ConfigurationProperty("key", typeof(string), null, ConfigurationPropertyOptions.IsKey);
            // Required with a null default, so a record format without commandIDField fails when
            // the configuration is loaded.
            s_commandIDField = new ConfigurationProperty(COMMAND_ID_FIELD_ATTRIBUTE_NAME_STR, typeof(string), null, ConfigurationPropertyOptions.IsRequired);

            // "fields" is a child element, not an attribute, so its <field> items sit inside a
            // <fields> element typed as CFieldsBasicMap.
            s_fields = new ConfigurationProperty(FIELDS_ELEMENT_NAME_STR, typeof(CFieldsBasicMap), null, ConfigurationPropertyOptions.IsRequired);

            s_properties = new ConfigurationPropertyCollection();

            s_properties.Add(s_name);
            s_properties.Add(s_commandIDField);
        }

        #endregion

        #region Properties

        [ConfigurationProperty("key", IsKey = true)]
        public string Key
        {
            get { return (string)base[s_name]; }
        }

        [ConfigurationProperty(COMMAND_ID_FIELD_ATTRIBUTE_NAME_STR, IsRequired = true)]
        internal string CommandIDField
        {
            get { return (string)base[s_commandIDField]; }
        }

        [ConfigurationProperty(FIELDS_ELEMENT_NAME_STR, IsRequired = true)]
        internal CFieldsBasicMap Fields
        {
            // Returns the field map of this record format, whose items can then be looked up by
            // key or by index.
            get { return (CFieldsBasicMap)base[s_fields]; }
        }

        #endregion
    }
}

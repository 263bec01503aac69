/*
 * Describes one field of a record layout: its key, a direction string, a default value, and
 * integer layout attributes for position, start index, length and multiple-value field length. A
 * numeric attribute left out of the configuration reads back as -1, through the *_UNDEFINED_INT
 * constants, which lets callers tell an absent attribute from a real 0. Absent string attributes
 * read back as empty. Items of this type are built by CFieldsBasicMap.
 */
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    internal class CFieldElement : ConfigurationElement, IAttributeKey
    {
        #region Constants

        private const string DIRECTION_ATTRIBUTE_NAME_STR = "direction";
        private const string POSITION_ATTRIBUTE_NAME_STR = "position";
        private const string START_INDEX_ATTRIBUTE_NAME_STR = "startIndex";
        private const string LENGTH_ATTRIBUTE_NAME_STR = "length";
        private const string DEFAULT_VALUE_ATTRIBUTE_NAME_STR = "defaultValue";
        private const string MULTIPLE_VALUE_FIELD_LENGTH_ATTIBUTE_NAME_STR = "multipleValueFieldLength";

        /// <summary>
        /// Internal so consumers can compare Position, StartIndex and Length against these
        /// sentinels; all three are -1.
        /// </summary>
        internal const int POSITION_UNDEFINED_INT = -1;
        internal const int START_INDEX_UNDEFINED_INT = -1;
        internal const int LENGTH_UNDEFINED_INT = -1;

        #endregion

        #region Static Attributes

        private static ConfigurationPropertyCollection s_properties;
        private static ConfigurationProperty s_key;
        private static ConfigurationProperty s_direction;
        private static ConfigurationProperty s_position;
        private static ConfigurationProperty s_startIndex;
        private static ConfigurationProperty s_length;
        private static ConfigurationProperty s_defaultValue;
        private static ConfigurationProperty s_multipleValueField;
        private static ConfigurationProperty s_multipleValueFieldLength;

        #endregion

        #region Static Constructor

        static CFieldElement()
        {
            // The key defaults to the empty string rather than null, so a read before assignment
            // returns "".
            s_key = new ConfigurationProperty("key", typeof(string), string.Empty, ConfigurationPropertyOptions.IsRequired);
            s_direction = new ConfigurationProperty(DIRECTION_ATTRIBUTE_NAME_STR, typeof(string), string.Empty, ConfigurationPropertyOptions.None);
            // For an entry with key "RoomNumber" and length "6", Length is 6 while Position and
            // StartIndex read -1.
            s_position = new ConfigurationProperty(POSITION_ATTRIBUTE_NAME_STR, typeof(int), POSITION_UNDEFINED_INT, ConfigurationPropertyOptions.None);
            s_startIndex = new ConfigurationProperty(START_INDEX_ATTRIBUTE_NAME_STR, typeof(int), START_INDEX_UNDEFINED_INT, ConfigurationPropertyOptions.None);
            s_length = new ConfigurationProperty(LENGTH_ATTRIBUTE_NAME_STR, typeof(int), LENGTH_UNDEFINED_INT, ConfigurationPropertyOptions.None);
            s_defaultValue = new ConfigurationProperty(DEFAULT_VALUE_ATTRIBUTE_NAME_STR, typeof(string), string.Empty, ConfigurationPropertyOptions.None);
            // This attribute shares the -1 length sentinel, so an absent value compares equal to
            // LENGTH_UNDEFINED_INT.
            s_multipleValueFieldLength = new ConfigurationProperty(MULTIPLE_VALUE_FIELD_LENGTH_ATTIBUTE_NAME_STR, typeof(int), LENGTH_UNDEFINED_INT, ConfigurationPropertyOptions.None);

            s_properties = new ConfigurationPropertyCollection();

            s_properties.Add(s_key);
            s_properties.Add(s_direction);
            s_properties.Add(s_position);
            s_properties.Add(s_startIndex);
            s_properties.Add(s_length);
            s_properties.Add(s_defaultValue);
            s_properties.Add(s_multipleValueFieldLength);
        }

        #endregion

        #region Properties

        [ConfigurationProperty("key", IsKey = true)]
        public string Key
        {
            get { return (string)base[s_key]; }
        }

        [ConfigurationProperty(DIRECTION_ATTRIBUTE_NAME_STR)]
        internal string Direction
        {
            get { return (string)base[s_direction]; }
        }

        [ConfigurationProperty(POSITION_ATTRIBUTE_NAME_STR)]
        internal int Position
        {
            // Reads -1 when the position attribute is absent.
            get { return (int)base[s_position]; }
        }

        [ConfigurationProperty(START_INDEX_ATTRIBUTE_NAME_STR)]
        internal int StartIndex
        {
            get { return (int)base[s_startIndex]; }
        }

        [ConfigurationProperty(LENGTH_ATTRIBUTE_NAME_STR)]
        internal int Length
        {
            get { return (int)base[s_length]; }
        }

        [ConfigurationProperty(DEFAULT_VALUE_ATTRIBUTE_NAME_STR)]
        internal string DefaultValue
        {
            get { return (string)base[s_defaultValue]; }
        }

        [ConfigurationProperty(MULTIPLE_VALUE_FIELD_LENGTH_ATTIBUTE_NAME_STR)]
        internal int MultipleValueFieldLength
        {
            // Reads -1 when the attribute is absent.
            get { return (int)base[s_multipleValueFieldLength]; }
        }

        #endregion

    }
}

using System.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;


namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library.Micros
{
    /// <summary>
    /// A CONFIGURATION ELEMENT to store configuration element to handle the fidelio commands
    /// </summary>
    internal class CFidelioCommandManagerElement : ConfigurationElement
    {
        #region CONST

        /// <summary>
        /// The default COMMAND ID length 
        /// </summary>
        private const int DEFAULT_COMMAND_ID_LENGTH_INT = 2;

        /// <summary>
        /// The default FIELDS SEPARATOR STRING
        /// </summary>
        private const string DEFAULT_FIELD_SEPARATOR_STR = "|";

        /// <summary>
        /// The COMMAND_ID_LENGTH_ATTRIBUTE NAME STRING
        /// </summary>
        private const string COMMAND_ID_LENGTH_ATTRIBUTE_NAME_STR = "commandIDLength";

        /// <summary>
        /// The FIELD_SEPARATOR_ATTRIBUTE_NAME_STR
        /// </summary>
        private const string FIELD_SEPARATOR_ATTRIBUTE_NAME_STR = "fieldsSeparator";

        /// <summary>
        /// The SETTINGS_ELEMENT_NAME_STR
        /// </summary>
        private const string SETTINGS_ELEMENT_NAME_STR = "settings";

        /// <summary>
        /// The COMMANDS_ELEMENT_NAME_STR
        /// </summary>
        private const string COMMANDS_ELEMENT_NAME_STR = "commands";

        #endregion
        
        #region ATTRIBUTES

        /// <summary>
        /// The private CONFIGURATION ELEMENTS COLLECTION
        /// </summary>
        private static ConfigurationPropertyCollection s_properties;

        
        /// <summary>
        /// The static SETTINGS CONFIGURATION PROPERTY
        /// </summary>
        private static ConfigurationProperty s_settings;

        /// <summary>
        /// The static COMMANDS CONFIGURATION ELEMENT ELEMENT
        /// </summary>
        private static ConfigurationProperty s_commands;

        #endregion

        #region STATIC METHODS

        /// <summary>
        /// The STATIC CONSTRUCTOR
        /// </summary>
        static CFidelioCommandManagerElement()
        {
            //Loads the static elements
            s_settings   = new ConfigurationProperty(SETTINGS_ELEMENT_NAME_STR,       typeof(CBaseARCElementsCollection<CSettingARCElement>),    null, ConfigurationPropertyOptions.IsRequired);
            // Both child elements are registered as required, so a configuration section that
            // lacks either the settings collection or the commands map fails when it is loaded,
            // not when the property is first read.
            s_commands   = new ConfigurationProperty(COMMANDS_ELEMENT_NAME_STR,       typeof(CFidelioCommandsBasicMap),                          null, ConfigurationPropertyOptions.IsRequired);
            
            //Creates and populates the configuration element properties collection
            s_properties = new ConfigurationPropertyCollection();
            // Only these two properties go into the collection, so the command ID length and field
            // separator constants are never bound to any attribute of this element.
            s_properties.Add(s_settings);
            s_properties.Add(s_commands);

        }



        #endregion

        #region PUBLIC INSTANCE ELEMENTS

        /// <summary>
        /// Gets the SETTINGS
        /// </summary>
        [ConfigurationProperty(SETTINGS_ELEMENT_NAME_STR, IsRequired=true)]
        internal CBaseARCElementsCollection<CSettingARCElement> Settings
        {
            // The indexer is keyed by the static property object rather than by its name, so the
            // property must be the same instance that was added to the collection in the static
            // constructor.
            get { return (CBaseARCElementsCollection<CSettingARCElement>)this[s_settings]; }
        }

        /// <summary>
        /// Gets the COMMANDS
        /// </summary>
        [ConfigurationProperty(COMMANDS_ELEMENT_NAME_STR, IsRequired=true)]
        internal CFidelioCommandsBasicMap Commands
        {
            // The cast assumes the configuration system built the element with the type declared
            // for this property; a different registered type would make this getter throw.
            get { return (CFidelioCommandsBasicMap)this[s_commands]; }
        }

        #endregion
    }
}

/*
 * Declares a BasicMap collection of <command> items, each identified only by its "key" attribute,
 * and a manager element that groups two required child collections, "settings" and "commands". In
 * BasicMap form the items appear directly as command elements, without add, remove or clear tags.
 * CreateNewElement and GetElementKey are the hooks the base collection calls to build each item
 * and to index it by key.
 */
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    #region CCommandsBasicMap

    /// <summary>
    /// The attribute and the ElementName and CollectionType overrides both state "command" and
    /// BasicMap, so a change to the item name or form has to be made in both places.
    /// </summary>
    [ConfigurationCollection(typeof(CCommandElement), AddItemName = "command", CollectionType = ConfigurationElementCollectionType.BasicMap)] 
    internal class CCommandsBasicMap : ConfigurationElementCollection
    {
        #region Private Static Attributes

        /// <summary>
        /// Left empty, so the collection element declares no attributes of its own, only child
        /// items.
        /// </summary>
        private static ConfigurationPropertyCollection m_properties;
        #endregion

        #region Static Constructor

        static CCommandsBasicMap()
        {
            m_properties = new ConfigurationPropertyCollection();
        }

        #endregion

        #region Public Constructor

        public CCommandsBasicMap()
        {
        }

        #endregion

        #region ConfigurationElement Overridden Properties

        /// <summary>
        /// BasicMap tells the base collection to read items directly by ElementName rather than
        /// through add, remove and clear directives.
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "command"; }
        }

        #endregion

        #region ConfigurationElement Overridden Methods

        protected override ConfigurationPropertyCollection Properties
        {
            get { return m_properties; }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// The setter replaces an item in place. When an item exists at index, it is removed first
        /// and the new one is inserted at the same position, so the count does not change.
        /// </summary>
        internal CCommandElement this[int index]
        {
            get { return (CCommandElement)BaseGet(index); }
            set
            {
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }

        /// <summary>
        /// "new" hides ConfigurationElement's string indexer, which looks up a property by name, so
        /// callers of this indexer get the item whose key matches through BaseGet(key).
        /// </summary>
        internal new CCommandElement this[string key]
        {
            get { return (CCommandElement)BaseGet(key); }
        }

        #endregion

        #region ConfigurationELementCollection Overridden Protected Methods

        protected override ConfigurationElement CreateNewElement()
        {
            return new CCommandElement();
        }

        /// <summary>
        /// The "key" attribute is the identity the base collection uses to index items.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return (element as CCommandElement).Key;
        }

        #endregion
    }

    #endregion

    #region CCommandElement

    /// <summary>
    /// A command item that carries nothing but its key.
    /// </summary>
    internal class CCommandElement : ConfigurationElement, IAttributeKey
    {
        #region Private Static Attributes

        private static ConfigurationPropertyCollection s_properties;
        private static ConfigurationProperty s_name;

        #endregion

        #region Static Constructor

        static CCommandElement()
        {
            s_name = new ConfigurationProperty("key", typeof(string), null, ConfigurationPropertyOptions.IsKey);

            s_properties = new ConfigurationPropertyCollection();

            s_properties.Add(s_name);
        }

        #endregion

        #region Public Properties

        [ConfigurationProperty("key", IsKey = true)]
        public string Key
        {
            get { return (string)base[s_name]; }
        }


        #endregion
    }

    #endregion

    #region CCommandManagerElement

    /// <summary>
    /// Groups a "settings" collection of CSettingARCElement entries and a "commands" collection of
    /// CCommandDescriptionARCElement entries, both keyed collections.
    /// </summary>
    public class CCommandManagerElement : ConfigurationElement
    {
        #region Constants

        private const string SETTINGS_ELEMENT_NAME_STR = "settings";
        private const string COMMANDS_ELEMENT_NAME_STR = "commands";

        #endregion

        #region Private Static Attributes

        private static ConfigurationPropertyCollection s_properties;
        private static ConfigurationProperty s_settings;
        private static ConfigurationProperty s_commands;

        #endregion

        #region Static Constructor

        static CCommandManagerElement()
        {
            // Both child collections are required, so a command manager element without either one
            // fails when the configuration is loaded.
            s_settings = new ConfigurationProperty(SETTINGS_ELEMENT_NAME_STR, typeof(CBaseARCElementsCollection<CSettingARCElement>), null, ConfigurationPropertyOptions.IsRequired);

            s_commands = new ConfigurationProperty(COMMANDS_ELEMENT_NAME_STR, typeof(CBaseARCElementsCollection<CCommandDescriptionARCElement>), null, ConfigurationPropertyOptions.IsRequired);

            s_properties = new ConfigurationPropertyCollection();

            s_properties.Add(s_settings);
            s_properties.Add(s_commands);
        }

        #endregion

        #region Properties

        [ConfigurationProperty(SETTINGS_ELEMENT_NAME_STR, IsRequired = true)]
        internal CBaseARCElementsCollection<CSettingARCElement> Settings
        {
            get { return (CBaseARCElementsCollection<CSettingARCElement>)base[s_settings]; }
        }

        [ConfigurationProperty(COMMANDS_ELEMENT_NAME_STR, IsRequired = true)]
        internal CBaseARCElementsCollection<CCommandDescriptionARCElement> Commands
        {
            get { return (CBaseARCElementsCollection<CCommandDescriptionARCElement>)base[s_commands]; }
        }

        #endregion
    }
    #endregion
}

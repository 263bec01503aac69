/*
 * Declares the WCS configuration section. It holds one optional integer attribute giving how many
 * milliseconds to wait before trying reconfiguration again, plus three required collections of
 * registry keys, PMS items and WCS commands. A static constructor builds one shared descriptor per
 * entry, and each getter reads the value through its descriptor and casts it to the declared type.
 * Every collection getter returns the same generic collection class with a different entry type.
 */
using System.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration
{
    internal class CWCSSection : ConfigurationSection
    {
        /// <summary>
        /// 60000 milliseconds is 60 seconds. Being an int, the attribute can hold at most
        /// 2147483647 ms, about 24.8 days.
        /// </summary>
        private const int DEFAULT_WAITING_FOR_TRY_RECONFIGURATION_MILLISECONDS_int = 60000;

        private const string WAITING_FOR_TRY_RECONFIGURATION_MILLISECONDS_ATTRIBUTE_NAME_STR = "waitingForTryReconfigurationMilliseconds";
        private const string REGISTRY_KEYS_ELEMENT_NAME_STR = "registryKeys";
        /// <summary>
        /// Unlike the other names, this one starts in upper case. Configuration names are
        /// case-sensitive, so the XML must use this exact spelling.
        /// </summary>
        private const string PMS_ITEMS_ELEMENT_NAME_STR = "PMSItems";
        private const string WCS_COMMANDS_ELEMENT_NAME_STR = "wcsCommands";


        private static ConfigurationPropertyCollection s_properties;
        private static ConfigurationProperty s_waitingForTryReconfigurationMilliseconds;
        private static ConfigurationProperty s_registryKeys;
        private static ConfigurationProperty s_pmsItems;
        private static ConfigurationProperty s_wcsCommands;

        static CWCSSection()
        {
            // Typed int with no options, so the attribute is optional and its XML text is
            // converted to an int; text that is not a valid integer is rejected at load time.
            s_waitingForTryReconfigurationMilliseconds = new ConfigurationProperty(WAITING_FOR_TRY_RECONFIGURATION_MILLISECONDS_ATTRIBUTE_NAME_STR, typeof(int), DEFAULT_WAITING_FOR_TRY_RECONFIGURATION_MILLISECONDS_int);
            // All three collections are required, and each pairs the shared collection class with
            // its own entry type.
            s_registryKeys = new ConfigurationProperty(REGISTRY_KEYS_ELEMENT_NAME_STR, typeof(CBaseARCElementsCollection<RegistryKeysARCElement>), null, ConfigurationPropertyOptions.IsRequired);
            s_pmsItems = new ConfigurationProperty(PMS_ITEMS_ELEMENT_NAME_STR, typeof(CBaseARCElementsCollection<PMSItemsARCElement>), null, ConfigurationPropertyOptions.IsRequired);
            s_wcsCommands = new ConfigurationProperty(WCS_COMMANDS_ELEMENT_NAME_STR, typeof(CBaseARCElementsCollection<WCSCommandsARCElement>), null, ConfigurationPropertyOptions.IsRequired);

            s_properties = new ConfigurationPropertyCollection();
            s_properties.Add(s_waitingForTryReconfigurationMilliseconds);
            s_properties.Add(s_registryKeys);
            s_properties.Add(s_pmsItems);
            s_properties.Add(s_wcsCommands);
        }

        [ConfigurationProperty(WAITING_FOR_TRY_RECONFIGURATION_MILLISECONDS_ATTRIBUTE_NAME_STR)]
        internal int WaitingForTryReconfigurationMilliseconds
        {
            get
            {
                // This unboxing cast works because the descriptor declares the type as int, so the
                // stored value is a boxed int.
                return (int)base[s_waitingForTryReconfigurationMilliseconds];
            }
        }

        [ConfigurationProperty(REGISTRY_KEYS_ELEMENT_NAME_STR, IsRequired = true)]
        internal CBaseARCElementsCollection<RegistryKeysARCElement> RegistryKeys
        {
            get
            {
                return (CBaseARCElementsCollection<RegistryKeysARCElement>)base[s_registryKeys];
            }
        }

        [ConfigurationProperty(PMS_ITEMS_ELEMENT_NAME_STR, IsRequired = true)]
        internal CBaseARCElementsCollection<PMSItemsARCElement> PMSItems
        {
            get
            {
                return (CBaseARCElementsCollection<PMSItemsARCElement>)base[s_pmsItems];
            }
        }

        [ConfigurationProperty(WCS_COMMANDS_ELEMENT_NAME_STR, IsRequired = true)]
        internal CBaseARCElementsCollection<WCSCommandsARCElement> WCSCommands
        {
            get
            {
                return (CBaseARCElementsCollection<WCSCommandsARCElement>)base[s_wcsCommands];
            }
        }
    }
}

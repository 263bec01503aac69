/*
 * Describes the Fidelio configuration section: three plain string attributes that carry built-in
 * defaults, and five required child elements for communication, answer statuses, key types,
 * commands and fields. A static constructor builds one ConfigurationProperty descriptor per entry
 * once for the type. Every getter reads its value from the base element through that shared
 * descriptor and casts it to the declared type. The attribute on each getter and its descriptor
 * take their name from the same constant, so the XML name, the attribute and the lookup stay in
 * step.
 */
using System;
using System.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library.Micros;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration
{
    internal class CFidelioSection : ConfigurationSection
    {
        /// <summary>
        /// Defaults for the three optional attributes. The culture default is a culture name kept
        /// as text, not a CultureInfo object, so any parsing is left to the caller.
        /// </summary>
        private const string DEFAULT_INTERFACE_FAMILY_STR = "DL";
        private const string DEFAULT_VENDOR_SYSTEM_VERSION_STR = "1.00";
        private const string DEFAULT_CULTURE_INFO_STR = "it-IT";
        /// <summary>
        /// Attribute and element names exactly as they appear in the XML section. Each one is used
        /// both in a descriptor below and in a getter's attribute, so changing a value renames the
        /// entry in both places at once.
        /// </summary>
        private const string INTERFACE_FAMILY_ATTRIBUTE_NAME_STR = "interfaceFamily";
        private const string VENDOR_SYSTEM_VERSION_ATTRIBUTE_NAME_STR = "vendorSystemVersion";
        private const string CULTURE_INFO_ATTRIBUTE_NAME_STR = "cultureInfo";
        private const string COMMUNICATION_MANAGER_ELEMENT_NAME_STR = "communicationManager";
        private const string ANSWER_STATUS_ELEMENT_NAME_STR = "answerStatuses";
        private const string KEY_TYPES_ELEMENT_NAME_STR = "keyTypes";
        private const string COMMAND_MANAGER_ELEMENT_NAME_STR = "commandManager";
        private const string FIELD_MANAGER_ELEMENT_NAME_STR = "fieldManager";

        /// <summary>
        /// Static descriptors shared by every instance of the section. Reads go through these same
        /// objects rather than through per-instance ones.
        /// </summary>
        private static ConfigurationPropertyCollection s_properties;
        private static ConfigurationProperty s_interfaceFamily;
        private static ConfigurationProperty s_vendorSystemVersion;
        private static ConfigurationProperty s_cultureInfo;
        private static ConfigurationProperty s_communicationManager;
        private static ConfigurationProperty s_answerStatuses;
        private static ConfigurationProperty s_keyTypes;
        private static ConfigurationProperty s_commandManager;
        private static ConfigurationProperty s_fieldManager;

        static CFidelioSection()
        {
            // Each attribute descriptor pairs a name with its string default and no options, so
            // the attribute may be left out of the XML.
            s_interfaceFamily = new ConfigurationProperty(INTERFACE_FAMILY_ATTRIBUTE_NAME_STR, typeof(string), DEFAULT_INTERFACE_FAMILY_STR);
            s_vendorSystemVersion = new ConfigurationProperty(VENDOR_SYSTEM_VERSION_ATTRIBUTE_NAME_STR, typeof(string), DEFAULT_VENDOR_SYSTEM_VERSION_STR);
            s_cultureInfo = new ConfigurationProperty(CULTURE_INFO_ATTRIBUTE_NAME_STR, typeof(string), DEFAULT_CULTURE_INFO_STR);
            try
            {
                // The five child elements are declared required with no default. A section missing
                // any of them is rejected when the configuration is loaded rather than yielding an
                // empty element.
                s_communicationManager = new ConfigurationProperty(COMMUNICATION_MANAGER_ELEMENT_NAME_STR, typeof(CFidelioCommunicationManagerElement), null,
                                                                   ConfigurationPropertyOptions.IsRequired);
                // Answer statuses and key types share one collection type whose entries hold
                // string values. The generic PMS section instead types its answer statuses with an
                // enum.
                s_answerStatuses = new ConfigurationProperty(ANSWER_STATUS_ELEMENT_NAME_STR, typeof(CBaseARCElementsCollection<CBaseARCElement<string>>), null, ConfigurationPropertyOptions.IsRequired);
                s_keyTypes = new ConfigurationProperty(KEY_TYPES_ELEMENT_NAME_STR, typeof(CBaseARCElementsCollection<CBaseARCElement<string>>), null, ConfigurationPropertyOptions.IsRequired);
                s_commandManager = new ConfigurationProperty(COMMAND_MANAGER_ELEMENT_NAME_STR, typeof(CFidelioCommandManagerElement), null, ConfigurationPropertyOptions.IsRequired);
                s_fieldManager = new ConfigurationProperty(FIELD_MANAGER_ELEMENT_NAME_STR, typeof(CFieldManagerElement), null, ConfigurationPropertyOptions.IsRequired);
            }
            catch (Exception)
            {
            }
            // Gathers the eight descriptors into one collection, the attributes first and then the
            // child elements.
            s_properties = new ConfigurationPropertyCollection();
            s_properties.Add(s_interfaceFamily);
            s_properties.Add(s_vendorSystemVersion);
            s_properties.Add(s_cultureInfo);
            s_properties.Add(s_communicationManager);
            s_properties.Add(s_answerStatuses);
            s_properties.Add(s_keyTypes);
            s_properties.Add(s_commandManager);
            s_properties.Add(s_fieldManager);
        }

        /// <summary>
        /// Getters read by descriptor rather than by name string. The cast assumes the stored value
        /// has the type the descriptor declares, which is string here.
        /// </summary>
        [ConfigurationProperty(INTERFACE_FAMILY_ATTRIBUTE_NAME_STR)]
        internal string InterfaceFamily
        {
            get
            {
                return (string)base[s_interfaceFamily];
            }
        }

        [ConfigurationProperty(VENDOR_SYSTEM_VERSION_ATTRIBUTE_NAME_STR)]
        internal string VendorSystemVersion
        {
            get
            {
                return (string)base[s_vendorSystemVersion];
            }
        }

        [ConfigurationProperty(CULTURE_INFO_ATTRIBUTE_NAME_STR)]
        internal string CultureInfo
        {
            get
            {
                return (string)base[s_cultureInfo];
            }
        }

        /// <summary>
        /// The cast to the element type must match the type given to the descriptor in the static
        /// constructor, so the two have to change together.
        /// </summary>
        [ConfigurationProperty(COMMUNICATION_MANAGER_ELEMENT_NAME_STR, IsRequired = true)]
        internal CFidelioCommunicationManagerElement CommunicationManager
        {
            get
            {
                return (CFidelioCommunicationManagerElement)base[s_communicationManager];
            }
        }

        /// <summary>
        /// Has the same collection type as KeyTypes below; only the element name tells the two
        /// apart.
        /// </summary>
        [ConfigurationProperty(ANSWER_STATUS_ELEMENT_NAME_STR, IsRequired = true)]
        internal CBaseARCElementsCollection<CBaseARCElement<string>> AnswerStatuses
        {
            get
            {
                return (CBaseARCElementsCollection<CBaseARCElement<string>>)base[s_answerStatuses];
            }
        }

        [ConfigurationProperty(KEY_TYPES_ELEMENT_NAME_STR, IsRequired = true)]
        internal CBaseARCElementsCollection<CBaseARCElement<string>> KeyTypes
        {
            get
            {
                return (CBaseARCElementsCollection<CBaseARCElement<string>>)base[s_keyTypes];
            }
        }

        [ConfigurationProperty(COMMAND_MANAGER_ELEMENT_NAME_STR, IsRequired = true)]
        internal CFidelioCommandManagerElement CommandManager
        {
            get
            {
                return (CFidelioCommandManagerElement)base[s_commandManager];
            }
        }

        [ConfigurationProperty(FIELD_MANAGER_ELEMENT_NAME_STR, IsRequired = true)]
        internal CFieldManagerElement FieldManager
        {
            get
            {
                return (CFieldManagerElement)base[s_fieldManager];
            }
        }
    }
}

/*
 * Declares the generic PMS configuration section. It holds a required culture name attribute and a
 * required answer status collection whose entries carry CGenericPMSConfiguration.AnswerStatus
 * values. It also holds required file, record format, command and field manager elements. A static
 * constructor builds one shared descriptor per entry, and each getter reads its value through that
 * descriptor and casts it to the declared type. CGenericPMSConfiguration loads this section and
 * forwards these getters to its callers.
 */
using System.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration
{
	internal class CGenericPMSSection : ConfigurationSection
	{
		/// <summary>
		/// Entry names in the XML. Each is shared by a descriptor and a getter attribute, so the
		/// two cannot drift apart.
		/// </summary>
		private const string ANSWARE_STATUS_ELEMENT_NAME_STR = "answerStatuses";
		private const string CULTURE_INFO_ATTRIBUTE_NAME_STR = "cultureInfo";
		private const string FILE_MANAGER_ELEMENT_NAME_STR = "fileManager";
		private const string RECORD_FORMAT_MANAGER_ELEMENT_NAME_STR = "recordFormatManager";
		private const string COMMAND_MANAGER_ELEMENT_NAME_STR = "commandManager";
		private const string FIELD_MANAGER_ELEMENT_NAME_STR = "fieldManager";

		private static ConfigurationPropertyCollection s_properties;
		private static ConfigurationProperty s_answareStatus;
		private static ConfigurationProperty s_cultureInfo;
		private static ConfigurationProperty s_fileManager;
		private static ConfigurationProperty s_recordFormatManager;
		private static ConfigurationProperty s_commandManager;
		private static ConfigurationProperty s_fieldManager;

		static CGenericPMSSection()
		{
			// Every descriptor here is required, so the section must list all six entries. A
			// missing one is rejected at load time rather than read as empty.
			s_answareStatus = new ConfigurationProperty(ANSWARE_STATUS_ELEMENT_NAME_STR, typeof(CBaseARCElementsCollection<CBaseARCElement<CGenericPMSConfiguration.AnswerStatus>>), null, ConfigurationPropertyOptions.IsRequired);
			// cultureInfo gets string.Empty as its declared default, but because it is required it
			// must still appear in the XML.
			s_cultureInfo = new ConfigurationProperty(CULTURE_INFO_ATTRIBUTE_NAME_STR, typeof(string), string.Empty, ConfigurationPropertyOptions.IsRequired);
			s_fileManager = new ConfigurationProperty(FILE_MANAGER_ELEMENT_NAME_STR, typeof(CFileManagerElement), null, ConfigurationPropertyOptions.IsRequired);
			s_recordFormatManager = new ConfigurationProperty(RECORD_FORMAT_MANAGER_ELEMENT_NAME_STR, typeof(CRecordFormatManagerElement), null, ConfigurationPropertyOptions.IsRequired);
			s_commandManager = new ConfigurationProperty(COMMAND_MANAGER_ELEMENT_NAME_STR, typeof(CCommandManagerElement), null, ConfigurationPropertyOptions.IsRequired);
			s_fieldManager = new ConfigurationProperty(FIELD_MANAGER_ELEMENT_NAME_STR, typeof(CFieldManagerElement), null, ConfigurationPropertyOptions.IsRequired);

			// Collects the six descriptors into one shared collection.
			s_properties = new ConfigurationPropertyCollection();
			s_properties.Add(s_answareStatus);
			s_properties.Add(s_cultureInfo);
			s_properties.Add(s_fileManager);
			s_properties.Add(s_recordFormatManager);
			s_properties.Add(s_commandManager);
			s_properties.Add(s_fieldManager);
		}

		/// <summary>
		/// The cast's generic argument must match the one given to the descriptor, including the
		/// enum type parameter.
		/// </summary>
		[ConfigurationProperty(ANSWARE_STATUS_ELEMENT_NAME_STR, IsRequired = true)]
		internal CBaseARCElementsCollection<CBaseARCElement<CGenericPMSConfiguration.AnswerStatus>> AnswareStatuses
		{
			get
			{
				return (CBaseARCElementsCollection<CBaseARCElement<CGenericPMSConfiguration.AnswerStatus>>)base[s_answareStatus];
			}
		}

		/// <summary>
		/// Returns the culture as raw text, with no check here that it names a known culture.
		/// </summary>
		[ConfigurationProperty(CULTURE_INFO_ATTRIBUTE_NAME_STR, IsRequired = true)]
		internal string CultureInfo
		{
			get
			{
				return (string)base[s_cultureInfo];
			}
		}

		[ConfigurationProperty(FILE_MANAGER_ELEMENT_NAME_STR, IsRequired = true)]
		internal CFileManagerElement FileManager
		{
			get
			{
				return (CFileManagerElement)base[s_fileManager];
			}
		}

		[ConfigurationProperty(RECORD_FORMAT_MANAGER_ELEMENT_NAME_STR, IsRequired = true)]
		internal CRecordFormatManagerElement RecordFormatManager
		{
			get
			{
				return (CRecordFormatManagerElement)base[s_recordFormatManager];
			}
		}

		[ConfigurationProperty(COMMAND_MANAGER_ELEMENT_NAME_STR, IsRequired = true)]
		internal CCommandManagerElement CommandManager
		{
			get
			{
				return (CCommandManagerElement)base[s_commandManager];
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

using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{ 
	/// <summary>
	/// Describes one exchange file: its direction, naming, archiving, record format, processing
	/// order and commands.
	/// </summary>
	internal class CFileARCElement : ConfigurationElement,IAttributeKey
	{
		/// <summary>
		/// Chooses the order in which matching files are processed, or whether only the first or
		/// only the last file is taken.
		/// </summary>
		internal enum FileElaboratingRules
		{
			FromFirstToLast,
			FromLastToFirst,
			OnlyFirst,
			OnlyLast
		}

		#region "Constants"
		private const string DIRECTION_ATTRIBUTE_NAME_STR = "direction";
		private const string FILE_NAME_ATTRIBUTE_NAME_STR = "defaultFileName";
		private const string FILE_NAME_PREFIX_ATTRIBUTE_NAME_STR = "fileNamePrefix";
		private const string ENABLE_TO_ARCHIVE_ATTRIBUTE_NAME_STR = "enableToArchive";
		private const string SUBDIRECTORY_TO_ARCHIVE_ATTRIBUTE_NAME_STR = "subDirectoryToArchive";
		private const string RECORD_FORMAT_ATTRIBUTE_NAME_STR = "recordFormat";
		private const string FILE_NAME_COMPOSITION_ATTRIBUTE_NAME_STR = "fileNameComposition";
		private const string FILE_LABORATING_RULES_ATTRIBUTE_NAME_STR = "fileElaboratingRules";
		private const string COMMANDS_ELEMENT_NAME_STR = "commands";
		#endregion
		#region "Static Variables"
		private static ConfigurationPropertyCollection s_properties = null;
		private static ConfigurationProperty s_name = null;
		private static ConfigurationProperty s_direction = null;
		private static ConfigurationProperty s_fileName = null;
		private static ConfigurationProperty s_fileNamePrefix = null;
		private static ConfigurationProperty s_enableToArchive = null;
		private static ConfigurationProperty s_subDirectoryToArchive = null;
		private static ConfigurationProperty s_recordFormat = null;
		private static ConfigurationProperty s_fileNameComposition = null;
		private static ConfigurationProperty s_fileElaboratingRules = null;
		private static ConfigurationProperty s_commands = null;
		#endregion

		#region "Constructor"
		/// <summary>
		/// Constructor
		/// </summary>
		static CFileARCElement() {
			// Initialize variables
			s_name						= new ConfigurationProperty("key",typeof(string),null,ConfigurationPropertyOptions.IsKey);
			s_recordFormat				= new ConfigurationProperty(RECORD_FORMAT_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.IsRequired);
			// The value is parsed by enum member name, so it must spell a member exactly, for
			// example "OnlyLast".
			s_fileElaboratingRules		= new ConfigurationProperty(FILE_LABORATING_RULES_ATTRIBUTE_NAME_STR,typeof(FileElaboratingRules),FileElaboratingRules.FromFirstToLast,ConfigurationPropertyOptions.IsRequired);
			// When direction is missing, the file is treated as incoming.
			s_direction					= new ConfigurationProperty(DIRECTION_ATTRIBUTE_NAME_STR,typeof(EMessagesDirection),EMessagesDirection.In,ConfigurationPropertyOptions.None);
			s_fileName					= new ConfigurationProperty(FILE_NAME_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.None);
			s_fileNamePrefix			= new ConfigurationProperty(FILE_NAME_PREFIX_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.None);
			// Archiving is off unless enableToArchive is set to true.
			s_enableToArchive			= new ConfigurationProperty(ENABLE_TO_ARCHIVE_ATTRIBUTE_NAME_STR,typeof(bool),false,ConfigurationPropertyOptions.None);
			s_subDirectoryToArchive		= new ConfigurationProperty(SUBDIRECTORY_TO_ARCHIVE_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.None);
			s_fileNameComposition		= new ConfigurationProperty(FILE_NAME_COMPOSITION_ATTRIBUTE_NAME_STR,typeof(string),string.Empty,ConfigurationPropertyOptions.None);
			// s_commands is created but not added to s_properties below, so a "commands" child is
			// not accepted by this element.
			s_commands					= new ConfigurationProperty(COMMANDS_ELEMENT_NAME_STR,typeof(CCommandsBasicMap),null,ConfigurationPropertyOptions.IsRequired);

			s_properties = new ConfigurationPropertyCollection();
			// Add context parameters to collection
			s_properties.Add(s_name);
			s_properties.Add(s_direction);
			s_properties.Add(s_fileName);
			s_properties.Add(s_fileNamePrefix);
			s_properties.Add(s_enableToArchive);
			s_properties.Add(s_subDirectoryToArchive);
			s_properties.Add(s_recordFormat);
			s_properties.Add(s_fileNameComposition);
			s_properties.Add(s_fileElaboratingRules);

			return;
		}
		public CFileARCElement() :base() {
			return;
		}
		#endregion

		#region "Public properties"
		/// <summary>
		/// File key
		/// </summary>
		[ConfigurationProperty("key",IsKey = true)]
		public string Key {
			get { 
				return (string)this[s_name]; 
			} 
		}
		#endregion

		#region "Internal properties"
		/// <summary>
		/// Get direction
		/// </summary>
		[ConfigurationProperty(DIRECTION_ATTRIBUTE_NAME_STR, DefaultValue = EMessagesDirection.In)]
		internal EMessagesDirection Direction { 
			get { 
				return (EMessagesDirection)this[s_direction]; 
			} 
		}
		/// <summary>
		/// Get file name
		/// </summary>
		[ConfigurationProperty(FILE_NAME_ATTRIBUTE_NAME_STR)]
		internal string FileName {
			get {
				return (string)this[s_fileName]; 
			} 
		}
		/// <summary>
		/// Get file name prefix
		/// </summary>
		[ConfigurationProperty(FILE_NAME_PREFIX_ATTRIBUTE_NAME_STR)]
		internal string FileNamePrefix { 
			get { 
				return (string)this[s_fileNamePrefix]; 
			} 
		}
		/// <summary>
		/// Enable to archive
		/// </summary>
		[ConfigurationProperty(ENABLE_TO_ARCHIVE_ATTRIBUTE_NAME_STR)]
		internal bool EnableToArchive {
			get { 
				return (bool)this[s_enableToArchive]; 
			} 
		}
		/// <summary>
		/// Get sub directory to archive
		/// </summary>
		[ConfigurationProperty(SUBDIRECTORY_TO_ARCHIVE_ATTRIBUTE_NAME_STR)]
		internal string SubDirectoryToArchive {
			get { 
				return (string)this[s_subDirectoryToArchive]; 
			} 
		}
		/// <summary>
		/// Get record format
		/// </summary>
		[ConfigurationProperty(RECORD_FORMAT_ATTRIBUTE_NAME_STR,IsRequired=true)]
		internal string RecordFormat {
			get { 
				return (string)this[s_recordFormat]; 
			} 
		}
		/// <summary>
		/// Get file name composition
		/// </summary>
		[ConfigurationProperty(FILE_NAME_COMPOSITION_ATTRIBUTE_NAME_STR)]
		internal string FileNameComposition { 
			get { 
				return (string)this[s_fileNameComposition]; 
			} 
		}
		/// <summary>
		/// Get elaborating rules
		/// </summary>
		[ConfigurationProperty(FILE_LABORATING_RULES_ATTRIBUTE_NAME_STR,DefaultValue=FileElaboratingRules.FromFirstToLast,IsRequired= true)]
		internal FileElaboratingRules ElaboratingRules { 
			get { 
				return (FileElaboratingRules)this[s_fileElaboratingRules]; 
			} 
		}
		/// <summary>
		/// Get commands
		/// </summary>
		[ConfigurationProperty(COMMANDS_ELEMENT_NAME_STR,IsRequired=true)]
		internal CCommandsBasicMap Commands { 
			get { 
				return (CCommandsBasicMap)this[s_commands];
			} 
		}
		#endregion
	}
}

/*
 * Wraps one required "recordFormats" collection of CRecordFormatARCElement entries, each keyed by
 * its "key" attribute. All record layouts are configured under this single element.
 */
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    public class CRecordFormatManagerElement : ConfigurationElement
    {
        #region Constants

        private const string RECORD_FORMATS_ELEMENT_NAME_STR = "recordFormats";

        #endregion

        #region Private Static Attributes

        private static ConfigurationPropertyCollection s_properties;
        private static ConfigurationProperty s_recordFormat;

        #endregion

        #region Static Constructor

        static CRecordFormatManagerElement()
        {
            // Marked required, so the manager element fails to load when the recordFormats child
            // is missing.
            s_recordFormat = new ConfigurationProperty(RECORD_FORMATS_ELEMENT_NAME_STR, typeof(CBaseARCElementsCollection<CRecordFormatARCElement>), null, ConfigurationPropertyOptions.IsRequired);

            s_properties = new ConfigurationPropertyCollection();

            s_properties.Add(s_recordFormat);
        }

        #endregion

        #region Properties

        [ConfigurationProperty(RECORD_FORMATS_ELEMENT_NAME_STR, IsRequired = true)]
        internal CBaseARCElementsCollection<CRecordFormatARCElement> RecordFormats
        {
            get { return (CBaseARCElementsCollection<CRecordFormatARCElement>)base[s_recordFormat]; }
        }

        #endregion
    }
}

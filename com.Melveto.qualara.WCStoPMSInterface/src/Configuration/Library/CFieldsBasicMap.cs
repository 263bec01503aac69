/*
 * A BasicMap collection of <field> items built as CFieldElement and indexed both by position and
 * by their "key" attribute. It is the type of the "fields" child of CRecordFormatARCElement, so it
 * holds the field definitions of one record layout. The base collection calls CreateNewElement for
 * each <field> item and GetElementKey to index it.
 */
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    [ConfigurationCollection(typeof(CFieldElement), AddItemName = "field", CollectionType = ConfigurationElementCollectionType.BasicMap)]
    internal class CFieldsBasicMap : ConfigurationElementCollection
    {
        #region Private Static Attributes

        private static ConfigurationPropertyCollection m_properties;

        #endregion

        #region Static Constructor

        static CFieldsBasicMap()
        {
            // Empty, so the fields element declares no attributes of its own, only <field> items.
            m_properties = new ConfigurationPropertyCollection();
        }

        #endregion

        #region Public Constructor

        internal CFieldsBasicMap()
        {
        }

        #endregion

        #region ConfigurationElementCollection overridden Methods

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }

        protected override string ElementName
        {
            get { return "field"; }
        }

        protected override ConfigurationPropertyCollection Properties
        {
            get { return m_properties; }
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// The setter removes any item at index and inserts the new one at the same position, so
        /// the count does not change.
        /// </summary>
        internal CFieldElement this[int index]
        {
            get { return (CFieldElement)BaseGet(index); }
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
        /// "new" hides ConfigurationElement's property-name indexer so that a string argument looks
        /// up a field by its key.
        /// </summary>
        internal new CFieldElement this[string key]
        {
            get { return (CFieldElement)BaseGet(key); }
        }

        #endregion

        #region ConfigurationELementCollection Overridden Protected Methods

        protected override ConfigurationElement CreateNewElement()
        {
            return new CFieldElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // The field's "key" attribute is its identity within the map.
            return (element as CFieldElement).Key;
        }

        #endregion
    }
}

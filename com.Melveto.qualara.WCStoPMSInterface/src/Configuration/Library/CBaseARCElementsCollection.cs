using System;
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    /// <summary>
    /// Entries are added, removed or cleared in the configuration file through "add", "remove" and
    /// "clear" child elements, and keys are taken from IAttributeKey.Key.
    /// </summary>
    [ConfigurationCollection(typeof(IAttributeKey), AddItemName = "add", CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap, RemoveItemName = "remove", ClearItemsName = "clear")]
    internal class CBaseARCElementsCollection<T> : ConfigurationElementCollection where T : ConfigurationElement,IAttributeKey, new() {
        #region "Static Variables"
        /// <summary>
        /// Shared by every collection closed over the same T. It stays empty, so the collection
        /// exposes no attributes of its own.
        /// </summary>
        private static ConfigurationPropertyCollection m_properties;
        #endregion
        #region "Constructor"
        static CBaseARCElementsCollection() {
            // Initialize static values
            m_properties = new ConfigurationPropertyCollection();
            return;
        }
        internal CBaseARCElementsCollection() : base() {
            // Initialize variables
            return;
        }
        #endregion
        #region "Public properties"
        /// <summary>
        /// Collection type
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType {
            get {
                // Must agree with the CollectionType in the class attribute, otherwise "remove"
                // and "clear" elements are not honoured when the file is read.
                return ConfigurationElementCollectionType.AddRemoveClearMap;
            }
        }
        /// <summary>
        /// Configuration properties
        /// </summary>
        protected override ConfigurationPropertyCollection Properties {
            get {
                return m_properties;
            }
        }
        #endregion
        #region "Public indexer"
        /// <summary>
        /// Get configuration element with specified index
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns>Configuration element</returns>
        internal T this[int index] {
            get {
                return (T)this.BaseGet(index);
            }
            set {
                // Any element already at the index is removed first, so the new one takes its
                // place instead of shifting it along.
                if (this.BaseGet(index) != null)
                    this.BaseRemoveAt(index);
                this.BaseAdd(index, value);
            }
        }
        /// <summary>
        /// Get configuration element with specified key
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Configuration element</returns>
        internal new T this[string key] {
            get {
                return (T)this.BaseGet(key);
            }
        }
        /// <summary>
        /// Get configuration element with specified key
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>Configuration element</returns>
        internal T this[Enum e] {
            get {
                // The enum member's name, for example a member named Port gives "Port", is used as
                // the key. Enum members must therefore be spelled exactly like the configured
                // keys.
                return (T)this.BaseGet(e.ToString());
            }
        }
        #endregion
        #region "Protected methods"
        /// <summary>
        /// Create a new configuration element
        /// </summary>
        /// <returns>Configuration element</returns>
        protected override ConfigurationElement CreateNewElement() {
            // The new() constraint on T ensures a public parameterless constructor exists for this
            // call.
            return (ConfigurationElement)Activator.CreateInstance(typeof(T));
        }
        /// <summary>
        /// Get element key value
        /// </summary>
        /// <param name="element">Element to wich looking for key</param>
        /// <returns>Element key</returns>
        protected override object GetElementKey(ConfigurationElement element) {
            // The constraint on T ensures the cast always succeeds for elements this collection
            // created. Two entries with the same key share one map slot.
            return (element as T).Key;
        }
        #endregion
    }
}

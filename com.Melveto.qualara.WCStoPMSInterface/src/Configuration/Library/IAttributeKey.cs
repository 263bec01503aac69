using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library
{
    /// <summary>
    /// La configurazione rappresentata da <see cref="IAttributeKey"/> contiene un attributo key, di norma rappresenta un identificativo dell'elemento di configurazione
    /// </summary>
    internal interface IAttributeKey
    {
        /// <summary>
        /// Attributo Key
        /// </summary>
        [ConfigurationProperty("key", IsKey = true)]
        string Key { get; }
    }
}

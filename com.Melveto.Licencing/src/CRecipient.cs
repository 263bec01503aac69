/*
 * Identifies one end of a message by a serial code and a unique code, adds both to the message
 * hash, and writes them as attributes of its XML element.
 */
using System.Text;
using System.Xml;


namespace com.Melveto.Licencing
{
    public class CRecipient
    {
        #region Private Fields
        private string zsSerialCode;
        private string zsUniqueCode;
        #endregion

        #region Public Constructors
        public CRecipient()
        {
        }
        #endregion

        #region Public Properties
        public string SerialCode
        {
            get { return zsSerialCode; }
            set { zsSerialCode = value; }
        }
        public string UniqueCode
        {
            get { return zsUniqueCode; }
            set { zsUniqueCode = value; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// StringBuilder.Append adds nothing for null, so a null code hashes the same as the empty
        /// string that GetAttribute returns for a missing attribute.
        /// </summary>
        public string CreateHashSource()
        {
            StringBuilder sb= new StringBuilder();
            sb.Append(zsSerialCode);
            sb.Append(zsUniqueCode);
            return sb.ToString();
        }
        #endregion

        #region Protected Internal Methods

        protected internal virtual void Serialize(XmlElement elemTarget)
        {
            //Attributes
            elemTarget.SetAttribute("SerialCode", zsSerialCode);
            elemTarget.SetAttribute("UniqueCode", zsUniqueCode);
        }

        /// <summary>
        /// A missing attribute reads back as an empty string, so neither code is null after
        /// deserialization.
        /// </summary>
        protected internal virtual void Deserialize(XmlElement elemSource)
        {
            //Attributes

            zsSerialCode = elemSource.GetAttribute("SerialCode") ;
            zsUniqueCode = elemSource.GetAttribute("UniqueCode");
        }
        #endregion
    }
}

/*
 * Name and value pair carried in a request or response. The name is the key a message stores the
 * item under. Both parts feed the message hash, and both are written as XML attributes next to the
 * item's full type name.
 */
using System.Text;
using System.Xml;

namespace com.Melveto.Licencing
{
    public class CInfoItem
    {
        #region Private Fields
        private string zsName;
        private string zsValue;
        #endregion

        #region Public Constructors

        public CInfoItem()
        {
        }
        #endregion

        #region Public Properties

        public string Name
        {
            get { return zsName; }
            set { zsName= value; }
        }

        public string Value
        {
            get { return zsValue; }
            set { zsValue= value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Name then value, joined with no separator.
        /// </summary>
        protected internal virtual string CreateHashSource()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(zsName);
            sb.Append(zsValue);
            return sb.ToString();
        }

        /// <summary>
        /// TypeFullName lets the receiver recreate this exact class, subclasses included.
        /// </summary>
        protected internal virtual void DoSerialize(XmlElement elemTarget)
        {
            //Class
            elemTarget.SetAttribute("TypeFullName", GetType().FullName);
            //Attributes
            elemTarget.SetAttribute("Name", zsName);
            elemTarget.SetAttribute("Value", zsValue);
        }

        /// <summary>
        /// An absent attribute reads back as an empty string, not null.
        /// </summary>
        protected internal virtual void DoDeserialize(XmlElement elemSource)
        {
            //Attributes

            zsName = elemSource.GetAttribute("Name");
            zsValue = elemSource.GetAttribute("Value");
        }
        #endregion

    }
}

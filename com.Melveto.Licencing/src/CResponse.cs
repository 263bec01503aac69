/*
 * Response message whose XML root is Response. It uses the same fields, hash and serialization as
 * a request, and it is the message whose operations a communicator runs against a licence.
 */
using System.Text;
using System.Xml;


namespace com.Melveto.Licencing
{
    public abstract class CResponse : CBaseRequestResponse
    {
        public CResponse()
        {

        }

        /// <summary>
        /// Adds nothing beyond the base hash source, so a response hashes the same fields a request
        /// does.
        /// </summary>
        protected override string CreateHashSource()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.CreateHashSource());
            return sb.ToString();
        }

        protected override XmlDocument CreateXmlDocument()
        {
            XmlDocument dom = new XmlDocument();
            dom.LoadXml("<Response><Source/><Destination/><InfoItems/><Operations/></Response>");
            return dom;
        }

        protected override void DoSerialize(XmlDocument dom)
        {
            base.DoSerialize(dom);
        }

        protected override void DoDeserialize(XmlDocument dom)
        {
            base.DoDeserialize(dom);
        }
    }
}

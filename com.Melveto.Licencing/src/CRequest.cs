/*
 * Request message whose XML root is Request, holding the four empty child elements that the base
 * serialization fills in; hashing and serialization are otherwise those of the base class.
 */
using System.Xml;


namespace com.Melveto.Licencing
{
    public abstract class CRequest : CBaseRequestResponse
    {
        public CRequest()
        {

        }

        protected override XmlDocument CreateXmlDocument()
        {
            XmlDocument dom = new XmlDocument();
            // The base code finds these children by name, so all four must be present but their
            // order does not matter to it.
            dom.LoadXml("<Request><Source/><Destination/><InfoItems/><Operations/></Request>");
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

/*
 * The response type created by CCommunicationFactory. Its XML serialization and deserialization
 * add nothing to the base CResponse behaviour.
 */
using System.Xml;
using com.Melveto.Licencing;

namespace com.Melveto.SafeNet.LicenceBrowsing.Library
{
  public class CQualaraResponse : CResponse
  {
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

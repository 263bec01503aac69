using System.Xml;
using System.Xml.XPath;

namespace BIG.Static
{
  /// <summary>
  /// Contiene le strutture XML di base per la comunicazione
  /// </summary>
  public static class XML
  {
    #region XML
    #region Header
    /// <summary>
    /// Intestazione del file XML
    /// </summary>
    public const string UTF8_XML_HEADER = @"<?xml version=""1.0"" encoding=""UTF-8""?>";
    #endregion

    #region Root Element
    /// <summary>
    /// Elemento radice del messaggio XML
    /// </summary>
    public const string ROOT_ELEMENT = "Root";
    #endregion

    #region XML Gateway
    /// <summary>
    /// Elemento XML gateways
    /// </summary>
    public const string GATEWAYS_ELEMENT = "Gateways";

    /// <summary>
    /// Elemento XML gateway
    /// </summary>
    public const string GATEWAY_ELEMENT = "Gateway";

    /// <summary>
    /// Elemento XML gateway Host Notify
    /// </summary>
    public const string HOST_NOTIFY_ELEMENT = "HostNotify";

    /// <summary>
    /// Elemento XML gateway Port Notify
    /// </summary>
    public const string PORT_NOTIFY_ELEMENT = "PortNotify";

    /// <summary>
    /// Elemento XML host dispositivo
    /// </summary>
    public const string HOST_ELEMENT = "Host";

    /// <summary>
    /// Elemento XML porta dispositivo
    /// </summary>
    public const string PORT_ELEMENT = "Port";

    /// <summary>
    /// Attributo XML host dispositivo
    /// </summary>
    public const string HOST_ATTRIBUTE = "Host";

    /// <summary>
    /// Attibuto XML porta dispositivo
    /// </summary>
    public const string PORT_ATTRIBUTE = "Port";

    /// <summary>
    /// Attributo XML per uso di crittografia
    /// </summary>
    public const string USE_CRYPTOGRAPHY_ATTRIBUTE = "UseCryptography";

    /// <summary>
    /// Attributo XML per la chiave di crittografia
    /// </summary>
    public const string CRYPTO_KEY_ATTRIBUTE = "CryptoKey";

    /// <summary>
    /// Attributo XML Codice
    /// </summary>
    public const string CODE_ATTRIBUTE = "Code";
    #endregion

    #region XMLCommonAccess
    /// <summary>
    /// Elemento XML CommonAccesses
    /// </summary>
    public const string COMMON_ACCESSES_ELEMENT = "CommonAccesses";

    /// <summary>
    /// Elemento XML CommonAccess
    /// </summary>
    public const string COMMON_ACCESS_ELEMENT = "CommonAccess";

    /// <summary>
    /// Attributo XML CommonAccess di default
    /// </summary>
    public const string DEFAULT_ATTRIBUTE = "Default";

    /// <summary>
    /// Attributo XML numero della stanza del CommonAccess
    /// </summary>
    public const string ROOM_NUMBER_ATTRIBUTE = "RoomNumber";
    #endregion

    #region ESF
    /// <summary>
    /// Elemento XML ESFFile
    /// </summary>
    public const string ESFFILE_ELEMENT = "ESFFile";

    /// <summary>
    /// Elemento XML MachineName
    /// </summary>
    public const string MACHINENAME_ELEMENT = "MachineName";

    /// <summary>
    /// Attributo XML Tag
    /// </summary>
    public const string TAG_ELEMENT = "Tag";

    /// <summary>
    /// Elemento XML DisplaySize
    /// </summary>
    public const string DISPLAYSIZE_ELEMENT = "DisplaySize";

    /// <summary>
    /// Elemento XML Resolution
    /// </summary>
    public const string RESOLUTION_ELEMENT = "Resolution";

    /// <summary>
    /// Elemento XML Attende la sincronizzazione ESF
    /// </summary>
    public const string WAITFORSYNCHRONIZE_ELEMENT = "WaitForSynchronize";

    /// <summary>
    /// Attributo XML indica se sara' il gateway master
    /// </summary>
    public const string ISFINALGATEWAY_ELEMENT = "IsFinalGateway";
    #endregion

    #region Client
    /// <summary>
    /// Elemento XML Client
    /// </summary>
    public const string CLIENT_ELEMENT = "Client";

    /// <summary>
    /// Elemento XML operatin system
    /// </summary>
    public const string OS_ELEMENT = "OS";

    /// <summary>
    /// Elemento XML User name
    /// </summary>
    public const string USER_ELEMENT = "User";

    /// <summary>
    /// Elemento XML login timestamp
    /// </summary>
    public const string LOGIN_TIMESTAMP_ELEMENT = "LoginTimestamp";

    /// <summary>
    /// Elemento XML password
    /// </summary>
    public const string PASSWORD_ELEMENT = "Password";

    /// <summary>
    /// Elemento XML Clients
    /// </summary>
    public const string CLIENTS_ELEMENT = "Clients";

    /// <summary>
    /// Elemento XML ID db
    /// </summary>
    public const string DBID_ELEMENT = "DBID";
    #endregion

    /// <summary>
    /// Elemento XML Kind
    /// </summary>
    public const string KIND_ELEMENT = "Kind";

    /// <summary>
    /// Elemento XML GUID
    /// </summary>
    public const string GUID_ELEMENT = "GUID";

    /// <summary>
    /// Elemento XML IP
    /// </summary>
    public const string IP_ELEMENT = "IP";

    /// <summary>
    /// Attributo XML Description
    /// </summary>
    public const string DESCRIPTION_ELEMENT = "Description";

    /// <summary>
    /// Attributo XML PCName
    /// </summary>
    public const string PCNAME_ELEMENT = "PCName";

    /// <summary>
    /// Attributo XML Value
    /// </summary>
    public const string VALUE_ELEMENT = "Value";

    /// <summary>
    /// Attributo XML Name
    /// </summary>
    public const string NAME_ELEMENT = "Name";

    /// <summary>
    /// Attributo XML Active
    /// </summary>
    public const string ACTIVE_ELEMENT = "Active";

    #region XMLImpostazioni       
    /// <summary>
    /// Elemento XML Impostazioni
    /// </summary>
    public const string SETTINGS_ELEMENT = "Settings";

    /// <summary>
    /// Elemento XML Impostazione
    /// </summary>
    public const string SETTING_ELEMENT = "Setting";

    /// <summary>
    /// Elemento XML ReadFrom
    /// </summary>
    public const string READ_FROM_ELEMENT = "ReadFrom";
    
    /// <summary>
    /// Elemento XML Addresses
    /// </summary>
    public const string ADDRESSES_ELEMENT = "Addresses";

    /// <summary>
    /// Attributo XML operazione su Impostazione "Add/Update"
    /// </summary>
    public const string ADDUPDATE_SETTING_OPERATION = "AddUpdate";

    /// <summary>
    /// Attributo XML operazione su Impostazione "Delete"
    /// </summary>
    public const string DELETE_SETTING_OPERATION = "Delete";   
    #endregion

    /// <summary>
    /// Attributo XML Istance GUID
    /// </summary>
    public const string INSTANCE_GUID_ATTRIBUTE = "InstanceGUID";

    /// <summary>
    /// Attributo XML TCPPort
    /// </summary>
    public const string TCPPORT_ATTRIBUTE = "TCPPort";

    /// <summary>
    /// Attributo XML Active
    /// </summary>
    public const string ACTIVE_ATTRIBUTE = "Active";

    /// <summary>
    /// Attributo XML ID
    /// </summary>
    public const string ID_ATTRIBUTE = "ID";

    /// <summary>
    /// Attributo XML Kind
    /// </summary>
    public const string KIND_ATTRIBUTE = "Kind";

    /// <summary>
    /// Attributo XML Count
    /// </summary>
    public const string COUNT_ATTRIBUTE = "Count";
    #endregion

    #region Metodi XML
    /// <summary>
    /// Imposta un valore su una query xpath
    /// </summary>
    /// <param name="currentiterator">Iteratore sul documento XML</param>
    /// <param name="XMLQuery">Testo della query xpath</param>
    /// <param name="Value">Valore da assegnare</param>
    /// <returns></returns>
    public static bool SetXMLValueByXMLQuery(ref XPathNodeIterator currentiterator, string XMLQuery, string Value)
    {
      var ret = false;

      try
      {
        //Carico l'xml all'interno del XMLDocument per prenderne il navigator
        var xmldoc = new XmlDocument();
        // The query runs against a new document built from the current node's OuterXml, so that
        // node becomes the document element and absolute paths start from it. With a current node
        // of <Gateway Host="a"/>, "/Gateway" selects it, while "/Root/Gateway" matches nothing.
        // Whitespace is kept so the copy holds the same nodes as the current node.
        xmldoc.PreserveWhitespace = true;
        xmldoc.LoadXml(currentiterator.Current.OuterXml);

        var xPathNavigator = xmldoc.CreateNavigator();

        //Compilo la query per assicurarmi che sia valida
        var xPathExpr = xPathNavigator.Compile(XMLQuery);
        // Compile throws XPathException on an invalid expression, and LoadXml above throws on
        // malformed markup. The catch below absorbs both.
        var xPathIter = xPathNavigator.Select(xPathExpr);        

        // Only the first matching node is written; any further matches keep their values.
        xPathIter.MoveNext();

        // The value is set on the node at the same place under the caller's current node: the
        // same count of nodes before it in document order (for an attribute, its element's, then
        // the attribute by name). The caller's document must be editable (an XmlDocument's);
        // an XPathDocument's navigator throws on SetValue and false is returned.
        var found = xPathIter.Current.Clone();
        var attribute = found.NodeType == XPathNodeType.Attribute ? found.Clone() : null;
        if (attribute != null) found.MoveToParent();
        var node = currentiterator.Current.SelectSingleNode("descendant-or-self::node()[" + found.Evaluate("count(ancestor::node()) + count(preceding::node())") + "]");
        if (attribute != null) node.MoveToAttribute(attribute.LocalName, attribute.NamespaceURI);

        //Node è il figlio di Root, risultato della query
        node.SetValue(Value);        
        ret = true;
      }
      catch (System.Exception)
      {
        // A failure in parsing, compiling or writing is not passed to the caller; the method
        // returns false.
        ret = false;
      }

      return ret;
    }

    /// <summary>
    /// Restituisce il valore del nodo XML selezionato
    /// </summary>
    /// <param name="CurrentIterator">Iteratore sul documento XML</param>
    /// <param name="XMLQuery">Query xpath riferita all'elemento XML che si desidera restituire</param>
    /// <param name="Default">Valore di default da restituire in caso di valore null</param>
    /// <returns>Valore dell'elemento XML cercato</returns>
    public static string GetXMLValueByXMLQuery(XPathNodeIterator CurrentIterator, string XMLQuery, string Default)
    {
      var ret = Default;

      try
      {
        //Carico l'xml all'interno del XPathDocument per prenderne il navigator
        var xmldoc = new XPathDocument(new System.IO.StringReader(CurrentIterator.Current.OuterXml));
        var xPathNavigator = xmldoc.CreateNavigator();

        //Compilo la query per assicurarmi che sia valida
        var xPathExpr = xPathNavigator.Compile(XMLQuery);
        var xPathIter = xPathNavigator.Select(xPathExpr);

        //Avvio la ricerca
        if (xPathIter.MoveNext())
        {
          // An element's Value is the concatenated text of all its descendants. For example,
          // <A><B>1</B><C>2</C></A> reads as "12". An empty value counts as missing and leaves
          // Default, so "" can never be returned unless Default is "".
          if (xPathIter.Current.Value.ToString() != "")
          {
            ret = xPathIter.Current.Value.ToString();
          }
        }
      }
      catch (System.Exception)
      {
        // Malformed markup, an invalid query or a null iterator all end here and give Default
        // without reporting the error.
        ret = Default;
      }
      return ret;
    }

    /// <summary>
    /// Restituisce il nodo XML selezionato
    /// </summary>
    /// <param name="CurrentIterator">Iteratore sul documento XML</param>
    /// <param name="XMLQuery">Query xpath riferita all'elemento XML che si desidera restituire</param>
    /// <param name="AttributeName">Nome dell'attributo XML</param>
    /// <param name="Default">Valore di default da restituire in caso di valore null</param>
    /// <returns>Valore dell'attributo dell'elemento XML cercato</returns>
    public static string GetXMLAttributeByXMLQuery(XPathNodeIterator CurrentIterator, string XMLQuery, string AttributeName, string Default)
    {
      var ret = Default;

      try
      {
        //Carico l'xml all'interno del XPathDocument per prenderne il navigator
        var xmldoc = new XPathDocument(new System.IO.StringReader(CurrentIterator.Current.OuterXml));
        var xPathNavigator = xmldoc.CreateNavigator();

        //Compilo la query per assicurarmi che sia valida
        var xPathExpr = xPathNavigator.Compile(XMLQuery);
        var xPathIter = xPathNavigator.Select(xPathExpr);

        //Avvio la ricerca
        xPathIter.MoveNext();

        //Selezionato il figlio di Root, risultato della query
        if (xPathIter.Current.GetAttribute(AttributeName, xPathIter.Current.NamespaceURI).ToString() != "")
        {
          ret = xPathIter.Current.GetAttribute(AttributeName, xPathIter.Current.NamespaceURI).ToString();
        }
      }
      catch
      {
        // This catch has no exception type, so it takes every exception thrown in the block and
        // returns Default.
        ret = Default;
      }
      return ret;
    }
    #endregion
  }
}

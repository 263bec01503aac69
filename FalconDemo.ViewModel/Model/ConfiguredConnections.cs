// FalconDemo.Model.ConfiguredConnections, written from ConnectionManagerViewModel: the demo's
// stored connection list, kept as XML in the user's application data folder. Each connection is
// stored as its connection text (ConnectorParameters.ToString) with its names and MAC address.
// The demo's model is not among the shipped parts.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Knx.Bus.Common;
using Knx.Bus.Common.Configuration;

namespace FalconDemo.Model
{
    public static class ConfiguredConnections
    {
        private static string FilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FalconDemo", "Connections.xml"); }
        }

        public static ObservableCollection<DemoParameter> GetConfiguredConnections()
        {
            ObservableCollection<DemoParameter> result = new ObservableCollection<DemoParameter>();
            if (!File.Exists(FilePath))
                return result;

            foreach (XElement connection in XDocument.Load(FilePath).Root.Elements("Connection"))
            {
                ConnectorParameters parameters = Parse((string)connection.Attribute("Text"));
                if (parameters == null)
                    continue;
                parameters.Name = (string)connection.Attribute("Name");
                result.Add(new DemoParameter(parameters, (string)connection.Attribute("DisplayName")) { MacAddress = (string)connection.Attribute("Mac") });
            }
            return result;
        }

        public static void SetConfiguredConnections(ObservableCollection<DemoParameter> connections)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            new XDocument(new XElement("Connections",
                connections.Where(c => c.Parameter != null).Select(c => new XElement("Connection",
                    new XAttribute("Name", c.Name ?? ""),
                    new XAttribute("DisplayName", c.DisplayName ?? ""),
                    new XAttribute("Mac", c.MacAddress ?? ""),
                    new XAttribute("Text", c.Parameter.ToString()))))).Save(FilePath);
        }

        /// <summary>The stored connection with this name, or null.</summary>
        public static DemoParameter GetSpecifiedConnection(string name)
        {
            return GetConfiguredConnections().FirstOrDefault(c => c.Name == name);
        }

        /// <summary>
        /// Reads a connection text: "Tunneling,IPAddress=…,IPPort=…,UseNat=…",
        /// "Routing,MulticastAddress=…,Port=…,KnxAddr=…" or "USB,Index=…,KnxAddr=…".
        /// </summary>
        private static ConnectorParameters Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            string[] items = text.Split(',');
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string item in items.Skip(1))
            {
                string[] nvp = item.Split(new[] { '=' }, 2);
                if (nvp.Length == 2)
                    values[nvp[0].Trim()] = nvp[1].Trim();
            }

            string value;
            switch (items[0].Trim())
            {
                case "Tunneling":
                    return new KnxIpTunnelingConnectorParameters(values["IPAddress"], ushort.Parse(values["IPPort"], CultureInfo.InvariantCulture), bool.Parse(values["UseNat"]));
                case "Routing":
                    KnxIpRoutingConnectorParameters routing = new KnxIpRoutingConnectorParameters(values["MulticastAddress"], new IndividualAddress(values["KnxAddr"]));
                    if (values.TryGetValue("Port", out value))
                        routing.IpPort = ushort.Parse(value, CultureInfo.InvariantCulture);
                    return routing;
                case "USB":
                    UsbConnectorParameters usb = new UsbConnectorParameters();
                    if (values.TryGetValue("Index", out value))
                        usb.DeviceIndex = int.Parse(value, CultureInfo.InvariantCulture);
                    if (values.TryGetValue("KnxAddr", out value))
                        usb.PreferredAddressToOpen = new IndividualAddress(value);
                    return usb;
                default:
                    return null;
            }
        }
    }
}

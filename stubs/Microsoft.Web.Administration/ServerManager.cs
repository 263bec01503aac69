// Stand-in for Microsoft.Web.Administration.ServerManager (IIS configuration), written from its
// callers: the sites and their bindings are read from the IIS configuration file
// (applicationHost.config; the path can be set with the IIS_APPLICATIONHOST_CONFIG environment
// variable), and CommitChanges writes changed bindings back to it. With no such file there are no
// sites. Site state lives in this process: a site is Stopped until Start() is called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public enum ObjectState
    {
        Starting = 0,
        Started = 1,
        Stopping = 2,
        Stopped = 3,
        Unknown = 4
    }

    public sealed class ServerManager : IDisposable
    {
        private readonly string configPath;
        private readonly XDocument document;

        public ServerManager()
        {
            configPath = System.Environment.GetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG");
            if (string.IsNullOrEmpty(configPath))
                configPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows),
                    "System32", "inetsrv", "config", "applicationHost.config");
            List<Site> sites = new List<Site>();
            if (File.Exists(configPath))
            {
                document = XDocument.Load(configPath);
                foreach (XElement site in document.Descendants("sites").Elements("site"))
                    sites.Add(new Site(site));
            }
            Sites = new SiteCollection(sites);
        }

        public SiteCollection Sites { get; private set; }

        public void CommitChanges()
        {
            if (document != null)
                document.Save(configPath);
        }

        public void Dispose()
        {
        }
    }

    public sealed class SiteCollection
    {
        private readonly List<Site> sites;

        internal SiteCollection(List<Site> Sites)
        {
            sites = Sites;
        }

        public int Count { get { return sites.Count; } }

        public Site this[int index] { get { return sites[index]; } }

        public Site this[string name] { get { return sites.FirstOrDefault(s => s.Name == name); } }
    }

    public sealed class Site
    {
        private readonly XElement element;

        internal Site(XElement Element)
        {
            element = Element;
            List<Binding> bindings = new List<Binding>();
            XElement bindingsElement = element.Element("bindings");
            if (bindingsElement != null)
                foreach (XElement binding in bindingsElement.Elements("binding"))
                    bindings.Add(new Binding(binding));
            Bindings = new BindingCollection(bindings);
            State = ObjectState.Stopped;
        }

        public string Name { get { return (string)element.Attribute("name") ?? ""; } }

        public BindingCollection Bindings { get; private set; }

        public ObjectState State { get; private set; }

        public ObjectState Start()
        {
            State = ObjectState.Started;
            return State;
        }

        public ObjectState Stop()
        {
            State = ObjectState.Stopped;
            return State;
        }
    }

    public sealed class BindingCollection
    {
        private readonly List<Binding> bindings;

        internal BindingCollection(List<Binding> Bindings)
        {
            bindings = Bindings;
        }

        public int Count { get { return bindings.Count; } }

        public Binding this[int index] { get { return bindings[index]; } }
    }

    public sealed class Binding
    {
        private readonly XElement element;

        internal Binding(XElement Element)
        {
            element = Element;
        }

        public string Protocol { get { return (string)element.Attribute("protocol") ?? ""; } }

        /// <summary>"address:port:host", as IIS writes it.</summary>
        public string BindingInformation
        {
            get { return (string)element.Attribute("bindingInformation") ?? ""; }
            set { element.SetAttributeValue("bindingInformation", value); }
        }

        public IPEndPoint EndPoint
        {
            get
            {
                string[] parts = BindingInformation.Split(':');
                int port;
                if (parts.Length < 2 || !int.TryParse(parts[1], out port))
                    return null;
                IPAddress address;
                if (parts[0] == "*" || !IPAddress.TryParse(parts[0], out address))
                    address = IPAddress.Any;
                return new IPEndPoint(address, port);
            }
        }
    }
}

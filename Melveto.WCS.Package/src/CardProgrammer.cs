/*
 * Holds the network settings of one card programmer (host, port, crypto flag and key) plus a UID
 * and display name, filled either from an XML element or from built-in defaults. The prev_ fields
 * keep a snapshot taken by UpdatePreviousValue, and DataChanged compares the live connection
 * fields against it, so callers snapshot after saving and can later ask whether anything needs
 * saving again. Instances sort by Name through CompareTo.
 */
using System;
using System.Xml.Linq;

namespace Melveto.WCS.Package
{
    class CardProgrammer : IComparable
    {
        private string uid = "";
        private string name = "";
        private string host = "";
        private int port = 8001;
        private bool useCrypto = false;
        private string cryptoKey = "";

        /// <summary>
        /// These hold their initial values until UpdatePreviousValue runs, so a programmer read
        /// from XML with a non-empty host already reports DataChanged.
        /// </summary>
        private string prev_host = "";
        private int prev_port = 8001;
        private bool prev_useCrypto = false;
        private string prev_cryptoKey = "";

        /// <summary>
        /// Orders by Name with string.CompareTo, which is culture-sensitive; a null or any other
        /// type throws ArgumentException.
        /// </summary>
        public int CompareTo(Object obj)
        {
            CardProgrammer p = obj as CardProgrammer;
            if (p != null) return Name.CompareTo(p.Name);
            else throw new ArgumentException("Object is not a Plant");
        }

        public string UID
        {
            get
            {
                return this.uid;
            }

            set
            {
                this.uid = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public string Host
        {
            get
            {
                return this.host;
            }

            set
            {
                this.host = value;
            }
        }

        public int Port
        {
            get
            {
                return this.port;
            }

            set
            {
                this.port = value;
            }
        }

        public bool UseCrypto
        {
            get
            {
                return this.useCrypto;
            }
            set
            {
                this.useCrypto = value;
            }
        }

        public string CryptoKey
        {
            get
            {
                return this.cryptoKey;
            }

            set
            {
                this.cryptoKey = value;
            }
        }

        public void UpdatePreviousValue()
        {
            this.prev_host = this.host;
            this.prev_port = this.port;
            this.prev_useCrypto = this.useCrypto;
            this.prev_cryptoKey = this.cryptoKey;
        }

        /// <summary>
        /// Only host, port, crypto flag and key are compared; changing Name or UID never sets this.
        /// </summary>
        public bool DataChanged
        {
            get
            {
                return (this.prev_host != this.host || this.prev_port != this.port ||
                        this.prev_useCrypto != this.useCrypto || this.prev_cryptoKey != this.cryptoKey);
            }
        }

        /// <summary>
        /// Each child element must exist, because Element returns null for a missing one and .Value
        /// then throws; Port must parse as an integer and UseCrypto as "True" or "False"
        /// (case-insensitive), which is what bool.ToString writes.
        /// </summary>
        public CardProgrammer(XElement Node)
        {
            this.uid = Node.Attribute("UID").Value;
            this.name = Node.Element("Name").Value;
            this.host = Node.Element("Host").Value;
            this.port = Convert.ToInt32(Node.Element("Port").Value);
            this.useCrypto = Convert.ToBoolean(Node.Element("UseCrypto").Value);
            this.cryptoKey = Node.Element("CrytoKey").Value;
        }

        public CardProgrammer()
        {
            this.name = "New card programmer";
            this.uid = Guid.NewGuid().ToString("D");
            this.host = "LOCALHOST";
            this.port = 8001;
            this.useCrypto = false;
            this.cryptoKey = "";
        }
    }
}

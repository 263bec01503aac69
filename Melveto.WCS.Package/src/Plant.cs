/*
 * Describes one plant: a database connection string, the WCS host, port and crypto settings, a
 * default flag and its list of card programmers, loaded from a Server XML element or created with
 * defaults. Like CardProgrammer it keeps prev_ copies of its connection fields.
 * UpdatePreviousValue snapshots the plant and then each of its card programmers, while DataChanged
 * checks only the plant's own fields. Plants sort by Name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Melveto.WCS.Package
{
    class Plant : IComparable
    {
        private string uid = "";
        private string name = "";
        private string connectionString = "";
        private string host = "";
        private int port = 4321;
        private bool useCrypto = false;
        private string cryptoKey = "";
        /// <summary>
        /// Both constructors overwrite this: false for a new plant, the Default attribute for a
        /// loaded one.
        /// </summary>
        private bool isDefault = true;

        private string prev_connectionString = "";
        private string prev_host = "";
        /// <summary>
        /// With port at 4321 and prev_port at 8001, a plant built by the parameterless constructor
        /// reports DataChanged until UpdatePreviousValue runs.
        /// </summary>
        private int prev_port = 8001;
        private bool prev_useCrypto = false;
        private string prev_cryptoKey = "";

        /// <summary>
        /// The parameterless constructor seeds this with one default programmer; the XML
        /// constructor adds one per CardProgrammer child.
        /// </summary>
        public List<CardProgrammer> CardProgrammers = new List<CardProgrammer>();

        public int CompareTo(Object obj)
        {
            Plant p = obj as Plant;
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

        public string ConnectionString
        {
            get
            {
                return this.connectionString;
            }

            set
            {
                this.connectionString = value;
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

        public bool IsDefault
        {
            get
            {
                return this.isDefault;
            }
            set
            {
                this.isDefault = value;
            }
        }

        public void UpdatePreviousValue()
        {
            this.prev_connectionString = this.connectionString;
            this.prev_host = this.host;
            this.prev_port = this.port;
            this.prev_useCrypto = this.useCrypto;
            this.prev_cryptoKey = this.cryptoKey;

            // Cascading the snapshot means that saving a plant also clears DataChanged on each of
            // its card programmers.
            for (int i = 0; i < CardProgrammers.Count; i++)
            {
                CardProgrammers[i].UpdatePreviousValue();
            }
        }

        /// <summary>
        /// Compares connection string, host, port and crypto settings only; Name, IsDefault and
        /// card programmer edits are not covered here, and each CardProgrammer has its own
        /// DataChanged.
        /// </summary>
        public bool DataChanged
        {
            get
            {
                return (this.prev_host != this.host || this.prev_port != this.port ||
                        this.prev_useCrypto != this.useCrypto || this.prev_cryptoKey != this.cryptoKey ||
                        this.prev_connectionString != this.connectionString);
            }
        }

        /// <summary>
        /// Expects the layout SavePlantsConfig writes: UID and Default attributes, plus Name,
        /// ConnectionString, WCSHost, WCSPort, WCSUseCrypto and WCSCrytoKey children. A missing one
        /// throws on .Value, and Default, WCSPort and WCSUseCrypto must parse.
        /// </summary>
        public Plant(XElement Node)
        {
            this.uid = Node.Attribute("UID").Value;
            this.isDefault = Convert.ToBoolean(Node.Attribute("Default").Value);
            this.name = Node.Element("Name").Value;
            this.connectionString = Node.Element("ConnectionString").Value;
            this.host = Node.Element("WCSHost").Value;
            this.port = Convert.ToInt32(Node.Element("WCSPort").Value);
            this.useCrypto = Convert.ToBoolean(Node.Element("WCSUseCrypto").Value);
            this.cryptoKey = Node.Element("WCSCrytoKey").Value;

            // Elements on the sequence flattens every CardProgrammers container, so programmers
            // are collected from all such children; if there are none, the list stays empty.
            foreach (XElement NodeCardProg in Node.Elements("CardProgrammers").Elements("CardProgrammer"))
            {
                this.CardProgrammers.Add(new CardProgrammer(NodeCardProg));
            }
        }

        public Plant()
        {
            this.name = "New plant";
            this.uid = Guid.NewGuid().ToString("D");
            this.isDefault = false;
            this.connectionString = "";
            this.host = "";
            this.port = 4321;
            this.useCrypto = false;
            this.cryptoKey = "";

            this.CardProgrammers.Add(new CardProgrammer());
        }
    }
}

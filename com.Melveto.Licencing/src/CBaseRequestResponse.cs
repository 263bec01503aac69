/*
 * Holds what licence requests and responses share: a session code, a UTC creation time, source and
 * destination recipients, a list of operations and a set of info items keyed by name. Serialize
 * fills an XML skeleton supplied by the subclass and stamps it with a hash of all these fields.
 * Deserialize rebuilds the object, recreating each operation and info item from the type name
 * stored with it, and keeps the received hash so IsHashMatching can recompute and compare it.
 * ExecuteOperations runs the operations against a licence, filtered by type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;


namespace com.Melveto.Licencing
{
    
    public abstract class CBaseRequestResponse
    {
        #region Private Fields
        private long zlSessionCode;
        private DateTime zdatCreationDate;
        /// <summary>
        /// Assigned only by deserialization. On a message built locally it stays null, so
        /// IsHashMatching is false until the object has been read from XML.
        /// </summary>
        private string zsHashCode;
        
        private CRecipient zSource;
        private CRecipient zDestination;
        private List<COperation> zOperations;
        private Dictionary<string, CInfoItem> zInfoItems;

        #endregion
                
        #region Protected Methods
        protected abstract XmlDocument CreateXmlDocument();
        #endregion

        #region Public Constructors
        public CBaseRequestResponse()
        {
            // Taken in UTC and carried as ticks, so the receiver's copy holds the sender's time,
            // not its own clock.
            zdatCreationDate = DateTime.UtcNow;
            zSource= new CRecipient();
            zDestination= new CRecipient();
            zInfoItems= new Dictionary<string,CInfoItem>();
            zOperations = new List<COperation>();
        }
        #endregion

        #region Public Properties
        public long SessionCode
        {
            get { return zlSessionCode; }
            set { zlSessionCode = value; }
        }
        public DateTime CreationDate
        {
            get { return zdatCreationDate; }
        }
        public string HashCode
        {
            get { return zsHashCode; }
        }
        public CRecipient Source
        {
            get { return zSource; }
        }
        public CRecipient Destination
        {
            get { return zDestination; }
        }
        public Dictionary<string,CInfoItem> InfoItems
        {
            get { return zInfoItems; }
        }

        public List<COperation> Operations
        {
            get { return zOperations; }
        }

        public void AddOperation(COperation Operation)
        {
            zOperations.Add(Operation);
        }

        /// <summary>
        /// Returns the first operation in list order that is a T or derives from it, or null when
        /// there is none.
        /// </summary>
        public T GetOperation<T>() where T : COperation
        {
            foreach (COperation Operation in zOperations)
            {
                if (Operation is T)
                    return (Operation as T);
            }
            return null;
        }


        /// <summary>
        /// The name is the dictionary key: a second item with the same name throws
        /// ArgumentException, and a null name throws ArgumentNullException.
        /// </summary>
        public void AddInfoItem(CInfoItem it)
        {
            zInfoItems.Add(it.Name,it);
        }

        public CInfoItem GetInfoItem(string sName)
        {
            // Throws KeyNotFoundException when no item has this name.
            return zInfoItems[sName];
        }

        #endregion

        #region Public Methods

        private string CreateHash()
        {
            CHasher Hasher= new CHasher();
            return Hasher.CreateHashCode(CreateHashSource());
        }

        /// <summary>
        /// Joins the fields with no separators in a fixed order: session code, creation ticks,
        /// source, destination, then each operation's and each info item's own hash source. Both
        /// ends must build the same string for the hash to match. This order therefore has to stay
        /// in step with the order in which DoSerialize writes items and DoDeserialize adds them
        /// back.
        /// </summary>
        protected virtual string CreateHashSource()
        {
            StringBuilder sb= new StringBuilder();
            sb.Append(zlSessionCode.ToString());
            sb.Append(zdatCreationDate.Ticks.ToString());
            sb.Append(zSource.CreateHashSource());
            sb.Append(zDestination.CreateHashSource());

            foreach (COperation Operation in zOperations)
            {
                sb.Append(Operation.CreateHashSource());
            }

            foreach (CInfoItem InfoItem in zInfoItems.Values)
            {
                sb.Append(InfoItem.CreateHashSource());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Recomputes the hash from the current fields and compares it with the one read from XML;
        /// changing any field after deserialization makes this false.
        /// </summary>
        public bool IsHashMatching()
        {
            return CreateHash().Equals(zsHashCode);
        }

        /// <summary>
        /// Runs, in list order, every operation that is a TFILTER or derives from it, and skips the
        /// rest.
        /// </summary>
        public void ExecuteOperations<TFILTER>(CLicence Licence) where TFILTER : COperation
        {
            foreach (COperation Operation in zOperations)
            {
                if (Operation is TFILTER)
                    Operation.Execute(Licence);
            }
        }

        /// <summary>
        /// The skeleton must already hold Source, Destination, Operations and InfoItems under its
        /// root for DoSerialize to fill.
        /// </summary>
        public XmlDocument Serialize()
        {
            XmlDocument dom = CreateXmlDocument();
            DoSerialize(dom);
            return dom;
        }

        public void Deserialize(string sXml)
        {
            XmlDocument dom = new XmlDocument();
            dom.LoadXml(sXml);
            this.Deserialize(dom);
        }

        public void Deserialize(XmlDocument dom)
        {
            DoDeserialize(dom);
        }


        protected virtual void DoSerialize(XmlDocument dom)
        {
            // If any of these children is missing from the skeleton, the lookup gives null and the
            // writes below throw NullReferenceException.
            XmlElement elemRoot = dom.SelectSingleNode("/*") as XmlElement;
            XmlElement elemSource = elemRoot.SelectSingleNode("Source") as XmlElement;
            XmlElement elemDestination = elemRoot.SelectSingleNode("Destination") as XmlElement;
            XmlElement elemOperations = elemRoot.SelectSingleNode("Operations") as XmlElement;
            XmlElement elemInfoItems = elemRoot.SelectSingleNode("InfoItems") as XmlElement;

            //Attributes
            elemRoot.SetAttribute("SessionCode", SessionCode.ToString());
            elemRoot.SetAttribute("CreationDate", CreationDate.Ticks.ToString());
            // The hash is computed from the fields at this moment and written only to the XML;
            // zsHashCode is not updated.
            elemRoot.SetAttribute("HashCode", CreateHash());

            //Elements
            Source.Serialize(elemSource);
            Destination.Serialize(elemDestination);



            //Operations
            foreach (COperation Operation in zOperations)
            {
                XmlElement elemOperation = dom.CreateElement("Operation");
                Operation.DoSerialize(elemOperation);

                elemOperations.AppendChild(elemOperation);
            }

            //InfoItems
            foreach (CInfoItem InfoItem in zInfoItems.Values)
            {
                XmlElement elemInfoItem = dom.CreateElement("InfoItem");
                InfoItem.DoSerialize(elemInfoItem);

                elemInfoItems.AppendChild(elemInfoItem);
            }
        }

        protected virtual void DoDeserialize(XmlDocument dom)
        {
            XmlElement elemRoot = dom.SelectSingleNode("/*") as XmlElement;

            XmlElement elemSource = elemRoot.SelectSingleNode("Source") as XmlElement;
            XmlElement elemDestination = elemRoot.SelectSingleNode("Destination") as XmlElement;
            XmlElement elemOperations = elemRoot.SelectSingleNode("Operations") as XmlElement;
            XmlElement elemInfoItems = elemRoot.SelectSingleNode("InfoItems") as XmlElement;

            //Attributes
            zlSessionCode = Int64.Parse(elemRoot.GetAttribute("SessionCode"));
            // Ticks are read back as UTC, matching the DateTime.UtcNow value they were written
            // from.
            zdatCreationDate = new DateTime(Int64.Parse(elemRoot.GetAttribute("CreationDate")), DateTimeKind.Utc);
            zsHashCode = elemRoot.GetAttribute("HashCode");

            //Elements
            Source.Deserialize(elemSource);
            Destination.Deserialize(elemDestination);


            //Operations
            zOperations.Clear();

            foreach (XmlElement elemOperation in elemOperations.SelectNodes("Operation"))
            {
                string sTypeFullName = elemOperation.GetAttribute("TypeFullName");
                // Each operation is recreated as the concrete type named in its TypeFullName
                // attribute, and then reads its own attributes.
                COperation Operation = CreateItem<COperation>(sTypeFullName);
                Operation.DoDeserialize(elemOperation);

                this.AddOperation(Operation);
            }

            //InfoItems
            zInfoItems.Clear();

            foreach (XmlElement elemInfoItem in elemInfoItems.SelectNodes("InfoItem"))
            {
                string sTypeFullName = elemInfoItem.GetAttribute("TypeFullName");
                CInfoItem InfoItem = CreateItem<CInfoItem>(sTypeFullName);
                InfoItem.DoDeserialize(elemInfoItem);

                // A document with two info items of the same name throws here, because AddInfoItem
                // uses Dictionary.Add.
                this.AddInfoItem(InfoItem);
            }

        }

        /// <summary>
        /// Resolves the type by full name across the loaded assemblies and rejects any type that is
        /// not a T. It then creates the object through its public parameterless constructor. An
        /// unknown name or an unrelated type throws CLicencingInvalidOperationException, and a type
        /// without such a constructor makes Activator.CreateInstance throw.
        /// </summary>
        private static T CreateItem<T>(string sTypeFullName) where T : class
        {
            Type t = CXFactory.Instance.CreateType(sTypeFullName);
            if (!typeof(T).IsAssignableFrom(t))
                throw new CLicencingInvalidOperationException("XFactory : Type=[" + sTypeFullName + "] is not a " + typeof(T).FullName);
            return (T)CXFactory.Instance.CreateInstance(t);
        }

        #endregion
    }
}

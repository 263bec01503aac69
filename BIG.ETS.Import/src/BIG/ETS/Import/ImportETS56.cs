/*
 * Imports a zipped KNX project into the database for one gateway instance. Import unpacks the
 * archive into a temporary folder and, if a password is set, extracts the inner archives too.
 * ImportETS4Project then walks the P-* folders, reads the group address style from project.xml and
 * hands every other XML file to LoadInstallationDefinition. That method parses the topology into
 * in-memory DeviceInstance and ComObject objects, saves group ranges and addresses as tree nodes
 * and address rows, builds areas and environments from the building or trade hierarchy, and links
 * devices, addresses and environments. The dictionaries declared below carry data between these
 * steps, keyed by XML id, so the call order inside LoadInstallationDefinition matters. After the
 * parse, Import runs a chain of database passes that stops at the first result other than OK; most
 * steps catch and log their own exceptions and report an ETSImportResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.XPath;

using BIG.Database;
using BIG.Database.Classes;
using BIG.ETS.Import.Models;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.ETS.Import
{
    /// <summary>
    /// L'import è questa classe
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ImportETS56 : ImportETS
    {
        #region Memeber & Properties

        /// <summary>
        /// Impiegato nel LOGGER
        /// </summary>
        private Logger _bigLogger;

        /// <summary>
        /// BIGQuery: gestore connessione e query
        /// </summary>
        private BIGQuery _bigQuery;

        /// <summary>
        /// Impiegato nel LOGGER
        /// </summary>
        private BIGUserDB _currentUserLogged;

        /// <summary>
        /// Melveto device lettore
        /// </summary>
        private int _idMelvetoReaderDevice;

        /// <summary>
        /// Melveto device lettore touch
        /// </summary>
        private int _idMelvetoReaderTouchDevice;

        /// <summary>
        /// Melveto device Holder
        /// </summary>
        private int _idMelvetoHolderDevice;

        /// <summary>
        /// Minutes copied into PreConditioning_Minutes of each environment that LoadEnvironment
        /// creates. ImportETS4Project reads the value from the SETTINGS parameter
        /// PreConditioningAllTotalMinutes, with a default of 120. When no BIGQuery is set, the
        /// value is not read and the field keeps what it had.
        /// </summary>
        private int _preConditioningMinutes;

        /// <summary>
        /// ETS4 File
        /// </summary>
        private string _ets4File;

        /// <summary>
        /// ETS4 password
        /// </summary>
        private string _projectPassword;

        /// <summary>
        /// Cartella temporanea dell'applicativo
        /// </summary>
        private string _tempWorkDirectory;

        /// <summary>
        /// Instance GUID corrente di riferimento del programma FalconGateway
        /// </summary>
        private string _currentFalconGatewayInstanceGuid;

        /// <summary>
        /// Indica se è stato lanciato in modalità NON registrata (da installer), dunque NO recuperare il server da registro BIG
        /// </summary>
        private bool _isHotelVersion;

        #region Lists and dictionaries

        /// <summary>
        /// Il namespace manager del file XML serve successivamente quando si estraggono informazioni usando XPath
        /// </summary>
        private XmlNamespaceManager _nsManager;

        /// <summary>
        /// Lista degli indirizzi creati
        /// </summary>
        private List<int> _idAddressesCreated;

        /// <summary>
        /// Lista delle nuove stanze create
        /// </summary>
        private List<int> _newEnvironmentsIDs;

        /// <summary>
        /// Relazione tra ambiente ed area
        /// </summary>
        private List<BIGEnvironmentAreaDB> _environmentAreaRelations;

        /// <summary>
        /// lista dei diversi produttori
        /// </summary>
        private Dictionary<string, string> _knxManufacturers;

        /// <summary>
        /// Dizionario che mantiene il backup delle proprietà degli indirizzi
        /// al fine di rispristinarlo dopo l'eliminazione RELATED_ADDRESSES
        /// </summary>
        private Dictionary<string, string> _backupAddressData;

        /// <summary>
        /// dizionario di oggetti "Device instance"
        /// </summary>
        private Dictionary<string, DeviceInstance> _deviceInstanceList;

        /// <summary>
        /// Indirizzi dei gruppi
        /// </summary>
        private Dictionary<string, BIGAddressDB> _relatedDBAddresses;

        /// <summary>
        /// group address reference list
        /// </summary>
        private Dictionary<string, GroupAddress> _groupAddressRefList;

        /// <summary>
        /// Navigatori dei file XML dei produttori già caricati, per percorso del file
        /// </summary>
        private Dictionary<string, XPathNavigator> _manufacturerXMLList;

        /// <summary>
        /// ComObjects già caricati
        /// </summary>
        private Dictionary<string, ComObject> _savedComObjects;

        /// <summary>
        /// record degli indirizzi ricevuti
        /// </summary>
        private Dictionary<string, List<string>> _receiveGroupAddresses;

        #endregion List and dictionaries

        #region OTHERS

        /// <summary>
        /// Numero di caratteri relativo all'origine del campo NROOM nella tabella rooms.dbf
        /// </summary>
        private int _numberOfCharOfNRoom = 3;

        /// <summary>
        /// Stile degli indirizzi di gruppo ETS: due livelli, tre livelli o libero
        /// </summary>
        private ETSGroupAddressStyle _groupAddressStyle = ETSGroupAddressStyle.Undefined;

        #endregion OTHERS

        #region Getters

        /// <summary>
        /// ets4File: getter e setter di un file
        /// </summary>
        public string FileName
        {
            get
            {
                return _ets4File;
            }
            set
            {
                // Import checks this path first: null or empty gives MissingFilename and a path
                // with no file gives FileNotFound, in both cases before any folder is created.
                _ets4File = value;
            }
        }

        /// <summary>
        /// projectPassword: getter e setter pwd
        /// </summary>
        public string ProjectPassword
        {
            get
            {
                return _projectPassword;
            }
            set
            {
                // A password that is null, empty or only whitespace makes ImportETS4Project skip
                // DecryptETS4Project. Any other value is tried first as the zip password and then
                // as the source of a derived key.
                _projectPassword = value;
            }
        }

        /// <summary>
        /// userName: getter e setter di un UtenteLoggato
        /// </summary>
        public string UserName
        {
            get
            {
                // Returns the user object's Name, not the Username assigned through the setter.
                // Reading it throws if the setter has not run yet, because _currentUserLogged is
                // created only there.
                return _currentUserLogged.Name;
            }
            set
            {
                // Each assignment builds a new BIGUserDB from the BIGQuery connection, so
                // _bigQuery must already be set by the two-argument constructor. The save methods
                // in this class pass this object's Username to their SaveChanges calls, which
                // makes setting UserName a precondition of Import.
                _currentUserLogged = new BIGUserDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive, false);
                _currentUserLogged.Username = value;
            }
        }

        /// <summary>
        /// Instance GUID corrente del programma FalconGateway
        /// </summary>
        public string FalconGatewayInstanceGuid
        {
            get
            {
                return _currentFalconGatewayInstanceGuid;
            }
            set
            {
                // Scopes the lookups and the instance GUID stored on the areas, environments,
                // devices, addresses and tree nodes that this import creates. Where the value is
                // built into SQL text, null becomes an empty string.
                _currentFalconGatewayInstanceGuid = value;
            }
        }

        /// <summary>
        /// When true, new ROOM environments start as Guest_room, and SetEnvironmentKind later
        /// chooses between Guest_room and Flat from the devices found. When false, existing
        /// Guest_room environments met by LoadEnvironment are turned into Flat, new rooms start as
        /// Flat, and SetEnvironmentKind makes rooms with devices Flat.
        /// </summary>
        public bool IsHotelVersion
        {
            get
            {
                return _isHotelVersion;
            }
            set
            {
                _isHotelVersion = value;
            }
        }
        #endregion Getters

        #endregion Memeber & Properties

        #region Load methods

        /// <summary>
        /// Lo lanciamo con l'import del progetto KNX
        /// </summary>
        private void LoadKNXManufacturer()
        {
            // The dictionary is created before the try block. LoadDeviceInstanceByLine can then
            // call ContainsKey on it even when the master file is absent or fails to parse; in
            // those cases each manufacturer-name lookup simply finds nothing.
            _knxManufacturers = new Dictionary<string, string>();
            try
            {
                // knx_master.xml is expected at the root of the extracted archive, next to the P-*
                // folders.
                string KNXMasterFile = Path.Combine(_tempWorkDirectory, "knx_master.xml");
                if (System.IO.File.Exists(KNXMasterFile))
                {
                    XPathDocument doc = new XPathDocument(KNXMasterFile);
                    XPathNavigator nav = doc.CreateNavigator();
                    string knxns = "http://knx.org/xml/project/10";
                    // The 'ns' prefix used below is bound to whatever default namespace the
                    // document declares. The query returns the namespace nodes that the parent
                    // element does not already declare, and the last unnamed (default) one found
                    // replaces the hard-coded fallback namespace.
                    XPathNodeIterator nodes = nav.Select("//namespace::*[not(. = ../../namespace::*)]");
                    while (nodes.MoveNext())
                        if (nodes.Current.Name == "")
                            knxns = nodes.Current.Value;

                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(nav.NameTable);
                    nsmgr.AddNamespace("ns", knxns);
                    // Each Manufacturer element gives one Id → Name pair. An element that lacks
                    // either attribute gives an empty string rather than an error.
                    XPathNodeIterator manufacturers = nav.Select("/ns:KNX/ns:MasterData/ns:Manufacturers/ns:Manufacturer", nsmgr);
                    while (manufacturers.MoveNext())
                    {
                        string Id = manufacturers.Current.GetAttribute("Id", "");
                        string Name = manufacturers.Current.GetAttribute("Name", "");
                        // Writing through the indexer lets a repeated Id overwrite the earlier
                        // name, where Add would throw.
                        _knxManufacturers[Id] = Name; // l'xml KNX contiene per ogni Id A VOLTE  il medesimo valore
                    }
                }
                else
                {
                    // A missing master file is only logged. The import goes on with no
                    // manufacturer names.
                    _bigLogger?.LogError("File knx_master.xml not found");
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Lo lanciamo per acquisire le info relative al Group address tipo che si stà importando
        /// </summary>
        /// <param name="ProjectXMLFileName">file project.xml KNX</param>
        private ETSImportResult LoadGroupAddressStyle(string ProjectXMLFileName)
        {
            // OK is also returned when the file has no ProjectInformation element; the style then
            // stays Undefined.
            ETSImportResult toReturnValue = ETSImportResult.OK;
            // Reset first so that a style left from an earlier project.xml, or an earlier Import,
            // cannot carry into this one.
            _groupAddressStyle = ETSGroupAddressStyle.Undefined;
            try
            {
                XPathDocument doc = new XPathDocument(ProjectXMLFileName);
                XPathNavigator nav = doc.CreateNavigator();
                string knxns = "http://knx.org/xml/project/10";
                XPathNodeIterator nodes = nav.Select("//namespace::*[not(. = ../../namespace::*)]");
                while (nodes.MoveNext())
                    if (nodes.Current.Name == "")
                        knxns = nodes.Current.Value;

                XmlNamespaceManager nsmgr = new XmlNamespaceManager(nav.NameTable);
                nsmgr.AddNamespace("ns", knxns);

                // If several ProjectInformation elements exist, the last recognised style wins.
                // Any unrecognised style still turns the result into UnknownGroupAddressStyle,
                // because a later match does not reset toReturnValue.
                XPathNodeIterator installation = nav.Select("/ns:KNX/ns:Project/ns:ProjectInformation", nsmgr);
                while (installation.MoveNext())
                {
                    // ToUpper makes the match case-insensitive; for example "ThreeLevel" becomes
                    // "THREELEVEL". A missing attribute gives an empty string, which lands in the
                    // default branch.
                    string groupAddressStyleString = installation.Current.GetAttribute("GroupAddressStyle", "").ToUpper();
                    switch (groupAddressStyleString)
                    {
                        case "TWOLEVEL":
                            _groupAddressStyle = ETSGroupAddressStyle.TwoLevel;
                            break;

                        case "THREELEVEL":
                            _groupAddressStyle = ETSGroupAddressStyle.ThreeLevel;
                            break;

                        case "FREE": // gli indirizzi di gruppo sono numeri da 1 a 16384 (max) padding non significativo
                            _groupAddressStyle = ETSGroupAddressStyle.FreeLevel;
                            break;

                        default:
                            // ImportETS4Project stops on this result, so an unknown style ends the
                            // import before any device or address is read.
                            toReturnValue = ETSImportResult.UnknownGroupAddressStyle;
                            _bigLogger?.LogError($"Unknown GroupAddressStyle '{groupAddressStyleString}'.");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A parse failure is reported as Exception, which ImportETS4Project also treats as
                // a reason to stop.
                toReturnValue = ETSImportResult.Exception;
                _bigLogger?.LogException(ex);
            }
            return toReturnValue;
        }

        /// <summary>
        /// LoadInstallationDefinition
        /// </summary>
        /// <param name="xmlFile">the XML File path</param>
        private ETSImportResult LoadInstallationDefinition(string xmlFile)
        {
            ETSImportResult toReturnValue = ETSImportResult.OK;

            try
            {
                XPathDocument doc = new XPathDocument(xmlFile);
                XPathNavigator nav = doc.CreateNavigator();

                XPathNodeIterator nodes = nav.Select("//namespace::*[not(. = ../../namespace::*)]");
                string knxns = "http://knx.org/xml/project/10";
                while (nodes.MoveNext())
                    if (nodes.Current.Name == "")
                        knxns = nodes.Current.Value;

                // Uses the same default-namespace detection as LoadKNXManufacturer, but keeps the
                // manager in _nsManager. The XPath calls of the other loader methods (devices,
                // hardware, com objects, topology, group ranges) all use it, so they can only run
                // after this point.
                _nsManager = new XmlNamespaceManager(nav.NameTable);
                _nsManager.AddNamespace("ns", knxns);

                // Walks every Installation of every Project. Each installation runs the full
                // sequence below against the shared dictionaries.
                XPathNodeIterator project = nav.Select("/ns:KNX/ns:Project", _nsManager);
                while (project.MoveNext())
                {
                    XPathNodeIterator iteratorInstallation = project.Current.Select("ns:Installations/ns:Installation", _nsManager);
                    while (iteratorInstallation.MoveNext())
                    {
                        //Related addresses
                        _relatedDBAddresses = new Dictionary<string, BIGAddressDB>();
                        // _relatedDBAddresses was just reset, so address lookups below see only
                        // this installation's addresses, while the other dictionaries keep data
                        // from earlier installations. The topology pass comes first. It fills
                        // _deviceInstanceList, caches com objects, and records each referenced
                        // group address's priority and format in _groupAddressRefList, plus the
                        // send-to-receive links in _receiveGroupAddresses. The group range pass
                        // relies on that priority and format when it saves the addresses.
                        XPathNodeIterator iteratorArea = iteratorInstallation.Current.Select("ns:Topology/ns:Area", _nsManager);
                        while (iteratorArea.MoveNext())
                        {
                            LoadDeviceInstanceByArea(iteratorArea.Current);
                        }

                        // Saves the group range tree and every group address to the database. It
                        // also fills _relatedDBAddresses, which maps XML group address ids to the
                        // saved BIGAddressDB objects.
                        XPathNodeIterator iteratorGroupRange = iteratorInstallation.Current.Select("ns:GroupAddresses/ns:GroupRanges", _nsManager);
                        while (iteratorGroupRange.MoveNext())
                        {
                            IterateGroupRange(iteratorGroupRange.Current.Select("ns:GroupRange", _nsManager));
                        }

                        // Needs both maps: it turns the send-to-receive links recorded in the
                        // topology pass into the RelatedAddresses text of the saved send address.
                        // It must therefore follow the group range pass.
                        LoadRelatedGroupAddress();

                        // The room hierarchy sits under either a Buildings or a Locations element;
                        // Locations is read only when no Buildings element exists. The top call
                        // passes -1 as parent area, which means no parent.
                        XPathNodeIterator buildingParts = iteratorInstallation.Current.Select("ns:Buildings", _nsManager);
                        if (buildingParts.Count <= 0)
                            buildingParts = iteratorInstallation.Current.Select("ns:Locations", _nsManager);
                        while (buildingParts.MoveNext())
                        {
                            FindBuildingPartDetails(buildingParts.Current, -1);
                        }

                        // Trades form a second hierarchy next to the buildings. Its areas and
                        // environments are created with the same LoadArea and LoadEnvironment
                        // lookups, so matching descriptions reuse rows.
                        XPathNodeIterator tradeParts = iteratorInstallation.Current.Select("ns:Trades", _nsManager);
                        while (tradeParts.MoveNext())
                        {
                            FindTradePartDetails(tradeParts.Current, -1);
                        }

                        //salvataggio lista dei devices instance
                        foreach (var key in _deviceInstanceList.Keys)
                            SaveDeviceInstance(_deviceInstanceList[key]);

                        // Runs last because it finds devices in the database by physical address
                        // and reads the environments linked to them. This needs the room and trade
                        // passes and the save loop just above. That loop also stores devices that
                        // no room references, since FindBuildingPartDetails saves only the devices
                        // it finds under a room.
                        LoadDeviceAndAddressConfiguration();
                    }
                }
            }
            catch (Exception ex)
            {
                toReturnValue = ETSImportResult.Exception;
                _bigLogger?.LogException(ex);
            }

            return toReturnValue;
        }

        /// <summary>
        /// Ottiene la lista delle AREE
        /// </summary>
        /// <param name="Node">Node of area</param>
        private void LoadDeviceInstanceByArea(XPathNavigator Node)
        {
            try
            {
                string addressArea = Node.GetAttribute("Address", "");

                XPathNodeIterator Iterator;
                XPathNodeIterator iteratorLine = Node.Select("ns:Line", _nsManager);
                while (iteratorLine.MoveNext())
                {
                    // A line either holds its devices directly or splits them into Segment
                    // children. With segments, devices are read per segment and the line node
                    // itself is not searched for DeviceInstance elements.
                    string addressLine = iteratorLine.Current.GetAttribute("Address", "");
                    Iterator = iteratorLine.Current.Select("ns:Segment", _nsManager);
                    if (Iterator.Count > 0)
                    {
                        while (Iterator.MoveNext())
                        {
                            // The iterator is passed, not its Current. LoadDeviceInstanceByLine
                            // reads Current, so the segment or line the iterator stands on at this
                            // moment is the one searched.
                            LoadDeviceInstanceByLine(Iterator, addressArea, addressLine);
                        }
                    }
                    else
                        LoadDeviceInstanceByLine(iteratorLine, addressArea, addressLine);
                }
            }
            catch (Exception ex)
            {
                _bigLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Ottiene la lista dei device istance
        /// </summary>
        /// <param name="iteratorLine">Navigator</param>
        /// <param name="addressArea">aree</param>
        /// <param name="addressLine">linee</param>
        private void LoadDeviceInstanceByLine(XPathNodeIterator iteratorLine, string addressArea, string addressLine)
        {
            try
            {
                // Builds one DeviceInstance per DeviceInstance element and stores it in
                // _deviceInstanceList, keyed by its XML Id. Room and trade references later find
                // devices by that Id, and the database passes find them by Address.
                XPathNodeIterator iteratorDeviceInstance = iteratorLine.Current.Select("ns:DeviceInstance", _nsManager);
                while (iteratorDeviceInstance.MoveNext())
                {
                    DeviceInstance newDevice = new DeviceInstance();

                    // attributi specifici dell'xml
                    newDevice.DeviceInstanceUniqueID = iteratorDeviceInstance.Current.GetAttribute("Id", "");
                    newDevice.Address = addressArea + "." + addressLine + "." + iteratorDeviceInstance.Current.GetAttribute("Address", "");
                    newDevice.ProductUniqueID = iteratorDeviceInstance.Current.GetAttribute("ProductRefId", "");

                    // The manufacturer name is filled only when ManufacturerID, as the
                    // DeviceInstance reports it after the ids above are set, is one of the keys
                    // loaded from knx_master.xml.
                    bool foundManufacturer = _knxManufacturers.ContainsKey(newDevice.ManufacturerID);
                    if (foundManufacturer)
                        newDevice.ManufacturerName = _knxManufacturers[newDevice.ManufacturerID];

                    // Must run before the description is built. It fills Product, HardwareName and
                    // OrderNumber from the manufacturer's Hardware.xml, and Product is the last
                    // fallback for the description.
                    FindDeviceDetails(ref newDevice);

                    string nameFromAttribute = ETSImportConverter.UseFirstNotNullOrEmpty(
                        iteratorDeviceInstance.Current.GetAttribute("Name", "").Trim(),
                        iteratorDeviceInstance.Current.GetAttribute("Description", "").Trim()
                    );

                    // The Name attribute is offered first, then Description, then the product
                    // text, and the chosen text goes through SanitizeString. SaveDeviceInstance
                    // falls back again to hardware name and address if the result is empty.
                    newDevice.Description = ETSImportConverter.SanitizeString(ETSImportConverter.UseFirstNotNullOrEmpty(
                        nameFromAttribute,
                        newDevice.Product
                    ));

                    XPathNodeIterator iteratorParameterInstanceRef = iteratorDeviceInstance.Current.Select("ns:ParameterInstanceRefs/ns:ParameterInstanceRef", _nsManager);

                    // Only the first ParameterInstanceRef is consulted; any further ones are
                    // ignored.
                    if (iteratorParameterInstanceRef.MoveNext())
                    {
                        newDevice.GetApplicationProgramIDByParameterInstanceRef(iteratorParameterInstanceRef.Current.GetAttribute("RefId", ""));
                    }

                    newDevice.Hardware2ProgramUniqueID = iteratorDeviceInstance.Current.GetAttribute("Hardware2ProgramRefId", "");

                    XPathNodeIterator iteratorComObjectInstanceRef = iteratorDeviceInstance.Current.Select("ns:ComObjectInstanceRefs/ns:ComObjectInstanceRef", _nsManager);
                    while (iteratorComObjectInstanceRef.MoveNext())
                    {
                        // Each ComObjectInstanceRef becomes a ComObject tied to this device,
                        // filled first from the instance element itself.
                        ComObject newObjRef = new ComObject(newDevice);
                        newObjRef.LoadFromComObjectInstanceRefNavigator(iteratorComObjectInstanceRef.Current);

                        //se ho già caricato questa risorsa recupero i dati
                        if (_savedComObjects.ContainsKey(newObjRef.ComObjectRefUniqueID))
                        {
                            // Cache hit: the details read from the application program XML for the
                            // first com object with this ComObjectRefUniqueID are copied, so the
                            // program file is not queried again for the same reference.
                            newObjRef.LoadFromSavedComObjectInstanceRef(_savedComObjects[newObjRef.ComObjectRefUniqueID]);
                        }
                        else
                        {
                            // Cache miss: the application program XML is read and the object is
                            // then cached. The second ContainsKey can be true only if the lookup
                            // changed ComObjectRefUniqueID to a key already present; the object is
                            // then used but not cached.
                            FindGenericPropertyAttributes(ref newObjRef);
                            if (_savedComObjects.ContainsKey(newObjRef.ComObjectRefUniqueID))
                            {
                                _bigLogger?.LogWarning(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Cannot add ComObject to _savedComObjects '" + newObjRef.ComObjectRefUniqueID + "' for duplicate");
                            }
                            else
                            {
                                _savedComObjects.Add(newObjRef.ComObjectRefUniqueID, newObjRef);
                            }
                        }

                        // The device's program version and type come from the last ComObject
                        // processed for it; an empty value (program not found) gives 0.
                        newDevice.ProgramVersion = int.TryParse(newObjRef.ApplicationVersion, out int programVersion) ? programVersion : 0;
                        newDevice.DeviceType = int.TryParse(newObjRef.ApplicationNumber, out int deviceType) ? deviceType : 0;

                        // Reads the Send and Receive connectors. Every referenced group address is
                        // registered in _groupAddressRefList before the device decides whether to
                        // keep the object.
                        LoadLinkedGroupAddresses(iteratorComObjectInstanceRef.Current, ref newObjRef);

                        // visto che devo aggiungere la lista del comobject dei device valori linkati devo controllare la numero di comobject
                        if (newObjRef.SendGroupAddress != null)
                        {
                            // Only com objects with a send address are attached to the device.
                            // Receive-only objects still registered their addresses above, but
                            // LoadDeviceAndAddressConfiguration never sees them. A repeated com
                            // object reference on the same device keeps the first object.
                            if (newDevice.ComObjectInstanceRefID.ContainsKey(newObjRef.ComObjectRefUniqueID))
                            {
                                _bigLogger?.LogWarning(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Cannot add ComObject to newDevice.ComObjectInstanceRefID '" + newObjRef.ComObjectRefUniqueID + "' for duplicate");
                            }
                            else
                            {
                                newDevice.ComObjectInstanceRefID.Add(newObjRef.ComObjectRefUniqueID, newObjRef);
                            }
                        }
                    }

                    // A device Id seen twice keeps the first DeviceInstance. The duplicate's com
                    // objects were still processed and their addresses registered.
                    if (_deviceInstanceList.ContainsKey(newDevice.DeviceInstanceUniqueID))
                    {
                        _bigLogger?.LogWarning(this.GetType().Name, MethodBase.GetCurrentMethod().Name, "Cannot add device to _deviceInstanceList '" + newDevice.DeviceInstanceUniqueID + "' for duplicate");
                    }
                    else
                    {
                        _deviceInstanceList.Add(newDevice.DeviceInstanceUniqueID, newDevice);
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Trova i device info e aggiorna i valorio tra oggetto e xml: funzione di riempimento
        /// </summary>
        /// <param name="CurrentDevice">Device</param>
        private void FindDeviceDetails(ref DeviceInstance CurrentDevice)
        {
            try
            {
                // Hardware data lives in a per-manufacturer folder of the extracted archive, at
                // <temp>/<ManufacturerID>/Hardware.xml.
                string knxManufacturerFilePath = Path.Combine(_tempWorkDirectory, CurrentDevice.ManufacturerID, "Hardware.xml");

                XPathNavigator navigatorHardware;
                // Parsed documents are cached by full path in _manufacturerXMLList, which
                // FindGenericPropertyAttributes shares. A file that parses is loaded only once per
                // ImportETS4Project run; one that throws is not cached and is tried again for the
                // next device.
                if (_manufacturerXMLList.ContainsKey(knxManufacturerFilePath))
                {
                    navigatorHardware = (XPathNavigator)_manufacturerXMLList[knxManufacturerFilePath];
                }
                else
                {
                    XPathDocument docManufacturer = new XPathDocument(knxManufacturerFilePath);
                    navigatorHardware = (XPathNavigator)docManufacturer.CreateNavigator();
                    _manufacturerXMLList.Add(knxManufacturerFilePath, navigatorHardware);
                }

                // The 'ns' prefix comes from _nsManager, that is from the project file's default
                // namespace. The query therefore matches only when the manufacturer file uses the
                // same namespace.
                XPathNodeIterator hardwareIterator = navigatorHardware.Select("/ns:KNX/ns:ManufacturerData/ns:Manufacturer[@RefId='" + CurrentDevice.ManufacturerID + "']/ns:Hardware/ns:Hardware[@Id='" + CurrentDevice.HardwareUniqueID + "']", _nsManager);
                // If no matching Hardware or Product element exists, the device keeps whatever
                // HardwareName, OrderNumber and Product it had, and no error is raised.
                if (hardwareIterator.MoveNext())
                {
                    CurrentDevice.HardwareName = hardwareIterator.Current.GetAttribute("Name", "");

                    XPathNodeIterator productIterator = hardwareIterator.Current.Select("ns:Products/ns:Product[@Id='" + CurrentDevice.ProductUniqueID + "']", _nsManager);
                    if (productIterator.MoveNext())
                    {
                        CurrentDevice.OrderNumber = productIterator.Current.GetAttribute("OrderNumber", "");
                        CurrentDevice.Product = productIterator.Current.GetAttribute("Text", "");
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing or unreadable Hardware.xml ends up here. The exception is logged and
                // LoadDeviceInstanceByLine carries on with the device as it is.
                if (CurrentDevice?.DeviceInstanceID != null)
                {
                    _bigLogger.LogError("Error importing Device " + CurrentDevice?.DeviceInstanceID);
                }
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Centra il valore GroupAddress con acquisizione campi da 2 fonti XML
        /// </summary>
        /// <param name="CurrentComObject">ComObject corrente - parent passato by ref</param>
        private void FindGenericPropertyAttributes(ref ComObject CurrentComObject)
        {
            try
            {
                // Each application program has its own file in the manufacturer folder, named
                // after ApplicationProgramUniqueID: <temp>/<ManufacturerID>/<program id>.xml.
                string knxManufacturerFilePath = Path.Combine(_tempWorkDirectory, CurrentComObject.ManufacturerID, CurrentComObject.ApplicationProgramUniqueID + ".xml");

                XPathNavigator appProgTableNavigator;
                if (_manufacturerXMLList.ContainsKey(knxManufacturerFilePath))
                {
                    appProgTableNavigator = _manufacturerXMLList[knxManufacturerFilePath];
                }
                else
                {
                    XPathDocument docManufacturer = new XPathDocument(knxManufacturerFilePath);
                    appProgTableNavigator = docManufacturer.CreateNavigator();
                    _manufacturerXMLList.Add(knxManufacturerFilePath, appProgTableNavigator);
                }

                // The version and number read here become the device's ProgramVersion and
                // DeviceType in LoadDeviceInstanceByLine. SaveDeviceInstance passes them to
                // IDKnowDevice to find the known device.
                XPathNodeIterator applicationPrograms = appProgTableNavigator.Select("/ns:KNX/ns:ManufacturerData/ns:Manufacturer[@RefId='" + CurrentComObject.ManufacturerID + "']/ns:ApplicationPrograms/ns:ApplicationProgram[@Id='" + CurrentComObject.ApplicationProgramUniqueID + "']", _nsManager);
                if (applicationPrograms.MoveNext())
                {
                    CurrentComObject.ApplicationVersion = applicationPrograms.Current.GetAttribute("ApplicationVersion", "");
                    CurrentComObject.ApplicationNumber = applicationPrograms.Current.GetAttribute("ApplicationNumber", "");
                }

                // The com object reference is looked up inside the program's Static section. The
                // ComObject element is then read with ComObjectUniqueID as it stands after
                // LoadFromComObjectRefNavigator, so the two loads must stay in this order.
                XPathNodeIterator comObjectRefsNavigator = applicationPrograms.Current.Select("ns:Static/ns:ComObjectRefs/ns:ComObjectRef[@Id='" + CurrentComObject.ComObjectRefUniqueID + "']", _nsManager);
                if (comObjectRefsNavigator.Count > 0)
                {
                    while (comObjectRefsNavigator.MoveNext())
                    {
                        CurrentComObject.LoadFromComObjectRefNavigator(comObjectRefsNavigator.Current);
                    }

                    XPathNodeIterator comObjectNavigator = applicationPrograms.Current.Select("ns:Static/ns:ComObjectTable/ns:ComObject[@Id='" + CurrentComObject.ComObjectUniqueID + "']", _nsManager);
                    while (comObjectNavigator.MoveNext())
                    {
                        CurrentComObject.LoadFromComObjectNavigator(comObjectNavigator.Current);
                    }
                }
            }
            catch (Exception ex)
            {
                // The failing com object's reference id is logged. The object is kept with
                // whatever data it had and is still cached by the caller.
                if (CurrentComObject?.ComObjectRefUniqueID != null)
                    _bigLogger.LogError("Error importing ComObject " + CurrentComObject.ComObjectRefUniqueID);
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Trova gli indirizzi LINK uno dei 'core' del gruppo<br />
        /// It uses the static variable _nsManager
        /// </summary>
        /// <param name="comObjectInstanceRefNavigator">navigator of current ObjInstanceRef</param>
        /// <param name="CurrentComObject">ComObject corrente - parent passato by ref</param>
        private void LoadLinkedGroupAddresses(XPathNavigator comObjectInstanceRefNavigator, ref ComObject CurrentComObject)
        {
            try
            {
                // If several Send connectors exist, the last one wins. A com object keeps one send
                // address but any number of receive addresses.
                XPathNodeIterator connectorSendIterator = comObjectInstanceRefNavigator.Select("ns:Connectors/ns:Send", _nsManager);
                while (connectorSendIterator.MoveNext())
                {
                    CurrentComObject.SendGroupAddress = connectorSendIterator.Current.GetAttribute("GroupAddressRefId", "");
                }

                // uno 'send' può avere N receive
                XPathNodeIterator connectorReceiveIterator = comObjectInstanceRefNavigator.Select("ns:Connectors/ns:Receive", _nsManager);
                while (connectorReceiveIterator.MoveNext())
                {
                    // Add valore alla List<..> ReceiveGroupAddresses
                    CurrentComObject.ReceiveGroupAddresses.Add(connectorReceiveIterator.Current.GetAttribute("GroupAddressRefId", ""));
                }

                CurrentComObject.Links = comObjectInstanceRefNavigator.GetAttribute("Links", "");

                // qui -> send groupaddress
                if (CurrentComObject.SendGroupAddress != null)
                {
                    // The send address and each receive address go through SaveGroupAddress(ref
                    // ComObject, ...). That call creates the GroupAddress entry with this object's
                    // format and priority, or, if the entry exists, only overwrites its priority.
                    SaveGroupAddress(ref CurrentComObject, CurrentComObject.SendGroupAddress);
                }

                // qui -> receive group addresses
                foreach (var receivedValue in CurrentComObject.ReceiveGroupAddresses)
                {
                    SaveGroupAddress(ref CurrentComObject, receivedValue);

                    // The link map records, per send address, the receive addresses of the same
                    // com object. For example, Send "GA-1" with Receive "GA-2" and "GA-3" gives
                    // _receiveGroupAddresses["GA-1"] = ["GA-2","GA-3"]. A com object without a
                    // send address adds no links.
                    if (CurrentComObject.SendGroupAddress != null)
                    {
                        // Se non viene verificato corre il rischio di linkarsi due volte allo stesso
                        if (!_receiveGroupAddresses.ContainsKey(CurrentComObject.SendGroupAddress))
                        {
                            _receiveGroupAddresses.Add(CurrentComObject.SendGroupAddress, new List<string>());
                        }

                        // The Contains check keeps each list free of duplicates when several com
                        // objects share a send/receive pair, so LoadRelatedGroupAddress does not
                        // append the same address twice.
                        if (!_receiveGroupAddresses[CurrentComObject.SendGroupAddress].Contains(receivedValue))
                        {
                            _receiveGroupAddresses[CurrentComObject.SendGroupAddress].Add(receivedValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Salva le informazioni del ListTreeNode o del ImageTreeNode, questo perchè le informazioni cambiano di posto
        /// A seconda del progetto ossia la presenza di BUILDINGPARTS
        /// </summary>
        /// <param name="node">Working node</param>
        /// <param name="parentAreaID">Informazioni dell'area del nodo genitore</param>
        private void FindBuildingPartDetails(XPathNavigator node, int parentAreaID)
        {
            try
            {
                // A node may nest BuildingPart or Space elements; Space is read only when the node
                // has no BuildingPart children.
                XPathNodeIterator iteratorBuildingPart = node.Select("ns:BuildingPart", _nsManager);
                if (iteratorBuildingPart.Count == 0)
                    iteratorBuildingPart = node.Select("ns:Space", _nsManager);
                while (iteratorBuildingPart.MoveNext())
                {
                    // Type is upper-cased so the switch is case-insensitive. Types not listed are
                    // skipped together with everything under them.
                    string EtsType = iteratorBuildingPart.Current.GetAttribute("Type", "").ToUpper();
                    string Description = iteratorBuildingPart.Current.GetAttribute("Name", "");

                    BIGAreaDB newArea;
                    BIGEnvironmentDB newEnvironment;

                    XPathNodeIterator iteratorDevices;
                    switch (EtsType)
                    {
                        case "BUILDING":
                        case "BUILDINGPART":
                        case "FLOOR":
                        case "AREA":
                        case "GROUND":
                            // Container types become areas. The area is found or created under
                            // parentAreaID, and the recursion passes the new area's ID so that
                            // nested parts hang under it.
                            LoadArea(Description, parentAreaID, EtsType, out newArea);
                            FindBuildingPartDetails(iteratorBuildingPart.Current, newArea.ID);
                            break;

                        case "STAIRWAY":
                        case "CORRIDOR":
                        case "ROOM":
                        case "DISTRIBUTIONBOARD":
                            // Room-like types recurse first with the same parent area. Parts
                            // nested inside a room are therefore created before the room and
                            // attach to the room's area, not to the room.
                            FindBuildingPartDetails(iteratorBuildingPart.Current, parentAreaID);
                            // Environments are looked up by description within the instance, so
                            // two rooms with the same name share one environment row.
                            LoadEnvironment(Description, parentAreaID, EtsType, out newEnvironment);
                            // Only DeviceInstanceRef elements directly under this part link
                            // devices to the environment. A ref whose RefId was not loaded from
                            // the topology is ignored.
                            if (iteratorBuildingPart.Current.HasChildren)
                            {
                                iteratorDevices = iteratorBuildingPart.Current.Select("ns:DeviceInstanceRef", _nsManager);
                                while (iteratorDevices.MoveNext())
                                {
                                    string DeviceInstanceRefID = iteratorDevices.Current.GetAttribute("RefId", "");
                                    if (_deviceInstanceList.ContainsKey(DeviceInstanceRefID))
                                    {
                                        // Creates or updates the device and adds the
                                        // device-environment relation. The save loop in
                                        // LoadInstallationDefinition later saves the device again
                                        // without a relation.
                                        SaveDeviceInstance(_deviceInstanceList[DeviceInstanceRefID], newEnvironment);
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Find trade part details
        /// </summary>
        /// <param name="node">node</param>
        /// <param name="parentAreaID">Information of parent node</param>
        private void FindTradePartDetails(XPathNavigator node, int parentAreaID)
        {
            try
            {
                // Trade nodes form their own tree: a trade without devices becomes an area, and a
                // trade with devices becomes an environment under the current parent area.
                XPathNodeIterator iteratorTrade = node.Select("ns:Trade", _nsManager);
                while (iteratorTrade.MoveNext())
                {
                    string Description = iteratorTrade.Current.GetAttribute("Name", "");
                    XPathNodeIterator iteratorDevices = iteratorTrade.Current.Select("ns:DeviceInstanceRef", _nsManager);
                    XPathNodeIterator iteratorTrades = iteratorTrade.Current.Select("ns:Trade", _nsManager);

                    // A trade with no devices yields an area even when it has no sub-trades.
                    // EtsType is empty, so LoadArea sets no EtsTypeEnvironment.
                    if (iteratorDevices.Count == 0)
                    {
                        //create new area
                        BIGAreaDB newArea;
                        string EtsType = "";
                        LoadArea(Description, parentAreaID, EtsType, out newArea);

                        // Sub-trades of an area trade are nested under the new area.
                        if (iteratorTrades.Count > 0)
                        {
                            FindTradePartDetails(iteratorTrade.Current, newArea.ID);
                        }
                    }

                    if (iteratorDevices.Count > 0)
                    {
                        // Sub-trades of a device trade are placed beside it, under the same parent
                        // area, since the environment has no area ID to pass down. They are
                        // created before the environment.
                        if (iteratorTrades.Count > 0)
                            FindTradePartDetails(iteratorTrade.Current, parentAreaID);

                        BIGEnvironmentDB newEnvironment;
                        string EtsType = "";

                        // With an empty EtsType a new environment becomes Flat and gets no
                        // EtsTypeEnvironment.
                        LoadEnvironment(Description, parentAreaID, EtsType, out newEnvironment);

                        while (iteratorDevices.MoveNext())
                        {
                            string DeviceInstanceRefID = iteratorDevices.Current.GetAttribute("RefId", "");
                            if (_deviceInstanceList.ContainsKey(DeviceInstanceRefID))
                            {
                                SaveDeviceInstance(_deviceInstanceList[DeviceInstanceRefID], newEnvironment);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Itera ricorsivamente i group range creando i relativi tree node
        /// </summary>
        /// <param name="IteratorGroupRange">Navigator of current selected node</param>
        /// <param name="AddressLevel">Gli indirizzi KNX sono un insieme di tre valori, di seguito la rappresentazione
        /// - primo livello (0-31): gruppo principale
        /// - secondo livello (0-7): gruppo secondario
        /// - terzo livello (0-255): indirizzo del gruppo</param>
        /// <param name="ParentNodeID">OPT:default -1. Parent node id</param>
        /// <param name="ParentFullName">OPT:default "". Parent node Full name</param>
        private void IterateGroupRange(XPathNodeIterator IteratorGroupRange, int AddressLevel = 0, int ParentNodeID = -1, string ParentFullName = "")
        {
            try
            {
                while (IteratorGroupRange.MoveNext())
                {
                    // Each GroupRange becomes a tree node with no address. Its child ranges and
                    // its GroupAddress elements are hung beneath it.
                    string Description = IteratorGroupRange.Current.GetAttribute("Name", "");
                    string RangeStart = IteratorGroupRange.Current.GetAttribute("RangeStart", "");
                    string RangeEnd = IteratorGroupRange.Current.GetAttribute("RangeEnd", "");

                    // In free style the range bounds prefix the name; for example RangeStart 1,
                    // RangeEnd 100 and Name "Lights" give "[1 - 100] Lights".
                    if (_groupAddressStyle == ETSGroupAddressStyle.FreeLevel)
                    {
                        Description = "[" + RangeStart + " - " + RangeEnd + "] " + Description;
                    }
                    Description = ETSImportConverter.SanitizeString(Description);
                    // The node handle is one part of the range start's address text.
                    // HandleToAddress formats RangeStart for the current style, and the
                    // '/'-separated part at index AddressLevel is kept. For example, the text
                    // "1/2/0" gives 1 for a top range (level 0) and 2 for a sub-range (level 1).
                    int handle = Convert.ToInt32(BIG.Static.Gateways.KNX.HandleToAddress(Convert.ToInt32(RangeStart), (int)_groupAddressStyle, AddressKind.Group).Split('/')[AddressLevel]);
                    // AddressID -1 marks a range node. CreateNewTreeNode then looks for an
                    // existing node by handle, instance and parent before creating one.
                    BIGTreeNodeDB newNode = CreateNewTreeNode(Description, handle, ParentNodeID, ParentFullName, -1);

                    string NewFullName = newNode.NodeName;
                    // FullName is the dot-joined path of node names; for example parent "Lights"
                    // and node "Floor 1" give "Lights.Floor 1".
                    if (ParentFullName != "")
                    {
                        NewFullName = ParentFullName + "." + newNode.NodeName;
                    }

                    // group range ricorsiva fino a quando non ha più child
                    IterateGroupRange(IteratorGroupRange.Current.Select("ns:GroupRange", _nsManager), AddressLevel + 1, newNode.ID, NewFullName);

                    // il ricorsivo group range successivamente ne accoda uno con valori group address
                    IterateGroupAddress(IteratorGroupRange.Current.Select("ns:GroupAddress", _nsManager), newNode.ID, NewFullName);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Itera gli indirizzi di gruppo e li salva
        /// </summary>
        /// <param name="IteratorGroupAddress">Iteratore dei nodi GroupAddress</param>
        /// <param name="ParentNodeID">Id del tree node genitore</param>
        /// <param name="ParentFullName">Nome completo del tree node genitore</param>
        private void IterateGroupAddress(XPathNodeIterator IteratorGroupAddress, int ParentNodeID, string ParentFullName)
        {
            try
            {
                while (IteratorGroupAddress.MoveNext())
                {
                    // An address already seen on a com object reuses the GroupAddress built in the
                    // topology pass, which carries its priority and data format. An address that
                    // no com object references starts with priority "Low".
                    string GroupUniqueID = IteratorGroupAddress.Current.GetAttribute("Id", "");
                    GroupAddress newGroupAddress = null;
                    if (_groupAddressRefList.ContainsKey(GroupUniqueID))
                    {
                        newGroupAddress = _groupAddressRefList[GroupUniqueID];
                    }
                    else
                    {
                        newGroupAddress = new GroupAddress();
                        newGroupAddress.GroupAddressUniqueID = GroupUniqueID;
                        newGroupAddress.Priority = "Low";
                    }
                    newGroupAddress.Name = IteratorGroupAddress.Current.GetAttribute("Name", "");
                    newGroupAddress.Address = IteratorGroupAddress.Current.GetAttribute("Address", "");
                    // The XML Address attribute holds the numeric handle, so it is parsed into
                    // Handle before any formatting.
                    newGroupAddress.Handle = Convert.ToInt32(newGroupAddress.Address);
                    // For two- and three-level styles the stored address becomes the slash form
                    // produced by HandleToAddress. In free style it stays the plain number text.
                    if (_groupAddressStyle == ETSGroupAddressStyle.TwoLevel || _groupAddressStyle == ETSGroupAddressStyle.ThreeLevel)
                    {
                        newGroupAddress.Address = BIG.Static.Gateways.KNX.HandleToAddress(newGroupAddress.Handle, (int)_groupAddressStyle, AddressKind.Group);
                    }
                    newGroupAddress.DatapointType = IteratorGroupAddress.Current.GetAttribute("DatapointType", "");
                    // The device kind is the default for the address's GatewayDataFormat. When no
                    // default exists, the 'Unknown' kind is assigned and a warning is logged.
                    if (_bigQuery.GetDeviceKindDefaultByDPT(newGroupAddress.GatewayDataFormat, out var deviceKind))
                    {
                        newGroupAddress.IDDeviceKind = deviceKind.ID;
                    }
                    else
                    {
                        _bigLogger?.LogWarning($"LoadFromESFFile: Unable to find default device kind for DPT '{newGroupAddress.GatewayDataFormat}'. Assign 'Unknown' device kind.");
                        newGroupAddress.IDDeviceKind = _bigQuery.GetIDDeviceKindByGatewayDataFormat("Unknown");
                    }
                    // Saves the address row and its leaf tree node under the range node
                    // ParentNodeID.
                    SaveGroupAddress(newGroupAddress, ParentNodeID, ParentFullName);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        #endregion Load methods

        #region ImportETS4Project

        /// <summary>
        /// Lo lanciamo con l'import del progetto KNX<br />
        /// Carica i parametri iniziali e scorre le cartelle "P-*" (un livello), caricando device e indirizzi
        /// </summary>
        /// <returns></returns>
        private ETSImportResult ImportETS4Project()
        {
            ETSImportResult toReturnValue = ETSImportResult.OK;

            try
            {
                if (_bigQuery != null)
                {
                    _preConditioningMinutes = DB.GetDatabaseParameterAsInt(_bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PreConditioningAllTotalMinutes", "VALUE", 120, true);
                }

                // The null-conditional Trim treats a null, empty or whitespace password as no
                // password. A decryption result other than OK returns before any XML is read.
                if (!string.IsNullOrEmpty(_projectPassword?.Trim()))
                {
                    toReturnValue = DecryptETS4Project();
                    if (toReturnValue != ETSImportResult.OK)
                    {
                        return toReturnValue;
                    }
                }

                // start load funcs
                LoadKNXManufacturer();

                List<string> ProjectFilenameList = new List<string>();
                // Only the top-level P-* folders of the extracted archive are scanned, and within
                // each only its top-level .xml files.
                string[] directories = Directory.GetDirectories(_tempWorkDirectory, "P-*", SearchOption.TopDirectoryOnly);

                if (directories.Length != 0)
                {
                    foreach (string directory in directories)
                    {
                        // gli xml per manufactor (folder or file)
                        string[] XMLFilesFound = Directory.GetFiles(directory, "*.xml", SearchOption.TopDirectoryOnly);
                        foreach (string XMLFileFound in XMLFilesFound)
                        {
                            // A file whose name ends in project.xml, in any case, only sets the
                            // group address style. Every other XML in the folder is queued as an
                            // installation file. The queue is processed after this loop, so the
                            // style is known before any installation is read.
                            if (XMLFileFound.ToUpper().EndsWith("PROJECT.XML"))
                            {
                                // acquisizione GroupAddressStyle: TwoLevel, ThreeLevel o Free
                                toReturnValue = LoadGroupAddressStyle(XMLFileFound);
                                if (toReturnValue != ETSImportResult.OK)
                                {
                                    return toReturnValue;
                                }
                            }
                            else
                            {
                                ProjectFilenameList.Add(XMLFileFound);
                            }
                        }
                    }

                    if (ProjectFilenameList.Count > 0)
                    {
                        // init property lists
                        _environmentAreaRelations = new List<BIGEnvironmentAreaDB>();
                        // The maps are created here, once per run, so nothing carries over between
                        // Import calls. _relatedDBAddresses is reset per installation instead.
                        // _newEnvironmentsIDs and _idAddressesCreated are created by Import, so
                        // this method must be reached through Import.
                        _deviceInstanceList = new Dictionary<string, DeviceInstance>();
                        _groupAddressRefList = new Dictionary<string, GroupAddress>();
                        _manufacturerXMLList = new Dictionary<string, XPathNavigator>();
                        _savedComObjects = new Dictionary<string, ComObject>();
                        _receiveGroupAddresses = new Dictionary<string, List<string>>();
                        _backupAddressData = new Dictionary<string, string>();

                        // Existing area-environment relations are loaded once, before any import
                        // step. EnvironmentAreaRelationExist checks against this list.
                        _bigQuery.GetEnvironmentAreaRelations(_currentFalconGatewayInstanceGuid, out _environmentAreaRelations);

                        foreach (string file in ProjectFilenameList)
                        {
                            // Installation files are processed in turn; the value returned is the
                            // result of the last file.
                            toReturnValue = LoadInstallationDefinition(file);
                        }
                    }
                }
                else
                {
                    // No P-* folder was found after extraction; this case is reported as
                    // MissingPassword.
                    toReturnValue = ETSImportResult.MissingPassword;
                }
            }
            catch (Exception ex)
            {
                toReturnValue = ETSImportResult.Exception;
                _bigLogger?.LogException(ex);
            }

            return toReturnValue;
        }

        #endregion ImportETS4Project

        #region Save methods

        /// <summary>
        /// Salva comObject e group address e devicekind: mappinsg DB
        /// </summary>
        /// <param name="NewObjRef">New obj reference</param>
        /// <param name="GroupAddressID">Group address unique ID</param>
        private void SaveGroupAddress(ref ComObject NewObjRef, string GroupAddressID)
        {
            try
            {
                // The first com object to reference an address sets its GatewayDataFormat. Later
                // ones only replace the priority, so the priority of the last referencing com
                // object is kept.
                if (_groupAddressRefList.ContainsKey(GroupAddressID))
                {
                    _groupAddressRefList[GroupAddressID].Priority = NewObjRef.Priority;
                }
                else
                {
                    GroupAddress newAddress = new GroupAddress();
                    newAddress.GatewayDataFormat = NewObjRef.GatewayDataFormat;
                    newAddress.Priority = NewObjRef.Priority;
                    newAddress.GroupAddressUniqueID = GroupAddressID;
                    _groupAddressRefList.Add(GroupAddressID, newAddress);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Carica gli indirizzi dei gruppi
        /// </summary>
        private void LoadRelatedGroupAddress()
        {
            // Rebuilds RelatedAddresses of saved send addresses from the link map. Each receive id
            // that has a saved address adds its address text, separated by spaces; for example
            // receives saved as "1/0/2" and "1/0/3" give "1/0/2 1/0/3".
            foreach (string sourceID in _receiveGroupAddresses.Keys)
            {
                // Send ids with no saved address in this installation are skipped, and so are
                // receive ids with none (TryGetValue below).
                if (_relatedDBAddresses.ContainsKey(sourceID))
                {
                    List<string> destinationIDs = _receiveGroupAddresses[sourceID];
                    if (destinationIDs.Count > 0)
                    {
                        BIGAddressDB sourceAddress = _relatedDBAddresses[sourceID];
                        foreach (string destinationAddressID in destinationIDs)
                        {
                            if (!_relatedDBAddresses.TryGetValue(destinationAddressID, out BIGAddressDB destinationAddress))
                                continue;
                            // SaveGroupAddress cleared RelatedAddresses on existing unlocked
                            // addresses, so for those the text is built fresh. A value still
                            // present is extended.
                            if (sourceAddress.RelatedAddresses == null)
                            {
                                sourceAddress.RelatedAddresses = destinationAddress.Address;
                            }
                            else
                            {
                                sourceAddress.RelatedAddresses = sourceAddress.RelatedAddresses + " " + destinationAddress.Address;
                            }
                        }
                        sourceAddress.SaveChanges(_currentUserLogged.Username, false);
                    }
                }
            }
        }

        /// <summary>
        /// Carica una nuova area
        /// </summary>
        /// <param name="AreaDescription">Area description</param>
        /// <param name="ParentAreaID">Parent area id</param>
        /// <param name="EtsType">Ets Type because there's not standard</param>
        /// <param name="LoadedArea">If is been found return the value</param>
        private void LoadArea(string AreaDescription, int ParentAreaID, string EtsType, out BIGAreaDB LoadedArea)
        {
            // LoadedArea starts null so that the caller gets null when the lookup throws before
            // any area is found.
            LoadedArea = null;
            try
            {
                // An area with the same description and parent is reused only if it belongs to the
                // current instance. Otherwise a new area is created, so identical area names in
                // different instances stay separate.
                if (!_bigQuery.GetAreaByDescriptionAndParentID(AreaDescription, ParentAreaID, out LoadedArea) || LoadedArea.InstanceGuid != _currentFalconGatewayInstanceGuid)
                {
                    BIGAreaDB newArea = new BIGAreaDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);
                    newArea.AreaDescription = AreaDescription;
                    newArea.CustomAreaDescription = AreaDescription;
                    newArea.InstanceGuid = _currentFalconGatewayInstanceGuid;
                    // ParentArea is left unset for top-level areas (ParentAreaID -1).
                    if (ParentAreaID > -1)
                    {
                        newArea.ParentArea = ParentAreaID;
                    }

                    // Types not listed, such as the empty type used for trades, leave
                    // EtsTypeEnvironment at its default.
                    switch (EtsType)
                    {
                        case "BUILDING":
                            newArea.EtsTypeEnvironment = EtsTypeEnvironment.BUILDING; // "Dominio",
                            break;

                        case "BUILDINGPART":
                            newArea.EtsTypeEnvironment = EtsTypeEnvironment.BUILDINGPART; //"Consorzio",
                            break;

                        case "FLOOR":
                            newArea.EtsTypeEnvironment = EtsTypeEnvironment.FLOOR; // "Piano",
                            break;

                        case "AREA":
                            newArea.EtsTypeEnvironment = EtsTypeEnvironment.AREA; // "Area Funzionale"
                            break;

                        case "GROUND": // Picchetto
                            newArea.EtsTypeEnvironment = EtsTypeEnvironment.GROUND; // Picchetto
                            break;
                    }

                    // Saved before it is handed back, so the caller can use its ID as the parent
                    // of nested parts.
                    newArea.SaveChanges(_currentUserLogged.Username);
                    LoadedArea = newArea;
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Carica un nuovo ambiente
        /// </summary>
        /// <param name="EnvironmentDescription">Environment description</param>
        /// <param name="ParentAreaID">Parent area id</param>
        /// <param name="EtsType">Ets Type because there's not standard</param>
        /// <param name="LoadedEnvironment">If is been found return the value</param>
        private void LoadEnvironment(string EnvironmentDescription, int ParentAreaID, string EtsType, out BIGEnvironmentDB LoadedEnvironment)
        {
            LoadedEnvironment = null;
            try
            {
                // Environments are matched by description within the instance, not by parent area.
                // The same description met again under another area reuses the row and gains a
                // relation to that area when the pair is not in the list loaded at the start.
                if (_bigQuery.GetEnvironmentByDescription(_currentFalconGatewayInstanceGuid, EnvironmentDescription, out LoadedEnvironment))
                {
                    // Outside hotel mode, a stored Guest_room is turned into Flat and saved at
                    // once.
                    if (!_isHotelVersion)
                    {
                        if (LoadedEnvironment.TypeEnvironment == EnvironmentType.Guest_room)
                        {
                            LoadedEnvironment.TypeEnvironment = EnvironmentType.Flat;
                            LoadedEnvironment.SaveChanges(_currentUserLogged.Username);
                        }
                    }

                    // Relations are added only for real parents (ID > 0) and only when the pair is
                    // not in the relation list loaded by ImportETS4Project.
                    if (ParentAreaID > 0)
                    {
                        if (!EnvironmentAreaRelationExist(ParentAreaID, LoadedEnvironment.ID))
                        {
                            BIGEnvironmentAreaDB newRelation = new BIGEnvironmentAreaDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);
                            newRelation.IDArea = ParentAreaID;
                            newRelation.IDEnvironment = LoadedEnvironment.ID;

                            newRelation.SaveChanges(_currentUserLogged.Username);
                        }
                    }
                }
                else
                {
                    BIGEnvironmentDB newEnvironment = new BIGEnvironmentDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);
                    newEnvironment.EnvironmentDescription = EnvironmentDescription;
                    // NRoom is taken from the end of the description. With the three-character
                    // setting, a description longer than three characters gives its last three
                    // characters, trimmed and left-padded with '0': "Room 12" → " 12" → "12" →
                    // "012". A shorter description is used as it is, for example "A1".
                    if (_numberOfCharOfNRoom > 0)
                    {
                        // N ROOM LENGTH?
                        if (newEnvironment.EnvironmentDescription.Length > _numberOfCharOfNRoom)
                        {
                            newEnvironment.NRoom = newEnvironment.EnvironmentDescription.Substring(newEnvironment.EnvironmentDescription.Length - _numberOfCharOfNRoom).Trim().PadLeft(_numberOfCharOfNRoom, '0');
                        }
                        else
                        {
                            newEnvironment.NRoom = newEnvironment.EnvironmentDescription;
                        }
                    }
                    else
                    {
                        // Reached only when _numberOfCharOfNRoom is zero or less. The last
                        // space-separated word is used, or the whole text if it has no space; for
                        // example "Room B12" gives "B12".
                        newEnvironment.NRoom = newEnvironment.EnvironmentDescription.Substring(Math.Max(newEnvironment.EnvironmentDescription.LastIndexOf(' '), 0)).Trim();
                    }
                    newEnvironment.IDTimeSlotDefault = 1;
                    // The initial type is provisional for rooms. SetEnvironmentKind later revisits
                    // the environments created here and sets the type from the devices found in
                    // them.
                    if (EtsType == "DISTRIBUTIONBOARD")
                    {
                        newEnvironment.TypeEnvironment = EnvironmentType.Condominial_distributor;
                    }
                    else if (_isHotelVersion && EtsType == "ROOM")
                    {
                        //Non posso sapere a priori se side by side o guest room. In seguito agli step del LoadArea andrò a creare appunto un ambiente guest_room SOLO se contiene presenza
                        //di sistema di illuminazione e presenza di Lettore/ TPHolder e sistema di illuminazione
                        newEnvironment.TypeEnvironment = EnvironmentType.Guest_room;
                    }
                    else
                    {
                        //Il corridoio e la scala potrebbero ospitare i sensori ambientali multifunzione di ricerca perdite o sovraccarico e dunque comparirebbe la tab di questo ambiente.
                        //IL DISTRIBUTORE PT, il distributore condominiale si ottengono negli step successivi dalle presenze sopra indicate o meno
                        newEnvironment.TypeEnvironment = EnvironmentType.Flat;
                    }
                    switch (EtsType)
                    {
                        case "ROOM":
                            newEnvironment.EtsTypeEnvironment = EtsTypeEnvironment.ROOM;//"Locale",
                            break;

                        case "STAIRWAY":
                            newEnvironment.EtsTypeEnvironment = EtsTypeEnvironment.STAIRWAY;//"Scala",
                            break;

                        case "CORRIDOR":
                            newEnvironment.EtsTypeEnvironment = EtsTypeEnvironment.CORRIDOR;//"Corridoio",
                            break;

                        case "DISTRIBUTIONBOARD":
                            newEnvironment.EtsTypeEnvironment = EtsTypeEnvironment.DISTRIBUTIONBOARD;//"Quadro elettrico/distribuzione",
                            // Distribution boards get a "Q" prefix on the NRoom already derived;
                            // for example "012" becomes "Q012".
                            newEnvironment.NRoom = "Q" + newEnvironment.NRoom;
                            break;
                    }

                    newEnvironment.IsClean = true;
                    newEnvironment.IsMinibarOK = true;
                    newEnvironment.CustomDescription = newEnvironment.EnvironmentDescription;
                    newEnvironment.PreConditioning_Minutes = _preConditioningMinutes; //Minuti totali di preconditioning
                    newEnvironment.InstanceGUID = _currentFalconGatewayInstanceGuid;
                    newEnvironment.SaveChanges(_currentUserLogged.Username);

                    // Only environments created in this run are listed here, which limits
                    // SetEnvironmentKind to them.
                    _newEnvironmentsIDs.Add(newEnvironment.ID);

                    // Uses the same parent rule as for existing environments. The relation list is
                    // not consulted because the environment row is new.
                    if (ParentAreaID > 0)
                    {
                        BIGEnvironmentAreaDB newRelation = new BIGEnvironmentAreaDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);

                        newRelation.IDArea = ParentAreaID;
                        newRelation.IDEnvironment = newEnvironment.ID;

                        newRelation.SaveChanges(_currentUserLogged.Username);
                    }

                    LoadedEnvironment = newEnvironment;
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Save deviceInstance
        /// </summary>
        /// <param name="CurrentDeviceInstance">Device</param>
        /// <param name="ParentEnvironment">Parent environment</param>
        private void SaveDeviceInstance(DeviceInstance CurrentDeviceInstance, BIGEnvironmentDB ParentEnvironment = null)
        {
            // Check if exist
            if (!_bigQuery.GetDeviceByPhysicalAddress(_currentFalconGatewayInstanceGuid, CurrentDeviceInstance.Address, out BIGDeviceDB newDevice))
            {
                // A device is identified by physical address within the instance. A new row is
                // marked MasterManaged.
                newDevice = new BIGDeviceDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);
                newDevice.PhysicalAddress = CurrentDeviceInstance.Address;
                newDevice.MasterManaged = true;
            }
            // The known-device id is matched from the manufacturer name, device type, program
            // version and order number gathered during the parse. It is set again on each save.
            newDevice.IDMelvetoDevice = _bigQuery.IDKnowDevice(CurrentDeviceInstance.ManufacturerName, CurrentDeviceInstance.DeviceType, CurrentDeviceInstance.ProgramVersion, CurrentDeviceInstance.OrderNumber);
            newDevice.Description = CurrentDeviceInstance.Description;
            int oldID = newDevice.IDMelvetoDevice;
            newDevice.InstanceGUID = _currentFalconGatewayInstanceGuid;
            // A device without a description falls back to hardware name plus address, for example
            // "Dimmer, 1.1.5".
            if (newDevice.Description == "")
            {
                newDevice.Description = CurrentDeviceInstance.HardwareName + ", " + CurrentDeviceInstance.Address;
            }
            newDevice.Description = ETSImportConverter.SanitizeString(newDevice.Description);
            // Import cleared REIMPORTED on all devices before the parse, so true afterwards marks
            // the devices present in this project.
            newDevice.Reimported = true;
            // This method has no catch block. A failing save propagates to the caller's handler,
            // which stops that caller's loop.
            newDevice.SaveChanges(_currentUserLogged.Username);

            // A device-environment relation is written only when the device row has an ID and an
            // environment was given. The call from the save loop in LoadInstallationDefinition
            // passes none.
            if (newDevice.ID != 0 && ParentEnvironment != null)
            {
                BIGEnvironmentDeviceDB newRelation = new BIGEnvironmentDeviceDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);

                newRelation.IDDevice = newDevice.ID;
                newRelation.IDEnvironment = ParentEnvironment.ID;

                newRelation.SaveChanges(_currentUserLogged.Username);
            }

            if (oldID != newDevice.IDMelvetoDevice)
            {
                if (!IsAccessControlDevice(newDevice.IDMelvetoDevice))
                {
                    if (IsAccessControlDevice(oldID))
                    {
                        _bigQuery.RemoveFPRAddressesRelations(newDevice.PhysicalAddress);
                    }
                }
            }
        }

        /// <summary>
        /// Salva un indirizzo di gruppo: da struttura GroupAddress a BIGAddressDB che sarà salvato su DB
        /// </summary>
        /// <param name="CurrentGroupAddress">L'indirizzo di gruppo in acquisizione</param>
        /// <param name="ParentNodeID">Parent node database</param>
        /// <param name="ParentFullName">Parent full name</param>
        private void SaveGroupAddress(GroupAddress CurrentGroupAddress, int ParentNodeID, string ParentFullName)
        {
            try
            {
                // isNew records whether the row is created here, so that its ID can go into
                // _idAddressesCreated.
                bool isNew = false;
                // Indirizzo è già esistente?
                if (_bigQuery.GetAddressByInstanceGUIDAndAddress(CurrentGroupAddress.Address, _currentFalconGatewayInstanceGuid, out BIGAddressDB newAddress))
                {
                    //Rechecking of UserLocked=False
                    if (!newAddress.UserLocked)
                    {
                        //Backup of addresses old settings, used to restore it in case RequireConfirmation = "2" that sign relationship groupAddress / datapointType
                        if (!_backupAddressData.ContainsKey(newAddress.Address))
                        {
                            // The first state seen in this run is kept per address text as
                            // "kind|state"; for example device kind 12 with state 1 gives "12|1".
                            // RestoreFromBackupAddressData splits it back after the parse.
                            _backupAddressData.Add(newAddress.Address, string.Format("{0}|{1}", newAddress.IDDeviceKind, newAddress.RequireConfirmation));
                        }

                        // Addresses in NoRequireConfirmationOfSendAddress keep their device kind.
                        // Others take the file's kind and go back to the reset state when they
                        // were already in reset or their stored data format differs from the
                        // file's.
                        if (newAddress.RequireConfirmation != (int)RequireConfirmation.NoRequireConfirmationOfSendAddress)
                        {
                            if (newAddress.RequireConfirmation == (int)RequireConfirmation.ResetRequireConfirmationOfSendAddress ||
                                newAddress.GatewayDataFormat != CurrentGroupAddress.GatewayDataFormat)
                            {
                                //Force the usage of current DPT because o little o big.
                                newAddress.IDDeviceKind = CurrentGroupAddress.IDDeviceKind;

                                //DB Constraint: if dpt is not equal from file to file sign a conflict for the programmer
                                newAddress.RequireConfirmation = (int)RequireConfirmation.ResetRequireConfirmationOfSendAddress;
                            }
                        }
                        //Reset of additional related indirizzo
                        newAddress.RelatedAddresses = null;
                    }
                }
                else
                {
                    // A new address starts in the reset state, with the device kind derived from
                    // its data format. LoadDeviceAndAddressConfiguration refines both from the
                    // devices.
                    newAddress = new BIGAddressDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);
                    isNew = true;
                    newAddress.Address = CurrentGroupAddress.Address;
                    newAddress.RequireConfirmation = (int)RequireConfirmation.ResetRequireConfirmationOfSendAddress;
                    newAddress.IDDeviceKind = CurrentGroupAddress.IDDeviceKind;
                    newAddress.InstanceGUID = _currentFalconGatewayInstanceGuid;
                }

                // User-locked addresses are not written, though they are still tracked and linked
                // into the tree below. Unlocked ones are marked active, read-only and displayed,
                // and ReadInterval is reset to 0. ReadOnly true is the starting point that
                // SetDBPropertyToSendAddress lowers for com objects that write.
                if (!newAddress.UserLocked) //cannot modify indirizzo if it is user locked
                {
                    newAddress.Name = CurrentGroupAddress.Name;
                    newAddress.Priority = CurrentGroupAddress.Priority;
                    newAddress.Updated = true;
                    newAddress.Active = true; //se un indirizzo è trovato nel progetto ETS lo rende attivo
                    newAddress.ReadOnly = true;
                    newAddress.Displayed = true;
                    newAddress.ReadInterval = 0;
                    newAddress.SaveChanges(_currentUserLogged.Username, false); //Does not load addresses groups/group linked
                }

                // The created IDs feed UpdateAddressesSetServiceRead, which limits its update to
                // them when there are fewer than 10000.
                if (isNew && newAddress.ID > -1)
                {
                    _idAddressesCreated.Add(newAddress.ID);
                }

                // _relatedDBAddresses maps the XML id to the saved object and keeps the first
                // object stored for an id. Later passes change these same objects.
                if (!_relatedDBAddresses.ContainsKey(CurrentGroupAddress.GroupAddressUniqueID))
                {
                    _relatedDBAddresses.Add(CurrentGroupAddress.GroupAddressUniqueID, newAddress);
                }

                // The leaf node is matched by address ID and parent node. If found, it is renamed
                // after the address and refreshed; otherwise CreateNewTreeNode looks it up by
                // handle or creates it.
                if (_bigQuery.GetTreeNodeByIDAddress(newAddress.ID, ParentNodeID, out BIGTreeNodeDB existingNode))
                {
                    existingNode.Handle = CurrentGroupAddress.Handle;
                    existingNode.NodeName = newAddress.Name;
                    if (ParentFullName.Length > 0)
                    {
                        existingNode.FullName = ParentFullName + "." + existingNode.NodeName;
                    }
                    else
                    {
                        existingNode.FullName = existingNode.NodeName;
                    }
                    existingNode.IDParentTreeNode = ParentNodeID;
                    existingNode.InLastETSProject = true;
                    existingNode.SaveChanges(_currentUserLogged.Username);
                }
                else
                {
                    CreateNewTreeNode(newAddress.Name, CurrentGroupAddress.Handle, ParentNodeID, ParentFullName, newAddress.ID);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Crea un nuovo tree node
        /// </summary>
        /// <param name="Name">Name</param>
        /// <param name="Handle">Handle</param>
        /// <param name="ParentNodeID">Node id of parent</param>
        /// <param name="ParentFullName">Full name of parent</param>
        /// <param name="AddressID">Id of address if it is an leaf</param>
        /// <returns></returns>
        public BIGTreeNodeDB CreateNewTreeNode(string Name, int Handle, int ParentNodeID, string ParentFullName, int AddressID)
        {
            BIGTreeNodeDB newNode = null;

            bool found = false;
            // Leaf nodes (AddressID > 0) are matched by handle within the instance regardless of
            // parent, so a node found elsewhere is moved under ParentNodeID. Range nodes are
            // matched by handle within the same parent.
            if (AddressID > 0)
            {
                found = _bigQuery.GetTreeNodeByHandle(_currentFalconGatewayInstanceGuid, Handle, false, out newNode);
            }
            else
            {
                found = _bigQuery.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(Handle, _currentFalconGatewayInstanceGuid, ParentNodeID, out newNode);
            }

            if (!found)
            {
                newNode = new BIGTreeNodeDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);
            }

            // Every field is overwritten whether the node was found or is new. FromETS marks the
            // node for the leaf query in FillTreeNodesHandle, and InLastETSProject undoes the
            // reset that Import performs before the parse.
            newNode.InstanceGUID = _currentFalconGatewayInstanceGuid;
            newNode.NodeName = Name;
            if (ParentFullName.Length > 0)
                newNode.FullName = ParentFullName + "." + Name;
            else
                newNode.FullName = Name;
            newNode.IDAddress = AddressID;
            newNode.Handle = Handle;
            newNode.FromETS = true;
            newNode.InLastETSProject = true;
            newNode.IDParentTreeNode = ParentNodeID;
            // Saved before it is returned, so that IterateGroupRange can pass newNode.ID as the
            // parent of the range's children.
            newNode.SaveChanges(_currentUserLogged.Username);
            return newNode;
        }

        #endregion Save methods

        /// <summary>
        /// Carica la coppia Device/Address
        /// </summary>
        private void LoadDeviceAndAddressConfiguration()
        {
            try
            {
                // Receive addresses are collected first and applied only after every send address
                // has been processed, because SetDBPropertyToReceiveAddress copies state from the
                // send address it belongs to.
                List<ReceiveAddress> receiveAddresses = new List<ReceiveAddress>();
                // Covers every device gathered so far in this run, not only the devices of the
                // current installation.
                foreach (DeviceInstance device in _deviceInstanceList.Values)
                {
                    // Devices whose physical address has no row in the database are skipped.
                    if (_bigQuery.GetDeviceByPhysicalAddress(_currentFalconGatewayInstanceGuid, device.Address, out BIGDeviceDB currentDevice))
                    {
                        int environmentID = 0;
                        // A device in several environments is tied to the first one returned. The
                        // value 0 means no environment and suppresses the address-environment
                        // relation.
                        if (_bigQuery.GetEnvironmentsByIDDevice(currentDevice.ID, out List<BIGEnvironmentDB> foundEnvironmentList))
                        {
                            environmentID = foundEnvironmentList[0].ID;
                        }
                        foreach (var objRef in device.ComObjectInstanceRefID.Values)
                        {
                            if (objRef.SendGroupAddress != null)
                            {
                                // A send address that was not saved by this installation's group
                                // ranges is skipped, together with its receive addresses.
                                if (_relatedDBAddresses.ContainsKey(objRef.SendGroupAddress))
                                {
                                    BIGAddressDB sendAddress = _relatedDBAddresses[objRef.SendGroupAddress];
                                    // The device kind for this com object comes from the
                                    // known-device definition, using the device ID and the com
                                    // object Number as property id; a value of zero or less is
                                    // treated downstream as no kind. The next call passes the
                                    // inverse of the write flag as ReadOnly and the read flag as
                                    // ReadFlagEnabled.
                                    int IDDevKindFromDevice = _bigQuery.GetIDDeviceKindByIDDeviceAndPropertyID(currentDevice.ID, objRef.Number, true);

                                    //User driving mode is enabled for send address only
                                    SetDBPropertyToSendAddress(IDDevKindFromDevice, currentDevice, objRef.Number, environmentID, !objRef.IsWrite(), ref sendAddress, objRef.IsRead());
                                    // Each receive id of the same com object that has a saved
                                    // address becomes a ReceiveAddress. It carries the address
                                    // text, the send address object, the device, environment,
                                    // property and device kind.
                                    foreach(string receiveAddressID in objRef.ReceiveGroupAddresses)
                                    {
                                        if(receiveAddressID != null)
                                        {
                                            if (_relatedDBAddresses.ContainsKey(receiveAddressID))
                                            {
                                                receiveAddresses.Add(new ReceiveAddress(_relatedDBAddresses[receiveAddressID].Address, sendAddress, currentDevice.ID, environmentID, objRef.Number, IDDevKindFromDevice));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                foreach(var receiveAddress in receiveAddresses)
                {
                    SetDBPropertyToReceiveAddress(receiveAddress);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// True when the known-device id equals one of the three ids resolved in the two-argument
        /// constructor. Without a BIGQuery those ids stay 0.
        /// </summary>
        private bool IsAccessControlDevice(int IDMelvetoDevice)
        {
            bool toReturnValue = false;
            if (IDMelvetoDevice == _idMelvetoHolderDevice ||
                IDMelvetoDevice == _idMelvetoReaderDevice ||
                IDMelvetoDevice == _idMelvetoReaderTouchDevice)
            {
                toReturnValue = true;
            }
            return toReturnValue;
        }

        /// <summary>
        /// Password-protected archives carry inner .zip files at the top of the work folder. Each
        /// is extracted in place, first with the password as given and then with a derived key.
        /// </summary>
        private ETSImportResult DecryptETS4Project()
        {
            ETSImportResult toReturnValue = ETSImportResult.OK;
            try
            {
                _bigLogger?.LogInfo("ImportETS4Project: project protected by password in folder " + _tempWorkDirectory);
                // Only the top folder is searched; Import has already extracted the outer archive
                // there.
                string[] passwordFile = Directory.GetFiles(_tempWorkDirectory, "*.zip");
                foreach (string file in passwordFile)
                {
                    // La fase di unzip è andata bene ossia è stato riconsociuto il file di cancellazione ZIPED information\Regions/0.xml
                    if (!ZIP.UnZIPFile(file, _tempWorkDirectory, _projectPassword))
                    {
                        // PER KNX = 2.1 E PASSWORD OBBLIGATORIA SU CANTIERE ETS4
                        string derivedKey = Convert.ToBase64String(Cryptography.PBKDF2Sha256GetBytes(32, System.Text.Encoding.Unicode.GetBytes(_projectPassword), System.Text.Encoding.ASCII.GetBytes("21.project.ets.knx.org"), 65536));

                        // The fallback key is PBKDF2 with SHA-256 over the password's UTF-16
                        // bytes, using the fixed ASCII salt string and 65536 iterations. The
                        // resulting 32 bytes are Base64-encoded and used as the zip password.
                        if (!ZIP.UnZIPFile(file, _tempWorkDirectory, derivedKey))
                        {
                            _bigLogger.LogWarning("ImportETS4Project: unable to unzip file " + file);
                            // A failing file sets WrongPassword but the loop goes on. A later
                            // success does not clear the result, so a single failure makes
                            // ImportETS4Project return early.
                            toReturnValue = ETSImportResult.WrongPassword;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                toReturnValue = ETSImportResult.Exception;
                _bigLogger.LogException(ex);
            }

            return toReturnValue;
        }

        /// <summary>
        /// Verifica se esiste la relazione tra zona ed ambiente nella lista caricata da GetEnvironmentAreaRelations()
        /// </summary>
        /// <param name="IDArea">Id area</param>
        /// <param name="IDEnvironment">Id environment</param>
        /// <returns>Boolean - esiste ralazione tra area ed ambiente?</returns>
        private bool EnvironmentAreaRelationExist(int IDArea, int IDEnvironment)
        {
            bool toReturnValue = false;
            // Linear scan of the list loaded by ImportETS4Project; relations saved during this
            // import are not added to it.
            foreach (var relation in _environmentAreaRelations)
            {
                if (relation.IDArea == IDArea && relation.IDEnvironment == IDEnvironment)
                {
                    toReturnValue = true;
                    break;
                }
            }
            return toReturnValue;
        }

        /// <summary>
        /// Re-imposta il contenuto dell backup
        /// </summary>
        /// <returns>ETSImportResult</returns>
        private ETSImportResult RestoreFromBackupAddressData()
        {
            ETSImportResult toReturnValue = ETSImportResult.OK;
            try
            {
                // Targets addresses still in the
                // ResetRequireConfirmationOfSendAddressAndCommandReceive state. If an address's
                // text has a backup entry, the device kind and state saved by SaveGroupAddress are
                // put back; for example "12|1" gives IDDeviceKind 12 and RequireConfirmation 1.
                if (_bigQuery.GetAddressesByWhereClause($"REQUIRE_CONFIRMATION = {(int)RequireConfirmation.ResetRequireConfirmationOfSendAddressAndCommandReceive}", out List<BIGAddressDB> addresses))
                {
                    foreach(var address in addresses)
                    {
                        // _backupAddressData stays null until ImportETS4Project first finds
                        // installation files, hence the null check.
                        if(address != null && _backupAddressData != null &&_backupAddressData.ContainsKey(address.Address))
                        {
                            string[] oldAddressProperties = _backupAddressData[address.Address].Split('|');
                            address.IDDeviceKind = Convert.ToInt32(oldAddressProperties[0]);
                            address.RequireConfirmation = Convert.ToInt32(oldAddressProperties[1]);
                            if (!address.UserLocked) // LOST AFTER ETS IMPORT WHEN GROUP ADDRESS CONFLICTION APPERS
                            {
                                address.SaveChanges(_currentUserLogged.Username, false);
                            }
                        }
                    }
                }
                else
                {
                    // Finding no matching address is not treated as an error; the result stays OK.
                    _bigLogger.LogAlways($"RestoreFromBackupAddressData: BigQuery.GetAddressesByWhereClause return FALSE: no addresses with REQUIRE_CONFIRMATION = {(int)RequireConfirmation.ResetRequireConfirmationOfSendAddressAndCommandReceive} in DB.");
                }
            }
            catch (Exception ex)
            {
                toReturnValue = ETSImportResult.Exception;
                _bigLogger?.LogException(ex);
            }
            return toReturnValue;
        }

        /// <summary>
        /// Imposta il tipo degli ambienti creati in base ai device presenti
        /// </summary>
        /// <returns>ETSImportResult</returns>
        private ETSImportResult SetEnvironmentKind()
        {
            ETSImportResult toReturnValue = ETSImportResult.OK;
            try
            {
                //Query su nuove stanze
                if (_newEnvironmentsIDs.Count > 0)
                {
                    // Only environments created in this run are revisited; for example new IDs 5
                    // and 8 give INSTANCEGUID = '<guid>' AND ID IN (5,8). With no new IDs the
                    // method does nothing.
                    string envSQLWhereClause = @"
                        INSTANCEGUID = '" + Conversion.StrToSQL(_currentFalconGatewayInstanceGuid ?? "") + @"' AND 
                        ID IN (" + String.Join(",", _newEnvironmentsIDs.Select(id => id.ToString()).ToArray()) + @")";

                    if (_bigQuery.GetEnvironmentsByWhereClause(envSQLWhereClause, out List<BIGEnvironmentDB> loadedEnvironments))
                    {
                        foreach (var env in loadedEnvironments)
                        {
                            //Recupero i device dell'ambiente
                            if (env.TypeEnvironment != EnvironmentType.Side_by_side && env.TypeEnvironment != EnvironmentType.Condominial_common)
                            {                                
                                // Side_by_side and Condominial_common environments keep their
                                // type. For the others, an environment with devices becomes Flat
                                // outside hotel mode. In hotel mode it becomes Guest_room when it
                                // has a holder device, or both a thermostat and a reader, and Flat
                                // otherwise. An environment for which no devices are returned
                                // becomes Condominial_distributor.
                                if (_bigQuery.GetDevicesByIDEnvironment(env.ID, out List<BIGDeviceDB> foundDevices))
                                {
                                    if (!_isHotelVersion)
                                    {
                                        env.TypeEnvironment = EnvironmentType.Flat;
                                    }
                                    else
                                    {
                                        bool hasThermostat = false, hasHolder = false, hasReader = false;
                                        foreach (var device in foundDevices)
                                        {
                                            if (device.DeviceFamily == DeviceFamily.HolderDevice)
                                            {
                                                hasHolder = true;
                                            }
                                            else if (device.DeviceFamily == DeviceFamily.ReaderDevice)
                                            {
                                                hasReader = true;
                                            }
                                            else if (device.DeviceFamily == DeviceFamily.Thermostat)
                                            {
                                                hasThermostat = true;
                                            }
                                        }
                                        // For example, a room with a reader and a thermostat but
                                        // no holder stays Guest_room, while a room with only a
                                        // thermostat becomes Flat.
                                        env.TypeEnvironment = EnvironmentType.Guest_room;
                                        if (!hasHolder)
                                        {
                                            if (!(hasThermostat && hasReader))
                                            { 
                                                env.TypeEnvironment = EnvironmentType.Flat;
                                            }               
                                        }                                      
                                    }                                    
                                }
                                else
                                {
                                    env.TypeEnvironment = EnvironmentType.Condominial_distributor;//Se non ho altri devices non ho altre presenze, dunque sono un DQ - distributore condominiale
                                }
                                env.SaveChanges(this.UserName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                toReturnValue = ETSImportResult.Exception;
                _bigLogger?.LogException(ex);
            }

            return toReturnValue;
        }

        /// <summary>
        /// salva il foramto del protocollo
        /// </summary>
        /// <returns></returns>
        private ETSImportResult SaveManufacturerSystem()
        {
            ETSImportResult toReturnValue = ETSImportResult.OK;
            try
            {
                // Stores, as integer strings in SETTINGS, the manufacturer system found for the
                // instance under "<guid>_ManufacturerSystem" and the access-control one under
                // "<guid>_AccessControlManufacturerSystem".
                ManufacturerSystem currentManufacturerSystemForActiveProtocol = _bigQuery.GetAccessManufacturerSystemByInstanceGUID(_currentFalconGatewayInstanceGuid);
                ManufacturerSystem currentManufacturerSystemForProtocol = _bigQuery.GetManufacturerSystemByInstanceGUID(_currentFalconGatewayInstanceGuid);
                DB.SetDatabaseParameter(_bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", _currentFalconGatewayInstanceGuid + "_AccessControlManufacturerSystem", "VALUE", ((int)currentManufacturerSystemForActiveProtocol).ToString());
                DB.SetDatabaseParameter(_bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", _currentFalconGatewayInstanceGuid + "_ManufacturerSystem", "VALUE", ((int)currentManufacturerSystemForProtocol).ToString());
            }
            catch (Exception ex)
            {
                toReturnValue = ETSImportResult.Exception;
                _bigLogger?.LogException(ex);
            }
            return toReturnValue;
        }

        private ETSImportResult UpdateAddressesSetServiceRead()
        {
            ETSImportResult toReturnValue = ETSImportResult.OK;

            // Shared prefix of six UPDATE statements. It sets SERVICEREAD = 1 on addresses sent
            // (SEND_FLAG = 1) by a device property whose known-device definition has FROMDATABANK
            // = 1. Each condition appended below completes the inner WHERE and closes the subquery
            // with ");".
            string updateStartCommand = @"
                UPDATE ADDRESSES 
                SET SERVICEREAD = 1 
                WHERE ID IN (
                    SELECT ADDRESSES.ID 
                    FROM ADDRESSES_DEVICES
                        INNER JOIN ADDRESSES ON ADDRESSES_DEVICES.ID_ADDRESS = ADDRESSES.ID
                        INNER JOIN DEVICES ON ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID
                        INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID
                        INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON 
                            MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND 
                            [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK = 1
                    WHERE ADDRESSES_DEVICES.SEND_FLAG = 1 AND ";

            // With fewer than 10000 addresses created in this run, the update is limited to them.
            // At 10000 or more the ID filter is dropped and every matching address is updated. An
            // empty list becomes "-1" so the IN clause stays valid.
            if (_idAddressesCreated.Count < 10000)
            {
                string listOfID = string.Join(",", _idAddressesCreated);
                if (listOfID == "")
                {
                    listOfID = "-1";
                }
                updateStartCommand += "ADDRESSES.ID IN (" + listOfID + ") AND ";
            }

            // Property descriptions are quoted through Conversion.StrToSQL to form the IN lists.
            string sqlReader = "'" + Conversion.StrToSQL("ReaderPID_Out1_State") + "'," +
                "'" + Conversion.StrToSQL("ReaderPID_OUT2_State") + "'";
            string sqlHolder = "'" + Conversion.StrToSQL("HolderPID_AccessType1") + "'," +
                "'" + Conversion.StrToSQL("HolderPID_AccessType2") + "'," +
                "'" + Conversion.StrToSQL("HolderPID_AccessType3") + "'," +
                "'" + Conversion.StrToSQL("HolderPID_AccessType4") + "'," +
                "'" + Conversion.StrToSQL("HolderPID_AccessType5") + "'," +
                "'" + Conversion.StrToSQL("HolderPID_AccessType6") + "'," +
                "'" + Conversion.StrToSQL("HolderPID_AccessType7") + "'," +
                "'" + Conversion.StrToSQL("HolderPID_Energy") + "'," +
                "'" + Conversion.StrToSQL("HolderPID_Out1_State") + @"'," +
                "'" + Conversion.StrToSQL("HolderPID_Out2_State") + "'";
            // The thermostat lists grow by inclusion: sqlThermoB extends sqlThermoA and sqlThermoC
            // extends sqlThermoB. The conditions below differ in how many thermostat properties
            // they mark.
            string sqlThermoA = "'" + Conversion.StrToSQL("ThermostatPID_ActualTemperature") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_ThermostatModeState") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_ActualSetpoint") + "'";
            string sqlThermoB = sqlThermoA + ",'" + Conversion.StrToSQL("ThermostatPID_SummerWinter") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_SetpointShift") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_SetpointConfortWinter") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_SetpointStandbyWinter") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_SetpointEconomyWinter") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_SetpointProtectWinter") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_SetpointConfortSummer") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_SetpointStandbySummer") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_SetpointEconomySummer") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_SetpointProtectSummer") + "'," +
                "'" + Conversion.StrToSQL("ThermostatPID_Out1_State") + "'";
            string sqlThermoC = sqlThermoB + ",'" + Conversion.StrToSQL("ThermostatPID_InternalTemperature") + "'," +
                "'" + Conversion.StrToSQL("ThermostatPID_ExternalTemperature") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_Input1") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_ActualTemperature") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_ThermostatModeState") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_SummerWinter") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_ActualSetpoint") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_SetpointShift") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_SetpointComfortWinter") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_SetpointStandbyWinter") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_SetpointEconomyWinter") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_SetpointProtectWinter") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_SetpointComfortSummer") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_SetpointStandbySummer") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_SetpointEconomySummer") + "'," +
               "'" + Conversion.StrToSQL("ThermostatPID_B_SetpointProtectSummer") + "'";

            // The reader, touch reader and holder conditions use the ids resolved in the
            // constructor.
            string readCondition4 = $@"
                    DEVICES.ID_MELVETO_DEVICE = {_idMelvetoReaderDevice} AND 
                    MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] IN ({sqlReader})
                );";

            string readCondition5 = $@"
                    DEVICES.ID_MELVETO_DEVICE = {_idMelvetoReaderTouchDevice} AND
                    MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] IN ({sqlReader})
                );";

            string readCondition2 = $@"
                    DEVICES.ID_MELVETO_DEVICE = {_idMelvetoHolderDevice} AND
                    MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] IN ({sqlHolder})
                );";

            // These known thermostat devices are resolved by IDKnowDevice when the statement is
            // built, each paired with its own property list.
            string readCondition1 = $@"
                    DEVICES.ID_MELVETO_DEVICE = {_bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.KNX, 14451)} AND
                    MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] IN ({sqlThermoB})
                );";

            // User-defined thermostat devices get only the short list.
            string readCondition3 = $@"
                    DEVICES.ID_MELVETO_DEVICE IN (
                        SELECT ID 
                        FROM KNOWN_DEVICES 
                        WHERE UserDefined = 1 AND DEVICE_FAMILY = {(int)DeviceFamily.Thermostat}
                    ) AND 
                    MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] IN ({sqlThermoA})
                );";

            string readCondition6 = $@" (
                        DEVICES.ID_MELVETO_DEVICE = {_bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.KNX, 14430)} OR
                        DEVICES.ID_MELVETO_DEVICE = {_bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.KNX, 2952)}
                    ) AND
                    MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] IN ({sqlThermoC})
                );";

            List<string> SQLPopulationList = new List<string>();
            try
            {
                // All six statements are sent together. They differ only in the device and
                // property filter and each sets the same flag, so their order does not change the
                // outcome.
                SQLPopulationList.Add(updateStartCommand + readCondition4);
                SQLPopulationList.Add(updateStartCommand + readCondition5);
                SQLPopulationList.Add(updateStartCommand + readCondition2);
                SQLPopulationList.Add(updateStartCommand + readCondition1);
                SQLPopulationList.Add(updateStartCommand + readCondition6);
                SQLPopulationList.Add(updateStartCommand + readCondition3);

                _bigQuery.ExecuteNonQueryRequest(SQLPopulationList, 30);
            }
            catch (Exception ex)
            {
                toReturnValue = ETSImportResult.Exception;
                _bigLogger?.LogException(ex);
            }

            return toReturnValue;
        }

        private ETSImportResult FillTreeNodesHandle()
        {
            ETSImportResult toReturnValue = ETSImportResult.OK;

            _bigQuery.RemoveFPRAddressesRelations("");
            // Two connections are used: the reader stays open on objConnection while the updates
            // run on objStoreConnection. A single SqlConnection cannot run a command while a data
            // reader is open on it unless multiple active result sets are enabled.
            SqlConnection objConnection = new SqlConnection();
            SqlConnection objStoreConnection = new SqlConnection();

            // Check if use Group Address structure
            if (_groupAddressStyle == ETSGroupAddressStyle.TwoLevel || _groupAddressStyle == ETSGroupAddressStyle.ThreeLevel)
            {
                // Only two- and three-level projects are reworked. In free style none of the tree
                // updates below run and the result is OK.
                SqlCommand objCommand = new SqlCommand();
                SqlCommand objStoreCommand = new SqlCommand();
                SqlDataReader objData = null;
                try
                {
                    objConnection.ConnectionString = _bigQuery.ConnectionString;
                    objStoreConnection.ConnectionString = _bigQuery.ConnectionString;
                    objCommand.Connection = objConnection;
                    objStoreCommand.Connection = objStoreConnection;
                    objCommand.CommandType = CommandType.Text;
                    objStoreCommand.CommandType = CommandType.Text;
                    objCommand.Parameters.AddWithValue("@InstanceGuid", _currentFalconGatewayInstanceGuid ?? string.Empty);
                    objConnection.Open();
                    objStoreConnection.Open();
                    // Reads the parent of each leaf node from this import that points to a
                    // non-variable address, together with the address text.
                    objCommand.CommandText = @"
                        SELECT TREENODES.ID_PARENT_TREENODE, ADDRESSES.[ADDRESS] 
                        FROM TREENODES
                            INNER JOIN ADDRESSES ON 
                                TREENODES.ID_ADDRESS = ADDRESSES.ID AND 
                                ADDRESSES.IsVariable = 0
                            WHERE 
                                TREENODES.INSTANCEGUID = @InstanceGuid AND 
                                ID_ADDRESS IS NOT NULL AND 
                                FROM_ETS = 1";
                    objData = objCommand.ExecuteReader();
                    string IDTreeNodeString = "";
                    if (objData.HasRows)
                    {
                        int oldID_Parent = -1;
                        while (objData.Read())
                        {
                            int ID_Parent = Convert.ToInt32(objData["ID_PARENT_TREENODE"]);
                            // Consecutive rows with the same parent are handled once. The query
                            // has no ORDER BY, so a parent that comes back after another one is
                            // updated again with the same value.
                            if (oldID_Parent != ID_Parent)
                            {
                                // The parent's handle becomes the second-to-last part of the
                                // address: "1/2/3" gives 2 in three-level, and "1/3" gives 1 in
                                // two-level. Addresses without '/' are skipped.
                                string[] tokens = objData["ADDRESS"].ToString().Split('/');
                                if (tokens.Length > 1)
                                {
                                    // Request to update ID_PARENT_TREENODE       
                                    if (IDTreeNodeString.Length > 0)
                                    {
                                        IDTreeNodeString += ",";
                                    }
                                    // IDTreeNodeString collects the IDs set here, so the second
                                    // pass below leaves them alone.
                                    IDTreeNodeString += ID_Parent.ToString();
                                    objStoreCommand.CommandText = $@"
                                        UPDATE TREENODES 
                                        SET HANDLE = {tokens[tokens.GetUpperBound(0) - 1]} 
                                        WHERE ID = {ID_Parent}";
                                    objStoreCommand.ExecuteNonQuery();

                                    // In three-level, the grandparent's ID is fetched
                                    // (ParentHandle holds an ID) and its handle is set to the
                                    // first part of the address, for example 1 for "1/2/3".
                                    if (_groupAddressStyle == ETSGroupAddressStyle.ThreeLevel)
                                    {
                                        //Ri-eseguire la stessa querystring per il parent per settare il massimo valore di HANDLE
                                        string ParentHandle = _bigQuery.GetScalarRequestValue($@"
                                            SELECT ID_PARENT_TREENODE 
                                            FROM TREENODES 
                                            WHERE ID = {ID_Parent};");
                                        if (IDTreeNodeString.Length > 0)
                                        {
                                            IDTreeNodeString += ",";
                                        }
                                        IDTreeNodeString += ParentHandle;
                                        objStoreCommand.CommandText = @"
                                            UPDATE TREENODES 
                                            SET HANDLE = " + tokens[0] + @" 
                                            WHERE ID = " + ParentHandle + ";";
                                        objStoreCommand.ExecuteNonQuery();
                                    }
                                    oldID_Parent = ID_Parent;
                                }
                            }
                        }
                    }
                    objData.Close();

                    // Nodes still without a handle are deleted. Their user-group links are deleted
                    // first, so no USERGROUPS_TREENODES row is left pointing at a removed node.
                    objCommand.CommandText = @"
                        DELETE USERGROUPS_TREENODES 
                        WHERE ID_TREENODE IN (
                            SELECT ID 
                            FROM TREENODES 
                            WHERE HANDLE IS NULL
                        );";
                    objCommand.ExecuteNonQuery();
                    objCommand.CommandText = @"
                        DELETE TREENODES 
                        WHERE HANDLE IS NULL;";
                    objCommand.ExecuteNonQuery();
                    int rowsAffected;
                    // Prunes empty branches. Each pass deletes nodes that have no address and no
                    // children (their links first), and the loop repeats while rows were deleted.
                    // For example, an empty range with one empty sub-range needs two deleting
                    // passes plus a final pass that deletes nothing.
                    do
                    {
                        objCommand.CommandText = @"
                            DELETE USERGROUPS_TREENODES 
                            WHERE ID_TREENODE IN (
                                SELECT ID 
                                FROM (
                                    SELECT T1.ID AS ID, COUNT(T2.ID) AS NumChild 
                                    FROM TREENODES AS T1 
                                        LEFT OUTER JOIN TREENODES AS T2 ON T1.ID = T2.ID_PARENT_TREENODE 
                                    WHERE T1.ID_ADDRESS IS NULL 
                                    GROUP BY T1.ID
                                ) AS T 
                                WHERE NumChild = 0
                            )";
                        objCommand.ExecuteNonQuery();
                        objCommand.CommandText = @"
                            DELETE TREENODES 
                            WHERE ID IN (
                                SELECT ID 
                                FROM (
                                    SELECT T1.ID AS ID, COUNT(T2.ID) AS NumChild 
                                    FROM TREENODES AS T1 
                                        LEFT OUTER JOIN TREENODES AS T2 ON T1.ID = T2.ID_PARENT_TREENODE 
                                    WHERE T1.ID_ADDRESS IS NULL 
                                    GROUP BY T1.ID
                                ) AS T 
                                WHERE NumChild = 0
                            )";
                        rowsAffected = objCommand.ExecuteNonQuery();
                    }
                    while (rowsAffected > 0);

                    // Second pass over the instance's remaining range nodes that the first pass
                    // did not set. Each stored handle is converted with HandleToAddress and split
                    // again.
                    if (IDTreeNodeString.Length > 0)
                    {
                        objCommand.CommandText = @"
                            SELECT ID, HANDLE, ID_PARENT_TREENODE 
                            FROM TREENODES 
                            WHERE 
                                TREENODES.INSTANCEGUID = @InstanceGuid AND 
                                ID NOT IN (" + IDTreeNodeString + @") AND 
                                ID NOT IN (
                                    SELECT ID 
                                    FROM TREENODES 
                                    WHERE ID_ADDRESS IS NOT NULL
                                );";
                    }
                    else
                    {
                        objCommand.CommandText = @"
                            SELECT ID, HANDLE, ID_PARENT_TREENODE 
                            FROM TREENODES 
                            WHERE TREENODES.INSTANCEGUID = @InstanceGuid AND 
                            ID NOT IN (
                                SELECT ID 
                                FROM TREENODES 
                                WHERE ID_ADDRESS IS NOT NULL
                            );";
                    }

                    objData = objCommand.ExecuteReader();
                    if (objData.HasRows)
                    {
                        while (objData.Read())
                        {
                            string[] tokens = BIG.Static.Gateways.KNX.HandleToAddress(Convert.ToInt32(objData["HANDLE"]), (int)_groupAddressStyle, AddressKind.Group).Split('/');
                            //there are no parent
                            if (DBNull.Value.Equals(objData["ID_PARENT_TREENODE"]))
                            {
                                // A root node takes the first part of its address text.
                                objStoreCommand.CommandText = @"
                                    UPDATE TREENODES 
                                    SET HANDLE = " + tokens[0] + @" 
                                    WHERE ID = " + objData["ID"] + ";";
                                objStoreCommand.ExecuteNonQuery();
                            }
                            else if (
                                Convert.ToInt32(objData["HANDLE"]) != -2 &
                                Convert.ToInt32(objData["HANDLE"]) != -5 &
                                Convert.ToInt32(objData["HANDLE"]) != -6 &
                                Convert.ToInt32(objData["HANDLE"]) != -7 &
                                Convert.ToInt32(objData["HANDLE"]) != -4 &
                                Convert.ToInt32(objData["HANDLE"]) != -3)
                            {
                                // Other nodes take the second-to-last part, except handles -2 to
                                // -7, which are left as stored.
                                objStoreCommand.CommandText = @"
                                        UPDATE TREENODES 
                                        SET HANDLE = " + tokens[tokens.GetUpperBound(0) - 1] + @" 
                                        WHERE ID = " + objData["ID"] + ";";
                                objStoreCommand.ExecuteNonQuery();
                            }
                        }
                    }
                    objData.Close();
                    objConnection.Close();
                }
                catch (Exception ex)
                {
                    toReturnValue = ETSImportResult.Exception;
                    _bigLogger?.LogException(ex);
                }
                finally
                {
                    // The finally block closes whatever the try block left open, including the
                    // reader and both connections when an exception interrupts the passes.
                    if (objData != null)
                    {
                        if (!objData.IsClosed)
                            objData.Close();
                    }
                    if (objConnection != null)
                    {
                        if (objConnection.State != 0)
                            objConnection.Close();
                    }
                    if (objStoreConnection != null)
                    {
                        if (objStoreConnection.State != 0)
                            objStoreConnection.Close();
                    }
                }
            }
            return toReturnValue;
        }

        /// <summary>
        /// Assegna all'indirizzo il device kind ricavato dal device
        /// </summary>
        /// <param name="IDDevKindFromDevice">Id del device kind ricavato dal device</param>
        /// <param name="Address">Indirizzo da aggiornare</param>
        /// <param name="ReadFlag">Il comobject è in lettura</param>
        private void AssignDeviceKindToAddress(int IDDevKindFromDevice, ref BIGAddressDB Address, bool ReadFlag)
        {
            try
            {
                // A device kind of zero or less flags the address ErrorOnAssignedDPT and leaves
                // its kind unchanged. Otherwise the kind is taken, and the state becomes
                // ResetRequireConfirmationOfSendAddressAndCommandReceive for a readable com object
                // or NoRequireConfirmationOfSendAddress for any other. Import later turns the
                // first of these states into the second in bulk.
                if (IDDevKindFromDevice <= 0)
                {
                    Address.RequireConfirmation = (int)RequireConfirmation.ErrorOnAssignedDPT;
                }
                else
                {
                    Address.IDDeviceKind = Convert.ToInt32(IDDevKindFromDevice);
                    //Se sono device command interface e ho comobject in lettura
                    if (ReadFlag)
                    {
                        Address.RequireConfirmation = (int)RequireConfirmation.ResetRequireConfirmationOfSendAddressAndCommandReceive;
                    }
                    else
                    {
                        Address.RequireConfirmation = (int)RequireConfirmation.NoRequireConfirmationOfSendAddress;
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Imposta le proprietà dell'indirizzo di invio e ne salva le relazioni con device e ambiente
        /// </summary>
        /// <param name="IDDevKindFromDevice">Id del device kind ricavato dal device</param>
        /// <param name="CurrentDevice">Device corrente</param>
        /// <param name="PropertyID">Id della proprietà</param>
        /// <param name="EnvironmentID">Id dell'ambiente</param>
        /// <param name="ReadOnly">Indirizzo in sola lettura</param>
        /// <param name="SendAddress">Indirizzo di invio</param>
        /// <param name="ReadFlagEnabled">Il comobject è in lettura</param>
        private void SetDBPropertyToSendAddress(int IDDevKindFromDevice, BIGDeviceDB CurrentDevice, int PropertyID, int EnvironmentID, bool ReadOnly, ref BIGAddressDB SendAddress, bool ReadFlagEnabled = false)
        {
            try
            {
                // Check if accesscontrol properties
                bool wasAccessControl = false;
                // Check to solve temperature issue
                if (CurrentDevice.IDMelvetoDevice == _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.Thermostat, ManufacturerSystem.KNX, 2952) && PropertyID == 114)
                {
                    if(_bigQuery.GetScalarRequestValue("SELECT [GATEWAYDATAFORMAT] FROM [DEVICE_KINDS] WHERE ID = " + SendAddress.IDDeviceKind.ToString()).StartsWith("5."))
                    {
                        SendAddress.IDDeviceKind = IDDevKindFromDevice;
                    }
                    SendAddress.RequireConfirmation = 0;
                    wasAccessControl = true;
                }

                // The reset state takes the device's kind through AssignDeviceKindToAddress. A DPT
                // error is cleared into the device's kind when one exists. A confirmed address
                // takes the device's kind if the com object is readable, or is flagged
                // ErrorOnAssignedDPT when a non-readable com object's kind differs, for example
                // stored kind 7 against device kind 9.
                switch (SendAddress.RequireConfirmation)
                {
                    case (int)RequireConfirmation.ResetRequireConfirmationOfSendAddress:
                        AssignDeviceKindToAddress(IDDevKindFromDevice, ref SendAddress, ReadFlagEnabled);
                        break;

                    case (int)RequireConfirmation.ErrorOnAssignedDPT:
                        if (IDDevKindFromDevice > 0)
                        {
                            SendAddress.IDDeviceKind = IDDevKindFromDevice;
                            // When the com object is not readable, the state stays
                            // ErrorOnAssignedDPT even though the kind has just been replaced.
                            if (ReadFlagEnabled)
                            {
                                SendAddress.RequireConfirmation = (int)RequireConfirmation.ResetRequireConfirmationOfSendAddressAndCommandReceive;
                            }
                        }
                        break;

                    case (int)RequireConfirmation.NoRequireConfirmationOfSendAddress:
                        if (!wasAccessControl)
                        {
                            if (IDDevKindFromDevice > 0)
                            {
                                if (ReadFlagEnabled)
                                {
                                    SendAddress.IDDeviceKind = IDDevKindFromDevice;
                                    SendAddress.RequireConfirmation = (int)RequireConfirmation.ResetRequireConfirmationOfSendAddressAndCommandReceive;
                                }
                                else
                                {
                                    if (SendAddress.IDDeviceKind != IDDevKindFromDevice)
                                    {
                                        SendAddress.RequireConfirmation = (int)RequireConfirmation.ErrorOnAssignedDPT; // DPT don't match for send addresses
                                    }
                                }
                            }
                        }
                        break;
                }
                // Runs for each send address, so access-control devices record the address bound
                // to their transit, access-data or server-confirm property.
                SetAccessControlProperties(ref CurrentDevice, SendAddress, PropertyID);

                // ReadOnly can only be lowered here: one writable com object makes the address
                // writable, and a later read-only one does not set it back.
                if (!ReadOnly)
                {
                    if (SendAddress.ReadOnly)
                    {
                        SendAddress.ReadOnly = ReadOnly;
                    }
                }

                //Update of IDDeviceKind performed in ETSImport class with code
                if (_bigQuery.GetDeviceKindByID(SendAddress.IDDeviceKind, out BIGDeviceKindDB currentDeviceKind))
                {
                    // Displayed follows the device kind. When the kind is not found, nothing below
                    // runs, so the address is neither saved nor given relations here.
                    SendAddress.Displayed = currentDeviceKind.Displayed;
                    if (!SendAddress.UserLocked)
                    {
                        SendAddress.SaveChanges(_currentUserLogged.Username, true);
                    }
                    // Relations are added only when missing: address-environment when the device
                    // has an environment, and address-device with SendFlag true for this property.
                    if (SendAddress.ID != 0)
                    {
                        if (EnvironmentID != 0)
                        {
                            if (!_bigQuery.GetEnvironmentAddressByIDAddressIDEnvironment(SendAddress.ID, EnvironmentID, out var environmentAddresses))
                            {
                                BIGEnvironmentAddressDB newRelation = new BIGEnvironmentAddressDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);
                                newRelation.IDAddress = SendAddress.ID;
                                newRelation.IDEnvironment = EnvironmentID;
                                newRelation.SaveChanges(_currentUserLogged.Username);
                            }
                        }

                        if (!_bigQuery.GetAddressDeviceByWhere($"ID_ADDRESS = {SendAddress.ID} AND ID_DEVICE = {CurrentDevice.ID} AND PROPERTY_IDENTIFICATION = {PropertyID}", out var commObjAddresses))
                        {
                            BIGAddressDeviceDB newRelation = new BIGAddressDeviceDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);
                            newRelation.IDAddress = SendAddress.ID;
                            newRelation.IDDevice = CurrentDevice.ID;
                            newRelation.PropertyIdentification = PropertyID;
                            newRelation.SendFlag = true;
                            newRelation.SaveChanges(_currentUserLogged.Username);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        private void SetAccessControlProperties(ref BIGDeviceDB Device, BIGAddressDB Address, int PropertyID)
        {
            try
            {
                int AddressDataPoint = -1;
                string devicePID_Transit = null;
                string devicePID_AccessData = null;
                string devicePID_ServerConfirm = null;
                // Picks the property names for the device family. Other families leave them null
                // and nothing is written. Keypads have no server-confirm property.
                switch ((DeviceFamily)Device.DeviceFamily)
                {
                    case DeviceFamily.ReaderDevice:
                        devicePID_Transit = "ReaderPID_Transit";
                        devicePID_AccessData = "ReaderPID_AccessData";
                        devicePID_ServerConfirm = "ReaderPID_ServerConfirm";
                        break;

                    case DeviceFamily.HolderDevice:
                        devicePID_Transit = "HolderPID_Transit";
                        devicePID_AccessData = "HolderPID_AccessData";
                        devicePID_ServerConfirm = "HolderPID_ServerConfirm";
                        break;

                    case DeviceFamily.Keypad:
                        devicePID_Transit = "NumericKeypadPID_Transit";
                        devicePID_AccessData = "NumericKeypadPID_AccessData";
                        break;
                }

                if (devicePID_Transit != null && devicePID_AccessData != null)
                {
                    // The first property whose id matches PropertyID decides where the address
                    // text goes: transit → AccessCode, access data → GuestData, server confirm →
                    // ServerConfirmation; the device is then saved. A lookup result of -1 is
                    // excluded by the > -1 test, so it never matches.
                    AddressDataPoint = _bigQuery.GetPropertyID(Device.IDMelvetoDevice, devicePID_Transit, true);
                    if (AddressDataPoint > -1 && PropertyID == AddressDataPoint)
                    {
                        Device.AccessCode = Address.Address;
                        Device.SaveChanges(_currentUserLogged.Username);
                    }
                    else
                    {
                        AddressDataPoint = _bigQuery.GetPropertyID(Device.IDMelvetoDevice, devicePID_AccessData, true);
                        if (AddressDataPoint > -1 && PropertyID == AddressDataPoint)
                        {
                            Device.GuestData = Address.Address;
                            Device.SaveChanges(_currentUserLogged.Username);
                        }
                        else
                        {
                            if (devicePID_ServerConfirm != null)
                            {
                                AddressDataPoint = _bigQuery.GetPropertyID(Device.IDMelvetoDevice, devicePID_ServerConfirm, true);
                                if (AddressDataPoint > -1 && PropertyID == AddressDataPoint)
                                {
                                    Device.ServerConfirmation = Address.Address;
                                    Device.SaveChanges(_currentUserLogged.Username);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Applies a send address's outcome to one of its receive addresses, which is looked up by
        /// address text within the instance; unknown addresses are skipped. Exceptions are not
        /// caught here and end the loop over collected addresses in
        /// LoadDeviceAndAddressConfiguration.
        /// </summary>
        private void SetDBPropertyToReceiveAddress(ReceiveAddress Address)
        {
            // Chiave di ricerca è l'indirizzo
            if (_bigQuery.GetAddressByInstanceGUIDAndAddress(Address.Address, _currentFalconGatewayInstanceGuid, out BIGAddressDB foundAddress))
            {
                // The receive address copies the send address's ReadOnly, so both end up with the
                // same value.
                foundAddress.ReadOnly = Address.ParentAddress.ReadOnly;
                if (!foundAddress.UserLocked)
                {
                    foundAddress.SaveChanges(_currentUserLogged.Username, false);
                }
                if (foundAddress.RequireConfirmation != (int)RequireConfirmation.NoRequireConfirmationOfSendAddress)
                {
                    // Only addresses still in the reset state change their kind. If the send
                    // address is confirmed or in reset too, its kind, Displayed and state are
                    // copied. Otherwise, for example when the send address is in DPT error, the
                    // device's own kind is applied as for a non-readable com object.
                    if (foundAddress.RequireConfirmation == (int)RequireConfirmation.ResetRequireConfirmationOfSendAddress)
                    {
                        if (Address.ParentAddress.RequireConfirmation == (int)RequireConfirmation.NoRequireConfirmationOfSendAddress ||
                            Address.ParentAddress.RequireConfirmation == (int)RequireConfirmation.ResetRequireConfirmationOfSendAddress)
                        {
                            foundAddress.IDDeviceKind = Address.ParentAddress.IDDeviceKind;
                            foundAddress.Displayed = Address.ParentAddress.Displayed;
                            foundAddress.RequireConfirmation = Address.ParentAddress.RequireConfirmation;
                        }
                        else
                        {
                            AssignDeviceKindToAddress(Address.IDDevKindFromDevice, ref foundAddress, false);
                        }
                    }
                    if (!foundAddress.UserLocked)
                    {
                        foundAddress.SaveChanges(_currentUserLogged.Username, false);
                    }
                }
                // A receive relation (SendFlag false) for this device and property is added when
                // missing.
                if (Address.DeviceID > 0)
                {
                    if (!_bigQuery.GetAddressDeviceByWhere($"ID_ADDRESS = {foundAddress.ID} AND ID_DEVICE = {Address.DeviceID} AND PROPERTY_IDENTIFICATION = {Address.PropertyID}", out var addressDevices))
                    {
                        // Creazione
                        BIGAddressDeviceDB newRelation = new BIGAddressDeviceDB(ref _bigLogger, _bigQuery.ConnectionString, _bigQuery.TraceActive);
                        newRelation.IDAddress = foundAddress.ID;
                        newRelation.IDDevice = Address.DeviceID;
                        newRelation.PropertyIdentification = Address.PropertyID;
                        newRelation.SendFlag = false;
                        newRelation.SaveChanges(_currentUserLogged.Username);
                    }
                }
            }
        }

        /// <summary>
        /// Import dell'ETS4 project
        /// </summary>
        /// <param name="ErrorMessage"></param>
        /// <returns>ETSImportResult</returns>
        public ETSImportResult Import(out string ErrorMessage)
        {
            ETSImportResult toReturnValue = ETSImportResult.OK;
            // Reset so that a style from a previous call cannot carry over; LoadGroupAddressStyle
            // sets it again.
            _groupAddressStyle = ETSGroupAddressStyle.Undefined;
            try
            {
                if (string.IsNullOrEmpty(_ets4File))
                {
                    toReturnValue = ETSImportResult.MissingFilename;
                }
                else if (!File.Exists(_ets4File))
                {
                    toReturnValue = ETSImportResult.FileNotFound;
                }
                if (toReturnValue == ETSImportResult.OK)
                {
                    // Without a preset work folder, a new folder named by a fresh GUID is made
                    // under the system temp path. The path stays in the field, so later Import
                    // calls on this object reuse it.
                    if (string.IsNullOrEmpty(_tempWorkDirectory))
                    {
                        _tempWorkDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
                    }

                    _bigLogger.LogAlways($"Appdata/Temp work directory: {_tempWorkDirectory}");

                    // Folder create
                    Directory.CreateDirectory(_tempWorkDirectory);

                    // UnZip file
                    if (ZIP.UnZIPFile(_ets4File, _tempWorkDirectory))
                    {
                        // Lists used by LoadEnvironment, SaveGroupAddress and the later passes are
                        // created here, so the parse must run through Import.
                        _newEnvironmentsIDs = new List<int>();
                        _idAddressesCreated = new List<int>();

                        // Flags are cleared before the parse so that afterwards
                        // IN_LAST_ETS_PROJECT = 1 and REIMPORTED = 1 mark what this project still
                        // contains. The tree-node reset is limited to the instance, while the
                        // device reset covers every row.
                        _bigQuery.ExecuteNonQueryRequest($@"
                            UPDATE TREENODES 
                            SET IN_LAST_ETS_PROJECT = 0 
                            WHERE INSTANCEGUID = '" + Conversion.StrToSQL(FalconGatewayInstanceGuid ?? "") + @"'", 30);
                        _bigQuery.ExecuteNonQueryRequest($@"
                            UPDATE DEVICES 
                            SET REIMPORTED = 0", 30);

                        // Everything below runs only when the parse returned OK.
                        toReturnValue = ImportETS4Project();
                        if (toReturnValue == ETSImportResult.OK)
                        {
                            //Salvo il livello di group addressing attivo per il sistema di comando corrente nella relativa tabella di connessione
                            _bigQuery.SaveLevelNumberForKNXInstanceGUID(_currentFalconGatewayInstanceGuid, (int)_groupAddressStyle);

                            // gli indirizzi lasciati negli stati di conflitto -2,-3 passano in errore DPT
                            _bigQuery.ExecuteNonQueryRequest($@"
                                UPDATE ADDRESSES 
                                SET REQUIRE_CONFIRMATION = {(int)RequireConfirmation.ErrorOnAssignedDPT} 
                                WHERE 
                                    REQUIRE_CONFIRMATION = {(int)RequireConfirmation.ConflictBetweenSendAddresses} OR
                                    REQUIRE_CONFIRMATION = {(int)RequireConfirmation.ConflictBetweenReceiveAddresses}", 30);

                            // Addresses left in the read-confirmation state by
                            // AssignDeviceKindToAddress or SetDBPropertyToSendAddress become
                            // confirmed in bulk.
                            _bigQuery.ExecuteNonQueryRequest($@"
                                UPDATE ADDRESSES 
                                SET REQUIRE_CONFIRMATION = {(int)RequireConfirmation.NoRequireConfirmationOfSendAddress} 
                                WHERE REQUIRE_CONFIRMATION = {(int)RequireConfirmation.ResetRequireConfirmationOfSendAddressAndCommandReceive}", 30);

                            // Each pass below runs only if the previous ones returned OK, in this
                            // order: backup restore, service-read flags, tree handles, environment
                            // types, manufacturer settings, guest-data related addresses.
                            toReturnValue = RestoreFromBackupAddressData();

                            if (toReturnValue == ETSImportResult.OK)
                            {
                                toReturnValue = UpdateAddressesSetServiceRead();
                            }

                            if (toReturnValue == ETSImportResult.OK)
                            {
                                toReturnValue = FillTreeNodesHandle();
                            }

                            if (toReturnValue == ETSImportResult.OK)
                            {
                                toReturnValue = SetEnvironmentKind();
                            }

                            if (toReturnValue == ETSImportResult.OK)
                            {
                                toReturnValue = SaveManufacturerSystem();
                            }
                            // A false return from UpdateRelatedAddressesForGuestDataAddresses is
                            // reported as Exception.
                            if (toReturnValue == ETSImportResult.OK && !_bigQuery.UpdateRelatedAddressesForGuestDataAddresses())
                            {
                                toReturnValue = ETSImportResult.Exception;
                            }
                        }
                    }
                    else
                    {
                        // The outer archive could not be extracted; no database flags were reset
                        // in this case.
                        toReturnValue = ETSImportResult.InvalidFormat;
                        _bigLogger?.LogError("Invalid ETS format");
                    }

                    // cleanup directory
                    Directory.Delete(_tempWorkDirectory, true);
                }
            }
            catch (Exception ex)
            {
                toReturnValue = ETSImportResult.Exception;
                _bigLogger?.LogException(ex);
            }

            if (toReturnValue == ETSImportResult.OK)
            {
                _bigLogger?.LogAlways("IMPORT project procedure success!!!");
            }
            else
            {
                _bigLogger?.LogAlways("IMPORT project procedure errors!!!");
            }

            // The message is built from the final result, OK included.
            ErrorMessage = ETSImportConverter.ETSImportResultToErrorMessage(toReturnValue);
            return toReturnValue;
        }

        #region Constructors

        /// <summary>
        ///  Parameters: BigLogger => new Logger
        /// </summary>
        /// <param name="BigLogger">Logger attivo</param>
        public ImportETS56(Logger BigLogger)
        {
            // With a null logger, one is built from registry values: the log folder (default "."),
            // and either a circular log or a log whose files expire after LogFileExpirationDays
            // (default 15).
            _bigLogger = BigLogger;
            if (_bigLogger == null)
            {
                //oggetto se null invocato by gateway
                string LogFullPath = Registry.GetKeyFromReg(@"SOFTWARE\BIG", "LogFullPath", ".", true, null);
                bool circularLog = Registry.GetKeyFromRegAsBool(@"Software\Melveto\WCS", "CircularLog", false, false, null);

                if (circularLog)
                {
                    _bigLogger = new Logger(LogFullPath, "ImportETS4", 0);
                }
                else
                {
                    int LogFileExpirationDays = Registry.GetKeyFromRegAsInt(@"SOFTWARE\BIG", "LogFileExpirationDays", 15, true, "HKEY_LOCAL_MACHINE");
                    _bigLogger = new Logger(LogFullPath, "ImportETS4", 0, LogFileExpirationDays, false);
                }
                _bigLogger.WriteLogHeader("CyroLio Library - Import ETS4 project file");
            }
        }

        /// <summary>
        ///  Parameters: BigLogger => new Logger | BigQuery
        /// </summary>
        /// <param name="BigLogger">Logger attivo</param>
        /// <param name="BigQuery">Gestore connessione e query</param>
        public ImportETS56(Logger BigLogger, BIGQuery BigQuery) : this(BigLogger)
        {
            // Import needs this constructor, because the load and save methods use _bigQuery
            // without a null check. The three known-device ids are resolved once here and later
            // compared in IsAccessControlDevice and used in UpdateAddressesSetServiceRead.
            _bigQuery = BigQuery;
            if (_bigQuery != null)
            {
                _idMelvetoReaderDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.ReaderDevice, ManufacturerSystem.KNX, 14457);
                _idMelvetoReaderTouchDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.ReaderDevice, ManufacturerSystem.KNX, 21457);
                _idMelvetoHolderDevice = _bigQuery.IDKnowDevice("MELVETO", DeviceFamily.HolderDevice, ManufacturerSystem.KNX, 14453);
            }
        }

        #endregion Constructors
    }
}

/*
 * Imports a KNX project archive. It unzips the archive into a temporary folder, reads the
 * manufacturer master file and the project settings file, then reads each installation data file
 * with XPath. From these it builds in-memory devices, communication objects and group-address
 * references, which Hashtables passed by ref carry from step to step. Import drives the run;
 * ImportETS4Project loads devices from the topology, then group ranges and addresses, then
 * locations and trades, and finally binds device properties to addresses. With UseDB true every
 * step writes through BIGQuery and the database classes, and Import then chains SharedFunctions
 * post-processing; with UseDB false the result is an XML device list filtered by the rules given
 * to SetABBKnownDevices. UseDB, DBConnectionString, UserName and FalconGatewayInstanceGuid must be
 * set, in that order, before Import.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using BIG.Shared.Classes;
using BIG.Database;
using BIG.Static;
using BIG.Static.Gateways;
using System.Data.SqlClient;

namespace BIG.ETS.Import
{
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FromETS4 : IFromETS4
	{
        #region Private Variables
        /// <summary>
        /// Level passed to Logger.Log for failures and for most progress messages in this class; it
        /// is also the fallback LogLevel read from the registry when CreateLog opens a new logger.
        /// </summary>
        private const int LogLevelError = 99;
        /// <summary>
        /// Level used for detailed trace lines, such as each area/line walked, each device added
        /// and each group range converted.
        /// </summary>
        private const int LogLevelInfo = 1;

        /// <summary>
        /// Path of the archive to import; Import rejects an empty value or a path that doesn't
        /// exist before it unzips anything.
        /// </summary>
        private string ets4File;
        /// <summary>
        /// Used only inside ImportETS4Project to open password-protected inner .zip files found in
        /// the unpacked folder; null or empty skips that step entirely.
        /// </summary>
        private string projectPassword;
        /// <summary>
        /// Gateway instance GUID that scopes every database lookup and is stamped on each address,
        /// area, environment, device and tree node this import creates.
        /// </summary>
        private string currentFalconGatewayInstanceGuid;
        /// <summary>
        /// Decides environment types: when false, existing Room environments are turned into
        /// general spaces and new ROOM parts become general spaces; when true, new ROOM parts
        /// become ET_Room.
        /// </summary>
        private bool isHotelVersion;
        /// <summary>
        /// Defaults to true. When false no database is touched: addresses are built in memory only
        /// and ImportETS4Project returns an XML device list through ErrorMessage.
        /// </summary>
        private bool useDB = true;
        /// <summary>
        /// Gate for every log call; set it through CreateLog, which also opens or closes the
        /// logger, rather than directly.
        /// </summary>
        private bool createLog;
        /// <summary>
        /// How many trailing characters of an environment name form its NRoom value when a new
        /// environment is created; default 3.
        /// </summary>
        private int numberOfCharOfNRoom = 3;
        /// <summary>
        /// True when the data file's ToolVersion is 5.7 or later. It switches how com object ref
        /// ids are resolved to application program files. Set per data file in ImportETS4Project
        /// and read by LoadDeviceInstanceByLine and FindGenericPropertyAttributes, so it must be
        /// set before those run.
        /// </summary>
        private bool ets57orNext;
        
        /// <summary>
        /// BigLogger for log information.
        /// </summary>
        private Logger bigLogger;

        /// <summary>
        /// BigQuery for connection to DB.
        /// </summary>
        private BIGQuery bigQuery;

        /// <summary>
        /// Information about a user.
        /// </summary>
        private BIG.Database.Classes.BIGUserDB CurrentUserLogged;
        /// <summary>
        /// Maps an address text to "IDDeviceKind|RequireConfirmation" captured just before the
        /// first overwrite of an existing address during this import; it is recreated in
        /// ImportETS4Project before the data files are read and handed to
        /// SharedFunctions.RestoreFromBackupAddressData afterwards.
        /// </summary>
        private Hashtable backupAddressData;
        /// <summary>
        /// Addresses whose device kind was reset because their format changed or they still awaited
        /// confirmation; recreated per import and passed by ref to the SharedFunctions property
        /// setters so they can add to it.
        /// </summary>
        private List<string> resetAddress;

        /// <summary>
        /// Rules for the database-free device export. SetABBKnownDevices merges entries and then
        /// sorts the list by ascending Version, an order FindABBKnownDevice relies on to pick the
        /// lowest covering version.
        /// </summary>
        private List<ABBKnownDevice> abbKnownDevices;
        /// <summary>
        /// IDs of addresses inserted (not updated) during the current Import; reset at the start of
        /// Import and passed to UpdateAddressesSetServiceRead at the end of the chain.
        /// </summary>
        private List<int> idAddressesCreated;

        /// <summary>
        /// One known-device rule parsed from "key;version;prop;prop...". The key is either an
        /// application program name or DEVICETYPE_&lt;hex&gt;; version "*" becomes 999 as a
        /// wildcard; the remaining fields are com object numbers to export. Ordering compares
        /// Version only.
        /// </summary>
        private class ABBKnownDevice : IComparable
        {
            public string AppProgram;
            public int Version;
            public int DeviceType;
            public List<int> Properties;
            /// <summary>
            /// Example: "DEVICETYPE_1A2B;5;3;7;3" gives DeviceType 6699, AppProgram "", Version 5
            /// and Properties [3, 7], the repeated 3 being dropped. Fewer than two fields, or
            /// non-numeric version or property parts, throw to the caller.
            /// </summary>
            public ABBKnownDevice(string KnownDevice)
            {
                string[] KnownDeviceParam = KnownDevice.Split(new char[] { ';' });
                // The DEVICETYPE test is case-insensitive and the hex part is whatever follows the
                // first underscore, so "DeviceType_FF" gives 255; any other key is kept verbatim
                // as AppProgram with DeviceType 0.
                if (KnownDeviceParam[0].ToUpper().Contains("DEVICETYPE"))
                {
                    DeviceType = int.Parse(KnownDeviceParam[0].Split(new char[] { '_' })[1], System.Globalization.NumberStyles.HexNumber);
                    AppProgram = "";
                }
                else
                {
                    AppProgram = KnownDeviceParam[0];
                    DeviceType = 0;
                }
                // 999 stands for "any version": FindABBKnownDevice accepts it for every program
                // version, and sorting places it after real versions below 999.
                if (KnownDeviceParam[1] == "*")
                    Version = 999;
                else
                    Version = Convert.ToInt32(KnownDeviceParam[1]);
                Properties = new List<int>();
                // Fields from index 2 on are property numbers; GetUpperBound(0) is the last index,
                // so a rule with only a key and a version yields an empty property list.
                for (int i = 2; i <= KnownDeviceParam.GetUpperBound(0); i++)
                {
                    if (!Properties.Contains(Convert.ToInt32(KnownDeviceParam[i])))
                    {
                        Properties.Add(Convert.ToInt32(KnownDeviceParam[i]));
                    }
                }

            }

            /// <summary>
            /// Orders by Version ascending; a null or non-ABBKnownDevice argument returns 1, i.e.
            /// this instance sorts after it.
            /// </summary>
            public int CompareTo(object obj)
            {
                int ret = 1;

                if ((obj != null) && (obj is ABBKnownDevice))
                {
                    ABBKnownDevice value = obj as ABBKnownDevice;
                    ret = Version.CompareTo(value.Version);
                }

                return ret;
            }

            /// <summary>
            /// Returns 1 when either side is null, otherwise the Version comparison from CompareTo;
            /// its signature fits a Comparison delegate.
            /// </summary>
            public static int Compare(ABBKnownDevice x, ABBKnownDevice y)
            {
                int ret = 1;

                if ((x != null) && (y != null))
                {
                    ret = x.CompareTo(y);
                }

                return ret;
            }
        }
        /// <summary>
        /// A device parsed from the topology, keyed in DeviceInstanceList by its DeviceInstance Id.
        /// It carries the physical address "area.line.device", catalog details from
        /// FindDeviceDetails, program version and number from FindGenericPropertyAttributes, and
        /// its com objects keyed by instance RefId.
        /// </summary>
        private class DeviceInstance : IComparable
        {
            public string ProductRefID;
            public string Hardware2ProgramRefID;
            public string Address;
            public string Description;
            public string ApplicationProgram;
            public string Manufacturer;
            public int ProgramVersion;
            /// <summary>
            /// Filled from the application program's ApplicationNumber attribute, parsed as decimal
            /// (0 when empty or not numeric); matched against ABBKnownDevice.DeviceType and written
            /// as hex in the device list.
            /// </summary>
            public int DeviceType;
            public string OrderNumber;
            public string Product;
            public Hashtable ComObjectInstanceRefID;

            /// <summary>
            /// Orders by Description with String.CompareTo, which is culture-sensitive;
            /// OrderedDevLst.Sort() uses it so the XML device list is alphabetical by description.
            /// LoadDeviceInstanceByLine never leaves Description null.
            /// </summary>
            public int CompareTo(object obj)
            {
                int ret = 1;

                if ((obj != null) && (obj is DeviceInstance))
                {
                    DeviceInstance value = obj as DeviceInstance;
                    ret = this.Description.CompareTo(value.Description);
                }

                return ret;
            }

            /// <summary>
            /// Null on either side gives 1; otherwise defers to CompareTo.
            /// </summary>
            public static int Compare(DeviceInstance x, DeviceInstance y)
            {
                int ret = 1;

                if ((x != null) && (y != null))
                {
                    ret = x.CompareTo(y);
                }

                return ret;
            }

            public DeviceInstance()
            {
                // Com objects keyed by their ComObjectInstanceRef RefId, with ComObjectInstanceRef
                // values; LoadDeviceAndAddressConfiguration and the XML export iterate them in
                // Hashtable order.
                ComObjectInstanceRefID = new Hashtable();
            }
        }

        /// <summary>
        /// One communication object of a device: flags, texts and number merged from the
        /// application program by FindGenericPropertyAttributes and overridden by non-empty
        /// attributes of the device's ComObjectInstanceRef, plus its send address and receive
        /// addresses as group-address ref ids.
        /// </summary>
        private class ComObjectInstanceRef
        {
            public bool IsActive;
            /// <summary>
            /// Starts at "Low", so an object whose sources give no recognised priority ends up Low.
            /// </summary>
            private string _priority = "Low";
            public string Priority 
            { 
                get
                {
                    return this._priority;
                }
                // Named levels only move upward: "High" is accepted only while the value is "Low",
                // "Alarm" always wins and "Low" is ignored, while any other text, including "",
                // resets to "Low". Example: "Alarm" then "High" leaves "Alarm"; "High" then "Low"
                // leaves "High"; "High" then "" gives "Low".
                set
                {
                    switch (value)
                    {
                        case "High":
                            if (this._priority != "Low")
                                break;
                            this._priority = value;
                            break;
                        case "Alarm":
                            this._priority = value;
                            break;
                        case "Low":
                            break;
                        default: 
                            this._priority = "Low"; 
                            break;
                    }
                }
            }
            /// <summary>
            /// Flag texts are kept as read, e.g. "Enabled" or "Disabled";
            /// LoadDeviceAndAddressConfiguration compares WriteFlag with "Disabled" and ReadFlag
            /// with "Enabled".
            /// </summary>
            public string CommunicationFlag;
            public string ReadFlag;
            public string WriteFlag;
            public string TransmitFlag;
            public string UpdateFlag;
            /// <summary>
            /// Group-address ref id from the last Send connector, or from the first Links entry;
            /// stays null when the object has neither, which later steps test before using it.
            /// </summary>
            public string SendGroupAddress;
            /// <summary>
            /// Ref ids from Receive connectors and from Links entries after the first, in document
            /// order.
            /// </summary>
            public ArrayList ReceiveGroupAddresses;

            public string Name;
            public string FunctionText;
            /// <summary>
            /// Com object number as text, "0" when neither ComObjectRef nor ComObject supplies one;
            /// compared with ABBKnownDevice.Properties as text and converted with Convert.ToInt32
            /// in LoadDeviceAndAddressConfiguration.
            /// </summary>
            public string Number;
            public string Description;
            /// <summary>
            /// Object size text such as "1 Bit" from the program, or from the instance's ObjectSize
            /// when the program gave none; GroupAddress maps it to a data-point label.
            /// </summary>
            public string GatewayDataFormat;

            public ComObjectInstanceRef()
            {
                ReceiveGroupAddresses = new ArrayList();
            }
        }

        /// <summary>
        /// Per group-address ref id, the data format and priority gathered from the com objects
        /// linked to it; built in LoadDeviceInstanceByLine and read by FindGroupAddressDetails to
        /// choose each address's device kind and priority.
        /// </summary>
        private class GroupAddress
        {
            private string _extendedGatewayDataFormat;
            private string _gatewayDataFormat;
            /// <summary>
            /// Replaced by every later com object linked to the same address, so the last one read
            /// decides; the format is kept from the first.
            /// </summary>
            public string Priority;

            /// <summary>
            /// The getter returns the mapped data-point label, not the raw size text that was
            /// assigned.
            /// </summary>
            public string GatewayDataFormat
            {
                get { return this._extendedGatewayDataFormat; }
                // Maps size text case-insensitively: "2 Bytes" gives "9.* 2-byte float value", "14
                // BYTES" the 14-byte string label, sizes 6 to 12 bytes "Unknown", and anything
                // else, including "", falls back to "1.* 1-bit". A null value throws at ToUpper.
                set
                {
                    this._gatewayDataFormat = value;
                    switch (value.ToUpper())
                    {
                        case "1 BIT":
                            this._extendedGatewayDataFormat = "1.* 1-bit";
                            break;
                        case "2 BIT":
                            this._extendedGatewayDataFormat = "2.* 1-bit controlled";
                            break;
                        case "4 BIT":
                            this._extendedGatewayDataFormat = "3.* 3-bit controlled";
                            break;
                        case "8 BIT":
                            this._extendedGatewayDataFormat = "5.001 8-bit percentage (0..100%)";
                            break;
                        case "1 BYTE":
                            this._extendedGatewayDataFormat = "5.* 8-bit unsigned value";
                            break;
                        case "2 BYTES":
                            this._extendedGatewayDataFormat = "9.* 2-byte float value";
                            break;
                        case "3 BYTES":
                            this._extendedGatewayDataFormat = "10.001 3-byte time";
                            break;
                        case "4 BYTES":
                            this._extendedGatewayDataFormat = "14.* 4-byte float";
                            break;
                        case "6 BYTES":
                        case "8 BYTES":
                        case "10 BYTES":
                        case "12 BYTES":
                            this._extendedGatewayDataFormat = "Unknown";
                            break;
                        case "14 BYTES":
                            this._extendedGatewayDataFormat = "16.* 14-byte character string";
                            break;
                        default:
                            this._extendedGatewayDataFormat = "1.* 1-bit";
                            break;
                    }

                }
            }
            public GroupAddress()
            {
            }
        }

        #endregion

        #region PrivateFunction
        /// <summary>
        /// Returns a table of manufacturer Id to Name from the master file. An absent file gives an
        /// empty table with no error; a parse failure returns whatever was read before it together
        /// with ErrorMessage.
        /// </summary>
        private Hashtable LoadKNXManufacturer(string XmlFile, out string ErrorMessage)
        {
            Hashtable ret = new Hashtable();
            ErrorMessage = "";
            try
            {
                if (File.Exists(XmlFile))
                {
                    XPathDocument doc = new XPathDocument(XmlFile);
                    XPathNavigator navigator = doc.CreateNavigator();

                    // Fallback used when the document declares no default namespace.
                    string strNamespace = "http://knx.org/xml/project/10";
                    // Selects namespace nodes that are not also in scope on the parent element,
                    // i.e. declarations made on each element; among these the unprefixed one (Name
                    // "") is taken, and the last one in document order wins.
                    XPathNodeIterator iteratorNS = navigator.Select("//namespace::*[not(. = ../../namespace::*)]");

                    while (iteratorNS.MoveNext())
                    {
                        if (iteratorNS.Current.Name == "")
                        {
                            strNamespace = iteratorNS.Current.Value;
                        }
                    }
                    //Namespace Manager used to query Xml
                    XmlNamespaceManager NsManager = new XmlNamespaceManager(navigator.NameTable);
                    // Binds prefix "ns" to the detected namespace because XPath 1.0 can't match
                    // default-namespace elements without a prefix.
                    NsManager.AddNamespace("ns", strNamespace);

                    XPathNodeIterator iterator = navigator.Select("/ns:KNX/ns:MasterData/ns:Manufacturers/ns:Manufacturer", NsManager);
                    while (iterator.MoveNext())
                    {
                        // Maps manufacturer Id to name. A duplicate Id keeps the name read last.
                        ret[iterator.Current.GetAttribute("Id", "")] = iterator.Current.GetAttribute("Name", "");
                    }
                }

            }
            catch (Exception err)
            {
                ErrorMessage = "LoadKNXManufacturer exception: " + err.Message;
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, ErrorMessage);
                }
            }

            return ret;
        }
        /// <summary>
        /// Looks up the hardware entry and product of a device in
        /// &lt;projectDir&gt;/&lt;manufacturer&gt;/Hardware.xml, caching each parsed file in
        /// ManufacturerXMLList by path so several devices of one manufacturer parse it once. Out
        /// values stay "" when nothing matches; any exception, such as a missing file or a
        /// ProductRefID without underscores, sets ErrorMessage.
        /// </summary>
        private void FindDeviceDetails(XmlNamespaceManager NsManager, string ProjectDirectory, DeviceInstance CurrentDevice, Hashtable ManufacturerXMLList, out string ApplicationProgram, out string OrderNumber, out string Product, out string ErrorMessage)
        {

            ApplicationProgram = "";
            Product = "";
            OrderNumber = "";
            ErrorMessage = "";
            try
            {
                // Example: ProductRefID "M-0001_H-12_P-34" gives manufacturer "M-0001" and,
                // searching for the next underscore from index 7, hardware "M-0001_H-12". The
                // search from index 7 expects the first underscore to lie before it.
                string strIDManufacturer = CurrentDevice.ProductRefID.Substring(0, CurrentDevice.ProductRefID.IndexOf("_"));
                string strIDHardware = CurrentDevice.ProductRefID.Substring(0, CurrentDevice.ProductRefID.IndexOf("_", 7));
                string FilePath = Path.Combine(ProjectDirectory, strIDManufacturer);
                FilePath = Path.Combine(FilePath, "Hardware.xml");

                XPathNavigator navigator;
                if (ManufacturerXMLList.ContainsKey(FilePath))
                {
                    navigator = (XPathNavigator)ManufacturerXMLList[FilePath];
                }
                else
                {
                    XPathDocument doc = new XPathDocument(FilePath);
                    navigator = doc.CreateNavigator();
                    ManufacturerXMLList.Add(FilePath, navigator);
                }

                // Queries with the project file's NsManager, so elements only match when this file
                // uses the same namespace URI; only the first matching hardware element is read,
                // and its Name becomes the ApplicationProgram text.
                XPathNodeIterator iterator = navigator.Select("/ns:KNX/ns:ManufacturerData/ns:Manufacturer[@RefId='" + strIDManufacturer + "']/ns:Hardware/ns:Hardware[@Id='" + strIDHardware + "']", NsManager);
                if (iterator.Count > 0)
                {
                    iterator.MoveNext();
                    ApplicationProgram = iterator.Current.GetAttribute("Name", "");
                    // The product is searched under the matched hardware element by the full
                    // ProductRefID; its OrderNumber and Text fill OrderNumber and Product, which
                    // later serves as a description fallback.
                    XPathNodeIterator iteratorProduct = iterator.Current.CreateNavigator().Select("ns:Products/ns:Product[@Id='" + CurrentDevice.ProductRefID + "']", NsManager);
                    if (iteratorProduct.Count > 0)
                    {
                        iteratorProduct.MoveNext();
                        OrderNumber = iteratorProduct.Current.GetAttribute("OrderNumber", "");
                        Product = iteratorProduct.Current.GetAttribute("Text", "");
                    }
                }
            }
            catch (Exception err)
            {
                ErrorMessage = "FindDeviceDetails exception: " + err.Message;
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, ErrorMessage);
                }
            }

        }

        /// <summary>
        /// Find from Hardware xml file all attributes of GenericProperty
        /// </summary>
        private void FindGenericPropertyAttributes(string RefId, string CurrentDeviceRefID, XmlNamespaceManager NsManager, string ProjectDirectory, ref Hashtable ManufacturerXMLList, ref Hashtable DevicePropertiesList, out string[] propertyList, out string ErrorMessage)
        {
            // These defaults survive only when no ComObjectRef matches; a matching ComObjectRef
            // overwrites every slot 0 to 10, with "" for each absent attribute.
            propertyList = new string[13];
            propertyList[0] = "Low"; //Priority 
            propertyList[1] = ""; //ObjectSize 
            propertyList[2] = ""; //CommunicationFlag 
            propertyList[3] = ""; //ReadFlag 
            propertyList[4] = ""; //WriteFlag 
            propertyList[5] = ""; //Transmit Flag 
            propertyList[6] = ""; //UpdateFlag 
            propertyList[7] = ""; //Name 
            propertyList[8] = ""; //FunctionText 
            propertyList[9] = "0"; //Number 
            propertyList[10] = ""; //Description
            propertyList[11] = ""; //ApplicationProgram Version
            propertyList[12] = ""; //ApplicationProgram Number
            ErrorMessage = "";
            try
            {
                string strIDManufacturer = "";
                string strIDHardware = "";

                string FilePath = "";
                // Before 5.7 the com object RefId itself starts with the application program id;
                // from 5.7 on it is relative, and the program id comes from CurrentDeviceRefID,
                // which LoadDeviceInstanceByLine derives per device.
                if (!ets57orNext)
                {
                    // Example: RefId "M-0001_A-0012-34-5678_O-3_R-1" gives manufacturer "M-0001",
                    // program "M-0001_A-0012-34-5678" and file
                    // <projectDir>/M-0001/M-0001_A-0012-34-5678.xml.
                    strIDManufacturer = RefId.Substring(0, RefId.IndexOf("_"));
                    strIDHardware = RefId.Substring(0, RefId.IndexOf("_", 7));
                    FilePath = Path.Combine(ProjectDirectory, strIDManufacturer);
                    FilePath = Path.Combine(FilePath, strIDHardware + ".xml");
                }
                else
                {
                    // Example: CurrentDeviceRefID "M-0001_A-0012-34-5678_" with RefId "O-3_R-1"
                    // gives the same file and the full ref id "M-0001_A-0012-34-5678_O-3_R-1".
                    strIDManufacturer = CurrentDeviceRefID.Substring(0, CurrentDeviceRefID.IndexOf("_"));
                    strIDHardware = CurrentDeviceRefID.Substring(0, CurrentDeviceRefID.IndexOf("_", 7));
                    FilePath = Path.Combine(ProjectDirectory, strIDManufacturer);
                    FilePath = Path.Combine(FilePath, strIDHardware + ".xml");

                    string newRefId = strIDHardware + "_" + RefId;

                    // When that file is absent, the program part is cut to its first half plus one
                    // characters and the path and ref id are rebuilt; example: "A-0012-34-5678"
                    // (14 characters) keeps 14/2+1 = 8, becoming "A-0012-3". No second existence
                    // check follows, so a still-absent file throws at XPathDocument below.
                    if (File.Exists(FilePath) == false)
                    {
                        strIDHardware = strIDHardware.Split('_')[0] + "_" + strIDHardware.Split('_')[1].Substring(0, strIDHardware.Split('_')[1].Length / 2 + 1);
                        FilePath = Path.Combine(ProjectDirectory, strIDManufacturer);
                        FilePath = Path.Combine(FilePath, strIDHardware + ".xml");

                        newRefId = strIDHardware + "_" + RefId;
                    }

                    

                    RefId = newRefId;                    
                }

                // Results are cached per program id and ref id in DevicePropertiesList, shared by
                // every device of the import; a hit returns the same array instance, so callers
                // only read it.
                if(DevicePropertiesList.ContainsKey(strIDHardware + "|" + RefId))
                {
                    propertyList = (string[])DevicePropertiesList[strIDHardware + "|" + RefId];
                }else
                {
                    XPathNavigator navigator;
                    if (ManufacturerXMLList.ContainsKey(FilePath))
                    {
                        navigator = (XPathNavigator)ManufacturerXMLList[FilePath];
                    }else
                    {
                        // ManufacturerXMLList holds both Hardware.xml and application program
                        // files, each keyed by full path.
                        XPathDocument doc = new XPathDocument(FilePath);
                        navigator = doc.CreateNavigator();
                        ManufacturerXMLList.Add(FilePath, navigator);
                    }
                    
                    

                    // Program version and number are read even when the ComObjectRef below is not
                    // found, so the device still gets them.
                    XPathNodeIterator iteratorAppPhotogram = navigator.Select("/ns:KNX/ns:ManufacturerData/ns:Manufacturer[@RefId='" + strIDManufacturer + "']/ns:ApplicationPrograms/ns:ApplicationProgram[@Id='" + strIDHardware + "']", NsManager);
                    if (iteratorAppPhotogram.Count > 0)
                    {
                        iteratorAppPhotogram.MoveNext();
                        propertyList[11] = iteratorAppPhotogram.Current.GetAttribute("ApplicationVersion", "").ToString();
                        propertyList[12] = iteratorAppPhotogram.Current.GetAttribute("ApplicationNumber", "").ToString();
                    }

                    // Each pass overwrites all slots, so with several matches the last wins, and
                    // its RefId names the ComObject read next. GetAttribute returns "" for absent
                    // attributes, replacing the Low and 0 defaults.
                    XPathNodeIterator iterator = navigator.Select("/ns:KNX/ns:ManufacturerData/ns:Manufacturer[@RefId='" + strIDManufacturer + "']/ns:ApplicationPrograms/ns:ApplicationProgram[@Id='" + strIDHardware + "']/ns:Static/ns:ComObjectRefs/ns:ComObjectRef[@Id='" + RefId + "']", NsManager);
                    if (iterator.Count > 0)
                    {

                        string strComObject = "";
                        while (iterator.MoveNext())
                        {
                            strComObject = iterator.Current.GetAttribute("RefId", "").ToString();
                            propertyList[0] = iterator.Current.GetAttribute("Priority", "").ToString();
                            propertyList[1] = iterator.Current.GetAttribute("ObjectSize", "").ToString();
                            propertyList[2] = iterator.Current.GetAttribute("CommunicationFlag", "").ToString();
                            propertyList[3] = iterator.Current.GetAttribute("ReadFlag", "").ToString();
                            propertyList[4] = iterator.Current.GetAttribute("WriteFlag", "").ToString();
                            propertyList[5] = iterator.Current.GetAttribute("TransmitFlag", "").ToString();
                            propertyList[6] = iterator.Current.GetAttribute("UpdateFlag", "").ToString();
                            propertyList[7] = iterator.Current.GetAttribute("Name", "").ToString();
                            propertyList[8] = iterator.Current.GetAttribute("FunctionText", "").ToString();
                            propertyList[9] = iterator.Current.GetAttribute("Number", "").ToString();
                            propertyList[10] = iterator.Current.GetAttribute("Text", "").ToString();
                        }

                        // The ComObject only fills slots the ComObjectRef left empty, so values
                        // set on the ref take precedence.
                        iterator = navigator.Select("/ns:KNX/ns:ManufacturerData/ns:Manufacturer[@RefId='" + strIDManufacturer + "']/ns:ApplicationPrograms/ns:ApplicationProgram[@Id='" + strIDHardware + "']/ns:Static/ns:ComObjectTable/ns:ComObject[@Id='" + strComObject + "']", NsManager);
                        if (iterator.Count > 0)
                        {
                            while (iterator.MoveNext())
                            {
                                if (propertyList[0] == "")
                                {
                                    propertyList[0] = iterator.Current.GetAttribute("Priority", "").ToString();
                                }
                                if (propertyList[1] == "")
                                {
                                    propertyList[1] = iterator.Current.GetAttribute("ObjectSize", "").ToString();
                                }
                                if (propertyList[2] == "")
                                {
                                    propertyList[2] = iterator.Current.GetAttribute("CommunicationFlag", "").ToString();
                                }
                                if (propertyList[3] == "")
                                {
                                    propertyList[3] = iterator.Current.GetAttribute("ReadFlag", "").ToString();
                                }
                                if (propertyList[4] == "")
                                {
                                    propertyList[4] = iterator.Current.GetAttribute("WriteFlag", "").ToString();
                                }
                                if (propertyList[5] == "")
                                {
                                    propertyList[5] = iterator.Current.GetAttribute("TransmitFlag", "").ToString();
                                }
                                if (propertyList[6] == "")
                                {
                                    propertyList[6] = iterator.Current.GetAttribute("UpdateFlag", "").ToString();
                                }
                                if (propertyList[7] == "")
                                {
                                    propertyList[7] = iterator.Current.GetAttribute("Name", "").ToString();
                                }
                                if (propertyList[8] == "")
                                {
                                    propertyList[8] = iterator.Current.GetAttribute("FunctionText", "").ToString();
                                }
                                if (propertyList[9] == "")
                                {
                                    propertyList[9] = iterator.Current.GetAttribute("Number", "").ToString();
                                }
                                // Number falls back to "0" when both sources leave it empty, so
                                // the later Convert.ToInt32 calls get a number.
                                if (propertyList[9] == "")
                                {
                                    propertyList[9] = "0";
                                }
                                if (propertyList[10] == "")
                                {
                                    propertyList[10] = iterator.Current.GetAttribute("Text", "").ToString();
                                }
                            }
                        }
                    }
                    
                    // Caches even an all-default result, so a ComObjectRef that isn't found is not
                    // searched again; an exception before this line caches nothing.
                    DevicePropertiesList.Add(strIDHardware + "|" + RefId, propertyList);
                }

                

            }
            catch (Exception err)
            {
                ErrorMessage = "FindGenericPropertyAttributes exception: " + err.Message;
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Walks one topology Area: for each Line it reads devices from each Segment when the line
        /// has segments, otherwise from the line itself. Errors inside one line do not stop the
        /// others, and ErrorMessage keeps only the last call's message.
        /// </summary>
        private void LoadDeviceInstanceByArea(XPathNavigator Node, XmlNamespaceManager NsManager, string ProjectDirectory, ref Hashtable KNXManufacturer, ref Hashtable DeviceInstanceList, ref Hashtable GroupAddressRefList, ref BIG.Static.BIG.BIGHashTable RelatedGroupAddress, ref Hashtable ManufacturerXMLList, ref Hashtable ManufacturerDevicePropertiesList, out string ErrorMessage)
        {
            string AddressArea = "";
            string AddressLine = "";

            ErrorMessage = "";
            try
            {
                // The area number as text, later the first part of each physical address.
                AddressArea = Node.GetAttribute("Address", "").ToString();
                XPathNodeIterator iteratorLine = Node.Select("ns:Line", NsManager);

                if (iteratorLine.Count > 0)
                {

                    while (iteratorLine.MoveNext())
                    {
                        AddressLine = iteratorLine.Current.GetAttribute("Address", "").ToString();
                        if (createLog)
                        {
                            bigLogger.Log(LogLevelInfo, "LoadDeviceInstanceByArea: " + AddressArea + "/" + AddressLine);
                        }
                        // Segments hold devices in place of the line; passing the segment iterator
                        // works because LoadDeviceInstanceByLine only reads its Current node.
                        XPathNodeIterator iteratorSegment = iteratorLine.Current.Select("ns:Segment", NsManager);
                        if (iteratorSegment.Count > 0)
                        {
                            while (iteratorSegment.MoveNext())
                            {
                                LoadDeviceInstanceByLine(AddressArea, AddressLine, iteratorSegment, Node, NsManager, ProjectDirectory, ref KNXManufacturer, ref DeviceInstanceList, ref GroupAddressRefList, ref RelatedGroupAddress, ref ManufacturerXMLList, ref ManufacturerDevicePropertiesList, out ErrorMessage);
                            }
                        }
                        else
                        {
                            LoadDeviceInstanceByLine(AddressArea, AddressLine, iteratorLine, Node, NsManager, ProjectDirectory, ref KNXManufacturer, ref DeviceInstanceList, ref GroupAddressRefList, ref RelatedGroupAddress, ref ManufacturerXMLList, ref ManufacturerDevicePropertiesList, out ErrorMessage);
                        }

                    }
                }
            }
            catch (Exception err)
            {
                ErrorMessage = "LoadDeviceInstanceByArea exception: " + err.Message;
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Parses every DeviceInstance under the current node of iteratorLine into a DeviceInstance
        /// with its com objects and their group-address links, adding to DeviceInstanceList,
        /// GroupAddressRefList and RelatedGroupAddress. Any exception ends the loop for this line
        /// with ErrorMessage set; devices added before it stay.
        /// </summary>
        public void LoadDeviceInstanceByLine(string addressArea, string addressLine, XPathNodeIterator iteratorLine, XPathNavigator Node, XmlNamespaceManager NsManager, string ProjectDirectory, ref Hashtable KNXManufacturer, ref Hashtable DeviceInstanceList, ref Hashtable GroupAddressRefList, ref BIG.Static.BIG.BIGHashTable RelatedGroupAddress, ref Hashtable ManufacturerXMLList, ref Hashtable ManufacturerDevicePropertiesList, out string ErrorMessage)
        {
            ErrorMessage = "";
            try
            {
                XPathNodeIterator iteratorDevice = iteratorLine.Current.Select("ns:DeviceInstance", NsManager);

                if (iteratorDevice.Count > 0)
                {
                    // Receives the cached property array from FindGenericPropertyAttributes; see
                    // its index layout there.
                    string[] gooudProperty;
                    while (iteratorDevice.MoveNext())
                    {
                        DeviceInstance CurrentDevice = new DeviceInstance();
                        // Example: area "1", line "2" and device Address "15" give physical
                        // address "1.2.15", the key later used to match database devices.
                        CurrentDevice.Address = addressArea + "." + addressLine + "." + iteratorDevice.Current.GetAttribute("Address", "").ToString();
                        CurrentDevice.Hardware2ProgramRefID = iteratorDevice.Current.GetAttribute("Hardware2ProgramRefId", "").ToString();
                        CurrentDevice.ProductRefID = iteratorDevice.Current.GetAttribute("ProductRefId", "").ToString();

                        // Manufacturer name from the master table, keyed by the part before the
                        // first underscore; an id absent from the table gives null, ToString
                        // throws and this line's loop ends.
                        CurrentDevice.Manufacturer = KNXManufacturer[CurrentDevice.ProductRefID.Substring(0, CurrentDevice.ProductRefID.IndexOf("_"))].ToString();
                        CurrentDevice.Description = iteratorDevice.Current.GetAttribute("Name", "").ToString();

                        // Description falls back from Name to the Description attribute to the
                        // product text found below, then has line breaks turned into spaces.
                        if (CurrentDevice.Description.Length == 0)
                        {
                            CurrentDevice.Description = iteratorDevice.Current.GetAttribute("Description", "").ToString();
                        }

                        // Fills the catalog fields directly on the device through out arguments;
                        // its ErrorMessage is overwritten by later calls in this loop.
                        FindDeviceDetails(NsManager, ProjectDirectory, CurrentDevice, ManufacturerXMLList, out CurrentDevice.ApplicationProgram, out CurrentDevice.OrderNumber, out CurrentDevice.Product, out ErrorMessage);
                        if (CurrentDevice.Description.Length == 0)
                        {
                            CurrentDevice.Description = CurrentDevice.Product;
                        }
                        CurrentDevice.Description = CurrentDevice.Description.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");

                        if (createLog)
                        {
                            bigLogger.Log(LogLevelInfo, "ADD DEVICE " + CurrentDevice.Description + " (" + CurrentDevice.Address + ")");
                        }

                        // pRefId is the program prefix FindGenericPropertyAttributes needs in 5.7+
                        // mode; before 5.7 it is computed but not used there.
                        XPathNodeIterator iteratorComObject = iteratorDevice.Current.Select("ns:ParameterInstanceRefs/ns:ParameterInstanceRef", NsManager);
                        string pRefId = "";

                        if (iteratorComObject.Count > 0 && !ets57orNext)
                        {
                            if (iteratorComObject.MoveNext())
                            {
                                pRefId = iteratorComObject.Current.GetAttribute("RefId", "");
                            }
                        }
                        else if (ets57orNext)
                        {
                            if (iteratorComObject.Count > 0)
                            {
                                if (iteratorComObject.MoveNext())
                                {
                                    // Keeps the first two underscore parts of the first
                                    // ParameterInstanceRef; example:
                                    // "M-0001_A-0012-34-5678_P-1_R-2" gives
                                    // "M-0001_A-0012-34-5678_".
                                    pRefId = iteratorComObject.Current.GetAttribute("RefId", "").Split('_')[0] + "_" + iteratorComObject.Current.GetAttribute("RefId", "").Split('_')[1] + "_";
                                }
                            }
                            else
                            {
                                // Without parameter refs the prefix is rebuilt from
                                // Hardware2ProgramRefId; example: "M-0001_H-12_HP-0012-34-5678"
                                // gives "M-0001" + "_A-" + "0012-34-5678" + "_", the same form as
                                // above.
                                pRefId = iteratorDevice.Current.GetAttribute("Hardware2ProgramRefId", "").ToString();
                                string[] hardToProgRef = pRefId.Split('_');
                                pRefId = hardToProgRef[0] + "_A-" + hardToProgRef[hardToProgRef.Length - 1].Substring(hardToProgRef[hardToProgRef.Length - 1].IndexOf('-') + 1) + "_";
                            }
                        }


                        XPathNodeIterator iteratorComObjectRef = iteratorDevice.Current.Select("ns:ComObjectInstanceRefs/ns:ComObjectInstanceRef", NsManager);

                        if (iteratorComObjectRef.Count > 0)
                        {
                             

                            while (iteratorComObjectRef.MoveNext())
                            {

                                ComObjectInstanceRef CurrentComObj = new ComObjectInstanceRef();
                                CurrentComObj.IsActive = false;
                                
                                // An absent IsActive attribute counts as active, as does "1".
                                if(iteratorComObjectRef.Current.GetAttribute("IsActive", "") == "1" || iteratorComObjectRef.Current.GetAttribute("IsActive", "") == "")
                                    CurrentComObj.IsActive = true;
                                

                                gooudProperty = new string[11];
                                FindGenericPropertyAttributes(iteratorComObjectRef.Current.GetAttribute("RefId", ""), pRefId, NsManager, ProjectDirectory, ref ManufacturerXMLList, ref ManufacturerDevicePropertiesList, out gooudProperty, out ErrorMessage);

                                
                                // A lookup error skips the whole com object: it is not added to
                                // the device and links no addresses.
                                if (ErrorMessage == "")
                                {
                                    CurrentComObj.GatewayDataFormat = gooudProperty[1];
                                    // Priority goes through the setter, so "" from the program
                                    // becomes "Low", and the instance override below can raise it
                                    // but cannot lower a High or Alarm value.
                                    CurrentComObj.Priority = gooudProperty[0];
                                    CurrentComObj.CommunicationFlag = gooudProperty[2];
                                    CurrentComObj.ReadFlag = gooudProperty[3];
                                    CurrentComObj.WriteFlag = gooudProperty[4];
                                    CurrentComObj.TransmitFlag = gooudProperty[5];
                                    CurrentComObj.UpdateFlag = gooudProperty[6];
                                    CurrentComObj.Name = gooudProperty[7];
                                    CurrentComObj.FunctionText = gooudProperty[8];
                                    CurrentComObj.Number = gooudProperty[9];
                                    CurrentComObj.Description = gooudProperty[10];
                                    // Program version and application number come from whichever
                                    // com object is read last. A value that is empty (program not
                                    // found) or not an integer gives 0.
                                    int.TryParse(gooudProperty[11], out CurrentDevice.ProgramVersion);
                                    int.TryParse(gooudProperty[12], out CurrentDevice.DeviceType);

                                    // Each non-empty attribute on the device's
                                    // ComObjectInstanceRef overrides the program value; empty ones
                                    // keep it.
                                    if (iteratorComObjectRef.Current.GetAttribute("Priority", "") != string.Empty)
                                        CurrentComObj.Priority = iteratorComObjectRef.Current.GetAttribute("Priority", "").ToString();

                                    if (iteratorComObjectRef.Current.GetAttribute("CommunicationFlag", "") != string.Empty)
                                        CurrentComObj.CommunicationFlag = iteratorComObjectRef.Current.GetAttribute("CommunicationFlag", "");

                                    if (iteratorComObjectRef.Current.GetAttribute("ReadFlag", "") != string.Empty)
                                        CurrentComObj.ReadFlag = iteratorComObjectRef.Current.GetAttribute("ReadFlag", "");

                                    if (iteratorComObjectRef.Current.GetAttribute("WriteFlag", "") != string.Empty)
                                        CurrentComObj.WriteFlag = iteratorComObjectRef.Current.GetAttribute("WriteFlag", "");

                                    if (iteratorComObjectRef.Current.GetAttribute("TransmitFlag", "") != string.Empty)
                                        CurrentComObj.TransmitFlag = iteratorComObjectRef.Current.GetAttribute("TransmitFlag", "");

                                    if (iteratorComObjectRef.Current.GetAttribute("UpdateFlag", "") != string.Empty)
                                        CurrentComObj.UpdateFlag = iteratorComObjectRef.Current.GetAttribute("UpdateFlag", "");

                                    // The instance ObjectSize is used only when the program
                                    // supplied no size.
                                    if (CurrentComObj.GatewayDataFormat == "" && iteratorComObjectRef.Current.GetAttribute("ObjectSize", "") != string.Empty)
                                        CurrentComObj.GatewayDataFormat = iteratorComObjectRef.Current.GetAttribute("ObjectSize", "");
                                    // Send connectors: the first com object seen for an address
                                    // sets its format and priority, later ones replace only the
                                    // priority. The last Send becomes the object's
                                    // SendGroupAddress.
                                    XPathNodeIterator iteratorComObj = iteratorComObjectRef.Current.Select("ns:Connectors/ns:Send", NsManager);
                                    if (iteratorComObj.Count > 0)
                                    {
                                        while (iteratorComObj.MoveNext())
                                        {
                                            if (GroupAddressRefList.ContainsKey(iteratorComObj.Current.GetAttribute("GroupAddressRefId", "")) == false)
                                            {
                                                GroupAddress NewGroupAddr = new GroupAddress();
                                                NewGroupAddr.GatewayDataFormat = CurrentComObj.GatewayDataFormat;
                                                NewGroupAddr.Priority = CurrentComObj.Priority;
                                                GroupAddressRefList.Add(iteratorComObj.Current.GetAttribute("GroupAddressRefId", ""), NewGroupAddr);
                                            }
                                            else
                                            {
                                                ((GroupAddress)GroupAddressRefList[iteratorComObj.Current.GetAttribute("GroupAddressRefId", "")]).Priority = CurrentComObj.Priority;
                                            }
                                            CurrentComObj.SendGroupAddress = iteratorComObj.Current.GetAttribute("GroupAddressRefId", "");
                                        }
                                    }


                                    // Receive connectors are read after Send so SendGroupAddress
                                    // is already known; each receive address is then recorded as
                                    // related to that send address, and LoadRelatedGroupAddress
                                    // later reads each send key's values as a list.
                                    iteratorComObj = iteratorComObjectRef.Current.Select("ns:Connectors/ns:Receive", NsManager);
                                    if (iteratorComObj.Count > 0)
                                    {
                                        while (iteratorComObj.MoveNext())
                                        {
                                            if (GroupAddressRefList.ContainsKey(iteratorComObj.Current.GetAttribute("GroupAddressRefId", "")) == false)
                                            {
                                                GroupAddress NewGroupAddr = new GroupAddress();
                                                NewGroupAddr.GatewayDataFormat = CurrentComObj.GatewayDataFormat;
                                                NewGroupAddr.Priority = CurrentComObj.Priority;
                                                GroupAddressRefList.Add(iteratorComObj.Current.GetAttribute("GroupAddressRefId", ""), NewGroupAddr);
                                            }
                                            else
                                            {
                                                ((GroupAddress)GroupAddressRefList[iteratorComObj.Current.GetAttribute("GroupAddressRefId", "")]).Priority = CurrentComObj.Priority;
                                            }
                                            // A receive on an object without a send address is
                                            // kept in ReceiveGroupAddresses but not recorded as
                                            // related.
                                            if (CurrentComObj.SendGroupAddress != null)
                                                RelatedGroupAddress.Add(CurrentComObj.SendGroupAddress, iteratorComObj.Current.GetAttribute("GroupAddressRefId", ""));

                                            CurrentComObj.ReceiveGroupAddresses.Add(iteratorComObj.Current.GetAttribute("GroupAddressRefId", ""));
                                        }
                                    }


                                    // Keyed by the instance RefId; a repeated RefId within one
                                    // device makes Hashtable.Add throw. The object is stored by
                                    // reference, so the Links handling below still updates it.
                                    CurrentDevice.ComObjectInstanceRefID.Add(iteratorComObjectRef.Current.GetAttribute("RefId", ""), CurrentComObj);

                                    // Links lists connections as space-separated group-address ids
                                    // relative to the project.
                                    string LinksList = iteratorComObjectRef.Current.GetAttribute("Links", "");
                                    if (LinksList != "")
                                    {
                                        string[] arrGAddr = LinksList.Split(' ');
                                        for (int i = 0; i < arrGAddr.Length; i++)
                                        {
                                            // Prefixes each link with the device Id's part before
                                            // its first underscore; example: device Id
                                            // "P-0123-0_DI-5" and link "GA-7" give
                                            // "P-0123-0_GA-7".
                                            String groupAddr = iteratorDevice.Current.GetAttribute("Id", "").Substring(0, iteratorDevice.Current.GetAttribute("Id", "").IndexOf("_")) + "_" + arrGAddr[i];
                                            if (GroupAddressRefList.ContainsKey(groupAddr) == false)
                                            {
                                                GroupAddress NewGroupAddr = new GroupAddress();
                                                NewGroupAddr.GatewayDataFormat = CurrentComObj.GatewayDataFormat;
                                                NewGroupAddr.Priority = CurrentComObj.Priority;
                                                GroupAddressRefList.Add(groupAddr, NewGroupAddr);
                                            }
                                            else
                                            {
                                                ((GroupAddress)GroupAddressRefList[groupAddr]).Priority = CurrentComObj.Priority;
                                            }
                                            // The first link takes the send role, and every
                                            // further link is a receive address related to it.
                                            if (i == 0)
                                                CurrentComObj.SendGroupAddress = groupAddr;
                                            else
                                            {
                                                if (CurrentComObj.SendGroupAddress != null)
                                                    RelatedGroupAddress.Add(CurrentComObj.SendGroupAddress, groupAddr);
                                                
                                                CurrentComObj.ReceiveGroupAddresses.Add(groupAddr);

                                            }

                                        }
                                    }

                                }

                            }
                        }
                        // A device Id seen twice, even across data files, makes Add throw, since
                        // DeviceInstanceList is shared by all files.
                        DeviceInstanceList.Add(iteratorDevice.Current.GetAttribute("Id", "").ToString(), CurrentDevice);

                    }
                }

            }
            catch (Exception err)
            {
                ErrorMessage = "LoadDeviceInstanceByLine exception: " + err.Message;
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, ErrorMessage);
                }

            }
        }

        /// <summary>
        /// Recursively mirrors one group range into tree nodes and loads every group address under
        /// it, creating or updating its address record and tree node, and records each address in
        /// GroupAddressLoaded by its GroupAddress Id. It has no catch of its own, so an exception
        /// here ends ImportETS4Project through that method's catch.
        /// </summary>
        private void FindGroupAddressDetails(XPathNavigator Node, XmlNamespaceManager NsManager, int ParentNodeID, string MainName, string MiddleName, int LevelNumber, ref Hashtable GroupAddressRefList, ref Hashtable GroupAddressLoaded)
        {
            // strName is the FullName prefix: MainName plus, below the top, the immediate parent's
            // node name. Example: ranges Lights > Floor1 > Room give "Lights" for Floor1's
            // children, "Lights.Floor1" inside Floor1 and "Lights.Room" inside Room, so only main
            // and immediate parent appear.
            string strName = MainName;

            if (MiddleName.Length > 0)
                strName += "." + MiddleName;

            string strSubTreeName;

            XPathNodeIterator iterator = Node.Select("ns:GroupRange", NsManager);
            if (iterator.Count > 0)
            {
                while (iterator.MoveNext())
                {
                    strSubTreeName = iterator.Current.GetAttribute("Name", "").ToString();
                    // In free style (level 255) names carry their handle range, for example "[2048
                    // - 2303] Lights".
                    if (LevelNumber == 255)
                        strSubTreeName = "[" + iterator.Current.GetAttribute("RangeStart", "").ToString() + " - " + iterator.Current.GetAttribute("RangeEnd", "").ToString() + "] " + strSubTreeName;
                    strSubTreeName = strSubTreeName.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
                    // The sub-range node's handle is the second '/' part of the range start
                    // address.
                    string[] newAddress = KNX.HandleToAddress(Convert.ToInt32(iterator.Current.GetAttribute("RangeStart", "")), LevelNumber, BIG.Static.Enum.AddressKind.KNXGroupAddress).Split('/');
                    BIG.Database.Classes.BIGTreeNodeDB subTreeNode = SharedFunctions.CreateNewTreeNode(strSubTreeName, Convert.ToInt32(newAddress[1]), currentFalconGatewayInstanceGuid, ParentNodeID, strName, -1, useDB, ref bigLogger, ref bigQuery);
                    if (iterator.Current.HasChildren)
                    {
                        // Recursion happens only when the range has child elements, with this node
                        // as parent and its name as MiddleName.
                        FindGroupAddressDetails(iterator.Current, NsManager, subTreeNode.ID, MainName, subTreeNode.NodeName, LevelNumber, ref GroupAddressRefList, ref GroupAddressLoaded);
                    }


                }
            }


            bool insertIntoAddress = false;
            iterator = Node.Select("ns:GroupAddress", NsManager);
            if (iterator.Count > 0)
            {
                while (iterator.MoveNext())
                {

                    insertIntoAddress = false;

                    string addr = iterator.Current.GetAttribute("Address", "").ToString();
                    // The Address attribute is the numeric handle; two- and three-level styles
                    // convert it to text form, while free style keeps the number as text.
                    Int32 intAddr = Convert.ToInt32(addr);

                    if (LevelNumber == 2 || LevelNumber == 3)
                    {
                        addr = KNX.HandleToAddress(intAddr, LevelNumber, BIG.Static.Enum.AddressKind.KNXGroupAddress);
                    }

                    String gPriority = "Low";
                    String gFormat = "";
                    // With no com-object data at all, addresses get Low and an empty format;
                    // otherwise an address no com object links to gets Low and the 1-bit label,
                    // since the Hashtable indexer returns null for a missing key.
                    if (GroupAddressRefList.Count > 0)
                    {
                        GroupAddress gAddr = (GroupAddress)GroupAddressRefList[iterator.Current.GetAttribute("Id", "")];
                        if (gAddr != null)
                        {
                            gPriority = gAddr.Priority;
                            gFormat = gAddr.GatewayDataFormat;
                        }
                        else
                        {
                            gPriority = "Low";
                            gFormat = "1.* 1-bit";
                        }
                    }

                    Int32 idDevKindByDPT = 0;
                    // The device kind follows the default for the format; a format without a
                    // default gets the "Unknown" kind and an error log line.
                    if (useDB)
                    {
                        BIG.Database.Classes.BIGDeviceKindDB deviceKind;
                        if (bigQuery.GetDeviceKindDefaultByDPT(gFormat, out deviceKind) == false)
                        {
                            if (createLog)
                            {
                                bigLogger.Log(LogLevelError, "LoadFromESFFile: Unable to find default device kind for DPT '" + gFormat + "'. Assign 'Unknown' device kind.");
                            }
                            idDevKindByDPT = bigQuery.GetIDDeviceKindByGatewayDataFormat("Unknown");
                        }
                        else
                        {
                            idDevKindByDPT = deviceKind.ID;
                        }
                    }

                    BIG.Database.Classes.BIGAddressDB currentAddress = null;
                    // Existing address in this gateway instance: a user-locked one is left
                    // untouched; otherwise its prior device kind and confirmation flag are backed
                    // up, then name and priority are refreshed.
                    if (useDB && bigQuery.GetAddressByInstanceGUIDAndAddress(addr, currentFalconGatewayInstanceGuid, out currentAddress))
                    {
                        if (currentAddress.UserLocked == false)
                        {
                            // Only the first sighting is backed up, so the pre-import values
                            // survive when the same address appears again.
                            if (backupAddressData.ContainsKey(currentAddress.Address) == false)
                            {
                                backupAddressData.Add(currentAddress.Address, currentAddress.IDDeviceKind + "|" + currentAddress.RequireConfirmation);
                            }
                            currentAddress.Name = iterator.Current.GetAttribute("Name", "").ToString().Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
                            currentAddress.Priority = gPriority;
                            // A format change, or an address still awaiting confirmation, resets
                            // the device kind to the format default and records the address once
                            // in resetAddress.
                            if (currentAddress.GatewayDataFormat != gFormat || currentAddress.RequireConfirmation == 1)
                            {
                                currentAddress.IDDeviceKind = idDevKindByDPT;
                                if (resetAddress.Contains(currentAddress.Address) == false)
                                    resetAddress.Add(currentAddress.Address);
                            }
                            currentAddress.RequireConfirmation = 1;
                            // Related addresses are cleared here and rebuilt by
                            // LoadRelatedGroupAddress after all ranges of the installation are
                            // read.
                            currentAddress.RelatedAddresses = null;


                        }
                    }
                    else
                    {
                        insertIntoAddress = true;
                        // Without a database every address counts as new and is built with an
                        // empty connection string.
                        if (!useDB)
                        {
                            currentAddress = new BIG.Database.Classes.BIGAddressDB(ref bigLogger, "", false);
                        }
                        else
                        {
                            currentAddress = new BIG.Database.Classes.BIGAddressDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                        }

                        currentAddress.Address = addr;
                        currentAddress.Name = iterator.Current.GetAttribute("Name", "").ToString().Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
                        currentAddress.IDDeviceKind = idDevKindByDPT;
                        currentAddress.Priority = gPriority;
                        currentAddress.RequireConfirmation = 1;
                        currentAddress.InstanceGUID = currentFalconGatewayInstanceGuid;
                    }



                    // These defaults apply to new and unlocked addresses on every import.
                    if (currentAddress.UserLocked == false)
                    {
                        currentAddress.Updated = true;
                        currentAddress.Active = true;
                        currentAddress.ReadOnly = true;
                        currentAddress.Displayed = true;
                        currentAddress.ReadInterval = 0;
                    }
                    // Keyed by GroupAddress Id; a repeated Id makes Add throw, which aborts the
                    // import through ImportETS4Project's catch.
                    GroupAddressLoaded.Add(iterator.Current.GetAttribute("Id", ""), currentAddress);

                    if (useDB)
                    {
                        // Locked addresses are not saved, but they still take part in the
                        // tree-node update below.
                        if (currentAddress.UserLocked == false)
                            currentAddress.SaveChanges(CurrentUserLogged.Username, false);

                        // Only inserts that produced a valid ID (> -1) are tracked for
                        // UpdateAddressesSetServiceRead.
                        if (insertIntoAddress && currentAddress.ID > -1)
                            idAddressesCreated.Add(currentAddress.ID);

                        BIG.Database.Classes.BIGTreeNodeDB node;
                        // An existing node under this parent is rewritten only when parent, handle
                        // or name changed; either way InLastETSProject is set to true and saved.
                        if (bigQuery.GetTreeNodeByIDAddress(currentAddress.ID, ParentNodeID, out node) == true)
                        {
                            if (node.IDParentTreeNode != ParentNodeID || node.Handle != intAddr || node.NodeName != currentAddress.Name)
                            {
                                node.Handle = intAddr;
                                node.NodeName = currentAddress.Name;
                                if (strName.Length > 0)
                                    node.FullName = strName + "." + node.NodeName;
                                else
                                    node.FullName = node.NodeName;

                                node.IDParentTreeNode = ParentNodeID;
                                node.InLastETSProject = true;
                                node.SaveChanges(CurrentUserLogged.Username);
                            }
                            else
                            {
                                node.InLastETSProject = true;
                                node.SaveChanges(CurrentUserLogged.Username);
                            }

                        }
                        else
                        {
                            // No node for this address under this parent yet, so a leaf is created
                            // with FullName built from strName.
                            node = SharedFunctions.CreateNewTreeNode(currentAddress.Name, intAddr, currentFalconGatewayInstanceGuid, ParentNodeID, strName, currentAddress.ID, useDB, ref bigLogger, ref bigQuery);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// For each send address loaded in this installation, appends the address texts of its
        /// related receive addresses to RelatedAddresses, space-separated, and saves. Example: send
        /// A with related B and C ends with "&lt;B&gt; &lt;C&gt;". A related id absent from
        /// GroupAddressLoaded gives null and throws, with no catch here.
        /// </summary>
        private void LoadRelatedGroupAddress(ref Hashtable GroupAddressLoaded, ref BIG.Static.BIG.BIGHashTable RelatedGroupAddress)
        {

            foreach (string addrRefId in RelatedGroupAddress.Keys)
            {
                // RelatedGroupAddress spans all installations and data files, so keys loaded in
                // other installations are skipped here.
                if (GroupAddressLoaded.ContainsKey(addrRefId))
                {
                    ArrayList ListRelAddr = (ArrayList)RelatedGroupAddress[addrRefId];
                    if (ListRelAddr.Count > 0)
                    {
                        BIG.Database.Classes.BIGAddressDB AddrSend = (BIG.Database.Classes.BIGAddressDB)GroupAddressLoaded[addrRefId];
                        for (int i = 0; i < ListRelAddr.Count; i++)
                        {
                            BIG.Database.Classes.BIGAddressDB AddrRelated = (BIG.Database.Classes.BIGAddressDB)GroupAddressLoaded[ListRelAddr[i]];
                            // FindGroupAddressDetails cleared RelatedAddresses on unlocked
                            // addresses, so the first related address starts the list.
                            if (AddrSend.RelatedAddresses == null)
                                AddrSend.RelatedAddresses = AddrRelated.Address;
                            else
                                AddrSend.RelatedAddresses = AddrSend.RelatedAddresses + " " + AddrRelated.Address;
                            
                        }
                        AddrSend.SaveChanges(CurrentUserLogged.Username, false);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the location tree recursively. Container types map to areas found by name under
        /// the parent or created, and recursion continues with that area as parent; room-like types
        /// map to environments linked to the parent area, whose DeviceInstanceRef children become
        /// devices linked to the environment. Types matching no case are skipped together with
        /// their whole subtree.
        /// </summary>
        private void FindBuildingPartDetails(List<BIG.Database.Classes.BIGEnvironmentAreaDB> envAreaRelation, XPathNavigator node, XmlNamespaceManager nsManager, int parentAreaID, ref Hashtable DeviceInstanceList, ref Hashtable GroupAddressRefList, out string ErrorMessage)
        {
            ErrorMessage = "";
            // Older files nest BuildingPart elements and newer ones Space; only one of the two is
            // read at each level.
            XPathNodeIterator iterator = node.Select("ns:BuildingPart", nsManager);
            if (iterator.Count <= 0)
                iterator = node.Select("ns:Space", nsManager);
            try
            {
                string BuildingPartType = "";
                while (iterator.MoveNext())
                {

                    // Type is compared upper-cased, so "Floor" and "FLOOR" match alike.
                    BuildingPartType = iterator.Current.GetAttribute("Type", "").ToString().ToUpper();
                    switch (BuildingPartType)
                    {
                        case "BUILDING":
                        case "BUILDINGPART":
                        case "FLOOR":
                        case "AREA":
                        case "GROUND":

                            BIG.Database.Classes.BIGAreaDB bigArea;
                            // A name match in another gateway instance does not count, so a new
                            // area is created for this one.
                            if (bigQuery.GetAreaByDescriptionAndParentID(iterator.Current.GetAttribute("Name", "").ToString(), parentAreaID, out bigArea) == false || bigArea.InstanceGuid != currentFalconGatewayInstanceGuid)
                            {
                                BIG.Database.Classes.BIGAreaDB newBigArea = new BIG.Database.Classes.BIGAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                newBigArea.AreaDescription = iterator.Current.GetAttribute("Name", "").ToString();
                                newBigArea.CustomAreaDescription = newBigArea.AreaDescription;
                                newBigArea.InstanceGuid = currentFalconGatewayInstanceGuid;
                                // -1 means top level; the new area then gets no parent.
                                if (parentAreaID > -1)
                                {
                                    newBigArea.ParentArea = parentAreaID;
                                }
                                switch (BuildingPartType)
                                {
                                    case "BUILDING":
                                        newBigArea.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.ETS_ENV_BUILDING;
                                        break;
                                    case "BUILDINGPART":
                                        newBigArea.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.ETS_ENV_BUILDINGPART;
                                        break;
                                    case "FLOOR":
                                        newBigArea.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.ETS_ENV_FLOOR;
                                        break;
                                    case "AREA":
                                        newBigArea.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.ETS_ENV_AREA;
                                        break;
                                    case "GROUND":
                                        newBigArea.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.ETS_ENV_GROUND;
                                        break;
                                }

                                newBigArea.SaveChanges(CurrentUserLogged.Username);
                                bigArea = newBigArea;
                            }
                            // Children of a container are walked with this area as their parent.
                            FindBuildingPartDetails(envAreaRelation, iterator.Current, nsManager, bigArea.ID, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);
                            break;
                        case "ROOM":
                        case "STAIRWAY":
                        case "CORRIDOR":
                        case "DISTRIBUTIONBOARD":
                            // Children of a room-like part are walked first with the same parent
                            // area, so nested parts attach to the room's area rather than to the
                            // room.
                            FindBuildingPartDetails(envAreaRelation, iterator.Current, nsManager, parentAreaID, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);
                            BIG.Database.Classes.BIGEnvironmentDB bigEnv;
                            // Lookup is by name within the instance, not by position in the tree.
                            if (bigQuery.GetEnvironmentByDescription(currentFalconGatewayInstanceGuid, iterator.Current.GetAttribute("Name", "").ToString(), out bigEnv) == true)
                            {
                                // In non-hotel mode an existing Room environment is turned into a
                                // general space.
                                if (isHotelVersion == false && bigEnv.TypeEnvironment == BIG.Static.Enum.EnvironmentType.ET_Room)
                                {
                                    bigEnv.TypeEnvironment = BIG.Static.Enum.EnvironmentType.ET_GeneralSpace;
                                    bigEnv.SaveChanges(CurrentUserLogged.Username);
                                }
                                // Links to the parent area only when there is one (> 0) and the
                                // relations loaded at the start of the import don't already
                                // contain the pair.
                                if (parentAreaID > 0 && SharedFunctions.EnvironmentAreaRelationExist(ref envAreaRelation, parentAreaID, bigEnv.ID) == false)
                                {

                                    BIG.Database.Classes.BIGEnvironmentAreaDB envArea = new BIG.Database.Classes.BIGEnvironmentAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                    envArea.IDArea = parentAreaID;
                                    envArea.IDEnvironment = bigEnv.ID;
                                    envArea.SaveChanges(CurrentUserLogged.Username);
                                }
                            }
                            else
                            {

                                BIG.Database.Classes.BIGEnvironmentDB newBigEnv = new BIG.Database.Classes.BIGEnvironmentDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                newBigEnv.EnvironmentDescription = iterator.Current.GetAttribute("Name", "").ToString();
                                // NRoom is the last numberOfCharOfNRoom characters, trimmed and
                                // left-padded with '0'. Example with 3: "Room 12" gives " 12",
                                // then "12", then "012"; "Room 105" gives "105"; a name of 3 or
                                // fewer characters such as "B1" is used whole.
                                if (newBigEnv.EnvironmentDescription.Length > numberOfCharOfNRoom)
                                    newBigEnv.NRoom = newBigEnv.EnvironmentDescription.Substring(newBigEnv.EnvironmentDescription.Length - numberOfCharOfNRoom).Trim().PadLeft(numberOfCharOfNRoom, '0');
                                else
                                    newBigEnv.NRoom = newBigEnv.EnvironmentDescription;
                                newBigEnv.IDTimeSlotDefault = 1;
                                // Hotel mode keeps ROOM as a room; otherwise only distribution
                                // boards keep their own type and everything else is a general
                                // space.
                                if (isHotelVersion)
                                {
                                    if (iterator.Current.GetAttribute("Type", "").ToString().ToUpper() == "ROOM")
                                        newBigEnv.TypeEnvironment = BIG.Static.Enum.EnvironmentType.ET_Room;
                                    else if (iterator.Current.GetAttribute("Type", "").ToString().ToUpper() == "DISTRIBUTIONBOARD")
                                        newBigEnv.TypeEnvironment = BIG.Static.Enum.EnvironmentType.ET_DistributionBoard;
                                    else
                                        newBigEnv.TypeEnvironment = BIG.Static.Enum.EnvironmentType.ET_GeneralSpace;
                                }
                                else
                                {
                                    if (iterator.Current.GetAttribute("Type", "").ToString().ToUpper() == "DISTRIBUTIONBOARD")
                                        newBigEnv.TypeEnvironment = BIG.Static.Enum.EnvironmentType.ET_DistributionBoard;
                                    else
                                        newBigEnv.TypeEnvironment = BIG.Static.Enum.EnvironmentType.ET_GeneralSpace;
                                }
                                switch (BuildingPartType)
                                {
                                    case "ROOM":
                                        newBigEnv.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.ETS_ENV_ROOM;
                                        break;
                                    case "STAIRWAY":
                                        newBigEnv.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.ETS_ENV_STAIRWAY;
                                        break;
                                    case "CORRIDOR":
                                        newBigEnv.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.ETS_ENV_CORRIDOR;
                                        break;
                                    case "DISTRIBUTIONBOARD":
                                        newBigEnv.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.ETS_DISTRIBUTION_BOARD;
                                        // Distribution boards get a "Q" prefix on NRoom, e.g.
                                        // "012" becomes "Q012".
                                        newBigEnv.NRoom = "Q" + newBigEnv.NRoom;
                                        break;
                                }

                                newBigEnv.IsClean = true;
                                newBigEnv.IsMinibarOK = true;
                                newBigEnv.CustomDescription = newBigEnv.EnvironmentDescription;
                                newBigEnv.PreConditioning_Minutes = SharedFunctions.PreconditioningMinutes;
                                newBigEnv.InstanceGUID = currentFalconGatewayInstanceGuid;
                                newBigEnv.SaveChanges(CurrentUserLogged.Username);

                                // Newly created environment IDs go into the static list that
                                // Import clears before each run.
                                SharedFunctions.NewEnvironmentIDs.Add(newBigEnv.ID);
                                if (parentAreaID > 0)
                                {
                                    BIG.Database.Classes.BIGEnvironmentAreaDB envArea = new BIG.Database.Classes.BIGEnvironmentAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                    envArea.IDArea = parentAreaID;
                                    envArea.IDEnvironment = newBigEnv.ID;
                                    envArea.SaveChanges(CurrentUserLogged.Username);
                                }

                                bigEnv = newBigEnv;
                            }



                            if (iterator.Current.HasChildren == true)
                            {
                                // Only DeviceInstanceRef children whose RefId was parsed from the
                                // topology are handled; others are ignored.
                                XPathNodeIterator ComponentRef = iterator.Current.Select("ns:DeviceInstanceRef", nsManager);
                                while (ComponentRef.MoveNext())
                                {
                                    if (DeviceInstanceList.ContainsKey(ComponentRef.Current.GetAttribute("RefId", "").ToString()))
                                    {
                                        DeviceInstance CurrentDeviceInst = (DeviceInstance)DeviceInstanceList[ComponentRef.Current.GetAttribute("RefId", "").ToString()];
                                        BIG.Database.Classes.BIGDeviceDB currentDevice;
                                        // Devices are matched by physical address within the
                                        // instance: a new one is created as master-managed and
                                        // reimported, an existing one gets description,
                                        // known-device id and Reimported refreshed.
                                        if (bigQuery.GetDeviceByPhysicalAddress(currentFalconGatewayInstanceGuid, CurrentDeviceInst.Address, out currentDevice) == false)
                                        {

                                            //We need to create new device           
                                            BIG.Database.Classes.BIGDeviceDB newBigDevice = new BIG.Database.Classes.BIGDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                            newBigDevice.Description = CurrentDeviceInst.Description;
                                            // IDKnowDevice receives manufacturer name, application
                                            // number, program version and order number, all taken
                                            // from the parsed device.
                                            newBigDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(CurrentDeviceInst.Manufacturer, CurrentDeviceInst.DeviceType, CurrentDeviceInst.ProgramVersion, CurrentDeviceInst.OrderNumber);
                                            newBigDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                            newBigDevice.PhysicalAddress = CurrentDeviceInst.Address;
                                            newBigDevice.MasterManaged = true;
                                            newBigDevice.Reimported = true;
                                            // Empty descriptions fall back to "<application
                                            // program>, <address>".
                                            if (newBigDevice.Description == "")
                                                newBigDevice.Description = CurrentDeviceInst.ApplicationProgram + ", " + CurrentDeviceInst.Address;

                                            newBigDevice.Description = newBigDevice.Description.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");

                                            if (createLog) bigLogger.Log(LogLevelError, "saved device : " + newBigDevice.Description);
                                            newBigDevice.SaveChanges(CurrentUserLogged.Username);

                                            // Links to the environment only when the save produced
                                            // an ID.
                                            if (newBigDevice.ID != 0 && bigEnv != null)
                                            {
                                                BIG.Database.Classes.BIGEnvironmentDeviceDB environmentDevice = new BIG.Database.Classes.BIGEnvironmentDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                                environmentDevice.IDDevice = newBigDevice.ID;
                                                environmentDevice.IDEnvironment = bigEnv.ID;
                                                environmentDevice.SaveChanges(CurrentUserLogged.Username);
                                            }
                                        }
                                        else
                                        {
                                            currentDevice.Description = CurrentDeviceInst.Description;
                                            // Holds the previous known-device id for the
                                            // comparison below.
                                            int currDevice = currentDevice.IDMelvetoDevice;
                                            currentDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(CurrentDeviceInst.Manufacturer, CurrentDeviceInst.DeviceType, CurrentDeviceInst.ProgramVersion, CurrentDeviceInst.OrderNumber);
                                            currentDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                            if (currentDevice.Description == "")
                                                currentDevice.Description = CurrentDeviceInst.ApplicationProgram + ", " + CurrentDeviceInst.Address;

                                            currentDevice.Description = currentDevice.Description.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");

                                            currentDevice.Reimported = true;
                                            currentDevice.SaveChanges(CurrentUserLogged.Username);

                                            // A new environment-device link record is saved on
                                            // every pass for a matched device.
                                            if (bigEnv != null)
                                            {
                                                BIG.Database.Classes.BIGEnvironmentDeviceDB environmentDevice = new BIG.Database.Classes.BIGEnvironmentDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                                environmentDevice.IDDevice = currentDevice.ID;
                                                environmentDevice.IDEnvironment = bigEnv.ID;
                                                environmentDevice.SaveChanges(CurrentUserLogged.Username);
                                            }

                                            // When re-identification moves a device from one of
                                            // the three reader or holder kinds to a kind outside
                                            // them, RemoveFPRAddressesRelations is called for its
                                            // physical address.
                                            if (currDevice != currentDevice.IDMelvetoDevice)
                                            {
                                                if (currentDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoReaderDevice && currentDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoReaderTouchDevice && currentDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoHolderDevice)
                                                {
                                                    if (currDevice == SharedFunctions.IDMelvetoHolderDevice || currDevice == SharedFunctions.IDMelvetoReaderDevice || currDevice == SharedFunctions.IDMelvetoReaderTouchDevice)
                                                    {
                                                        bigQuery.RemoveFPRAddressesRelations(currentDevice.PhysicalAddress);
                                                    }
                                                }
                                            }
                                        }

                                    }

                                }
                            }
                            break;
                    }
                }



            }
            catch (Exception err)
            {
                // An exception stops the remaining siblings at this level only; the calling loop,
                // including a recursive parent, continues.
                ErrorMessage = "FindBuildingPartDetails exception: " + err.Message;
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Walks the trade tree like FindBuildingPartDetails: a Trade with no DeviceInstanceRef
        /// children becomes an area, found or created, and its nested trades are walked under it; a
        /// Trade with device refs becomes a general-space environment whose nested trades are
        /// walked under the same parent area and whose devices are created or updated and linked to
        /// it.
        /// </summary>
        private void FindTradePartDetails(List<BIG.Database.Classes.BIGEnvironmentAreaDB> envAreaRelation , XPathNavigator node, XmlNamespaceManager nsManager, int parentAreaID, ref Hashtable DeviceInstanceList, ref Hashtable GroupAddressRefList, out string ErrorMessage)
        {
            ErrorMessage = "";
            XPathNodeIterator iterator = node.Select("ns:Trade", nsManager);
            try
            {
                while (iterator.MoveNext())
                {
                    XPathNodeIterator ComponentRef = iterator.Current.Select("ns:DeviceInstanceRef", nsManager);
                    XPathNodeIterator tradesIterator = iterator.Current.Select("ns:Trade", nsManager);
                    if (ComponentRef.Count == 0) //il nodo corrente non è ambiente 
                    {

                        
                        BIG.Database.Classes.BIGAreaDB bigArea;
                        if (bigQuery.GetAreaByDescriptionAndParentID(iterator.Current.GetAttribute("Name", "").ToString(), parentAreaID, out bigArea) == false || bigArea.InstanceGuid != currentFalconGatewayInstanceGuid)
                        {
                            BIG.Database.Classes.BIGAreaDB newBigArea = new BIG.Database.Classes.BIGAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                            newBigArea.AreaDescription = iterator.Current.GetAttribute("Name", "").ToString();
                            newBigArea.CustomAreaDescription = newBigArea.AreaDescription;
                            newBigArea.InstanceGuid = currentFalconGatewayInstanceGuid;
                            if (parentAreaID > -1)
                            {
                                newBigArea.ParentArea = parentAreaID;
                            }
                            newBigArea.SaveChanges(CurrentUserLogged.Username);
                            bigArea = newBigArea;
                        }
                        // Nested trades are walked only when present; the area is created even
                        // without them.
                        if (tradesIterator.Count > 0)
                        {
                            FindTradePartDetails(envAreaRelation, iterator.Current, nsManager, bigArea.ID, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);
                        }
                    }

                    if (ComponentRef.Count > 0) // il nodo corrente è ambiente 
                    {
                        if (tradesIterator.Count > 0)
                        {
                            // Nested trades of an environment-like trade attach to the same parent
                            // area, not to this environment.
                            FindTradePartDetails(envAreaRelation,iterator.Current, nsManager, parentAreaID, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);
                        }

                        BIG.Database.Classes.BIGEnvironmentDB bigEnv;
                        if (bigQuery.GetEnvironmentByDescription(currentFalconGatewayInstanceGuid, iterator.Current.GetAttribute("Name", "").ToString(), out bigEnv) == true)
                        {
                            if (isHotelVersion == false && bigEnv.TypeEnvironment == BIG.Static.Enum.EnvironmentType.ET_Room)
                            {
                                bigEnv.TypeEnvironment = BIG.Static.Enum.EnvironmentType.ET_GeneralSpace;
                                bigEnv.SaveChanges(CurrentUserLogged.Username);
                            }
                            if (parentAreaID > 0 && SharedFunctions.EnvironmentAreaRelationExist(ref envAreaRelation, parentAreaID, bigEnv.ID) == false)
                            {
                                BIG.Database.Classes.BIGEnvironmentAreaDB envArea = new BIG.Database.Classes.BIGEnvironmentAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                envArea.IDArea = parentAreaID;
                                envArea.IDEnvironment = bigEnv.ID;
                                envArea.SaveChanges(CurrentUserLogged.Username);
                            }
                        }
                        else
                        {

                            BIG.Database.Classes.BIGEnvironmentDB newBigEnv = new BIG.Database.Classes.BIGEnvironmentDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                            newBigEnv.EnvironmentDescription = iterator.Current.GetAttribute("Name", "").ToString();
                            if (newBigEnv.EnvironmentDescription.Length > numberOfCharOfNRoom)
                                newBigEnv.NRoom = newBigEnv.EnvironmentDescription.Substring(newBigEnv.EnvironmentDescription.Length - numberOfCharOfNRoom).Trim().PadLeft(numberOfCharOfNRoom, '0');
                            else
                                newBigEnv.NRoom = newBigEnv.EnvironmentDescription;
                            newBigEnv.IDTimeSlotDefault = 1;
                            // Trade environments always start as general spaces, with no
                            // hotel-specific typing, EtsTypeEnvironment or Q prefix.
                            newBigEnv.TypeEnvironment = BIG.Static.Enum.EnvironmentType.ET_GeneralSpace;
                            newBigEnv.IsClean = true;
                            newBigEnv.IsMinibarOK = true;
                            newBigEnv.PreConditioning_Minutes = SharedFunctions.PreconditioningMinutes;
                            newBigEnv.CustomDescription = newBigEnv.EnvironmentDescription;
                            newBigEnv.InstanceGUID = currentFalconGatewayInstanceGuid;
                            newBigEnv.SaveChanges(CurrentUserLogged.Username);
                            SharedFunctions.NewEnvironmentIDs.Add(newBigEnv.ID);
                            if (parentAreaID > 0)
                            {
                                BIG.Database.Classes.BIGEnvironmentAreaDB envArea = new BIG.Database.Classes.BIGEnvironmentAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                envArea.IDArea = parentAreaID;
                                envArea.IDEnvironment = newBigEnv.ID;
                                envArea.SaveChanges(CurrentUserLogged.Username);
                            }

                            bigEnv = newBigEnv;
                        }


                        while (ComponentRef.MoveNext())
                        {
                            if (DeviceInstanceList.ContainsKey(ComponentRef.Current.GetAttribute("RefId", "").ToString()))
                            {
                                DeviceInstance CurrentDeviceInst = (DeviceInstance)DeviceInstanceList[ComponentRef.Current.GetAttribute("RefId", "").ToString()];
                                BIG.Database.Classes.BIGDeviceDB currentDevice;
                                // Matching and update rules for devices are the same as in
                                // FindBuildingPartDetails.
                                if (bigQuery.GetDeviceByPhysicalAddress(currentFalconGatewayInstanceGuid, CurrentDeviceInst.Address, out currentDevice) == false)
                                {

                                    //We need to create new device			
                                    BIG.Database.Classes.BIGDeviceDB newBigDevice = new BIG.Database.Classes.BIGDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                    newBigDevice.Description = CurrentDeviceInst.Description;
                                    newBigDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(CurrentDeviceInst.Manufacturer, CurrentDeviceInst.DeviceType, CurrentDeviceInst.ProgramVersion, CurrentDeviceInst.OrderNumber);
                                    newBigDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                    newBigDevice.PhysicalAddress = CurrentDeviceInst.Address;
                                    newBigDevice.MasterManaged = true;
                                    newBigDevice.Reimported = true;

                                    newBigDevice.Description = newBigDevice.Description.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
                                    if (newBigDevice.Description == "")
                                        newBigDevice.Description = CurrentDeviceInst.ApplicationProgram + ", " + CurrentDeviceInst.Address;
                                    if (createLog) bigLogger.Log(LogLevelError, "saved device : " + newBigDevice.Description);
                                    newBigDevice.SaveChanges(CurrentUserLogged.Username);

                                    if (newBigDevice.ID != 0 && bigEnv != null)
                                    {
                                        BIG.Database.Classes.BIGEnvironmentDeviceDB environmentDevice = new BIG.Database.Classes.BIGEnvironmentDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                        environmentDevice.IDDevice = newBigDevice.ID;
                                        environmentDevice.IDEnvironment = bigEnv.ID;
                                        environmentDevice.SaveChanges(CurrentUserLogged.Username);
                                    }
                                }
                                else
                                {
                                    currentDevice.Description = CurrentDeviceInst.Description;
                                    int currDevice = currentDevice.IDMelvetoDevice;
                                    currentDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(CurrentDeviceInst.Manufacturer, CurrentDeviceInst.DeviceType, CurrentDeviceInst.ProgramVersion, CurrentDeviceInst.OrderNumber);
                                    currentDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                    if (currentDevice.Description == "")
                                        currentDevice.Description = CurrentDeviceInst.ApplicationProgram + ", " + CurrentDeviceInst.Address;

                                    currentDevice.Description = currentDevice.Description.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
                                    currentDevice.Reimported = true;
                                    currentDevice.SaveChanges(CurrentUserLogged.Username);

                                    if (bigEnv != null)
                                    {
                                        BIG.Database.Classes.BIGEnvironmentDeviceDB environmentDevice = new BIG.Database.Classes.BIGEnvironmentDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                        environmentDevice.IDDevice = currentDevice.ID;
                                        environmentDevice.IDEnvironment = bigEnv.ID;
                                        environmentDevice.SaveChanges(CurrentUserLogged.Username);
                                    }

                                    if (currDevice != currentDevice.IDMelvetoDevice)
                                    {
                                        if (currentDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoReaderDevice && currentDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoReaderTouchDevice && currentDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoHolderDevice)
                                        {
                                            if (currDevice == SharedFunctions.IDMelvetoHolderDevice || currDevice == SharedFunctions.IDMelvetoReaderDevice || currDevice == SharedFunctions.IDMelvetoReaderTouchDevice)
                                            {
                                                bigQuery.RemoveFPRAddressesRelations(currentDevice.PhysicalAddress);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception err)
            {
                ErrorMessage = "FindBuildingPartDetails exception: " + err.Message;
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, ErrorMessage);
                }
            }
        }
        /// <summary>
        /// Binds device com objects to loaded addresses in two passes. Each com object with a
        /// loaded send address is applied with SetDBPropertyToSendAddress while its loaded receive
        /// addresses are queued; after all devices the queue is applied with
        /// SetDBPropertyToReceiveAddress, so every send address is configured before any receive
        /// address that refers to it. Devices absent from the database are skipped.
        /// </summary>
        private void LoadDeviceAndAddressConfiguration(ref Hashtable DeviceInstanceList, ref Hashtable GroupAddressLoaded, out string ErrorMessage)
        {
            ErrorMessage = "";

            List<ReceiveAddress> setGuest;

            try
            {
                setGuest = new List<ReceiveAddress>();

                foreach (string deviceRefID in DeviceInstanceList.Keys)
                {

                    DeviceInstance CurrentDeviceInst = (DeviceInstance)DeviceInstanceList[deviceRefID];
                    BIG.Database.Classes.BIGDeviceDB currentDevice;

                    if (bigQuery.GetDeviceByPhysicalAddress(currentFalconGatewayInstanceGuid, CurrentDeviceInst.Address, out currentDevice))
                    {
                        int currentEnvironmentID = 0;
                        List<BIG.Database.Classes.BIGEnvironmentDB> environmentsList;
                        // The device's first environment is used; 0 when it has none.
                        if (bigQuery.GetEnvironmentsByIDDevice(currentDevice.ID, out environmentsList))
                        {
                            currentEnvironmentID = environmentsList[0].ID;
                        }
                        foreach (string comObjVal in CurrentDeviceInst.ComObjectInstanceRefID.Keys)
                        {

                            ComObjectInstanceRef ComObjectInstanceValue = (ComObjectInstanceRef)CurrentDeviceInst.ComObjectInstanceRefID[comObjVal];

                            // Com objects without a send address, or whose send address was not
                            // loaded in this installation, are skipped together with their receive
                            // addresses.
                            if (ComObjectInstanceValue.SendGroupAddress != null && GroupAddressLoaded.ContainsKey(ComObjectInstanceValue.SendGroupAddress))
                            {

                                BIG.Database.Classes.BIGAddressDB currentAddress = (BIG.Database.Classes.BIGAddressDB)GroupAddressLoaded[ComObjectInstanceValue.SendGroupAddress];

                                // Convert.ToInt32 on the com object number throws for non-numeric
                                // text, which ends the whole method and drops the queued receive
                                // addresses.
                                int sendIdDevK = bigQuery.GetIDDeviceKindByIDDeviceAndPropertyID(currentDevice.ID, Convert.ToInt32(ComObjectInstanceValue.Number), true);
                                bool actuatorValue = false;
                                // actuatorValue is true only when WriteFlag is "Disabled";
                                // ReadFlag "Enabled" is passed as the last argument.
                                if (ComObjectInstanceValue.WriteFlag == "Disabled" )
                                {
                                    actuatorValue = true;
                                }

                                SharedFunctions.SetDBPropertyToSendAddress(sendIdDevK, currentDevice, Convert.ToInt32(ComObjectInstanceValue.Number), currentEnvironmentID, actuatorValue, ref currentAddress, ref CurrentUserLogged, ref resetAddress, ref bigLogger, createLog, ref bigQuery, out ErrorMessage, ComObjectInstanceValue.ReadFlag == "Enabled");
                                if (ComObjectInstanceValue.ReceiveGroupAddresses != null)
                                {
                                    for (int i = 0; i < ComObjectInstanceValue.ReceiveGroupAddresses.Count; i++)
                                    {
                                        if (ComObjectInstanceValue.ReceiveGroupAddresses[i] != null && GroupAddressLoaded.ContainsKey(ComObjectInstanceValue.ReceiveGroupAddresses[i].ToString()))
                                        {
                                            // Each queued entry pairs the receive address text
                                            // with the send address record, device, environment,
                                            // property number and device kind.
                                            setGuest.Add(new ReceiveAddress(((BIG.Database.Classes.BIGAddressDB)GroupAddressLoaded[ComObjectInstanceValue.ReceiveGroupAddresses[i].ToString()]).Address, currentAddress, currentDevice.ID, currentEnvironmentID, Convert.ToInt32(ComObjectInstanceValue.Number), sendIdDevK));
                                        }
                                    }
                                }

                            }
                        }

                    }
                }
                if (setGuest.Count > 0)
                {
                    for (int i = 0; i < setGuest.Count; i++)
                    {
                        SharedFunctions.SetDBPropertyToReceiveAddress(setGuest[i].Address, currentFalconGatewayInstanceGuid, setGuest[i].ParentAddress, setGuest[i].DeviceID, setGuest[i].EnvironmentID, setGuest[i].PropertyID, setGuest[i].IDDevKindFromDevice, ref CurrentUserLogged, ref resetAddress, ref bigLogger, createLog, ref bigQuery, out ErrorMessage);
                    }
                    setGuest.Clear();
                }
            }
            catch (Exception err)
            {
                ErrorMessage = "LoadDeviceAndAddressConfiguration exception: " + err.Message;
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, ErrorMessage);
                }
            }
        }
        #endregion
        /// <summary>
        /// Runs the whole parse for one unpacked archive. It returns false only on a missing
        /// project folder, an unknown group address style or an exception. LevelNumber becomes 2, 3
        /// or 255 from GroupAddressStyle, or stays -1 when none is read. A true result with
        /// non-empty ErrorMessage means a sub-step reported an error; with the database off,
        /// ErrorMessage carries the XML device list.
        /// </summary>
        private bool ImportETS4Project(string TempWorkDirectory, out int LevelNumber, out string ErrorMessage)
        {
            bool ret = true;
            LevelNumber = -1;
            ErrorMessage = "";
            //Per albero stanze
            List<BIG.Database.Classes.BIGEnvironmentAreaDB> listEnvArea = new List<BIG.Database.Classes.BIGEnvironmentAreaDB>();
            try
            {
                if (bigQuery != null)
                {
                    // PreconditioningMinutes comes from the SETTINGS row
                    // PreConditioningAllTotalMinutes, defaulting to 120, and is given to every new
                    // environment.
                    SharedFunctions.PreconditioningMinutes = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PreConditioningAllTotalMinutes", "VALUE", 120, true);
                }

                if (!string.IsNullOrEmpty(projectPassword))
                {
                    if (createLog) bigLogger.Log(LogLevelInfo, "ImportETS4Project: project protected by password in folder " + TempWorkDirectory);
                    // Password-protected projects hold inner zips; each is extracted into the work
                    // folder so the P-* project folder exists before the search below.
                    foreach (string zipFile in Directory.GetFiles(TempWorkDirectory, "*.zip"))
                    {
                        if (createLog) bigLogger.Log(LogLevelInfo, "ImportETS4Project: unzipping file " + zipFile);
                        
                        if(!ZIP.UnZIPFile(zipFile, TempWorkDirectory, projectPassword) && createLog)
                        {
                            bigLogger.Log(LogLevelInfo, "ImportETS4Project: unable to unzipp file " + zipFile);
                        }
                    }
                }
                //Carico lista produttori
                Hashtable KNXManufacturer = LoadKNXManufacturer(Path.Combine(TempWorkDirectory, "knx_master.xml"), out ErrorMessage);



                ArrayList ProjectFileName = new ArrayList();
                // Project data lives in top-level folders named P-*; without one the import fails
                // with a hint about passwords.
                string[] ProjectDirectories = Directory.GetDirectories(TempWorkDirectory, "P-*", SearchOption.TopDirectoryOnly);

                if(ProjectDirectories.Length == 0)
                {
                    ret = false;
                    ErrorMessage = "ImportETS4Project exception: unable to retrieve project folder. Please check if ETS project have password and remove it.";

                    return ret;
                }    

                if (ProjectDirectories.Length > 0)
                {
                    // All project folders are scanned before any data file is read, so LevelNumber
                    // from the project file is known when group addresses are converted.
                    for (int i = 0; i < ProjectDirectories.Length; i++)
                    {
                        
                        string[] ProjectFiles = Directory.GetFiles(ProjectDirectories[i], "*.xml", SearchOption.TopDirectoryOnly);
                        if (ProjectFiles.Length > 0)
                        {
                            for (int p = 0; p < ProjectFiles.Length; p++)
                            {
                                // The case-insensitive suffix test picks the project settings
                                // file; every other .xml in the folder is queued as an
                                // installation data file.
                                if (ProjectFiles[p].ToUpper().EndsWith("PROJECT.XML"))
                                {
                                    XPathDocument doc = new XPathDocument(ProjectFiles[p]);
                                    XPathNavigator navigator = doc.CreateNavigator();

                                    string strNamespace = "http://knx.org/xml/project/10";
                                    XPathNodeIterator iteratorNS = navigator.Select("//namespace::*[not(. = ../../namespace::*)]");

                                    while (iteratorNS.MoveNext())
                                    {
                                        if (iteratorNS.Current.Name == "")
                                            strNamespace = iteratorNS.Current.Value;
                                    }
                                    //Namespace Manager used to query Xml
                                    XmlNamespaceManager NsManager = new XmlNamespaceManager(navigator.NameTable);
                                    NsManager.AddNamespace("ns", strNamespace);
                                    XPathNodeIterator iterator = navigator.Select("/ns:KNX/ns:Project/ns:ProjectInformation", NsManager);
                                    while (iterator.MoveNext())
                                    {
                                        // An unknown style ends the import at once with false;
                                        // TWOLEVEL, THREELEVEL and FREE give 2, 3 and 255.
                                        switch (iterator.Current.GetAttribute("GroupAddressStyle", "").ToString().ToUpper())
                                        {
                                            case "TWOLEVEL":
                                                LevelNumber = 2;
                                                break;
                                            case "THREELEVEL":
                                                LevelNumber = 3;
                                                break;
                                            case "FREE":
                                                LevelNumber = 255;
                                                break;
                                            default:
                                                ErrorMessage = "Unknown GroupAddressStyle '" + iterator.Current.GetAttribute("GroupAddressStyle", "").ToString().ToUpper() + "'.";
                                                return false;

                                        }
                                    }
                                }
                                else //All File .xml file except Project.xml
                                    ProjectFileName.Add(ProjectFiles[p]);
                            }
                        }
                    }

                    if (createLog)
                    {
                        bigLogger.Log(LogLevelInfo, "ImportETS4Project: leveNumber: " + LevelNumber);
                    }

                    if (ProjectFileName.Count > 0)
                    {
                        // These tables are created once and accumulate over all data files and
                        // installations.
                        Hashtable DeviceInstanceList = new Hashtable();
                        Hashtable GroupAddressRefList = new Hashtable();
                        
                        Hashtable ManufacturerXMLList = new Hashtable();
                        Hashtable ManufacturerDevicePropertiesList = new Hashtable();
                        BIG.Static.BIG.BIGHashTable RelatedGroupAddress = new BIG.Static.BIG.BIGHashTable();

                        // resetAddress and backupAddressData restart here and are consumed by
                        // Import's post-processing chain.
                        resetAddress = new List<string>();
                        backupAddressData = new Hashtable();

                        //Get list environment /area linked to area, remove previous relation
                        if (useDB)
                        {
                            // Existing environment-area relations are loaded once and consulted to
                            // avoid duplicate links.
                            bigQuery.GetEnvironmentAreaRelations(currentFalconGatewayInstanceGuid, out listEnvArea);
                        }

                        for (int iProject = 0; iProject < ProjectFileName.Count; iProject++)
                        {


                            XPathDocument doc = new XPathDocument(ProjectFileName[iProject].ToString());
                            XPathNavigator navigator = doc.CreateNavigator();
                            //
                            //Find Namespace
                            string strNamespace = "http://knx.org/xml/project/10";
                            /*
                             * This query here can be very expensive in large docs.
                             * It basically traverses the entire xml tree
                             * and returns all namespace declarations created along the
                             * way - these are put into spots just like regular attributes.
                             * Another option would be to do foo = navigator.LookupNamespace(prefix)
                             * but we don't know what prefix it uses - we could run the query over and over,
                             * but it's the same cost as doing the original query up to 32 times - plus
                             * there is no Nav.GetNamespacesInScope() method.
                             * So the original solution is probably the least expensive at the end of
                             * the day.
                            */

                            //Get the default namespace used for expression matches


                            XPathNodeIterator iteratorNS = navigator.Select("//namespace::*[not(. = ../../namespace::*)]");

                            while (iteratorNS.MoveNext())
                            {
                                if (iteratorNS.Current.Name == "")
                                    strNamespace = iteratorNS.Current.Value;
                            }
                            
                            //Namespace Manager used to query Xml
                            XmlNamespaceManager NsManager = new XmlNamespaceManager(navigator.NameTable);
                            NsManager.AddNamespace("ns", strNamespace);

                            XPathNodeIterator iteratorKNX = navigator.Select("/ns:KNX", NsManager);
                            if (iteratorKNX.MoveNext())
                            {
                                // Example: "ETS 5.7.2" drops "ETS" and joins major and minor into
                                // 57, so ets57orNext is true; "5.6.6" gives 56 (false) and "6.0"
                                // gives 60 (true). A version without a minor part makes
                                // versString[1] throw. The flag keeps its previous value when a
                                // file has no KNX element.
                                string toolVersionstring = iteratorKNX.Current.GetAttribute("ToolVersion", "").ToString();
                                string[] versString = toolVersionstring.Split(' ');
                                if (versString[0] == "ETS")
                                    toolVersionstring = versString[1];
                                versString = toolVersionstring.Split('.');
                                ets57orNext = Convert.ToInt32(versString[0] + versString[1]) >= 57;
                            }

                            XPathNodeIterator iteratorProject = navigator.Select("/ns:KNX/ns:Project", NsManager);
                            while (iteratorProject.MoveNext())
                            {

                                //Get DeviceInstance                                
                                XPathNodeIterator iteratorInstallations = iteratorProject.Current.Select("ns:Installations/ns:Installation", NsManager);
                                while (iteratorInstallations.MoveNext())
                                {
                                    // Devices are loaded first because group addresses take their
                                    // format and priority from the com objects.
                                    XPathNodeIterator iterator = iteratorInstallations.Current.Select("ns:Topology/ns:Area", NsManager);

                                    while (iterator.MoveNext())
                                    {
                                        if (createLog)
                                        {
                                            bigLogger.Log(LogLevelInfo, "ImportETS4Project: LoadDeviceInstnceByArea...");
                                        }
                                        LoadDeviceInstanceByArea(iterator.Current, NsManager, TempWorkDirectory, ref KNXManufacturer, ref DeviceInstanceList, ref GroupAddressRefList, ref RelatedGroupAddress, ref ManufacturerXMLList, ref ManufacturerDevicePropertiesList, out ErrorMessage);
                                    }

                                    // Per installation: maps GroupAddress Id to the address
                                    // record, for the binding steps below.
                                    Hashtable GroupAddressActive = new Hashtable();
                                    XPathNodeIterator iteratorGrAddress = iteratorInstallations.Current.Select("ns:GroupAddresses/ns:GroupRanges", NsManager);

                                    

                                    // Group ranges are either wrapped in GroupRanges or sit
                                    // directly under GroupAddresses; both paths produce the same
                                    // tree.
                                    if (iteratorGrAddress.Count > 0)
                                    {
                                        while (iteratorGrAddress.MoveNext())
                                        {

                                            XPathNodeIterator iteratorRange = iteratorGrAddress.Current.Select("ns:GroupRange", NsManager);

                                            
                                            while (iteratorRange.MoveNext())
                                            {
                                                string strName = iteratorRange.Current.GetAttribute("Name", "").ToString();

                                                if (LevelNumber == 255)
                                                    strName = "[" + iteratorRange.Current.GetAttribute("RangeStart", "").ToString() + " - " + iteratorRange.Current.GetAttribute("RangeEnd", "").ToString() + "] " + strName;

                                                string[] newAddress = KNX.HandleToAddress(Convert.ToInt32(iteratorRange.Current.GetAttribute("RangeStart", "")), LevelNumber, BIG.Static.Enum.AddressKind.KNXGroupAddress).Split('/');

                                                // Root tree nodes have no parent (-1), an empty
                                                // FullName prefix and no address (-1); their handle
                                                // is the first '/' part of the range start address.
                                                BIG.Database.Classes.BIGTreeNodeDB TreeNode = SharedFunctions.CreateNewTreeNode(strName, Convert.ToInt32(newAddress[0]), currentFalconGatewayInstanceGuid, -1, "", -1, useDB, ref bigLogger, ref bigQuery);
                                                


                                                // The root node's name becomes MainName for the
                                                // whole subtree.
                                                FindGroupAddressDetails(iteratorRange.Current, NsManager, TreeNode.ID, TreeNode.NodeName, "", LevelNumber, ref GroupAddressRefList, ref GroupAddressActive);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        XPathNodeIterator iteratorRange = iteratorInstallations.Current.Select("ns:GroupAddresses/ns:GroupRange", NsManager);

                                        while (iteratorRange.MoveNext())
                                        {
                                            string strName = iteratorRange.Current.GetAttribute("Name", "").ToString();

                                            if (LevelNumber == 255)
                                                strName = "[" + iteratorRange.Current.GetAttribute("RangeStart", "").ToString() + " - " + iteratorRange.Current.GetAttribute("RangeEnd", "").ToString() + "] " + strName;

                                            string newAddress = KNX.HandleToAddress(Convert.ToInt32(iteratorRange.Current.GetAttribute("RangeStart", "")), LevelNumber, BIG.Static.Enum.AddressKind.KNXGroupAddress);

                                            string[] newAddressArray = newAddress.Split('/');

                                            if (createLog)
                                            {
                                                bigLogger.Log(LogLevelInfo, "ImportETS4Project: address: " + strName + " - " + newAddress);                                                
                                            }

                                            BIG.Database.Classes.BIGTreeNodeDB TreeNode = SharedFunctions.CreateNewTreeNode(strName, Convert.ToInt32(newAddressArray[0]), currentFalconGatewayInstanceGuid, -1, "", -1, useDB, ref bigLogger, ref bigQuery);

                                            FindGroupAddressDetails(iteratorRange.Current, NsManager, TreeNode.ID, TreeNode.NodeName, "", LevelNumber, ref GroupAddressRefList, ref GroupAddressActive);


                                        }
                                    }

                                    
                                    if (useDB)
                                    {
                                        if (createLog)
                                        {
                                            bigLogger.Log(LogLevelInfo, "ImportETS4Project: LoadRElatedGroupAddress...");
                                        }


                                        // Order matters: related addresses need every group
                                        // address of the installation loaded; the location and
                                        // trade walks create environments and devices; the upsert
                                        // below covers devices outside any location;
                                        // LoadDeviceAndAddressConfiguration needs all devices in
                                        // the database.
                                        LoadRelatedGroupAddress(ref GroupAddressActive, ref RelatedGroupAddress);
                                        XPathNodeIterator iteratorBuilding = iteratorInstallations.Current.Select("ns:Buildings", NsManager);
                                        // Buildings in older files, Locations in newer ones.
                                        if (iteratorBuilding.Count == 0)
                                            iteratorBuilding = iteratorInstallations.Current.Select("ns:Locations", NsManager);
                                        while (iteratorBuilding.MoveNext())
                                        {
                                            if (createLog)
                                            {
                                                bigLogger.Log(LogLevelInfo, "ImportETS4Project: Find building part...");
                                            }
                                            // Top-level location parts start with parent -1.
                                            FindBuildingPartDetails(listEnvArea ,iteratorBuilding.Current, NsManager, -1, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);
                                        }
                                        //Get new tree nodes for trade elements
                                        XPathNodeIterator iteratorTrades = iteratorInstallations.Current.Select("ns:Trades", NsManager);
                                        while (iteratorTrades.MoveNext())
                                        {
                                            FindTradePartDetails(listEnvArea, iteratorTrades.Current, NsManager, -1, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);
                                        }


                                        //Add devices no linked to a key environments
                                        foreach (string deviceRefID in DeviceInstanceList.Keys)
                                        {
                                            DeviceInstance CurrentDeviceInst = (DeviceInstance)DeviceInstanceList[deviceRefID];
                                            BIG.Database.Classes.BIGDeviceDB currentDevice;
                                            // Every parsed device is upserted here, including
                                            // those the walks already handled, so devices outside
                                            // any location also exist in the database.
                                            if (bigQuery.GetDeviceByPhysicalAddress(currentFalconGatewayInstanceGuid, CurrentDeviceInst.Address, out currentDevice) == false)
                                            {

                                                //We need to create new device
                                                BIG.Database.Classes.BIGDeviceDB newBigDevice = new BIG.Database.Classes.BIGDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                                newBigDevice.Description = CurrentDeviceInst.Description;
                                                newBigDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(CurrentDeviceInst.Manufacturer, CurrentDeviceInst.DeviceType, CurrentDeviceInst.ProgramVersion, CurrentDeviceInst.OrderNumber);
                                                newBigDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                                newBigDevice.PhysicalAddress = CurrentDeviceInst.Address;
                                                newBigDevice.MasterManaged = true;
                                                newBigDevice.Reimported = true;
                                                if (newBigDevice.Description == "")
                                                    newBigDevice.Description = CurrentDeviceInst.ApplicationProgram + ", " + CurrentDeviceInst.Address;
                                                if (createLog) bigLogger.Log(LogLevelError, "saved device : " + newBigDevice.Description);
                                                newBigDevice.SaveChanges(CurrentUserLogged.Username);

                                            }
                                            else
                                            {
                                                currentDevice.Description = CurrentDeviceInst.Description;
                                                currentDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(CurrentDeviceInst.Manufacturer, CurrentDeviceInst.DeviceType, CurrentDeviceInst.ProgramVersion, CurrentDeviceInst.OrderNumber);
                                                currentDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                                if (currentDevice.Description == "")
                                                    currentDevice.Description = CurrentDeviceInst.ApplicationProgram + ", " + CurrentDeviceInst.Address;
                                                currentDevice.Description = currentDevice.Description.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ");
                                                currentDevice.Reimported = true;
                                                currentDevice.SaveChanges(CurrentUserLogged.Username);


                                            }

                                        }
                                        //Load confogurated device properties

                                        LoadDeviceAndAddressConfiguration(ref DeviceInstanceList, ref GroupAddressActive, out ErrorMessage);
                                    }
                                    else
                                    {
                                        // Without a database the result is an XML list built per
                                        // installation; ErrorMessage is overwritten each time, so
                                        // with several installations only the last list is
                                        // returned, and since DeviceInstanceList accumulates it
                                        // also holds earlier installations' devices.
                                        string xmlOut = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
                                        DeviceInstance CurrentDeviceInst;

                                        List<DeviceInstance> OrderedDevLst = new List<DeviceInstance>();
                                        foreach (string deviceRefID in DeviceInstanceList.Keys)
                                        {
                                            CurrentDeviceInst = (DeviceInstance)DeviceInstanceList[deviceRefID];
                                            OrderedDevLst.Add(CurrentDeviceInst);
                                        }
                                        // Sorted by description via DeviceInstance.CompareTo.
                                        OrderedDevLst.Sort();
                                        xmlOut += "<DEVICES_LIST>";
                                        for (int i = 0; i < OrderedDevLst.Count; i++)
                                        {
                                            // Devices with no known-device rule are left out of
                                            // the list.
                                            int vers = FindABBKnownDevice(OrderedDevLst[i].ApplicationProgram, OrderedDevLst[i].ProgramVersion, OrderedDevLst[i].DeviceType);
                                            if (vers > -1)
                                            {
                                                // En dashes in the manufacturer name become hyphens;
                                                // DEVICETYPE is upper-case hex, e.g. 6699 gives
                                                // "1A2B".
                                                xmlOut += "<DEVICE MANUFACTURER=\"" + Conversion.StrToXML(OrderedDevLst[i].Manufacturer.Replace("–", "-")) + "\" APPLICATIONPROGRAM=\"" + Conversion.StrToXML(OrderedDevLst[i].ApplicationProgram) + "\" ORDERNUMBER=\"" + Conversion.StrToXML(OrderedDevLst[i].OrderNumber) + "\" DESCRIPTION=\"" + Conversion.StrToXML(OrderedDevLst[i].Description) + "\" PROGRAMVERSION=\"" + OrderedDevLst[i].ProgramVersion + "\" PHYSICALADDRESS=\"" + OrderedDevLst[i].Address + "\" DEVICETYPE =\"" + OrderedDevLst[i].DeviceType.ToString("X") + "\">";

                                                foreach (string comObjVal in OrderedDevLst[i].ComObjectInstanceRefID.Keys)
                                                {
                                                    ComObjectInstanceRef ComObjectInstanceValue = (ComObjectInstanceRef)OrderedDevLst[i].ComObjectInstanceRefID[comObjVal];

                                                    // Each com object emits at most one GROUPADDRESS
                                                    // element, when its number is in the rule's property
                                                    // list; ADDRESS is empty when the object has no send
                                                    // address.
                                                    for (int j = 0; j < abbKnownDevices[vers].Properties.Count; j++)
                                                    {
                                                        if (ComObjectInstanceValue.Number == abbKnownDevices[vers].Properties[j].ToString())
                                                        {
                                                            if (ComObjectInstanceValue.SendGroupAddress == null)
                                                            {
                                                                xmlOut += "<GROUPADDRESS PROPERTYNUMBER=\"" + Conversion.StrToXML(ComObjectInstanceValue.Number) + "\" TYPE=\"" + Conversion.StrToXML(ComObjectInstanceValue.Description) + "\" ADDRESS=\"\"></GROUPADDRESS>";
                                                                break;
                                                            }
                                                            BIG.Database.Classes.BIGAddressDB currentAddress = (BIG.Database.Classes.BIGAddressDB)GroupAddressActive[ComObjectInstanceValue.SendGroupAddress];
                                                            xmlOut += "<GROUPADDRESS PROPERTYNUMBER=\"" + Conversion.StrToXML(ComObjectInstanceValue.Number) + "\" TYPE=\"" + Conversion.StrToXML(ComObjectInstanceValue.Description) + "\" ADDRESS=\"" + Conversion.StrToXML(currentAddress.Address) + "\"></GROUPADDRESS>";
                                                            break;
                                                        }
                                                    }

                                                }
                                                xmlOut += "</DEVICE>";
                                            }
                                        }
                                        xmlOut += "</DEVICES_LIST>";
                                        // Success here just means the list was built; callers read
                                        // it from ErrorMessage.
                                        ret = true;
                                        ErrorMessage = xmlOut;
                                    }

                                }
                            }
                        }
                    }
                }
                if (bigQuery != null)
                {
                    // Runs once at the end whenever a BIGQuery exists, whatever the UseDB setting.
                    bigQuery.ResetMAC1toMAC2();
                }
            }
            catch (Exception err)
            {
                ErrorMessage = "ImportETS4Project exception: " + err.Message;
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, ErrorMessage);
                }
                // Any exception ends the whole parse with false and the exception text in
                // ErrorMessage.
                ret = false;
            }
            return ret;


        }

        #region Public Class Procedure 

        /// <summary>
        /// Exact-version lookup used by SetABBKnownDevices to merge repeated rules. A rule matches
        /// on a non-empty AppProgram equal to the argument, or a positive DeviceType equal to it;
        /// passing "" or -1 disables that criterion. Returns the first matching index or -1.
        /// </summary>
        private int FindABBKnownDeviceIndex(string AppProgram, int Version, int DeviceType)
        {
            int ret = -1;
            for (int i = 0; i < abbKnownDevices.Count; i++)
            {
                if (((abbKnownDevices[i].AppProgram != "") && (abbKnownDevices[i].AppProgram == AppProgram)) ||
                    ((abbKnownDevices[i].DeviceType > 0) && (abbKnownDevices[i].DeviceType == DeviceType)))
                {
                    if (abbKnownDevices[i].Version == Version)
                    {
                        ret = i;
                        break;
                    }
                    
                }

            }
            return ret;
        }
        /// <summary>
        /// Picks the rule for a device: the first matching rule in list order that is a wildcard
        /// (999) or has a Version at least the device's program version. As SetABBKnownDevices
        /// sorts ascending, this is the lowest covering version. Example with versions 10, 20 and
        /// *: program version 15 picks 20, 25 picks the wildcard, 5 picks 10. Returns -1 when
        /// nothing matches.
        /// </summary>
        private int FindABBKnownDevice(string AppProgram, int Version, int DeviceType)
        {
            int ret = -1;
            for (int i = 0; i < abbKnownDevices.Count; i++)
            {
                if (((abbKnownDevices[i].AppProgram != "") && (abbKnownDevices[i].AppProgram == AppProgram)) || 
                    ((abbKnownDevices[i].DeviceType > 0) && (abbKnownDevices[i].DeviceType == DeviceType))) 
                {
                    // 999 is tested first so a wildcard also matches program versions above 999.
                    if (abbKnownDevices[i].Version == 999)
                    {
                        ret = i;
                        break;
                    }
                    if (Convert.ToInt32(abbKnownDevices[i].Version) >= Convert.ToInt32(Version))
                    {
                        ret = i;
                        break;
                    }
                }
                    
            }
            return ret;
        }

        #endregion

        #region Internal Class Properties

        /// <value>File name of the ETS4 project</value>
        public string FileName
        {
            // Must be set before Import, which checks it before unzipping.
            set { ets4File = value; }
            get { return ets4File; }
        }

        /// <value>ETS project password</value>
        public string ProjectPassword
        {
            // Set before Import only for password-protected archives.
            set { projectPassword = value; }
            get { return projectPassword; }
        }

        /// <value>User name to be set as audit user in database</value>
        public string UserName
        {
            // Creates the user record whose Username every SaveChanges call receives; with UseDB
            // true it reads bigQuery, so set DBConnectionString first.
            set 
            {
                if (useDB)
                {
                    CurrentUserLogged = new BIG.Database.Classes.BIGUserDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                }
                else
                {
                    CurrentUserLogged = new BIG.Database.Classes.BIGUserDB(ref bigLogger, "", false);
                }
                CurrentUserLogged.Username = value; 
               

            }
            // Returns the record's Name property; throws if UserName was never set, since
            // CurrentUserLogged is then null.
            get { return CurrentUserLogged.Name; }
        }

        /// <value>Connection string to be used for database connection</value>
        public string DBConnectionString
        {
            set
            {
                // Replaces any BIGQuery, including one passed to a constructor; with UseDB false
                // bigQuery stays null, so set UseDB first.
                bigQuery = null;
                if (useDB)
                {
                    // The raw value is converted before BIGQuery gets it; the getter returns
                    // BIGQuery's ConnectionString.
                    string connStr = BIG.Static.ConnectionString.GetConnectionStringForDotNet2(value);
                    bigQuery = new BIGQuery(ref bigLogger, connStr);
                }

            }
            get
            {
                // Throws if UseDB is true and no connection string was ever set.
                if (useDB)
                {
                    return bigQuery.ConnectionString;
                }
                else
                    return "";
            }
        }

        /// <value>Instance GUID for the falcon gateway</value>
        public string FalconGatewayInstanceGuid
        {
            // Must be set before Import; every lookup and every new record uses it.
            set { currentFalconGatewayInstanceGuid = value; }
            get { return currentFalconGatewayInstanceGuid; }
        }

        /// <value>Indicate if the project is an EFIGEST ETS4 version</value>
        public bool IsHotelVersion
        {
            set { isHotelVersion = value; }
            get { return isHotelVersion; }

        }

        /// <value>Indicate the number of Char for NRoom from enviromnent description name</value>
        public int NumberOfCharForNRoom
        {
            // Read only when new environments are created; a negative value makes Substring throw
            // for every name longer than it.
            set { numberOfCharOfNRoom = value; }
            get { return numberOfCharOfNRoom; }
        }

        /// <value>Indicate if create activity log (default is false)</value>
        public bool CreateLog
        {
            set 
            { 
                // True closes any open logger, including one passed to a constructor, and opens a
                // new one from registry settings (LogFullPath default ".", LogLevel default
                // LogLevelError, LogFileExpirationDays default 15); false closes it and stops
                // logging.
                createLog = value;

                if (createLog)
                {
                    if (bigLogger != null)
                    {
                        bigLogger.Close();
                    }
                    string LogPath = Registry.GetKeyFromReg("SOFTWARE\\BIG", "LogFullPath", ".", true, "HKEY_LOCAL_MACHINE");
                    int LogLevel = Registry.GetKeyFromRegAsInt("SOFTWARE\\BIG", "LogLevel", LogLevelError, true, "HKEY_LOCAL_MACHINE");
                    bigLogger = new Logger(LogPath, "ImportETS4", LogLevel, Registry.GetKeyFromRegAsInt("SOFTWARE\\BIG", "LogFileExpirationDays", 15, true, "HKEY_LOCAL_MACHINE"), false);
                    bigLogger.WriteLogHeader("BIGETSImport Library - Import ETS4 project file");

                }
                else
                {
                    if (bigLogger != null)
                    {
                        bigLogger.Close();
                    }
                }
            }
            get { return createLog; }
        }

        /// <value>Set/Rturn information about database use</value>
        public bool UseDB
        {
            // Set before DBConnectionString and UserName, which both read it when assigned.
            set {useDB = value;}
            get {return useDB;}
                            
        }
        #endregion

        #region Internal ClassFunction
        /// <summary>
        /// Import an ETS4 project file.
        /// </summary>
        /// <param name="ErrorMessage">Return last error message if any</param>
        /// <returns>Return TRUE if operation is success, FALSE otherwise</returns>
        public bool Import(out string ErrorMessage)
        {
            // Validates the file, unzips it into a fresh temp folder named by a new GUID, runs the
            // parse and, with the database on, a fixed chain of SharedFunctions steps where each
            // runs only if the previous one succeeded; true only when every step passes.
            bool ret = false;

            ErrorMessage = "";
            // Reset per run so only addresses inserted by this run are marked for service read.
            idAddressesCreated = new List<int>();
            // Both checks append, so an empty name reports both messages; any message skips the
            // import entirely.
            if (ets4File == "")
            {
                ErrorMessage = ErrorMessage + "ETS4 file name not specified.\r\n";
                
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, ErrorMessage);
                }
            }


            if (!File.Exists(ets4File))
            {
                ErrorMessage = ErrorMessage + "ETS4 file does not exist.\r\n";
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, ErrorMessage);
                }
            }

            if (ErrorMessage.Length == 0)
            {
                string tempWorkDirectory;

                tempWorkDirectory = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("D"));
                Directory.CreateDirectory(tempWorkDirectory);

                // The archive is a zip; failure to extract it counts as an invalid format.
                if (!ZIP.UnZIPFile(ets4File, tempWorkDirectory))
                {
                    ErrorMessage = "ETS4 file invalid format.";
                    if (createLog)
                    {
                        bigLogger.Log(LogLevelError, ErrorMessage);
                    }
                }
                else
                {
                    if (createLog)
                    {
                        bigLogger.Log(LogLevelError, "Start UpdateTableDevices_Reimported...");
                    }

                    int levelNumber = -1;

                    if (useDB)
                    {
                        // Runs before the parse, which sets InLastETSProject on each tree node it
                        // touches and Reimported on each device it matches or creates.
                        SharedFunctions.ResetInLastETSProject(ref bigQuery , FalconGatewayInstanceGuid);

                        // Its failure skips the whole chain, leaving ret false.
                        if (SharedFunctions.UpdateDevicesSetReimportedFalse(createLog, ref bigQuery, ref bigLogger, out ErrorMessage))
                        {
                            // Cleared so NewEnvironmentIDs holds only environments created by this
                            // run.
                            if (SharedFunctions.NewEnvironmentIDs != null)
                            {
                                SharedFunctions.NewEnvironmentIDs.Clear();
                            }
                            else
                                SharedFunctions.NewEnvironmentIDs = new List<int>();
                            if (ImportETS4Project(tempWorkDirectory, out levelNumber, out ErrorMessage) == true)
                            {
                                // The level number is saved even when ErrorMessage signals a
                                // sub-step error; the chain below then stops and Import returns
                                // false.
                                bigQuery.SaveLevelNumberForKNXInstanceGUID(currentFalconGatewayInstanceGuid, levelNumber);
                                if (ErrorMessage.Length == 0)
                                {

                                    if (CreateLog)
                                    {
                                        bigLogger.Log(LogLevelError, "Start CorrectRequireConfirmationAfterImport...");
                                    }
                                    // Post-processing steps run in this fixed order, each logged
                                    // before it starts.
                                    if (SharedFunctions.CorrectRequireConfirmationAfterImport(ref bigQuery, ref bigLogger, createLog))
                                    {
                                        if (createLog)
                                        {
                                            bigLogger.Log(LogLevelError, "Start RestoreFromBackupAddressData...");
                                        }
                                        if (SharedFunctions.RestoreFromBackupAddressData(currentFalconGatewayInstanceGuid, ref backupAddressData, ref CurrentUserLogged, ref bigQuery, ref bigLogger, createLog, out ErrorMessage))
                                        {
                                            if (createLog)
                                            {
                                                bigLogger.Log(LogLevelError, "Start SetAddressesServiceRead...");
                                            }
                                            if (SharedFunctions.UpdateAddressesSetServiceRead(createLog, ref bigQuery, ref bigLogger, out ErrorMessage, idAddressesCreated))
                                            {
                                                if (createLog)
                                                {
                                                    bigLogger.Log(LogLevelError, "Start FillTreeNodesHandle...");
                                                }
                                                if (SharedFunctions.FillTreeNodesHandle(currentFalconGatewayInstanceGuid, levelNumber, ref bigQuery, ref bigLogger, createLog, out ErrorMessage))
                                                {
                                                    if (createLog)
                                                    {
                                                        bigLogger.Log(LogLevelError, "Start SetEnvironmentKind...");
                                                    }
                                                    if (SharedFunctions.SetEnvironmentKind(currentFalconGatewayInstanceGuid, isHotelVersion, CurrentUserLogged.Username, ref bigQuery, ref bigLogger, createLog, out ErrorMessage))
                                                    {
                                                        if (createLog)
                                                        {
                                                            bigLogger.Log(LogLevelError, "Start SaveManufacturerSystem...");
                                                        }
                                                        if (SharedFunctions.SaveManufacturerSystem(currentFalconGatewayInstanceGuid, ref bigQuery, ref bigLogger, createLog, out ErrorMessage))
                                                        {
                                                            if (createLog)
                                                            {
                                                                bigLogger.Log(LogLevelError, "Start UpdateRelatedAddressesForGuestDataAddresses...");
                                                            }
                                                            // The final step alone sets ret; everything above
                                                            // only gates it.
                                                            if (bigQuery.UpdateRelatedAddressesForGuestDataAddresses())
                                                                ret = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a database success is just the parse result, and ErrorMessage
                        // then holds the XML list.
                        if (ImportETS4Project(tempWorkDirectory, out levelNumber, out ErrorMessage) == true)
                        {
                            ret = true;
                        }
                    }
                    




                }
                // Removed recursively whether or not the import succeeded.
                Directory.Delete(tempWorkDirectory, true);
            }

            if (ret)
            {
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, "IMPORT project procedure success!!!");
                }
            }
            else
            {
                if (createLog)
                {
                    bigLogger.Log(LogLevelError, "IMPORT project procedure errors!!!");
                }
            }

            return ret;
        }


        /// <summary>
        /// Close log file
        /// </summary>
        public void Close()
        {
            // Safe to call with no logger; closes whichever logger is current.
            if (bigLogger != null)
            {
                bigLogger.Close();
            }

        }

        public void ClearABBKnownDevices()
        {
            // Leaves an empty list; SetABBKnownDevices rebuilds it.
            abbKnownDevices.Clear();
            abbKnownDevices = null;
            abbKnownDevices = new List<ABBKnownDevice>();

        }
        public void SetABBKnownDevices(string KnownDevicesList)
        {
            
            // Parses "|"-separated rules and merges each into abbKnownDevices: a rule with the
            // same key and exact version gains any new property numbers, otherwise a new rule is
            // added; the list is then sorted by version. Example:
            // "APP1;2;5;6|APP1;2;6;7|DEVICETYPE_00FF;*;1" gives APP1 v2 with [5, 6, 7] and device
            // type 255 as a wildcard with [1]. A malformed rule throws, leaving earlier rules
            // added.
            string[] ListOfkwndev = KnownDevicesList.Split('|');
            for (int i = 0; i <= ListOfkwndev.GetUpperBound(0); i++)
            {
                string[] kwnDev = ListOfkwndev[i].Split(';');
                int vers = 999;
                // "*" maps to 999 here too, so wildcard rules with the same key merge with each
                // other.
                if (kwnDev[1] != "*")
                    vers = Convert.ToInt32(kwnDev[1]);

                int posIndex;
                if (!kwnDev[0].ToUpper().Contains("DEVICETYPE"))
                    posIndex = FindABBKnownDeviceIndex(kwnDev[0], vers, -1);
                else
                    posIndex = FindABBKnownDeviceIndex("", vers, int.Parse(kwnDev[0].Split('_')[1], System.Globalization.NumberStyles.HexNumber));
                if (posIndex < 0)
                {
                    abbKnownDevices.Add(new ABBKnownDevice(ListOfkwndev[i]));
                }
                else
                {
                    for (int j = 2; j <= kwnDev.GetUpperBound(0); j++)
                    {
                        if (!abbKnownDevices[posIndex].Properties.Contains(Convert.ToInt32(kwnDev[j])))
                        {
                            abbKnownDevices[posIndex].Properties.Add(Convert.ToInt32(kwnDev[j]));
                        }
                    }
                }
            }
            // Sorting by Version is what lets FindABBKnownDevice return the lowest covering
            // version.
            abbKnownDevices.Sort();
        }
        #endregion
        public FromETS4()
        {
            // Every constructor starts with an empty known-device list.
            abbKnownDevices = new List<ABBKnownDevice>();
        }
        public FromETS4(ref BIG.Shared.Classes.Logger BigLogger)
            : this()
        {
            // Uses the caller's logger; setting CreateLog later closes and replaces it.
            bigLogger = BigLogger;

        }

        public FromETS4(ref BIG.Shared.Classes.Logger BigLogger, ref BIG.Database.BIGQuery BigQuery)
            : this(ref BigLogger)
        {
            bigQuery = BigQuery;
            // Resolves the three reader and holder device ids into SharedFunctions statics, which
            // the device updates compare against; they are process-wide, so every instance shares
            // them, and the last constructor run sets them.
            SharedFunctions.IDMelvetoReaderDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.ReaderHotel, BIG.Static.Enum.ManufacturerSystem.KNX, 14457);
            SharedFunctions.IDMelvetoReaderTouchDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.ReaderHotel, BIG.Static.Enum.ManufacturerSystem.KNX, 21457);
            SharedFunctions.IDMelvetoHolderDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.HolderHotel, BIG.Static.Enum.ManufacturerSystem.KNX, 14453);
            SharedFunctions.IDUnknownDevice = bigQuery.IDUnknownDevice;
        }

        public FromETS4(ref BIG.Database.BIGQuery BigQuery)
            : this()
        {
            // Same setup as the constructor above without a logger; bigLogger stays null until
            // CreateLog is set to true.
            bigQuery = BigQuery;
            SharedFunctions.IDMelvetoReaderDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.ReaderHotel, BIG.Static.Enum.ManufacturerSystem.KNX, 14457);
            SharedFunctions.IDMelvetoReaderTouchDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.ReaderHotel, BIG.Static.Enum.ManufacturerSystem.KNX, 21457);
            SharedFunctions.IDMelvetoHolderDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.HolderHotel, BIG.Static.Enum.ManufacturerSystem.KNX, 14453);
            SharedFunctions.IDUnknownDevice = bigQuery.IDUnknownDevice;
        }
    }
}

/*
 * Imports a zipped KNX project into the gateway's database, or, when database use is off, builds
 * an XML list of recognised devices. Import unzips the archive into a fresh temp folder, and
 * ImportETS4Project reads the manufacturer master file, the project's group address style and each
 * installation file. For each installation, LoadDeviceInstanceByArea builds in-memory devices and
 * communication objects, resolving their properties from the manufacturer files through
 * FindDeviceDetails and FindGenericPropertyAttributes, which share cached navigators and property
 * arrays. FindGroupAddressDetails then writes group addresses and tree nodes. The building, trade
 * and device-configuration passes link these to areas, environments and devices. The instance
 * fields (query object, user, logger, version flag, backup and reset lists) are shared state that
 * the public setters must prepare before Import runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using BIG.Static;
using BIG.Shared.Classes;
using BIG.Database.Classes;
using BIG.Database;

namespace BIG.ETS.Import
{
    /// <summary>
    /// COM-visible importer. The caller sets FileName, the connection or query object, UserName and
    /// FalconGatewayInstanceGuid, may fill the known-device table through SetABBKnownDevices, then
    /// calls Import and finally Close to release the logger. The private methods pass hashtables by
    /// reference, so devices, group address links and parsed manufacturer files found in one pass
    /// are visible to the next.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class FromETS6 : IFromETS6
    {
        #region Private class
        /// <summary>
        /// One entry of the known-device table read by the XML output. A device matches by
        /// application program name or by numeric device type, and only communication objects whose
        /// numbers are in Properties are written. Entries are kept sorted by Version through
        /// CompareTo.
        /// </summary>
        private class ABBKnownDevice : IComparable
        {
            /// <summary>
            /// Program name to match. It is empty when the entry was defined by device type, and
            /// FindABBKnownDevice skips empty names, so those entries match only by type.
            /// </summary>
            public string AppProgram;
            /// <summary>
            /// Highest program version the entry covers. The wildcard '*' is stored as 999, which
            /// FindABBKnownDevice accepts for any requested version.
            /// </summary>
            public int Version;
            /// <summary>
            /// Device type parsed from hexadecimal. It is 0 for entries defined by program name,
            /// and lookups ignore values that are not positive.
            /// </summary>
            public int DeviceType;
            /// <summary>
            /// Distinct communication object numbers to export for this device. Repeated numbers in
            /// the input are dropped.
            /// </summary>
            public List<int> Properties;

            /// <summary>
            /// Parses one entry of the form name;version;number;number..., where the name is either
            /// a program name or DEVICETYPE_ followed by a hex value. For example,
            /// DeviceType_1A;*;3;5;3 gives DeviceType 26, an empty AppProgram, Version 999 and
            /// Properties 3 and 5. Fewer than two fields make the index into splitExpr throw, and a
            /// non-numeric version or number makes Convert throw.
            /// </summary>
            public ABBKnownDevice(string KnownDevice)
            {
                string[] splitExpr = KnownDevice.Split(';');

                // The test is case-insensitive, so devicetype_ and DEVICETYPE_ both select the
                // device-type form. The text after the first underscore must be hex, or
                // Int32.Parse throws.
                if (splitExpr[0].ToUpper().Contains("DEVICETYPE"))
                {
                    DeviceType = Int32.Parse(splitExpr[0].Split('_')[1], System.Globalization.NumberStyles.HexNumber);
                    AppProgram = "";
                }
                else
                {
                    AppProgram = splitExpr[0];
                    DeviceType = 0;
                }

                if (splitExpr[1] == "*")
                    Version = 999;
                else
                    Version = Convert.ToInt32(splitExpr[1]);

                Properties = new List<int>();
                // Fields from index 2 onward are property numbers. GetUpperBound gives the last
                // index, so an entry with only a name and a version leaves Properties empty.
                for (int i = 2; i <= splitExpr.GetUpperBound(0); i++)
                {
                    if (!Properties.Contains(Convert.ToInt32(splitExpr[i])))
                        Properties.Add(Convert.ToInt32(splitExpr[i]));
                }

            }

            /// <summary>
            /// Orders entries by Version only, ascending, which puts wildcard entries (999) after
            /// numbered versions. A null argument or one of another type returns 1, ranking the
            /// argument first.
            /// </summary>
            public int CompareTo(Object obj)
            {
                int result = 1;
                if (obj != null)
                {
                    if (obj is ABBKnownDevice)
                    {
                        ABBKnownDevice compareKnownDevices = obj as ABBKnownDevice;
                        result = (this.Version).CompareTo(compareKnownDevices.Version);
                    }
                }
                return result;
            }

            /// <summary>
            /// Delegates to CompareTo and returns 1 when either side is null, so a null is never
            /// reported as equal.
            /// </summary>
            public static int Compare(ABBKnownDevice x, ABBKnownDevice y)
            {
                int result = 1;
                if (x != null && y != null)
                {
                    result = x.CompareTo(y);
                }
                return result;
            }

        }

        /// <summary>
        /// In-memory copy of one device found in the topology. It is keyed by its project Id in
        /// DeviceInstanceList and later matched to database devices by Address.
        /// </summary>
        private class DeviceInstance : IComparable
        {
            public string ProductRefID;
            public string Hardware2ProgramRefID;
            /// <summary>
            /// Physical address built as area.line.device from the Area, Line and DeviceInstance
            /// Address attributes, for example 1.1.12.
            /// </summary>
            public string Address;
            public string Description;
            /// <summary>
            /// Filled from the Name attribute of the Hardware element in the manufacturer's
            /// Hardware.xml. Together with the address, it serves as a fallback description.
            /// </summary>
            public string ApplicationProgram;
            public string Manufacturer;
            /// <summary>
            /// Set from the program's ApplicationVersion while the device's communication objects
            /// are read. It stays 0 if the device has no objects or the program is not found.
            /// </summary>
            public int ProgramVersion;
            /// <summary>
            /// Set from the program's ApplicationNumber in the same way. It is then used as the
            /// device type in known-device lookups and written as hex in the XML output.
            /// </summary>
            public int DeviceType;
            public string OrderNumber;
            public string Product;
            /// <summary>
            /// Communication objects of this device, keyed by the ComObjectInstanceRef RefId.
            /// Hashtable.Add throws on a repeated RefId.
            /// </summary>
            public Hashtable ComObjectInstanceRefID;

            public DeviceInstance()
            {
                ComObjectInstanceRefID = new Hashtable();
            }

            /// <summary>
            /// Orders devices by Description using String.CompareTo, which is culture-sensitive.
            /// The XML output is sorted this way. A null argument or one of another type returns 1.
            /// </summary>
            public int CompareTo(Object obj)
            {
                int result = 1;
                if (obj != null)
                {
                    if (obj is DeviceInstance)
                    {
                        DeviceInstance compareDeviceInstance = obj as DeviceInstance;
                        result = (this.Description).CompareTo(compareDeviceInstance.Description);
                    }
                }
                return result;
            }

            public static int Compare(DeviceInstance x, DeviceInstance y)
            {
                int result = 1;
                if (x != null && y != null)
                {
                    result = x.CompareTo(y);
                }
                return result;
            }


        }

        /// <summary>
        /// Resolved communication object of one device. Its properties come from the manufacturer's
        /// ComObjectRef and ComObject, overridden by any non-empty attributes on the project
        /// instance. It also holds the group addresses the object sends to and receives from.
        /// </summary>
        private class ComObjectInstanceRef
        {
            /// <summary>
            /// True when the instance's IsActive attribute is 1 or missing.
            /// </summary>
            public bool IsActive;
            public string CommunicationFlag;
            public string ReadFlag;
            public string WriteFlag;
            public string TransmitFlag;
            public string UpdateFlag;
            /// <summary>
            /// Id of the group address this object sends to. It is null until a Send connector or a
            /// Links entry sets it. With several Send connectors, the last one wins.
            /// </summary>
            public string SendGroupAddress;
            public string Name;
            public string FunctionText;
            /// <summary>
            /// Object number kept as text. FindGenericPropertyAttributes defaults it to "0", and
            /// later code converts it with Convert.ToInt32.
            /// </summary>
            public string Number;
            public string Description;
            /// <summary>
            /// Ids of the group addresses this object receives from, taken from Receive connectors
            /// and from every Links entry after the first.
            /// </summary>
            public ArrayList ReceiveGroupAddresses;
            /// <summary>
            /// The backing field starts at Low, so an object with no priority data reports Low.
            /// </summary>
            private string _priority = "Low";
            /// <summary>
            /// Through the setter, priority only rises from Low to High to Alarm. Low is ignored,
            /// High is refused once Alarm is held, and any other text resets to Low. For example,
            /// setting High, then Low, then Alarm, then High leaves Alarm, while setting High and
            /// then an empty string leaves Low.
            /// </summary>
            public string Priority
            {
                get
                {
                    return _priority;
                }
                set
                {
                    switch (value)
                    {
                        case "Alarm":
                            _priority = value;
                            break;
                        case "High":
                            if (_priority != "Alarm")
                                _priority = value;
                            break;
                        case "Low":
                            break;
                        default:
                            _priority = "Low";
                            break;
                    }
                }
            }
            /// <summary>
            /// Raw ObjectSize text such as 1 Bit or 2 Bytes. The GroupAddress setter turns it into
            /// a data point label.
            /// </summary>
            public string GatewayDataFormat;

            public ComObjectInstanceRef()
            {
                ReceiveGroupAddresses = new ArrayList();
            }

        }

        /// <summary>
        /// Data for one group address, collected from the communication objects linked to it.
        /// Entries are keyed by group address Id in GroupAddressRefList, and
        /// FindGroupAddressDetails reads them to pick priority and data format.
        /// </summary>
        private class GroupAddress
        {

            /// <summary>
            /// Holds the label that the getter returns, so reading GatewayDataFormat gives the
            /// mapped label rather than the raw size that was assigned.
            /// </summary>
            private string _extendedGatewayDataFormat;
            private string _gatewayDataFormat;

            /// <summary>
            /// Plain field: whichever linked communication object is processed last sets it, unlike
            /// the ranking setter of ComObjectInstanceRef.
            /// </summary>
            public string Priority;
            /// <summary>
            /// Maps an object size to a data point label on assignment. For example, "2 Bytes"
            /// reads back as "9.* 2-byte float value". Sizes of 6, 8, 10 and 12 bytes map to
            /// "Unknown".
            /// </summary>
            public string GatewayDataFormat
            {
                get
                {
                    return _extendedGatewayDataFormat;
                }
                set
                {
                    _gatewayDataFormat = value;
                    // ToUpper makes the match case-insensitive. Assigning null throws here,
                    // because ToUpper is called on the value.
                    switch (value.ToUpper())
                    {
                        case "1 BIT":
                            _extendedGatewayDataFormat = "1.* 1-bit";
                            break;
                        case "2 BIT":
                            _extendedGatewayDataFormat = "2.* 1-bit controlled";
                            break;
                        case "4 BIT":
                            _extendedGatewayDataFormat = "3.* 3-bit controlled";
                            break;
                        case "8 BIT":
                            _extendedGatewayDataFormat = "5.001 8-bit percentage (0..100%)";
                            break;
                        case "1 BYTE":
                            _extendedGatewayDataFormat = "5.* 8-bit unsigned value";
                            break;
                        case "2 BYTES":
                            _extendedGatewayDataFormat = "9.* 2-byte float value";
                            break;
                        case "3 BYTES":
                            _extendedGatewayDataFormat = "10.001 3-byte time";
                            break;
                        case "4 BYTES":
                            _extendedGatewayDataFormat = "14.* 4-byte float";
                            break;
                        case "6 BYTES":
                            _extendedGatewayDataFormat = "Unknown";
                            break;
                        case "8 BYTES":
                            _extendedGatewayDataFormat = "Unknown";
                            break;
                        case "10 BYTES":
                            _extendedGatewayDataFormat = "Unknown";
                            break;
                        case "12 BYTES":
                            _extendedGatewayDataFormat = "Unknown";
                            break;
                        case "14 BYTES":
                            _extendedGatewayDataFormat = "16.* 14-byte character string";
                            break;
                        // Any size not listed, including an empty string, falls back to the 1-bit
                        // label.
                        default:
                            _extendedGatewayDataFormat = "1.* 1-bit";
                            break;
                    }
                }
            }

        }

        #endregion

        #region Private methods

        /// <summary>
        /// Throws InvalidDataException when path, after full-path normalisation, does not lie under
        /// baseDirectory. The callers build manufacturer file paths from ids read out of the
        /// project. The exception lands in their catch blocks and is turned into an ErrorMessage.
        /// </summary>
        private static void EnsureInsideDirectory(string baseDirectory, string path)
        {
            // The base is normalised to end with exactly one separator, so a sibling folder
            // sharing the prefix fails the test. For example, with base /tmp/abc, the path
            // /tmp/abcd/x.xml does not start with /tmp/abc/ and is refused. The comparison ignores
            // case.
            string basePath = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("Path outside project folder: " + path);
        }

        /// <summary>
        /// Reads the Manufacturers list from the master file and returns a table mapping
        /// manufacturer Id to Name, used to fill DeviceInstance.Manufacturer. On an exception, it
        /// returns the entries read so far and sets ErrorMessage.
        /// </summary>
        private Hashtable LoadKNXManufacturer(string xmlFile, out string ErrorMessage)
        {
            Hashtable ManufacturerInfoList = new Hashtable();
            ErrorMessage = "";

            try
            {
                // A missing master file is not an error: the table comes back empty and
                // ErrorMessage stays empty.
                if (File.Exists(xmlFile))
                {
                    XPathDocument xpDucReader = new XPathDocument(xmlFile);
                    XPathNavigator xpNavigator = xpDucReader.CreateNavigator();

                    // Fallback default namespace, used when the document declares none.
                    string defaultNS = "http://knx.org/xml/project/10";
                    // Selects every namespace node whose value is not already in scope on the
                    // element's parent, that is, each newly declared namespace. The one with an
                    // empty name is a default namespace declaration; if several elements declare
                    // one, the last found wins.
                    XPathNodeIterator xpIter = xpNavigator.Select("//namespace::*[not(. = ../../namespace::*)]");
                    while (xpIter.MoveNext())
                    {
                        if (xpIter.Current.Name == "")
                            defaultNS = xpIter.Current.Value;
                    }

                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xpNavigator.NameTable);
                    nsmgr.AddNamespace("ns", defaultNS);

                    // The ns prefix stands for the detected default namespace, because XPath
                    // cannot address elements in a default namespace without a prefix.
                    XPathNodeIterator iter = xpNavigator.Select("/ns:KNX/ns:MasterData/ns:Manufacturers/ns:Manufacturer", nsmgr);

                    while (iter.MoveNext())
                    {
                        // A repeated manufacturer Id keeps the name read last.
                        ManufacturerInfoList[iter.Current.GetAttribute("Id", "")] = iter.Current.GetAttribute("Name", "");
                    }

                }
            }
            catch (Exception exc)
            {
                ErrorMessage = "LoadKNXManufacturer exception: " + exc.Message;
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, ErrorMessage);
            }

            return ManufacturerInfoList;

        }


        /// <summary>
        /// Finds the hardware name, order number and product text for one device in the
        /// manufacturer's Hardware.xml. The parsed navigator is cached in ManufacturerXMLList by
        /// full path, so each such file is parsed once per import. Any failure (an id without the
        /// expected underscores, a missing file, bad XML) is caught. The outputs keep the values
        /// set so far, at minimum empty strings, and ErrorMessage is set.
        /// </summary>
        private void FindDeviceDetails(XmlNamespaceManager NsManager, string ProjectDirectory, DeviceInstance CurrentDevice, Hashtable ManufacturerXMLList, out string ApplicationProgram, out string OrderNumber, out string Product, out string ErrorMessage)
        {
            ApplicationProgram = "";
            Product = "";
            OrderNumber = "";
            ErrorMessage = "";
            try
            {
                // For an id such as M-0083_H-0001-1_P-123, the manufacturer is the text before the
                // first underscore, M-0083. The hardware id runs to the next underscore found from
                // index 7, giving M-0083_H-0001-1. Starting at 7 steps past the underscore that
                // ends a six-character manufacturer part. An id without such an underscore makes
                // Substring throw.
                string strManufacturerRefID = CurrentDevice.ProductRefID.Substring(0, CurrentDevice.ProductRefID.IndexOf("_"));
                string strHardwareID = CurrentDevice.ProductRefID.Substring(0, CurrentDevice.ProductRefID.IndexOf("_", 7));
                string strCurrentHWXmlFile = Path.Combine(ProjectDirectory, strManufacturerRefID);
                strCurrentHWXmlFile = Path.Combine(strCurrentHWXmlFile, "Hardware.xml");
                // The folder name comes from the project data, so the built path is checked before
                // the file is opened.
                EnsureInsideDirectory(ProjectDirectory, strCurrentHWXmlFile);

                XPathNavigator xpNavigator;
                // Keys are full file paths. The table is shared with
                // FindGenericPropertyAttributes, which stores application program files in it.
                if (ManufacturerXMLList.ContainsKey(strCurrentHWXmlFile))
                {
                    xpNavigator = (XPathNavigator)ManufacturerXMLList[strCurrentHWXmlFile];
                }
                else
                {
                    XPathDocument xpDucReader = new XPathDocument(strCurrentHWXmlFile);
                    xpNavigator = xpDucReader.CreateNavigator();
                    ManufacturerXMLList.Add(strCurrentHWXmlFile, xpNavigator);
                }

                XPathNodeIterator xpIter = null;
                // The ids are spliced into the XPath expression as quoted literals. The ns prefix
                // resolves through the caller's namespace manager, which was built for the project
                // file.
                xpIter = xpNavigator.Select("/ns:KNX/ns:ManufacturerData/ns:Manufacturer[@RefId='" + strManufacturerRefID + "']/ns:Hardware/ns:Hardware[@Id='" + strHardwareID + "']", NsManager);
                if (xpIter.Count > 0)
                {
                    xpIter.MoveNext();
                    // Only the first matching Hardware element is read, and its Name becomes the
                    // device's ApplicationProgram.
                    ApplicationProgram = xpIter.Current.GetAttribute("Name", "");
                    XPathNodeIterator xpIterDetails = xpIter.Current.CreateNavigator().Select("ns:Products/ns:Product[@Id='" + CurrentDevice.ProductRefID + "']", NsManager);
                    if (xpIterDetails.Count > 0)
                    {
                        xpIterDetails.MoveNext(); //only one instance device
                        OrderNumber = xpIterDetails.Current.GetAttribute("OrderNumber", "");
                        Product = xpIterDetails.Current.GetAttribute("Text", "");
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorMessage = "FindDeviceDetails exception: " + exc.Message;
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, ErrorMessage);
            }
        }

        /// <summary>
        /// Returns 13 property strings for one communication object. They are read from the
        /// ComObjectRef in the application program file and completed from the ComObject it refers
        /// to. Results are cached in DevicePropertiesList under hardwareId|RefId, and the same
        /// array instance is handed to every later caller with that key. On failure, the partly
        /// filled array comes back with ErrorMessage set and nothing is cached, so the next call
        /// for that object tries again.
        /// </summary>
        private void FindGenericPropertyAttributes(string RefId, string CurrentDeviceRefID, XmlNamespaceManager NsManager, string ProjectDirectory, ref Hashtable ManufacturerXMLList, ref Hashtable DevicePropertiesList, out string[] propertyList, out string ErrorMessage)
        {
            // Priority starts at Low and the number at "0". These defaults survive only when no
            // ComObjectRef is found, because a found one overwrites every slot with its attribute
            // text, even where the attribute is missing.
            propertyList = new string[13];
            propertyList[0] = "Low"; //priority
            propertyList[1] = ""; //ObjectSize
            propertyList[2] = ""; //CommunicationFlag
            propertyList[3] = ""; //ReadFlag
            propertyList[4] = ""; //WriteFlag
            propertyList[5] = ""; //TransmitFlag
            propertyList[6] = ""; //UpdateFlag
            propertyList[7] = ""; //Name
            propertyList[8] = ""; //FunctionText
            propertyList[9] = "0"; //Number
            propertyList[10] = ""; //Text
            propertyList[11] = ""; //ApplicationVersion
            propertyList[12] = ""; //ApplicationNumber
            ErrorMessage = "";
            try
            {
                string strManufacturerRefID = "";
                string strHardwareId = "";
                string strCurrentHWXmlFile = "";
                // Before 5.7, the instance RefId is a full id such as
                // M-0083_A-1234-11-ABCD_O-1_R-1. The manufacturer and program id are cut from it
                // directly, and the file is <manufacturer>/<program id>.xml.
                if (!ets57orNext)
                {
                    strManufacturerRefID = RefId.Substring(0, RefId.IndexOf("_"));
                    strHardwareId = RefId.Substring(0, RefId.IndexOf("_", 7));
                    strCurrentHWXmlFile = Path.Combine(ProjectDirectory, strManufacturerRefID);
                    strCurrentHWXmlFile = Path.Combine(strCurrentHWXmlFile, strHardwareId + ".xml");
                }
                else
                {
                    // From 5.7 on, the instance RefId holds only the object part, such as O-1_R-1.
                    // The program id therefore comes from CurrentDeviceRefID, the prefix built by
                    // LoadDeviceInstanceByArea: for M-0083_A-1234-11-ABCD_, the program id is
                    // M-0083_A-1234-11-ABCD.
                    strManufacturerRefID = CurrentDeviceRefID.Substring(0, CurrentDeviceRefID.IndexOf("_"));
                    strHardwareId = CurrentDeviceRefID.Substring(0, CurrentDeviceRefID.IndexOf("_", 7));
                    strCurrentHWXmlFile = Path.Combine(ProjectDirectory, strManufacturerRefID);
                    strCurrentHWXmlFile = Path.Combine(strCurrentHWXmlFile, strHardwareId + ".xml");
                    string appProgramName = strHardwareId + "_" + RefId;
                    if (!File.Exists(strCurrentHWXmlFile))
                    {
                        // When that file is missing, the second part of the program id is cut to
                        // half its length plus one, using integer division. A part of 14
                        // characters keeps its first 8. The file name and the full object id are
                        // then rebuilt from the shorter id, and no further fallback is tried.
                        strHardwareId = strHardwareId.Split('_')[0] + "_" + strHardwareId.Split('_')[1].Substring(0, strHardwareId.Split('_')[1].Length / 2 + 1);
                        strCurrentHWXmlFile = Path.Combine(ProjectDirectory, strManufacturerRefID);
                        strCurrentHWXmlFile = Path.Combine(strCurrentHWXmlFile, strHardwareId + ".xml");
                        appProgramName = strHardwareId + "_" + RefId;
                    }
                    // RefId becomes program id + "_" + short RefId. This is the full ComObjectRef
                    // Id used in the query and in the cache key.
                    RefId = appProgramName;
                }
                // The check covers both branches. A failure throws into the catch below, so the
                // object gets default properties and an ErrorMessage.
                EnsureInsideDirectory(ProjectDirectory, strCurrentHWXmlFile);

                // Cache hit: the stored array is returned as it is, skipping file access and XPath
                // work.
                if (DevicePropertiesList.ContainsKey(strHardwareId + "|" + RefId))
                {
                    propertyList = (string[])DevicePropertiesList[strHardwareId + "|" + RefId];
                }
                else
                {
                    XPathNavigator xpNavigator;
                    if (ManufacturerXMLList.ContainsKey(strCurrentHWXmlFile))
                    {
                        xpNavigator = (XPathNavigator)ManufacturerXMLList[strCurrentHWXmlFile];
                    }
                    else
                    {
                        XPathDocument xpDucReader = new XPathDocument(strCurrentHWXmlFile);
                        xpNavigator = xpDucReader.CreateNavigator();
                        ManufacturerXMLList.Add(strCurrentHWXmlFile, xpNavigator);
                    }

                    XPathNodeIterator xpIter = null;

                    // Reads the version and number from the application program element. They fill
                    // slots 11 and 12 for every object looked up in that program.
                    xpIter = xpNavigator.Select("/ns:KNX/ns:ManufacturerData/ns:Manufacturer[@RefId='" + strManufacturerRefID + "']/ns:ApplicationPrograms/ns:ApplicationProgram[@Id='" + strHardwareId + "']", NsManager);
                    // ApplicationVersion and ApplicationNumber stay empty when the program is not
                    // found; the caller then takes 0 for them.
                    if (xpIter.Count > 0)
                    {
                        xpIter.MoveNext();
                        propertyList[11] = xpIter.Current.GetAttribute("ApplicationVersion", "").ToString();
                        propertyList[12] = xpIter.Current.GetAttribute("ApplicationNumber", "").ToString();
                    }

                    xpIter = xpNavigator.Select("/ns:KNX/ns:ManufacturerData/ns:Manufacturer[@RefId='" + strManufacturerRefID + "']/ns:ApplicationPrograms/ns:ApplicationProgram[@Id='" + strHardwareId + "']/ns:Static/ns:ComObjectRefs/ns:ComObjectRef[@Id='" + RefId + "']", NsManager);
                    // With several matching ComObjectRef elements, each pass overwrites all eleven
                    // slots. The last element's attributes win, empty ones included, and
                    // comObjectRefId ends up as the last element's RefId.
                    if (xpIter.Count > 0)
                    {
                        string comObjectRefId = "";
                        //each comobjectref may refer to more than one comobjectref with the same name
                        while (xpIter.MoveNext())
                        {
                            comObjectRefId = xpIter.Current.GetAttribute("RefId", "").ToString();
                            propertyList[0] = xpIter.Current.GetAttribute("Priority", "").ToString();
                            propertyList[1] = xpIter.Current.GetAttribute("ObjectSize", "").ToString();
                            propertyList[2] = xpIter.Current.GetAttribute("CommunicationFlag", "").ToString();
                            propertyList[3] = xpIter.Current.GetAttribute("ReadFlag", "").ToString();
                            propertyList[4] = xpIter.Current.GetAttribute("WriteFlag", "").ToString();
                            propertyList[5] = xpIter.Current.GetAttribute("TransmitFlag", "").ToString();
                            propertyList[6] = xpIter.Current.GetAttribute("UpdateFlag", "").ToString();
                            propertyList[7] = xpIter.Current.GetAttribute("Name", "").ToString();
                            propertyList[8] = xpIter.Current.GetAttribute("FunctionText", "").ToString();
                            propertyList[9] = xpIter.Current.GetAttribute("Number", "").ToString();
                            propertyList[10] = xpIter.Current.GetAttribute("Text", "").ToString();
                        }

                        // Fills only the slots still empty from the referenced ComObject, so
                        // values set on the ComObjectRef take precedence. If several ComObjects
                        // match, the first one to supply a value keeps it.
                        xpIter = xpNavigator.Select("/ns:KNX/ns:ManufacturerData/ns:Manufacturer[@RefId='" + strManufacturerRefID + "']/ns:ApplicationPrograms/ns:ApplicationProgram[@Id='" + strHardwareId + "']/ns:Static/ns:ComObjectTable/ns:ComObject[@Id='" + comObjectRefId + "']", NsManager);
                        if (xpIter.Count > 0)
                        {
                            while (xpIter.MoveNext())
                            {
                                if (propertyList[0] == "") propertyList[0] = xpIter.Current.GetAttribute("Priority", "").ToString();
                                if (propertyList[1] == "") propertyList[1] = xpIter.Current.GetAttribute("ObjectSize", "").ToString();
                                if (propertyList[2] == "") propertyList[2] = xpIter.Current.GetAttribute("CommunicationFlag", "").ToString();
                                if (propertyList[3] == "") propertyList[3] = xpIter.Current.GetAttribute("ReadFlag", "").ToString();
                                if (propertyList[4] == "") propertyList[4] = xpIter.Current.GetAttribute("WriteFlag", "").ToString();
                                if (propertyList[5] == "") propertyList[5] = xpIter.Current.GetAttribute("TransmitFlag", "").ToString();
                                if (propertyList[6] == "") propertyList[6] = xpIter.Current.GetAttribute("UpdateFlag", "").ToString();
                                if (propertyList[7] == "") propertyList[7] = xpIter.Current.GetAttribute("Name", "").ToString();
                                if (propertyList[8] == "") propertyList[8] = xpIter.Current.GetAttribute("FunctionText", "").ToString();
                                // A number missing on both elements becomes "0", so later
                                // Convert.ToInt32 calls get a valid integer.
                                if (propertyList[9] == "") propertyList[9] = xpIter.Current.GetAttribute("Number", "").ToString();
                                if (propertyList[9] == "") propertyList[9] = "0";
                                if (propertyList[10] == "") propertyList[10] = xpIter.Current.GetAttribute("Text", "").ToString();
                            }
                        }
                    }

                    // Reached only after the queries succeed. The ContainsKey test above keeps Add
                    // from meeting a duplicate key.
                    DevicePropertiesList.Add(strHardwareId + "|" + RefId, propertyList);
                }
            }
            catch (Exception exc)
            {
                ErrorMessage = "FindGenericPropertyAttributes exception: " + exc.Message;
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, ErrorMessage);
            }
        }


        /// <summary>
        /// Walks Area, Line, Segment and DeviceInstance under one topology area and adds a
        /// DeviceInstance for each device to DeviceInstanceList, keyed by its project Id. For every
        /// device, it resolves the hardware details and the properties of each communication
        /// object. It records in GroupAddressRefList, RelatedGroupAddress and on the object itself
        /// which group addresses are sent to and received from. ErrorMessage is also the out
        /// argument of the inner calls, so it holds the last inner message unless this method's own
        /// catch sets it. An exception ends the walk of the whole area.
        /// </summary>
        private void LoadDeviceInstanceByArea(XPathNavigator Node, XmlNamespaceManager NsManager, string ProjectDirectory, ref Hashtable KNXManufacturer,
                                              ref Hashtable DeviceInstanceList, ref Hashtable GroupAddressRefList, ref BIG.Static.BIG.BIGHashTable RelatedGroupAddress,
                                              ref Hashtable ManufacturerXMLList, ref Hashtable ManufacturerDevicePropertiesList, out string ErrorMessage)
        {
            string sareaNo = "";
            string sLineNo = "";
            ErrorMessage = "";
            try
            {

                sareaNo = Node.GetAttribute("Address", "").ToString();
                XPathNodeIterator xpLineIter = Node.Select("ns:Line", NsManager);
                if (xpLineIter.Count > 0)
                {
                    while (xpLineIter.MoveNext())
                    {
                        sLineNo = xpLineIter.Current.GetAttribute("Address", "").ToString();
                        if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Debug, "LoadDeviceInstanceByArea: " + sareaNo + "/" + sLineNo);
                        XPathNodeIterator xpSegIter = xpLineIter.Current.Select("ns:Segment", NsManager);
                        if (xpSegIter.Count > 0)
                        {
                            while (xpSegIter.MoveNext())
                            {
                                XPathNodeIterator xpDevIter = xpSegIter.Current.Select("ns:DeviceInstance", NsManager);
                                if (xpDevIter.Count > 0)
                                {
                                    while (xpDevIter.MoveNext())
                                    {
                                        DeviceInstance currentDevice = new DeviceInstance();
                                        currentDevice.Address = sareaNo + "." + sLineNo + "." + xpDevIter.Current.GetAttribute("Address", "").ToString();

                                        currentDevice.Hardware2ProgramRefID = xpDevIter.Current.GetAttribute("Hardware2ProgramRefId", "").ToString();
                                        currentDevice.ProductRefID = xpDevIter.Current.GetAttribute("ProductRefId", "").ToString();
                                        // The manufacturer name is looked up by the text before
                                        // the first underscore of ProductRefId. An unknown prefix
                                        // gives null, and a ProductRefId with no underscore throws
                                        // and ends the area.
                                        currentDevice.Manufacturer = (string)KNXManufacturer[currentDevice.ProductRefID.Substring(0, currentDevice.ProductRefID.IndexOf("_"))];
                                        currentDevice.Description = "";

                                        // Fills the hardware name, order number and product text.
                                        // The shared ManufacturerXMLList keeps each Hardware.xml
                                        // parsed only once.
                                        FindDeviceDetails(NsManager, ProjectDirectory, currentDevice, ManufacturerXMLList, out currentDevice.ApplicationProgram, out currentDevice.OrderNumber, out currentDevice.Product, out ErrorMessage);
                                        // Description is empty at this point, so the product text
                                        // from FindDeviceDetails becomes the description.
                                        if (currentDevice.Description.Length == 0)
                                            currentDevice.Description = currentDevice.Product;

                                        // Line breaks are replaced by spaces. CRLF is handled
                                        // first, so it becomes one space rather than two.
                                        currentDevice.Description = currentDevice.Description.Replace("\r\n", " ");
                                        currentDevice.Description = currentDevice.Description.Replace("\n", " ");
                                        currentDevice.Description = currentDevice.Description.Replace("\r", " ");

                                        if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Debug, "ADD DEVICE " + currentDevice.Description + " (" + currentDevice.Address + ")");
                                        XPathNodeIterator xpDevParameterIter = xpDevIter.Current.Select("ns:ParameterInstanceRefs/ns:ParameterInstanceRef", NsManager);
                                        string parameterRefId = "";
                                        // Before 5.7, the first ParameterInstanceRef's RefId is
                                        // passed on unchanged. In that mode,
                                        // FindGenericPropertyAttributes takes the program id from
                                        // the object RefId instead.
                                        if (xpDevParameterIter.Count > 0 && !ets57orNext)
                                        {
                                            if (xpDevParameterIter.MoveNext())
                                            {
                                                parameterRefId = xpDevParameterIter.Current.GetAttribute("RefId", "");
                                            }
                                        }
                                        else if (ets57orNext)
                                        {
                                            if (xpDevParameterIter.Count > 0)
                                            {
                                                if (xpDevParameterIter.MoveNext())
                                                {
                                                    // From 5.7 on, the prefix keeps the first two
                                                    // underscore parts of the first parameter RefId plus
                                                    // a trailing underscore: M-0083_A-1234-11-ABCD_P-1
                                                    // gives M-0083_A-1234-11-ABCD_.
                                                    parameterRefId = xpDevParameterIter.Current.GetAttribute("RefId", "").Split('_')[0] + "_" + xpDevParameterIter.Current.GetAttribute("RefId", "").Split('_')[1] + "_";
                                                }
                                            }
                                            else
                                            {
                                                // A device without parameters derives the prefix
                                                // from Hardware2ProgramRefId. For
                                                // M-0083_H-0001-1_HP-1234-11-ABCD, the last part
                                                // loses everything up to its first hyphen, leaving
                                                // 1234-11-ABCD, and the result is
                                                // M-0083_A-1234-11-ABCD_.
                                                parameterRefId = xpDevIter.Current.GetAttribute("Hardware2ProgramRefId", "").ToString();
                                                string[] hw2programArray = parameterRefId.Split('_');
                                                parameterRefId = hw2programArray[0] + "_A-" + hw2programArray[hw2programArray.Length - 1].Substring(hw2programArray[hw2programArray.Length - 1].IndexOf('-') + 1) + "_";
                                            }
                                        }
                                        XPathNodeIterator xpiComObjIter = xpDevIter.Current.Select("ns:ComObjectInstanceRefs/ns:ComObjectInstanceRef", NsManager);
                                        if (xpiComObjIter.Count > 0)
                                        {
                                            while (xpiComObjIter.MoveNext())
                                            {
                                                ComObjectInstanceRef currentComObjectInstanceRef = new ComObjectInstanceRef();
                                                currentComObjectInstanceRef.IsActive = false;
                                                // An object counts as active when IsActive is 1 or
                                                // absent. Any other value leaves it inactive.
                                                if (xpiComObjIter.Current.GetAttribute("IsActive", "") == "1" || xpiComObjIter.Current.GetAttribute("IsActive", "") == "")
                                                    currentComObjectInstanceRef.IsActive = true;

                                                string[] strPropertyList = new string[11];
                                                // The array created above is replaced by the out
                                                // argument. That may be a cached array shared with
                                                // other objects, and it is only read here.
                                                FindGenericPropertyAttributes(xpiComObjIter.Current.GetAttribute("RefId", ""), parameterRefId, NsManager, ProjectDirectory, ref ManufacturerXMLList, ref ManufacturerDevicePropertiesList, out strPropertyList, out ErrorMessage);
                                                // When FindGenericPropertyAttributes reports an
                                                // error, the object is skipped: it is not stored on
                                                // the device and its connectors are not read.
                                                if (ErrorMessage == "")
                                                {
                                                    currentComObjectInstanceRef.GatewayDataFormat = strPropertyList[1];
                                                    // Goes through the ranking setter, so a program
                                                    // priority of High or Alarm is kept even if the
                                                    // instance later gives Low.
                                                    currentComObjectInstanceRef.Priority = strPropertyList[0];
                                                    currentComObjectInstanceRef.CommunicationFlag = strPropertyList[2];
                                                    currentComObjectInstanceRef.ReadFlag = strPropertyList[3];
                                                    currentComObjectInstanceRef.WriteFlag = strPropertyList[4];
                                                    currentComObjectInstanceRef.TransmitFlag = strPropertyList[5];
                                                    currentComObjectInstanceRef.UpdateFlag = strPropertyList[6];
                                                    currentComObjectInstanceRef.Name = strPropertyList[7];
                                                    currentComObjectInstanceRef.FunctionText = strPropertyList[8];
                                                    currentComObjectInstanceRef.Number = strPropertyList[9];
                                                    currentComObjectInstanceRef.Description = strPropertyList[10];
                                                    // A value that is empty (program not found) or not
                                                    // an integer gives 0.
                                                    int.TryParse(strPropertyList[11], out currentDevice.ProgramVersion);
                                                    // Each object of the device writes both fields
                                                    // again, so the values from the last object
                                                    // processed stand.
                                                    int.TryParse(strPropertyList[12], out currentDevice.DeviceType);

                                                    // Non-empty instance attributes override the
                                                    // program's values. Priority still goes through the
                                                    // ranking setter, so an instance Low cannot lower a
                                                    // High, and an unknown value resets the priority to
                                                    // Low.
                                                    if (xpiComObjIter.Current.GetAttribute("Priority", "") != string.Empty)
                                                        currentComObjectInstanceRef.Priority = xpiComObjIter.Current.GetAttribute("Priority", "").ToString();
                                                    if (xpiComObjIter.Current.GetAttribute("CommunicationFlag", "") != string.Empty)
                                                        currentComObjectInstanceRef.CommunicationFlag = xpiComObjIter.Current.GetAttribute("CommunicationFlag", "");
                                                    if (xpiComObjIter.Current.GetAttribute("ReadFlag", "") != string.Empty)
                                                        currentComObjectInstanceRef.ReadFlag = xpiComObjIter.Current.GetAttribute("ReadFlag", "");
                                                    if (xpiComObjIter.Current.GetAttribute("WriteFlag", "") != string.Empty)
                                                        currentComObjectInstanceRef.WriteFlag = xpiComObjIter.Current.GetAttribute("WriteFlag", "");
                                                    if (xpiComObjIter.Current.GetAttribute("TransmitFlag", "") != string.Empty)
                                                        currentComObjectInstanceRef.TransmitFlag = xpiComObjIter.Current.GetAttribute("TransmitFlag", "");
                                                    if (xpiComObjIter.Current.GetAttribute("UpdateFlag", "") != string.Empty)
                                                        currentComObjectInstanceRef.UpdateFlag = xpiComObjIter.Current.GetAttribute("UpdateFlag", "");
                                                    // The instance's ObjectSize is used only when the
                                                    // program gave none.
                                                    if (currentComObjectInstanceRef.GatewayDataFormat == "" && xpiComObjIter.Current.GetAttribute("ObjectSize", "") != string.Empty)
                                                        currentComObjectInstanceRef.GatewayDataFormat = xpiComObjIter.Current.GetAttribute("ObjectSize", "");

                                                    // Each Send connector registers its group address. A
                                                    // new Id gets this object's data format and
                                                    // priority; an existing one only has its priority
                                                    // replaced. The format therefore comes from the
                                                    // first object linked to that address.
                                                    XPathNodeIterator xpiConnectorsIter = xpiComObjIter.Current.Select("ns:Connectors/ns:Send", NsManager);
                                                    if (xpiConnectorsIter.Count > 0)
                                                    {
                                                        while (xpiConnectorsIter.MoveNext())
                                                        {
                                                            if (!GroupAddressRefList.ContainsKey(xpiConnectorsIter.Current.GetAttribute("GroupAddressRefId", "")))
                                                            {
                                                                GroupAddress currentGroupAddress = new GroupAddress();
                                                                currentGroupAddress.GatewayDataFormat = currentComObjectInstanceRef.GatewayDataFormat;
                                                                currentGroupAddress.Priority = currentComObjectInstanceRef.Priority;
                                                                GroupAddressRefList.Add(xpiConnectorsIter.Current.GetAttribute("GroupAddressRefId", ""), currentGroupAddress);
                                                            }
                                                            else
                                                            {
                                                                ((GroupAddress)GroupAddressRefList[xpiConnectorsIter.Current.GetAttribute("GroupAddressRefId", "")]).Priority = currentComObjectInstanceRef.Priority;
                                                            }
                                                            currentComObjectInstanceRef.SendGroupAddress = xpiConnectorsIter.Current.GetAttribute("GroupAddressRefId", "");
                                                        }
                                                    }

                                                    // Receive connectors are read after Send ones, so
                                                    // SendGroupAddress is already known when relations
                                                    // are recorded. Each received Id is registered the
                                                    // same way and added to ReceiveGroupAddresses.
                                                    XPathNodeIterator xpiConnectors2Iter = xpiComObjIter.Current.Select("ns:Connectors/ns:Receive", NsManager);
                                                    if (xpiConnectors2Iter.Count > 0)
                                                    {
                                                        while (xpiConnectors2Iter.MoveNext())
                                                        {
                                                            if (!GroupAddressRefList.ContainsKey(xpiConnectors2Iter.Current.GetAttribute("GroupAddressRefId", "")))
                                                            {
                                                                GroupAddress currentGroupAddress = new GroupAddress();
                                                                currentGroupAddress.GatewayDataFormat = currentComObjectInstanceRef.GatewayDataFormat;
                                                                currentGroupAddress.Priority = currentComObjectInstanceRef.Priority;
                                                                GroupAddressRefList.Add(xpiConnectors2Iter.Current.GetAttribute("GroupAddressRefId", ""), currentGroupAddress);
                                                            }
                                                            else
                                                            {
                                                                ((GroupAddress)GroupAddressRefList[xpiConnectors2Iter.Current.GetAttribute("GroupAddressRefId", "")]).Priority = currentComObjectInstanceRef.Priority;
                                                            }
                                                            // The relation is keyed by the send address, and
                                                            // LoadRelatedGroupAddress later reads each key's
                                                            // value as a list of received Ids. Without a send
                                                            // address, no relation is stored.
                                                            if (currentComObjectInstanceRef.SendGroupAddress != null)
                                                                RelatedGroupAddress.Add(currentComObjectInstanceRef.SendGroupAddress, xpiConnectors2Iter.Current.GetAttribute("GroupAddressRefId", ""));

                                                            currentComObjectInstanceRef.ReceiveGroupAddresses.Add(xpiConnectors2Iter.Current.GetAttribute("GroupAddressRefId", ""));
                                                        }
                                                    }

                                                    // The object is stored even when it has no
                                                    // connectors, so LoadDeviceAndAddressConfiguration
                                                    // sees every resolved object.
                                                    currentDevice.ComObjectInstanceRefID.Add(xpiComObjIter.Current.GetAttribute("RefId", ""), currentComObjectInstanceRef);

                                                    //For some specific devicetype
                                                    //<ComObjectInstanceRef RefId="A-0001-14-B264_O-22_R-1"/>
                                                    //<ComObjectInstanceRef RefId="A-0001-14-B264_O-23_R-7"/>
                                                    string strLinks = xpiComObjIter.Current.GetAttribute("Links", "");
                                                    // Links lists group address Ids separated by spaces,
                                                    // written without the project prefix.
                                                    if (strLinks != "")
                                                    {
                                                        string[] groupAddressRefIdArray = strLinks.Split(' ');
                                                        for (int i = 0; i < groupAddressRefIdArray.Length; i++)
                                                        {
                                                            // The prefix is the device Id up to its first
                                                            // underscore. Device P-0001-0_DI-5 with Links GA-1
                                                            // GA-2 yields P-0001-0_GA-1 and P-0001-0_GA-2.
                                                            string strGroupAddresRef = xpDevIter.Current.GetAttribute("Id", "").Substring(0, xpDevIter.Current.GetAttribute("Id", "").IndexOf("_")) + "_" + groupAddressRefIdArray[i];
                                                            if (!GroupAddressRefList.ContainsKey(strGroupAddresRef))
                                                            {
                                                                GroupAddress currentGroupAddress = new GroupAddress();
                                                                currentGroupAddress.GatewayDataFormat = currentComObjectInstanceRef.GatewayDataFormat;
                                                                currentGroupAddress.Priority = currentComObjectInstanceRef.Priority;
                                                                GroupAddressRefList.Add(strGroupAddresRef, currentGroupAddress);
                                                            }
                                                            else
                                                            {
                                                                ((GroupAddress)GroupAddressRefList[strGroupAddresRef]).Priority = currentComObjectInstanceRef.Priority;
                                                            }
                                                            // The first link becomes the send address, and every
                                                            // later link is a received address related to it. In
                                                            // the example, GA-2 is recorded as related to GA-1.
                                                            if (i == 0)
                                                                currentComObjectInstanceRef.SendGroupAddress = strGroupAddresRef;
                                                            else
                                                            {
                                                                if (currentComObjectInstanceRef.SendGroupAddress != null)
                                                                    RelatedGroupAddress.Add(currentComObjectInstanceRef.SendGroupAddress, strGroupAddresRef);

                                                                currentComObjectInstanceRef.ReceiveGroupAddresses.Add(strGroupAddresRef);
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                        // Add throws on a repeated device Id, which ends this area
                                        // through the catch. The device is added even when some of
                                        // its objects were skipped.
                                        DeviceInstanceList.Add(xpDevIter.Current.GetAttribute("Id", "").ToString(), currentDevice);

                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Only exceptions from this method's own steps land here. The helper calls catch
                // their own errors and report them through ErrorMessage.
                ErrorMessage = "LoadDeviceInstanceByArea exception: " + exc.Message;
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, ErrorMessage);
            }
        }

        /// <summary>
        /// Writes one level of the group address tree. Each GroupRange becomes a tree node and is
        /// walked recursively. Each GroupAddress becomes a database address, created or updated
        /// unless user-locked, with a tree node under ParentNodeID. Every address object is added
        /// to GroupAddressLoaded under its project Id for the later relation and configuration
        /// passes. There is no catch here, so exceptions such as a bad number or a repeated Id
        /// propagate to ImportETS4Project and fail the import.
        /// </summary>
        private void FindGroupAddressDetails(XPathNavigator Node,
                                              XmlNamespaceManager NsManager,
                                              int ParentNodeID,
                                              string MainName,
                                              string MiddleName,
                                              int LevelNumber,
                                              ref Hashtable GroupAddressRefList,
                                              ref Hashtable GroupAddressLoaded)
        {
            // fullName is the dotted path stored on child tree nodes. At the top level MiddleName
            // is empty, so fullName is just the main group name.
            string fullName = MainName;
            if (MiddleName.Length > 0)
                fullName += "." + MiddleName;
            XPathNodeIterator xpGrRangIter = Node.Select("ns:GroupRange", NsManager);
            if (xpGrRangIter.Count > 0)
            {
                while (xpGrRangIter.MoveNext())
                {
                    string groupName = xpGrRangIter.Current.GetAttribute("Name", "").ToString();
                    // With the free address style, range names are prefixed with their numeric
                    // span, for example [100 - 199] Lights.
                    if (LevelNumber == 255)
                        groupName = "[" + xpGrRangIter.Current.GetAttribute("RangeStart", "").ToString() + " - " + xpGrRangIter.Current.GetAttribute("RangeEnd", "").ToString() + "] " + groupName;
                    groupName = groupName.Replace("\r\n", " ");
                    groupName = groupName.Replace("\n", " ");
                    groupName = groupName.Replace("\r", " ");
                    // RangeStart is a numeric handle. HandleToAddress turns it into a
                    // slash-separated address, and element 1, the middle group, becomes this
                    // node's handle. Top-level ranges in ImportETS4Project use element 0 instead.
                    string[] mainAddr = BIG.Static.Gateways.KNX.HandleToAddress(Convert.ToInt32(xpGrRangIter.Current.GetAttribute("RangeStart", "")), LevelNumber, BIG.Static.Enum.AddressKind.GroupAddress).Split('/');
                    BIGTreeNodeDB currentGroup2 = SharedFunctions.CreateNewTreeNode(groupName, Convert.ToInt32(mainAddr[1]), currentFalconGatewayInstanceGuid, ParentNodeID, fullName, -1, this.useDB, ref bigLogger, ref bigQuery);

                    // The recursion keeps MainName and passes this node's name as MiddleName. At
                    // any depth, fullName is therefore main.parent rather than the whole path.
                    if (xpGrRangIter.Current.HasChildren)
                        FindGroupAddressDetails(xpGrRangIter.Current, NsManager, currentGroup2.ID, MainName, currentGroup2.NodeName, LevelNumber, ref GroupAddressRefList, ref GroupAddressLoaded);
                }
            }



            bool newAddress = false;

            xpGrRangIter = Node.Select("ns:GroupAddress", NsManager);
            if (xpGrRangIter.Count > 0)
            {
                while (xpGrRangIter.MoveNext())
                {
                    newAddress = false;

                    string sGroupAddress = xpGrRangIter.Current.GetAttribute("Address", "").ToString();
                    // The Address attribute is an integer handle, and Convert.ToInt32 throws on
                    // anything else. For the two- and three-level styles it becomes the slash
                    // form. The free style keeps the decimal handle as the address text.
                    int i_Address = Convert.ToInt32(sGroupAddress);
                    if (LevelNumber == 2 || LevelNumber == 3)
                        sGroupAddress = BIG.Static.Gateways.KNX.HandleToAddress(i_Address, LevelNumber, BIG.Static.Enum.AddressKind.GroupAddress);

                    string strCurrentGroupAddress = MainName + "." + MiddleName + "." + xpGrRangIter.Current.GetAttribute("Name", "").ToString();
                    string priority = "Low";
                    string gatewayDataFormat = "";
                    // When no links were collected at all, every address keeps Low priority and an
                    // empty format. Once any exist, an address without an entry gets Low and the
                    // 1-bit label.
                    if (GroupAddressRefList.Count > 0)
                    {
                        GroupAddress grpAdd = (GroupAddress)GroupAddressRefList[xpGrRangIter.Current.GetAttribute("Id", "")];
                        if (grpAdd != null)
                        {
                            priority = grpAdd.Priority;
                            gatewayDataFormat = grpAdd.GatewayDataFormat;
                        }
                        else
                        {
                            priority = "Low";
                            gatewayDataFormat = "1.* 1-bit";
                        }
                    }

                    int deviceKindID = 0;
                    if (useDB)
                    {
                        BIGDeviceKindDB myDevKind = null;
                        // The device kind comes from the data point label. A label with no default
                        // kind is logged and falls back to the kind named Unknown.
                        if (!bigQuery.GetDeviceKindDefaultByDPT(gatewayDataFormat, out myDevKind))
                        {
                            if (createLog)
                                bigLogger.Log((int)BIG.Static.Information.Kind.Error, "LoadFromESFFile: Unable to find default device kind for DPT '" + gatewayDataFormat + "'. Assign 'Unknown' device kind.");
                            deviceKindID = bigQuery.GetIDDeviceKindByGatewayDataFormat("Unknown");
                        }
                        else
                        {
                            deviceKindID = myDevKind.ID;
                        }
                    }

                    BIG.Database.Classes.BIGAddressDB currentGroupAddress = null;
                    // An existing address is matched by its address text within this gateway
                    // instance. Without the database, every address is treated as new.
                    if (useDB && bigQuery.GetAddressByInstanceGUIDAndAddress(sGroupAddress, currentFalconGatewayInstanceGuid, out currentGroupAddress))
                    {
                        // User-locked addresses are not changed here and are neither saved nor
                        // flagged below. They are still loaded and get tree nodes.
                        if (!currentGroupAddress.UserLocked)
                        {
                            // Only the first sighting is backed up, so the stored device kind and
                            // confirmation are the values from before this import. Import passes
                            // this table to RestoreFromBackupAddressData afterwards.
                            if (!backupAddressData.ContainsKey(currentGroupAddress.Address))
                                backupAddressData.Add(currentGroupAddress.Address, currentGroupAddress.IDDeviceKind + "|" + currentGroupAddress.RequireConfirmation);

                            currentGroupAddress.Name = xpGrRangIter.Current.GetAttribute("Name", "").ToString();
                            currentGroupAddress.Name = currentGroupAddress.Name.Replace("\r\n", " ");
                            currentGroupAddress.Name = currentGroupAddress.Name.Replace("\n", " ");
                            currentGroupAddress.Name = currentGroupAddress.Name.Replace("\r", " ");
                            currentGroupAddress.Priority = priority;

                            if (currentGroupAddress.GatewayDataFormat != gatewayDataFormat || currentGroupAddress.RequireConfirmation > 0)
                            {
                                //if address has changed deviceKindID or RequireConfirmation we must be sure the right deviceKindID is used
                                //at the end of the process we control all those changed
                                currentGroupAddress.IDDeviceKind = deviceKindID;
                                if (!resetAddress.Contains(currentGroupAddress.Address))
                                    resetAddress.Add(currentGroupAddress.Address);
                            }

                            // 2 marks an address that already existed and came again from the
                            // project. New addresses get 1 below.
                            currentGroupAddress.RequireConfirmation = 2; //set ETS address

                            // Cleared so that LoadRelatedGroupAddress rebuilds the related list
                            // from this project instead of appending to the old one.
                            currentGroupAddress.RelatedAddresses = null;
                        }
                    }
                    else
                    {
                        // Without the database, the object gets an empty connection string and is
                        // never saved.
                        if (!useDB)
                            currentGroupAddress = new BIG.Database.Classes.BIGAddressDB(ref bigLogger, "", false);
                        else
                            currentGroupAddress = new BIG.Database.Classes.BIGAddressDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);

                        newAddress = true;

                        currentGroupAddress.Address = sGroupAddress;
                        currentGroupAddress.Name = xpGrRangIter.Current.GetAttribute("Name", "").ToString();
                        currentGroupAddress.Name = currentGroupAddress.Name.Replace("\r\n", " ");
                        currentGroupAddress.Name = currentGroupAddress.Name.Replace("\n", " ");
                        currentGroupAddress.Name = currentGroupAddress.Name.Replace("\r", " ");
                        currentGroupAddress.IDDeviceKind = deviceKindID;
                        currentGroupAddress.Priority = priority;
                        currentGroupAddress.RequireConfirmation = 1;
                        currentGroupAddress.InstanceGUID = currentFalconGatewayInstanceGuid;
                    }

                    // These flags are applied to new and unlocked existing addresses alike.
                    if (!currentGroupAddress.UserLocked)
                    {
                        currentGroupAddress.Updated = true;
                        currentGroupAddress.Active = true;
                        currentGroupAddress.ReadOnly = true;
                        currentGroupAddress.Displayed = true;
                        currentGroupAddress.ReadInterval = 0;
                    }

                    // Add throws if the same group address Id appears twice in an installation.
                    GroupAddressLoaded.Add(xpGrRangIter.Current.GetAttribute("Id", ""), currentGroupAddress);
                    if (useDB)
                    {
                        if (!currentGroupAddress.UserLocked)
                            currentGroupAddress.SaveChanges(CurrentUserLogged.Username, false);

                        if (newAddress)
                        {
                            // Only addresses that got an id from the save are recorded. Import
                            // passes this list to UpdateAddressesSetServiceRead.
                            if (currentGroupAddress.ID > -1)
                                idAddressesCreated.Add(currentGroupAddress.ID);
                        }

                        BIGTreeNodeDB currentAddressNode = null;
                        // An existing node is moved, renamed or given a new handle only when
                        // something differs. It is saved in both cases, so InLastETSProject,
                        // cleared at the start of Import, is set again.
                        if (bigQuery.GetTreeNodeByIDAddress(currentGroupAddress.ID, ParentNodeID, out currentAddressNode))
                        {
                            if (currentAddressNode.IDParentTreeNode != ParentNodeID || currentAddressNode.Handle != i_Address || currentAddressNode.NodeName != currentGroupAddress.Name)
                            {
                                currentAddressNode.Handle = i_Address;
                                currentAddressNode.NodeName = currentGroupAddress.Name;
                                if (fullName.Length > 0)
                                    currentAddressNode.FullName = fullName + "." + currentAddressNode.NodeName;
                                else
                                    currentAddressNode.FullName = currentAddressNode.NodeName;

                                currentAddressNode.IDParentTreeNode = ParentNodeID;

                                currentAddressNode.InLastETSProject = true;

                                currentAddressNode.SaveChanges(CurrentUserLogged.Username);
                            }
                            else
                            {
                                currentAddressNode.InLastETSProject = true;
                                currentAddressNode.SaveChanges(CurrentUserLogged.Username);
                            }
                        }
                        else
                        {
                            currentAddressNode = SharedFunctions.CreateNewTreeNode(currentGroupAddress.Name, i_Address, currentFalconGatewayInstanceGuid, ParentNodeID, fullName, currentGroupAddress.ID, this.useDB, ref bigLogger, ref bigQuery);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each send address loaded in this installation, appends the address text of every
        /// related received Id to RelatedAddresses, separated by spaces, and saves it. For example,
        /// related Ids resolving to 1/0/2 and 1/0/3 give "1/0/2 1/0/3". It relies on
        /// FindGroupAddressDetails having run, since both send and related Ids are looked up in
        /// GroupAddressLoaded.
        /// </summary>
        private void LoadRelatedGroupAddress(ref Hashtable GroupAddressLoaded, ref BIG.Static.BIG.BIGHashTable RelatedGroupAddress)
        {
            foreach (string key in RelatedGroupAddress.Keys)
            {
                if (GroupAddressLoaded.ContainsKey(key))
                {
                    ArrayList list = (ArrayList)RelatedGroupAddress[key];
                    if (list.Count > 0)
                    {
                        BIG.Database.Classes.BIGAddressDB currentGroupAddress = (BIG.Database.Classes.BIGAddressDB)GroupAddressLoaded[key];
                        for (int i = 0; i < list.Count; i++)
                        {
                            // The related Id is looked up without a ContainsKey check, so it must
                            // be among the loaded addresses.
                            BIG.Database.Classes.BIGAddressDB relatedGroupAddress = (BIG.Database.Classes.BIGAddressDB)GroupAddressLoaded[list[i]];
                            if (currentGroupAddress.RelatedAddresses == null)
                                currentGroupAddress.RelatedAddresses = relatedGroupAddress.Address;
                            else
                                currentGroupAddress.RelatedAddresses += " " + relatedGroupAddress.Address;

                        }
                        currentGroupAddress.SaveChanges(CurrentUserLogged.Username, false);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the building tree recursively. Building, part, floor, area and ground elements
        /// become areas, reused by name under the same parent if they belong to this gateway
        /// instance. Room-like elements become environments linked to the current area, and the
        /// devices referenced inside them are created or updated and linked to that environment.
        /// Elements of any other type are skipped along with their children. An exception stops the
        /// walk at this level and is reported through ErrorMessage, which nested calls also
        /// overwrite.
        /// </summary>
        private void FindBuildingPartDetails(List<BIG.Database.Classes.BIGEnvironmentAreaDB> envAreaRelation, XPathNavigator node, XmlNamespaceManager nsManager,
                                              int parentAreaID, ref Hashtable DeviceInstanceList, ref Hashtable GroupAddressRefList, out string ErrorMessage)
        {
            ErrorMessage = "";
            // Children are BuildingPart elements or, when there are none, Space elements, so both
            // element names are handled.
            XPathNodeIterator xpGrBuildingIter = node.Select("ns:BuildingPart", nsManager);
            if (xpGrBuildingIter.Count <= 0)
            {
                xpGrBuildingIter = node.Select("ns:Space", nsManager);
            }

            try
            {
                string tmpType = "";
                while (xpGrBuildingIter.MoveNext())
                {
                    tmpType = xpGrBuildingIter.Current.GetAttribute("Type", "").ToString().ToUpper();
                    switch (tmpType)
                    {
                        case "BUILDING":
                        case "BUILDINGPART":
                        case "FLOOR":
                        case "AREA":
                        case "GROUND":
                            BIG.Database.Classes.BIGAreaDB myArea = null;
                            // An area found by name under the same parent is reused only when it
                            // belongs to this gateway instance. Otherwise a new area is created
                            // and saved.
                            if (!bigQuery.GetAreaByDescriptionAndParentID(xpGrBuildingIter.Current.GetAttribute("Name", "").ToString(), parentAreaID, out myArea)
                                    || myArea.InstanceGuid != currentFalconGatewayInstanceGuid)
                            {
                                BIG.Database.Classes.BIGAreaDB currentArea = new BIG.Database.Classes.BIGAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                currentArea.AreaDescription = xpGrBuildingIter.Current.GetAttribute("Name", "").ToString();
                                currentArea.CustomAreaDescription = currentArea.AreaDescription;
                                currentArea.InstanceGuid = currentFalconGatewayInstanceGuid;

                                // A parent id of -1 marks the top level, where ParentArea is left
                                // unset.
                                if (parentAreaID > -1)
                                    currentArea.ParentArea = parentAreaID;

                                switch (tmpType)
                                {
                                    case "BUILDING":
                                        currentArea.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.Building;
                                        break;
                                    case "BUILDINGPART":
                                        currentArea.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.BuildingPart;
                                        break;
                                    case "FLOOR":
                                        currentArea.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.Story;
                                        break;
                                    case "AREA":
                                        currentArea.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.Area;
                                        break;
                                    case "GROUND":
                                        currentArea.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.Open_Area;
                                        break;
                                }

                                currentArea.SaveChanges(CurrentUserLogged.Username);
                                myArea = currentArea;
                            }

                            // Children are walked with this area as their parent.
                            FindBuildingPartDetails(envAreaRelation, xpGrBuildingIter.Current, nsManager, myArea.ID, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);

                            break;

                        case "ROOM":
                        case "STAIRWAY":
                        case "CORRIDOR":
                        case "DISTRIBUTIONBOARD":

                            // Children of a room-like element are walked first and attach to the
                            // same parent area, not to the room.
                            FindBuildingPartDetails(envAreaRelation, xpGrBuildingIter.Current, nsManager, parentAreaID, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);

                            BIG.Database.Classes.BIGEnvironmentDB myEnvironment = null;
                            if (bigQuery.GetEnvironmentByDescription(currentFalconGatewayInstanceGuid, xpGrBuildingIter.Current.GetAttribute("Name", "").ToString(), out myEnvironment))
                            {
                                // Outside the hotel version, an existing environment typed Room is
                                // changed to Suite.
                                if (!this.isHotelVersion)
                                {
                                    if (myEnvironment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Room)
                                    {
                                        myEnvironment.TypeEnvironment = BIG.Static.Enum.EnvironmentType.Suite;
                                        myEnvironment.SaveChanges(CurrentUserLogged.Username);
                                    }
                                }

                                // The check uses the relation list loaded once at the start of the
                                // import.
                                if (parentAreaID > 0 && !SharedFunctions.EnvironmentAreaRelationExist(ref envAreaRelation, parentAreaID, myEnvironment.ID))
                                {
                                    BIGEnvironmentAreaDB myEnvArea = new BIGEnvironmentAreaDB(ref bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                    myEnvArea.IDArea = parentAreaID;
                                    myEnvArea.IDEnvironment = myEnvironment.ID;
                                    myEnvArea.SaveChanges(CurrentUserLogged.Username);
                                }
                            }
                            else
                            {
                                BIG.Database.Classes.BIGEnvironmentDB currentEnvironment = new BIG.Database.Classes.BIGEnvironmentDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                currentEnvironment.EnvironmentDescription = xpGrBuildingIter.Current.GetAttribute("Name", "").ToString();
                                // NRoom is the last numberOfCharOfNRoom characters, trimmed and
                                // zero-padded to that width. With width 3, "Room 12" gives " 12",
                                // then "12", then "012". Names no longer than the width are used
                                // whole.
                                if (currentEnvironment.EnvironmentDescription.Length > this.numberOfCharOfNRoom)
                                    currentEnvironment.NRoom = currentEnvironment.EnvironmentDescription.Substring(currentEnvironment.EnvironmentDescription.Length - this.numberOfCharOfNRoom).Trim().PadLeft(this.numberOfCharOfNRoom, '0');
                                else
                                    currentEnvironment.NRoom = currentEnvironment.EnvironmentDescription;

                                currentEnvironment.IDTimeSlotDefault = 1;
                                // In the hotel version, ROOM becomes Room, DISTRIBUTIONBOARD
                                // becomes ServiceRoom and everything else Suite. Outside it, only
                                // distribution boards are set apart as ServiceRoom.
                                if (this.isHotelVersion)
                                {
                                    if (xpGrBuildingIter.Current.GetAttribute("Type", "").ToString().ToUpper() == "ROOM")
                                        currentEnvironment.TypeEnvironment = BIG.Static.Enum.EnvironmentType.Room;
                                    else if (xpGrBuildingIter.Current.GetAttribute("Type", "").ToString().ToUpper() == "DISTRIBUTIONBOARD")
                                        currentEnvironment.TypeEnvironment = BIG.Static.Enum.EnvironmentType.ServiceRoom;
                                    else
                                        currentEnvironment.TypeEnvironment = BIG.Static.Enum.EnvironmentType.Suite;
                                }
                                else
                                {
                                    if (xpGrBuildingIter.Current.GetAttribute("Type", "").ToString().ToUpper() == "DISTRIBUTIONBOARD")
                                        currentEnvironment.TypeEnvironment = BIG.Static.Enum.EnvironmentType.ServiceRoom;
                                    else
                                        currentEnvironment.TypeEnvironment = BIG.Static.Enum.EnvironmentType.Suite;
                                }

                                switch (tmpType)
                                {
                                    case "ROOM":
                                        currentEnvironment.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.Room;
                                        break;
                                    case "STAIRWAY":
                                        currentEnvironment.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.Stairway;
                                        break;
                                    case "CORRIDOR":
                                        currentEnvironment.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.Corridor;
                                        break;
                                    case "DISTRIBUTIONBOARD":
                                        currentEnvironment.EtsTypeEnvironment = BIG.Static.Enum.EtsTypeEnvironment.DistribuzioneBoard;
                                        // Distribution boards get a Q in front of the room number,
                                        // for example Q012.
                                        currentEnvironment.NRoom = "Q" + currentEnvironment.NRoom;
                                        break;
                                }

                                currentEnvironment.IsClean = true;
                                currentEnvironment.IsMinibarOK = true;
                                currentEnvironment.CustomDescription = currentEnvironment.EnvironmentDescription;
                                currentEnvironment.PreConditioning_Minutes = SharedFunctions.PreconditioningMinutes;
                                currentEnvironment.InstanceGUID = currentFalconGatewayInstanceGuid;

                                currentEnvironment.SaveChanges(CurrentUserLogged.Username);
                                // The new id is collected in the shared SharedFunctions list,
                                // which Import clears before each run.
                                SharedFunctions.NewEnvironmentIDs.Add(currentEnvironment.ID);
                                // A new environment is linked to a positive parent area without
                                // consulting the relation list.
                                if (parentAreaID > 0)
                                {
                                    BIGEnvironmentAreaDB myEnvArea = new BIGEnvironmentAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                    myEnvArea.IDArea = parentAreaID;
                                    myEnvArea.IDEnvironment = currentEnvironment.ID;
                                    myEnvArea.SaveChanges(CurrentUserLogged.Username);
                                }

                                myEnvironment = currentEnvironment;
                            }

                            if (xpGrBuildingIter.Current.HasChildren)
                            {
                                // Only DeviceInstanceRef elements whose RefId was collected from
                                // the topology are handled. Others are ignored.
                                XPathNodeIterator xpiChildDevInstance = xpGrBuildingIter.Current.Select("ns:DeviceInstanceRef", nsManager);
                                while (xpiChildDevInstance.MoveNext())
                                {
                                    if (DeviceInstanceList.ContainsKey(xpiChildDevInstance.Current.GetAttribute("RefId", "").ToString()))
                                    {
                                        DeviceInstance currentDevice = (DeviceInstance)DeviceInstanceList[xpiChildDevInstance.Current.GetAttribute("RefId", "").ToString()];

                                        BIG.Database.Classes.BIGDeviceDB myDevice = null;
                                        // Devices are matched by physical address within this
                                        // gateway instance. A new one is created as master-managed
                                        // and is linked to the environment once its save returns a
                                        // non-zero id.
                                        if (!bigQuery.GetDeviceByPhysicalAddress(currentFalconGatewayInstanceGuid, currentDevice.Address, out myDevice))
                                        {
                                            BIG.Database.Classes.BIGDeviceDB newDevice = new BIG.Database.Classes.BIGDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                            newDevice.Description = currentDevice.Description;
                                            // The known-device id is looked up from manufacturer,
                                            // device type (the application number), program
                                            // version and order number.
                                            newDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(currentDevice.Manufacturer, currentDevice.DeviceType, currentDevice.ProgramVersion, currentDevice.OrderNumber);
                                            newDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                            newDevice.PhysicalAddress = currentDevice.Address;
                                            newDevice.MasterManaged = true;
                                            newDevice.Reimported = true;
                                            if (newDevice.Description == "")
                                                newDevice.Description = currentDevice.ApplicationProgram + ", " + currentDevice.Address;

                                            newDevice.Description = newDevice.Description.Replace("\r\n", " ");
                                            newDevice.Description = newDevice.Description.Replace("\n", " ");
                                            newDevice.Description = newDevice.Description.Replace("\r", " ");
                                            if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Error, "saved device : " + newDevice.Description);
                                            newDevice.SaveChanges(CurrentUserLogged.Username);

                                            if (newDevice.ID != 0 && myEnvironment != null)
                                            {
                                                BIGEnvironmentDeviceDB myEnvDev = new BIGEnvironmentDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                                myEnvDev.IDDevice = newDevice.ID;
                                                myEnvDev.IDEnvironment = myEnvironment.ID;
                                                myEnvDev.SaveChanges(CurrentUserLogged.Username);
                                            }
                                        }
                                        else
                                        {
                                            myDevice.Description = currentDevice.Description;
                                            int tmpidvimar = myDevice.IDMelvetoDevice;
                                            myDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(currentDevice.Manufacturer, currentDevice.DeviceType, currentDevice.ProgramVersion, currentDevice.OrderNumber);
                                            myDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                            if (myDevice.Description == "")
                                                myDevice.Description = currentDevice.ApplicationProgram + ", " + currentDevice.Address;

                                            myDevice.Description = myDevice.Description.Replace("\r\n", " ");
                                            myDevice.Description = myDevice.Description.Replace("\n", " ");
                                            myDevice.Description = myDevice.Description.Replace("\r", " ");
                                            myDevice.Reimported = true;
                                            myDevice.SaveChanges(CurrentUserLogged.Username);
                                            if (myEnvironment != null)
                                            {
                                                BIGEnvironmentDeviceDB myEnvDev = new BIGEnvironmentDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                                myEnvDev.IDDevice = myDevice.ID;
                                                myEnvDev.IDEnvironment = myEnvironment.ID;
                                                myEnvDev.SaveChanges(CurrentUserLogged.Username);
                                            }

                                            // If the known-device id changed from one of the three
                                            // special ids the constructors store in
                                            // SharedFunctions to a non-special one, the address
                                            // relations held for that physical address are
                                            // removed.
                                            if (tmpidvimar != myDevice.IDMelvetoDevice)
                                            {
                                                if (myDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoReaderDevice && myDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoReaderTouchDevice && myDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoHolderDevice)
                                                {
                                                    if (tmpidvimar == SharedFunctions.IDMelvetoHolderDevice || tmpidvimar == SharedFunctions.IDMelvetoReaderDevice || tmpidvimar == SharedFunctions.IDMelvetoReaderTouchDevice)
                                                        bigQuery.RemoveFPRAddressesRelations(myDevice.PhysicalAddress);
                                                }
                                            }
                                        }
                                    }

                                }
                            }

                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                ErrorMessage = "FindBuildingPartDetails exception: " + exc.Message;
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, ErrorMessage);
            }
        }

        /// <summary>
        /// Walks the trades tree. A trade with no device references becomes an area, reused by name
        /// under the same parent for this instance, and its sub-trades go under it. A trade with
        /// device references becomes an environment under the current area, and its sub-trades stay
        /// under that same area. Devices referenced by the trade are created or updated and linked
        /// to the environment, as in FindBuildingPartDetails. Exceptions stop the walk at this
        /// level and set ErrorMessage.
        /// </summary>
        private void FindTradePartDetails(List<BIG.Database.Classes.BIGEnvironmentAreaDB> envAreaRelation, XPathNavigator node, XmlNamespaceManager nsManager,
                                          int parentAreaID, ref Hashtable DeviceInstanceList, ref Hashtable GroupAddressRefList, out string ErrorMessage)
        {
            ErrorMessage = "";
            XPathNodeIterator xpTradeIter = node.Select("ns:Trade", nsManager);
            try
            {
                while (xpTradeIter.MoveNext())
                {
                    XPathNodeIterator xpTradeIter2 = xpTradeIter.Current.Select("ns:DeviceInstanceRef", nsManager);
                    XPathNodeIterator xpTradeIter3 = xpTradeIter.Current.Select("ns:Trade", nsManager);
                    // A trade without devices and without sub-trades still gets an area record.
                    if (xpTradeIter2.Count == 0)
                    {
                        BIG.Database.Classes.BIGAreaDB myArea = null;
                        if (!bigQuery.GetAreaByDescriptionAndParentID(xpTradeIter.Current.GetAttribute("Name", "").ToString(), parentAreaID, out myArea)
                                    || myArea.InstanceGuid != currentFalconGatewayInstanceGuid)
                        {
                            BIG.Database.Classes.BIGAreaDB currentArea = new BIG.Database.Classes.BIGAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                            currentArea.AreaDescription = xpTradeIter.Current.GetAttribute("Name", "").ToString();
                            currentArea.CustomAreaDescription = currentArea.AreaDescription;
                            currentArea.InstanceGuid = currentFalconGatewayInstanceGuid;

                            if (parentAreaID > -1)
                                currentArea.ParentArea = parentAreaID;

                            currentArea.SaveChanges(CurrentUserLogged.Username);
                            myArea = currentArea;
                        }
                        if (xpTradeIter3.Count > 0)
                            FindTradePartDetails(envAreaRelation, xpTradeIter.Current, nsManager, myArea.ID, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);
                    }
                    // Sub-trades of a trade that has devices are walked before its environment is
                    // looked up or created.
                    if (xpTradeIter2.Count > 0)
                    {
                        if (xpTradeIter3.Count > 0)
                            FindTradePartDetails(envAreaRelation, xpTradeIter.Current, nsManager, parentAreaID, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);

                        BIG.Database.Classes.BIGEnvironmentDB myEnvironment = null;
                        if (bigQuery.GetEnvironmentByDescription(currentFalconGatewayInstanceGuid, xpTradeIter.Current.GetAttribute("Name", "").ToString(), out myEnvironment))
                        {
                            if (!this.isHotelVersion)
                            {
                                if (myEnvironment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Room)
                                {
                                    myEnvironment.TypeEnvironment = BIG.Static.Enum.EnvironmentType.Suite;
                                    myEnvironment.SaveChanges(CurrentUserLogged.Username);
                                }
                            }

                            if (parentAreaID > 0 && !SharedFunctions.EnvironmentAreaRelationExist(ref envAreaRelation, parentAreaID, myEnvironment.ID))
                            {
                                BIGEnvironmentAreaDB myEnvArea = new BIGEnvironmentAreaDB(ref bigLogger, this.bigQuery.ConnectionString, this.bigQuery.TraceActive);
                                myEnvArea.IDArea = parentAreaID;
                                myEnvArea.IDEnvironment = myEnvironment.ID;
                                myEnvArea.SaveChanges(CurrentUserLogged.Username);
                            }
                        }
                        else
                        {
                            BIG.Database.Classes.BIGEnvironmentDB currentEnvironment = new BIG.Database.Classes.BIGEnvironmentDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                            currentEnvironment.EnvironmentDescription = xpTradeIter.Current.GetAttribute("Name", "").ToString();
                            if (currentEnvironment.EnvironmentDescription.Length > this.numberOfCharOfNRoom)
                                currentEnvironment.NRoom = currentEnvironment.EnvironmentDescription.Substring(currentEnvironment.EnvironmentDescription.Length - this.numberOfCharOfNRoom).Trim().PadLeft(this.numberOfCharOfNRoom, '0');
                            else
                                currentEnvironment.NRoom = currentEnvironment.EnvironmentDescription;

                            currentEnvironment.IDTimeSlotDefault = 1;
                            // Environments from trades are always created as Suite, regardless of
                            // the hotel setting.
                            currentEnvironment.TypeEnvironment = BIG.Static.Enum.EnvironmentType.Suite;
                            currentEnvironment.IsClean = true;
                            currentEnvironment.IsMinibarOK = true;
                            currentEnvironment.PreConditioning_Minutes = SharedFunctions.PreconditioningMinutes;
                            currentEnvironment.CustomDescription = currentEnvironment.EnvironmentDescription;
                            currentEnvironment.InstanceGUID = currentFalconGatewayInstanceGuid;
                            currentEnvironment.SaveChanges(CurrentUserLogged.Username);
                            SharedFunctions.NewEnvironmentIDs.Add(currentEnvironment.ID);
                            if (parentAreaID > 0)
                            {
                                BIGEnvironmentAreaDB myEnvArea = new BIGEnvironmentAreaDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                myEnvArea.IDArea = parentAreaID;
                                myEnvArea.IDEnvironment = currentEnvironment.ID;
                                myEnvArea.SaveChanges(CurrentUserLogged.Username);
                            }

                            myEnvironment = currentEnvironment;
                        }

                        while (xpTradeIter2.MoveNext())
                        {
                            if (DeviceInstanceList.ContainsKey(xpTradeIter2.Current.GetAttribute("RefId", "").ToString()))
                            {
                                DeviceInstance currentDevice = (DeviceInstance)DeviceInstanceList[xpTradeIter2.Current.GetAttribute("RefId", "").ToString()];
                                BIG.Database.Classes.BIGDeviceDB myDevice = null;
                                if (!bigQuery.GetDeviceByPhysicalAddress(currentFalconGatewayInstanceGuid, currentDevice.Address, out myDevice))
                                {
                                    BIG.Database.Classes.BIGDeviceDB newDevice = new BIG.Database.Classes.BIGDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                    newDevice.Description = currentDevice.Description;
                                    newDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(currentDevice.Manufacturer, currentDevice.DeviceType, currentDevice.ProgramVersion, currentDevice.OrderNumber);
                                    newDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                    newDevice.PhysicalAddress = currentDevice.Address;
                                    newDevice.MasterManaged = true;
                                    newDevice.Reimported = true;
                                    newDevice.Description = newDevice.Description.Replace("\r\n", " ");
                                    newDevice.Description = newDevice.Description.Replace("\n", " ");
                                    newDevice.Description = newDevice.Description.Replace("\r", " ");
                                    if (newDevice.Description == "")
                                        newDevice.Description = currentDevice.ApplicationProgram + ", " + currentDevice.Address;

                                    if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Error, "saved device : " + newDevice.Description);
                                    newDevice.SaveChanges(CurrentUserLogged.Username);

                                    if (newDevice.ID != 0 && myEnvironment != null)
                                    {
                                        BIGEnvironmentDeviceDB myEnvDev = new BIGEnvironmentDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                        myEnvDev.IDDevice = newDevice.ID;
                                        myEnvDev.IDEnvironment = myEnvironment.ID;
                                        myEnvDev.SaveChanges(CurrentUserLogged.Username);
                                    }
                                }
                                else
                                {
                                    myDevice.Description = currentDevice.Description;
                                    int tmpidvimar = myDevice.IDMelvetoDevice;
                                    myDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(currentDevice.Manufacturer, currentDevice.DeviceType, currentDevice.ProgramVersion, currentDevice.OrderNumber);
                                    myDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                    if (myDevice.Description == "")
                                        myDevice.Description = currentDevice.ApplicationProgram + ", " + currentDevice.Address;

                                    myDevice.Description = myDevice.Description.Replace("\r\n", " ");
                                    myDevice.Description = myDevice.Description.Replace("\n", " ");
                                    myDevice.Description = myDevice.Description.Replace("\r", " ");
                                    myDevice.Reimported = true;
                                    myDevice.SaveChanges(CurrentUserLogged.Username);
                                    if (myEnvironment != null)
                                    {
                                        BIGEnvironmentDeviceDB myEnvDev = new BIGEnvironmentDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                        myEnvDev.IDDevice = myDevice.ID;
                                        myEnvDev.IDEnvironment = myEnvironment.ID;
                                        myEnvDev.SaveChanges(CurrentUserLogged.Username);
                                    }

                                    if (tmpidvimar != myDevice.IDMelvetoDevice)
                                    {
                                        if (myDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoReaderDevice && myDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoReaderTouchDevice && myDevice.IDMelvetoDevice != SharedFunctions.IDMelvetoHolderDevice)
                                        {
                                            if (tmpidvimar == SharedFunctions.IDMelvetoHolderDevice || tmpidvimar == SharedFunctions.IDMelvetoReaderDevice || tmpidvimar == SharedFunctions.IDMelvetoReaderTouchDevice)
                                                bigQuery.RemoveFPRAddressesRelations(myDevice.PhysicalAddress);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception exc)
            {
                ErrorMessage = "FindBuildingPartDetails exception: " + exc.Message;
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, ErrorMessage);
            }
        }

        /// <summary>
        /// Configures the communication objects of every collected device that exists in the
        /// database on the loaded group addresses. First, each object's send address is configured
        /// through SetDBPropertyToSendAddress. Then, after all devices, every received address is
        /// configured through SetDBPropertyToReceiveAddress. Objects whose send address was not
        /// loaded in this installation are skipped, together with their received addresses.
        /// ErrorMessage ends with the last helper's message unless the catch fires.
        /// </summary>
        private void LoadDeviceAndAddressConfiguration(ref Hashtable DeviceInstanceList, ref Hashtable GroupAddressLoaded, out string ErrorMessage)
        {
            ErrorMessage = "";
            try
            {
                List<ReceiveAddress> receiveAddresses = new List<ReceiveAddress>();

                foreach (string devKey in DeviceInstanceList.Keys)
                {
                    DeviceInstance currentDevice = (DeviceInstance)DeviceInstanceList[devKey];
                    BIG.Database.Classes.BIGDeviceDB myDevice;
                    if (bigQuery.GetDeviceByPhysicalAddress(currentFalconGatewayInstanceGuid, currentDevice.Address, out myDevice))
                    {
                        int tmpID = 0;
                        List<BIG.Database.Classes.BIGEnvironmentDB> myEnvironments = null;
                        // The first environment linked to the device is used. A device without one
                        // gets environment id 0.
                        if (bigQuery.GetEnvironmentsByIDDevice(myDevice.ID, out myEnvironments))
                            tmpID = myEnvironments[0].ID;

                        foreach (string strComKey in currentDevice.ComObjectInstanceRefID.Keys)
                        {
                            ComObjectInstanceRef currentComObjectInstanceRef = (ComObjectInstanceRef)currentDevice.ComObjectInstanceRefID[strComKey];

                            if (currentComObjectInstanceRef.SendGroupAddress != null)
                            {
                                if (GroupAddressLoaded.ContainsKey(currentComObjectInstanceRef.SendGroupAddress))
                                {
                                    BIG.Database.Classes.BIGAddressDB groupAddress = (BIG.Database.Classes.BIGAddressDB)GroupAddressLoaded[currentComObjectInstanceRef.SendGroupAddress];
                                    // Number is converted with Convert.ToInt32, so a non-numeric
                                    // object number throws and ends the whole pass through the
                                    // catch.
                                    int iDevKindFromDevice = bigQuery.GetIDDeviceKindByIDDeviceAndPropertyID(myDevice.ID, Convert.ToInt32(currentComObjectInstanceRef.Number), true);

                                    bool ReadOnly = false;
                                    // An object whose write flag is Disabled is configured
                                    // read-only.
                                    if (currentComObjectInstanceRef.WriteFlag == "Disabled")
                                        ReadOnly = true;

                                    SharedFunctions.SetDBPropertyToSendAddress(iDevKindFromDevice, myDevice, Convert.ToInt32(currentComObjectInstanceRef.Number), tmpID, ReadOnly, ref groupAddress, ref CurrentUserLogged, ref resetAddress, ref bigLogger, createLog, ref bigQuery, out ErrorMessage);

                                    if (currentComObjectInstanceRef.ReceiveGroupAddresses != null)
                                    {
                                        for (int i = 0; i < currentComObjectInstanceRef.ReceiveGroupAddresses.Count; i++)
                                        {
                                            if (currentComObjectInstanceRef.ReceiveGroupAddresses[i] != null)
                                            {
                                                if (GroupAddressLoaded.ContainsKey(currentComObjectInstanceRef.ReceiveGroupAddresses[i].ToString()))
                                                {
                                                    BIG.Database.Classes.BIGAddressDB groupAddress2 = (BIG.Database.Classes.BIGAddressDB)GroupAddressLoaded[currentComObjectInstanceRef.ReceiveGroupAddresses[i].ToString()];
                                                    int iDeviceKind = iDevKindFromDevice;

                                                    // Each received address is queued with its send
                                                    // address object, device, environment, object number
                                                    // and the device kind found for the send side.
                                                    receiveAddresses.Add(new ReceiveAddress(groupAddress2.Address, groupAddress, myDevice.ID, tmpID, Convert.ToInt32(currentComObjectInstanceRef.Number), iDeviceKind));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


                // Queued receive configurations run only after every send address has been
                // configured.
                if (receiveAddresses.Count > 0)
                {
                    for (int i = 0; i < receiveAddresses.Count; i++)
                    {
                        SharedFunctions.SetDBPropertyToReceiveAddress(receiveAddresses[i].Address, currentFalconGatewayInstanceGuid, receiveAddresses[i].ParentAddress, receiveAddresses[i].DeviceID, receiveAddresses[i].EnvironmentID, receiveAddresses[i].PropertyID, receiveAddresses[i].IDDevKindFromDevice, ref CurrentUserLogged, ref resetAddress, ref bigLogger, createLog, ref bigQuery, out ErrorMessage);
                    }
                    receiveAddresses.Clear();
                }

            }
            catch (Exception exc)
            {
                ErrorMessage = "LoadDeviceAndAddressConfiguration exception: " + exc.Message;
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, ErrorMessage);
            }
        }

        /// <summary>
        /// Reads the unzipped project in TempWorkDirectory and writes it to the database, or builds
        /// the XML device list returned in ErrorMessage when the database is off. It reads the
        /// group address style from the project file into LevelNumber. It then processes every
        /// other XML file of the P-* folders, installation by installation: topology devices, group
        /// ranges and addresses, and, with the database, related addresses, buildings, trades,
        /// device records and device configuration. It returns false on an unknown style, a missing
        /// project folder or an exception.
        /// </summary>
        private bool ImportETS4Project(string TempWorkDirectory, out int LevelNumber, out string ErrorMessage)
        {
            bool result = true;
            LevelNumber = -1;
            ErrorMessage = "";
            List<BIG.Database.Classes.BIGEnvironmentAreaDB> envAreaRelation = new List<BIG.Database.Classes.BIGEnvironmentAreaDB>();

            try
            {
                // Loads the preconditioning minutes setting (120 when absent) into SharedFunctions
                // before any environment is created.
                if (bigQuery != null)
                    SharedFunctions.PreconditioningMinutes = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PreConditioningAllTotalMinutes", "VALUE", 120, true);

                // With a password, the archive holds inner zip files that must be extracted with
                // it before the project folders exist. A failed extraction is only logged.
                if (projectPassword != "")
                {
                    if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Debug, "ImportETS4Project: project protected by password in folder " + TempWorkDirectory);
                    string[] files = Directory.GetFiles(TempWorkDirectory, "*.zip");
                    foreach (string sfile in files)
                    {
                        if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Debug, "ImportETS4Project: unzipping file " + sfile);
                        if (!BIG.Static.ZIP.UnZIPFile(sfile, TempWorkDirectory, projectPassword) && createLog)
                            bigLogger.Log((int)BIG.Static.Information.Kind.Error, "ImportETS4Project: unable to unzipp file " + sfile);
                    }
                }

                //read manufacturer file
                Hashtable KNXManufacturer = LoadKNXManufacturer(Path.Combine(TempWorkDirectory, "knx_master.xml"), out ErrorMessage);
                ArrayList fileToProcess = new ArrayList();

                // Project content sits in top-level folders named P-*. Without one, the import
                // fails with a message asking to remove the password.
                string[] directories = Directory.GetDirectories(TempWorkDirectory, "P-*", SearchOption.TopDirectoryOnly);
                if (directories.Length > 0)
                {
                    for (int j = 0; j < directories.Length; j++)
                    {
                        string[] files = Directory.GetFiles(directories[j], "*.xml", SearchOption.TopDirectoryOnly);
                        if (files.Length > 0)
                        {
                            for (int i = 0; i < files.Length; i++)
                            {
                                // A file whose name ends in project.xml, in any case, only
                                // supplies the group address style. Every other XML file is queued
                                // as installation data.
                                if (files[i].ToUpper().EndsWith("PROJECT.XML"))
                                {
                                    //read project xml

                                    XPathDocument xpDucReader = new XPathDocument(files[i]);
                                    XPathNavigator xpNavigator = xpDucReader.CreateNavigator();
                                    // Get the default namespace (assume only one)
                                    string defaultNS = "http://knx.org/xml/project/10";
                                    XPathNodeIterator xpIter = xpNavigator.Select("//namespace::*[not(. = ../../namespace::*)]");
                                    while (xpIter.MoveNext())
                                    {
                                        if (xpIter.Current.Name == "")
                                            defaultNS = xpIter.Current.Value;
                                    }
                                    // note: don't use "DefaultNamespace" as a prefix in the navigator when trying to reference the default namespace
                                    // named as something else like 'ns' for example - you can't use 'xpd' since .NET 2.0 has an intrinsic prefix of that name

                                    XmlNamespaceManager NsManager = new XmlNamespaceManager(xpNavigator.NameTable);
                                    NsManager.AddNamespace("ns", defaultNS);
                                    XPathNodeIterator xpInfoIter = xpNavigator.Select("/ns:KNX/ns:Project/ns:ProjectInformation", NsManager);

                                    while (xpInfoIter.MoveNext())
                                    {
                                        // The style sets LevelNumber: 2 for two-level, 3 for
                                        // three-level and 255 for free. LevelNumber decides how
                                        // handles become address text.
                                        switch (xpInfoIter.Current.GetAttribute("GroupAddressStyle", "").ToString().ToUpper())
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
                                                ErrorMessage = "Unknown GroupAddressStyle '" + xpInfoIter.Current.GetAttribute("GroupAddressStyle", "").ToString().ToUpper() + "'.";
                                                // An unknown style returns at once, before any
                                                // installation file is read.
                                                return false;
                                        }
                                    }

                                }
                                else
                                {
                                    fileToProcess.Add(files[i]);
                                }
                            }
                        }
                    }

                    if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Debug, "ImportETS4Project: leveNumber: " + LevelNumber);
                    if (fileToProcess.Count > 0)
                    {
                        Hashtable DeviceInstanceList = new Hashtable(); //to find all instance device instance -> device instance
                        Hashtable GroupAddressRefList = new Hashtable(); //to find all groupaddress instance for comobjectref
                        Hashtable ManufacturerXMLList = new Hashtable();//to track all opened xml file of different manufacturers
                        Hashtable ManufacturerDevicePropertiesList = new Hashtable(); //to track all properties already read from the manufacturer 
                        BIG.Static.BIG.BIGHashTable RelatedGroupAddress = new BIG.Static.BIG.BIGHashTable();

                        // Reset for each import, so the backup and reset lists only hold addresses
                        // touched by this run.
                        resetAddress = new List<string>();
                        backupAddressData = new Hashtable();
                        if (useDB)
                            bigQuery.GetEnvironmentAreaRelations(currentFalconGatewayInstanceGuid, out envAreaRelation);

                        for (int i = 0; i < fileToProcess.Count; i++)
                        {
                            //read files project xml
                            //select Installations/Installation/Topology/Area
                            //loop all devices instances and fill instance hash table
                            //then loop all groupaddress to find the address number
                            XPathDocument xpDucReader = new XPathDocument(fileToProcess[i].ToString());
                            XPathNavigator xpNavigator = xpDucReader.CreateNavigator();
                            // Get the default namespace (assume only one)
                            string defaultNS = "http://knx.org/xml/project/10";
                            XPathNodeIterator xpIter = xpNavigator.Select("//namespace::*[not(. = ../../namespace::*)]");
                            while (xpIter.MoveNext())
                            {
                                if (xpIter.Current.Name == "")
                                    defaultNS = xpIter.Current.Value;
                            }
                            // note: don't use "DefaultNamespace" as a prefix in the navigator when trying to reference the default namespace
                            // named as something else like 'ns' for example - you can't use 'xpd' since .NET 2.0 has an intrinsic prefix of that name

                            XmlNamespaceManager NsManager = new XmlNamespaceManager(xpNavigator.NameTable);
                            NsManager.AddNamespace("ns", defaultNS);

                            XPathNodeIterator xpdevInstIter = xpNavigator.Select("/ns:KNX", NsManager);
                            if (xpdevInstIter.MoveNext())
                            {
                                // ets57orNext is set for each file from ToolVersion. A first word
                                // equal to the literal checked below is dropped, then major and
                                // minor are concatenated: 5.7.4 gives 57, which passes; 6.1 gives
                                // 61, true; 5.6 gives 56, false. The flag changes how object ids
                                // are resolved for every device in the file.
                                string tmpVersion = xpdevInstIter.Current.GetAttribute("ToolVersion", "").ToString();
                                string[] tmp = tmpVersion.Split(' ');
                                if (tmp[0] == "ETS") tmpVersion = tmp[1];
                                tmp = tmpVersion.Split('.');
                                //ets 5.7 or higher
                                ets57orNext = (Convert.ToInt32(tmp[0] + tmp[1]) >= 57);
                            }

                            XPathNodeIterator xpDevInstIter = xpNavigator.Select("/ns:KNX/ns:Project", NsManager);
                            while (xpDevInstIter.MoveNext())
                            {
                                // Each installation is processed separately, but
                                // DeviceInstanceList and GroupAddressRefList keep growing across
                                // installations and files.
                                XPathNodeIterator xpChildIter = xpDevInstIter.Current.Select("ns:Installations/ns:Installation", NsManager);
                                while (xpChildIter.MoveNext())
                                {
                                    XPathNodeIterator xpAreaIter = xpChildIter.Current.Select("ns:Topology/ns:Area", NsManager);
                                    while (xpAreaIter.MoveNext())
                                    {
                                        if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Debug, "ImportETS4Project: LoadDeviceInstnceByArea...");
                                        LoadDeviceInstanceByArea(xpAreaIter.Current, NsManager, TempWorkDirectory, ref KNXManufacturer, ref DeviceInstanceList, ref GroupAddressRefList, ref RelatedGroupAddress, ref ManufacturerXMLList, ref ManufacturerDevicePropertiesList, out ErrorMessage);
                                    }

                                    // Group addresses loaded for this installation only. The
                                    // relation, building and configuration passes below look
                                    // addresses up here.
                                    Hashtable loadedGroupAddressByType = new Hashtable();
                                    XPathNodeIterator GroupRangeIter = xpChildIter.Current.Select("ns:GroupAddresses/ns:GroupRanges", NsManager);
                                    // Group ranges may be nested in a GroupRanges element or
                                    // placed directly under GroupAddresses, and both layouts are
                                    // handled.
                                    if (GroupRangeIter.Count > 0)
                                    {
                                        while (GroupRangeIter.MoveNext())
                                        {
                                            XPathNodeIterator xpGrRangIter = GroupRangeIter.Current.Select("ns:GroupRange", NsManager);
                                            while (xpGrRangIter.MoveNext())
                                            {
                                                string groupName = xpGrRangIter.Current.GetAttribute("Name", "").ToString();
                                                if (LevelNumber == 255)
                                                    groupName = "[" + xpGrRangIter.Current.GetAttribute("RangeStart", "").ToString() + " - " + xpGrRangIter.Current.GetAttribute("RangeEnd", "").ToString() + "] " + groupName;
                                                // Top-level ranges use element 0 of the slash
                                                // address, the main group, as the tree node handle,
                                                // and have no parent node (-1).
                                                string[] mainAddr = BIG.Static.Gateways.KNX.HandleToAddress(Convert.ToInt32(xpGrRangIter.Current.GetAttribute("RangeStart", "")), LevelNumber, BIG.Static.Enum.AddressKind.GroupAddress).Split('/');
                                                BIGTreeNodeDB currentGroup2 = SharedFunctions.CreateNewTreeNode(groupName, Convert.ToInt32(mainAddr[0]), currentFalconGatewayInstanceGuid, -1, "", -1, this.useDB, ref bigLogger, ref bigQuery);

                                                FindGroupAddressDetails(xpGrRangIter.Current, NsManager, currentGroup2.ID, currentGroup2.NodeName, "", LevelNumber, ref GroupAddressRefList, ref loadedGroupAddressByType);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        GroupRangeIter = xpChildIter.Current.Select("ns:GroupAddresses/ns:GroupRange", NsManager);
                                        while (GroupRangeIter.MoveNext())
                                        {
                                            string groupName = GroupRangeIter.Current.GetAttribute("Name", "").ToString();
                                            if (LevelNumber == 255)
                                                groupName = "[" + GroupRangeIter.Current.GetAttribute("RangeStart", "").ToString() + " - " + GroupRangeIter.Current.GetAttribute("RangeEnd", "").ToString() + "] " + groupName;

                                            string ga = BIG.Static.Gateways.KNX.HandleToAddress(Convert.ToInt32(GroupRangeIter.Current.GetAttribute("RangeStart", "")), LevelNumber, BIG.Static.Enum.AddressKind.GroupAddress);
                                            string[] mainAddr = ga.Split('/');
                                            if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Debug, "ImportETS4Project: address: " + groupName + " - " + ga);
                                            BIGTreeNodeDB currentGroup2 = SharedFunctions.CreateNewTreeNode(groupName, Convert.ToInt32(mainAddr[0]), currentFalconGatewayInstanceGuid, -1, "", -1, this.useDB, ref bigLogger, ref bigQuery);

                                            FindGroupAddressDetails(GroupRangeIter.Current, NsManager, currentGroup2.ID, currentGroup2.NodeName, "", LevelNumber, ref GroupAddressRefList, ref loadedGroupAddressByType);
                                        }
                                    }

                                    if (useDB)
                                    {
                                        if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Debug, "ImportETS4Project: LoadRElatedGroupAddress...");
                                        LoadRelatedGroupAddress(ref loadedGroupAddressByType, ref RelatedGroupAddress);

                                        // Buildings is used when present, otherwise Locations. The
                                        // walk starts with no parent area (-1).
                                        XPathNodeIterator xpBuildingIter = xpChildIter.Current.Select("ns:Buildings", NsManager);
                                        if (xpBuildingIter.Count <= 0)
                                            xpBuildingIter = xpChildIter.Current.Select("ns:Locations", NsManager);

                                        while (xpBuildingIter.MoveNext())
                                        {
                                            if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Debug, "ImportETS4Project: Find building part...");
                                            FindBuildingPartDetails(envAreaRelation, xpBuildingIter.Current, NsManager, -1, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);
                                        }

                                        XPathNodeIterator xpTradeIter = xpChildIter.Current.Select("ns:Trades", NsManager);
                                        while (xpTradeIter.MoveNext())
                                        {
                                            FindTradePartDetails(envAreaRelation, xpTradeIter.Current, NsManager, -1, ref DeviceInstanceList, ref GroupAddressRefList, out ErrorMessage);
                                        }
                                        DeviceInstance currentDevice;

                                        // Every collected device is created or updated here before
                                        // its objects are configured, including devices not
                                        // referenced by any building or trade. Because the list
                                        // spans installations, devices from earlier installations
                                        // are saved again.
                                        foreach (string key in DeviceInstanceList.Keys)
                                        {
                                            currentDevice = (DeviceInstance)DeviceInstanceList[key];

                                            BIG.Database.Classes.BIGDeviceDB myDevice = null;
                                            if (!bigQuery.GetDeviceByPhysicalAddress(currentFalconGatewayInstanceGuid, currentDevice.Address, out myDevice))
                                            {
                                                BIG.Database.Classes.BIGDeviceDB newDevice = new BIG.Database.Classes.BIGDeviceDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                                newDevice.Description = currentDevice.Description;
                                                newDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(currentDevice.Manufacturer, currentDevice.DeviceType, currentDevice.ProgramVersion, currentDevice.OrderNumber);
                                                newDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                                newDevice.PhysicalAddress = currentDevice.Address;
                                                newDevice.MasterManaged = true;
                                                newDevice.Reimported = true;
                                                if (newDevice.Description == "")
                                                    newDevice.Description = currentDevice.ApplicationProgram + ", " + currentDevice.Address;

                                                if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Error, "saved device : " + newDevice.Description);
                                                newDevice.SaveChanges(CurrentUserLogged.Username);
                                            }
                                            else
                                            {
                                                myDevice.Description = currentDevice.Description;
                                                myDevice.IDMelvetoDevice = bigQuery.IDKnowDevice(currentDevice.Manufacturer, currentDevice.DeviceType, currentDevice.ProgramVersion, currentDevice.OrderNumber);
                                                myDevice.InstanceGUID = currentFalconGatewayInstanceGuid;
                                                if (myDevice.Description == "")
                                                    myDevice.Description = currentDevice.ApplicationProgram + ", " + currentDevice.Address;

                                                myDevice.Description = myDevice.Description.Replace("\r\n", " ");
                                                myDevice.Description = myDevice.Description.Replace("\n", " ");
                                                myDevice.Description = myDevice.Description.Replace("\r", " ");
                                                myDevice.Reimported = true;
                                                myDevice.SaveChanges(CurrentUserLogged.Username);
                                            }
                                        }

                                        if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Debug, "ImportETS4Project: LoadDeviceAndAddressConfiguration...");
                                        // Runs last, so devices, environments and loaded addresses
                                        // all exist when objects are configured.
                                        LoadDeviceAndAddressConfiguration(ref DeviceInstanceList, ref loadedGroupAddressByType, out ErrorMessage);
                                    }
                                    else
                                    {
                                        //fill xml
                                        string sXML = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
                                        List<DeviceInstance> DeviceInstanceArray = new List<DeviceInstance>();

                                        foreach (string key in DeviceInstanceList.Keys)
                                        {
                                            DeviceInstance currentDevice = (DeviceInstance)DeviceInstanceList[key];
                                            DeviceInstanceArray.Add(currentDevice);
                                        }

                                        // Without the database, devices are sorted by Description,
                                        // and only those matching a known-device entry are
                                        // written.
                                        DeviceInstanceArray.Sort();
                                        sXML += "<DEVICES_LIST>";
                                        for (int deviceIndex = 0; deviceIndex < DeviceInstanceArray.Count; deviceIndex++)
                                        {

                                            // A device matches by program name (here the hardware
                                            // name) or by device type. The first entry whose
                                            // version is the wildcard or not below the device's
                                            // version is taken.
                                            int ABBKnownDeviceIndex = FindABBKnownDevice(DeviceInstanceArray[deviceIndex].ApplicationProgram, DeviceInstanceArray[deviceIndex].ProgramVersion, DeviceInstanceArray[deviceIndex].DeviceType);

                                            if (ABBKnownDeviceIndex > -1)
                                            {
                                                // Attribute values pass through Conversion.StrToXML.
                                                // En dashes in the manufacturer name become hyphens,
                                                // and the device type is written as uppercase hex
                                                // without a prefix.
                                                sXML += "<DEVICE MANUFACTURER=\"" + Conversion.StrToXML(DeviceInstanceArray[deviceIndex].Manufacturer.Replace("–", "-")) +
                                                "\" APPLICATIONPROGRAM=\"" + Conversion.StrToXML(DeviceInstanceArray[deviceIndex].ApplicationProgram) +
                                                "\" ORDERNUMBER=\"" + Conversion.StrToXML(DeviceInstanceArray[deviceIndex].OrderNumber) +
                                                "\" DESCRIPTION=\"" + Conversion.StrToXML(DeviceInstanceArray[deviceIndex].Description) +
                                                "\" PROGRAMVERSION=\"" + DeviceInstanceArray[deviceIndex].ProgramVersion +
                                                "\" PHYSICALADDRESS=\"" + DeviceInstanceArray[deviceIndex].Address +
                                                "\" DEVICETYPE =\"" + DeviceInstanceArray[deviceIndex].DeviceType.ToString("X") +
                                                "\">";
                                                foreach (string strComObjectKey in DeviceInstanceArray[deviceIndex].ComObjectInstanceRefID.Keys)
                                                {
                                                    ComObjectInstanceRef currentComObjInstance = (ComObjectInstanceRef)DeviceInstanceArray[deviceIndex].ComObjectInstanceRefID[strComObjectKey];
                                                    // An object is written once, at the first listed
                                                    // number equal to its Number text. Objects without a
                                                    // send address get an empty ADDRESS.
                                                    for (int j = 0; j < this.abbKnownDevices[ABBKnownDeviceIndex].Properties.Count; j++)
                                                    {
                                                        if (currentComObjInstance.Number == abbKnownDevices[ABBKnownDeviceIndex].Properties[j].ToString())
                                                        {
                                                            if (currentComObjInstance.SendGroupAddress != null)
                                                            {
                                                                BIG.Database.Classes.BIGAddressDB groupAddress = (BIG.Database.Classes.BIGAddressDB)loadedGroupAddressByType[currentComObjInstance.SendGroupAddress];
                                                                sXML += "<GROUPADDRESS PROPERTYNUMBER=\"" + Conversion.StrToXML(currentComObjInstance.Number) + "\" TYPE=\"" + Conversion.StrToXML(currentComObjInstance.Description) + "\" ADDRESS=\"" + Conversion.StrToXML(groupAddress.Address) + "\"></GROUPADDRESS>";
                                                            }
                                                            else
                                                            {
                                                                sXML += "<GROUPADDRESS PROPERTYNUMBER=\"" + Conversion.StrToXML(currentComObjInstance.Number) + "\" TYPE=\"" + Conversion.StrToXML(currentComObjInstance.Description) + "\" ADDRESS=\"\"></GROUPADDRESS>";
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                                sXML += "</DEVICE>";
                                            }
                                        }
                                        sXML += "</DEVICES_LIST>";

                                        result = true;
                                        // The XML is returned through ErrorMessage. Each
                                        // installation overwrites it, so only the last
                                        // installation's list is kept.
                                        ErrorMessage = sXML;
                                    }

                                }
                            }
                        }
                    }
                }
                else
                {
                    result = false;
                    ErrorMessage = "ImportETS4Project exception: unable to retrieve project folder. Please check if ETS project have password and remove it.";

                }

                // Runs in both modes whenever a query object is set.
                if (bigQuery != null)
                    bigQuery.ResetMAC1toMAC2();
            }
            catch (Exception exc)
            {
                ErrorMessage = "ImportETS4Project exception: " + exc.Message;
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, ErrorMessage);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Finds the entry with the same program name or positive device type and exactly the given
        /// version, so SetABBKnownDevices can merge into it. Returns -1 when none matches.
        /// </summary>
        private int FindABBKnownDeviceIndex(string AppProgram, int Version, int DeviceType)
        {
            int result = -1;
            for (int i = 0; i < abbKnownDevices.Count; i++)
            {
                if ((abbKnownDevices[i].AppProgram != "" && abbKnownDevices[i].AppProgram == AppProgram) || (abbKnownDevices[i].DeviceType > 0 && abbKnownDevices[i].DeviceType == DeviceType))
                {
                    if (abbKnownDevices[i].Version == Version)
                    {
                        result = i;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the first entry in the version-sorted list that matches by non-empty program name
        /// or positive device type and whose version is the wildcard or at least the requested one.
        /// With entries for one program at versions 10, 20 and *, version 15 picks 20, version 25
        /// picks the wildcard and version 5 picks 10. Returns -1 when nothing matches.
        /// </summary>
        private int FindABBKnownDevice(string AppProgram, int Version, int DeviceType)
        {
            int result = -1;
            for (int i = 0; i < abbKnownDevices.Count; i++)
            {
                if ((abbKnownDevices[i].AppProgram != "" && abbKnownDevices[i].AppProgram == AppProgram) || (abbKnownDevices[i].DeviceType > 0 && abbKnownDevices[i].DeviceType == DeviceType))
                {
                    if (abbKnownDevices[i].Version == 999)
                    {
                        result = i;
                        break;
                    }
                    else
                    {
                        if (Convert.ToInt32(abbKnownDevices[i].Version) >= Convert.ToInt32(Version))
                        {
                            result = i;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        #endregion

        #region Private variables
        private string ets4File; //Path of .knxproj file
        private string projectPassword; // Password of .knxproj if passord protected
        /// <summary>
        /// Gateway instance to which every created area, environment, device, address and tree node
        /// is attached.
        /// </summary>
        private string currentFalconGatewayInstanceGuid;
        private bool isHotelVersion;
        /// <summary>
        /// Width of the room number cut from the end of an environment name. It is 3 unless changed
        /// through NumberOfCharForNRoom.
        /// </summary>
        private int numberOfCharOfNRoom = 3;
        private bool createLog;
        /// <summary>
        /// Set for each installation file from its tool version and read by the device and object
        /// resolution methods.
        /// </summary>
        private bool ets57orNext;
        private BIG.Shared.Classes.Logger bigLogger;
        private BIG.Database.BIGQuery bigQuery;
        /// <summary>
        /// User whose Username is passed to every save. It is created by the UserName setter.
        /// </summary>
        private BIGUserDB CurrentUserLogged;
        private bool useDB = true; //Production version should be true, false is for test purpose
        /// <summary>
        /// Maps an address text to its original IDDeviceKind|RequireConfirmation, stored before the
        /// first change to an existing address.
        /// </summary>
        private Hashtable backupAddressData;
        /// <summary>
        /// Addresses whose device kind was set during the import. The list is shared with the
        /// SharedFunctions configuration helpers.
        /// </summary>
        private List<string> resetAddress;
        /// <summary>
        /// Known-device entries for the XML output, sorted by Version after each SetABBKnownDevices
        /// call.
        /// </summary>
        private List<ABBKnownDevice> abbKnownDevices;
        /// <summary>
        /// Ids of addresses created by this import, reset at the start of Import.
        /// </summary>
        private List<int> idAddressesCreated;
        #endregion

        #region Public mehtods
        /// <summary>
        /// Only creates the known-device list. The logger and query object must come from the other
        /// constructors or the setters.
        /// </summary>
        public FromETS6()
        {
            this.abbKnownDevices = new List<ABBKnownDevice>();
        }

        public FromETS6(ref BIG.Shared.Classes.Logger BigLogger)
            : this()
        {
            bigLogger = BigLogger;
        }

        /// <summary>
        /// Besides storing the query object, looks up three special known-device ids and the
        /// unknown-device id into static SharedFunctions fields, which every instance shares. A
        /// null BigQuery throws here.
        /// </summary>
        public FromETS6(ref BIG.Shared.Classes.Logger BigLogger, ref BIG.Database.BIGQuery BigQuery)
            : this(ref BigLogger)
        {

            bigQuery = BigQuery;
            SharedFunctions.IDMelvetoReaderDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.InterfaceDevice, BIG.Static.Enum.ManufacturerSystem.Bus, 14457);
            SharedFunctions.IDMelvetoReaderTouchDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.InterfaceDevice, BIG.Static.Enum.ManufacturerSystem.Bus, 21457);
            SharedFunctions.IDMelvetoHolderDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.ActuatorDevice, BIG.Static.Enum.ManufacturerSystem.Bus, 14453);
            SharedFunctions.IDUnknownDevice = bigQuery.IDUnknownDevice;

        }

        public FromETS6(ref BIG.Database.BIGQuery BigQuery)
            : this()
        {
            bigQuery = BigQuery;
            SharedFunctions.IDMelvetoReaderDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.InterfaceDevice, BIG.Static.Enum.ManufacturerSystem.Bus, 14457);
            SharedFunctions.IDMelvetoReaderTouchDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.InterfaceDevice, BIG.Static.Enum.ManufacturerSystem.Bus, 21457);
            SharedFunctions.IDMelvetoHolderDevice = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.ActuatorDevice, BIG.Static.Enum.ManufacturerSystem.Bus, 14453);
            SharedFunctions.IDUnknownDevice = bigQuery.IDUnknownDevice;
        }

        public string FileName
        {
            get { return ets4File; }
            set { ets4File = value; }
        }

        public string ProjectPassword
        {
            get { return projectPassword; }
            set { projectPassword = value; }
        }

        /// <summary>
        /// The getter reads Name, while the setter stores the value in Username of a new user
        /// object. With the database on, the query object must already exist, because its
        /// connection string is used.
        /// </summary>
        public string UserName
        {
            get { return CurrentUserLogged.Name; }
            set
            {
                if (useDB)
                    CurrentUserLogged = new BIGUserDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                else
                    CurrentUserLogged = new BIGUserDB(ref bigLogger, "", false);

                CurrentUserLogged.Username = value;

            }
        }

        public string DBConnectionString
        {
            get
            {
                if (useDB)
                    return bigQuery.ConnectionString;
                else
                    return "";
            }
            // Replaces the query object. Set UseDB first, because with the database off the query
            // object stays null. This path does not fill the special device ids that the
            // query-taking constructors store.
            set
            {
                bigQuery = null;
                if (useDB)
                {
                    string myConnString = BIG.Static.ConnectionString.GetConnectionStringForDotNet2(value);
                    bigQuery = new BIGQuery(ref bigLogger, myConnString);
                }
            }
        }

        public string FalconGatewayInstanceGuid
        {
            get { return currentFalconGatewayInstanceGuid; }
            set { currentFalconGatewayInstanceGuid = value; }
        }

        public bool IsHotelVersion
        {
            get { return isHotelVersion; }
            set { isHotelVersion = value; }
        }

        public int NumberOfCharForNRoom
        {
            get { return numberOfCharOfNRoom; }
            set { numberOfCharOfNRoom = value; }
        }

        public bool CreateLog
        {
            get
            {
                return createLog;
            }

            // Turning logging on closes any current logger, including one passed to a constructor,
            // and opens a new one from registry settings. When a setting is absent, the path
            // defaults to '.', the level to Error and the retention to 15 days.
            set
            {
                createLog = value;

                if (createLog)
                {
                    if (bigLogger != null)
                        bigLogger.Close();

                    string logFullPath = BIG.Static.Registry.GetKeyFromReg(@"SOFTWARE\BIG", "LogFullPath", ".", true);
                    int logLevel = BIG.Static.Registry.GetKeyFromRegAsInt(@"SOFTWARE\BIG", "LogLevel", (int)BIG.Static.Information.Kind.Error, true);

                    bigLogger = new BIG.Shared.Classes.Logger(logFullPath, "ImportETS4", logLevel, BIG.Static.Registry.GetKeyFromRegAsInt(@"SOFTWARE\BIG", "LogFileExpirationDays", 15, true), false);
                    bigLogger.WriteLogHeader("BIGETSImport Library - Import ETS4 project file");
                }
                else
                {
                    if (bigLogger != null)
                        bigLogger.Close();
                }

            }
        }

        public bool UseDB
        {
            get { return useDB; }
            set { useDB = value; }
        }

        /// <summary>
        /// Checks the file, extracts it to a new temp folder and runs the import. With the
        /// database, the steps run as a chain, each only when the previous one succeeded: reset
        /// tree-node and device reimport flags, clear the new environment ids, run
        /// ImportETS4Project and save the level number. Only if ErrorMessage is then empty does it
        /// restore backed-up address data, set service read on created addresses, fill tree node
        /// handles, set environment kinds, save the manufacturer system and update guest data
        /// relations.
        /// </summary>
        public bool Import(out string ErrorMessage)
        {
            bool result = false;
            ErrorMessage = "";

            idAddressesCreated = new List<int>();

            //check project file parameter
            if (ets4File == "")
            {
                ErrorMessage += "ETS4 file name not specified." + Environment.NewLine;
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, ErrorMessage);
            }

            // Both checks run, so an empty name reports two messages. A null name skips the first
            // check and fails the second.
            if (!File.Exists(ets4File))
            {
                ErrorMessage += "ETS4 file does not exist." + Environment.NewLine;
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, ErrorMessage);
            }

            if (ErrorMessage.Length == 0)
            {
                //create a temporary directory to unzip the project file
                string tmpWorkDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
                // A GUID-named folder gives each import its own extraction space. It is deleted
                // recursively after the import steps.
                Directory.CreateDirectory(tmpWorkDirectory);
                if (!BIG.Static.ZIP.UnZIPFile(ets4File, tmpWorkDirectory))
                {
                    ErrorMessage = "ETS4 file invalid format.";
                    if (createLog)
                        bigLogger.Log((int)BIG.Static.Information.Kind.Error, ErrorMessage);
                }
                else
                {
                    if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Error, "Start UpdateTableDevices_Reimported...");
                    int levelNumber = -1;
                    if (useDB)
                    {
                        // Clears the InLastETSProject flags first. Every tree node met in the
                        // project sets its flag again.
                        SharedFunctions.ResetInLastETSProject(ref bigQuery, this.FalconGatewayInstanceGuid);
                        if (SharedFunctions.UpdateDevicesSetReimportedFalse(createLog, ref bigQuery, ref bigLogger, out ErrorMessage))
                        {
                            if (SharedFunctions.NewEnvironmentIDs != null)
                                SharedFunctions.NewEnvironmentIDs.Clear();
                            else
                                SharedFunctions.NewEnvironmentIDs = new List<int>();

                            if (ImportETS4Project(tmpWorkDirectory, out levelNumber, out ErrorMessage))
                            {
                                // The level number is saved whenever ImportETS4Project returns
                                // true, even if ErrorMessage is not empty.
                                bigQuery.SaveLevelNumberForKNXInstanceGUID(currentFalconGatewayInstanceGuid, levelNumber);
                                // A non-empty ErrorMessage left by ImportETS4Project, for example
                                // from a failed inner lookup, stops the chain, and Import returns
                                // false.
                                if (ErrorMessage.Length == 0)
                                {
                                    if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Error, "Start RestoreFromBackupAddressData...");
                                    if (SharedFunctions.RestoreFromBackupAddressData(currentFalconGatewayInstanceGuid, ref backupAddressData, ref CurrentUserLogged, ref bigQuery, ref bigLogger, createLog, out ErrorMessage))
                                    {
                                        if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Error, "Start SetAddressesServiceRead...");
                                        if (SharedFunctions.UpdateAddressesSetServiceRead(createLog, ref bigQuery, ref bigLogger, out ErrorMessage, idAddressesCreated))
                                        {
                                            {
                                                if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Error, "Start FillTreeNodesHandle...");
                                                if (SharedFunctions.FillTreeNodesHandle(currentFalconGatewayInstanceGuid, levelNumber, ref bigQuery, ref bigLogger, createLog, out ErrorMessage))
                                                {
                                                    if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Error, "Start SetEnvironmentKind...");
                                                    if (SharedFunctions.SetEnvironmentKind(currentFalconGatewayInstanceGuid, this.isHotelVersion, CurrentUserLogged.Username, ref bigQuery, ref bigLogger, createLog, out ErrorMessage))
                                                    {
                                                        if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Error, "Start SaveManufacturerSystem...");
                                                        if (SharedFunctions.SaveManufacturerSystem(currentFalconGatewayInstanceGuid, ref bigQuery, ref bigLogger, createLog, out ErrorMessage))
                                                        {
                                                            if (createLog) bigLogger.Log((int)BIG.Static.Information.Kind.Error, "Start UpdateRelatedAddressesForGuestDataAddresses...");
                                                            if (bigQuery.UpdateRelatedAddressesForGuestDataAddresses())
                                                            {
                                                                result = true;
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
                    }
                    else
                    {
                        // Without the database, success means only that ImportETS4Project returned
                        // true. The XML list is then in ErrorMessage.
                        if (ImportETS4Project(tmpWorkDirectory, out levelNumber, out ErrorMessage))
                        {
                            result = true;
                        }
                    }
                }
                Directory.Delete(tmpWorkDirectory, true);
            }

            if (result)
            {
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, "IMPORT project procedure success!!!");
            }
            else
            {
                if (createLog)
                    bigLogger.Log((int)BIG.Static.Information.Kind.Error, "IMPORT project procedure errors!!!");
            }

            return result;
        }

        public void Close()
        {
            if (bigLogger != null)
                bigLogger.Close();
        }



        /// <summary>
        /// Empties the known-device table, so a new list can be loaded with SetABBKnownDevices.
        /// </summary>
        public void ClearABBKnownDevices()
        {
            abbKnownDevices.Clear();
            abbKnownDevices = null;
            abbKnownDevices = new List<ABBKnownDevice>();
        }

        /// <summary>
        /// Loads entries separated by '|', each in the format the ABBKnownDevice constructor
        /// parses. An entry with the same program name or device type and exactly the same version
        /// as an existing one only adds its new property numbers; otherwise it is added as a new
        /// entry. For example, A;10;1|A;10;2 gives one entry with properties 1 and 2, while
        /// A;10;1|A;11;2 gives two entries.
        /// </summary>
        public void SetABBKnownDevices(string KnownDevicesList)
        {
            string[] devicesArray = KnownDevicesList.Split('|');
            for (int i = 0; i <= devicesArray.GetUpperBound(0); i++)
            {
                string[] deviceArray = devicesArray[i].Split(';');

                int deviceVersion = 999;
                if (deviceArray[1] != "*")
                    deviceVersion = Convert.ToInt32(deviceArray[1]);

                int deviceIndex = -1;

                // Program names are looked up with device type -1, and device types with an empty
                // name, so each form matches only entries of its own kind.
                if (!deviceArray[0].ToUpper().Contains("DEVICETYPE"))
                    deviceIndex = FindABBKnownDeviceIndex(deviceArray[0], deviceVersion, -1);
                else
                    deviceIndex = FindABBKnownDeviceIndex("", deviceVersion, Int32.Parse(deviceArray[0].Split('_')[1], System.Globalization.NumberStyles.HexNumber));

                if (deviceIndex < 0)
                {
                    abbKnownDevices.Add(new ABBKnownDevice(devicesArray[i]));
                }
                else
                {
                    for (int j = 2; j <= deviceArray.GetUpperBound(0); j++)
                    {
                        if (!abbKnownDevices[deviceIndex].Properties.Contains(Convert.ToInt32(deviceArray[j])))
                            abbKnownDevices[deviceIndex].Properties.Add(Convert.ToInt32(deviceArray[j]));
                    }
                }
            }
            // Sorting by version lets FindABBKnownDevice pick the lowest version that covers the
            // request.
            abbKnownDevices.Sort();
        }
        #endregion

    }
}

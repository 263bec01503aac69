/*
 * Builds the XML text messages exchanged with a gateway. Most builders create their own
 * XmlTextWriter over a Utf8StringWriter, write one unindented document and return it as a string;
 * MakeDataMessageBody instead writes into a writer its caller owns. The public constants supply
 * the element names, attribute names and Kind values, so builders and readers agree on spelling.
 * Requests usually nest an Operation element carrying a Kind attribute inside a Data root carrying
 * the message ID; login and logout use Operation itself as root, replies and value records use
 * GatewayData, and the customer-data and discovery messages use Root without an XML declaration.
 * MakeDataMessageBody writes one value record, both for MakeDataMessage and for
 * MakeSynchronizeMessage, which pages through a list by advancing an index the caller holds
 * between calls.
 */
namespace BIG.Static
{
    using global::BIG.Static.Models;
    using global::BIG.Static.Models.BIG;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    
    /// <summary>
    /// Static and without fields: every writer and buffer is a local of the method that uses it, so
    /// no call shares output with another.
    /// </summary>
    public static class MakeMessage
    {
        /// <summary>
        /// Element and attribute names are written exactly as these strings; changing one changes
        /// the wire format of every message that uses it, and a reader looking for the old spelling
        /// would no longer find the node.
        /// </summary>
        public const string DATA_ELEMENT = "Data";
        public const string ROOT_ELEMENT = "Root";
        public const string DATATYPE_ELEMENT = "DataType";
        /// <summary>
        /// Wraps acknowledgement replies, info messages and value records, in place of the
        /// Operation element that requests use.
        /// </summary>
        public const string GATEWAY_DATA_ELEMENT = "GatewayData";
        public const string SPONTANEOUS_EMISSION_ELEMENT = "SpontaneousEmission";
        /// <summary>
        /// Written by every builder except the two customer-data builders, the discovery builder
        /// and the empty synchronize builder.
        /// </summary>
        public const string INSTANCE_GUID_ELEMENT = "InstanceGUID";
        public const string INFO_LEVEL_ELEMENT = "InfoLevel";
        public const string INFO_CODE_ELEMENT = "InfoCode";
        public const string INFO_DESC_ELEMENT = "InfoDescription";
        public const string INFO_PARAMETERS_ELEMENT = "InfoParameters";
        /// <summary>
        /// Holds the MessageResult text of an acknowledgement; only the exact value NACK makes the
        /// acknowledgement builders add ErrorCode and ErrorDescription.
        /// </summary>
        public const string RESULT_ELEMENT = "Result";
        public const string ERROR_CODE_ELEMENT = "ErrorCode";
        public const string ERROR_DESC_ELEMENT = "ErrorDescription";
        public const string PARAMETERS_ELEMENT = "Parameters";
        public const string LOGIC_ID_ELEMENT = "LogicID";
        public const string LOGICLOG_ID_ELEMENT = "LogicLogID";
        public const string LOGIC_DESCRIPTION_ELEMENT = "LogicDescription";
        public const string HILEVEL_DATA_FORMAT_ELEMENT = "HiLevelDataFormat";
        /// <summary>
        /// Filled by MakeDataMessageBody using the full date and time pattern of the culture that
        /// BIG.BIGCultureInfo returns.
        /// </summary>
        public const string TIMESTAMP_ELEMENT = "TimeStamp";
        public const string UPDATECASE_ELEMENT = "UpdateCase";
        public const string PRIORITY_ELEMENT = "Priority";
        public const string READ_FROM_ELEMENT = "ReadFrom";
        public const string READ_INTERVAL_ELEMENT = "ReadInterval";
        public const string WRITECASE_ELEMENT = "WriteCase";
        public const string NAME_ELEMENT = "Name";
        /// <summary>
        /// Used as the Kind-bearing request element inside Data, and as the root element of the
        /// login and logout messages.
        /// </summary>
        public const string OPERATION_ELEMENT = "Operation";
        public const string VALUE_ELEMENT = "Value";
        public const string TECHVALUE_ELEMENT = "TechValue";
        /// <summary>
        /// Address names a single target; Addresses carries the whole text passed to the
        /// periodical-read requests as one element.
        /// </summary>
        public const string ADDRESS_ELEMENT = "Address";
        public const string ADDRESSES_ELEMENT = "Addresses";
        public const string GATEWAYDATAFORMAT_ELEMENT = "GatewayDataFormat";
        /// <summary>
        /// Plural name, but MakeConfigAddMessage writes a single RelatedAddress string into it.
        /// </summary>
        public const string RELATED_ADDRESSES_ELEMENT = "RelatedAddresses";
        public const string SEND_ON_SECONDS_ELAPSED_ELEMENT = "SendOnSecondsElapsed";
        public const string SEND_ON_VALUE_MIN_CHANGE_ELEMENT = "SendOnValueMinChange";
        /// <summary>
        /// Boolean flags are written with bool.ToString, so the text is True or False with a
        /// capital first letter, not the lowercase xsd form.
        /// </summary>
        public const string FORCE_ELEMENT = "Force";
        public const string SAVE_ELEMENT = "Save";
        public const string SOURCE_CLIENT_GUID_ELEMENT = "SourceClientGUID";
        public const string SOURCE_WEBCLIENT_GUID_ELEMENT = "SourceWEBClientGUID";
        public const string DESTINATION_CLIENT_GUID_ELEMENT = "DestinationClientGUID";
        public const string SETUP_ELEMENT = "Setup";
        public const string SETTINGS_ELEMENT = "Settings";
        public const string SETTING_ELEMENT = "Setting";
        public const string TIMEDELAY_ELEMENT = "";
        
        /// <summary>
        /// Names used by the customer-data update message, which is rooted at Root rather than
        /// Data.
        /// </summary>
        public const string USER_ELEMENT = "User";
        public const string MACHINENAME_ELEMENT = "MachineName";
        public const string UPDATECUSTOMERDATA_ELEMENT = "UpdateCustomerData";
        /// <summary>
        /// MakeUpdateCustomerDataMessage writes its CustomerID argument under this name.
        /// </summary>
        public const string CUSTOMERSTAFFID_ELEMENT = "CustomerStaffID";
        public const string UPDATERESERVATION_ELEMENT = "UpdateCustomerReservations";
        public const string RESERVATIONID_ELEMENT = "ReservationID";
        /// <summary>
        /// The constant name and its text differ: the card flag is sent as UpdateCustomerKeys.
        /// </summary>
        public const string UPDATECARD_ELEMENT = "UpdateCustomerKeys";
        public const string CARDID_ELEMENT = "CardID";
        public const string OPERATIONKIND_ELEMENT = "OperationKind";
        public const string CARDENVIRONMENT_ELEMENT = "CardEnvironmentID";
        public const string TIMESLOTID_ELEMENT = "TimeSlotID";
        public const string UPDATECARDENVIRONMENT_ELEMENT = "UpdateCardEnvironments";
        public const string UPDATETIMESLOT_ELEMENT = "UpdateTimeSlot";

        
        public const string IDREPORT_ELEMENT = "IdReport";
        public const string IDREPORTDETAIL_ELEMENT = "IdReportDetail";
        public const string RESULTREPORT_ELEMENT = "ResultReport";
        public const string RESULTREPORTDETAIL_ELEMENT = "ResultReportDetail";

        /// <summary>
        /// Used by the discovery message: one DiscoveredDevices list with a DiscoveredDevice child
        /// for each entry.
        /// </summary>
        public const string DISCOVEREDDEVICES = "DiscoveredDevices";
        public const string DISCOVEREDDEVICE = "DiscoveredDevice";
        public const string OBJECTGROUP_ELEMENT = "ObjectGroup";
        public const string OBJECTKIND_ELEMENT = "ObjectKind";
        public const string OBJECTID_ELEMENT = "ObjectID";
        public const string PLAYAUDIO_ELEMENT = "PlayAudio";
        public const string REPEAT_ELEMENT = "Repeat";
        public const string REPEATUNTILSOLUTION_ELEMENT = "RepeatUntilSolution";
        public const string INTERVAL_ELEMENT = "Interval";
        public const string USERS_ENABLED_ELEMENT = "UsersEnabled";
        public const string SHOWBALLOON_ELEMENT = "ShowBalloon";
        public const string CLOSABLE_ELEMENT = "Closable";
        public const string TIMEOUT_ELEMENT = "Timeout";
        public const string ICON_ELEMENT = "Icon";
        public const string TITLE_ELEMENT = "Title";
        public const string TEXT_ELEMENT = "Text";
        public const string KIND_ELEMENT = "Kind";
        public const string PAGEJUMP_ELEMENT = "PageJump";
        public const string SHOWPOPUP_ELEMENT = "ShowPopup";
        public const string IMAGEID_ELEMENT = "ImageID";
        public const string PAGEJUMP_PAGEID_ELEMENT = "PageID";
        public const string PAGEJUMP_ENVIRONMENTID_ELEMENT = "EnvironmentID";
        public const string PLAYAUDIO_AUDIO_ELEMENT = "Audio";
        public const string REQUEST_ELEMENT = "REQUEST";
        public const string REQUEST_TYPE_READKEY = "ReadKey";
        public const string REQUEST_TYPE_WRITEKEY = "WriteKey";
        /// <summary>
        /// Values of the Kind attribute on a synchronize page: ResponseSynchronize marks a page
        /// with more to follow, ResponseSynchronizeEnd marks the last page or an empty result.
        /// </summary>
        public const string RESPONSE_SYNCHRONIZE_ATTRIBUTE = "ResponseSynchronize";
        public const string RESPONSE_SYNCHRONIZE_END_ATTRIBUTE = "ResponseSynchronizeEnd";

        //#Operation Elements
        public const string OPERATION_LOGIN = "Login";
        public const string OPERATION_LOGOUT = "Logout";
        public const string OPERATION_SETUPINFO = "SetupInfo";
        public const string OPERATION_INFO = "Info";
        public const string OPERATION_READ = "Read";
        public const string OPERATION_START_PERIODICAL_READ = "StartPeriodicalRead";
        public const string OPERATION_END_PERIODICAL_READ = "EndPeriodicalRead";
        public const string OPERATION_WRITE = "Write";
        public const string OPERATION_PING_DEVICES = "PingDevices"; 
        public const string OPERATION_SETADDRESSLOG = "SetAddressLog";
        public const string OPERATION_RESETADDRESSLOG = "ResetAddressLog";
        public const string OPERATION_SETADDRESSREADINTERVAL = "SetAddressReadInterval";
        public const string OPERATION_RESETADDRESSREADINTERVAL = "ResetAddressReadInterval";
        public const string OPERATION_REFRESH = "Refresh";
        public const string OPERATION_CONFIG_ADD = "ConfigAdd";
        public const string OPERATION_SYNCHRONIZE = "Synchronize";
        public const string OPERATION_GETALL = "GetAll";
        public const string OPERATION_GETINFO = "GetInfo";
        public const string OPERATION_WRITESETUP = "WriteSetup";
        public const string OPERATION_RELOADSETTINGS = "ReloadSettings";
        public const string OPERATION_RELOADCONFIG = "ReloadConfig";
        public const string OPERATION_DELETEALLADDRESSES = "DeleteAllAddresses";

        /// <summary>
        /// Kind of the GatewayData element in a reply built by MakeAcknowledgeMessage.
        /// </summary>
        public const string OPERATION_RESULT = "OperationResult";
        public const string OPERATION_READLOGSETTINGS_REFRESH = "ReadLogSettingsRefresh";
        public const string OPERATION_ADDRESSESREADLOG_REFRESH = "AddressesReadLogRefresh";
        public const string OPERATION_CONFIRMATION = "ACK_NACK";

        //#DataType Values
        private const string DATATYPE_KIND_VALUE_LOGIC_NOTIFICATION = "Logic_Notification";
        /// <summary>
        /// Builds the login request. Unlike most requests it has no Data wrapper: Operation is the
        /// root and carries both the ID and Kind attributes, followed by InstanceGUID, User,
        /// Password and a Client block with OS, MachineName, Tag, DisplaySize, Resolution and the
        /// two flags. IsFinalGateway is false when the caller omits it.
        /// </summary>
        public static string MakeLoginMessage(long MessageID, string InstanceGUID, string Username, string Password, string MachineName, string OperatingSystem, string DisplaySize, string Resolution, string Tag, bool WaitForSynchronize, bool IsFinalGateway = false)
        {
            // The string writer collects everything the XML writer emits; its text becomes the
            // return value once the writer has been flushed.
            Utf8StringWriter sw = new Utf8StringWriter();
            // The XML writer sends its output to sw; nothing is visible there until Flush below
            // pushes the buffered text through.
            XmlTextWriter writer = new XmlTextWriter(sw);

            // WriteStartDocument emits the XML declaration; it has to come before the first
            // element.
            writer.WriteStartDocument();
            // Formatting None keeps the whole message on one line with no indentation whitespace
            // between elements.
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);
            // MessageID is written as its decimal text in the ID attribute.
            writer.WriteAttributeString("ID", MessageID.ToString());
            // KIND_ELEMENT is used as an attribute name here, so Kind=Login sits on the Operation
            // start tag; attributes can only be added before the first child element is started.
            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_LOGIN);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            // WriteValue escapes markup characters, so a < or & inside the GUID, user name or
            // password cannot break the document structure.
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.USER_ELEMENT);
            writer.WriteValue(Username);
            writer.WriteEndElement();

            writer.WriteStartElement("Password");
            writer.WriteValue(Password);
            writer.WriteEndElement();

            // Client stays open across the next seven elements; the first of the two closing calls
            // below ends it.
            writer.WriteStartElement("Client");

            writer.WriteStartElement("OS");
            writer.WriteValue(OperatingSystem);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.MACHINENAME_ELEMENT);
            writer.WriteValue(MachineName);
            writer.WriteEndElement();

            writer.WriteStartElement("Tag");
            writer.WriteValue(Tag);
            writer.WriteEndElement();

            writer.WriteStartElement("DisplaySize");
            writer.WriteValue(DisplaySize);
            writer.WriteEndElement();

            writer.WriteStartElement("Resolution");
            writer.WriteValue(Resolution);
            writer.WriteEndElement();

            writer.WriteStartElement("WaitForSynchronize");
            // WaitForSynchronize and IsFinalGateway travel as True or False text produced by
            // bool.ToString.
            writer.WriteValue(WaitForSynchronize.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("IsFinalGateway");
            writer.WriteValue(IsFinalGateway.ToString());
            writer.WriteEndElement();

            // Closes Client, then Operation. Both must be closed before Flush, because the string
            // is read before Close and would miss any end tag only Close would add.
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Flush pushes buffered output into sw so ToString sees the complete text; Close runs
            // after the read and adds nothing to the returned string.
            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Logout is, like login, rooted directly at an Operation element carrying ID and Kind,
        /// with InstanceGUID as its only child.
        /// </summary>
        public static string MakeLogoutMessage(long MessageID, string InstanceGUID)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_LOGOUT);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Sends a configuration payload: Data with the ID, then Operation with Kind WriteSetup
        /// holding InstanceGUID, the configuration in Value, and Force and Save as True or False
        /// text.
        /// </summary>
        public static string MakeWriteSetupMessage(long MessageID, string InstanceGUID, string Configuration, bool Force, bool Save)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            // Requests other than login and logout use Data as root carrying the ID, with
            // Operation one level down carrying the Kind.
            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);
            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_WRITESETUP);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.VALUE_ELEMENT);
            // CDATA lets the configuration contain markup without escaping; XmlTextWriter throws
            // an ArgumentException for text containing the ]]> terminator, so such a configuration
            // cannot be sent through this method.
            writer.WriteCData(Configuration);
            writer.WriteEndElement();


            writer.WriteStartElement(MakeMessage.FORCE_ELEMENT);
            writer.WriteValue(Force.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.SAVE_ELEMENT);
            writer.WriteValue(Save.ToString());
            writer.WriteEndElement();

            // Closes Operation and then Data, in the reverse order of opening.
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;            
        }

        /// <summary>
        /// Minimal Data and Operation request whose only child is InstanceGUID; the Kind value
        /// DeleteAllAddresses is all that separates it from the four minimal builders that follow.
        /// </summary>
        public static string MakeDeleteAllAddressesMessage(long MessageID, string InstanceGUID)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            // Kind must be written while Operation is still the current start tag and before any
            // child is started; moving it below the InstanceGUID element would make the writer
            // throw.
            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_DELETEALLADDRESSES);
            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Same shape as MakeDeleteAllAddressesMessage, differing only in the Kind value
        /// ReloadConfig.
        /// </summary>
        public static string MakeReloadConfigMessage(long MessageID, string InstanceGUID)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            //#Start root element of the Data message 
            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_RELOADCONFIG);
            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement(); 

            writer.WriteEndElement(); 
            writer.WriteEndElement(); 

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }



        /// <summary>
        /// Same minimal Data and Operation shape, with Kind AddressesReadLogRefresh.
        /// </summary>
        public static string MakeRefreshAddressesReadLogMessage(long MessageID, string InstanceGUID)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_ADDRESSESREADLOG_REFRESH);
            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();
            
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Same minimal shape, with Kind ReadLogSettingsRefresh.
        /// </summary>
        public static string MakeRefreshReadLogSettingsMessage(long MessageID, string InstanceGUID)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_READLOGSETTINGS_REFRESH);
            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }
        /// <summary>
        /// Same minimal shape, with Kind ReloadSettings.
        /// </summary>
        public static string MakeReloadSettingsMessage(long MessageID, string InstanceGUID)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_RELOADSETTINGS);
            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Adds a Value element after InstanceGUID; DevicesToPing is written as one escaped text
        /// value, without being split or checked here.
        /// </summary>
        public static string MakePingDeviceMessage(long MessageID, string InstanceGUID, string DevicesToPing)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_PING_DEVICES);
            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();
            writer.WriteStartElement(MakeMessage.VALUE_ELEMENT);
            writer.WriteValue(DevicesToPing);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Builds a reply: Data with the ID, then GatewayData with Kind OperationResult holding
        /// Result, the error details on NACK, Parameters in CDATA and an InstanceGUID element with
        /// empty text. A call with exactly five arguments binds to this overload rather than the
        /// next one, because C# prefers the candidate that needs no default arguments; for such
        /// calls both would write the same text.
        /// </summary>
        public static string MakeAcknowledgeMessage(long MessageID, string MessageResult, string ErrorCode, string ErrorMessage, string Parameters)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString()); //"Result" is the message for the Gateway/HiViewer

            writer.WriteStartElement(MakeMessage.GATEWAY_DATA_ELEMENT);
            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_RESULT);

            writer.WriteStartElement(MakeMessage.RESULT_ELEMENT);
            writer.WriteValue(MessageResult);
            writer.WriteEndElement();

            //#Write error code and description only if the result is a NACK message
            if (MessageResult == "NACK")
            {
                // The NACK test is an exact, case-sensitive comparison: ACK, nack or any other
                // text yields only Result, Parameters and InstanceGUID.
                writer.WriteStartElement(MakeMessage.ERROR_CODE_ELEMENT);
                writer.WriteValue(ErrorCode);
                writer.WriteEndElement();

                writer.WriteStartElement(MakeMessage.ERROR_DESC_ELEMENT);

                // An empty ErrorMessage is replaced by Generic Error. Length is read only inside
                // the NACK branch, so a null ErrorMessage throws there but goes unnoticed for any
                // other result.
                if (ErrorMessage.Length == 0)
                    ErrorMessage = "Generic Error";

                writer.WriteCData(ErrorMessage);
                writer.WriteEndElement();
            }

            writer.WriteStartElement(MakeMessage.PARAMETERS_ELEMENT);
            // Parameters is written as CDATA on every result, success included, so the caller may
            // pass markup; text containing ]]> makes the writer throw.
            writer.WriteCData(Parameters);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue("");
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Writes the same reply as the overload above but fills InstanceGUID from the caller; six
        /// positional arguments select this overload.
        /// </summary>
        public static string MakeAcknowledgeMessage(long MessageID, string MessageResult, string ErrorCode, string ErrorMessage, string Parameters, string InstanceGUID = "")
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString()); //"Result" is the message for the Gateway/HiViewer

            writer.WriteStartElement(MakeMessage.GATEWAY_DATA_ELEMENT);
            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_RESULT);

            writer.WriteStartElement(MakeMessage.RESULT_ELEMENT);
            writer.WriteValue(MessageResult);
            writer.WriteEndElement();

            //#Write error code and description only if the result is a NACK message
            if (MessageResult == "NACK")
            {
                writer.WriteStartElement(MakeMessage.ERROR_CODE_ELEMENT);
                writer.WriteValue(ErrorCode);
                writer.WriteEndElement();

                writer.WriteStartElement(MakeMessage.ERROR_DESC_ELEMENT);

                // Example: MessageResult NACK with ErrorCode 12 and an empty ErrorMessage gives
                // ErrorCode 12 and an ErrorDescription CDATA section reading Generic Error.
                if (ErrorMessage.Length == 0)
                    ErrorMessage = "Generic Error";

                writer.WriteCData(ErrorMessage);
                writer.WriteEndElement();
            }

            writer.WriteStartElement(MakeMessage.PARAMETERS_ELEMENT);
            writer.WriteCData(Parameters);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Writes one GatewayData value record into the caller's writer, inside an element the
        /// caller has already opened, without starting or ending the document. Children come in a
        /// fixed order: InstanceGUID, Address, TechValue, Value, HiLevelDataFormat, TimeStamp,
        /// Priority, UpdateCase and, only when non-empty, SourceClientGUID. TechValue, Value and
        /// SourceClientInstanceGUID must not be null, since Contains and Length are called on them.
        /// </summary>
        private static void MakeDataMessageBody(string GatewayDataKind, string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat,
            DateTime Timestamp, Enum.Priority Priority, Enum.UpdateCase UpdateCase, 
            string SourceClientInstanceGUID, ref XmlTextWriter XMLWriter)
        {
            // The culture returned here decides both the pattern and the month and day names in
            // TimeStamp, so a reader has to parse the text with the same culture.
            System.Globalization.CultureInfo culture = BIG.BIGCultureInfo();
            
            //#Write the Gateway Data Section too
            XMLWriter.WriteStartElement(MakeMessage.GATEWAY_DATA_ELEMENT);
            // GatewayDataKind goes straight into the Kind attribute; MakeSynchronizeMessage passes
            // the text Data here.
            XMLWriter.WriteAttributeString(MakeMessage.KIND_ELEMENT, GatewayDataKind);

            XMLWriter.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            XMLWriter.WriteValue(InstanceGUID);
            XMLWriter.WriteEndElement(); 

            XMLWriter.WriteStartElement(MakeMessage.ADDRESS_ELEMENT);
            XMLWriter.WriteValue(Address);
            XMLWriter.WriteEndElement(); 

            XMLWriter.WriteStartElement(MakeMessage.TECHVALUE_ELEMENT);
            // Text containing the word CDATA is written with WriteValue, which escapes markup so
            // the reader gets back the literal characters, embedded CDATA wrapper included;
            // wrapping it in another CDATA section would throw if it held the ]]> terminator.
            // Other text goes out as a CDATA section without escaping. The test is a
            // case-sensitive substring match, so lowercase cdata takes the CDATA path.
            if (TechValue.Contains("CDATA")) //#[2023.06.13] sembra spropositato ma è la richiesta di utilizzo di questo canale come passaggio di messaggini vari
            {
                XMLWriter.WriteValue(TechValue);
            }
            else
            {
                XMLWriter.WriteCData(TechValue);
            }
            XMLWriter.WriteEndElement();

            XMLWriter.WriteStartElement(MakeMessage.VALUE_ELEMENT);
            // Value follows the same rule as TechValue: for example the text 12.5 goes out as a
            // CDATA section, while text containing a CDATA block is escaped as ordinary character
            // data.
            if (Value.Contains("CDATA")) //#[2023.06.13] sembra spropositato ma è una strada aperta qualche tempo fa per l'inserimento di informazioni aggiuntive.
            {
                XMLWriter.WriteValue(Value);
            }
            else
            {
                XMLWriter.WriteCData(Value);
            }
            XMLWriter.WriteEndElement();

            XMLWriter.WriteStartElement(MakeMessage.HILEVEL_DATA_FORMAT_ELEMENT);
            XMLWriter.WriteValue(HiLevelDataFormat);
            XMLWriter.WriteEndElement();

            XMLWriter.WriteStartElement(MakeMessage.TIMESTAMP_ELEMENT);
            // FullDateTimePattern has no fraction of a second, so two records stamped within the
            // same second carry the same text.
            XMLWriter.WriteValue(Timestamp.ToString(culture.DateTimeFormat.FullDateTimePattern, culture));
            XMLWriter.WriteEndElement();

            XMLWriter.WriteStartElement(MakeMessage.PRIORITY_ELEMENT);
            // Priority and UpdateCase are written as their underlying integer values, not their
            // names, so renumbering either enum changes what the receiver sees.
            XMLWriter.WriteValue((int)Priority);
            XMLWriter.WriteEndElement();

            XMLWriter.WriteStartElement(MakeMessage.UPDATECASE_ELEMENT);
            XMLWriter.WriteValue((int)UpdateCase);
            XMLWriter.WriteEndElement();

            // SourceClientGUID is left out entirely when empty, whereas MakeWriteMessage and the
            // periodical-read builders write it even when empty.
            if (SourceClientInstanceGUID.Length > 0)
            {
                XMLWriter.WriteStartElement(MakeMessage.SOURCE_CLIENT_GUID_ELEMENT);
                XMLWriter.WriteValue(SourceClientInstanceGUID);
                XMLWriter.WriteEndElement();
            }
            
            XMLWriter.WriteEndElement(); //#Chiudo 'GatewayData'
        }

        /// <summary>
        /// Wraps one value record in a Data root carrying the message ID and stamps it with
        /// DateTime.Now, the local clock at build time, rather than a time supplied by the caller.
        /// </summary>
        public static string MakeDataMessage(long MessageID, string GatewayDataKind, string InstanceGUID, string Address, string TechValue, string Value, string HiLevelDataFormat,
            Enum.Priority Priority, Enum.UpdateCase UpdateCase, string SourceClientInstanceGUID)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            //#Add the main 'Data' XML element
            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());

            // MakeDataMessageBody only writes through the ref parameter and never reassigns it, so
            // the same writer instance is still the one that closes Data and is flushed below.
            MakeDataMessageBody(GatewayDataKind, InstanceGUID, Address, TechValue, Value, HiLevelDataFormat, DateTime.Now, Priority, UpdateCase, 
                                   SourceClientInstanceGUID, ref writer);

            writer.WriteEndElement(); //#Chiudo 'Data'

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }


        /// <summary>
        /// Read request: Data with the ID, then Operation with Kind Read holding InstanceGUID,
        /// Address, ReadFrom as decimal text and Priority as its integer value.
        /// </summary>
        public static string MakeReadMessage(long MessageID, string InstanceGUID, string Address, int ReadFrom, Enum.Priority Priority)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_READ);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.ADDRESS_ELEMENT);
            writer.WriteValue(Address);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.READ_FROM_ELEMENT);
            writer.WriteValue(ReadFrom.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.PRIORITY_ELEMENT);
            writer.WriteValue((int)Priority);
            writer.WriteEndElement();

            writer.WriteEndElement(); 
            writer.WriteEndElement(); 

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Addresses is one string written as a single text element, not split into children;
        /// ReadInterval goes out as decimal text, and both source GUIDs are written even when
        /// empty.
        /// </summary>
        public static string MakeStartPeriodicalReadMessage(long MessageID, string InstanceGUID, string Addresses, int ReadInterval, string SourceClientGUID, string SourceWebClientGUID)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_START_PERIODICAL_READ);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.ADDRESSES_ELEMENT);
            writer.WriteValue(Addresses);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.READ_INTERVAL_ELEMENT);
            writer.WriteValue(ReadInterval.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.SOURCE_CLIENT_GUID_ELEMENT);
            writer.WriteValue(SourceClientGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.SOURCE_WEBCLIENT_GUID_ELEMENT);
            writer.WriteValue(SourceWebClientGUID);
            writer.WriteEndElement();

            writer.WriteEndElement(); 
            writer.WriteEndElement(); 

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Counterpart of the start request without ReadInterval; it repeats the Addresses text and
        /// both source GUIDs, written even when empty.
        /// </summary>
        public static string MakeEndPeriodicalReadMessage(long MessageID, string InstanceGUID, string Addresses, string SourceClientGUID, string SourceWebClientGUID)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_END_PERIODICAL_READ);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.ADDRESSES_ELEMENT);
            writer.WriteValue(Addresses);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.SOURCE_CLIENT_GUID_ELEMENT);
            writer.WriteValue(SourceClientGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.SOURCE_WEBCLIENT_GUID_ELEMENT);
            writer.WriteValue(SourceWebClientGUID);
            writer.WriteEndElement();

            writer.WriteEndElement();   
            writer.WriteEndElement();   

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Kind SetAddressLog, with Address and Value written as escaped text rather than CDATA.
        /// </summary>
        public static string MakeAddressLogMessage(long MessageID, string InstanceGUID, string Address, string Value)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_SETADDRESSLOG);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.ADDRESS_ELEMENT);
            writer.WriteValue(Address);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.VALUE_ELEMENT);
            writer.WriteValue(Value);
            writer.WriteEndElement();

            writer.WriteEndElement();   
            writer.WriteEndElement();   

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Kind ResetAddressLog; carries the Address but no Value element.
        /// </summary>
        public static string MakeResetAddressLogMessage(long MessageID, string InstanceGUID, string Address)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_RESETADDRESSLOG);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.ADDRESS_ELEMENT);
            writer.WriteValue(Address);
            writer.WriteEndElement();

            writer.WriteEndElement();   
            writer.WriteEndElement();   

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Kind SetAddressReadInterval; Value arrives as a string, so the caller decides its number
        /// format and nothing here checks it.
        /// </summary>
        public static string MakeSetAddressReadIntervalMessage(long MessageID, string InstanceGUID, string Address, string Value)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_SETADDRESSREADINTERVAL);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.ADDRESS_ELEMENT);
            writer.WriteValue(Address);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.VALUE_ELEMENT);
            writer.WriteValue(Value);
            writer.WriteEndElement();

            writer.WriteEndElement();   
            writer.WriteEndElement();   

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Kind ResetAddressReadInterval, carrying only InstanceGUID and Address.
        /// </summary>
        public static string MakeResetAddressReadIntervalMessage(long MessageID, string InstanceGUID, string Address)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_RESETADDRESSREADINTERVAL);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.ADDRESS_ELEMENT);
            writer.WriteValue(Address);
            writer.WriteEndElement();

            writer.WriteEndElement();   
            writer.WriteEndElement();   

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Write request. Value is escaped text here, not the CDATA used by MakeDataMessageBody,
        /// and WriteCase and Priority are sent as their integer values; SourceClientGUID is written
        /// even when empty.
        /// </summary>
        public static string MakeWriteMessage(long MessageID, string InstanceGUID, string Address, string Value,
            Enum.Priority Priority, Enum.WriteCase WriteCase, string SourceClientGUID)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_WRITE);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.ADDRESS_ELEMENT);
            writer.WriteValue(Address);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.VALUE_ELEMENT);
            writer.WriteValue(Value);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.PRIORITY_ELEMENT);
            writer.WriteValue((int)Priority);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.WRITECASE_ELEMENT);
            writer.WriteValue((int)WriteCase);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.SOURCE_CLIENT_GUID_ELEMENT);
            writer.WriteValue(SourceClientGUID);
            writer.WriteEndElement();

            writer.WriteEndElement(); 
            writer.WriteEndElement(); 

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Same layout as MakeWriteMessage, element for element; only the Kind attribute differs,
        /// Refresh instead of Write.
        /// </summary>
        public static string MakeRefreshMessage(long MessageID, string InstanceGUID, string Address, string Value,
            Enum.Priority Priority, Enum.WriteCase WriteCase, string SourceClientGUID)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_REFRESH);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.ADDRESS_ELEMENT);
            writer.WriteValue(Address);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.VALUE_ELEMENT);
            writer.WriteValue(Value);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.PRIORITY_ELEMENT);
            writer.WriteValue((int)Priority);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.WRITECASE_ELEMENT);
            writer.WriteValue((int)WriteCase);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.SOURCE_CLIENT_GUID_ELEMENT);
            writer.WriteValue(SourceClientGUID);
            writer.WriteEndElement();

            writer.WriteEndElement(); 
            writer.WriteEndElement(); 

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Name is the only child written as CDATA; the rest are escaped text, RelatedAddress goes
        /// under the plural RelatedAddresses element, Priority is its integer value and Force is
        /// True or False.
        /// </summary>
        public static string MakeConfigAddMessage(long MessageID, string Name, string InstanceGUID, string Address, 
            string GatewayDataFormat, Enum.Priority Priority, string RelatedAddress, bool Force)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_CONFIG_ADD);

            writer.WriteStartElement(MakeMessage.NAME_ELEMENT);
            writer.WriteCData(Name);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.ADDRESS_ELEMENT);
            writer.WriteValue(Address);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.GATEWAYDATAFORMAT_ELEMENT);
            writer.WriteValue(GatewayDataFormat);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.PRIORITY_ELEMENT);
            writer.WriteValue((int)Priority);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.RELATED_ADDRESSES_ELEMENT);
            writer.WriteValue(RelatedAddress);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.FORCE_ELEMENT);
            writer.WriteValue(Force.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();  
            writer.WriteEndElement();  

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Carries no ID attribute. GatewayData is opened and closed at once, so it holds only Kind
        /// SetupInfo, and InstanceGUID and Name follow it as siblings directly under Data rather
        /// than inside it.
        /// </summary>
        public static string MakeSetupInfoMessage(string InstanceGUID, string GatewayName)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            //#Start root element of the Data message 
            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);

            writer.WriteStartElement(MakeMessage.GATEWAY_DATA_ELEMENT);
            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_SETUPINFO);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.NAME_ELEMENT);
            writer.WriteValue(GatewayName);
            writer.WriteEndElement();

            writer.WriteEndElement(); //#Chiudo 'Data'

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// GetInfo request; InfoCode is written through WriteValue(int) into the Value element,
        /// which yields invariant-culture digits.
        /// </summary>
        public static string MakeGetInfoMessage(long MessageID, string InstanceGUID, int InfoCode)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());
            writer.WriteStartElement(MakeMessage.OPERATION_ELEMENT);

            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_GETINFO);

            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.VALUE_ELEMENT);
            writer.WriteValue(InfoCode);
            writer.WriteEndElement();

            writer.WriteEndElement();   
            writer.WriteEndElement();   

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        /// <summary>
        /// Puts its fields in GatewayData with Kind Info under a Data root with the ID.
        /// SpontaneousEmission is True or False text, InfoLevel its integer value, InfoCode decimal
        /// text, InfoDescription escaped text and InfoParametersXML a CDATA section; left at its
        /// default, the InfoParameters element has no content.
        /// </summary>
        public static string MakeInfoMessage(long MessageID, bool SpontaneousEmission, string InstanceGUID, Enum.InfoLevel InfoLevel, int InfoCode, 
            string InfoDescription, string InfoParametersXML = "")
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString("ID", MessageID.ToString());

            writer.WriteStartElement(MakeMessage.GATEWAY_DATA_ELEMENT);
            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.OPERATION_INFO);
            
            writer.WriteStartElement(MakeMessage.SPONTANEOUS_EMISSION_ELEMENT);
            writer.WriteValue(SpontaneousEmission.ToString());
            writer.WriteEndElement();
            
            writer.WriteStartElement(MakeMessage.INSTANCE_GUID_ELEMENT);
            writer.WriteValue(InstanceGUID);
            writer.WriteEndElement();
            
            writer.WriteStartElement(MakeMessage.INFO_LEVEL_ELEMENT);
            writer.WriteValue((int)InfoLevel);
            writer.WriteEndElement();
            
            writer.WriteStartElement(MakeMessage.INFO_CODE_ELEMENT);
            writer.WriteValue(InfoCode.ToString());
            writer.WriteEndElement();
            
            writer.WriteStartElement(MakeMessage.INFO_DESC_ELEMENT);
            writer.WriteValue(InfoDescription);
            writer.WriteEndElement();
            
            writer.WriteStartElement(MakeMessage.INFO_PARAMETERS_ELEMENT);
            // As with every CDATA section here, parameter XML containing ]]> makes the writer
            // throw.
            writer.WriteCData(InfoParametersXML);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }
        
        /// <summary>
        /// Builds a Root message with no XML declaration, ID or Kind: WriteStartDocument is not
        /// called, so the text starts directly with the Root tag. Each update flag is followed by
        /// its ID, as True or False text and decimal text. This overload adds the card environment
        /// and time slot pairs to the shorter one below; OperationKind is 0 when omitted.
        /// </summary>
        public static string MakeUpdateCustomerDataMessage(string Username, string MachineName, bool CustomerDataUpdated, int CustomerID, bool ReservationDataUpdated, int ReservationID, bool CardDataUpdated, int CardID, bool UpdateCardEnvironments, int CardEnvironmentID, bool UpdateTimeSlot, int TimeSlotID,int OperationKind=0  )
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.Formatting = System.Xml.Formatting.None;

            //#Start root element of the Data message 
            writer.WriteStartElement(MakeMessage.ROOT_ELEMENT);
            writer.WriteStartElement(MakeMessage.USER_ELEMENT);
            writer.WriteValue(Username);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.MACHINENAME_ELEMENT);
            writer.WriteValue(MachineName);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.UPDATECUSTOMERDATA_ELEMENT);
            writer.WriteValue(CustomerDataUpdated.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.CUSTOMERSTAFFID_ELEMENT);
            writer.WriteValue(CustomerID.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.UPDATERESERVATION_ELEMENT);
            writer.WriteValue(ReservationDataUpdated.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.RESERVATIONID_ELEMENT);
            // ReservationID goes through WriteValue(int) while the other IDs use int.ToString; for
            // non-negative values both give the same digits.
            writer.WriteValue(ReservationID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.UPDATECARD_ELEMENT);
            writer.WriteValue(CardDataUpdated.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.CARDID_ELEMENT);
            writer.WriteValue(CardID.ToString());
            writer.WriteEndElement();


            writer.WriteStartElement(MakeMessage.UPDATECARDENVIRONMENT_ELEMENT);
            writer.WriteValue(UpdateCardEnvironments.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.CARDENVIRONMENT_ELEMENT);
            writer.WriteValue(CardEnvironmentID.ToString());
            writer.WriteEndElement();


            // The time slot pair follows the card environment pair and comes before OperationKind,
            // which is always the last child in both overloads.
            writer.WriteStartElement(MakeMessage.UPDATETIMESLOT_ELEMENT);
            writer.WriteValue(UpdateTimeSlot.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.TIMESLOTID_ELEMENT);
            writer.WriteValue(TimeSlotID.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.OPERATIONKIND_ELEMENT);
            writer.WriteValue(OperationKind.ToString());
            writer.WriteEndElement();

           
            // Closes Root; every child was closed where it was written, so this is the last open
            // element before Flush.
            writer.WriteEndElement(); 

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

       

        /// <summary>
        /// Writes Root, then DiscoveredDevices with one DiscoveredDevice element for each list
        /// entry in list order, without an XML declaration. An empty list yields an empty
        /// DiscoveredDevices element; a null list throws when Count() is called.
        /// </summary>
        public static string MakeDiscoveredDeviceMessage(long MessageID, List<string> DiscoveredDevice)
        {
           
                Utf8StringWriter sw = new Utf8StringWriter();
                XmlTextWriter writer = new XmlTextWriter(sw);

                writer.Formatting = System.Xml.Formatting.None;

                //#Start root element of the Data message 
                writer.WriteStartElement(MakeMessage.ROOT_ELEMENT);
                writer.WriteStartElement(MakeMessage.DISCOVEREDDEVICES);

                for (int i = 0; i < DiscoveredDevice.Count(); i++)
                {
                    writer.WriteStartElement(MakeMessage.DISCOVEREDDEVICE);
                    // Each device string is escaped text, so markup inside an entry cannot add
                    // elements to the message.
                    writer.WriteValue(DiscoveredDevice[i]);
                    writer.WriteEndElement();
                    
                }

                // Closes DiscoveredDevices, then Root.
                writer.WriteEndElement();
                writer.WriteEndElement(); 

                writer.Flush();
                string retXml = sw.ToString();
                writer.Close();
                return retXml;
            
        }
        /// <summary>
        /// Shorter form of the customer-data message without the card environment and time slot
        /// elements; calls with eight or nine arguments resolve here, since the longer overload
        /// needs at least twelve.
        /// </summary>
        public static string MakeUpdateCustomerDataMessage(string Username, string MachineName, bool CustomerDataUpdated, int CustomerID, bool ReservationDataUpdated, int ReservationID, bool CardDataUpdated, int CardID, int OperationKind = 0)
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.Formatting = System.Xml.Formatting.None;

            //#Start root element of the Data message 
            writer.WriteStartElement(MakeMessage.ROOT_ELEMENT);
            writer.WriteStartElement(MakeMessage.USER_ELEMENT);
            writer.WriteValue(Username);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.MACHINENAME_ELEMENT);
            writer.WriteValue(MachineName);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.UPDATECUSTOMERDATA_ELEMENT);
            writer.WriteValue(CustomerDataUpdated.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.CUSTOMERSTAFFID_ELEMENT);
            writer.WriteValue(CustomerID.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.UPDATERESERVATION_ELEMENT);
            writer.WriteValue(ReservationDataUpdated.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.RESERVATIONID_ELEMENT);
            writer.WriteValue(ReservationID);
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.UPDATECARD_ELEMENT);
            writer.WriteValue(CardDataUpdated.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.CARDID_ELEMENT);
            writer.WriteValue(CardID.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(MakeMessage.OPERATIONKIND_ELEMENT);
            writer.WriteValue(OperationKind.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement(); //#Chiudo 'Root'

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        



        /// <summary>
        /// Builds the end marker for a synchronize that has nothing to send: a Data root with Kind
        /// ResponseSynchronizeEnd and Count 0, with no ID and no records. Its header matches the
        /// last page of MakeSynchronizeMessage, which for an empty list returns an empty string
        /// instead.
        /// </summary>
        public static string MakeEmptySynchronizeMessage()
        {
            Utf8StringWriter sw = new Utf8StringWriter();
            XmlTextWriter writer = new XmlTextWriter(sw);

            writer.WriteStartDocument();
            writer.Formatting = System.Xml.Formatting.None;

            writer.WriteStartElement(MakeMessage.DATA_ELEMENT);
            writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.RESPONSE_SYNCHRONIZE_END_ATTRIBUTE);
            // Count is written as the literal 0; the paged builder writes the total list size in
            // the same attribute.
            writer.WriteAttributeString("Count", "0");
            writer.WriteEndElement();

            writer.Flush();
            string retXml = sw.ToString();
            writer.Close();

            return retXml;
        }

        //# Attenzione quando si esegue la SYNCHRONIZE + Messaggi di INFO provenienti dai Driver. 
        public static string MakeSynchronizeMessage(int MaxNumberOfRecords, ref int CurrentItemIndex, ref List<GatewayDataDetails> ListAddressValue)
        {
            //#The call is to be bracketed in a TRY-CATCH block
            
            string retXml = "";
            
            // Returns one page of the list as a Data message, or an empty string when the list is
            // null or empty or CurrentItemIndex is already at or past its end. Each call writes up
            // to MaxNumberOfRecords items from CurrentItemIndex on and leaves the index on the
            // first unsent item, so repeated calls with the same list walk it page by page.
            // CurrentItemIndex must not be negative, or indexing the list throws.
            if (ListAddressValue != null && ListAddressValue.Count > 0 && CurrentItemIndex < ListAddressValue.Count)
            {
                Utf8StringWriter sw = new Utf8StringWriter();
                XmlTextWriter writer = new XmlTextWriter(sw);

                writer.WriteStartDocument();
                writer.Formatting = System.Xml.Formatting.None;

                //#Add the main 'Data' XML element
                writer.WriteStartElement(MakeMessage.DATA_ELEMENT);

                // Count - 1 - CurrentItemIndex counts the items after the current one, so the page
                // is the last when all remaining items fit. Example: Count 10, MaxNumberOfRecords
                // 4: index 0 gives 9, not below 4, so Kind is ResponseSynchronize and items 0 to 3
                // go out; index 4 gives 5, items 4 to 7; index 8 gives 1, so Kind is
                // ResponseSynchronizeEnd and items 8 and 9 go out.
                if ((ListAddressValue.Count - 1 - CurrentItemIndex) < MaxNumberOfRecords)
                {
                    writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.RESPONSE_SYNCHRONIZE_END_ATTRIBUTE);
                    // Count is the total size of the list on every page, not the number of records
                    // in this message.
                    writer.WriteAttributeString("Count", ListAddressValue.Count.ToString());
                }
                else
                {
                    writer.WriteAttributeString(MakeMessage.KIND_ELEMENT, MakeMessage.RESPONSE_SYNCHRONIZE_ATTRIBUTE);
                    writer.WriteAttributeString("Count", ListAddressValue.Count.ToString());
                }

                // Counter is a short: with MaxNumberOfRecords above 32767 it wraps negative in the
                // default unchecked context, and the loop then stops only at the end of the list.
                // A MaxNumberOfRecords of zero or less writes a ResponseSynchronize header with no
                // records and leaves CurrentItemIndex where it was.
                short Counter = 0;
                while ((CurrentItemIndex < ListAddressValue.Count) && (Counter < MaxNumberOfRecords))
                {
                    // Each record keeps the item's own Timestamp rather than the current time, and
                    // the text Data is passed as the GatewayData Kind; a null TechValue, Value or
                    // SourceClientInstanceGUID in an item throws inside MakeDataMessageBody.
                    MakeDataMessageBody(MakeMessage.DATA_ELEMENT, ListAddressValue[CurrentItemIndex].InstanceGUID, ListAddressValue[CurrentItemIndex].Address,
                        ListAddressValue[CurrentItemIndex].TechValue, ListAddressValue[CurrentItemIndex].Value, ListAddressValue[CurrentItemIndex].HiLevelDataFormat,
                        ListAddressValue[CurrentItemIndex].Timestamp, ListAddressValue[CurrentItemIndex].Priority, ListAddressValue[CurrentItemIndex].UpdateCase, 
                        ListAddressValue[CurrentItemIndex].SourceClientInstanceGUID, ref writer);

                    Counter += 1;
                    // Advancing the caller's index here lets the next call resume after this page;
                    // if writing an item throws, the index is left on that item, with the earlier
                    // records of the page already counted.
                    CurrentItemIndex = CurrentItemIndex + 1;
                }

                writer.WriteEndElement(); //#Chiudo 'Data'

                // The text is read only after Flush; on the early path no writer is created and
                // the result stays the empty string set at the start.
                writer.Flush();
                retXml = sw.ToString();
                writer.Close();
            }

            return retXml;
        }
    }
}

/*
 * Models one communication object of a device, built up in layers. The constructor copies the
 * parent device's manufacturer, program and project ids, and the UniqueID setters split composite
 * reference strings into id pieces through ETSImportConverter.GetID. The Load methods then fill
 * flags, priority, data format and texts from XML navigators or from an object loaded earlier. The
 * getters rebuild underscore-joined keys from the stored pieces, so which pieces are set decides
 * the key. The gateway data format comes from the datapoint type or the object size, whichever was
 * set last with a non-empty value.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace BIG.ETS.Import.Models
{
    public class ComObject
    {
        /// <summary>
        /// Only creates the receive list. All id fields keep their empty defaults, so the guarded
        /// id setters later fill them from reference strings, and _projectID stays empty.
        /// </summary>
        public ComObject() 
        {
            ReceiveGroupAddresses = new List<string>();
        }

        /// <summary>
        /// Copies the device's ids first, so the guarded setters of ComObjectUniqueID and
        /// ComObjectRefUniqueID keep these values instead of reading manufacturer and program from
        /// the reference string. _projectID is set nowhere else and prefixes every address that
        /// Links builds.
        /// </summary>
        public ComObject(DeviceInstance ParentDevice) : this() 
        {
            _manufacturerID = ParentDevice.ManufacturerID;
            _applicationProgramID = ParentDevice.ApplicationProgramID;
            _projectID = ParentDevice.ProjectID;
        }

        /// <summary>
        /// Id pieces produced by GetID; an empty string means not set yet, which the guarded
        /// setters and the module check rely on.
        /// </summary>
        private string _comObjectID = "";
        private string _comObjectRefID = "";
        private string _manufacturerID = "";
        private string _applicationProgramID = "";
        private string _projectID = "";
        private string _moduleDefID = "";
        private string _moduleID = "";
        private string _moduleInstanceID = "";
        /// <summary>
        /// Starts at Low, the lowest rank the Priority setter knows.
        /// </summary>
        private string _priority = "Low";
        private string _datapointType = "";
        private string _objectSize = "";
        private string _gatewayDataFormat = "";
        private string _communicationFlag = "";
        private string _readFlag = "";
        private string _writeFlag = "";
        private string _transmitFlag = "";
        private string _updateFlag = "";
        private string _name = "";
        private string _functionText = "";
        private string _description = "";
        private string _applicationVersion = "";
        private string _applicationNumber = "";

        public string ManufacturerID
        {
            get { return _manufacturerID; }
        }

        public string ApplicationProgramID
        {
            get { return _applicationProgramID; }
        }

        public string ComObjectUniqueID
        {
            // Fills only pieces that are still empty, so ids from the constructor or an earlier
            // reference win over those in value.
            set
            {
                if (this._manufacturerID == "") {
                    this._manufacturerID = ETSImportConverter.GetID(value, "M", true);
                }

                if (this._applicationProgramID == "") {
                    this._applicationProgramID = ETSImportConverter.GetID(value, "A", true);
                }

                if (this._comObjectID == "") {
                    this._comObjectID = ETSImportConverter.GetID(value, "O", true);
                }
            }
            // Joins manufacturer, program and object ids, e.g. "M1_A1_O1" for pieces M1, A1 and
            // O1; module ids are left out.
            get
            {
                return _manufacturerID + "_" + _applicationProgramID + "_" + _comObjectID;
            }
        }

        public string ComObjectRefUniqueID
        {

            // Always replaces the object and reference ids, but fills manufacturer and program
            // only when they are empty. _moduleDefID is reassigned every time, so a value without
            // an MD piece clears a module set earlier; the module instance and module ids are read
            // only when an MD piece exists.
            set
            {
                this._comObjectID = ETSImportConverter.GetID(value, "O", true);
                this._comObjectRefID = ETSImportConverter.GetID(value, "R", true);

                if (this._manufacturerID == "")
                {
                    this._manufacturerID = ETSImportConverter.GetID(value, "M", true);
                }

                if (this._applicationProgramID == "")
                {
                    this._applicationProgramID = ETSImportConverter.GetID(value, "A", true);
                }

                this._moduleDefID = ETSImportConverter.GetID(value, "MD", true);
                if (this._moduleDefID != "") 
                {
                    this._moduleInstanceID = ETSImportConverter.GetID(value, "MI", true);
                    this._moduleID = ETSImportConverter.GetID(value, "M", true);
                }
            }

            // The key layout depends on the module. Pieces M1, A1, O1 and R1 give "M1_A1_O1_R1";
            // with module def MD1 and instance MI1 the key becomes "M1_A1_MD1_MI1_O1_R1", so each
            // module instance gets its own key.
            get
            {
                if (string.IsNullOrEmpty(this._moduleDefID))
                {
                    return _manufacturerID + "_" + _applicationProgramID + "_" + _comObjectID + "_" + _comObjectRefID;
                }
                else {
                    return _manufacturerID + "_" + _applicationProgramID + "_" + _moduleDefID + "_" + _moduleInstanceID + "_" + _comObjectID + "_" + _comObjectRefID;
                }
                
            }
        }

        /// <summary>
        /// Same as the module form of the reference key but without the module instance id, so all
        /// instances of one module definition share this key.
        /// </summary>
        public string MDComObjectUniqueID
        {

            get
            {
                return _manufacturerID + "_" + _applicationProgramID + "_" + _moduleDefID + "_" + _comObjectID;
            }
        }

        public string MDComObjectRefUniqueID
        {

            get
            {
                return _manufacturerID + "_" + _applicationProgramID + "_" + _moduleDefID + "_" + _comObjectID + "_" + _comObjectRefID;
            }
        }

        public string ApplicationProgramUniqueID
        {
            // Unlike the guarded id setters, this overwrites the manufacturer and program ids
            // unconditionally.
            set {
                _manufacturerID = ETSImportConverter.GetID(value, "M", true);
                _applicationProgramID = ETSImportConverter.GetID(value, "A", true);
            }
            get
            {
                return _manufacturerID  + "_" + _applicationProgramID;
            }
        }

        public string ModuleDefUniqueID
        {
            // Overwrites the manufacturer, program and module definition ids unconditionally and
            // leaves the object and reference ids as they are.
            set {
                _manufacturerID = ETSImportConverter.GetID(value, "M", true);
                _applicationProgramID = ETSImportConverter.GetID(value, "A", true);
                _moduleDefID = ETSImportConverter.GetID(value, "MD", true);
                
            }
            get
            {
                return _manufacturerID + "_" + _applicationProgramID + "_" + _moduleDefID;
            }
        }

        public string ProjectID
        {
            get { return this._projectID; }
        }

        private bool _isActive = false;

        public bool IsActive 
        {
            get { return this._isActive; }
            set { this._isActive = value; }
        }
        public string Priority
        {
            // Only ever raises the rank. From Low, "High" gives High; a later "High" or "Low"
            // keeps it; "Alarm" always wins; and "High" after Alarm leaves Alarm. Any other value,
            // including an empty attribute, resets the priority to Low.
            set
            {
                switch (value)
                {
                    case "High":
                        if (this._priority == "Low")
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
            get
            {
                return this._priority;
            }
        }

        public string DatapointType
        {
            // Keeps only the text before the first space (e.g. "X Y" stores "X") and derives the
            // gateway format from it; null or empty leaves both type and format unchanged.
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    _datapointType = value.Split(new char[]{' '})[0];
                    this._gatewayDataFormat = ETSImportConverter.DatapointTypeToGatewayDataFormat(_datapointType);
                }
            }
            get
            {
                return _datapointType;
            }
        }

        public string ObjectSize
        {
            // Stores the value even when it is empty, but recomputes the gateway format only for a
            // non-empty size, overwriting any format derived from a datapoint type.
            set
            {
                this._objectSize = value;
                if (!string.IsNullOrEmpty(this._objectSize))
                {
                    this._gatewayDataFormat = ETSImportConverter.ObjectSizeToGatewayDataFormat(this._objectSize);
                }
            }
            get
            {
                return this._objectSize;
            }
        }

        public string GatewayDataFormat
        {
            // Sets the format directly and clears size and datapoint type, so they no longer
            // describe a format they did not produce.
            set {
                this._gatewayDataFormat = value;
                _objectSize = "";
                _datapointType = "";
            }
            get {
                return this._gatewayDataFormat;
            }
        }

        public string CommunicationFlag
        {
            set 
            {
                _communicationFlag = value;
            }
            get 
            {
                return _communicationFlag;
            }
        }

        public string ReadFlag
        {
            set
            {
                _readFlag = value;
            }
            get
            {
                return _readFlag;
            }
        }

        public string WriteFlag
        {
            set
            {
                _writeFlag = value;
            }
            get
            {
                return _writeFlag;
            }
        }

        public string TransmitFlag
        {
            set
            {
                _transmitFlag = value;
            }
            get
            {
                return _transmitFlag;
            }
        }

        public string UpdateFlag
        {
            set
            {
                _updateFlag = value;
            }
            get
            {
                return _updateFlag;
            }
        }

        public string Name
        {
            set
            {
                _name = value;
            }
            get
            {
                return _name;
            }
        }

        public string FunctionText
        {
            set
            {
                _functionText = value;
            }
            get
            {
                return _functionText;
            }
        }

        private int _number;

        public int Number
        {
            set {
                _number = value;
            }
            get {
                return this._number;
            }
        }

        public string Description 
        {
            set {
                _description = value;
            }
            get {
                return _description;
            }
        }
        public string ApplicationVersion 
        {
            set {
                _applicationVersion = value;
            }
            get {
                return _applicationVersion; 
            }
        }
        public string ApplicationNumber
        {
            set {
                _applicationNumber = value;
            }
            get {
                return _applicationNumber;
            }
        }

        public string Links
        {
            // Splits at the first space only: the first address becomes SendGroupAddress, and the
            // rest is split again into receive addresses. With project id P1, "G1 G2 G3" gives
            // send "P1_G1" and adds "P1_G2" and "P1_G3". An empty string leaves both untouched.
            // Receive addresses are appended and never cleared, so setting Links twice accumulates
            // them.
            set {
                if (value != "")
                {
                    string[] groupAdresses = value.Split(new char[] { ' ' },2);
                    if (groupAdresses.Length > 0) {
                        SendGroupAddress = _projectID + "_" + groupAdresses[0];
                        if (groupAdresses.Length > 1)
                        {
                            foreach (string receiveAddress in groupAdresses[1].Split(new char[] { ' ' }))
                            {
                                ReceiveGroupAddresses.Add(_projectID + "_" + receiveAddress);
                            }
                        }
                    }
                }
            }
        }
     
        public string SendGroupAddress;
        public List<string> ReceiveGroupAddresses;

        /// <summary>
        /// Any value other than exactly "Disabled" counts as writable, including an empty or
        /// missing flag.
        /// </summary>
        public bool IsWrite() {
            if(this.WriteFlag != "Disabled"){
                return true;
            }else{
                return false;
            }
        }

        /// <summary>
        /// Only the exact value "Enabled" counts as readable; empty or missing means not readable,
        /// the opposite default to IsWrite.
        /// </summary>
        public bool IsRead() {
            if (this.ReadFlag == "Enabled")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads one instance reference. RefId is applied first so the id pieces are in place, then
        /// the attributes present on the instance. Missing attributes arrive as empty strings, and
        /// the fill-if-empty loaders below fill those gaps.
        /// </summary>
        public  void LoadFromComObjectInstanceRefNavigator(XPathNavigator nav) {
            
            ComObjectRefUniqueID = nav.GetAttribute("RefId", "");
            string temp = nav.GetAttribute("IsActive", "");
            // A missing IsActive attribute counts as active; any value other than "1" leaves
            // IsActive unchanged, which is false by default.
            if (temp == "1" || temp == "") 
            {
                IsActive = true;
            }
            Priority = nav.GetAttribute("Priority", "");
            CommunicationFlag = nav.GetAttribute("CommunicationFlag", "");
            ReadFlag = nav.GetAttribute("ReadFlag", "");
            WriteFlag = nav.GetAttribute("WriteFlag", "");                    
            TransmitFlag = nav.GetAttribute("TransmitFlag", "");
            UpdateFlag = nav.GetAttribute("UpdateFlag", "");
            DatapointType = nav.GetAttribute("DatapointType", "");
            // Object size is read only when no datapoint type was given, so a datapoint type
            // decides the gateway format.
            if (string.IsNullOrEmpty(this.DatapointType))
            {
                ObjectSize = nav.GetAttribute("ObjectSize", "");
            }
        }

        /// <summary>
        /// Fills the flags that are still empty from an object loaded earlier and takes its gateway
        /// format whenever it has one. Name, texts, number and the version fields are copied over
        /// unconditionally.
        /// </summary>
        public void LoadFromSavedComObjectInstanceRef(ComObject SavedComObjectInstanceRef) {
            if (string.IsNullOrEmpty(this.Priority))
            {
                this.Priority = SavedComObjectInstanceRef.Priority;
            }
            if (string.IsNullOrEmpty(this.CommunicationFlag))
            {
                this.CommunicationFlag = SavedComObjectInstanceRef.CommunicationFlag;
            }
            if (string.IsNullOrEmpty(this.ReadFlag))
            {
                this.ReadFlag = SavedComObjectInstanceRef.ReadFlag;
            }
            if (string.IsNullOrEmpty(this.WriteFlag))
            {
                this.WriteFlag = SavedComObjectInstanceRef.WriteFlag;
            }
            if (string.IsNullOrEmpty(this.TransmitFlag))
            {
                this.TransmitFlag = SavedComObjectInstanceRef.TransmitFlag;
            }
            if (string.IsNullOrEmpty(this.UpdateFlag))
            {
                this.UpdateFlag = SavedComObjectInstanceRef.UpdateFlag;
            }
            // Assigning through GatewayDataFormat also clears this object's size and datapoint
            // type.
            if (!string.IsNullOrEmpty(SavedComObjectInstanceRef.GatewayDataFormat)){
                this.GatewayDataFormat = SavedComObjectInstanceRef.GatewayDataFormat;
            }
            this.ApplicationVersion = SavedComObjectInstanceRef.ApplicationVersion;
            this.ApplicationNumber = SavedComObjectInstanceRef.ApplicationNumber;
            this.Name = SavedComObjectInstanceRef.Name;
            this.FunctionText = SavedComObjectInstanceRef.FunctionText;
            this.Number = SavedComObjectInstanceRef.Number;
            this.Description = SavedComObjectInstanceRef.Description;
        }

        /// <summary>
        /// Overwrites every flag with the attribute value, which is empty when the attribute is
        /// missing; an empty priority therefore resets Priority to Low.
        /// </summary>
        public void LoadFromComObjectRefNavigator(XPathNavigator nav)
        {
            this.Priority = nav.GetAttribute("Priority", "");
            this.CommunicationFlag = nav.GetAttribute("CommunicationFlag", "");
            this.ReadFlag = nav.GetAttribute("ReadFlag", "");
            this.WriteFlag = nav.GetAttribute("WriteFlag", "");
            this.TransmitFlag = nav.GetAttribute("TransmitFlag", "");
            this.UpdateFlag = nav.GetAttribute("UpdateFlag", "");
            this.DatapointType = nav.GetAttribute("DatapointType", "");
            // Object size is read only when neither the datapoint type just set nor an earlier
            // assignment produced a gateway format.
            if (string.IsNullOrEmpty(this.GatewayDataFormat))
            {
                this.ObjectSize = nav.GetAttribute("ObjectSize", "");
            }

            this.Name = nav.GetAttribute("Name", "");
            this.FunctionText = nav.GetAttribute("FunctionText", "");

            int number;
            // Number falls back to 0 when the attribute is missing or is not an integer.
            if (int.TryParse(nav.GetAttribute("Number", ""), out number)) 
            {
                Number = number;
            }
            else 
            {
                    Number = 0;
            }

            // The description is taken from the Text attribute.
            this.Description = nav.GetAttribute("Text", "");

        }

        /// <summary>
        /// Fallback loader: each field is taken from the navigator only when it is still empty, so
        /// values from earlier loads win.
        /// </summary>
        public void LoadFromComObjectNavigator(XPathNavigator nav)
        {
            if (string.IsNullOrEmpty(this.Priority))
            {
                this.Priority = nav.GetAttribute("Priority", "");
            }
            if (string.IsNullOrEmpty(this.CommunicationFlag))
            {
                this.CommunicationFlag = nav.GetAttribute("CommunicationFlag", "");
            }
            if (string.IsNullOrEmpty(this.ReadFlag))
            {
                this.ReadFlag = nav.GetAttribute("ReadFlag", "");
            }
            if (string.IsNullOrEmpty(this.WriteFlag))
            {
                this.WriteFlag = nav.GetAttribute("WriteFlag", "");
            }
            if (string.IsNullOrEmpty(this.TransmitFlag))
            {
                this.TransmitFlag = nav.GetAttribute("TransmitFlag", "");
            }
            if (string.IsNullOrEmpty(this.UpdateFlag))
            {
                this.UpdateFlag = nav.GetAttribute("UpdateFlag", "");
            }
            // The datapoint type is tried first, and the object size only if that still gave no
            // format; an existing format skips both.
            if (string.IsNullOrEmpty(this.GatewayDataFormat))
            {
                this.DatapointType = nav.GetAttribute("DatapointType", "");
                if(string.IsNullOrEmpty(this.GatewayDataFormat))
                {
                    this.ObjectSize = nav.GetAttribute("ObjectSize", "");
                }
            }

            if (string.IsNullOrEmpty(this.Name))
            {
                this.Name = nav.GetAttribute("Name", "");
            }
            if (string.IsNullOrEmpty(this.FunctionText))
            {
                this.FunctionText = nav.GetAttribute("FunctionText", "");
            }

            // 0 counts as unset, so a number 0 from an earlier load is also replaced here.
            if (this.Number == 0)
            {
                int number;
                if (int.TryParse(nav.GetAttribute("Number", ""), out number))
                {
                    Number = number;
                }
                else
                {
                    Number = 0;
                }
            }

            if (string.IsNullOrEmpty(this.Description))
            {
                this.Description = nav.GetAttribute("Text", "");
            }

        }
    }
}

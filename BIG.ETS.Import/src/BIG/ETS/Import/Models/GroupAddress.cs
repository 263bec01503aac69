/*
 * Models one group address of a project. Its unique id setter overwrites the project and address
 * ids read through ETSImportConverter.GetID, and the name is passed through SanitizeString. The
 * gateway data format is derived from whichever of DatapointType or ObjectSize was last set
 * non-empty, or is set directly. A missing format reads as "Unknown".
 */
using System;

namespace BIG.ETS.Import.Models
{
    public class GroupAddress
    {
        private string _groupAddressId = "";
        private string _projectId = "";
        private string _name = "";
        private string _gatewayDataFormat = "";
        private string _priority = "Low";
        private string _address = "";
        private int _handle;
        private string _datapointType = "";
        private string _objectSize = "";
        private bool _ambiguous;
        private int _idDeviceKind;

        public string ProjectID
        {
            get { return _projectId; }
        }

        public string GroupAddressID
        {
            get { return _groupAddressId; }
        }

        public string GroupAddressUniqueID
        {
            // Overwrites both ids every time, unlike the first-wins setters of DeviceInstance.
            set {
                this._projectId = ETSImportConverter.GetID(value, "P", true);
                this._groupAddressId = ETSImportConverter.GetID(value, "GA", true);
            }
            get {
                return _projectId + "_" + _groupAddressId;
            }
        }

        public string Name
        {
            set {
                this._name = ETSImportConverter.SanitizeString(value);
            }
            get { 
                return this._name; 
            }
        }

        public String Priority 
        {
            set { _priority = value; }
            get { return _priority; }
        }

        public string Address
        {
            set { _address = value; }
            get { return _address; }
        }

        public int Handle
        {
            set { _handle = value; }
            get { return _handle; }
        }

        public string DatapointType
        {
            // Only the derived gateway format is kept; _datapointType is not assigned here, and
            // empty values are ignored.
            set
            {
                if (!String.IsNullOrEmpty(value)) 
                {
                    this._gatewayDataFormat = ETSImportConverter.DatapointTypeToGatewayDataFormat(value);
                }
            }
            get
            {
                return _datapointType;
            }
        }

        public string ObjectSize
        {
            set
            {
                // Likewise keeps only the derived format, overwriting one derived from a datapoint
                // type; empty values are ignored.
                if (!String.IsNullOrEmpty(value)){
                    this._gatewayDataFormat = ETSImportConverter.ObjectSizeToGatewayDataFormat(value);
                }
            }
            get
            {
                return _objectSize;
            }
        }

        public string GatewayDataFormat
        {
            set 
            {
                // Empty values are ignored, so once a format is set it cannot be cleared back to
                // Unknown.
                if (!string.IsNullOrEmpty(value)) {
                    this._gatewayDataFormat = value;
                }
            }

            get
            {
                // Falls back to "Unknown" when no format was derived or set.
                return string.IsNullOrEmpty(this._gatewayDataFormat) ? "Unknown" : this._gatewayDataFormat;
            }
        }

        public bool Ambiguous
        {
            set { _ambiguous = value; }
            get { return _ambiguous; }
        }

        public int IDDeviceKind
        {
            set { _idDeviceKind = value;}
            get { return _idDeviceKind;}
        }
    }
}

/*
 * Models one device instance of a project. Its ids are split out of composite reference strings by
 * ETSImportConverter.GetID, each only while the target field is still empty. So whichever setter
 * or call fills a shared field first fixes it, and the getters rejoin the pieces with underscores.
 * Descriptive fields are plain values, the dictionary holds the device's ComObject entries, and
 * sorting compares descriptions.
 */
using System;
using System.Collections.Generic;

namespace BIG.ETS.Import.Models
{
    public class DeviceInstance : IComparable
    {

        /// <summary>
        /// Creates the empty ComObject dictionary, so callers can add entries without creating it
        /// first.
        /// </summary>
        public DeviceInstance() 
        {
            ComObjectInstanceRefID = new Dictionary<string, ComObject>();
        }

        /// <summary>
        /// An empty string means not yet set; every id setter depends on this.
        /// </summary>
        private string _deviceInstanceId = "";
        private string _projectId = "";
        private string _manufacturerId = "";
        private string _hardwareId = "";
        private string _applicationProgramId = "";
        private string _productId = "";
        private string _hardware2ProgramId = "";
        private string _address = "";
        private string _manufacturerName = "";
        private string _hardwareName = "";
        private string _description = "";
        private int _programVersion;
        private int _deviceType;
        private string _orderNumber = "";
        private string _product = "";
        private Dictionary<string, ComObject> _comObjectInstanceRefID;

        public string DeviceInstanceID
        {
            get { return _deviceInstanceId; }
        }

        public string ProjectID
        {
            get { return _projectId; }
        }

        public string ManufacturerID
        {
            get { return _manufacturerId; }
        }

        public string HardwareID
        {
            get { return _hardwareId; }
        }

        public string ApplicationProgramID
        {
            get { return _applicationProgramId; }
        }

        public string ProductID
        {
            get { return _productId; }
        }

        public string Hardware2ProgramID
        {
            get { return _hardware2ProgramId; }
        }

        public string DeviceInstanceUniqueID
        {
            set
            {
                // Project and instance ids are kept from the first value; later values are
                // ignored.
                if (this._projectId == "")
                {
                    this._projectId = ETSImportConverter.GetID(value, "P", true);
                }

                if (this._deviceInstanceId == "")
                {
                    this._deviceInstanceId = ETSImportConverter.GetID(value, "DI", true);
                }
            }
            get
            {
                return _projectId + "_" + _deviceInstanceId;
            }
        }

        public string ProductUniqueID
        {

            // Manufacturer, hardware and product ids are each filled only when empty. The product
            // id uses the "P" tag, the same tag DeviceInstanceUniqueID reads the project id from.
            set
            {
                if (this._manufacturerId == "")
                {
                    this._manufacturerId = ETSImportConverter.GetID(value, "M", true);
                }

                if (this._hardwareId == "")
                {
                    this._hardwareId = ETSImportConverter.GetID(value, "H", true);
                }

                if (this._productId == "")
                {
                    this._productId = ETSImportConverter.GetID(value, "P", true);
                }
            }
            get
            {
                return _manufacturerId + "_" + _hardwareId + "_" + _productId; ;
            }
        }

        public string Hardware2ProgramUniqueID
        {

            set
            {
                // GetID with false yields a piece that this setter prefixes itself. A piece X
                // gives "HP-X" and, if the program id is still empty, "A-X", so the program id
                // follows the hardware-to-program reference.
                string idNumeric = ETSImportConverter.GetID(value, "HP", false);

                if (this._hardware2ProgramId == "")
                {
                    this._hardware2ProgramId = "HP-" + idNumeric;
                }

                if (this._applicationProgramId == "")
                {
                    this._applicationProgramId = "A-" + idNumeric;
                }
            }
            // Joined with the manufacturer and hardware ids, which this setter does not fill; for
            // a full key they must come from ProductUniqueID or HardwareUniqueID.
            get
            {
                return _manufacturerId + "_" + _hardwareId + "_" + _hardware2ProgramId; ;
            }
        }

        public string HardwareUniqueID
        {
            set
            {
                if (this._manufacturerId == "")
                {
                    this._manufacturerId = ETSImportConverter.GetID(value, "M", true);
                }

                if (this._hardwareId == "")
                {
                    this._hardwareId = ETSImportConverter.GetID(value, "H", true);
                }
            }
            get
            {
                return _manufacturerId + "_" + _hardwareId;
            }
        }

        public string ApplicationProgramUniqueID
        {
            set {
                // Same guarded filling: a program id already taken from a hardware-to-program
                // reference or a parameter reference stays.
                if (this._manufacturerId == "")
                {
                    this._manufacturerId = ETSImportConverter.GetID(value, "M", true);
                }

                if (this._applicationProgramId == "")
                {
                    this._applicationProgramId = ETSImportConverter.GetID(value, "A", true);
                }
            }
            get 
            {
                return _manufacturerId + "_" + _applicationProgramId;
            }
        }

        public string Address
        {
            set { _address = value; }
            get { return _address; }
        }

        public string ManufacturerName
        {
            set { _manufacturerName = value; }
            get { return _manufacturerName; }
        }

        public string HardwareName
        {
            set { _hardwareName = value; }
            get { return _hardwareName; }
        }

        public string Description
        {
            set { _description = value; }
            get { return _description; }
        }

        public int ProgramVersion
        {
            set { _programVersion = value; }
            get { return _programVersion; }
        }

        public int DeviceType
        {
            set { _deviceType = value; }
            get { return _deviceType; }
        }

        public string OrderNumber
        {
            set { _orderNumber = value; }
            get { return _orderNumber; }
        }

        public string Product
        {
            set { _product = value; }
            get { return _product; }
        }

        public Dictionary<string, ComObject> ComObjectInstanceRefID
        {
            set { _comObjectInstanceRefID = value; }
            get { return _comObjectInstanceRefID; }
        }

        /// <summary>
        /// Another route to the program id: it takes the "A" piece of a parameter instance
        /// reference, and only when no program id is set yet.
        /// </summary>
        public void GetApplicationProgramIDByParameterInstanceRef(string RefID)
        {
            if (this._applicationProgramId == "")
            {
                this._applicationProgramId = ETSImportConverter.GetID(RefID, "A", true);
            }
        }

        #region Sortable Members
        /// <summary>
        /// Orders by Description using the culture-aware string comparison; null or a non-device
        /// object makes this instance compare as greater (1).
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 1;

            if (obj != null && obj is DeviceInstance)
            {
                DeviceInstance otherDevice = obj as DeviceInstance;
                result = this.Description.CompareTo(otherDevice.Description);
            }

            return result;
        }
        #endregion

    }
}

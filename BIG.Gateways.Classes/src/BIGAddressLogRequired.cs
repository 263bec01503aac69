using System;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Class BIGAddressLogRequired to manage record information for when an object (address) need to be logged into database (Tracking Data) for tracking controls.
    /// </summary>
    public class BIGAddressLogRequired
    {
        /// <summary>
        /// The minimum value change to log.
        /// </summary>
        private double logOnValueMinChange;

        /// <summary>
        /// The auto log seconds elapsed
        /// </summary>
        private int logOnSecondsElapsed;

        private string instanceGUID = "";

        private string address = "";

        private string lastValue = "";

        private DateTime lastValueTimestamp = DateTime.MinValue;

        /// <summary>
        /// The active state.
        /// </summary>
        private bool active = true;

        private bool previousActive = true;

        private string name = "";

        private string fullName = "";

        private string physicalAddress = "";

        private string deviceName = "";

        private int idDeviceKind;

        /// <summary>
        /// Gets or sets the instance unique identifier.
        /// </summary>
        /// <value>The instance unique identifier.</value>
        public string InstanceGUID
        {
            get
            {
                return instanceGUID;
            }
            set
            {
                instanceGUID = value;
            }
        }

        /// <summary>
        /// Gets or sets the device instance full name from Data Base.
        /// </summary>
        /// <value>The full name.</value>
        public string FullName
        {
            get
            {
                // Fallback order is full name, then Name, then the literal "NOT FOUND". For
                // example, with fullName "" and name "T1", this returns "T1".
                if (this.fullName.Length > 0)
                {
                    return this.fullName;
                }
                else
                {
                    if (this.name.Length > 0)
                    {
                        return this.name;
                    }
                    else
                    {
                        return "NOT FOUND";
                    }
                }
            }
            set
            {
                this.fullName = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the address (it can be the name of a tag).
        /// </summary>
        /// <value>The name of the object.</value>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets the physical address of the device, or "NOT FOUND" if there is none.
        /// </summary>
        /// <value>The physical address.</value>
        public string PhysicalAddress
        {
            get
            {
                // Callers cannot use this getter to test for emptiness, because it never returns
                // an empty string. Use PhysicalAddressLenght instead, which reads the raw field
                // and is 0 when this returns "NOT FOUND".
                if (physicalAddress.Length > 0)
                {
                    return physicalAddress;
                }
                else
                {
                    return "NOT FOUND";
                }
            }
            set
            {
                physicalAddress = value;
            }
        }

        /// <summary>
        /// Gets the length of the physical address.
        /// </summary>
        /// <value>The length of the physical address.</value>
        public int PhysicalAddressLenght
        {
            get
            {
                // This is the length of the stored field, not of the getter's result, so it is 0
                // rather than 9 when PhysicalAddress shows "NOT FOUND".
                return physicalAddress.Length;
            }
        }

        /// <summary>
        /// Gets or sets the name of the device. If there is no name define for the device, then it will return "NOT FOUND".
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName
        {
            get
            {
                // As with PhysicalAddress, an empty name comes back as "NOT FOUND".
                // DeviceNameLenght gives the raw length, which is 0 in that case.
                if (this.deviceName.Length > 0)
                {
                    return this.deviceName;
                }
                else
                {
                    return "NOT FOUND";
                }
            }
            set
            {
                this.deviceName = value;
            }
        }

        /// <summary>
        /// Gets the length of the device name.
        /// </summary>
        /// <value>The length of the device name.</value>
        public int DeviceNameLenght
        {
            get
            {
                return deviceName.Length;
            }
        }

        /// <summary>
        /// Gets or sets the device kind identifier.
        /// </summary>
        /// <value>The device kind identifier.</value>
        public int IDDeviceKind
        {
            get
            {
                return idDeviceKind;
            }
            set
            {
                idDeviceKind = value;
            }
        }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>The address.</value>
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                address = value;
            }
        }

        /// <summary>
        /// Gets or sets the last value as string.
        /// </summary>
        /// <value>The last value.</value>
        public string LastValue
        {
            get
            {
                return lastValue;
            }
            set
            {
                lastValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the last value timestamp. This is the time of the last time a value of the "LastValue" was modified
        /// </summary>
        /// <value>The last value timestamp.</value>
        public DateTime LastValueTimestamp
        {
            get
            {
                return lastValueTimestamp;
            }
            set
            {
                lastValueTimestamp = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum change on value to be logged on Data Base Tracking Log.
        /// </summary>
        /// <value>The log on minimum value change.</value>
        public double LogOnMinValueChange
        {
            get
            {
                return this.logOnValueMinChange;
            }
            set
            {
                this.logOnValueMinChange = value;
            }
        }

        /// <summary>
        /// Gets or sets the seconds elapsed for logging control.
        /// </summary>
        /// <value>The log on seconds elapsed.</value>
        public int LogOnSecondsElapsed
        {
            get
            {
                return this.logOnSecondsElapsed;
            }
            set
            {
                this.logOnSecondsElapsed = value;
            }
        }

        /// <summary>
        /// Gets or sets the address active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        public bool Active
        {
            get
            {
                return this.active;
            }
            set
            {
                this.active = value;
            }
        }

        /// <summary>
        /// Gets or sets the previous address active.
        /// </summary>
        /// <value><c>true</c> if [previous active]; otherwise, <c>false</c>.</value>
        public bool PreviousActive
        {
            get
            {
                return this.previousActive;
            }
            set
            {
                this.previousActive = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BIGAddressLogRequired" /> class.
        /// </summary>
        /// <param name="InstanceGUID">The instance unique identifier.</param>
        /// <param name="Address">The address.</param>
        /// <param name="LogOnValueMinChange">The log on minimum value change. This is to allow to write only different value on Data Base Tracking. Valuable only if it's > 0.</param>
        /// <param name="LogOnSecondsElapsed">The log on seconds elapsed. This is to allow to write by automatic time period (seconds) on Data Base Tracking. Valuable only if it's > 0.</param>
        /// <param name="Name">Object name (e.g. Tag name).</param>
        /// <param name="PhysicalAddressDevice">Physical address device.</param>
        /// <param name="DeviceName">Name of the device.</param>
        /// <param name="IDDeviceKind">The device kind identifier.</param>
        /// <param name="FullName">Full name of the device.</param>
        public BIGAddressLogRequired(string InstanceGUID, string Address, double LogOnValueMinChange, int LogOnSecondsElapsed, string Name, string PhysicalAddressDevice, string DeviceName, int IDDeviceKind, string FullName)
        {
            // Fields are copied as given. The "NOT FOUND" fallbacks in the getters apply only to
            // empty strings; a null argument makes those getters throw on Length.
            this.instanceGUID = InstanceGUID;
            this.address = Address;
            this.logOnValueMinChange = LogOnValueMinChange;
            this.logOnSecondsElapsed = LogOnSecondsElapsed;
            // A new record starts with no known value and a timestamp of DateTime.MinValue, so any
            // later time compares as newer.
            this.lastValue = "";
            this.lastValueTimestamp = DateTime.MinValue;
            this.name = Name;
            this.physicalAddress = PhysicalAddressDevice;
            this.deviceName = DeviceName;
            this.idDeviceKind = IDDeviceKind;
            this.fullName = FullName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BIGAddressLogRequired" /> class.
        /// </summary>
        /// <param name="Reader">The reader.</param>
        public BIGAddressLogRequired(ref SqlDataReader Reader)
        {
            // Every field not filled by the reader keeps its initializer default: an empty string,
            // MinValue, 0, or true for the active flags.
            UpdateData(ref Reader);
        }

        /// <summary>
        /// Updates the data.
        /// </summary>
        /// <param name="Reader">The reader.</param>
        public void UpdateData(ref SqlDataReader Reader)
        {
            // Each column is read by name, so the query must return every listed column;
            // SqlDataReader throws on a missing name. A DBNull column leaves the current value
            // unchanged instead of clearing it, so calling this on an existing instance keeps old
            // values where the row has nulls.
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
            {
                InstanceGUID = Conversion.SQLToStr(Convert.ToString(Reader["INSTANCEGUID"]));
            }
            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
            {
                Address = Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS"]));
            }
            if (!DBNull.Value.Equals(Reader["LASTVALUE"]))
            {
                LastValue = Conversion.SQLToStr(Convert.ToString(Reader["LASTVALUE"]));
            }
            if (!DBNull.Value.Equals(Reader["LASTVALUE_TIMESTAMP"]))
            {
                // The timestamp is parsed with BIG.ITCultureInfo(), so a string value must follow
                // that culture's date format.
                LastValueTimestamp = Convert.ToDateTime(Reader["LASTVALUE_TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
            }
            if (!DBNull.Value.Equals(Reader["LOG_ON_VALUE_MIN_CHANGE"]))
            {
                this.logOnValueMinChange = Conversion.SQLToFloat(Reader["LOG_ON_VALUE_MIN_CHANGE"].ToString());
            }
            if (!DBNull.Value.Equals(Reader["LOG_ON_SECONDS_ELAPSED"]))
            {
                this.logOnSecondsElapsed = Convert.ToInt32(Reader["LOG_ON_SECONDS_ELAPSED"]);
            }
            if (!DBNull.Value.Equals(Reader["NAME"]))
            {
                this.name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));
            }
            if (!DBNull.Value.Equals(Reader["PHYSICAL_ADDRESS"]))
            {
                this.physicalAddress = Conversion.SQLToStr(Convert.ToString(Reader["PHYSICAL_ADDRESS"]));
            }
            // The DESCRIPTION column feeds the device name, not a separate description field.
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
            {
                this.deviceName = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));
            }
            if (!DBNull.Value.Equals(Reader["ID_DEVICE_KIND"]))
            {
                this.idDeviceKind = Convert.ToInt32(Reader["ID_DEVICE_KIND"]);
            }
            if (!DBNull.Value.Equals(Reader["FULL_NAME"]))
            {
                this.fullName = Conversion.SQLToStr(Convert.ToString(Reader["FULL_NAME"]));
            }
        }
    }
}

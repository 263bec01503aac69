/*
 * Holds one environment of an area as a mutable record. A few fields come from a data-reader row,
 * and the access settings are filled in afterwards through the property setters, as
 * BIGAreaForAccessMaintenance.SetEnvironmentProperties does. CompareTo lets lists of environments
 * be sorted by room number and then by custom description.
 */
using BIG.Static.Enum;
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Classe di sertvizio e rappresenta un singolo ambiente di un'area nel sistema
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGEnvironmentForAccessMaintenance : IBIGEnvironmentForAccessMaintenance, IComparable
    {
        private int id = 0;
        private string description = "";
        private string customDescription = "";
        private string nRoom = "";
        private string customSetting = "";
        /// <summary>
        /// These defaults apply when the reader has no TYPE_ENVIRONMENT value or the parameterless
        /// constructor is used: type Quadrupla, system Melveto, time slots enabled and access
        /// strategy OnlyUsers.
        /// </summary>
        private BIG.Static.Enum.EnvironmentType type = EnvironmentType.Quadrupla;
        private ManufacturerSystem manufacturerSystem = ManufacturerSystem.Melveto;
        private bool timeslotEnable = true;
        private bool calendarEnable = false;
        /// <summary>
        /// Has no initializer, so it starts at the zero value of EnvironmentDeviceLockedState.
        /// </summary>
        private Static.Enum.EnvironmentDeviceLockedState deviceLockedState;
        private BIG.Static.Enum.AccessStrategy accessStrategy = AccessStrategy.OnlyUsers;
        private int virtualDevicesCount = 0;
        private int qrScannerCount = 0;
        private int numericKeypadCount = 0;

        
        /// <summary>
        /// Compares room numbers after left-padding them with '0' to 25 characters, so numeric room
        /// strings sort by value. For example, "9" becomes 24 zeros then 9 and "10" becomes 23
        /// zeros then 10, which puts 9 first, whereas plain string order puts "10" first. Strings
        /// of 25 characters or more are compared unpadded. Equal room numbers fall back to
        /// CustomDescription, and a null or non-environment argument throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            BIGEnvironmentForAccessMaintenance otherObject = obj as BIGEnvironmentForAccessMaintenance;
            if(otherObject != null)
            {
                int result = this.NRoom.PadLeft(25, '0').CompareTo(otherObject.NRoom.PadLeft(25, '0'));
                if(result == 0)
                {
                    result = this.CustomDescription.CompareTo(otherObject.CustomDescription);
                }
                return result;
            }
            else
                throw new ArgumentException("Object is not a BIGEnvironmentForAccessMaintenance");
        }

        
        #region PROPRIETÀ

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string CustomDescription
        {
            get { return customDescription; }
            set { customDescription = value; }
        }

        public string NRoom
        {
            get { return nRoom; }
            set { nRoom = value; }
        }

        public string CustomSetting
        {
            get { return customSetting; }
            set { customSetting = value; }
        }

        public EnvironmentType EnvironmentType
        {
            get { return type; }
            set { type = value; }
        }

        public ManufacturerSystem ManufacturerSystem
        {
            get { return manufacturerSystem; }
            set { manufacturerSystem = value; }
        }

        public bool TimeslotEnable
        {
            get { return timeslotEnable; }
            set { timeslotEnable = value; }
        }

        public bool CalendarEnable
        {
            get { return calendarEnable; }
            set { calendarEnable = value; }
        }

        public EnvironmentDeviceLockedState DeviceLockedState
        {
            get { return deviceLockedState; }
            set { deviceLockedState = value; }
        }

        public int VirtualDeviceCount
        {
            get { return virtualDevicesCount; }
            set { virtualDevicesCount = value; }
        }

        public int QRScannerCount
        {
            get { return qrScannerCount; }
            set { qrScannerCount = value; }
        }

        public int NumericKeypadCount
        {
            get { return numericKeypadCount; }
            set { numericKeypadCount = value; }
        }

        public AccessStrategy AccessStrategy
        {
            get { return accessStrategy; }
            set { accessStrategy = value; }
        }
        #endregion


        public BIGEnvironmentForAccessMaintenance()
        {
            
        }

        /// <summary>
        /// Reads the custom description from CUSTOM_DESCRIPTION, while the area class fills the
        /// same property from ENVIRONMENT_CUSTOM_DESCRIPTION, so the two readers expect differently
        /// shaped result sets. Counts, access strategy, locked state and the flags are not read
        /// here and keep their defaults.
        /// </summary>
        public BIGEnvironmentForAccessMaintenance(ref SqlDataReader Reader)
        {
            if (!Convert.IsDBNull(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!Convert.IsDBNull(Reader["DESCRIPTION_ENVIRONMENT"]))
                this.description = Convert.ToString(Reader["DESCRIPTION_ENVIRONMENT"]);

            if (!Convert.IsDBNull(Reader["CUSTOM_DESCRIPTION"]))
                this.customDescription = Convert.ToString(Reader["CUSTOM_DESCRIPTION"]);

            if (!Convert.IsDBNull(Reader["N_ROOM"]))
                this.nRoom = Convert.ToString(Reader["N_ROOM"]);

            if (!Convert.IsDBNull(Reader["CustomSetting"]))
                this.customSetting = Convert.ToString(Reader["CustomSetting"]);

            if (!Convert.IsDBNull(Reader["TYPE_ENVIRONMENT"]))
                type = (BIG.Static.Enum.EnvironmentType)Convert.ToInt32(Reader["TYPE_ENVIRONMENT"]);

        }
    }
}

/*
 * Holds one emergency lamp device row from a SqlDataReader: ID, description, physical address,
 * gateway description and kind, manufacturer system and device family. The reader constructor does
 * not read the four Param fields; they stay empty strings until set through their properties. Each
 * column is copied only when it is not DBNull, so a missing value keeps the initializer shown on
 * its field.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    public class BIGEmergencyLampDevice
    {
        int id;
        string physicalAddress = "";
        string description = "";
        string gatewayDescription = "";
        /// <summary>
        /// When their columns are NULL, gateway stays GatewayKind.UnDef and manufacturer stays
        /// ManufacturerSystem.Melveto.
        /// </summary>
        GatewayKind gateway = GatewayKind.UnDef;
        ManufacturerSystem manufacturer = ManufacturerSystem.Melveto;
        /// <summary>
        /// This field has no initializer, so a NULL DEVICE_FAMILY leaves the enum's zero value.
        /// </summary>
        DeviceFamily family;
        string param1 = "";
        string param2 = "";
        string param3 = "";
        string param4 = "";

        public int ID
        {
            get
            {
                return id;
            }
        }
        public string PhysicalAddress
        {
            get
            {
                return physicalAddress;
            }
        }

        public string GatewayDescription
        {
            get
            {
                return gatewayDescription;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
        }

        public GatewayKind Gateway
        {
            get
            {
                return gateway;
            }
        }

        public DeviceFamily Family
        {
            get
            {
                return family;
            }
        }

        public ManufacturerSystem Manufacturer
        {
            get
            {
                return manufacturer;
            }
        }

        /// <summary>
        /// Has a public setter, which is the only way this value changes.
        /// </summary>
        public string Param1
        {
            get
            {
                return param1;
            }
            set
            {
                param1 = value;
            }
        }

        public string Param2
        {
            get
            {
                return param2;
            }
            set
            {
                param2 = value;
            }
        }

        public string Param3
        {
            get
            {
                return param3;
            }
            set
            {
                param3 = value;
            }
        }

        public string Param4
        {
            get
            {
                return param4;
            }
            set
            {
                param4 = value;
            }
        }

        public BIGEmergencyLampDevice()
        {

        }

        /// <summary>
        /// Column names here differ from those in the other reader classes, for example
        /// GATEWAYS_DESCRIPTION and GATEWAYS_KIND, so this constructor needs a query that returns
        /// exactly these names. Integer enum columns are cast without checking that the value is
        /// defined.
        /// </summary>
        public BIGEmergencyLampDevice(ref SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!System.DBNull.Value.Equals(Reader["DESCRIPTION"]))
                description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));

            // The physical address passes through Conversion.SQLToStr like the other text columns.
            if (!System.DBNull.Value.Equals(Reader["PHYSICAL_ADDRESS"]))
                physicalAddress = Conversion.SQLToStr(Convert.ToString(Reader["PHYSICAL_ADDRESS"]));

            if (!System.DBNull.Value.Equals(Reader["GATEWAYS_DESCRIPTION"]))
                gatewayDescription = Conversion.SQLToStr(Convert.ToString(Reader["GATEWAYS_DESCRIPTION"]));

            if (!System.DBNull.Value.Equals(Reader["GATEWAYS_KIND"]))
                gateway = (GatewayKind)Convert.ToInt32(Reader["GATEWAYS_KIND"]);

            if (!System.DBNull.Value.Equals(Reader["MANUFACTURER_SYSTEM"]))
                manufacturer = (ManufacturerSystem)Convert.ToInt32(Reader["MANUFACTURER_SYSTEM"]);

            if (!System.DBNull.Value.Equals(Reader["DEVICE_FAMILY"]))
                family = (DeviceFamily)Convert.ToInt32(Reader["DEVICE_FAMILY"]);
        }
    }
}

/*
 * Holds one device row read from a SqlDataReader, together with a list of action entries for that
 * device. The reader constructor copies the ID, description, gateway kind, gateway description and
 * device family. It skips any column that is DBNull, so that field keeps its initializer. The
 * Actions list starts empty and is not filled here; a caller assigns it or adds
 * BIGDeviceActionActions objects to it after construction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Static;
using System.Net.NetworkInformation;
using System.Resources;

namespace BIG.Database.Classes.Web
{
    public class BIGDeviceAction
    {
        string deviceDescription = "";
        GatewayKind gatewayKind = GatewayKind.UnDef;
        string gatewayDescription = "";
        DeviceFamily deviceFamily = DeviceFamily.Melveto;
        /// <summary>
        /// Starts as an empty list, so Actions is not null unless a caller assigns null through the
        /// setter.
        /// </summary>
        List<BIGDeviceActionActions> deviceActions = new List<BIGDeviceActionActions>();
        int idDevice;

        public int IDDevice
        {
            get
            {
                return idDevice;
            }
        }
        public string DeviceDescription
        {
            get
            {
                return deviceDescription;
            }
        }

        public GatewayKind GatewayKind
        {
            get
            {
                return gatewayKind;
            }
        }

        public string GatewayDescription
        {
            get
            {
                return gatewayDescription;
            }
        }

        public DeviceFamily DeviceFamily
        {
            get
            {
                return deviceFamily;
            }
        }

        public List<BIGDeviceActionActions> Actions
        {
            get
            {
                return deviceActions;
            }
            set
            {
                deviceActions = value;
            }
        }

        public BIGDeviceAction()
        { }

        /// <summary>
        /// The reader must already be positioned on a row, and a missing column name makes the
        /// indexer throw. Kind and DEVICE_FAMILY are cast to enums without range checks, so an
        /// unknown number becomes an undefined enum value rather than an error.
        /// </summary>
        public BIGDeviceAction(ref SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                idDevice = Convert.ToInt32(Reader["ID"]);

            if (!System.DBNull.Value.Equals(Reader["DESCRIPTION"]))
                deviceDescription = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));

            if (!System.DBNull.Value.Equals(Reader["Kind"]))
                gatewayKind = (GatewayKind)Convert.ToInt32(Reader["Kind"]);

            if (!System.DBNull.Value.Equals(Reader["GatewayDescription"]))
                gatewayDescription = Conversion.SQLToStr(Convert.ToString(Reader["GatewayDescription"]));

            if (!System.DBNull.Value.Equals(Reader["DEVICE_FAMILY"]))
                deviceFamily = (DeviceFamily)Convert.ToInt32(Reader["DEVICE_FAMILY"]);
        }
    }
}

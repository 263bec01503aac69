/*
 * Carries a device ID and a numeric device type read from one SqlDataReader row; both have public
 * setters, and a NULL column leaves the value at 0.
 */
using System;
using System.Data.SqlClient;
using BIG.Static.Enum;
using BIG.Static;
using System.Net.NetworkInformation;
using System.Resources;

namespace BIG.Database.Classes.Web
{
    public class BIGDeviceList
    {
        int idDevice;
        int deviceType;

        public int IDDevice
        {
            get
            {
                return idDevice;
            }
            set
            {
                idDevice = value;
            }
        }

        public int DeviceType
        {
            get
            {
                return deviceType;
            }
            set
            {
                deviceType = value;
            }
        }

        /// <summary>
        /// Reads the IDDevice and deviceType columns of the current row, so the reader must already
        /// be positioned on a row.
        /// </summary>
        public BIGDeviceList(ref SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["IDDevice"]))
                idDevice = Convert.ToInt32(Reader["IDDevice"]);

            if (!System.DBNull.Value.Equals(Reader["deviceType"]))
                deviceType = Convert.ToInt32(Reader["deviceType"]);
        }
    }


}

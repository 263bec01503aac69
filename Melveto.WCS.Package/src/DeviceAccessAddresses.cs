// The access-code and guest-data addresses of a stand-alone holder, read from one row of
// "SELECT ACCESS_CODE,GUEST_DATA FROM DEVICES ..." (Globals.GetDeviceAccessAddressesByIDEnvironment);
// written from its callers. A NULL column reads as "".
using System;
using System.Data.SqlClient;

namespace Melveto.WCS.Package
{
    public class DeviceAccessAddresses
    {
        public string AccessCode = "";
        public string GuestData = "";

        public DeviceAccessAddresses(ref SqlDataReader reader)
        {
            if (reader["ACCESS_CODE"] != DBNull.Value)
                AccessCode = Convert.ToString(reader["ACCESS_CODE"]);
            if (reader["GUEST_DATA"] != DBNull.Value)
                GuestData = Convert.ToString(reader["GUEST_DATA"]);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Static.Enum;

namespace BIG.Database
{
    /// <summary>
    /// Queries the ETS import (BIG.ETS.Import) runs after it has written devices and addresses.
    /// A function-property address is "FPR." followed by the device's physical address and the
    /// property parts ("FPR.1.1.5.…"). Its RELATED_ADDRESSES hold, space separated, the group
    /// addresses that reach the same property of several devices at once (the access-control
    /// failed-operation optimization writes one related address instead of each FPR address).
    /// </summary>
    public partial class BIGQuery
    {
        /// <summary>
        /// Clears the related addresses of the FPR addresses of the device with this physical
        /// address, or of every FPR address when PhysicalAddress is empty.
        /// </summary>
        public bool RemoveFPRAddressesRelations(string PhysicalAddress)
        {
            bool result = false;
            SqlConnection cn = new SqlConnection(_connectionString);
            try
            {
                SqlCommand command = new SqlCommand();
                command.Connection = cn;
                command.CommandType = CommandType.Text;
                if (string.IsNullOrEmpty(PhysicalAddress))
                {
                    command.CommandText = "UPDATE ADDRESSES SET RELATED_ADDRESSES = '' WHERE ADDRESS LIKE @Like";
                    command.Parameters.AddWithValue("@Like", "FPR.%");
                }
                else
                {
                    command.CommandText = "UPDATE ADDRESSES SET RELATED_ADDRESSES = '' WHERE ADDRESS = @Address OR ADDRESS LIKE @Like";
                    command.Parameters.AddWithValue("@Address", "FPR." + PhysicalAddress);
                    command.Parameters.AddWithValue("@Like", "FPR." + PhysicalAddress + ".%");
                }
                cn.Open();
                command.ExecuteNonQuery();
                result = true;
            }
            catch (Exception exc)
            {
                _bigLogger?.Log(99, GetType().Name, "RemoveFPRAddressesRelations", exc.Message);
            }
            finally
            {
                if (cn.State != ConnectionState.Closed)
                    cn.Close();
            }
            return result;
        }

        /// <summary>
        /// For each device with a guest-data group address (DEVICES.GUEST_DATA), adds that address
        /// to the related addresses of the device's FPR addresses in the same instance.
        /// </summary>
        public bool UpdateRelatedAddressesForGuestDataAddresses()
        {
            bool result = false;
            SqlConnection cn = new SqlConnection(_connectionString);
            try
            {
                List<string[]> devices = new List<string[]>();
                SqlCommand command = new SqlCommand();
                command.Connection = cn;
                command.CommandType = CommandType.Text;
                cn.Open();

                command.CommandText = "SELECT PHYSICAL_ADDRESS, GUEST_DATA, INSTANCEGUID FROM DEVICES WHERE ISNULL(GUEST_DATA, '') <> '' AND ISNULL(PHYSICAL_ADDRESS, '') <> ''";
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        devices.Add(new string[] { reader["PHYSICAL_ADDRESS"].ToString(), reader["GUEST_DATA"].ToString(), reader["INSTANCEGUID"].ToString() });
                }

                foreach (string[] device in devices)
                {
                    List<KeyValuePair<int, string>> fprAddresses = new List<KeyValuePair<int, string>>();
                    command.Parameters.Clear();
                    command.CommandText = "SELECT ID, RELATED_ADDRESSES FROM ADDRESSES WHERE ISNULL(INSTANCEGUID, '') = @InstanceGUID AND (ADDRESS = @Address OR ADDRESS LIKE @Like)";
                    command.Parameters.AddWithValue("@InstanceGUID", device[2]);
                    command.Parameters.AddWithValue("@Address", "FPR." + device[0]);
                    command.Parameters.AddWithValue("@Like", "FPR." + device[0] + ".%");
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            fprAddresses.Add(new KeyValuePair<int, string>(Convert.ToInt32(reader["ID"]), reader["RELATED_ADDRESSES"] is DBNull ? "" : reader["RELATED_ADDRESSES"].ToString()));
                    }

                    foreach (KeyValuePair<int, string> fprAddress in fprAddresses)
                    {
                        List<string> related = fprAddress.Value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        if (related.Contains(device[1]))
                            continue;
                        related.Add(device[1]);
                        command.Parameters.Clear();
                        command.CommandText = "UPDATE ADDRESSES SET RELATED_ADDRESSES = @Related WHERE ID = @ID";
                        command.Parameters.AddWithValue("@Related", string.Join(" ", related));
                        command.Parameters.AddWithValue("@ID", fprAddress.Key);
                        command.ExecuteNonQuery();
                    }
                }
                result = true;
            }
            catch (Exception exc)
            {
                _bigLogger?.Log(99, GetType().Name, "UpdateRelatedAddressesForGuestDataAddresses", exc.Message);
            }
            finally
            {
                if (cn.State != ConnectionState.Closed)
                    cn.Close();
            }
            return result;
        }

        /// <summary>
        /// Devices left on the first access-control firmware release (MAC1) are set to the second
        /// (MAC2, all functions).
        /// </summary>
        public bool ResetMAC1toMAC2()
        {
            bool result = false;
            SqlConnection cn = new SqlConnection(_connectionString);
            try
            {
                SqlCommand command = new SqlCommand("UPDATE DEVICES SET MAC2_FIRMWARERELEASE = @MAC2 WHERE MAC2_FIRMWARERELEASE = @MAC1", cn);
                command.Parameters.AddWithValue("@MAC2", (int)MAC_Release.MAC2_All);
                command.Parameters.AddWithValue("@MAC1", (int)MAC_Release.MAC1);
                cn.Open();
                command.ExecuteNonQuery();
                result = true;
            }
            catch (Exception exc)
            {
                _bigLogger?.Log(99, GetType().Name, "ResetMAC1toMAC2", exc.Message);
            }
            finally
            {
                if (cn.State != ConnectionState.Closed)
                    cn.Close();
            }
            return result;
        }
    }
}

/*
 * Reads address-to-device link rows from ADDRESSES_DEVICES together with the address's
 * INSTANCEGUID and ADDRESS and the device's DESCRIPTION. The two query methods each open their own
 * connection and run a text command made of a fixed SELECT plus a filter from the caller. Every
 * row read becomes a BIGAddressDeviceDB through AddressDeviceData. The by-ID and by-device helpers
 * only build that filter and delegate to GetAddressDeviceByWhere. A true result always means at
 * least one row was read, and finally releases the reader and connection on the exception path
 * too.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Returns only links whose device's ID_MELVETO_DEVICE is a KNOWN_DEVICES entry with
        /// MANUFACTURER_SYSTEM equal to the integer value of ManufacturerSystem.TELEGESYSTEM.
        /// Unlike GetAddressDeviceByWhere, a failure is also handed back through resultEx as well
        /// as being logged.
        /// </summary>
        public bool GetAddressDeviceForCloudByWhere(string Where, out List<Classes.BIGAddressDeviceDB> AddressDevice, out Exception resultEx)
        {
            bool ret = false;
            System.Data.SqlClient.SqlConnection Connection = new System.Data.SqlClient.SqlConnection();
            System.Data.SqlClient.SqlCommand Command;
            System.Data.SqlClient.SqlDataReader DataReader = null;
            resultEx = null;

            AddressDevice = new List<Classes.BIGAddressDeviceDB>();

            try
            {
                Connection.ConnectionString = _connectionString;
                Command = new System.Data.SqlClient.SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = System.Data.CommandType.Text;
                Connection.Open();

                Command.CommandText = @"SELECT ADDRESSES_DEVICES.*, ADDRESSES.INSTANCEGUID, ADDRESSES.ADDRESS, DEVICES.DESCRIPTION
                                FROM ADDRESSES JOIN ADDRESSES_DEVICES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS
                                JOIN DEVICES ON ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID JOIN MELVETO_DEVICE_DEVICE_KIND
                                ON ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION = MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION
                                JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND
                                WHERE DEVICES.ID_MELVETO_DEVICE IN (SELECT ID FROM KNOWN_DEVICES WHERE MANUFACTURER_SYSTEM = " + ((int)global::BIG.Static.Enum.ManufacturerSystem.TELEGESYSTEM).ToString() + ") AND DEVICES.ID_MELVETO_DEVICE =  MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE AND ADDRESSES.ID_DEVICE_KIND = DEVICE_KINDS.ID";
                // Where is appended with no separator after the fixed conditions, so a non-empty
                // filter must start with its own " AND ...". A null Where throws here and ends in
                // the catch with a false result.
                if (Where.Length > 0)
                {
                    Command.CommandText += Where;
                }
                DataReader = Command.ExecuteReader();
                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        AddressDevice.Add(AddressDeviceData(ref DataReader));
                        ret = true;
                    }
                }
                else
                {
                    ret = false;
                }
                DataReader.Close();

                Connection.Close();
            }
            catch (Exception ex)
            {
                // The list keeps any rows added before the exception, so callers go by the
                // returned flag rather than by the list.
                resultEx = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetAddressDeviceForCloudByWhere", ex.Message);
                }

                ret = false;
            }
            finally
            {
                if (DataReader != null && !DataReader.IsClosed)
                {
                    DataReader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ret;
        }

        public bool GetAddressDeviceByWhere(string Where, out List<Classes.BIGAddressDeviceDB> AddressDevice)
        {
            bool ret = false;
            System.Data.SqlClient.SqlConnection Connection = new System.Data.SqlClient.SqlConnection();
            System.Data.SqlClient.SqlCommand Command;
            System.Data.SqlClient.SqlDataReader DataReader = null;

            AddressDevice = new List<Classes.BIGAddressDeviceDB>();

            try
            {
                Connection.ConnectionString = _connectionString;
                Command = new System.Data.SqlClient.SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = System.Data.CommandType.Text;
                Connection.Open();

                // The outer joins keep a link row even when its address or device row is missing;
                // the added INSTANCEGUID, ADDRESS and DESCRIPTION columns then come back as NULL.
                Command.CommandText = "SELECT [ADDRESSES_DEVICES].*,[ADDRESSES].[INSTANCEGUID],[ADDRESSES].[ADDRESS],[DEVICES].[DESCRIPTION] FROM [ADDRESSES_DEVICES] LEFT OUTER JOIN [ADDRESSES] ON [ADDRESSES].[ID]=[ADDRESSES_DEVICES].[ID_ADDRESS] LEFT OUTER JOIN [DEVICES] ON [DEVICES].[ID]=[ADDRESSES_DEVICES].[ID_DEVICE] ";
                // Here the filter is prefixed with " WHERE ", so callers pass only the condition;
                // an empty string returns every link row.
                if (Where.Length > 0)
                {
                    Command.CommandText += " WHERE " + Where;
                }
                DataReader = Command.ExecuteReader();
                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        AddressDevice.Add(AddressDeviceData(ref DataReader));
                        ret = true;
                    }
                }
                else
                {
                    ret = false;
                }
                DataReader.Close();

                Connection.Close();
            }
            catch (Exception ex)
            {
                // Errors are only logged, not returned: the caller sees false, the same as when no
                // row matches.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetAdddressDeviceByID", ex.Message);
                }

                ret = false;
            }
            finally
            {
                if (DataReader != null && !DataReader.IsClosed)
                {
                    DataReader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// Looks up one link by its primary key. For ID 42 the filter is "
        /// [ADDRESSES_DEVICES].[ID]=42". When no row matches, AddressDevice stays null and false is
        /// returned.
        /// </summary>
        public bool GetAddressDeviceByID(int ID, out Classes.BIGAddressDeviceDB AddressDevice)
        {
            List<BIGAddressDeviceDB> AddressDevices = null;
            AddressDevice = null;
            bool ret = false;

            if (GetAddressDeviceByWhere(" [ADDRESSES_DEVICES].[ID]=" + ID.ToString(), out AddressDevices))
            {
                // A true result means at least one row was added, so element 0 exists; any further
                // matches are ignored.
                AddressDevice = AddressDevices[0];
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Returns every link for one device. For example, DeviceID 7 ends the query with "WHERE
        /// [ADDRESSES_DEVICES].[ID_DEVICE]=7". The list is empty, never null, when nothing matches.
        /// </summary>
        public bool GetAddressDeviceByDeviceID(int DeviceID, out List<Classes.BIGAddressDeviceDB> AddressDevice)
        {
            return GetAddressDeviceByWhere(" [ADDRESSES_DEVICES].[ID_DEVICE]=" + DeviceID.ToString(), out AddressDevice);
        }
    }
}

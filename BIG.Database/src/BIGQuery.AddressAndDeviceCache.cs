/*
 * Keeps two in-memory caches filled from SQL Server and maps reader rows to data objects, as part
 * of the BIGQuery class. The address methods fetch address objects, either through other BIGQuery
 * queries or with their own SELECT, and store each in the shared AddressManager.Instance under its
 * instance GUID and address. A row for a key already stored adds a device/room/property entry or
 * fills an empty property instead of replacing the cached object. The known-device methods rebuild
 * listKnownDevice from the KNOWN_DEVICES table, and the lookup, add and remove methods then work
 * on that list in memory, so they depend on a prior LoadKnownDevice. The row-mapping methods copy
 * each non-null column onto a new object, while the loading methods catch failures, log them
 * through _bigLogger when it is set, and report them as a false result or no change.
 */
#define UpdateCounter
#define UDPRedBoxWinformV4
#define WCS 
#define LINK
#define AutomationGatewayMelvetoDevicesReading  

using BIG.Shared.Classes;
using BIG.Static;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Net.Mail;
using System.Net.Sockets;
using System.ServiceProcess;
using BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region API CUSTOM APP WEB

        #region Gestione Indirizzi per Custom Interface



        /// <summary>
        /// Loads the address objects for the given keys through
        /// GetBIGCustomInterfaceAddressesByInstanceGUIDAddress, passing the user language and
        /// LoadForWCS through, and adds each one to the shared cache. The result is false only when
        /// an exception is thrown; a null list from the query adds nothing and still returns true.
        /// </summary>
        public bool AddAddressesToUserAddresses(List<string> InstanceGUID_Addresses, string Userlanguage, bool LoadForWCS)
        {
            bool retValue = true;
            try
            {
                List<Classes.Web.BIGCustomInterfaceAddress> addresses = this.GetBIGCustomInterfaceAddressesByInstanceGUIDAddress(InstanceGUID_Addresses, Userlanguage, _connectionString, LoadForWCS);
                if (addresses != null)
                {
                    foreach (Classes.Web.BIGCustomInterfaceAddress address in addresses)
                        BIG.Database.DataManager.AddressManager.Instance.AddAddress(address.InstanceGUID, address.Address, address);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(DEFAULT_REFRESH_DELAY, this.GetType().Name, "AddAddressesToUserAddresses, exception: ", ex.Message);
                retValue = false;
            }
            return retValue;
        }


        /// <summary>
        /// Rebuilds the address object for the key with Address2Address, overwrites its three
        /// last-value fields with the strings given (the timestamp is stored as text, not parsed)
        /// and writes it back with UpdateAddress. When Address2Address returns null nothing is
        /// written, and exceptions are only logged, so the caller gets no sign of either case.
        /// </summary>
        public void UpdateLastAddressValue(string InstanceGUID, string Address, string LastValue, string LastTechValue, string LastValueTimestamp, string UserLanguage)
        {
            try
            {
                Classes.Web.BIGCustomInterfaceAddress address = this.Address2Address(InstanceGUID, Address, UserLanguage);

                if (address != null)
                {
                    address.LastValue = LastValue;
                    address.LastTechValue = LastTechValue;
                    address.LastValueTimestamp = LastValueTimestamp;
                    BIG.Database.DataManager.AddressManager.Instance.UpdateAddress(InstanceGUID, Address, address);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(DEFAULT_REFRESH_DELAY, this.GetType().Name, "Address2Address, exception: ", ex.Message);
            }
        }

        /// <summary>
        /// Loads the state addresses of one custom interface into the shared cache. EnvironmentID 0
        /// takes the interface-wide query; any other value takes the query that also receives
        /// EnvironmentID, which is the only path that fills FunctionAddresses. For example
        /// IDCustomInterface 5 with EnvironmentID 0 caches every state address that query returns
        /// for interface 5 and hands back an empty dictionary.
        /// </summary>
        public void AddAddressByCustomInterface(int IDCustomInterface, string UserLanguage, int EnvironmentID, out Dictionary<string, Classes.Web.BIGCustomInterfaceAddress> FunctionAddresses)
        {
            // Assigned before the try so the out value is set on the EnvironmentID 0 path, which
            // never writes it.
            FunctionAddresses = new Dictionary<string, Classes.Web.BIGCustomInterfaceAddress>();
            Exception error = null;
            try
            {
                List<Classes.Web.BIGCustomInterfaceAddress> addresses;
                if (EnvironmentID == 0)
                    addresses = this.GetStateAddressesByIDCustomInterface(IDCustomInterface, UserLanguage, out error);
                else
                    addresses = this.GetStateAddressesByIDCustomInterfaceAndEnvironmentID(IDCustomInterface, UserLanguage, EnvironmentID, out FunctionAddresses);

                foreach (Classes.Web.BIGCustomInterfaceAddress address in addresses)
                {
                    BIG.Database.DataManager.AddressManager.Instance.AddAddress(address.InstanceGUID, address.Address, address);
                }
            }
            catch (Exception ex)
            {
                _bigLogger?.Log(DEFAULT_REFRESH_DELAY, this.GetType().Name, "AddAddressByCustomInterface, exception: ", ex.Message);
            }
        }

        /// <summary>
        /// Answers from the shared cache only, with no database query, so it sees just what the
        /// loading methods have stored. On an exception the result is false and Addresses stays the
        /// empty list created first.
        /// </summary>
        public bool GetWCSAddressesByPropertyIdentification(string Property, int IDDevice, int IDEnvironment, out List<Classes.Web.BIGCustomInterfaceAddress> Addresses)
        {
            bool retValue = true;
            Addresses = new List<Classes.Web.BIGCustomInterfaceAddress>();
            try
            {
                Addresses = BIG.Database.DataManager.AddressManager.Instance.GetAddressesByProperty(Property, IDDevice, IDEnvironment);
            }
            catch (Exception ex)
            {
                _bigLogger?.LogException(ex, null);
                retValue = false;
            }
            return retValue;
        }

        /// <summary>
        /// Loads every address linked to an environment with a non-empty property identification,
        /// over all environments, into the shared cache. AddressesToAdd is local, so the rows reach
        /// callers only through the cache. The result is true when the query returned at least one
        /// row and the loop finished; no rows or an exception give false.
        /// </summary>
        public bool AddWCSAddressesByEnvironmentAddressesProperty(
            string UserLanguage)
        {
            SqlConnection mainConnection = new SqlConnection();
            SqlDataReader reader = null;
            bool retValue = false;
            List<Classes.Web.BIGCustomInterfaceAddress> AddressesToAdd = new List<Classes.Web.BIGCustomInterfaceAddress>();
            try
            {
                mainConnection.ConnectionString = this._connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = mainConnection;
                cmd.CommandType = CommandType.Text;
                mainConnection.Open();

                // PROPERTY comes from ENVIRONMENT_ADDRESSES, and both N_ROOM and TRANSLATED_N_ROOM
                // carry ID_ENVIRONMENT. The WHERE drops empty property identifications and, since
                // NULL != '' is not true in SQL, NULL ones too. An address linked to environments
                // 2 and 3 yields two rows: the first is cached, the second takes the else-if
                // branch below.
                cmd.CommandText = @"
                    SELECT DISTINCT 
	                    ENVIRONMENT_ADDRESSES.PROPERTY_IDENTIFICATION as PROPERTY,
	                    ADDRESSES.id,
	                    ADDRESSES.[ADDRESS], 
	                    ADDRESSES.INSTANCEGUID,
	                    ADDRESSES_DEVICES.ID_DEVICE AS id_device_kind,  
	                    ADDRESSES.NAME, 
	                    ADDRESSES.NAME AS FULL_NAME, 
	                    HILEVELDATAFORMAT,
	                    ADDRESSES.MAX_ALLOWED_VALUE, 
	                    ADDRESSES.MIN_ALLOWED_VALUE, 
	                    ADDRESSES.[REFERENCE_USER_VALUE], 
	                    ADDRESSES.[USER_OFFSET_LOWER], 
	                    ADDRESSES.[USER_OFFSET_GREATER],
	                    LASTTECHVALUE, 
	                    LASTVALUE, 
	                    LASTVALUE_TIMESTAMP, 
	                    ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT as N_ROOM,
	                    ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT as TRANSLATED_N_ROOM,
	                    '' AS CUSTOM_DESCRIPTION,
	                    '' AS TRANSLATED_CUSTOM_DESCRIPTION,
	                    ADDRESSES.READONLY,
	                    DEVICE_KINDS.[STATES], 
	                    DEVICE_KINDS.[STATES_1031], 
	                    DEVICE_KINDS.[STATES_1033], 
	                    DEVICE_KINDS.[STATES_1034], 
	                    DEVICE_KINDS.[STATES_1036], 
	                    MEASURE_UNITS.SYMBOL as MEASURE_UNIT
                    FROM ENVIRONMENT_ADDRESSES
	                    INNER JOIN ADDRESSES on ENVIRONMENT_ADDRESSES.ID_ADDRESS = ADDRESSES.ID
	                    LEFT JOIN ADDRESSES_DEVICES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS
	                    LEFT JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND
		                    MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND = ADDRESSES.ID_DEVICE_KIND
	                    INNER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID = ADDRESSES.ID_DEVICE_KIND
	                    LEFT JOIN MEASURE_UNITS ON ID_MEASURE_UNIT = MEASURE_UNITS.id
                    WHERE ENVIRONMENT_ADDRESSES.PROPERTY_IDENTIFICATION != ''";

                reader = cmd.ExecuteReader();

                // i counts rows read and exactly one item is added per row, so AddressesToAdd[i]
                // is always the object built from the current row.
                int i = 0;
                if (reader.HasRows)
                {
                    #region Carico Indirizzi di Stato
                    while (reader.Read())
                    {
                        AddressesToAdd.Add(new Classes.Web.BIGCustomInterfaceAddress(UserLanguage, _connectionString, ref reader, true));
                        // The cache key is InstanceGUID plus Address. NRoom holds the
                        // ID_ENVIRONMENT text here, so Convert.ToInt32 in the branch below parses
                        // an environment id; a repeated key whose NRoom is empty changes nothing
                        // in the cache.
                        if (!BIG.Database.DataManager.AddressManager.Instance.AddressExists(AddressesToAdd[i].InstanceGUID, AddressesToAdd[i].Address))
                        {
                            BIG.Database.DataManager.AddressManager.Instance.AddAddress(AddressesToAdd[i].InstanceGUID, AddressesToAdd[i].Address, AddressesToAdd[i]);
                        }
                        else if (AddressesToAdd[i].NRoom != "")
                        {
                            // Index Count - 1 is the row just added and equals i. An address
                            // already cached is not replaced. A row with a room gives it one more
                            // device/room/property entry, so one cached address can collect
                            // several environments and properties.
                            Classes.Web.UserAddressDeviceRoomProperty UserAddressDeviceRoomProperty = new Classes.Web.UserAddressDeviceRoomProperty(AddressesToAdd[AddressesToAdd.Count - 1].IDDeviceKind, Convert.ToInt32(AddressesToAdd[AddressesToAdd.Count - 1].NRoom), AddressesToAdd[AddressesToAdd.Count - 1].MelvetoProperty);
                            BIG.Database.DataManager.AddressManager.Instance.AddDeviceRoomProperty(AddressesToAdd[i].InstanceGUID, AddressesToAdd[i].Address, UserAddressDeviceRoomProperty);
                        }
                        i++;
                    }
                    // Set only after the loop ends; if an exception stops it midway, rows already
                    // cached stay cached while the method returns false.
                    retValue = true;
                    #endregion
                }
                // The finally block closes again for the exception path; its State check skips a
                // connection that is already closed.
                reader.Close();
                mainConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "AddWCSAddressesByEnvironmentAddressesProperty exception: ", ex.Message);
            }
            finally
            {
                if (reader != null)
                    reader.Close();

                if (mainConnection != null)
                    if (mainConnection.State != ConnectionState.Closed)
                        mainConnection.Close();
            }
            return retValue;
        }

        /// <summary>
        /// Calls ClearAddresses on the same AddressManager instance that every loading method here
        /// writes to.
        /// </summary>
        public void ClearUserAddresses()
        {
            BIG.Database.DataManager.AddressManager.Instance.ClearAddresses();
        }

        /// <summary>
        /// Loads the addresses that the given devices send (SEND_FLAG = 1) for the given property
        /// descriptions, caches new ones and returns one list entry per row through AddressesToAdd.
        /// The caller's list is replaced, not appended to. The result is true when the query
        /// returned at least one row and every row was processed.
        /// </summary>
        public bool AddWCSAddressByIDDeviceAndProperties(
            string UserLanguage,
            List<int> IDsDevices,
            List<string> Properties,
            ref List<Classes.Web.BIGCustomInterfaceAddress> AddressesToAdd)
        {
            bool retValue = false;
            SqlConnection mainConnection = new SqlConnection();
            SqlDataReader reader = null;

            List<string> PropertyParameters = new List<string>();
            // One parameter name per property: Properties ["A", "B"] gives @PROPERTY_0 and
            // @PROPERTY_1, which the IN list uses and which are bound to "A" and "B" below, with a
            // null entry bound as an empty string.
            for (int p = 0; p < Properties.Count; p++)
                PropertyParameters.Add("@PROPERTY_" + p.ToString());
            // With no properties the IN list becomes (''), which keeps the SQL valid, since IN ()
            // is a syntax error, and matches only an empty DESCRIPTION.
            string StrProperties = PropertyParameters.Count > 0 ? string.Join(",", PropertyParameters) : @"''";
            // Device ids are ints joined as text: [3, 7] gives "3,7". An empty list gives IN (),
            // which SQL Server rejects, so the catch logs it and the method returns false with an
            // empty AddressesToAdd.
            string StrIDsDevices = string.Join(",", IDsDevices);
            // Replaced before the try so the caller gets an empty list, not its old one, when the
            // query fails.
            AddressesToAdd = new List<Classes.Web.BIGCustomInterfaceAddress>();
            try
            {
                mainConnection.ConnectionString = this._connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = mainConnection;
                cmd.CommandType = System.Data.CommandType.Text;
                for (int p = 0; p < Properties.Count; p++)
                    cmd.Parameters.AddWithValue(PropertyParameters[p], Properties[p] ?? string.Empty);
                mainConnection.Open();

                //SELEZIONO SEMPRE ADDRESSES_DEVICES.ID_DEVICE AS id_device_kind PER AVERE ID_DEVICE E NON ID_DEVICE_KIND
                cmd.CommandText = "SELECT distinct MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] as PROPERTY " +
                 ",  ADDRESSES.ID, ADDRESSES.[ADDRESS],MEASURE_UNITS.SYMBOL as MEASURE_UNIT, ADDRESSES.INSTANCEGUID " +
                 ",  ADDRESSES_DEVICES.ID_DEVICE as id_device_kind " +
                 ",  ADDRESSES.NAME, ADDRESSES.NAME AS FULL_NAME" +
                 ", HILEVELDATAFORMAT" +
                 ",LASTTECHVALUE, LASTVALUE, LASTVALUE_TIMESTAMP" +
                 ",ADDRESSES.READONLY, ADDRESSES.[REFERENCE_USER_VALUE], ADDRESSES.[USER_OFFSET_LOWER], ADDRESSES.[USER_OFFSET_GREATER]" +
                 ",  ADDRESSES.MAX_ALLOWED_VALUE, ADDRESSES.MIN_ALLOWED_VALUE" +
                 ",CASE WHEN MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] LIKE '%_B_%' THEN 1 ELSE 0 END as N_ROOM" +
                 ", '' AS TRANSLATED_N_ROOM" +
                 ", '' AS CUSTOM_DESCRIPTION" +
                 ",'' AS TRANSLATED_CUSTOM_DESCRIPTION" +
                 ", DEVICE_KINDS.[STATES], DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036]" +
                  @" FROM ADDRESSES_DEVICES 
                    INNER JOIN DEVICES ON ADDRESSES_DEVICES.ID_DEVICE = DEVICES.ID 
                    INNER JOIN ADDRESSES ON ADDRESSES_DEVICES.ID_ADDRESS = ADDRESSES.ID 
                    INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION
                        = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND
                        = ADDRESSES.ID_DEVICE_KIND AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = DEVICES.ID_MELVETO_DEVICE 
                    INNER JOIN DEVICE_KINDS ON DEVICE_KINDS.ID= ADDRESSES.ID_DEVICE_KIND  
                    LEFT join MEASURE_UNITS on ID_MEASURE_UNIT = MEASURE_UNITS.id" +
                 " WHERE (ADDRESSES_DEVICES.ID_DEVICE in (" + StrIDsDevices + ")) " +
                 " AND  (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] in (" + StrProperties + ")) AND ADDRESSES_DEVICES.SEND_FLAG = 1 " +
                        " ORDER BY ADDRESSES_DEVICES.ID_DEVICE, N_ROOM,MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION], ADDRESSES.[ADDRESS];";

                // In LIKE, _ matches any one character, so N_ROOM is 1 for any DESCRIPTION holding
                // a B with at least one character on each side: 'XBY' gives 1, 'B' gives 0. Rows
                // come ordered by device, N_ROOM, property and address, and AddressesToAdd keeps
                // that order. The inner joins keep only links whose property maps to the device's
                // own ID_MELVETO_DEVICE and to the address kind.
                reader = cmd.ExecuteReader();
                int i = 0;
                if (reader.HasRows)
                {
                    #region Carico Indirizzi di Stato
                    while (reader.Read())
                    {
                        AddressesToAdd.Add(new Classes.Web.BIGCustomInterfaceAddress(UserLanguage, _connectionString, ref reader, true));
                        // The first row for a key caches the object just built; later rows for the
                        // same key take the else branch.
                        if (!BIG.Database.DataManager.AddressManager.Instance.AddressExists(AddressesToAdd[i].InstanceGUID, AddressesToAdd[i].Address))
                        {
                            BIG.Database.DataManager.AddressManager.Instance.AddAddress(AddressesToAdd[i].InstanceGUID, AddressesToAdd[i].Address, AddressesToAdd[i]);
                        }
                        else
                        {
                            // The cached address keeps its own MelvetoProperty unless that is empty.
                            // Only then does it take the property of this row.
                            BIG.Database.DataManager.AddressManager.Instance.UpdateMelvetoPropertyIfEmpty(AddressesToAdd[i].InstanceGUID, AddressesToAdd[i].Address, AddressesToAdd[i].MelvetoProperty);
                            // The list entry becomes what the cache returns for the key, so the
                            // result reports the cached address, whose property is filled from
                            // this row only if it was empty, and not the object built from this
                            // row.
                            AddressesToAdd[i] = BIG.Database.DataManager.AddressManager.Instance.GetAddress(AddressesToAdd[i].InstanceGUID, AddressesToAdd[i].Address);
                        }
                        i++;
                    }
                    retValue = true;
                    #endregion
                }

                reader.Close();
                mainConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "AddWCSAddressByIDDeviceAndProperties exception: ", ex.Message);
            }
            finally
            {
                if (reader != null)
                    reader.Close();

                if (mainConnection != null)
                    if (mainConnection.State != ConnectionState.Closed)
                        mainConnection.Close();
            }
            return retValue;
        }
        #endregion

        #endregion

        #region KNOWN DEVICES

        /// <summary>
        /// Rebuilds listKnownDevice from KNOWN_DEVICES on the caller's already open connection,
        /// which it leaves open; only its own reader is closed. The result is true when at least
        /// one row was read, false for an empty table or an exception.
        /// </summary>
        public bool LoadKnownDevice(ref System.Data.SqlClient.SqlConnection Connection, bool ForceReload, bool DuringUpdateDB = false)
        {
            bool retValue = false;
            SqlCommand cmd;
            SqlDataReader reader = null;

            // With ForceReload the old list is emptied and replaced by a new instance; otherwise
            // the same instance is emptied at the start of the try. Both paths rebuild the
            // contents from the table.
            if (ForceReload && listKnownDevice != null)
            {
                listKnownDevice.Clear();
                listKnownDevice = null;
            }
            if (listKnownDevice == null)
                listKnownDevice = new List<Classes.BIGKnownDeviceDB>();

            try
            {
                this.listKnownDevice.Clear();
                cmd = new SqlCommand();
                cmd.Connection = Connection;
                cmd.CommandType = System.Data.CommandType.Text;
                // Checks INFORMATION_SCHEMA for a FIELD_ORDER column, so the list is ordered by it
                // first when the table has one, and by vendor, family and id otherwise.
                if ((int)this.ExecuteScalarRequest(
                    "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'KNOWN_DEVICES' AND COLUMN_NAME = 'FIELD_ORDER'") > 0)
                    cmd.CommandText = "SELECT * FROM KNOWN_DEVICES ORDER BY FIELD_ORDER, [VENDOR],[DEVICE_FAMILY], ID; ";
                else
                    cmd.CommandText = "SELECT * FROM KNOWN_DEVICES ORDER BY [VENDOR],[DEVICE_FAMILY], ID; ";

                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Classes.BIGKnownDeviceDB knownDevice = new Classes.BIGKnownDeviceDB(_bigLogger, this, reader);
                        listKnownDevice.Add(knownDevice);
                    }
                    retValue = true;
                }
                else
                    retValue = false;
                reader.Close();

                // Recreated after every load that reaches this line, including an empty table; an
                // exception earlier keeps the previous recognizer.
                _deviceRecognizer = new DataManager.MelvetoDeviceRecognizer(this, _bigLogger);

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "LoadKnownDevice, exception: ", ex.Message);
                retValue = false;
            }
            finally
            {
                if (reader != null)
                    if (!reader.IsClosed)
                        reader.Close();
            }
            return retValue;
        }

        /// <summary>
        /// Opens a connection from _connectionString for the overload above and closes it
        /// afterwards; the finally closes it if Open or the overload throws.
        /// </summary>
        public bool LoadKnownDevice(bool ForceReload, bool DuringUpdateDB = false)
        {
            bool retValue = false;
            SqlConnection connection = new SqlConnection();

            try
            {
                connection.ConnectionString = this._connectionString;
                connection.Open();
                retValue = LoadKnownDevice(ref connection, ForceReload, DuringUpdateDB);
                connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "LoadKnownDevice, exception: ", ex.Message);
                retValue = false;
            }
            finally
            {
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }
            return retValue;

        }
        /// <summary>
        /// Reads the catalogue entries for one device into a new output list, leaving
        /// listKnownDevice and the recognizer untouched. A device id with no row, or a device whose
        /// ID_MELVETO_DEVICE matches no entry, gives an empty list and false.
        /// </summary>
        public bool LoadKnownDeviceByIDDevice(int IDDevice, out List<Classes.BIGKnownDeviceDB> listKnownDeviceOutput)
        {
            bool retValue = false;
            SqlConnection connection = new SqlConnection();
            SqlDataReader reader = null;
            listKnownDeviceOutput = new List<Classes.BIGKnownDeviceDB>();

            try
            {
                listKnownDeviceOutput.Clear();
                connection.ConnectionString = this._connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = connection;
                cmd.CommandType = System.Data.CommandType.Text;

                connection.Open();
                // IDDevice is an int, so only digits are concatenated into the query. This returns
                // the catalogue entries that device row points to through ID_MELVETO_DEVICE.
                cmd.CommandText = "SELECT KNOWN_DEVICES.* FROM KNOWN_DEVICES INNER JOIN DEVICES ON DEVICES.ID_MELVETO_DEVICE=KNOWN_DEVICES.ID where DEVICES.ID=" + IDDevice.ToString();
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Classes.BIGKnownDeviceDB knownDevice = new Classes.BIGKnownDeviceDB(_bigLogger, this, reader);
                        listKnownDeviceOutput.Add(knownDevice);
                    }

                    retValue = true;
                }
                else
                    retValue = false;
                reader.Close();
                connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "LoadKnownDeviceByIDDevice, exception: ", ex.Message);
                retValue = false;
            }
            finally
            {
                if (reader != null)
                    if (!reader.IsClosed)
                        reader.Close();
                if (connection != null)
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
            }
            return retValue;

        }



        /// <summary>
        /// Linear search of the loaded list, taking the first entry with this ID; a miss sets
        /// KnownDevice to null and returns false. The list must have been loaded, since it is used
        /// here without a null check.
        /// </summary>
        public bool GetKnownDeviceByID(int ID, out Classes.BIGKnownDeviceDB KnownDevice)
        {
            int idx = listKnownDevice.FindIndex(kd => kd.ID == ID);

            if (idx > -1)
                KnownDevice = listKnownDevice[idx];
            else
                KnownDevice = null;

            return (KnownDevice != null);
        }

        public List<Classes.BIGKnownDeviceDB> GetKnownDeviceByManufacturer(string Manufacturer)
        {
            // Compares manufacturers case-insensitively by upper-casing both sides, and FindAll
            // returns a new list holding the matches. A null argument or an entry with a null
            // Manufacturer throws a NullReferenceException.
            return listKnownDevice.FindAll(kd => kd.Manufacturer.ToUpper() == Manufacturer.ToUpper());

        }

        public List<Classes.BIGKnownDeviceDB> GetKnownDeviceUserDefined()
        {
            return listKnownDevice.FindAll(kd => kd.UserDefined == true);

        }

        /// <summary>
        /// Returns the ID of the first entry with this manufacturer system, and 4 when none
        /// matches.
        /// </summary>
        public int GetKnownDeviceIDByManufacturerSystem(Static.Enum.ManufacturerSystem ManufacturerSystem)
        {
            int idx = listKnownDevice.FindIndex(kd => kd.ManufacturerSystem == ManufacturerSystem);

            if (idx > -1)
                return listKnownDevice[idx].ID;
            else
                return 4;

        }

        /// <summary>
        /// Returns 0 when no list has been loaded instead of throwing.
        /// </summary>
        public int KnownDeviceCount()
        {
            if (listKnownDevice != null)
                return listKnownDevice.Count;
            else
                return 0;
        }

        /// <summary>
        /// Returns null for an unloaded list or Index &gt;= Count; only the upper bound is checked,
        /// so a negative Index throws ArgumentOutOfRangeException.
        /// </summary>
        public Classes.BIGKnownDeviceDB GetKnownDevice(int Index)
        {
            if (listKnownDevice != null)
                if (Index < listKnownDevice.Count)
                    return listKnownDevice[Index];
            return null;
        }

        /// <summary>
        /// Removes only the first entry with this ID, and only from the in-memory list; nothing is
        /// deleted in the database.
        /// </summary>
        public void RemoveKnownDevice(int ID)
        {
            int idx = listKnownDevice.FindIndex(kd => kd.ID == ID);

            if (idx > -1)
                listKnownDevice.RemoveAt(idx);
        }

        /// <summary>
        /// Appends to the in-memory list without a duplicate check and without writing to the
        /// database; the next LoadKnownDevice rebuilds the list from the table and drops it.
        /// </summary>
        public void AddKnownDevice(Classes.BIGKnownDeviceDB KnownDevice)
        {
            listKnownDevice.Add(KnownDevice);
        }
        #endregion

        #region "DataSrouce"
        /// <summary>
        /// Maps one users-media row, leaving a property at its default when its column is NULL. A
        /// non-null ID_USER or ID_MEDIA also loads the related user or media through GetUserByID
        /// and GetMediaByID, so each such row costs extra lookups.
        /// </summary>
        public Classes.BIGUsersMediaDB UserMediaData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            Classes.BIGUsersMediaDB retValue = new Classes.BIGUsersMediaDB(ref _bigLogger, _connectionString, traceActive);
            Exception error = null;

            if (!DBNull.Value.Equals(Reader["ID"]))
            {
                retValue.ID = System.Convert.ToInt32(Reader["ID"]);
            }
            if (!DBNull.Value.Equals(Reader["ID_USER"]))
            {
                retValue.IDUser = System.Convert.ToInt32(Reader["ID_USER"]);
                Classes.BIGUserDB user;
                this.GetUserByID(retValue.IDUser, out user, out error);
                retValue.User = user;
            }
            if (!DBNull.Value.Equals(Reader["ID_MEDIA"]))
            {
                retValue.IDMedia = System.Convert.ToInt32(Reader["ID_MEDIA"]);
                Classes.BIGMediaDB media;
                this.GetMediaByID(retValue.IDMedia, out media);
                retValue.Media = media;
            }
            if (!DBNull.Value.Equals(Reader["PERMISSION"]))
            {
                retValue.Permission = System.Convert.ToInt32(Reader["PERMISSION"]);
            }
            if (!DBNull.Value.Equals(Reader["FAVOURITE"]))
            {
                retValue.Favourite = System.Convert.ToInt32(Reader["FAVOURITE"]);
            }
            if (!DBNull.Value.Equals(Reader["READONLY"]))
            {
                // READONLY goes through its string form to Conversion.GetBoolFromObjectValue
                // rather than through a direct cast.
                retValue.ReadOnly = Conversion.GetBoolFromObjectValue(Reader["READONLY"].ToString());
            }

            // Called after every field is set, so whatever it records matches the row as read;
            // MediaData, PMSRawRequestData and MeasureUnitData end the same way.
            retValue.UpdatePreviousValues();
            return retValue;
        }

        public Classes.BIGMediaDB MediaData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            Classes.BIGMediaDB retValue = new Classes.BIGMediaDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
            {
                retValue.ID = System.Convert.ToInt32(Reader["ID"]);
            }
            if (!DBNull.Value.Equals(Reader["KIND"]))
            {
                // An unboxing cast, not a Convert call: it succeeds only when the column's boxed
                // value has MediaKind's underlying type, and otherwise throws
                // InvalidCastException.
                retValue.Kind = (BIG.Static.Enum.MediaKind)Reader["KIND"];
            }
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
            {
                retValue.Description = System.Convert.ToString(Reader["DESCRIPTION"]);
            }
            if (!DBNull.Value.Equals(Reader["PROPERTY_1"]))
            {
                retValue.Property_1 = System.Convert.ToString(Reader["PROPERTY_1"]);
            }
            if (!DBNull.Value.Equals(Reader["PROPERTY_2"]))
            {
                retValue.Property_2 = System.Convert.ToString(Reader["PROPERTY_2"]);
            }
            if (!DBNull.Value.Equals(Reader["PROPERTY_3"]))
            {
                retValue.Property_3 = System.Convert.ToString(Reader["PROPERTY_3"]);
            }
            if (!DBNull.Value.Equals(Reader["PROPERTY_4"]))
            {
                retValue.Property_4 = System.Convert.ToString(Reader["PROPERTY_4"]);
            }
            if (!DBNull.Value.Equals(Reader["PROPERTY_5"]))
            {
                retValue.Property_5 = System.Convert.ToString(Reader["PROPERTY_5"]);
            }
            if (!DBNull.Value.Equals(Reader["PROPERTY_6"]))
            {
                retValue.Property_6 = System.Convert.ToString(Reader["PROPERTY_6"]);
            }
            if (!DBNull.Value.Equals(Reader["PROPERTY_7"]))
            {
                retValue.Property_7 = System.Convert.ToString(Reader["PROPERTY_7"]);
            }
            if (!DBNull.Value.Equals(Reader["PROPERTY_8"]))
            {
                retValue.Property_8 = System.Convert.ToString(Reader["PROPERTY_8"]);
            }
            retValue.UpdatePreviousValues();
            return retValue;
        }
        /// <summary>
        /// Column mapping for notifications lives in FillData; this method only creates the object
        /// and passes the reader and LoadRelatedObjects through.
        /// </summary>
        public Classes.BIGNotificationDB NotificationData(ref System.Data.SqlClient.SqlDataReader Reader, bool LoadRelatedObjects)
        {
            Classes.BIGNotificationDB retValue = new Classes.BIGNotificationDB(ref _bigLogger, _connectionString, traceActive);
            retValue.FillData(ref Reader, LoadRelatedObjects);
            return retValue;
        }

        public Classes.BIGPMSRawRequestDB PMSRawRequestData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            Classes.BIGPMSRawRequestDB retValue = new Classes.BIGPMSRawRequestDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
            {
                retValue.ID = System.Convert.ToInt32(Reader["ID"]);
            }
            if (!DBNull.Value.Equals(Reader["REQUEST"]))
            {
                retValue.Request = System.Convert.ToString(Reader["REQUEST"]);
            }
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
            {
                // Convert.ToDateTime applies the culture from ITCultureInfo only when the column
                // comes back as a string; a DateTime value passes through unchanged.
                retValue.TimeStamp = System.Convert.ToDateTime(Reader["TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
            }
            if (!DBNull.Value.Equals(Reader["HANDLED_TIMESTAMP"]))
            {
                retValue.HandledTimeStamp = System.Convert.ToDateTime(Reader["HANDLED_TIMESTAMP"], BIG.Static.BIG.ITCultureInfo());
            }
            if (!DBNull.Value.Equals(Reader["EXCEPTION_MESSAGE"]))
            {
                retValue.ExceptionMessage = System.Convert.ToString(Reader["EXCEPTION_MESSAGE"]);
            }
            retValue.UpdatePreviousValues();
            return retValue;
        }
        /// <summary>
        /// Maps the KEY and CUSTOM_DESCRIPTION columns; a NULL column leaves the default.
        /// </summary>
        public Classes.BIGDeviceCustomDescription DeviceCustomDescriptionData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            Classes.BIGDeviceCustomDescription retValue = new Classes.BIGDeviceCustomDescription(ref _bigLogger, _connectionString, traceActive);
            if (!DBNull.Value.Equals(Reader["KEY"]))
            {
                retValue.Key = System.Convert.ToInt32(Reader["KEY"]);
            }
            if (!DBNull.Value.Equals(Reader["CUSTOM_DESCRIPTION"]))
            {
                retValue.CustomDescription = System.Convert.ToString(Reader["CUSTOM_DESCRIPTION"]);
            }
            return retValue;
        }

        /// <summary>
        /// Built with a parameterless constructor, without logger or connection string, and holds
        /// only the three copied strings.
        /// </summary>
        public Classes.BIGReaderHolderDateTimeAlarmAddress ReaderHolderDateTimeAlarmAddressData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            Classes.BIGReaderHolderDateTimeAlarmAddress retValue = new Classes.BIGReaderHolderDateTimeAlarmAddress();
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
            {
                retValue.DeviceDescription = System.Convert.ToString(Reader["DESCRIPTION"]);
            }
            if (!DBNull.Value.Equals(Reader["ADDRESS"]))
            {
                retValue.Address = System.Convert.ToString(Reader["ADDRESS"]);
            }
            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
            {
                retValue.InstanceGUID = System.Convert.ToString(Reader["INSTANCEGUID"]);
            }
            return retValue;
        }

        public Classes.BIGMeasureUnitDB MeasureUnitData(ref System.Data.SqlClient.SqlDataReader Reader)
        {
            Classes.BIGMeasureUnitDB retValue = new Classes.BIGMeasureUnitDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
            {
                retValue.ID = System.Convert.ToInt32(Reader["ID"]);
            }
            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
            {
                retValue.Description = System.Convert.ToString(Reader["DESCRIPTION"]);
            }
            if (!DBNull.Value.Equals(Reader["SYMBOL"]))
            {
                retValue.Symbol = System.Convert.ToString(Reader["SYMBOL"]);
            }
            retValue.UpdatePreviousValues();
            return retValue;
        }
        #endregion

    }
}

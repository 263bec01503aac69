/*
 * Reads rows of the ADDRESSES table into BIGAddressDB objects, and for one query into lighter
 * WCSPropertyAddress objects, as part of the BIGQuery class. Most lookups build a WHERE fragment
 * and pass it to GetAddressesByWhereClause. That method opens a connection from _connectionString
 * and hands it to the connection-taking overload, which runs a fixed SELECT joined to TREENODES
 * and maps each row through AddressData. The environment, property and device lookups write their
 * own joined SQL but follow the same open, read and close steps. The bool lookups return false
 * both when the query yields no rows and when it throws; caught exceptions are logged through
 * _bigLogger when it is set and are not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Database.Classes;

namespace BIG.Database
{
    /// <summary>
    /// This class handle all the basic queries for database Address.
    /// </summary>
    public partial class BIGQuery
    {
        /// <summary>
        /// Get the readinterval of the address passed.
        /// If the readinterval is greater than 0 it is returned.
        /// If the readinterval is 0 and the modbusrange is greater than 0, the less readinterval
        /// of the modbus range is returned.
        /// If the readinterval and the modbusrange are 0 0 is returned.
        /// </summary>
        /// <param name="InstanceGUID">Instance GUID of the interface of the address</param>
        /// <param name="Address">The address</param>
        /// <returns>readinterval</returns>
        public int GetReadIntervalToShowByAddress(string InstanceGUID, string Address)
        {
            // Stays 0 when the address is not found, when neither it nor any address in its Modbus
            // range has a positive interval, or when an exception is caught.
            int toReturn = 0;
            try
            {
                List<BIGAddressDB> addresses;
                // The where-clause lookup returns true only when at least one row was read, so
                // addresses[0] exists inside this branch; when several rows match, the first in
                // Handle, ADDRESS order is used.
                if (this.GetAddressesByWhereClause(" ADDRESSES.INSTANCEGUID = @InstanceGUID AND ADDRESSES.ADDRESS = @Address", new[] { StringParameter("@InstanceGUID", InstanceGUID), StringParameter("@Address", Address) }, out addresses))
                {
                    if (addresses[0].ReadInterval > 0)
                    {
                        toReturn = addresses[0].ReadInterval;
                    }
                    else if (addresses[0].ModbusRangeID > 0)
                    {
                        // Overwrites addresses with every address of the same instance in that
                        // Modbus range, which includes the original one. The range ID is an int
                        // and is formatted into the clause, while the GUID stays a parameter. If
                        // this second query finds nothing, toReturn keeps 0.
                        if (this.GetAddressesByWhereClause(" ADDRESSES.INSTANCEGUID = @InstanceGUID AND MODBUS_RANGE_ID = " + addresses[0].ModbusRangeID.ToString(), new[] { StringParameter("@InstanceGUID", InstanceGUID) }, out addresses))
                        {
                            // int.MaxValue is a sentinel, so the first positive interval always
                            // becomes the running minimum. Example: intervals 0, 500 and 200 in
                            // the range give 500, then 200, and 200 is returned; the 0 is skipped.
                            toReturn = int.MaxValue;
                            for (int i = 0; i < addresses.Count; i++)
                            {
                                if (addresses[i].ReadInterval > 0 && addresses[i].ReadInterval < toReturn)
                                {
                                    toReturn = addresses[i].ReadInterval;
                                }
                            }
                            // No address in the range had a positive interval, so the sentinel is
                            // mapped back to 0 and int.MaxValue never reaches the caller.
                            if (toReturn == int.MaxValue)
                            {
                                toReturn = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging is optional; with no logger the exception is swallowed and 0 is
                // returned.
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(99, GetType().Name, "GetReadIntervalToShowByAddress exception: ", ex.Message);
                }
            }

            return toReturn;
        }

        #region ADDRESSES

        /// <summary>
        /// For callers that already hold an open connection. It passes no parameters, so Where must
        /// not contain @ placeholders. The connection is used here but is neither opened nor
        /// closed.
        /// </summary>
        public bool GetAddressesByWhereClause(ref SqlConnection Conection, string Where, out List<BIGAddressDB> Addresses)
        {
            return GetAddressesByWhereClause(ref Conection, Where, null, out Addresses);
        }

        /// <summary>
        /// Builds an NVarChar parameter; a null Value becomes DBNull.Value, and under SQL
        /// comparison rules a test such as column = NULL matches no row, so a null argument makes
        /// the lookup return false. Each call creates a new SqlParameter, which matters because one
        /// parameter object can belong to only one command's collection.
        /// </summary>
        private static SqlParameter StringParameter(string Name, string Value)
        {
            return new SqlParameter(Name, SqlDbType.NVarChar) { Value = (object)Value ?? DBNull.Value };
        }

        /// <summary>
        /// Core reader shared by every where-clause lookup. It uses a LEFT OUTER JOIN to TREENODES,
        /// so addresses without a tree node still appear, with null tree columns. It returns true
        /// only when at least one row was read. An empty result and a caught exception both give
        /// false. Connection must already be open, and it stays open afterwards.
        /// </summary>
        private bool GetAddressesByWhereClause(ref SqlConnection Conection, string Where, SqlParameter[] Parameters, out List<BIGAddressDB> Addresses)
        {
            bool ok = false;
            SqlCommand Command;

            SqlDataReader DataReader = null;
            // Assigned before the try so the out parameter is set on every path, including when
            // building the command throws.
            Addresses = new List<BIGAddressDB>();
            try
            {
                Addresses.Clear();

                Command = new SqlCommand();
                Command.Connection = Conection;
                Command.CommandType = CommandType.Text;
                // Parameters are attached to this new command; their names must match the
                // placeholders written into Where.
                if (Parameters != null)
                {
                    Command.Parameters.AddRange(Parameters);
                }

                // A null or empty Where drops the WHERE keyword entirely and returns every
                // address.
                if (Where != null && Where.Length > 0)
                {
                    // Where is inserted verbatim after WHERE, so callers write it in SQL against
                    // the ADDRESSES and TREENODES names used in this statement, for example
                    // "ADDRESSES.ID=5".
                    Command.CommandText = "SELECT DISTINCT [ADDRESSES].[ID],CHECK_RECEIVED_SAME_VALUE,[MAX_NOT_RECEIVED_TIME],[NOT_RECEIVED_NOTIFICATION],ADDRESSES.ISCOUNTER,TREENODES.FULL_NAME,[ADDRESSES].UPDATED_BY_RELATED_ADDRESS, [ADDRESS],[ADDRESSES].[INSTANCEGUID],[NAME],[ACTIVE],[DISPLAYED],[CENTRALFUNCTION],[ID_STATE_ADDRESS],[ID_ALARM],[LOGREQUIRED],[UPDATED],[DELETED],[READINTERVAL],[SERVICEREAD],[PRIORITY],[ID_DEVICE_KIND],[READONLY],[REQUIRE_CONFIRMATION],CONVERT(VARCHAR(MAX), [RELATED_ADDRESSES]) AS RELATED_ADDRESSES,[SWRESPONSE],[INSTANCEGUIDSWRESPONSE],[ADDRESSSWRESPONSE],[SWRESPONSECASE],[ADDRESSES].[USERNAME],[ADDRESSES].[TIMESTAMP],[RESTORE_CASE],[LASTVALUE],[LASTVALUE_TIMESTAMP],[ID_MEASURE_UNIT],[LOG_ON_VALUE_MIN_CHANGE],[LOG_ON_SECONDS_ELAPSED],[USER_LOCKED],[LASTTECHVALUE],[MODBUS_RANGE_ID],[SEND_ON_VALUE_MIN_CHANGE],[SEND_ON_SECONDS_ELAPSED],[AUTOMATIC_READINTERVAL],[ADDRESSES].[IsVariable],[MAX_ALLOWED_VALUE],[MIN_ALLOWED_VALUE],[MAX_ALLOWED_VALUE_LOG],[MIN_ALLOWED_VALUE_LOG],[LOG_OFFSET],[RESTORE_AFTER_RESET],[OFFSET],[FACTOR],[COUNTER_KIND],TREENODES.Handle, ADDRESSES.CounterMaster, IDMQTT_DEVICE_KIND, IDAPI_DEVICE_KIND , REFERENCE_USER_VALUE, USER_OFFSET_LOWER, USER_OFFSET_GREATER " +
                                                "FROM ADDRESSES " +
                                                                    "LEFT OUTER JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID " +
                                                                    "WHERE " +
                                                                    Where +
                                                " ORDER BY Handle,[ADDRESS];";
                }
                else
                {
                    Command.CommandText = "SELECT DISTINCT [ADDRESSES].[ID],CHECK_RECEIVED_SAME_VALUE,[MAX_NOT_RECEIVED_TIME],[NOT_RECEIVED_NOTIFICATION],ADDRESSES.ISCOUNTER,TREENODES.FULL_NAME,[ADDRESSES].UPDATED_BY_RELATED_ADDRESS,[ADDRESS],[ADDRESSES].[INSTANCEGUID],[NAME],[ACTIVE],[DISPLAYED],[CENTRALFUNCTION],[ID_STATE_ADDRESS],[ID_ALARM],[LOGREQUIRED],[UPDATED],[DELETED],[READINTERVAL],[SERVICEREAD],[PRIORITY],[ID_DEVICE_KIND],[READONLY],[REQUIRE_CONFIRMATION],CONVERT(VARCHAR(MAX), [RELATED_ADDRESSES]) AS RELATED_ADDRESSES,[SWRESPONSE],[INSTANCEGUIDSWRESPONSE],[ADDRESSSWRESPONSE],[SWRESPONSECASE],[ADDRESSES].[USERNAME],[ADDRESSES].[TIMESTAMP],[RESTORE_CASE],[LASTVALUE],[LASTVALUE_TIMESTAMP],[ID_MEASURE_UNIT],[LOG_ON_VALUE_MIN_CHANGE],[LOG_ON_SECONDS_ELAPSED],[USER_LOCKED],[LASTTECHVALUE],[MODBUS_RANGE_ID],[SEND_ON_VALUE_MIN_CHANGE],[SEND_ON_SECONDS_ELAPSED],[AUTOMATIC_READINTERVAL],[ADDRESSES].[IsVariable],[MAX_ALLOWED_VALUE],[MIN_ALLOWED_VALUE],[MAX_ALLOWED_VALUE_LOG],[MIN_ALLOWED_VALUE_LOG],[LOG_OFFSET],[RESTORE_AFTER_RESET],[OFFSET],[FACTOR],[COUNTER_KIND],TREENODES.Handle, ADDRESSES.CounterMaster, IDMQTT_DEVICE_KIND, IDAPI_DEVICE_KIND , REFERENCE_USER_VALUE, USER_OFFSET_LOWER, USER_OFFSET_GREATER " +
                                                "FROM ADDRESSES " +
                                                                    "LEFT OUTER JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID " +
                                                " ORDER BY Handle,[ADDRESS];";
                }

                DataReader = Command.ExecuteReader();
                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        // Rows are appended in query order, so the list follows the Handle,
                        // ADDRESS ordering of the SELECT.
                        Addresses.Add(AddressData(ref DataReader));
                    }
                    // Set only after the loop finishes, so an exception partway through leaves ok
                    // false with a partly filled list.
                    ok = true;
                }
                else
                    ok = false;
                DataReader.Close();
            }
            catch (Exception err)
            {
                if (this._bigLogger != null)
                {
                    // The WHERE text goes into the log line so the failing lookup can be
                    // identified.
                    this._bigLogger.Log(99, GetType().Name, "GetAddressesByWhereClause WHERE='" + Where + "', exception: ", err.Message);
                }
                ok = false;
            }
            finally
            {
                // Closes the reader when an exception skipped the Close above; the connection
                // belongs to the caller and is left as it is.
                if (DataReader != null && !DataReader.IsClosed)
                    DataReader.Close();
            }
            return ok;
        }

        /// <summary>
        /// Get the addresses with the where clause passed.
        /// </summary>
        /// <param name="Where">The where in SQL format</param>
        /// <param name="Addresses">The list of addresses</param>
        /// <returns>The result, it is true if the query was executed whitout exceptions.</returns>
        public bool GetAddressesByWhereClause(string Where, out List<BIGAddressDB> Addresses)
        {
            // The result is true only when the query returned at least one row; an empty match
            // also gives false. With no parameters, Where must carry any values inline.
            return GetAddressesByWhereClause(Where, null, out Addresses);
        }

        /// <summary>
        /// Owns its connection. It opens one from _connectionString, delegates to the
        /// connection-taking overload, and closes the connection in finally whether or not the
        /// query succeeded.
        /// </summary>
        private bool GetAddressesByWhereClause(string Where, SqlParameter[] Parameters, out List<BIGAddressDB> Addresses)
        {
            bool ok = false;
            SqlConnection Connection = new SqlConnection();
            Addresses = new List<BIGAddressDB>();
            try
            {
                Addresses.Clear();

                Connection.ConnectionString = this._connectionString;
                Connection.Open();
                // The inner call catches its own query exceptions, so this catch mainly sees
                // failures to open the connection.
                ok = GetAddressesByWhereClause(ref Connection, Where, Parameters, out Addresses);
                Connection.Close();
            }
            catch (Exception err)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(99, GetType().Name, "GetAddressesByWhereClause WHERE='" + Where + "', exception: ", err.Message);
                }
                ok = false;
            }
            finally
            {
                // Closes the connection when Open succeeded but a later step threw.
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return ok;
        }

        /// <summary>
        /// Get all the addresses of one device.
        /// </summary>
        /// <param name="DeviceID">The ID of device</param>
        /// <param name="AddressesOfDevice">A list of BIGAddress</param>
        /// <returns>The result, it is true if the query was executed whitout exceptions.</returns>
        public bool GetAddressesByIDDevice(ref SqlConnection Connection, int DeviceID, out List<BIGAddressDB> AddressesOfDevice)
        {
            // The int DeviceID is written into an IN subquery over ADDRESSES_DEVICES; the caller's
            // connection is reused and left open.
            return GetAddressesByWhereClause(ref Connection, "ADDRESSES.ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + DeviceID.ToString() + ")", out AddressesOfDevice);
        }

        /// <summary>
        /// Get all the addresses of one device.
        /// </summary>
        /// <param name="DeviceID">The ID of device</param>
        /// <param name="AddressesOfDevice">A list of BIGAddress</param>
        /// <returns>The result, it is true if the query was executed whitout exceptions.</returns>
        public bool GetAddressesByIDDevice(int DeviceID, out List<BIGAddressDB> AddressesOfDevice)
        {
            // Applies the same device filter as the connection-taking overload but opens and
            // closes its own connection.
            return GetAddressesByWhereClause("ADDRESSES.ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + DeviceID.ToString() + ")", out AddressesOfDevice);
        }

        /// <summary>
        /// Get all the addresses of one environment.
        /// </summary>
        /// <param name="EnvironmentID">The ID of the environment</param>
        /// <param name="AddressesOfEnvironment">A list of BIGAddress</param>
        /// <returns>The result, it is true if the query was executed whitout exceptions.</returns>
        public bool GetAddressesByIDEnvironment(int EnvironmentID, out List<BIGAddressDB> AddressesOfEnvironment)
        {
            // Addresses are linked to environments through ENVIRONMENT_ADDRESSES; an environment
            // with no linked addresses gives false.
            return GetAddressesByWhereClause("ADDRESSES.ID IN (SELECT ID_ADDRESS FROM ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT=" + EnvironmentID.ToString() + ")", out AddressesOfEnvironment);
        }

        /// <summary>
        /// Get all the addresses of one environment.
        /// </summary>
        /// <param name="EnvironmentNRoom">The ID of the environment</param>
        /// <param name="Property">Property</param>
        /// <param name="AddressesOfEnvironment">A list of BIGAddress</param>
        /// <returns>The result, it is true if the query was executed whitout exceptions.</returns>
        public bool GetAddressesByEnvironmentNRoomAndFunctionProperty(string EnvironmentNRoom, string Property, out List<BIGAddressDB> AddressesOfEnvironment)
        {
            // Matches environments by their N_ROOM value rather than by ID, and addresses by the
            // PROPERTY_IDENTIFICATION on the link row; both strings go in as parameters. If
            // several environments share that N_ROOM, the linked addresses of all of them are
            // returned.
            return GetAddressesByWhereClause("ADDRESSES.ID IN " +
                                            " (SELECT ID_ADDRESS FROM ENVIRONMENT_ADDRESSES INNER JOIN" +
                                                      " ENVIRONMENT ON ENVIRONMENT.ID = ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT" +
                                                      " WHERE ENVIRONMENT.N_ROOM=@EnvironmentNRoom" +
                                                      " AND ENVIRONMENT_ADDRESSES.PROPERTY_IDENTIFICATION = @Property)",
                                            new[] { StringParameter("@EnvironmentNRoom", EnvironmentNRoom), StringParameter("@Property", Property) }, out AddressesOfEnvironment);
        }

        /// <summary>
        /// Get the addresses of one master function.
        /// </summary>
        /// <param name="IDMasterFunction">The ID of the master function</param>
        /// <param name="MasterFunctionAddresses">The list of addresses</param>
        /// <returns>The result, it is true if the query was executed whitout exceptions.</returns>
        public bool GetAddressesByIDMasterFunction(int IDMasterFunction, out List<BIGAddressDB> MasterFunctionAddresses)
        {
            // Addresses belong to a master function through the MASTERFUNCTION_OBJECTS link table.
            return GetAddressesByWhereClause("ADDRESSES.ID IN (SELECT ID_ADDRESS FROM MASTERFUNCTION_OBJECTS WHERE ID_MASTERFUNCTION=" + IDMasterFunction.ToString() + ")", out MasterFunctionAddresses);
        }

        /// <summary>
        /// Get the address by instanceIDGUID and Address.
        /// </summary>
        public bool GetAddressByInstanceGUIDAndAddress(string Address, string InstanceGUID, out BIGAddressDB BigAddress)
        {
            bool ok;
            List<BIGAddressDB> Address1;
            // Takes Address first and InstanceGUID second, the reverse of
            // GetReadIntervalToShowByAddress; passing them swapped simply finds no row.
            ok = GetAddressesByWhereClause("ADDRESSES.ADDRESS=@Address AND ADDRESSES.INSTANCEGUID=@InstanceGUID", new[] { StringParameter("@Address", Address), StringParameter("@InstanceGUID", InstanceGUID) }, out Address1);
            if (ok)
            {
                // ok is true only when a row was read, so index 0 exists; any further matches are
                // dropped.
                BigAddress = Address1[0];
                return ok;
            }
            else
            {
                // BigAddress is null both when nothing matches and when the query failed, and the
                // false result does not tell them apart.
                BigAddress = null;
                return ok;
            }
        }

        /// <summary>
        /// Get the address by ID.
        /// </summary>
        public bool GetAddressByID(int ID, out BIGAddressDB BigAddress)
        {
            bool ok;
            List<BIGAddressDB> Address1;
            // The int ID is formatted into the clause, so no parameter array is needed.
            ok = GetAddressesByWhereClause("ADDRESSES.ID=" + ID.ToString(), out Address1);
            if (ok)
            {
                BigAddress = Address1[0];
                return ok;
            }
            else
            {
                // An unknown ID and a failed query both give null.
                BigAddress = null;
                return ok;
            }
        }

        /// <summary>
        /// Get the ID of address by Address and Instance GUID.
        /// </summary>
        /// <returns>-1 - ERROR, ID of address</returns>
        public int GetIDAddressByAddressAndInstanceGUID(string Address, string InstanceGUID)
        {
            List<BIGAddressDB> addresses;
            if (GetAddressesByWhereClause("ADDRESS=@Address AND ADDRESSES.INSTANCEGUID=@InstanceGUID", new[] { StringParameter("@Address", Address), StringParameter("@InstanceGUID", InstanceGUID) }, out addresses))
            {
                // Only the first match's ID is returned; -1 covers both no match and a failed
                // query.
                return addresses[0].ID;
            }
            else
                return -1;
        }

        /// <summary>
        /// Get the Address by Environment, PropertyID and IDKnownDevice.
        /// </summary>
        /// <param name="IDEnvironment">Environment</param>
        /// <param name="Property">Property</param>
        /// <param name="IDKnownDevice">IDKnownDevice</param>
        /// <param name="Address">The address</param>
        /// <returns>The result, it is true if the query was executed whitout exceptions.</returns>
        public bool GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(int IDEnvironment, string Property, int IDKnownDevice, out BIGAddressDB Address)
        {
            bool ok;
            List<BIGAddressDB> address;
            // Delegates with OnlyFromDataBank forced to true and keeps only the first row, which
            // is the lowest Handle, then ADDRESS, in that method's ordering.
            ok = GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(IDEnvironment, Property, IDKnownDevice, out address, true);
            if (ok)
            {
                Address = address[0];
                return ok;
            }
            else
            {
                Address = null;
                return ok;
            }
        }

        /// <summary>
        /// Get the Address by Environment, PropertyID and IDKnownDevice.
        /// </summary>
        /// <param name="IDEnvironment">Environment</param>
        /// <param name="Property">Property</param>
        /// <param name="IDKnownDevice">IDKnownDevice</param>
        /// <param name="Addresses">The list of addresses</param>
        /// <param name="OnlyFromDataBank">If true the result will be filtered by FROMDATABANK field, default: true</param>
        /// <returns>The result, it is true if the query was executed whitout exceptions.</returns>
        public bool GetAddressByIDEnvironmentAndPropertyAndIDKnownDevice(int IDEnvironment, string Property, int IDKnownDevice, out List<BIGAddressDB> Addresses, bool OnlyFromDataBank = true)
        {
            // Finds addresses in one environment that belong to devices of one known device, whose
            // property description equals Property and whose device link has SEND_FLAG = 1. The
            // joins run from ENVIRONMENT_ADDRESSES through ENVIRONMENT, DEVICES and
            // ADDRESSES_DEVICES to the MELVETO_DEVICE_DEVICE_KIND catalogue. TREENODES is an INNER
            // JOIN here, so addresses without a tree node are left out, unlike in the where-clause
            // lookups.
            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;

            SqlDataReader DataReader = null;
            bool ok = false;
            Addresses = new List<BIGAddressDB>();
            try
            {
                Connection.ConnectionString = this._connectionString;
                Command = new SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();
                // No DISTINCT is applied, so an address reached through more than one matching
                // join combination can appear more than once.
                Command.CommandText = "SELECT ADDRESSES.*,TREENODES.Handle, TREENODES.FULL_NAME " +
                                                "FROM ENVIRONMENT_ADDRESSES  " +
                                                        "INNER JOIN ENVIRONMENT ON ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                                                        "INNER JOIN ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS = ADDRESSES.ID " +
                                                        "INNER JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID " +
                                                        "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                                                        "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                                                        "INNER JOIN ADDRESSES_DEVICES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS AND DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE " +
                                                        "INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION=ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND=ADDRESSES.ID_DEVICE_KIND";
                // The FROMDATABANK test is appended while the text still ends with the last ON
                // clause, so it becomes part of that join condition; it has to come before the
                // WHERE text added next.
                if (OnlyFromDataBank)
                {
                    Command.CommandText += " AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1";
                }
                // The two IDs are ints formatted in place; only the property text is a parameter.
                Command.CommandText += " WHERE (DEVICES.ID_MELVETO_DEVICE = " + IDKnownDevice.ToString() +
                                               ") AND (ENVIRONMENT.ID = " + IDEnvironment.ToString() +
                                               ") AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION]=@Property" +
                                               " AND ADDRESSES_DEVICES.SEND_FLAG = 1 ORDER BY Handle,ADDRESSES.[ADDRESS];";
                Command.Parameters.Add(StringParameter("@Property", Property));
                DataReader = Command.ExecuteReader();
                // An empty result leaves ok false, just as an exception does.
                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        Addresses.Add(AddressData(ref DataReader));
                    }
                    ok = true;
                }
                DataReader.Close();
                Connection.Close();
            }
            catch (Exception err)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(99, GetType().Name, "GetAddressByIDEnvironmentAndPropertyIDAndIDKnownDevice exception: ", err.Message);
                }
            }
            finally
            {
                // Runs again here so that an exception between ExecuteReader and the Close calls
                // above still releases the reader and the connection.
                if (DataReader != null)
                    DataReader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return ok;
        }

        /// <summary>
        /// Get the Address by Environment, PropertyID and IDKnownDevice.
        /// </summary>
        /// <param name="IDEnvironment">Environment</param>
        /// <param name="Properties">Properties</param>
        /// <param name="IDKnownDevice">IDKnownDevice</param>
        /// <param name="Addresses">The list of addresses</param>
        /// <returns>The result, it is true if the query was executed whitout exceptions.</returns>
        public bool GetLightAddressByIDEnvironmentAndPropertiesAndIDKnownDevice(int IDEnvironment, List<string> Properties, int IDKnownDevice, out List<WCSPropertyAddress> Addresses)
        {
            // Lighter variant that reads only the property description, instance GUID, address and
            // name into WCSPropertyAddress objects, for several properties at once. FROMDATABANK =
            // 1 is always required. DISTINCT drops rows repeated by the joins. Results are ordered
            // by property and then by address, so rows for one property come together.
            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;

            SqlDataReader DataReader = null;
            bool ok = false;
            Addresses = new List<WCSPropertyAddress>();
            // Properties must not be null, because this line runs before the try and a null list
            // throws to the caller instead of being logged. An empty list is replaced by one empty
            // string so the IN list below is never empty, which SQL rejects as a syntax error; the
            // query then matches only an empty description.
            List<string> propertyValues = Properties.Count > 0 ? Properties : new List<string> { string.Empty };
            // Builds one placeholder per property; for example, two properties give
            // "@Property0,@Property1".
            string cond = string.Join(",", propertyValues.Select((p, i) => "@Property" + i.ToString()));
            try
            {
                Connection.ConnectionString = this._connectionString;
                Command = new SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();
                Command.CommandText = "SELECT distinct MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] as PROPERTY, ADDRESSES.INSTANCEGUID, ADDRESSES.ADDRESS,addresses.NAME " +
                                                "FROM ENVIRONMENT_ADDRESSES  " +
                                                        "INNER JOIN ENVIRONMENT ON ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT = ENVIRONMENT.ID " +
                                                        "INNER JOIN ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS = ADDRESSES.ID " +
                                                        "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT " +
                                                        "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
                                                        "INNER JOIN ADDRESSES_DEVICES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS AND DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE " +
                                                        "INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION=ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND=ADDRESSES.ID_DEVICE_KIND" +
                                                        " AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1";

                Command.CommandText += " WHERE (DEVICES.ID_MELVETO_DEVICE = " + IDKnownDevice.ToString() +
                                               ") AND (ENVIRONMENT.ID = " + IDEnvironment.ToString() +
                                               ") AND " +
                                               " (MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] in (" + cond +
                                               ")) AND ADDRESSES_DEVICES.SEND_FLAG = 1 " +
                                               " ORDER BY MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION], ADDRESSES.[ADDRESS];";
                // Parameter i pairs with placeholder i in cond; both come from propertyValues, so
                // their counts match.
                for (int i = 0; i < propertyValues.Count; i++)
                {
                    Command.Parameters.Add(StringParameter("@Property" + i.ToString(), propertyValues[i]));
                }
                DataReader = Command.ExecuteReader();
                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        // Each row is built directly from the reader into a WCSPropertyAddress
                        // rather than through AddressData.
                        Addresses.Add(new WCSPropertyAddress(ref DataReader));
                    }
                    ok = true;
                }
                DataReader.Close();
                Connection.Close();
            }
            catch (Exception err)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(99, GetType().Name, "GetLightAddressByIDEnvironmentAndPropertiesAndIDKnownDevice exception: ", err.Message);
                }
            }
            finally
            {
                if (DataReader != null)
                    DataReader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return ok;
        }

        /// <summary>
        /// Finds, in one environment, the addresses whose device link carries the property
        /// described by Property for known devices of the given DeviceFamily. The query starts from
        /// KNOWN_DEVICES and their MELVETO_DEVICE_DEVICE_KIND rows, walks to the devices of those
        /// known devices placed in IDEnvironment, then to their address links with the same
        /// PROPERTY_IDENTIFICATION and SEND_FLAG = 1. The environment filter sits in a join
        /// condition and the family filter sits in the WHERE.
        /// </summary>
        public bool GetAddressByIDEnvironmentAndPropertyAndDeviceFamily(int IDEnvironment, string Property, BIG.Static.Enum.DeviceFamily DeviceFamily, out List<BIGAddressDB> Addresses, bool OnlyFromDatabank = true)
        {
            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;

            SqlDataReader DataReader = null;
            bool ok = false;
            Addresses = new List<BIGAddressDB>();
            try
            {
                Connection.ConnectionString = this._connectionString;
                Command = new SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();
                // Columns are qualified with ADDRESSES because KNOWN_DEVICES, DEVICES and
                // ADDRESSES all have an ID column in this join. DISTINCT collapses rows that the
                // joins repeat.
                Command.CommandText = "SELECT distinct [ADDRESSES].[ID],CHECK_RECEIVED_SAME_VALUE,[MAX_NOT_RECEIVED_TIME],[NOT_RECEIVED_NOTIFICATION],IDMQTT_DEVICE_KIND, IDAPI_DEVICE_KIND, TREENODES.FULL_NAME, ADDRESSES.CounterMaster,[ADDRESSES].UPDATED_BY_RELATED_ADDRESS,[ADDRESSES].[ADDRESS],[ADDRESSES].[INSTANCEGUID],[ADDRESSES].[NAME],[ADDRESSES].[ACTIVE],[ADDRESSES].[DISPLAYED],[ADDRESSES].[CENTRALFUNCTION],[ADDRESSES].[ID_STATE_ADDRESS],[ADDRESSES].[ID_ALARM],[ADDRESSES].[LOGREQUIRED],[ADDRESSES].[UPDATED],[ADDRESSES].[DELETED],[ADDRESSES].[READINTERVAL],[ADDRESSES].[SERVICEREAD],[ADDRESSES].[PRIORITY],[ADDRESSES].[ID_DEVICE_KIND],[ADDRESSES].[READONLY],[ADDRESSES].[REQUIRE_CONFIRMATION], CONVERT(VARCHAR(MAX), [ADDRESSES].[RELATED_ADDRESSES]) as [RELATED_ADDRESSES],[ADDRESSES].[SWRESPONSE],[ADDRESSES].[INSTANCEGUIDSWRESPONSE],[ADDRESSES].[ADDRESSSWRESPONSE],[ADDRESSES].[SWRESPONSECASE],[ADDRESSES].[USERNAME],[ADDRESSES].[TIMESTAMP],[ADDRESSES].[RESTORE_CASE],[ADDRESSES].[LASTVALUE],[ADDRESSES].[LASTVALUE_TIMESTAMP],[ADDRESSES].[ID_MEASURE_UNIT],[ADDRESSES].[LOG_ON_VALUE_MIN_CHANGE],[ADDRESSES].[LOG_ON_SECONDS_ELAPSED],[ADDRESSES].[USER_LOCKED],[ADDRESSES].[LASTTECHVALUE],[ADDRESSES].[MODBUS_RANGE_ID],[ADDRESSES].[SEND_ON_VALUE_MIN_CHANGE],[ADDRESSES].[SEND_ON_SECONDS_ELAPSED],[ADDRESSES].[AUTOMATIC_READINTERVAL],[ADDRESSES].[IsVariable],[ADDRESSES].[MAX_ALLOWED_VALUE],[ADDRESSES].[MIN_ALLOWED_VALUE],[ADDRESSES].[MAX_ALLOWED_VALUE_LOG],[ADDRESSES].[MIN_ALLOWED_VALUE_LOG],[ADDRESSES].[LOG_OFFSET],[ADDRESSES].[RESTORE_AFTER_RESET],[ADDRESSES].[COUNTER_KIND],[ADDRESSES].[FACTOR],[ADDRESSES].[OFFSET], TREENODES.Handle, ADDRESSES.ISCOUNTER , [ADDRESSES].REFERENCE_USER_VALUE, [ADDRESSES].USER_OFFSET_LOWER, [ADDRESSES].USER_OFFSET_GREATER " +
                                                "FROM KNOWN_DEVICES  " +
                               "INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE=KNOWN_DEVICES.ID AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION]=@Property ";
                // The @Property placeholder sits in the ON clause of the first join, so catalogue
                // rows with a different description are dropped before the later joins.
                Command.Parameters.Add(StringParameter("@Property", Property));

                // Must be appended right after the MELVETO_DEVICE_DEVICE_KIND ON clause it
                // extends, and before the next join text.
                if (OnlyFromDatabank)
                    Command.CommandText += " AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1";

                // Follows the known device to its DEVICES rows, keeps those placed in
                // IDEnvironment, and matches each device's address links on the same
                // PROPERTY_IDENTIFICATION as the catalogue row.
                Command.CommandText += "INNER JOIN DEVICES ON DEVICES.ID_MELVETO_DEVICE=MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE " +
                                                "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE=DEVICES.ID AND ENVIRONMENT_DEVICES.ID_ENVIRONMENT=" + IDEnvironment.ToString() + " " +
                                                "INNER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.ID_DEVICE=ENVIRONMENT_DEVICES.ID_DEVICE AND ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION=MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION " +
                                                "INNER JOIN ADDRESSES ON ADDRESSES_DEVICES.ID_ADDRESS=ADDRESSES.ID " +
                                                "INNER JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID";

                // DeviceFamily goes into the SQL as its underlying int value.
                Command.CommandText += " WHERE DEVICE_FAMILY=" + ((int)DeviceFamily).ToString() + " AND ADDRESSES_DEVICES.SEND_FLAG=1 ORDER BY Handle,ADDRESSES.[ADDRESS];";

                DataReader = Command.ExecuteReader();
                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        Addresses.Add(AddressData(ref DataReader));
                    }
                    ok = true;
                }
                DataReader.Close();
                Connection.Close();
            }
            catch (Exception err)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(99, GetType().Name, "GetAddressByIDEnvironmentAndPropertyAndDeviceFamily exception: ", err.Message);
                }
            }
            finally
            {
                if (DataReader != null)
                    DataReader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return ok;
        }

        /// <summary>
        /// Get the IaddressQD of the addresses in a Device level and one Kind Level.
        /// </summary>
        /// <param name="IDEnvironment"></param>
        /// <param name="IDDeviceKind"></param>
        /// <returns></returns>
        public bool GetAddressByIDEnvironmentAndIDDeviceKind(int IDEnvironment, int IDDeviceKind, out List<BIGAddressDB> Addresses)
        {
            // Returns the addresses of one device kind that are linked to IDEnvironment, with
            // their tree handle and full name. Both filters are ints interpolated into the SQL:
            // the environment condition lives in the join and the kind condition in the WHERE. The
            // INNER JOIN to TREENODES drops addresses without a tree node, and an empty result
            // gives false.
            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;

            SqlDataReader DataReader = null;
            bool ok = false;
            Addresses = new List<BIGAddressDB>();
            try
            {
                Connection.ConnectionString = this._connectionString;
                Command = new SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();
                // No DISTINCT is applied, so an address with several tree nodes yields one row per
                // node.
                Command.CommandText = $"SELECT Addresses.*,TREENODES.Handle, TREENODES.FULL_NAME FROM Addresses " +
                    $"INNER JOIN TREENODES ON TREENODES.ID_ADDRESS = Addresses.ID " +
                    $"INNER JOIN Environment_Addresses ON Environment_Addresses.ID_Address=Addresses.ID AND Environment_Addresses.ID_Environment={IDEnvironment} " +
                    $"WHERE ID_Device_Kind={IDDeviceKind} ORDER BY Handle,ADDRESSES.[ADDRESS]";

                DataReader = Command.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        Addresses.Add(AddressData(ref DataReader));
                    }
                    ok = true;
                }
                DataReader.Close();
                Connection.Close();
            }
            catch (Exception err)
            {
                if (this._bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetAddressByIDEnvironmentAndIDKnownDevice exception: ", err.Message);
                }
            }
            finally
            {
                if (DataReader != null)
                    DataReader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return ok;
        }

        /// <summary>
        /// Get the addresses of a known device.
        /// </summary>
        /// <param name="IDEnvironment"></param>
        /// <param name="IDDevice"></param>
        /// <returns></returns>
        public bool GetAddressByIDEnvironmentAndIDDevice(int IDEnvironment, int IDDevice, out List<BIGAddressDB> Addresses)
        {
            // Returns the addresses linked both to IDEnvironment and to IDDevice. The DISTINCT IN
            // subquery picks the address IDs, so the two link tables cannot multiply rows. The
            // outer query then adds tree handle and full name through an INNER JOIN, which leaves
            // out addresses that have no tree node.
            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;

            SqlDataReader DataReader = null;
            bool ok = false;
            Addresses = new List<BIGAddressDB>();
            try
            {
                Connection.ConnectionString = this._connectionString;
                Command = new SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();
                Command.CommandText = $"SELECT ADDRESSES.*,TREENODES.Handle, TREENODES.FULL_NAME FROM ADDRESSES INNER JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID WHERE " +
                    $"ADDRESSES.ID IN (SELECT DISTINCT ADDRESSES.ID " +
                    $"FROM ADDRESSES INNER JOIN ENVIRONMENT_ADDRESSES ON ADDRESSES.ID=ENVIRONMENT_ADDRESSES.ID_ADDRESS AND ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT={IDEnvironment} " +
                    $"INNER JOIN ADDRESSES_DEVICES ON ADDRESSES.ID=ADDRESSES_DEVICES.ID_ADDRESS AND ADDRESSES_DEVICES.ID_DEVICE={IDDevice}) " +
                    $"ORDER BY Handle,ADDRESSES.[ADDRESS];";

                // Rows arrive ordered by Handle and then by ADDRESS, the same order the other
                // lookups use.
                DataReader = Command.ExecuteReader();

                if (DataReader.HasRows)
                {
                    while (DataReader.Read())
                    {
                        Addresses.Add(AddressData(ref DataReader));
                    }
                    ok = true;
                }
                DataReader.Close();
                Connection.Close();
            }
            catch (Exception err)
            {
                if (this._bigLogger != null)
                {
                    this._bigLogger.Log(99, GetType().Name, "GetAddressByIDEnvironmentAndIDDevice exception: ", err.Message);
                }
            }
            finally
            {
                if (DataReader != null)
                    DataReader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return ok;
        }
        #endregion
    }
}

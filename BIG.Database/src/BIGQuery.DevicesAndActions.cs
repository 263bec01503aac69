/*
 * Reads devices, known device models, bus addresses and device actions from SQL Server and turns
 * them into lists of domain objects or a single manufacturer-system value. Most methods open their
 * own SqlConnection from _connectionString and close the reader and connection in finally. The ref
 * SqlConnection overloads use the caller's open connection and leave it open. Failures are logged
 * through _bigLogger when one is set and come back as false or Undefined instead of being thrown.
 * Single-item lookups build a WHERE fragment, call the list queries and take element 0.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Appends the kind's integer value to the clause for GetCommunicationsByWhereClause; the
        /// fragment already ends with its own semicolon.
        /// </summary>
        public bool GetCommunicationsByKind(Static.Enum.Communications_Kind Kind, out List<BIGCommunicationsDB> Communications)
        {
            return GetCommunicationsByWhereClause(" COMMUNICATIONS.KIND = " + ((int)Kind).ToString() + ";", out Communications);
        }

        /// <summary>
        /// Restituisce lo standard dei dispositovi del gateway passato in input relativo all'accesso in tutta l'installazione compatibile con la lettura per il lettore di carte in Keypad
        /// </summary>
        public Static.Enum.ManufacturerSystem GetAccessManufacturerSystemByInstanceGUID(string InstanceGUID)
        {
            // Starts as Undefined, so the no-rows path and the exception path both return
            // Undefined.
            Static.Enum.ManufacturerSystem Result = Static.Enum.ManufacturerSystem.Undefined;
            SqlConnection cn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader drDevices = null;

            cn.ConnectionString = _connectionString;
            cmd = new SqlCommand();
            cmd.Connection = cn;
            cmd.CommandType = CommandType.Text;

            try
            {
                cn.Open();
                // Collects the distinct manufacturer systems of this instance's access-related
                // device families: locks, card readers, cylinders, CSX05/06/07, PIN readers, other
                // card readers and REG15. Only the family numbers come from enum casts; the GUID
                // goes in as a parameter.
                cmd.CommandText = "SELECT DISTINCT KNOWN_DEVICES.MANUFACTURER_SYSTEM FROM DEVICES INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID WHERE DEVICES.INSTANCEGUID=@InstanceGUID  AND (KNOWN_DEVICES.DEVICE_FAMILY=" 
                    + ((int)Static.Enum.DeviceFamily.Lock).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" 
                    + ((int)Static.Enum.DeviceFamily.CardReader).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                    + ((int)Static.Enum.DeviceFamily.Cylinder).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                    + ((int)Static.Enum.DeviceFamily.CSX05).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                    + ((int)Static.Enum.DeviceFamily.CSX06).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                    + ((int)Static.Enum.DeviceFamily.CSX07).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                    + ((int)Static.Enum.DeviceFamily.PinCodeReader).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                     + ((int)Static.Enum.DeviceFamily.CardReaderOther).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                    + ((int)Static.Enum.DeviceFamily.REG15).ToString() + ");";
                // A null InstanceGUID is sent as an empty string, so it can only match rows whose
                // INSTANCEGUID is empty.
                cmd.Parameters.AddWithValue("@InstanceGUID", InstanceGUID ?? "");
                drDevices = cmd.ExecuteReader();
                if (drDevices.HasRows)
                {
                    // The first row fixes Result, and every later row is checked against that
                    // value only, not against the other later rows.
                    bool isFirstRow = true;
                    while (drDevices.Read())
                    {
                        if (isFirstRow)
                        {
                            // A NULL MANUFACTURER_SYSTEM makes Convert.ToInt32 throw on DBNull;
                            // the catch below then returns Undefined.
                            Result = (Static.Enum.ManufacturerSystem)Convert.ToInt32(drDevices["MANUFACTURER_SYSTEM"]);
                        }
                        else
                        {
                            Static.Enum.ManufacturerSystem ManufacturerSystem = (Static.Enum.ManufacturerSystem)Convert.ToInt32(drDevices["MANUFACTURER_SYSTEM"]);
                            // The first incompatible value turns the result into Mixed and stops
                            // reading. With first row A, then B compatible with A, then C not
                            // compatible with A, the result is Mixed. The query has no ORDER BY,
                            // so when all values are compatible the value kept is whichever row
                            // the server sends first.
                            if (!Static.AccessControl.ManufacturerSystemsCompatible(Result, ManufacturerSystem))
                            {
                                Result = Static.Enum.ManufacturerSystem.Mixed;
                                break;
                            }
                        }
                        isFirstRow = false;
                    }
                }
                else
                    Result = Static.Enum.ManufacturerSystem.Undefined;

                // Any result in the keypad-compatible set is folded into
                // MelvetoSystemNewKeypadAccess. That includes Mixed or Undefined if the set lists
                // them.
                if (AccessControl.CompatibleAccessManufacturerSystemKeypad.Contains(Result))
                    Result = Static.Enum.ManufacturerSystem.MelvetoSystemNewKeypadAccess;
            }
            catch (Exception ex)
            {
                // Any failure while opening, querying or casting discards a value already set and
                // returns Undefined, after logging when a logger exists.
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetAccessManufacturerSystemByInstanceGUID , exception: ", ex.Message);
                Result = Static.Enum.ManufacturerSystem.Undefined;
            }
            finally
            {
                // The reader is closed before the connection; the connection is closed only if it
                // got past Closed.
                if (drDevices != null)
                    drDevices.Close();
                if (cn != null)
                {
                    if (cn.State != ConnectionState.Closed)
                        cn.Close();
                }
            }
            return Result;
        }

        /// <summary>
        /// Restituisce lo standard dei dispositovi del gateway passato in input tenendo conto di tutta l'installazione relativa a questo gateway
        /// </summary>
        public Static.Enum.ManufacturerSystem GetManufacturerSystemByInstanceGUID(string InstanceGUID)
        {
            // Unlike the access variant, this one looks at every non-gateway device. Any second
            // distinct value means Mixed, with no compatibility check and no keypad folding.
            Static.Enum.ManufacturerSystem Result = Static.Enum.ManufacturerSystem.Undefined;
            SqlConnection cn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader drDevices = null;

            cn.ConnectionString = _connectionString;
            cmd = new SqlCommand();
            cmd.Connection = cn;
            cmd.CommandType = CommandType.Text;

            try
            {
                cn.Open();
                // Gateway-family devices are left out, so a gateway's own model never affects the
                // result.
                cmd.CommandText = "SELECT DISTINCT KNOWN_DEVICES.MANUFACTURER_SYSTEM FROM DEVICES INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID WHERE DEVICES.INSTANCEGUID=@InstanceGUID AND KNOWN_DEVICES.DEVICE_FAMILY<>" + ((int)Static.Enum.DeviceFamily.Gateway).ToString() + ";";
                cmd.Parameters.AddWithValue("@InstanceGUID", InstanceGUID ?? "");
                drDevices = cmd.ExecuteReader();
                if (drDevices.HasRows)
                {
                    bool isFirstRow = true;
                    while (drDevices.Read())
                    {
                        if (isFirstRow)
                        {
                            Result = (Static.Enum.ManufacturerSystem)Convert.ToInt32(drDevices["MANUFACTURER_SYSTEM"]);
                        }
                        else
                        {
                            // Because of DISTINCT, a second row can only be a different value. Two
                            // devices of one system plus one device of another give two rows and
                            // so Mixed.
                            Result = Static.Enum.ManufacturerSystem.Mixed;
                            break;
                        }
                        isFirstRow = false;
                    }
                }
                else
                    Result = Static.Enum.ManufacturerSystem.Undefined;

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetManufacturerSystemByInstanceGUID , exception: ", ex.Message);
                Result = Static.Enum.ManufacturerSystem.Undefined;
            }
            finally
            {
                if (drDevices != null)
                    drDevices.Close();
                if (cn != null)
                {
                    if (cn.State != ConnectionState.Closed)
                        cn.Close();
                }
            }
            return Result;
        }

        /// <summary>
        /// Restituisce lo standard di un dispositovo al suo indirizzo di bus
        /// </summary>
        public Static.Enum.ManufacturerSystem GetManufacturerSystemByAddress(string InstanceGUID, string Address)
        {
            // Follows ADDRESSES → ADDRESSES_DEVICES → DEVICES → KNOWN_DEVICES for one bus address
            // of one instance.
            Static.Enum.ManufacturerSystem Result = Static.Enum.ManufacturerSystem.Undefined;
            SqlConnection cn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader drDevices = null;

            cn.ConnectionString = _connectionString;
            cmd = new SqlCommand();
            cmd.Connection = cn;
            cmd.CommandType = CommandType.Text;

            try
            {
                cn.Open();
                // There is no DISTINCT here, so two devices linked to the same address give two
                // rows, and the loop returns Mixed even when both have the same system.
                cmd.CommandText = "select KNOWN_DEVICES.MANUFACTURER_SYSTEM " +
                    " from ADDRESSES " +
                    " inner join ADDRESSES_DEVICES on ADDRESSES_DEVICES.ID_ADDRESS = ADDRESSES.ID " +
                    " inner join devices on ADDRESSES_DEVICES.ID_DEVICE = DEVICES.id " +
                    " inner join KNOWN_DEVICES on DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.id " +
                    " where ADDRESSES.INSTANCEGUID = @InstanceGUID AND ADDRESSES.ADDRESS = @Address";
                // Null GUID or address is sent as an empty string, which matches only empty column
                // values.
                cmd.Parameters.AddWithValue("@InstanceGUID", InstanceGUID ?? "");
                cmd.Parameters.AddWithValue("@Address", Address ?? "");
                drDevices = cmd.ExecuteReader();
                if (drDevices.HasRows)
                {
                    bool isFirstRow = true;
                    while (drDevices.Read())
                    {
                        if (isFirstRow)
                        {
                            Result = (Static.Enum.ManufacturerSystem)Convert.ToInt32(drDevices["MANUFACTURER_SYSTEM"]);
                        }
                        else
                        {
                            Result = Static.Enum.ManufacturerSystem.Mixed;
                            break;
                        }
                        isFirstRow = false;
                    }
                }
                else
                    Result = Static.Enum.ManufacturerSystem.Undefined;

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetManufacturerSystemByAddress , exception: ", ex.Message);
                Result = Static.Enum.ManufacturerSystem.Undefined;
            }
            finally
            {
                if (drDevices != null)
                    drDevices.Close();
                if (cn != null)
                {
                    if (cn.State != ConnectionState.Closed)
                        cn.Close();
                }
            }
            return Result;
        }


        /// <summary>
        /// Reads the TRUECOMMANDS text of one device action and splits it into entries. For each
        /// entry it fetches the METHODS and STATES columns of the addressed device kind, in every
        /// language column, and wraps the result in a BIGCommand.
        /// </summary>
        public bool GetCommandsByIdDeviceAction(int IDDeviceAction, string UserLanguage, out List<BIGCommand> Commands)
        {
            bool Result = false;
            SqlConnection cn = new SqlConnection();

            SqlDataReader drDevicesActions = null;
            SqlCommand cmd;
            SqlDataReader drBuffer = null;
            string sCommands = "";
            string[] vsCommands = new string[] { };
            string[] vsSingleCommand = new string[] { };
            string sGatewayInstanceGUID = "";
            string sCommand = "";

            // Commands is set before the try so the out value is never null. After a failure it
            // keeps the commands built so far.
            Commands = new List<BIGCommand>();
            try
            {
                Commands.Clear();
                SqlCommand cmdDevicesActions = new SqlCommand();
                cn.ConnectionString = _connectionString;
                cmdDevicesActions.Connection = cn;
                cmdDevicesActions.CommandType = CommandType.Text;
                // One connection serves both the action lookup and the per-entry lookups.
                cn.Open();

                cmd = new SqlCommand();
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;

                cmdDevicesActions.CommandText = "SELECT TRUECOMMANDS FROM DEVICES_ACTIONS WHERE ID = " + IDDeviceAction.ToString();
                drDevicesActions = cmdDevicesActions.ExecuteReader();
                if (drDevicesActions.HasRows)
                {
                    // If several rows came back, the last non-NULL TRUECOMMANDS wins; a NULL
                    // leaves sCommands empty.
                    while (drDevicesActions.Read())
                    {
                        if (!DBNull.Value.Equals(drDevicesActions["TRUECOMMANDS"]))
                            sCommands = Conversion.SQLToStr(Convert.ToString(drDevicesActions["TRUECOMMANDS"]));
                    }
                    Result = true;
                }
                // The first reader must be closed before cmd runs a reader on the same connection.
                if (drDevicesActions != null)
                {
                    if (!drDevicesActions.IsClosed)
                        drDevicesActions.Close();
                }
                // An empty or NULL command text returns false even when the action row exists,
                // because the true set above is overwritten.
                if (sCommands != "")
                {
                    // Entries are separated by '|'. Each entry has the shape GUID_address words…
                    // last. For "g_A1 ON 1" the GUID is "g", the address "A1", the command "ON"
                    // and the last token "1".
                    vsCommands = sCommands.Split(new char[] { '|' });
                    cmd.CommandText = "";
                    for (int i = 0; i < vsCommands.Length; i++)
                    {
                        // Only the text before the first '_' is taken as the gateway GUID.
                        vsSingleCommand = vsCommands[i].Split(new char[] { '_' });
                        sGatewayInstanceGUID = vsSingleCommand[0];
                        // The remaining parts are rejoined with '_' so underscores inside the
                        // address or command survive, then split on spaces. Token 0 is the address
                        // and the final token is passed separately.
                        vsSingleCommand = String.Join("_", vsSingleCommand.Skip(1).ToArray()).Split(new char[] { ' ' });
                        // With exactly three tokens the middle one is the command. Otherwise the
                        // tokens between the first and the last are joined: "A1 SET LEVEL 50"
                        // gives "SET LEVEL". With one or two tokens the command is empty, and with
                        // one token the address and the last token are the same string.
                        if (vsSingleCommand.Length == 3)
                            sCommand = vsSingleCommand[1];
                        else
                        {
                            sCommand = "";
                            for (int j = 1; j < (vsSingleCommand.Length - 1); j++)
                            {
                                sCommand += vsSingleCommand[j] + " ";
                            }
                        }
                        // The SELECT is appended to CommandText and the parameters accumulate with
                        // an index suffix so their names never collide. As a result, execution i
                        // runs all i+1 SELECTs, and the reader starts at entry 0's result set.
                        cmd.CommandText += " SELECT [METHODS],[METHODS_1031],[METHODS_1033],[METHODS_1034],[METHODS_1036],[STATES],[STATES_1031],[STATES_1033],[STATES_1034],[STATES_1036] FROM [ADDRESSES] LEFT OUTER JOIN [DEVICE_KINDS] ON [DEVICE_KINDS].[ID]=[ADDRESSES].[ID_DEVICE_KIND] WHERE ADDRESSES.INSTANCEGUID = @InstanceGUID" + i.ToString() + " and ADDRESSES.ADDRESS = @Address" + i.ToString();
                        cmd.Parameters.AddWithValue("@InstanceGUID" + i.ToString(), sGatewayInstanceGUID);
                        cmd.Parameters.AddWithValue("@Address" + i.ToString(), vsSingleCommand[0]);

                        // The previous buffer reader is closed before the next ExecuteReader on
                        // the shared connection. The final one stays open until the connection
                        // closes in finally.
                        if (drBuffer != null)
                            drBuffer.Close();
                        drBuffer = cmd.ExecuteReader();
                        // BIGCommand receives the reader by ref, along with the address token, the
                        // GUID, the last token and the command text with its trailing space
                        // trimmed.
                        Commands.Add(new BIGCommand(UserLanguage, ref drBuffer, vsSingleCommand[0], sGatewayInstanceGUID, vsSingleCommand[vsSingleCommand.Length - 1], sCommand.Trim()));
                    }
                    Result = true;
                }
                else
                    Result = false;
            }
            catch (Exception ex)
            {
                // On any failure the method returns false after logging.
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetDevicesActionsByIdDevice , exception: ", ex.Message);
                Result = false;
            }
            finally
            {
                if (drDevicesActions != null)
                {
                    if (!drDevicesActions.IsClosed)
                        drDevicesActions.Close();
                }
                if (cn != null)
                {
                    if (cn.State != ConnectionState.Closed)
                        cn.Close();
                }
            }
            return Result;
        }
        /// <summary>
        /// Builds the filter from two optional parts: ID_DEVICE when IdDevice &gt;= 0, and the raw
        /// Where text joined with "and". IdDevice 7 with Where "CARD_TYPE=1" gives "… where
        /// ID_DEVICE = 7 and CARD_TYPE=1". IdDevice -1 with an empty Where reads every row.
        /// </summary>
        public bool GetDevicesActionsByIdDevice(int IdDevice, string Where, out List<BIGDevicesActionsDB> DevicesActions)
        {
            bool Result = false;
            SqlConnection cn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;
            string localWhere = "";

            DevicesActions = new List<BIGDevicesActionsDB>();
            try
            {
                DevicesActions.Clear();
                cmd = new SqlCommand();
                cn.ConnectionString = _connectionString;
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cn.Open();

                cmd.CommandText = "SELECT * FROM DEVICES_ACTIONS ";
                if (IdDevice >= 0)
                    localWhere = localWhere + " ID_DEVICE = " + IdDevice.ToString();

                // A null Where counts as non-empty here. With IdDevice >= 0 the text then ends in
                // " and ", the command fails and the method logs and returns false.
                if (Where != "")
                {
                    if (localWhere != "")
                        localWhere += " and ";
                    localWhere += Where;
                }

                if (localWhere != "")
                    cmd.CommandText = cmd.CommandText + " where " + localWhere;

                dr = cmd.ExecuteReader();
                // false covers both no matching rows and a failure.
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        DevicesActions.Add(DeviceActionData(ref dr));
                    }
                    Result = true;
                }
                else
                    Result = false;
                // Closed here on success; finally closes them again only if they are still open.
                dr.Close();
                cn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetDevicesActionsByIdDevice , exception: ", ex.Message);
                Result = false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                        dr.Close();
                }
                if (cn != null)
                {
                    if (cn.State != ConnectionState.Closed)
                        cn.Close();
                }
            }
            return Result;
        }

        /// <summary>
        /// Matches one device's action on four integer columns. If several rows match,
        /// DevicesActions ends up as the last row read. It stays null when the method returns
        /// false.
        /// </summary>
        public bool GetDevicesActionsByIDDeviceCardTypeCardDirectionAccessResult(int IDDevice, Static.Enum.CardType CardType, Static.Enum.MelvetoWCS_AccessControlResult CardDirection, Static.Enum.MelvetoWCS_AccessControlResult AccessResult, out BIGDevicesActionsDB DevicesActions)
        {
            bool Result = false;
            SqlConnection cn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader dr = null;

            DevicesActions = null;
            try
            {
                cmd = new SqlCommand();
                cn.ConnectionString = _connectionString;
                cmd.Connection = cn;
                cmd.CommandType = CommandType.Text;
                cn.Open();

                cmd.CommandText = "SELECT * FROM DEVICES_ACTIONS where ID_DEVICE=" + IDDevice.ToString() + " AND CARD_TYPE = " + ((int)CardType).ToString() + " AND CARD_DIRECTION = " + ((int)CardDirection).ToString() + " AND ACCESS_RESULT=" + ((int)AccessResult).ToString();

                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        DevicesActions = DeviceActionData(ref dr);
                    }
                    Result = true;
                }
                else
                    Result = false;
                dr.Close();
                cn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetDevicesActionsByIDDeviceCardTypeCardDirectionAccessResult , exception: ", ex.Message);
                Result = false;
            }
            finally
            {
                if (dr != null)
                {
                    if (!dr.IsClosed)
                        dr.Close();
                }
                if (cn != null)
                {
                    if (cn.State != ConnectionState.Closed)
                        cn.Close();
                }
            }
            return Result;
        }

        /// <summary>
        /// Passes -1 so only the ID filter applies. A true result means at least one row was read,
        /// so index 0 exists.
        /// </summary>
        public bool GetDeviceActionByID(int ID, out BIGDevicesActionsDB BIGDeviceAction)
        {
            List<BIGDevicesActionsDB> listResult;
            bool result = GetDevicesActionsByIdDevice(-1, " DEVICES_ACTIONS.ID=" + ID.ToString(), out listResult);
            if (result)
            {
                BIGDeviceAction = listResult[0];
                return result;
            }
            else
            {
                BIGDeviceAction = null;
                return result;
            }
        }

        /// <summary>
        /// Opens a private connection and hands it to the ref overload, which returns its own list.
        /// Devices is set first so it is an empty list if opening fails. Errors are logged with the
        /// clause.
        /// </summary>
        public bool GetDevicesByWhereClause(string Where, out List<BIGDeviceDB> Devices)
        {
            bool Result = false;
            SqlConnection cnDevices = new SqlConnection();
            Devices = new List<BIGDeviceDB>();
            try
            {
                cnDevices.ConnectionString = _connectionString;
                cnDevices.Open();
                Result = GetDevicesByWhereClause(ref cnDevices, Where, out Devices);
                cnDevices.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.LogError("WHERE = '" + Where + "', exception: " + ex.Message, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                if (cnDevices != null)
                {
                    if (cnDevices.State != ConnectionState.Closed)
                        cnDevices.Close();
                }
            }

            return Result;
        }

        /// <summary>
        /// Runs on the caller's open connection and leaves it open, closing only its reader. The
        /// Where text is inserted verbatim after WHERE, so a column such as ID that exists in
        /// several joined tables must be table-qualified.
        /// </summary>
        public bool GetDevicesByWhereClause(ref SqlConnection Connection, string Where, out List<BIGDeviceDB> Devices)
        {
            bool Result = false;
            SqlDataReader drDevices = null;

            Devices = new List<BIGDeviceDB>();
            try
            {
                SqlCommand cmdDevices = new SqlCommand();
                cmdDevices.Connection = Connection;
                cmdDevices.CommandType = CommandType.Text;

                // A null or empty Where selects every device that has a known model. Errors logged
                // below show the clause with its "WHERE " prefix.
                if (!String.IsNullOrEmpty(Where))
                    Where = "WHERE " + Where;

                // The inner join drops devices without a KNOWN_DEVICES row. The left joins keep
                // devices that have no default master-function object or no gateway, and those
                // columns are then NULL. The gateway columns are aliased so they read apart from
                // same-named DEVICES columns. Rows come back sorted by PHYSICAL_ADDRESS.
                cmdDevices.CommandText = @"
                    SELECT 
                        DEVICES.*, 
                        KNOWN_DEVICES.DEVICE_FAMILY,
                        KNOWN_DEVICES.PROGRAM_VERSION, 
                        KNOWN_DEVICES.MANUFACTURER_SYSTEM, 
                        KNOWN_DEVICES.MANUFACTURER, 
                        KNOWN_DEVICES.VENDOR, 
                        KNOWN_DEVICES.ORDER_NUMBER_1, 
                        DOUBLE_THERMOSTAT, 
                        KNOWN_DEVICES.DEVICE_TYPE, 
                        GATEWAYS.DESCRIPTION AS GATEWAYS_DESCRIPTION, 
                        GATEWAYS.KIND AS GATEWAYS_KIND
                    FROM DEVICES
                        INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID
                        LEFT JOIN MASTERFUNCTION_OBJECTS ON 
                            MASTERFUNCTION_OBJECTS.ID_DEVICE = DEVICES.ID AND 
                            MASTERFUNCTION_OBJECTS.ID_MASTERFUNCTION = DEVICES.ID_MASTERFUNCTIONDEFAULT
                        LEFT JOIN GATEWAYS ON GATEWAYS.INSTANCEGUID = DEVICES.INSTANCEGUID
                    " + Where + @"
                    ORDER BY PHYSICAL_ADDRESS;";
                drDevices = cmdDevices.ExecuteReader();

                if (drDevices.HasRows)
                {
                    while (drDevices.Read())
                    {
                        Devices.Add(DeviceData(ref drDevices));
                    }
                    Result = true;
                }
            }
            catch (Exception ex)
            {
                // Returns false on failure; Devices keeps any rows read before it.
                if (_bigLogger != null)
                    _bigLogger.LogError("WHERE = '" + Where + "', exception: " + ex.Message, this.GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
            finally
            {
                if (drDevices != null)
                {
                    if (!drDevices.IsClosed)
                        drDevices.Close();
                }
            }

            return Result;
        }

        /// <summary>
        /// Doubles single quotes so the values fit inside SQL string literals, so A'B becomes A''B.
        /// A null value becomes '' and matches only empty columns. On several matches, the lowest
        /// PHYSICAL_ADDRESS wins.
        /// </summary>
        public bool GetDeviceByPhysicalAddress(string InstanceGUID, string PhysicalAddress, out BIGDeviceDB BIGDevice)
        {
            List<BIGDeviceDB> listResult;
            bool result = GetDevicesByWhereClause("DEVICES.INSTANCEGUID='" + InstanceGUID?.Replace("'", "''") + "' AND DEVICES.PHYSICAL_ADDRESS='" + PhysicalAddress?.Replace("'", "''") + "'", out listResult);
            if (result)
            {
                BIGDevice = listResult[0];
                return result;
            }
            else
            {
                BIGDevice = null;
                return result;
            }
        }

        public bool GetDeviceByID(int ID, out BIGDeviceDB BIGDevice)
        {
            List<BIGDeviceDB> listResult;
            bool result = GetDevicesByWhereClause("DEVICES.ID=" + ID.ToString(), out listResult);
            if (result)
            {
                BIGDevice = listResult[0];
                return result;
            }
            else
            {
                BIGDevice = null;
                return result;
            }
        }

        /// <summary>
        /// Selects devices through the ENVIRONMENT_DEVICES link table for one environment.
        /// </summary>
        public bool GetDevicesByIDEnvironment(int EnvironmentID, out List<BIGDeviceDB> DevicesOfEnvironment)
        {
            bool Result = false;
            Result = GetDevicesByWhereClause("DEVICES.ID IN " +
                                                "(SELECT ID_DEVICE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + EnvironmentID.ToString() +
                                                ")",
                                                out DevicesOfEnvironment);
            return Result;

        }

        /// <summary>
        /// Uses the same access-related family set as GetAccessManufacturerSystemByInstanceGUID.
        /// The parentheses keep the OR list together so the environment condition applies to all of
        /// them.
        /// </summary>
        public bool GetAccessControlDevicesByIDEnvironment(int EnvironmentID, out List<BIGDeviceDB> DevicesOfEnvironment)
        {
            bool Result = false;
            Result = GetDevicesByWhereClause("(KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Static.Enum.DeviceFamily.Lock).ToString()
                + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Static.Enum.DeviceFamily.Cylinder).ToString()
                + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Static.Enum.DeviceFamily.CardReader).ToString()
                + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Static.Enum.DeviceFamily.CSX05).ToString()
                + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Static.Enum.DeviceFamily.CSX07).ToString()
                + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Static.Enum.DeviceFamily.CSX06).ToString()
                + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Static.Enum.DeviceFamily.PinCodeReader).ToString()
                + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Static.Enum.DeviceFamily.CardReaderOther).ToString()
                + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)Static.Enum.DeviceFamily.REG15).ToString()
                + ") AND DEVICES.ID IN " +
                                                "(SELECT ID_DEVICE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + EnvironmentID.ToString() +
                                                ")",
                                                out DevicesOfEnvironment);
            return Result;

        }

        /// <summary>
        /// Same filter as the overload below, but runs on the caller's open connection.
        /// </summary>
        public bool GetDevicesByManufacturerSystem(ref SqlConnection Connection, Static.Enum.ManufacturerSystem ManufacturerSystem, out List<BIGDeviceDB> DeviceOfManufacturerSystem)
        {
            bool Result = false;

            Result = GetDevicesByWhereClause(ref Connection, "MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem).ToString(), out DeviceOfManufacturerSystem);
            return Result;

        }
        public bool GetDevicesByManufacturerSystem(Static.Enum.ManufacturerSystem ManufacturerSystem, out List<BIGDeviceDB> DeviceOfManufacturerSystem)
        {
            bool Result = false;

            Result = GetDevicesByWhereClause("MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem).ToString(), out DeviceOfManufacturerSystem);

            return Result;

        }
        /// <summary>
        /// Where is appended after AND without parentheses. Since AND binds tighter than OR, a
        /// fragment "X OR Y" matches Y devices of any system unless the caller wraps it. An empty
        /// Where leaves a dangling AND, and the query fails with false.
        /// </summary>
        public bool GetDevicesByManufacturerSystemAndWhere(Static.Enum.ManufacturerSystem ManufacturerSystem, string Where, out List<BIGDeviceDB> DeviceOfManufacturerSystem)
        {
            bool Result = false;

            Result = GetDevicesByWhereClause("MANUFACTURER_SYSTEM = " + ((int)ManufacturerSystem).ToString() + " AND " + Where, out DeviceOfManufacturerSystem);

            return Result;

        }

        /// <summary>
        /// Delegates with an empty clause and the same family; the result is whatever
        /// GetDevicesByMeInfoByWhereClause returns.
        /// </summary>
        public bool GetDevicesByMeInfo(int IDMelvetoDeviceByMe, out List<BIGByMeDevice> ByMeDevices, Static.Enum.DeviceFamily DeviceFamily)
        {
            bool Result = false;
            Result = GetDevicesByMeInfoByWhereClause(IDMelvetoDeviceByMe, "", out ByMeDevices, DeviceFamily);
            return Result;
        }
    }
}

/*
 * Database access routines that share one query class, each opening its own SqlConnection from
 * _connectionString and closing any reader and connection in a finally block. Exceptions are
 * caught, logged at level 99 through _bigLogger when it is set, and turned into a false, empty,
 * default or null result rather than rethrown. The routines cover an audit trace insert, reading
 * raw PMS requests, reading the server version, choosing a default alarm type for an address,
 * creating alarm logics for alarm addresses, listing reader and holder alarm addresses, wiping
 * most tables, and running caller-supplied queries. CreateAlarmForAlarmAddresses calls
 * GetDefaultTypeAlarmForAddress once per address, ClearDB runs the list built by
 * GetClearDBQueries, and GetSoftwareVersion(out, out) parses the string overload.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Inserts one row into BLACK_BOX describing an action and returns true when the insert ran
        /// without an exception, false otherwise. The five enum arguments are stored as their
        /// integer values and the text arguments go in as parameters.
        /// </summary>
        public bool SaveTrace(string Username, BIG.Static.Enum.BlackBox.Area Area, BIG.Static.Enum.BlackBox.Section Section, BIG.Static.Enum.BlackBox.Category Category, BIG.Static.Enum.BlackBox.SubCategory SubCategory, BIG.Static.Enum.BlackBox.Action Action, string TableName, string QueryExecuted, string Notes, string KeyWords)
        {
            bool bResult = false;
            SqlConnection sqlConn = new SqlConnection();
            try
            {
                sqlConn.ConnectionString = _connectionString;
                SqlCommand updateCommand = new SqlCommand();
                updateCommand.Connection = sqlConn;
                updateCommand.CommandType = CommandType.Text;
                sqlConn.Open();
                // The enum values are cast to int and written into the SQL text, so only numbers
                // reach that part of the statement; the timestamp comes from GETDATE() on the
                // server, not from the client clock.
                updateCommand.CommandText = "INSERT INTO [BLACK_BOX] ([USERNAME],[TIMESTAMP],[AREA],[SECTION],[CATEGORY],[SUBCATEGORY],[ACTION],[TABLE_NAME],[QUERY_EXECUTED],[NOTES],[KEYWORDS]) VALUES (@USERNAME, GETDATE(), " + ((int)Area).ToString() + ", " + ((int)Section).ToString() + ", " + ((int)Category).ToString() + ", " + ((int)SubCategory).ToString() + ", " + ((int)Action).ToString() + ", @TABLE_NAME, @QUERY_EXECUTED, @NOTES, @KEYWORDS);";
                // A null argument is stored as an empty string, because AddWithValue with a null
                // value would leave the parameter without a usable value.
                updateCommand.Parameters.AddWithValue("@USERNAME", Username ?? "");
                updateCommand.Parameters.AddWithValue("@TABLE_NAME", TableName ?? "");
                updateCommand.Parameters.AddWithValue("@QUERY_EXECUTED", QueryExecuted ?? "");
                updateCommand.Parameters.AddWithValue("@NOTES", Notes ?? "");
                updateCommand.Parameters.AddWithValue("@KEYWORDS", KeyWords ?? "");
                // The INSERT returns no result set, so ExecuteScalar's return value is ignored;
                // reaching the next line is what marks success.
                updateCommand.ExecuteScalar();
                bResult = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "SaveTrace", ex.Message);
                bResult = false;
            }
            finally
            {
                // The connection is closed here whether the insert succeeded or threw, so a failed
                // trace never leaves a connection open.
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            return bResult;
        }
        /// <summary>
        /// Returns every PMS_RAW_REQUESTS row, newest first, each built by PMSRawRequestData from
        /// the current reader row.
        /// </summary>
        public List<BIGPMSRawRequestDB> GetPMSRawRequests()
        {
            List<BIGPMSRawRequestDB> PMSRawRequestDBs = new List<BIGPMSRawRequestDB>();
            SqlConnection sqlConn = new SqlConnection();
            SqlDataReader sqlReader = null;
            try
            {
                SqlCommand sqlComm = new SqlCommand();
                sqlConn.ConnectionString = _connectionString;
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                sqlConn.Open();
                // ORDER BY TIMESTAMP DESC puts the most recent request at index 0 of the returned
                // list.
                sqlComm.CommandText = "SELECT ID,REQUEST,TIMESTAMP,HANDLED_TIMESTAMP,EXCEPTION_MESSAGE FROM PMS_RAW_REQUESTS ORDER BY TIMESTAMP DESC;";
                sqlReader = sqlComm.ExecuteReader();
                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        // The reader is passed by ref so PMSRawRequestData reads the row the
                        // reader is positioned on now.
                        PMSRawRequestDBs.Add(PMSRawRequestData(ref sqlReader));
                    }
                }
                sqlReader.Close();
                sqlConn.Close();
            }
            catch (Exception ex)
            {
                // On an exception the list is still returned, holding whatever rows were added
                // before the failure, possibly none.
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetPMSRawRequests, exception: ", ex.Message);
            }
            finally
            {
                if (sqlReader != null)
                {
                    if (!sqlReader.IsClosed)
                        sqlReader.Close();
                }
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            return PMSRawRequestDBs;
        }
        /// <summary>
        /// Fetches a single request of the given PMS kind whose HANDLED flag is 0, or null when
        /// there is none or the query fails.
        /// </summary>
        public BIGPMSRawRequestDB GetFirstPMSRawRequestToHandle(BIG.Static.Enum.PMS PMSKind)
        {
            BIGPMSRawRequestDB PMSRawRequestDB = null;
            SqlConnection sqlConn = new SqlConnection();
            SqlDataReader sqlReader = null;
            try
            {
                SqlCommand sqlComm = new SqlCommand();
                sqlConn.ConnectionString = _connectionString;
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                sqlConn.Open();
                // The enum is cast to its integer value for the PMS_KIND comparison; TOP 1 limits
                // the result to at most one row.
                sqlComm.CommandText = "SELECT TOP 1 ID,REQUEST,TIMESTAMP,HANDLED_TIMESTAMP,EXCEPTION_MESSAGE FROM PMS_RAW_REQUESTS WHERE PMS_KIND=" + ((int)PMSKind).ToString() + " AND HANDLED=0;";
                sqlReader = sqlComm.ExecuteReader();
                if (sqlReader.HasRows)
                {
                    // One Read is enough because TOP 1 returns at most one row; HasRows guards
                    // against reading an empty result.
                    sqlReader.Read();
                    PMSRawRequestDB = PMSRawRequestData(ref sqlReader);
                }
                sqlReader.Close();
                sqlConn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetFirstPMSRawRequestToHandle PMSKind='" + PMSKind.ToString() + "', exception: ", ex.Message);
            }
            finally
            {
                if (sqlReader != null)
                {
                    if (!sqlReader.IsClosed)
                        sqlReader.Close();
                }
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            // Callers must handle null, which covers both "no unhandled request of this kind" and
            // "the query threw".
            return PMSRawRequestDB;
        }
        /// <summary>
        /// Reads compatibility_level from sys.databases for the database named in the query and
        /// converts the scalar text to an int.
        /// </summary>
        public int GetCompatibilityVersion()
        {
            return (Convert.ToInt32(GetScalarRequestValue(@"SELECT compatibility_level FROM sys.databases WHERE name='WCSDB';")));
        }
        /// <summary>
        /// Returns SQL Server's product version string, or an empty string when the query fails.
        /// </summary>
        public string GetSoftwareVersion()
        {
            string scalarString = "";
            SqlConnection sqlConn = new SqlConnection();
            try
            {
                sqlConn.ConnectionString = _connectionString; 
                SqlCommand updateCommand = new SqlCommand();
                {
                    updateCommand.Connection = sqlConn;
                    updateCommand.CommandType = CommandType.Text;
                };
                sqlConn.Open();
                updateCommand.CommandText = @"SELECT SERVERPROPERTY('productversion');";                
                // SERVERPROPERTY('productversion') yields text such as "15.0.2000.5"; if
                // ExecuteScalar returns null, ToString throws and the catch sets the result to "".
                scalarString = updateCommand.ExecuteScalar().ToString();
                sqlConn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetSoftwareVersion", ex.Message);
                scalarString = "";
            }
            finally
            {
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            return scalarString;
        }
        /// <summary>
        /// Splits the version string into major and minor numbers; both stay 0 and false is
        /// returned when the string overload gave an empty string.
        /// </summary>
        public bool GetSoftwareVersion(out int MajorVersion, out int MinorVersion)
        {
            MajorVersion = 0;
            MinorVersion = 0;
            string ScalarResult = GetSoftwareVersion();
            if (ScalarResult.Length > 0)
            {
                // For "15.0.2000.5" the split gives "15", "0", "2000", "5", so MajorVersion
                // becomes 15 and MinorVersion 0; the string is split twice, once per value.
                MajorVersion = Convert.ToInt32(ScalarResult.Split(new Char[] { '.' })[0]);
                MinorVersion = Convert.ToInt32(ScalarResult.Split(new Char[] { '.' })[1]);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Picks a TYPE_ALARM ID for an address by reading the first device property linked to it
        /// and matching the device against known IDs and the property description. Returns 1 when
        /// nothing matches or on error, 0 for gateway-only addresses of a kind with no default.
        /// </summary>
        public int GetDefaultTypeAlarmForAddress(BIG.Database.Classes.BIGAddressDB Address, bool OnlyFromDataBank = true)
        {
            // 1 is the fallback returned when no branch below finds a matching alarm type, when
            // the TYPE_ALARM lookup returns false, and when an exception occurs.
            int ret = 1;
            SqlConnection sqlConn = new SqlConnection();
            List<BIG.Database.Classes.BIGTypeAlarmDB> TypeAlarmDBs = null;
            SqlDataReader sqlReader = null;
            sqlConn.ConnectionString = _connectionString;
            SqlCommand sqlComm = new SqlCommand();
            sqlComm.Connection = sqlConn;
            sqlComm.CommandType = CommandType.Text;
            try
            {
                sqlConn.Open();
                // Joins the address's device links to MELVETO_DEVICE_DEVICE_KIND on property
                // identification, on the address's device kind and on the device's
                // ID_MELVETO_DEVICE; Address must be non-null because its IDDeviceKind and ID are
                // read here.
                sqlComm.CommandText = "SELECT MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE,MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] FROM ADDRESSES_DEVICES INNER JOIN DEVICES ON DEVICES.ID=ADDRESSES_DEVICES.ID_DEVICE INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION=ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND=" + Address.IDDeviceKind.ToString() + " AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE=DEVICES.ID_MELVETO_DEVICE";
                // When OnlyFromDataBank is true, the FROMDATABANK=1 test is appended to the last
                // JOIN's ON clause, which is why it is added before the WHERE text.
                if (OnlyFromDataBank)
                    sqlComm.CommandText += " AND [MELVETO_DEVICE_DEVICE_KIND].FROMDATABANK=1";
                sqlComm.CommandText += " WHERE ADDRESSES_DEVICES.ID_ADDRESS=" + Address.ID.ToString() + ";";
                sqlReader = sqlComm.ExecuteReader();

                if (sqlReader.HasRows)
                {
                    // Only the first returned row is examined; if an address maps to several
                    // properties, the rest are ignored.
                    sqlReader.Read();
                    // The ID is compared against each IDKnowDevice result in turn; the branches
                    // are exclusive, so the first matching device ID decides which descriptions
                    // are checked.
                    int IDMelvetoDevice = Convert.ToInt32(sqlReader["ID_MELVETO_DEVICE"]);

                    // 21457 ReaderPID Alarm 
                    // 14457 ReaderPID Mediaport Alarm 
                    if (IDMelvetoDevice == IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Reader, BIG.Static.Enum.ManufacturerSystem.Residenziale, 21457))
                    {
                        // Within this device, a plate-removal property maps to 'Pericolo di Furto'
                        // and the three numbered alarm properties map to 'Allarme Tecnico'; any
                        // other description leaves ret at 1.
                        if (sqlReader["DESCRIPTION"].ToString() == "ReaderPID_RemovePlate")
                        {
                            // GetTypeAlarmsByWhereClause finds the TYPE_ALARM row by its
                            // description and the first row's ID is used; when the lookup returns
                            // false, ret keeps its previous value.
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Pericolo di Furto'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                        else if (sqlReader["DESCRIPTION"].ToString() == "ReaderPID_Alarm1" || sqlReader["DESCRIPTION"].ToString() == "ReaderPID_Alarm2" || sqlReader["DESCRIPTION"].ToString() == "ReaderPID_Alarm3")
                        {
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Allarme Tecnico'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                    }
                    else if (IDMelvetoDevice == IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Reader, BIG.Static.Enum.ManufacturerSystem.Residenziale, 14457))
                    {
                        // Unlike the first reader branch, this device has no plate-removal case,
                        // so only the three numbered alarm properties lead to 'Allarme Tecnico'.
                        if (sqlReader["DESCRIPTION"].ToString() == "ReaderPID_Alarm1" || sqlReader["DESCRIPTION"].ToString() == "ReaderPID_Alarm2" || sqlReader["DESCRIPTION"].ToString() == "ReaderPID_Alarm3")
                        {
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Allarme Tecnico'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                    }
                    // 14453 HolderPID Alarm
                    else if (IDMelvetoDevice == IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Holder, BIG.Static.Enum.ManufacturerSystem.Residenziale, 14453))
                    {
                        // The holder branch compares against HolderPID names.
                        if (sqlReader["DESCRIPTION"].ToString() == "HolderPID_Alarm1" || sqlReader["DESCRIPTION"].ToString() == "HolderPID_Alarm2" || sqlReader["DESCRIPTION"].ToString() == "HolderPID_Alarm3")
                        {
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Allarme Tecnico'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                    }
                    // 14451 Thermostat_N_Module Alarm
                    else if (IDMelvetoDevice == IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Thermostat, BIG.Static.Enum.ManufacturerSystem.Residenziale, 14451))
                    {
                        // Both thermostat branches below accept the same three alarm descriptions;
                        // the next branch, for a different device ID, uses a different set that
                        // includes floor temperature and general alarms.
                        if (sqlReader["DESCRIPTION"].ToString() == "ThermostatPID_AlarmConfigurationError" || sqlReader["DESCRIPTION"].ToString() == "ThermostatPID_AlarmInitialization" || sqlReader["DESCRIPTION"].ToString() == "ThermostatPID_AlarmLocalConfigurationChange")
                        {
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Allarme Tecnico'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                    }
                    // 14430 Thermostat_N_Plus
                    else if (IDMelvetoDevice == IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Thermostat, BIG.Static.Enum.ManufacturerSystem.Residenziale, 14430))
                    {
                        if (sqlReader["DESCRIPTION"].ToString() == "ThermostatPID_AlarmConfigurationError" || sqlReader["DESCRIPTION"].ToString() == "ThermostatPID_AlarmInitialization" || sqlReader["DESCRIPTION"].ToString() == "ThermostatPID_AlarmLocalConfigurationChange")
                        {
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Allarme Tecnico'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                    }
                    // 2952 Thermostat_N_Driver Alarm
                    else if (IDMelvetoDevice == IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Thermostat, BIG.Static.Enum.ManufacturerSystem.Residenziale, 2952))
                    {
                        // Four descriptions lead to 'Allarme Tecnico' here; note that
                        // ThermostatPID_AlarmInitialization is shared with the two branches above.
                        if (sqlReader["DESCRIPTION"].ToString() == "ThermostatPID_AlarmFloorTemperature" || sqlReader["DESCRIPTION"].ToString() == "ThermostatPID_B_AlarmFloorTemperature" || sqlReader["DESCRIPTION"].ToString() == "ThermostatPID_AlarmInitialization" || sqlReader["DESCRIPTION"].ToString() == "ThermostatPID_AlarmGeneral")
                        {
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Allarme Tecnico'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                    }
                    else if (IDMelvetoDevice == IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Keypad, BIG.Static.Enum.ManufacturerSystem.Residenziale, 21860) || IDMelvetoDevice == IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Keypad, BIG.Static.Enum.ManufacturerSystem.Residenziale, 21840))
                    {
                        // Either of the two keypad device IDs enters this branch, and only the
                        // plate-removal property yields a type, 'Pericolo di Furto'.
                        if (sqlReader["DESCRIPTION"].ToString() == "KeypadPID_RemovePlate")
                        {
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Pericolo di Furto'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                    }
                    else if (IDMelvetoDevice == IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.BlindShutter, BIG.Static.Enum.ManufacturerSystem.Residenziale, 41081))
                    {
                        // This device maps to three types by description: the three wind alarms to
                        // 'Allarme Tecnico', rain to 'Pericolo Allagamento' and frost to 'Allarme
                        // Antigelo'.
                        if (sqlReader["DESCRIPTION"].ToString() == "BlindShutterPID_Alarm1_Wind" || sqlReader["DESCRIPTION"].ToString() == "BlindShutterPID_Alarm2_Wind" || sqlReader["DESCRIPTION"].ToString() == "BlindShutterPID_Alarm3_Wind")
                        {
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Allarme Tecnico'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                        else if (sqlReader["DESCRIPTION"].ToString() == "BlindShutterPID_Alarm_Rain")
                        {
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Pericolo Allagamento'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                        else if (sqlReader["DESCRIPTION"].ToString() == "BlindShutterPID_Alarm_Frost")
                        {
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Allarme Antigelo'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                    }
                    else if(IDMelvetoDevice == IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Dimmer, BIG.Static.Enum.ManufacturerSystem.Residenziale, 1538))
                    {
                        // The three descriptions are compared exactly as written, including the
                        // double underscore in the first one, so a stored name must match them
                        // character for character.
                        if(
                            sqlReader["DESCRIPTION"].ToString() == "DimmerPIDOutputA__OutAlarm" ||
                            sqlReader["DESCRIPTION"].ToString() == "DimmerPID_OutputB_OutAlarm" ||
                            sqlReader["DESCRIPTION"].ToString() == "DimmerPID_OutputB_OutMainFault")
                        {
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Allarme Tecnico'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                    }
                }
                else
                {
                    // Per ora solo gateway
                    BIG.Database.Classes.BIGGatewayDB Gateway = null;
                    // With no device row for the address, the address is looked up as a gateway
                    // through its InstanceGUID.
                    GetGatewayByInstanceGUID(Address.InstanceGUID, out Gateway);
                    // When no gateway is found, ret stays at 1.
                    if (Gateway != null)
                    {
                        // 110 WCS
                        if (Gateway.Kind == BIG.Static.Enum.GatewayKind.WCS)
                        {
                            // Only gateways of this one kind get a default type, 'Allarme
                            // Richiesta Assistenza'; every other gateway kind returns 0.
                            if (GetTypeAlarmsByWhereClause("[DESCRIPTION]='Allarme Richiesta Assistenza'", out TypeAlarmDBs))
                                ret = TypeAlarmDBs[0].ID;
                        }
                        // no default alarm type for other gateways
                        else
                            ret = 0;
                    }
                }
                // The reader is closed before the connection on the normal path; the finally block
                // repeats both closes only if they are still open.
                sqlReader.Close();
                sqlConn.Close();
            }
            catch (Exception ex)
            {
                // Any failure, including a TYPE_ALARM lookup that throws, resets the result to the
                // fallback value 1.
                ret = 1;
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetDefaultTypeAlarmForAddress", ex.Message);
            }
            finally
            {
                if (sqlReader != null)
                {
                    if (!sqlReader.IsClosed)
                        sqlReader.Close();
                }
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            return ret;
        }
        /// <summary>
        /// Creates an ALARM logic with one condition for each alarm address that has none yet, up
        /// to RemainingByLicence of them, and links each address to its new logic. Returns false if
        /// anything throws; logics created before the failure stay saved.
        /// </summary>
        public bool CreateAlarmForAlarmAddresses(string CurrentUserName, string AlarmPrefix, int RemainingByLicence, out bool SendReservedLogicsRefresh)
        {
            bool ret = true;
            SendReservedLogicsRefresh = false;
            try
            {
                List<BIG.Database.Classes.BIGAddressDB> AlarmAddresses;
                List<BIG.Database.Classes.BIGDeviceKindDB> AlarmTypeDeviceKinds;
                // Device kinds are matched by the name 'Allarme'; each matching ID becomes one
                // term of the address filter below.
                GetDeviceKindByWhereClause(" [DEVICE_KINDS].[NAME] = 'Allarme'", out AlarmTypeDeviceKinds); // recupero tutti i device di tipo allarme
                string WhereStr = "(";
                // For kind IDs 3 and 7 the loop builds "( ID_DEVICE_KIND = 3  or  ID_DEVICE_KIND =
                // 7 "; the Length > 1 test puts " or " before every term except the first.
                for (int i = 0; i < AlarmTypeDeviceKinds.Count; i++)
                {
                    if (WhereStr.Length > 1)
                        WhereStr += " or ";
                    WhereStr += " ID_DEVICE_KIND = " + AlarmTypeDeviceKinds[i].ID.ToString() + " ";
                }
                // Keeps addresses with ID_ALARM below 1, skips the fixed instance GUID, and skips
                // any address whose "INSTANCEGUID_ADDRESS" string already appears as Operand1 of a
                // condition comparing with '0' or '1' in a logic of Kind 2 that has exactly one
                // condition.
                WhereStr += ") AND ID_ALARM<1  AND ADDRESSES.INSTANCEGUID <> '11111111-1111-1111-1111-111111111111' " +
                             " AND ADDRESSES.INSTANCEGUID + '_' + ADDRESSES.ADDRESS NOT IN (" +
                             "SELECT[Operand1] FROM BIGLOGIC_CONDITIONS WHERE (Operand2 = '0' OR Operand2 = '1') AND " +
                                "(select count(*) from BIGLOGIC_CONDITIONS as bc2 inner join BIGLOGICS on BIGLOGICS.id = BIGLOGIC_CONDITIONS.ID_BIGLogic  " +
                                     "where BIGLOGIC_CONDITIONS.ID_BIGLogic = bc2.ID_BIGLogic and BIGLOGICS.Kind = 2) = 1)";
                // SendReservedLogicsRefresh becomes true as soon as the address query succeeds,
                // even if it returns no addresses or the licence count stops the loop at once.
                if (GetAddressesByWhereClause(WhereStr, out AlarmAddresses))
                {
                    SendReservedLogicsRefresh = true;
                    for (int i = 0; i < AlarmAddresses.Count; i++)
                    {
                        // RemainingByLicence is a by-value copy, so decrementing it limits this
                        // loop only; with 2 remaining and 5 addresses, 2 logics are created.
                        if (RemainingByLicence <= 0)
                            break;

                        BIG.Database.Classes.BIGDeviceKindDB addressDeviceKind;
                        GetDeviceKindByID(AlarmAddresses[i].IDDeviceKind, out addressDeviceKind);

                        // Each logic receives the logger by ref plus the connection string and
                        // trace flag, so it saves through its own connection.
                        BIG.Database.Classes.BIGLogicDB dB = new Classes.BIGLogicDB(ref _bigLogger, _connectionString, traceActive);
                        dB.Description = AlarmPrefix + AlarmAddresses[i].Name;
                        int HouseEnvironmentVal;
                        // The environment is taken from the first ENVIRONMENT_ADDRESSES row for
                        // the address; when there is none or the value is not a number,
                        // IDEnvironment keeps the object's initial value.
                        if (Int32.TryParse(GetScalarRequestValue("SELECT TOP 1 ID_ENVIRONMENT FROM ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS=" + AlarmAddresses[i].ID.ToString() + ";"), out HouseEnvironmentVal))
                            dB.IDEnvironment = HouseEnvironmentVal;
                        dB.Kind = BIG.Static.Enum.BIGLogicKind.ALARM;
                        dB.GroupID = 0;
                        dB.LogicFunction = "";
                        // GetDefaultTypeAlarmForAddress is called with OnlyFromDataBank left at
                        // true, so only data-bank property mappings are considered.
                        dB.IDTypeAlarm = GetDefaultTypeAlarmForAddress(AlarmAddresses[i]);
                        dB.Log = true;
                        dB.NotificationKind = BIG.Static.Enum.BIGLogicNotificationKind.CYCLIC;
                        // The reset writes "0" back to the same address and instance that
                        // triggered the alarm.
                        dB.ResetAddress = AlarmAddresses[i].Address;
                        dB.ResetInstanceGuid = AlarmAddresses[i].InstanceGUID;
                        dB.ResetValue = "0";
                        dB.Active = true;
                        dB.Updated = true;
                        // The logic is saved first because the condition and the address below
                        // both use dB.ID, which they read after this call.
                        dB.SaveChanges(CurrentUserName);

                        BIG.Database.Classes.BIGLogicConditionDB dbConditon = new Classes.BIGLogicConditionDB(ref _bigLogger, _connectionString, traceActive);
                        dbConditon.IDBigLogic = dB.ID;
                        dbConditon.Kind = BIG.Static.Enum.BIGLogicConditionKind.Standard;
                        dbConditon.Negate = false;
                        dbConditon.Operand1Kind = BIG.Static.Enum.BIGLogicOperandKind.Address;
                        // Operand1 is built from the address and its instance GUID, the same pair
                        // the duplicate filter above compares as "INSTANCEGUID_ADDRESS".
                        dbConditon.Operand1 = BIG.Static.BIG.AddressJoin(AlarmAddresses[i].Address, AlarmAddresses[i].InstanceGUID);
                        dbConditon.Operand2Kind = BIG.Static.Enum.BIGLogicOperandKind.Value;
                        dbConditon.Operand2 = "0";
                        // The condition compares the address value with "0" using the Different
                        // operator, and the reset writes "0" to the same address.
                        dbConditon.Operator = BIG.Static.Enum.BIGLogicOperator.Different;
                        // The condition is saved before the address update, so an address is
                        // linked only after its logic and condition both exist.
                        dbConditon.SaveChanges(CurrentUserName);

                        // Setting IDAlarm makes the ID_ALARM<1 filter skip this address on later
                        // runs, so alarms are not created twice.
                        AlarmAddresses[i].IDAlarm = dB.ID;
                        AlarmAddresses[i].SaveChanges(CurrentUserName, false);
                        // The counter drops only after a full create-and-link cycle, so a thrown
                        // exception does not consume licence count.
                        RemainingByLicence--;
                    }
                }
            }
            catch (Exception ex)
            {
                ret = false;
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "CreateAlarmForAlarmAddresses", ex.Message);
            }
            return ret;
        }
        /// <summary>
        /// Lists the description, address and instance GUID of every known reader and holder device
        /// that has an address linked to its first alarm property. Returns true only when at least
        /// one row was read.
        /// </summary>
        public bool GetMelvetoWCSReaderHolderDateTimeAlarmAddress(out List<BIGReaderHolderDateTimeAlarmAddress> ReaderHolderDateTimeAlarmAddresses)
        {
            bool ret = false;
            SqlConnection sqlConn = new SqlConnection();
            SqlDataReader sqlReader = null;
            sqlConn.ConnectionString = _connectionString;
            SqlCommand sqlComm = new SqlCommand();
            sqlComm.Connection = sqlConn;
            sqlComm.CommandType = CommandType.Text;
            ReaderHolderDateTimeAlarmAddresses = new List<BIGReaderHolderDateTimeAlarmAddress>();
            try
            {
                int MelvetoDeviceReaderResidenzialeStd = IDKnowDevice("MELVETO", Static.Enum.DeviceFamily.Reader, Static.Enum.ManufacturerSystem.Residenziale, 21457); // Reader Residenziale Alarm => ReaderPID_Alarm1
                int MelvetoDeviceReaderResidenzialeMediaport = IDKnowDevice("MELVETO", Static.Enum.DeviceFamily.Reader, Static.Enum.ManufacturerSystem.Residenziale, 14457); // Reader Residenziale Alarm Mediaport => ReaderPID_Alarm1
                int MelvetoDeviceHolderResidenziale = IDKnowDevice("MELVETO", Static.Enum.DeviceFamily.Holder, Static.Enum.ManufacturerSystem.Residenziale, 14453); // Holder => HolderPID_Alarm1
                
                // GetPropertyID resolves, for each device ID, the property identification whose
                // name is given; these values feed the join conditions below.
                int IDReaderDeviceProperty_1 = GetPropertyID(MelvetoDeviceReaderResidenzialeStd, "ReaderPID_Alarm1", true);
                int IDReaderDeviceProperty_2 = GetPropertyID(MelvetoDeviceReaderResidenzialeMediaport, "ReaderPID_Alarm1", true);
                int IDHolderDeviceProperty_1 = GetPropertyID(MelvetoDeviceHolderResidenziale, "HolderPID_Alarm1", true);

                sqlConn.Open();
                // The LEFT OUTER JOIN is followed by an INNER JOIN on ADDRESSES, so only devices
                // with an address linked to the chosen property produce a row.
                sqlComm.CommandText = "SELECT DEVICES.[Description], ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID " +
                                        "FROM DEVICES " +
                                        " LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.ID_DEVICE=DEVICES.ID AND ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION=" + IDReaderDeviceProperty_1.ToString() + 
                                        " INNER JOIN ADDRESSES ON ADDRESSES.ID=ADDRESSES_DEVICES.ID_ADDRESS " + 
                                        " WHERE ID_MELVETO_DEVICE=" + MelvetoDeviceReaderResidenzialeStd.ToString();
                // UNION merges the three per-device selects and also drops duplicate rows that
                // appear in more than one of them.
                sqlComm.CommandText += " UNION " + "SELECT DEVICES.[Description], ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID " +
                                        "FROM DEVICES " +
                                        " LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.ID_DEVICE=DEVICES.ID AND ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION=" + IDReaderDeviceProperty_2.ToString() +
                                        " INNER JOIN ADDRESSES ON ADDRESSES.ID=ADDRESSES_DEVICES.ID_ADDRESS " +
                                        " WHERE ID_MELVETO_DEVICE=" + MelvetoDeviceReaderResidenzialeMediaport.ToString();
                sqlComm.CommandText += " UNION " + "SELECT DEVICES.[Description], ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID " +
                                        "FROM DEVICES " +
                                        " LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.ID_DEVICE=DEVICES.ID AND ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION=" + IDHolderDeviceProperty_1.ToString() +
                                        " INNER JOIN ADDRESSES ON ADDRESSES.ID=ADDRESSES_DEVICES.ID_ADDRESS " +
                                        " WHERE ID_MELVETO_DEVICE=" + MelvetoDeviceHolderResidenziale.ToString();

                sqlReader = sqlComm.ExecuteReader();

                if (sqlReader.HasRows)
                {
                    // Each row is turned into an entry by ReaderHolderDateTimeAlarmAddressData,
                    // which reads the current reader position through the ref argument.
                    while (sqlReader.Read())
                        ReaderHolderDateTimeAlarmAddresses.Add(ReaderHolderDateTimeAlarmAddressData(ref sqlReader));
                    ret = true;
                }
                else
                    ret = false;
                sqlReader.Close();
                sqlConn.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetMelvetoWCSReaderHolderDateTimeAlarmAddress", ex.Message);
                ret = false;
            }
            finally
            {
                if (sqlReader != null)
                {
                    if (!sqlReader.IsClosed)
                        sqlReader.Close();
                }
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            return ret;
        }
        /// <summary>
        /// Deletes data from every table that GetClearDBQueries selects, running the statements one
        /// by one on a single connection. Returns false if the query list could not be built or any
        /// statement throws.
        /// </summary>
        public bool ClearDB()
        {
            bool bResult = false;
            SqlConnection sqlConn = new SqlConnection();
            sqlConn.ConnectionString = _connectionString;
            SqlCommand sqlComm = new SqlCommand();
            sqlComm.Connection = sqlConn;
            sqlComm.CommandType = CommandType.Text;
            try
            {
                List<string> Queries = new List<string>();
                // If building the list fails, nothing is deleted and false is returned.
                if (GetClearDBQueries(out Queries))
                {
                    sqlConn.Open();
                    // Statements run in list order; when one throws, the loop stops, the deletes
                    // already executed stay applied and the rest are skipped.
                    for (int i = 0; i < Queries.Count; i++)
                    {
                        sqlComm.CommandText = Queries[i];
                        sqlComm.ExecuteNonQuery();
                    }
                    sqlConn.Close();
                    bResult = true;
                }
                else
                    bResult = false;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "ClearDB", ex.Message);
                bResult = false;
            }
            finally
            {
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            return bResult;
        }
        /// <summary>
        /// Builds the DELETE statements used by ClearDB: a full delete for every non-system table
        /// not in the keep list, followed by partial deletes for some of the kept tables.
        /// </summary>
        public bool GetClearDBQueries(out List<string> Queries)
        {
            bool bResult = false;
            Queries = new List<string>();
            SqlConnection sqlConn = new SqlConnection();
            SqlDataReader sqlReader = null;
            sqlConn.ConnectionString = _connectionString;
            SqlCommand sqlComm = new SqlCommand();
            sqlComm.Connection = sqlConn;
            sqlComm.CommandType = CommandType.Text;
            try
            {
                // Tables named here are never emptied in full; the last six entries are trimmed by
                // the partial deletes added after the loop instead.
                List<string> NoClear = new List<string>();
                NoClear.Add("DEVICE_KINDS");
                NoClear.Add("FUNCTIONS");
                NoClear.Add("GATEWAYS");
                NoClear.Add("GATEWAYS_RELATIONS");
                NoClear.Add("GATEWAYS_SETTINGS");
                NoClear.Add("IMAGES");
                NoClear.Add("GUI_COMPONENTS");
                NoClear.Add("GUI_COMPONENTS_PROPERTIES");
                NoClear.Add("GUI_PROPERTIES");
                NoClear.Add("GUI_PROPERTY_GROUPS");
                NoClear.Add("KNOWN_DEVICES");
                NoClear.Add("LEVELS_FUNCTIONS");
                NoClear.Add("LEVELS_PROTECTION");
                NoClear.Add("TYPE_ALARM");
                NoClear.Add("TYPE_PERSON");
                NoClear.Add("VERSION");
                NoClear.Add("MELVETO_DEVICE_DEVICE_KIND");
                NoClear.Add("LORA_ADDRESS_DECODING");
                NoClear.Add("TIME_SLOTS");
                NoClear.Add("24_TIME_SLOTS");
                NoClear.Add("USERS_USERGROUPS");
                NoClear.Add("USERS");
                NoClear.Add("USERGROUPS");
                NoClear.Add("MEASURE_UNITS");
                NoClear.Add("SETTINGS");
                NoClear.Add("MQTT_DEVICE_DEVICE_KIND");

                // The table names come back in descending alphabetical order, and the full DELETE
                // statements are queued in that same order.
                sqlConn.Open();
                // tutte le tabelle eccetto quelle di sistema
                sqlComm.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME not like 'sys%' ORDER BY TABLE_NAME DESC;";
                sqlReader = sqlComm.ExecuteReader();
                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        // Names are upper-cased before the lookup because the keep list holds
                        // upper-case names and Contains is case-sensitive.
                        string tableName = sqlReader["TABLE_NAME"].ToString().ToUpper();
                        if (!NoClear.Contains(tableName))
                            Queries.Add("DELETE FROM [" + tableName + "];");
                    }
                }
                sqlReader.Close();
                sqlConn.Close();
                NoClear.Clear(); NoClear = null;

                // These partial deletes are appended after every full delete, so they run last;
                // TIME_SLOTS and 24_TIME_SLOTS keep only rows with ID 1 or lower, and
                // USERS_USERGROUPS keeps IDs up to 2.
                Queries.Add("DELETE FROM [TIME_SLOTS] WHERE ID > 1;");
                Queries.Add("DELETE FROM [24_TIME_SLOTS] WHERE ID > 1;");
                Queries.Add("DELETE FROM [USERS_USERGROUPS] WHERE ID > 2;");
                // Only the three listed user names survive, and only the 'Administrators' group
                // survives in USERGROUPS.
                Queries.Add("DELETE FROM [USERS] WHERE [USERNAME] NOT IN ('Administrator', 'System', 'WelbeRia3_System');");
                Queries.Add("DELETE FROM [USERGROUPS] WHERE [NAME_GROUP]<>'Administrators';");
                // Settings whose name contains LICENCE are kept, so the licence data outlives the
                // wipe.
                Queries.Add("DELETE FROM [SETTINGS] WHERE NAME NOT LIKE '%LICENCE%';");

                bResult = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "ClearDB", ex.Message);
                bResult = false;
            }
            finally
            {
                if (sqlReader != null)
                {
                    if (!sqlReader.IsClosed)
                        sqlReader.Close();
                }
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            return bResult;
        }
        /// <summary>
        /// Runs the given query and returns the first column of each row as an int, or null if
        /// anything fails.
        /// </summary>
        public List<int> GetTableFieldsByQuery(string Query)
        {
            List<int> Values = new List<int>();
            SqlConnection sqlConn = new SqlConnection();
            SqlDataReader sqlReader = null;
            try
            {
                SqlCommand sqlComm = new SqlCommand();
                sqlConn.ConnectionString = _connectionString;
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                sqlConn.Open();
                sqlComm.CommandText = Query;
                sqlReader = sqlComm.ExecuteReader();
                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        // Only column 0 is read; a DBNull or non-numeric value throws here, which
                        // makes the whole method return null.
                        Values.Add(Convert.ToInt32(sqlReader[0]));
                    }
                }
                sqlReader.Close();
                sqlConn.Close();
            }
            catch (Exception ex)
            {
                // Unlike the list methods above, this one returns null rather than a partial list
                // on error, so callers must check for null.
                Values = null;
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetTableFieldsByQuery (query="+ Query + "), exception: ", ex.Message);
            }
            finally
            {
                if (sqlReader != null)
                {
                    if (!sqlReader.IsClosed)
                        sqlReader.Close();
                }
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            return Values;
        }        
        /// <summary>
        /// Runs the given query and builds one BIGSQLCommandsScheduler per returned row. On an
        /// exception it returns the items built so far.
        /// </summary>
        public List<BIGSQLCommandsScheduler> GetSQLCommandsScheduler(string Query)
        {
            List<BIGSQLCommandsScheduler> SQLCommandsSchedulerrs = new List<BIGSQLCommandsScheduler>();
            SqlConnection sqlConn = new SqlConnection();
            SqlDataReader sqlReader = null;
            try
            {
                SqlCommand sqlComm = new SqlCommand();
                sqlConn.ConnectionString = _connectionString; 
                sqlComm.Connection = sqlConn;
                sqlComm.CommandType = CommandType.Text;
                sqlConn.Open();
                sqlComm.CommandText = Query;
                sqlReader = sqlComm.ExecuteReader();
                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        // Each item receives the connection string and the reader by ref, so its
                        // constructor reads the current row.
                        SQLCommandsSchedulerrs.Add(new BIGSQLCommandsScheduler(_connectionString, ref sqlReader));
                    }
                }
                sqlReader.Close();
                sqlConn.Close();
            }
            catch (Exception ex)
            {
                // The query text is included in the log entry so the failing statement can be
                // identified.
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetBIGSQLCommandsScheduler (Query='" + Query + "'), exception: ", ex.Message);
            }
            finally
            {
                if (sqlReader != null)
                {
                    if (!sqlReader.IsClosed)
                        sqlReader.Close();
                }
                if (sqlConn != null)
                {
                    if (sqlConn.State != System.Data.ConnectionState.Closed)
                        sqlConn.Close();
                }
            }
            return SQLCommandsSchedulerrs;
        }
    }
}

/*
 * Loads the addresses that a custom interface's components point to, as part of BIGQuery, using
 * _connectionString and logging through _bigLogger when it is set. Each public method opens its
 * own connection and runs a first query that pairs an instance GUID with an address for each
 * component, and, for states tied to an environment, also adds that environment's addresses. Two
 * methods then turn those pairs into a quoted IN list and run a second query that loads the full
 * address rows, keeping one object per address. The string variant stops after the pairs and hands
 * the reader to ReadStateAddressPairs. On any exception the result becomes null, and the finally
 * block closes whatever reader and connection are still open.
 */
using BIG.Database;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Address
        /// <summary>
        /// Returns the state addresses for a custom interface, with their details loaded, and also
        /// fills AddressFunctions. That dictionary maps each function name found in
        /// PROPERTY_IDENTIFICATION to one loaded address. The first query produces "GUID_address"
        /// keys, and the second query loads the ADDRESSES rows whose INSTANCEGUID+'_'+ADDRESS
        /// matches one of them. On failure the method returns null, and AddressFunctions keeps
        /// whatever it held at that point.
        /// </summary>
        public List<BIGCustomInterfaceAddress> GetStateAddressesByIDCustomInterfaceAndEnvironmentID(int IDCustomInterface, String UserLanguage, int EnvironmentID, out Dictionary<string, BIGCustomInterfaceAddress> AddressFunctions)
        {
            List<BIGCustomInterfaceAddress> addresses = new List<BIGCustomInterfaceAddress>();
            // The out parameter is assigned before the try, so callers always receive a
            // dictionary, even on the error path. On that path it may be empty or only partly
            // filled.
            AddressFunctions = new Dictionary<string, BIGCustomInterfaceAddress>();
            // Maps each joined "GUID_address" key from the first query to every function name seen
            // for it. The list may hold duplicates when the same pair appears more than once.
            Dictionary<String, List<string>> addressFunctions = new Dictionary<string, List<string>>();
            SqlDataReader reader = null;
            SqlConnection con = new SqlConnection();
            try
            {
                con.ConnectionString = _connectionString;
                SqlCommand cmd;
                cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();

                // With EnvironmentID 0, only the interface's components are read. The property
                // tables are joined twice, once for InstanceGUIDState and once for AddressState,
                // so each row already carries the combined GUID_address value. Rows where either
                // value is empty are dropped.
                if (EnvironmentID == 0)
                {
                    cmd.CommandText = @"SELECT  [CUSTOM_INTERFACE_COMPONENTS].[ID], [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE]+'_'+CICP_ADDRESS.VALUE as VALUE, '' AS PROPERTY_IDENTIFICATION  
                                        FROM [CUSTOM_INTERFACE_COMPONENTS]  
                                        INNER JOIN [GUI_COMPONENTS] ON [CUSTOM_INTERFACE_COMPONENTS].ID_COMPONENT=[GUI_COMPONENTS].[ID]  
                                        INNER JOIN [GUI_COMPONENTS_PROPERTIES] ON [GUI_COMPONENTS_PROPERTIES].[ID_COMPONENT]=[GUI_COMPONENTS].[ID]  
                                        INNER JOIN [GUI_PROPERTIES] ON [GUI_PROPERTIES].[ID]=[GUI_COMPONENTS_PROPERTIES].[ID_PROPERTY]  
                                        INNER JOIN [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] ON [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].ID_CUSTOMINTERFACE_COMPONENT=[CUSTOM_INTERFACE_COMPONENTS].[ID] AND [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID_COMPONENT_PROPERTY]=[GUI_COMPONENTS_PROPERTIES].[ID]  

                                        INNER JOIN [GUI_COMPONENTS_PROPERTIES] AS GCP_ADDRESS ON GCP_ADDRESS.[ID_COMPONENT]=[GUI_COMPONENTS].[ID]  
                                        INNER JOIN [GUI_PROPERTIES] AS GP_ADDRESS ON GP_ADDRESS.[ID]=GCP_ADDRESS.[ID_PROPERTY]  
                                        INNER JOIN [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] AS CICP_ADDRESS ON CICP_ADDRESS.ID_CUSTOMINTERFACE_COMPONENT=[CUSTOM_INTERFACE_COMPONENTS].[ID] AND CICP_ADDRESS.[ID_COMPONENT_PROPERTY]=GCP_ADDRESS.[ID]  

                                        WHERE [CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE]=  " + IDCustomInterface.ToString() + @"    
                                        AND [GUI_PROPERTIES].[CODE] = 'InstanceGUIDState' AND GP_ADDRESS.CODE = 'AddressState' AND [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] != '' AND CICP_ADDRESS.VALUE != ''
                                        ORDER BY [CUSTOM_INTERFACE_COMPONENTS].[ID], [GUI_PROPERTIES].[CODE] DESC;";
                }
                else
                {
                    // With a real environment, the UNION adds that environment's addresses that
                    // have a non-empty PROPERTY_IDENTIFICATION, tagged with IDCOMPONENT 0. UNION
                    // collapses rows that are identical in all three columns. Every row is handled
                    // on its own, so the ORDER BY only affects the order in which function names
                    // are appended.
                    cmd.CommandText = @"SELECT  0  AS IDCOMPONENT,INSTANCEGUID+'_'+ADDRESS AS VALUE, PROPERTY_IDENTIFICATION AS PROPERTY_IDENTIFICATION 
                                        FROM ENVIRONMENT_ADDRESSES 
                                        INNER JOIN ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS = ADDRESSES.ID 
                                        WHERE ID_ENVIRONMENT = " + EnvironmentID.ToString() + @" and PROPERTY_IDENTIFICATION != '' 
                                        UNION 
                                        SELECT[CUSTOM_INTERFACE_COMPONENTS].[ID] AS IDCOMPONENT,
                                        CICP.VALUE + '_' +[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] AS VALUE, '' AS PROPERTY_IDENTIFICATION
                                        FROM[CUSTOM_INTERFACE_COMPONENTS]
                                        INNER JOIN[GUI_COMPONENTS] ON[CUSTOM_INTERFACE_COMPONENTS].ID_COMPONENT =[GUI_COMPONENTS].[ID]
                                                INNER JOIN[GUI_COMPONENTS_PROPERTIES] ON[GUI_COMPONENTS_PROPERTIES].[ID_COMPONENT] =[GUI_COMPONENTS].[ID]
                                                INNER JOIN[GUI_PROPERTIES] ON[GUI_PROPERTIES].[ID] =[GUI_COMPONENTS_PROPERTIES].[ID_PROPERTY]
                                                INNER JOIN[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] ON[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].ID_CUSTOMINTERFACE_COMPONENT =[CUSTOM_INTERFACE_COMPONENTS].[ID]
                                                AND[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID_COMPONENT_PROPERTY] =[GUI_COMPONENTS_PROPERTIES].[ID]
                                                INNER JOIN[GUI_COMPONENTS_PROPERTIES] AS GCP1 ON GCP1.[ID_COMPONENT]=[GUI_COMPONENTS].[ID]
                                            INNER JOIN[GUI_PROPERTIES] AS GP1 ON GP1.[ID]= GCP1.[ID_PROPERTY]
                                            INNER JOIN[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] AS CICP ON CICP.ID_CUSTOMINTERFACE_COMPONENT=[CUSTOM_INTERFACE_COMPONENTS].[ID]
                                            AND CICP.[ID_COMPONENT_PROPERTY]= GCP1.[ID]
                                            WHERE[CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE]= " + IDCustomInterface.ToString() + @"
                                        AND[GUI_PROPERTIES].[CODE] IN ('AddressState')
                                            AND GP1.[CODE] IN ('InstanceGUIDState')
                                            AND[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] != '' AND CICP.VALUE != '' 
                                    ORDER BY IDCOMPONENT DESC";
                }

                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "GetStateAddressesByIDCustomInterfaceAndEnvironmentID (IDCustomInterface = " + IDCustomInterface.ToString() + "): " + cmd.CommandText);
                }
                // Collects comma-separated quoted literals for the IN clause of the second query.
                // For example, the values g1_10 and o'k become 'g1_10','o''k', because single
                // quotes are doubled so the literal stays intact.
                String addrFilter = "";
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // A non-empty function name can only come from the environment half of the
                        // UNION. The EnvironmentID 0 query always returns an empty string here.
                        string functionName = reader["PROPERTY_IDENTIFICATION"].ToString();
                        if (functionName != "")
                        {
                            string addr = reader["VALUE"].ToString();
                            if (addrFilter.Length > 0)
                            {
                                addrFilter += ",";
                            }
                            addrFilter += "'" + addr.Replace("'", "''") + "'";
                            if (_bigLogger != null)
                            {
                                _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "function address added :" + addr + "|" + functionName);
                            }
                            // One address can carry several function names, so each new name is
                            // appended to that address's list rather than replacing it.
                            if (addressFunctions.ContainsKey(addr))
                            {
                                addressFunctions[addr].Add(functionName);
                            }
                            else
                            {
                                addressFunctions.Add(addr, new List<string>() { functionName });
                            }
                        }
                        else
                        {
                            // Component rows only widen the filter. An address that comes from
                            // both sources is listed twice in the IN clause, which does not change
                            // which rows match.
                            string addr = reader["VALUE"].ToString();
                            if (addrFilter.Length > 0)
                            {
                                addrFilter += ",";
                            }
                            addrFilter += "'" + addr.Replace("'", "''") + "'";
                        }
                    }
                }
                // The reader is closed before cmd is executed again on the same connection.
                // Without multiple active result sets, a SqlConnection allows only one open reader
                // at a time.
                reader.Close();
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "GetStateAddressesByIDCustomInterfaceAndEnvironmentID (IDCustomInterface = " + IDCustomInterface.ToString() + ") in clause : " + addrFilter);
                }

                // When the first query yields nothing usable, the method returns an empty list,
                // not null, and AddressFunctions stays empty.
                if (addrFilter.Length > 0)
                {
                    // Only active addresses are loaded, ordered by ADDRESS. The LEFT JOINs to
                    // environments and tree nodes can return one address on several rows, and
                    // DISTINCT only merges rows that are fully identical, so the loop below still
                    // has to dedupe.
                    cmd.CommandText = "SELECT DISTINCT ADDRESSES.ID, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID,  ADDRESSES.NAME, MEASURE_UNITS.SYMBOL as measure_unit, " +
                                        "ISNULL(TREENODES.FULL_NAME, ADDRESSES.NAME) AS FULL_NAME, HILEVELDATAFORMAT,LASTTECHVALUE, LASTVALUE, LASTVALUE_TIMESTAMP," +
                                        "ADDRESSES.readonly,ADDRESSES.[REFERENCE_USER_VALUE], ADDRESSES.[USER_OFFSET_LOWER], ADDRESSES.[USER_OFFSET_GREATER],  " +
                                        " ADDRESSES.MAX_ALLOWED_VALUE, ADDRESSES.MIN_ALLOWED_VALUE," +
                                        "ENVIRONMENT.N_ROOM, ENVIRONMENT.CUSTOM_DESCRIPTION, ENVIRONMENT.TRANSLATED_N_ROOM, ENVIRONMENT.TRANSLATED_CUSTOM_DESCRIPTION, " +
                                        "DEVICE_KINDS.id as ID_DEVICE_KIND,DEVICE_KINDS.[STATES], DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036] " +

                                        "FROM ADDRESSES LEFT JOIN GATEWAYS ON ADDRESSES.INSTANCEGUID=GATEWAYS.INSTANCEGUID " +
                                        "LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=ADDRESSES.ID_DEVICE_KIND " +
                                        "LEFT JOIN ENVIRONMENT_ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS=ADDRESSES.ID " +
                                        "LEFT JOIN ENVIRONMENT ON ENVIRONMENT.ID=ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT " +
                                        "LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID " +
                                        " LEFT join MEASURE_UNITS on ID_MEASURE_UNIT = MEASURE_UNITS.id " +
                                        "WHERE ADDRESSES.Active<>0  AND " +
                                        "ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.[ADDRESS] IN (" + addrFilter + ") ORDER BY ADDRESSES.ADDRESS";
                    reader = cmd.ExecuteReader();
                    // Holds the GUID_address keys already added, so each address appears once. The
                    // first row met in ADDRESS order is the one kept.
                    List<String> addrs = new List<String>();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // The constructor is handed the reader while it is positioned on the
                            // current row.
                            BIGCustomInterfaceAddress address = new BIGCustomInterfaceAddress(UserLanguage, _connectionString, ref reader, false);
                            if (!addrs.Contains(address.InstanceGUID + "_" + address.Address))
                            {
                                addrs.Add(address.InstanceGUID + "_" + address.Address);
                                addresses.Add(address);
                                if (addressFunctions.ContainsKey(address.InstanceGUID + "_" + address.Address))
                                {
                                    for (int i = 0; i < addressFunctions[address.InstanceGUID + "_" + address.Address].Count; i++)
                                    {
                                        // A function name linked to several addresses stays bound
                                        // to the first one reached in ADDRESS order. Later
                                        // addresses for the same name are ignored.
                                        if (!AddressFunctions.ContainsKey(addressFunctions[address.InstanceGUID + "_" + address.Address][i]))
                                        {
                                            AddressFunctions.Add(addressFunctions[address.InstanceGUID + "_" + address.Address][i], address);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    reader.Close();
                }
                con.Close();
            }
            catch (Exception error)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, this.GetType().Name, "GetStateAddressesByIDCustomInterfaceAndEnvironmentID (IDCustomInterface = " + IDCustomInterface.ToString() + ")", error.Message);
                }
                // Failure is reported as null rather than an empty list, so callers can tell
                // "nothing configured" apart from "query failed".
                addresses = null;
            }
            finally
            {
                // Runs on success and on failure alike. The state checks skip a reader or
                // connection the try block already closed.
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                {
                    con.Close();
                }
            }
            return addresses;
        }
        /// <summary>
        /// Returns the joined GUID/address strings for the interface's InstanceGUIDState and
        /// AddressState properties, straight from the component properties. There is no details
        /// query and no Active filter, and duplicates are kept. The result is null on failure. The
        /// connection here is closed only by the finally block.
        /// </summary>
        public List<String> GetStateAddressesByIDCustomInterfaceAsString(int IDCustomInterface, String UserLanguage)
        {
            List<String> addresses = new List<String>();
            SqlDataReader reader = null;
            SqlConnection con = new SqlConnection();
            try
            {
                con.ConnectionString = _connectionString;
                SqlCommand cmd;
                cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();

                // Ordering by component ID, then CODE DESC, places InstanceGUIDState ('I') before
                // AddressState ('A') for each component. ReadStateAddressPairs relies on this to
                // read GUID and address as consecutive rows.
                cmd.CommandText = "SELECT [CUSTOM_INTERFACE_COMPONENTS].[ID],[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] FROM [CUSTOM_INTERFACE_COMPONENTS] INNER JOIN [GUI_COMPONENTS] ON [CUSTOM_INTERFACE_COMPONENTS].ID_COMPONENT=[GUI_COMPONENTS].[ID] INNER JOIN [GUI_COMPONENTS_PROPERTIES] ON [GUI_COMPONENTS_PROPERTIES].[ID_COMPONENT]=[GUI_COMPONENTS].[ID] INNER JOIN [GUI_PROPERTIES] ON [GUI_PROPERTIES].[ID]=[GUI_COMPONENTS_PROPERTIES].[ID_PROPERTY] INNER JOIN [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] ON [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].ID_CUSTOMINTERFACE_COMPONENT=[CUSTOM_INTERFACE_COMPONENTS].[ID] AND [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID_COMPONENT_PROPERTY]=[GUI_COMPONENTS_PROPERTIES].[ID] WHERE [CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + " AND [GUI_PROPERTIES].[CODE] IN ('InstanceGUIDState', 'AddressState') ORDER BY [CUSTOM_INTERFACE_COMPONENTS].[ID], [GUI_PROPERTIES].[CODE] DESC;";
                reader = cmd.ExecuteReader();
                // ReadStateAddressPairs reads the reader to its end, so the Close that follows
                // only releases it.
                addresses.AddRange(ReadStateAddressPairs(reader));
                reader.Close();
            }
            catch (Exception error)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, this.GetType().Name, "GetStateAddressesByIDCustomInterfaceAsString (IDCustomInterface = " + IDCustomInterface.ToString() + ")", error.Message);
                }
                addresses = null;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                {
                    con.Close();
                }
            }
            return addresses;
        }
        /// <summary>
        /// Reads the rows of the InstanceGUIDState/AddressState query, ordered by component with
        /// the GUID row first, and returns each pair as a string built by AddressJoin, in row order.
        /// </summary>
        private static List<string> ReadStateAddressPairs(SqlDataReader Reader)
        {
            List<string> pairs = new List<string>();
            // prevCmpId starts as null, so the first row always opens a new component.
            string prevCmpId = null;
            string instanceGUID = "";
            while (Reader.Read())
            {
                // The first row of each component is the GUID; the next row of the same
                // component is its address. A component missing one of the two
                // properties is skipped without shifting later components.
                string cmpId = Reader["ID"].ToString();
                // Example: the rows (5,g1), (5,a1), (7,a2), (9,g3), (9,a3) yield the pairs for
                // components 5 and 9. Component 7's single row is taken as its GUID and never gets
                // a partner.
                if (cmpId != prevCmpId)
                {
                    prevCmpId = cmpId;
                    instanceGUID = Reader["VALUE"].ToString();
                    continue;
                }
                string addr = Reader["VALUE"].ToString();
                // A GUID or address that is empty produces no pair. Any further row of the same
                // component is also paired with that component's GUID.
                if (instanceGUID.Length > 0 && addr.Length > 0)
                {
                    pairs.Add(BIG.Static.BIG.AddressJoin(addr, instanceGUID));
                }
            }
            return pairs;
        }
        /// <summary>
        /// Returns the command addresses for a custom interface. These come from
        /// InstanceGUIDCommand and AddressCommand property pairs, joined with AddressJoin and
        /// matched against INSTANCEGUID+'_'+ADDRESS in the details query. Only active addresses
        /// with a non-empty LASTVALUE are returned, one per address ID. The result is an empty list
        /// when nothing matches, and null on failure.
        /// </summary>
        public List<BIGCustomInterfaceAddress> GetCommandAddressesByIDCustomInterface(int IDCustomInterface, string UserLanguage)
        {
            List<BIGCustomInterfaceAddress> addresses = new List<BIGCustomInterfaceAddress>();
            SqlDataReader reader = null;
            SqlConnection con = new SqlConnection();
            try
            {
                con.ConnectionString = _connectionString;
                SqlCommand cmd;
                cmd = new SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = CommandType.Text;
                con.Open();

                // CODE DESC places InstanceGUIDCommand before AddressCommand within each
                // component, because 'I' sorts after 'A'. The reading loop depends on this order.
                cmd.CommandText = "SELECT [CUSTOM_INTERFACE_COMPONENTS].[ID],[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] FROM [CUSTOM_INTERFACE_COMPONENTS] INNER JOIN [GUI_COMPONENTS] ON [CUSTOM_INTERFACE_COMPONENTS].ID_COMPONENT=[GUI_COMPONENTS].[ID] INNER JOIN [GUI_COMPONENTS_PROPERTIES] ON [GUI_COMPONENTS_PROPERTIES].[ID_COMPONENT]=[GUI_COMPONENTS].[ID] INNER JOIN [GUI_PROPERTIES] ON [GUI_PROPERTIES].[ID]=[GUI_COMPONENTS_PROPERTIES].[ID_PROPERTY] INNER JOIN [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] ON [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].ID_CUSTOMINTERFACE_COMPONENT=[CUSTOM_INTERFACE_COMPONENTS].[ID] AND [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID_COMPONENT_PROPERTY]=[GUI_COMPONENTS_PROPERTIES].[ID] WHERE [CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + " AND [GUI_PROPERTIES].[CODE] IN ('InstanceGUIDCommand', 'AddressCommand') ORDER BY [CUSTOM_INTERFACE_COMPONENTS].[ID], [GUI_PROPERTIES].[CODE] DESC;";
                string addrFilter = "";
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    List<String> tmp = new List<string>();
                    while (reader.Read())
                    {
                        // Rows are consumed two at a time, the first as the GUID and the second as
                        // the address, without comparing component IDs. This requires every
                        // component to contribute exactly one row of each code, so that pairs stay
                        // aligned.
                        string instanceGUID = reader["VALUE"].ToString();
                        reader.Read();
                        string addr = reader["VALUE"].ToString();
                        if (instanceGUID.Length > 0 && addr.Length > 0)
                        {
                            string joined = BIG.Static.BIG.AddressJoin(addr, instanceGUID);
                            // tmp keeps each joined string only once in the IN list, even when
                            // several components point to the same address.
                            if (!tmp.Contains(joined))
                            {
                                if (addrFilter.Length > 0)
                                {
                                    addrFilter += ",";
                                }
                                addrFilter += "'" + joined.Replace("'", "''") + "'";
                                tmp.Add(joined);
                            }
                        }
                    }
                }
                reader.Close();
                if (addrFilter.Length > 0)
                {
                    // Same details query as for state addresses, plus ADDRESSES.LASTVALUE != ''.
                    // Addresses that have never received a value are therefore left out.
                    cmd.CommandText = "SELECT DISTINCT ADDRESSES.ID, ADDRESSES.[ADDRESS], ADDRESSES.INSTANCEGUID,  ADDRESSES.NAME, MEASURE_UNITS.SYMBOL as measure_unit, " +
                                        "ISNULL(TREENODES.FULL_NAME, ADDRESSES.NAME) AS FULL_NAME, HILEVELDATAFORMAT,LASTTECHVALUE, LASTVALUE, LASTVALUE_TIMESTAMP," +
                                        "ADDRESSES.readonly,ADDRESSES.[REFERENCE_USER_VALUE], ADDRESSES.[USER_OFFSET_LOWER], ADDRESSES.[USER_OFFSET_GREATER],  " +
                                        " ADDRESSES.MAX_ALLOWED_VALUE, ADDRESSES.MIN_ALLOWED_VALUE," +
                                        "ENVIRONMENT.N_ROOM, ENVIRONMENT.CUSTOM_DESCRIPTION,ENVIRONMENT.TRANSLATED_N_ROOM, ENVIRONMENT.TRANSLATED_CUSTOM_DESCRIPTION," +
                                        "DEVICE_KINDS.[ID] AS ID_DEVICE_KIND,  DEVICE_KINDS.[STATES], DEVICE_KINDS.[STATES_1031], DEVICE_KINDS.[STATES_1033], DEVICE_KINDS.[STATES_1034], DEVICE_KINDS.[STATES_1036] " +
                                        "FROM ADDRESSES LEFT JOIN GATEWAYS ON ADDRESSES.INSTANCEGUID=GATEWAYS.INSTANCEGUID " +
                                        "LEFT JOIN DEVICE_KINDS ON DEVICE_KINDS.ID=ADDRESSES.ID_DEVICE_KIND " +
                                        "LEFT JOIN ENVIRONMENT_ADDRESSES ON ENVIRONMENT_ADDRESSES.ID_ADDRESS=ADDRESSES.ID " +
                                        "LEFT JOIN ENVIRONMENT ON ENVIRONMENT.ID=ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT " +
                                        "LEFT JOIN TREENODES ON TREENODES.ID_ADDRESS=ADDRESSES.ID " +
                                        " LEFT join MEASURE_UNITS on ID_MEASURE_UNIT = MEASURE_UNITS.id " +
                                        "WHERE ADDRESSES.Active<>0 AND ADDRESSES.LASTVALUE != '' AND " +
                                        "ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.[ADDRESS] IN (" + addrFilter + ") ORDER BY ADDRESSES.ADDRESS";
                    reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // A row whose ID equals the ID of an address already in the list is
                            // skipped. The extra rows come from the LEFT JOINs, and the first row
                            // for each address, in ADDRESS order, is the one kept.
                            if (addresses.FindIndex(address => address.ID == Convert.ToInt32(reader["ID"])) < 0)
                            {
                                addresses.Add(new BIGCustomInterfaceAddress(UserLanguage, _connectionString, ref reader, false));
                            }
                        }
                    }
                    reader.Close();
                }
                con.Close();
            }
            catch (Exception error)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, this.GetType().Name, "GetCommandAddressesByIDCustomInterface (IDCustomInterface = " + IDCustomInterface.ToString() + ")", error.Message);
                }
                // As in the other methods, an exception turns the result into null after logging
                // the message.
                addresses = null;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                {
                    con.Close();
                }
            }
            return addresses;
        }
        #endregion
    }
}

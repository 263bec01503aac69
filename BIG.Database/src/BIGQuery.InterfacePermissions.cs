/*
 * Answers permission and lookup questions for custom interfaces, which are screens made of GUI
 * components whose property values name state addresses, command addresses and scenarios. Most
 * methods use the same two-step pattern: read the component property values, build a quoted,
 * de-duplicated SQL IN list from them, then run a permission query for the given user. The
 * permission query returns only the hidden or read-only entries. The InClause variants skip the
 * first step and take a ready-made IN list from the caller. The last methods load
 * BIGCustomInterface and BIGCustomInterfaceDB objects by ID or by WHERE clause. Every method opens
 * its own SqlConnection, closes the reader and connection in finally, and logs failures through
 * _bigLogger when it is set.
 */
using System;
using System.Data.SqlClient;
using BIG.Shared.Classes;
using BIG.Static;
using System.Collections.Generic;
using BIG.Database.Classes.Web;
using BIG.Database.Classes;
using System.Data;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Query BIG

        #region CUSTOM_INTERFACE

        /// <summary>
        /// Metodo pubblico per effettuare la ricerca 
        /// </summary>
        /// <param name="ExceptionObj"></param>
        /// <returns></returns>
        public List<string> GetInvisibleStateAddressesByIDCustomInterface(int IDCustomInterface, int IDUser, out Exception ExceptionObj)
        {
            // An empty list means nothing is hidden for this user. A null list means the lookup
            // failed, and the cause is then returned in ExceptionObj.
            List<string> InvisibleStateAddresses = new List<string>();
            ExceptionObj = null;
            SqlConnection sqlConnection = new SqlConnection();
            // Declared outside the try so the finally block can close a reader left open by an
            // exception.
            SqlDataReader dr = null;
            try
            {
                sqlConnection.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlConnection;
                cmd.CommandType = System.Data.CommandType.Text;
                sqlConnection.Open();
                // For every component of the custom interface, this reads the values of its
                // InstanceGUIDState and AddressState properties. Ordering by component ID and then
                // by CODE descending puts the InstanceGUIDState row before the AddressState row
                // within each component, because 'I' sorts after 'A'.
                cmd.CommandText = "SELECT [CUSTOM_INTERFACE_COMPONENTS].[ID],[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] " +
                                    "FROM [CUSTOM_INTERFACE_COMPONENTS] " +
                                    "INNER JOIN [GUI_COMPONENTS] ON [CUSTOM_INTERFACE_COMPONENTS].ID_COMPONENT=[GUI_COMPONENTS].[ID] " +
                                    "INNER JOIN [GUI_COMPONENTS_PROPERTIES] ON [GUI_COMPONENTS_PROPERTIES].[ID_COMPONENT]=[GUI_COMPONENTS].[ID] " +
                                    "INNER JOIN [GUI_PROPERTIES] ON [GUI_PROPERTIES].[ID]=[GUI_COMPONENTS_PROPERTIES].[ID_PROPERTY] " +
                                    "INNER JOIN [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] ON [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].ID_CUSTOMINTERFACE_COMPONENT=[CUSTOM_INTERFACE_COMPONENTS].[ID] AND [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID_COMPONENT_PROPERTY]=[GUI_COMPONENTS_PROPERTIES].[ID] " +
                                    "WHERE [CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + " AND [GUI_PROPERTIES].[CODE] IN ('InstanceGUIDState', 'AddressState') " +
                                    "ORDER BY [CUSTOM_INTERFACE_COMPONENTS].[ID], [GUI_PROPERTIES].[CODE] DESC;";

                // Comma-separated list of quoted SQL literals, later inserted into the IN (...) of
                // the permission query.
                string StateInstanceAddresses = "";
                dr = cmd.ExecuteReader();
                List<string> StateInstanceAddressesList = new List<string>();
                // Each string yielded by ReadStateAddressPairs for the open reader is added to the
                // IN list once.
                foreach (string InstanceAddress in ReadStateAddressPairs(dr))
                {
                    // The side list keeps the IN list free of duplicates when several components
                    // point at the same address.
                    if (!StateInstanceAddressesList.Contains(InstanceAddress))
                    {
                        if (StateInstanceAddresses.Length > 0)
                        {
                            StateInstanceAddresses += ",";
                        }
                        // Doubling single quotes keeps each value a single SQL literal. For
                        // example, the values X, O'Y and X again produce 'X','O''Y'.
                        StateInstanceAddresses += "'" + InstanceAddress.Replace("'", "''") + "'";
                        StateInstanceAddressesList.Add(InstanceAddress);
                    }
                }
                // The reader must be closed before the same command and connection run the second
                // query, because a connection allows only one open reader here.
                dr.Close();

                // When no component supplied an address, the permission query is skipped and the
                // method returns an empty list.
                if (StateInstanceAddresses.Length > 0)
                {
                    // Visibility is decided in this order. The user's own USERS_TREENODES
                    // permission wins. Otherwise the group value is used, which is the MAX over
                    // the user's groups, so a single group granting 1 makes the address visible.
                    // If no row exists at all, the default is 1. For example, with no user row and
                    // groups at 0 and 1, the result is 1, visible; with groups at 0 and 0, it is 0
                    // and the address is returned. Addresses are matched as INSTANCEGUID + '_' +
                    // ADDRESS.
                    cmd.CommandText = "SELECT InstanceGUID_Address, VISIBLE FROM ( " +
                        "SELECT" +
                        "[ADDRESSES].[INSTANCEGUID] + '_' + [ADDRESSES].[ADDRESS] AS InstanceGUID_Address, " +
                        "ISNULL([USERS_TREENODES].[PERMISSION], ISNULL(TGROUP._visible, 1)) AS Visible " +
                        "FROM" +
                        "[ADDRESSES] " +
                        "INNER JOIN[TREENODES] ON[TREENODES].[ID_ADDRESS] = [ADDRESSES].[ID] " +
                        "LEFT OUTER JOIN[USERS_TREENODES] ON[USERS_TREENODES].ID_TREENODE = TREENODES.ID AND[USERS_TREENODES].[ID_USER] = " + IDUser.ToString() + " " +
                        "LEFT OUTER JOIN( SELECT InstanceGUID_Address, Visible AS _visible FROM (" +
                            "SELECT" +
                            "[ADDRESSES].[INSTANCEGUID] + '_' + [ADDRESSES].[ADDRESS] AS InstanceGUID_Address, " +
                            "ISNULL(CAST(MAX(CAST(USERGROUPS_TREENODES.[PERMISSION] as INT)) AS BIT), 1) AS Visible " +
                            "FROM" +
                            "[ADDRESSES] " +
                            "INNER JOIN[TREENODES] ON[TREENODES].[ID_ADDRESS] = [ADDRESSES].[ID] " +
                    "inner JOIN[USERS_USERGROUPS] ON[USERS_USERGROUPS].ID_USER =  " + IDUser.ToString() + " " +
                            "inner JOIN[USERGROUPS_TREENODES] ON[USERGROUPS_TREENODES].ID_TREENODE = TREENODES.ID AND[USERGROUPS_TREENODES].ID_USERGROUP = [USERS_USERGROUPS].ID_USERGROUP " +
                            "GROUP BY" +
                            "[ADDRESSES].[INSTANCEGUID],[ADDRESSES].[ADDRESS] " +
                            ") AS T2 " +
                        ") as TGROUP ON[ADDRESSES].[INSTANCEGUID] + '_' + [ADDRESSES].[ADDRESS] = TGROUP.InstanceGUID_Address " +
                        "WHERE ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.[ADDRESS] IN (" + StateInstanceAddresses + ")) AS T1 WHERE Visible = 0";
                    // The outer query joins TREENODES, so an address attached to several tree
                    // nodes can appear once per node in the result.
                    dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            InvisibleStateAddresses.Add(dr["InstanceGUID_Address"].ToString());
                        }
                    }
                    dr.Close();
                }
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                // Errors are not rethrown. The caller learns of them only through ExceptionObj and
                // the null return value.
                ExceptionObj = ex;
                if (_bigLogger != null) { _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetInvisibleStateAddressesByIDCustomInterface (IDCustomInterface = " + IDCustomInterface.ToString() + ")", ex.Message); }
                InvisibleStateAddresses = null;
            }
            finally
            {
                // Runs on both paths. On success, both objects are already closed and these checks
                // do nothing.
                if (dr != null && !dr.IsClosed) { dr.Close(); }
                if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed) { sqlConnection.Close(); }
            }
            return InvisibleStateAddresses;
        }

        /// <summary>
        /// Metodo pubblico per effettuare la ricerca 
        /// </summary>
        /// <param name="inClause"></param>
        /// <param name="IDUser"></param>
        /// <returns></returns>
        public List<string> GetInvisibleAddressesInListAddresses(string inClause, int IDUser)
        {
            // Same visibility rule as GetInvisibleStateAddressesByIDCustomInterface, but the
            // caller supplies the IN list directly. It must be a comma-separated list of quoted
            // literals in the INSTANCEGUID_ADDRESS form, built as in that method. The result is
            // null on failure, and this variant has no out exception.
            List<string> InvisibleAddresses = new List<string>();
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader dr = null;
            try
            {
                sqlConnection.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlConnection;
                cmd.CommandType = System.Data.CommandType.Text;
                // An empty list returns an empty result without opening the connection.
                if (inClause.Length > 0)
                {
                    sqlConnection.Open();
                    // Each address is visible through the user's own permission first, then
                    // through the MAX of the user's group permissions, and otherwise by default.
                    // Only rows where Visible is 0 are returned.
                    cmd.CommandText = "SELECT InstanceGUID_Address, VISIBLE FROM ( " +
                        "SELECT" +
                        "[ADDRESSES].[INSTANCEGUID] + '_' + [ADDRESSES].[ADDRESS] AS InstanceGUID_Address, " +
                        "ISNULL([USERS_TREENODES].[PERMISSION], ISNULL(TGROUP._visible, 1)) AS Visible " +
                        "FROM" +
                        "[ADDRESSES] " +
                        "INNER JOIN[TREENODES] ON[TREENODES].[ID_ADDRESS] = [ADDRESSES].[ID] " +
                        "LEFT OUTER JOIN[USERS_TREENODES] ON[USERS_TREENODES].ID_TREENODE = TREENODES.ID AND[USERS_TREENODES].[ID_USER] = " + IDUser.ToString() + " " +
                        "LEFT OUTER JOIN( SELECT InstanceGUID_Address, Visible AS _visible FROM (" +
                            "SELECT" +
                            "[ADDRESSES].[INSTANCEGUID] + '_' + [ADDRESSES].[ADDRESS] AS InstanceGUID_Address, " +
                            "ISNULL(CAST(MAX(CAST(USERGROUPS_TREENODES.[PERMISSION] as INT)) AS BIT), 1) AS Visible " +
                            "FROM" +
                            "[ADDRESSES] " +
                            "INNER JOIN[TREENODES] ON[TREENODES].[ID_ADDRESS] = [ADDRESSES].[ID] " +
                    "inner JOIN[USERS_USERGROUPS] ON[USERS_USERGROUPS].ID_USER =  " + IDUser.ToString() + " " +
                            "inner JOIN[USERGROUPS_TREENODES] ON[USERGROUPS_TREENODES].ID_TREENODE = TREENODES.ID AND[USERGROUPS_TREENODES].ID_USERGROUP = [USERS_USERGROUPS].ID_USERGROUP " +
                            "GROUP BY" +
                            "[ADDRESSES].[INSTANCEGUID],[ADDRESSES].[ADDRESS] " +
                            ") AS T2 " +
                        ") as TGROUP ON[ADDRESSES].[INSTANCEGUID] + '_' + [ADDRESSES].[ADDRESS] = TGROUP.InstanceGUID_Address " +
                        "WHERE ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.[ADDRESS] IN (" + inClause + ")) AS T1 WHERE Visible = 0";
                    dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            InvisibleAddresses.Add(dr["InstanceGUID_Address"].ToString());
                        }
                    }
                    dr.Close();
                }
                // Also reached when the connection was never opened, in which case Close does
                // nothing.
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                // The failure is only logged. The caller sees just the null return value.
                if (_bigLogger != null) { _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetInvisibleAddressesInListAddresses (inClause = " + inClause.ToString() + ")", ex.Message); }
                InvisibleAddresses = null;
            }
            finally
            {
                if (dr != null && !dr.IsClosed) { dr.Close(); }
                if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed) { sqlConnection.Close(); }
            }
            return InvisibleAddresses;
        }

        /// <summary>
        /// Metodo pubblico per effettuare la ricerca
        /// </summary>
        /// <param name="IDCustomInterface"></param>
        /// <param name="IDUser"></param>
        /// <param name="ExceptionObj"></param>
        /// <returns></returns>
        public List<string> GetReadonlyCommandAddressesByIDCustomInterface(int IDCustomInterface, int IDUser, out Exception ExceptionObj)
        {
            // Lists the command addresses on this custom interface that are read-only for the
            // user. The result is null on failure, with the cause in ExceptionObj.
            List<string> ReadonlyCommandAddresses = new List<string>();
            ExceptionObj = null;
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader dr = null;
            try
            {
                sqlConnection.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlConnection;
                cmd.CommandType = System.Data.CommandType.Text;
                sqlConnection.Open();
                // Reads up to two instance/address pairs per component,
                // InstanceGUIDCommand/AddressCommand and InstanceGUIDCommand2/AddressCommand2.
                // Ordering by GUI_PROPERTIES.ID rather than by code decides which row comes first
                // in each pair.
                cmd.CommandText = "SELECT [CUSTOM_INTERFACE_COMPONENTS].[ID],[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] " +
                                    "FROM [CUSTOM_INTERFACE_COMPONENTS] " +
                                    "INNER JOIN [GUI_COMPONENTS] ON [CUSTOM_INTERFACE_COMPONENTS].ID_COMPONENT=[GUI_COMPONENTS].[ID] " +
                                    "INNER JOIN [GUI_COMPONENTS_PROPERTIES] ON [GUI_COMPONENTS_PROPERTIES].[ID_COMPONENT]=[GUI_COMPONENTS].[ID] " +
                                    "INNER JOIN [GUI_PROPERTIES] ON [GUI_PROPERTIES].[ID]=[GUI_COMPONENTS_PROPERTIES].[ID_PROPERTY] " +
                                    "INNER JOIN [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] ON [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].ID_CUSTOMINTERFACE_COMPONENT=[CUSTOM_INTERFACE_COMPONENTS].[ID] AND [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID_COMPONENT_PROPERTY]=[GUI_COMPONENTS_PROPERTIES].[ID] " +
                                    "WHERE [CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + " AND [GUI_PROPERTIES].[CODE] IN ('InstanceGUIDCommand', 'AddressCommand', 'InstanceGUIDCommand2', 'AddressCommand2') " +
                                    "ORDER BY [CUSTOM_INTERFACE_COMPONENTS].[ID], [GUI_PROPERTIES].[ID] ASC;";
                string CommandInstanceAddresses = "";
                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    List<string> CommandInstanceAddressesList = new List<string>();
                    // Rows are consumed two at a time: the first row of a pair is taken as the
                    // instance GUID and the next as the address. This pairing only holds if the
                    // property IDs order each instance-GUID property directly before its address
                    // property within every component.
                    while (dr.Read())
                    {
                        string InstanceGUID = dr["VALUE"].ToString();
                        dr.Read();
                        string Address = dr["VALUE"].ToString();
                        // A pair where either value is empty is skipped, for example a component
                        // whose second command is unset.
                        if (InstanceGUID.Length > 0 && Address.Length > 0)
                        {
                            // The joined string is matched against INSTANCEGUID + '_' + ADDRESS in
                            // the next query, so only joins of that shape can be found.
                            string InstanceAddress = BIG.Static.BIG.AddressJoin(Address, InstanceGUID);
                            if (!CommandInstanceAddressesList.Contains(InstanceAddress))
                            {
                                if (CommandInstanceAddresses.Length > 0)
                                {
                                    CommandInstanceAddresses += ",";
                                }
                                // Same quoting and de-duplication as the state-address list.
                                CommandInstanceAddresses += "'" + InstanceAddress.Replace("'", "''") + "'";
                                CommandInstanceAddressesList.Add(InstanceAddress);
                            }
                        }
                    }
                }
                dr.Close();

                if (CommandInstanceAddresses.Length > 0)
                {
                    // Read-only is decided by the user's own USERS_TREENODES READONLY flag first.
                    // Otherwise it is the MAX over the user's groups, so one group marking the
                    // node read-only is enough. With no value anywhere, the default is 0, not
                    // read-only. For example, with no user row and groups at 0 and 1, the address
                    // is returned; if the user row says 0, the address is not returned whatever
                    // the groups say.
                    cmd.CommandText = "SELECT InstanceGUID_Address " +
                        "FROM ( " +
                        "SELECT" +
                        "[ADDRESSES].[INSTANCEGUID] + '_' + [ADDRESSES].[ADDRESS] AS InstanceGUID_Address," +
                        "ISNULL([USERS_TREENODES].[READONLY], ISNULL(CAST(MAX(CAST(USERGROUPS_TREENODES.[READONLY] as INT)) AS BIT), 0)) AS [READONLY] FROM [ADDRESSES] " +
                        "INNER JOIN [TREENODES] ON [TREENODES].[ID_ADDRESS] = [ADDRESSES].[ID] " +
                        "LEFT OUTER JOIN [USERS_TREENODES] ON [USERS_TREENODES].ID_TREENODE = TREENODES.ID AND [USERS_TREENODES].[ID_USER] = " + IDUser.ToString() + " " +
                "LEFT OUTER JOIN [USERS_USERGROUPS] ON [USERS_USERGROUPS].ID_USER = " + IDUser.ToString() + " " +
                        "LEFT OUTER JOIN [USERGROUPS_TREENODES] ON[USERGROUPS_TREENODES].ID_TREENODE = TREENODES.ID AND [USERGROUPS_TREENODES].ID_USERGROUP = [USERS_USERGROUPS].ID_USERGROUP " +
                        "WHERE ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.[ADDRESS] IN (" + CommandInstanceAddresses + ")" +
                        "GROUP BY [ADDRESSES].[INSTANCEGUID],[ADDRESSES].[ADDRESS],[USERS_TREENODES].[READONLY]" +
                        ") AS T1 WHERE [READONLY]=1;";
                    // Grouping includes the user's READONLY value, so one row comes back per
                    // distinct user setting for an address.
                    dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            ReadonlyCommandAddresses.Add(dr["InstanceGUID_Address"].ToString());
                        }
                    }
                    dr.Close();
                }
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                ExceptionObj = ex;
                if (_bigLogger != null) { _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetReadonlyCommandAddressesByIDCustomInterface (IDCustomInterface = " + IDCustomInterface.ToString() + ")", ex.Message); }
                ReadonlyCommandAddresses = null;
            }
            finally
            {
                if (dr != null && !dr.IsClosed) { dr.Close(); }
                if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed) { sqlConnection.Close(); }
            }
            return ReadonlyCommandAddresses;
        }

        /// <summary>
        /// Metodo pubblico per effettuare la ricerca
        /// </summary>
        /// <param name="inClause"></param>
        /// <param name="IDUser"></param>
        /// <returns></returns>
        public List<string> GetReadonlyCommandAddressesInClause(string inClause, int IDUser)
        {
            // Same read-only rule as GetReadonlyCommandAddressesByIDCustomInterface, applied to a
            // caller-built IN list of quoted INSTANCEGUID_ADDRESS literals. The result is null on
            // failure, with no out exception.
            List<string> ReadonlyCommandAddresses = new List<string>();
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader dr = null;
            try
            {
                sqlConnection.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlConnection;
                cmd.CommandType = System.Data.CommandType.Text;
                // The connection is opened even when inClause is empty. In that case, no query
                // runs and the method returns an empty list.
                sqlConnection.Open();
                if (inClause.Length > 0)
                {
                    cmd.CommandText = "SELECT InstanceGUID_Address " +
                        "FROM ( " +
                        "SELECT" +
                        "[ADDRESSES].[INSTANCEGUID] + '_' + [ADDRESSES].[ADDRESS] AS InstanceGUID_Address," +
                        "ISNULL([USERS_TREENODES].[READONLY], ISNULL(CAST(MAX(CAST(USERGROUPS_TREENODES.[READONLY] as INT)) AS BIT), 0)) AS [READONLY] FROM [ADDRESSES] " +
                        "INNER JOIN [TREENODES] ON [TREENODES].[ID_ADDRESS] = [ADDRESSES].[ID] " +
                        "LEFT OUTER JOIN [USERS_TREENODES] ON [USERS_TREENODES].ID_TREENODE = TREENODES.ID AND [USERS_TREENODES].[ID_USER] = " + IDUser.ToString() + " " +
                "LEFT OUTER JOIN [USERS_USERGROUPS] ON [USERS_USERGROUPS].ID_USER = " + IDUser.ToString() + " " +
                        "LEFT OUTER JOIN [USERGROUPS_TREENODES] ON[USERGROUPS_TREENODES].ID_TREENODE = TREENODES.ID AND [USERGROUPS_TREENODES].ID_USERGROUP = [USERS_USERGROUPS].ID_USERGROUP " +
                        "WHERE ADDRESSES.INSTANCEGUID+'_'+ADDRESSES.[ADDRESS] IN (" + inClause + ")" +
                        "GROUP BY [ADDRESSES].[INSTANCEGUID],[ADDRESSES].[ADDRESS],[USERS_TREENODES].[READONLY]" +
                        ") AS T1 WHERE [READONLY]=1;";

                    dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            ReadonlyCommandAddresses.Add(dr["InstanceGUID_Address"].ToString());
                        }
                    }
                    dr.Close();
                }
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                // The logged method name differs from this method's own name, so search the logs
                // with that in mind.
                if (_bigLogger != null) { _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetReadonlyCommandAddressesByIDCustomInterface (inClause, = " + inClause.ToString() + ")", ex.Message); }
                ReadonlyCommandAddresses = null;
            }
            finally
            {
                if (dr != null && !dr.IsClosed) { dr.Close(); }
                if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed) { sqlConnection.Close(); }
            }
            return ReadonlyCommandAddresses;
        }
        /// <summary>
        /// Metodo pubblico per effettuare la ricerca
        /// </summary>
        /// <param name="IDCustomInterface"></param>
        /// <param name="IDUser"></param>
        /// <param name="ExceptionObj"></param>
        /// <returns></returns>
        public List<int> GetInvisibleScenarioByIDCustomInterface(int IDCustomInterface, int IDUser, out Exception ExceptionObj)
        {
            // Lists the scenario IDs referenced by the custom interface's components that are
            // hidden from the user. The result is null on failure, with the cause in ExceptionObj.
            List<int> InvisibleScenario = new List<int>();
            ExceptionObj = null;
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader dr = null;
            try
            {
                sqlConnection.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlConnection;
                cmd.CommandType = System.Data.CommandType.Text;
                sqlConnection.Open();
                // Reads the value of every Scenario property on the interface's components. A
                // single code is read, so the ORDER BY only affects the order of the IDs.
                cmd.CommandText = "SELECT [CUSTOM_INTERFACE_COMPONENTS].[ID],[CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[VALUE] " +
                                    "FROM [CUSTOM_INTERFACE_COMPONENTS] " +
                                    "INNER JOIN [GUI_COMPONENTS] ON [CUSTOM_INTERFACE_COMPONENTS].ID_COMPONENT=[GUI_COMPONENTS].[ID] " +
                                    "INNER JOIN [GUI_COMPONENTS_PROPERTIES] ON [GUI_COMPONENTS_PROPERTIES].[ID_COMPONENT]=[GUI_COMPONENTS].[ID] " +
                                    "INNER JOIN [GUI_PROPERTIES] ON [GUI_PROPERTIES].[ID]=[GUI_COMPONENTS_PROPERTIES].[ID_PROPERTY] " +
                                    "INNER JOIN [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES] ON [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].ID_CUSTOMINTERFACE_COMPONENT=[CUSTOM_INTERFACE_COMPONENTS].[ID] AND [CUSTOM_INTERFACE_COMPONENTS_PROPERTIES].[ID_COMPONENT_PROPERTY]=[GUI_COMPONENTS_PROPERTIES].[ID] " +
                                    "WHERE [CUSTOM_INTERFACE_COMPONENTS].[ID_CUSTOMINTERFACE]=" + IDCustomInterface.ToString() + " AND [GUI_PROPERTIES].[CODE] IN ('Scenario') " +
                                    "ORDER BY [CUSTOM_INTERFACE_COMPONENTS].[ID], [GUI_PROPERTIES].[CODE] DESC;";
                string ScenarioIDs = "";
                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    List<int> ScenarioIDsList = new List<int>();
                    while (dr.Read())
                    {
                        // A value that is not an integer makes Convert throw. That aborts the
                        // whole lookup into the catch block, giving a null result. Zero and
                        // negative values are ignored as "no scenario".
                        if (Convert.ToInt32(dr["VALUE"]) > 0)
                        {
                            int ScenarioID = Convert.ToInt32(dr["VALUE"]);
                            if (!ScenarioIDsList.Contains(ScenarioID))
                            {
                                if (ScenarioIDs.Length > 0)
                                {
                                    ScenarioIDs += ",";
                                }
                                // Each ID is quoted, so IDs 3, 7 and 3 produce '3','7'. SQL Server
                                // converts these literals when comparing them with SCENARIOS.ID.
                                ScenarioIDs += "'" + ScenarioID.ToString() + "'";
                                ScenarioIDsList.Add(ScenarioID);
                            }
                        }
                    }
                }
                dr.Close();

                // When no component names a scenario, the permission query is skipped and an empty
                // list is returned.
                if (ScenarioIDs.Length > 0)
                {
                    // A scenario is visible through the user's own USERS_SCENARIOS permission
                    // first. Otherwise it uses the MAX of the user's group permissions, and
                    // otherwise the default of 1. Only IDs whose result is 0 are returned. For
                    // example, with no user row and groups at 0 and 0, the scenario is hidden; if
                    // one group gives 1, it is visible.
                    cmd.CommandText = "SELECT Scenario_ID " +
                        "FROM ( " +
                        "SELECT [SCENARIOS].ID AS Scenario_ID," +
                        "ISNULL([USERS_SCENARIOS].[PERMISSION], ISNULL(CAST(MAX(CAST(USERGROUPS_SCENARIOS.[PERMISSION] as INT)) AS BIT), 1)) AS Visible " +
                        "FROM [SCENARIOS] " +
                        "LEFT OUTER JOIN [USERS_SCENARIOS] ON [USERS_SCENARIOS].ID_SCENARIO = SCENARIOS.ID AND [USERS_SCENARIOS].[ID_USER] = " + IDUser.ToString() + " " +
                "LEFT OUTER JOIN [USERS_USERGROUPS] ON [USERS_USERGROUPS].ID_USER = " + IDUser.ToString() + " " +
                        "LEFT OUTER JOIN [USERGROUPS_SCENARIOS] ON[USERGROUPS_SCENARIOS].ID_SCENARIO = SCENARIOS.ID AND [USERGROUPS_SCENARIOS].ID_USERGROUP = [USERS_USERGROUPS].ID_USERGROUP " +
                        "WHERE SCENARIOS.ID IN (" + ScenarioIDs + ")" +
                        "GROUP BY [SCENARIOS].ID, [USERS_SCENARIOS].[PERMISSION]" +
                        ") AS T1 WHERE Visible = 0;";
                    dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        while (dr.Read())
                        {
                            // Grouping also by the user's permission value gives at most one row
                            // per scenario, since that join is limited to this user.
                            InvisibleScenario.Add(Convert.ToInt32(dr["Scenario_ID"]));
                        }
                    }
                    dr.Close();
                }
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                ExceptionObj = ex;
                if (_bigLogger != null) { _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetInvisibleScenarioByIDCustomInterface (IDCustomInterface = " + IDCustomInterface.ToString() + ")", ex.Message); }
                InvisibleScenario = null;
            }
            finally
            {
                if (dr != null && !dr.IsClosed) { dr.Close(); }
                if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed) { sqlConnection.Close(); }
            }
            return InvisibleScenario;
        }


        /// <summary>
        /// Restituisce un (unico) custom interface a partire dal suo ID
        /// </summary>
        /// <param name="IDCustomInterface"></param>
        /// <param name="ExceptionObj"></param>
        /// <returns></returns>
        public BIGCustomInterface GetCustomInterfaceByID(int IDCustomInterface, out Exception ExceptionObj)
        {
            // Returns null both when no row matches and when the query fails. Only ExceptionObj
            // tells these cases apart.
            ExceptionObj = null;
            BIGCustomInterface CustomInterface = null;
            List<BIGCustomInterface> CustomInterfaces;
            // The condition starts with AND because GetCustomInterfaceByWhereClause appends it
            // after WHERE 1=1.
            if (GetCustomInterfaceByWhereClause(" AND CUSTOM_INTERFACE.ID=" + IDCustomInterface.ToString(), out CustomInterfaces, out ExceptionObj))
            {
                if (CustomInterfaces.Count > 0)
                {
                    CustomInterface = CustomInterfaces[0];
                }
            }
            return CustomInterface;
        }


        /// <summary>
        /// Ottiene una lista di oggetti CustomInterface
        /// </summary>
        /// <param name="where"></param>
        /// <param name="ListCustomInterfaces"></param>
        /// <param name="ExceptionObj"></param>
        /// <returns></returns>
        public bool GetCustomInterfaceByWhereClause(string where, out List<BIGCustomInterface> ListCustomInterfaces, out Exception ExceptionObj)
        {
            // The where argument is appended as-is after WHERE 1=1. It must therefore be empty or
            // start with AND, as in " AND CUSTOM_INTERFACE.ID=5".
            ExceptionObj = null;
            ListCustomInterfaces = new List<BIGCustomInterface>();
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader dr = null;
            bool IsOk = false;
            string query = "";
            try
            {
                // LEFT OUTER JOIN keeps interfaces that have no background image. In that case the
                // three BACKGROUND_* columns are NULL.
                query = @"
                    SELECT 
                        CUSTOM_INTERFACE.*, 
                        IMAGES.[FORMAT] AS BACKGROUND_FORMAT, 
                        IMAGES.WIDTH AS BACKGROUND_WIDTH, 
                        IMAGES.HEIGHT AS BACKGROUND_HEIGHT
                    FROM CUSTOM_INTERFACE
                        LEFT OUTER JOIN [IMAGES] ON [IMAGES].ID=[CUSTOM_INTERFACE].[BACKGROUND_ID_IMAGE]
                    WHERE 1=1 " + where;
                sqlConnection.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand
                {
                    Connection = sqlConnection,
                    CommandType = CommandType.Text
                };
                sqlConnection.Open();
                cmd.CommandText = query;
                dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Each object is built from the reader's current row. The reader is passed
                        // by ref, so the constructor reads the columns of that row.
                        ListCustomInterfaces.Add(new BIGCustomInterface(ref dr, false));
                    }
                }
                // True means the query ran, even if it found no rows. Objects added before a
                // failure stay in the out list even though the method then returns false.
                IsOk = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    // The full query text is logged so a faulty where fragment can be seen.
                    _bigLogger.LogError("Error in query: " + query + "\n" + ex.Message, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
                ExceptionObj = ex;
            }
            finally
            {
                if (dr != null && !dr.IsClosed) dr.Close();
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed) sqlConnection.Close();
            }

            return IsOk;
        }

        /// <summary>
        /// Ottiene un (unico) oggetto CustomInterface DB (applicativo Java Monitoring) a partire dal suo ID
        /// </summary>
        /// <param name="IDCustomInterface">ID del CustomInterface da cercare nel DataBase</param>
        /// <param name="ExceptionObj">Eventuale eccezione restituita dal metodo</param>
        /// <returns>Restituisce sempre true</returns>
        public bool GetCustomInterfaceDBByIDDB(int IDCustomInterface, out BIGCustomInterfaceDB customInterface, out Exception ExceptionObj)
        {
            // Returns true on every path and always sets ExceptionObj to null. A missing
            // interface, or a false result from GetCustomInterfacesDBByWhereClauseAll, shows up
            // only as customInterface being null.
            bool IsOk = true;
            ExceptionObj = null;
            List<BIGCustomInterfaceDB> CustomInterfaces = null;
            // Unlike GetCustomInterfaceByID, this condition has no leading AND. The leading blank
            // only pads the text.
            if (GetCustomInterfacesDBByWhereClauseAll(" " + " CUSTOM_INTERFACE.ID=" + IDCustomInterface.ToString(), out CustomInterfaces))
            {
                if (CustomInterfaces.Count > 0)
                {
                    customInterface = CustomInterfaces[0];
                    return IsOk;
                }
            }
            // Reached when the lookup returns false or finds no rows.
            customInterface = null;
            return IsOk;
        }

        /// <summary>
        /// Loads one BIGCustomInterfaceDB by ID, with both the background and screenshot image
        /// formats. It returns null when the ID is not found or the query fails, and failures are
        /// only logged.
        /// </summary>
        public BIGCustomInterfaceDB GetCustomInterfaceDBByID(int IDCustomInterface)
        {
            BIGCustomInterfaceDB customInterface = null;
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader dr = null;
            try
            {
                sqlConnection.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand
                {
                    Connection = sqlConnection,
                    CommandType = System.Data.CommandType.Text
                };
                sqlConnection.Open();
                // The inner query joins IMAGES for the background format. The outer query joins
                // IMAGES a second time through ID_SCREENSHOT_IMAGE to add SCREENSHOT_FORMAT. Both
                // joins are outer, so missing images give NULL formats instead of dropping the
                // row.
                cmd.CommandText = "SELECT t1.*, IMAGES.[FORMAT] AS SCREENSHOT_FORMAT " +
                                    "FROM " +
                                        "(" +
                                        "SELECT CUSTOM_INTERFACE.*, IMAGES.[FORMAT] AS BACKGROUND_FORMAT FROM CUSTOM_INTERFACE LEFT OUTER JOIN [IMAGES] ON [IMAGES].ID=[CUSTOM_INTERFACE].[BACKGROUND_ID_IMAGE] WHERE CUSTOM_INTERFACE.ID=" + IDCustomInterface.ToString() +
                                        " ) AS t1 LEFT OUTER JOIN [IMAGES] ON IMAGES.ID = t1.[ID_SCREENSHOT_IMAGE] ";
                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    // Only the first row is used. The ID condition normally yields a single row.
                    dr.Read();
                    // This constructor also receives the logger and connection string, unlike the
                    // BIGCustomInterface one, and is called with true.
                    customInterface = new BIGCustomInterfaceDB(ref dr, ref _bigLogger, _connectionString, true);
                }
                dr.Close();
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) { _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetCustomInterfaceDBByID (IDCustomInterface = " + IDCustomInterface.ToString() + ")", ex.Message); }
                customInterface = null;
            }
            finally
            {
                if (dr != null && !dr.IsClosed) { dr.Close(); }
                if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed) { sqlConnection.Close(); }
            }
            return customInterface;
        }

        /// <summary>
        /// Ottiene una lista di oggetti CustomInterface DB (applicativo Java Monitoring) a partire da una WHERE CLAUSE
        /// </summary>
        /// <param name="WhereClause">WHERE CLAUSE SQL usata per l'estrapolazione dei CustomInterface DB</param>
        /// <param name="ListCustomInterfaces">Lista di output contenente gli oggetti CustomInterface DB</param>
        /// <returns>True se l'operazione è finita con successo, false in caso di errore</returns>
        public bool GetCustomInterfacesDBByWhereClause(string WhereClause, out List<BIGCustomInterfaceDB> ListCustomInterfaces)
        {
            // Unlike GetCustomInterfaceByWhereClause, WhereClause here is a complete condition
            // placed right after WHERE, with no leading AND.
            ListCustomInterfaces = new List<BIGCustomInterfaceDB>();
            SqlConnection sqlConnection = new SqlConnection();
            SqlDataReader dr = null;
            // A null or empty condition selects every custom interface.
            if (WhereClause == null || WhereClause == "")
            {
                WhereClause = "1=1";
            }
            bool result = false;
            try
            {
                sqlConnection.ConnectionString = _connectionString;
                SqlCommand cmd = new SqlCommand
                {
                    Connection = sqlConnection,
                    CommandType = System.Data.CommandType.Text
                };
                sqlConnection.Open();
                // The INNER JOIN on ENVIRONMENT leaves out interfaces whose ID_ENVIRONMENT matches
                // no environment row. ENVIRONMENTID and N_ROOM are added for the constructor.
                cmd.CommandText = @"
                    SELECT CUSTOM_INTERFACE.*, 
                    IMAGES.[FORMAT] AS BACKGROUND_FORMAT, 
                    IMAGES.WIDTH AS BACKGROUND_WIDTH, 
                    IMAGES.HEIGHT AS BACKGROUND_HEIGHT,
                    ENVIRONMENT.ID as ENVIRONMENTID,
                    ENVIRONMENT.N_ROOM
                FROM CUSTOM_INTERFACE
                    INNER JOIN ENVIRONMENT ON CUSTOM_INTERFACE.ID_ENVIRONMENT = ENVIRONMENT.ID
                    LEFT OUTER JOIN [IMAGES] ON [IMAGES].ID=[CUSTOM_INTERFACE].[BACKGROUND_ID_IMAGE]
                WHERE " + WhereClause;
                
                dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // Each row becomes one object, built with the logger and the
                        // ConnectionString property.
                        ListCustomInterfaces.Add(new BIGCustomInterfaceDB(ref dr, ref _bigLogger, ConnectionString, true));
                    }
                }
                dr.Close();
                sqlConnection.Close();
                // True even when no row matched, in which case the list is empty.
                result = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) { _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetCustomInterfacesDBByWhereClause", ex.Message); }
                // On failure, the list keeps whatever objects were added before the error, so
                // callers should check the return value before using it.
                result = false;
            }
            finally
            {
                if (dr != null && !dr.IsClosed) { dr.Close(); }
                if (sqlConnection != null && sqlConnection.State != System.Data.ConnectionState.Closed) { sqlConnection.Close(); }
            }
            return result;
        }

        #endregion CUSTOM_INTERFACE

        #endregion
    }
}

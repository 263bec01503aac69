/*
 * Reads areas and their environments from the AREAS, ENVIRONMENT_AREA, ENVIRONMENT, DEVICES and
 * KNOWN_DEVICES tables and returns them either as access-maintenance trees or as flat area
 * records. The access-maintenance path first builds the tree and collects the environments the
 * current user may access. It then runs several device queries per environment to work out an
 * access strategy, a lock state, a manufacturer system and a time-slot flag, and pushes these
 * values into the tree. The where-clause family merges the repeated join rows of one area into
 * per-environment-type counters, and the small lookup helpers only compose WHERE fragments for it.
 * Overloads without a connection open one from _connectionString, delegate to the overload that
 * takes a connection, then close it. Every method catches exceptions, logs them through _bigLogger
 * when it is set, and returns false or whatever it has collected so far.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Works on a connection the caller has already opened and leaves it open. It returns true
        /// only when the first query yields rows and the whole second phase finishes. AreaForAccess
        /// is never null on return, but it may be partly filled when an exception is caught.
        /// </summary>
        public bool GetAreaForAccessMaintenanceByInstanceGUID(ref SqlConnection Connection, string InstanceGUID, out List<BIGAreaForAccessMaintenance> AreaForAccess, bool GroupOfEnv = false)
        {
            bool retVal = false;
            SqlDataReader SQLReader = null;
            // The out list is assigned before the try block, so callers get an empty list even if
            // building the command throws.
            AreaForAccess = new List<BIGAreaForAccessMaintenance>();
            try
            {
                AreaForAccess.Clear();
                SqlCommand accesscommand = new SqlCommand();
                accesscommand.Connection = Connection;
                accesscommand.CommandType = System.Data.CommandType.Text;
                accesscommand.CommandText = "SELECT [AREAS].[ID],[DESCRIPTION_AREA],[AREAS].CUSTOM_DESCRIPTION AS AREA_CUSTOM_DESCRIPTION,[PARENT_AREA],[ORDER_NUMBER],[ENVIRONMENT_AREA].[ID_ENVIRONMENT],DESCRIPTION_ENVIRONMENT, [ENVIRONMENT].CUSTOM_DESCRIPTION AS ENVIRONMENT_CUSTOM_DESCRIPTION,N_ROOM,TYPE_ENVIRONMENT,CustomSetting FROM [AREAS] LEFT OUTER JOIN [ENVIRONMENT_AREA] ON [ENVIRONMENT_AREA].[ID_AREA]=[AREAS].[ID] LEFT OUTER JOIN [ENVIRONMENT] ON[ENVIRONMENT].[ID] =[ENVIRONMENT_AREA].[ID_ENVIRONMENT] ";
                // An empty InstanceGUID means the query has no instance filter. A null
                // InstanceGUID is not equal to "", so it enters this branch and is bound as DBNull
                // through the ?? fallback.
                if (InstanceGUID != "")
                {
                    accesscommand.CommandText += "WHERE [AREAS].[INSTANCEGUID]=@InstanceGUID ";
                    accesscommand.Parameters.AddWithValue("@InstanceGUID", (object)InstanceGUID ?? DBNull.Value);
                }
                // The base SELECT contains no WHERE, so this test is true only when the instance
                // filter was appended; the kind condition then joins with AND instead of opening a
                // second WHERE.
                if (accesscommand.CommandText.Contains("WHERE"))
                {
                    accesscommand.CommandText += " AND ";
                }
                else
                {
                    accesscommand.CommandText += " WHERE ";
                }
                // Exactly one kind is loaded per call: group areas when GroupOfEnv is set,
                // otherwise real areas.
                if (GroupOfEnv)
                {
                    accesscommand.CommandText += " [AREAS].KIND = " + ((int)AreaKind.Group).ToString();
                }
                else
                {
                    accesscommand.CommandText += " [AREAS].KIND = " + ((int)AreaKind.Real).ToString();
                }
                // SQL Server sorts NULL lowest in ascending order, so rows with no parent come
                // first and the top-level entries already exist when child rows search for their
                // parents.
                accesscommand.CommandText += " ORDER BY [PARENT_AREA]";

                SQLReader = accesscommand.ExecuteReader();
                if (SQLReader.HasRows)
                {
                    // Collects each distinct environment ID the current user may access; the
                    // second phase runs its device queries only for these IDs.
                    List<int> EnvHaveAccessPermission = new List<int>();
                    while (SQLReader.Read())
                    {
                        // Stays false for rows where the outer joins found no environment, so such
                        // rows never add an environment ID or environment data.
                        bool EnvAccessPermission = false;
                        if (!DBNull.Value.Equals(SQLReader["ID_ENVIRONMENT"]))
                        {
                            int IDEnv = Convert.ToInt32(SQLReader["ID_ENVIRONMENT"]);
                            // A currentUserID of -1 grants every environment. Any other
                            // non-negative ID is checked per environment through
                            // GetPermissionObjectByIDUserObjectID, and values below -1 grant
                            // nothing.
                            if ((currentUserID > -1 && this.GetPermissionObjectByIDUserObjectID(currentUserID, IDEnv, PermissionObjectKind.Environment)) || currentUserID == -1)
                            {
                                // è un ENVIRONMENT PADRE
                                // inizializzo i dati sui permessi
                                EnvAccessPermission = true;

                            }
                            if (EnvAccessPermission && EnvHaveAccessPermission.Contains(IDEnv) == false)
                            {
                                EnvHaveAccessPermission.Add(IDEnv);
                            }


                        }
                        // A row with a parent becomes a child node. The same child object is added
                        // under every top-level entry for which HaveChildArea reports the parent
                        // ID, and a row whose parent is not found in any entry is dropped.
                        if (!DBNull.Value.Equals(SQLReader["PARENT_AREA"]))
                        {
                            int _parentArea = Convert.ToInt32(SQLReader["PARENT_AREA"]);
                            List<BIGAreaForAccessMaintenance> parents = AreaForAccess.FindAll(delegate (BIGAreaForAccessMaintenance area) { return area.HaveChildArea(_parentArea); });
                            // è un Figlio di AREA
                            BIGAreaForAccessMaintenance childlArea = new BIGAreaForAccessMaintenance(ref SQLReader, EnvAccessPermission);

                            // The loop runs zero times when no top-level entry claims the parent,
                            // so the child built above is discarded.
                            for (int i = 0; i < parents.Count; i++)
                            {
                                parents[i].AddChildArea(_parentArea, childlArea);
                            }
                        }
                        else
                        {
                            // The left joins return one row per environment of an area, so a
                            // top-level area can arrive several times. The first row creates the
                            // entry, and each later row only adds its environment when the user
                            // may access it.
                            int index = -1;
                            if (AreaForAccess.Count > 0)
                            {
                                // The ID is read from the current row inside the predicate, so
                                // each comparison sees the row that is being processed.
                                index = AreaForAccess.FindIndex(delegate (BIGAreaForAccessMaintenance area) { return area.ID == Convert.ToInt32(SQLReader["ID"]); });
                            }
                            if (index < 0)
                            {
                                AreaForAccess.Add(new BIGAreaForAccessMaintenance(ref SQLReader, EnvAccessPermission));
                            }
                            else
                            {
                                if (EnvAccessPermission && !DBNull.Value.Equals(SQLReader["ID_ENVIRONMENT"]))
                                {
                                    AreaForAccess[index].AddEnvironment(ref SQLReader);
                                }
                            }
                        }
                    }
                    // The first reader must be closed before the same command runs the
                    // per-environment queries, because a SqlConnection allows only one open reader
                    // unless MARS is enabled.
                    SQLReader.Close();
                    // Each environment starts from these defaults, and a query that returns no
                    // rows leaves its value at the default.
                    for (int i = 0; i < EnvHaveAccessPermission.Count; i++)
                    {
                        // determino la modalità di accesso
                        AccessStrategy accessKind = AccessStrategy.NoAccessLink;
                        EnvironmentDeviceLockedState lockState = EnvironmentDeviceLockedState.NoDeviceLocked;
                        ManufacturerSystem manufSystem = ManufacturerSystem.NotDefined;
                        bool enabledTimeSlotMAC2 = true;

                        // prendo tutti i device dell'ambiente che hanno accesso
                        // se sono tutti MERGE o VDE il risultato è quell'accesso (VDE o MERGE)
                        // se c'è anche un ambiente codificato ABB il risultato è ABB
                        accesscommand.CommandText = "SELECT DISTINCT DEVICES.ACCESS_STRATEGY FROM ENVIRONMENT INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID WHERE ENVIRONMENT.ID=" + EnvHaveAccessPermission[i].ToString() + " AND (KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Keypad).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Thermostat).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Actuator).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.ActuatorGateway).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Display).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Remote_Thermoregulation).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.MIXER).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.DigitalOut).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.RemoteMonitoring).ToString() + ")";
                        // This query returns the distinct access strategies of the environment's
                        // devices in the listed families.
                        SQLReader = accesscommand.ExecuteReader();

                        if (SQLReader.HasRows)
                        {
                            // While accessKind holds one of the two merge/VDE kinds, the next
                            // value replaces it. Once it holds another kind, a later merge/VDE
                            // value leaves it unchanged and a later non-merge value sets
                            // CompatibleAccessABB and stops. For example, MergeAccessGroup then
                            // WithoutMergeVDEAndMergeGroup ends as WithoutMergeVDEAndMergeGroup,
                            // while MergeAccessGroup, X, Y (two other kinds) ends as
                            // CompatibleAccessABB.
                            bool first = true;
                            while (SQLReader.Read())
                            {
                                AccessStrategy newDeviceAccess = ((AccessStrategy)Convert.ToInt32(SQLReader["ACCESS_STRATEGY"]));
                                if (first)
                                {
                                    accessKind = newDeviceAccess;
                                }
                                else
                                {
                                    if (accessKind == AccessStrategy.WithoutMergeVDEAndMergeGroup || accessKind == AccessStrategy.MergeAccessGroup)
                                    {
                                        // finché sono dello stesso tipo ok
                                        accessKind = newDeviceAccess;
                                        // The continue skips setting first to false, which has no
                                        // effect here because first is already false on every row
                                        // after the first.
                                        continue;
                                    }
                                    else if (!(newDeviceAccess == AccessStrategy.WithoutMergeVDEAndMergeGroup || newDeviceAccess == AccessStrategy.MergeAccessGroup))
                                    {
                                        // non sono dello stesso tipo allora almeno un device ha un tipo di accesso ABB
                                        accessKind = AccessStrategy.CompatibleAccessABB;
                                        break;
                                    }

                                }
                                first = false;
                            }
                        }
                        SQLReader.Close();

                        // controllo lo stato delle serrature
                        accesscommand.CommandText = "SELECT DISTINCT ISNULL([LOCKED], 0) AS LOCKED FROM [DEVICES] WHERE [ID_MELVETO_DEVICE] IN (SELECT [ID] FROM [KNOWN_DEVICES] WHERE [DEVICE_FAMILY] IN (" + ((int)DeviceFamily.Keypad).ToString() + ", " + ((int)DeviceFamily.DigitalOut).ToString() + ")) AND [ID] IN (SELECT [ID_DEVICE] FROM [ENVIRONMENT_DEVICES] WHERE [ID_ENVIRONMENT]=" + EnvHaveAccessPermission[i] + ")";
                        SQLReader = accesscommand.ExecuteReader();
                        // Example: if only a locked value comes back, then devLocked=1 and
                        // devCount=1, which gives DevicesLocked. If both values come back, then 1
                        // locked, 1 not locked and devCount=2, which gives SomeDevicesLocked. With
                        // no rows the default NoDeviceLocked stays.
                        if (SQLReader.HasRows)
                        {
                            int devNotLocked = 0;
                            int devLocked = 0;
                            int devCount = 0;
                            while (SQLReader.Read())
                            {
                                devCount++;
                                if (!DBNull.Value.Equals(SQLReader["LOCKED"]))
                                {
                                    // A value that GetBoolFromObjectValue reads as true counts as
                                    // locked. Every other value, and DBNull, counts as not locked.
                                    if (Conversion.GetBoolFromObjectValue(SQLReader["LOCKED"].ToString()))
                                    {
                                        devLocked++;
                                    }
                                    else
                                    {
                                        devNotLocked++;
                                    }
                                }
                                else
                                {
                                    devNotLocked++;
                                }
                            }
                            if (devLocked == devCount)
                            {
                                lockState = EnvironmentDeviceLockedState.DevicesLocked;
                            }
                            else if (devNotLocked == devCount)
                            {
                                lockState = EnvironmentDeviceLockedState.NoDeviceLocked;
                            }
                            else
                            {
                                lockState = EnvironmentDeviceLockedState.SomeDevicesLocked;
                            }
                        }
                        SQLReader.Close();


                        // controllo la compatibilità dei device
                        accesscommand.CommandText = "SELECT DISTINCT KNOWN_DEVICES.MANUFACTURER_SYSTEM FROM ENVIRONMENT INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID WHERE ENVIRONMENT.ID=" + EnvHaveAccessPermission[i] + " AND (KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Keypad).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Thermostat).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Actuator).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.ActuatorGateway).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Display).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Remote_Thermoregulation).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.DigitalOut).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.MIXER).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.RemoteMonitoring).ToString() + ");";
                        // This query returns the distinct manufacturer systems of the
                        // environment's devices in the same families as the access-strategy query.
                        SQLReader = accesscommand.ExecuteReader();


                        if (SQLReader.HasRows)
                        {
                            bool first = true;
                            while (SQLReader.Read())
                            {

                                // Every later row is compared with the first system, because
                                // manufSystem is not updated while the rows stay compatible. The
                                // first system that is incompatible with it turns the result into
                                // Unknown and ends the loop.
                                if (first)
                                {
                                    manufSystem = (ManufacturerSystem)Convert.ToInt32(SQLReader["MANUFACTURER_SYSTEM"]);

                                }
                                else
                                {
                                    ManufacturerSystem newManufSystem = ((ManufacturerSystem)Convert.ToInt32(SQLReader["MANUFACTURER_SYSTEM"]));
                                    if (!AccessControl.ManufacturerSystemsCompatible(manufSystem, newManufSystem))
                                    {
                                        manufSystem = ManufacturerSystem.Unknown;
                                        break;
                                    }
                                }
                                first = false;
                            }
                            // This runs after the loop, even after a break to Unknown. Any system
                            // in the CompatibleAccessManufacturerSystemKeypad set is reported as
                            // KNX_Keypad.
                            if (AccessControl.CompatibleAccessManufacturerSystemKeypad.Contains(manufSystem))
                            {
                                manufSystem = ManufacturerSystem.KNX_Keypad;
                            }

                        }
                        SQLReader.Close();

                        // For MAC2 and MERGE systems the flag comes from the devices. One distinct
                        // MAC2_TIMESLOTENABLED value gives that value, two different values give
                        // false, and no matching device gives true.
                        if (manufSystem == ManufacturerSystem.MAC2 || manufSystem == ManufacturerSystem.MERGE || manufSystem == ManufacturerSystem.MERGE_Actuator)
                        {
                            accesscommand.CommandText = "SELECT DISTINCT DEVICES.MAC2_TIMESLOTENABLED FROM ENVIRONMENT INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID WHERE ENVIRONMENT.ID=" + EnvHaveAccessPermission[i] + " AND (KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Keypad).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Thermostat).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.DigitalOut).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.Actuator).ToString() + " OR KNOWN_DEVICES.DEVICE_FAMILY=" + ((int)DeviceFamily.ActuatorGateway).ToString() + ");";
                            SQLReader = accesscommand.ExecuteReader();
                            if (SQLReader.HasRows)
                            {
                                bool first = true;
                                while (SQLReader.Read())
                                {
                                    if (first)
                                    {
                                        // The device value is passed as a string to
                                        // GetBoolFromObjectValue, which sets the flag.
                                        enabledTimeSlotMAC2 = Conversion.GetBoolFromObjectValue(SQLReader["MAC2_TIMESLOTENABLED"].ToString());
                                    }
                                    else
                                    {
                                        // A second distinct row means the devices disagree, so the
                                        // flag becomes false and the loop stops.
                                        enabledTimeSlotMAC2 = false;
                                        break;
                                    }
                                    first = false;
                                }
                            }
                            else
                            {
                                // non ci sono device adatti
                                enabledTimeSlotMAC2 = true;
                            }
                            SQLReader.Close();
                        }
                        else if (manufSystem == ManufacturerSystem.KNX || manufSystem == ManufacturerSystem.KNXDimmer || manufSystem == ManufacturerSystem.KNXShutter || manufSystem == ManufacturerSystem.ETI || manufSystem == ManufacturerSystem.KNXThermostat || manufSystem == ManufacturerSystem.KNXActuator)
                        {
                            enabledTimeSlotMAC2 = false;
                        }
                        else
                        {
                            enabledTimeSlotMAC2 = true;
                        }


                        //imposto le proprietà sul server
                        for (int j = 0; j < AreaForAccess.Count; j++)
                        {
                            // The computed values are offered to every top-level entry together
                            // with the environment ID, so the same environment is updated wherever
                            // it appears in the tree.
                            AreaForAccess[j].SetEnvironmentProperties(EnvHaveAccessPermission[i], accessKind, lockState, manufSystem, enabledTimeSlotMAC2);
                        }
                    }
                    // Set only after every environment has been processed, so an exception in the
                    // second phase returns false even though the list is already filled.
                    retVal = true;
                    // normalizzo le proprietà dei gruppi
                    for (int i = 0; i < AreaForAccess.Count; i++)
                    {
                        // Each entry orders its own contents first, and then the top-level list is
                        // ordered by the comparison that BIGAreaForAccessMaintenance defines.
                        AreaForAccess[i].Sort();
                    }
                    AreaForAccess.Sort();
                }
                else
                {
                    retVal = false;
                }
                // When the first query had no rows, this is the only close. Otherwise it closes
                // the last per-environment reader, and calling Close on a reader that is already
                // closed is allowed.
                SQLReader.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ALWAYS, this.GetType().Name, "GetAreaForAccessMaintenanceByInstanceGUID, exception: ", e.Message);
                }
                retVal = false;
            }
            finally
            {
                // Covers the exception paths, where a reader may still be open when control leaves
                // the try block.
                if (SQLReader != null && !SQLReader.IsClosed)
                {
                    SQLReader.Close();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Opens its own connection from _connectionString and always closes it. If Open throws,
        /// AreaForAccess stays an empty list and the result is false.
        /// </summary>
        public bool GetAreaForAccessMaintenanceByInstanceGUID(string InstanceGUID, out List<BIGAreaForAccessMaintenance> AreaForAccess, bool GroupOfEnv = false)
        {
            bool retVal = false;
            SqlConnection Connection = new SqlConnection();
            AreaForAccess = new List<BIGAreaForAccessMaintenance>();
            try
            {
                Connection.ConnectionString = this._connectionString;
                Connection.Open();

                // The inner overload does not replace the connection, and it leaves the connection
                // open, so it is closed here.
                retVal = GetAreaForAccessMaintenanceByInstanceGUID(ref Connection, InstanceGUID, out AreaForAccess, GroupOfEnv);
                Connection.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ALWAYS, this.GetType().Name, "GetAreaForAccessMaintenanceByInstanceGUID, exception: ", e.Message);
                }
                retVal = false;
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Recupera l'albero delle aree a partire dall'area avente come padre NULL
        /// </summary>
        public bool GetAreasTreeByWhereClause(string Where, out List<Classes.Web.BIGArea> Areas)
        {
            // retVal starts true and only a caught exception makes it false. A root query that
            // fails or finds nothing still returns true with an empty list. Where is appended
            // directly after the root condition, so it must be empty or begin with a connector
            // such as AND.
            bool retVal = true;

            Areas = new List<Classes.Web.BIGArea>();
            try
            {
                Areas.Clear();
                Exception myException;
                // ISNULL(PARENT_AREA, -1) = -1 matches areas whose parent is NULL and also areas
                // whose parent value is -1.
                if ( WWW_GetAreaByWhereCluse(" ISNULL(PARENT_AREA, -1) = -1 " + Where, out Areas, out myException) )
                {
                    for (int i = 0; i < Areas.Count; i++)
                    {
                        // A list indexer result cannot be passed by ref, so each element goes
                        // through a local variable.
                        var item = Areas[i];
                        LoadAreaChildren(ref item);
                    }
                }
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ALWAYS, this.GetType().Name, "GetAreasTreeByWhereClause, exception: ", e.Message);
                }
                retVal = false;
            }
            
            return retVal;
        }

        /// <summary>
        /// Carica ricorsivamente i figli di un'area
        /// </summary>
        private bool LoadAreaChildren(ref BIG.Database.Classes.Web.BIGArea areaParent)
        {
            // Walks the tree depth first: it loads the direct children, recurses into each one,
            // then loads the environments linked to the area. It returns true even when those
            // lookups return false, and the callers ignore its result.
            bool retVal = true;
            try
            {
                List<Classes.Web.BIGArea> children;
                Exception myException;
                // ChildrenAreas is assigned only when the lookup succeeds. An area with no
                // children ends the recursion on that branch.
                if ( WWW_GetAreaByWhereCluse("AREAS.[PARENT_AREA] = " + areaParent.ID.ToString(), out children, out myException) )
                {
                    areaParent.ChildrenAreas = children;
                    for (int i = 0; i < children.Count; i++)
                    {
                        var item = children[i];
                        LoadAreaChildren(ref item);
                    }
                }

                List<Classes.Web.BIGEnvironment> environments;
                // Unlike the bare child-area condition above, this environment filter is a
                // fragment that starts with AND and selects the environments linked to the area
                // through ENVIRONMENT_AREA.
                if ( WWW_GetEnvironmentByWhereClause(" AND [ENVIRONMENT].ID IN (SELECT [ID_ENVIRONMENT] FROM [ENVIRONMENT_AREA] WHERE [ENVIRONMENT_AREA].ID_AREA = " + areaParent.ID.ToString() + ")", out environments, out myException) )
                {
                    areaParent.ChildrenEnvironments = environments;
                }
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ALWAYS, this.GetType().Name, "LoadAreaChildren, exception: ", e.Message);
                }
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Where is a raw SQL condition that is ANDed with the kind filter, and a null or empty
        /// Where applies only the kind filter. The result is true only when rows come back. Zero
        /// rows return false with an empty list, and callers that index [0] rely on that.
        /// </summary>
        public bool GetAreasByWhereClause(ref SqlConnection Connection, string Where, out List<BIGAreaDB> Areas, bool GroupOfEnvironment = false)
        {
            bool retVal = false;
            SqlDataReader SQLReader = null;
            Areas = new List<BIGAreaDB>();
            try
            {
                Areas.Clear();
                SqlCommand areacommand = new SqlCommand();
                areacommand.Connection = Connection;
                areacommand.CommandType = System.Data.CommandType.Text;

                string kind = "";

                if (GroupOfEnvironment)
                {
                    kind = " AREAS.[KIND] = " + ((int)AreaKind.Group).ToString() + " ";
                }
                else
                {
                    kind = " AREAS.[KIND] = " + ((int)AreaKind.Real).ToString() + " ";
                }
                if (Where != null && Where.Length > 0)
                {
                    // The derived table counts each environment once per ID and type, and the
                    // outer GROUP BY sums these counts per area and environment type. Example:
                    // area 5 with two environments of type 1 and one of type 2 yields two rows,
                    // (5, 1, 2) and (5, 2, 1). An area without environments yields one row with
                    // NULL type and NULL count.
                    areacommand.CommandText = "SELECT AREAS.[ID],AREAS.[KIND],AREAS.[ETS_TYPE_ENVIRONMENT],[DESCRIPTION_AREA],AREAS.[CUSTOM_DESCRIPTION],[INSTANCEGUID],areas.CUSTOM_ID, [PARENT_AREA],AREAS.[USERNAME],AREAS.[TIMESTAMP],[ORDER_NUMBER],ENV.TYPE_ENVIRONMENT,SUM(ENV.ENVS) AS ENVS "
                                            + "FROM AREAS LEFT OUTER JOIN [ENVIRONMENT_AREA] ON [ENVIRONMENT_AREA].ID_AREA=AREAS.ID LEFT OUTER JOIN "
                                            + "(   "
                                            + "   SELECT ID,[TYPE_ENVIRONMENT], COUNT(ID) AS ENVS "
                                            + "   FROM [ENVIRONMENT] "
                                            + "   GROUP BY ID,[TYPE_ENVIRONMENT] "
                                            + ") AS ENV ON ENV.ID=[ENVIRONMENT_AREA].ID_ENVIRONMENT "
                                            + "WHERE " + Where + " AND " + kind
                                            + "GROUP BY AREAS.[ID],AREAS.[KIND],AREAS.[ETS_TYPE_ENVIRONMENT],[DESCRIPTION_AREA],areas.CUSTOM_ID,AREAS.[CUSTOM_DESCRIPTION],[INSTANCEGUID],[PARENT_AREA],AREAS.[USERNAME],AREAS.[TIMESTAMP],[ORDER_NUMBER],ENV.TYPE_ENVIRONMENT "
                                            + "ORDER BY ORDER_NUMBER, DESCRIPTION_AREA;";
                }
                else
                {
                    areacommand.CommandText = "SELECT AREAS.[ID],AREAS.[KIND], AREAS.[ETS_TYPE_ENVIRONMENT],[DESCRIPTION_AREA],AREAS.[CUSTOM_DESCRIPTION],[INSTANCEGUID],areas.CUSTOM_ID, [PARENT_AREA],AREAS.[USERNAME],AREAS.[TIMESTAMP],[ORDER_NUMBER],ENV.TYPE_ENVIRONMENT,SUM(ENV.ENVS) AS ENVS "
                                            + "FROM AREAS LEFT OUTER JOIN [ENVIRONMENT_AREA] ON [ENVIRONMENT_AREA].ID_AREA=AREAS.ID LEFT OUTER JOIN "
                                            + "(   "
                                            + "   SELECT ID,[TYPE_ENVIRONMENT], COUNT(ID) AS ENVS "
                                            + "   FROM [ENVIRONMENT] "
                                            + "   GROUP BY ID,[TYPE_ENVIRONMENT] "
                                            + ") AS ENV ON ENV.ID=[ENVIRONMENT_AREA].ID_ENVIRONMENT "
                                            + "WHERE " + kind
                                            + "GROUP BY AREAS.[ID],AREAS.[KIND],AREAS.[ETS_TYPE_ENVIRONMENT],[DESCRIPTION_AREA],areas.CUSTOM_ID,AREAS.[CUSTOM_DESCRIPTION],[INSTANCEGUID],[PARENT_AREA],AREAS.[USERNAME],AREAS.[TIMESTAMP],[ORDER_NUMBER],ENV.TYPE_ENVIRONMENT "
                                            + "ORDER BY ORDER_NUMBER, DESCRIPTION_AREA;";
                }

                SQLReader = areacommand.ExecuteReader();
                if (SQLReader.HasRows)
                {
                    while (SQLReader.Read())
                    {
                        // The first row for an ID builds the record through AreaData. Later rows
                        // with the same ID only add the environment count for their type.
                        int foundInd = -1;
                        if (Areas.Count > 0)
                        {
                            foundInd = Areas.FindIndex(delegate (BIGAreaDB area) { return area.ID == Convert.ToInt32(SQLReader["ID"]); });
                        }
                        if (foundInd < 0)
                        {
                            Areas.Add(this.AreaData(ref SQLReader));
                        }
                        else
                        {
                            // These checks skip the left-join rows that have no environment type
                            // or count.
                            if (!DBNull.Value.Equals(SQLReader["TYPE_ENVIRONMENT"]) && !DBNull.Value.Equals(SQLReader["ENVS"]))
                            {
                                Areas[foundInd].SetEnvironmentCounter(Convert.ToInt32(SQLReader["TYPE_ENVIRONMENT"]), Convert.ToInt32(SQLReader["ENVS"]));
                            }
                        }
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                SQLReader.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ALWAYS, this.GetType().Name, "GetAreasByWhereClause WHERE='" + Where + "', exception: ", e.Message);
                }
                retVal = false;
            }
            finally
            {
                if (SQLReader != null && !SQLReader.IsClosed)
                {
                    SQLReader.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Opens a dedicated connection, delegates to the overload above, and always closes the
        /// connection. An Open failure is logged and returns false with an empty list.
        /// </summary>
        public bool GetAreasByWhereClause(string Where, out List<BIGAreaDB> Areas, bool GroupOfEnvironment = false)
        {
            bool retVal = false;
            SqlConnection Connection = new SqlConnection();
            Areas = new List<BIGAreaDB>();
            try
            {
                Connection.ConnectionString = this._connectionString;
                Connection.Open();

                retVal = GetAreasByWhereClause(ref Connection, Where, out Areas, GroupOfEnvironment);
                Connection.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ALWAYS, this.GetType().Name, "GetAreasByWhereClause WHERE='" + Where + "', exception: ", e.Message);
                }
                retVal = false;
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Runs the caller's complete query text as given. The result must contain ID and the
        /// columns that AreaData reads, plus TYPE_ENVIRONMENT and ENVS whenever an ID repeats,
        /// because rows are merged by ID as in GetAreasByWhereClause.
        /// </summary>
        public bool GetAreasByQuery(string Query, out List<BIGAreaDB> Areas)
        {
            bool retVal = false;
            SqlConnection Connection = new SqlConnection();
            SqlDataReader SQLReader = null;
            Areas = new List<BIGAreaDB>();
            try
            {
                Areas.Clear();
                SqlCommand query = new SqlCommand();
                Connection.ConnectionString = this._connectionString;
                query.Connection = Connection;
                query.CommandType = System.Data.CommandType.Text;
                Connection.Open();

                query.CommandText = Query;

                // Zero rows return false with an empty list, the same contract as
                // GetAreasByWhereClause.
                SQLReader = query.ExecuteReader();
                if (SQLReader.HasRows)
                {
                    while (SQLReader.Read())
                    {
                        int foundInd = -1;
                        if (Areas.Count > 0)
                        {
                            foundInd = Areas.FindIndex(delegate (Database.Classes.BIGAreaDB area) { return area.ID == Convert.ToInt32(SQLReader["ID"]); });
                        }
                        if (foundInd < 0)
                        {
                            Areas.Add(this.AreaData(ref SQLReader));
                        }
                        else
                        {
                            if (!DBNull.Value.Equals(SQLReader["TYPE_ENVIRONMENT"]) && !DBNull.Value.Equals(SQLReader["ENVS"]))
                            {
                                Areas[foundInd].SetEnvironmentCounter(Convert.ToInt32(SQLReader["TYPE_ENVIRONMENT"]), Convert.ToInt32(SQLReader["ENVS"]));
                            }
                        }
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }
                SQLReader.Close();
                Connection.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ALWAYS, this.GetType().Name, "GetAreasByQuery query='" + Query + "', exception: ", e.Message);
                }
                retVal = false;
            }
            finally
            {
                if (SQLReader != null && !SQLReader.IsClosed)
                {
                    SQLReader.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }
            return retVal;
        }

        /// <summary>
        /// A true result guarantees at least one row, so areas[0] exists. Rows are merged by ID, so
        /// an existing ID yields exactly one record of the requested kind.
        /// </summary>
        public bool GetAreaByID(int IDArea, out BIGAreaDB Area, bool LoadGroupOfEnvironment = false)
        {
            List<BIGAreaDB> areas;
            bool retVal = GetAreasByWhereClause("AREAS.ID=" + IDArea.ToString(), out areas, LoadGroupOfEnvironment);
            if (retVal)
            {
                Area = areas[0];
                return retVal;
            }
            else
            {
                Area = null;
                return retVal;
            }
        }

        /// <summary>
        /// A parent ID of 0 or less drops the parent condition, so the description is matched
        /// across the whole tree. Only real areas are searched, and with several matches the first
        /// by ORDER_NUMBER and then DESCRIPTION_AREA is returned.
        /// </summary>
        public bool GetAreaByDescriptionAndParentID(string AreaDescription, int IDParentArea, out BIGAreaDB Area)
        {
            List<BIGAreaDB> areas;
            bool retVal;
            if (IDParentArea > 0)
            {
                // The description goes through Conversion.StrToSQL before it is placed inside the
                // quoted literal.
                retVal = GetAreasByWhereClause("PARENT_AREA=" + IDParentArea.ToString() + " AND DESCRIPTION_AREA='" + Conversion.StrToSQL(AreaDescription) + "'", out areas);
            }
            else
            {
                retVal = GetAreasByWhereClause("DESCRIPTION_AREA='" + Conversion.StrToSQL(AreaDescription) + "'", out areas);
            }
            if (retVal)
            {
                Area = areas[0];
            }
            else
            {
                Area = null;
            }
            return retVal;
        }

        /// <summary>
        /// Matches real areas in the whole tree. With several matches the first by ORDER_NUMBER and
        /// then DESCRIPTION_AREA wins, and no match gives false and a null Area.
        /// </summary>
        public bool GetAreaByDescription(string AreaDescription, out BIGAreaDB Area)
        {
            List<BIGAreaDB> areas;
            bool retVal = GetAreasByWhereClause("DESCRIPTION_AREA='" + Conversion.StrToSQL(AreaDescription) + "'", out areas);
            if (retVal)
            {
                Area = areas[0];
                return retVal;
            }
            else
            {
                Area = null;
                return retVal;
            }
        }

        /// <summary>
        /// A parent ID of 0 or less selects top-level areas (PARENT_AREA IS NULL) instead. A null
        /// InstanceGuid is treated as an empty string, and only real areas are returned.
        /// </summary>
        public bool GetChildAreasByInstanceGuid(int IDParentArea, string InstanceGuid, out List<BIGAreaDB> ChildAreas)
        {
            if (IDParentArea > 0)
            {
                return GetAreasByWhereClause("PARENT_AREA=" + IDParentArea.ToString() + " AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGuid ?? "") + "'", out ChildAreas);
            }
            else
            {
                return GetAreasByWhereClause("PARENT_AREA IS NULL AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGuid ?? "") + "'", out ChildAreas);
            }
        }

        /// <summary>
        /// A parent ID of 0 or less returns the top-level areas. GroupOfEnv chooses between group
        /// areas and real areas.
        /// </summary>
        public bool GetChildAreasByIDArea(int IDParentArea, out List<BIGAreaDB> ChildAreas, bool GroupOfEnv = false)
        {
            if (IDParentArea > 0)
            {
                return GetAreasByWhereClause("PARENT_AREA=" + IDParentArea.ToString(), out ChildAreas, GroupOfEnv);
            }
            else
            {
                return GetAreasByWhereClause("PARENT_AREA IS NULL", out ChildAreas, GroupOfEnv);
            }
        }

        /// <summary>
        /// Returns the IDs of every area linked to the environment. The list is empty when there is
        /// no link or an error occurs, and errors are only logged, so callers cannot tell the two
        /// cases apart.
        /// </summary>
        public List<int> GetAreaIDsByIDEnvironment(int IDEnv)
        {
            List<int> ret = new List<int>();
            SqlConnection Connection = new SqlConnection();
            SqlDataReader SQLReader = null;

            try
            {
                Connection.ConnectionString = this._connectionString;
                SqlCommand accesscommand = new SqlCommand();
                accesscommand.Connection = Connection;
                accesscommand.CommandType = System.Data.CommandType.Text;

                Connection.Open();
                accesscommand.CommandText = "SELECT ID_AREA FROM ENVIRONMENT_AREA WHERE ID_ENVIRONMENT=" + IDEnv.ToString() + ";";
                SQLReader = accesscommand.ExecuteReader();
                if (SQLReader.HasRows)
                {
                    while (SQLReader.Read())
                    {
                        ret.Add(Convert.ToInt32(SQLReader["ID_AREA"]));
                    }
                }
                SQLReader.Close();
                Connection.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ALWAYS, this.GetType().Name, "GetAreaIDsByIDEnvironment", e.Message);
                }
            }
            finally
            {
                if (SQLReader != null && !SQLReader.IsClosed)
                {
                    SQLReader.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ret;
        }

        /// <summary>
        /// Collects the IDs of the environments linked to the area, then recurses through its
        /// group-kind child areas. Each ID is appended with a trailing comma, and duplicates are
        /// removed after every level. Example: area 1 has environments 3 and 4, and its child group
        /// has 4 and 7. The child returns "4,7,", the parent builds "3,4,4,7,", and Distinct turns
        /// that into "3,4,7,". An area with nothing linked returns "".
        /// </summary>
        public string EnvironmentIDRelatedToArea(int AreaID)
        {
            string retVal = "";
            try
            {
                List<BIGEnvironmentDB> envs;
                List<BIGAreaDB> children;
                if (GetEnvironmentsByIDArea(AreaID, out envs))
                {
                    for (int i = 0; i < envs.Count; i++)
                        retVal += envs[i].ID.ToString() + ",";
                }
                if (GetChildAreasByIDArea(AreaID, out children, true))
                {
                    for (int i = 0; i < children.Count; i++)
                        retVal += EnvironmentIDRelatedToArea(children[i].ID);
                }
                // The trailing comma yields an empty last element. Distinct keeps it once, so a
                // result that is not empty still ends with a comma.
                string[] buffer = retVal.Split(',');
                buffer = buffer.Distinct().ToArray();
                retVal = string.Join(",", buffer);
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ALWAYS, this.GetType().Name, "EnvironmentIDRelatedToArea", e.Message);
                }
            }
            return retVal;
        }
    }
}

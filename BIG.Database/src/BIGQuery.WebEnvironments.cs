/*
 * Reads rooms and other environments from the SQL database for web callers, in two shapes. The
 * extended form comes from one large join that also yields occupancy, lock state and reservation
 * counts. The plain form reads only ENVIRONMENT columns and fills in per-environment details with
 * parallel tasks. The public wrappers build an SQL fragment that starts with " AND " and pass it
 * to a where-clause method, which appends it after "WHERE 1=1". Both where-clause methods keep
 * only environments that currentUserID may see, unless that ID is -1, and report errors through a
 * false return and the out exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using BIG.Static;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using Newtonsoft.Json;
using BIG.Shared.Classes;
using System.Threading;
using BIG.Static.Enum;
using System.Threading.Tasks;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    /// <summary>
    /// Classe per la gestione di query e i dati relativi ad applicativi sul Web.
    /// <para>Possono essere operazioni di lettura, scrittura, modifica ed eliminazione da tabelle SQL.</para>
    /// </summary>
    public partial class BIGQuery
    {
        #region Metodi WWW
        /// <summary>
        /// Interroga il database per la ricerca di ambienti secondo condizioni personalizzate.
        /// </summary>
        /// <param name="where">Estensione della clausola where SQL per la ricerca personalizzata.</param>
        /// <param name="Environments">Ambienti estratti dalla ricerca.</param>
        /// <param name="exception">Eccezione catturata.</param>
        /// <returns>True se l'interrogazione va a buon fine, altrimenti False.</returns>
        public bool WWW_GetEnvironmentExtendedByWhereClause(string @where, out List<BIGEnvironmentExtended> Environments, out Exception exception)
        {
            exception = null;
            bool result = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            SqlCommand command;
            int IDUser = -1;
            Environments = new List<BIGEnvironmentExtended>();
            // An IDUser of -1 turns off the per-environment permission check in the reader loop.
            // Any other value means an environment is listed only when
            // GetPermissionObjectByIDUserObjectID grants it for that user.
            IDUser = currentUserID;
            try
            {
                Environments.Clear();
                command = new SqlCommand();
                // The command and connection built here are reused later for the per-environment
                // time-slot queries, so they must stay open until the final loop ends.
                conn.ConnectionString = _connectionString;
                command.Connection = conn;
                command.CommandType = CommandType.Text;

                conn.Open();
                // The first ENVIRONMENT_CUSTOMERS join picks stays that span the current moment
                // and are not in Checkin state; they drive EnvironmentState. The aliased ENVCUST
                // join counts stays in PreCheckin, Preopen, Checked or TemporaryGuest state into
                // ReservationCounter. KNOWN_DEVICES joins only for the listed families, one of
                // which is the value of DEFAULT_REFRESH_DELAY, so MANUFACTURER_SYSTEM is NULL for
                // other devices. Because an environment can match several stays, areas and
                // devices, it can come back on several rows.
                command.CommandText = @"SELECT ENVIRONMENT.ID,DESCRIPTION_ENVIRONMENT, ENVIRONMENT.INSTANCEGUID AS ENVIRONMENT_INSTANCEGUID, N_ROOM, BEDS, STATE_CLEANING, STATE_MINIBAR, TYPE_ENVIRONMENT, 
                                        ENVIRONMENT.CustomSetting, [GATEWAYS].DESCRIPTION AS GATEWAY_NAME, 
                                        [GATEWAYS].INSTANCEGUID, [ENVIRONMENT_AREA].ID_AREA AS ID_AREA, 
                                        DEVICES.LOCKED AS ENVIRONMENT_LOCKED, ENVIRONMENT_CUSTOMERS.STATE, CUSTOMERS_STAFF.STATE_PERSON, [KNOWN_DEVICES].[MANUFACTURER_SYSTEM],
                                        COUNT(ENVCUST.ID) AS ReservationCounter
                                        FROM ENVIRONMENT
                                        LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT=ENVIRONMENT.ID AND DATE_ARRIVAL<=" + Conversion.DateTimeToSQL(DateTime.Now) + @" AND DATE_DEPARTURE>=" + Conversion.DateTimeToSQL(DateTime.Now) + @" AND [STATE]!='" + EnumToString.ReservationStateAsString(ReservationState.Checkin) + @"'
                                        LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS AS ENVCUST ON ENVCUST.ID_ENVIRONMENT = ENVIRONMENT.ID AND (ENVCUST.[STATE]='" + EnumToString.ReservationStateAsString(ReservationState.PreCheckin) + @"' OR ENVCUST.[STATE]='" + EnumToString.ReservationStateAsString(ReservationState.Preopen) + @"' OR ENVCUST.[STATE]='" + EnumToString.ReservationStateAsString(ReservationState.Checked) + @"' OR ENVCUST.[STATE]='" + EnumToString.ReservationStateAsString(ReservationState.TemporaryGuest) + @"')   
                                        LEFT OUTER JOIN CUSTOMERS_STAFF ON ENVIRONMENT_CUSTOMERS.ID_CUSTOMER = CUSTOMERS_STAFF.ID
                                        LEFT OUTER JOIN [ENVIRONMENT_AREA] ON [ENVIRONMENT_AREA].ID_ENVIRONMENT = [ENVIRONMENT].ID
                                        LEFT OUTER JOIN [ENVIRONMENT_DEVICES] ON [ENVIRONMENT_DEVICES].ID_ENVIRONMENT = ENVIRONMENT.ID
                                        LEFT OUTER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID 
                                        LEFT OUTER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID AND (KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.Lock + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.LiftSensor + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + DEFAULT_REFRESH_DELAY + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.Radar + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.RadarAlarmThermostat + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.Thermostat + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.Buzzer + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.Supervision + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.OperatingTemperatureSensor + @")
                                        LEFT OUTER JOIN GATEWAYS ON ENVIRONMENT.[INSTANCEGUID] = GATEWAYS.[INSTANCEGUID]
                                        WHERE 1=1 " + @where;
                // The caller's fragment is glued directly in front of GROUP BY, so it must end
                // with whitespace; every wrapper in this file adds a trailing space.
                // COUNT(ENVCUST.ID) needs every other selected column in the GROUP BY. The ORDER
                // BY pads N_ROOM on the left with zeros to 25 characters, so shorter room numbers
                // sort first: "9" becomes 24 zeros plus "9" and sorts before "10", which becomes
                // 23 zeros plus "10".
                command.CommandText += @"GROUP BY ENVIRONMENT.ID,DESCRIPTION_ENVIRONMENT,TYPE_ENVIRONMENT, ENVIRONMENT.INSTANCEGUID, ENVIRONMENT.CustomSetting, N_ROOM,BEDS,STATE_CLEANING,STATE_MINIBAR,ENVIRONMENT_CUSTOMERS.STATE, CUSTOMERS_STAFF.STATE_PERSON, [GATEWAYS].DESCRIPTION, 
                                        [GATEWAYS].INSTANCEGUID, [ENVIRONMENT_AREA].ID_AREA, [MANUFACTURER_SYSTEM], DEVICES.LOCKED ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;";
                // The first row for each environment ID builds a new entry. Later rows with the
                // same ID only merge their state, lock and manufacturer into that entry.
                reader = command.ExecuteReader();
                
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        //cerco se l'ambiente è presente in lista
                        int elementIndex = Environments.FindIndex(env => env.ID == Convert.ToInt32(reader["ID"]));
                        if (elementIndex > -1)
                        {
                            // On merged rows the state only moves upward. Occupied (from a Checked
                            // stay) beats ConfortHotel (from a PreCheckin stay whose STATE_PERSON
                            // is Comfortable), and ConfortHotel beats Reserved (any other stay
                            // state). A later row therefore never lowers a state set by an earlier
                            // one.
                            if (!DBNull.Value.Equals(reader["STATE"]))
                            {
                                if (StringToEnum.ReservationStateFromString(reader["STATE"].ToString()) == ReservationState.Checked)
                                {
                                    Environments[elementIndex].EnvironmentState = Enum.EnvironmentState.Occupied;
                                }
                                else if (StringToEnum.ReservationStateFromString(reader["STATE"].ToString()) == ReservationState.PreCheckin)
                                {
                                    // A PreCheckin stay with no linked CUSTOMERS_STAFF row has a
                                    // NULL STATE_PERSON and leaves the current state unchanged.
                                    if (!DBNull.Value.Equals(reader["STATE_PERSON"]))
                                    {
                                        if (StringToEnum.CustomerStaffStateFromString(reader["STATE_PERSON"].ToString()) == CustomerStaffState.Comfortable)
                                        {
                                            if (Environments[elementIndex].EnvironmentState != Enum.EnvironmentState.Occupied)
                                            {
                                                Environments[elementIndex].EnvironmentState = Enum.EnvironmentState.ConfortHotel;
                                            }
                                        }
                                        else if (Environments[elementIndex].EnvironmentState != Enum.EnvironmentState.Occupied && Environments[elementIndex].EnvironmentState != Enum.EnvironmentState.ConfortHotel)
                                        {
                                            Environments[elementIndex].EnvironmentState = Enum.EnvironmentState.Reserved;
                                        }
                                    }
                                }
                                else if (Environments[elementIndex].EnvironmentState != Enum.EnvironmentState.Occupied && Environments[elementIndex].EnvironmentState != Enum.EnvironmentState.ConfortHotel)
                                {
                                    Environments[elementIndex].EnvironmentState = Enum.EnvironmentState.Reserved;
                                }
                            }
                            //Se lo stato della serratura dell'ambiente è stato modificato, effettuo l'aggiornamento.
                            if (!DBNull.Value.Equals(reader["ENVIRONMENT_LOCKED"]) && (int)Environments[elementIndex].Locked != Convert.ToInt32(reader["ENVIRONMENT_LOCKED"]))
                            {
                                Environments[elementIndex].Locked = (EnvironmentDeviceLockedState)Convert.ToInt32(reader["ENVIRONMENT_LOCKED"]);
                            }
                            // Rows whose device is outside the joined families have no
                            // manufacturer and skip the compatibility step.
                            if (DBNull.Value.Equals(reader["MANUFACTURER_SYSTEM"]))
                            {
                                continue;
                            }
                            ManufacturerSystem scannedEnvironmentAccessControlManufacturer = (ManufacturerSystem)Convert.ToInt32(reader["MANUFACTURER_SYSTEM"]);
                            // If AccessControl.ManufacturerSystemsCompatible accepts the stored
                            // and the scanned manufacturer, the stored one is kept. Otherwise the
                            // environment mixes systems that do not match, and its manufacturer is
                            // set to None. That None later selects the default branch of the
                            // time-slot rule, which sets the flag to true.
                            if(AccessControl.ManufacturerSystemsCompatible(Environments[elementIndex].AccessControlManufacturerSystem, scannedEnvironmentAccessControlManufacturer))
                            {
                                continue;
                            }
                            Environments[elementIndex].AccessControlManufacturerSystem = ManufacturerSystem.None;
                            continue;
                        }
                        else if ((IDUser > -1 && GetPermissionObjectByIDUserObjectID(IDUser, Convert.ToInt32(reader["ID"]), PermissionObjectKind.Environment)) || IDUser == -1)
                        {
                            BIGEnvironmentExtended environment = new BIGEnvironmentExtended(ref reader);
                            environment.AccessControlManufacturerSystem = GetAccessManufacturerSystemByEnvironmentID(environment.ID);
                            Environments.Add(environment);                            
                        }

                    }
                }
                // The reader must be closed before the loop below runs new ExecuteReader calls on
                // the same command and connection. A still-open reader on that connection would
                // make those calls fail.
                reader.Close();
                foreach (BIGEnvironmentExtended environment in Environments)
                {
                    // The access strategy is loaded for every environment in the list, whatever
                    // its manufacturer, before the time-slot flag is worked out.
                    environment.AccessStrategy = GetAccessStrategyByEnvironmentID(environment.ID);
                    // For AxessTSI, AxesPlus and ComfortHotelPlus, the time-slot flag is read from
                    // the devices. The six manufacturers in the else-if branch get false. Any
                    // other value, including None, gets true.
                    if(environment.AccessControlManufacturerSystem == ManufacturerSystem.AxessTSI ||
                       environment.AccessControlManufacturerSystem == ManufacturerSystem.AxesPlus ||
                       environment.AccessControlManufacturerSystem == ManufacturerSystem.ComfortHotelPlus)
                    {
                        // Only devices of the five listed families are read here, which is a
                        // narrower set than the families joined by the main query. DISTINCT
                        // collapses devices that share the same MAC2_TIMESLOTENABLED value into
                        // one row.
                        command.CommandText = @"SELECT DISTINCT DEVICES.MAC2_TIMESLOTENABLED FROM ENVIRONMENT INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT
                                                INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID
                                                INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID
                                                WHERE ENVIRONMENT.ID=" + environment.ID.ToString() + @" AND (KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.Lock + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + DEFAULT_REFRESH_DELAY + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.Radar + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.LiftSensor + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.OperatingTemperatureSensor + @");";
                        reader = command.ExecuteReader();
                        if (reader.HasRows)
                        {
                            // notYetSet takes the first distinct value. A second distinct row
                            // means the devices disagree, so the flag becomes false and reading
                            // stops. For example, one distinct value gives that value as converted
                            // by GetBoolFromObjectValue, values 0 and 1 give false, and no
                            // matching devices give true.
                            bool notYetSet = true;
                            while (reader.Read())
                            {
                                if (notYetSet)
                                {
                                    environment.TimeSlotEnable = Conversion.GetBoolFromObjectValue(reader["MAC2_TIMESLOTENABLED"].ToString());
                                }
                                else
                                {
                                    environment.TimeSlotEnable = false;
                                    break;
                                }
                                notYetSet = false;
                            }
                        }
                        else
                            environment.TimeSlotEnable = true;
                        // Each per-environment reader is closed before the next iteration reuses
                        // the command.
                        reader.Close();
                    }
                    else if(environment.AccessControlManufacturerSystem == ManufacturerSystem.SmartDoor ||
                            environment.AccessControlManufacturerSystem == ManufacturerSystem.SmartDoor2  ||
                            environment.AccessControlManufacturerSystem == ManufacturerSystem.SmartDoor3 ||
                            environment.AccessControlManufacturerSystem == ManufacturerSystem.OptimaSystem ||
                            environment.AccessControlManufacturerSystem == ManufacturerSystem.Tesa ||
                            environment.AccessControlManufacturerSystem == ManufacturerSystem.MediterraHotel)
                    {
                        environment.TimeSlotEnable = false;
                    }
                    else
                    {
                        environment.TimeSlotEnable = true;
                    }
                }
                conn.Close();
                // result becomes true only after every environment has its access strategy and
                // time-slot flag set.
                result = true;
            }
            catch (Exception ex)
            {
                // On failure, Environments keeps whatever was collected before the exception. The
                // message is logged only when _bigLogger is set, and false is returned with the
                // exception in the out parameter.
                exception = ex;
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetEnvironmentExtendedByWhereClause, exception: ", ex.Message);
                result = false;
            }
            finally
            {
                // This runs on every exit path and closes a reader left open by an exception
                // thrown mid-read, along with the connection.
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (conn != null && conn.State != ConnectionState.Closed)
                    conn.Close();
            }
            return result;
        }


        /// <summary>
        /// Interroga il database per la ricerca di ambienti secondo condizioni di tipologia e nome.
        /// </summary>
        /// <param name="IDUser">ID dell'utente che sta svolgendo la query.</param>
        /// <param name="Kind">Tipologia degli ambienti da ricercare</param>
        /// <param name="Room">Nome degli ambienti da ricercare</param>
        /// <param name="exception">Eccezione catturata.</param>
        /// <returns>True se l'interrogazione va a buon fine, altrimenti False.</returns>
        public bool WWW_GetEnvironments(int IDUser, string Kind, string Room, out List<BIGEnvironmentExtended> Environments, out Exception exception)
        {
            // An empty Kind or Room adds no filter. Room matches as a substring of either the
            // description or the room number, so Room "10" matches N_ROOM "110" and "210". Both
            // fragments end with a space because the callee appends GROUP BY right after them.
            Environments = new List<BIGEnvironmentExtended>();
            string where = "";
            if (Kind.Length > 0) where += " AND TYPE_ENVIRONMENT='" + Conversion.StrToSQL(Kind) + "' ";
            if (Room.Length > 0) where += " AND (DESCRIPTION_ENVIRONMENT LIKE '%" + Conversion.StrToSQL(Room) + "%' OR N_ROOM LIKE '%" + Conversion.StrToSQL(Room) + "%') ";
            // The out list and exception come straight from the extended query, so their
            // permission filtering and error handling apply here unchanged.
            return WWW_GetEnvironmentExtendedByWhereClause(where, out Environments, out exception);
        }

        /// <summary>
        /// Runs the extended query filtered to one ID and returns the first match. It returns true
        /// only when the query succeeds and a row passes the permission check for currentUserID.
        /// Otherwise Environment stays a new, empty BIGEnvironmentExtended, and exception is null
        /// if the query itself ran. A true result always comes with a filled Environment.
        /// </summary>
        public bool WWW_GetEnvironmentByID (int IDEnvironment, out BIGEnvironmentExtended Environment, out Exception exception)
        {
            List<BIGEnvironmentExtended> Environments = new List<BIGEnvironmentExtended>();
            Environment = new BIGEnvironmentExtended();
            bool result = false;
            if (WWW_GetEnvironmentExtendedByWhereClause(" AND ENVIRONMENT.ID=" + IDEnvironment.ToString() + " ", out Environments, out exception))
            {
                if (Environments.Count > 0)
                {
                    Environment = Environments[0];
                    result = true;
                    return result;
                }
                else
                {
                    return result;
                }
            }
            else  return result;
        }

        /// <summary>
        /// Interroga il database per la ricerca di ambienti secondo condizioni personalizzate.
        /// </summary>
        /// <param name="where">Estensione della clausola where SQL per la ricerca personalizzata.</param>
        /// <param name="ListEnvironments">Ambienti estratti dalla ricerca.</param>
        /// <param name="exception">Eccezione catturata.</param>
        /// <returns>True se l'interrogazione va a buon fine, altrimenti False.</returns>
        public bool WWW_GetEnvironmentByWhereClause(string @where, out List<BIGEnvironment> ListEnvironments, out Exception exception)
        {
            SqlDataReader reader = null;
            bool result = false;
            int IDUser = -1;
            exception = null;
            ListEnvironments = new List<BIGEnvironment>();
            // As in the extended method, -1 means no permission filter; any other ID is checked
            // per environment.
            IDUser = currentUserID;

            try
            {
                // The using block disposes the connection even when an exception escapes, so the
                // finally block only needs to close the reader.
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    SqlCommand command = new SqlCommand();
                    conn.Open();
                    // This query has no joins and no GROUP BY, so the caller's fragment is the
                    // last text of the command and needs no trailing space. All per-environment
                    // details that the extended method takes from joins are fetched separately in
                    // the task loop below.
                    command.CommandText = @"SELECT ENVIRONMENT.[ID], ENVIRONMENT.[DESCRIPTION_ENVIRONMENT], ENVIRONMENT.[INSTANCEGUID], ENVIRONMENT.[ID_TIMESLOT_DEFAULT], ENVIRONMENT.[TYPE_ENVIRONMENT], ENVIRONMENT.[N_ROOM], ENVIRONMENT.[CUSTOM_DESCRIPTION], ENVIRONMENT.[BEDS], 
                                             ENVIRONMENT.[STATE_CLEANING], ENVIRONMENT.[STATE_MINIBAR], ENVIRONMENT.[C1], ENVIRONMENT.[C2], ENVIRONMENT.[C3], ENVIRONMENT.[C4], ENVIRONMENT.[NOTES_FOR_STAFF], ENVIRONMENT.[INSTANCEGUID_CLEANING], ENVIRONMENT.[ADDRESS_CLEANING], ENVIRONMENT.[KIND_CLEANING], ENVIRONMENT.[OPTION_CLEANING], ENVIRONMENT.[INSTANCEGUID_MINIBAR], 
                                             ENVIRONMENT.[ADDRESS_MINIBAR], ENVIRONMENT.[KIND_MINIBAR], ENVIRONMENT.[OPTION_MINIBAR], 
                                             ENVIRONMENT.[PRECONDITIONING], ENVIRONMENT.[PRECONDITIONING_MINUTES], ENVIRONMENT.[PRECONDITIONING_MODE], ENVIRONMENT.[PRECONDITIONING_IDSCENARIO], ENVIRONMENT.[PRECONDITIONING_COMMANDS],  ENVIRONMENT.[PRECONDITIONING_IN_PROGRESS],    ENVIRONMENT.[PRECONDITIONING_ACTIVATION],
                                             ENVIRONMENT.[PRECONDITIONING_END], ENVIRONMENT.[PRECONDITIONING_END_ACTIVATION], ENVIRONMENT.[PRECONDITIONING_END_MODE], 
                                             ENVIRONMENT.[PRECONDITIONING_END_IDSCENARIO], ENVIRONMENT.[PRECONDITIONING_END_COMMANDS], 
                                             ENVIRONMENT.[CustomSetting], ENVIRONMENT.[ID_ScenarioOnCheckout], ENVIRONMENT.[SALTO_AUTHORISATION_NUMBER],
                                             ENVIRONMENT.[OPEN_DOORS_COMMAND], ENVIRONMENT.[STATE_MAINTENANCE_REQUIRED], ENVIRONMENT.[STATE_ROOM_AVAILABLE], ENVIRONMENT.[INSTANCEGUID_MAINTENANCE_REQUIRED],
                                             ENVIRONMENT.[ADDRESS_MAINTENANCE_REQUIRED], ENVIRONMENT.[KIND_MAINTENANCE_REQUIRED], ENVIRONMENT.[OPTION_MAINTENANCE_REQUIRED], ENVIRONMENT.[INSTANCEGUID_ROOM_AVAILABLE], ENVIRONMENT.[ADDRESS_ROOM_AVAILABLE], ENVIRONMENT.[KIND_ROOM_AVAILABLE], ENVIRONMENT.[OPTION_ROOM_AVAILABLE],
                                             ENVIRONMENT.[CUSTOM_ID], ENVIRONMENT.[N_CITY_UP] , ENVIRONMENT.[UNIT_CODE], ENVIRONMENT.[OWNER], ENVIRONMENT.[TENANT], ENVIRONMENT.[ETS_TYPE_ENVIRONMENT], ENVIRONMENT.[WORKINGHOUR_ENABLED],
                                             ENVIRONMENT.[WORKINGHOUR_START], ENVIRONMENT.[WORKINGHOUR_END], ENVIRONMENT.[ID_RELATED_ENVIRONMENT], ENVIRONMENT.[CATEGORY], 
                                             ENVIRONMENT.[TRANSLATED_N_ROOM], ENVIRONMENT.[TRANSLATED_CUSTOM_DESCRIPTION]
                                             FROM ENVIRONMENT
                                             WHERE 1=1 " + @where;
                    command.CommandType = CommandType.Text;
                    command.Connection = conn;
                    reader = command.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // A repeated ID refreshes the manufacturer of the existing entry
                            // instead of adding a duplicate. A new ID is added only with
                            // permission or when IDUser is -1.
                            int elementIndex = ListEnvironments.FindIndex(env => env.ID == Convert.ToInt32(reader["ID"]));
                            if (elementIndex > -1)
                            {
                                ListEnvironments[elementIndex].AccessControlManufacturerSystem = GetAccessManufacturerSystemByEnvironmentID(ListEnvironments[elementIndex].ID);
                            }
                            else if ((IDUser > -1 && GetPermissionObjectByIDUserObjectID(IDUser, Convert.ToInt32(reader["ID"]), PermissionObjectKind.Environment)) || IDUser == -1)
                                ListEnvironments.Add(new BIGEnvironment(ref reader));
                        }
                    }
                    // The first reader must be closed before the tasks below run their own queries
                    // on the same command.
                    reader.Close();
                    foreach (BIGEnvironment environment in ListEnvironments)
                    {
                        // For each environment, four tasks run in parallel: manufacturer with the
                        // time-slot flag, access strategy, virtual-device count, and lock summary.
                        // Task.WaitAll blocks until all four finish before the next environment
                        // starts. An exception in any task comes back as an AggregateException,
                        // which the outer catch handles.
                        Task.WaitAll(
                            Task.Factory.StartNew(() =>
                                {
                                    environment.AccessControlManufacturerSystem = GetAccessManufacturerSystemByEnvironmentID(environment.ID);
                                    // The two tasks that run queries on the shared command and
                                    // reader variable take lock(command), so only one of them
                                    // executes on the connection at a time.
                                    lock (command)
                                    {
                                    // The time-slot rule matches the extended method. The three
                                    // manufacturers here read the flag from the devices, the six
                                    // in the next branch get false, and any other manufacturer
                                    // gets true.
                                    if (environment.AccessControlManufacturerSystem == ManufacturerSystem.AxessTSI ||
                                        environment.AccessControlManufacturerSystem == ManufacturerSystem.AxesPlus ||
                                        environment.AccessControlManufacturerSystem == ManufacturerSystem.ComfortHotelPlus)
                                    {
                                        command.CommandText = @"SELECT DISTINCT DEVICES.MAC2_TIMESLOTENABLED FROM ENVIRONMENT INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT
                                                                                                                INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID
                                                                                                                INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID
                                                                                                                WHERE ENVIRONMENT.ID=" + environment.ID.ToString() + @" AND (KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.Lock + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + DEFAULT_REFRESH_DELAY + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.Radar + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.LiftSensor + @" OR KNOWN_DEVICES.DEVICE_FAMILY=" + (byte)Enum.DeviceFamily.OperatingTemperatureSensor + @");";
                                        reader = command.ExecuteReader();
                                        if (reader.HasRows)
                                        {
                                            // This is the same disagreement check as before: one
                                            // distinct MAC2_TIMESLOTENABLED value is converted and
                                            // used, a second distinct value forces false, and no
                                            // matching devices give true.
                                            bool notYetSet = true;
                                            while (reader.Read())
                                            {
                                                if (notYetSet)
                                                {
                                                    environment.TimeSlotEnable = Conversion.GetBoolFromObjectValue(reader["MAC2_TIMESLOTENABLED"].ToString());
                                                }
                                                else
                                                {
                                                    environment.TimeSlotEnable = false;
                                                    break;
                                                }
                                                notYetSet = false;
                                            }
                                        }
                                        else
                                            environment.TimeSlotEnable = true;
                                        reader.Close();
                                        // Each return exits only this task's lambda, which
                                        // releases the lock for the other query task.
                                        return;
                                    }
                                    else if (environment.AccessControlManufacturerSystem == ManufacturerSystem.SmartDoor ||
                                            environment.AccessControlManufacturerSystem == ManufacturerSystem.OptimaSystem ||
                                            environment.AccessControlManufacturerSystem == ManufacturerSystem.Tesa ||
                                             environment.AccessControlManufacturerSystem == ManufacturerSystem.SmartDoor2 ||
                                             environment.AccessControlManufacturerSystem == ManufacturerSystem.SmartDoor3 ||
                                             environment.AccessControlManufacturerSystem == ManufacturerSystem.MediterraHotel)
                                    {
                                        environment.TimeSlotEnable = false;
                                        return ;
                                    }
                                    else
                                    {
                                        environment.TimeSlotEnable = true;
                                        return ;
                                    }
                                    }
                                }
                            ),
                            Task.Factory.StartNew(() =>
                                {
                                    // This task does not use the shared command and so runs
                                    // outside the lock.
                                    environment.AccessStrategy = GetAccessStrategyByEnvironmentID(environment.ID);
                                }
                            ),
                            Task.Factory.StartNew(() =>
                            {
                                // Counts this environment's devices whose KNOWN_DEVICES family
                                // equals the value of DEFAULT_REFRESH_DELAY, through
                                // ExecuteScalarRequest with 30 as its last argument.
                                environment.VirtualDeviceCount = ExecuteScalarRequest("SELECT COUNT(*) FROM [KNOWN_DEVICES] " +
                                                                                      "INNER JOIN DEVICES ON DEVICES.[ID_MELVETO_DEVICE] = KNOWN_DEVICES.ID " +
                                                                                      "INNER JOIN [ENVIRONMENT_DEVICES] ON [ENVIRONMENT_DEVICES].ID_DEVICE = DEVICES.ID " +
                                                                                      "WHERE [ENVIRONMENT_DEVICES].[ID_ENVIRONMENT] = " + environment.ID.ToString() + " AND KNOWN_DEVICES.[DEVICE_FAMILY] = " + DEFAULT_REFRESH_DELAY, 30);
                            }),
                            Task.Factory.StartNew(() =>
                                {
                                    lock (command)
                                    {
                                    // ISNULL keeps both sums at 0 instead of NULL when the
                                    // environment has no devices. The two CASE expressions split
                                    // devices by whether LOCKED equals 1, so a NULL LOCKED counts
                                    // as unlocked.
                                    command.CommandText = @"SELECT ISNULL(SUM(CASE WHEN DEVICES.LOCKED = 1 THEN 1 ELSE 0 END), 0) AS LockedDevices, ISNULL(SUM(CASE WHEN DEVICES.LOCKED = 1 THEN 0 ELSE 1 END), 0) AS UnlockedDevices  
                                            FROM DEVICES
                                            LEFT JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID 
                                            WHERE ENVIRONMENT_DEVICES.ID_ENVIRONMENT = " + environment.ID.ToString();
                                    reader = command.ExecuteReader();
                                    if (reader.HasRows)
                                    {
                                        while (reader.Read())
                                        {
                                            int lockedDevices = Convert.ToInt32(reader["lockedDevices"]);
                                            int unlockedDevices = Convert.ToInt32(reader["UnlockedDevices"]);
                                            // For example, 3 locked and 0 unlocked gives
                                            // AllLocked, 0 locked and 2 unlocked gives
                                            // AllUnlocked, and 1 locked and 1 unlocked gives
                                            // PartiallyLocked.
                                            if (lockedDevices > 0 && unlockedDevices == 0)
                                            {
                                                environment.Locked = EnvironmentDeviceLockedState.AllLocked;
                                            }
                                            else if (lockedDevices == 0 && unlockedDevices > 0)
                                            {
                                                environment.Locked = EnvironmentDeviceLockedState.AllUnlocked;
                                            }
                                            else
                                                environment.Locked = EnvironmentDeviceLockedState.PartiallyLocked;
                                        }
                                    }
                                    else
                                        environment.Locked = EnvironmentDeviceLockedState.AllUnlocked;
                                    reader.Close();
                                    }
                                }
                            )
                        );
                        // This closes whichever reader the last query task left in the shared
                        // variable before the next environment's tasks reuse the command.
                        reader.Close();
                    }
                }

                // result becomes true only after every environment's four tasks have completed.
                result = true;
            }
            catch (Exception ex)
            {
                // Entries that were already filled stay in ListEnvironments. The exception is
                // logged when a logger is set and returned through the out parameter.
                exception = ex;
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetEnvirontmentByWhereClause, exception: ", ex.Message);
                result = false;
            }
            finally
            {
                // The connection was already disposed by the using block, so only a reader left
                // open by an exception needs closing here.
                if (reader != null && !reader.IsClosed)
                    reader.Close();
            }
            return result;
        }
        /// <summary>
        /// Permette il recupero delle informazioni di soggiorno degli ospiti associati all'ambiente specificato partendo da una certa data.
        /// </summary>
        /// <param name="IDEnvironment">Ambiente richiesto.</param>
        /// <param name="FromDate">Applica un filtro sulla data di check-out per escludere dalla ricerca i periodi di soggiorno che sono già passati.</param>
        /// <param name="environmentReservations">Lista di periodi di soggiorno associati all'ambiente</param>
        /// <param name="exception">Eccezione catturata.</param>
        /// <returns>True se l'interrogazione va a buon fine, altrimenti False.</returns>
        public bool WWW_GetEnvironmentReservations(int IDEnvironment, int FromYear, int FromMonth, int FromDay, out List<BIGEnvironmentReservation> environmentReservations, out Exception exception)
        {
            // FromDate is midnight of the given day. An invalid day, month or year makes the
            // DateTime constructor throw here, and that exception reaches the caller instead of
            // coming back through the out parameter.
            DateTime FromDate = new DateTime(FromYear, FromMonth, FromDay, 0, 0, 0);
            // The filter drops stays in Blocked state and keeps stays that depart at any time on
            // or after that midnight, including stays that began before it.
            String where = " AND ID_ENVIRONMENT=" + IDEnvironment.ToString() + " AND [STATE]!='" + EnumToString.ReservationStateAsString(ReservationState.Blocked) + @"' AND DATE_DEPARTURE>=" + Conversion.DateTimeToSQL(FromDate) + " ";
            return WWW_GetEnvironmentReservationByWhereClause(where, out environmentReservations, out exception);
        }
        /// <summary>
        /// Permette il recupero delle informazioni di soggiorno dell'ospite specificato.
        /// </summary>
        /// <param name="IDCustomer">Codice dell'ospite interessato</param>
        /// <param name="environmentReservations">Lista di periodi di soggiorno associati all'ospite.</param>
        /// <param name="exception">Eccezione catturata.</param>
        /// <returns>True se l'interrogazione va a buon fine, altrimenti False.</returns>
        public bool WWW_GetEnvironmentReservationsByCustomer(int IDCustomer, out List<BIGEnvironmentReservation> environmentReservations, out Exception exception)
        {
            // IDCustomer is written into the fragment with ToString, so it enters the SQL as plain
            // digits, with a leading minus if negative.
            String where = " AND [ID_CUSTOMER] = " + IDCustomer.ToString() + " OR [ID_CUSTOMER] IS NULL ";
            return WWW_GetEnvironmentReservationByWhereClause(where, out environmentReservations, out exception);
        }
        /// <summary>
        /// Permette il recupero delle informazioni di soggiorno temporanee e non associate al'ospite specificato.
        /// </summary>
        /// <param name="IDCustomer">Codice dell'ospite interessato.</param>
        /// <param name="environmentReservations">Lista di periodi di soggiorno.</param>
        /// <param name="exception">Eccezione catturata.</param>
        public bool WWW_GetEnvironmentReservationsByCustomerAndReservationTemporary(int IDCustomer, out List<BIGEnvironmentReservation> environmentReservations, out Exception exception)
        {
            // TemporaryGuest is compared by the string from EnumToString.ReservationStateAsString,
            // the same string form used for STATE everywhere in this file.
            String where = " AND [ID_CUSTOMER] = " + IDCustomer.ToString() + @" OR STATE = '" + EnumToString.ReservationStateAsString(ReservationState.TemporaryGuest) + "' ";
            return WWW_GetEnvironmentReservationByWhereClause(where, out environmentReservations, out exception);
        }
        /// <summary>
        /// Permette il recupero delle informazioni di soggiorno secondo filtri personalizzati.
        /// </summary>
        /// <param name="environment">Numero dell'ambiente.</param>        
        /// <param name="includeCheckInPeriod">Flag per il filtro per includere la clausola where per la data di arrivo in base all'informazione fornita tramite l'enumerativo ReservationGrid.CheckInPeriod.</param>
        /// <param name="includeCheckOutPeriod">Flag per il filtro per includere la clausola where per la data di partenza in base all'informazione fornita tramite l'enumerativo ReservationGrid.CheckOutPeriod.</param>
        /// <param name="environmentReservations">Lista di periodi di soggiorno associati all'ambiente.</param>
        /// <param name="exception">Eccezione catturata.</param>
        /// <returns>True se l'interrogazione va a buon fine, altrimenti False.</returns>
        public bool WWW_GetEnvironmentReservationsByCustomFilter(string environment, int reservationState, bool includeCheckInPeriod, int FromYearIn, int FromMonthIn, int FromDayIn, int ToYearIn, int ToMonthIn, int ToDayIn, bool includeCheckOutPeriod, int FromYearOut, int FromMonthOut, int FromDayOut, int ToYearOut, int ToMonthOut, int ToDayOut, out List<BIGEnvironmentReservation> environmentReservation, out Exception exception)
        {
            String where = "";
            // All four dates are built even when their flags are false, so every year, month and
            // day argument must form a valid date. Otherwise the DateTime constructor throws
            // before any query runs.
            DateTime FromDateIn = new DateTime(FromYearIn, FromMonthIn, FromDayIn, 0, 0, 0);
            DateTime ToDateIn = new DateTime(ToYearIn, ToMonthIn, ToDayIn, 0, 0, 0);
            DateTime FromDateOut = new DateTime(FromYearOut, FromMonthOut, FromDayOut, 0, 0, 0);
            DateTime ToDateOut = new DateTime(ToYearOut, ToMonthOut, ToDayOut, 0, 0, 0);
            // An empty room string adds no filter. A non-empty one matches as a substring of
            // N_ROOM, so "1" matches "1", "10" and "21".
            if (environment.Length > 0) where += @" AND [N_ROOM] LIKE '%" + Conversion.StrToSQL(environment) + @"%' ";
            // A reservationState of 0 or below adds no state filter. A positive value is cast to
            // ReservationState and compared by its string form.
            if (reservationState > 0) where += @" AND [STATE] = '" + EnumToString.ReservationStateAsString((ReservationState)reservationState) + @"' ";
            // Both bounds are inclusive and set to midnight, so the To day only counts up to its
            // start. For example, with the same From and To day, only an arrival exactly at that
            // midnight matches.
            if (includeCheckInPeriod) where += @" AND DATE_ARRIVAL>=" + Conversion.DateTimeToSQL(FromDateIn) + @" AND DATE_ARRIVAL<= " + Conversion.DateTimeToSQL(ToDateIn);
            // The departure range works the same way as the arrival range and, when both flags are
            // set, is combined with it by AND.
            if (includeCheckOutPeriod) where += @" AND DATE_DEPARTURE>=" + Conversion.DateTimeToSQL(FromDateOut) + @" AND DATE_DEPARTURE<= " + Conversion.DateTimeToSQL(ToDateOut);

            return WWW_GetEnvironmentReservationByWhereClause(where, out environmentReservation, out exception);
        }
        /// <summary>
        /// Permette il recupero delle informazioni di soggiorno specificate tramite l'identificativo.
        /// </summary>
        /// <param name="IDReservation">Codice del soggiorno richiesto.</param>
        /// <param name="Reservation">Environment Reservation richiesta..</param>
        /// <param name="Exception">Eccezione catturata.</param>
        public bool WWW_GetEnvironmentReservationByID(int IDReservation, out BIGEnvironmentReservation Reservation, out Exception Exception, bool LoadRelatedCards = false)
        {
            List<BIGEnvironmentReservation> environmentReservation;
            //Modifico la query dell'query per recuperare solo il soggiorno richiesto per esistenze associazioni multiple nella tabella "ENVIRONMENT_CUSTOMERS_DEVICES".
            var result = WWW_GetEnvironmentReservationByWhereClause(" AND ENVIRONMENT_CUSTOMERS.ID = " + IDReservation.ToString(), out environmentReservation, out Exception, LoadRelatedCards);
            // Reservation is null when the returned list is null or empty. The return value is the
            // callee's result unchanged, so callers must check Reservation for null even when the
            // result is true.
            Reservation = environmentReservation != null && environmentReservation.Count > 0 ? environmentReservation[0] : null;
            return result;
        }
        #endregion
    }
}

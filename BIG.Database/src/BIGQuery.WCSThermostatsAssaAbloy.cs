/*
 * Reads thermostat rows for the WCS grid and for one environment, builds a CISA time-slot string,
 * starts a database update, and keeps AssaAbloy lock folders, addresses and alarms in step with
 * the locks and events stored in the database. The two thermostat readers each open their own
 * connection, run one text query, turn rows into model objects, and return false on an exception
 * and also when the query returns no rows. UpdateAssaAbloyAddresses loads properties, addresses,
 * events and tree nodes once. For each lock it then creates or renames a folder, creates any
 * missing property and event addresses, and calls UpdateAlarmForAssaAbloyEvent to create or
 * soft-delete the matching alarm. If any alarm changed, it asks the server for one logic refresh
 * at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.IO.Ports;
using System.ServiceProcess;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.IO.Compression;

using BIG.Database.Classes;
using BIG.Database.WCS.GridElements;
using BIGServer3;
using DocumentFormat.OpenXml;

namespace BIG.Database
{
    // classe che contiene tutta l'interfaccia col database
    public partial class BIGQuery
    {
        #region WCS Functions
        ///<Summary>
        ///Get thermostat devices for WCS grid
        ///</Summary>
        public bool WCSGetThermostatGridElements(out List<WCSThermostatGridElement> ThermostatDevices, BIG.Static.Enum.DeviceFamily DeviceFamily = BIG.Static.Enum.DeviceFamily.Thermostat)
        {
            // Stays false on an exception and also when the query returns no rows, so an empty
            // grid and a failure look the same to the caller.
            bool ret = false;
            SqlConnection srcConn = new SqlConnection();
            SqlDataReader thermoStateboxReader = null;
            // Assigned before the try, so the caller always gets a list, which may be empty or
            // hold the elements added before an exception.
            ThermostatDevices = new List<WCSThermostatGridElement>();
            try
            {
                srcConn.ConnectionString = _connectionString;
                SqlCommand cmsCmd = new SqlCommand();
                cmsCmd.Connection = srcConn;
                cmsCmd.CommandType = CommandType.Text;
                srcConn.Open();
                // The description is the custom description with key 0, or else the device
                // description, plus " (A)" or " (B)" when AB_THERMOSTAT is not empty. The
                // master-function join depends on DOUBLE_THERMOSTAT: 0 matches statebox A or an
                // empty AB, 1 matches only B, and 2 matches A, B or empty. A device with several
                // matching master functions gives several rows, and the ORDER BY keeps them next
                // to each other so the loop below can merge them.
                cmsCmd.CommandText = string.Format(@"
                    SELECT
	                    ISNULL([DEVICES_CUSTOM_DESCRIPTIONS].[CUSTOM_DESCRIPTION], [DEVICES].[DESCRIPTION]) +
	                    CASE 
		                    WHEN LEN([WCS_THERMOSTAT_STATEBOX].[AB_THERMOSTAT]) > 0 
			                    THEN ' (' + [WCS_THERMOSTAT_STATEBOX].[AB_THERMOSTAT] + ')'
		                    ELSE ''
	                    END AS 'DEVICE_DESCRIPTION',
	                    [WCS_THERMOSTAT_STATEBOX].[AB_THERMOSTAT],
	                    [ENVIRONMENT].[N_ROOM],
	                    [DEVICES].[MASTER_MANAGED],
	                    [MASTERFUNCTION_OBJECTS].[ID_MASTERFUNCTION] AS 'ID_MASTERFUNCTION',
	                    [DEVICES].[ID_MASTERFUNCTIONDEFAULT],
	                    [DEVICES].[CHECKOUT_RESTOREMASTERSETPOINT], 
	                    [DEVICES].[CHECKOUT_RESTOREMASTERMODE],
	                    [DEVICES].[ID] AS 'ID_DEVICE', 
	                    [WCS_THERMOSTAT_STATEBOX].[ON_COMMAND], 
	                    [WCS_THERMOSTAT_STATEBOX].[OFF_COMMAND],
	                    [ENVIRONMENT].[ID] AS 'ID_ENVIRONMENT',
	                    [WCS_THERMOSTAT_STATEBOX].[ID] AS 'ID_STATEBOX'
                    FROM [DEVICES]
	                    LEFT JOIN [DEVICES_CUSTOM_DESCRIPTIONS] ON [DEVICES_CUSTOM_DESCRIPTIONS].[ID_DEVICE] = [DEVICES].[ID] AND [DEVICES_CUSTOM_DESCRIPTIONS].[KEY] = 0
	                    INNER JOIN [KNOWN_DEVICES] ON [KNOWN_DEVICES].[ID] = [DEVICES].[ID_MELVETO_DEVICE]
	                    INNER JOIN [WCS_THERMOSTAT_STATEBOX] ON [DEVICES].[ID] = [WCS_THERMOSTAT_STATEBOX].[ID_DEVICE]
	                    INNER JOIN [CUSTOM_INTERFACE] ON [CUSTOM_INTERFACE].[ID] = [WCS_THERMOSTAT_STATEBOX].[ID_CUSTOM_INTERFACE]
	                    INNER JOIN [ENVIRONMENT] ON [ENVIRONMENT].[ID] = [CUSTOM_INTERFACE].[ID_ENVIRONMENT]
	                    LEFT JOIN [MASTERFUNCTION_OBJECTS] ON 
		                    [MASTERFUNCTION_OBJECTS].[ID_DEVICE] = [DEVICES].[ID] AND (
			                    (
				                    [MASTERFUNCTION_OBJECTS].[DOUBLE_THERMOSTAT] = 0 AND (
					                    [WCS_THERMOSTAT_STATEBOX].[AB_THERMOSTAT] = 'A' OR
					                    [WCS_THERMOSTAT_STATEBOX].[AB_THERMOSTAT] = ''
				                    )
			                    ) OR (
				                    [MASTERFUNCTION_OBJECTS].[DOUBLE_THERMOSTAT] = 1 AND
				                    [WCS_THERMOSTAT_STATEBOX].[AB_THERMOSTAT] = 'B'
			                    ) OR (
				                    [MASTERFUNCTION_OBJECTS].[DOUBLE_THERMOSTAT] = 2 AND (
					                    [WCS_THERMOSTAT_STATEBOX].[AB_THERMOSTAT] = 'A' OR
					                    [WCS_THERMOSTAT_STATEBOX].[AB_THERMOSTAT] = 'B' OR
					                    [WCS_THERMOSTAT_STATEBOX].[AB_THERMOSTAT] = ''
				                    )
			                    )
		                    )
                    WHERE [KNOWN_DEVICES].[DEVICE_FAMILY] = {0}
                    ORDER BY 
                        [DEVICES].[ID], 
                        [WCS_THERMOSTAT_STATEBOX].[ID], 
                        [ENVIRONMENT].[ID], 
                        [MASTERFUNCTION_OBJECTS].[ID_MASTERFUNCTION]", (int)DeviceFamily);
                // The device family is written into the SQL text as its integer value, not passed
                // as a parameter.
                thermoStateboxReader = cmsCmd.ExecuteReader();

                if (thermoStateboxReader.HasRows)
                {
                    WCSThermostatGridElement wcsThermostatGridElement = null;
                    while (thermoStateboxReader.Read())
                    {   
                        // -1 stands for a NULL column. ID_MASTERFUNCTION is NULL whenever the LEFT
                        // JOIN found no master function, so -1 is then passed to
                        // AddAssociatedMaster.
                        int IdDevice = -1;
                        int IdEnvironment = -1;
                        int IdStateboxThermostat = -1;
                        int IdMasterFunction = -1;
                        if (!System.DBNull.Value.Equals(thermoStateboxReader["ID_DEVICE"])) { IdDevice = Convert.ToInt32(thermoStateboxReader["ID_DEVICE"]); }
                        if (!System.DBNull.Value.Equals(thermoStateboxReader["ID_STATEBOX"])) { IdStateboxThermostat = Convert.ToInt32(thermoStateboxReader["ID_STATEBOX"]); }
                        if (!System.DBNull.Value.Equals(thermoStateboxReader["ID_ENVIRONMENT"])) { IdEnvironment = Convert.ToInt32(thermoStateboxReader["ID_ENVIRONMENT"]); }
                        if (!System.DBNull.Value.Equals(thermoStateboxReader["ID_MASTERFUNCTION"])) { IdMasterFunction = Convert.ToInt32(thermoStateboxReader["ID_MASTERFUNCTION"]); }
                        
                        // Rows with the same device, statebox and environment as the element under
                        // construction only add another master. For example, rows (5,10,3,M1),
                        // (5,10,3,M2), (6,11,3,NULL) give two elements: device 5 with masters M1
                        // and M2, and device 6 with -1. This works only because the query orders
                        // by these keys.
                        if (wcsThermostatGridElement != null && IdDevice == wcsThermostatGridElement.Id && IdStateboxThermostat == wcsThermostatGridElement.IdStatebox && IdEnvironment == wcsThermostatGridElement.IdEnvironment)
                        {
                            // associa la lista di master al device
                            wcsThermostatGridElement.AddAssociatedMaster(IdMasterFunction);
                        }
                        else
                        {
                            // aggiunge l'oggetto alla lista
                            if (wcsThermostatGridElement != null) { ThermostatDevices.Add(wcsThermostatGridElement); }
                            // A new key starts a new element. The previous one was stored just
                            // above, and all the columns below are read only from the first row of
                            // each group.
                            wcsThermostatGridElement = new WCSThermostatGridElement();
                            // salva l'id device 
                            wcsThermostatGridElement.Id = IdDevice;
                            // salva l'id environment
                            wcsThermostatGridElement.IdEnvironment = IdEnvironment;
                            // salva l'id statebox
                            wcsThermostatGridElement.IdStatebox = IdStateboxThermostat;
                            // associa la funzione master al device
                            wcsThermostatGridElement.AddAssociatedMaster(IdMasterFunction);
                            //  salva detail code thermostat 
                            if (!System.DBNull.Value.Equals(thermoStateboxReader["AB_THERMOSTAT"]))
                            {
                                // Only the exact text "B" maps to B. Any other non-NULL value,
                                // including the empty string, becomes A, and a NULL leaves AB
                                // unset.
                                if (thermoStateboxReader["AB_THERMOSTAT"].ToString() == "B")
                                {
                                    wcsThermostatGridElement.AB = BIG.Static.Enum.ThermostatAB.B;
                                }
                                else
                                {
                                    wcsThermostatGridElement.AB = BIG.Static.Enum.ThermostatAB.A;
                                }
                            }
                            //  salva descrizione device
                            if (!System.DBNull.Value.Equals(thermoStateboxReader["DEVICE_DESCRIPTION"]))
                            {
                                wcsThermostatGridElement.DeviceDescription = thermoStateboxReader["DEVICE_DESCRIPTION"].ToString();
                            }
                            //  Salvataggio n stanza di appartenenza
                            if (!System.DBNull.Value.Equals(thermoStateboxReader["N_ROOM"]))
                            {
                                wcsThermostatGridElement.Nroom = thermoStateboxReader["N_ROOM"].ToString();
                            }
                            //  restore master setpoint in checkout
                            if (!System.DBNull.Value.Equals(thermoStateboxReader["CHECKOUT_RESTOREMASTERSETPOINT"]))
                            {
                                // These flags are read as text and converted by
                                // GetBoolFromObjectValue. A NULL column leaves the element's
                                // default value unchanged.
                                wcsThermostatGridElement.MasterRestoreSepointCheckout = BIG.Static.Conversion.GetBoolFromObjectValue(thermoStateboxReader["CHECKOUT_RESTOREMASTERSETPOINT"].ToString());
                            }
                            //  restore master mode in checkout
                            if (!System.DBNull.Value.Equals(thermoStateboxReader["CHECKOUT_RESTOREMASTERMODE"]))
                            {
                                wcsThermostatGridElement.MasterRestoreModeCheckout = BIG.Static.Conversion.GetBoolFromObjectValue(thermoStateboxReader["CHECKOUT_RESTOREMASTERMODE"].ToString());
                            }
                            if (!System.DBNull.Value.Equals(thermoStateboxReader["MASTER_MANAGED"]))
                            {
                                wcsThermostatGridElement.MasterManaged = BIG.Static.Conversion.GetBoolFromObjectValue(thermoStateboxReader["MASTER_MANAGED"].ToString());
                            }
                            if (!System.DBNull.Value.Equals(thermoStateboxReader["ID_MASTERFUNCTIONDEFAULT"]))
                            {
                                // The value is converted through its string form, so non-numeric
                                // text throws. The catch below then logs it and the method returns
                                // false.
                                wcsThermostatGridElement.DefaultMaster = Convert.ToInt32(thermoStateboxReader["ID_MASTERFUNCTIONDEFAULT"].ToString());
                            }
                            //  salva comando di accensione
                            if (!System.DBNull.Value.Equals(thermoStateboxReader["ON_COMMAND"]))
                            {
                                wcsThermostatGridElement.CommandOn = thermoStateboxReader["ON_COMMAND"].ToString();
                            }
                            //  salva comando di spegnimento
                            if (!System.DBNull.Value.Equals(thermoStateboxReader["OFF_COMMAND"]))
                            {
                                wcsThermostatGridElement.CommandOff = thermoStateboxReader["OFF_COMMAND"].ToString();
                            }
                        }
                    }
                    //aggiungo di seguito l'ultimo oggetto salvato nella lista
                    if (wcsThermostatGridElement != null) {
                        // The loop stores an element only when the key changes, so the last group
                        // has to be added here after the loop ends.
                        ThermostatDevices.Add(wcsThermostatGridElement);
                    }
                    
                    // Set only inside the HasRows branch, so an empty result returns true only if
                    // rows exist; otherwise ret stays false.
                    ret = true;

                }
                // The normal path closes the reader and the connection here. The finally block
                // repeats this for the exception path.
                thermoStateboxReader.Close();

                srcConn.Close();
            }
            catch (Exception ex)
            {
                // The logger may be null, so the null-conditional call skips logging instead of
                // throwing inside the catch.
                _bigLogger?.LogException(ex, null);  
            }
            finally
            {
                if (thermoStateboxReader != null) { thermoStateboxReader.Close(); }
                // Closes only a connection that is not already closed, which covers an exception
                // thrown after Open.
                if (srcConn != null && srcConn.State != ConnectionState.Closed) { srcConn.Close(); }
            }

            return ret;
        }
        ///<Summary>
        ///Get thermostat devices in environment based on statebox
        ///Used by WCS ONLY
        ///</Summary>
        public bool GetThermostatDevicesByIdEnvironment(int IDEnvironment, bool OnlyVisible, out List<BIG.Database.WCS.Models.ThermostatDevice> ThermostatsList)
        {
            // As in the grid reader, false means either an exception or no matching rows.
            bool ret = false;
            SqlConnection dbConn = new SqlConnection();
            SqlDataReader dbDataReader = null;
            ThermostatsList = new List<BIG.Database.WCS.Models.ThermostatDevice>();
            try
            {
                ThermostatsList.Clear();
                SqlCommand _cmd = new SqlCommand();
                dbConn.ConnectionString = _connectionString;
                _cmd.Connection = dbConn;
                _cmd.CommandType = CommandType.Text;
                dbConn.Open();

                // A device is kept when its statebox belongs to the environment's custom
                // interface, or when it is a thermostat-family device linked through
                // ENVIRONMENT_DEVICES. The statebox join is LEFT, so a device found only by the
                // second branch has NULL AB_THERMOSTAT and VISIBLE. The master-function join is
                // limited to the device's default master. The subquery is compared with =, so an
                // environment needs at most one CUSTOM_INTERFACE row; more would make SQL Server
                // raise an error, which the catch logs. DISTINCT removes only fully identical
                // rows, so a device with both an A and a B statebox appears twice.
                string SQLString = string.Format(@"
                    SELECT DISTINCT
	                    WCS_THERMOSTAT_STATEBOX.AB_THERMOSTAT,
	                    WCS_THERMOSTAT_STATEBOX.VISIBLE,
                        DEVICES.*, 
                        KNOWN_DEVICES.DEVICE_FAMILY, 
                        KNOWN_DEVICES.PROGRAM_VERSION, 
                        KNOWN_DEVICES.MANUFACTURER_SYSTEM, 
                        KNOWN_DEVICES.MANUFACTURER, 
                        KNOWN_DEVICES.VENDOR,
                        KNOWN_DEVICES.ORDER_NUMBER_1, 
                        MASTERFUNCTION_OBJECTS.DOUBLE_THERMOSTAT, 
                        KNOWN_DEVICES.DEVICE_TYPE, 
                        GATEWAYS.DESCRIPTION AS GATEWAYS_DESCRIPTION, 
                        GATEWAYS.KIND AS GATEWAYS_KIND
                    FROM DEVICES
                        INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID
                        LEFT OUTER JOIN MASTERFUNCTION_OBJECTS ON 
                            MASTERFUNCTION_OBJECTS.ID_DEVICE = DEVICES.ID AND 
                            MASTERFUNCTION_OBJECTS.ID_MASTERFUNCTION = DEVICES.ID_MASTERFUNCTIONDEFAULT 
                        LEFT OUTER JOIN GATEWAYS ON GATEWAYS.INSTANCEGUID = DEVICES.INSTANCEGUID 
                        LEFT OUTER JOIN WCS_THERMOSTAT_STATEBOX ON WCS_THERMOSTAT_STATEBOX.ID_DEVICE = DEVICES.ID
                    WHERE 
	                    (
                            WCS_THERMOSTAT_STATEBOX.ID_CUSTOM_INTERFACE = (
		                        SELECT ID 
		                        FROM CUSTOM_INTERFACE 
		                        WHERE ID_ENVIRONMENT = {0}
	                        ) OR (
                                KNOWN_DEVICES.DEVICE_FAMILY={1} AND 
                                EXISTS (SELECT * FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT={2} AND ID_DEVICE=DEVICES.ID)
                            )
                        )", IDEnvironment, ((int)BIG.Static.Enum.DeviceFamily.Thermostat).ToString(), IDEnvironment);
                // The WHERE text ends with a closing parenthesis, so this AND applies to the whole
                // OR condition. ISNULL counts a missing statebox as visible, so devices without a
                // statebox still pass.
                if (OnlyVisible)
                {
                    SQLString += " AND ISNULL(WCS_THERMOSTAT_STATEBOX.VISIBLE,1)=1";
                }
                // The ORDER BY has to be appended last, after the optional visibility filter.
                SQLString += " ORDER BY DEVICES.PHYSICAL_ADDRESS";
                _cmd.CommandText = SQLString;
                dbDataReader = _cmd.ExecuteReader();

                if (dbDataReader.HasRows)
                {
                    while (dbDataReader.Read())
                    {
                        BIG.Database.WCS.Models.ThermostatDevice thermoDevice = new BIG.Database.WCS.Models.ThermostatDevice();
                        //  Elenco dati presenti nella tabella devices
                        thermoDevice.Device = DeviceData(ref dbDataReader);
                        //  Lettura della variabile ab
                        if (!System.DBNull.Value.Equals(dbDataReader["AB_THERMOSTAT"])) { thermoDevice.AB = Convert.ToString(dbDataReader["AB_THERMOSTAT"]); }
                        //  Lettura Visible
                        if (!System.DBNull.Value.Equals(dbDataReader["VISIBLE"])) { thermoDevice.Visible = Convert.ToInt32(dbDataReader["VISIBLE"]) == 1; }
                        //  aggiunge il device alla lista
                        ThermostatsList.Add(thermoDevice);
                    }

                    ret = true;
                }

                dbDataReader.Close();
                dbConn.Close();
            }
            catch (Exception ex)
            {
                // Here the logger is called without a null check.
                _bigLogger.LogException(ex, null);
                ret = false;
            }
            finally
            {
                if (dbDataReader != null && !dbDataReader.IsClosed) { dbDataReader.Close(); }
                if (dbConn != null && dbConn.State != ConnectionState.Closed) { dbConn.Close(); }
            }
            return ret;
        }
        #endregion

        #region DB update
        public bool UpdateDB()
        {
            // Passes the logger and this query object to the update runner and returns its result
            // unchanged.
            UpdateDB updateDB = new UpdateDB(_bigLogger, this);
            return updateDB.Execute();
        }
        #endregion

        #region WR
        public string GetCISATimeShiftAsString(int IDTimeSlot)
        {
            // Returns an empty string when the time slot is not found or none of its entries is
            // active on any day.
            string toReturn = "";

            BIGTimeSlotDB timeSlot;
            if (GetTimeSlotByID(IDTimeSlot, out timeSlot))
            {
                // Reads the CisaProfile value from the SETTINGS table. The loop below only checks
                // whether it equals 2.
                int cisaProfile = BIG.Static.DB.GetDatabaseParameterAsInt(ConnectionString, "SETTINGS", 
                    new string[0], new string[0], 
                    "NAME", "CisaProfile", 
                    "VALUE", 2, true);

                for (int i = 0; i < timeSlot.TimeSlots1Count(); i++)
                {
                    // Entries active on no day are skipped completely and add nothing to the
                    // string.
                    if (timeSlot.GetTimeSlots1(i).ActiveOnMonday ||
                        timeSlot.GetTimeSlots1(i).ActiveOnTuesday ||
                        timeSlot.GetTimeSlots1(i).ActiveOnWednesday ||
                        timeSlot.GetTimeSlots1(i).ActiveOnThursday ||
                        timeSlot.GetTimeSlots1(i).ActiveOnFriday ||
                        timeSlot.GetTimeSlots1(i).ActiveOnSaturday ||
                        timeSlot.GetTimeSlots1(i).ActiveOnSunday)
                    {
                        // Profile 2 writes the days Saturday to Monday in reverse and then Sunday.
                        // Any other profile writes Monday to Sunday. For an entry active on Monday
                        // and Friday, profile 2 gives "0100010%" and other profiles give
                        // "1000100%".
                        if (cisaProfile == 2)
                        {
                            toReturn +=
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnSaturday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnFriday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnThursday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnWednesday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnTuesday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnMonday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnSunday).ToString() + "%";
                        }
                        else
                        {
                            toReturn +=
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnMonday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnTuesday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnWednesday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnThursday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnFriday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnSaturday).ToString() +
                            Convert.ToInt32(timeSlot.GetTimeSlots1(i).ActiveOnSunday).ToString() + "%";
                        }

                        // Adds four H:M times, each followed by "%", with the last followed by
                        // "**". Minutes are not zero-padded, so 8:00-12:30 and 14:00-18:00 become
                        // "8:0%12:30%14:0%18:0**".
                        toReturn +=
                            timeSlot.GetTimeSlots1(i).StartTime.Hour.ToString() + ":" + timeSlot.GetTimeSlots1(i).StartTime.Minute.ToString() + "%" +
                            timeSlot.GetTimeSlots1(i).EndTime.Hour.ToString() + ":" + timeSlot.GetTimeSlots1(i).EndTime.Minute.ToString() + "%" +
                            timeSlot.GetTimeSlots1(i).StartTime2.Hour.ToString() + ":" + timeSlot.GetTimeSlots1(i).StartTime2.Minute.ToString() + "%" +
                            timeSlot.GetTimeSlots1(i).EndTime2.Hour.ToString() + ":" + timeSlot.GetTimeSlots1(i).EndTime2.Minute.ToString() + "**";
                    }
                }
            }
            return toReturn;
        }
        #endregion

        #region AssaAbloy

        public bool EnvironmentHaveCISALock(int IDEnvironment)
        {
            // The CISA known-device id is looked up once and cached in _idCisaLock. int.MinValue
            // marks it as not yet loaded.
            if (_idCisaLock == int.MinValue) { _idCisaLock = IDKnowDevice("CISA", BIG.Static.Enum.DeviceFamily.Alarm, BIG.Static.Enum.ManufacturerSystem.CISA, 0); }            
            // True when at least one ENVIRONMENT_DEVICES row links the environment to a device of
            // the CISA known device. Both ids are integers joined into the SQL text.
            return Convert.ToInt32(GetScalarRequestValue("SELECT COUNT([ID]) FROM [ENVIRONMENT_DEVICES] WHERE [ID_ENVIRONMENT]=" + IDEnvironment + " AND ID_DEVICE IN (SELECT ID FROM DEVICES WHERE ID_MELVETO_DEVICE=" + _idCisaLock + ")")) > 0;
        }

        public bool UpdateAssaAbloyAddresses(BIGServer3.BIGServer bigsrv3, List<BIGDeviceDB> AssaAbloyLocks, DateTime LastChangedEvents)
        {
            // Set to true only when a folder or address is created. Renaming a folder or changing
            // an alarm does not set it.
            bool toReturn = false;

            // Records any alarm change so the logic refresh is requested once, after all locks are
            // done.
            bool refreshLogics = false;

            try
            {
                // verifica che ci siano lock AssaAbloy censiti nel DB
                if (AssaAbloyLocks?.Count > 0)
                {
                    #region create required objects
                    List<BIGKnownDeviceProperty> knownDeviceProperties;
                    // Properties, addresses and tree nodes are all loaded using the first lock's
                    // known device and instance GUID. This assumes every lock in the list shares
                    // them.
                    GetPropertyByIDKnownDevice(AssaAbloyLocks[0].IDMelvetoDevice, out knownDeviceProperties, true, false);
                    List<BIGAddressDB> addresses;
                    GetAddressesByWhereClause("ADDRESSES.INSTANCEGUID='" + AssaAbloyLocks[0].InstanceGUID + "'", out addresses);
                    string eventsWhereClause = null;
                    // With a LastChangedEvents value, only events with a later TIMESTAMP are
                    // loaded. DateTime.MinValue loads every event.
                    if (LastChangedEvents > DateTime.MinValue)
                    {
                        eventsWhereClause = "[TIMESTAMP]>" + BIG.Static.Conversion.DateTimeToSQL(LastChangedEvents);
                    }
                    List<AssaAbloyEventDB> events;
                    AssaAbloyEventDB.Load(_bigLogger, this, out events, eventsWhereClause);

                    string physicalAddresses = string.Join(",", AssaAbloyLocks.Where(item => !string.IsNullOrEmpty(item.PhysicalAddress)).Select(item => item.PhysicalAddress));
                    List<BIGTreeNodeDB> treeNodes;
                    // PhysicalAddress values are joined unquoted into an IN list. Only root tree
                    // nodes whose Handle matches a lock are returned. An empty PhysicalAddress
                    // is left out of the list.
                    GetTreeNodesByWhereClause(" TREENODES.INSTANCEGUID ='" + AssaAbloyLocks[0].InstanceGUID + "' AND [Handle] IN (" + physicalAddresses + ") AND ISNULL(ID_PARENT_TREENODE,-1)=-1", out treeNodes);
                    #endregion

                    #region generate folders and sensor addresses for each lock
                    // per ogni serratura trovata...
                    foreach (BIGDeviceDB device in AssaAbloyLocks)
                    {
                        // Only an empty string is skipped here. A non-numeric address makes
                        // Convert.ToInt32 throw, and the outer catch then ends processing for all
                        // remaining locks.
                        if (device.PhysicalAddress == "") { _bigLogger?.LogWarning("Assa abloy lock physical address is not set"); continue; }
                        int handle = Convert.ToInt32(device.PhysicalAddress);

                        // ... se il nodo/cartella non esiste ancora...                        
                        int treeNodeIndex = treeNodes.FindIndex(t => t.Handle == handle);
                        BIGTreeNodeDB treeNode = null;
                        if (treeNodeIndex > -1)
                        {
                            treeNode = treeNodes[treeNodeIndex];
                            // An existing folder is renamed to the custom description with key 0
                            // and saved. A new folder below is created with the plain Description.
                            if (treeNode.NodeName != device.GetCustomDescription(0))
                            {
                                treeNode.NodeName = device.GetCustomDescription(0);
                                treeNode.SaveChanges("GenerateAddressesAssaAbloy");
                            }
                        }
                        //...porta/crea la nuova cartella
                        else if (CreateTreeNode(null, -1, device.Description, handle, false, out treeNode, device.InstanceGUID, "GenerateAddressesAssaAbloy"))
                        {
                            // Adding the new node to the local list lets later lookups in this
                            // call find it.
                            treeNodes.Add(treeNode);
                            toReturn = true;
                        }

                        // The setting holds six True/False flags separated by "|". The default
                        // turns every default alarm off. It is read again for each lock.
                        string[] defaultAlarms = BIG.Static.DB.GetSetting(_connectionString, "AssaAbloyDefaultAlarms", "False|False|False|False|False|False", true).Split('|');

                        // Create or update default generic addresses
                        foreach (BIGKnownDeviceProperty property in knownDeviceProperties)
                        {
                            // The address text comes from the lock handle and the property id, so
                            // it can be matched against the addresses that already exist.
                            string addrString = BIG.Static.Gateways.AssaAbloy.DefaultAddressString(handle, (BIG.Static.Gateways.AssaAbloy.LockPropertyIdentification)property.PropertyID);
                            // An existing address is reused. Otherwise a new one is generated,
                            // labelled "physical address - property description", and added to the
                            // local list.
                            int i = addresses.FindIndex(address => address.Address == addrString);
                            BIGAddressDB toAdd;
                            if (i > -1)
                            {
                                toAdd = addresses[i];
                            }
                            else if (GenerateGenericAddress(device.InstanceGUID, addrString, device.PhysicalAddress + " - " + property.PropertyDescription, property.IDDeviceKind, false, device.ID, treeNode, 0, out toAdd, true, false, ""))
                            {
                                toReturn = true;
                                addresses.Add(toAdd);
                            }

                            // aggiorna eventuale allarme correlato
                            if (property.PropertyID <= 6)
                            {
                                // Only properties with id 6 or lower are linked to a flag, using
                                // index PropertyID - 1. For example, property 3 reads the third
                                // flag. bool.Parse throws on text other than True or False.
                                if (UpdateAlarmForAssaAbloyEvent(toAdd, bool.Parse(defaultAlarms[property.PropertyID - 1])))
                                {
                                    refreshLogics = true;
                                }
                            }
                        }

                        // Create or update event addresses
                        foreach (AssaAbloyEventDB ev in events)
                        {
                            // Every loaded event is checked against every lock, giving one event
                            // address per lock and event code.
                            string addrString = BIG.Static.Gateways.AssaAbloy.EventAddressString(handle, ev.EventCode);

                            int i = addresses.FindIndex(a => a.Address == addrString);
                            if (i > -1)
                            {
                                // delete address if present but not any more active
                                if (!ev.Active)
                                {
                                    if (UpdateAlarmForAssaAbloyEvent(addresses[i], false))
                                    {
                                        refreshLogics = true;
                                    }

                                    ExecuteNonQueryRequest("DELETE [WCS_STATEBOX] FROM [WCS_STATEBOX] WHERE [ADDRESS_COMMAND]='" + addresses[i].Address.Replace("'", "''") + "' OR [ADDRESS_STATE]='" + addresses[i].Address.Replace("'", "''") + "'", 30);

                                    _bigLogger?.LogInfo("Deleted address " + addresses[i].Address, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                    addresses[i].Delete("GenerateAddressesAssaAbloy");
                                    addresses.RemoveAt(i);
                                }
                                // otherwise update alarm activation status accordingly
                                else if (UpdateAlarmForAssaAbloyEvent(addresses[i], ev.CreateAlarm))
                                {
                                    refreshLogics = true;
                                }
                            }
                            else if (ev.Active)
                            {
                                BIGAddressDB toAdd;
                                if (GenerateGenericAddress(device.InstanceGUID, addrString, device.PhysicalAddress + " - " + ev.EventName, ev.IDDeviceKind, false, device.ID, treeNode, 0, out toAdd, true, false, ""))
                                {
                                    toReturn = true;
                                    addresses.Add(toAdd);
                                    _bigLogger?.LogInfo("Created address " + toAdd.Address, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

                                    // if requested, creates the alarm for the new address
                                    if (ev.CreateAlarm)
                                    {
                                        // The new address was just appended, so it is the last
                                        // item in the list.
                                        i = addresses.Count - 1;
                                        if (UpdateAlarmForAssaAbloyEvent(addresses[i], true))
                                        {
                                            refreshLogics = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion

                    #region clean
                    knownDeviceProperties?.Clear();
                    knownDeviceProperties = null;
                    addresses?.Clear();
                    addresses = null;
                    events?.Clear();
                    events = null;
                    treeNodes?.Clear();
                    treeNodes = null;
                    #endregion

                    if (refreshLogics)
                    {
                        // Sends one low-priority request under the reserved
                        // RESERVED_DB_BIGLOGICS_REFRESH key, however many alarms changed. The
                        // returned id is not used.
                        bigsrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out long id, BIGServer3.Priority.prLow, "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged, and toReturn keeps whatever value it had reached, so
                // creations made before the failure still return true.
                _bigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
            return toReturn;
        }

        /// <summary>
        /// If exists, deletes alarm associated to a AssaAbloy address.
        /// If not exists, creates an alarm for the given AssaAbloy address
        /// </summary>
        public bool UpdateAlarmForAssaAbloyEvent(BIGAddressDB AssaAbloyAddress, bool Create = true)
        {
            // True only when an alarm was soft-deleted or created. An existing alarm with Create
            // true, or no alarm with Create false, returns false and changes nothing.
            bool toReturn = false;

            try
            {
                // Verifica se l'indirizzo fornito ha effettivamente associato un allarme, controllando i BIGLOGIC
                string joinedAddress = BIG.Static.BIG.AddressJoin(AssaAbloyAddress.Address, AssaAbloyAddress.InstanceGUID);
                // Finds alarm-kind logics that have a condition whose first operand is the joined
                // address and whose second operand is '0' or '1'. Quotes in the address are
                // doubled, and 0 and 1 are written into the SQL as quoted text.
                string where = string.Format(@"
                    EXISTS (
                        SELECT *
                        FROM [BIGLOGIC_CONDITIONS]
                        WHERE 
                            [BIGLOGIC_CONDITIONS].[ID_BIGLogic] = [BIGLOGICS].[ID] AND
                            [BIGLOGIC_CONDITIONS].[Operand1] = '{0}' AND
                            [BIGLOGIC_CONDITIONS].[Operand2] IN ('{1}', '{2}')
                    ) AND
                    [BIGLOGICS].[Kind] = {3}",
                    joinedAddress.Replace("'", "''"), 0, 1, (int)BIG.Static.Enum.BIGLogicKind.Alarm);
                List<BIGLogicDB> logics;
                Exception ex;
                // The code treats a true result as meaning an alarm exists and reads logics[0], so
                // only the first match is changed when there are several.
                if (GetBIGLogicsByWhereClause(where, out logics, out ex))
                {
                    if (!Create)
                    {
                        // se l'allarme DEVE essere eliminato, e c'è, allora lo marca come cancellato sul DB
                        // e lo disattiva, così non è più visibile negli elenchi di allarmi per gli utenti
                        _bigLogger?.LogInfo("Deleting alarm for address " + joinedAddress);
                        // The logic is not removed. It is flagged deleted and inactive, and
                        // Updated marks the change so it is saved.
                        logics[0].Deleted = true;
                        logics[0].Active = false;
                        logics[0].Updated = true;
                        logics[0].SaveChanges(System.Reflection.MethodBase.GetCurrentMethod().Name);
                        
                        toReturn = true;
                    }
                }
                else
                {
                    if (Create)
                    {
                        // Se non esiste nessun allarme associato all'indirizzo
                        // lo crea generico di default
                        _bigLogger?.LogInfo("Creating alarm for address " + joinedAddress);

                        // Crea il BIGLOGIC 
                        BIGLogicDB logic = new BIGLogicDB(ref _bigLogger, _connectionString, traceActive);
                        logic.Description = AssaAbloyAddress.Name;
                        int idEnv;
                        // Uses the first ENVIRONMENT_ADDRESSES row for the address. If there is
                        // none, or the result does not parse as an integer, IDEnvironment is left
                        // unset.
                        if (int.TryParse(GetScalarRequestValue(String.Format("SELECT TOP 1 ID_ENVIRONMENT FROM ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS = {0};", AssaAbloyAddress.ID)), out idEnv))
                        {
                            logic.IDEnvironment = idEnv;
                        }

                        logic.Kind = BIG.Static.Enum.BIGLogicKind.Alarm;
                        logic.GroupID = 0;
                        logic.LogicFunction = "";
                        logic.IDTypeAlarm = GetDefaultTypeAlarmForAddress(AssaAbloyAddress, true);							
                        logic.Log = true;
                        logic.NotificationKind = BIG.Static.Enum.BIGLogicNotificationKind.Confirm;
                        // The alarm is reset by writing "0" to the same address.
                        logic.ResetAddress = AssaAbloyAddress.Address;
                        logic.ResetInstanceGuid = AssaAbloyAddress.InstanceGUID;
                        logic.ResetValue = "0";
                        logic.Active = true;
                        logic.Updated = true;
                        // The condition below reads logic.ID right after this call, so the logic
                        // has to be saved first.
                        logic.SaveChanges(System.Reflection.MethodBase.GetCurrentMethod().Name);

                        // Crea la condizione per il BIGLOGIC appena creato
                        BIGLogicConditionDB logicCondition = new BIGLogicConditionDB(ref _bigLogger, _connectionString, traceActive);
                        logicCondition.IDBigLogic = logic.ID;
                        logicCondition.Kind = BIG.Static.Enum.BIGLogicConditionKind.Normal;
                        logicCondition.Negate = false;
                        logicCondition.Operand1Kind = BIG.Static.Enum.BIGLogicOperandKind.Address;
                        logicCondition.Operand1 = BIG.Static.BIG.AddressJoin(AssaAbloyAddress.Address, AssaAbloyAddress.InstanceGUID);
                        logicCondition.Operand2Kind = BIG.Static.Enum.BIGLogicOperandKind.Value;
                        // The alarm fires when the address equals "1". The condition is built with
                        // the same joined operand and a value in the '0'/'1' set, so the query
                        // above will find this alarm on a later call.
                        logicCondition.Operand2 = "1";
                        logicCondition.Operator = BIG.Static.Enum.BIGLogicOperator.eq;
                        logicCondition.SaveChanges(System.Reflection.MethodBase.GetCurrentMethod().Name);

                        // Attiva l'allarme su di esso
                        AssaAbloyAddress.IDAlarm = logic.ID;
                        // Storing the new logic id in the address links the address to its alarm.
                        AssaAbloyAddress.SaveChanges(System.Reflection.MethodBase.GetCurrentMethod().Name, false);

                        toReturn = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch calls the logger without a null check, unlike the catch in
                // UpdateAssaAbloyAddresses.
                _bigLogger.LogException(ex, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
            return toReturn;
        }
        #endregion
    }
}

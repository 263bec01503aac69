/*
 * Loads access-maintenance views of environments from the ENVIRONMENT table and derives, for each
 * one, summary values from the access devices linked to it.
 * GetEnvironmentsForAccessMaintenanceByQuery is the core. The where-clause and ID wrappers build a
 * SELECT and send it there. It filters rows by the current user's permissions, then runs several
 * follow-up queries per environment on one open connection to set the access strategy, locked
 * state, manufacturer system and timeslot flag. A "smart" variant folds the device checks into one
 * aggregated join and hands it to a separate query method. Other members check manufacturer
 * uniformity, list environments a web user may open through valid cards, clone an environment with
 * its links, and merge room links into a suite. All of them share _connectionString, _bigLogger
 * and, for permissions, currentUserID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;



namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region STATIC QUERY


        /// <summary>
        /// Runs the caller's SELECT and fills Environments, which is assigned a new list before
        /// anything can fail, so callers always get a non-null list. Returns true when the main
        /// query returned rows, even if the permission filter then kept none of them. Returns false
        /// when it returned no rows or when any step threw. The SELECT must supply the columns that
        /// the BIGEnvironmentForAccessMaintenance constructor reads from the reader.
        /// </summary>
        public bool GetEnvironmentsForAccessMaintenanceByQuery(string Query, out List<BIGEnvironmentForAccessMaintenance> Environments)
        {
            bool ret = false;

            // Created outside the try so the finally block can still close it when opening or
            // querying fails.
            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            // Starts as null so the finally block can tell whether any reader was ever opened.
            SqlDataReader myReader = null;
            Environments = new List<BIGEnvironmentForAccessMaintenance>();
            try
            {


                Environments.Clear();
                myConnection.ConnectionString = _connectionString;
                myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                myConnection.Open();
                // The check is a case-sensitive substring test. When no ORDER BY is found, the
                // rows are sorted by N_ROOM left-padded with zeros to 25 characters, so numeric
                // room strings sort by value. For example, '9' becomes 24 zeros + '9' and '10'
                // becomes 23 zeros + '10', so '9' sorts before '10' instead of after it.
                if (!Query.Contains("ORDER BY"))
                {
                    Query = Query + " ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;";
                }
                myCommand.CommandText = Query;
                myReader = myCommand.ExecuteReader();
                // With no rows, the list stays empty, ret is false and the per-environment loop
                // below does nothing.
                if (myReader.HasRows)
                {

                    // A value of -1 disables permission filtering, so every row is added. Zero or
                    // greater keeps only the rows the permission check accepts. Any value below -1
                    // matches neither branch, so no row is added.
                    int idUser = currentUserID;


                    while (myReader.Read())
                    {

                        // The permission lookup runs once per row while the reader is still open.
                        // It is asked about the row's ID as a BIGEnvironment object.
                        if (idUser > -1 && GetPermissionObjectByIDUserObjectID(idUser, Convert.ToInt32(myReader["ID"]), PermissionObjectKind.BIGEnvironment))
                        {
                            // The constructor receives the reader by ref and reads the row it is
                            // positioned on.
                            Environments.Add(new BIGEnvironmentForAccessMaintenance(ref myReader));

                        }
                        else if (idUser == -1)
                        {
                            Environments.Add(new BIGEnvironmentForAccessMaintenance(ref myReader));

                        }



                    }
                    // Set as soon as the main query had rows, regardless of how many passed the
                    // permission filter.
                    ret = true;
                }
                else
                {
                    ret = false;
                }

                // The reader must be closed before myCommand is reused below: without multiple
                // active result sets, a SqlConnection allows only one open data reader at a time.
                myReader.Close();

                if (Environments.Count > 0)
                {

                    // For each kept environment, runs up to four sequential queries on the same
                    // command and connection: access strategy, locked state, manufacturer system
                    // and, for some manufacturers, timeslot flag. Each reader is closed before the
                    // next ExecuteReader.
                    for (int i = 0; i < Environments.Count; i++)
                    {

                        // Lists the distinct ACCESS_STRATEGY values of the environment's devices
                        // whose known-device family is one of the access families listed. The enum
                        // values are written into the SQL as integers.
                        myCommand.CommandText = "SELECT DISTINCT DEVICES.ACCESS_STRATEGY "
                                                + "FROM ENVIRONMENT "
                                                + "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT "
                                                + "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID "
                                                + "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID "
                                                + "WHERE ENVIRONMENT.ID=" + Environments[i].ID.ToString()
                                                + " AND (KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.NumericKeypadWireLess + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.VirtualKey + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.ManualActiveLED + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.GIC + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.SmartLock + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.QRScanner + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.NumericKeypadEvo + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.NumericKeypadSmart + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.NumericKeypad + ");";
                        // Only distinct strategies come back, so each value appears at most once
                        // while the loop below folds them into one result.
                        myReader = myCommand.ExecuteReader();

                        if (myReader.HasRows)
                        {
                            bool first = true;
                            while (myReader.Read())
                            {
                                AccessStrategy DeviceAccessStrategy = (AccessStrategy)Convert.ToInt32(myReader["ACCESS_STRATEGY"]);
                                // The first distinct value seeds the environment's strategy. Later
                                // values can replace it or turn it into Mixed.
                                if (first)
                                {
                                    //il primo dispositivo mi dice se ho tutti dispositivi con la relativa strategia o tutti con strategia ibrida
                                    Environments[i].AccessStrategy = DeviceAccessStrategy;
                                }
                                else
                                {
                                    // A generic current value (Both_Accepted or No_Strategy) is
                                    // replaced by whatever comes next. A specific current value
                                    // followed by another specific value becomes Mixed. A specific
                                    // current value followed by a generic one is kept. For
                                    // example, [Both_Accepted, X] gives X, [X, No_Strategy] gives
                                    // X, and [X, Y] gives Mixed.
                                    if (Environments[i].AccessStrategy == AccessStrategy.Both_Accepted || Environments[i].AccessStrategy == AccessStrategy.No_Strategy)
                                    {
                                        //se l'ambiente ha un attivazione generica tutto il resto conta 
                                        Environments[i].AccessStrategy = DeviceAccessStrategy;

                                    }
                                    else if (!(DeviceAccessStrategy == AccessStrategy.Both_Accepted || DeviceAccessStrategy == AccessStrategy.No_Strategy))
                                    {
                                        //se l'ambiente è promiscuo 
                                        Environments[i].AccessStrategy = AccessStrategy.Mixed;
                                        // Once Mixed, no further row can change the result, so
                                        // reading stops. Unread rows are discarded when the reader
                                        // is closed.
                                        break;
                                    }
                                }

                                first = false;

                            }


                        }
                        else
                        {
                            // No linked device belongs to the listed families, so the environment
                            // has no access strategy at all.
                            Environments[i].AccessStrategy = AccessStrategy.None;
                        }

                        myReader.Close();

                        // Lists the distinct LOCKED values, with NULL read as 0, of linked devices
                        // in only the ManualActiveLED and NumericKeypad families. This is a
                        // narrower set than the strategy query uses.
                        myCommand.CommandText =
                                                    "SELECT DISTINCT ISNULL([LOCKED], 0) AS LOCKED " +
                                                    "FROM [DEVICES] " +
                                                    "WHERE [ID_MELVETO_DEVICE] IN (" +
                                                    "SELECT [ID] " +
                                                    "FROM [KNOWN_DEVICES] " +
                                                    "WHERE [DEVICE_FAMILY] IN (" + ((int)DeviceFamily.ManualActiveLED).ToString() + ", " +
                                                                                                          ((int)DeviceFamily.NumericKeypad).ToString() + ")" +
                                                                ")" +
                                                                " AND [ID] IN (" +
                                                                "SELECT [ID_DEVICE] " +
                                                                "FROM [ENVIRONMENT_DEVICES] " +
                                                                "WHERE [ID_ENVIRONMENT]=" + Environments[i].ID.ToString() + ")";

                        myReader = myCommand.ExecuteReader();

                        if (myReader.HasRows)
                        {
                            // index0 counts unlocked values, index1 counts locked values, and
                            // indexNull, despite its name, counts all rows read. Because of
                            // DISTINCT, at most one row per value comes back.
                            int index0 = 0;
                            int index1 = 0;
                            int indexNull = 0;

                            while (myReader.Read())
                            {
                                indexNull++;
                                // ISNULL in the SQL already turns NULL into 0. A DBNull reaching
                                // this point is counted as unlocked, the same way.
                                if (!DBNull.Value.Equals(myReader["LOCKED"]))
                                {
                                    if (Conversion.GetBoolFromObjectValue(myReader["LOCKED"].ToString()))
                                        index1++;
                                    else
                                        index0++;
                                }
                                else
                                {
                                    index0++;
                                }
                            }

                            // Every value locked gives Total and every value unlocked gives None;
                            // anything else gives Partial. For example, rows {1} give index1 = 1 =
                            // total, so Total. Rows {0, 1} give index0 = 1, index1 = 1 and total =
                            // 2, so Partial.
                            if (index1 == indexNull)
                            {
                                Environments[i].DeviceLockedState = EnvironmentDeviceLockedState.Total;
                            }
                            else if (index0 == indexNull)
                            {
                                Environments[i].DeviceLockedState = EnvironmentDeviceLockedState.None;
                            }
                            else
                            {
                                Environments[i].DeviceLockedState = EnvironmentDeviceLockedState.Partial;
                            }
                        }
                        else
                        {
                            // No keypad or manual LED devices are linked, so the environment is
                            // reported as not locked.
                            Environments[i].DeviceLockedState = EnvironmentDeviceLockedState.None;
                        }

                        myReader.Close();

                        // Lists the distinct MANUFACTURER_SYSTEM values for the same family set as
                        // the strategy query.
                        myCommand.CommandText = "SELECT DISTINCT KNOWN_DEVICES.MANUFACTURER_SYSTEM "
                                                + "FROM ENVIRONMENT "
                                                + "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT "
                                                + "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID "
                                                + "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID "
                                                + "WHERE ENVIRONMENT.ID=" + Environments[i].ID.ToString()
                                                + " AND (KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.NumericKeypadWireLess + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.VirtualKey + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.ManualActiveLED + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.SmartLock + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.GIC + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.QRScanner + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.NumericKeypadEvo + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.NumericKeypadSmart + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                + (int)DeviceFamily.NumericKeypad + ");";
                        myReader = myCommand.ExecuteReader();

                        if (myReader.HasRows)
                        {
                            bool first = true;
                            while (myReader.Read())
                            {
                                if (first)
                                {
                                    // The first manufacturer system seeds the result. Later values
                                    // are only checked against it and never replace it.
                                    Environments[i].ManufacturerSystem = (ManufacturerSystem)Convert.ToInt32(myReader["MANUFACTURER_SYSTEM"]);


                                }
                                else
                                {
                                    ManufacturerSystem ms = (ManufacturerSystem)Convert.ToInt32(myReader["MANUFACTURER_SYSTEM"]);
                                    // Compatibility is decided by
                                    // AccessControl.ManufacturerSystemsCompatible, always
                                    // comparing against the seeded value. The first incompatible
                                    // system sets the result to none and stops reading.
                                    if (!AccessControl.ManufacturerSystemsCompatible(Environments[i].ManufacturerSystem, ms))
                                    {
                                        Environments[i].ManufacturerSystem = ManufacturerSystem.none;
                                        break;
                                    }

                                }

                                first = false;


                            }


                        }
                        else
                        {
                            // No linked access device means the manufacturer system is reported as
                            // unknow, which is distinct from none (devices present but
                            // incompatible).
                            Environments[i].ManufacturerSystem = ManufacturerSystem.unknow;
                        }

                        myReader.Close();


                       // Only the three pafal-related systems query the devices'
                       // MAC2_TIMESLOTENABLED flag. The family list here is narrower again: GIC,
                       // QRScanner, NumericKeypadEvo and NumericKeypadSmart are not included.
                       if(Environments[i].ManufacturerSystem==ManufacturerSystem.pafal_spa
                            || Environments[i].ManufacturerSystem==ManufacturerSystem.garby_pafal_spa
                             || Environments[i].ManufacturerSystem == ManufacturerSystem.agsm_pafal_spa)
                        {
                            //controllo mac2
                            myCommand.CommandText = "SELECT DISTINCT DEVICES.MAC2_TIMESLOTENABLED "
                                                    + "FROM ENVIRONMENT "
                                                    + "INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT "
                                                    + "INNER JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID "
                                                    + "INNER JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID "
                                                    + "WHERE ENVIRONMENT.ID=" + Environments[i].ID.ToString()
                                                    + " AND (KNOWN_DEVICES.DEVICE_FAMILY="
                                                    + (int)DeviceFamily.NumericKeypadWireLess + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                    + (int)DeviceFamily.VirtualKey + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                    + (int)DeviceFamily.SmartLock + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                    + (int)DeviceFamily.ManualActiveLED + " OR KNOWN_DEVICES.DEVICE_FAMILY="
                                                    + (int)DeviceFamily.NumericKeypad + ");";
                            myReader = myCommand.ExecuteReader();

                            if (myReader.HasRows)
                            {
                                bool first = true;
                                while (myReader.Read())
                                {
                                    if (first)
                                    {
                                        // A single distinct flag value means all matching devices
                                        // agree, and that value becomes the environment's flag.
                                        Environments[i].TimeslotEnable = Conversion.GetBoolFromObjectValue(myReader["MAC2_TIMESLOTENABLED"].ToString());
                                    }
                                    else
                                    {
                                        // A second distinct value means the devices disagree, so
                                        // timeslots are reported as disabled.
                                        Environments[i].TimeslotEnable = false;
                                        break;
                                    }

                                    first = false;


                                }


                            }
                            else
                            {
                                // No matching devices leaves timeslots enabled by default.
                                Environments[i].TimeslotEnable = true;
                            }
                            myReader.Close();
                            
                        }
                       else if (Environments[i].ManufacturerSystem == ManufacturerSystem.sirti
                            || Environments[i].ManufacturerSystem == ManufacturerSystem.rf_power_controls_and_systems
                            || Environments[i].ManufacturerSystem == ManufacturerSystem.lighthouse
                            || Environments[i].ManufacturerSystem == ManufacturerSystem.intesis
                            || Environments[i].ManufacturerSystem == ManufacturerSystem.hotel_systems
                            || Environments[i].ManufacturerSystem == ManufacturerSystem.amt)
                        {
                            //se Sirti,rf_power_controls_and_systems,Lighthouse,intesis,hotel_systems,amt, non ci sono weekly-plans - MAC2_TIMESLOTENABLED  disabled 

                            Environments[i].TimeslotEnable = false;
                        }
                       else
                        {
                            // Every other system lands here, including none (incompatible devices)
                            // and unknow (no devices), so both of those report timeslots as
                            // enabled.
                            Environments[i].TimeslotEnable = true;

                        }
                      


                    }

                }




                // Closed here on success; the finally block covers the paths where an exception
                // skipped this line.
                myConnection.Close();

            }
            catch (Exception ex)
            {
                // The log includes the full query text, with any ORDER BY that was appended.
                // Environments is not cleared, so after a failure it may hold the rows and derived
                // values gathered before the exception.
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetEnvironmentsForAccessMaintenanceByQuery QUERY='" + Query + "', exception: ", ex.Message);
                ret = false;
            }
            finally
            {
                // Runs on both success and failure, and closes only what is still open.
                if (myReader != null && !myReader.IsClosed)
                    myReader.Close();
                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                    myConnection.Close();
            }

            return ret;
        }

        /// <summary>
        /// Wraps GetEnvironmentsForAccessMaintenanceByQuery with a fixed six-column SELECT on
        /// ENVIRONMENT. Where is the body of a WHERE clause without the keyword. A null or empty
        /// Where selects every environment. Otherwise the padded N_ROOM ordering is added unless
        /// Where already contains "ORDER BY", in which case the caller's ordering is used as is.
        /// </summary>
        public bool GetEnvironmentsForAccessMaintenanceByWhereClause(string Where, out List<BIGEnvironmentForAccessMaintenance> Environments)
        {

            if (Where != null && Where.Length > 0)
            {
                if (Where.Contains("ORDER BY"))
                {
                    return GetEnvironmentsForAccessMaintenanceByQuery("SELECT ID,DESCRIPTION_ENVIRONMENT,CUSTOM_DESCRIPTION,N_ROOM,TYPE_ENVIRONMENT,CustomSetting FROM ENVIRONMENT WHERE " + Where, out Environments);
                }
                else
                {
                    return GetEnvironmentsForAccessMaintenanceByQuery("SELECT ID,DESCRIPTION_ENVIRONMENT,CUSTOM_DESCRIPTION,N_ROOM,TYPE_ENVIRONMENT,CustomSetting FROM ENVIRONMENT WHERE " + Where + " ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out Environments);
                }

            }
            else
                return GetEnvironmentsForAccessMaintenanceByQuery("SELECT ID,DESCRIPTION_ENVIRONMENT,CUSTOM_DESCRIPTION,N_ROOM,TYPE_ENVIRONMENT,CustomSetting FROM ENVIRONMENT ORDER BY LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM;", out Environments);



        }

        /// <summary>
        /// Builds one grouped query that returns, per environment, counts of linked devices that
        /// are locked, unlocked, timeslot-disabled, virtual keys, QR scanners, and numeric keypads
        /// (NumericKeypad or Evo). It passes the query to
        /// GetEnvironmentsForAccessMaintenanceByQuerySmart. Every join is a LEFT join with its
        /// conditions in the ON clause, and COUNT ignores NULLs, so non-matching devices add
        /// nothing and environments with no devices still appear with zero counts. Where is
        /// inserted right after WHERE with no empty-value case, so it must be a non-empty
        /// predicate. The locked and unlocked joins test locked = 1 and locked = 0, so a device
        /// whose LOCKED is NULL is counted in neither.
        /// </summary>
        public bool GetEnvironmentsForAccessMaintenanceByWhereClauseSmart(string Where, out List<BIGEnvironmentForAccessMaintenance> Environments)
        {
            //Applico il join per ogni tipologia di filtrazione richiesta
            string query = "SELECT environment.ID,DESCRIPTION_ENVIRONMENT,environment.CUSTOM_DESCRIPTION,N_ROOM,TYPE_ENVIRONMENT,CustomSetting, "
                          + "count(kdLocked.id) as lockedDevices, "
                          + "count(kdUnLocked.id) as UnlockedDevices, "
                          + "count(kdTimeSlot.id) as timeslotDisabled, "
                          + "count(devicesVirtual.id) as VirtualDevices,  "
                          + "count(devicesQRScanner.id) as QRScannerDevices, "
                          + "count(devicesNumericKeypad.id) as NumericKeypadDevices  "
                          + "FROM ENVIRONMENT  "
                          + "LEFT join ENVIRONMENT_DEVICES "
                          + "on ENVIRONMENT.id = ENVIRONMENT_DEVICES.ID_ENVIRONMENT  "
                          //locked
                          + "LEFT join devices as devicesLocked "
                          + "on ENVIRONMENT_DEVICES.ID_DEVICE = devicesLocked.ID and devicesLocked.locked = 1  "
                          + "LEFT join  KNOWN_DEVICES as kdLocked "
                          + "ON devicesLocked.ID_MELVETO_DEVICE = kdLocked.ID  "
                          + "and (kdLocked.DEVICE_FAMILY="+(int)DeviceFamily.NumericKeypadWireLess+" "
                          + "OR kdLocked.DEVICE_FAMILY="+ (int)DeviceFamily.ManualActiveLED+" "
                          + "OR kdLocked.DEVICE_FAMILY="+(int)DeviceFamily.NumericKeypadSmart+" "
                          + "OR kdLocked.DEVICE_FAMILY="+(int)DeviceFamily.SmartLock+" "
                          + "OR kdLocked.DEVICE_FAMILY="+(int)DeviceFamily.QRScanner+" "
                          + "OR kdLocked.DEVICE_FAMILY="+ (int)DeviceFamily.NumericKeypadEvo+" "
                          + "OR kdLocked.DEVICE_FAMILY="+(int)DeviceFamily.NumericKeypad+") "

                          //VirtualDevices
                          + "LEFT join "
                          + "(SELECT devicesVirtual.ID FROM devices as devicesVirtual  "
                          + "INNER join  KNOWN_DEVICES as kdVirtual "
                          + "ON devicesVirtual.ID_MELVETO_DEVICE = kdVirtual.ID  "
                          + "and (kdVirtual.DEVICE_FAMILY="+ (int)DeviceFamily.VirtualKey+")) AS devicesVirtual "
                          + "on ENVIRONMENT_DEVICES.ID_DEVICE = devicesVirtual.ID "

                          //QRScanner devices
                          + "LEFT join (SELECT devicesQRScanner.ID FROM devices as devicesQRScanner  "
                          + "inner join  KNOWN_DEVICES as kdQRScanner "
                          + "ON devicesQRScanner.ID_MELVETO_DEVICE = kdQRScanner.ID  "
                          + "and (kdQRScanner.DEVICE_FAMILY="+(int)DeviceFamily.QRScanner+")) AS devicesQRScanner  "
                          + "on ENVIRONMENT_DEVICES.ID_DEVICE = devicesQRScanner.ID "

                          //NumericKeypad devices
                          + "LEFT join (SELECT devicesNumericKeypad.ID FROM devices as devicesNumericKeypad  "
                          + "inner join  KNOWN_DEVICES as kdNumericKeypad "
                          + "ON devicesNumericKeypad.ID_MELVETO_DEVICE = kdNumericKeypad.ID  "
                          + "and (kdNumericKeypad.DEVICE_FAMILY="+(int)DeviceFamily.NumericKeypad+" "
                          + "OR kdNumericKeypad.DEVICE_FAMILY="+ (int)DeviceFamily.NumericKeypadEvo+")) AS devicesNumericKeypad "
                          + "on ENVIRONMENT_DEVICES.ID_DEVICE = devicesNumericKeypad.ID "

                          //UnLocked
                           + "LEFT join devices as devicesUnLocked "
                          + "on ENVIRONMENT_DEVICES.ID_DEVICE = devicesUnLocked.ID and devicesUnLocked.locked = 0  "
                          + "LEFT join  KNOWN_DEVICES as kdUnLocked "
                          + "ON devicesUnLocked.ID_MELVETO_DEVICE = kdUnLocked.ID  "
                          + "and (kdUnLocked.DEVICE_FAMILY="+ (int)DeviceFamily.NumericKeypadWireLess+" "
                          + "OR kdUnLocked.DEVICE_FAMILY="+(int)DeviceFamily.ManualActiveLED+" "
                          + "OR kdUnLocked.DEVICE_FAMILY="+(int)DeviceFamily.NumericKeypadSmart+" "
                          + "OR kdUnLocked.DEVICE_FAMILY="+(int)DeviceFamily.SmartLock+" "
                          + "OR kdUnLocked.DEVICE_FAMILY="+(int)DeviceFamily.QRScanner+" "
                          + "OR kdUnLocked.DEVICE_FAMILY="+(int)DeviceFamily.NumericKeypadEvo+" "
                          + "OR kdUnLocked.DEVICE_FAMILY="+(int)DeviceFamily.NumericKeypad+") "

                          //no timeslot
                          + "LEFT join devices as devicesTimeSlotEnabled "
                          + "on ENVIRONMENT_DEVICES.ID_DEVICE = devicesTimeSlotEnabled.ID and devicesTimeSlotEnabled.MAC2_TIMESLOTENABLED = 0  "
                          + "LEFT join  KNOWN_DEVICES as kdTimeSlot "
                          + "ON devicesTimeSlotEnabled.ID_MELVETO_DEVICE = kdTimeSlot.ID  "
                          + "and (kdTimeSlot.DEVICE_FAMILY="+(int)DeviceFamily.NumericKeypadWireLess+" "
                          + "OR kdTimeSlot.DEVICE_FAMILY="+(int)DeviceFamily.VirtualKey+" "
                          + "OR kdTimeSlot.DEVICE_FAMILY="+(int)DeviceFamily.NumericKeypadSmart+" "
                          + "OR kdTimeSlot.DEVICE_FAMILY="+(int)DeviceFamily.SmartLock+" "
                          + "OR kdTimeSlot.DEVICE_FAMILY="+(int)DeviceFamily.QRScanner+" "
                          + "OR kdTimeSlot.DEVICE_FAMILY="+(int)DeviceFamily.NumericKeypadEvo+" "
                          + "OR kdTimeSlot.DEVICE_FAMILY="+ (int)DeviceFamily.ManualActiveLED+" "
                          + "OR kdTimeSlot.DEVICE_FAMILY="+(int)DeviceFamily.NumericKeypad+") "



                          + "WHERE " + Where
                          + " group by environment.ID,DESCRIPTION_ENVIRONMENT,environment.CUSTOM_DESCRIPTION,N_ROOM,TYPE_ENVIRONMENT,CustomSetting ";


            // No ORDER BY is added here; any ordering is left to the smart query method.
            return GetEnvironmentsForAccessMaintenanceByQuerySmart(query, out Environments);

        }

        /// <summary>
        /// Returns true only when devices of the listed families, linked to Room, Common or Suite
        /// environments, come from exactly one distinct MANUFACTURER. The WHERE filter on
        /// KNOWN_DEVICES.DEVICE_FAMILY discards the rows the LEFT joins produce for environments
        /// without such devices, so those environments do not count. This family list includes
        /// AirQuality and does not include VirtualKey, SmartLock or NumericKeypadEvo.
        /// </summary>
        public bool AllAccessEnvironmentSameManufacturer()
        {
            string Query = "SELECT count(DISTINCT KNOWN_DEVICES.MANUFACTURER) "
                            + "FROM ENVIRONMENT  "
                            + "LEFT JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT.ID = ENVIRONMENT_DEVICES.ID_ENVIRONMENT  "
                            + "LEFT JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID  "
                            + "LEFT JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID  "
                            + "WHERE (TYPE_ENVIRONMENT = " + (int)EnvironmentType.Room + " "
                            + "OR TYPE_ENVIRONMENT = " + (int)EnvironmentType.Common + " "
                            + "OR TYPE_ENVIRONMENT = " + (int)EnvironmentType.Suite + ") "
                            + "AND (KNOWN_DEVICES.DEVICE_FAMILY = " + (int)DeviceFamily.NumericKeypadWireLess + " "
                            + "OR  KNOWN_DEVICES.DEVICE_FAMILY = " + (int)DeviceFamily.ManualActiveLED + " "
                            + "OR KNOWN_DEVICES.DEVICE_FAMILY = " + (int)DeviceFamily.NumericKeypad + " "
                            + "OR KNOWN_DEVICES.DEVICE_FAMILY = " + (int)DeviceFamily.GIC + " "
                            + "OR KNOWN_DEVICES.DEVICE_FAMILY = " + (int)DeviceFamily.AirQuality + " "
                            + "OR KNOWN_DEVICES.DEVICE_FAMILY = " + (int)DeviceFamily.QRScanner + " "
                            + "OR KNOWN_DEVICES.DEVICE_FAMILY = " + (int)DeviceFamily.NumericKeypadSmart + ")";

            string scalarValue = GetScalarRequestValue(Query);








            // The scalar comes back as a string. A count of 0, meaning no matching devices, or 2
            // or more gives false.
            return scalarValue == "1";


        }

        /// <summary>
        /// Looks up one environment by ID. Because the query has no ORDER BY, the main query method
        /// appends one, which has no effect on a single row. Returns true with the first element
        /// only when the query succeeds and the list is non-empty. For example, an existing ID the
        /// current user has no permission for makes the main method return true with an empty list,
        /// so this method returns false and sets Environment to null.
        /// </summary>
        public bool GetEnvironmentsForAccessMaintenanceByID(int IDEnvironment, out BIGEnvironmentForAccessMaintenance Environment)
        {
            List<BIGEnvironmentForAccessMaintenance> environments;
            bool ret = GetEnvironmentsForAccessMaintenanceByQuery("SELECT ID,DESCRIPTION_ENVIRONMENT,CUSTOM_DESCRIPTION,N_ROOM,TYPE_ENVIRONMENT,CustomSetting FROM ENVIRONMENT WHERE ID=" + IDEnvironment.ToString(), out environments);

            if (ret && environments.Count > 0)
            {
                Environment = environments[0];
                return ret;
            }
            else
                Environment = null;

            return false;

        }

        #endregion

        #region STATIC WWW
        /// <summary>
        /// Fills EnvironmentOpenable for a web user. If the user appears in CUSTOMERS_STAFF, the
        /// environments come from that staff customer's cards. Otherwise
        /// WWW_GetEnvironmentByWhereClause is called with an empty filter. Returns false only when
        /// an exception is thrown inside this method. The exception that
        /// WWW_GetEnvironmentByWhereClause reports through E is not inspected, so it does not
        /// affect the result.
        /// </summary>
        public bool WWW_GetValidAccessesByIDUser(int UserID, out List<BIGEnvironment> EnvironmentOpenable)
        {
            bool ret = true;

            EnvironmentOpenable = new List<BIGEnvironment>();

            try
            {
                if (ExecuteScalarRequest("SELECT COUNT(*) FROM CUSTOMERS_STAFF WHERE ID_USER = " + UserID.ToString(), 30) > 0)
                {
                    //L'utente è un dipendente: recuper i permessi di accesso in base alla struttura specifica
                    string environments = "";
                    // Keeps only cards that are valid and inside their validity window at the
                    // current timestamp, and card-environment links that are valid and not locked.
                    // ISNULL maps a missing staff ID_USER to -1 so it cannot equal a real UserID.
                    string queryGetEnvironments = " SELECT ENVIRONMENT.* "
                                                + " FROM CARDS "
                                                + " INNER JOIN CARD_ENVIRONMENT ON CARD_ENVIRONMENT.ID_CARD = CARDS.ID "
                                                + " INNER JOIN ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT = ENVIRONMENT.ID "
                                                + " INNER JOIN CUSTOMERS_STAFF ON CUSTOMERS_STAFF.ID = CARDS.ID_CUSTOMER "
                                                + " WHERE CARDS.VALID = 1 AND CARDS.VALIDITY_START_DATE <= CURRENT_TIMESTAMP AND CARDS.EXPIRATION_DATE >= CURRENT_TIMESTAMP "
                                                + " AND CARD_ENVIRONMENT.VALID = 1 AND CARD_ENVIRONMENT.LOCKED = 0 "
                                                + " AND ISNULL(CUSTOMERS_STAFF.ID_USER,-1) = " + UserID.ToString() + "";

                    List<BIGEnvironmentDB> environmentDB;
                    if (this.GetEnvironmentsByQuery(queryGetEnvironments, out environmentDB))
                    {
                        for (int i = 0; i < environmentDB.Count; i++)
                        {
                            // Builds a comma-terminated ID list. For example, IDs 12 and 15 give
                            // "12,15,", which the next step trims to "12,15".
                            environments += environmentDB[i].ID.ToString() + ",";
                        }
                    }
                    if (environments != "")
                        environments = environments.Substring(0, environments.Length - 1);
                    Exception E;
                    // The filter starts with AND, so WWW_GetEnvironmentByWhereClause is expected
                    // to append it to a condition of its own.
                    WWW_GetEnvironmentByWhereClause(" AND ENVIRONMENT.ID IN (" + environments + ")", out EnvironmentOpenable, out E);
                }
                else
                {
                    Exception E;
                    WWW_GetEnvironmentByWhereClause("", out EnvironmentOpenable, out E);
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "GetAccessesForUser UserID='" + UserID.ToString() + "', exception: ", ex.Message);
                ret = false;
            }

            return ret;
        }

        #endregion


        
        #region // --------------------------------- BIGEnvironment

        /// <summary>
        /// Creates and saves a new environment that copies the source's settings. It then
        /// duplicates the source's area, device and address links for the new ID, stamping each
        /// with Username and GETDATE(). Returns the saved clone, or null if SaveChanges fails or
        /// any step throws. No transaction wraps these steps, so a failure after SaveChanges leaves
        /// the saved row and any links already copied in place while the method still returns null.
        /// </summary>
        public BIGEnvironmentDB CloneBIGEnvironment(BIGEnvironmentDB SourceEnvironment, string Username)
        {
            BIGEnvironmentDB newEnvironment = new BIGEnvironmentDB(ref _bigLogger, _connectionString,traceActive);
            SqlConnection myConnection = new SqlConnection();


            try
            {
                newEnvironment.AddressCleaning = SourceEnvironment.AddressCleaning;
                newEnvironment.AddressMinibar = SourceEnvironment.AddressMinibar;
                newEnvironment.BackGroundState = SourceEnvironment.BackGroundState;
                newEnvironment.C1 = SourceEnvironment.C1;
                newEnvironment.C2 = SourceEnvironment.C2;
                newEnvironment.C3 = SourceEnvironment.C3;
                newEnvironment.C4 = SourceEnvironment.C4;
                newEnvironment.CleaningBusAction = SourceEnvironment.CleaningBusAction;
                // " - clone" is appended so the copy can be told apart from the source in lists.
                newEnvironment.CustomDescription = SourceEnvironment.CustomDescription + " - clone";
                newEnvironment.CustomSetting = SourceEnvironment.CustomSetting;
                newEnvironment.EnvironmentDescription = SourceEnvironment.EnvironmentDescription;
                newEnvironment.IDScenarioOnCheckout = SourceEnvironment.IDScenarioOnCheckout;
                newEnvironment.IDTimeSlotDefault = SourceEnvironment.IDTimeSlotDefault;
                // The clone receives the same InstanceGUID values as the source; they are not
                // regenerated here.
                newEnvironment.InstanceGUID = SourceEnvironment.InstanceGUID;
                newEnvironment.InstanceGUIDCleaning = SourceEnvironment.InstanceGUIDCleaning;
                newEnvironment.InstanceGUIDMinibar = SourceEnvironment.InstanceGUIDMinibar;
                newEnvironment.IsClean = SourceEnvironment.IsClean;
                newEnvironment.IsMinibarOK = SourceEnvironment.IsMinibarOK;
                newEnvironment.MinibarBusAction = SourceEnvironment.MinibarBusAction;
                newEnvironment.NBeds = SourceEnvironment.NBeds;
                newEnvironment.NotesForStaff = SourceEnvironment.NotesForStaff;
                newEnvironment.NRoom = SourceEnvironment.NRoom;
                newEnvironment.OptionCleaning = SourceEnvironment.OptionCleaning;
                newEnvironment.OptionMinibar = SourceEnvironment.OptionMinibar;
                newEnvironment.PreConditioning = SourceEnvironment.PreConditioning;
                newEnvironment.PreConditioningEnd = SourceEnvironment.PreConditioningEnd;
                newEnvironment.PreConditioningEnd_Activation = SourceEnvironment.PreConditioningEnd_Activation;
                newEnvironment.PreConditioningEnd_Commands = SourceEnvironment.PreConditioningEnd_Commands;
                newEnvironment.PreConditioningEnd_IDScenario = SourceEnvironment.PreConditioningEnd_IDScenario;
                newEnvironment.PreConditioningEnd_Mode = SourceEnvironment.PreConditioningEnd_Mode;
                newEnvironment.PreConditioningInProgress = SourceEnvironment.PreConditioningInProgress;
                newEnvironment.PreConditioning_Activation = SourceEnvironment.PreConditioning_Activation;
                newEnvironment.PreConditioning_Commands = SourceEnvironment.PreConditioning_Commands;
                newEnvironment.PreConditioning_IDScenario = SourceEnvironment.PreConditioning_IDScenario;
                newEnvironment.PreConditioning_Minutes = SourceEnvironment.PreConditioning_Minutes;
                newEnvironment.PreConditioning_Mode = SourceEnvironment.PreConditioning_Mode;
                // The temporary lock fields are cleared so the clone does not start out locked by
                // the source's PC or user.
                newEnvironment.TemporarilyLockedPCName = "";
                newEnvironment.TemporarilyLockedUsername = "";
                newEnvironment.TypeEnvironment = SourceEnvironment.TypeEnvironment;
                newEnvironment.EtsTypeEnvironment = SourceEnvironment.EtsTypeEnvironment;

                // The link INSERTs below use newEnvironment.ID, so they run only after SaveChanges
                // has succeeded.
                if (!newEnvironment.SaveChanges(Username))
                    newEnvironment = null;
                else
                {
                    // replica aree
                    myConnection.ConnectionString = _connectionString;
                    SqlCommand myCommand = new SqlCommand();
                    myCommand.Connection = myConnection;
                    myCommand.CommandType = CommandType.Text;
                    myConnection.Open();

                    // Each INSERT ... SELECT copies all of the source's link rows for that table
                    // in one statement. Username is passed through Conversion.StrToSQL before
                    // being placed between quotes.
                    myCommand.CommandText = "INSERT INTO [ENVIRONMENT_AREA] ([ID_ENVIRONMENT],[ID_AREA],[USERNAME],[TIMESTAMP]) "
                                            + "SELECT " + newEnvironment.ID.ToString() + ",[ID_AREA],'" + Conversion.StrToSQL(Username) + "',GETDATE() FROM [ENVIRONMENT_AREA] "
                                            + "WHERE [ID_ENVIRONMENT]=" + SourceEnvironment.ID.ToString();
                    myCommand.ExecuteNonQuery();

                    // replica dispositivi
                    myCommand.CommandText = "INSERT INTO [ENVIRONMENT_DEVICES] ([ID_ENVIRONMENT],[ID_DEVICE],[USERNAME],[TIMESTAMP],[VALID_ACCESS_COMMANDS],[INVALID_ACCESS_COMMANDS],[VALID_ACCESS_IDSCENARIO],[INVALID_ACCESS_IDSCENARIO]) "
                                            + "SELECT " + newEnvironment.ID.ToString() + ",[ID_DEVICE],'" + Conversion.StrToSQL(Username) + "',GETDATE(),[VALID_ACCESS_COMMANDS],[INVALID_ACCESS_COMMANDS],[VALID_ACCESS_IDSCENARIO],[INVALID_ACCESS_IDSCENARIO] FROM [ENVIRONMENT_DEVICES] "
                                            + "WHERE [ID_ENVIRONMENT]=" + SourceEnvironment.ID.ToString();
                    myCommand.ExecuteNonQuery();

                    myCommand.CommandText = "INSERT INTO [ENVIRONMENT_ADDRESSES] ([ID_ENVIRONMENT],[ID_ADDRESS],[USERNAME],[TIMESTAMP]) "
                                            + "SELECT " + newEnvironment.ID.ToString() + ",[ID_ADDRESS],'" + Conversion.StrToSQL(Username) + "',GETDATE() FROM [ENVIRONMENT_ADDRESSES] "
                                            + "WHERE [ID_ENVIRONMENT]=" + SourceEnvironment.ID.ToString();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();

                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "CloneBIGEnvironment", ex.Message);
                newEnvironment = null;
            }
            return newEnvironment;
        }

        /// <summary>
        /// Adds Room to Suite, then rebuilds the suite's area, device and address links as the
        /// combined links of every room registered in ENVIRONMENT_SUITE for that suite. Failures
        /// are logged and swallowed; since the method returns void, callers get no failure signal.
        /// </summary>
        public void AddRoomToSuite(BIGEnvironmentDB Suite, BIGEnvironmentDB Room, string Username)
        {
            try
            {
                List<string> Querys = new List<string>();
                // Must come first, so the rebuild subqueries below already see the new room among
                // the suite's rooms.
                Querys.Add("INSERT INTO ENVIRONMENT_SUITE (SUITE_ID,ROOM_ID) VALUES (" + Suite.ID.ToString() + "," + Room.ID.ToString() + ");");
                // The suite's current links are deleted before being regenerated, so the rebuild
                // replaces them instead of adding to them.
                Querys.Add("DELETE FROM ENVIRONMENT_AREA WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ";");
                Querys.Add("DELETE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ";");
                Querys.Add("DELETE FROM ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT=" + Suite.ID.ToString() + ";");

                // Copies the links of every room in the suite, not only the new one, so the suite
                // ends up with the full set of links from all its rooms.
                Querys.Add("INSERT INTO ENVIRONMENT_AREA (ID_AREA,ID_ENVIRONMENT,USERNAME,TIMESTAMP) SELECT ID_AREA," + Suite.ID.ToString() + ",'" + Conversion.StrToSQL(Username) + "',GETDATE() FROM ENVIRONMENT_AREA WHERE ID_ENVIRONMENT IN (SELECT ROOM_ID FROM ENVIRONMENT_SUITE WHERE SUITE_ID=" + Suite.ID.ToString() + ")");
                Querys.Add("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE,ID_ENVIRONMENT,VALID_ACCESS_COMMANDS,INVALID_ACCESS_COMMANDS,VALID_ACCESS_IDSCENARIO,INVALID_ACCESS_IDSCENARIO,USERNAME,TIMESTAMP) SELECT ID_DEVICE," + Suite.ID.ToString() + ",VALID_ACCESS_COMMANDS,INVALID_ACCESS_COMMANDS,VALID_ACCESS_IDSCENARIO,INVALID_ACCESS_IDSCENARIO,'" + Conversion.StrToSQL(Username) + "',GETDATE() FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT IN (SELECT ROOM_ID FROM ENVIRONMENT_SUITE WHERE SUITE_ID=" + Suite.ID.ToString() + ")");
                // Unlike the clone's address copy, PROPERTY_IDENTIFICATION is carried over here.
                Querys.Add("INSERT INTO ENVIRONMENT_ADDRESSES (ID_ADDRESS,ID_ENVIRONMENT,[PROPERTY_IDENTIFICATION],USERNAME,TIMESTAMP) SELECT ID_ADDRESS," + Suite.ID.ToString() + ",[PROPERTY_IDENTIFICATION],'" + Conversion.StrToSQL(Username) + "',GETDATE() FROM ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT IN (SELECT ROOM_ID FROM ENVIRONMENT_SUITE WHERE SUITE_ID=" + Suite.ID.ToString() + ")");

                // All seven statements are passed together in the order listed; the
                // delete-then-insert sequence depends on that order.
                ExecuteNonQueryRequest(Querys, 30);
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AddRoomToSuite", ex.Message);
            }
        }

        #endregion // --------------------------------- BIGEnvironment
    }
}

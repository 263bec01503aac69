/*
 * Turns incoming address values into database work: it queues SQL text or pending update objects,
 * and two polling loops later write these to the database in batches. The device-lookup overload
 * of AddAddressValueUpdate finds a device description by physical address, caching it in
 * hashDevicesByPhysicalAddress, and passes it to the full overload. The full overload stamps
 * periodic-read entries, feeds check-received watchers, then either merges into valuesUpdated
 * (BACnet) or appends statements to sqlCommandText, and may add a LOG_TELEGRAMS insert.
 * SaveLogValueAndCommand drains sqlCommandText and SaveAddressValue drains valuesUpdated, each
 * under a lock on its list. The remaining members start staggered read and ping timers, issue
 * startup reads one per timer tick, stop and drop timer lists, and handle TCP server events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ServiceProcess;
using System.Timers;

using BIG.Shared.Classes;
using System.Threading;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Gateways.Classes
{
    public partial class BIGGatewayClient4FinalGateway
    {
        #region "Protected methods"
        /// <summary>
        /// Queries DEVICES once per physical address and caches the description in
        /// hashDevicesByPhysicalAddress, so later calls for the same address skip the database. If
        /// the query throws, the exception is swallowed and nothing is cached, so the next call
        /// tries again; "NOT FOUND" is passed on for this call.
        /// </summary>
        protected void AddAddressValueUpdate(string InstanceGUID, string PhysicalAdress,
                           string Address, string TechValue, string Value,
                           double LogOffset, DateTime TimeStamp, int UpdateCase, int Priority, string HiLevelDataFormat,
                           int IDUser = -1, bool SaveLog = true)
        {
            // Kept when the query returns no row or fails; a missing row is cached as "NOT FOUND",
            // so that address is not queried again.
            string DeviceName = "NOT FOUND";

            // The cache is created on first use; a null field is treated as an empty cache.
            if (hashDevicesByPhysicalAddress == null || !hashDevicesByPhysicalAddress.ContainsKey(PhysicalAdress))
            {
                if (hashDevicesByPhysicalAddress == null)
                    hashDevicesByPhysicalAddress = new Hashtable();

                
                SqlCommand sqlCommand = new SqlCommand();
                SqlConnection sqlConnection = new SqlConnection();
                try
                {
                    sqlConnection.ConnectionString = dbConnectionString;
                    sqlCommand.Connection = sqlConnection;
                    sqlCommand.CommandType = System.Data.CommandType.Text;
                    sqlConnection.Open();
                    sqlCommand.CommandText = "SELECT DESCRIPTION FROM DEVICES WHERE PHYSICAL_ADDRESS=@PhysicalAddress";
                    sqlCommand.Parameters.AddWithValue("@PhysicalAddress", (object)PhysicalAdress ?? DBNull.Value);
                    // ExecuteScalar yields null when no row matches; a NULL DESCRIPTION comes back
                    // as DBNull, whose ToString is an empty string, and the full overload later
                    // logs an empty name as "NOT FOUND".
                    object objDeviceName = sqlCommand.ExecuteScalar();
                    if (objDeviceName != null) DeviceName=objDeviceName.ToString();
                    sqlConnection.Close();
                    // Cached only after a successful query, so a failed lookup leaves the address
                    // uncached.
                    hashDevicesByPhysicalAddress.Add(PhysicalAdress, DeviceName);
                }
                catch (Exception) { }
                finally
                {
                    // Closes the connection even when Open or the query threw, because the catch
                    // above swallows the exception.
                    if (sqlConnection != null &&
                        (sqlConnection.State != System.Data.ConnectionState.Closed))
                    {
                        sqlConnection.Close();
                    }
                }
            }
            else
                DeviceName = hashDevicesByPhysicalAddress[PhysicalAdress].ToString();
            

            // Passes the resolved or cached device name to the full overload, which does all the
            // queuing.
            AddAddressValueUpdate(InstanceGUID, PhysicalAdress, DeviceName, Address, TechValue, Value, LogOffset, TimeStamp, UpdateCase, Priority, HiLevelDataFormat, IDUser, SaveLog);
        }


        /// <summary>
        /// Does nothing unless readSettingsFromDB is set. Periodic-read and check-received
        /// bookkeeping run for every update. Database writes are queued only when the UpdateCase
        /// and InstanceGUID test below passes, and log rows are queued only when a matching active
        /// log rule says so. The actual writes happen later in SaveLogValueAndCommand or
        /// SaveAddressValue.
        /// </summary>
        protected void AddAddressValueUpdate(string InstanceGUID, string PhysicalAdress, string DeviceName,
                                   string Address, string TechValue, string Value,
                                   double LogOffset, DateTime TimeStamp, int UpdateCase, int Priority, string HiLevelDataFormat,
                                   int IDUser = -1,bool SaveLog=true)
        {
            if (readSettingsFromDB)
            {
                #region Periodica Reqtimestamp update
                // Records when a value last arrived for this instance and address. FindIndex
                // returns the first match only, so duplicate entries after it are not stamped.
                if (addressPeriodicalRead != null && addressPeriodicalRead.Count > 0)
                {
                    int index = addressPeriodicalRead.FindIndex(address => (address.InstanceGUID == InstanceGUID && address.Address== Address));
                    if (index > -1)
                    {
                        addressPeriodicalRead[index].LastValueTimestamp = TimeStamp;
                    }
                }
                #endregion

                #region Address Check Received Value

                if (addressCheckReceived != null && addressCheckReceived.Count > 0)
                {
                    int index = addressCheckReceived.FindIndex(address => (address.InstanceGUID == InstanceGUID && address.Address == Address));
                    if (index > -1)
                    {
                        // The watcher sees the value with LogOffset added. For example, Value
                        // "20.5" with LogOffset 1.5 becomes FloatToSQL(22). A value that does not
                        // parse with welbeRiaCultureInfo, or a zero offset, passes through
                        // unchanged.
                        string ValueToTest = Value;
                        double dblValue;
                        if (LogOffset != 0 && double.TryParse(Value, System.Globalization.NumberStyles.Any, welbeRiaCultureInfo, out dblValue))
                        {
                            ValueToTest = Conversion.FloatToSQL(dblValue + LogOffset);
                        }

                        addressCheckReceived[index].NewValueReceived(ValueToTest);
                    }
                }
                #endregion

                // Both queues are created on first use because the flush loops lock and drain
                // these same list instances.
                if (sqlCommandText == null) sqlCommandText = new List<string>();

                if (valuesUpdated == null) valuesUpdated = new List<AddressValueUpdate>();

                // Read responses (UpdateCase 2) for any other instance stop here, so nothing below
                // runs for them, neither the last-value update nor the telegram logging.
                if (UpdateCase != 2 //Read case
                    || InstanceGUID == "11111111-1111-1111-1111-111111111111") //GUID for normal BUS address
                {
                    // Formatted once and spliced unquoted into every statement below and into
                    // AddressValueUpdate, so DateTimeToSQL must return a complete SQL literal.
                    string timestampToSend = Conversion.DateTimeToSQL(TimeStamp);
                    
                    if (gatewayKind == GatewayKind.BACnetGateway)
                    {
                        #region For BACnet gateway
                        // For BACnet, only one pending entry is kept per Address, matched on
                        // Address alone. A newer update overwrites TechValue, TimeStamp and Value,
                        // while InstanceGUID, PhysicalAdress, UpdateCase and Priority stay from
                        // the first queued entry. LogOffset is not applied on this path.
                        lock (valuesUpdated)
                        {
                            var index = valuesUpdated.FindIndex(address => (address.Address == Address));
                            if (index > -1)
                            {
                                valuesUpdated[index].TechValue = TechValue;
                                valuesUpdated[index].TimeStamp = timestampToSend;
                                valuesUpdated[index].Value = Value;
                            }
                            else
                                valuesUpdated.Add(new AddressValueUpdate(InstanceGUID, PhysicalAdress, Address, TechValue, Value, timestampToSend, UpdateCase, Priority, HiLevelDataFormat));
                        }
                        #endregion
                    }
                    else
                    {
                        #region LAST VALUE
                        // Non-BACnet gateways queue ready-made SQL strings, which
                        // SaveLogValueAndCommand executes in list order.
                        lock (sqlCommandText)
                        {
                            string ValueToUpdate = Value;
                            double dblValue;
                            if (LogOffset != 0 && double.TryParse(Value, System.Globalization.NumberStyles.Any, welbeRiaCultureInfo, out dblValue))
                            {
                                ValueToUpdate = Conversion.FloatToSQL(dblValue + LogOffset);
                            }

                            // Sets TIMESTAMP_LAST_VALUE_NOT_CHANGED only when the stored LASTVALUE
                            // differs from the new value. It must be queued before the UPDATE
                            // below: once LASTVALUE holds the new value, the NOT EXISTS test could
                            // no longer fire.
                            sqlCommandText.Add("IF NOT EXISTS (SELECT LASTVALUE FROM ADDRESSES WHERE ADDRESS='" +
                                            Conversion.StrToSQL(Address) + "' AND INSTANCEGUID='" +
                                            Conversion.StrToSQL(InstanceGUID) + "' AND LASTVALUE = '" +
                                            Conversion.StrToSQL(ValueToUpdate) +
                                            "')  BEGIN  UPDATE ADDRESSES SET TIMESTAMP_LAST_VALUE_NOT_CHANGED=" + timestampToSend + " WHERE ADDRESS='" + Conversion.StrToSQL(Address) + "' AND INSTANCEGUID='" +
                                            Conversion.StrToSQL(InstanceGUID) + "' END ");



                            // Stores the offset-adjusted value as LASTVALUE and the raw TechValue
                            // as LASTTECHVALUE.
                            sqlCommandText.Add("UPDATE ADDRESSES SET LASTTECHVALUE='" +
                                            Conversion.StrToSQL(TechValue) + "', LASTVALUE='" +
                                            Conversion.StrToSQL(ValueToUpdate) + "', LASTVALUE_TIMESTAMP=" +
                                            timestampToSend + " WHERE ADDRESS='" + Conversion.StrToSQL(Address) + "' AND INSTANCEGUID='" +
                                            Conversion.StrToSQL(InstanceGUID) + "'");

                            // When every telegram is logged, the insert is skipped if a row with
                            // the same address, instance, state and time exists. It uses the raw
                            // Value, not the offset one. The INSERT…SELECT reads ADDRESSES
                            // filtered by instance and address, so an unknown address inserts
                            // nothing. The left joins fall back to 'NOT FOUND', the given physical
                            // address, or the gateway name.
                            if (logAllTelegrams)
                            {
                                sqlCommandText.Add("IF (SELECT COUNT(ID) FROM LOG_ALL_TELEGRAMS WHERE ADDRESS='" + Conversion.StrToSQL(Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND STATE='" + Conversion.StrToSQL(Value) + "' AND LOG_DATETIME=" + timestampToSend + ") = 0 INSERT INTO LOG_ALL_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, PRIORITY, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND) SELECT ISNULL(DEVICES.[PHYSICAL_ADDRESS], '" + Conversion.StrToSQL(PhysicalAdress) + "'), ISNULL(DEVICES.DESCRIPTION, 'NOT FOUND'), '" + Conversion.StrToSQL(Address) + "', ISNULL(ADDRESSES.NAME, 'NOT FOUND'), ISNULL(TREENODES.FULL_NAME, ISNULL(ADDRESSES.NAME, 'NOT FOUND')), '" + Conversion.StrToSQL(InstanceGUID) + "',ISNULL(GATEWAYS.DESCRIPTION,'" + Conversion.StrToSQL(name) + "'),'" + Conversion.StrToSQL(Value) + "', " + Priority.ToString() + ", " + timestampToSend + ",'" + UpdateCase.ToString() + "', ISNULL(ADDRESSES.ID_DEVICE_KIND, 'NOT FOUND') FROM ADDRESSES LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID LEFT OUTER JOIN GATEWAYS ON GATEWAYS.[INSTANCEGUID]=ADDRESSES.INSTANCEGUID LEFT OUTER JOIN DEVICES ON DEVICES.[PHYSICAL_ADDRESS]='" + Conversion.StrToSQL(PhysicalAdress) + "' AND DEVICES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' WHERE ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND ADDRESSES.ADDRESS='" + Conversion.StrToSQL(Address) + "';");
                            }
                        }
                        #endregion
                    }


                    #region check if the address must be logged
                    // SaveLog false skips only telegram logging; the last-value statements above
                    // are still queued.
                    if (addressLogRequired != null && addressLogRequired.Count > 0 & SaveLog)
                    {

                        // The log rule is matched on Address alone, ignoring case and
                        // InstanceGUID, and null entries are skipped.
                        int index = addressLogRequired.FindIndex(address => ((address != null) && (address.Address.ToUpper() == Address.ToUpper())));
                        if (index > -1 && addressLogRequired[index].Active == true)
                        {
                            // CheckValue keeps the raw value for change detection and for the
                            // stored LastValue. Value gets the offset and is what goes into STATE.
                            // For example, Value "10" with LogOffset 2 compares "10" but logs
                            // FloatToSQL(12).
                            string CheckValue = Value;
                            double dblValue;
                            if (LogOffset != 0 && double.TryParse(Value, System.Globalization.NumberStyles.Any, welbeRiaCultureInfo, out dblValue))
                            {
                                Value = Conversion.FloatToSQL(dblValue + LogOffset);
                            }

                            // The rule's minimum-change setting is turned into a string with the
                            // current culture's decimal separator replaced by ".". Under a comma
                            // culture, 0,5 becomes "0.5". A log row is queued only when
                            // CheckForSendValue returns true.
                            if (CheckForSendValue(TimeStamp, CheckValue, addressLogRequired[index].LastValue, addressLogRequired[index].LastValueTimestamp,
                                addressLogRequired[index].LogOnMinValueChange.ToString().Replace(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, "."),
                                addressLogRequired[index].LogOnSecondsElapsed,
                                HiLevelDataFormat))
                            {
                                //Change last value...
                                lock (addressLogRequired)
                                {
                                    // LastValue and its timestamp advance only when a row is
                                    // logged, so the next check compares against the last logged
                                    // value, not the last received one.
                                    addressLogRequired[index].LastValue = CheckValue;
                                    addressLogRequired[index].LastValueTimestamp = TimeStamp;
                                }
                                lock (sqlCommandText)
                                {
                                    // A log rule with PhysicalAddressLenght > 0 supplies its own
                                    // physical address and device name; otherwise the caller's
                                    // values are used. In both cases an empty string is stored as
                                    // "NOT FOUND".
                                    string PhysicalAddressToSave = "";
                                    if (addressLogRequired[index].PhysicalAddressLenght > 0)
                                        PhysicalAddressToSave = addressLogRequired[index].PhysicalAddress;
                                    else
                                        PhysicalAddressToSave = PhysicalAdress;

                                    if (PhysicalAddressToSave == "") PhysicalAddressToSave = "NOT FOUND";

                                    string DeviceNameToSave = "";
                                    if (addressLogRequired[index].PhysicalAddressLenght > 0)
                                        DeviceNameToSave = addressLogRequired[index].DeviceName;
                                    else
                                        DeviceNameToSave = DeviceName;

                                    if (DeviceNameToSave == "") DeviceNameToSave = "NOT FOUND";

                                    #region LOG TELEGRAM

                                    string SQL = "";
                                    // Non-BACnet inserts are guarded against an existing row with
                                    // the same address, instance, state and time; BACnet inserts
                                    // are not guarded. Both set ManualInserted to 0 and IDUSER to
                                    // IDUser, which defaults to -1.
                                    if (gatewayKind != GatewayKind.BACnetGateway)
                                    {
                                        SQL = "IF (SELECT COUNT(ID) FROM LOG_TELEGRAMS WHERE ADDRESS='" + Conversion.StrToSQL(Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND STATE='" + Conversion.StrToSQL(Value) + "' AND LOG_DATETIME=" + timestampToSend + ") = 0 INSERT INTO LOG_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND, ManualInserted, IDUSER) VALUES ('" +
                                            Conversion.StrToSQL(PhysicalAddressToSave) + "', '" + Conversion.StrToSQL(DeviceNameToSave) + "', '" + Conversion.StrToSQL(Address) + "','" +
                                            Conversion.StrToSQL(addressLogRequired[index].Name) + "', '" + Conversion.StrToSQL(addressLogRequired[index].FullName) + "','" + Conversion.StrToSQL(InstanceGUID) +
                                            "','" + Conversion.StrToSQL(name) + "','" + Conversion.StrToSQL(Value) + "'," + timestampToSend + ",'" + UpdateCase.ToString() + "', " + addressLogRequired[index].IDDeviceKind + ", 0, " + IDUser + ");";
                                    }
                                    else
                                    {
                                        SQL = "INSERT INTO LOG_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND, ManualInserted, IDUSER) VALUES ('" +
                                            Conversion.StrToSQL(PhysicalAddressToSave) + "', '" + Conversion.StrToSQL(DeviceNameToSave) + "', '" + Conversion.StrToSQL(Address) + "','" +
                                            Conversion.StrToSQL(addressLogRequired[index].Name) + "', '" + Conversion.StrToSQL(addressLogRequired[index].FullName) + "','" + Conversion.StrToSQL(InstanceGUID) +
                                            "','" + Conversion.StrToSQL(name) + "','" + Conversion.StrToSQL(Value) + "'," + timestampToSend + ",'" + UpdateCase.ToString() + "', " + addressLogRequired[index].IDDeviceKind + ", 0, " + IDUser + ");";                                        
                                    }

                                    // An identical statement already waiting in the queue is not
                                    // added twice; the check is a linear scan of the pending list.
                                    if (!sqlCommandText.Contains(SQL))
                                        sqlCommandText.Add(SQL);

                                    #endregion
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
        }


        #endregion

        #region "Private methods"
        /// <summary>
        /// Loops while saveLogValueAndCommandThread.IsAlive, draining sqlCommandText on each pass.
        /// Each pass opens a connection, moves the queued strings into a local list under the lock,
        /// and runs them as concatenated batches. It then closes the connection and waits about 1
        /// s, or 20 s for BACnet, before the next pass.
        /// </summary>
        private void SaveLogValueAndCommand()
        {
            SqlCommand sqlCommand = new SqlCommand();
            SqlConnection sqlConnection = new SqlConnection();
            try
            {
                sqlConnection.ConnectionString = dbConnectionString;
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = System.Data.CommandType.Text;
                sqlCommand.CommandTimeout = 90;
                DateTime now;
                double totalExecutionTime = 0;
                while (saveLogValueAndCommandThread.IsAlive)
                {
                    try
                    {
                        #region
                        try
                        {
                            sqlConnection.Open();

                            // Open normally throws rather than returning closed, and that lands in
                            // the catch below. This loop only covers a connection that reports a
                            // state other than Open, trying up to five more times.
                            if (sqlConnection.State != System.Data.ConnectionState.Open)
                            {
                                int tryReconnectAttempt = 0;
                                while (sqlConnection.State != System.Data.ConnectionState.Open && tryReconnectAttempt < 5)
                                {
                                    tryReconnectAttempt++;
                                    bigLogger.Log(99, " - SaveLogValueAndCommand, SQL connection not opened... Try to reconnect... (" + tryReconnectAttempt.ToString() + "/5)");
                                    sqlConnection.Open();
                                }
                            }


                            if (sqlConnection.State == System.Data.ConnectionState.Open)
                            {
                                List<string> comandi = null;
                                // The queue is copied and cleared inside the lock, so producers
                                // are blocked only for the copy and not while SQL runs.
                                lock (sqlCommandText)
                                {
                                    comandi = new List<string>(sqlCommandText);
                                    sqlCommandText.Clear();
                                }

                                
                                if (comandi != null && comandi.Count>0)
                                {

                                    try
                                    {
                                        sqlCommand.CommandText = "";

                                        // Statements are joined into one command text and executed
                                        // whenever the index reaches a nonzero multiple of 500.
                                        // With 1200 statements, the batches are 0–500 (501
                                        // statements), 501–1000 (500) and 1001–1199 (199), the
                                        // last one run after the loop.
                                        for (int i = 0; i < comandi.Count; i++)
                                        {
                                            sqlCommand.CommandText += comandi[i];
                                            if ((i > 0) && (i % 500 == 0))
                                            {
                                                now = DateTime.Now;
                                                sqlCommand.ExecuteNonQuery();
                                                sqlCommand.CommandText = "";
                                            }
                                        
                                        }
                                        if (sqlCommand.CommandText != "")
                                        {
                                            now = DateTime.Now;
                                            sqlCommand.ExecuteNonQuery();
                                            // Only the final batch's duration is added to
                                            // totalExecutionTime.
                                            totalExecutionTime += (DateTime.Now - now).TotalMilliseconds;
                                        }
                                    }
                                    catch (Exception sqlExecExc)
                                    {
                                        bigLogger.Log(99, base.GetType().Name, "SaveLogValueAndCommand (inside FOR)", sqlExecExc.Message);
                                    }

                                    comandi.Clear();
                                    comandi = null;
                                }
                            }
                            sqlConnection.Close();
                        }
                        catch (Exception ex)
                        {
                            bigLogger.Log(99, base.GetType().Name, "SaveLogValueAndCommand (inside WHILE saveLogValueAndCommandThread.IsAlive)", ex.Message);
                        }
                        #endregion
                    }
                    finally
                    {
                        if (sqlConnection != null &&
                        (sqlConnection.State != System.Data.ConnectionState.Closed))
                        {
                            sqlConnection.Close();
                        }
                        // The wait is split into 500 ms steps so that it ends early once IsAlive
                        // turns false. Two steps give 1 s; forty steps give 20 s for BACnet.
                        int delayCount = 2;
                        if (gatewayKind == GatewayKind.BACnetGateway)
                            delayCount = 40; //Wait 20 seconds before save data on database
                        for (int i = 0; saveLogValueAndCommandThread.IsAlive && i < delayCount; i++)
                        {
                            Thread.Sleep(500);
                        }
                    }
                }
                sqlConnection.Close();
                return;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, base.GetType().Name, "SaveLogValueAndCommand", ex.Message);
                return;
            }
            finally
            {
                if (sqlConnection != null &&
                        (sqlConnection.State != System.Data.ConnectionState.Closed))
                {
                    sqlConnection.Close();
                }
            }
        }

        /// <summary>
        /// Loops while saveAddressValueThread.IsAlive, draining the BACnet-style valuesUpdated
        /// list. Each entry becomes the unchanged-timestamp statement, the last-value UPDATE, and,
        /// when logAllTelegrams is set, a LOG_ALL_TELEGRAMS insert. These run in batches, followed
        /// by a wait of about 1 s, or 15 s for BACnet.
        /// </summary>
        private void SaveAddressValue()
        {
            SqlCommand sqlCommand = new SqlCommand();
            SqlConnection sqlConnection = new SqlConnection();
            try
            {
                sqlConnection.ConnectionString = dbConnectionString;
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = System.Data.CommandType.Text;
                sqlCommand.CommandTimeout = 90;
                while (saveAddressValueThread.IsAlive)
                {
                    try
                    {
                        #region
                        try
                        {
                            sqlConnection.Open();

                            if (sqlConnection.State != System.Data.ConnectionState.Open)
                            {
                                int tryReconnectAttempt = 0;
                                while (sqlConnection.State != System.Data.ConnectionState.Open && tryReconnectAttempt < 5)
                                {
                                    tryReconnectAttempt++;
                                    bigLogger.Log(99, " - SaveAddressValue, SQL connection not opened... Try to reconnect... (" + tryReconnectAttempt.ToString() + "/5)");
                                    sqlConnection.Open();
                                }
                            }


                            if (sqlConnection.State == System.Data.ConnectionState.Open)
                            {
                                List<AddressValueUpdate> comandi = null;
                                // Copies and clears the pending updates under the same lock
                                // AddAddressValueUpdate uses when merging, so an update arriving
                                // during the database work is kept for the next pass.
                                lock (valuesUpdated)
                                {
                                    comandi = new List<AddressValueUpdate>(valuesUpdated);
                                    valuesUpdated.Clear();
                                }


                                if (comandi != null && comandi.Count > 0)
                                {
                                    try
                                    {
                                        sqlCommand.CommandText = "";

                                        for (int i = 0; i < comandi.Count; i++)
                                        {
                                            lock (sqlCommandText)
                                            {
                                                // The unchanged-timestamp check comes before the
                                                // UPDATE for the same reason as in
                                                // AddAddressValueUpdate: after the UPDATE, LASTVALUE
                                                // already equals the new value.
                                                sqlCommand.CommandText += ("IF NOT EXISTS (SELECT LASTVALUE FROM ADDRESSES WHERE ADDRESS='" +
                                                    Conversion.StrToSQL(comandi[i].Address) + "' AND INSTANCEGUID='" +
                                                    Conversion.StrToSQL(comandi[i].InstanceGUID) + "' AND LASTVALUE = '" +
                                                    Conversion.StrToSQL(comandi[i].Value) +
                                                    "')  BEGIN  UPDATE ADDRESSES SET TIMESTAMP_LAST_VALUE_NOT_CHANGED=" + comandi[i].TimeStamp + " WHERE ADDRESS='" +
                                                    Conversion.StrToSQL(comandi[i].Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(comandi[i].InstanceGUID) + "' END ");
                                            }

                                            

                                            sqlCommand.CommandText += "UPDATE ADDRESSES SET LASTTECHVALUE='" +
                                            Conversion.StrToSQL(comandi[i].TechValue) + "', LASTVALUE='" +
                                            Conversion.StrToSQL(comandi[i].Value) + "', LASTVALUE_TIMESTAMP=" +
                                            comandi[i].TimeStamp + " WHERE ADDRESS='" + Conversion.StrToSQL(comandi[i].Address) + "' AND INSTANCEGUID='" +
                                            Conversion.StrToSQL(comandi[i].InstanceGUID) + "';";


                                            if (logAllTelegrams)
                                            {
                                                // Here the duplicate check and the inserted
                                                // INSTANCEGUID use this object's InstanceGUID, not
                                                // the entry's, and the ADDRESSES filter uses the
                                                // entry's. DESCRIPTION_GATEWAY is always name, and
                                                // DEVICES is joined on physical address alone.
                                                sqlCommand.CommandText += "IF (SELECT COUNT(ID) FROM LOG_ALL_TELEGRAMS WHERE ADDRESS='" + Conversion.StrToSQL(comandi[i].Address) + "' AND INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND STATE='" + Conversion.StrToSQL(comandi[i].Value) + "' AND LOG_DATETIME=" + comandi[i].TimeStamp + ") = 0 INSERT INTO LOG_ALL_TELEGRAMS (SOURCE_ADDRESS, DESCRIPTION_SOURCE_ADDRESS, ADDRESS, DESCRIPTION_ADDRESS, DESCRIPTION_ADDRESS_FULL, INSTANCEGUID, DESCRIPTION_GATEWAY, STATE, PRIORITY, LOG_DATETIME, UPDATECASE, ID_DEVICE_KIND) SELECT ISNULL(DEVICES.[PHYSICAL_ADDRESS], '" + Conversion.StrToSQL(comandi[i].PhysicalAdress) + "'), ISNULL(DEVICES.DESCRIPTION, 'NOT FOUND'), '" + Conversion.StrToSQL(comandi[i].Address) + "', ISNULL(ADDRESSES.NAME, 'NOT FOUND'), ISNULL(TREENODES.FULL_NAME, ISNULL(ADDRESSES.NAME, 'NOT FOUND')), '" + Conversion.StrToSQL(InstanceGUID) + "','" + Conversion.StrToSQL(name) + "','" + Conversion.StrToSQL(comandi[i].Value) + "', " + comandi[i].Priority.ToString() + ", " + comandi[i].TimeStamp + ",'" + comandi[i].UpdateCase.ToString() + "', ISNULL(ADDRESSES.ID_DEVICE_KIND, 'NOT FOUND') FROM ADDRESSES LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID LEFT OUTER JOIN DEVICES ON DEVICES.[PHYSICAL_ADDRESS]='" + Conversion.StrToSQL(comandi[i].PhysicalAdress) + "' WHERE ADDRESSES.INSTANCEGUID='" + Conversion.StrToSQL(comandi[i].InstanceGUID) + "' AND ADDRESSES.ADDRESS='" + Conversion.StrToSQL(comandi[i].Address) + "';";

                                            }

                                            // Executes when the entry index reaches a nonzero
                                            // multiple of 1000, so the first batch holds entries
                                            // 0–1000 (1001 entries), each adding two or three
                                            // statements.
                                            if ((i > 0) && (i % 1000 == 0))
                                            {
                                                sqlCommand.ExecuteNonQuery();
                                                sqlCommand.CommandText = "";
                                            }

                                        }
                                        if (sqlCommand.CommandText != "")
                                        {
                                            sqlCommand.ExecuteNonQuery();
                                        }

                                    }
                                    catch (Exception sqlExecExc)
                                    {
                                        bigLogger.Log(99, base.GetType().Name, "SaveAddressValue (inside FOR)", sqlExecExc.Message);
                                    }

                                    comandi.Clear();
                                    comandi = null;
                                }
                            }
                            sqlConnection.Close();
                        }
                        catch (Exception ex)
                        {
                            bigLogger.Log(99, base.GetType().Name, "SaveAddressValue (inside WHILE saveAddressValueThread.IsAlive)", ex.Message);
                        }
                        #endregion
                    }
                    finally
                    {
                        if (sqlConnection != null &&
                        (sqlConnection.State != System.Data.ConnectionState.Closed))
                        {
                            sqlConnection.Close();
                        }
                        // Thirty 500 ms steps give 15 s for BACnet; the default is two steps, or 1
                        // s.
                        int delayCount = 2;
                        if (gatewayKind == GatewayKind.BACnetGateway)
                            delayCount = 30; //Wait 15 seconds before save data on database
                        for (int i = 0; saveAddressValueThread.IsAlive && i < delayCount; i++)
                        {
                            Thread.Sleep(500);
                        }
                    }
                }
                sqlConnection.Close();
                return;
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, base.GetType().Name, "SaveAddressValue", ex.Message);
                return;
            }
            finally
            {
                if (sqlConnection != null &&
                   (sqlConnection.State != System.Data.ConnectionState.Closed))
                {
                    sqlConnection.Close();
                }
            }
        }
        /// <summary>
        /// Starts periodic read timers only when makePeriodicalRead is set and the list has
        /// entries. The start delays are staggered, so entry i starts after (i + 1) × delay ms; a 2
        /// s setting gives 2 s, 4 s, 6 s and so on. Null entries, entries with a zero interval and
        /// timers already started are skipped, so calling it again only starts the ones not yet
        /// running.
        /// </summary>
        private void StartPeriodicalReadTimers()
        {
            try
            {
                if (makePeriodicalRead)
                {
                    if (addressToReadPeriodical != null && addressToReadPeriodical.Count>0)
                    {
                        int delay=1000;
                        if (readSettingsFromDB)
                        {
                            string SettingsTableName="SETTINGS";
                            // One specific catalog keeps its settings in SETTINGS; any other
                            // Initial Catalog reads GATEWAYS_SETTINGS.
                            if (ConnectionString.GetConnectionStringParameter("Initial Catalog", dbConnectionString).ToLower() != "DalleTor".ToLower())
                                {SettingsTableName = "GATEWAYS_SETTINGS";}
                            // The stored PeriodicalReadRequestStartDelay setting, keyed by this
                            // gateway's mDBID, is multiplied by 1000 to get milliseconds; without
                            // database settings the delay stays at 1000 ms.
                            delay=BIG.Static.DB.GetDatabaseParameterAsInt(dbConnectionString, SettingsTableName, new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "PeriodicalReadRequestStartDelay", "VALUE", 1, true)*1000; //Start from 1 seconds for every Periodical Read Request
                        }

                        for (int i = 0; i < addressToReadPeriodical.Count; i++)
                        {
                            if (addressToReadPeriodical[i] != null && addressToReadPeriodical[i].TimerInterval != 0 && !addressToReadPeriodical[i].TimerStarted)
                            {
                                addressToReadPeriodical[i].TimerStart((i + 1) * delay);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, (GetType()).Name, "StartPeriodicalReadTimers", ex.Message);
            }
        }

        /// <summary>
        /// Works like StartPeriodicalReadTimers for devicesToPing, with the
        /// PeriodicalDevicePingStartDelay setting and (i + 1) × delay staggering, but it has no
        /// makePeriodicalRead gate and no null-entry check. Exceptions are logged and not rethrown.
        /// </summary>
        protected void StartDevicePingTimers()
        {
            try
            {
                if (devicesToPing != null && devicesToPing.Count > 0)
                {
                    int delay = 1000;
                    if (readSettingsFromDB)
                    {
                        string SettingsTableName = "SETTINGS";
                        if (ConnectionString.GetConnectionStringParameter("Initial Catalog", dbConnectionString).ToLower() != "DalleTor".ToLower())
                        { SettingsTableName = "GATEWAYS_SETTINGS"; }
                        delay = BIG.Static.DB.GetDatabaseParameterAsInt(dbConnectionString, SettingsTableName, new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() }, "NAME", "PeriodicalDevicePingStartDelay", "VALUE", 1, true) * 1000; //Start from 1 seconds for every Periodical Device Ping
                    }

                    for (int i = 0; i < devicesToPing.Count; i++)
                    {
                        if (devicesToPing[i].TimerInterval != 0 && !devicesToPing[i].TimerStarted)
                        {
                            devicesToPing[i].TimerStart((i + 1) * delay);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, (GetType()).Name, "StartDevicePingTimers", ex.Message);
            }
        }

        /// <summary>
        /// Sends one startup read per tick. The timer is stopped at the start and restarted in
        /// finally while entries remain, so requests never overlap. Once the list is empty or null,
        /// periodic read timers are started instead.
        /// </summary>
        private void TimerAddressServiceRead_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                timerAddressServiceRead.Stop();
                if (addressToReadOnStart != null && addressToReadOnStart.Count > 0)
                {
                    string PhysicalAddress, BusName;
                    int ModbusRangeID = 0;
                    // Each entry has the form "address|rangeId". The part before "|" is split into
                    // bus name and physical address, and the part after it gives ModbusRangeID,
                    // which stays 0 if it does not parse.
                    BIG.Static.BIG.AddressSplit(addressToReadOnStart[0].Split('|')[0], out BusName, out PhysicalAddress);
                    int.TryParse(addressToReadOnStart[0].Split('|')[1],out ModbusRangeID);
                    OnAddressReadRequest(PhysicalAddress, BusName, ModbusRangeID, 0);
                    // The entry is removed only after OnAddressReadRequest returns; if anything
                    // throws first, the same entry is still at the head of the list on the next
                    // tick.
                    addressToReadOnStart.RemoveAt(0);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, (GetType()).Name, "TimerAddressServiceRead_Elapsed", ex.Message);
            }
            finally
            {
                if (addressToReadOnStart != null && addressToReadOnStart.Count > 0)
                {
                    timerAddressServiceRead.Start();
                }
                else
                {
                    //Start periodical address read after AddressServiceRead
                    StartPeriodicalReadTimers();
                }
            }
        }

        /// <summary>
        /// Stops every periodic read timer, then clears and nulls the list; code elsewhere treats a
        /// null list as empty.
        /// </summary>
        private void ClearAddressPeriodicalRead()
        {
            if (addressToReadPeriodical != null && addressToReadPeriodical.Count > 0)
            {
                for (int i = 0; i < addressToReadPeriodical.Count; i++)
                {
                    addressToReadPeriodical[i].TimerStop();
                    addressToReadPeriodical[i] = null;
                }
                addressToReadPeriodical.Clear();
            }
            addressToReadPeriodical = null;
        }

        /// <summary>
        /// Both timers of each check-received entry are stopped before the list is dropped, so none
        /// can fire on an entry no longer listed.
        /// </summary>
        private void ClearAddressCheckReceived()
        {
            if (addressCheckReceived != null && addressCheckReceived.Count > 0)
            {
                for (int i = 0; i < addressCheckReceived.Count; i++)
                {
                    addressCheckReceived[i].TimerValueReceivedStop();
                    addressCheckReceived[i].TimerValueChangedStop();
                    addressCheckReceived[i] = null;
                }
                addressCheckReceived.Clear();
            }
            addressCheckReceived = null;
        }

        /// <summary>
        /// Stops every ping timer, then clears and nulls devicesToPing, which StartDevicePingTimers
        /// treats as nothing to start.
        /// </summary>
        private void ClearDevicesToPing()
        {
            if (devicesToPing != null && devicesToPing.Count > 0)
            {
                for (int i = 0; i < devicesToPing.Count; i++)
                {
                    devicesToPing[i].TimerStop();
                    devicesToPing[i] = null;
                }
                devicesToPing.Clear();
            }
            devicesToPing = null;
        }

        /// <summary>
        /// Only queues the client and line under a lock on messages; any code that dequeues must
        /// take the same lock.
        /// </summary>
        private void TCPServer_LineReceived(BIGTCPClient Sender, string Data)
        {
            try
            {
                lock(messages)
                    messages.Enqueue(new TClientMessage(Sender, Data));
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "TCPServer_LineReceived", ex.Message);
            }
        }

        /// <summary>
        /// A socket error is handled like a disconnect: the client is logged and removed by IP and
        /// port.
        /// </summary>
        private void TCPServer_ClientException(BIGTCPClient Sender)
        {
            try
            {
                bigLogger.Log(99,instanceGUID + " Client with IP " + Sender.TCPClientIP + " port " + Sender.TCPClientPort + " exception on socket.");
                RemoveClientTCPFromList(Sender.TCPClientIP, Sender.TCPClientPort);
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "TCPServer_ClientException", ex.Message);
            }
        }

        private void TCPServer_Disconnected(BIGTCPClient Sender)
        {
            try
            {
                bigLogger.Log(99, instanceGUID + " Client disconnection from IP " + Sender.TCPClientIP + " port " + Sender.TCPClientPort);
                RemoveClientTCPFromList(Sender.TCPClientIP, Sender.TCPClientPort);
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "TCPServer_Disconnected", ex.Message);
            }
        }

        /// <summary>
        /// A new client is sent the setup info message, built from instanceGUID and name, right
        /// after it connects. Errors are logged under the tag "TCPServer_NewClientConnected".
        /// </summary>
        private void TCPServer_ClientConnected(BIGTCPClient Sender)
        {
            try
            {
                bigLogger.Log(99, instanceGUID + " Client connection from IP " + Sender.TCPClientIP + " port " + Sender.TCPClientPort);

                string strMessageToSend = MakeMessage.MakeSetupInfoMessage(instanceGUID, name);
                Sender.SendData(strMessageToSend, 0);
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, Name, "TCPServer_NewClientConnected", ex.Message);
            }
        }

        /// <summary>
        /// All three overloads register the address under this gateway's instanceGUID.
        /// </summary>
        protected void AddPeriodicalReadAddress(string Address, int ModbusRangeID, int PeriodicalReadAddressTimeout, int Priority, string ClientGUID, string ClientWebGUID)
        {
            AddPeriodicalReadAddress(instanceGUID, Address, ModbusRangeID, PeriodicalReadAddressTimeout, Priority, ClientGUID, ClientWebGUID);
        }

        /// <summary>
        /// Uses a PeriodicalReadAddressTimeout of 10.
        /// </summary>
        protected void AddPeriodicalReadAddress(string Address, int ModbusRangeID, int Priority, string ClientGUID, string ClientWebGUID)
        {
            AddPeriodicalReadAddress(instanceGUID, Address, ModbusRangeID, 10, Priority, ClientGUID, ClientWebGUID);
        }

        /// <summary>
        /// Uses ModbusRangeID -1 and a PeriodicalReadAddressTimeout of 10.
        /// </summary>
        protected void AddPeriodicalReadAddress(string Address, int Priority, string ClientGUID, string ClientWebGUID)
        {
            AddPeriodicalReadAddress(instanceGUID, Address, -1, 10, Priority, ClientGUID, ClientWebGUID);
        }



        #endregion
    }

}

/*
 * Reads and writes a gateway's settings, which come either from a SQL Server database or from an
 * in-memory XML settings document, as chosen by readSettingsFromDB. It also loads the per-address
 * work lists the gateway runs on. GetSettings returns the current settings as a Settings XML
 * string. ElaborateSettingsWriteSetup applies add, update and delete requests from such a
 * document, and in XML mode it then raises OnGatewaySettingsUpdated. LoadReadAndLogSettings first
 * empties the existing lists, then refreshes the flags through GetReadAndLogSettings, then
 * rebuilds the start-up reads, the logging, periodic-read, receive-check and ping lists from the
 * database, and finally purges deleted addresses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Timers;
using System.Xml;
using System.Xml.XPath;
using BIG.Shared.Classes;
using BIG.Database;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Base class to implement a generic gateway client
    /// </summary>
    public partial class BIGGatewayClient4FinalGateway
    {
        #region Protected Methods

        #region Get Settings Methods

        /// <summary>
        /// Gets all gateway settings or defaults (from the XML settings document or from the database)
        /// </summary>
        /// <returns>An XML list of Setting elements with name and value</returns>
        protected string GetSettings()
        {
            // The result is built by string concatenation, and it is always closed with
            // </Settings> at the end, even when the database read fails part way.
            string result = "<Settings>";
            // The first Setting always reports which source was used, so a caller can tell the two
            // modes apart.
            result += "<Setting Name=\"ReadSettingsFromDB\" Value=\"" + readSettingsFromDB.ToString() + "\"></Setting>";

            if (readSettingsFromDB)
            {
                // --- Load Connection string setting                    
                result += "<Setting Name=\"DBConnectionString\" Value=\"" + BIGGatewayServer.GetConnectionStringWithoutPassword(dbConnectionString) + "\"></Setting>";
                result += "<Setting Name=\"Host\" Value=\"" + Environment.MachineName + "\"></Setting>";
                SqlConnection conn = null;
                SqlDataReader dtr = null;
                try
                {
                    // In this path the connection and the reader are closed on success, and the
                    // finally block closes them again if an exception stopped the steps early.
                    conn = new SqlConnection(dbConnectionString);
                    conn.Open();

                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = conn;
                    cmd.CommandType = CommandType.Text;

                    // The table depends on the catalog named in the connection string, compared
                    // without regard to case: SETTINGS when the catalog is BIGGateways,
                    // GATEWAYS_SETTINGS otherwise. The write and delete paths below use the same
                    // rule.
                    if (ConnectionString.GetConnectionStringParameter("Initial Catalog", dbConnectionString).ToLower() == "BIGGateways".ToLower())
                    {
                        cmd.CommandText = "SELECT [NAME],[VALUE] FROM SETTINGS WHERE ID_GATEWAY=" + mDBID + ";";
                    }
                    else
                    {
                        cmd.CommandText = "SELECT [NAME],[VALUE] FROM GATEWAYS_SETTINGS WHERE ID_GATEWAY=" + mDBID + ";";
                    }
                    // Each row becomes one Setting element. The rows come back in whatever order
                    // the database returns them.
                    dtr = cmd.ExecuteReader();
                    if (dtr.HasRows)
                    {
                        while (dtr.Read())
                        {
                            // A row is skipped when either its name or its value is NULL, so only
                            // complete pairs are reported.
                            if (!(DBNull.Value.Equals(dtr["NAME"])) & !(DBNull.Value.Equals(dtr["VALUE"])))
                            {
                                // Both the name and the value pass through Conversion.StrToXML
                                // before they are placed inside the attribute quotes.
                                result += "<Setting Name=\"" + Conversion.StrToXML(dtr["NAME"].ToString()) + "\" Value=\"" + Conversion.StrToXML(dtr["VALUE"].ToString()) + "\"></Setting>";
                            }
                        }
                    }
                    dtr.Close();
                    conn.Close();
                }
                catch (Exception ex)
                {
                    // On failure only the message is logged, and the method still returns the
                    // settings gathered so far.
                    bigLogger.Log(Logger.LOG_ERROR, Name, "GetSettings (DB)", ex.Message);
                }
                finally
                {
                    if (dtr != null && !dtr.IsClosed)
                    {
                        dtr.Close();
                    }

                    if (conn != null && conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                }
            }
            else
            {
                // The XML path is tried only if the document holds at least one Parameters
                // element. Otherwise only the ReadSettingsFromDB entry is returned.
                if (settings.GetElementsByTagName("Parameters").Count > 0)
                {
                    XPathNavigator nav = settings.CreateNavigator();
                    XPathNodeIterator ni;
                    string xpath = "Settings//Gateway[@InstanceGUID='" + InstanceGUID + "']/Parameters";
                    ni = nav.Select(xpath);
                    // Only the first matching Parameters node is used, even if several Gateway
                    // elements share the same InstanceGUID.
                    if (ni.MoveNext())
                    {
                        // Each child node of Parameters becomes one setting: its name is the node
                        // name and its value is the node's string value.
                        XPathNodeIterator nx = ni.Current.SelectChildren(XPathNodeType.All);
                        if (nx.Count > 0)
                        {
                            while (nx.MoveNext())
                            {
                                XPathNavigator item = nx.Current;
                                result += "<Setting Name=\"" + Conversion.StrToXML(nx.Current.Name) + "\" Value=\"" + Conversion.StrToXML(nx.Current.Value) + "\"></Setting>";
                            }
                        }
                    }
                }
            }
            result += "</Settings>";
            return result;
        }

        /// <summary>
        /// Elaborates gateway settings like Insert, Update or Delete setting (on settings document or on database)
        /// </summary>
        /// <param name="Settings">XML document with the Setting elements to elaborate</param>
        protected bool ElaborateSettingsWriteSetup(XmlDocument Settings)
        {
            try
            {
                // Every Setting element anywhere in the supplied document is processed in document
                // order, so a later entry with the same name overrides an earlier one.
                XmlNodeList xnl = Settings.GetElementsByTagName("Setting");
                for (int x = 0; x < xnl.Count; x++)
                {
                    string setname = "";
                    string setvalue = "";
                    string setoperation = "";
                    try
                    {
                        // If an attribute is missing, Attributes[...] returns null and the access
                        // throws. The empty catch then leaves the variable as an empty string, so
                        // one malformed element does not stop the loop.
                        setname = xnl[x].Attributes["Name"].Value;
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        setvalue = xnl[x].Attributes["Value"].Value;
                    }
                    catch (Exception ex)
                    {
                    }
                    try
                    {
                        setoperation = xnl[x].Attributes["Operation"].Value;
                    }
                    catch (Exception ex)
                    {
                    }
                    // The operation match is case-sensitive. An empty or unknown Operation falls
                    // to default and the element is ignored.
                    switch (setoperation)
                    {
                        case "AddUpdate":
                            if (readSettingsFromDB)
                            {
                                // The table is chosen by the same catalog rule as in GetSettings.
                                // The row is keyed by ID_GATEWAY equal to mDBID plus the setting
                                // name.
                                if (ConnectionString.GetConnectionStringParameter("Initial Catalog", dbConnectionString).ToLower() == "BIGGateways".ToLower())
                                {
                                    // The bool returned by the database helper is not checked, so
                                    // this method still returns true even if the write did not
                                    // take effect.
                                    bool res = DB.SetDatabaseParameter(dbConnectionString, "SETTINGS",
                                        new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() },
                                        "NAME", setname, "VALUE", setvalue);
                                }
                                else
                                {
                                    bool res = DB.SetDatabaseParameter(dbConnectionString, "GATEWAYS_SETTINGS",
                                        new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() },
                                        "NAME", setname, "VALUE", setvalue);
                                }
                            }
                            else
                            {
                                XPathNavigator nav = settings.CreateNavigator();
                                XPathNodeIterator ni;
                                // The setting name is placed into the XPath as a child element
                                // name under this gateway's Parameters node.
                                string xpath = "Settings//Gateway[@InstanceGUID='" + instanceGUID + "']/Parameters/" + setname;
                                ni = nav.Select(xpath);
                                if (ni.MoveNext())
                                {
                                    // An existing element only has its value replaced. If several
                                    // match, only the first changes.
                                    ni.Current.SetValue(setvalue);
                                }
                                else
                                {
                                    XPathNodeIterator ni1;
                                    xpath = "Settings//Gateway[@InstanceGUID='" + instanceGUID + "']/Parameters";
                                    ni1 = nav.Select(xpath);
                                    if (ni1.MoveNext())
                                    {
                                        // When no element exists yet, a new child is appended to
                                        // the first Parameters node. If the gateway has no
                                        // Parameters node, nothing is added.
                                        ni1.Current.AppendChild("<" + setname + ">" + Conversion.StrToXML(setvalue) + "</" + setname + ">");
                                    }
                                }
                            }
                            break;
                        case "Delete":
                            if (readSettingsFromDB)
                            {
                                if (ConnectionString.GetConnectionStringParameter("Initial Catalog", dbConnectionString).ToLower() == "BIGGateways".ToLower())
                                {
                                    bool res = DB.DeleteDatabaseParameter(dbConnectionString, "SETTINGS",
                                        new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() },
                                        "NAME", setname);
                                }
                                else
                                {
                                    bool res = DB.DeleteDatabaseParameter(dbConnectionString, "GATEWAYS_SETTINGS",
                                        new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() },
                                        "NAME", setname);
                                }
                            }
                            else
                            {
                                XPathNavigator nav = settings.CreateNavigator();
                                XPathNodeIterator ni;
                                string xpath = "Settings//Gateway[@InstanceGUID='" + instanceGUID + "']/Parameters/" + setname;
                                ni = nav.Select(xpath);
                                if (ni.MoveNext())
                                {
                                    // DeleteSelf removes only the first matching element. A name
                                    // that does not exist is silently ignored.
                                    ni.Current.DeleteSelf();
                                }
                            }
                            break;
                        default:
                            break;

                    }
                }
                // In XML mode the listeners are notified once after all elements are processed,
                // with the Gateway node for this instance. This happens even if no element carried
                // a known operation. In database mode no event is raised.
                if (!readSettingsFromDB)
                {
                    XPathNavigator nav = settings.CreateNavigator();
                    XPathNodeIterator ni;
                    string xpath = "Settings//Gateway[@InstanceGUID='" + instanceGUID + "']";
                    ni = nav.Select(xpath);
                    if (ni.MoveNext())
                    {
                        if (OnGatewaySettingsUpdated != null)
                            OnGatewaySettingsUpdated(instanceGUID, ni.Current);
                    }
                }
                // It returns false only when an exception escapes the per-element attribute reads,
                // for example from the database or XPath calls. That exception is logged first.
                return true;
            }
            catch (Exception ex)
            {
                bigLogger.Log(Logger.LOG_ERROR, Name, "ElaborateSettingsWriteSetup", ex.Message);
                return false;
            }
        } 
        
        #endregion

        #region PeriodicalReadTimer and LogMeasurement Requested List methods

        /// <summary>
        /// Loads all gateway settings for periodical read timers and addresses to log
        /// </summary>
        protected void LoadReadAndLogSettings()
        {
            // The device-ping, periodic-read and receive-check lists are emptied before the
            // reload, so addresses that were removed do not survive into the new lists.
            ClearDevicesToPing();
            ClearAddressPeriodicalRead();
            ClearAddressCheckReceived();

            if (addressToReadOnStart != null)
            {
                addressToReadOnStart.Clear();
            }
            // Setting these lists to null after clearing them means the loader creates new ones
            // only when its queries return rows. With no rows they stay null.
            addressToReadOnStart = null;
            if (addressLogRequired != null)
            {
                addressLogRequired.Clear();
            }
            addressLogRequired = null;

            LoadReadAndLogSettings(instanceGUID);
        }


        /// <summary>
        /// Loads gateway settings (address read timers and addresses to log)
        /// </summary>
        /// <param name="InstanceGUID">Gateway unique identifier</param>
        private void LoadReadAndLogSettings(string InstanceGUID)
        {
            // Only the database mode loads these lists. In XML mode the lists stay as they were
            // left by the caller's clearing step.
            if (readSettingsFromDB)
            {
                SqlDataReader dtr = null;
                SqlCommand cmd;
                SqlConnection conn = null;
                try
                {
                    // The flags are refreshed before the lists are built. GetReadAndLogSettings
                    // catches its own errors, so a failure there does not stop the loading.
                    GetReadAndLogSettings();

                    conn = new SqlConnection(dbConnectionString);
                    conn.Open();

                    cmd = new SqlCommand();
                    cmd.Connection = conn;
                    cmd.CommandType = CommandType.Text;
                    // This single parameter is reused by every query below, because they all run
                    // on the same command object. A null instance id becomes an empty string.
                    cmd.Parameters.AddWithValue("@InstanceGUID", InstanceGUID ?? string.Empty);

                    cmd.CommandText = "SELECT [INSTANCEGUID],[ADDRESS],ISNULL([MODBUS_RANGE_ID],0) AS MODBUS_RANGE_ID FROM " +
                        "ADDRESSES WHERE DELETED=0 AND ACTIVE=1 AND " +
                        "INSTANCEGUID=@InstanceGUID AND " +
                        "SERVICEREAD=1;";
                    dtr = cmd.ExecuteReader();
                    if (dtr.HasRows)
                    {
                        // On a Modbus gateway only the first address of each MODBUS_RANGE_ID is
                        // queued, and the rest of that range is skipped. Rows with no range get
                        // key 0 through ISNULL and are each queued.
                        List<int> rangesToRead = new List<int>();
                        // The list is created only when the query returns rows. The additions are
                        // done under a lock on the list itself.
                        if (addressToReadOnStart == null)
                        {
                            addressToReadOnStart = new List<string>();
                        }
                        lock (addressToReadOnStart)
                        {
                            while (dtr.Read())
                            {
                                bool addAddr = true;
                                int rangeKey = Convert.ToInt32(dtr["MODBUS_RANGE_ID"]);
                                // On a Modbus gateway with range keys 5, 5 and 0 in that order,
                                // the first 5 is queued and recorded, the second 5 is skipped, and
                                // the 0 is queued. Other gateway kinds queue every row.
                                if (gatewayKind == GatewayKind.Modbus)
                                {
                                    // Se il registro Modbus è contenuto all'interno di un intervallo, 
                                    // leggo solo l'indirizzo del dispositivo Buildingautomation
                                    if (rangeKey > 0 && rangesToRead.Contains(rangeKey))
                                    {
                                        addAddr = false;
                                    }
                                    else
                                    {
                                        addAddr = true;
                                        rangesToRead.Add(rangeKey);
                                    }
                                }
                                if (addAddr)
                                {
                                    // Each entry is the joined address and instance id, followed
                                    // by "|" and the range key, so that a reader of the list can
                                    // recover the range key.
                                    addressToReadOnStart.Add(BIG.Static.BIG.AddressJoin(dtr["ADDRESS"].ToString(), dtr["INSTANCEGUID"].ToString()) + "|" + rangeKey);
                                }
                            }
                        }
                    }
                    dtr.Close();

                    // A new timer is created on each load and only wired to its handler here; it
                    // is not started in this method. The interval setting is read from
                    // GATEWAYS_SETTINGS as seconds, with 1 passed as the default, and multiplied
                    // by 1000 because Timer.Interval is in milliseconds. For example, a setting of
                    // 5 gives 5000.
                    timerAddressServiceRead = new Timer();
                    timerAddressServiceRead.Interval = (DB.GetDatabaseParameterAsInt(dbConnectionString, "GATEWAYS_SETTINGS",
                        new string[] { }, new string[] { }, "NAME", "AddressServiceRead_Interval", "VALUE", 1) * 1000);
                    timerAddressServiceRead.Elapsed += TimerAddressServiceRead_Elapsed;

                    // The outer joins keep addresses that have no tree node or device, in which
                    // case those columns come back NULL. The columns listed here are what
                    // BIGAddressLogRequired reads from the current row.
                    cmd.CommandText = "SELECT ADDRESSES.[INSTANCEGUID],[ADDRESS],[LASTVALUE],[LASTVALUE_TIMESTAMP],[LOG_ON_VALUE_MIN_CHANGE],[LOG_ON_SECONDS_ELAPSED],ADDRESSES.NAME,DEVICES.[PHYSICAL_ADDRESS],DEVICES.DESCRIPTION,ADDRESSES.ID_DEVICE_KIND,TREENODES.FULL_NAME " +
                        "FROM ADDRESSES " +
                        "LEFT OUTER JOIN TREENODES ON TREENODES.[ID_ADDRESS]=ADDRESSES.ID " +
                        "LEFT OUTER JOIN ADDRESSES_DEVICES ON ADDRESSES_DEVICES.[ID_ADDRESS]=ADDRESSES.ID " +
                        "LEFT OUTER JOIN DEVICES ON DEVICES.ID=ADDRESSES_DEVICES.ID_DEVICE " +
                        "WHERE DELETED=0 AND ADDRESSES.ACTIVE=1 AND ADDRESSES.INSTANCEGUID=@InstanceGUID" +
                        " AND LOGREQUIRED=1;";
                    dtr = cmd.ExecuteReader();
                    if (dtr.HasRows)
                    {
                        if (addressLogRequired == null)
                        {
                            addressLogRequired = new List<BIGAddressLogRequired>();
                        }
                        while (dtr.Read())
                        {
                            // The reader is passed by reference so that each object reads the
                            // current row. There is one entry per row, so an address linked to
                            // several devices or tree nodes can appear more than once.
                            addressLogRequired.Add(new BIGAddressLogRequired(ref dtr));
                        }
                    }
                    dtr.Close();

                    // The query returns only rows where at least one of the two intervals is
                    // positive. It is ordered by range, then by interval, so the rows of one range
                    // are processed together.
                    cmd.CommandText = "SELECT ADDRESSES.[INSTANCEGUID],ADDRESSES.[ADDRESS],ISNULL([READINTERVAL],0) AS READINTERVAL," +
                        "ISNULL([AUTOMATIC_READINTERVAL],0) AS AUTOMATIC_READINTERVAL," +
                        "ISNULL([ID_MODBUS_MEMORY_ADDRESS],0) AS MODBUS_RANGE_ID " +
                        "FROM ADDRESSES " +
                        " LEFT JOIN [MODBUS_MEMORY_ADDRESS_RANGES] ON ADDRESSES.ID = [MODBUS_MEMORY_ADDRESS_RANGES].ID_ADDRESS " +
                        "WHERE DELETED=0 AND ADDRESSES.ACTIVE=1 AND ADDRESSES.INSTANCEGUID=@InstanceGUID" +
                        " AND (ISNULL([READINTERVAL],0)>0 OR ISNULL([AUTOMATIC_READINTERVAL],0)>0) " +
                        "ORDER BY ISNULL([MODBUS_RANGE_ID],0),ISNULL([READINTERVAL],0),ISNULL([AUTOMATIC_READINTERVAL],0);";
                    dtr = cmd.ExecuteReader();
                    if (dtr.HasRows)
                    {
                        if (addressToReadPeriodical == null)
                        {
                            addressToReadPeriodical = new List<BIGAddressReadTimer>();
                        }
                        while (dtr.Read())
                        {
                            int readIntervalAddress = Convert.ToInt32(dtr["READINTERVAL"]);
                            int readIntervalAutomatic = Convert.ToInt32(dtr["AUTOMATIC_READINTERVAL"]);
                            // The effective interval is the smaller positive one. For example, a
                            // manual interval of 30 and an automatic interval of 10 give 10. A
                            // manual 0 with an automatic 20 gives 20. An automatic 0 keeps the
                            // manual value.
                            if (readIntervalAutomatic > 0 && readIntervalAddress > 0)
                            {
                                readIntervalAddress = Math.Min(readIntervalAutomatic, readIntervalAddress);
                            }
                            else if (readIntervalAutomatic > 0)
                            {
                                readIntervalAddress = readIntervalAutomatic;
                            }
                            int rangeID = Convert.ToInt32(dtr["MODBUS_RANGE_ID"]);
                            // Non-Modbus gateways get one timer per row, and each timer's read
                            // requests are sent to OnAddressReadRequest.
                            if (gatewayKind != GatewayKind.Modbus)
                            {
                                BIGAddressReadTimer addr = new BIGAddressReadTimer(ref bigLogger, dtr["INSTANCEGUID"].ToString(), dtr["ADDRESS"].ToString(), readIntervalAddress);
                                addr.ModbusRangeID = rangeID;
                                addr.OnAddressReadRequest += OnAddressReadRequest;
                                addressToReadPeriodical.Add(addr);
                            }
                            else
                            {
                                // Se il registro Modbus è contenuto all'interno di un intervallo, 
                                // leggo solo l'indirizzo del dispositivo Buildingautomation
                                int addrIndex = addressToReadPeriodical.FindIndex(
                                    delegate (BIGAddressReadTimer address)
                                    {
                                        // A range ID of 0 never matches, so a Modbus register
                                        // outside any range always gets its own timer.
                                        return (address != null) && (rangeID > 0) && (address.ModbusRangeID == rangeID);
                                    });
                                if (addrIndex < 0)
                                {
                                    BIGAddressReadTimer addr = new BIGAddressReadTimer(ref bigLogger, dtr["INSTANCEGUID"].ToString(), dtr["ADDRESS"].ToString(), readIntervalAddress);
                                    addr.ModbusRangeID = rangeID;
                                    addr.OnAddressReadRequest += OnAddressReadRequest;
                                    addressToReadPeriodical.Add(addr);
                                }
                                else
                                {
                                    // Later rows of the same range only shorten the interval of
                                    // the timer already kept. For example, intervals of 60 and
                                    // then 15 for range 3 leave one timer at 15.
                                    if (readIntervalAddress < addressToReadPeriodical[addrIndex].TimerInterval)
                                    {
                                        addressToReadPeriodical[addrIndex].TimerInterval = readIntervalAddress;
                                    }
                                }
                            }
                        }
                    }
                    dtr.Close();

                    cmd.CommandText = "SELECT ADDRESSES.INSTANCEGUID, ADDRESSES.ADDRESS, TREENODES.FULL_NAME, ADDRESSES.CHECK_RECEIVED_SAME_VALUE,ADDRESSES.TIMESTAMP_LAST_VALUE_NOT_CHANGED,ADDRESSES.LASTVALUE_TIMESTAMP, ADDRESSES.LASTVALUE, ADDRESSES.MAX_NOT_RECEIVED_TIME, ADDRESSES.NOT_RECEIVED_NOTIFICATION FROM ADDRESSES " +
                        "INNER JOIN TREENODES ON TREENODES.ID_ADDRESS = ADDRESSES.ID " +
                        " WHERE ADDRESSES.DELETED=0 AND ADDRESSES.ACTIVE=1 AND ADDRESSES.INSTANCEGUID=@InstanceGUID" +
                        " AND ISNULL(ADDRESSES.MAX_NOT_RECEIVED_TIME,0)>0 ";
                    dtr = cmd.ExecuteReader();
                    if (dtr.HasRows)
                    {
                        // A single BIGQuery is created only when there is at least one address to
                        // watch, and it is shared by reference with every check object.
                        bigQuery = new BIGQuery(ref bigLogger, dbConnectionString);
                        if (addressCheckReceived == null)
                        {
                            addressCheckReceived = new List<BIGAddressCheckReceived>();
                        }
                        while (dtr.Read())
                        {
                            // With no last timestamp, the first timer waits the full
                            // MAX_NOT_RECEIVED_TIME in seconds.
                            double timerinterval = Convert.ToDouble(dtr["MAX_NOT_RECEIVED_TIME"].ToString());
                            if (!DBNull.Value.Equals(dtr["LASTVALUE_TIMESTAMP"]))
                            {
                                // Otherwise the first wait is the time left until the last value
                                // plus the allowed gap, but never less than 60 seconds. For
                                // example, a value 100 s ago with a 300 s limit gives 200. A value
                                // 400 s ago gives -100, which becomes 60.
                                timerinterval = Math.Max((Convert.ToDateTime(dtr["LASTVALUE_TIMESTAMP"], BIG.Static.BIG.ITCultureInfo()).AddSeconds(Convert.ToInt32(dtr["MAX_NOT_RECEIVED_TIME"].ToString())) - DateTime.Now).TotalSeconds, 60);
                            }
                            // The full MAX_NOT_RECEIVED_TIME is passed on separately from the
                            // first wait. When TIMESTAMP_LAST_VALUE_NOT_CHANGED is NULL, the
                            // current time is used in its place.
                            BIGAddressCheckReceived addrCheck = new BIGAddressCheckReceived(
                                ref bigQuery, ref bigLogger,
                                dtr["INSTANCEGUID"].ToString(),
                                dtr["ADDRESS"].ToString(),
                                dtr["FULL_NAME"].ToString(),
                                !DBNull.Value.Equals(dtr["TIMESTAMP_LAST_VALUE_NOT_CHANGED"]) ? Convert.ToDateTime(dtr["TIMESTAMP_LAST_VALUE_NOT_CHANGED"], BIG.Static.BIG.ITCultureInfo()) : DateTime.Now,
                                dtr["LASTVALUE"].ToString(),
                                timerinterval,
                                Convert.ToDouble(dtr["MAX_NOT_RECEIVED_TIME"].ToString()),
                                Conversion.GetBoolFromObjectValue(dtr["CHECK_RECEIVED_SAME_VALUE"].ToString()),
                                dtr["NOT_RECEIVED_NOTIFICATION"].ToString());
                            // The receive timer always starts. The unchanged-value timer starts
                            // only for addresses flagged CHECK_RECEIVED_SAME_VALUE.
                            addrCheck.TimerValueReceivedStart();
                            if (addrCheck.CheckSameValueReceived)
                            {
                                addrCheck.TimerValueChangedStart();
                            }
                            addressCheckReceived.Add(addrCheck);
                        }
                    }
                    dtr.Close();

                    cmd.CommandText = "SELECT PHYSICAL_ADDRESS,PING_DELAY FROM DEVICES WHERE ENABLE_PING=1 AND INSTANCEGUID=@InstanceGUID;";
                    dtr = cmd.ExecuteReader();
                    if (dtr.HasRows)
                    {
                        if (devicesToPing == null)
                        {
                            devicesToPing = new List<BIGDevicePing>();
                        }
                        while (dtr.Read())
                        {
                            int delay = Convert.ToInt32(dtr["PING_DELAY"]);
                            // Each ping-enabled device gets its own object built from its
                            // PING_DELAY, and its ping requests go to OnDevicePingRequest.
                            BIGDevicePing devPing = new BIGDevicePing(ref bigLogger, dtr["PHYSICAL_ADDRESS"].ToString(), delay);
                            devPing.OnDevicePingRequest += OnDevicePingRequest;
                            devicesToPing.Add(devPing);
                        }
                    }
                    dtr.Close();

                    // Delete marked deleted address inside database
                    cmd.CommandText = "DELETE FROM ADDRESSES WHERE DELETED=1 AND INSTANCEGUID=@InstanceGUID;";
                    cmd.ExecuteNonQuery();
                    // Mark updated = 0 to row updated = 1
                    cmd.CommandText = "UPDATE ADDRESSES SET UPDATED=0 WHERE UPDATED=1 AND INSTANCEGUID=@InstanceGUID;";
                    cmd.ExecuteNonQuery();

                    conn.Close();
                }
                catch (Exception ex)
                {
                    bigLogger.Log(Logger.LOG_ERROR, Name, "LoadReadAndLogSettings", ex.Message);
                }
                finally
                {
                    // Close is called again here. Closing an already closed SqlDataReader or
                    // SqlConnection has no effect, so the success path and the error path share
                    // this cleanup.
                    if (dtr != null)
                        dtr.Close();
                    if (conn != null)
                        conn.Close();
                }
            }
        }

        /// <summary>
        /// Gets flags to log all telegrams and start periodical reads 
        /// </summary>
        protected void GetReadAndLogSettings()
        {
            try
            {
                // Only database mode refreshes these flags. In XML mode they keep their current
                // values. The last argument of each call is the value used when the setting is
                // absent: false for logging all telegrams, true for the other two.
                if (readSettingsFromDB)
                {
                    logAllTelegrams = DB.GetDatabaseParameterAsBool(dbConnectionString, "GATEWAYS_SETTINGS",
                        new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() },
                        "NAME", "LogAllTelegrams", "VALUE", false);
                    makePeriodicalRead = DB.GetDatabaseParameterAsBool(dbConnectionString, "GATEWAYS_SETTINGS",
                        new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() },
                        "NAME", "MakePeriodicalRead", "VALUE", true);
                    // Turning periodic reads off stops the running timers straight away. Turning
                    // them back on does not start anything here.
                    if (!makePeriodicalRead)
                    {
                        StopPeriodicalReadTimers();
                    }
                    savePeriodicalReadRequestInCommandsHistory = DB.GetDatabaseParameterAsBool(dbConnectionString, "GATEWAYS_SETTINGS",
                        new string[] { "ID_GATEWAY" }, new string[] { mDBID.ToString() },
                        "NAME", "SavePeriodicalReadRequestInCommandsHistory", "VALUE", true);
                    // The three flags are written in upper case at the error log level, so the
                    // line is recorded whenever errors are logged.
                    bigLogger.Log(Logger.LOG_ERROR,"GetReadAndLogSettings: logAllTelegrams=" + logAllTelegrams.ToString().ToUpper() +
                        " - makePeriodicalRead=" + makePeriodicalRead.ToString().ToUpper() +
                        " - savePeriodicalReadRequestInCommandsHistory=" + savePeriodicalReadRequestInCommandsHistory.ToString().ToUpper());
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(Logger.LOG_ERROR, Name, "GetReadAndLogSettings", ex.Message);
            }
        }    

        #endregion
        #endregion
    }
}

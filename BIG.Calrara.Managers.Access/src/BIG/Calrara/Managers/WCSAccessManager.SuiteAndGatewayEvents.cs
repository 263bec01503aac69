/*
 * Handles a suite access result by forcing or clearing a simulated card-inserted state on the
 * holder devices of the reservation's rooms, and keeps per-gateway worker threads in step with
 * gateway connection events. WriteCardInsertedSimulationToSuiteRoomAddress queries the holders for
 * the reservation and chooses the devices to change from the access result. It stores that choice
 * in DEVICES.INSERTEDCARD_SIMULATION and sends the matching values through bigSrv3. It also adds
 * the affected devices' access-code addresses to ignoreAccessAddresses and restarts
 * timerIgnoreAddressesSuite. The gateway handlers start an empty-on-startup or polling thread for
 * a known gateway, or abort and remove that gateway's entries from the three thread lists. The two
 * loaders copy SETTINGS values into fields used elsewhere in the class.
 */
using BIG.Database.Classes;
using BIG.Calrara.Managers.AcccessManager.Models;
using BIG.Calrara.Managers.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIGServer3;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Timers;

namespace BIG.Calrara.Managers
{
    public partial class WCSAccessManager
    {
        /// <summary>
        /// Scrittura della simulazione di card inserted sulla suite a cui l'utente fa accesso per uscire con successo dalla suite
        /// </summary>
        private void WriteCardInsertedSimulationToSuiteRoomAddress(BIGDeviceDB Device, int IDSuiteReservation, MelvetoWCS_AccessControlResult AccessResult)
        {
            //riparto con il conteggio
            if (timerIgnoreAddressesSuite != null)
            {
                // Stopping the countdown here means it restarts from a fresh interval further
                // down, but only if there are bus writes to send; with no writes the timer stays
                // stopped.
                timerIgnoreAddressesSuite.Stop();
            }

            // One connection and one command object serve every query and update below, and the
            // finally block closes the reader and the connection on every path.
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader reader = null;
            List<string> log = new List<string>();
            try
            {
                conn.ConnectionString = this.bigQuery.ConnectionString;
                cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                conn.Open();

                // Distinct IDs of the holder devices whose access-code addresses end up in
                // ignoreAccessAddresses; the failed-exit path further down may clear it so that
                // only the triggering device is added.
                List<int> lstRetAffectedDevices = new List<int>();

                //in caso di ingresso senza abbinamento card-telecomando pulisco lo stato tutti gli holder interessati
                if (AccessResult == MelvetoWCS_AccessControlResult.CheckOutNoCardNoRxRemote60)
                {
                    // The triggering device's own flag is reset first so that the select below,
                    // which keeps only rows with INSERTEDCARD_SIMULATION=0, can return it again.
                    cmd.CommandText = String.Format("UPDATE DEVICES SET INSERTEDCARD_SIMULATION=0 WHERE ID={0}", Device.ID);
                    cmd.ExecuteNonQuery();

                    // The inner query groups the reservation's holders of type
                    // idMelvetoHolderDevice and counts their HolderPID_AccessType1..7 addresses
                    // whose last value is '1'. The outer query keeps holders with a count of 0 and
                    // returns each one's HolderPID_CardInserted address. For example, a holder
                    // with all access types '0' or NULL is returned, while one with
                    // AccessType3='1' is not.
                    cmd.CommandText = String.Format(@"SELECT DISTINCT TDevice.ID,[INSTANCEGUID],[ADDRESS] 
                                            FROM (
                                                SELECT 
                                                    DEVICES.ID, 
                                                    DEVICES.ID_MELVETO_DEVICE, 
                                                    SUM(case when ISNULL(ADDRESSES.LASTVALUE, '0') = '1' then 1 else 0 end) AS AccessType,
                                                    ISNULL(INSERTEDCARD_SIMULATION,0) AS INSERTEDCARD_SIMULATION
                                                FROM [ENVIRONMENT_CUSTOMERS]
                                                    INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT =[ENVIRONMENT_CUSTOMERS].ID_ENVIRONMENT
                                                    INNER JOIN DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE 
                                                        AND DEVICES.ID_MELVETO_DEVICE = {0}
                                                    INNER JOIN ADDRESSES_DEVICES ON DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE
                                                    INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS
                                                    INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION 
                                                        AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = DEVICES.ID_MELVETO_DEVICE 
                                                        AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1
                                                WHERE ID_SUITE_RESERVATION = {1} 
                                                    AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] LIKE 'HolderPID_AccessType[1-7]'
                                                GROUP BY DEVICES.ID, DEVICES.ID_MELVETO_DEVICE, INSERTEDCARD_SIMULATION
                                        ) AS TDevice
                                            INNER JOIN ADDRESSES_DEVICES ON TDevice.ID = ADDRESSES_DEVICES.ID_DEVICE 
                                                AND TDevice.ID = ADDRESSES_DEVICES.ID_DEVICE
                                            INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS
                                            INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION 
                                                AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = TDevice.ID_MELVETO_DEVICE AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1
                                            WHERE AccessType = 0 
                                                AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '{2}' AND INSERTEDCARD_SIMULATION=0",
                    idMelvetoHolderDevice, IDSuiteReservation, "HolderPID_CardInserted");
                }
                else
                {
                    //Preventivamente valido che siano zero gli holder per i quali non c'è accesso e che non sono in INSERTEDCARD_SIMULATION
                    cmd.CommandText = String.Format(@"SELECT DISTINCT TDevice.ID,[INSTANCEGUID],[ADDRESS] 
                                            FROM (
                                                SELECT 
                                                    ID,
                                                    ID_MELVETO_DEVICE, 
                                                    SUM(case when AccessType = '1' then 1 else 0 end) AS AccessType, 
                                                    SimulateCardinserted 
                                                FROM (
                                                    SELECT DISTINCT 
                                                        DEVICES.ID, 
                                                        DEVICES.ID_MELVETO_DEVICE, 
                                                        ISNULL(ADDRESSES.LASTVALUE, '0') AS AccessType, 
                                                        ISNULL(INSERTEDCARD_SIMULATION,0) AS SimulateCardinserted
                                                    FROM [ENVIRONMENT_CUSTOMERS]
                                                        INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT =[ENVIRONMENT_CUSTOMERS].ID_ENVIRONMENT
                                                        INNER JOIN DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE AND DEVICES.ID_MELVETO_DEVICE = {0}
                                                        INNER JOIN ADDRESSES_DEVICES ON DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE
                                                        INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS
                                                        INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION 
                                                            AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = DEVICES.ID_MELVETO_DEVICE 
                                                            AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1
                                                    WHERE ID_SUITE_RESERVATION = {1} 
                                                        AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] LIKE 'HolderPID_AccessType[1-7]'
                                                ) TAddresses
                                                GROUP BY ID, ID_MELVETO_DEVICE, SimulateCardinserted
                                            ) AS TDevice
                                                INNER JOIN ADDRESSES_DEVICES ON TDevice.ID = ADDRESSES_DEVICES.ID_DEVICE 
                                                    AND TDevice.ID = ADDRESSES_DEVICES.ID_DEVICE
                                                INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS
                                                INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION 
                                                    AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = TDevice.ID_MELVETO_DEVICE 
                                                    AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1
                                            WHERE (AccessType=0 OR (AccessType=1 AND SimulateCardinserted=1)) 
                                                AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = '{2}'",
                    idMelvetoHolderDevice, IDSuiteReservation, "HolderPID_CardInserted");
                }

                // The full query text is logged at BIG_LOG_ERROR level on every call, under the
                // name GetSuiteAddressSForCardInsertedSimulation.
                if (bigLogger != null)
                {
                    bigLogger.Log((int)BIG.Shared.Classes.LogLevel.BIG_LOG_ERROR, GetType().Name, "GetSuiteAddressSForCardInsertedSimulation", cmd.CommandText);
                }
                // In the non-60 branch, the inner DISTINCT collapses equal last values, so the
                // summed AccessType per device is 0 or 1. That branch returns holders with no
                // access type set, and holders with one set that are already flagged as simulated.
                reader = cmd.ExecuteReader();
                // With no rows, no flag changes, no bus write is sent and the timer stays stopped;
                // only the reader is closed.
                if (reader.HasRows)
                {
                    // addresses and idDevices are parallel lists: the same index always comes from
                    // the same row, and the exit check further down relies on that.
                    List<string> addresses = new List<string>();
                    List<int> idDevices = new List<int>();
                    // DEVICES updates are queued and run only after the reader is closed, because
                    // the open reader holds the shared command and connection.
                    List<string> lstQueryToExecute = new List<string>();
                    // Entries have the form part|part|value and are split into three positional
                    // arguments for bigSrv3.Write. The Contains checks keep each string only once.
                    List<string> lstAddressingToExecute = new List<string>();
                    while (reader.Read())
                    {
                        // Rows with a NULL INSTANCEGUID or ADDRESS are skipped entirely, so their
                        // device also stays out of lstRetAffectedDevices.
                        if (!System.DBNull.Value.Equals(reader["INSTANCEGUID"]) && !System.DBNull.Value.Equals(reader["ADDRESS"]))
                        {
                            int idDeviceAffected = Convert.ToInt32(reader["ID"]);

                            if (AccessResult == MelvetoWCS_AccessControlResult.CheckOutNoCardNoRxRemote60)
                            {
                                // On a check-out with no card and no remote, every returned holder
                                // is flagged as simulated and its card-inserted address gets value
                                // 1.
                                lstQueryToExecute.Add("UPDATE DEVICES SET INSERTEDCARD_SIMULATION=1 WHERE ID=" + idDeviceAffected.ToString());
                                string commandToExec = Convert.ToString(reader["INSTANCEGUID"]) + "|" + Convert.ToString(reader["ADDRESS"]) + "|1";

                                if (!lstAddressingToExecute.Contains(commandToExec))
                                {
                                    lstAddressingToExecute.Add(commandToExec);
                                }
                            }
                            else
                            {
                                // For other results nothing is queued yet, because the choice
                                // depends on the room count checked after the loop. For results
                                // other than UnlockByCardRemote40, these lists are not used again,
                                // but the devices still reach the ignore list.
                                idDevices.Add(idDeviceAffected);
                                addresses.Add(BIG.Static.BIG.AddressJoin(Convert.ToString(reader["ADDRESS"]), Convert.ToString(reader["INSTANCEGUID"])));
                            }

                            // A device can come back in several rows if it has more than one
                            // matching address, so duplicates are filtered here.
                            if (!lstRetAffectedDevices.Contains(idDeviceAffected))
                            {
                                lstRetAffectedDevices.Add(idDeviceAffected);
                            }
                        }
                    }
                    // The reader must be closed before the same command runs the count and the
                    // queued updates.
                    reader.Close();

                    //in caso di uscita con successo valido se tutti i telecomandi sono registrati sulle camere del cliente uscente dalla suite
                    if (AccessResult == MelvetoWCS_AccessControlResult.UnlockByCardRemote40)
                    {
                        // Counts the ENVIRONMENT_SUITE rows that map a room of this reservation to
                        // the suite environment of the reservation row whose ID is
                        // IDSuiteReservation, which gives the number of rooms that must be
                        // covered.
                        cmd.CommandText = "SELECT COUNT(ENVIRONMENT_SUITE.ID) FROM ENVIRONMENT_SUITE INNER JOIN [ENVIRONMENT_CUSTOMERS] ON [ENVIRONMENT_CUSTOMERS].[ID_ENVIRONMENT]=ENVIRONMENT_SUITE.ROOM_ID AND [ENVIRONMENT_CUSTOMERS].ID_SUITE_RESERVATION=" + IDSuiteReservation.ToString() + " INNER JOIN [ENVIRONMENT_CUSTOMERS] resSuite ON ENVIRONMENT_SUITE.SUITE_ID=resSuite.ID_ENVIRONMENT AND resSuite.ID=" + IDSuiteReservation.ToString();

                        int numRoomToDeviceCustomerMapping = Convert.ToInt32(cmd.ExecuteScalar());
                        // The exit counts as complete only when the number of returned addresses
                        // equals that room count. For example, 3 mapped rooms with 3 addresses
                        // clear all three, while 2 of 3 takes the else path.
                        if (addresses.Count == numRoomToDeviceCustomerMapping)
                        {
                            //uscita allo stesso stato con successo (stesso cliente fa ok su tutta la suite) predispongo la pulizia
                            for (int k = 0; k < addresses.Count; k++)
                            {
                                // The duplicate check compares whole statement strings, so each
                                // device's reset is queued once.
                                if (!lstQueryToExecute.Contains("UPDATE DEVICES SET INSERTEDCARD_SIMULATION=0 WHERE ID=" + idDevices[k].ToString()))
                                {
                                    lstQueryToExecute.Add("UPDATE DEVICES SET INSERTEDCARD_SIMULATION=0 WHERE ID=" + idDevices[k].ToString());
                                }
                                //setto nel dictionary l'indirizzamento ETS da utilizzare
                                string instanceGUID = null;
                                string accessCode = null;
                                // Splits the string joined in the read loop back into two parts,
                                // which are then reassembled with value 0 to clear the
                                // card-inserted state.
                                BIG.Static.BIG.AddressSplit(addresses[k], out instanceGUID, out accessCode);
                                string commandToExec = accessCode + "|" + instanceGUID + "|0";

                                if (!lstAddressingToExecute.Contains(commandToExec))
                                {
                                    lstAddressingToExecute.Add(commandToExec);
                                }
                            }
                        }
                        else
                        {
                            // On an incomplete exit, only the triggering device's own
                            // HolderPID_CardInserted address is looked up, returned as
                            // INSTANCEGUID + '_' + ADDRESS.
                            cmd.CommandText = "SELECT [INSTANCEGUID]+'_'+[ADDRESS] FROM ADDRESSES INNER JOIN ADDRESSES_DEVICES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS AND ID_DEVICE=" + Device.ID.ToString() +
                                " INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION=ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION" +
                                " AND MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND=ADDRESSES.ID_DEVICE_KIND AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1" +
                                " WHERE MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION]='HolderPID_CardInserted';";

                            // ExecuteScalar returns null when no row matches; in that case nothing
                            // is queued for the device, and the affected list keeps what the read
                            // loop collected.
                            Object obj = cmd.ExecuteScalar();
                            if (obj != null)
                            {
                                lstQueryToExecute.Add("UPDATE DEVICES SET INSERTEDCARD_SIMULATION=1 WHERE ID=" + Device.ID.ToString());
                                string instanceGUID = null;
                                string accessCode = null;
                                BIG.Static.BIG.AddressSplit(obj.ToString(), out instanceGUID, out accessCode);
                                string commandToExec = accessCode + "|" + instanceGUID + "|1";

                                //set di inserted card a 1
                                if (!lstAddressingToExecute.Contains(commandToExec))
                                {
                                    lstAddressingToExecute.Add(commandToExec);
                                }
                                // After clearing, only the triggering device's access code is
                                // ignored, and it is added directly instead of through the DEVICES
                                // lookup below.
                                lstRetAffectedDevices.Clear();
                                ignoreAccessAddresses.Add(BIG.Static.BIG.AddressJoin(Device.AccessCode, Device.InstanceGUID));
                            }
                        }
                    }
                    //eseguo gli update sul database
                    for (int i = 0; i < lstQueryToExecute.Count; i++)
                    {
                        // The queued updates run one by one in queue order on the same connection,
                        // with no transaction around them.
                        cmd.CommandText = lstQueryToExecute[i];
                        cmd.ExecuteNonQuery();
                    }

                    //gestisco gli indirizzi da impostare nello stato
                    if (lstRetAffectedDevices.Count > 0)
                    {
                        // Builds a comma-separated ID list, for example [12, 15, 20] becomes
                        // "12,15,20". The list is never empty here, so the IN clause always has
                        // values.
                        string idDevStr = "";
                        for (int i = 0; i < lstRetAffectedDevices.Count; i++)
                        {
                            if (idDevStr.Length > 0)
                            {
                                idDevStr += ",";
                            }
                            idDevStr += lstRetAffectedDevices[i].ToString();
                        }

                        // Reads each affected device's own INSTANCEGUID and ACCESS_CODE, not the
                        // card-inserted address, for the ignore list.
                        cmd.CommandText = "SELECT INSTANCEGUID,ACCESS_CODE FROM DEVICES WHERE ID IN (" + idDevStr + ")";
                        reader = cmd.ExecuteReader();
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                if (!System.DBNull.Value.Equals(reader["INSTANCEGUID"]) && !System.DBNull.Value.Equals(reader["ACCESS_CODE"]))
                                {
                                    // Rows with either value NULL are left out of
                                    // ignoreAccessAddresses.
                                    ignoreAccessAddresses.Add(BIG.Static.BIG.AddressJoin(Convert.ToString(reader["ACCESS_CODE"]), Convert.ToString(reader["INSTANCEGUID"])));
                                }
                            }
                            // If there were no rows, the reader stays open until the finally block
                            // closes it.
                            reader.Close();
                        }
                    }

                    if (lstAddressingToExecute.Count > 0)
                    {
                        // The interval grows by one second per write on top of the configured
                        // seconds. For example, 2 writes with ignoreSuiteAccessCodeTelegramSeconds
                        // = 5 give 2*1000 + 5*1000 = 7000 ms.
                        timerIgnoreAddressesSuite.Interval = lstAddressingToExecute.Count * 1000 + ignoreSuiteAccessCodeTelegramSeconds * 1000;
                        // The timer starts before the writes are sent, so its interval also covers
                        // the time spent sending them.
                        timerIgnoreAddressesSuite.Start();
                        long Err;
                        for (int i = 0; i < lstAddressingToExecute.Count; i++)
                        {
                            string[] splitter = lstAddressingToExecute[i].Split('|');
                            // The fourth argument grows by 5 for each write (0, 5, 10, …), and the
                            // Err value that comes back is not inspected.
                            bigSrv3.Write(splitter[0], splitter[1], splitter[2], i * 5, out Err);
                        }
                    }
                    // Dropping the list only releases it; every write has already been handed to
                    // bigSrv3.
                    lstAddressingToExecute.Clear();
                    lstAddressingToExecute = null;
                }
                else
                {
                    // This closes the reader from the first select when it returned no rows.
                    reader.Close();
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged. Updates and bus writes already executed
                // are not undone, and the ignore list keeps what was added.
                log.Clear();
                if (bigLogger != null)
                {
                    bigLogger.Log((int)BIG.Shared.Classes.LogLevel.BIG_LOG_ERROR, GetType().Name, "GetSuiteAddressSForCardInsertedSimulation", ex.Message);
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                // Closes the connection here if an exception skipped the normal Close call.
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Tears down a gateway's worker threads when its connection is disabled. For each of the
        /// three thread lists, the entry for the gateway is aborted if still alive and then
        /// removed.
        /// </summary>
        public void OnEventGatewayConnectionNotEnabled(string InstanceGUID)
        {
            // Calls carrying this fixed GUID are ignored, as the inline note says.
            if (InstanceGUID != "11111111-1111-1111-1111-111111111111") //interfaccia non idonea alla gestione del servizio
            {
                try
                {
                    if (threadSuiteSynchOnStartup != null)
                    {
                        if (threadSuiteSynchOnStartup.Count > 0)
                        {
                            // FindIndex returns the first match, so only one entry per list is
                            // removed for each call.
                            int indUp = threadSuiteSynchOnStartup.FindIndex(thread => thread.InstanceGUID == InstanceGUID);
                            if (indUp > -1)
                            {
                                try
                                {
                                    if (threadSuiteSynchOnStartup[indUp].Thread.IsAlive)
                                    {
                                        // Any exception from the alive check or the abort is
                                        // swallowed, so the entry is removed from the list
                                        // regardless.
                                        threadSuiteSynchOnStartup[indUp].Thread.Abort();
                                    }
                                }
                                catch { }
                                threadSuiteSynchOnStartup.RemoveAt(indUp);
                            }
                        }
                    }

                    if (threadEmptyOnStartup != null)
                    {
                        if (threadEmptyOnStartup.Count > 0)
                        {
                            // Same abort-and-remove pattern as above, applied to the
                            // empty-on-startup threads.
                            int indUp = threadEmptyOnStartup.FindIndex(thread => thread.InstanceGUID == InstanceGUID);
                            if (indUp > -1)
                            {
                                try
                                {
                                    if (threadEmptyOnStartup[indUp].Thread.IsAlive)
                                    {
                                        threadEmptyOnStartup[indUp].Thread.Abort();
                                    }
                                }
                                catch { }
                                threadEmptyOnStartup.RemoveAt(indUp);
                            }
                        }
                    }

                    if (threadPolling != null)
                    {
                        if (threadPolling.Count > 0)
                        {
                            // Same pattern again for the polling threads; an absent GUID leaves
                            // the list untouched.
                            int indUp = threadPolling.FindIndex(thread => thread.InstanceGUID == InstanceGUID);
                            if (indUp > -1)
                            {
                                try
                                {
                                    if (threadPolling[indUp].Thread.IsAlive)
                                    {
                                        threadPolling[indUp].Thread.Abort();
                                    }
                                }
                                catch { }
                                threadPolling.RemoveAt(indUp);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // bigLogger is used here without the null check the card-inserted method
                    // applies.
                    bigLogger.Log((int)BIG.Shared.Classes.LogLevel.BIG_LOG_ERROR, GetType().Name, "FinalGatewayConnectionNotEnabled", ex.Message);
                }
            }
        }

        /// <summary>
        /// Starts one worker thread for a gateway whose connection becomes enabled, but only if the
        /// gateway is present in listMACDevice.
        /// </summary>
        public void OnEventGatewayConnectionEnabled(string InstanceGUID)
        {
            if (InstanceGUID != "11111111-1111-1111-1111-111111111111") //interfaccia non idonea alla gestione del servizio
            {
                try
                {
                    int ind = listMACDevice.FindIndex(device => device.InstanceGUID == InstanceGUID);
                    if (ind > -1)
                    {
                        // The AccessManager_Polling_EmptyOnStartup setting picks the thread kind,
                        // with true passed as the final argument. Either the empty-on-startup
                        // routine runs, or polling starts directly.
                        if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AccessManager_Polling_EmptyOnStartup", "VALUE", true))
                        {
                            // The lookup keeps at most one empty-on-startup thread per gateway in
                            // this list; repeated enable events do not start another.
                            if (threadEmptyOnStartup.FindIndex(thread => thread.InstanceGUID == InstanceGUID) < 0)
                            {
                                InstanceGUIDThread newThread = new InstanceGUIDThread(InstanceGUID);
                                newThread.Thread = new Thread(() => EmptyMACDeviceOnStartup(InstanceGUID));
                                // The thread is started before it is added to the list, so it is
                                // already running when it becomes visible to the disable handler.
                                newThread.Thread.Start();
                                threadEmptyOnStartup.Add(newThread);
                            }
                        }
                        else
                        {
                            // This only checks the polling list, so a gateway can still have an
                            // empty-on-startup entry from an earlier call.
                            if (threadPolling.FindIndex(thread => thread.InstanceGUID == InstanceGUID) < 0)
                            {
                                InstanceGUIDThread newThread = new InstanceGUIDThread(InstanceGUID);
                                newThread.Thread = new Thread(() => Polling(InstanceGUID));
                                newThread.Thread.Start();
                                threadPolling.Add(newThread);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    bigLogger.Log((int)BIG.Shared.Classes.LogLevel.BIG_LOG_ERROR, GetType().Name, "FinalGatewayConnectionEnabled", ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads three SETTINGS values by their NAME key into fields, each call passing its own
        /// final argument.
        /// </summary>
        public void LoadPushParameters()
        {
            pushAppID = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PushOneSignalAppID", "VALUE", "YOUR_ONESIGNAL_APP_ID");
            pushOneSignalBasicAuthID = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PushOneSignalBasicAuthKey", "VALUE", "YOUR_ONESIGNAL_BASIC_AUTH_KEY");
            // LicenceForcedMachineID is read with an empty string as the final argument.
            machineID = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LicenceForcedMachineID", "VALUE", "");
        }

        /// <summary>
        /// Reads the SMTP settings used for sending e-mail into fields; every value is reloaded
        /// from the database on each call.
        /// </summary>
        private void LoadEMailParameters()
        {
            emailServer = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_Server", "VALUE", "");
            // The port is read as an integer, with 0 as the final argument.
            emailServerPort = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_ServerPort", "VALUE", 0);
            emailSMTPUser = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPUser", "VALUE", "");
            emailSMTPPassword = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPPassword", "VALUE", "");
            emailSenderMail = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderMail", "VALUE", "");
            emailSenderName = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderName", "VALUE", "");
            // The two security flags are read as booleans, each with false as the final argument.
            emailEnableSSL = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_EnableSSL", "VALUE", false);
            emailEnableTSL = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_EnableTSL", "VALUE", false);
        }
    }
}

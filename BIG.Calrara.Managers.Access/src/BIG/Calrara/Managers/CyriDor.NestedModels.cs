/*
 * Manages per-gateway worker threads, holder registration history records, suite card-inserted
 * simulation writes and area presence counts inside the partial CyriDor class. A gateway-enabled
 * event starts either an EmptyMACDeviceOnStartup thread or a Polling thread for an instance GUID
 * and records it in threadEmptyOnStartup or threadPolling. A gateway-disabled event aborts and
 * removes the matching entries from those two lists and from threadSuiteSynchOnStartup.
 * StandAloneHolderRegistrationHistory collects relay values, arms a timer with StartWaiting and
 * writes one ACCESS_HISTORY row when ReceivedWaitingAddress runs, either directly or on timeout.
 * WriteCardInsertedSimulationToSuiteRoomAddress reads suite devices from SQL, updates their
 * simulation flags, fills the shared ignoreAccessAddresses and timerIgnoreAddressesSuite, then
 * writes values through bigSrv3, while EnvironmentsAreasTrackPresence instances pass each card
 * change up to their parent areas.
 */
using BIG.Database.Classes;
using BIG.Calrara.Managers.Classes;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;
using Timer = System.Timers.Timer;

namespace BIG.Calrara.Managers
{
    public partial class CyriDor
    {
        /// <summary>
        /// Pairs an instance GUID with the worker thread serving it, so the thread lists can be
        /// searched by GUID when that gateway connects or disconnects.
        /// </summary>
        public class InstanceGUIDThread
        {
            public string InstanceGUID;
            /// <summary>
            /// The constructor leaves this null and callers assign it after construction. If it is
            /// still null, the disconnect handler's IsAlive check throws inside its empty catch,
            /// and the entry is still removed.
            /// </summary>
            public Thread Thread;

            public InstanceGUIDThread(string ConnectedInstanceGUID)
            {
                this.InstanceGUID = ConnectedInstanceGUID;
            }
        }

        /// <summary>
        /// For each of the three thread lists, this finds the first entry with this GUID, aborts
        /// its thread if it is still alive and removes the entry. Only one entry per list is
        /// removed per call. Errors from the abort are discarded, and any other error is logged.
        /// </summary>
        public void OnEventGatewayConnectionNotEnabled(string InstanceGUID)
        {
            // Events carrying this fixed GUID are ignored, matching the same check in
            // OnEventGatewayConnectionEnabled.
            if (InstanceGUID != "11111111-1111-1111-1111-111111111111")
            {
                try
                {
                    // A null or empty list skips the lookup, so the method can run before the
                    // lists are filled.
                    if (threadSuiteSynchOnStartup != null && threadSuiteSynchOnStartup.Count > 0)
                    {
                        int i = threadSuiteSynchOnStartup.FindIndex(thread => thread.InstanceGUID == InstanceGUID);

                        if (i > -1)
                        {
                            try
                            {
                                // The IsAlive check avoids aborting a thread that has already
                                // finished.
                                if (threadSuiteSynchOnStartup[i].Thread.IsAlive)
                                {
                                    threadSuiteSynchOnStartup[i].Thread.Abort();
                                }
                            }
                            catch
                            {

                            }
                            // The entry is removed whether or not the abort succeeded. A later
                            // enable event for the same GUID can therefore start a fresh thread,
                            // because the enable handler only starts one when no entry is found.
                            threadSuiteSynchOnStartup.RemoveAt(i);
                        }
                    }

                    // The same lookup, abort and remove sequence as above, applied to the
                    // empty-on-startup threads.
                    if (threadEmptyOnStartup != null && threadEmptyOnStartup.Count > 0)
                    {
                        int i = threadEmptyOnStartup.FindIndex(thread => thread.InstanceGUID == InstanceGUID);

                        if (i > -1)
                        {
                            try
                            {
                                if (threadEmptyOnStartup[i].Thread.IsAlive)
                                {
                                    threadEmptyOnStartup[i].Thread.Abort();
                                }
                            }
                            catch
                            {

                            }
                            threadEmptyOnStartup.RemoveAt(i);
                        }
                    }

                    // The same sequence again for the polling threads.
                    if (threadPolling != null && threadPolling.Count > 0)
                    {
                        int i = threadPolling.FindIndex(thread => thread.InstanceGUID == InstanceGUID);

                        if (i > -1)
                        {
                            try
                            {
                                if (threadPolling[i].Thread.IsAlive)
                                {
                                    threadPolling[i].Thread.Abort();
                                }
                            }
                            catch
                            {

                            }
                            threadPolling.RemoveAt(i);
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Errors are logged under the label "FinalGatewayConnectionNotEnabled", so
                    // search the logs for that text rather than the method name.
                    bigLogger.Log((int)BIG.Static.Enum.LogType.ltErrors, GetType().Name, "FinalGatewayConnectionNotEnabled", exc.Message);
                }
            }
        }

        /// <summary>
        /// Starts at most one worker per GUID and list, and only for GUIDs that belong to an entry
        /// in listMACDevice. Unlike the disconnect handler, this does not null-check the thread
        /// lists, so they must exist before the first enable event. Otherwise the exception is
        /// caught and logged.
        /// </summary>
        public void OnEventGatewayConnectionEnabled(string InstanceGUID)
        {
            if (InstanceGUID != "11111111-1111-1111-1111-111111111111")
            {
                try
                {
                    if (listMACDevice.FindIndex(device => device.InstanceGUID == InstanceGUID) > -1)
                    {
                        // The setting is read on every event, so a change in SETTINGS takes effect
                        // at the next connection. The default passed is true, so a missing row
                        // selects the empty-on-startup path.
                        if (BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AccessManager_Polling_EmptyOnStartup", "VALUE", true, true))
                        {
                            // The FindIndex guard stops a repeated enable event from starting a
                            // second thread for the same GUID while an entry is still listed.
                            if (threadEmptyOnStartup.FindIndex(thread => thread.InstanceGUID == InstanceGUID) < 0)
                            {
                                InstanceGUIDThread _thread = new InstanceGUIDThread(InstanceGUID);
                                // The lambda captures the GUID parameter, so the thread works on
                                // the instance that raised this event.
                                _thread.Thread = new Thread(() => EmptyMACDeviceOnStartup(InstanceGUID));
                                _thread.Thread.Start();
                                threadEmptyOnStartup.Add(_thread);
                            }
                        }
                        else
                        {
                            // This handler starts the polling thread only in this branch, which
                            // runs when the empty-on-startup setting is false.
                            if (threadPolling.FindIndex(thread => thread.InstanceGUID == InstanceGUID) < 0)
                            {
                                InstanceGUIDThread _thread = new InstanceGUIDThread(InstanceGUID);
                                _thread.Thread = new Thread(() => Polling(InstanceGUID));
                                _thread.Thread.Start();
                                threadPolling.Add(_thread);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.ltErrors, GetType().Name, "FinalGatewayConnectionEnabled", exc.Message);
                }
            }
        }

        /// <summary>
        /// Holds the relay readings for one standalone holder device and turns them into a single
        /// History_Registration row in ACCESS_HISTORY. The caller fills the public fields,
        /// optionally calls StartWaiting, and the row is written when ReceivedWaitingAddress runs,
        /// either directly or from the timer.
        /// </summary>
        private class StandAloneHolderRegistrationHistory
        {
            private BIG.Shared.Classes.Logger bigLogger;
            private BIG.Database.BIGQuery bigQuery;
            private BIGServer3.BIGServer bigSrv3;
            /// <summary>
            /// StartWaiting arms the timer only while this is non-empty, and a timeout clears it
            /// back to "".
            /// </summary>
            public string WaitingForAddress;
            public bool UseCryptoOnCustomerStaffData;
            public string Rele1Address;
            public string Rele2Address;
            /// <summary>
            /// The branches in ReceivedWaitingAddress compare this with "0" and "1". Any other
            /// value, including "", writes no row.
            /// </summary>
            public string Rele1Value;
            public string Rele2Value;
            /// <summary>
            /// Stored as the row's TimeStamp and reset to DateTime.MinValue after each pass.
            /// </summary>
            public DateTime EventTimeStamp;
            public string InstanceGUID;
            public int DeviceID;
            public string DeviceName;
            public int EnvironmentID;
            public string EnvironmentNRoom;
            public string EnvironmentName;
            /// <summary>
            /// This is a System.Timers.Timer, which raises Elapsed on a thread-pool thread, so
            /// ReceivedWaitingAddress may run on a different thread from the one that set the
            /// fields.
            /// </summary>
            private Timer internalTimer;

            /// <summary>
            /// Stops and forgets the pending wait so its Elapsed handler does not start another
            /// pass for readings already handled.
            /// </summary>
            public void DisposeTimer()
            {
                if (internalTimer != null)
                {
                    internalTimer.Stop();
                }
                internalTimer = null;
            }

            /// <summary>
            /// Builds the registration row from the relay values. Rele1 "0" records
            /// GuestNotArrived. Rele1 "1" records GuestValid, with Rele2 "1" naming the in-progress
            /// guest and any other Rele2 naming STAFF. For example, Rele1 "1" and Rele2 "0" give
            /// IDCustomer 0 and CustomerName "STAFF", or its encrypted form when crypto is on.
            /// </summary>
            public void ReceivedWaitingAddress()
            {
                try
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.ltBinding, "StandAloneHolderRegistrationHistory - ReceivedWaitingAddress Rele1: " + Rele1Address + " [" + Rele1Value + "],  Rele2: " + Rele2Address + " [" + Rele2Value + "]");
                    // The timer is cancelled first, so a direct call does not leave a pending
                    // timeout that would run this method again.
                    DisposeTimer();
                    BIGAccessHistoryDB _BIGAccessHistory = new BIGAccessHistoryDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                    _BIGAccessHistory.Event = (int)BIG.Static.Enum.AccessEvent.History_Registration;
                    // Registration rows carry no card, and the lookup below depends on
                    // CARD_NUMBER=0 to find earlier registration rows.
                    _BIGAccessHistory.IDCard = 0;
                    _BIGAccessHistory.CardNumber = 0;
                    _BIGAccessHistory.CardIdentification = 0;
                    _BIGAccessHistory.IDDevice = DeviceID;
                    _BIGAccessHistory.DeviceName = DeviceName;
                    _BIGAccessHistory.TimeStamp = EventTimeStamp;
                    _BIGAccessHistory.IDEnvironment = EnvironmentID;
                    _BIGAccessHistory.NRoom = EnvironmentNRoom;
                    _BIGAccessHistory.EnvironmentName = EnvironmentName;
                    if (Rele1Value == "0")
                    {
                        _BIGAccessHistory.ResultEvent = (int)BIG.Static.Enum.HolderRegistrationResult.GuestNotArrived;
                        _BIGAccessHistory.IDCustomer = 0;

                        // Reads the newest registration row for this environment as
                        // "CUSTOMER_NAME|RESULT_EVENT". LTRIM(STR()) turns the integer into
                        // unpadded text, so it can equal the STAFF name plus "|" plus the
                        // GuestValid code. Preconditioning runs only when the previous
                        // registration was staff marked GuestValid. With crypto on, the match
                        // depends on EncryptMessage giving the same text for the same input.
                        if (bigQuery.GetScalarRequestValue("SELECT TOP 1 [CUSTOMER_NAME]+'|'+LTRIM(STR([RESULT_EVENT])) FROM [ACCESS_HISTORY] WHERE [EVENT]=" + ((int)BIG.Static.Enum.AccessEvent.History_Registration).ToString() + " AND [ID_ENVIRONMENT]=" + EnvironmentID.ToString() + " AND [CARD_NUMBER]=0 ORDER BY [TIMESTAMP] DESC") == (UseCryptoOnCustomerStaffData ? BIG.Static.Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Aes256CBC, "STAFF", "ENCRYPTION_KEY_PLACEHOLDER") : "STAFF") + "|" + ((int)BIG.Static.Enum.HolderRegistrationResult.GuestValid).ToString())
                        {
                            BIG.Calrara.BIGPMSInterface.Static.AccessControl.CheckPreconditioningLogics(ref bigSrv3, ref bigQuery, BIG.Static.Enum.CardType.RFC_CardKey, BIG.Static.Enum.DeviceFamily.Access, _BIGAccessHistory.ResultEvent, EnvironmentID.ToString());
                        }

                        // The row is saved after the lookup, so the query above sees the previous
                        // registration and not this one.
                        _BIGAccessHistory.SaveChanges("");
                    }
                    else if (Rele1Value == "1")
                    {
                        _BIGAccessHistory.ResultEvent = (int)BIG.Static.Enum.HolderRegistrationResult.GuestValid;
                        if (Rele2Value == "1")
                        {
                            List<BIGCustomerStaffDB> _Customers = null;
                            // Loads the customers linked to this environment whose reservation
                            // state is InProgress. The returned list is passed back by ref.
                            if (bigQuery.GetCustomerStaffByQuery("SELECT [CUSTOMERS_STAFF].*, '' as GROUPNAME, -1 as id_group FROM [CUSTOMERS_STAFF] INNER JOIN" +
                                                                "[ENVIRONMENT_CUSTOMERS] ON [ENVIRONMENT_CUSTOMERS].ID_CUSTOMER=[CUSTOMERS_STAFF].[ID] WHERE [ENVIRONMENT_CUSTOMERS].[ID_ENVIRONMENT]=" + EnvironmentID +
                                                                              " AND [ENVIRONMENT_CUSTOMERS].[STATE]='" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.InProgress) + "'", ref _Customers, true))
                            {
                                // The first returned customer is used. The query has no ORDER BY,
                                // so with several in-progress customers the choice follows
                                // database row order.
                                _BIGAccessHistory.IDCustomer = _Customers[0].ID;
                                if (UseCryptoOnCustomerStaffData)
                                {
                                    // The name is "Surname Name" with the ends trimmed, so an
                                    // empty part leaves no stray space. For example, Surname "A"
                                    // and an empty Name give "A".
                                    _BIGAccessHistory.CustomerName = BIG.Static.Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Aes256CBC, (_Customers[0].Surname + " " + _Customers[0].Name).Trim(), "ENCRYPTION_KEY_PLACEHOLDER");
                                }
                                else
                                {
                                    _BIGAccessHistory.CustomerName = (_Customers[0].Surname + " " + _Customers[0].Name).Trim();
                                }
                            }
                            else
                            {
                                // With no in-progress customer, the row gets the generic GUEST
                                // label and customer ID 0.
                                _BIGAccessHistory.IDCustomer = 0;
                                if (UseCryptoOnCustomerStaffData)
                                {
                                    _BIGAccessHistory.CustomerName = BIG.Static.Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Aes256CBC, "GUEST", "ENCRYPTION_KEY_PLACEHOLDER");
                                }
                                else
                                {
                                    _BIGAccessHistory.CustomerName = "GUEST";
                                }
                            }

                            // Runs preconditioning as a GUEST card, then resets
                            // PRECONDITIONING_IN_PROGRESS for the environment, using a timeout
                            // argument of 30.
                            BIG.Calrara.BIGPMSInterface.Static.AccessControl.CheckPreconditioningLogics(ref bigSrv3, ref bigQuery, BIG.Static.Enum.CardType.GUEST, BIG.Static.Enum.DeviceFamily.Access, _BIGAccessHistory.ResultEvent, EnvironmentID.ToString());
                            bigQuery.ExecuteNonQueryRequest("UPDATE ENVIRONMENT SET PRECONDITIONING_IN_PROGRESS=0 WHERE ID=" + EnvironmentID + ";", 30);
                        }
                        else
                        {
                            // Rele1 "1" without Rele2 "1" is recorded as a staff registration with
                            // no customer ID.
                            _BIGAccessHistory.IDCustomer = 0;
                            if (UseCryptoOnCustomerStaffData)
                            {
                                _BIGAccessHistory.CustomerName = BIG.Static.Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.Aes256CBC, "STAFF", "ENCRYPTION_KEY_PLACEHOLDER");
                            }
                            else
                            {
                                _BIGAccessHistory.CustomerName = "STAFF";
                            }
                        }
                        _BIGAccessHistory.SaveChanges("");
                    }

                    // Resetting the readings means a later timeout without new values matches
                    // neither branch and saves nothing.
                    Rele1Value = "";
                    Rele2Value = "";
                    EventTimeStamp = DateTime.MinValue;
                }
                catch (Exception exc)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.ltErrors, GetType().Name, "ReceivedWaitingAddress", exc.Message);
                }
            }

            /// <summary>
            /// Replaces any pending wait with a new timer of WaitSeconds, so for example 5 gives
            /// 5000 ms. The timer is armed only while WaitingForAddress is set. An Interval of 0 or
            /// less makes the Timer throw ArgumentException, which is not caught here.
            /// </summary>
            public void StartWaiting(int WaitSeconds)
            {
                if (WaitingForAddress != "")
                {
                    if (internalTimer != null)
                    {
                        internalTimer.Stop();
                    }
                    internalTimer = null;
                    internalTimer = new Timer();
                    internalTimer.Enabled = false;
                    internalTimer.Interval = WaitSeconds * 1000;
                    // AutoReset is left at true, but WaitingTimerElapsed stops the timer first, so
                    // each StartWaiting call leads to a single pass.
                    internalTimer.Elapsed += WaitingTimerElapsed;
                    internalTimer.Start();
                }
            }

            /// <summary>
            /// Runs on timeout. It stops the timer, clears the awaited address and writes the row
            /// from whatever relay values have arrived so far.
            /// </summary>
            private void WaitingTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
            {
                if (internalTimer != null)
                {
                    internalTimer.Stop();
                }
                WaitingForAddress = "";
                ReceivedWaitingAddress();
            }

            /// <summary>
            /// All strings start as "" so the comparisons in StartWaiting and
            /// ReceivedWaitingAddress never meet null. The three references are kept for the
            /// object's lifetime.
            /// </summary>
            public StandAloneHolderRegistrationHistory(ref BIG.Shared.Classes.Logger BIGLogger, ref BIG.Database.BIGQuery BIGQuery, ref BIGServer3.BIGServer BigServer3)
            {
                WaitingForAddress = "";
                Rele1Address = "";
                Rele2Address = "";
                Rele1Value = "";
                Rele2Value = "";
                EventTimeStamp = DateTime.MinValue;
                InstanceGUID = "";
                DeviceName = "";
                EnvironmentNRoom = "";
                EnvironmentName = "";

                bigLogger = BIGLogger;
                bigQuery = BIGQuery;
                bigSrv3 = BigServer3;

                // The crypto flag is read once, defaulting to false, so a changed setting applies
                // only to instances created afterwards.
                UseCryptoOnCustomerStaffData = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, false);
            }
        }

        /// <summary>
        /// Copies the push and machine-ID settings into fields, each defaulting to "" when the
        /// SETTINGS row is missing.
        /// </summary>
        public void LoadPushParameters()
        {
            pushAppID = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PushOneSignalAppID", "VALUE", "", true);
            pushOneSignalBasicAuthID = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PushOneSignalBasicAuthKey", "VALUE", "", true);
            machineID = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "LicenceForcedMachineID", "VALUE", "", true);
        }

        /// <summary>
        /// Loads SMTP settings into fields. The port defaults to 0, the text values to "", and both
        /// SSL and TSL flags to false.
        /// </summary>
        private void LoadEMailParameters()
        {
            emailServer = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_Server", "VALUE", "", true);
            emailServerPort = BIG.Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_ServerPort", "VALUE", 0, true);
            emailSMTPUser = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPUser", "VALUE", "", true);
            emailSMTPPassword = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SMTPPassword", "VALUE", "", true);
            emailSenderMail = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderMail", "VALUE", "", true);
            emailSenderName = BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_SenderName", "VALUE", "", true);
            emailEnableSSL = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_EnableSSL", "VALUE", false, true);
            emailEnableTSL = BIG.Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "EMail_EnableTSL", "VALUE", false, true);
        }

        /// <summary>
        /// Writes card-inserted simulation values to holder devices of a suite reservation and
        /// marks access codes to ignore while those writes echo back. AccessResult 60 sets the flag
        /// on rooms with no active access type. AccessResult 40 either clears all rooms, when every
        /// room qualifies, or marks only the given Device. Other values write nothing and only add
        /// the rooms' access codes to ignoreAccessAddresses.
        /// </summary>
        private void WriteCardInsertedSimulationToSuiteRoomAddress(BIGDeviceDB Device, int IDSuiteReservation, int AccessResult)
        {
            // The ignore timer is stopped up front and restarted only when there are addresses to
            // write, so it stays stopped when nothing is written or an error occurs.
            if (timerIgnoreAddressesSuite != null)
            {
                timerIgnoreAddressesSuite.Stop();
            }
            SqlConnection _conn = new SqlConnection();
            SqlCommand _cmd;
            SqlDataReader _reader = null;
            // Queued UPDATE statements, which run only after the first reader is closed.
            List<string> requests = new List<string>();
            try
            {
                _conn.ConnectionString = bigQuery.ConnectionString;

                _cmd = new SqlCommand();
                _cmd.Connection = _conn;
                _cmd.CommandType = System.Data.CommandType.Text;

                _conn.Open();

                //GET ADDRESS CARD INSERTED SIMULATION DEI DEVICES IN SUITE (SUITE)
                List<int> listIDDevice = new List<int>();
                // Clears the given Device's own flag, then selects the HolderPID_CardInserted
                // address of each holder device in the reservation whose HolderPID_AccessType1 to
                // 7 addresses are all unset and whose flag is 0.
                if (AccessResult == 60)
                {
                    _cmd.CommandText = "UPDATE DEVICES SET INSERTEDCARD_SIMULATION=0 WHERE ID=" + Device.ID;
                    _cmd.ExecuteNonQuery();
                    _cmd.CommandText = "SELECT DISTINCT TDevice.ID,[INSTANCEGUID],[ADDRESS] FROM (" +
                                        "SELECT DEVICES.ID, DEVICES.ID_MELVETO_DEVICE, SUM(case when ISNULL(ADDRESSES.LASTVALUE, '0') = '1' then 1 else 0 end) AS AccessType,ISNULL(INSERTEDCARD_SIMULATION,0) AS INSERTEDCARD_SIMULATION FROM [ENVIRONMENT_CUSTOMERS] INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT =[ENVIRONMENT_CUSTOMERS].ID_ENVIRONMENT INNER JOIN DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE AND DEVICES.ID_MELVETO_DEVICE = " + idMelvetoHolderDevice + " INNER JOIN ADDRESSES_DEVICES ON DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = DEVICES.ID_MELVETO_DEVICE AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1 WHERE ID_SUITE_RESERVATION = " + IDSuiteReservation +
                                        " AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] LIKE 'HolderPID_AccessType[1-7]' GROUP BY DEVICES.ID, DEVICES.ID_MELVETO_DEVICE,INSERTEDCARD_SIMULATION) AS TDevice INNER JOIN ADDRESSES_DEVICES ON TDevice.ID = ADDRESSES_DEVICES.ID_DEVICE AND TDevice.ID = ADDRESSES_DEVICES.ID_DEVICE " +
                                        "INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = TDevice.ID_MELVETO_DEVICE AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1 WHERE AccessType = 0 AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = 'HolderPID_CardInserted' AND INSERTEDCARD_SIMULATION=0";
                }
                else
                {
                    // The inner DISTINCT on LASTVALUE makes AccessType 1 if any access-type
                    // address of the device is '1', and 0 otherwise. The query keeps devices with
                    // no active access type, plus those with one that are already simulating.
                    _cmd.CommandText = "SELECT DISTINCT TDevice.ID,[INSTANCEGUID],[ADDRESS] FROM (" +
                                        "SELECT ID,ID_MELVETO_DEVICE, SUM(case when AccessType = '1' then 1 else 0 end) AS AccessType, SimulateCardinserted FROM (" +
                                        "SELECT DISTINCT DEVICES.ID, DEVICES.ID_MELVETO_DEVICE, ISNULL(ADDRESSES.LASTVALUE, '0') AS AccessType, ISNULL(INSERTEDCARD_SIMULATION,0) AS SimulateCardinserted FROM [ENVIRONMENT_CUSTOMERS] INNER JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT =[ENVIRONMENT_CUSTOMERS].ID_ENVIRONMENT INNER JOIN DEVICES ON DEVICES.ID = ENVIRONMENT_DEVICES.ID_DEVICE AND DEVICES.ID_MELVETO_DEVICE = " + idMelvetoHolderDevice + " INNER JOIN ADDRESSES_DEVICES ON DEVICES.ID = ADDRESSES_DEVICES.ID_DEVICE INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = DEVICES.ID_MELVETO_DEVICE AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1 WHERE ID_SUITE_RESERVATION = " + IDSuiteReservation + " AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] LIKE 'HolderPID_AccessType[1-7]') TAddresses GROUP BY ID, ID_MELVETO_DEVICE,SimulateCardinserted) AS TDevice INNER JOIN ADDRESSES_DEVICES ON TDevice.ID = ADDRESSES_DEVICES.ID_DEVICE AND TDevice.ID = ADDRESSES_DEVICES.ID_DEVICE " +
                                        "INNER JOIN ADDRESSES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION = ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_MELVETO_DEVICE = TDevice.ID_MELVETO_DEVICE AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1 WHERE (AccessType=0 OR (AccessType=1 AND SimulateCardinserted=1))  AND MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION] = 'HolderPID_CardInserted'";
                }

                _reader = _cmd.ExecuteReader();
                if (_reader.HasRows)
                {
                    List<string> listRoomAddresses = new List<string>();
                    List<int> listRoomIDDevice = new List<int>();
                    List<string> listAddresses = new List<string>();

                    while (_reader.Read())
                    {
                        // Rows without an instance GUID or address are skipped, so their device
                        // IDs are not collected either.
                        if (!DBNull.Value.Equals(_reader["INSTANCEGUID"]) && !DBNull.Value.Equals(_reader["ADDRESS"]))
                        {
                            int IDDevice = Convert.ToInt32(_reader["ID"]);
                            if (AccessResult == 60)
                            {
                                //CARTA INSERITA
                                requests.Add("UPDATE DEVICES SET INSERTEDCARD_SIMULATION=1 WHERE ID=" + IDDevice.ToString());

                                // Entries use the form "guid|address|value" and are split on '|'
                                // before writing. They rely on neither part containing '|', and
                                // the Contains check drops duplicates.
                                string temp = Convert.ToString(_reader["INSTANCEGUID"]) + "|" + Convert.ToString(_reader["ADDRESS"]) + "|1";
                                if (!listAddresses.Contains(temp))
                                {
                                    listAddresses.Add(temp);
                                }
                            }
                            else
                            {
                                listRoomIDDevice.Add(IDDevice);
                                // The two room lists stay index-aligned, so the i-th address
                                // belongs to the i-th device ID below.
                                listRoomAddresses.Add(BIG.Static.BIG.AddressJoin(Convert.ToString(_reader["ADDRESS"]), Convert.ToString(_reader["INSTANCEGUID"])));
                            }
                            if (!listIDDevice.Contains(IDDevice))
                            {
                                listIDDevice.Add(IDDevice);
                            }
                        }
                    }
                    _reader.Close();

                    //GET ADDRESSES AND PUT ZERO OR ONE DELAYED
                    if (AccessResult == 40)
                    {
                        // Counts the rooms linked in ENVIRONMENT_SUITE to the suite of this
                        // reservation that also have a customer row in the reservation. For
                        // example, a suite with 3 such rooms and 3 returned room addresses takes
                        // the clear-all branch.
                        _cmd.CommandText = "SELECT COUNT(ENVIRONMENT_SUITE.ID) FROM ENVIRONMENT_SUITE INNER JOIN [ENVIRONMENT_CUSTOMERS] ON [ENVIRONMENT_CUSTOMERS].[ID_ENVIRONMENT]=ENVIRONMENT_SUITE.ROOM_ID AND [ENVIRONMENT_CUSTOMERS].ID_SUITE_RESERVATION=" + IDSuiteReservation + " INNER JOIN [ENVIRONMENT_CUSTOMERS] resSuite ON ENVIRONMENT_SUITE.SUITE_ID=resSuite.ID_ENVIRONMENT AND resSuite.ID=" + IDSuiteReservation;
                        int count = Convert.ToInt32(_cmd.ExecuteScalar());

                        // When the counts match, every room's card-inserted address gets "0" and
                        // its flag is queued for reset. The Contains check keeps each UPDATE
                        // statement only once.
                        if (listRoomAddresses.Count == count)
                        {
                            for (int i1 = 0; i1 < listRoomAddresses.Count; i1++)
                            {
                                if (!requests.Contains("UPDATE DEVICES SET INSERTEDCARD_SIMULATION=0 WHERE ID=" + listRoomIDDevice[i1]))
                                {
                                    requests.Add("UPDATE DEVICES SET INSERTEDCARD_SIMULATION=0 WHERE ID=" + listRoomIDDevice[i1]);
                                }

                                string address, instanceGUID;
                                BIG.Static.BIG.AddressSplit(listRoomAddresses[i1], out address, out instanceGUID);
                                string temp = instanceGUID + "|" + address + "|0";
                                if (!listAddresses.Contains(temp))
                                {
                                    listAddresses.Add(temp);
                                }
                            }
                        }
                        else
                        {
                            // Reads the given Device's own card-inserted address, joined in SQL as
                            // INSTANCEGUID_ADDRESS. That format must match what AddressSplit
                            // parses. ExecuteScalar returns null when no row matches, and then
                            // nothing is written for the device.
                            _cmd.CommandText = "SELECT [INSTANCEGUID]+'_'+[ADDRESS] FROM ADDRESSES INNER JOIN ADDRESSES_DEVICES ON ADDRESSES.ID = ADDRESSES_DEVICES.ID_ADDRESS AND ID_DEVICE=" + Device.ID +
                                                " INNER JOIN MELVETO_DEVICE_DEVICE_KIND ON MELVETO_DEVICE_DEVICE_KIND.PROPERTY_IDENTIFICATION=ADDRESSES_DEVICES.PROPERTY_IDENTIFICATION AND MELVETO_DEVICE_DEVICE_KIND.ID_DEVICE_KIND=ADDRESSES.ID_DEVICE_KIND" +
                                                " AND MELVETO_DEVICE_DEVICE_KIND.FROMDATABANK=1 WHERE MELVETO_DEVICE_DEVICE_KIND.[DESCRIPTION]='HolderPID_CardInserted';";
                            object val = _cmd.ExecuteScalar();
                            if (val != null)
                            {
                                requests.Add("UPDATE DEVICES SET INSERTEDCARD_SIMULATION=1 WHERE ID=" + Device.ID.ToString());
                                string address;
                                string instanceGUID;
                                BIG.Static.BIG.AddressSplit(val.ToString(), out address, out instanceGUID);
                                string temp = instanceGUID + "|" + address + "|1";
                                if (!listAddresses.Contains(temp))
                                {
                                    listAddresses.Add(temp);
                                }

                                // Clearing the collected IDs leaves only this Device's access code
                                // in the ignore list, added next, and skips the access-code lookup
                                // below.
                                listIDDevice.Clear();

                                ignoreAccessAddresses.Add(BIG.Static.BIG.AddressJoin(Device.AccessCode, Device.InstanceGUID));
                            }
                        }
                    }

                    // The updates run only after the reader is closed, because a connection with
                    // an open SqlDataReader cannot run another command unless MARS is enabled.
                    for (int i1 = 0; i1 < requests.Count; i1++)
                    {
                        _cmd.CommandText = requests[i1];
                        _cmd.ExecuteNonQuery();
                    }

                    //GET ACCESS CODES AND LOCK!!!
                    if (listIDDevice.Count > 0)
                    {
                        // Builds the IN list. For example, device IDs 12 and 15 give "12,15", and
                        // the query becomes WHERE ID IN (12,15).
                        string queryIN = "";
                        for (int i1 = 0; i1 < listIDDevice.Count; i1++)
                        {
                            if (queryIN.Length > 0)
                            {
                                queryIN += ",";
                            }
                            queryIN += listIDDevice[i1].ToString();
                        }

                        _cmd.CommandText = "SELECT INSTANCEGUID,ACCESS_CODE FROM DEVICES WHERE ID IN (" + queryIN + ")";
                        _reader = _cmd.ExecuteReader();

                        if (_reader.HasRows)
                        {
                            while (_reader.Read())
                            {
                                if (!DBNull.Value.Equals(_reader["INSTANCEGUID"]) && !DBNull.Value.Equals(_reader["ACCESS_CODE"]))
                                {
                                    // The access code of each affected device is joined with its
                                    // GUID and added to ignoreAccessAddresses. Telegrams from
                                    // those addresses can then be told apart while the simulated
                                    // writes are in flight.
                                    ignoreAccessAddresses.Add(BIG.Static.BIG.AddressJoin(Convert.ToString(_reader["ACCESS_CODE"]), Convert.ToString(_reader["INSTANCEGUID"])));
                                }
                            }
                            _reader.Close();
                        }
                    }

                    if (listAddresses.Count > 0)
                    {
                        // The ignore window grows by one second per write on top of the configured
                        // seconds. For example, 3 addresses with
                        // ignoreSuiteAccessCodeTelegramSeconds 10 give 3000 + 10000 = 13000 ms.
                        timerIgnoreAddressesSuite.Interval = (listAddresses.Count * 1000) + (ignoreSuiteAccessCodeTelegramSeconds * 1000);
                        timerIgnoreAddressesSuite.Start();

                        for (int i1 = 0; i1 < listAddresses.Count; i1++)
                        {
                            long External;
                            string[] arrayTemp = listAddresses[i1].Split('|');

                            // Each write passes i1*5 in the fourth argument, giving 0, 5, 10 and
                            // so on, so successive writes are staggered. It is sent at low
                            // priority as a plain write.
                            bigSrv3.Write(arrayTemp[0], arrayTemp[1], arrayTemp[2], (i1 * 5), out External, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                        }
                    }

                    listAddresses.Clear();
                    listAddresses = null;
                }
                else
                {
                    _reader.Close();
                }

                _conn.Close();
            }
            catch (Exception exc)
            {
                // On error the queued statements are dropped. Updates already executed stay in the
                // database, since no transaction wraps them.
                requests.Clear();
                if (bigLogger != null)
                {
                    bigLogger.Log((int)BIG.Static.Enum.LogType.ltErrors, GetType().Name, "GetSuiteAddressSForCardInsertedSimulation", exc.Message);
                }
            }
            finally
            {
                // Closes the reader and connection on every path. Closing an already-closed reader
                // or connection is allowed, so the earlier Close calls do no harm.
                if (_reader != null)
                {
                    _reader.Close();
                }

                if (_conn != null && _conn.State != System.Data.ConnectionState.Closed)
                {
                    _conn.Close();
                }
            }
        }

        /// <summary>
        /// Used for access area monitoring. This class create unique istance for each access area/environment (it contains all cards inside the specific area).
        /// If different areas intersect exist a "hierarchy" between areas. Access area is the parent of an environment and general area is the parent of specific access areas.
        /// Because it's possible that an environment (es. guestroom) or access area (es. healthclub) can appears in several group we create only one istance of this object for the same object (we use id field as primary key).
        /// When a card change its status (es. from outside to inside an environment) we can update all intersected areas using their parentAreas instance.
        /// </summary>
        private partial class EnvironmentsAreasTrackPresence
        {
            /// <summary>
            /// A caller-supplied identifier kept alongside id. The shown code only stores it.
            /// </summary>
            public int customID;
            /// <summary>
            /// Key of the area or environment. Only one instance per id is expected, so that parent
            /// links are shared.
            /// </summary>
            public int id;
            /// <summary>
            /// Mirrors listInside.Count after each add or remove in this class. Because it is
            /// public, it can drift if changed from outside.
            /// </summary>
            public int countInside;
            public List<int> listInside;
            /// <summary>
            /// Shared parent instances, updated in turn by every add or remove. These links must
            /// form no cycle, or the recursion never ends.
            /// </summary>
            public List<EnvironmentsAreasTrackPresence> parentAreas;
            public bool isEnvironment;
            private BIGServer3.BIGServer bigSrv3;
            private long messageID;
            public EnvironmentsAreasTrackPresence(ref BIGServer3.BIGServer bigSrv3, int CustomIDAreaEnvironment, int IDAreaEnvironment, bool IsEnvironment)
            {
                this.customID = CustomIDAreaEnvironment;
                this.id = IDAreaEnvironment;
                this.countInside = 0;
                this.listInside = new List<int>();
                this.isEnvironment = IsEnvironment;
                this.parentAreas = new List<EnvironmentsAreasTrackPresence>();
                this.bigSrv3 = bigSrv3;
            }

            /// <summary>
            /// Null and an instance already listed, compared by reference, are ignored, so each
            /// parent is linked once.
            /// </summary>
            public void addParentArea(EnvironmentsAreasTrackPresence ParentAreaToAdd)
            {
                if (!parentAreas.Contains(ParentAreaToAdd) && ParentAreaToAdd != null)
                {
                    parentAreas.Add(ParentAreaToAdd);
                }
            }

            /// <summary>
            /// Adds the card here and in every ancestor. It returns true only if the card was
            /// already inside this area, regardless of the parents. With ForceSend, sendInfo runs
            /// when the card is new here. For example, card 7 entering a guestroom under an access
            /// area lands in both lists and returns false the first time.
            /// </summary>
            public bool addInside(int IDNewCardInside, bool ForceSend)
            {
                bool alreadyInside = true;
                if (!listInside.Contains(IDNewCardInside))
                {
                    alreadyInside = false;
                    listInside.Add(IDNewCardInside);
                    countInside = listInside.Count;
                    if (ForceSend)
                    {
                        sendInfo();
                    }
                }
                if (countInside == 0 && ForceSend)
                {
                    sendInfo();
                }
                // Propagation runs even when the card was already inside, so a parent that missed
                // the card still gets it.
                for (int i1 = 0; i1 < parentAreas.Count; i1++)
                {
                    parentAreas[i1].addInside(IDNewCardInside, ForceSend);
                }
                return alreadyInside;
            }

            /// <summary>
            /// Removes the card here and in every ancestor. With ForceSend, sendInfo runs when the
            /// card was present, and again whenever the area is left empty, even if the card was
            /// never inside.
            /// </summary>
            public void removeInside(int IDOldCardInside, bool ForceSend)
            {
                if (listInside.Contains(IDOldCardInside))
                {
                    listInside.Remove(IDOldCardInside);
                    countInside = listInside.Count;
                    if (ForceSend)
                    {
                        sendInfo();
                    }
                }
                if (countInside == 0 && ForceSend)
                {
                    sendInfo();
                }
                // Parents are updated even if the card was not in this area, keeping every
                // ancestor's list in step.
                for (int i1 = 0; i1 < parentAreas.Count; i1++)
                {
                    parentAreas[i1].removeInside(IDOldCardInside, ForceSend);
                }
            }
        }

        /// <summary>
        /// Pairs a card kind with the device used as its alternative access address.
        /// </summary>
        private class AlternativeAccessAddressDevices
        {
            public BIG.Static.Enum.CardKind CardKind;
            public BIGDeviceDB Device;

            public AlternativeAccessAddressDevices(BIG.Static.Enum.CardKind InCardKind, BIGDeviceDB InDevice)
            {
                CardKind = InCardKind;
                Device = InDevice;
            }
        }
    }
}

/*
 * Connects a FIASClient and polls six inbound request tables, turning each row still in RECEIVE
 * state into calls such as CheckIn, CheckOut, ChangeRoom, AddCardToReservation and access removal,
 * then setting its STATE to READ. Start builds and connects the client, reads two settings and
 * starts a timer. Each timer pass counts pending rows per table and runs the Get/Elaborate pair of
 * every table that has work. Get methods load rows into request objects, and Elaborate methods act
 * on them one by one. Stop and the polling pass share the timer reference under timerLock, and
 * Stop, also run by Dispose, detaches, disconnects and disposes the client.
 */
using BIG.Database.Classes;
using BIG.Calrara.BIGPMSInterface;
using BIG.Calrara.Managers.AcccessManager.Models.FIAS;
using BIG.Static;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Timers;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    public partial class FIASInterface : PMSInterface
    {
        /// <summary>
        /// Creates and connects the client, reads the key-removal switch and the polling interval
        /// from the SETTINGS table, and starts polling. Returns true when all of this completes;
        /// any exception in these steps is logged at level 99 and makes the result false.
        /// </summary>
        public override Boolean Start()
        {
            Boolean start = true;

            try
            {
                // The logger, query and service objects are passed by ref, so the client receives
                // the variables themselves rather than copies of their current values.
                fiasClient = new Models.FIAS.FIASClient(defaultArrivalTime, defaultDepartureTime, ref bigLogger, ref bigQuery, ref bigSrv3);

                // Both handlers are attached before Connect, so a reconnect or disconnect request
                // raised from the connection attempt onward already reaches this instance.
                fiasClient.OnReConnectRequest += new FidelioInterfaceReConnectRequestEventHandler(FiasClient_OnReConnectRequest);
                fiasClient.OnDisconnectRequest += new FidelioInterfaceDisconnectRequestEventHandler(FiasClient_OnDisconnectRequest);
                fiasClient.Connect();

                // Read once here and kept in enableKeyRemoval, with false as the fallback; only
                // the KR processing checks it, so a change to the setting takes effect at the next
                // Start.
                enableKeyRemoval = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new String[0] { }, new String[0] { }, "NAME", "PMS_FIASEnableKeyRemoval", "VALUE", false, true);

                // A new timer is created on every Start; its Elapsed handler runs on a thread-pool
                // thread, not on the thread that called Start.
                timerPollingDB = new System.Timers.Timer();
                // The setting is in seconds and is turned into milliseconds: with the fallback of
                // 3 the interval is 3 * 1000 = 3000 ms. AutoReset keeps its default, but the
                // handler stops the timer itself at the start of each pass.
                timerPollingDB.Interval = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new String[0] { }, new String[0] { }, "NAME", "PMS_FIASPollingDBInterval", "VALUE", 3, true) * 1000;
                timerPollingDB.Elapsed += new ElapsedEventHandler(timerPollingDB_Elapsed);
                timerPollingDB.Start();
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Start", ex.Message);
                start = false;
            }

            return start;
        }

        /// <summary>
        /// Runs when the client asks to reconnect; after the pause it calls Reconnect on the same
        /// client object, so the subscriptions made in Start stay in place.
        /// </summary>
        private void FiasClient_OnReConnectRequest()
        {
            // Do that simple to permit to the event completion.
            Thread.Sleep(1000);

            fiasClient.Reconnect();
        }

        /// <summary>
        /// Runs when the client asks to be dropped. The restart request runs on its own thread, so
        /// this handler goes straight on to Disconnect on the current client instead of waiting for
        /// the restart.
        /// </summary>
        private void FiasClient_OnDisconnectRequest()
        {
            // Do that simple to permit to the event completion.
            Thread.Sleep(1000);

            new Thread(new ThreadStart(OnRestartPMSInterfaceRequest)).Start();

            fiasClient.Disconnect();
        }

        /// <summary>
        /// Shuts polling and the client down. Each part is guarded by a null check and its
        /// reference is cleared, so a second call, such as Dispose after an earlier Stop, does
        /// nothing more. Returns false only when an exception was caught and logged.
        /// </summary>
        public override Boolean Stop()
        {
            Boolean stop = true;

            try
            {
                // The lock keeps a polling pass that ends meanwhile from starting the timer again.
                lock (timerLock)
                {
                    if (timerPollingDB != null)
                    {
                        timerPollingDB.Stop();
                    }
                    // The finally block of timerPollingDB_Elapsed checks this reference under the
                    // same lock before restarting the timer, so clearing it here ends polling.
                    timerPollingDB = null;
                }

                if (fiasClient != null)
                {
                    // Removing with a newly built delegate works because delegates compare equal
                    // when they wrap the same method on the same target. Detaching before
                    // Disconnect means no later reconnect or restart request from this client
                    // reaches the interface.
                    fiasClient.OnReConnectRequest -= new FidelioInterfaceReConnectRequestEventHandler(FiasClient_OnReConnectRequest);
                    fiasClient.OnDisconnectRequest -= new FidelioInterfaceDisconnectRequestEventHandler(FiasClient_OnDisconnectRequest);
                    fiasClient.Disconnect();
                    fiasClient.Dispose();
                    // With the reference cleared, the client cannot be reused; Start always builds
                    // a new one.
                    fiasClient = null;
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Stop", ex.Message);
                stop = false;
            }

            return stop;
        }

        /// <summary>
        /// Stops the timer and the client first, then lets the base class release its own
        /// resources.
        /// </summary>
        public override void Dispose()
        {
            Stop();

            base.Dispose();
        }

        /// <summary>
        /// One polling pass. The timer is stopped first so that a long pass does not start another
        /// one while it runs; the finally block starts it again, so the next pass begins one full
        /// interval after this one ends, however long it took.
        /// </summary>
        private void timerPollingDB_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerPollingDB.Stop();

            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlReader = null;
            // Names of the tables that have at least one pending row, filled from the count query
            // and consumed by the dispatch loop.
            List<String> tableHasRecords = new List<String>();

            try
            {
                sqlConnection.ConnectionString = bigQuery.ConnectionString;
                sqlCommand = new SqlCommand();
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = CommandType.Text;

                sqlConnection.Open();

                #region Send Real-Time Data Records

                // One round trip returns a row per table with its number of rows in RECEIVE state.
                // Every row has a different TableName, so UNION drops none of them. For example,
                // two pending rows in PMS_FIAS_GI and none elsewhere give ToHandle 2 for that
                // table and 0 for the other five.
                sqlCommand.CommandText = "SELECT 'PMS_FIAS_KR' AS TableName, COUNT([STATE]) AS ToHandle"
                                        + " FROM [PMS_FIAS_KR]"
                                        + " WHERE [STATE]=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString()
                                        + " UNION"
                                        + " SELECT 'PMS_FIAS_KD' AS TableName, COUNT([STATE]) AS ToHandle"
                                        + " FROM [PMS_FIAS_KD]"
                                        + " WHERE [STATE]=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString()
                                        + " UNION"
                                        + " SELECT 'PMS_FIAS_KM' AS TableName, COUNT([STATE]) AS ToHandle"
                                        + " FROM [PMS_FIAS_KM]"
                                        + " WHERE [STATE]=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString()
                                        + " UNION"
                                        + " SELECT 'PMS_FIAS_GC' AS TableName, COUNT([STATE]) AS ToHandle"
                                        + " FROM [PMS_FIAS_GC]"
                                        + " WHERE [STATE]=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString()
                                        + " UNION"
                                        + " SELECT 'PMS_FIAS_GO' AS TableName, COUNT([STATE]) AS ToHandle"
                                        + " FROM [PMS_FIAS_GO]"
                                        + " WHERE [STATE]=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString()
                                        + " UNION"
                                        + " SELECT 'PMS_FIAS_GI' AS TableName, COUNT([STATE]) AS ToHandle"
                                        + " FROM [PMS_FIAS_GI]"
                                        + " WHERE [STATE]=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString();
                sqlReader = sqlCommand.ExecuteReader();

                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        // Rows with a null or zero count are skipped, so in the example above only
                        // PMS_FIAS_GI is added to the list.
                        if (!DBNull.Value.Equals(sqlReader["ToHandle"]) && Convert.ToInt32(sqlReader["ToHandle"]) > 0 && !DBNull.Value.Equals(sqlReader["TableName"]))
                        {
                            tableHasRecords.Add(sqlReader["TableName"].ToString());
                        }
                    }
                }

                // The reader and connection are closed before dispatch, because each Elaborate
                // method works through its own Get method's connection or through bigQuery.
                sqlReader.Close();
                sqlConnection.Close();

                // Tables are handled one after another on this thread, in the order the count rows
                // came back; the query has no ORDER BY, so the server decides that order. Each
                // Elaborate method catches its own exceptions, so a failure in one table does not
                // skip the rest.
                for (Int32 indHR = 0; indHR < tableHasRecords.Count; indHR++)
                {
                    // A table name outside the six cases matches nothing and is ignored.
                    switch (tableHasRecords[indHR])
                    {
                        case "PMS_FIAS_GC":
                            Elaborate_FiasGC_Requests();
                            break;
                        case "PMS_FIAS_GI":
                            Elaborate_FiasGI_Requests();
                            break;
                        case "PMS_FIAS_GO":
                            Elaborate_FiasGO_Requests();
                            break;
                        case "PMS_FIAS_KD":
                            Elaborate_FiasKD_Requests();
                            break;
                        case "PMS_FIAS_KR":
                            Elaborate_FiasKR_Requests();
                            break;
                        case "PMS_FIAS_KM":
                            Elaborate_FiasKM_Requests();
                            break;
                    }
                }
                #endregion Send Real-Time Data Records
            }
            catch (Exception ex)
            {
                // Only failures in the count query or around the dispatch end up here; they are
                // logged at level 99 and polling continues.
                bigLogger.Log(99, this.GetType().Name, "timerPollingDB_Elapsed", ex.Message);
            }
            finally
            {
                // Closes whatever the try block left open when it threw before reaching its own
                // Close calls.
                if (sqlReader != null && !sqlReader.IsClosed)
                {
                    sqlReader.Close();
                }

                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }

                // This runs even after an exception, so a single failed pass does not stop
                // polling. The next attempt comes one interval later, unless Stop has run meanwhile.
                lock (timerLock)
                {
                    if (timerPollingDB != null)
                    {
                        timerPollingDB.Start();
                    }
                }
            }
        }

        #region GC - Cambio camera

        /// <summary>
        /// Reads pending room-change rows in ascending DA_TI order. Returns an empty list when none
        /// are pending, and null when the query fails, after logging at level 10; the caller treats
        /// both results as nothing to do.
        /// </summary>
        private List<GC_Request> GetFiasGC()
        {
            List<GC_Request> fiasGC = new List<GC_Request>();
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlReader = null;

            sqlConnection.ConnectionString = bigQuery.ConnectionString;
            sqlCommand = new SqlCommand();
            sqlCommand.Connection = sqlConnection;
            sqlCommand.CommandType = CommandType.Text;

            try
            {
                sqlConnection.Open();

                // ENVIRONMENT is joined twice: once on RN to give ID_ROOM and once, as
                // ENVIRONMENT_OLD, on RO to give ID_OLD_ROOM. The joins are LEFT OUTER, so a
                // request whose rooms or reservation code have no match is still returned, with
                // those columns NULL. If two ENVIRONMENT_CUSTOMERS rows share the reservation
                // code, the request comes back twice. Rows with an empty RO are left out.
                sqlCommand.CommandText = "SELECT PMS_FIAS_GC.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_OLD.ID AS ID_OLD_ROOM, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION"
                                         + " FROM PMS_FIAS_GC LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_GC.RN"
                                         + " LEFT OUTER JOIN ENVIRONMENT AS ENVIRONMENT_OLD ON ENVIRONMENT_OLD.N_ROOM=PMS_FIAS_GC.RO"
                                         + " LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_GC.[G#]"
                                         + " WHERE RO<>''"
                                         + " AND PMS_FIAS_GC.STATE=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString()
                                         + " ORDER BY DA_TI;";
                sqlReader = sqlCommand.ExecuteReader();

                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        // Each GC_Request is built from the reader's current row before the next
                        // Read advances it.
                        fiasGC.Add(new GC_Request(sqlReader));
                    }
                }

                sqlReader.Close();
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                bigLogger.Log(10, "GetFiasGC - " + ex.Message);
                fiasGC = null;
            }
            finally
            {
                if (sqlReader != null && !sqlReader.IsClosed)
                {
                    sqlReader.Close();
                }

                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

            return fiasGC;
        }

        /// <summary>
        /// Applies each pending room change through ChangeRoom, passing the old and new room
        /// numbers, the stay dates, the reservation number as text and the default time slot. Each
        /// row is set to READ right after its own call, so if an exception stops the loop, rows
        /// already handled stay READ and the rest stay RECEIVE for the next pass.
        /// </summary>
        private void Elaborate_FiasGC_Requests()
        {
            try
            {
                List<GC_Request> fiasGC = this.GetFiasGC();
                if (fiasGC != null && fiasGC.Count > 0)
                {
                    for (Int32 indGC = 0; indGC < fiasGC.Count; indGC++)
                    {
                        ChangeRoom(fiasGC[indGC].IDRawRequest, fiasGC[indGC].Workstation, fiasGC[indGC].OldRoomNumber, fiasGC[indGC].RoomNumber, fiasGC[indGC].ArrivalDate, fiasGC[indGC].DepartureDate, fiasGC[indGC].ReservationNumber.ToString(), idDefaultTimeSlot, Static.Enum.PMS.FIAS, fiasGC[indGC].LastName, fiasGC[indGC].FirstName, fiasGC[indGC].A0);
                        // The row is marked READ once ChangeRoom has returned, with no check on
                        // its outcome; UPDATED_TIMESTAMP takes the server's time.
                        bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_GC] SET [STATE]=" + ((Int32)Static.Enum.FIASState.READ).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + fiasGC[indGC].ID.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Elaborate_FiasGC_Requests", ex.Message);
            }
        }
        #endregion GC - Cambio camera

        #region GI - Check-In

        /// <summary>
        /// Reads pending check-in rows the same way as GetFiasGC, with a single ENVIRONMENT join on
        /// RN and no RO filter; it has the same empty and null results.
        /// </summary>
        private List<GI_Request> GetFiasGI()
        {
            List<GI_Request> fiasGI = new List<GI_Request>();
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlReader = null;

            sqlConnection.ConnectionString = bigQuery.ConnectionString;
            sqlCommand = new SqlCommand();
            sqlCommand.Connection = sqlConnection;
            sqlCommand.CommandType = CommandType.Text;

            try
            {
                sqlConnection.Open();

                sqlCommand.CommandText = "SELECT PMS_FIAS_GI.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION"
                                         + " FROM PMS_FIAS_GI LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_GI.RN"
                                         + " LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_GI.[G#]"
                                         + " WHERE PMS_FIAS_GI.STATE=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString()
                                         + " ORDER BY DA_TI;";
                sqlReader = sqlCommand.ExecuteReader();

                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        fiasGI.Add(new GI_Request(sqlReader));
                    }
                }

                sqlReader.Close();
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                bigLogger.Log(10, "GetFiasGI - " + ex.Message);
                fiasGI = null;
            }
            finally
            {
                if (sqlReader != null && !sqlReader.IsClosed)
                {
                    sqlReader.Close();
                }

                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

            return fiasGI;
        }

        /// <summary>
        /// Feeds each pending row to CheckIn. Rows with SwapFlag set are passed over without an
        /// update, so their STATE stays as it is.
        /// </summary>
        private void Elaborate_FiasGI_Requests()
        {
            try
            {
                List<GI_Request> fiasGI = this.GetFiasGI();
                if (fiasGI != null && fiasGI.Count > 0)
                {
                    for (Int32 indGI = 0; indGI < fiasGI.Count; indGI++)
                    {
                        if (!fiasGI[indGI].SwapFlag) // Il check-in deriva da un cambio camera, ad una prenotazione con gia' delle tessere associate. In questo caso non faccio niente.
                        {
                            Boolean createCardInCheckIn = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new String[0] { }, new String[0] { }, "NAME", "PMS_FiasCreateCardInCheckIn", "VALUE", true, true);
                            Boolean autoCheckIn = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new String[0] { }, new String[0] { }, "NAME", "AutoCheckIn", "VALUE", false, true);

                            // Empty strings and zeros fill the parameters this request does not
                            // supply; the reservation number is passed as text and the time slot
                            // is the interface default.
                            CheckIn(fiasGI[indGI].IDRawRequest,
                                    fiasGI[indGI].Workstation,
                                    fiasGI[indGI].RoomNumber,
                                    fiasGI[indGI].Title,
                                    fiasGI[indGI].FirstName,
                                    fiasGI[indGI].LastName,
                                    "",
                                    "",
                                    fiasGI[indGI].ArrivalDate,
                                    fiasGI[indGI].DepartureDate,
                                    fiasGI[indGI].ReservationNumber.ToString(),
                                    idDefaultTimeSlot,
                                    "",
                                    Static.Enum.PMS.FIAS,
                                    "",
                                    0,
                                    0,
                                    fiasGI[indGI].A0);

                            // Marked READ once CheckIn returns, with no check on its outcome,
                            // unlike the check-out path, which depends on CheckOut's result.
                            bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_GI] SET [STATE]=" + ((Int32)Static.Enum.FIASState.READ).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + fiasGI[indGI].ID.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Elaborate_FiasGI_Requests", ex.Message);
            }
        }
        #endregion GI - Check-In

        #region GO - Check-Out

        /// <summary>
        /// Reads pending check-out rows with the same query shape and the same empty or null
        /// results as GetFiasGI.
        /// </summary>
        private List<GO_Request> GetFiasGO()
        {
            List<GO_Request> fiasGO = new List<GO_Request>();
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlReader = null;

            sqlConnection.ConnectionString = bigQuery.ConnectionString;
            sqlCommand = new SqlCommand();
            sqlCommand.Connection = sqlConnection;
            sqlCommand.CommandType = CommandType.Text;

            try
            {
                sqlConnection.Open();

                sqlCommand.CommandText = "SELECT PMS_FIAS_GO.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION"
                                         + " FROM PMS_FIAS_GO LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_GO.RN"
                                         + " LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_GO.[G#]"
                                         + " WHERE PMS_FIAS_GO.STATE=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString()
                                         + " ORDER BY DA_TI;";
                sqlReader = sqlCommand.ExecuteReader();

                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        fiasGO.Add(new GO_Request(sqlReader));
                    }
                }

                sqlReader.Close();
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                bigLogger.Log(10, "GetFiasGO - " + ex.Message);
                fiasGO = null;
            }
            finally
            {
                if (sqlReader != null && !sqlReader.IsClosed)
                {
                    sqlReader.Close();
                }

                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }

            return fiasGO;
        }

        /// <summary>
        /// Feeds each pending row without SwapFlag to CheckOut. Only a true result moves the row to
        /// READ; a false result leaves it in RECEIVE, so with the default 3-second interval it is
        /// tried again about 3 seconds after the pass ends.
        /// </summary>
        private void Elaborate_FiasGO_Requests()
        {
            try
            {
                List<GO_Request> fiasGO = this.GetFiasGO();
                if (fiasGO != null && fiasGO.Count > 0)
                {
                    for (Int32 indGO = 0; indGO < fiasGO.Count; indGO++)
                    {
                        if (!fiasGO[indGO].SwapFlag) // Il check-out deriva da un cambio camera, creato solo per permettere il check-in nella nuova camera. In questo caso non faccio niente.
                        {
                            // Read again for each row with true as the fallback, so a change in
                            // SETTINGS is picked up on the next row without a restart; the value
                            // becomes CheckOut's last argument.
                            Boolean removeCardInCheckOut = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new String[0] { }, new String[0] { }, "NAME", "PMS_FiasDeleteCardInCheckOut", "VALUE", true, true);

                            Boolean ret = CheckOut(fiasGO[indGO].IDRawRequest, fiasGO[indGO].Workstation, fiasGO[indGO].RoomNumber, fiasGO[indGO].ReservationNumber.ToString(), removeCardInCheckOut);

                            if (ret)
                            {
                                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_GO] SET [STATE]=" + ((Int32)Static.Enum.FIASState.READ).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + fiasGO[indGO].ID.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Elaborate_FiasGO_Requests", ex.Message);
            }
        }
        #endregion GO - Check-Out

        #region KR - Chiave abilitata

        /// <summary>
        /// Reads pending KR rows. Besides ID_ROOM for the request's room, it returns the room held
        /// by the matching reservation as ID_ROOM_RESERVATION. Reservations whose State is
        /// 'Archivio' are not joined, so for those the reservation columns come back NULL.
        /// </summary>
        private List<KR_Request> GetFiasKR()
        {
            List<KR_Request> fiasKR = new List<KR_Request>();
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlReader = null;

            sqlConnection.ConnectionString = bigQuery.ConnectionString;
            sqlCommand = new SqlCommand();
            sqlCommand.Connection = sqlConnection;
            sqlCommand.CommandType = CommandType.Text;

            try
            {
                sqlConnection.Open();

                sqlCommand.CommandText = "SELECT PMS_FIAS_KR.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT AS ID_ROOM_RESERVATION, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION"
                                         + " FROM PMS_FIAS_KR LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_KR.RN"
                                         + " LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_KR.[G#] AND ENVIRONMENT_CUSTOMERS.State != 'Archivio'"
                                         + "WHERE PMS_FIAS_KR.STATE=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString()
                                         + " ORDER BY DA_TI;";
                sqlReader = sqlCommand.ExecuteReader();

                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        fiasKR.Add(new KR_Request(sqlReader));
                    }
                }

                sqlReader.Close();
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                bigLogger.Log(10, "GetFiasKR - " + ex.Message);
                fiasKR = null;
            }
            finally
            {
                if (sqlReader != null && !sqlReader.IsClosed)
                {
                    sqlReader.Close();
                }

                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }
            return fiasKR;
        }

        /// <summary>
        /// Handles each KR row in three steps: an optional removal of existing access, a card add
        /// along one of three paths, and a final update that sets the row to READ whatever the
        /// paths did.
        /// </summary>
        private void Elaborate_FiasKR_Requests()
        {
            try
            {
                List<KR_Request> fiasKR = this.GetFiasKR();
                if (fiasKR != null && fiasKR.Count > 0)
                {
                    bigLogger.Log(1, "Elaborate_FiasKR_Requests for " + fiasKR.Count.ToString() + " KR");
                    for (Int32 indKR = 0; indKR < fiasKR.Count; indKR++)
                    {
                        // Removal runs only when the setting read in Start is on and the key type
                        // is "N". Access is removed from every room listed in SuiteInfo and then
                        // from the request's own room.
                        if (enableKeyRemoval)
                        {
                            if (fiasKR[indKR].KeyType == "N")
                            {
                                if (fiasKR[indKR].SuiteInfo.Length > 0)
                                {
                                    // SuiteInfo holds room numbers separated by semicolons;
                                    // "101;102", for example, gives two lookups. A room number
                                    // whose lookup returns 0 or less is skipped.
                                    String[] suiteInfo = fiasKR[indKR].SuiteInfo.Split(';');
                                    for (Int32 indSI = 0; indSI <= suiteInfo.GetUpperBound(0); indSI++)
                                    {
                                        Int32 idEnvSI = bigQuery.GetIDEnvironmentByRoomNumber(suiteInfo[indSI], Static.Enum.EnvironmentType.ROOM);
                                        if (idEnvSI > 0)
                                        {
                                            bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", fiasKR[indKR].Workstation, idEnvSI);
                                        }
                                    }
                                }
                                // The request's own room loses access even when SuiteInfo is
                                // empty.
                                bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", fiasKR[indKR].Workstation, fiasKR[indKR].IDRoom);
                            }
                        }

                        bigLogger.Log(1, "Elaborate_FiasKR_Requests " + fiasKR[indKR].ID.ToString() + "- g# " + fiasKR[indKR].ReservationNumber.ToString() + " KRs[i].IDRoomReservation=" + fiasKR[indKR].IDRoomReservation.ToString() + " KRs[i].IDRoom=" + fiasKR[indKR].IDRoom.ToString());
                        // First path: the request names a reservation, and that reservation is in
                        // the same room as the request. The card is added only if
                        // GetReservationByReservationCode finds the code again.
                        if (fiasKR[indKR].ReservationNumber > 0 && fiasKR[indKR].IDRoomReservation == fiasKR[indKR].IDRoom)
                        {
                            bigLogger.Log(1, "Elaborate_FiasKR_Requests - Add card to reservation");
                            List<SelraLio> reservationDB = new List<SelraLio>();
                            if (bigQuery.GetReservationByReservationCode(fiasKR[indKR].ReservationNumber.ToString(), out reservationDB))
                            {
                                if (AddCardToReservation(fiasKR[indKR].IDRawRequest, fiasKR[indKR].Workstation, fiasKR[indKR].ReservationNumber.ToString(), idDefaultTimeSlot, fiasKR[indKR].KeyCount, fiasKR[indKR].SuiteInfo, fiasKR[indKR].RoomNumber, ""))
                                {
                                    bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((Int32)Static.Enum.FIASState.READ).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + fiasKR[indKR].ID.ToString());
                                }
                            }
                        }
                        else if (fiasKR[indKR].IDRoom > 0)
                        {
                            // Reached when the reservation is missing or sits in another room but
                            // the request's room exists. The code looks for a reservation in
                            // Check-In state in that room and creates one when none is found.
                            List<SelraLio> reservationByIdRoomDB = null;
                            // Single quotes are doubled so the room number stays inside the quoted
                            // literal of the where clause; a null room number becomes an empty
                            // string.
                            String roomNumberSql = (fiasKR[indKR].RoomNumber ?? "").Replace("'", "''");
                            if (bigQuery.GetReservationByWhereClause(" ENVIRONMENT.N_ROOM = '" + roomNumberSql + "' AND ENVIRONMENT_CUSTOMERS.STATE = 'Check-In'", out reservationByIdRoomDB))
                            {
                                // The card goes to the first reservation returned for the room,
                                // under that reservation's code rather than the request's number.
                                if (AddCardToReservation(fiasKR[indKR].IDRawRequest, fiasKR[indKR].Workstation, reservationByIdRoomDB[0].ReservationCode.ToString(), idDefaultTimeSlot, fiasKR[indKR].KeyCount, fiasKR[indKR].SuiteInfo, fiasKR[indKR].RoomNumber, ""))
                                {
                                    bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((Int32)Static.Enum.FIASState.READ).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + fiasKR[indKR].ID.ToString());
                                }
                            }
                            else
                            {
                                // Dates are turned into strings for CreateReservation. The new
                                // reservation uses the request's last name and reservation number,
                                // and the card is then added under that number.
                                String arrivalDateString = Static.BIG.GetTimeStampWelbeRiaFormat(fiasKR[indKR].ArrivalDate, false);
                                String departureDateString = Static.BIG.GetTimeStampWelbeRiaFormat(fiasKR[indKR].DepartureDate, false);
                                if (CreateReservation(fiasKR[indKR].IDRawRequest, fiasKR[indKR].Workstation, fiasKR[indKR].RoomNumber, fiasKR[indKR].LastName, "", arrivalDateString, departureDateString, fiasKR[indKR].ReservationNumber.ToString()))
                                {
                                    if (AddCardToReservation(fiasKR[indKR].IDRawRequest, fiasKR[indKR].Workstation, fiasKR[indKR].ReservationNumber.ToString(), idDefaultTimeSlot, fiasKR[indKR].KeyCount, fiasKR[indKR].SuiteInfo, fiasKR[indKR].RoomNumber, ""))
                                    {
                                        bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((Int32)Static.Enum.FIASState.READ).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + fiasKR[indKR].ID.ToString());
                                    }
                                }
                            }
                        }

                        // Runs for every row whatever happened above, so no KR row that reaches
                        // this line stays in RECEIVE, even when no card was added.
                        bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((Int32)Static.Enum.FIASState.READ).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + fiasKR[indKR].ID.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Elaborate_FiasKR_Requests", ex.Message);
            }
        }

        #endregion KR - Chiave abilitata

        #region KM - Modifica chiave

        /// <summary>
        /// Reads pending KM rows with the same joins as GetFiasKR, including the exclusion of
        /// reservations in 'Archivio' state.
        /// </summary>
        private List<KM_Request> GetFiasKM()
        {
            List<KM_Request> fiasKM = new List<KM_Request>();
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlReader = null;

            sqlConnection.ConnectionString = bigQuery.ConnectionString;
            sqlCommand = new SqlCommand();
            sqlCommand.Connection = sqlConnection;
            sqlCommand.CommandType = CommandType.Text;

            try
            {
                sqlConnection.Open();

                sqlCommand.CommandText = "SELECT PMS_FIAS_KM.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT AS ID_ROOM_RESERVATION, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION"
                                         + " FROM PMS_FIAS_KM LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_KM.RN"
                                         + " LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_KM.[G#] AND ENVIRONMENT_CUSTOMERS.State != 'Archivio'"
                                         + " WHERE PMS_FIAS_KM.STATE=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString()
                                         + " ORDER BY DA_TI;";
                sqlReader = sqlCommand.ExecuteReader();

                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        fiasKM.Add(new KM_Request(sqlReader));
                    }
                }

                sqlReader.Close();
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                bigLogger.Log(10, "GetFiasKM - " + ex.Message);
                fiasKM = null;
            }
            finally
            {
                if (sqlReader != null && !sqlReader.IsClosed)
                {
                    sqlReader.Close();
                }

                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }
            return fiasKM;
        }

        /// <summary>
        /// For each KM row tied to a known reservation, moves every reservation with that code that
        /// still sits in the old room to the request's room and dates. The row is set to READ in
        /// every case, even when nothing matched.
        /// </summary>
        private void Elaborate_FiasKM_Requests()
        {
            try
            {
                List<KM_Request> fiasKM = this.GetFiasKM();
                if (fiasKM != null && fiasKM.Count > 0)
                {
                    bigLogger.Log(1, "Elaborate_FiasKM_Requests for " + fiasKM.Count.ToString() + " KR");
                    for (Int32 indKM = 0; indKM < fiasKM.Count; indKM++)
                    {
                        if (fiasKM[indKM].IDReservation > 0)
                        {
                            List<SelraLio> reservationDB = new List<SelraLio>();
                            // The lookup uses the request's reservation number as the reservation code.
                            if (bigQuery.GetReservationByReservationCode(fiasKM[indKM].ReservationNumber.ToString(), out reservationDB))
                            {
                                foreach (SelraLio resDB in reservationDB)
                                {
                                    // Room numbers are compared ignoring case and surrounding
                                    // spaces, so " 101 " matches "101"; a reservation in any other
                                    // room under the same code is left alone.
                                    if (resDB.NRoom.Trim().ToUpper() == fiasKM[indKM].OldRoomNumber.Trim().ToUpper())
                                    {
                                        // Passes the reservation's own ID together with the
                                        // ID_ROOM of the request's new room and the request's
                                        // arrival and departure dates.
                                        bigQuery.AccessControl_EditReservation(ref bigSrv3, "FIASInterface", fiasKM[indKM].Workstation, resDB.ID, fiasKM[indKM].IDRoom, fiasKM[indKM].ArrivalDate, fiasKM[indKM].DepartureDate);

                                    }
                                }
                            }
                        }

                        bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KM] SET [STATE]=" + ((Int32)Static.Enum.FIASState.READ).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + fiasKM[indKM].ID.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Elaborate_FiasKM_Requests", ex.Message);
            }
        }
        #endregion KM - Modifica chiave

        #region KD - Chiave disattivata

        /// <summary>
        /// Reads pending KD rows; unlike the KR and KM queries, it joins reservations in any state.
        /// </summary>
        private List<KD_Request> GetFiasKD()
        {
            List<KD_Request> fiasKD = new List<KD_Request>();
            SqlConnection sqlConnection = new SqlConnection();
            SqlCommand sqlCommand;
            SqlDataReader sqlReader = null;

            sqlConnection.ConnectionString = bigQuery.ConnectionString;
            sqlCommand = new SqlCommand();
            sqlCommand.Connection = sqlConnection;
            sqlCommand.CommandType = CommandType.Text;

            try
            {
                sqlConnection.Open();

                sqlCommand.CommandText = "SELECT PMS_FIAS_KD.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION"
                                         + " FROM PMS_FIAS_KD LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_KD.RN"
                                         + " LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_KD.[G#]"
                                         + " WHERE PMS_FIAS_KD.STATE=" + ((Int32)Static.Enum.FIASState.RECEIVE).ToString()
                                         + " ORDER BY DA_TI;";
                sqlReader = sqlCommand.ExecuteReader();

                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        fiasKD.Add(new KD_Request(sqlReader));
                    }
                }

                sqlReader.Close();
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
                bigLogger.Log(10, "GetFiasKD - " + ex.Message);
                fiasKD = null;
            }
            finally
            {
                if (sqlReader != null && !sqlReader.IsClosed)
                {
                    sqlReader.Close();
                }

                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                {
                    sqlConnection.Close();
                }
            }
            return fiasKD;
        }

        /// <summary>
        /// Handles each KD row: updates or removes access, checks out reservations left with no
        /// valid card, records an unlock action for the workstation, and marks both the KD row and
        /// its raw request as handled.
        /// </summary>
        private void Elaborate_FiasKD_Requests()
        {
            try
            {
                List<KD_Request> fiasKD = this.GetFiasKD();
                if (fiasKD != null && fiasKD.Count > 0)
                {
                    for (Int32 indKD = 0; indKD < fiasKD.Count; indKD++)
                    {
                        // With a reservation number, the cards for every customer and every room
                        // tied to that code, in any state, go through CheckOut_UpdateCards once
                        // per room. Nothing happens when either list is null or empty.
                        if (fiasKD[indKD].ReservationNumber > 0)
                        {
                            List<Int32> idsNominatives = bigQuery.GetIDsCustomerStaffByReservationCodeEveryState(fiasKD[indKD].ReservationNumber.ToString());
                            List<Int32> idsRooms = bigQuery.GetIDsEnvironmentByReservationCodeEveryState(fiasKD[indKD].ReservationNumber.ToString());
                            if (idsNominatives != null && idsNominatives.Count > 0 && idsRooms != null && idsRooms.Count > 0)
                            {
                                // Module name for the update: "PMSInterface", plus "_" and the
                                // workstation when there is one. Workstation "3" gives
                                // "PMSInterface_3", and an empty one gives plain "PMSInterface".
                                String moduleId = "PMSInterface";
                                if (fiasKD[indKD].Workstation.Length > 0)
                                {
                                    moduleId += "_" + fiasKD[indKD].Workstation;
                                }

                                for (Int32 indIR = 0; indIR < idsRooms.Count; indIR++)
                                {
                                    CheckOut_UpdateCards(idsNominatives, idsRooms[indIR], fiasKD[indKD].Workstation, moduleId);
                                }
                            }
                        }
                        else
                        {
                            // Without a reservation number, access is removed from each room in
                            // SuiteInfo and from the request's room, as in the KR removal step but
                            // with no setting check.
                            if (fiasKD[indKD].SuiteInfo.Length > 0)
                            {
                                String[] suiteInfo = fiasKD[indKD].SuiteInfo.Split(';');
                                for (Int32 indSI = 0; indSI <= suiteInfo.GetUpperBound(0); indSI++)
                                {
                                    Int32 idEnvSI = bigQuery.GetIDEnvironmentByRoomNumber(suiteInfo[indSI], Static.Enum.EnvironmentType.ROOM);
                                    if (idEnvSI > 0)
                                    {
                                        bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", fiasKD[indKD].Workstation, idEnvSI);
                                    }
                                }
                            }
                            bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", fiasKD[indKD].Workstation, fiasKD[indKD].IDRoom);
                        }
                        // For requests with a reservation number, each reservation with that code
                        // is checked out with card removal requested, unless it still has at least
                        // one valid card.
                        if (fiasKD[indKD].ReservationNumber > 0)
                        {
                            List<SelraLio> dbReservationsList;
                            if (bigQuery.GetReservationByReservationCode(fiasKD[indKD].ReservationNumber.ToString(), out dbReservationsList))
                            {
                                foreach (SelraLio dbReservation in dbReservationsList)
                                {
                                    Boolean haveValidCards = false;
                                    List<BIGCardDB> dbCardList;
                                    if (bigQuery.GetCardsByIDReservation(dbReservation.ID, out dbCardList))
                                    {
                                        foreach (BIGCardDB dbCard in dbCardList)
                                        {
                                            // The loop stops at the first valid card. If
                                            // GetCardsByIDReservation returns false,
                                            // haveValidCards stays false and the reservation is
                                            // checked out.
                                            haveValidCards = haveValidCards || dbCard.IsValid;
                                            if (haveValidCards)
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    if (!haveValidCards)
                                    {
                                        // Uses the room and code stored on the reservation, not
                                        // the request's, and ignores CheckOut's result.
                                        this.CheckOut(fiasKD[indKD].IDRawRequest, fiasKD[indKD].Workstation, dbReservation.NRoom, dbReservation.ReservationCode, true);
                                    }
                                }
                            }
                        }
                        // An UnlockByNominative action is saved for every KD row, whichever branch
                        // ran, tagged with this interface's workstation ID and the workstation
                        // named in the request.
                        BIGPMSClientActionDB workstationActionDB = new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                        workstationActionDB.ActionKind = Static.Enum.PMSAction.UnlockByNominative;
                        workstationActionDB.IDWorkstation = workstation.ID;
                        workstationActionDB.PMSWorkstation = fiasKD[indKD].Workstation;
                        workstationActionDB.TimeStamp = DateTime.Now;
                        workstationActionDB.SaveChanges("PMSInterface");

                        // Both updates go to ExecuteNonQueryRequest in one call: the KD row
                        // becomes READ, and its raw request is flagged as handled with an empty
                        // exception message. If an exception stops processing before this point,
                        // neither update is written, and the row is read again on the next pass.
                        List<String> sqlQueries = new List<String>();
                        sqlQueries.Add("UPDATE [PMS_FIAS_KD] SET [STATE]=" + ((Int32)Static.Enum.FIASState.READ).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + fiasKD[indKD].ID.ToString());
                        sqlQueries.Add("UPDATE [PMS_RAW_REQUESTS] SET [HANDLED]=1,[HANDLED_TIMESTAMP]=GETDATE(),[EXCEPTION_MESSAGE]='' WHERE ID=" + fiasKD[indKD].IDRawRequest.ToString());
                        bigQuery.ExecuteNonQueryRequest(sqlQueries);
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, this.GetType().Name, "Elaborate_FiasKD_Requests", ex.Message);
            }
        }
        #endregion KD - Chiave disattivata
    }
}

/*
 * Connects this interface to a property-management system over TCP, turns its pipe-delimited guest
 * and key records into rows of the PMS_FIAS_GI, GO, GC, KR and KD tables, and later applies those
 * rows as check-ins, check-outs, room changes, card issues and access removals. Inside the nested
 * FIASClient, a Listening thread reads the socket into the receivedMessages queue. A HandleInput
 * thread parses each message and runs the LS/LA handshake together with a KeepAlive thread, and it
 * gives each guest or key record its own thread, which saves the raw text and inserts a table row.
 * A new row starts as Inserted, or as Managed when it matched recent related rows for the same
 * room; unmatched rows of the room are moved to Managed after waitingRelatedRequest seconds. The
 * outer class's polling timer applies Managed rows oldest first and marks them Elaborated, while
 * every reply to the system goes through the sendMessages queue to one writer thread that lives as
 * long as the client.
 */
using System;
using System.Text;
using System.Threading;
using System.Timers;
using System.Globalization;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using BIG.Shared.Classes;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Calrara.BIGPMSInterface;

namespace BIG.Calrara.Managers
{
    public partial class FIASInterface : PMSInterface
    {
        /// <summary>
        /// Creates and connects the client first, then reads the key-removal flag and the polling
        /// interval; the interval setting is in seconds, so the default 3 gives a 3000 ms timer.
        /// Any exception is logged and turns the result into false, but a client that was already
        /// connected by then keeps running; for example a polling setting of 0 makes the Interval
        /// setter throw after Connect has already started the reader threads.
        /// </summary>
        public override bool Start()
        {
            bool Result = true;

            try
            {
                //Fideliio client
                fiasClient = new FIASClient(defaultArrivalTime, defaultDepartureTime, ref bigLogger, ref bigQuery);
                // Both handlers are raised by HandleInput after an LE record: the reconnect one in
                // most states, the disconnect one only when the status is Waiting_LE.
                fiasClient.OnReConnectRequest += FiasClient_OnReConnectRequest;
                fiasClient.OnDisconnectRequest += FiasClient_OnDisconnectRequest;
                // Connect starts the listening and input threads only when the constructor read a
                // host and a positive port; otherwise it returns and the client stays idle, while
                // the polling below still runs.
                fiasClient.Connect();

                //Fideliio enable keys removal parameter
                enableKeyRemoval = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASEnableKeyRemoval", "VALUE", false, true);

                timerPollingDB = new System.Timers.Timer();
                // The setting is multiplied by 1000 because Timer.Interval is in milliseconds; a
                // missing setting falls back to 3 seconds.
                timerPollingDB.Interval = (DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASPollingDBInterval", "VALUE", 3, true) * 1000);
                timerPollingDB.Elapsed += new System.Timers.ElapsedEventHandler(timerPollingDB_Elapsed);
                // From here the Elapsed handler runs on pool threads, in parallel with the client
                // threads that keep inserting rows into the same tables.
                timerPollingDB.Start();
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, GetType().Name, "Start", Ex.Message);
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Waits one second and then runs Disconnect followed by Connect on the same client object,
        /// so its queues, writer thread and settings are kept across the reconnect.
        /// </summary>
        private void FiasClient_OnReConnectRequest()
        {
            Thread.Sleep(1000);
            fiasClient.Reconnect();
        }

        /// <summary>
        /// Waits one second, then asks the base class for a restart on a separate thread, so this
        /// handler does not wait for that restart before disconnecting this client.
        /// </summary>
        private void FiasClient_OnDisconnectRequest()
        {
            Thread.Sleep(1000);

            // The restart request runs concurrently with the Disconnect below; the order in which
            // they finish is not fixed.
            new Thread(OnRestartPMSInterfaceRequest).Start();

            fiasClient.Disconnect();
        }

        /// <summary>
        /// Stops polling first, then detaches both event handlers before disconnecting and
        /// disposing the client, so no reconnect or restart handler of this instance is raised
        /// during teardown. Every step checks for null, so a second call, for example through
        /// Dispose, finds nothing left to stop and returns true. Errors are logged and reported as
        /// false.
        /// </summary>
        public override bool Stop()
        {
            bool Result = true;

            try
            {
                //Fideliio disable client
                // The lock keeps a polling pass that ends meanwhile from starting the timer again.
                lock (timerLock)
                {
                    if (timerPollingDB != null)
                        timerPollingDB.Stop();
                    timerPollingDB = null;
                }

                if (fiasClient != null)
                {
                    fiasClient.OnReConnectRequest -= FiasClient_OnReConnectRequest;
                    fiasClient.OnDisconnectRequest -= FiasClient_OnDisconnectRequest;
                    fiasClient.Disconnect();
                    // Dispose repeats Disconnect and then ends the writer thread that Initialize
                    // started.
                    fiasClient.Dispose();
                    fiasClient = null;
                }
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, GetType().Name, "Stop", Ex.Message);
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Stop runs before the base class disposal, so the polling timer and the client threads
        /// are gone before it.
        /// </summary>
        public override void Dispose()
        {
            Stop();
            base.Dispose();
        }

        /// <summary>
        /// One polling pass. A single UNION query counts the Managed rows of each of the five
        /// tables, the connection is closed, and only tables with a positive count get their
        /// Elaborate method; counts KR=2 and GI=0, for example, run only Elaborate_FiasKR_Requests.
        /// Each Elaborate method opens its own connection and catches its own errors, so a failure
        /// in one table does not stop the others in this pass.
        /// </summary>
        void timerPollingDB_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped at entry so the auto-resetting timer does not start another pass while this
            // one is still working through its tables.
            timerPollingDB.Stop();

            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader Reader = null;

            try
            {
                Connection.ConnectionString = bigQuery.ConnectionString;
                Command = new SqlCommand();
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;
                Connection.Open();

                // Names of the tables that have work in this pass, taken from the count query.
                List<string> FiasTables = new List<string>();

                // Each SELECT yields exactly one row, because COUNT without GROUP BY returns a row
                // even when nothing matches, so the reader gets five rows with ToHandle 0 for idle
                // tables.
                Command.CommandText = "SELECT 'PMS_FIAS_KR' AS TableName, COUNT([STATE]) AS ToHandle FROM [PMS_FIAS_KR] WHERE [STATE]=" + ((int)FIASRecordStatus.Managed).ToString();
                Command.CommandText += " UNION SELECT 'PMS_FIAS_KD' AS TableName, COUNT([STATE]) AS ToHandle FROM [PMS_FIAS_KD] WHERE [STATE]=" + ((int)FIASRecordStatus.Managed).ToString();
                Command.CommandText += " UNION SELECT 'PMS_FIAS_GC' AS TableName, COUNT([STATE]) AS ToHandle FROM [PMS_FIAS_GC] WHERE [STATE]=" + ((int)FIASRecordStatus.Managed).ToString();
                Command.CommandText += " UNION SELECT 'PMS_FIAS_GO' AS TableName, COUNT([STATE]) AS ToHandle FROM [PMS_FIAS_GO] WHERE [STATE]=" + ((int)FIASRecordStatus.Managed).ToString();
                Command.CommandText += " UNION SELECT 'PMS_FIAS_GI' AS TableName, COUNT([STATE]) AS ToHandle FROM [PMS_FIAS_GI] WHERE [STATE]=" + ((int)FIASRecordStatus.Managed).ToString();
                Reader = Command.ExecuteReader();

                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        // Only a non-NULL positive count adds the table name; zero counts are
                        // skipped.
                        if (!DBNull.Value.Equals(Reader["ToHandle"]) && Convert.ToInt32(Reader["ToHandle"]) > 0)
                            //Ci sono delle richieste da gestire nella tabella
                            if (!DBNull.Value.Equals(Reader["TableName"]))
                                FiasTables.Add(Reader["TableName"].ToString());
                    }
                }
                // The count connection is closed before dispatch, so it is not held while the
                // Elaborate methods open their own connections.
                Reader.Close();
                Connection.Close();

                // Dispatch follows the order the server returns the rows in, which the query does
                // not fix with an ORDER BY; a table name outside the five cases is ignored.
                for (int i = 0; i < FiasTables.Count; i++)
                {
                    switch (FiasTables[i])
                    {
                        case "PMS_FIAS_GC": Elaborate_FiasGC_Requests(); break;
                        case "PMS_FIAS_GI": Elaborate_FiasGI_Requests(); break;
                        case "PMS_FIAS_GO": Elaborate_FiasGO_Requests(); break;
                        case "PMS_FIAS_KD": Elaborate_FiasKD_Requests(); break;
                        case "PMS_FIAS_KR": Elaborate_FiasKR_Requests(); break;
                    }
                }
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, GetType().Name, "timerPollingDB_Elapsed", Ex.Message);
            }
            finally
            {
                // Covers the path where an exception left the reader or connection open before the
                // explicit closes above.
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();

                // Restarts even after an exception, so the next poll comes one full interval after
                // this one ends, unless Stop has run meanwhile.
                lock (timerLock)
                {
                    if (timerPollingDB != null)
                        timerPollingDB.Start();
                }
            }
        }

        /// <summary>
        /// Loads GC rows in state Managed, oldest DA_TI first, with the IDs of the new room (RN),
        /// the old room (RO) and the reservation matched by G#. Rows whose RO is empty are not
        /// returned. On any error the result is null rather than a partial list; when nothing
        /// matches it is an empty list.
        /// </summary>
        private List<GC_Request> GetFiasGC()
        {
            List<GC_Request> Requests = new List<GC_Request>();

            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader Reader = null;

            Connection.ConnectionString = bigQuery.ConnectionString;
            Command = new SqlCommand();
            Command.Connection = Connection;
            Command.CommandType = CommandType.Text;

            try
            {
                Connection.Open();

                // ENVIRONMENT is joined twice, once per room number, with the second copy aliased
                // so both IDs can be read; left joins leave an ID NULL when nothing matches.
                Command.CommandText = "SELECT PMS_FIAS_GC.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_OLD.ID AS ID_OLD_ROOM, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION FROM PMS_FIAS_GC LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_GC.RN LEFT OUTER JOIN ENVIRONMENT AS ENVIRONMENT_OLD ON ENVIRONMENT_OLD.N_ROOM=PMS_FIAS_GC.RO LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_GC.[G#] WHERE RO<>'' AND PMS_FIAS_GC.STATE=" + ((int)FIASRecordStatus.Managed) + " ORDER BY DA_TI;";
                Reader = Command.ExecuteReader();
                // Each row becomes one request object; its constructor reads columns by name, so a
                // column missing from this query makes the indexer throw and the catch below
                // returns null.
                if (Reader.HasRows)
                    while (Reader.Read())
                        Requests.Add(new GC_Request(Reader));
                Reader.Close();

                Connection.Close();
            }
            catch (Exception Ex)
            {
                // Logged at level 10 with the method name in the text; the caller only sees the
                // null result.
                bigLogger.Log(10, "GetFiasGC - " + Ex.Message);
                Requests = null;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return Requests;
        }

        /// <summary>
        /// Applies each pending room change in DA_TI order through ChangeRoom, passing old and new
        /// room, stay dates, reservation number as text, the default time slot, the guest names and
        /// A0, then marks the row Elaborated. The ChangeRoom result is not checked, so a row is
        /// marked once the call returns. An exception ends the loop; the rows not reached keep
        /// state Managed and a later polling pass picks them up.
        /// </summary>
        private void Elaborate_FiasGC_Requests()
        {
            try
            {
                List<GC_Request> Requests = GetFiasGC();
                if (Requests != null && Requests.Count > 0)
                {
                    for (int i = 0; i < Requests.Count; i++)
                    {
                        // ReservationNumber is the G# column as an int, turned back into text
                        // here; it is 0 when G# was NULL.
                        ChangeRoom(Requests[i].IDRawRequest,
                                            Requests[i].Workstation,
                                            Requests[i].OldRoomNumber,
                                            Requests[i].RoomNumber,
                                            Requests[i].ArrivalDate,
                                            Requests[i].DepartureDate,
                                            Requests[i].ReservationNumber.ToString(),
                                            false,
                                            idDefaultTimeSlot,
                                            BIG.Static.Enum.PMS.Fidelio_Fias,
                                            Requests[i].LastName,
                                            Requests[i].FirstName,
                                            Requests[i].A0);

                        // Updating by the row's own ID keeps the next count query from seeing it
                        // again.
                        bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_GC] SET [STATE]=" + ((int)FIASRecordStatus.Elaborated).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + Requests[i].ID, 30);
                    }
                }
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, GetType().Name, "Elaborate_FiasGC_Requests", Ex.Message);
            }
        }

        /// <summary>
        /// Loads GI rows in state Managed, oldest first, with the room ID matched by RN and the
        /// customer and reservation IDs matched by G#. Returns null on any error and an empty list
        /// when no rows match, which Elaborate_FiasGI_Requests treats alike.
        /// </summary>
        private List<GI_Request> GetFiasGI()
        {
            List<GI_Request> Requests = new List<GI_Request>();

            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader Reader = null;

            Connection.ConnectionString = bigQuery.ConnectionString;
            Command = new SqlCommand();
            Command.Connection = Connection;
            Command.CommandType = CommandType.Text;

            try
            {
                Connection.Open();

                // Unlike the GC query there is no extra filter, so every Managed GI row is
                // returned, including those flagged by SF.
                Command.CommandText = "SELECT PMS_FIAS_GI.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION FROM PMS_FIAS_GI LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_GI.RN LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_GI.[G#] WHERE PMS_FIAS_GI.STATE=" + ((int)FIASRecordStatus.Managed) + " ORDER BY DA_TI;";
                Reader = Command.ExecuteReader();
                if (Reader.HasRows)
                    while (Reader.Read())
                        Requests.Add(new GI_Request(Reader));
                Reader.Close();

                Connection.Close();
            }
            catch (Exception Ex)
            {
                bigLogger.Log(10, "GetFiasGI - " + Ex.Message);
                Requests = null;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return Requests;
        }

        /// <summary>
        /// Runs CheckIn for each pending GI row whose SwapFlag is false, oldest first, and marks
        /// each such row Elaborated once CheckIn returns. Rows with SwapFlag true are not passed to
        /// CheckIn and their state is not changed here. An exception stops the rest of the list for
        /// this pass.
        /// </summary>
        private void Elaborate_FiasGI_Requests()
        {
            try
            {
                List<GI_Request> Requests = GetFiasGI();
                if (Requests != null && Requests.Count > 0)
                {
                    for (int i = 0; i < Requests.Count; i++)
                    {
                        // SwapFlag is the SF column, which GuestIn sets to 1 whenever the GI
                        // message carried an SF field at all.
                        if (!Requests[i].SwapFlag)
                        {
                            // Both settings are read from the database for every row, so a change
                            // takes effect from the next row; the defaults are true for card
                            // creation and false for automatic check-in.
                            bool FiasCreateCardInCheckIn = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FiasCreateCardInCheckIn", "VALUE", true, true);
                            bool AutoCheckIn = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckIn", "VALUE", false, true);

                            // Only the room, title, names, dates, reservation number, A0 and the
                            // two settings vary per row; the empty strings, zeros and other flags
                            // are the same for every GI check-in.
                            CheckIn(Requests[i].IDRawRequest,
                                                Requests[i].Workstation,
                                                Requests[i].RoomNumber,
                                                Requests[i].Title,
                                                Requests[i].FirstName,
                                                Requests[i].LastName,
                                                "",
                                                "",
                                                Requests[i].ArrivalDate,
                                                Requests[i].DepartureDate,
                                                true,
                                                Requests[i].ReservationNumber.ToString(),
                                                false,
                                                idDefaultTimeSlot,
                                                FiasCreateCardInCheckIn,
                                                "",
                                                BIG.Static.Enum.PMS.Fidelio_Fias,
                                                "",
                                                0,
                                                0,
                                                AutoCheckIn,
                                                Requests[i].A0,
                                                false);

                            // Marked Elaborated whatever CheckIn returned.
                            bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_GI] SET [STATE]=" + ((int)FIASRecordStatus.Elaborated).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + Requests[i].ID, 30);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, GetType().Name, "Elaborate_FiasGI_Requests", Ex.Message);
            }
        }

        /// <summary>
        /// Loads GO rows in state Managed, oldest first, with the room ID from RN and the customer
        /// and reservation IDs from G#; null on error, empty when no rows match.
        /// </summary>
        private List<GO_Request> GetFiasGO()
        {
            List<GO_Request> Requests = new List<GO_Request>();

            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader Reader = null;

            Connection.ConnectionString = bigQuery.ConnectionString;
            Command = new SqlCommand();
            Command.Connection = Connection;
            Command.CommandType = CommandType.Text;

            try
            {
                Connection.Open();

                Command.CommandText = "SELECT PMS_FIAS_GO.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION FROM PMS_FIAS_GO LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_GO.RN LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_GO.[G#] WHERE PMS_FIAS_GO.STATE=" + ((int)FIASRecordStatus.Managed) + " ORDER BY DA_TI;";
                Reader = Command.ExecuteReader();
                if (Reader.HasRows)
                    while (Reader.Read())
                        Requests.Add(new GO_Request(Reader));
                Reader.Close();

                Connection.Close();
            }
            catch (Exception Ex)
            {
                bigLogger.Log(10, "GetFiasGO - " + Ex.Message);
                Requests = null;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return Requests;
        }

        /// <summary>
        /// Check-out for each pending GO row whose SwapFlag is false. A row is marked Elaborated
        /// only when CheckOut returns true; a false result leaves it Managed, so the next polling
        /// pass counts it again and retries the check-out.
        /// </summary>
        private void Elaborate_FiasGO_Requests()
        {
            try
            {
                List<GO_Request> Requests = GetFiasGO();
                if (Requests != null && Requests.Count > 0)
                {
                    for (int i = 0; i < Requests.Count; i++)
                        if (!Requests[i].SwapFlag)
                        {
                            // Read per row with a default of true and passed to CheckOut as its
                            // last argument.
                            bool FiasDeleteCardInCheckOut = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FiasDeleteCardInCheckOut", "VALUE", true, true);

                            if (CheckOut(Requests[i].IDRawRequest,
                                                    Requests[i].Workstation,
                                                    Requests[i].RoomNumber,
                                                    Requests[i].ReservationNumber.ToString(),
                                                    FiasDeleteCardInCheckOut))
                                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_GO] SET [STATE]=" + ((int)FIASRecordStatus.Elaborated).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + Requests[i].ID, 30);
                        }
                }
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, GetType().Name, "Elaborate_FiasGO_Requests", Ex.Message);
            }
        }

        /// <summary>
        /// Loads KR rows in state Managed, oldest first. Besides the room ID found by RN, it
        /// returns ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT as ID_ROOM_RESERVATION, the room of the
        /// reservation matched by G#, which Elaborate_FiasKR_Requests compares with the RN room.
        /// Null on error, empty when nothing matches.
        /// </summary>
        private List<KR_Request> GetFiasKR()
        {
            List<KR_Request> Requests = new List<KR_Request>();

            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader Reader = null;

            Connection.ConnectionString = bigQuery.ConnectionString;
            Command = new SqlCommand();
            Command.Connection = Connection;
            Command.CommandType = CommandType.Text;

            try
            {
                Connection.Open();

                Command.CommandText = "SELECT PMS_FIAS_KR.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT AS ID_ROOM_RESERVATION, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION FROM PMS_FIAS_KR LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_KR.RN LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_KR.[G#] WHERE PMS_FIAS_KR.STATE=" + ((int)FIASRecordStatus.Managed) + " ORDER BY DA_TI;";
                Reader = Command.ExecuteReader();
                if (Reader.HasRows)
                    while (Reader.Read())
                        Requests.Add(new KR_Request(Reader));
                Reader.Close();

                Connection.Close();
            }
            catch (Exception Ex)
            {
                bigLogger.Log(10, "GetFiasKR - " + Ex.Message);
                Requests = null;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return Requests;
        }

        /// <summary>
        /// Issues cards for pending key requests. With key removal enabled and key type N, access
        /// is first removed from every suite room and from the main room. Then a positive G# whose
        /// reservation room equals the RN room adds the cards to that reservation; otherwise, when
        /// the RN room exists, the first reservation in Check-In state on that room is used.
        /// </summary>
        private void Elaborate_FiasKR_Requests()
        {
            try
            {
                List<KR_Request> Requests = GetFiasKR();
                if (Requests != null && Requests.Count > 0)
                {
                    for (int i = 0; i < Requests.Count; i++)
                    {
                        //Key removal
                        if (enableKeyRemoval && Requests[i].KeyType == "N")
                        {
                            // SuiteInfo is a ';'-separated list of room numbers; for '101;102' two
                            // rooms are looked up and each one found with an ID above 0 loses
                            // access. An empty SuiteInfo skips the loop.
                            if (Requests[i].SuiteInfo.Length > 0)
                            {
                                string[] RoomsInSuite = Requests[i].SuiteInfo.Split(';');
                                // GetUpperBound(0) is Length - 1, so the <= bound visits every
                                // entry of the split.
                                for (int j = 0; j <= RoomsInSuite.GetUpperBound(0); j++)
                                {
                                    int IDSuiteRoom = bigQuery.GetIDEnvironmentByRoomNumber(RoomsInSuite[j], BIG.Static.Enum.EnvironmentType.Room);
                                    if (IDSuiteRoom > 0)
                                        bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", Requests[i].Workstation, IDSuiteRoom, true);
                                }
                            }
                            // The main room is handled after the suite rooms, using the ID that
                            // the query's join resolved from RN.
                            bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", Requests[i].Workstation, Requests[i].IDRoom, true);
                        }

                        // Level 1 trace of the three values that choose the branch below.
                        bigLogger.Log(1, "Elaborate_FiasKR_Requests - g# " + Requests[i].ReservationNumber + " KRs[i].IDRoomReservation=" + Requests[i].IDRoomReservation + " KRs[i].IDRoom=" + Requests[i].IDRoom);

                        // IDRoom comes from ENVIRONMENT by RN and IDRoomReservation from
                        // ENVIRONMENT_CUSTOMERS by G#; equal values mean the reservation is booked
                        // on the room the card is asked for. Example: G# 5001 booked on room ID 12
                        // with RN resolving to ID 12 takes this branch, while RN resolving to ID
                        // 15 falls through to the room lookup.
                        if (Requests[i].ReservationNumber > 0 && Requests[i].IDRoomReservation == Requests[i].IDRoom)
                        {
                            //Stato di New con Associazione ad una prenotazione
                            bigLogger.Log(1, "Elaborate_FiasKR_Requests - Add card to reservation");

                            // Key count, suite list and room number go with the request; the row
                            // is marked Elaborated here only when AddCardToReservation returns
                            // true.
                            if (AddCardToReservation(Requests[i].IDRawRequest,
                                                    Requests[i].Workstation,
                                                    Requests[i].ReservationNumber.ToString(),
                                                    true,
                                                    idDefaultTimeSlot,
                                                    Requests[i].KeyCount,
                                                    Requests[i].SuiteInfo,
                                                    Requests[i].RoomNumber))
                                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((int)FIASRecordStatus.Elaborated).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + Requests[i].ID, 30);
                        }
                        else if (Requests[i].IDRoom > 0)
                        {
                            //Stato di Add Card, sicuramente con stanza, con associazione alla prenotazione come primo CheckIn trovato per la camera
                            List<SelraLio> Reservations = null;

                            // The room number passes through Conversion.StrToSQL before going into
                            // the quoted literal; because of &&, AddCardToReservation runs only
                            // when the lookup returned true, and then with the code of the first
                            // reservation in the list.
                            if (bigQuery.GetReservationByWhereClause(" ENVIRONMENT.N_ROOM = '" + Conversion.StrToSQL(Requests[i].RoomNumber) + "' AND ENVIRONMENT_CUSTOMERS.STATE = 'Check-In'", ref Reservations)
                                    && AddCardToReservation(Requests[i].IDRawRequest,
                                                        Requests[i].Workstation,
                                                        Reservations[0].ReservationCode.ToString(),
                                                            true,
                                                            idDefaultTimeSlot,
                                                            Requests[i].KeyCount,
                                                            Requests[i].SuiteInfo,
                                                            Requests[i].RoomNumber))
                                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((int)FIASRecordStatus.Elaborated).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + Requests[i].ID, 30);
                        }
                        bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((int)FIASRecordStatus.Elaborated).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + Requests[i].ID, 30);
                    }
                }
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, GetType().Name, "Elaborate_FiasKR_Requests", Ex.Message);
            }
        }

        /// <summary>
        /// Loads KD rows in state Managed, oldest first, with the room ID from RN and the customer
        /// and reservation IDs from G#; null on error, empty when nothing matches.
        /// </summary>
        private List<KD_Request> GetFiasKD()
        {
            List<KD_Request> Requests = new List<KD_Request>();

            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader Reader = null;

            Connection.ConnectionString = bigQuery.ConnectionString;
            Command = new SqlCommand();
            Command.Connection = Connection;
            Command.CommandType = CommandType.Text;

            try
            {
                Connection.Open();

                // Same join shape as the GO query; the SI column comes back inside PMS_FIAS_KD.*
                // and becomes SuiteInfo.
                Command.CommandText = "SELECT PMS_FIAS_KD.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION FROM PMS_FIAS_KD LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_KD.RN LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_KD.[G#] WHERE PMS_FIAS_KD.STATE=" + ((int)FIASRecordStatus.Managed) + " ORDER BY DA_TI;";
                Reader = Command.ExecuteReader();
                if (Reader.HasRows)
                    while (Reader.Read())
                        Requests.Add(new KD_Request(Reader));
                Reader.Close();

                Connection.Close();
            }
            catch (Exception Ex)
            {
                bigLogger.Log(10, "GetFiasKD - " + Ex.Message);
                Requests = null;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                    Reader.Close();
                if (Connection != null && Connection.State != ConnectionState.Closed)
                    Connection.Close();
            }
            return Requests;
        }

        /// <summary>
        /// Handles key deletions. With a positive G#, cards are updated through
        /// CheckOut_UpdateCards for every room of that reservation; without one, access is removed
        /// from the suite rooms and the RN room as in the KR path. Whichever branch runs, a
        /// CheckOut client action is saved and the KD row and its raw request are marked done in
        /// one batch.
        /// </summary>
        private void Elaborate_FiasKD_Requests()
        {
            try
            {
                List<KD_Request> Requests = GetFiasKD();
                if (Requests != null && Requests.Count > 0)
                {
                    for (int i = 0; i < Requests.Count; i++)
                    {
                        // A NULL G# leaves ReservationNumber at int.MinValue and KeyDelete writes
                        // 0 for a missing G#, so both cases take the else branch.
                        if (Requests[i].ReservationNumber > 0)
                        {
                            List<int> IDsCustomerStaff = bigQuery.GetIDsCustomerStaffByReservationCodeEveryState(Requests[i].ReservationNumber.ToString());
                            List<int> IDsEnvironment = bigQuery.GetIDsEnvironmentByReservationCodeEveryState(Requests[i].ReservationNumber.ToString());

                            // Both lists must be non-empty; if either is null or empty nothing is
                            // updated for this row, but it is still recorded and marked done
                            // below.
                            if (IDsCustomerStaff != null && IDsCustomerStaff.Count > 0
                                    && IDsEnvironment != null && IDsEnvironment.Count > 0)
                            {
                                // The tag is 'PMSInterface' for an empty workstation, or
                                // 'PMSInterface_' plus the workstation, so WS '3' gives
                                // 'PMSInterface_3'.
                                string WhereClause = "PMSInterface";
                                if (Requests[i].Workstation.Length > 0)
                                    WhereClause += "_" + Requests[i].Workstation;
                                // One call per room, each with the full staff list.
                                for (int j = 0; j < IDsEnvironment.Count; j++)
                                    CheckOut_UpdateCards(IDsCustomerStaff, IDsEnvironment[j], Requests[i].Workstation, WhereClause);
                            }
                        }
                        else
                        {
                            if (Requests[i].SuiteInfo.Length > 0)
                            {
                                string[] RoomsInSuite = Requests[i].SuiteInfo.Split(';');
                                for (int j = 0; j <= RoomsInSuite.GetUpperBound(0); j++)
                                {
                                    int IDSuiteRoom = bigQuery.GetIDEnvironmentByRoomNumber(RoomsInSuite[j], BIG.Static.Enum.EnvironmentType.Room);
                                    if (IDSuiteRoom > 0)
                                        bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", Requests[i].Workstation, IDSuiteRoom, true);
                                }
                            }
                            bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", Requests[i].Workstation, Requests[i].IDRoom, true);
                        }

                        // Records the operation as a CheckOut action on this interface's
                        // workstation ID, with the PMS workstation code beside it and the local
                        // time as timestamp.
                        BIGPMSClientActionDB NewAction = new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                        NewAction.ActionKind = BIG.Static.Enum.PMSAction.CheckOut;
                        NewAction.IDWorkstation = workstation.ID;
                        NewAction.PMSWorkstation = Requests[i].Workstation;
                        NewAction.TimeStamp = DateTime.Now;
                        NewAction.SaveChanges("PMSInterface");

                        // Both updates go in one call: the KD row becomes Elaborated and the
                        // PMS_RAW_REQUESTS row is flagged handled with an empty exception message.
                        List<string> QueriesToRun = new List<string>();
                        QueriesToRun.Add("UPDATE [PMS_FIAS_KD] SET [STATE]=" + ((int)FIASRecordStatus.Elaborated).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + Requests[i].ID);
                        QueriesToRun.Add("UPDATE [PMS_RAW_REQUESTS] SET [HANDLED]=1,[HANDLED_TIMESTAMP]=GETDATE(),[EXCEPTION_MESSAGE]='' WHERE ID=" + Requests[i].IDRawRequest);
                        bigQuery.ExecuteNonQueryRequest(QueriesToRun, 30);
                    }
                }
            }
            catch (Exception Ex)
            {
                bigLogger.Log(99, GetType().Name, "Elaborate_FiasKD_Requests", Ex.Message);
            }
        }

        /// <summary>
        /// Returns the text with every character for which Char.IsControl is true removed, such as
        /// STX, ETX, CR, LF and tab, keeping the rest in order; STX 'LA|DA…|' ETX CR LF becomes
        /// 'LA|DA…|'.
        /// </summary>
        static string StripControlChars(string arg)
        {
            char[] arrC = arg.ToCharArray();
            StringBuilder ret = new StringBuilder(arg.Length);

            foreach (char c in arrC)
            {
                if (!Char.IsControl(c))
                    ret.Append(c);
            }
            return ret.ToString();
        }

        #region Request

        private partial class FIASClient : IDisposable
        {
            /// <summary>
            /// Raised by HandleInput after an LE ends its loop, on the input thread itself: this
            /// event when the status is Waiting_LE, the reconnect event otherwise.
            /// </summary>
            public event FidelioInterfaceDisconnectRequestEventHandler OnDisconnectRequest;
            public event FidelioInterfaceReConnectRequestEventHandler OnReConnectRequest;

            /// <summary>
            /// Live link check, evaluated on every read: a local host skips the
            /// network-availability test, then the socket must exist, report Connected and show no
            /// pending error on a zero-timeout poll. A false result also sets currentStatus to
            /// NotConnected, which makes KeepAlive send LS again once the link is back; an
            /// exception returns false without touching the status.
            /// </summary>
            private bool Connected
            {
                get
                {
                    try
                    {
                        bool Result = (isLocalHost || NetworkInterface.GetIsNetworkAvailable())
                                            && tcpClient != null && tcpClient.Client != null && tcpClient.Client.Connected
                                            && !tcpClient.Client.Poll(0, SelectMode.SelectError);
                        if (!Result)
                            currentStatus = FIASStatus.NotConnected;
                        return Result;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Creates the two queues and starts the writer thread. The queues link the threads:
            /// Listening fills receivedMessages for HandleInput, and SendMessage fills sendMessages
            /// for ElaborateWriteRequest. Called from the constructor before any setting is read,
            /// so the writer runs even when no host or port is configured.
            /// </summary>
            void Initialize()
            {
                receivedMessages = new Queue();
                sendMessages = new Queue();

                //Thread di invio e lettura dati
                elaborateWriteThread = new Thread(ElaborateWriteRequest);
                if (elaborateWriteThread.ThreadState != ThreadState.Running)
                    elaborateWriteThread.Start();
            }

            /// <summary>
            /// Sets defaults in seconds (connection 10, read 3, send 5, LA 120, related-request
            /// wait 5), then reads host, port and timeouts from SETTINGS. Timeouts are read only
            /// when the port is positive; with no host or no port it only logs, and Connect later
            /// starts no threads. Any exception ends the constructor silently, keeping whatever was
            /// read so far.
            /// </summary>
            public FIASClient(string DefaultArrivalTime, string DefaultDepartureTime, ref Logger BIGLogger, ref BIGQuery BIGQuery)
            {
                connectionInterval = 10;
                readInterval = 3;
                sendInterval = 5;
                laInterval = 120;
                waitingRelatedRequest = 5;
                isLocalHost = true;
                host = "";

                try
                {
                    Initialize();
                    bigLogger = BIGLogger;
                    bigQuery = BIGQuery;
                    defaultArrivalTime = DefaultArrivalTime;
                    defaultDepartureTime = DefaultDepartureTime;
                    //Legge dal database i parametri per la connessione con il client FIAS
                    host = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASHost", "VALUE", "", true);
                    // A blank host skips the port and timeout reads entirely.
                    if (host.Trim().Length > 0)
                    {
                        isLocalHost = host == "127.0.0.1" || host.ToUpper() == "LOCALHOST";
                        if (!isLocalHost)
                        {
                            IPAddress[] LocalAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
                            for (int i = 0; i < LocalAddresses.Length; i++)
                            {
                                if (host == LocalAddresses[i].ToString())
                                {
                                    isLocalHost = true;
                                    break;
                                }
                            }
                        }
                        // 0 is the default and means not configured; Connect needs a positive port
                        // before it starts any thread.
                        port = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASPort", "VALUE", 0, true);
                        if (port > 0)
                        {
                            connectionInterval = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASConnectionTimeout", "VALUE", connectionInterval, true);
                            readInterval = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASReadLineTimeout", "VALUE", readInterval, true);
                            sendInterval = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASSendTimeout", "VALUE", sendInterval, true);
                            laInterval = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASLATimeout", "VALUE", laInterval, true);
                            // In seconds: the default 5 becomes the 5000 ms correlation window and
                            // the 5 s wait used by the request handlers.
                            waitingRelatedRequest = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_FIASWaitingRelatedRequest", "VALUE", waitingRelatedRequest, true);

                            bigLogger.Log(99, "FidelioInterface will be connected to host " + host + ":" + port.ToString());
                        }
                        else
                            bigLogger.Log(99, "FidelioInterface: port not specified.");
                    }
                    else
                        bigLogger.Log(99, "FidelioInterface: host not specified.");
                }
                catch
                {
                    return;
                }
            }

            #region Distruttori
            /// <summary>
            /// Finalizer path: Dispose(false) skips the thread and socket teardown and only sets
            /// the disposed flag; exceptions are swallowed.
            /// </summary>
            ~FIASClient()
            {
                try
                {
                    Dispose(false);
                }
                catch
                {

                }
            }

            /// <summary>
            /// Explicit disposal tears down threads and socket and then suppresses the finalizer,
            /// which would have nothing left to do.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Only the explicit path (Disposing true) disconnects and aborts the writer thread;
            /// both paths leave IsDisposed true, and a later call skips the teardown.
            /// </summary>
            protected void Dispose(bool Disposing)
            {
                if (!IsDisposed)
                {
                    if (Disposing)
                    {
                        Disconnect();

                        try
                        {
                            //Distrugge i thread
                            if (elaborateWriteThread != null)
                                elaborateWriteThread.Abort();
                        }
                        catch
                        {
                            //Esco, suppongo i thread già morti
                        }
                        finally
                        {
                            IsDisposed = true;
                        }
                    }
                }
                IsDisposed = true;
            }
            #endregion Distruttori

            /// <summary>
            /// Full teardown followed by a fresh start of the listening and input threads; the
            /// writer thread and both queues are left as they are, so messages still waiting to be
            /// sent stay queued.
            /// </summary>
            public void Reconnect()
            {
                Disconnect();
                Connect();
            }

            /// <summary>
            /// Stops any previous listening, input and keep-alive threads and disconnects the old
            /// socket, each step in its own nested try so a failure does not skip the later ones.
            /// The finally then clears all thread references and the socket and, when host and port
            /// are set, starts new Listening and HandleInput threads; Listening starts the
            /// keep-alive thread once a connection succeeds.
            /// </summary>
            public bool Connect()
            {
                bool Result = true;

                try
                {
                    try
                    {
                        //Interrompe i thread
                        try
                        {
                            if (listeningThread != null)
                                listeningThread.Abort();
                        }
                        catch { }
                        finally
                        {
                            try
                            {
                                if (handleInputThread != null)
                                    handleInputThread.Abort();
                            }
                            catch { }
                            finally
                            {
                                try
                                {
                                    if (keepAliveThread != null)
                                    {
                                        // A keep-alive thread sleeping in its wait loop is
                                        // interrupted, which ends it through its outer catch; in
                                        // any other state it is aborted.
                                        if (keepAliveThread.ThreadState == ThreadState.WaitSleepJoin)
                                            keepAliveThread.Interrupt();
                                        else
                                            keepAliveThread.Abort();
                                    }
                                }
                                catch { }
                                finally
                                {
                                    //Interrompo comunque la connessione TCP
                                    if (tcpClient != null)
                                    {
                                        // The old socket is disconnected without reuse, and
                                        // tcpClient is cleared in the finally below, so Listening
                                        // builds a new TcpClient.
                                        tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                        tcpClient.Client.Disconnect(false);
                                    }
                                }
                            }
                        }

                    }
                    catch { }
                    finally
                    {
                        listeningThread = null;
                        handleInputThread = null;
                        keepAliveThread = null;
                        //Resetta lo stato della connessione
                        tcpClient = null;

                        // Both a host and a positive port are required; otherwise the client stays
                        // without reader threads.
                        if (host != "" && port > 0)
                        {
                            listeningThread = new Thread(Listening);
                            listeningThread.Start();

                            handleInputThread = new Thread(HandleInput);
                            handleInputThread.Start();
                        }
                    }
                    Result = true;
                }
                catch
                {
                    Result = false;
                }

                return Result;
            }

            /// <summary>
            /// Same thread teardown as Connect, but the socket is touched only when it reports
            /// Connected, and thread references are not cleared here; Connect clears them on the
            /// next start. After a connected socket is closed the status is NotConnected and
            /// tcpClient is null.
            /// </summary>
            public void Disconnect()
            {
                try
                {
                    if (listeningThread != null)
                        listeningThread.Abort();
                }
                catch { }
                finally
                {
                    try
                    {
                        if (handleInputThread != null)
                            handleInputThread.Abort();
                    }
                    catch { }
                    finally
                    {
                        try
                        {
                            if (keepAliveThread != null)
                            {
                                if (keepAliveThread.ThreadState == ThreadState.WaitSleepJoin)
                                    keepAliveThread.Interrupt();
                                else
                                    keepAliveThread.Abort();
                            }
                        }
                        catch { }
                        finally
                        {
                            // A socket that is already down is left as it is, so tcpClient and the
                            // status keep their values in that case.
                            if (tcpClient != null && tcpClient.Connected)
                            {
                                try
                                {
                                    //Lingering Socket disabled
                                    tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                    tcpClient.Client.Disconnect(false);
                                }
                                catch { }
                                finally
                                {
                                    currentStatus = FIASStatus.NotConnected;
                                    tcpClient = null;
                                }
                            }
                        }
                    }
                }
            }

            //Metodi per l'esecuzione dei thread
            private void Listening()
            {
                // Listening thread body: each loop either connects or reads. When Connected is
                // false the old socket is dropped and a new TcpClient connects to host:port,
                // waiting about connectionInterval seconds after each failure; when connected,
                // waiting bytes are read, decoded and queued for HandleInput. The 10 ms sleep at
                // the end of each loop keeps it from spinning.
                byte[] bytes = new byte[2048];
                int nBytes = 0;
                string StringBuffer = "";
                int ConnectionError = 0;

                try
                {
                    // Runs while this thread's state is Running; an abort from Connect or
                    // Disconnect ends it through the outer catch.
                    while (listeningThread.ThreadState == ThreadState.Running)
                    {
                        if (tcpClient == null)
                            tcpClient = new TcpClient();

                        // A freshly created TcpClient is not connected, so the first pass always
                        // goes down the connect branch.
                        if (!Connected)
                        {
                            try
                            {
                                //Lingering Socket disabled
                                tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                tcpClient.Client.Disconnect(false);
                                tcpClient = null;
                            }
                            catch (Exception Ex)
                            {
                                Ex.Message.ToString();
                            }

                            if (host != "" && port != 0)
                            {
                                try
                                {
                                    if (tcpClient == null)
                                        tcpClient = new TcpClient();
                                    // Blocks this thread until the connection is made or fails.
                                    tcpClient.Connect(host, port);
                                    //Connessione avvenuta a host:port

                                    //Resetto lo stato
                                    currentStatus = FIASStatus.Connected;
                                    ConnectionError = 0;

                                    //Invia comandi di stato SO|SA|SF|P1
                                    if (keepAliveThread == null)
                                    {
                                        // The first successful connection starts KeepAlive; on a
                                        // later reconnection the existing thread is told to end
                                        // its current wait, so it sends LS at once instead of
                                        // after up to laInterval seconds.
                                        keepAliveThread = new Thread(KeepAlive);
                                        keepAliveThread.Start();
                                    }
                                    else
                                        exitKeepAliveWaitingLoop = true;
                                }
                                catch (Exception Ex)
                                {
                                    Ex.Message.ToString();
                                    currentStatus = FIASStatus.NotConnected;

                                    //Uccide il thread se ancora vivo
                                    try
                                    {
                                        // Only a keep-alive thread that is neither running nor
                                        // sleeping is aborted and dropped, so one waiting in its
                                        // loop survives the failed attempt.
                                        if (keepAliveThread != null && keepAliveThread.ThreadState != ThreadState.Running && keepAliveThread.ThreadState != ThreadState.WaitSleepJoin)
                                            keepAliveThread.Abort();
                                    }
                                    catch { }
                                    finally
                                    {
                                        if (keepAliveThread != null && keepAliveThread.ThreadState != ThreadState.Running && keepAliveThread.ThreadState != ThreadState.WaitSleepJoin)
                                            keepAliveThread = null;
                                    }

                                    // With the default connectionInterval of 10, the loop below
                                    // makes 101 sleeps of 100 ms, about 10.1 s, checking IsAlive
                                    // at each step.
                                    ConnectionError++;

                                    //Aspetto un paio di secondi e riprovo.
                                    for (int w = connectionInterval * 10, c = 0; listeningThread.IsAlive && c <= w; c++)
                                        Thread.Sleep(100);
                                }
                            }
                        }
                        else
                        {
                            //Legge un dato dal client (\r come terminale)
                            try
                            {
                                // Reads only when a zero-timeout poll reports readable and no
                                // error; a readable socket that then returns 0 bytes is how a peer
                                // closing the connection shows up.
                                if ((tcpClient.Client.Poll(0, SelectMode.SelectRead)) && (!tcpClient.Client.Poll(0, SelectMode.SelectError)))
                                {
                                    do
                                    {
                                        // Reads up to 2048 bytes at a time and repeats while more
                                        // data is already waiting, so a burst of data becomes a
                                        // single queued message.
                                        nBytes = tcpClient.GetStream().Read(bytes, 0, bytes.Length);
                                        // Decoded with code page 437 and trimmed of whitespace;
                                        // StripControlChars then removes the STX and ETX framing
                                        // and any line breaks.
                                        StringBuffer += Encoding.GetEncoding(437).GetString(bytes, 0, nBytes).Trim();
                                        StringBuffer = StripControlChars(StringBuffer);
                                    }
                                    while (tcpClient.GetStream().DataAvailable);

                                    // nBytes is the count of the last read only; a positive count
                                    // queues the whole buffer under the queue lock, while zero
                                    // means the host closed the link and the socket is dropped.
                                    if (listeningThread.ThreadState == ThreadState.Running && nBytes > 0)
                                    {
                                        if (StringBuffer.Length > 0)
                                        {
                                            lock (receivedMessages)
                                            {
                                                receivedMessages.Enqueue(StringBuffer.ToString());
                                            }
                                            StringBuffer = "";
                                        }
                                    }
                                    else if (listeningThread.ThreadState == ThreadState.Running)
                                    {
                                        //Connessione interrotta lato host
                                        try
                                        {
                                            //Lingering Socket disabled
                                            tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                            tcpClient.Client.Disconnect(false);
                                        }
                                        catch (Exception Ex)
                                        {
                                            Ex.Message.ToString();
                                        }
                                        currentStatus = FIASStatus.NotConnected;
                                        tcpClient = null;
                                    }
                                }
                                // Restarts a keep-alive thread when the reference was dropped, for
                                // example after a failed connection attempt.
                                if (keepAliveThread == null)
                                {
                                    keepAliveThread = new Thread(KeepAlive);
                                    keepAliveThread.Start();
                                }

                            }
                            catch (Exception Ex)
                            {
                                Ex.Message.ToString();
                                // A read exception is handled like a close by the host: socket
                                // dropped, status NotConnected, and a wait of about
                                // connectionInterval seconds before the next connect.
                                if (listeningThread.ThreadState == ThreadState.Running)
                                {
                                    //Connessione interrotta lato host
                                    try
                                    {
                                        //Lingering Socket disabled
                                        tcpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, false);
                                        tcpClient.Client.Disconnect(false);
                                    }
                                    catch { }
                                    currentStatus = FIASStatus.NotConnected;
                                    tcpClient = null;

                                    //Uccide il thread se ancora vivo
                                    try
                                    {
                                        if (keepAliveThread != null && keepAliveThread.ThreadState != ThreadState.Running && keepAliveThread.ThreadState != ThreadState.WaitSleepJoin)
                                            keepAliveThread.Abort();
                                    }
                                    catch { }
                                    finally
                                    {
                                        if (keepAliveThread != null && keepAliveThread.ThreadState != ThreadState.Running && keepAliveThread.ThreadState != ThreadState.WaitSleepJoin)
                                            keepAliveThread = null;
                                    }

                                    //Aspetto un paio di secondi e riprovo.
                                    for (int w = connectionInterval * 10, c = 0; listeningThread.IsAlive && c <= w; c++)
                                        Thread.Sleep(100);
                                }
                            }
                        }
                        Thread.Sleep(10);
                    }
                }
                catch { }
            }

            //Ricezione dei dati dal PMS
            //LS -> LA
            private void HandleInput()
            {
                // Input thread body: takes one queued message at a time and dispatches on its
                // first field. Link records LA and LS are answered inline and change
                // currentStatus; guest and key records each get a new thread, so their database
                // work does not hold up the queue. The loop ends on LE, on losing Running state,
                // or through an abort.
                string currentMessage = "";
                try
                {
                    bool LEReceived = false;
                    while (handleInputThread.ThreadState == ThreadState.Running && !LEReceived)
                    {
                        try
                        {
                            if (receivedMessages.Count > 0)
                            {
                                lock (receivedMessages)
                                {
                                    currentMessage = receivedMessages.Dequeue().ToString().Trim();
                                }
                                // Non-empty messages are split on '|' with empty parts dropped:
                                // 'GI|RN101|G#7|' gives 'GI', 'RN101', 'G#7', and the first part
                                // is the record type. A message of separators only yields no
                                // parts, so indexing throws and the inner catch drops it.
                                if (currentMessage != "")
                                {
                                    //Elabora il messaggio in input
                                    string[] fiasData = currentMessage.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                    bigLogger.Log(1, "PMS FIAS: Received message from FIAS Server " + currentMessage);

                                    switch (fiasData[0].ToString())
                                    {
                                        // Accepted only in Synchronized or a waiting state. If it
                                        // answers the LS sent by KeepAlive (Waiting_IfcLA), an LA
                                        // is sent back before the link becomes Synchronized; in
                                        // the other accepted states it just becomes Synchronized.
                                        // In NotConnected or Connected it is ignored.
                                        case "LA":
                                            //Sync/Synced
                                            if (currentStatus == FIASStatus.Synchronized ||
                                                currentStatus == FIASStatus.Waiting_LA ||
                                                currentStatus == FIASStatus.Waiting_LS ||
                                                currentStatus == FIASStatus.Waiting_IfcLA)
                                            {
                                                if (currentStatus == FIASStatus.Waiting_IfcLA)
                                                    Send_LA();
                                                currentStatus = FIASStatus.Synchronized;
                                            }
                                            break;

                                        // KR and KD handlers send their KA acknowledgement
                                        // themselves, from their own threads.
                                        case "KR":
                                            //Key Request
                                            new Thread(() => this.KeyRequest(currentMessage, fiasData)).Start();
                                            break;

                                        case "KD":
                                            //Key Delete Request
                                            new Thread(() => this.KeyDelete(currentMessage, fiasData)).Start();
                                            break;

                                        // GI, GO and GC are not acknowledged; their handlers only
                                        // store and link rows.
                                        case "GI":
                                            //Guest In
                                            new Thread(() => this.GuestIn(currentMessage, fiasData)).Start();
                                            break;

                                        case "GO":
                                            //Guest Out
                                            new Thread(() => this.GuestOut(currentMessage, fiasData)).Start();
                                            break;

                                        case "GC":
                                            //Guest Change
                                            new Thread(() => this.GuestChange(currentMessage, fiasData)).Start();
                                            break;

                                        // Ends the input loop; the event raised after the loop
                                        // chooses between restart and reconnect.
                                        case "LE":
                                            LEReceived = true;
                                            break;

                                        // LS in a waiting state sets Waiting_LA and answers with
                                        // the LD, LR and LA sequence; that sequence sleeps about
                                        // 3.5 s on this thread, so input handling pauses
                                        // meanwhile. LS in any other state is ignored.
                                        case "LS":
                                            if (currentStatus == FIASStatus.Waiting_LA || currentStatus == FIASStatus.Waiting_LS || currentStatus == FIASStatus.Waiting_IfcLA)
                                            {
                                                currentStatus = FIASStatus.Waiting_LA;
                                                Send_LD_LR_LA();
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        catch { }
                        finally
                        {
                            Thread.Sleep(10);
                        }
                    }

                    // Each event is raised only when a handler is attached; without one this
                    // thread simply ends.
                    if (LEReceived)
                    {
                        //Se LE -> Riconnetti se non fatto subito prima
                        if ((currentStatus == FIASStatus.Waiting_LE))
                        {
                            if (OnDisconnectRequest != null)
                                OnDisconnectRequest();
                        }
                        else
                        {
                            if (OnReConnectRequest != null)
                                OnReConnectRequest();
                        }
                    }

                }
                catch { }
            }

            //Controllo stato di connessione, trasmissione dati dal PMS (LA|WA)
            private void KeepAlive()
            {
                // Keep-alive thread body: whenever the link is up but not Synchronized, it sets
                // Waiting_IfcLA and sends LS, then waits up to laInterval seconds in 100 ms steps,
                // with the default 120 up to 1201 sleeps or about 120 s. Listening can cut the
                // wait short through exitKeepAliveWaitingLoop, and an interrupt from Connect or
                // Disconnect leaves the loop through the outer catch.
                try
                {
                    while (keepAliveThread.ThreadState == ThreadState.Running)
                    {
                        try
                        {
                            if (currentStatus != FIASStatus.Synchronized && Connected)
                            {
                                currentStatus = FIASStatus.Waiting_IfcLA;
                                Send_LS();
                            }
                        }
                        catch { }
                        finally
                        {
                            for (int w = laInterval * 10, c = 0; keepAliveThread.IsAlive && c <= w && !exitKeepAliveWaitingLoop; c++)
                                Thread.Sleep(100);
                            // Cleared after every wait, so one request to skip the wait affects
                            // one wait only.
                            exitKeepAliveWaitingLoop = false;
                        }
                    }
                }
                catch { }
            }
            //Invio dati a PMS
            private void ElaborateWriteRequest()
            {
                // Writer thread body, started once by Initialize and kept across reconnects: takes
                // one message at a time from sendMessages and writes it framed as STX, message,
                // ETX and CR LF. Messages go out in the order SendMessage queued them, checked
                // every 10 ms.
                string currentMessage = "";
                try
                {
                    while (elaborateWriteThread.ThreadState == ThreadState.Running)
                    {
                        try
                        {
                            if (sendMessages.Count > 0)
                            {
                                lock (sendMessages)
                                {
                                    currentMessage = sendMessages.Dequeue().ToString().Trim();
                                }
                                if (currentMessage != "" && tcpClient.Connected)
                                {
                                    try
                                    {
                                        // Disposing this writer would also close the network
                                        // stream, so a new writer is built for each message and
                                        // only flushed.
                                        StreamWriter Writer;
                                        Writer = new StreamWriter(tcpClient.GetStream());
                                        Writer.NewLine = "\r\n";
                                        // WriteLine appends the NewLine set above, so each frame
                                        // ends with ETX followed by CR LF.
                                        Writer.WriteLine("\u0002" + currentMessage + "\u0003");
                                        Writer.Flush();
                                    }
                                    catch { }
                                }
                            }
                        }
                        catch { }
                        finally
                        {
                            Thread.Sleep(10);
                        }
                    }
                }
                catch { }
            }

            /// <summary>
            /// Queues a message for the writer thread and logs it at level 1; it returns before the
            /// message is written, so callers control only the order of queuing.
            /// </summary>
            private void SendMessage(string MessageToSend)
            {
                sendMessages.Enqueue(MessageToSend);
                bigLogger.Log(1, "PMS FIAS: SendMessage to FIAS Server " + MessageToSend);
            }

            #region Risposte
            /// <summary>
            /// Local time as yyMMdd and HHmmss, the same six-digit forms the request handlers parse
            /// with a '20' century prefix; at 14:05:09 the time part is '140509'.
            /// </summary>
            private void GetFidelioFormatDateTime(out string Date, out string Time)
            {
                DateTime dt = DateTime.Now;
                Date = dt.ToString("yyMMdd");
                Time = dt.ToString("HHmmss");
            }

            /// <summary>
            /// Link start with the current date and time; KeepAlive sets Waiting_IfcLA just before
            /// calling it.
            /// </summary>
            private void Send_LS()
            {
                //LS
                string Date, Time;
                GetFidelioFormatDateTime(out Date, out Time);
                SendMessage("LS|DA" + Date + "|TI" + Time + "|");
            }
            /// <summary>
            /// Takes one timestamp for the whole sequence, so LD and the closing LA carry the same
            /// DA and TI.
            /// </summary>
            private void Send_LD_LR_LA()
            {
                //LD-LR-LA
                string Date, Time;
                GetFidelioFormatDateTime(out Date, out Time);
                Send_LD_LR_LA(Date, Time);
            }
            /// <summary>
            /// Sends LD, then one LR per record type named after RI (GI, GO, GC, KD, KR, KA), then
            /// LA, pausing 500 ms before each message after LD: seven pauses, about 3.5 s on the
            /// calling thread. Each FL value is a run of two-letter field codes; the GI list, for
            /// example, starts with G#, RN, GS and DA.
            /// </summary>
            private void Send_LD_LR_LA(string Date, string Time)
            {
                //LD
                SendMessage("LD|DA" + Date + "|TI" + Time + "|V#2.1|IFDL|");
                //LR
                Thread.Sleep(500);
                //Registrazioni in input
                SendMessage("LR|RIGI|FLG#RNGSDAGAGDGFGNGTTIWSGLA0A1A2A3A4A5A6A7A8A9|");

                Thread.Sleep(500);
                //Revoca in input
                SendMessage("LR|RIGO|FLG#RNGSDASFTIWS|");

                Thread.Sleep(500);
                //Cambio registrazioni in input
                SendMessage("LR|RIGC|FLG#RNGSDAGAGDGFGNGTTIWSROGLA0A1A2A3A4A5A6A7A8A9|");

                Thread.Sleep(500);
                //Cancella key
                SendMessage("LR|RIKD|FLKCRNWSDAG#SITI|");

                Thread.Sleep(500);
                //Richiesta key
                SendMessage("LR|RIKR|FLKCKTRNWSK#DADTG#GAGDGGGNKOSITIKOSI$1$2A0A1A2A3A4A5A6A7A8A9|");

                Thread.Sleep(500);
                //Abilitazione chiave gestione BIG CMD
                SendMessage("LR|RIKA|FLASCTKCWSDATI$2|");

                //LA
                Thread.Sleep(500);
                SendMessage("LA|DA" + Date + "|TI" + Time + "|");
            }

            /// <summary>
            /// Reply sent when an LA arrives while the status is Waiting_IfcLA.
            /// </summary>
            private void Send_LA()
            {
                //LA
                string Date, Time;
                GetFidelioFormatDateTime(out Date, out Time);
                SendMessage("LA|DA" + Date + "|TI" + Time + "|");
            }

            /// <summary>
            /// Link end with the current date and time, in the same form as Send_LS.
            /// </summary>
            private void Send_LE()
            {
                //LE
                string Date, Time;
                GetFidelioFormatDateTime(out Date, out Time);
                SendMessage("LE|DA" + Date + "|TI" + Time + "|");
            }
            #endregion Risposte

            #region Elaborazione dati
            /// <summary>
            /// Builds a field table keyed by the first two characters of each split part. Parts
            /// shorter than two characters are skipped, and when a key repeats the first value is
            /// kept. The record type also lands in the table with an empty value: 'KR', 'RN1205',
            /// 'WS7' give KR → '', RN → '1205', WS → '7'.
            /// </summary>
            private Hashtable RequestData(string[] Request)
            {
                Hashtable Result = new Hashtable(Request.GetUpperBound(0) + 1);

                for (int i = 0; i <= Request.GetUpperBound(0); i++)
                {
                    if (Request[i].Length > 1)
                    {
                        string Key = Request[i].Substring(0, 2);
                        // The value is the part with its key text removed by Replace, so 'G#7'
                        // gives '7'.
                        string Value = Request[i].Replace(Key, "");

                        if (!Result.ContainsKey(Key))
                            Result.Add(Key, Value);
                    }
                }
                return Result;
            }

            /// <summary>
            /// Returns the value re-formatted as an invariant long when it parses, else the given
            /// default: '007' becomes '7' and '12A' falls back. Handlers pass 'NULL' as both the
            /// missing value and the default for RT, so an absent or non-numeric RT is written as
            /// SQL NULL, while G# and K# fall back to 0.
            /// </summary>
            private static string NumericToSQL(string Value, string DefaultValue)
            {
                long Number;
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out Number))
                    return Number.ToString(CultureInfo.InvariantCulture);
                return DefaultValue;
            }

            /// <summary>
            /// Runs on its own thread for each KR message: saves the raw text, acknowledges with
            /// KA, links the request to recent GI rows for the same room, inserts a PMS_FIAS_KR
            /// row, and when nothing was linked waits and then releases older KR rows of the room.
            /// Rows moved to Managed here are what the polling pass later applies.
            /// </summary>
            private void KeyRequest(string RawRequest, string[] Request)
            {
                //SAVE REQUEST
                BIGPMSRawRequestDB RawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                RawRequestDB.PMSKind = BIG.Static.Enum.PMS.Fidelio_Fias;
                RawRequestDB.Request = RawRequest;
                // Saved first so its ID can be stored in the new row's ID_PMS_RAW_REQUEST column.
                RawRequestDB.SaveChanges("");

                Hashtable HFields = RequestData(Request);
                // RN, KC and WS pass through Conversion.StrToSQL before use in the quoted SQL
                // literals below and in the KA reply; a missing field becomes an empty string.
                string RN = Conversion.StrToSQL(HFields.ContainsKey("RN") ? HFields["RN"].ToString() : "");
                string KC = Conversion.StrToSQL(HFields.ContainsKey("KC") ? HFields["KC"].ToString() : "");
                string WS = Conversion.StrToSQL(HFields.ContainsKey("WS") ? HFields["WS"].ToString() : "");

                //Invio l'ack
                SendMessage("KA|WS" + WS + "|KC" + KC + "|ASOK|");
                //Elaboro la richiesta

                string G = NumericToSQL(HFields.ContainsKey("G#") ? HFields["G#"].ToString() : "0", "0");
                // Stays the SQL expression CURRENT_TIMESTAMP unless DA and TI both have six
                // characters, so a request without a PMS timestamp is stamped with the database
                // time.
                string DATI = "CURRENT_TIMESTAMP";
                string DA = HFields.ContainsKey("DA") ? HFields["DA"].ToString() : "";
                string TI = HFields.ContainsKey("TI") ? HFields["TI"].ToString() : "";
                FIASRecordStatus Status = FIASRecordStatus.Inserted;

                // DA is yyMMdd and TI is HHmmss; '20' + DA + ' ' + TI is parsed as yyyyMMdd
                // HHmmss, so TI '101500' means 10:15:00.
                if (DA.Length == 6 && TI.Length == 6)
                {
                    DATI = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + DA + " " + TI, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));

                    string ExtraWhereClause = "";
                    // Without a G# the link matches by room only; with one, the GI row must carry
                    // the same G#.
                    if (G != "0")
                        ExtraWhereClause = "[G#]=" + G + " AND ";

                    //Gestisco i record in stato da gestire "Inserted" (stato già inizializzato a inserted, setto nel caso a gestito)
                    string StateUpdated = "UPDATE [PMS_FIAS_GI] SET [STATE]=" + ((int)FIASRecordStatus.Managed).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Inserted).ToString() + " AND [RN]='" + RN + "' AND " + ExtraWhereClause + "DATEDIFF(millisecond," + DATI + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString();
                    // A GI row for the same room still Inserted, with a DA_TI earlier than this
                    // request or less than the window after it, moves to Managed. Example with the
                    // default 5: request at 10:00:03 and GI at 10:00:00 differ by -3000 ms, under
                    // 5000, so they link; a GI at 10:00:09 gives 6000 and does not. Any moved row
                    // makes this KR start as Managed.
                    if (bigQuery.RowsEffectedAfterQuery(StateUpdated, 30) > 0)
                        Status = FIASRecordStatus.Managed;
                }

                // GA is a six-digit yyMMdd value joined with defaultArrivalTime, which therefore
                // has to be in HH:mm form; a blank or missing GA stores NULL.
                string GA = "NULL";
                if (HFields.ContainsKey("GA") && HFields["GA"].ToString().Trim() != "")
                {
                    GA = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + HFields["GA"].ToString() + " " + defaultArrivalTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
                }

                string GD_DT = "NULL";
                string GD = HFields.ContainsKey("GD") ? HFields["GD"].ToString() : "";
                string DT = HFields.ContainsKey("DT") ? HFields["DT"].ToString() : "";
                // The departure joins GD with DT: a six-character DT is read as HHmmss, a
                // five-character one as HH:mm such as '11:30', anything else as midnight; without
                // a six-character GD the column stays NULL.
                if (GD.Length == 6)
                {
                    if (DT.Length == 6)
                    {
                        GD_DT = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + GD + " " + DT, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));
                    }
                    else if (DT.Length == 5)
                    {
                        GD_DT = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + GD + " " + DT, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        GD_DT = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + GD + " " + "00:00", "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));
                    }
                }

                // One row per message: the ID field goes to the UID column, K# and RT go through
                // NumericToSQL, $1 and $2 are stored as text, and STATE is Inserted or Managed as
                // decided above.
                bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_KR] ([ID_PMS_RAW_REQUEST],[KC],[KT],[RN],[WS],[$1],[$2],[A0],[A1],[A2],[A3],[A4],[A5],[A6],[A7],[A8],[A9],[DA_TI],[G#],[GA],[GD_DT],[GG],[GN],[UID],[K#],[KO],[RT],[SI],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) " +
                                                                                "VALUES (" +
                                                                                RawRequestDB.ID + ",'" + KC + "','" + Conversion.StrToSQL(HFields.ContainsKey("KT") ? HFields["KT"].ToString() : "") + "','" + RN + "','" + WS + "','" + Conversion.StrToSQL(HFields.ContainsKey("$1") ? HFields["$1"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("$2") ? HFields["$2"].ToString() : "") + "'," +
                                                                                "'" + Conversion.StrToSQL(HFields.ContainsKey("A0") ? HFields["A0"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A1") ? HFields["A1"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A2") ? HFields["A2"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A3") ? HFields["A3"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A4") ? HFields["A4"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A5") ? HFields["A5"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A6") ? HFields["A6"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A7") ? HFields["A7"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A8") ? HFields["A8"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A9") ? HFields["A9"].ToString() : "") + "'," +
                                                                                DATI + "," + G + "," + GA + "," + GD_DT + ",'" + Conversion.StrToSQL(HFields.ContainsKey("GG") ? HFields["GG"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("GN") ? HFields["GN"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("ID") ? HFields["ID"].ToString() : "") + "'," + NumericToSQL(HFields.ContainsKey("K#") ? HFields["K#"].ToString() : "0", "0") + ",'" + Conversion.StrToSQL(HFields.ContainsKey("KO") ? HFields["KO"].ToString() : "") + "'," + NumericToSQL(HFields.ContainsKey("RT") ? HFields["RT"].ToString() : "NULL", "NULL") + ",'" + Conversion.StrToSQL(HFields.ContainsKey("SI") ? HFields["SI"].ToString() : "") + "'," + ((int)Status).ToString() + ",GETDATE(),'FidelioInterface')", 30);

                // When nothing linked, this thread waits the window so a GI arriving meanwhile can
                // link this row through its own update; afterwards every KR row of the room still
                // Inserted and older than the window by the database clock moves to Managed and is
                // applied alone.
                if (Status == FIASRecordStatus.Inserted)
                {
                    Thread.Sleep(waitingRelatedRequest * 1000);
                    //Setto a gestita quelle ancora da gestire "Inserted"
                    string StateUpdated = "UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((int)FIASRecordStatus.Managed).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Inserted).ToString() + " AND [RN]='" + RN + "' AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString();
                    bigQuery.ExecuteNonQueryRequest(StateUpdated, 30);
                }
            }

            /// <summary>
            /// Same pattern as KeyRequest without an acknowledgement: saves the raw text, moves KR
            /// rows of the same room still Inserted within the window to Managed, inserts the GI
            /// row, and when nothing linked waits and then releases older GI rows of the room.
            /// </summary>
            private void GuestIn(string RawRequest, string[] Request)
            {
                //SAVE REQUEST
                BIGPMSRawRequestDB RawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                RawRequestDB.PMSKind = BIG.Static.Enum.PMS.Fidelio_Fias;
                RawRequestDB.Request = RawRequest;
                RawRequestDB.SaveChanges("");

                Hashtable HFields = RequestData(Request);

                string G = NumericToSQL(HFields.ContainsKey("G#") ? HFields["G#"].ToString() : "0", "0");
                string RN = Conversion.StrToSQL(HFields.ContainsKey("RN") ? HFields["RN"].ToString() : "");
                string DATI = "CURRENT_TIMESTAMP";
                string DA = HFields.ContainsKey("DA") ? HFields["DA"].ToString() : "";
                string TI = HFields.ContainsKey("TI") ? HFields["TI"].ToString() : "";
                FIASRecordStatus Status = FIASRecordStatus.Inserted;

                if (DA.Length == 6 && TI.Length == 6)
                {
                    DATI = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + DA + " " + TI, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));

                    string ExtraWhereClause = "";
                    if (G != "0")
                        ExtraWhereClause = "[G#]=" + G + " AND ";

                    //Gestisco i record in stato da gestire "Inserted" (setto a gestita)
                    string StateUpdated = "UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((int)FIASRecordStatus.Managed).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Inserted).ToString() + " AND " + ExtraWhereClause + "[RN]='" + RN + "' AND DATEDIFF(millisecond," + DATI + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString();
                    // Any KR row moved makes this GI start as Managed, so both reach the same
                    // polling pass.
                    if (bigQuery.RowsEffectedAfterQuery(StateUpdated, 30) > 0)
                        Status = FIASRecordStatus.Managed;
                }

                string GA = "NULL";
                string GD = "NULL";

                // GA and GD are six-digit yyMMdd values joined with the default arrival and
                // departure times in HH:mm form; a missing field stores NULL.
                if (HFields.ContainsKey("GA"))
                    GA = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + HFields["GA"].ToString() + " " + defaultArrivalTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));

                if (HFields.ContainsKey("GD"))
                    GD = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + HFields["GD"].ToString() + " " + defaultDepartureTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));

                // NP here is the value for the SF column: 1 when the message has an SF field,
                // whatever it holds, else NULL. The NP column itself is 1 only for an NP field
                // equal to 'Y'.
                string NP = "NULL";
                if (HFields.ContainsKey("SF"))
                {
                    NP = "1";
                }

                string GN = Conversion.StrToSQL(HFields.ContainsKey("GN") ? HFields["GN"].ToString() : "");

                // GS becomes 1 only for the exact value 'Y', else 0; G+ is stored as text and
                // later read back as ProfileNumber.
                bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_GI] ([ID_PMS_RAW_REQUEST],[G#],[RN],[GS],[A0],[A1],[A2],[A3],[A4],[A5],[A6],[A7],[A8],[A9],[DA_TI],[G+],[GA],[GD],[GF],[GG],[GL],[GN],[GT],[GV],[MR],[NP],[SF],[TV],[VR],[WS],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) " +
                                                                                "VALUES (" +
                                                                                RawRequestDB.ID + "," +
                                                                                G + ", '" + RN + "'," + (HFields.ContainsKey("GS") ? (HFields["GS"].ToString() == "Y" ? "1" : "0") : "0") + ",'" + Conversion.StrToSQL(HFields.ContainsKey("A0") ? HFields["A0"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A1") ? HFields["A1"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A2") ? HFields["A2"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A3") ? HFields["A3"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A4") ? HFields["A4"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A5") ? HFields["A5"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A6") ? HFields["A6"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A7") ? HFields["A7"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A8") ? HFields["A8"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A9") ? HFields["A9"].ToString() : "") + "'," +
                                                                                DATI + ",'" + Conversion.StrToSQL(HFields.ContainsKey("G+") ? HFields["G+"].ToString() : "") + "'," + GA + "," + GD + ",'" + Conversion.StrToSQL(HFields.ContainsKey("GF") ? HFields["GF"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("GG") ? HFields["GG"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("GL") ? HFields["GL"].ToString() : "") + "'," +
                                                                                "'" + GN + "','" + Conversion.StrToSQL(HFields.ContainsKey("GT") ? HFields["GT"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("GV") ? HFields["GV"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("MR") ? HFields["MR"].ToString() : "") + "'," + (HFields.ContainsKey("NP") ? (HFields["NP"].ToString() == "Y" ? "1" : "0") : "0") + "," + NP + ",'" + Conversion.StrToSQL(HFields.ContainsKey("TV") ? HFields["TV"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("VR") ? HFields["VR"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("WS") ? HFields["WS"].ToString() : "") + "'," + ((int)Status).ToString() + ",GETDATE()" +
                                                                                ",'FidelioInterface')", 30);

                // Same delayed release as in KeyRequest, applied to GI rows of the room.
                if (Status == FIASRecordStatus.Inserted)
                {
                    Thread.Sleep(waitingRelatedRequest * 1000);
                    //Setto a gestita quelle ancora da gestire "Inserted"
                    string StateUpdated = "UPDATE [PMS_FIAS_GI] SET [STATE]=" + ((int)FIASRecordStatus.Managed).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Inserted).ToString() + " AND [RN]='" + RN + "' AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString();
                    bigQuery.ExecuteNonQueryRequest(StateUpdated, 30);
                }
            }

            /// <summary>
            /// Same flow as KeyRequest for a KD message: raw text saved, KA acknowledgement sent,
            /// GO rows of the room (and of the G# when given) still Inserted within the window
            /// moved to Managed, then the KD row inserted and, when nothing linked, older KD rows
            /// of the room released after the wait.
            /// </summary>
            private void KeyDelete(string RawRequest, string[] Request)
            {
                //SAVE REQUEST
                BIGPMSRawRequestDB RawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                RawRequestDB.PMSKind = BIG.Static.Enum.PMS.Fidelio_Fias;
                RawRequestDB.Request = RawRequest;
                RawRequestDB.SaveChanges("");

                Hashtable HFields = RequestData(Request);

                string RN = Conversion.StrToSQL(HFields.ContainsKey("RN") ? HFields["RN"].ToString() : "");
                string KC = Conversion.StrToSQL(HFields.ContainsKey("KC") ? HFields["KC"].ToString() : "");
                string WS = Conversion.StrToSQL(HFields.ContainsKey("WS") ? HFields["WS"].ToString() : "");

                //Send the ack
                SendMessage("KA|WS" + WS + "|KC" + KC + "|ASOK|");
                //Elabora la richiesta

                string G = NumericToSQL(HFields.ContainsKey("G#") ? HFields["G#"].ToString() : "0", "0");
                string DATI = "CURRENT_TIMESTAMP";
                string DA = HFields.ContainsKey("DA") ? HFields["DA"].ToString() : "";
                string TI = HFields.ContainsKey("TI") ? HFields["TI"].ToString() : "";
                FIASRecordStatus Status = FIASRecordStatus.Inserted;

                // Without a six-character DA and TI no linking is tried and the row starts as
                // Inserted with the database time.
                if (DA.Length == 6 && TI.Length == 6)
                {
                    DATI = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + DA + " " + TI, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));

                    string ExtraWhereClause = "";
                    if (G != "0")
                        ExtraWhereClause = "[G#]=" + G + " AND ";

                    //GESTISCO I RECORDS IN STATE INSERTED SETTANDOLI TUTTI A GESTITI
                    string StateUpdated = "UPDATE [PMS_FIAS_GO] SET [STATE]=" + ((int)FIASRecordStatus.Managed).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Inserted).ToString() + " AND [RN]='" + RN + "' AND " + ExtraWhereClause + "DATEDIFF(millisecond," + DATI + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString();
                    // Any GO row moved makes this KD start as Managed.
                    if (bigQuery.RowsEffectedAfterQuery(StateUpdated, 30) > 0)
                        Status = FIASRecordStatus.Managed;
                }

                // Fewer columns than KR: key coder, room, workstation, time, G#, UID from the ID
                // field, RT through NumericToSQL and SI as text.
                bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_KD] ([ID_PMS_RAW_REQUEST],[KC],[RN],[WS],[DA_TI],[G#],[UID],[RT],[SI],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) " +
                                                                                "VALUES (" +
                                                                                RawRequestDB.ID + ",'" + KC + "','" + RN + "','" + WS + "'," +
                                                                                DATI + "," + G + ",'" + Conversion.StrToSQL(HFields.ContainsKey("ID") ? HFields["ID"].ToString() : "") + "'," + NumericToSQL(HFields.ContainsKey("RT") ? HFields["RT"].ToString() : "NULL", "NULL") + ",'" + Conversion.StrToSQL(HFields.ContainsKey("SI") ? HFields["SI"].ToString() : "") + "'," + ((int)Status).ToString() + ",GETDATE()" +
                                                                                ",'FidelioInterface')", 30);

                // Same delayed release, applied to KD rows of the room.
                if (Status == FIASRecordStatus.Inserted)
                {
                    Thread.Sleep(waitingRelatedRequest * 1000);
                    //Setto a gestita quelle ancora da gestire "Inserted"
                    string StateUpdated = "UPDATE [PMS_FIAS_KD] SET [STATE]=" + ((int)FIASRecordStatus.Managed).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Inserted).ToString() + " AND [RN]='" + RN + "' AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString();
                    bigQuery.ExecuteNonQueryRequest(StateUpdated, 30);
                }
            }

            /// <summary>
            /// Counterpart of KeyDelete: links to KD rows of the same room still Inserted within
            /// the window, then inserts a GO row and, when nothing linked, waits and releases older
            /// GO rows of the room.
            /// </summary>
            private void GuestOut(string RawRequest, string[] Request)
            {
                //SAVE REQUEST
                BIGPMSRawRequestDB RawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                RawRequestDB.PMSKind = BIG.Static.Enum.PMS.Fidelio_Fias;
                RawRequestDB.Request = RawRequest;
                RawRequestDB.SaveChanges("");

                Hashtable HFields = RequestData(Request);

                string G = NumericToSQL(HFields.ContainsKey("G#") ? HFields["G#"].ToString() : "0", "0");
                string RN = Conversion.StrToSQL(HFields.ContainsKey("RN") ? HFields["RN"].ToString() : "");
                string DATI = "CURRENT_TIMESTAMP";
                string DA = HFields.ContainsKey("DA") ? HFields["DA"].ToString() : "";
                string TI = HFields.ContainsKey("TI") ? HFields["TI"].ToString() : "";
                FIASRecordStatus Status = FIASRecordStatus.Inserted;

                if (DA.Length == 6 && TI.Length == 6)
                {
                    DATI = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + DA + " " + TI, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));

                    string ExtraWhereClause = "";
                    if (G != "0")
                        ExtraWhereClause = "[G#]=" + G + " AND ";

                    //Gestisco i record in stato da gestire "Inserted" (setto a gestita)
                    string StateUpdated = "UPDATE [PMS_FIAS_KD] SET [STATE]=" + ((int)FIASRecordStatus.Managed).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Inserted).ToString() + " AND " + ExtraWhereClause + "[RN]='" + RN + "' AND DATEDIFF(millisecond," + DATI + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString();

                    // Any KD row moved makes this GO start as Managed.
                    if (bigQuery.RowsEffectedAfterQuery(StateUpdated, 30) > 0)
                        Status = FIASRecordStatus.Managed;
                }

                string GA = "NULL";
                string GD = "NULL";

                if (HFields.ContainsKey("GA"))
                    GA = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + HFields["GA"].ToString() + " " + defaultArrivalTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));

                if (HFields.ContainsKey("GD"))
                    GD = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + HFields["GD"].ToString() + " " + defaultDepartureTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));

                // SF column value as in GuestIn: 1 when an SF field is present, else NULL;
                // GO_Request reads it as SwapFlag, and Elaborate_FiasGO_Requests passes over such
                // rows.
                string NP = "NULL";
                if (HFields.ContainsKey("SF"))
                {
                    NP = "1";
                }

                // The GO row keeps only G#, RN, GS, DA_TI, SF and WS; GS becomes 1 only for 'Y'.
                bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_GO] ([ID_PMS_RAW_REQUEST],[G#],[RN],[GS],[DA_TI],[SF],[WS],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) " +
                                                                                "VALUES (" +
                                                                                RawRequestDB.ID + "," +
                                                                                G + ", '" + RN + "'," + (HFields.ContainsKey("GS") ? (HFields["GS"].ToString() == "Y" ? "1" : "0") : "0") + "," +
                                                                                DATI + "," + NP + ",'" + Conversion.StrToSQL(HFields.ContainsKey("WS") ? HFields["WS"].ToString() : "") + "'," + ((int)Status).ToString() + ",GETDATE()" +
                                                                                ",'FidelioInterface')", 30);

                // Same delayed release, applied to GO rows of the room.
                if (Status == FIASRecordStatus.Inserted)
                {
                    Thread.Sleep(waitingRelatedRequest * 1000);
                    //Setto a gestita quelle ancora da gestire "Inserted"
                    string StateUpdated = "UPDATE [PMS_FIAS_GO] SET [STATE]=" + ((int)FIASRecordStatus.Managed).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Inserted).ToString() + " AND [RN]='" + RN + "' AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString();
                    bigQuery.ExecuteNonQueryRequest(StateUpdated, 30);
                }
            }

            /// <summary>
            /// Saves the raw text and tries to link the room change to recent KR rows and, only if
            /// none matched, to recent KD rows of the same room, then inserts a GC row with the old
            /// room in RO. When nothing linked it waits and releases older GC rows of the room.
            /// </summary>
            private void GuestChange(string RawRequest, string[] Request)
            {
                //SAVE REQUEST
                BIGPMSRawRequestDB RawRequestDB = new BIGPMSRawRequestDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                RawRequestDB.PMSKind = BIG.Static.Enum.PMS.Fidelio_Fias;
                RawRequestDB.Request = RawRequest;
                RawRequestDB.SaveChanges("");

                Hashtable HFields = RequestData(Request);

                string G = NumericToSQL(HFields.ContainsKey("G#") ? HFields["G#"].ToString() : "0", "0");
                string RN = Conversion.StrToSQL(HFields.ContainsKey("RN") ? HFields["RN"].ToString() : "");
                string DATI = "CURRENT_TIMESTAMP";
                string DA = HFields.ContainsKey("DA") ? HFields["DA"].ToString() : "";
                string TI = HFields.ContainsKey("TI") ? HFields["TI"].ToString() : "";
                FIASRecordStatus Status = FIASRecordStatus.Inserted;

                if (DA.Length == 6 && TI.Length == 6)
                {
                    DATI = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + DA + " " + TI, "yyyyMMdd HHmmss", CultureInfo.InvariantCulture));

                    string ExtraWhereClause = "";
                    if (G != "0")
                        ExtraWhereClause = "[G#]=" + G + " AND ";

                    //Gestisco i record in stato da gestire "Inserted" (setto a gestita)
                    string StateUpdated = "UPDATE [PMS_FIAS_KR] SET [STATE]=" + ((int)FIASRecordStatus.Managed).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Inserted).ToString() + " AND " + ExtraWhereClause + "[RN]='" + RN + "' AND DATEDIFF(millisecond," + DATI + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString();

                    // A match in KR makes this GC start as Managed and skips the KD update below.
                    if (bigQuery.RowsEffectedAfterQuery(StateUpdated, 30) > 0)
                        Status = FIASRecordStatus.Managed;

                    //Gestisco i record in stato da gestire "Inserted" (setto a gestita)
                    StateUpdated = "UPDATE [PMS_FIAS_KD] SET [STATE]=" + ((int)FIASRecordStatus.Managed).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Inserted).ToString() + " AND " + ExtraWhereClause + "[RN]='" + RN + "' AND DATEDIFF(millisecond," + DATI + ",[DA_TI])<" + (waitingRelatedRequest * 1000).ToString();

                    // Because of the short-circuit, the KD update runs only when the KR update
                    // moved no rows, so at most one of the two tables is changed.
                    if (Status == FIASRecordStatus.Inserted && bigQuery.RowsEffectedAfterQuery(StateUpdated, 30) > 0)
                        Status = FIASRecordStatus.Managed;
                }

                string GA = "NULL";
                string GD = "NULL";

                if (HFields.ContainsKey("GA"))
                    GA = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + HFields["GA"].ToString() + " " + defaultArrivalTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));

                if (HFields.ContainsKey("GD"))
                    GD = Conversion.DateTimeToSQL(DateTime.ParseExact("20" + HFields["GD"].ToString() + " " + defaultDepartureTime, "yyyyMMdd HH:mm", CultureInfo.InvariantCulture));

                // RO, the old room number, must be non-empty for GetFiasGC to load the row;
                // ChangeRoom receives it as the room being left.
                bigQuery.ExecuteNonQueryRequest("INSERT INTO [dbo].[PMS_FIAS_GC] ([ID_PMS_RAW_REQUEST],[G#],[RN],[GS],[A0],[A1],[A2],[A3],[A4],[A5],[A6],[A7],[A8],[A9],[DA_TI],[GA],[GD],[GF],[GG],[GL],[GN],[GT],[GV],[MR],[NP],[RO],[TV],[VR],[WS],[STATE],[INSERTED_TIMESTAMP],[USERNAME]) " +
                                                                                "VALUES (" +
                                                                                RawRequestDB.ID + "," +
                                                                                G + ", '" + RN + "'," + (HFields.ContainsKey("GS") ? (HFields["GS"].ToString() == "Y" ? "1" : "0") : "0") + ",'" + Conversion.StrToSQL(HFields.ContainsKey("A0") ? HFields["A0"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A1") ? HFields["A1"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A2") ? HFields["A2"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A3") ? HFields["A3"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A4") ? HFields["A4"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A5") ? HFields["A5"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A6") ? HFields["A6"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A7") ? HFields["A7"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A8") ? HFields["A8"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("A9") ? HFields["A9"].ToString() : "") + "'," +
                                                                                DATI + "," + GA + "," + GD + ",'" + Conversion.StrToSQL(HFields.ContainsKey("GF") ? HFields["GF"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("GG") ? HFields["GG"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("GL") ? HFields["GL"].ToString() : "") + "'," +
                                                                                "'" + Conversion.StrToSQL(HFields.ContainsKey("GN") ? HFields["GN"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("GT") ? HFields["GT"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("GV") ? HFields["GV"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("MR") ? HFields["MR"].ToString() : "") + "'," + (HFields.ContainsKey("NP") ? (HFields["NP"].ToString() == "Y" ? "1" : "0") : "0") + ",'" + Conversion.StrToSQL(HFields.ContainsKey("RO") ? HFields["RO"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("TV") ? HFields["TV"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("VR") ? HFields["VR"].ToString() : "") + "','" + Conversion.StrToSQL(HFields.ContainsKey("WS") ? HFields["WS"].ToString() : "") + "'," + ((int)Status).ToString() + ",GETDATE()" +
                                                                                ",'FidelioInterface')", 30);

                // Same delayed release, applied to GC rows of the room.
                if (Status == FIASRecordStatus.Inserted)
                {
                    Thread.Sleep(waitingRelatedRequest * 1000);
                    //Setto a gestita quelle ancora da gestire "Inserted"
                    string StateUpdated = "UPDATE [PMS_FIAS_GC] SET [STATE]=" + ((int)FIASRecordStatus.Managed).ToString() + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE [STATE]=" + ((int)FIASRecordStatus.Inserted).ToString() + " AND [RN]='" + RN + "' AND DATEDIFF(millisecond,[DA_TI],GETDATE())>" + (waitingRelatedRequest * 1000).ToString();
                    bigQuery.ExecuteNonQueryRequest(StateUpdated, 30);
                }
            }
            #endregion Elaborazione dati
        }
        #endregion Request

        #region Record
        private partial class GC_Request
        {
            #region Properties
            /// <summary>
            /// Holds one PMS_FIAS_GC row together with the room, old-room, customer and reservation
            /// IDs of the query's joins; every property is read-only and only the reader
            /// constructor fills the fields.
            /// </summary>
            public int ID
            {
                get { return id; }
            }

            public int IDRawRequest
            {
                get { return idRawRequest; }
            }

            public int ReservationNumber
            {
                get { return reservationNumber; }
            }

            public string RoomNumber
            {
                get { return roomNumber; }
            }

            /// <summary>
            /// From the GS column, which the handlers store as 1 only for a GS field equal to 'Y'.
            /// </summary>
            public bool ShareFlag
            {
                get { return shareFlag; }
            }

            public string A0
            {
                get { return a0; }
            }

            public string A1
            {
                get { return a1; }
            }

            public string A2
            {
                get { return a2; }
            }

            public string A3
            {
                get { return a3; }
            }

            public string A4
            {
                get { return a4; }
            }

            public string A5
            {
                get { return a5; }
            }

            public string A6
            {
                get { return a6; }
            }

            public string A7
            {
                get { return a7; }
            }

            public string A8
            {
                get { return a8; }
            }

            public string A9
            {
                get { return a9; }
            }

            /// <summary>
            /// DA_TI: the PMS time of the message, or the database time when the message carried
            /// none.
            /// </summary>
            public DateTime DateTime
            {
                get { return datetime; }
            }

            public DateTime ArrivalDate
            {
                get { return arrivalDate; }
            }

            public DateTime DepartureDate
            {
                get { return departureDate; }
            }

            public string FirstName
            {
                get { return firstName; }
            }

            public string GroupNumber
            {
                get { return groupNumber; }
            }

            public string Language
            {
                get { return language; }
            }

            public string LastName
            {
                get { return lastName; }
            }

            public string Title
            {
                get { return title; }
            }

            public string VIPStatus
            {
                get { return vipStatus; }
            }

            public string MinibarRights
            {
                get { return minibarRights; }
            }

            /// <summary>
            /// From the NP column, which GuestChange stores as 1 only for an NP field equal to 'Y'.
            /// </summary>
            public bool NoPostStatus
            {
                get { return noPostStatus; }
            }

            /// <summary>
            /// The RO column; never empty for rows from GetFiasGC, which filters on RO&lt;&gt;''.
            /// </summary>
            public string OldRoomNumber
            {
                get { return oldRoomNumber; }
            }

            public string VideoRights
            {
                get { return videoRights; }
            }

            public string Workstation
            {
                get { return workstation; }
            }

            /// <summary>
            /// 0 when RN matches no ENVIRONMENT row, because the field keeps its default when the
            /// joined column is NULL.
            /// </summary>
            public int IDRoom
            {
                get { return idRoom; }
            }

            /// <summary>
            /// ID of the room matched by RO; 0 when that room number is unknown.
            /// </summary>
            public int IDOldRoom
            {
                get { return idOldRoom; }
            }

            public int IDCustomer
            {
                get { return idCustomer; }
            }

            /// <summary>
            /// ENVIRONMENT_CUSTOMERS.ID matched by G#; 0 when no reservation has that code.
            /// </summary>
            public int IDReservation
            {
                get { return idReservation; }
            }
            #endregion Properties

            #region Costruttori
            /// <summary>
            /// Every text field starts empty and every date at DateTime.MinValue; numeric IDs and
            /// flags keep their defaults of 0 and false.
            /// </summary>
            public GC_Request()
            {
                roomNumber = "";
                a0 = "";
                a1 = "";
                a2 = "";
                a3 = "";
                a4 = "";
                a5 = "";
                a6 = "";
                a7 = "";
                a8 = "";
                a9 = "";
                datetime = DateTime.MinValue;
                arrivalDate = DateTime.MinValue;
                departureDate = DateTime.MinValue;
                firstName = "";
                groupNumber = "";
                language = "";
                lastName = "";
                title = "";
                vipStatus = "";
                minibarRights = "";
                oldRoomNumber = "";
                tvRights = "";
                videoRights = "";
                workstation = "";
            }

            /// <summary>
            /// Starts from the same empty defaults and copies each column that is not DBNull, so a
            /// NULL column leaves the default. Dates go through Convert.ToDateTime with the
            /// ITCultureInfo provider, which only matters when a column arrives as text.
            /// </summary>
            public GC_Request(SqlDataReader Reader)
            {
                roomNumber = "";
                a0 = "";
                a1 = "";
                a2 = "";
                a3 = "";
                a4 = "";
                a5 = "";
                a6 = "";
                a7 = "";
                a8 = "";
                a9 = "";
                datetime = DateTime.MinValue;
                arrivalDate = DateTime.MinValue;
                departureDate = DateTime.MinValue;
                firstName = "";
                groupNumber = "";
                language = "";
                lastName = "";
                title = "";
                vipStatus = "";
                minibarRights = "";
                oldRoomNumber = "";
                tvRights = "";
                videoRights = "";
                workstation = "";

                if (!DBNull.Value.Equals(Reader["ID"]))
                    id = Convert.ToInt32(Reader["ID"]);
                if (!DBNull.Value.Equals(Reader["ID_PMS_RAW_REQUEST"]))
                    idRawRequest = Convert.ToInt32(Reader["ID_PMS_RAW_REQUEST"]);
                if (!DBNull.Value.Equals(Reader["G#"]))
                    reservationNumber = Convert.ToInt32(Reader["G#"]);
                if (!DBNull.Value.Equals(Reader["RN"]))
                    roomNumber = Conversion.SQLToStr(Reader["RN"].ToString());
                if (!DBNull.Value.Equals(Reader["GS"]))
                    shareFlag = Conversion.GetBoolFromObjectValue(Reader["GS"]);
                if (!DBNull.Value.Equals(Reader["A0"]))
                    a0 = Conversion.SQLToStr(Reader["A0"].ToString());
                if (!DBNull.Value.Equals(Reader["A1"]))
                    a1 = Conversion.SQLToStr(Reader["A1"].ToString());
                if (!DBNull.Value.Equals(Reader["A2"]))
                    a2 = Conversion.SQLToStr(Reader["A2"].ToString());
                if (!DBNull.Value.Equals(Reader["A3"]))
                    a3 = Conversion.SQLToStr(Reader["A3"].ToString());
                if (!DBNull.Value.Equals(Reader["A4"]))
                    a4 = Conversion.SQLToStr(Reader["A4"].ToString());
                if (!DBNull.Value.Equals(Reader["A5"]))
                    a5 = Conversion.SQLToStr(Reader["A5"].ToString());
                if (!DBNull.Value.Equals(Reader["A6"]))
                    a6 = Conversion.SQLToStr(Reader["A6"].ToString());
                if (!DBNull.Value.Equals(Reader["A7"]))
                    a7 = Conversion.SQLToStr(Reader["A7"].ToString());
                if (!DBNull.Value.Equals(Reader["A8"]))
                    a8 = Conversion.SQLToStr(Reader["A8"].ToString());
                if (!DBNull.Value.Equals(Reader["A9"]))
                    a9 = Conversion.SQLToStr(Reader["A9"].ToString());
                if (!DBNull.Value.Equals(Reader["DA_TI"]))
                    datetime = Convert.ToDateTime(Reader["DA_TI"], BIG.Static.BIG.ITCultureInfo());
                if (!DBNull.Value.Equals(Reader["GA"]))
                    arrivalDate = Convert.ToDateTime(Reader["GA"], BIG.Static.BIG.ITCultureInfo());
                if (!DBNull.Value.Equals(Reader["GD"]))
                    departureDate = Convert.ToDateTime(Reader["GD"], BIG.Static.BIG.ITCultureInfo());
                if (!DBNull.Value.Equals(Reader["GF"]))
                    firstName = Conversion.SQLToStr(Reader["GF"].ToString());
                if (!DBNull.Value.Equals(Reader["GG"]))
                    groupNumber = Conversion.SQLToStr(Reader["GG"].ToString());
                if (!DBNull.Value.Equals(Reader["GL"]))
                    language = Conversion.SQLToStr(Reader["GL"].ToString());
                if (!DBNull.Value.Equals(Reader["GN"]))
                    lastName = Conversion.SQLToStr(Reader["GN"].ToString());
                // GT is read after GN, so the last name is already set when the title is stripped
                // from it: 'Dr Example' with title 'Dr' becomes 'Example'. Replace removes every
                // occurrence of the title text.
                if (!DBNull.Value.Equals(Reader["GT"]))
                {
                    title = Conversion.SQLToStr(Reader["GT"].ToString());
                    //togiie dal cognome se già incluso
                    if (title.Trim().Length > 0)
                        lastName = lastName.Replace(title, "").Trim();
                }
                if (!DBNull.Value.Equals(Reader["GV"]))
                    vipStatus = Conversion.SQLToStr(Reader["GV"].ToString());
                if (!DBNull.Value.Equals(Reader["MR"]))
                    minibarRights = Conversion.SQLToStr(Reader["MR"].ToString());
                if (!DBNull.Value.Equals(Reader["NP"]))
                    noPostStatus = Conversion.GetBoolFromObjectValue(Reader["NP"]);
                if (!DBNull.Value.Equals(Reader["RO"]))
                    oldRoomNumber = Conversion.SQLToStr(Reader["RO"].ToString());
                if (!DBNull.Value.Equals(Reader["TV"]))
                    tvRights = Conversion.SQLToStr(Reader["TV"].ToString());
                if (!DBNull.Value.Equals(Reader["VR"]))
                    videoRights = Conversion.SQLToStr(Reader["VR"].ToString());
                if (!DBNull.Value.Equals(Reader["WS"]))
                    workstation = Conversion.SQLToStr(Reader["WS"].ToString());

                // The four ID columns come from the joins in GetFiasGC, not from PMS_FIAS_GC
                // itself.
                if (!DBNull.Value.Equals(Reader["ID_ROOM"]))
                    idRoom = Convert.ToInt32(Reader["ID_ROOM"]);
                if (!DBNull.Value.Equals(Reader["ID_OLD_ROOM"]))
                    idOldRoom = Convert.ToInt32(Reader["ID_OLD_ROOM"]);
                if (!DBNull.Value.Equals(Reader["ID_CUSTOMER"]))
                    idCustomer = Convert.ToInt32(Reader["ID_CUSTOMER"]);
                if (!DBNull.Value.Equals(Reader["ID_RESERVATION"]))
                    idReservation = Convert.ToInt32(Reader["ID_RESERVATION"]);
            }
            #endregion Costruttori
        }

        private partial class GI_Request
        {
            #region Properties
            /// <summary>
            /// Holds one PMS_FIAS_GI row together with the room, customer and reservation IDs of
            /// the query's joins; read-only properties over fields filled by the reader
            /// constructor.
            /// </summary>
            public int ID
            {
                get { return id; }
            }

            public int IDRawRequest
            {
                get { return idRawRequest; }
            }

            public int ReservationNumber
            {
                get { return reservationNumber; }
            }

            public string RoomNumber
            {
                get { return roomNumber; }
            }

            public bool ShareFlag
            {
                get { return shareFlag; }
            }

            public string A0
            {
                get { return a0; }
            }
            public string A1
            {
                get { return a1; }
            }

            public string A2
            {
                get { return a2; }
            }

            public string A3
            {
                get { return a3; }
            }

            public string A4
            {
                get { return a4; }
            }

            public string A5
            {
                get { return a5; }
            }

            public string A6
            {
                get { return a6; }
            }

            public string A7
            {
                get { return a7; }
            }

            public string A8
            {
                get { return a8; }
            }

            public string A9
            {
                get { return a9; }
            }

            public DateTime DateTime
            {
                get { return datetime; }
            }

            /// <summary>
            /// The G+ column, stored as text by GuestIn.
            /// </summary>
            public string ProfileNumber
            {
                get { return profileNumber; }
            }

            public DateTime ArrivalDate
            {
                get { return arrivalDate; }
            }

            public DateTime DepartureDate
            {
                get { return departureDate; }
            }

            public string FirstName
            {
                get { return firstName; }
            }

            public string GroupNumber
            {
                get { return groupNumber; }
            }

            public string Language
            {
                get { return language; }
            }

            public string LastName
            {
                get { return lastName; }
            }

            public string Title
            {
                get { return title; }
            }

            public string VIPStatus
            {
                get { return vipStatus; }
            }

            public string MinibarRights
            {
                get { return minibarRights; }
            }

            public bool NoPostStatus
            {
                get { return noPostStatus; }
            }

            /// <summary>
            /// The SF column: true when the GI message carried an SF field; such rows are not
            /// checked in by Elaborate_FiasGI_Requests.
            /// </summary>
            public bool SwapFlag
            {
                get { return swapFlag; }
            }

            public string VideoRights
            {
                get { return videoRights; }
            }

            public string Workstation
            {
                get { return workstation; }
            }

            public int IDRoom
            {
                get { return idRoom; }
            }

            public int IDCustomer
            {
                get { return idCustomer; }
            }

            public int IDReservation
            {
                get { return idReservation; }
            }

            #endregion Properties

            #region Costruttori
            /// <summary>
            /// Empty text, MinValue dates; IDs, reservation number and flags keep their defaults of
            /// 0 and false.
            /// </summary>
            public GI_Request()
            {
                roomNumber = "";
                a0 = "";
                a1 = "";
                a2 = "";
                a3 = "";
                a4 = "";
                a5 = "";
                a6 = "";
                a7 = "";
                a8 = "";
                a9 = "";
                datetime = DateTime.MinValue;
                profileNumber = "";
                arrivalDate = DateTime.MinValue;
                departureDate = DateTime.MinValue;
                firstName = "";
                groupNumber = "";
                language = "";
                lastName = "";
                title = "";
                vipStatus = "";
                minibarRights = "";
                tvRights = "";
                videoRights = "";
                workstation = "";
            }

            /// <summary>
            /// Same defaults, then every non-NULL column is copied; a NULL G# leaves
            /// ReservationNumber at 0.
            /// </summary>
            public GI_Request(SqlDataReader Reader)
            {
                roomNumber = "";
                a0 = "";
                a1 = "";
                a2 = "";
                a3 = "";
                a4 = "";
                a5 = "";
                a6 = "";
                a7 = "";
                a8 = "";
                a9 = "";
                datetime = DateTime.MinValue;
                profileNumber = "";
                arrivalDate = DateTime.MinValue;
                departureDate = DateTime.MinValue;
                firstName = "";
                groupNumber = "";
                language = "";
                lastName = "";
                title = "";
                vipStatus = "";
                minibarRights = "";
                tvRights = "";
                videoRights = "";
                workstation = "";

                if (!DBNull.Value.Equals(Reader["ID"]))
                    id = Convert.ToInt32(Reader["ID"]);
                if (!DBNull.Value.Equals(Reader["ID_PMS_RAW_REQUEST"]))
                    idRawRequest = Convert.ToInt32(Reader["ID_PMS_RAW_REQUEST"]);
                if (!DBNull.Value.Equals(Reader["G#"]))
                    reservationNumber = Convert.ToInt32(Reader["G#"]);
                if (!DBNull.Value.Equals(Reader["RN"]))
                    roomNumber = Conversion.SQLToStr(Reader["RN"].ToString());
                if (!DBNull.Value.Equals(Reader["GS"]))
                    shareFlag = Conversion.GetBoolFromObjectValue(Reader["GS"]);
                if (!DBNull.Value.Equals(Reader["A0"]))
                    a0 = Conversion.SQLToStr(Reader["A0"].ToString());
                if (!DBNull.Value.Equals(Reader["A1"]))
                    a1 = Conversion.SQLToStr(Reader["A1"].ToString());
                if (!DBNull.Value.Equals(Reader["A2"]))
                    a2 = Conversion.SQLToStr(Reader["A2"].ToString());
                if (!DBNull.Value.Equals(Reader["A3"]))
                    a3 = Conversion.SQLToStr(Reader["A3"].ToString());
                if (!DBNull.Value.Equals(Reader["A4"]))
                    a4 = Conversion.SQLToStr(Reader["A4"].ToString());
                if (!DBNull.Value.Equals(Reader["A5"]))
                    a5 = Conversion.SQLToStr(Reader["A5"].ToString());
                if (!DBNull.Value.Equals(Reader["A6"]))
                    a6 = Conversion.SQLToStr(Reader["A6"].ToString());
                if (!DBNull.Value.Equals(Reader["A7"]))
                    a7 = Conversion.SQLToStr(Reader["A7"].ToString());
                if (!DBNull.Value.Equals(Reader["A8"]))
                    a8 = Conversion.SQLToStr(Reader["A8"].ToString());
                if (!DBNull.Value.Equals(Reader["A9"]))
                    a9 = Conversion.SQLToStr(Reader["A9"].ToString());
                if (!DBNull.Value.Equals(Reader["DA_TI"]))
                    datetime = Convert.ToDateTime(Reader["DA_TI"], BIG.Static.BIG.ITCultureInfo());
                // G+ becomes ProfileNumber.
                if (!DBNull.Value.Equals(Reader["G+"]))
                    profileNumber = Conversion.SQLToStr(Reader["G+"].ToString());
                if (!DBNull.Value.Equals(Reader["GA"]))
                    arrivalDate = Convert.ToDateTime(Reader["GA"], BIG.Static.BIG.ITCultureInfo());
                if (!DBNull.Value.Equals(Reader["GD"]))
                    departureDate = Convert.ToDateTime(Reader["GD"], BIG.Static.BIG.ITCultureInfo());
                if (!DBNull.Value.Equals(Reader["GF"]))
                    firstName = Conversion.SQLToStr(Reader["GF"].ToString());
                if (!DBNull.Value.Equals(Reader["GG"]))
                    groupNumber = Conversion.SQLToStr(Reader["GG"].ToString());
                if (!DBNull.Value.Equals(Reader["GL"]))
                    language = Conversion.SQLToStr(Reader["GL"].ToString());
                if (!DBNull.Value.Equals(Reader["GN"]))
                    lastName = Conversion.SQLToStr(Reader["GN"].ToString());
                // Same title stripping as in GC_Request; GN is read just before, so the name is
                // already set.
                if (!DBNull.Value.Equals(Reader["GT"]))
                {
                    title = Conversion.SQLToStr(Reader["GT"].ToString());
                    //togiie dal cognome se già incluso
                    if (title.Trim().Length > 0)
                        lastName = lastName.Replace(title, "").Trim();
                }
                if (!DBNull.Value.Equals(Reader["GV"]))
                    vipStatus = Conversion.SQLToStr(Reader["GV"].ToString());
                if (!DBNull.Value.Equals(Reader["MR"]))
                    minibarRights = Conversion.SQLToStr(Reader["MR"].ToString());
                if (!DBNull.Value.Equals(Reader["NP"]))
                    noPostStatus = Conversion.GetBoolFromObjectValue(Reader["NP"]);
                // SF is read through GetBoolFromObjectValue; a NULL SF leaves SwapFlag false.
                if (!DBNull.Value.Equals(Reader["SF"]))
                    swapFlag = Conversion.GetBoolFromObjectValue(Reader["SF"]);
                if (!DBNull.Value.Equals(Reader["TV"]))
                    tvRights = Conversion.SQLToStr(Reader["TV"].ToString());
                if (!DBNull.Value.Equals(Reader["VR"]))
                    videoRights = Conversion.SQLToStr(Reader["VR"].ToString());
                if (!DBNull.Value.Equals(Reader["WS"]))
                    workstation = Conversion.SQLToStr(Reader["WS"].ToString());

                if (!DBNull.Value.Equals(Reader["ID_ROOM"]))
                    idRoom = Convert.ToInt32(Reader["ID_ROOM"]);
                if (!DBNull.Value.Equals(Reader["ID_CUSTOMER"]))
                    idCustomer = Convert.ToInt32(Reader["ID_CUSTOMER"]);
                if (!DBNull.Value.Equals(Reader["ID_RESERVATION"]))
                    idReservation = Convert.ToInt32(Reader["ID_RESERVATION"]);
            }
            #endregion Costruttori
        }

        private partial class GO_Request
        {
            #region Properties
            /// <summary>
            /// Holds one PMS_FIAS_GO row with the room, customer and reservation IDs of the query's
            /// joins; only the reader constructor fills the fields.
            /// </summary>
            public int ID
            {
                get { return id; }
            }

            public int IDRawRequest
            {
                get { return idRawRequest; }
            }

            public int ReservationNumber
            {
                get { return reservationNumber; }
            }

            public string RoomNumber
            {
                get { return roomNumber; }
            }

            public bool ShareFlag
            {
                get { return shareFlag; }
            }

            public DateTime DateTime
            {
                get { return datetime; }
            }

            /// <summary>
            /// The SF column: true when the GO message carried an SF field;
            /// Elaborate_FiasGO_Requests passes over such rows.
            /// </summary>
            public bool SwapFlag
            {
                get { return swapFlag; }
            }

            public string Workstation
            {
                get { return workstation; }
            }

            public int IDRoom
            {
                get { return idRoom; }
            }

            public int IDCustomer
            {
                get { return idCustomer; }
            }

            public int IDReservation
            {
                get { return idReservation; }
            }
            #endregion Properties

            #region Costruttori
            /// <summary>
            /// Only the room, date and workstation get explicit defaults; the numeric fields start
            /// at 0 and the flags at false.
            /// </summary>
            public GO_Request()
            {
                roomNumber = "";
                datetime = DateTime.MinValue;
                workstation = "";
            }

            /// <summary>
            /// Same defaults, then every non-NULL column is copied; a NULL G# leaves
            /// ReservationNumber at 0.
            /// </summary>
            public GO_Request(SqlDataReader Reader)
            {
                roomNumber = "";
                datetime = DateTime.MinValue;
                workstation = "";

                if (!DBNull.Value.Equals(Reader["ID"]))
                    id = Convert.ToInt32(Reader["ID"]);
                if (!DBNull.Value.Equals(Reader["ID_PMS_RAW_REQUEST"]))
                    idRawRequest = Convert.ToInt32(Reader["ID_PMS_RAW_REQUEST"]);
                if (!DBNull.Value.Equals(Reader["G#"]))
                    reservationNumber = Convert.ToInt32(Reader["G#"]);
                if (!DBNull.Value.Equals(Reader["RN"]))
                    roomNumber = Conversion.SQLToStr(Reader["RN"].ToString());
                if (!DBNull.Value.Equals(Reader["GS"]))
                    shareFlag = Conversion.GetBoolFromObjectValue(Reader["GS"]);
                if (!DBNull.Value.Equals(Reader["DA_TI"]))
                    datetime = Convert.ToDateTime(Reader["DA_TI"], BIG.Static.BIG.ITCultureInfo());
                if (!DBNull.Value.Equals(Reader["SF"]))
                    swapFlag = Conversion.GetBoolFromObjectValue(Reader["SF"]);
                if (!DBNull.Value.Equals(Reader["WS"]))
                    workstation = Conversion.SQLToStr(Reader["WS"].ToString());

                if (!DBNull.Value.Equals(Reader["ID_ROOM"]))
                    idRoom = Convert.ToInt32(Reader["ID_ROOM"]);
                if (!DBNull.Value.Equals(Reader["ID_CUSTOMER"]))
                    idCustomer = Convert.ToInt32(Reader["ID_CUSTOMER"]);
                if (!DBNull.Value.Equals(Reader["ID_RESERVATION"]))
                    idReservation = Convert.ToInt32(Reader["ID_RESERVATION"]);
            }
            #endregion Costruttori
        }

        private partial class KD_Request
        {
            #region Properties
            /// <summary>
            /// Holds one PMS_FIAS_KD row with the room, customer and reservation IDs of the query's
            /// joins; only the reader constructor fills the fields.
            /// </summary>
            public int ID
            {
                get { return id; }
            }

            public int IDRawRequest
            {
                get { return idRawRequest; }
            }

            public string KeyCoder
            {
                get { return keyCoder; }
            }

            public string RoomNumber
            {
                get { return roomNumber; }
            }

            public string Workstation
            {
                get { return workstation; }
            }

            public DateTime DateTime
            {
                get { return datetime; }
            }

            /// <summary>
            /// int.MinValue when G# is NULL, so the positive test in Elaborate_FiasKD_Requests
            /// fails and the room-based branch runs.
            /// </summary>
            public int ReservationNumber
            {
                get { return reservationNumber; }
            }

            /// <summary>
            /// The UID column, which KeyDelete fills from the message's ID field.
            /// </summary>
            public string UserID
            {
                get { return userID; }
            }

            /// <summary>
            /// The RT column; 0 when NULL, which KeyDelete writes for a missing or non-numeric RT.
            /// </summary>
            public int RequestType
            {
                get { return requestType; }
            }

            /// <summary>
            /// The SI column, a ';'-separated list of room numbers used for suite access removal.
            /// </summary>
            public string SuiteInfo
            {
                get { return suiteInfo; }
            }

            public int IDRoom
            {
                get { return idRoom; }
            }

            public int IDCustomer
            {
                get { return idCustomer; }
            }

            public int IDReservation
            {
                get { return idReservation; }
            }

            #endregion Properties

            #region Costruttori
            /// <summary>
            /// Text fields start empty, the date at MinValue and the reservation number at
            /// int.MinValue.
            /// </summary>
            public KD_Request()
            {
                keyCoder = "";
                roomNumber = "";
                workstation = "";
                datetime = DateTime.MinValue;
                reservationNumber = int.MinValue;
                userID = "";
                suiteInfo = "";
            }

            /// <summary>
            /// Same defaults, then every non-NULL column is copied.
            /// </summary>
            public KD_Request(SqlDataReader Reader)
            {
                keyCoder = "";
                roomNumber = "";
                workstation = "";
                datetime = DateTime.MinValue;
                reservationNumber = int.MinValue;
                userID = "";
                suiteInfo = "";

                if (!DBNull.Value.Equals(Reader["ID"]))
                    id = Convert.ToInt32(Reader["ID"]);
                if (!DBNull.Value.Equals(Reader["ID_PMS_RAW_REQUEST"]))
                    idRawRequest = Convert.ToInt32(Reader["ID_PMS_RAW_REQUEST"]);
                if (!DBNull.Value.Equals(Reader["KC"]))
                    keyCoder = Conversion.SQLToStr(Reader["KC"].ToString());
                if (!DBNull.Value.Equals(Reader["RN"]))
                    roomNumber = Conversion.SQLToStr(Reader["RN"].ToString());
                if (!DBNull.Value.Equals(Reader["WS"]))
                    workstation = Conversion.SQLToStr(Reader["WS"].ToString());
                if (!DBNull.Value.Equals(Reader["DA_TI"]))
                    datetime = Convert.ToDateTime(Reader["DA_TI"], BIG.Static.BIG.ITCultureInfo());
                if (!DBNull.Value.Equals(Reader["G#"]))
                    reservationNumber = Convert.ToInt32(Reader["G#"]);
                if (!DBNull.Value.Equals(Reader["UID"]))
                    userID = Conversion.SQLToStr(Reader["UID"].ToString());
                if (!DBNull.Value.Equals(Reader["RT"]))
                    requestType = Convert.ToInt32(Reader["RT"]);
                // An empty SI leaves SuiteInfo empty, which skips the suite loop in
                // Elaborate_FiasKD_Requests.
                if (!DBNull.Value.Equals(Reader["SI"]))
                    suiteInfo = Conversion.SQLToStr(Reader["SI"].ToString());

                if (!DBNull.Value.Equals(Reader["ID_ROOM"]))
                    idRoom = Convert.ToInt32(Reader["ID_ROOM"]);
                if (!DBNull.Value.Equals(Reader["ID_CUSTOMER"]))
                    idCustomer = Convert.ToInt32(Reader["ID_CUSTOMER"]);
                if (!DBNull.Value.Equals(Reader["ID_RESERVATION"]))
                    idReservation = Convert.ToInt32(Reader["ID_RESERVATION"]);
            }
            #endregion Costruttori
        }

        private partial class KR_Request
        {
            #region Properties
            /// <summary>
            /// Holds one PMS_FIAS_KR row with the room, reservation-room, customer and reservation
            /// IDs of the query's joins; only the reader constructor fills the fields.
            /// </summary>
            public int ID
            {
                get { return id; }
            }

            public int IDRawRequest
            {
                get { return idRawRequest; }
            }

            public string KeyCoder
            {
                get { return keyCoder; }
            }

            /// <summary>
            /// The KT column; Elaborate_FiasKR_Requests removes access first only for the value 'N'
            /// with key removal enabled.
            /// </summary>
            public string KeyType
            {
                get { return keyType; }
            }

            public string RoomNumber
            {
                get { return roomNumber; }
            }

            public string Workstation
            {
                get { return workstation; }
            }

            /// <summary>
            /// The $1 column, stored as text by KeyRequest; $2 is read into Track2 the same way.
            /// </summary>
            public string Track1
            {
                get { return track1; }
            }

            public string Track2
            {
                get { return track2; }
            }

            public string A0
            {
                get { return a0; }
            }

            public string A1
            {
                get { return a1; }
            }

            public string A2
            {
                get { return a2; }
            }

            public string A3
            {
                get { return a3; }
            }

            public string A4
            {
                get { return a4; }
            }

            public string A5
            {
                get { return a5; }
            }

            public string A6
            {
                get { return a6; }
            }

            public string A7
            {
                get { return a7; }
            }

            public string A8
            {
                get { return a8; }
            }

            public string A9
            {
                get { return a9; }
            }

            public DateTime DateTime
            {
                get { return datetime; }
            }

            public int ReservationNumber
            {
                get { return reservationNumber; }
            }

            /// <summary>
            /// The GA column, built from GA and the default arrival time.
            /// </summary>
            public DateTime ArrivalDate
            {
                get { return arrivalDate; }
            }

            /// <summary>
            /// Read from the GD_DT column, which KeyRequest builds from GD and DT.
            /// </summary>
            public DateTime DepartureDate
            {
                get { return departureDate; }
            }

            public string GroupNumber
            {
                get { return groupNumber; }
            }

            public string LastName
            {
                get { return lastName; }
            }

            public string UserID
            {
                get { return userID; }
            }

            /// <summary>
            /// The K# column, which KeyRequest writes through NumericToSQL, so a missing or
            /// non-numeric K# gives 0.
            /// </summary>
            public int KeyCount
            {
                get { return keyCount; }
            }

            public string KeyOptions
            {
                get { return keyOptions; }
            }

            public int RequestType
            {
                get { return requestType; }
            }

            public string SuiteInfo
            {
                get { return suiteInfo; }
            }

            public int IDRoom
            {
                get { return idRoom; }
            }

            /// <summary>
            /// ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT matched by G#; 0 when no reservation has that
            /// code.
            /// </summary>
            public int IDRoomReservation
            {
                get { return idRoomReservation; }
            }

            public int IDCustomer
            {
                get { return idCustomer; }
            }

            public int IDReservation
            {
                get { return idReservation; }
            }
            #endregion Properties

            #region Costruttori
            /// <summary>
            /// Text fields start empty, dates at MinValue and the reservation number at
            /// int.MinValue; key count and request type start at 0.
            /// </summary>
            public KR_Request()
            {
                keyCoder = "";
                keyType = "";
                roomNumber = "";
                workstation = "";
                track1 = "";
                track2 = "";
                a0 = "";
                a1 = "";
                a2 = "";
                a3 = "";
                a4 = "";
                a5 = "";
                a6 = "";
                a7 = "";
                a8 = "";
                a9 = "";
                datetime = DateTime.MinValue;
                reservationNumber = int.MinValue;
                arrivalDate = DateTime.MinValue;
                departureDate = DateTime.MinValue;
                groupNumber = "";
                lastName = "";
                userID = "";
                keyOptions = "";
                suiteInfo = "";
            }

            /// <summary>
            /// Same defaults, then every non-NULL column is copied, including the four joined IDs.
            /// </summary>
            public KR_Request(SqlDataReader Reader)
            {
                keyCoder = "";
                keyType = "";
                roomNumber = "";
                workstation = "";
                track1 = "";
                track2 = "";
                a0 = "";
                a1 = "";
                a2 = "";
                a3 = "";
                a4 = "";
                a5 = "";
                a6 = "";
                a7 = "";
                a8 = "";
                a9 = "";
                datetime = DateTime.MinValue;
                reservationNumber = int.MinValue;
                arrivalDate = DateTime.MinValue;
                departureDate = DateTime.MinValue;
                groupNumber = "";
                lastName = "";
                userID = "";
                keyOptions = "";
                suiteInfo = "";

                if (!DBNull.Value.Equals(Reader["ID"]))
                    id = Convert.ToInt32(Reader["ID"]);
                if (!DBNull.Value.Equals(Reader["ID_PMS_RAW_REQUEST"]))
                    idRawRequest = Convert.ToInt32(Reader["ID_PMS_RAW_REQUEST"]);
                if (!DBNull.Value.Equals(Reader["KC"]))
                    keyCoder = Conversion.SQLToStr(Reader["KC"].ToString());
                if (!DBNull.Value.Equals(Reader["KT"]))
                    keyType = Conversion.SQLToStr(Reader["KT"].ToString());
                if (!DBNull.Value.Equals(Reader["RN"]))
                    roomNumber = Conversion.SQLToStr(Reader["RN"].ToString());
                if (!DBNull.Value.Equals(Reader["WS"]))
                    workstation = Conversion.SQLToStr(Reader["WS"].ToString());
                if (!DBNull.Value.Equals(Reader["$1"]))
                    track1 = Conversion.SQLToStr(Reader["$1"].ToString());
                if (!DBNull.Value.Equals(Reader["$2"]))
                    track2 = Conversion.SQLToStr(Reader["$2"].ToString());
                if (!DBNull.Value.Equals(Reader["A0"]))
                    a0 = Conversion.SQLToStr(Reader["A0"].ToString());
                if (!DBNull.Value.Equals(Reader["A1"]))
                    a1 = Conversion.SQLToStr(Reader["A1"].ToString());
                if (!DBNull.Value.Equals(Reader["A2"]))
                    a2 = Conversion.SQLToStr(Reader["A2"].ToString());
                if (!DBNull.Value.Equals(Reader["A3"]))
                    a3 = Conversion.SQLToStr(Reader["A3"].ToString());
                if (!DBNull.Value.Equals(Reader["A4"]))
                    a4 = Conversion.SQLToStr(Reader["A4"].ToString());
                if (!DBNull.Value.Equals(Reader["A5"]))
                    a5 = Conversion.SQLToStr(Reader["A5"].ToString());
                if (!DBNull.Value.Equals(Reader["A6"]))
                    a6 = Conversion.SQLToStr(Reader["A6"].ToString());
                if (!DBNull.Value.Equals(Reader["A7"]))
                    a7 = Conversion.SQLToStr(Reader["A7"].ToString());
                if (!DBNull.Value.Equals(Reader["A8"]))
                    a8 = Conversion.SQLToStr(Reader["A8"].ToString());
                if (!DBNull.Value.Equals(Reader["A9"]))
                    a9 = Conversion.SQLToStr(Reader["A9"].ToString());
                if (!DBNull.Value.Equals(Reader["DA_TI"]))
                    datetime = Convert.ToDateTime(Reader["DA_TI"], BIG.Static.BIG.ITCultureInfo());
                if (!DBNull.Value.Equals(Reader["G#"]))
                    reservationNumber = Convert.ToInt32(Reader["G#"]);
                if (!DBNull.Value.Equals(Reader["GA"]))
                    arrivalDate = Convert.ToDateTime(Reader["GA"], BIG.Static.BIG.ITCultureInfo());
                // GD_DT rather than GD, since the KR table stores the departure as one date-time
                // column.
                if (!DBNull.Value.Equals(Reader["GD_DT"]))
                    departureDate = Convert.ToDateTime(Reader["GD_DT"], BIG.Static.BIG.ITCultureInfo());
                if (!DBNull.Value.Equals(Reader["GG"]))
                    groupNumber = Conversion.SQLToStr(Reader["GG"].ToString());
                if (!DBNull.Value.Equals(Reader["GN"]))
                    lastName = Conversion.SQLToStr(Reader["GN"].ToString());
                if (!DBNull.Value.Equals(Reader["UID"]))
                    userID = Conversion.SQLToStr(Reader["UID"].ToString());
                // K# is copied as an int; a NULL value leaves KeyCount at 0.
                if (!DBNull.Value.Equals(Reader["K#"]))
                    keyCount = Convert.ToInt32(Reader["K#"]);
                if (!DBNull.Value.Equals(Reader["KO"]))
                    keyOptions = Conversion.SQLToStr(Reader["KO"].ToString());
                if (!DBNull.Value.Equals(Reader["RT"]))
                    requestType = Convert.ToInt32(Reader["RT"]);
                if (!DBNull.Value.Equals(Reader["SI"]))
                    suiteInfo = Conversion.SQLToStr(Reader["SI"].ToString());

                if (!DBNull.Value.Equals(Reader["ID_ROOM"]))
                    idRoom = Convert.ToInt32(Reader["ID_ROOM"]);
                // A NULL ID_ROOM_RESERVATION, when no reservation matched G#, leaves the field at
                // 0.
                if (!DBNull.Value.Equals(Reader["ID_ROOM_RESERVATION"]))
                    idRoomReservation = Convert.ToInt32(Reader["ID_ROOM_RESERVATION"]);
                if (!DBNull.Value.Equals(Reader["ID_CUSTOMER"]))
                    idCustomer = Convert.ToInt32(Reader["ID_CUSTOMER"]);
                if (!DBNull.Value.Equals(Reader["ID_RESERVATION"]))
                    idReservation = Convert.ToInt32(Reader["ID_RESERVATION"]);
            }
            #endregion Costruttori
        }
        #endregion Record
    }
}

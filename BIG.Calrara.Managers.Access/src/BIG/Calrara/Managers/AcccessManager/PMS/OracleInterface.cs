/*
 * Runs the PMS request side of an access-control interface. It polls SQL Server tables that hold
 * pending requests and applies them as reservation, card, plate and room-access changes through
 * the shared query and service objects. Start builds the OracleClient, wires its reconnect and
 * disconnect events, reads settings and starts a polling timer; Stop undoes this in reverse order.
 * Each timer tick stops the timer, counts STATE 1 rows in six PMS_FIAS tables and calls the KD, KR
 * or KM handler for each table that has pending rows. Each handler loads its rows, acts on them
 * and sets them to STATE 2. The finally block restarts the timer under timerLock, which lets Stop
 * null it and end polling.
 */
using System;
using System.Data.SqlClient;
using System.Threading;
using BIG.Database.Classes;
using BIG.Calrara.BIGPMSInterface;
using BIG.Calrara.Managers.AcccessManager.Models.FIAS;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Calrara.Managers.AcccessManager.PMS
{
    public partial class OracleInterface : PMSInterface
    {

        #region "Public_Functions"
        /// <summary>
        /// Start Interface
        /// </summary>
        public override bool Start()
        {
            // Any exception in the block is logged and makes the result false; steps done before
            // the throw, such as connecting the client, are left in place.
            bool ret = true;
            try
            {
                // The client gets the default arrival and departure times plus the shared logger,
                // query and service objects by ref.
                oracleClient = new Models.FIAS.OracleClient(defaultArrivalTime, defaultDepartureTime, ref bigLogger, ref bigQuery, ref bigSrv3);

                // Subscribing before Connect means any request the client raises while connecting
                // already reaches these handlers.
                oracleClient.OnReConnectRequest += FiasClient_OnReConnectRequest;
                oracleClient.OnDisconnectRequest += FiasClient_OnDisconnectRequest;
                oracleClient.Connect();

                // Settings are looked up in the SETTINGS table by NAME and read from VALUE,
                // falling back to the given default; this flag gates key removal in the KR
                // handler.
                enableKeyRemoval = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", null, null, "NAME", "PMS_FIASEnableKeyRemoval", "VALUE",
                    false);
                // A LicencePlateRecognition value above zero enables the plate step after a card
                // is added; the default 0 leaves it off.
                canCreatePlates = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", null, null, "NAME", "LicencePlateRecognition", "VALUE", 0) > 0;

                //---- START Timer --------------------------------------------------------
                timerPollingDB = new System.Timers.Timer();
                // The setting is in seconds and is multiplied by 1000 for the timer's
                // milliseconds, so the default 3 gives 3000 ms; a stored 0 makes
                // System.Timers.Timer throw, so Start logs the error and returns false.
                timerPollingDB.Interval = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", null, null, "NAME", "PMS_FIASPollingDBInterval", "VALUE", 3)*1000;
                // Elapsed runs on a thread-pool thread; the handler stops the timer itself so that
                // passes never overlap.
                timerPollingDB.Elapsed += timerPollingDB_Elapsed;
                // Polling starts last, after the client and both settings are ready, because every
                // tick depends on them.
                timerPollingDB.Start();
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Start", ex.Message);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Waits one second, then asks the same client to reconnect, on whatever thread raised the
        /// event.
        /// </summary>
        private void FiasClient_OnReConnectRequest()
        {
            Thread.Sleep(1000);
            oracleClient.Reconnect();
        }

        private void FiasClient_OnDisconnectRequest()
        {
            // The one-second pause comes first, before the restart request and the disconnect
            // below.
            Thread.Sleep(1000);
            // The restart request runs on its own thread, so this handler goes straight on to
            // Disconnect without waiting for it.
            new Thread(OnRestartPMSInterfaceRequest).Start();
            oracleClient.Disconnect();
        }

        /// <summary>
        /// Stop Interface
        /// </summary>
        public override bool Stop()
        {
            bool ret = true;
            try
            {
                // Polling stops before the client is torn down, so no tick uses a disposed client;
                // the lock keeps a pass that ends meanwhile from starting the timer again.
                lock (timerLock)
                {
                    if (timerPollingDB != null)
                        timerPollingDB.Stop();
                    timerPollingDB = null;
                }

                // The handlers are detached before Disconnect and Dispose, so no event raised
                // during teardown reaches this instance.
                if (null != oracleClient)
                {
                    oracleClient.OnReConnectRequest -= FiasClient_OnReConnectRequest;
                    oracleClient.OnDisconnectRequest -= FiasClient_OnDisconnectRequest;
                    oracleClient.Disconnect();
                    oracleClient.Dispose();
                    // Clearing the field makes a second Stop, for example Stop followed by
                    // Dispose, skip this block.
                    oracleClient = null;
                }

            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Stop", ex.Message);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Dispose Interface
        /// </summary>
        public override void Dispose()
        {
            // Stop runs first so that the timer and client are released before the base cleanup.
            Stop();
            base.Dispose();
        }

        #endregion
        #region "Private_Functions"

        #region PMSPolling

        /// <summary>
        /// Stopping the timer at the start keeps ticks from piling up while a long pass runs; the
        /// finally block starts it again.
        /// </summary>
        private void timerPollingDB_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timerPollingDB.Stop();
            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader SQLReader = null;
            try
            {
                conn.ConnectionString = bigQuery.ConnectionString;
                cmd =new SqlCommand();
                cmd.Connection=conn;
                cmd.CommandType=System.Data.CommandType.Text;
                conn.Open();
                // Collects the names of tables that have at least one pending row.
                var listToHandle=new System.Collections.Generic.List<string>();

                // One round trip returns one row per table, with its name and the count of STATE 1
                // rows; 1 marks a pending row and the handlers set handled rows to 2.
                cmd.CommandText = "SELECT 'PMS_FIAS_KR' AS TableName, COUNT([STATE]) AS ToHandle FROM [PMS_FIAS_KR] WHERE [STATE]=" + 1 +
                    " UNION SELECT 'PMS_FIAS_KD' AS TableName, COUNT([STATE]) AS ToHandle FROM [PMS_FIAS_KD] WHERE [STATE]=" + 1 +
                    " UNION SELECT 'PMS_FIAS_KM' AS TableName, COUNT([STATE]) AS ToHandle FROM [PMS_FIAS_KM] WHERE [STATE]=" + 1 +
                    " UNION SELECT 'PMS_FIAS_GC' AS TableName, COUNT([STATE]) AS ToHandle FROM [PMS_FIAS_GC] WHERE [STATE]=" + 1 +
                    " UNION SELECT 'PMS_FIAS_GO' AS TableName, COUNT([STATE]) AS ToHandle FROM [PMS_FIAS_GO] WHERE [STATE]=" + 1 +
                    " UNION SELECT 'PMS_FIAS_GI' AS TableName, COUNT([STATE]) AS ToHandle FROM [PMS_FIAS_GI] WHERE [STATE]=" + 1 ;

                SQLReader = cmd.ExecuteReader();

                if (SQLReader.HasRows)
                {
                    while (SQLReader.Read())
                    {
                        // A table is queued only when its count is above zero; for example, the
                        // rows (PMS_FIAS_KR, 3) and (PMS_FIAS_KD, 0) give the list
                        // ["PMS_FIAS_KR"].
                        if(!System.DBNull.Value.Equals(SQLReader["ToHandle"]) && Convert.ToInt32(SQLReader["ToHandle"])> 0 
                            && !System.DBNull.Value.Equals(SQLReader["TableName"] ))
                            listToHandle.Add(SQLReader["TableName"].ToString());
                    }
                }
                // The reader and connection are closed before dispatch, because each handler opens
                // its own connection.
                SQLReader.Close();
                conn.Close();
                bigLogger.Log(1, "timerPollingDB_Elapsed listToHandle.Count:"+ listToHandle.Count.ToString());

                // Handlers run in the order the rows came back, and the query has no ORDER BY; GC,
                // GO and GI are counted but have no case, so they only change the logged count.
                for(int i=0;i<listToHandle.Count;i++)
                {
                    switch (listToHandle[i])
                    {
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

            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "timerPollingDB_Elapsed", ex.Message);
            }
            finally
            {
                // Covers an exception thrown while the reader or connection was still open.
                if (null != SQLReader && !SQLReader.IsClosed)
                    SQLReader.Close();
                if (null != conn && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();
                // Runs even after an exception so polling keeps going, unless Stop has set the
                // timer to null meanwhile.
                lock (timerLock)
                {
                    if (timerPollingDB != null)
                        timerPollingDB.Start();
                }
            }
        }

        /// <summary>
        /// Returns every pending KR row in DA_TI order, joined to the room by RN and to the
        /// non-archived reservation by G#. Returns an empty list when none are pending and null on
        /// error, so callers check for both. A KR row whose G# matches several such reservations
        /// yields one request per match.
        /// </summary>
        private System.Collections.Generic.List<KR_Request> GetFiasKR()
        {
            System.Collections.Generic.List<KR_Request> ret = new System.Collections.Generic.List<KR_Request>();

            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader SQLReader = null;
            conn.ConnectionString = bigQuery.ConnectionString;
            cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.Text;
            try
            {
                conn.Open();
                cmd.CommandText = "SELECT PMS_FIAS_KR.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT AS ID_ROOM_RESERVATION, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION FROM PMS_FIAS_KR " +
                    "LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_KR.RN " +
                    "LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_KR.[G#] AND ENVIRONMENT_CUSTOMERS.State != 'Archivio'" + 
                    "WHERE PMS_FIAS_KR.STATE=" + 1 + " ORDER BY DA_TI;";
                SQLReader = cmd.ExecuteReader();
                if (SQLReader.HasRows)
                {
                    while (SQLReader.Read())
                    {
                        ret.Add(new KR_Request(SQLReader));
                    }
                }
                SQLReader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                bigLogger.Log(10, "GetFiasKR - " + ex.Message);
                ret = null;
            }
            finally
            {
                if (null != SQLReader && !SQLReader.IsClosed)
                    SQLReader.Close();
                if (null != conn && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();
            }
            return ret;
        }


        /// <summary>
        /// Handles key requests, one row at a time. Key removal comes first when it applies. Then
        /// the card goes to a matching reservation, to a checked-in reservation in the same room,
        /// or to a newly created reservation. An exception stops the loop; rows already finished
        /// stay at STATE 2 and the rest stay at 1, so they are retried on the next poll.
        /// </summary>
        private void Elaborate_FiasKR_Requests()
        {
            try
            {
                System.Collections.Generic.List<KR_Request> KRs = GetFiasKR();
                if (KRs != null && KRs.Count > 0)
                {
                    bigLogger.Log(1, "Elaborate_FiasKR_Requests for " + KRs.Count + " KR");
                    for (int i = 0; i < KRs.Count; i++)
                    {
                        // When removal is enabled and the key type is "N", access is removed from
                        // the suite rooms and the main room before any new card is issued.
                        if (enableKeyRemoval && KRs[i].KeyType == "N")
                        {
                            if (KRs[i].SuiteInfo.Length > 0)
                            {
                                // SuiteInfo "101;102" splits into two room numbers; each is looked
                                // up as a ROOM, and numbers with no ID above zero are skipped.
                                string[] Rooms = KRs[i].SuiteInfo.Split(';');
                                for (int j = 0; j <= Rooms.GetUpperBound(0); j++)
                                {
                                    int IDSuite = bigQuery.GetIDEnvironmentByRoomNumber(Rooms[j], Static.Enum.EnvironmentType.ROOM);
                                    if (IDSuite > 0)
                                        bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", KRs[i].Workstation,
                                            IDSuite, true);
                                }
                            }

                            bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", KRs[i].Workstation,
                                KRs[i].IDRoom, true);
                        }
                        bigLogger.Log(1, "Elaborate_FiasKR_Requests " + KRs[i].ID + "- g# " + KRs[i].ReservationNumber +
                            " KRs[i].IDRoomReservation=" + KRs[i].IDRoomReservation+ " KRs[i].IDRoom=" + KRs[i].IDRoom);

                        //Add card to existing reservation
                        if (KRs[i].ReservationNumber > 0 && KRs[i].IDRoomReservation == KRs[i].IDRoom)
                        {
                            bigLogger.Log(1, "Elaborate_FiasKR_Requests - Add card to reservation");
                            

                            System.Collections.Generic.List<SelraLio> lBigRes;
                            // If the reservation lookup fails, nothing is issued and only the
                            // STATE update at the end of the loop runs.
                            if (bigQuery.GetReservationByReservationCode(KRs[i].ReservationNumber.ToString(), out lBigRes))
                            {
                                BIGCustomerStaffDB bigCustomerStaff;
                                if (bigQuery.GetCustomerStaffByCustomerCode(KRs[i].ReservationNumber.ToString(), out bigCustomerStaff))
                                {
                                    // Plate1 is overwritten with A3 from the request even when A3
                                    // is empty; the plate step below then skips an empty value.
                                    bigCustomerStaff.Plate1 = KRs[i].A3;
                                    bigCustomerStaff.SaveChanges("Oracle");
                                }
                                if (AddCardToReservation(KRs[i].IDRawRequest, KRs[i].Workstation,
                                    KRs[i].ReservationNumber.ToString(), idDefaultTimeSlot, KRs[i].KeyCount,
                                    KRs[i].SuiteInfo, KRs[i].RoomNumber, KRs[i].KeyOptions))
                                {
                                // Setting STATE 2 here only on success is repeated unconditionally
                                // at the end of the loop, so a failed card add is also marked
                                // handled and is not retried by polling.
                                bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + 2 +
                                ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + KRs[i].ID, 30);
                                }
                                // bigCustomerStaff is only filled when the lookup succeeds; the
                                // plate step is skipped when it is not.
                                if (canCreatePlates && bigCustomerStaff != null && bigCustomerStaff.Plate1.Trim() != "")
                                {
                                    AddCardPlateToReservation(KRs[i].Workstation,
                                        KRs[i].ReservationNumber.ToString(), bigCustomerStaff.Plate1, "Oracle", "");
                                }
                            }
                            
                        }
                        //Create reservation, add card and check-in
                        else if (KRs[i].IDRoom > 0)
                        {
                            System.Collections.Generic.List<SelraLio> lBigRes;
                            // Roommove from PMS
                            if (bigQuery.GetReservationByWhereClause(" ENVIRONMENT.N_ROOM = '" + (KRs[i].RoomNumber ?? "").Replace("'", "''") + "'" + 
                                                                   " AND ENVIRONMENT_CUSTOMERS.STATE = 'Check-In'",
                                out lBigRes))
                            {
                                BIGCustomerStaffDB bigCustomerStaff;
                                if (bigQuery.GetCustomerStaffByCustomerCode(KRs[i].ReservationNumber.ToString(), out bigCustomerStaff))
                                {
                                    bigCustomerStaff.Plate1 = KRs[i].A3;
                                    bigCustomerStaff.SaveChanges("Oracle");
                                }
                                if (AddCardToReservation(KRs[i].IDRawRequest, KRs[i].Workstation,
                                    lBigRes[0].ReservationCode.ToString(), idDefaultTimeSlot, KRs[i].KeyCount,
                                    KRs[i].SuiteInfo,KRs[i].RoomNumber, KRs[i].KeyOptions))
                                {
                                    bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + 2 +
                                    ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + KRs[i].ID, 30);
                                }
                                if (canCreatePlates && bigCustomerStaff != null && bigCustomerStaff.Plate1.Trim() != "")
                                {
                                    AddCardPlateToReservation(KRs[i].Workstation,
                                        KRs[i].ReservationNumber.ToString(), bigCustomerStaff.Plate1, "Oracle", "");
                                }
                            }
                            else if (CreateReservation(KRs[i].IDRawRequest, KRs[i].Workstation, KRs[i].RoomNumber, "",
                            KRs[i].LastName, "", "", KRs[i].ReservationNumber.ToString(),
                            KRs[i].ArrivalDate, KRs[i].DepartureDate, KRs[i].ReservationNumber.ToString(), KRs[i].A2, KRs[i].A1, KRs[i].KeyOptions))
                            {
                                BIGCustomerStaffDB bigCustomerStaff;
                                if (bigQuery.GetCustomerStaffByCustomerCode(KRs[i].ReservationNumber.ToString(), out bigCustomerStaff))
                                {
                                    bigCustomerStaff.Plate1 = KRs[i].A3;
                                    bigCustomerStaff.SaveChanges("Oracle");
                                }
                                bigLogger.Log(1, "Elaborate_FiasKR_Requests - Reservation created!");
                                if (AddCardToReservation(KRs[i].IDRawRequest, KRs[i].Workstation,
                                  KRs[i].ReservationNumber.ToString(), idDefaultTimeSlot, KRs[i].KeyCount,
                                   KRs[i].SuiteInfo,KRs[i].RoomNumber, KRs[i].KeyOptions))
                                {
                                    bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + 2 +
                                    ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + KRs[i].ID, 30);
                               }
                                if (canCreatePlates && bigCustomerStaff != null && bigCustomerStaff.Plate1.Trim() != "")
                                {
                                    AddCardPlateToReservation(KRs[i].Workstation,
                                        KRs[i].ReservationNumber.ToString(), bigCustomerStaff.Plate1, "Oracle", "");
                                }
                            }

                        }
                        // Every row ends at STATE 2, whichever branch ran and whether or not it
                        // succeeded.
                        bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KR] SET [STATE]=" + 2 +
                            ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + KRs[i].ID, 30);
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Elaborate_FiasKR_Requests", ex.Message);
            }
        }

        /// <summary>
        /// Returns null on error. As in GetFiasKR, the Archivio filter sits in the join, so rows with
        /// no matching or only an archived reservation come back with ID_RESERVATION null.
        /// </summary>
        private System.Collections.Generic.List<KM_Request> GetFiasKM()
        {
            System.Collections.Generic.List<KM_Request> ret = new System.Collections.Generic.List<KM_Request>();

            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader SQLReader = null;
            conn.ConnectionString = bigQuery.ConnectionString;
            cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.Text;
            try
            {
                conn.Open();
                // Same shape as the KR query; the DA_TI order applies moves in the order they
                // arrived.
                cmd.CommandText = "SELECT PMS_FIAS_KM.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT AS ID_ROOM_RESERVATION, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION FROM PMS_FIAS_KM " +
                    "LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_KM.RN " +
                    "LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_KM.[G#] AND ENVIRONMENT_CUSTOMERS.State != 'Archivio' " +
                    "WHERE PMS_FIAS_KM.STATE=" + 1 + " ORDER BY DA_TI;";
                SQLReader = cmd.ExecuteReader();
                if (SQLReader.HasRows)
                {
                    while (SQLReader.Read())
                    {
                        ret.Add(new KM_Request(SQLReader));
                    }
                }
                SQLReader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                bigLogger.Log(10, "GetFiasKM - " + ex.Message);
                ret = null;
            }
            finally
            {
                if (null != SQLReader && !SQLReader.IsClosed)
                    SQLReader.Close();
                if (null != conn && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();
            }
            return ret;
        }

        /// <summary>
        /// Handles room moves and guest data changes for rows whose reservation was found in the
        /// join. Every row is then set to STATE 2, matched or not. An exception stops the loop and
        /// leaves the remaining rows pending.
        /// </summary>
        private void Elaborate_FiasKM_Requests()
        {
            try
            {
                System.Collections.Generic.List<KM_Request> iL = GetFiasKM();

                if(iL!=null && iL.Count>0)
                {
                    bigLogger.Log(1, "Elaborate_FiasKM_Requests for "+ iL.Count +" KM");

                    foreach(KM_Request km in iL)
                    {
                        // IDReservation above zero means the join found a non-archived reservation
                        // for the G# code.
                        if (km.IDReservation > 0)
                        {
                            System.Collections.Generic.List<SelraLio> lBigRes;
                            if (bigQuery.GetReservationByReservationCode(km.ReservationNumber.ToString(),
                                out lBigRes))
                            {
                                foreach (SelraLio bigRes in lBigRes)
                                {
                                    // Only reservations in the old room are moved to IDRoom with
                                    // the new dates; the comparison is trimmed and
                                    // case-insensitive, so "101 " matches "101".
                                    if(bigRes.NRoom.Trim().ToUpper()== km.OldRoomNumber.Trim().ToUpper())
                                        bigQuery.AccessControl_EditReservation(ref bigSrv3, "FIASInterface",
                                                km.Workstation, bigRes.ID, km.IDRoom, km.ArrivalDate, km.DepartureDate, 1);

                                    BIGCustomerStaffDB staff;
                                    // Surname, phone, email and plate are updated for every
                                    // reservation with the code, not only the one that moved.
                                    if (bigQuery.GetCustomerStaffByID(bigRes.IDCustomer, out staff, false))
                                    {
                                        staff.Surname = km.LastName;
                                        staff.PhoneWork = km.A2;
                                        staff.EmailWork = km.A1;
                                        staff.Plate1 = km.A3;
                                        staff.SaveChanges("Oracle");
                                    }
                                }
                            }
                        }
                        bigQuery.ExecuteNonQueryRequest("UPDATE [PMS_FIAS_KM] SET [STATE]=" + 2 + ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + km.ID, 30);
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Elaborate_FiasKM_Requests", ex.Message);
            }

        }

        /// <summary>
        /// Unlike the KR and KM queries, this reservation join has no Archivio filter and returns
        /// no reservation room column, so archived reservations also match. Returns null on error.
        /// </summary>
        private System.Collections.Generic.List<KD_Request> GetFiasKD()
        {
            System.Collections.Generic.List<KD_Request> ret = new System.Collections.Generic.List<KD_Request>();

            SqlConnection conn = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader SQLReader = null;
            conn.ConnectionString = bigQuery.ConnectionString;
            cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = System.Data.CommandType.Text;
            try
            {
                conn.Open();
                cmd.CommandText = "SELECT PMS_FIAS_KD.*, ENVIRONMENT.ID AS ID_ROOM, ENVIRONMENT_CUSTOMERS.ID_CUSTOMER, ENVIRONMENT_CUSTOMERS.ID AS ID_RESERVATION FROM PMS_FIAS_KD " +
                    "LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.N_ROOM=PMS_FIAS_KD.RN " +
                    "LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.RESERVATION_CODE=PMS_FIAS_KD.[G#] " +
                    "WHERE PMS_FIAS_KD.STATE=" + 1 + " ORDER BY DA_TI;";
                SQLReader = cmd.ExecuteReader();
                if (SQLReader.HasRows)
                {
                    while (SQLReader.Read())
                    {
                        ret.Add(new KD_Request(SQLReader));
                    }
                }
                SQLReader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                bigLogger.Log(10, "GetFiasKD - " + ex.Message);
                ret = null;
            }
            finally
            {
                if (null != SQLReader && !SQLReader.IsClosed)
                    SQLReader.Close();
                if (null != conn && conn.State != System.Data.ConnectionState.Closed)
                    conn.Close();
            }
            return ret;
        }

        /// <summary>
        /// Handles check-outs. For each row it updates cards or removes room access, checks out
        /// reservations that have no valid card left, records a checkout action and marks both the
        /// KD row and its raw request as handled. An exception leaves the remaining rows at STATE 1
        /// for the next poll.
        /// </summary>
        private void Elaborate_FiasKD_Requests()
        {
            try
            {
                System.Collections.Generic.List<KD_Request> iL = GetFiasKD();
                if (iL != null && iL.Count > 0)
                {
                    for(int i=0;i<iL.Count;i++)
                    {
                        if (iL[i].ReservationNumber > 0)
                        {
                            // Both lookups cover every reservation state; cards are updated only
                            // when both lists are non-empty, once for each environment.
                            System.Collections.Generic.List<int> lIDsStaff = bigQuery.GetIDsCustomerStaffByReservationCodeEveryState(iL[i].ReservationNumber.ToString());
                            System.Collections.Generic.List<int> lIDsEnv = bigQuery.GetIDsEnvironmentByReservationCodeEveryState(iL[i].ReservationNumber.ToString());
                            if (lIDsStaff != null && lIDsStaff.Count > 0
                           && lIDsEnv != null && lIDsEnv.Count > 0)
                            {
                                // Workstation "FO1" gives "PMSInterface_FO1"; an empty workstation
                                // leaves "PMSInterface".
                                string mexReq = "PMSInterface";
                                if (iL[i].Workstation.Length > 0)
                                    mexReq = mexReq + "_" + iL[i].Workstation;
                                for (int c = 0; c < lIDsEnv.Count; c++)
                                {
                                    CheckOut_UpdateCards(lIDsStaff, lIDsEnv[c], iL[i].Workstation, mexReq);
                                }

                            }
                        }
                        else
                        {
                            // Without a reservation number, access is removed from the suite rooms
                            // and the main room, as in the KR removal, but here enableKeyRemoval
                            // does not gate it.
                            if (iL[i].SuiteInfo.Length > 0)
                            {
                                string[] Rooms = iL[i].SuiteInfo.Split(';');
                                for (int j = 0; j <= Rooms.GetUpperBound(0); j++)
                                {
                                    int IDSuite = bigQuery.GetIDEnvironmentByRoomNumber(Rooms[j], Static.Enum.EnvironmentType.ROOM);
                                    if (IDSuite > 0)
                                        bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", iL[i].Workstation,
                                            IDSuite, true);
                                }
                            }

                            bigQuery.AccessControl_RemoveAccessToEnvironment(ref bigSrv3, "PMSInterface", iL[i].Workstation,
                                 iL[i].IDRoom, true);

                        }

                        if (iL[i].ReservationNumber > 0)
                        {
                            System.Collections.Generic.List<SelraLio> lBigRes;

                            if (bigQuery.GetReservationByReservationCode(iL[i].ReservationNumber.ToString(), out lBigRes))
                            {
                                foreach (SelraLio bigRes in lBigRes)
                                {
                                    // The flag turns true at the first valid card and the loop
                                    // stops there, so CheckOut runs only when no card is valid;
                                    // for cards [invalid, valid] it is skipped. A failed card
                                    // lookup leaves the flag false, so CheckOut runs.
                                    bool notValid = false;
                                    System.Collections.Generic.List<BIGCardDB> lBigCards;
                                    if(bigQuery.GetCardsByIDReservation(bigRes.ID, out lBigCards))
                                    {
                                        foreach(BIGCardDB bigCard in lBigCards)
                                        {
                                            notValid = notValid || bigCard.IsValid;
                                            if (notValid)
                                                break;
                                        }
                                    }

                                    if(!notValid)
                                        CheckOut(iL[i].IDRawRequest, iL[i].Workstation, bigRes.NRoom, bigRes.ReservationCode, true);
                                }
                            }
                        }

                        // A checkout action is saved for every KD row, whatever happened above;
                        // IDWorkstation comes from the interface's workstation and PMSWorkstation
                        // from the request.
                        BIGPMSClientActionDB bigPMSClientAction = new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive)
                        {
                            ActionKind = PMSAction.Checkout,
                            IDWorkstation = workstation.ID,
                            PMSWorkstation = iL[i].Workstation,
                            TimeStamp = DateTime.Now
                        };
                        bigPMSClientAction.SaveChanges("PMSInterface");
                        System.Collections.Generic.List<string> iLQ = new System.Collections.Generic.List<string>();
                        // The KD row and its raw request go to the database in one call: STATE 2
                        // on the row and HANDLED 1 with an empty exception message on the raw
                        // request. Among these handlers only KD updates PMS_RAW_REQUESTS.
                        iLQ.Add("UPDATE [PMS_FIAS_KD] SET [STATE]=" + 2  +
                            ",[UPDATED_TIMESTAMP]=GETDATE() WHERE ID=" + iL[i].ID);
                        iLQ.Add("UPDATE [PMS_RAW_REQUESTS] SET [HANDLED]=1,[HANDLED_TIMESTAMP]=GETDATE(),[EXCEPTION_MESSAGE]='' WHERE ID=" + iL[i].IDRawRequest);
                        bigQuery.ExecuteNonQueryRequest(iLQ, 30);

                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "Elaborate_FiasKD_Requests", ex.Message);
            }
        }
        #endregion

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIGServer3;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using static BIG.Static.AccessControl;
using Priority = BIGServer3.Priority;

namespace BIG.Database
{
    // class module contains all DB-Access-Methods for Access-Control controled environments..
    public partial class BIGQuery
    {
        #region ACCESSCONTROL
        /// <summary>
        /// Lock a customerstaff and all his cards.
        /// Use this method for hotelmaster and / or VIP customer staff, only.
        /// </summary>
        /// <param name="BIGServer">Instance of server base code</param>
        /// <param name="Username">String - the operator username to write as modifier to database</param>
        /// <param name="WorkStation">String - workstation identifier</param>
        /// <param name="CustomerStaff">BIGCustomerStaff object - the customer staff to lock</param>
        /// <param name="InstanceGUIDs">List of INstance GUIDs to refresh by caller</param>
        /// <returns></returns>
        public bool AccessControl_LockCustomerStaff(ref BIGServer BIGServer, string Username, string WorkStation, ref BIGCustomerStaffDB CustomerStaff, ref List<string> InstanceGUIDs)
        {
            // Returns true once the loop, the state save and the refresh have all run. Failures on
            // single cards do not stop the loop and do not change the result; only an exception
            // thrown out of a step returns false.
            bool retVal = false;
            BIG.Static.Enum.AccessControlException accessControlException = AccessControlException.ucsNONE;

            try
            {
                // Becaus a customer staff can has multiple cards, this method needs to lock
                // all cards in the lock list for this customer staff
                List<BIGCardDB> locCards = new List<BIGCardDB>();
                // If the card lookup fails, the loop is skipped but the staff is still set to
                // Locked and saved.
                if (GetCardsByIDCustomerStaff(CustomerStaff.ID, out locCards))
                {
                    for (int i = 0; i < locCards.Count; i++)
                    {
                        BIGCardDB card = locCards[i];
                        // accessControlException is overwritten on each pass, so after the loop it
                        // holds only the last card's value, and it is never returned.
                        AccessControl_LockCard(ref BIGServer, Username, WorkStation, ref card, ref InstanceGUIDs, out accessControlException);
                    }
                }

                // Change the CustomerStaff state
                CustomerStaff.State = CustomerStaffState.Locked;
                // The state is saved only after all cards have been processed, so a throw while a
                // card is being locked leaves the staff in its old state.
                CustomerStaff.SaveChanges(Username);

                // Send update message

                // Restlos refreshen!
                long Dummy;
                // Refreshes the whole customer record with delay 0. GUIDs of failed bus operations
                // are only added to InstanceGUIDs here and are left for the caller to refresh.
                BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED",
                    MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName, true, CustomerStaff.ID, false, 0, false, 0), 0, "XML", out Dummy,
                    Priority.prLow);

                retVal = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, "AccessControl_LockCustomerStaff exception: " + ex.Message);

                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// UnLock CustomerStaff an all its previously locked cards.
        /// </summary>
        /// <param name="BIGServer">Instance of server base code</param>
        /// <param name="Username">String - the operator user name to write as modifier to database</param>
        /// <param name="WorkStation">String - workstation identifier</param>
        /// <param name="CustomerStaffID">Int - the customer staff id we want to set to unlock state</param>
        /// <returns></returns>
        public bool AccessControl_UnLockCustomerStaff(ref BIGServer BIGServer, string Username, string WorkStation, int CustomerStaffID)
        {
            bool retVal = false;

            BIGCustomerStaffDB locCustomerStaff;
            System.Exception locEx = null;
            // Returns false if the staff id cannot be loaded. In that case no card is touched and
            // no refresh is sent.
            if (GetCustomerStaffByID(CustomerStaffID, out locCustomerStaff, out locEx, false))
            {
                retVal = AccessControl_UnLockCustomerStaff(ref BIGServer, Username, WorkStation, ref locCustomerStaff);
            }

            locCustomerStaff = null;
            locEx = null;
            return retVal;
        }

        /// <summary>
        /// UnLock CustomerStaff an all its previously locked cards.
        /// </summary>
        /// <param name="BIGServer">Instance of server base code</param>
        /// <param name="Username">String - the operator user name to write as modifier to database</param>
        /// <param name="WorkStation">String - workstation identifier</param>
        /// <param name="CustomerStaffID">Int - the customer staff id we want to set to unlock state</param>
        /// <returns></returns>
        public bool AccessControl_UnLockCustomerStaff(ref BIGServer BIGServer, string Username, string WorkStation, ref BIGCustomerStaffDB CustomerStaff)
        {
            bool retVal = false;

            // Collects GUIDs of failed bus operations from every card, so that they can be
            // refreshed below after all the work is done.
            List<string> locInstanceGUIDs = new List<string>();
            retVal = AccessControl_UnLockCustomerStaff(ref BIGServer, Username, WorkStation, ref CustomerStaff, ref locInstanceGUIDs);

            // Refresh just inserted FailedBusOperations
            long Dummy;
            // The refreshes are staggered by i * DEFAULT_REFRESH_DELAY. With a delay of 10, three
            // GUIDs get delays 0, 10 and 20. The refresh runs even when the unlock returned false.
            for (int i = 0; i < locInstanceGUIDs.Count; i++)
                BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", 
                    locInstanceGUIDs[i], (i * BIGQuery.DEFAULT_REFRESH_DELAY), "STRING", out Dummy, Priority.prLow);

            return retVal;
        }

        /// <summary>
        /// UnLock CustomerStaff an all its previously locked cards.
        /// </summary>
        /// <param name="BIGServer">Instance of server base code</param>
        /// <param name="Username">String - the operator user name to write as modifier to database</param>
        /// <param name="WorkStation">String - workstation identifier</param>
        /// <param name="CustomerStaff">BIGCustomerStaff  - the customer staff to unlock</param>
        /// <param name="InstanceGUIDs">Output List of Instance GUIDs to refresh by caller</param>
        /// <returns></returns>
        public bool AccessControl_UnLockCustomerStaff(ref BIGServer BIGServer, string Username, string WorkStation, ref BIGCustomerStaffDB CustomerStaff, ref List<string> InstanceGUIDs)
        {
            bool retVal = false;

            try
            {
                // Becaus a customer staff can has multiple cards, this method needs to unlock
                // all cards in the lock list for this customer staff
                List<BIGCardDB> locCards = new List<BIGCardDB>();
                // Cards are unlocked before the staff state is worked out, so the state reflects
                // the cards' new state.
                if (GetCardsByIDCustomerStaff(CustomerStaff.ID, out locCards))
                {
                    for (int i = 0; i < locCards.Count; i++)
                    {
                        BIGCardDB card = locCards[i];
                        AccessControl_UnLockCard(ref BIGServer, Username, WorkStation, ref card, ref InstanceGUIDs);
                    }
                }

                // Change the CustomerStaff state
                GetCurrentCustomerStaffState(ref CustomerStaff, DB.GetDatabaseParameter(_connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AccessControlMode", "VALUE", "0") == "0");
                CustomerStaff.SaveChanges(Username);

                // Send update message

                // Restlos refreshen!
                long Dummy;
                BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED",
                    MakeMessage.MakeUpdateCustomerDataMessage(Username, BIGServer.MachineName, true, CustomerStaff.ID, false, 0, false, 0), 0, "XML", out Dummy,
                    Priority.prLow);

                retVal = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, "AccessControl_LockCustomerStaff exception: " + ex.Message);

                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Reopen a device. The enviroment this devices belongs to must be granted for access
        /// !!
        /// Environment uplinks are implicit written to cards when the environment is granting access
        /// </summary>
        /// <param name="BIGServer">Instance of server base code</param>
        /// <param name="Username">String - the operator user name to write as modifier to database</param>
        /// <param name="WorkStation">String - workstation identifier</param>
        /// <param name="DeviceID">Int - the device id we want to set to unlock state</param>
        /// <returns></returns>
        public bool AccessControl_UnLockDevice(ref BIGServer BIGServer, string Username, string WorkStation, int DeviceID)
        {
            bool retVal = false;

            BIG.Database.Classes.BIGDeviceDB locDevice;
            // If no device is found for this id, the method returns false and nothing is written.
            if (GetDeviceByID(DeviceID, out locDevice))
            {
                retVal = AccessControl_UnLockDevice(ref BIGServer, Username, WorkStation, ref locDevice);
            }

            locDevice = null;
            return retVal;
        }

        /// <summary>
        /// Reopen a device. The enviroment this devices belongs to must be granted for access
        /// !!
        /// Environment uplinks are implicit written to cards when the environment is granting access
        /// </summary>
        /// <param name="BIGServer">Instance of server base code</param>
        /// <param name="Username">String - the operator user name to write as modifier to database</param>
        /// <param name="WorkStation">String - workstation identifier</param>
        /// <param name="DeviceID">Int - the device we want to set to unlock state</param>
        /// <returns></returns>
        public bool AccessControl_UnLockDevice(ref BIGServer BIGServer, string Username, string WorkStation, ref BIG.Database.Classes.BIGDeviceDB Device)
        {
            bool retVal = false;

            List<string> locInstanceGUIDs = new List<string>();
            retVal = AccessControl_UnLockDevice(ref BIGServer, Username, WorkStation, ref Device, ref locInstanceGUIDs);

            // Refresh just inserted FailedBusOperations
            long Dummy;
            // The same staggered refresh as for staff unlock: the nth GUID is delayed by n *
            // DEFAULT_REFRESH_DELAY.
            for (int i = 0; i < locInstanceGUIDs.Count; i++)
                BIGServer.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", 
                    locInstanceGUIDs[i], (i * BIGQuery.DEFAULT_REFRESH_DELAY), "STRING", out Dummy, Priority.prLow);

            return retVal;
        }

        /// <summary>
        /// Reopen a device. The enviroment this devices belongs to must be granted for access
        /// !!
        /// Environment uplinks are implicit written to cards when the environment is granting access
        /// </summary>
        /// <param name="BIGServer">Instance of server base code</param>
        /// <param name="Username">String - the operator user name to write as modifier to database</param>
        /// <param name="WorkStation">String - workstation identifier</param>
        /// <param name="DeviceID">Int - the device we want to set to unlock state</param>
        /// <returns></returns>
        public bool AccessControl_UnLockDevice(ref BIGServer BIGServer, string Username, string WorkStation, ref BIG.Database.Classes.BIGDeviceDB Device, ref List<string> InstanceGUIDs)
        {
            bool retVal = false;

            SqlConnection sqlCon = new SqlConnection();
            SqlCommand sqlCmd;
            SqlDataReader sqlReader = null;

            try
            {
                sqlCmd = new SqlCommand();
                sqlCon.ConnectionString = this._connectionString;

                sqlCmd.Connection = sqlCon;
                sqlCmd.CommandType = CommandType.Text;

                sqlCon.Open();

                // No need to validate card through in force here because card was valid and with no err code
                sqlCmd.CommandText = "SELECT [ID_TIMESLOT],[CARD_NUMBER],[CARDUID],[EXPIRATION_DATE],[ID_CUSTOMER],[CARD_ENVIRONMENT].[ID_ENVIRONMENT],[ID_CARD] FROM [CARD_ENVIRONMENT] INNER JOIN [CARDS] ON [CARDS].[ID]=[CARD_ENVIRONMENT].[ID_CARD] INNER JOIN [ENVIRONMENT_DEVICES] ON [ENVIRONMENT_DEVICES].[ID_ENVIRONMENT]=[CARD_ENVIRONMENT].[ID_ENVIRONMENT] WHERE" +
                   "[ID_DEVICE]=" + Device.ID.ToString() + " AND [BUS_WRITTEN]=1 AND [CARDS].[STATE]=" + ((int)CardState.Activated).ToString() + " AND [CARDS].[VALID]=1 AND [CARD_ENVIRONMENT].[VALID]=1 AND [EXPIRATION_DATE]>GETDATE();";
                sqlReader = sqlCmd.ExecuteReader();
                // Returns false when no card qualifies, even though the query itself succeeded.
                // The WithoutBIGSrv3 variant returns true in that case.
                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        int timeslotID = 0;
                        ulong cardNumber = 0;
                        DateTime expirationDate = DateTime.MinValue;
                        string carduid = "";
                        if (!DBNull.Value.Equals(sqlReader["ID_TIMESLOT"]))
                            timeslotID = Convert.ToInt32(sqlReader["ID_TIMESLOT"]);
                        if (!DBNull.Value.Equals(sqlReader["CARD_NUMBER"]))
                            cardNumber = Convert.ToUInt64(sqlReader["CARD_NUMBER"]);
                        // These conversions are thrown away. Only timeslot, card number,
                        // expiration date and UID are passed on.
                        if (!DBNull.Value.Equals(sqlReader["ID_CUSTOMER"]))
                            Convert.ToInt32(sqlReader["ID_CUSTOMER"]);
                        if (!DBNull.Value.Equals(sqlReader["ID_ENVIRONMENT"]))
                            Convert.ToInt32(sqlReader["ID_ENVIRONMENT"]);
                        if (!DBNull.Value.Equals(sqlReader["ID_ENVIRONMENT"]))
                            Convert.ToInt32(sqlReader["ID_ENVIRONMENT"]);
                        if (!DBNull.Value.Equals(sqlReader["ID_CARD"]))
                            Convert.ToInt32(sqlReader["ID_CARD"]);
                        if (!DBNull.Value.Equals(sqlReader["EXPIRATION_DATE"]))
                            expirationDate = Convert.ToDateTime(sqlReader["EXPIRATION_DATE"], BIG.Static.BIG.ITCultureInfo());
                        if (!DBNull.Value.Equals(sqlReader["ID_CARD"]))
                            Convert.ToInt32(sqlReader["ID_CARD"]);
                        if (!DBNull.Value.Equals(sqlReader["CARDUID"]))
                            carduid = sqlReader["CARDUID"].ToString();

                        // Each card is queued at low priority. Failed writes add their GUIDs to
                        // InstanceGUIDs and are refreshed by the caller.
                        AccessControl_WriteCardToTransponder(Username, timeslotID,
                            cardNumber, expirationDate,
                            Device, FailedBusOperation_Priority.fbopLowPrio, ref InstanceGUIDs,
                            "", 0, "", 0, carduid);
                    }
                    // The write result is not checked, so true means only that at least one row
                    // was handed to the writer.
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }

                sqlReader.Close();
                sqlCon.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, "AccessControl_LockCustomerStaff exception: " + ex.Message);

                retVal = false;
            }
            finally
            {
                // Be sure please, reader and connection need to be closed in all cases
                if (sqlReader != null && !sqlReader.IsClosed) sqlReader.Close();
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed) sqlCon.Close();
            }

            return retVal;
        }

        /// <summary>
        /// Reopen a device without Bigsrv3
        /// </summary>
        /// <param name="Username"></param>
        /// <param name="WorkStation"></param>
        /// <param name="Device"></param>
        /// <param name="InstanceGUIDs"></param>
        /// <returns></returns>
        public bool AccessControl_UnLockDeviceWithoutBIGSrv3(string Username, string WorkStation, ref BIG.Database.Classes.BIGDeviceDB Device, ref List<string> InstanceGUIDs)
        {
            // Starts as true: an empty result still counts as success. Only an exception sets it
            // to false.
            bool retVal = true;

            SqlConnection sqlCon = new SqlConnection();
            SqlCommand sqlCmd;
            SqlDataReader sqlReader = null;

            try
            {
                sqlCmd = new SqlCommand();
                sqlCon.ConnectionString = this._connectionString;

                sqlCmd.Connection = sqlCon;
                sqlCmd.CommandType = CommandType.Text;

                sqlCon.Open();

                // No need to validate card through in force here because card was valid and with no err code
                sqlCmd.CommandText = "SELECT [ID_TIMESLOT],[CARDUID],[CARD_NUMBER],[EXPIRATION_DATE],[ID_CUSTOMER],[CARD_ENVIRONMENT].[ID_ENVIRONMENT],[ID_CARD] FROM [CARD_ENVIRONMENT] INNER JOIN [CARDS] ON [CARDS].[ID]=[CARD_ENVIRONMENT].[ID_CARD] INNER JOIN [ENVIRONMENT_DEVICES] ON [ENVIRONMENT_DEVICES].[ID_ENVIRONMENT]=[CARD_ENVIRONMENT].[ID_ENVIRONMENT] WHERE" +
                   "[ID_DEVICE]=" + Device.ID.ToString() + " AND [BUS_WRITTEN]=1 AND [CARDS].[STATE]=" + ((int)CardState.Activated).ToString() + " AND [CARDS].[VALID]=1 AND [CARD_ENVIRONMENT].[VALID]=1 AND [EXPIRATION_DATE]>GETDATE();";
                sqlReader = sqlCmd.ExecuteReader();
                if (sqlReader.HasRows)
                {
                    while (sqlReader.Read())
                    {
                        int timeslotID = 0;
                        ulong cardNumber = 0;
                        DateTime expirationDate = DateTime.MinValue;
                        string carduid = "";
                        if (!DBNull.Value.Equals(sqlReader["ID_TIMESLOT"]))
                            timeslotID = Convert.ToInt32(sqlReader["ID_TIMESLOT"]);
                        if (!DBNull.Value.Equals(sqlReader["CARD_NUMBER"]))
                            cardNumber = Convert.ToUInt64(sqlReader["CARD_NUMBER"]);
                        if (!DBNull.Value.Equals(sqlReader["ID_CUSTOMER"]))
                            Convert.ToInt32(sqlReader["ID_CUSTOMER"]);
                        if (!DBNull.Value.Equals(sqlReader["ID_ENVIRONMENT"]))
                            Convert.ToInt32(sqlReader["ID_ENVIRONMENT"]);
                        if (!DBNull.Value.Equals(sqlReader["ID_ENVIRONMENT"]))
                            Convert.ToInt32(sqlReader["ID_ENVIRONMENT"]);
                        if (!DBNull.Value.Equals(sqlReader["ID_CARD"]))
                            Convert.ToInt32(sqlReader["ID_CARD"]);
                        if (!DBNull.Value.Equals(sqlReader["EXPIRATION_DATE"]))
                            expirationDate = Convert.ToDateTime(sqlReader["EXPIRATION_DATE"], BIG.Static.BIG.ITCultureInfo());
                        if (!DBNull.Value.Equals(sqlReader["CARDUID"]))
                            carduid = sqlReader["CARDUID"].ToString();

                        AccessControl_WriteCardToTransponder(Username, timeslotID,
                            cardNumber, expirationDate,
                            Device, FailedBusOperation_Priority.fbopLowPrio, ref InstanceGUIDs,
                            "", 0, "", 0, carduid);
                    }
                }
                sqlReader.Close();
                sqlCon.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, "AccessControl_LockCustomerStaff exception: " + ex.Message);

                retVal = false;
            }
            finally
            {
                // Be sure please, reader and connection need to be closed in all cases
                if (sqlReader != null && !sqlReader.IsClosed) sqlReader.Close();
                if (sqlCon != null && sqlCon.State != ConnectionState.Closed) sqlCon.Close();
            }

            return retVal;
        }

        /// <summary>
        /// Create CardEnvironment relation
        /// </summary>
        /// <param name="Username"></param>
        /// <param name="CurrentCard"></param>
        /// <param name="IDEnvironment"></param>
        /// <param name="IDTimeSlot"></param>
        /// <param name="InstanceGUIDs"></param>
        /// <param name="IDCustomer"></param>
        /// <param name="AddOtherReservationAccess"></param>
        /// <param name="IsValid"></param>
        /// <returns></returns>
        private bool AccessControl_CreateCardEnvironmentsRelations(string Username, BIGCardDB CurrentCard, int IDEnvironment, int IDTimeSlot, ref List<string> InstanceGUIDs, int IDCustomer = -1, bool AddOtherReservationAccess = false, bool IsValid = true)
        {
            bool retVal = false;
            List<int> locIDEnvironments = new List<int>();
            BIGCustomerStaffDB locCustomerStaff = null;
            bool locLocked = false;
            Exception locEx = null;

            try
            {
                // check if there are VR works
                List<int> VivaLaRooms;
                // A suite environment is expanded into its rooms. Each room is processed
                // recursively, and the suite itself gets no relation of its own.
                if (GetRoomIDBySuiteID(IDEnvironment, out VivaLaRooms))
                {
                    // On this path retVal is true only when every room relation succeeds.
                    retVal = true;
                    for (int i = 0; i < VivaLaRooms.Count; i++)
                    {
                        // to protect the validation status, use validation status from suite environment
                        BIGCardEnvironmentDB locEnv2;
                        // A room relation that already exists and is valid stays valid. Otherwise
                        // the room takes the IsValid value that was passed in.
                        if (GetCardEnvironmentByCardIDAndEnvironmentID(CurrentCard.ID, VivaLaRooms[i], out locEnv2) &&
                            locEnv2.IsValid)
                        {
                            retVal &= AccessControl_CreateCardEnvironmentsRelations(Username, CurrentCard, VivaLaRooms[i], IDTimeSlot, ref InstanceGUIDs,
                            IDCustomer, AddOtherReservationAccess, locEnv2.IsValid);
                        }
                        else
                        {
                            retVal &= AccessControl_CreateCardEnvironmentsRelations(Username, CurrentCard, VivaLaRooms[i], IDTimeSlot, ref InstanceGUIDs,
                                IDCustomer, AddOtherReservationAccess, IsValid);
                        }
                    }
                }
                else
                {
                    // Check if there are existing card relations
                    BIGCardEnvironmentDB locEnv;

                    // An existing relation is updated in place, so calling this again does not
                    // create a duplicate row for the same card and environment. The Locked flag of
                    // an existing relation is left as it is.
                    if (GetCardEnvironmentByCardIDAndEnvironmentID(CurrentCard.ID, IDEnvironment, out locEnv))
                    {
                        locEnv.IsValid = IsValid;
                        locEnv.IDTimeSlot = IDTimeSlot;

                        retVal = locEnv.SaveChanges(Username);
                    }
                    else
                    {
                        // A new relation inherits Locked from the customer staff only when a
                        // customer id is given and can be loaded. Otherwise it starts unlocked.
                        if (IDCustomer > -1)
                        {
                            if (GetCustomerStaffByID(IDCustomer, out locCustomerStaff, out locEx, false))
                                locLocked = locCustomerStaff.State == CustomerStaffState.Locked;
                        }
                        locEnv = new BIGCardEnvironmentDB(ref _bigLogger, _connectionString, this.traceActive);
                        locEnv.IDCard = CurrentCard.ID;
                        locEnv.IDEnvironment = IDEnvironment;
                        locEnv.IsValid = IsValid;
                        locEnv.IDTimeSlot = IDTimeSlot;
                        locEnv.Locked = locLocked;
                        retVal = locEnv.SaveChanges(Username);
                    }

                    if (retVal)
                    {
                        // The card is written to the lock transponders only when the card is on
                        // the bus and the relation is valid and not locked. Otherwise only the
                        // database row changes.
                        if (CurrentCard.BusWritten && locEnv.IsValid && !locEnv.Locked)
                        {
                            // Hotel master cards are queued at high priority. All other cards are
                            // queued at normal priority.
                            if (CurrentCard.CardType == Static.Enum.CardType.ctHotelMaster)
                                retVal = AccessControl_WriteCardToEnvironmentTransponders(Username, CurrentCard, locEnv,
                                    FailedBusOperation_Priority.fbopHighPrio, ref InstanceGUIDs);
                            else
                                retVal = AccessControl_WriteCardToEnvironmentTransponders(Username, CurrentCard, locEnv,
                                    FailedBusOperation_Priority.fbopNormalPrio, ref InstanceGUIDs);
                        }

                        // The starting environment is recorded first, so that the reservation loop
                        // does not create a second relation for it.
                        locIDEnvironments.Add(IDEnvironment);

                        // Create relations for all other environments
                        if (IDCustomer > -1 & AddOtherReservationAccess)
                        {
                            List<SelraLio> locReservs;
                            if (GetReservationByIDCustomer(IDCustomer, out locReservs))
                            {
                                for (int i = 0; i < locReservs.Count; i++)
                                {
                                    // Adds each environment of a reservation that is not checked
                                    // out once. Duplicates are skipped through locIDEnvironments.
                                    if (!(locIDEnvironments.Contains(locReservs[i].IDEnvironment)) && locReservs[i].State != ReservationState.Checkedout)
                                    {
                                        locEnv = new BIGCardEnvironmentDB(ref _bigLogger, _connectionString, this.traceActive);
                                        locEnv.IDCard = CurrentCard.ID;
                                        locEnv.IDEnvironment = locReservs[i].IDEnvironment;
                                        // These additional relations are created invalid and are
                                        // not written to transponders. Their save result is not
                                        // checked.
                                        locEnv.IsValid = false;
                                        locEnv.IDTimeSlot = IDTimeSlot;
                                        locEnv.SaveChanges(Username);

                                        locIDEnvironments.Add(locReservs[i].IDEnvironment);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name,
                        "AccessControl_CreateCardEnvironmentsRelations, exception: ", ex.Message);

                retVal = false;
            }
            finally
            {
                locIDEnvironments.Clear();
                locIDEnvironments = null;
            }

            return retVal;
        }

        /// <summary>
        /// Fill Transponder with TimeSlot24 Data
        /// </summary>
        /// <param name="Transponder"></param>
        /// <param name="TimeSlot"></param>
        /// <returns></returns>
        private bool AccessControl_FillTransponderWithTimeSlot24Data(ref BIGTransponder Transponder, BIGTimeSlotDB TimeSlot)
        {
            bool retVal = true;
            // Any entry in TimeSlots1 takes priority and opens every time strip on every day. The
            // TimeSlot24 data is then ignored.
            if (TimeSlot.TimeSlots1Count() > 0)
            {
                Transponder.SetAllTimeStrips(true);
                Transponder.SetAllDays(true);
            }
            else if (TimeSlot.TimeSlot24 != null)
            {
                // There is one strip per hour index, 0 through 23, copied one to one from
                // TimeSlot24.
                Transponder.SetTimeStrip(0, TimeSlot.TimeSlot24.TimeStrip0);
                Transponder.SetTimeStrip(1, TimeSlot.TimeSlot24.TimeStrip1);
                Transponder.SetTimeStrip(2, TimeSlot.TimeSlot24.TimeStrip2);
                Transponder.SetTimeStrip(3, TimeSlot.TimeSlot24.TimeStrip3);
                Transponder.SetTimeStrip(4, TimeSlot.TimeSlot24.TimeStrip4);
                Transponder.SetTimeStrip(5, TimeSlot.TimeSlot24.TimeStrip5);
                Transponder.SetTimeStrip(6, TimeSlot.TimeSlot24.TimeStrip6);
                Transponder.SetTimeStrip(7, TimeSlot.TimeSlot24.TimeStrip7);
                Transponder.SetTimeStrip(8, TimeSlot.TimeSlot24.TimeStrip8);
                Transponder.SetTimeStrip(9, TimeSlot.TimeSlot24.TimeStrip9);
                Transponder.SetTimeStrip(10, TimeSlot.TimeSlot24.TimeStrip10);
                Transponder.SetTimeStrip(11, TimeSlot.TimeSlot24.TimeStrip11);
                Transponder.SetTimeStrip(12, TimeSlot.TimeSlot24.TimeStrip12);
                Transponder.SetTimeStrip(13, TimeSlot.TimeSlot24.TimeStrip13);
                Transponder.SetTimeStrip(14, TimeSlot.TimeSlot24.TimeStrip14);
                Transponder.SetTimeStrip(15, TimeSlot.TimeSlot24.TimeStrip15);
                Transponder.SetTimeStrip(16, TimeSlot.TimeSlot24.TimeStrip16);
                Transponder.SetTimeStrip(17, TimeSlot.TimeSlot24.TimeStrip17);
                Transponder.SetTimeStrip(18, TimeSlot.TimeSlot24.TimeStrip18);
                Transponder.SetTimeStrip(19, TimeSlot.TimeSlot24.TimeStrip19);
                Transponder.SetTimeStrip(20, TimeSlot.TimeSlot24.TimeStrip20);
                Transponder.SetTimeStrip(21, TimeSlot.TimeSlot24.TimeStrip21);
                Transponder.SetTimeStrip(22, TimeSlot.TimeSlot24.TimeStrip22);
                Transponder.SetTimeStrip(23, TimeSlot.TimeSlot24.TimeStrip23);
                Transponder.ActiveOnMonday = TimeSlot.TimeSlot24.ActiveOnMonday;
                Transponder.ActiveOnTuesday = TimeSlot.TimeSlot24.ActiveOnTuesday;
                Transponder.ActiveOnWednesday = TimeSlot.TimeSlot24.ActiveOnWednesday;
                Transponder.ActiveOnThursday = TimeSlot.TimeSlot24.ActiveOnThursday;
                Transponder.ActiveOnFriday = TimeSlot.TimeSlot24.ActiveOnFriday;
                Transponder.ActiveOnSaturday = TimeSlot.TimeSlot24.ActiveOnSaturday;
                Transponder.ActiveOnSunday = TimeSlot.TimeSlot24.ActiveOnSunday;
            }
            else
            {
                // If there is neither a TimeSlots1 entry nor TimeSlot24 data, false is returned
                // and the transponder is left unchanged.
                retVal = false;
            }

            return retVal;
        }
        #endregion
    }
}

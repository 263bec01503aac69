/*
 * Applies PMS requests, each tied to a row of PMS_RAW_REQUESTS, to the database: reservations are
 * created, edited, deleted, moved and checked in or out, customers are found or created, and
 * access cards are created, cloned or rewritten. Most operations come as a chain of overloads:
 * thin ones parse date strings or supply throwaway lists, and the full one does the work, records
 * a BIGPMSClientActionDB result and, in finally, marks the raw request row handled with any error
 * text. Settings read once by the constructors (default times, instance GUIDs, first-card,
 * notification and check-in flags) steer the operations through protected fields. When bigSrv3 is
 * set, refresh and write messages go out through it at once; when it is null, the same payloads
 * are appended to ref lists and ReserverdDBBIGLogicRequest is raised so the caller can deliver
 * them. The request handlers read workstation.ID, so the workstation field has to be set before
 * any of them runs.
 */
#region " Imports "
using System;
using BIG.Static;
using BIG.Database.Classes;
using BIG.Calrara.BIGPMSInterface.Static;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
#endregion

namespace BIG.Calrara.BIGPMSInterface
{
	/// <summary>
	/// Represents one active PMS Software instance.
	/// </summary>
    public abstract partial class PMSInterface
    {

        #region " Protected Properties "

        /// <summary>
        /// Default username for PMS in <seealso cref="BIGServer3.BIGServer"/> communication and database reservation records.
        /// </summary>
        protected const string PMS_USERNAME = "PMSInterface";
        /// <summary>
        /// The default database refresh delay on handle PMS data (in milliseconds).
        /// </summary>
        protected const int DEFAULT_REFRESH_DELAY = 10;


        /// <summary>
        /// The verbose logger for this instance.
        /// </summary>
        protected BIG.Shared.Classes.Logger bigLogger;

        /// <summary>
        /// The BIGServer3 instance reference for this instance.
        /// <para>NB. It is NULL if DirectToDB is set.</para>
        /// </summary>
        protected BIGServer3.BIGServer bigSrv3;
        /// <summary>
        /// The database access for this instance (set by the constructors).
        /// </summary>
        protected BIG.Database.BIGQuery bigQuery;
        /// <summary>
        /// The default arrival time (from SETTINGS table on DB with key DefaultArrivalTime).
        /// </summary>
        protected string defaultArrivalTime;
        /// <summary>
        /// The default departure time (from SETTINGS table on DB with key DefaultDepartureTime).
        /// </summary>
        protected string defaultDepartureTime;
        /// <summary>
        /// Default card MAC ID group (loaded from ID_GROUP DB table using PMS_InstanceGUIDs).
        /// </summary>
        protected int defaultMACIDGroup;
        /// <summary>
        /// Default card MAC ID plant code (loaded from ID_PLANTCODE DB table using PMS_InstanceGUIDs).
        /// </summary>
        protected int defaultMACIDPlantCode;
        /// <summary>
        /// Indicates if, in CreateReservation, if and how the first card need to be auto created (an if a notification need to be send to it).
        /// </summary>
        protected BIG.Static.Enum.PMSAction sendNotifyToCustomer;
        /// <summary>
        /// Indicates if, in CreateReservation, if and how the first card need to be auto created (an if a notification need to be send to it).
        /// </summary>
        protected BIG.Static.Enum.PMSAction autoCreateFirstCard;
        /// <summary>
        /// Indicates if in reservations dates will be ignored and default PMS_InstanceGUIDs time (from DB) will be used.
        /// </summary>
        protected bool ignorePMSTime;
        /// <summary>
        /// Indicates if cards auto check-in is enabled.
        /// </summary>
        protected bool autoCheckIn;
        /// <summary>
        /// Indicates if cards are added to common accesses (only available for environment with multiple ManufacturerSystem), with at least a zone and a group. Note: CardKind and ManufacturerSystem must be compatibles!
        /// </summary>
        protected bool addCommonAccessToNewCard;
        /// <summary>
        /// Read from the AutoCheckInDefaultReservation setting and copied into the AutoCheckIn flag
        /// of reservations created by CreateReservation, and of those created in CheckIn when no
        /// reservation at all was found for the room.
        /// </summary>
        protected bool autoCheckInOnReservation;
        /// <summary>
        /// Read from AutoCheckOutDefaultReservation and copied into AutoCheckOut on the same newly
        /// created reservations that receive autoCheckInOnReservation.
        /// </summary>
        protected bool autoCheckOutOnReservation;
        /// <summary>
        /// Instance GUIDs used by Custom PMS Systems for WCC bank id.
        /// </summary>
        protected string pmsInstanceGUIDs;
        /// <summary>
        /// BIGServer message id for last written refresh message.
        /// </summary>
        protected Int64 messageID;
        /// <summary>
        /// Current workstation (loaded auto check if a name exists on DB WORKSTATION table or create it).
        /// </summary>
        protected BIG.Database.Classes.BIGWorkstationDB workstation;

        #endregion

        #region " Public Methods "

        /// <summary>
        /// Start the PMS interface.
        /// </summary>
        /// <returns></returns>
        public abstract bool Start();

        /// <summary>
        /// Stop the PMS interface.
        /// </summary>
        /// <returns></returns>
        public abstract bool Stop();

        /// <summary>
        /// Raised when a scenario execution is requested.
        /// </summary>
        public event PMSManagerScenarioExecutionRequestEventHandler ScenarioExecutionRequest;

        /// <summary>
        /// Raised when a restart of the PMS interface is requested.
        /// </summary>
        public event PMSInterfaceRestartRequestEventHandler PMSInterfaceRestartRequest;

        /// <summary>
        /// Dispose class (base implementation)
        /// </summary>
		public virtual void Dispose()
		{
		}

        /// <summary>
		/// Initializes a new instance of the <see cref="PMSInterface"/> class.
		/// </summary>
		/// <param name="BIGLogger">The BIG logger.</param>
		/// <param name="BIGServer3">The BIG server3.</param>
		/// <param name="BIGQuery">The BIG query.</param>
		public PMSInterface(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGServer3.BIGServer BIGServer3, ref BIG.Database.BIGQuery BIGQuery)
        {

            // The ref parameters are only read here. The fields copy the references the caller
            // holds at construction time, so reassigning the caller's variables afterwards does
            // not change what this instance uses.
            bigLogger = BIGLogger;
            bigQuery = BIGQuery;

            // bigSrv3 may be null. The operations below branch on it: with a server they send
            // refresh messages at once, and without one they append the same payloads to the
            // caller's ref lists.
            bigSrv3 = BIGServer3;

            // DefaultArrivalTime falls back to 11:00 and is normalised through TimeSpan.Parse. A
            // stored 9:5 becomes 09:05, while a bare 8 parses as eight days and prints as 00:00.
            // Text that TimeSpan.Parse cannot read throws out of the constructor, so no instance
            // is built with an unreadable default.
            defaultArrivalTime = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultArrivalTime", "VALUE", "11:00", true);
            TimeSpan defaultArrivalTimeTimeSpan = TimeSpan.Parse(defaultArrivalTime);
            // The two-digit hh:mm form is relied on later. The ignorePMSTime branches split this
            // field on ':' and convert both halves to int, and the string overloads append it
            // after the date text before parsing.
            defaultArrivalTime = defaultArrivalTimeTimeSpan.ToString(@"hh\:mm");

            // The departure default works the same way with 09:30 as fallback. Both defaults stay
            // fixed for the life of the instance, because the times are read only in the
            // constructors.
            defaultDepartureTime = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultDepartureTime", "VALUE", "09:30", true);
            TimeSpan defaultDepartureTimeTimeSpan = TimeSpan.Parse(defaultDepartureTime);
            defaultDepartureTime = defaultDepartureTimeTimeSpan.ToString(@"hh\:mm");

            // An empty PMS_InstanceGUIDs makes every room lookup below skip the INSTANCEGUID
            // condition, so environments of any instance can match a room number.
            pmsInstanceGUIDs = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_InstanceGUIDs", "VALUE", "", true);
            // The setting stores the GUIDs separated by "|". Turning them into "a','b" lets them be
            // used in a SQL IN list. The quoting later produces IN ('a','b'), one literal per GUID.
            pmsInstanceGUIDs = pmsInstanceGUIDs.Replace("|", "','");
            // A PMSAction value serves as the trigger here. CreateReservation sends a notification
            // when it equals LogicToPMS_GetCustomerData, and CheckIn when it equals
            // LogicToPMS_CustomerCheckIn. Any other stored value turns notification off in both.
            sendNotifyToCustomer = (BIG.Static.Enum.PMSAction)DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SendNotifyToCustomer", "VALUE", 0, true);
            // The first card uses the same scheme. LogicToPMS_GetCustomerData lets
            // CreateReservation create one for reservations without cards,
            // LogicToPMS_CustomerCheckIn lets CheckIn do so, and other values disable automatic
            // creation.
            autoCreateFirstCard = (BIG.Static.Enum.PMSAction)DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_AutoCreateFirstCard", "VALUE", 0, true);
            // When true, the full CreateReservation, ChangeRoom and CheckIn overloads keep only
            // the date part of incoming dates and take the time from the two defaults. The flag is
            // also passed to the room-and-date reservation lookups.
            ignorePMSTime = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_IgnorePMSTime", "VALUE", false, true);
            // CreateCard copies this into CardAutoCheckIn of each new card, except CES_V3 cards,
            // which always get true.
            autoCheckIn = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AutoCheckIn", "VALUE", false, true);
            // Gates the common-access step in CreateCard. The default relations there need only
            // this field, while the compatibility-checked additions also re-read the same setting,
            // so they need it still true when the card is made.
            addCommonAccessToNewCard = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AddCommonAccessesToNewCard", "VALUE", false, true);
            autoCheckInOnReservation = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AutoCheckInDefaultReservation", "VALUE", false, false);
            autoCheckOutOnReservation = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AutoCheckOutDefaultReservation", "VALUE", false, false);
            // Must run after pmsInstanceGUIDs has been loaded and converted, because
            // LoadDefaultIDMAC takes the first GUID from that string.
            LoadDefaultIDMAC();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PMSInterface"/> class.
        /// </summary>
        /// <param name="BIGLogger">The BIG logger.</param>
        /// <param name="BIGQuery">The BIG query.</param>
        public PMSInterface(ref BIG.Shared.Classes.Logger BIGLogger, ref BIG.Database.BIGQuery BIGQuery)
        {

            // Same loading sequence as the constructor above, but bigSrv3 is left at null.
            // Operations of this instance therefore take their list-filling branches and leave
            // message delivery to the caller.
            bigLogger = BIGLogger;
            bigQuery = BIGQuery;
            defaultArrivalTime = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultArrivalTime", "VALUE", "11:00", true);
            TimeSpan defaultArrivalTimeTimeSpan = TimeSpan.Parse(defaultArrivalTime);
            defaultArrivalTime = defaultArrivalTimeTimeSpan.ToString(@"hh\:mm");

            defaultDepartureTime = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultDepartureTime", "VALUE", "09:30", true);
            TimeSpan defaultDepartureTimeTimeSpan = TimeSpan.Parse(defaultDepartureTime);
            defaultDepartureTime = defaultDepartureTimeTimeSpan.ToString(@"hh\:mm");


            pmsInstanceGUIDs = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_InstanceGUIDs", "VALUE", "", true);
            pmsInstanceGUIDs = pmsInstanceGUIDs.Replace("|", "','");
            sendNotifyToCustomer = (BIG.Static.Enum.PMSAction)DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_SendNotifyToCustomer", "VALUE", 0, true);
            autoCreateFirstCard = (BIG.Static.Enum.PMSAction)DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_AutoCreateFirstCard", "VALUE", 0, true);
            ignorePMSTime = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PMS_IgnorePMSTime", "VALUE", false, true);
            autoCheckIn = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AutoCheckIn", "VALUE", false, true);
            addCommonAccessToNewCard = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AddCommonAccessesToNewCard", "VALUE", false, true);
            autoCheckInOnReservation = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AutoCheckInDefaultReservation", "VALUE", false, false);
            autoCheckOutOnReservation = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AutoCheckOutDefaultReservation", "VALUE", false, false);
            LoadDefaultIDMAC();
        }


        /// <summary>
        /// Loads the default IDMAC for new card from database (using MainInstanceGUID), using ID_GROUP and ID_PLANTCODE DB tables.
        /// </summary>
        public void LoadDefaultIDMAC()
        {
            // Recovers the first GUID from the quoted list. For a setting a|b the field holds
            // a','b, Split(',') gives a' first, and Trim('\'') leaves a. That GUID keys both
            // lookups, and CreateCard later stamps the resulting group and plant code on
            // VingCard-family cards. The method is public, so it can be called again to reload the
            // two values.
            defaultMACIDGroup = bigQuery.GetDefaultIDGroupForMAC(pmsInstanceGUIDs.Split(',')[0].Trim('\''));
            defaultMACIDPlantCode = bigQuery.GetDefaultIDPlantCodeForMAC(pmsInstanceGUIDs.Split(',')[0].Trim('\''));
        }
        #endregion


        #region " Protected Methods "

        /// <summary>
        /// Called when restart of PMSInterface is requested.
        /// </summary>
        protected void OnRestartPMSInterfaceRequest()
        {
            // Raises PMSInterfaceRestartRequest only when a handler is attached. With no
            // subscriber the request is dropped without an error.
            if (PMSInterfaceRestartRequest != null)
                PMSInterfaceRestartRequest();
        }



        /// <summary>
        /// Create a reservation to a specified room number with customer data (surname and name).
        /// <para>Update customer data if already present in DB (using customer code or customer name), and update customer's state using current reservations.</para>
        /// <para>For each room matching room number update (refreshing BIG Logic and access control data in DB and on all other PMSInterface instances):</para>
        /// <para>If already present in DB, reservation data (state is forced to Booked).</para>
        /// <para>If not present, a new reservation to the specified room number.</para>
        /// <para>If no cards are present for this new or existing reservation (and <seealso cref="autoCreateFirstCard"/> is an option) create it and write it.</para>
        /// <para>If <seealso cref="sendNotifyToCustomer"/> is an option, and the current reservation has a card (or create one), send a notification.</para>
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="CustomerSurname">The customer surname.</param>
        /// <param name="CustomerName">The customer name.</param>
        /// <param name="ArrivalDate">The arrival date (from default hour <seealso cref="defaultArrivalTime"/>).</param>
        /// <param name="DepartureDate">The departure date (to default hour <seealso cref="defaultDepartureTime"/>).</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <returns></returns>
        protected bool CreateReservation(int IDRawRequest, string WorkStation, string RoomNumber, string CustomerSurname, string CustomerName, string ArrivalDate, string DepartureDate, string ReservationCode)
        {
            bool retVal = false;
            try
            {
                // Each date string gets the default time appended before GetDateTimeWelbeRiaFormat
                // parses it. The test below treats a result not later than DateTime.MinValue as a
                // failed parse, so an unreadable arrival or departure never reaches the DateTime
                // overload.
                DateTime arrivalDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ArrivalDate + " " + defaultArrivalTime);
                DateTime departureDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DepartureDate + " " + defaultDepartureTime);
                if (arrivalDate > DateTime.MinValue && departureDate > DateTime.MinValue)
                    retVal = CreateReservation(IDRawRequest, WorkStation, RoomNumber, "", CustomerSurname, CustomerName, "", "", arrivalDate, departureDate, ReservationCode, "", "");
                else
                {
                    // This branch closes the raw request row itself, because the DateTime overload
                    // whose finally normally does that is skipped. A client action with result
                    // Error is also saved, using the same LogicToPMS_GetCustomerData kind the full
                    // overload records.
                    string exceptionMessage = "CreateReservation: arrival date [" + ArrivalDate + "] or departure date [" + DepartureDate + "] not valid.";
                    bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='" + Conversion.StrToSQL(exceptionMessage) + "' WHERE ID=" + IDRawRequest.ToString() + ";");
                    (new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { ActionKind = BIG.Static.Enum.PMSAction.LogicToPMS_GetCustomerData, IDWorkstation = workstation.ID, PMSWorkstation = WorkStation, ResultCode = BIG.Static.Enum.PMSResult.Error, ResultDescription = exceptionMessage, TimeStamp = DateTime.Now }).SaveChanges(PMS_USERNAME);
                }
            }
            catch (Exception ex)
            {
                // Logging only. An exception thrown before the UPDATE leaves the raw request row
                // unhandled and retVal false. Exceptions inside the DateTime overload never reach
                // this catch, because that overload catches its own.
                bigLogger.Log(99, GetType().Name, "CreateReservation", ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Create a reservation to a specified room number with customer data (title, surname, name, city, email address and phone number).
        /// <para>Update customer data if already present in DB (using customer code or customer name), and update customer's state using current reservations.</para>
        /// <para>For each reservation matching room number (and optionally reservation code) or create a new one if not found.</para>
        /// <para>Update reservation (if found) or create a new one if not found.</para>
        /// <para>If reservation has no cards and <seealso cref="autoCreateFirstCard"/> is an option, create it and write it.</para>
        /// <para>Specified customer data will be update. If reservation is empty or missing, a new reservations will be created</para>
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="CustomerTitle">The customer title.</param>
        /// <param name="CustomerSurname">The customer surname.</param>
        /// <param name="CustomerName">The customer name.</param>
        /// <param name="CustomerCity">The customer city.</param>
        /// <param name="CustomerCode">The customer code.</param>
        /// <param name="ArrivalDate">The arrival date (from default hour <seealso cref="defaultArrivalTime"/>).</param>
        /// <param name="DepartureDate">The departure date (to default hour <seealso cref="defaultDepartureTime"/>).</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="CustomerMail">The customer email address.</param>
        /// <param name="CustomerPhone">The customer phone number.</param>
        /// <param name="AccessCommonIDs">String (from Oracle Web Access interface) containing access common ID to enable for the card (0 id disabled, 1 is enabled).</param>
        /// <returns></returns>
        protected bool CreateReservation(int IDRawRequest, string WorkStation, string RoomNumber, string CustomerTitle, string CustomerSurname, string CustomerName, string CustomerCity, string CustomerCode, DateTime ArrivalDate, DateTime DepartureDate, string ReservationCode, string CustomerMail, string CustomerPhone = "", string AccessCommonIDs = "")
        {
            // Wraps the full overload with local lists and out values that are dropped after the
            // call, so without a bigSrv3 the queued messages are lost. Callers that need them use
            // the full overload. The full overload takes CustomerMail before CustomerCode, and
            // this call passes them in that order.
            List<string> reserverdRequestExecLogic = new List<string>();
            bool reserverdDBBIGLogicRequest;
            List<string> reservedDBAccessControlDataUpdated = new List<string>();
            List<string> reservedAccessControlFailedOperationInserted = new List<string>();
            BIG.Static.Enum.AccessControlException accessControlException;
            return CreateReservation(IDRawRequest, WorkStation, RoomNumber, CustomerTitle, CustomerSurname, CustomerName, CustomerCity, CustomerMail, CustomerCode, ArrivalDate, DepartureDate, ReservationCode, ref reserverdRequestExecLogic, out reserverdDBBIGLogicRequest, ref reservedDBAccessControlDataUpdated, ref reservedAccessControlFailedOperationInserted, out accessControlException, CustomerPhone, AccessCommonIDs);
        }

        /// <summary>
        /// Full reservation upsert. It finds or builds the customer, then either edits the
        /// reservations found by ReservationCode on same-system environments of RoomNumber, or
        /// creates one Booked reservation per matched environment. After that it may create a first
        /// card and send a notification. It returns true only when the room lookup succeeds and no
        /// exception occurs, and Error becomes EnvironmentNotFound when the room has no
        /// environment.
        /// </summary>
        protected bool CreateReservation(int IDRawRequest, string WorkStation, string RoomNumber, string CustomerTitle, string CustomerSurname, string CustomerName, string CustomerCity, string CustomerMail, string CustomerCode, DateTime ArrivalDate, DateTime DepartureDate, string ReservationCode, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, out BIG.Static.Enum.AccessControlException Error, string PhoneNumber = "",
            string AccessCommonIDs = "")
        {
            Error = BIG.Static.Enum.AccessControlException.None;
            if (ignorePMSTime)
            {
                // Example with defaultArrivalTime 11:00: an arrival at 15:42 becomes 11:00 on the
                // same day, with seconds set to 0. The Split(':') parse works because the
                // constructor normalised the field to hh:mm.
                ArrivalDate = new DateTime(ArrivalDate.Year, ArrivalDate.Month, ArrivalDate.Day, Convert.ToInt32(defaultArrivalTime.Split(':')[0]), Convert.ToInt32(defaultArrivalTime.Split(':')[1]), 0);
                DepartureDate = new DateTime(DepartureDate.Year, DepartureDate.Month, DepartureDate.Day, Convert.ToInt32(defaultDepartureTime.Split(':')[0]), Convert.ToInt32(defaultDepartureTime.Split(':')[1]), 0);
            }
            // The ref lists are replaced by new empty lists. Whatever the caller had put in them
            // is no longer reachable through the caller's variables after the call, so only
            // messages from this call are returned.
            ReserverdRequestExecLogic = new List<string>();
            ReservedDBAccessControlDataUpdated = new List<string>();
            ReservedAccessControlFailedOperationInserted = new List<string>();
            ReserverdDBBIGLogicRequest = false;

            bool retVal = false;
            string exceptionMessage = "";
            try
            {
                // Data rows are saved under PMSInterface, or under PMSInterface_WS1 for
                // workstation WS1. The client action record at the end always uses plain
                // PMS_USERNAME. WorkStation must not be null, since its Length is read.
                string username = PMS_USERNAME;
                if (WorkStation.Length > 0)
                    username += "_" + WorkStation;

                bool customerAlreadyPresent = false;
                // The client action is filled in as the method goes but saved only at the end of
                // the try. An exception before that point leaves no action record, while finally
                // still closes the raw request.
                BIGPMSClientActionDB pmsClientAction = new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                pmsClientAction.ActionKind = BIG.Static.Enum.PMSAction.LogicToPMS_GetCustomerData;
                pmsClientAction.IDWorkstation = workstation.ID;
                pmsClientAction.PMSWorkstation = WorkStation;
                pmsClientAction.TimeStamp = DateTime.Now;
                // At least one of ReservationCode and RoomNumber must be non-empty. Otherwise
                // nothing is touched and the missing-parameter error is recorded.
                if (ReservationCode.Length > 0 || RoomNumber.Length > 0)
                {
                    List<SelraLio> listReservation = null;
                    // Existing reservations are found only by code. A call with just a room number
                    // never edits an existing reservation here; when the lookup returns none, it
                    // goes to the create branch.
                    bigQuery.GetReservationByReservationCode(ReservationCode, out listReservation);

                    BIGCustomerStaffDB currentCustomer = null;
                    // Customers are matched in this order: by CustomerCode when one is given;
                    // otherwise by surname and name among Estate customers, taking the first of
                    // possibly several namesakes. When both searches fail or are skipped, a new
                    // customer is built.
                    if (CustomerCode.Length > 0)
                        bigQuery.GetCustomerStaffByCustomerCode(CustomerCode, out currentCustomer);
                    else if (CustomerName.Trim() != "" && CustomerSurname.Trim() != "")
                    {
                        List<BIGCustomerStaffDB> listCustomerStaff = null;
                        if (bigQuery.GetCustomerStaffBySurnameNameAndType(CustomerSurname, CustomerName, BIG.Static.Enum.CustomerStaffTypeID.Estate, out listCustomerStaff))
                            currentCustomer = listCustomerStaff[0];
                    }

                    if (currentCustomer == null)
                    {
                        // A new customer is an Estate customer in state NotActive_EstateHost
                        // carrying the given code. It is saved before the environment lookup, and
                        // its ID is then copied into each reservation.
                        currentCustomer = new BIGCustomerStaffDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                        currentCustomer.IDType = (int)BIG.Static.Enum.CustomerStaffTypeID.Estate;
                        currentCustomer.CustomerCode = CustomerCode;
                        currentCustomer.State = BIG.Static.Enum.CustomerStaffState.NotActive_EstateHost;
                    }
                    else
                        customerAlreadyPresent = true;

                    // Fields are compared with plain inequality and overwritten on any difference,
                    // so an empty argument clears the stored value. The string overload passes
                    // empty title, city, mail and phone, which blanks those fields of an existing
                    // customer. CheckIn, by contrast, writes only non-empty values.
                    if (currentCustomer.Title != CustomerTitle)
                        currentCustomer.Title = CustomerTitle;
                    if (currentCustomer.Surname != CustomerSurname)
                        currentCustomer.Surname = CustomerSurname;
                    if (currentCustomer.Name != CustomerName)
                        currentCustomer.Name = CustomerName;
                    if (currentCustomer.City != CustomerCity)
                        currentCustomer.City = CustomerCity;
                    if (currentCustomer.EmailPersonal != CustomerMail)
                        currentCustomer.EmailPersonal = CustomerMail;
                    if (currentCustomer.PhonePersonal != PhoneNumber)
                        currentCustomer.PhonePersonal = PhoneNumber;

                    // Only a new customer is saved here. Changes to an existing customer are saved
                    // later, together with its recomputed state.
                    if (!customerAlreadyPresent)
                        currentCustomer.SaveChanges(username);

                    List<BIGEnvironmentDB> listEnvironment = null;
                    // Rooms are matched on PMS_N_ROOM here and in ChangeRoom, whereas
                    // DeleteReservation, CheckOut and CheckIn filter on N_ROOM.
                    string whereClause = "PMS_N_ROOM ='" + Conversion.StrToSQL(RoomNumber) + "'";
                    // With room 101 and setting a|b the clause reads PMS_N_ROOM ='101' AND
                    // INSTANCEGUID IN ('a','b'). The room number passes through
                    // Conversion.StrToSQL, and the GUID text is inserted as the constructor
                    // prepared it.
                    if (pmsInstanceGUIDs.Length > 0)
                        whereClause += " AND INSTANCEGUID IN ('" + pmsInstanceGUIDs + "')";
                    // One room number can map to several environments, for example one per
                    // instance GUID, and every later loop covers all of them. No match fails the
                    // request with EnvironmentNotFound.
                    if (bigQuery.GetEnvironmentsByWhereClause(whereClause, out listEnvironment))
                    {
                        // IPValveInstanceGUIDs stays null on the create path. On the update path
                        // it gathers the instance GUIDs returned while cards of checked-in
                        // reservations are stripped of access.
                        List<string> IPValveInstanceGUIDs = null;
                        if (listReservation != null && listReservation.Count > 0)
                        {
                            IPValveInstanceGUIDs = new List<string>();
                            int countOfIPValveInstanceGUID = 0;
                            bool IPValveInstanceGUIDsAdded = false;
                            // Pairs every matched environment with every found reservation, but
                            // edits only pairs whose access manufacturer systems are equal.
                            // Example: environments E1 and E2 on different systems and one
                            // reservation on E1's system; only the E1 pair is edited, so the
                            // reservation is never moved to E2.
                            for (int environmentToEditing = 0; environmentToEditing < listEnvironment.Count; environmentToEditing++)
                            {
                                for (int r = 0; r < listReservation.Count; r++)
                                {
                                    var accessControlManufacturerSystemFrom = bigQuery.GetAccessManufacturerSystemByEnvironmentID(listEnvironment[environmentToEditing].ID);
                                    var accessControlManufacturerSystemTo = bigQuery.GetAccessManufacturerSystemByEnvironmentID(listReservation[r].IDEnvironment);
                                    if (accessControlManufacturerSystemFrom == accessControlManufacturerSystemTo)
                                    {
                                        bool preconditioningReset = false;
                                        // A changed arrival always marks preconditioning for
                                        // reset. The nested checks below decide whether the old
                                        // reservation's end logic must also be fired before the
                                        // date moves.
                                        if (listReservation[r].ArrivalDate.CompareTo(ArrivalDate) != 0)
                                        {
                                            if (listReservation[r].IDBigLogicPreconditioningEnd > 0)
                                            {
                                                // Worked case: old arrival 14:00,
                                                // PreConditioning_Minutes 60, now 13:30. The window
                                                // opened at 13:00, which is not after now, so
                                                // preconditioning is under way. If the new arrival
                                                // is later than 14:00, the end logic is requested; a
                                                // new arrival earlier than the old one skips this.
                                                DateTime checkForPreconditioning = listReservation[r].ArrivalDate.AddMinutes(listEnvironment[environmentToEditing].PreConditioning_Minutes * -1);
                                                if (DateTime.Compare(DateTime.Now, checkForPreconditioning) >= 0)
                                                {
                                                    if (listReservation[r].ArrivalDate.CompareTo(ArrivalDate) < 0)
                                                    {
                                                        // The end logic is requested only if
                                                        // ReservationCanBeBooked accepts the one-minute slot
                                                        // starting now on this environment for this
                                                        // reservation code.
                                                        if (bigQuery.ReservationCanBeBooked(DateTime.Now, DateTime.Now.AddMinutes(1), listEnvironment[environmentToEditing].ID, ReservationCode, listEnvironment[environmentToEditing].TypeEnvironment))
                                                        {
                                                            if (bigSrv3 != null)
                                                            {
                                                                Int64 dbMessageID;
                                                                // The payload is the end logic ID, True and the
                                                                // reservation ID joined by '|', for example
                                                                // 7|True|12. Without a server the same string is
                                                                // queued in ReserverdRequestExecLogic for the
                                                                // caller.
                                                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", listReservation[r].IDBigLogicPreconditioningEnd.ToString() + "|" + true.ToString() + "|" + listReservation[r].ID.ToString(), 0, "STRING", out dbMessageID, BIGServer3.Priority.prLow, "22222222-2222-2222-2222-222222222222");
                                                            }
                                                            else
                                                                ReserverdRequestExecLogic.Add(listReservation[r].IDBigLogicPreconditioningEnd.ToString() + "|" + true.ToString() + "|" + listReservation[r].ID.ToString());
                                                        }
                                                    }
                                                }
                                            }
                                            // The new arrival is stored whether or not the end
                                            // logic was fired. preconditioningReset then rebuilds
                                            // the start logics after the save.
                                            listReservation[r].ArrivalDate = ArrivalDate;
                                            preconditioningReset = true;
                                        }
                                        bool setAccessControlReset = false;
                                        // A changed departure affects only the end logics, so it
                                        // sets setAccessControlReset but not preconditioningReset.
                                        if (listReservation[r].DepartureDate.CompareTo(DepartureDate) != 0)
                                        {
                                            listReservation[r].DepartureDate = DepartureDate;
                                            setAccessControlReset = true;
                                        }
                                        // The reservation is reassigned to the matched or newly
                                        // built customer, even when it belonged to another
                                        // customer before.
                                        listReservation[r].IDCustomer = currentCustomer.ID;
                                        // Moving to another environment sets both resets, so start
                                        // and end logics are rebuilt for the new room.
                                        if (listReservation[r].IDEnvironment != listEnvironment[environmentToEditing].ID)
                                        {
                                            listReservation[r].IDEnvironment = listEnvironment[environmentToEditing].ID;
                                            preconditioningReset = true;
                                            setAccessControlReset = true;
                                        }
                                        listReservation[r].ReservationCode = ReservationCode;
                                        // A reservation that is already checked in is turned back
                                        // into Booked below. First, the customer's cards lose
                                        // access to this environment through UpdateCardOnCheckOut,
                                        // and a PMS check-out request is flagged for after the
                                        // loops.
                                        if (listReservation[r].State == BIG.Static.Enum.ReservationState.CheckIn)
                                        {
                                            IPValveInstanceGUIDsAdded = true;
                                            UpdateCardOnCheckOut(currentCustomer.ID, listEnvironment[environmentToEditing].ID, WorkStation, username, ref countOfIPValveInstanceGUID, ref IPValveInstanceGUIDs, ref ReservedDBAccessControlDataUpdated);
                                            // Copies the instance GUIDs gathered so far into the
                                            // caller's failed-operation list. The same list is
                                            // announced or queued once more after the loops.
                                            for (int iPValveInstanceGUIDs = 0; iPValveInstanceGUIDs < IPValveInstanceGUIDs.Count(); iPValveInstanceGUIDs++)
                                                ReservedAccessControlFailedOperationInserted.Add(IPValveInstanceGUIDs[iPValveInstanceGUIDs]);
                                        }
                                        // Every edited reservation ends as Booked, whatever its
                                        // previous state. It is saved before the logic updates,
                                        // which receive only its ID.
                                        listReservation[r].State = BIG.Static.Enum.ReservationState.Booked;
                                        listReservation[r].SaveChanges(username);

                                        // Start logics are rebuilt on an arrival or environment
                                        // change, end logics on a departure or environment change.
                                        if (preconditioningReset)
                                            bigQuery.UpdatePreConditioningLogics(username, listEnvironment[environmentToEditing], listReservation[r].ID);
                                        if (setAccessControlReset)
                                            bigQuery.UpdatePreConditioningEndLogics(username, listEnvironment[environmentToEditing], listReservation[r].ID);
                                        if (preconditioningReset || setAccessControlReset)
                                        {
                                            // With a server: one logic refresh, then immediate
                                            // checks of whether the rebuilt start or end logic
                                            // must run now, using DEFAULT_REFRESH_DELAY. Without
                                            // one: the flag tells the caller to refresh the
                                            // logics, and the execution requests are collected in
                                            // ReserverdRequestExecLogic.
                                            if (bigSrv3 != null)
                                            {
                                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out messageID, BIGServer3.Priority.prLow, "22222222-2222-2222-2222-222222222222");
                                                if (preconditioningReset)
                                                    bigQuery.CheckForPreconditioningExecution(ref bigSrv3, listReservation[r].ID, DEFAULT_REFRESH_DELAY);
                                                if (setAccessControlReset)
                                                    bigQuery.CheckForPreconditioningEndExecution(ref bigSrv3, listReservation[r].ID, DEFAULT_REFRESH_DELAY);
                                            }
                                            else
                                            {
                                                ReserverdDBBIGLogicRequest = true;
                                                if (preconditioningReset)
                                                    bigQuery.CheckForPreconditioningExecutionOnReservationEditWithoutBIGSrv3(listReservation[r].ID, ref ReserverdRequestExecLogic, DEFAULT_REFRESH_DELAY);
                                                if (setAccessControlReset)
                                                    bigQuery.CheckForPreconditioningEndExecutionOnReservationEditWithoutBIGSrv3(listReservation[r].ID, ref ReserverdRequestExecLogic, DEFAULT_REFRESH_DELAY);
                                            }
                                        }
                                        // update customer data
                                        if (bigSrv3 != null)
                                        {
                                            // Customer-data messages are staggered by r ×
                                            // DEFAULT_REFRESH_DELAY milliseconds, so the third
                                            // reservation (r = 2) is sent with a 20 ms delay.
                                            // Without a server the message is queued for the
                                            // caller with no stagger.
                                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, bigSrv3.MachineName, false, 0, true, listReservation[r].ID, false, 0, 0), (r * DEFAULT_REFRESH_DELAY), "XML", out messageID, BIGServer3.Priority.prLow);
                                        }
                                        else
                                            ReservedDBAccessControlDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, "", false, 0, true, listReservation[r].ID, false, 0, 0));
                                    }
                                }
                            }
                            // Runs after all pairs when any reservation had been checked in. A
                            // check-out request goes to the workstation's PMS clients if a
                            // workstation is named, and each gathered GUID is announced with an i
                            // × 10 ms delay or queued for the caller.
                            if (IPValveInstanceGUIDsAdded)
                            {
                                if (WorkStation.Length > 0)
                                    Static.AccessControl.RequestToClientsPMS(false, username, WorkStation, false, BIG.Static.Enum.PMSAction.LogicToPMS_CustomerCheckOut, -1, ref bigLogger, ref bigQuery, ref bigSrv3);
                                for (int i = 0; i < IPValveInstanceGUIDs.Count; i++)
                                {
                                    if (bigSrv3 != null)
                                    {
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", IPValveInstanceGUIDs[i], (i * DEFAULT_REFRESH_DELAY), "STRING", out messageID, BIGServer3.Priority.prLow, "22222222-2222-2222-2222-222222222222");
                                    }
                                    else
                                        ReservedAccessControlFailedOperationInserted.Add(IPValveInstanceGUIDs[i]);
                                }
                            }
                        }
                        else // Create new reservation
                        {
                            // Create path: one Booked reservation per matched environment, all
                            // sharing the code and customer, with the automatic check-in and
                            // check-out flags taken from the settings.
                            for (int environmentToEditing = 0; environmentToEditing < listEnvironment.Count; environmentToEditing++)
                            {
                                SelraLio reservation = new SelraLio(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                reservation.ArrivalDate = ArrivalDate;
                                reservation.DepartureDate = DepartureDate;
                                reservation.IDCustomer = currentCustomer.ID;
                                reservation.IDEnvironment = listEnvironment[environmentToEditing].ID;
                                reservation.ReservationCode = ReservationCode;
                                reservation.State = BIG.Static.Enum.ReservationState.Booked;
                                reservation.AutoCheckIn = autoCheckInOnReservation;
                                reservation.AutoCheckOut = autoCheckOutOnReservation;
                                reservation.SaveChanges(username);

                                // Start and end logics are built right after the save. With a
                                // server, only the start logic is then checked for immediate
                                // execution.
                                bigQuery.UpdatePreConditioningLogics(username, listEnvironment[environmentToEditing], reservation.ID);
                                bigQuery.UpdatePreConditioningEndLogics(username, listEnvironment[environmentToEditing], reservation.ID);

                                if (bigSrv3 != null)
                                {
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out messageID, BIGServer3.Priority.prLow, "22222222-2222-2222-2222-222222222222");
                                    bigQuery.CheckForPreconditioningExecution(ref bigSrv3, reservation.ID, DEFAULT_REFRESH_DELAY);

                                    // update customer data
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, bigSrv3.MachineName, false, 0, true, reservation.ID, false, 0, 0), 0, "XML", out messageID, BIGServer3.Priority.prLow);
                                }
                                else
                                {
                                    // Without a server, the logic refresh flag, the
                                    // start-execution requests and a customer-data message are
                                    // handed to the caller instead.
                                    ReserverdDBBIGLogicRequest = true;
                                    bigQuery.CheckForPreconditioningExecutionOnReservationEditWithoutBIGSrv3(reservation.ID, ref ReserverdRequestExecLogic, DEFAULT_REFRESH_DELAY);
                                    ReservedDBAccessControlDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, "", false, 0, true, reservation.ID, false, 0, 0));
                                }
                                bigLogger.Log(1, "Done check precondition");
                            }
                        }

                        // Customer data
                        if (customerAlreadyPresent)
                            bigQuery.GetCurrentCustomerStaffState(ref currentCustomer, true);
                        else
                            currentCustomer.State = BIG.Static.Enum.CustomerStaffState.Booked;

                        // An existing customer's state is recomputed from its reservations, while
                        // a new one is set straight to Booked. For an existing customer this save
                        // also stores the field edits made above for the first time.
                        currentCustomer.SaveChanges(username);
                        bigLogger.Log(1, "Saved currentCustomer");

                        // Card creation and notification run after the reservations are stored,
                        // and the reservations are re-read by code, so ones created a moment ago
                        // are included.
                        if (autoCreateFirstCard == BIG.Static.Enum.PMSAction.LogicToPMS_GetCustomerData || sendNotifyToCustomer == BIG.Static.Enum.PMSAction.LogicToPMS_GetCustomerData)
                        {
                            List<string> instanceGUIDsNeedToRefresh = new List<string>();
                            bigQuery.GetReservationByReservationCode(ReservationCode, out listReservation);
                            if (listReservation != null && listReservation.Count > 0)
                            {
                                foreach (SelraLio reservation in listReservation)
                                {
                                    List<BIGCardDB> cards = null;
                                    if (autoCreateFirstCard == BIG.Static.Enum.PMSAction.LogicToPMS_GetCustomerData)
                                    {
                                        // A first card is created only for a reservation without
                                        // cards; a false result from GetCardsByIDReservation
                                        // counts as none. Its mail is EmailWork, or EmailPersonal
                                        // when EmailWork is empty. AddCardToReservation receives
                                        // IDRawRequest and closes the same raw request row in its
                                        // own finally, before this method's finally writes the
                                        // final message.
                                        if (!bigQuery.GetCardsByIDReservation(reservation.ID, out cards))
                                            AddCardToReservation(IDRawRequest, WorkStation, ReservationCode, ref instanceGUIDsNeedToRefresh, out BIGCardDB card, reservation.ArrivalDate, reservation.DepartureDate, 1, 1, "", RoomNumber, CustomerMail: string.IsNullOrEmpty(currentCustomer.EmailWork) ? currentCustomer.EmailPersonal : currentCustomer.EmailWork);
                                    }
                                    if (sendNotifyToCustomer == BIG.Static.Enum.PMSAction.LogicToPMS_GetCustomerData)
                                    {
                                        // Runs after creation, so a card created just above can
                                        // carry the notification. Only the reservation's first
                                        // card is used.
                                        if (bigQuery.GetCardsByIDReservation(reservation.ID, out cards))
                                            bigQuery.SendNotificationToCustomer(ref bigSrv3, currentCustomer, cards[0]);
                                    }
                                }
                            }
                        }

                        if (bigSrv3 != null)
                        {
                            // One customer-level refresh closes the request, after the
                            // per-reservation messages.
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, bigSrv3.MachineName, true, currentCustomer.ID, false, 0, false, 0, 0), 0, "XML", out messageID, BIGServer3.Priority.prLow);
                        }
                        else
                            ReservedDBAccessControlDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, "", true, currentCustomer.ID, false, 0, false, 0, 0));
                        bigLogger.Log(1, "Done check access control data updated");

                        // Success means the room existed and no exception was thrown. The result
                        // of AddCardToReservation is not checked, so a failed first card does not
                        // change it.
                        retVal = true;
                        pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.OK;
                        exceptionMessage = "";
                    }
                    else
                    {
                        Error = BIG.Static.Enum.AccessControlException.EnvironmentNotFound;
                        pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                        exceptionMessage = "CreateReservation: room number '" + RoomNumber + "' not found.";
                    }
                }
                else
                {
                    pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                    exceptionMessage = "CreateReservation: missing mandatory parameter (RoomNumber or ReservationCode).";
                }
                // The result is stored under PMS_USERNAME, not under the workstation username used
                // for the data rows.
                pmsClientAction.ResultDescription = exceptionMessage;
                pmsClientAction.SaveChanges(PMS_USERNAME);
            }
            catch (Exception ex)
            {
                // An exception replaces the message and leaves retVal false. The action record is
                // not saved, because its save sits at the end of the try.
                exceptionMessage = ex.Message;
            }
            finally
            {
                // Logged at level 10 on every call, with an empty message on success.
                if (bigLogger != null)
                    bigLogger.Log(10, "CreateReservation: " + exceptionMessage.ToString());

                // Runs on every path. The raw request row is marked handled, with an empty
                // EXCEPTION_MESSAGE on success or the error text otherwise; for request 42 the
                // statement ends WHERE ID=42;.
                bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='" + Conversion.StrToSQL(exceptionMessage) + "' WHERE ID=" + IDRawRequest.ToString() + ";");
            }
            return retVal;
        }


        /// <summary>
        /// Deletes a specified reservation on a specified room number using reservation code.
        /// <para>For each reservation matching room number and reservation code, delete reservation (cards access data and write all required <seealso cref="BIGServer3.BIGServer"/> for running processes).</para>
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <returns></returns>
        protected bool DeleteReservation(int IDRawRequest, string WorkStation, string ReservationCode, string RoomNumber, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, bool ForceDeleteIgnoringReservationState = false)
        {
            // Passes empty customer data. With a non-empty code the full overload uses its code
            // branch; with an empty code it falls to customer lookup with empty values.
            return DeleteReservation(IDRawRequest, WorkStation, ReservationCode, RoomNumber, "", "", "", "", ref ReserverdRequestExecLogic, out ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted, ForceDeleteIgnoringReservationState);
        }

        /// <summary>
        /// Deletes a specified reservation on a specified room number using reservation code.
        /// <para>For each reservation matching room number and reservation code, delete reservation (cards access data and write all required <seealso cref="BIGServer3.BIGServer"/> for running processes).</para>
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <returns></returns>
        protected bool DeleteReservation(int IDRawRequest, string WorkStation, string ReservationCode, string RoomNumber, bool ForceDeleteIgnoringReservationState = false)
        {
            // Same forwarding, but to the overload that supplies throwaway lists, so without a
            // server the queued messages are discarded.
            return DeleteReservation(IDRawRequest, WorkStation, ReservationCode, RoomNumber, "", "", "", "", ForceDeleteIgnoringReservationState);
        }


        /// <summary>
        /// Deletes a specified reservation on a specified room number using reservation code, or customer data (surname and name) and eventually city if code is empty, if not found the using customer data.
        /// <para>For each reservation matching room number and reservation code or customer data, delete reservation (cards access data and write all required <seealso cref="BIGServer3.BIGServer"/> for running processes).</para>
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="CustomerSurname">The customer surname.</param>
        /// <param name="CustomerName">The customer name.</param>
        /// <param name="CustomerCity">The customer city.</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <returns></returns>
        protected bool DeleteReservation(int IDRawRequest, string WorkStation, string ReservationCode, string RoomNumber, string CustomerCode, string CustomerSurname, string CustomerName, string CustomerCity, bool ForceDeleteIgnoringReservationState = false)
        {
            // The local lists and the out flag are dropped after the call. With bigSrv3 null,
            // removal messages collected by the full overload are not delivered through this path.
            List<string> reserverdRequestExecLogic = new List<string>();
            bool reserverdDBBIGLogicRequest;
            List<string> reservedDBAccessControlDataUpdated = new List<string>();
            List<string> reservedAccessControlFailedOperationInserted = new List<string>();
            return DeleteReservation(IDRawRequest, WorkStation, ReservationCode, RoomNumber, CustomerCode, CustomerSurname, CustomerName, CustomerCity, ref reserverdRequestExecLogic, out reserverdDBBIGLogicRequest, ref reservedDBAccessControlDataUpdated, ref reservedAccessControlFailedOperationInserted, ForceDeleteIgnoringReservationState);
        }


        /// <summary>
        /// Deletes a specified reservation on a specified room number using reservation code, or customer data (surname and name) and eventually city if code is empty, if not found the using customer data.
        /// <para>For each reservation matching room number and reservation code or customer data, delete reservation (cards access data and write all required <seealso cref="BIGServer3.BIGServer"/> for running processes).</para>
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="CustomerSurname">The customer surname.</param>
        /// <param name="CustomerName">The customer name.</param>
        /// <param name="CustomerCity">The customer city.</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <returns></returns>
        protected bool DeleteReservation(int IDRawRequest, string WorkStation, string ReservationCode, string RoomNumber, string CustomerCode, string CustomerSurname, string CustomerName, string CustomerCity, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, bool ForceDeleteIgnoringReservationState = false)
        {
            // Deletes by ReservationCode when one is given, otherwise by customer and room. The
            // out flag is set before the try, so it has a value on every return, including after
            // an exception.
            bool retVal = false;
            string exceptionMessage = "";
            ReserverdDBBIGLogicRequest = false;
            try
            {
                var username = PMS_USERNAME;
                if (WorkStation.Length > 0)
                    username += "_" + WorkStation;

                BIGPMSClientActionDB pmsClientAction = new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                // Deletes are recorded with the LogicToPMS_ReservationChange action kind, which
                // the full ChangeRoom overload also records.
                pmsClientAction.ActionKind = BIG.Static.Enum.PMSAction.LogicToPMS_ReservationChange;
                pmsClientAction.IDWorkstation = workstation.ID;
                pmsClientAction.PMSWorkstation = WorkStation;
                pmsClientAction.TimeStamp = DateTime.Now;
                BIGCustomerStaffDB currentCustomer = null;
                List<SelraLio> reservations = null;
                // A non-empty code selects reservations by code, optionally narrowed to
                // RoomNumber. An empty code switches to customer lookup and removes that
                // customer's Booked reservations in the environments of RoomNumber.
                if (ReservationCode != "")
                {
                    if (bigQuery.GetReservationByReservationCode(ReservationCode, out reservations))
                    {
                        bool reserverdDBBIGLogicRequestAdded = false;
                        for (int reservationIndex = 0; reservationIndex < reservations.Count; reservationIndex++)
                        {
                            // Each reservation must be Booked unless
                            // ForceDeleteIgnoringReservationState is set. The first one that is
                            // not stops the loop with an error, after earlier ones have already
                            // been removed. With states Booked, CheckIn, Booked, the first is
                            // removed, the second fails, and the third is never reached.
                            if (ForceDeleteIgnoringReservationState || reservations[reservationIndex].State == BIG.Static.Enum.ReservationState.Booked)
                            {
                                // An empty RoomNumber removes every reservation of the code;
                                // otherwise only those whose NRoom equals it are removed. The
                                // state test runs first, so a non-Booked reservation in another
                                // room still stops the loop.
                                if ((RoomNumber.Length == 0 || reservations[reservationIndex].NRoom == RoomNumber) && reservationIndex < reservations.Count)
                                {
                                    // Declared inside the loop body, so each removal thread
                                    // captures its own reservation rather than a shared loop
                                    // variable.
                                    SelraLio currentReservation = reservations[reservationIndex];
                                    if (bigSrv3 != null)
                                    {
                                        // With a server, removal runs on a new thread that is
                                        // started and not waited for. This method goes on to mark
                                        // the request handled while removal may still be running,
                                        // and errors on that thread do not reach exceptionMessage.
                                        System.Threading.Thread tKillswitchthread = new System.Threading.Thread(() =>
                                    bigQuery.AccessControl_RemoveReservation(ref bigSrv3, username, WorkStation, ref currentReservation));
                                        tKillswitchthread.Start();
                                    }
                                    else
                                        bigQuery.AccessControl_RemoveReservationWithoutBIGServer3(username, WorkStation, ref currentReservation, ref ReserverdRequestExecLogic, ref ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted);
                                    // Set on both paths, so ReserverdDBBIGLogicRequest ends true
                                    // after any removal, even when the server path handled it.
                                    reserverdDBBIGLogicRequestAdded = true;
                                }
                            }
                            else
                            {
                                pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                                exceptionMessage = "DeleteReservation: Unable to delete reservation where state is not 'Booked' (reservation ID=" + reservations[reservationIndex].ID.ToString() + " on room " + reservations[reservationIndex].NRoom + ").";
                                break;
                            }
                        }
                        // Success needs only the absence of an error text. A code whose
                        // reservations are all in other rooms returns true with nothing removed.
                        if (exceptionMessage == "")
                        {
                            retVal = true;
                            pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.OK;
                        }
                        if (reserverdDBBIGLogicRequestAdded)
                            ReserverdDBBIGLogicRequest = true;
                    }
                    else
                    {
                        pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                        exceptionMessage = "DeleteReservation: Invalid reservation code (" + ReservationCode + ").";
                    }
                }
                else
                {
                    // The code lookup runs even with an empty CustomerCode. A null result falls
                    // back to a lookup by surname, name and city.
                    bigQuery.GetCustomerStaffByCustomerCode(CustomerCode, out currentCustomer);
                    if (currentCustomer == null)
                        bigQuery.GetCustomerStaffByNameAndCity(CustomerSurname, CustomerName, CustomerCity, out currentCustomer);
                    if (currentCustomer != null)
                    {
                        List<BIGEnvironmentDB> environments = null;
                        // Matches N_ROOM, unlike the PMS_N_ROOM filter used by CreateReservation
                        // and ChangeRoom.
                        string whereClause = "N_ROOM ='" + Conversion.StrToSQL(RoomNumber) + "'";
                        if (pmsInstanceGUIDs.Length > 0)
                            whereClause += " AND INSTANCEGUID IN ('" + pmsInstanceGUIDs + "')";
                        if (bigQuery.GetEnvironmentsByWhereClause(whereClause, out environments))
                        {
                            for (int environmentIndex = 0; environmentIndex < environments.Count; environmentIndex++)
                            {
                                // Outcomes accumulate over environments. retVal stays true once
                                // any environment succeeds, while a later environment without
                                // reservations still stores its error text and result. After an
                                // error, later environments no longer set OK.
                                if (bigQuery.GetReservationByCustomerIDAndEnvironmentID(currentCustomer.ID, environments[environmentIndex].ID, out reservations))
                                {
                                    bool reserverdDBBIGLogicRequestAdded = false;
                                    for (int reservationIndex = 0; reservationIndex < reservations.Count; reservationIndex++)
                                    {
                                        if (reservations[reservationIndex].State == BIG.Static.Enum.ReservationState.Booked)
                                        {
                                            SelraLio currentReservation = reservations[reservationIndex];
                                            if (bigSrv3 != null)
                                            {
                                                System.Threading.Thread tKillswitchthread = new System.Threading.Thread(() =>
                                                bigQuery.AccessControl_RemoveReservation(ref bigSrv3, username, WorkStation, ref currentReservation));
                                                tKillswitchthread.Start();
                                                // Here the flag is raised only on the server path.
                                                // Without a server,
                                                // AccessControl_RemoveReservationWithoutBIGServer3
                                                // receives ReserverdDBBIGLogicRequest by ref and
                                                // sets it itself.
                                                reserverdDBBIGLogicRequestAdded = true;
                                            }
                                            else
                                                bigQuery.AccessControl_RemoveReservationWithoutBIGServer3(username, WorkStation, ref currentReservation, ref ReserverdRequestExecLogic, ref ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted);
                                        }
                                        else
                                        {
                                            pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                                            exceptionMessage = "DeleteReservation: Unable to delete reservation where state is not 'Booked' (reservation ID=" + reservations[reservationIndex].ID.ToString() + " on room " + reservations[reservationIndex].NRoom + ")!";
                                            break;
                                        }
                                    }
                                    if (reserverdDBBIGLogicRequestAdded)
                                        ReserverdDBBIGLogicRequest = true;
                                    if (exceptionMessage == "")
                                    {
                                        retVal = true;
                                        pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.OK;
                                    }
                                }
                                else
                                {
                                    pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                                    exceptionMessage = "DeleteReservation: Reservation not found for given customer (ID " + currentCustomer.ID.ToString() + " " + currentCustomer.Surname + " " + currentCustomer.Name + ") and RoomNumber (" + RoomNumber + ").";
                                }
                            }
                        }
                        else
                        {
                            pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                            exceptionMessage = "DeleteReservation: Room not found for RoomNumber '" + RoomNumber + "'.";
                        }
                    }
                    else
                    {
                        pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                        exceptionMessage = "DeleteReservation: Invalid customer data (" + CustomerSurname + " " + CustomerName + " " + CustomerCity + ").";
                    }
                }
                pmsClientAction.ResultDescription = exceptionMessage;
                // Saved only when the try completes, so an exception leaves no action record.
                pmsClientAction.SaveChanges(PMS_USERNAME);
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
            }
            finally
            {
                // The raw request row is marked handled on every path, with the error text or an
                // empty message.
                bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='" + Conversion.StrToSQL(exceptionMessage) + "' WHERE ID=" + IDRawRequest.ToString() + ";");
            }
            return retVal;
        }


        /// <summary>
        /// Change reservation room number, using reservation code or room number and arrival and departure date.
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumberFrom">The old room number.</param>
        /// <param name="RoomNumberTo">The new room number.</param>
        /// <param name="ArrivalDate">The arrival date (from default hour <seealso cref="defaultArrivalTime"/>).</param>
        /// <param name="DepartureDate">The departure date (to default hour <seealso cref="defaultDepartureTime"/>).</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="IDTimeSlot">Time slot to associate (by default always valid).</param>
        /// <returns></returns>
        protected bool ChangeRoom(int IDRawRequest, string WorkStation, string RoomNumberFrom, string RoomNumberTo, string ArrivalDate, string DepartureDate, string ReservationCode, int IDTimeSlot = 1, BIG.Static.Enum.PMS PMSKind = BIG.Static.Enum.PMS.NoPMS)
        {
            bool retVal = false;
            try
            {
                // Same parsing rule as in CreateReservation: the default times are appended, and a
                // MinValue result means the text could not be read.
                DateTime arrivalDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ArrivalDate + " " + defaultArrivalTime);
                DateTime departureDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DepartureDate + " " + defaultDepartureTime);
                if (arrivalDate > DateTime.MinValue && departureDate > DateTime.MinValue)
                    retVal = ChangeRoom(IDRawRequest, WorkStation, RoomNumberFrom, RoomNumberTo, arrivalDate, departureDate, ReservationCode, IDTimeSlot, PMSKind);
                else
                {
                    // Closes the raw request here because the DateTime overload is skipped. This
                    // error is recorded with LogicToPMS_RoomChange, while the full overload
                    // records LogicToPMS_ReservationChange.
                    string exceptionMessage = "ChangeRoom: arrival date [" + ArrivalDate + "] or departure date [" + DepartureDate + "] not valid.";
                    bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='" + Conversion.StrToSQL(exceptionMessage) + "' WHERE ID=" + IDRawRequest.ToString() + ";");
                    (new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { ActionKind = BIG.Static.Enum.PMSAction.LogicToPMS_RoomChange, IDWorkstation = workstation.ID, PMSWorkstation = WorkStation, ResultCode = BIG.Static.Enum.PMSResult.Error, ResultDescription = exceptionMessage, TimeStamp = DateTime.Now }).SaveChanges(PMS_USERNAME);
                }
            }
            catch (Exception ex)
            {
                // Logging only. An exception here leaves retVal false, and the raw request row
                // stays unhandled if the UPDATE was not reached.
                bigLogger.Log(99, GetType().Name, "ChangeRoom", ex.Message);
            }
            return retVal;
        }


        /// <summary>
        /// Change reservation room number, using reservation code or room number and arrival and departure date.
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumberFrom">The old room number.</param>
        /// <param name="RoomNumberTo">The new room number.</param>
        /// <param name="ArrivalDate">The arrival date (from default hour <seealso cref="defaultArrivalTime"/>).</param>
        /// <param name="DepartureDate">The departure date (to default hour <seealso cref="defaultDepartureTime"/>).</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="IDTimeSlot">Time slot to associate (by default always valid).</param>
        /// <returns></returns>
        protected bool ChangeRoom(int IDRawRequest, string WorkStation, string RoomNumberFrom, string RoomNumberTo, DateTime ArrivalDate, DateTime DepartureDate, string ReservationCode, int IDTimeSlot = 1, BIG.Static.Enum.PMS PMSKind = BIG.Static.Enum.PMS.NoPMS, string CustomerStaffSurname = "", string CustomerStaffName = "", string CustomerStaffEmailPersonal = "")
        {
            // Throwaway lists again. Callers that run without a server and need the queued
            // messages use the ref overload.
            List<string> reserverdRequestExecLogic = new List<string>();
            bool reserverdDBBIGLogicRequest;
            List<string> reservedDBAccessControlDataUpdated = new List<string>();
            List<string> reservedAccessControlFailedOperationInserted = new List<string>();
            return ChangeRoom(IDRawRequest, WorkStation, RoomNumberFrom, RoomNumberTo, ArrivalDate, DepartureDate, ReservationCode, ref reserverdRequestExecLogic, out reserverdDBBIGLogicRequest, ref reservedDBAccessControlDataUpdated, ref reservedAccessControlFailedOperationInserted, IDTimeSlot, PMSKind, CustomerStaffSurname, CustomerStaffName, CustomerStaffEmailPersonal);
        }


        /// <summary>
        /// Change reservation room number, using reservation code or room number and arrival and departure date.
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumberFrom">The old room number.</param>
        /// <param name="RoomNumberTo">The new room number.</param>
        /// <param name="ArrivalDate">The arrival date (from default hour <seealso cref="defaultArrivalTime"/>).</param>
        /// <param name="DepartureDate">The departure date (to default hour <seealso cref="defaultDepartureTime"/>).</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="IDTimeSlot">Time slot to associate (by default always valid).</param>
        /// <param name="CustomerStaffSurname">Eventually customer surname to change if not empty.</param>
        /// <param name="CustomerStaffName">Eventually customer name to change if not empty.</param>
        /// <param name="CustomerStaffEmailPersonal">Eventually customer email personal to change if not empty.</param>
        /// <param name="CustomerStaffCity">Eventually customer city to change if not empty.</param>
        /// <returns></returns>
        protected bool ChangeRoom(int IDRawRequest, string WorkStation, string RoomNumberFrom, string RoomNumberTo, DateTime ArrivalDate, DateTime DepartureDate, string ReservationCode, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, int IDTimeSlot = 1, BIG.Static.Enum.PMS PMSKind = BIG.Static.Enum.PMS.NoPMS, string CustomerStaffSurname = "", string CustomerStaffName = "", string CustomerStaffEmailPersonal = "", string CustomerStaffCity = "")
        {
            // A DateTime.MinValue argument becomes day one at the default time here, which no
            // longer equals MinValue unless that default is 00:00. So when ignorePMSTime is set,
            // the fill-from-reservation step below does not apply.
            if (ignorePMSTime)
            {
                ArrivalDate = new DateTime(ArrivalDate.Year, ArrivalDate.Month, ArrivalDate.Day, Convert.ToInt32(defaultArrivalTime.Split(':')[0]), Convert.ToInt32(defaultArrivalTime.Split(':')[1]), 0);
                DepartureDate = new DateTime(DepartureDate.Year, DepartureDate.Month, DepartureDate.Day, Convert.ToInt32(defaultDepartureTime.Split(':')[0]), Convert.ToInt32(defaultDepartureTime.Split(':')[1]), 0);
            }

            bool retVal = false;
            string exceptionMessage = "";
            // Assigned before the try so the out parameter has a value on every return; the
            // no-server edit helper may set it through its ref argument.
            ReserverdDBBIGLogicRequest = false;
            try
            {
                var username = PMS_USERNAME;
                if (WorkStation.Length > 0)
                    username += "_" + WorkStation;

                BIGPMSClientActionDB pmsClientAction = new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                pmsClientAction.ActionKind = BIG.Static.Enum.PMSAction.LogicToPMS_ReservationChange;
                pmsClientAction.IDWorkstation = workstation.ID;
                pmsClientAction.PMSWorkstation = WorkStation;
                pmsClientAction.TimeStamp = DateTime.Now;

                // Source reservations come from the code when one is given, otherwise from
                // RoomNumberFrom and the date window, with ignorePMSTime passed through to the
                // lookup.
                List<SelraLio> reservationFrom = null;
                if (ReservationCode.Length > 0)
                    bigQuery.GetReservationByReservationCode(ReservationCode, out reservationFrom);
                else
                    bigQuery.GetReservationByRoomNumberAndDate(RoomNumberFrom, ArrivalDate, DepartureDate, ignorePMSTime, out reservationFrom);
                if (reservationFrom != null && reservationFrom.Count > 0)
                {
                    // MinValue dates are filled from the first source reservation. The string
                    // overload never passes MinValue, because it rejects unparsed dates, so this
                    // serves DateTime callers.
                    if (ArrivalDate == DateTime.MinValue)
                        ArrivalDate = reservationFrom[0].ArrivalDate;
                    if (DepartureDate == DateTime.MinValue)
                        DepartureDate = reservationFrom[0].DepartureDate;
                    // Only the customer of the first source reservation is edited, and only fields
                    // with non-empty arguments. CustomerStaffEmailPersonal is written to
                    // EmailWork. A call that gives only CustomerStaffCity does not enter this
                    // block, so the city alone is never saved.
                    if (CustomerStaffSurname != "" || CustomerStaffName != "" || CustomerStaffEmailPersonal != "")
                    {
                        BIGCustomerStaffDB customerStaff = null;
                        if (bigQuery.GetCustomerStaffByID(reservationFrom[0].IDCustomer, out customerStaff, false))
                        {
                            customerStaff.Surname = CustomerStaffSurname != "" ? CustomerStaffSurname : customerStaff.Surname;
                            customerStaff.Name = CustomerStaffName != "" ? CustomerStaffName : customerStaff.Name;
                            customerStaff.City = CustomerStaffCity != "" ? CustomerStaffCity : customerStaff.City;
                            customerStaff.EmailWork = CustomerStaffEmailPersonal != "" ? CustomerStaffEmailPersonal : customerStaff.EmailWork;
                            customerStaff.SaveChanges(username);
                        }
                    }

                    // An empty target keeps the room of the first reservation, so the call changes
                    // only dates, time slot or connection count.
                    if (RoomNumberTo == "")
                        RoomNumberTo = reservationFrom[0].NRoom;
                    var NewMaxConnectionAvailable = 0;
                    // For ISO the target text carries a connection count, not a room: RoomNumberTo
                    // 3 gives NewMaxConnectionAvailable 3, and the room stays that of the first
                    // reservation. Non-numeric text makes Convert.ToInt32 throw into the catch.
                    if (PMSKind == BIG.Static.Enum.PMS.ISO)
                    {
                        NewMaxConnectionAvailable = Convert.ToInt32(RoomNumberTo);
                        RoomNumberTo = reservationFrom[0].NRoom;
                    }

                    // Target environments are matched on PMS_N_ROOM, restricted to the instance
                    // GUIDs when those are configured.
                    string whereClause = "PMS_N_ROOM ='" + Conversion.StrToSQL(RoomNumberTo) + "'";
                    if (pmsInstanceGUIDs.Length > 0)
                        whereClause += " AND INSTANCEGUID IN ('" + pmsInstanceGUIDs + "')";
                    List<BIGEnvironmentDB> environmentTo = null;
                    if (bigQuery.GetEnvironmentsByWhereClause(whereClause, out environmentTo))
                    {
                        for (int i = 0; i < environmentTo.Count; i++)
                        {
                            if (bigLogger != null)
                                bigLogger.Log(1, "change room found room with where " + whereClause);
                            BIGEnvironmentDB currentEnvironmentTo = environmentTo[i];
                            // Every target environment is paired with every source reservation. A
                            // pair is edited only when both environments use the same access
                            // manufacturer system and the reservation is Booked or CheckIn; other
                            // pairs are skipped without any error.
                            for (int j = 0; j < reservationFrom.Count; j++)
                            {
                                SelraLio currentReservation = reservationFrom[j];

                                var accessControlManufacturerSystemFrom = bigQuery.GetAccessManufacturerSystemByEnvironmentID(currentEnvironmentTo.ID);
                                var accessControlManufacturerSystemTo = bigQuery.GetAccessManufacturerSystemByEnvironmentID(currentReservation.IDEnvironment);
                                if (accessControlManufacturerSystemFrom == accessControlManufacturerSystemTo)
                                {
                                    if (currentReservation.State == BIG.Static.Enum.ReservationState.Booked || currentReservation.State == BIG.Static.Enum.ReservationState.CheckIn)
                                    {
                                        if (bigSrv3 != null)
                                        {
                                            // The edit runs on a thread that is not waited for. It
                                            // captures this iteration's currentReservation and
                                            // currentEnvironmentTo, and the method reports success
                                            // without waiting for it.
                                            System.Threading.Thread tKillswitchthread = new System.Threading.Thread(() =>
                                            bigQuery.AccessControl_EditReservation(ref bigSrv3, username, WorkStation, ref currentReservation, ref currentEnvironmentTo, ArrivalDate, DepartureDate, IDTimeSlot, NewMaxConnectionAvailable));
                                            tKillswitchthread.Start();
                                        }
                                        else
                                        {
                                            if (bigLogger != null)
                                                bigLogger.Log(99, "ChangeRoom pre AccessControl_EditReservationWithoutBIGSrv3");
                                            // Without a server the edit runs inline, and its
                                            // messages and logic refresh flag go into the caller's
                                            // lists.
                                            bigQuery.AccessControl_EditReservationWithoutBIGSrv3(username, WorkStation, ref currentReservation, ref currentEnvironmentTo, ArrivalDate, DepartureDate, ref ReserverdRequestExecLogic, ref ReserverdDBBIGLogicRequest, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted, IDTimeSlot, NewMaxConnectionAvailable);
                                        }
                                    }
                                }
                            }
                        }

                        // Success as soon as a target environment exists, even if no pair passed
                        // the system and state checks.
                        exceptionMessage = "";
                        retVal = true;
                        pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.OK;
                    }
                    else
                    {
                        pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                        exceptionMessage = "ChangeRoom: Room not found for RoomNumber '" + RoomNumberTo + "'.";
                    }
                }
                else
                {
                    pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                    // The error text names whichever key was used to look up the source
                    // reservations.
                    if (ReservationCode.Length > 0)
                        exceptionMessage = "ChangeRoom: No reservation found with ReservationCode '" + ReservationCode + "'.";
                    else
                        exceptionMessage = "ChangeRoom: No reservation found for RoomNumber '" + RoomNumberFrom + "' from " + ArrivalDate.ToString() + " to " + DepartureDate.ToString() + ".";
                }

                pmsClientAction.ResultDescription = exceptionMessage;
                pmsClientAction.SaveChanges(PMS_USERNAME);
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
            }
            finally
            {
                bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='" + Conversion.StrToSQL(exceptionMessage) + "' WHERE ID=" + IDRawRequest.ToString() + ";");
                // Logs only when an error text exists; the raw request row above is updated first
                // on every path.
                if (bigLogger != null && exceptionMessage != "")
                    bigLogger.Log(99, GetType().Name, "ChangeRoom exception", exceptionMessage);
            }
            return retVal;
        }



        /// <summary>
        /// Update card access common relation removing "check out" environments (only for card environment with multiple ManufacturerSystem).
        /// <para>Warning: not all ManufacturerSystem are compatible mixed (obviously).</para>
        /// </summary>
        /// <param name="CustomerID">Customer ID (all its cards will be <strong>always</strong> updated).</param>
        /// <param name="EnvironmentID">The environment ID that is going to be compared to remove card access to environments with defferent ManufacturerSystem (if card is not available for them).</param>
        /// <param name="WorkStation">The workstation of calling PMS client.</param>
        /// <param name="Username">The username to report in update.</param>
        /// <param name="StartingDelay">The computer delay (for next bigserver refresh message).</param>
        protected void UpdateCardOnCheckOut(int CustomerID, int EnvironmentID, string WorkStation, string Username, ref int StartingDelay, ref List<string> InstanceGUIDs, ref List<string> ReservedDataUpdated)
        {
            // Looks at the customer's cards (true is passed to GetCardsByIDCustomerStaff) that can
            // open EnvironmentID. A card that opens only this environment is denied everything,
            // invalidated and announced; a card that also opens other environments just loses its
            // link to this one. Instance GUIDs that need a refresh are appended to InstanceGUIDs.
            // Exceptions are logged and swallowed, so callers carry on.
            try
            {
                List<BIGCardDB> cards = null;
                if (bigQuery.GetCardsByIDCustomerStaff(CustomerID, true, out cards))
                {
                    for (int i = 0; i < cards.Count; i++)
                    {
                        if (cards[i].AccessAllowedToEnvironment(EnvironmentID))
                        {
                            // Il controllo va fatto sull'intera lista di environment (perchè un ambiente SaltoVingCard è lockato magari a un impianto ma 
                            // non ad un altro visto non presente nell'environment di check out
                            if (cards[i].AccessAllowedOnlyToEnvironment(EnvironmentID, true))
                            {
                                // Copied into a local because a list element cannot be passed by
                                // ref, and the deny helpers take the card by ref.
                                BIGCardDB card = cards[i];
                                if (bigSrv3 != null)
                                {
                                    // With a server the denial goes out directly; without one, the
                                    // helper appends the affected instance GUIDs to InstanceGUIDs
                                    // for the caller.
                                    Static.AccessControl.DenyAllAccessToCard(Username, false, ref card, ref bigLogger, ref bigQuery, ref bigSrv3);
                                }
                                else
                                    Static.AccessControl.DenyAllAccessToCardWithoutBigsrv3(Username, false, ref card, ref bigLogger, ref bigQuery, ref InstanceGUIDs);

                                // The card is marked invalid and saved only after its access has
                                // been denied.
                                cards[i].IsValid = false;
                                cards[i].SaveChanges(Username);
                                if (bigSrv3 != null)
                                {
                                    // Messages are staggered by i × DEFAULT_REFRESH_DELAY, so the
                                    // card at index 3 is announced after 30 ms.
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, bigSrv3.MachineName, false, 0, false, 0, true, cards[i].ID, 0), i * DEFAULT_REFRESH_DELAY, "XML", out messageID, BIGServer3.Priority.prLow);
                                }
                                else
                                    ReservedDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, "", false, 0, false, 0, true, cards[i].ID, 0));
                            }
                            else
                            {
                                BIGCardEnvironmentDB cardEnvironment = null;
                                // Only this environment's card-environment row is removed, and
                                // only when it exists. The helper appends instance GUIDs to the
                                // same list.
                                if (bigQuery.GetCardEnvironmentByCardIDAndEnvironmentID(cards[i].ID, EnvironmentID, out cardEnvironment))
                                {
                                    // Remove environment from card
                                    bigQuery.AccessControl_RemoveAccess(Username, WorkStation, false, cardEnvironment, ref InstanceGUIDs, true, false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "UpdateCardOnCheckOut", ex.Message);
            }
        }

        /// <summary>
        /// Checkout customer where found room number and reservation state is Checked-In (or precondiyioning end if is not already yet start or must be manually runned).
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="UpdateCards">If TRUE get all active cards relation of all customers with selected room and check if "free its" card access.</param>
        /// <returns></returns>
        protected bool CheckOut(int IDRawRequest, string WorkStation, string RoomNumber, bool UpdateCards = true)
        {
            // Forwards with an empty reservation code, so the checkout works from RoomNumber, and
            // the first environment with a checked-in reservation decides which reservations end.
            return CheckOut(IDRawRequest, WorkStation, RoomNumber, "", UpdateCards);
        }


        /// <summary>
        /// Update card of specified customer to remove relation with specified room (also if room is on a "shared access" environment).
        /// </summary>
        /// <param name="IDCustomers">A list of customer id where card access need to be updated.</param>
        /// <param name="IDEnvironment">The room environment id to remove from card access.</param>
        /// <param name="WorkStation">The workstation for calling clients.</param>
        /// <param name="Username">Username to track operation in database with dbLogging.</param>
		protected void CheckOut_UpdateCards(List<int> IDCustomers, int IDEnvironment, string WorkStation, string Username)
		{
            // Throwaway lists; with bigSrv3 null, the queued messages of this path are discarded.
            List<string> reservedDBAccessControlDataUpdated = new List<string>();
            List<string> reservedAccessControlFailedOperationInserted = new List<string>();
			CheckOut_UpdateCards(IDCustomers, IDEnvironment, WorkStation, Username, ref reservedDBAccessControlDataUpdated, ref reservedAccessControlFailedOperationInserted);
		}


        /// <summary>
        /// Update card of specified customer to remove relation with specified room (also if room is on a "shared access" environment).
        /// </summary>
        /// <param name="IDCustomers">A list of customer id where card access need to be updated.</param>
        /// <param name="IDEnvironment">The room environment id to remove from card access.</param>
        /// <param name="WorkStation">The workstation for calling clients.</param>
        /// <param name="Username">Username to track operation in database with dbLogging.</param>
		protected void CheckOut_UpdateCards(List<int> IDCustomers, int IDEnvironment, string WorkStation, string Username, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted)
        {
            // One GUID list serves all customers and keeps growing with each UpdateCardOnCheckOut
            // call.
            List<string> IPValveInstanceGUIDs = new List<string>();
            int countOfIPValveInstanceGUID = 0;

            for (int c = 0; c < IDCustomers.Count; c++)
            {
                BIGCustomerStaffDB currentCustomer = null;
                // Customer IDs that cannot be loaded are skipped without a message.
                if (bigQuery.GetCustomerStaffByID(IDCustomers[c], out currentCustomer, false))
                {
                    UpdateCardOnCheckOut(currentCustomer.ID, IDEnvironment, WorkStation, Username, ref countOfIPValveInstanceGUID, ref IPValveInstanceGUIDs, ref ReservedDBAccessControlDataUpdated);
                    // After each customer, everything gathered so far is copied to the caller's
                    // list. The loop after all customers announces or queues the list once more.
                    for (int iPValveInstanceGUIDs = 0; iPValveInstanceGUIDs < IPValveInstanceGUIDs.Count(); iPValveInstanceGUIDs++)
                        ReservedAccessControlFailedOperationInserted.Add(IPValveInstanceGUIDs[iPValveInstanceGUIDs]);

                    // Customers with a code get their state recomputed from their reservations;
                    // customers without one go back to NotActive_EstateHost.
                    if (currentCustomer.CustomerCode != "")
                        bigQuery.GetCurrentCustomerStaffState(ref currentCustomer, true);
                    else
                        currentCustomer.State = BIG.Static.Enum.CustomerStaffState.NotActive_EstateHost;

                    currentCustomer.SaveChanges(Username);
                    if (bigSrv3 != null)
                    {
                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, bigSrv3.MachineName, true, currentCustomer.ID, false, 0, false, 0, 0), 0, "XML", out messageID, BIGServer3.Priority.prLow);
                    }
                    else
                        ReservedDBAccessControlDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, "", true, currentCustomer.ID, false, 0, false, 0, 0));
                }
            }
            // Each GUID is announced with i × 10 ms spacing when a server exists, otherwise
            // appended for the caller.
            for (int i = 0; i < IPValveInstanceGUIDs.Count; i++)
            {
                if (bigSrv3 != null)
                {
                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", IPValveInstanceGUIDs[i], i * DEFAULT_REFRESH_DELAY, "STRING", out messageID, BIGServer3.Priority.prLow, "22222222-2222-2222-2222-222222222222");
                }
                else
                    ReservedAccessControlFailedOperationInserted.Add(IPValveInstanceGUIDs[i]);
            }
        }

        /// <summary>
        /// Checkout customer where found room number and reservation state is Checked-In (or precondiyioning end if is not already yet start or must be manually runned).
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="UpdateCards">If TRUE get all active cards relation of all customers with selected room and check if "free its" card access.</param>
        /// <returns></returns>
        protected bool CheckOut(int IDRawRequest, string WorkStation, string RoomNumber, string ReservationCode, bool UpdateCards = true)
        {
            List<string> reserverdRequestExecLogic = new List<string>();
            bool reserverdDBBIGLogicRequest;
            List<string> reservedDBAccessControlDataUpdated = new List<string>();
            List<string> reservedAccessControlFailedOperationInserted = new List<string>();
            BIG.Static.Enum.AccessControlException accessControlException;
            return CheckOut(IDRawRequest, WorkStation, RoomNumber, ReservationCode, ref reserverdRequestExecLogic, out reserverdDBBIGLogicRequest, ref reservedDBAccessControlDataUpdated, ref reservedAccessControlFailedOperationInserted, out accessControlException, UpdateCards);
        }


        /// <summary>
        /// Checkout customer where found room number and reservation state is Checked-In (or precondiyioning end if is not already yet start or must be manually runned).
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="UpdateCards">If TRUE get all active cards relation of all customers with selected room and check if "free its" card access.</param>
        /// <returns></returns>
        protected bool CheckOut(int IDRawRequest, string WorkStation, string RoomNumber, string ReservationCode, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, out BIG.Static.Enum.AccessControlException CheckOutException, bool UpdateCards = true)
        {
            // Ends checked-in stays for a room, or the stays of a reservation code. Exceptions
            // inside the try become the raw request's error text instead of leaving the method.
            bool retVal = false;
            string exceptionMessage = "";
            ReserverdDBBIGLogicRequest = false;
            CheckOutException = BIG.Static.Enum.AccessControlException.None;
            try
            {
                string username = PMS_USERNAME;
                if (WorkStation.Length > 0)
                    username += "_" + WorkStation;

                BIGPMSClientActionDB pmsClientAction = new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                pmsClientAction.ActionKind = BIG.Static.Enum.PMSAction.LogicToPMS_CustomerCheckOut;
                pmsClientAction.IDWorkstation = workstation.ID;
                pmsClientAction.PMSWorkstation = WorkStation;
                pmsClientAction.TimeStamp = DateTime.Now;

                List<SelraLio> reservations = null;
                // With a code, reservations in any state are taken. Without one, reservations stay
                // null until the room search below.
                if (ReservationCode.Length > 0)
                    bigQuery.GetReservationByReservationCode(ReservationCode, out reservations);
                // RoomNumber "" or "0" is replaced by the room of the first coded reservation.
                // Without a code, reservations is still null here, so such a call throws and ends
                // in the catch, with the exception text as the raw request error.
                if (RoomNumber == "" || RoomNumber == "0")
                    RoomNumber = reservations[0].NRoom; // We need the RoomNumber for environment check below.
                string whereClause = "N_ROOM ='" + Conversion.StrToSQL(RoomNumber) + "'";
                if (pmsInstanceGUIDs.Length > 0)
                    whereClause += " AND INSTANCEGUID IN ('" + pmsInstanceGUIDs + "')";
                List<BIGEnvironmentDB> environments = null;
                // N_ROOM filter, restricted to the instance GUIDs when those are configured.
                if (bigQuery.GetEnvironmentsByWhereClause(whereClause, out environments))
                {
                    // Room-only checkout: environments are searched in order, and the first one
                    // with a CheckIn reservation supplies the list. Each failed lookup also
                    // assigns reservations through its out parameter.
                    if (ReservationCode.Length == 0)
                    {
                        // Check out customer
                        for (int i = 0; i < environments.Count; i++)
                        {
                            if (bigQuery.GetReservationByIDEnvironmentAndState(environments[i].ID, BIG.Static.Enum.ReservationState.CheckIn, out reservations))
                                break;
                        }
                    }
                    // Only reservations whose environment is one of the matched environments are
                    // checked out. Coded reservations in other rooms are left alone.
                    if (reservations != null && reservations.Count > 0)
                    {
                        List<int> IDCustomers = new List<int>();
                        string reservationToUpdate = "";

                        // More environments can be selected for the same room number (for different MAC brand, with different IPAdress for example, with different enviroment GUIDs - "multiaccess" management
                        for (int i = 0; i < reservations.Count; i++)
                        {
                            for (int j = 0; j < environments.Count; j++)
                            {
                                if (environments[j].ID == reservations[i].IDEnvironment)
                                {
                                    SelraLio reservationToActivePrecondition = null;
                                    // If the reservation returned by GetFirstReservationAfter has
                                    // already begun preconditioning, its start execution is
                                    // rechecked with no delay instead of firing this reservation's
                                    // end logic. Otherwise the end logic runs when
                                    // IDBigLogicPreconditioningEnd is above -1.
                                    if (bigQuery.GetFirstReservationAfter(reservations[i], out reservationToActivePrecondition) && bigQuery.PreconditioningStartedForReservation(reservationToActivePrecondition))
                                    {
                                        if (bigSrv3 != null)
                                            bigQuery.CheckForPreconditioningExecution(ref bigSrv3, reservationToActivePrecondition, environments[j], 0);
                                        else
                                            bigQuery.CheckForPreconditioningExecutionOnReservationEditWithoutBIGSrv3(reservationToActivePrecondition, environments[j], ref ReserverdRequestExecLogic, 0);
                                    }
                                    else
                                    {
                                        // Precondition end (aka Lock Access) management
                                        if (reservations[i].IDBigLogicPreconditioningEnd > -1)
                                        {
                                            if (bigSrv3 != null)
                                            {
                                                Int64 dbMessageID;
                                                // Same id|True|reservationID payload as in
                                                // CreateReservation, sent at once or queued for the
                                                // caller.
                                                bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", reservations[i].IDBigLogicPreconditioningEnd.ToString() + "|" + true.ToString() + "|" + reservations[i].ID.ToString(), 0, "STRING", out dbMessageID, BIGServer3.Priority.prLow, "22222222-2222-2222-2222-222222222222");
                                            }
                                            else
                                                ReserverdRequestExecLogic.Add(reservations[i].IDBigLogicPreconditioningEnd.ToString() + "|" + true.ToString() + "|" + reservations[i].ID.ToString());
                                        }
                                    }

                                    // reservationToUpdate becomes a comma list of checked-out IDs,
                                    // for example 12,15, which is used below to unlink cards in
                                    // one statement.
                                    if (reservationToUpdate.Length > 0)
                                        reservationToUpdate += ",";
                                    reservationToUpdate += reservations[i].ID.ToString();
                                    // The departure is cut to now and the state set to CheckOut;
                                    // the server-aware save is used when a server exists.
                                    reservations[i].DepartureDate = DateTime.Now;
                                    reservations[i].State = BIG.Static.Enum.ReservationState.CheckOut;
                                    if (bigSrv3 != null)
                                        reservations[i].SaveChanges(username, ref bigSrv3);
                                    else
                                        reservations[i].SaveChanges(username);

                                    // update customer data
                                    if (bigSrv3 != null)
                                    {
                                        Int64 messageID;
                                        // Per-reservation customer-data messages are staggered by
                                        // i × 10 ms.
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, bigSrv3.MachineName, false, 0, true, reservations[i].ID, false, 0, 0), (i * DEFAULT_REFRESH_DELAY), "XML", out messageID, BIGServer3.Priority.prLow);
                                    }
                                    else
                                        ReservedDBAccessControlDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, "", false, 0, true, reservations[i].ID, false, 0, 0));

                                    // Distinct customer IDs are kept for the card pass after the
                                    // loop.
                                    if (!IDCustomers.Contains(reservations[i].IDCustomer))
                                        IDCustomers.Add(reservations[i].IDCustomer);
                                    BIGCustomerStaffDB currentCustomer = null;
                                    if (bigQuery.GetCustomerStaffByID(reservations[i].IDCustomer, out currentCustomer, false))
                                    {
                                        // The customer's state is recomputed, and saved only when
                                        // the recomputation reports success.
                                        if (bigQuery.GetCurrentCustomerStaffState(ref currentCustomer, true))
                                            currentCustomer.SaveChanges(username);
                                    }
                                }
                            }
                        }

                        // Cards whose ID_ENVIRONMENT_CUSTOMER points at any checked-out
                        // reservation are unlinked in one statement.
                        bigQuery.ExecuteNonQueryRequest(string.Format("UPDATE CARDS SET ID_ENVIRONMENT_CUSTOMER=0 WHERE ID_ENVIRONMENT_CUSTOMER IN ({0});", reservationToUpdate), 30);

                        if (bigSrv3 != null)
                        {
                            Int64 messageID;
                            // A single logic refresh, delayed 50 ms, follows all the checkouts.
                            // Without a server, the flag tells the caller to send that refresh.
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 50, "STRING", out messageID, BIGServer3.Priority.prLow, "22222222-2222-2222-2222-222222222222");
                        }
                        else
                            ReserverdDBBIGLogicRequest = true;

                        // It's still needed SendToClientPMS, because of PMSCheckOut always check for customer in hotel to take its room number (and others reservation data).
                        if (WorkStation.Length > 0)
                        {
                            // The PMS client request is sent only when there is both a workstation
                            // and a server.
                            if (bigSrv3 != null)
                                Static.AccessControl.RequestToClientsPMS(false, username, WorkStation, false, BIG.Static.Enum.PMSAction.LogicToPMS_CustomerCheckOut, -1, ref bigLogger, ref bigQuery, ref bigSrv3);
                        }

                        // Each matched environment gets its minibar and cleaning state update.
                        // When UpdateCards is true, it then gets a card pass for all collected
                        // customers.
                        for (int i = 0; i < environments.Count; i++)
                        {
                            bigQuery.UpdateCleanFrigobarStateOnCheckout(ref bigSrv3, environments[i].ID, username);

                            if (UpdateCards)
                                CheckOut_UpdateCards(IDCustomers, environments[i].ID, WorkStation, username, ref ReservedDBAccessControlDataUpdated, ref ReservedAccessControlFailedOperationInserted);
                        }

                        pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.OK;
                        exceptionMessage = "";
                        retVal = true;
                    }
                    else
                    {
                        // No reservation to check out. The request is recorded as an error, and
                        // each environment is handled on its own, either by rechecking a Booked
                        // reservation's preconditioning or by running the environment's end mode
                        // manually.
                        CheckOutException = BIG.Static.Enum.AccessControlException.ReservationNotFound;
                        pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                        for (int i = 0; i < environments.Count; i++)
                        {
                            SelraLio reservationToActivePrecondition = null;
                            // If the Booked reservation that
                            // GetFirstReservationByIDEnvironmentAndState returns for now has
                            // already started preconditioning, its start execution is rechecked
                            // with no delay, and the manual end is skipped for that environment.
                            if (bigQuery.GetFirstReservationByIDEnvironmentAndState(environments[i].ID, DateTime.Now, BIG.Static.Enum.ReservationState.Booked, out reservationToActivePrecondition) && bigQuery.PreconditioningStartedForReservation(reservationToActivePrecondition))
                            {
                                if (bigSrv3 != null)
                                    bigQuery.CheckForPreconditioningExecution(ref bigSrv3, reservationToActivePrecondition, environments[i], 0);
                                else
                                    bigQuery.CheckForPreconditioningExecutionOnReservationEditWithoutBIGSrv3(reservationToActivePrecondition, environments[i], ref ReserverdRequestExecLogic, 0);
                            }
                            else
                            {
                                // The error text names the code or the room and is extended below
                                // with the action chosen for the end mode.
                                if (ReservationCode.Length > 0)
                                    exceptionMessage = "CheckOut: No reservation found for ReservationCode '" + ReservationCode + "'. Try to run preconditioning end manually... ";
                                else
                                    exceptionMessage = "CheckOut: No reservation with state 'Check-In' found for RoomNumber '" + RoomNumber + "'. Try to run preconditioning end manually... ";
                                // Scenario mode raises ScenarioExecutionRequest with the scenario
                                // ID and the server GUID, or an empty string without a server.
                                // With no handler attached, nothing happens.
                                if (environments[i].PreConditioningEnd_Mode == BIG.Static.Enum.PreConditioningMode.ScenarioPreconditioningEnd)
                                {
                                    if (ScenarioExecutionRequest != null)
                                    {
                                        if (bigSrv3 != null)
                                            ScenarioExecutionRequest(environments[i].PreConditioningEnd_IDScenario, bigSrv3.GUID());
                                        else
                                            ScenarioExecutionRequest(environments[i].PreConditioningEnd_IDScenario, "");
                                    }
                                }
                                else
                                {
                                    // The other modes fill commandsToRun with entries of the form
                                    // address value delay, joined by '|', which the loop below
                                    // writes.
                                    string commandsToRun = "";
                                    switch (environments[i].PreConditioningEnd_Mode)
                                    {
                                        case BIG.Static.Enum.PreConditioningMode.FalseKeyReaderActivePreconditioningEnd: // No [valid] card present on Holder (can be an invalid card or no card at all).
                                            exceptionMessage += "Simulate customer card not present in holder!";
                                            List<BIGAddressDB> addresses = null;
                                            // Each holder address yields an entry with value 0 and
                                            // delay a × 10 ms. Two holders give X 0 0|Y 0 10,
                                            // where X and Y are the joined address strings.
                                            if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndDeviceFamily(environments[i].ID, "HolderPID_CardInserted", BIG.Static.Enum.DeviceFamily.AllwaysActiveHolder, out addresses, true))
                                            {
                                                for (int a = 0; a < addresses.Count; a++)
                                                    commandsToRun += (commandsToRun.Length > 0 ? "|" : "") + BIG.Static.BIG.AddressJoin(addresses[a].Address, addresses[a].InstanceGUID) + " 0 " + (a * DEFAULT_REFRESH_DELAY);
                                            }
                                            break;
                                        case BIG.Static.Enum.PreConditioningMode.ThermostatComfortPreconditioningEnd: // Set to "Comfort" the room's thermostat(it will be ignored the thermostat pre / end command management).
                                            exceptionMessage += "Set room's thermostat in Comfort mode!";
                                            // The Comfort, Auto, Economy and Antifreeze modes take
                                            // their command strings from
                                            // GetLogicCommandsForPreConditioningByThermostatMode
                                            // for this environment.
                                            commandsToRun = bigQuery.GetLogicCommandsForPreConditioningByThermostatMode(BIG.Static.Enum.ThermostatMode.Comfort, environments[i].ID);
                                            break;
                                        case BIG.Static.Enum.PreConditioningMode.ThermostatStandbyPreconditioningEnd: // Set to "Standby" the room's thermostat (or set the related WCS MasterFunction, also for OFF mode) - it will be ignored the thermostat pre / end command management.
                                            exceptionMessage += "Set room's thermostat in StandBy mode (or based on related WCS MasterFunction)!";
                                            // Standby mode writes no commands. The looked-up
                                            // device IDs go to UpdateThermostatDevicesOnCheckout,
                                            // and commandsToRun stays empty.
                                            var deviceIDThermostat = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Thermostat, BIG.Static.Enum.ManufacturerSystem.MelvetoPI2_PC, 14451);
                                            var deviceIDOFF = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Thermostat, BIG.Static.Enum.ManufacturerSystem.MelvetoPI2_PC, 14430);
                                            var deviceIDSetRoomTemperature = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Thermostat, BIG.Static.Enum.ManufacturerSystem.MelvetoPI2_PC, 2952);
                                            var deviceIDSetDayProfile = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Thermostat, BIG.Static.Enum.ManufacturerSystem.MelvetoPI2_PC, 21814);
                                            var deviceIDSetFanSpeed = bigQuery.IDKnowDevice("MELVETO", BIG.Static.Enum.DeviceFamily.Thermostat, BIG.Static.Enum.ManufacturerSystem.MelvetoPI2_PC, 2972);
                                            bigQuery.UpdateThermostatDevicesOnCheckout(environments[i].ID, deviceIDThermostat, deviceIDOFF, deviceIDSetRoomTemperature, deviceIDSetDayProfile, deviceIDSetFanSpeed, username);
                                            break;
                                        case BIG.Static.Enum.PreConditioningMode.ThermostatAutoPreconditioningEnd:
                                            exceptionMessage += "Set room's thermostat in Auto mode!";
                                            commandsToRun = bigQuery.GetLogicCommandsForPreConditioningByThermostatMode(BIG.Static.Enum.ThermostatMode.Auto, environments[i].ID);
                                            break;
                                        case BIG.Static.Enum.PreConditioningMode.ThermostatEconomyPreconditioningEnd:
                                            exceptionMessage += "Set room's thermostat in Economy mode!";
                                            commandsToRun = bigQuery.GetLogicCommandsForPreConditioningByThermostatMode(BIG.Static.Enum.ThermostatMode.LowMode, environments[i].ID);
                                            break;
                                        case BIG.Static.Enum.PreConditioningMode.ThermostatAntifreezePreconditioningEnd:
                                            exceptionMessage += "Set room's thermostat in Protection mode!";
                                            commandsToRun = bigQuery.GetLogicCommandsForPreConditioningByThermostatMode(BIG.Static.Enum.ThermostatMode.Antifreeze, environments[i].ID);
                                            break;
                                        case BIG.Static.Enum.PreConditioningMode.CustomPreconditioningEnd:
                                            exceptionMessage += "Run preconditioning end commands!";
                                            // Custom mode uses the environment's stored command
                                            // text, which must follow the same address value delay
                                            // format.
                                            commandsToRun = environments[i].PreConditioningEnd_Commands;
                                            break;
                                    }
                                    // Commands are written only with a server; without one they
                                    // are not queued for the caller.
                                    if (commandsToRun.Length > 0 && bigSrv3 != null)
                                    {
                                        foreach (string commandToRun in commandsToRun.Split('|'))
                                        {
                                            // Each entry splits on spaces into address, value and
                                            // delay. An entry with fewer than three parts throws,
                                            // and the whole checkout ends in the catch.
                                            string[] commandToRunTemp = commandToRun.Split(' ');
                                            string node = null, address = null;
                                            BIG.Static.BIG.AddressSplit(commandToRunTemp[0], out address, out node);
                                            Int64 messageID;
                                            int messageDelay = Convert.ToInt32(commandToRunTemp[2]);
                                            // A failed write is only logged, and the remaining
                                            // commands are still written.
                                            if (!bigSrv3.Write(node, address, commandToRunTemp[1], messageDelay, out messageID, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite))
                                                bigLogger.Log(99, "CheckOut - Error writing " + commandToRunTemp[1] + " on " + node + "_" + address + "!");
                                        }
                                    }
                                }
                                // PRECONDITIONING_IN_PROGRESS is cleared only on this manual-end
                                // path, not when a Booked reservation's preconditioning was
                                // rechecked.
                                bigQuery.ExecuteNonQueryRequest("UPDATE ENVIRONMENT SET PRECONDITIONING_IN_PROGRESS=0 WHERE ID=" + environments[i].ID);
                            }
                        }
                    }
                }
                else
                {
                    CheckOutException = BIG.Static.Enum.AccessControlException.EnvironmentNotFound;
                    pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                    exceptionMessage = "CheckOut: Room not found for RoomNumber '" + RoomNumber + "'.";
                }
                pmsClientAction.ResultDescription = exceptionMessage;
                pmsClientAction.SaveChanges(PMS_USERNAME);
                // Reached on every path that completes the try, so the method returns true even
                // when the room or the reservation is not found. Callers tell the outcomes apart
                // through CheckOutException or the saved action result.
                retVal = true;
            }
            catch (Exception ex)
            {
                // The only way retVal stays false; the error text reaches the raw request row in
                // finally.
                exceptionMessage = ex.Message;
                if (bigLogger != null)
                    bigLogger.Log(99, "CheckOut -Exception " + ex.Message);
            }
            finally
            {
                bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='" + Conversion.StrToSQL(exceptionMessage) + "' WHERE ID=" + IDRawRequest.ToString() + ";");
            }
            return retVal;
        }



        /// <summary>
        /// Checkin customer where found room number, state is Already in Hotel and reservation state is Booked (if doesn't eist a reservation is created).
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="CustomerSurname">The customer surname.</param>
        /// <param name="CustomerName">The customer name.</param>
        /// <param name="ArrivalDate">The arrival date (from default hour <seealso cref="defaultArrivalTime"/>).</param>
        /// <param name="DepartureDate">The departure date (to default hour <seealso cref="defaultDepartureTime"/>).</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="IDTimeSlot">Time slot to associate to card (by default always valid).</param>
        /// <param name="CustomerMailWork">The customer email address.</param>
        /// <param name="PmsKind">The Pms kind.</param>
        /// <returns></returns>
        protected bool CheckIn(int IDRawRequest, string WorkStation, string RoomNumber, string CustomerSurname, string CustomerName, string ArrivalDate, string DepartureDate, string ReservationCode = "", int IDTimeSlot = 1, string CustomerMailWork = "", BIG.Static.Enum.PMS PmsKind = BIG.Static.Enum.PMS.NoPMS, string Assignment = "", int IDCompany = 0, int NumberOfSeat = 0)
        {
            // The CheckIn overloads take CustomerName before CustomerSurname, the reverse of
            // CreateReservation. This wrapper keeps both names in the right slots and passes empty
            // title, city and code.
            bool retVal = false;
            try
            {
                // Dates are parsed as in CreateReservation, and a MinValue result rejects the
                // request.
                DateTime arrivalDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ArrivalDate + " " + defaultArrivalTime);
                DateTime departureDate = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(DepartureDate + " " + defaultDepartureTime);
                if (arrivalDate > DateTime.MinValue && departureDate > DateTime.MinValue)
                    retVal = CheckIn(IDRawRequest, WorkStation, RoomNumber, "", CustomerName, CustomerSurname, "", "", arrivalDate, departureDate, ReservationCode, IDTimeSlot, CustomerMailWork, PmsKind, Assignment, IDCompany, NumberOfSeat);
                else
                {
                    // Closes the raw request here because the DateTime overload is skipped; the
                    // error is recorded with LogicToPMS_CustomerCheckIn.
                    string exceptionMessage = "CheckIn: arrival date [" + ArrivalDate + "] or departure date [" + DepartureDate + "] not valid.";
                    bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='" + Conversion.StrToSQL(exceptionMessage) + "' WHERE ID=" + IDRawRequest.ToString() + ";");
                    (new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { ActionKind = BIG.Static.Enum.PMSAction.LogicToPMS_CustomerCheckIn, IDWorkstation = workstation.ID, PMSWorkstation = WorkStation, ResultCode = BIG.Static.Enum.PMSResult.Error, ResultDescription = exceptionMessage, TimeStamp = DateTime.Now }).SaveChanges(PMS_USERNAME);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(99, GetType().Name, "CheckIn", ex.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Checkin customer where found room number, state is Already in Hotel and reservation state is Booked (if doesn't exist a reservation is created).
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="CustomerTitle">The customer title.</param>
        /// <param name="CustomerName">The customer name.</param>
        /// <param name="CustomerSurname">The customer surname.</param>
        /// <param name="CustomerCity">The customer city.</param>
        /// <param name="CustomerCode">The customer code.</param>
        /// <param name="ArrivalDate">The arrival date (from default hour <seealso cref="defaultArrivalTime"/>).</param>
        /// <param name="DepartureDate">The departure date (to default hour <seealso cref="defaultDepartureTime"/>).</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="IDTimeSlot">Time slot to associate to card (by default always valid).</param>
        /// <param name="CustomerMailWork">The customer email address.</param>
        /// <param name="PmsKind">The pms kind.</param>
        /// <returns></returns>
        protected bool CheckIn(int IDRawRequest, string WorkStation, string RoomNumber, string CustomerTitle, string CustomerName, string CustomerSurname, string CustomerCity, string CustomerCode, DateTime ArrivalDate, DateTime DepartureDate, string ReservationCode = "", int IDTimeSlot = 1, string CustomerMailWork = "", BIG.Static.Enum.PMS PmsKind = BIG.Static.Enum.PMS.NoPMS, string Assignment = "", int IDCompany = 0, int NumberOfSeat = 0, string CustomerMailPersonal = "")
        {
            // Throwaway lists; callers without a server that need the queued messages use the ref
            // overload.
            List<string> reserverdRequestExecLogic = new List<string>();
            bool reserverdDBBIGLogicRequest;
            List<string> reservedDBAccessControlDataUpdated = new List<string>();
            List<string> reservedAccessControlFailedOperationInserted = new List<string>();
            return CheckIn(IDRawRequest, WorkStation, RoomNumber, CustomerTitle, CustomerName, CustomerSurname, CustomerCity, CustomerCode, ArrivalDate, DepartureDate, ref reserverdRequestExecLogic, out reserverdDBBIGLogicRequest, ref reservedDBAccessControlDataUpdated, ref reservedAccessControlFailedOperationInserted, ReservationCode, IDTimeSlot, CustomerMailWork, PmsKind, Assignment, IDCompany, NumberOfSeat, CustomerMailPersonal);
        }


        /// <summary>
        /// Checkin customer where found room number, state is Already in Hotel and reservation state is Booked (if doesn't exist a reservation is created).
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="RoomNumber">The room number.</param>
        /// <param name="CustomerTitle">The customer title.</param>
        /// <param name="CustomerName">The customer name.</param>
        /// <param name="CustomerSurname">The customer surname.</param>
        /// <param name="CustomerCity">The customer city.</param>
        /// <param name="CustomerCode">The customer code.</param>
        /// <param name="ArrivalDate">The arrival date (from default hour <seealso cref="defaultArrivalTime"/>).</param>
        /// <param name="DepartureDate">The departure date (to default hour <seealso cref="defaultDepartureTime"/>).</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="IDTimeSlot">Time slot to associate to card (by default always valid).</param>
        /// <param name="CustomerMailWork">The customer email address.</param>
        /// <param name="PmsKind">The pms kind.</param>
        /// <returns></returns>
        protected bool CheckIn(int IDRawRequest, string WorkStation, string RoomNumber, string CustomerTitle, string CustomerName, string CustomerSurname, string CustomerCity, string CustomerCode, DateTime ArrivalDate, DateTime DepartureDate, ref List<string> ReserverdRequestExecLogic, out bool ReserverdDBBIGLogicRequest, ref List<string> ReservedDBAccessControlDataUpdated, ref List<string> ReservedAccessControlFailedOperationInserted, string ReservationCode = "", int IDTimeSlot = 1, string CustomerMailWork = "", BIG.Static.Enum.PMS PmsKind = BIG.Static.Enum.PMS.NoPMS, string Assignment = "", int IDCompany = 0, int NumberOfSeat = 0, string CustomerMailPersonal = "")
        {
            // Same time normalisation as in ChangeRoom: with ignorePMSTime, a MinValue argument
            // becomes day one at the default time. Unless that default is 00:00, the MinValue
            // fills from the coded reservation below then do not apply.
            if (ignorePMSTime)
            {
                ArrivalDate = new DateTime(ArrivalDate.Year, ArrivalDate.Month, ArrivalDate.Day, Convert.ToInt32(defaultArrivalTime.Split(':')[0]), Convert.ToInt32(defaultArrivalTime.Split(':')[1]), 0);
                DepartureDate = new DateTime(DepartureDate.Year, DepartureDate.Month, DepartureDate.Day, Convert.ToInt32(defaultDepartureTime.Split(':')[0]), Convert.ToInt32(defaultDepartureTime.Split(':')[1]), 0);
            }

            bool retVal = false;
            string exceptionMessage = "";
            ReserverdDBBIGLogicRequest = false;
            try
            {
                string username = PMS_USERNAME;
                if (WorkStation.Length > 0)
                    username += "_" + WorkStation;

                BIGPMSClientActionDB pmsClientAction = new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                pmsClientAction.ActionKind = BIG.Static.Enum.PMSAction.LogicToPMS_CustomerCheckIn;
                pmsClientAction.IDWorkstation = workstation.ID;
                pmsClientAction.PMSWorkstation = WorkStation;
                pmsClientAction.TimeStamp = DateTime.Now;
                // newMaxConnectionAvailable stays 0 unless the PMS is ISO, and it is written to
                // every card of the checked-in reservations. For a non-ISO check-in, a card with
                // MaxConnection 2 is therefore reset to 0.
                int newMaxConnectionAvailable = 0;
                // For ISO, RoomNumber carries the connection count, for example 4, and the room is
                // taken from the ISODefaultNetworkEnvironment setting. An empty setting with no
                // code fails the mandatory check, and non-numeric text throws into the catch.
                if (PmsKind == BIG.Static.Enum.PMS.ISO)
                {
                    newMaxConnectionAvailable = Convert.ToInt32(RoomNumber);
                    RoomNumber = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "ISODefaultNetworkEnvironment", "VALUE", "", true);
                }

                // Find or create customer
                if (ReservationCode.Length > 0 || RoomNumber.Length > 0)
                {
                    // Holds the lookup result as it stands: true when reservations were found by
                    // code.
                    bool exceptionNoReservationFound = false;
                    List<SelraLio> reservations = null;
                    if (ReservationCode.Length > 0)
                        exceptionNoReservationFound = bigQuery.GetReservationByReservationCode(ReservationCode, out reservations);
                    if (exceptionNoReservationFound)
                    {
                        // Gaps in the request are filled from the first coded reservation: room,
                        // arrival and departure.
                        if (RoomNumber.Length == 0)
                            RoomNumber = reservations[0].NRoom; // We need the RoomNumber for environment check below.
                        if (ArrivalDate == DateTime.MinValue)
                            ArrivalDate = reservations[0].ArrivalDate;
                        if (DepartureDate == DateTime.MinValue)
                            DepartureDate = reservations[0].DepartureDate;

                        // Name edits go to the customer of the first coded reservation.
                        // CustomerMailPersonal is stored in EmailWork here, while the main
                        // customer block below writes it to EmailPersonal.
                        if (CustomerSurname != "" || CustomerName != "" || CustomerMailPersonal != "")
                        {
                            BIGCustomerStaffDB customerStaff = null;
                            if (bigQuery.GetCustomerStaffByID(reservations[0].IDCustomer, out customerStaff, false))
                            {
                                customerStaff.Surname = CustomerSurname != "" ? CustomerSurname : customerStaff.Surname;
                                customerStaff.Name = CustomerName != "" ? CustomerName : customerStaff.Name;
                                customerStaff.EmailWork = CustomerMailPersonal != "" ? CustomerMailPersonal : customerStaff.EmailWork;
                                customerStaff.SaveChanges(username);
                            }
                        }

                    }


                    // Rooms are matched on N_ROOM within the configured instance GUIDs; no match
                    // fails the request with a room-not-found error.
                    string whereClause = "N_ROOM ='" + Conversion.StrToSQL(RoomNumber) + "'";
                    if (pmsInstanceGUIDs.Length > 0)
                        whereClause += " AND INSTANCEGUID IN ('" + pmsInstanceGUIDs + "')";
                    List<BIGEnvironmentDB> environments = null;
                    if (bigQuery.GetEnvironmentsByWhereClause(whereClause, out environments))
                    {
                        // Customers are matched by code, then by surname, name and city. When no
                        // names were given, the customer of the first coded reservation is used;
                        // otherwise a new Estate customer is made.
                        BIGCustomerStaffDB currentCustomer = null;
                        if (CustomerCode.Length > 0)
                            bigQuery.GetCustomerStaffByCustomerCode(CustomerCode, out currentCustomer);
                        if (currentCustomer == null)
                            bigQuery.GetCustomerStaffByNameAndCity(CustomerSurname, CustomerName, CustomerCity, out currentCustomer);
                        if (currentCustomer == null && CustomerSurname == "" && CustomerName == "" && reservations != null && reservations.Count > 0)
                            bigQuery.GetCustomerStaffByID(reservations[0].IDCustomer, out currentCustomer, false);
                        if (currentCustomer == null)
                        {
                            bigLogger.Log(99, "PMSInterface - CheckIn: customer '" + CustomerSurname + " " + CustomerName + "' (customer code " + CustomerCode + ") not found: create new customer!");
                            currentCustomer = new BIGCustomerStaffDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                            currentCustomer.IDType = (int)BIG.Static.Enum.CustomerStaffTypeID.Estate;
                        }

                        // The customer is set to AlreadyInHotel, and only non-empty or non-zero
                        // arguments overwrite stored fields, so a check-in without a title keeps
                        // the stored title.
                        currentCustomer.State = BIG.Static.Enum.CustomerStaffState.AlreadyInHotel;
                        if (CustomerTitle != "")
                            currentCustomer.Title = CustomerTitle;
                        if (CustomerSurname != "")
                            currentCustomer.Surname = CustomerSurname;
                        if (CustomerName != "")
                            currentCustomer.Name = CustomerName;
                        if (CustomerCity != "")
                            currentCustomer.City = CustomerCity;
                        if (CustomerCode != "")
                            currentCustomer.CustomerCode = CustomerCode;
                        if (CustomerMailWork != "")
                            currentCustomer.EmailWork = CustomerMailWork;
                        if (Assignment != "")
                            currentCustomer.Assignment = Assignment;
                        if (IDCompany != 0)
                            currentCustomer.IDCompany = IDCompany;
                        if (NumberOfSeat != 0)
                            currentCustomer.SeatsNumber = NumberOfSeat;
                        if (CustomerMailPersonal != "")
                            currentCustomer.EmailPersonal = CustomerMailPersonal;
                        // Saved before the reservation work, so that currentCustomer.ID can be
                        // copied into new and updated reservations.
                        currentCustomer.SaveChanges(username);

                        // This update runs only when the request gave a seat count: with
                        // IDCompany 0 the "IDCOMPANY > 0" test matches no row. With a company,
                        // every customer of that company gets this request's NumberOfSeat.
                        if (NumberOfSeat != 0)
                            bigQuery.ExecuteNonQueryRequest(string.Concat("UPDATE CUSTOMERS_STAFF SET SEATSNUMBER = ", NumberOfSeat, " WHERE IDCOMPANY > 0 AND IDCOMPANY = ", IDCompany));

                        if (bigSrv3 != null)
                        {
                            // A customer-level refresh goes out, or is queued, before any
                            // reservation is touched.
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, bigSrv3.MachineName, true, currentCustomer.ID, false, 0, false, 0, 0), 0, "XML", out messageID, BIGServer3.Priority.prLow);
                        }
                        else
                            ReservedDBAccessControlDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, "", true, currentCustomer.ID, false, 0, false, 0, 0));

                        // Card expiry uses the later of the customer's stored maximum departure
                        // and this request's departure. A stored maximum on the 10th and a request
                        // departing on the 8th give an expiry on the 10th.
                        DateTime maxDepartureDate = bigQuery.GetMaxDepartureDateByIDCustomer(currentCustomer.ID);
                        if (maxDepartureDate.CompareTo(DepartureDate) < 0)
                            maxDepartureDate = DepartureDate;

                        // Each matched environment gets a reservation and is checked in. The
                        // reservations list is shared across environments and grows as
                        // reservations are created.
                        for (int environmentIndex = 0; environmentIndex < environments.Count; environmentIndex++)
                        {
                            // Check on reservations array because in this method are eventually created as needed.
                            if (reservations == null || reservations.Count() == 0)
                            {
                                // Room lookups run only while the list is empty, which happens
                                // only on the first environment pass. The fallback looks for a
                                // CheckIn reservation in the room arriving on the same day when
                                // ignorePMSTime is set, or at exactly ArrivalDate otherwise.
                                if (!bigQuery.GetReservationByRoomNumberAndDate(RoomNumber, ArrivalDate, DepartureDate, ignorePMSTime, out reservations))
                                {
                                    // If the case that room is take over bigserver: one reservation for past day (so not in listed by GetReservationByRoomNumberAndDate with ignorePMSTime=true).
                                    string whereClauseReservation = "";
                                    if (ignorePMSTime)
                                        whereClauseReservation = " AND CONVERT(VARCHAR, DATE_ARRIVAL, 112)='" + ArrivalDate.ToString("yyyyMMdd") + "'";
                                    else
                                        whereClauseReservation = " AND DATE_ARRIVAL=" + Conversion.DateTimeToSQL(ArrivalDate);
                                    bigQuery.GetReservationByWhereClause("ENVIRONMENT.N_ROOM='" + BIG.Static.Conversion.StrToSQL(RoomNumber) + "' AND STATE='" + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.CheckIn) + "'" + whereClauseReservation, out reservations);
                                }
                            }
                            if (reservations == null || reservations.Count == 0)
                            {
                                // No reservation at all: a Booked one is created for this
                                // environment, its start and end logics are built and its start
                                // execution checked. It is then added to the list, so the loop
                                // below checks it in.
                                SelraLio reservation = new SelraLio(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                reservation.ArrivalDate = ArrivalDate;
                                reservation.DepartureDate = DepartureDate;
                                reservation.IDCustomer = currentCustomer.ID;
                                reservation.IDEnvironment = environments[environmentIndex].ID;
                                reservation.ReservationCode = ReservationCode;
                                reservation.State = BIG.Static.Enum.ReservationState.Booked;
                                reservation.AutoCheckIn = autoCheckInOnReservation;
                                reservation.AutoCheckOut = autoCheckOutOnReservation;
                                if (bigSrv3 != null)
                                {
                                    reservation.SaveChanges(username, ref bigSrv3);

                                    bigQuery.UpdatePreConditioningLogics(username, environments[environmentIndex], reservation.ID);
                                    bigQuery.UpdatePreConditioningEndLogics(username, environments[environmentIndex], reservation.ID);
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out messageID, BIGServer3.Priority.prLow, "22222222-2222-2222-2222-222222222222");
                                    bigQuery.CheckForPreconditioningExecution(ref bigSrv3, reservation.ID, DEFAULT_REFRESH_DELAY);
                                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, bigSrv3.MachineName, false, 0, true, reservation.ID, false, 0, 0), 0, "XML", out messageID, BIGServer3.Priority.prLow);
                                }
                                else
                                {
                                    reservation.SaveChanges(username);
                                    ReserverdDBBIGLogicRequest = true;

                                    bigQuery.UpdatePreConditioningLogics(username, environments[environmentIndex], reservation.ID);
                                    bigQuery.UpdatePreConditioningEndLogics(username, environments[environmentIndex], reservation.ID);
                                    bigQuery.CheckForPreconditioningExecutionOnReservationEditWithoutBIGSrv3(reservation.ID, ref ReserverdRequestExecLogic, DEFAULT_REFRESH_DELAY);
                                    ReservedDBAccessControlDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, "", false, 0, true, reservation.ID, false, 0, 0));
                                }

                                // "Reload" current reservation data
                                if (reservations == null)
                                    reservations = new List<SelraLio>();
                                reservations.Add(reservation);
                            }
                            else
                            {
                                // Reservations exist, but none for this environment, so another
                                // Booked reservation is created for it, with dates copied only
                                // when they are not MinValue. Unlike the branch above, the
                                // automatic check-in and check-out flags are not set on it.
                                bool reservationsFound = false;
                                for (int i = 0; i < reservations.Count; i++)
                                    reservationsFound = reservationsFound || reservations[i].IDEnvironment == environments[environmentIndex].ID;

                                if (!reservationsFound)
                                {
                                    SelraLio reservation = new SelraLio(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                                    if (ArrivalDate != DateTime.MinValue)
                                        reservation.ArrivalDate = ArrivalDate;
                                    if (DepartureDate != DateTime.MinValue)
                                        reservation.DepartureDate = DepartureDate;
                                    reservation.IDCustomer = currentCustomer.ID;
                                    reservation.IDEnvironment = environments[environmentIndex].ID;
                                    reservation.ReservationCode = ReservationCode;
                                    reservation.State = BIG.Static.Enum.ReservationState.Booked;
                                    reservation.SaveChanges(username, ref bigSrv3);

                                    bigQuery.UpdatePreConditioningLogics(username, environments[environmentIndex], reservation.ID);
                                    bigQuery.UpdatePreConditioningEndLogics(username, environments[environmentIndex], reservation.ID);
                                    if (bigSrv3 != null)
                                    {
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out messageID, BIGServer3.Priority.prLow, "22222222-2222-2222-2222-222222222222");
                                        bigQuery.CheckForPreconditioningExecution(ref bigSrv3, reservation.ID, DEFAULT_REFRESH_DELAY);
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, bigSrv3.MachineName, false, 0, true, reservation.ID, false, 0, 0), 0, "XML", out messageID, BIGServer3.Priority.prLow);
                                    }
                                    else
                                    {
                                        ReserverdDBBIGLogicRequest = true;
                                        bigQuery.CheckForPreconditioningExecutionOnReservationEditWithoutBIGSrv3(reservation.ID, ref ReserverdRequestExecLogic, DEFAULT_REFRESH_DELAY);
                                        ReservedDBAccessControlDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, "", false, 0, true, reservation.ID, false, 0, 0));
                                    }

                                    if (reservations == null)
                                        reservations = new List<SelraLio>();
                                    reservations.Add(reservation);
                                }
                            }

                            if (reservations != null && reservations.Count > 0)
                            {
                                List<string> failedAccessPlatesForRemoval = new List<string>();
                                for (int reservationIndex = 0; reservationIndex < reservations.Count; reservationIndex++)
                                {
                                    // Only reservations of the current environment are updated in
                                    // this pass; dates, customer and the CheckIn state come from
                                    // the request.
                                    if (reservations[reservationIndex].IDEnvironment == environments[environmentIndex].ID)
                                    {
                                        reservations[reservationIndex].ArrivalDate = ArrivalDate;
                                        reservations[reservationIndex].DepartureDate = DepartureDate;
                                        reservations[reservationIndex].IDCustomer = currentCustomer.ID;
                                        // A code given in the request is written onto the
                                        // reservation. Without one, the reservation's own code is
                                        // adopted for the rest of the call, including the
                                        // first-card creation below.
                                        if (ReservationCode.Length > 0)
                                            reservations[reservationIndex].ReservationCode = ReservationCode;
                                        else
                                            ReservationCode = reservations[reservationIndex].ReservationCode;
                                        reservations[reservationIndex].State = BIG.Static.Enum.ReservationState.CheckIn;
                                        reservations[reservationIndex].SaveChanges(username);
                                        if (bigSrv3 != null)
                                        {
                                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, bigSrv3.MachineName, false, 0, true, reservations[reservationIndex].ID, false, 0, 0), (reservationIndex * DEFAULT_REFRESH_DELAY), "XML", out messageID, BIGServer3.Priority.prLow);
                                        }
                                        else
                                            ReservedDBAccessControlDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, "", false, 0, true, reservations[reservationIndex].ID, false, 0, 0));

                                        // Update card link
                                        List<BIGCardDB> cards = new List<BIGCardDB>();
                                        // Existing cards are brought in line with the request; a
                                        // reservation without cards may get a first card instead.
                                        if (bigQuery.GetCardsByIDReservation(reservations[reservationIndex].ID, out cards))
                                        {
                                            for (int cardIndex = 0; cardIndex < cards.Count; cardIndex++)
                                            {
                                                // A changed connection count is saved, and the card
                                                // is rewritten to the transponders of each valid
                                                // card-environment. Failed writes are gathered in
                                                // failedAccessPlatesForRemoval.
                                                if (cards[cardIndex].MaxConnection.CompareTo(newMaxConnectionAvailable) != 0)
                                                {
                                                    cards[cardIndex].MaxConnection = newMaxConnectionAvailable;
                                                    cards[cardIndex].SaveChanges(username);
                                                    List<BIGCardEnvironmentDB> cardEnvironments = null;
                                                    if (bigQuery.GetCardEnvironmentByIDCard(cards[cardIndex].ID, out cardEnvironments))
                                                    {
                                                        for (int i = 0; i < cardEnvironments.Count; i++)
                                                        {
                                                            BIGCardEnvironmentDB cardEnvironment = cardEnvironments[i];
                                                            if (cardEnvironment.IsValid)
                                                                bigQuery.AccessControl_WriteCardToEnvironmentTransponders(username, cards[cardIndex], cardEnvironment, BIG.Static.Enum.FailedBusOperation_Priority.Low, ref failedAccessPlatesForRemoval);
                                                        }
                                                    }
                                                }

                                                // A changed expiry is saved, announced with a
                                                // cardIndex × 10 ms delay and rewritten.
                                                // VingCard-family cards go through a PMS client
                                                // write request, which needs a workstation and a
                                                // server; other real systems are written straight to
                                                // the transponders. Undefined and None systems get
                                                // no rewrite.
                                                if (cards[cardIndex].ExpirationDate.CompareTo(maxDepartureDate) != 0)
                                                {
                                                    cards[cardIndex].ExpirationDate = maxDepartureDate;
                                                    cards[cardIndex].SaveChanges(username);
                                                    if (bigSrv3 != null)
                                                    {
                                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, bigSrv3.MachineName, false, 0, false, 0, true, cards[cardIndex].ID, 0), (cardIndex * DEFAULT_REFRESH_DELAY), "XML", out messageID, BIGServer3.Priority.prLow);
                                                    }
                                                    else
                                                        ReservedDBAccessControlDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, "", false, 0, false, 0, true, cards[cardIndex].ID, 0));
                                                    if (cards[cardIndex].ManufacturerSystem != BIG.Static.Enum.ManufacturerSystem.Undefined && cards[cardIndex].ManufacturerSystem != BIG.Static.Enum.ManufacturerSystem.None)
                                                    {
                                                        BIGCardDB currentCard = cards[cardIndex];
                                                        if (currentCard.ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.VingCard || currentCard.ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.VingCard_TRACK || currentCard.ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.VingCard_NEW)
                                                        {
                                                            if (WorkStation.Length > 0)
                                                            {
                                                                if (bigSrv3 != null)
                                                                    Static.AccessControl.RequestToClientsPMS(true, username, WorkStation, true, BIG.Static.Enum.PMSAction.LogicToPMS_CardWrite, cards[cardIndex].ID, ref bigLogger, ref bigQuery, ref bigSrv3);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            List<BIGCardEnvironmentDB> cardEnvironments = null;
                                                            if (bigQuery.GetCardEnvironmentByIDCard(cards[cardIndex].ID, out cardEnvironments))
                                                            {
                                                                for (int i = 0; i < cardEnvironments.Count; i++)
                                                                {
                                                                    BIGCardEnvironmentDB cardEnvironment = cardEnvironments[i];
                                                                    if (cardEnvironment.IsValid)
                                                                        bigQuery.AccessControl_WriteCardToEnvironmentTransponders(username, currentCard, cardEnvironment, BIG.Static.Enum.FailedBusOperation_Priority.Low, ref failedAccessPlatesForRemoval);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // When the expiry already matches, a card that is
                                                    // still NotWritten is granted all its access.
                                                    if (cards[cardIndex].State == BIG.Static.Enum.CardState.NotWritten)
                                                    {
                                                        BIGCardDB currentCard = cards[cardIndex];
                                                        if (bigSrv3 != null)
                                                            Static.AccessControl.AllowAllAccessToCard(WorkStation, WorkStation, false, ref currentCard, ref bigLogger, ref bigQuery, ref bigSrv3, true, false);
                                                        else
                                                            Static.AccessControl.AllowAllAccessToCardWithoutBIGSrv3(WorkStation, WorkStation, false, ref currentCard, ref bigLogger, ref bigQuery, ref ReservedAccessControlFailedOperationInserted, true, false);
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Create first customer's card
                                            if (autoCreateFirstCard == BIG.Static.Enum.PMSAction.LogicToPMS_CustomerCheckIn)
                                            {
                                                BIGCardDB createdCard;
                                                // A first card is made only when autoCreateFirstCard
                                                // equals LogicToPMS_CustomerCheckIn, using the
                                                // reservation's saved dates, the request time slot,
                                                // one card and the ISO count. AddCardToReservation
                                                // replaces its ref list at its start, so
                                                // failedAccessPlatesForRemoval then holds only that
                                                // call's entries. It also marks the raw request row
                                                // handled before this method does.
                                                AddCardToReservation(IDRawRequest, WorkStation, ReservationCode, ref failedAccessPlatesForRemoval, out createdCard, reservations[reservationIndex].ArrivalDate, reservations[reservationIndex].DepartureDate, IDTimeSlot, 1, "", RoomNumber, newMaxConnectionAvailable, CustomerMailWork);
                                                // A null card means neither a clone nor a new card
                                                // came out of AddCardToReservation; this is logged,
                                                // and the check-in still succeeds.
                                                if (createdCard == null)
                                                {
                                                    bigLogger.Log(99, "PMSInterface Checkin ---- ATTENTION: No card created even if Create first card is set to CHECKIN Options");
                                                }

												if (createdCard != null)
                                                {
                                                    // The write-key log line is written only for non-ISO
                                                    // PMS kinds.
                                                    if (PmsKind != BIG.Static.Enum.PMS.ISO && createdCard != null)
                                                        bigLogger.Log(1, ": RequestToClientsPMS to WorkStation " + WorkStation + ", command: WriteKey, key: " + createdCard.ID.ToString());

                                                    if (bigSrv3 != null)
                                                    {
                                                        // Announces the new card to other instances, or
                                                        // queues the message for the caller.
                                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, bigSrv3.MachineName, false, 0, false, 0, true, createdCard.ID, 0), 0, "XML", out messageID, BIGServer3.Priority.prLow);
                                                    }
                                                    else
                                                        ReservedDBAccessControlDataUpdated.Add(BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(username, "", false, 0, false, 0, true, createdCard.ID, 0));
                                                }
                                            }
                                        }
                                    }

                                    // Send notification
                                    if (sendNotifyToCustomer == BIG.Static.Enum.PMSAction.LogicToPMS_CustomerCheckIn)
                                    {
                                        // Notification sits outside the environment test, so every
                                        // reservation in the list is handled on each environment
                                        // pass; with two environments, the first one's
                                        // reservations are notified again on the second pass. The
                                        // reservation's first card is used.
                                        BIGCustomerStaffDB customerStaff = null;
                                        if (bigQuery.GetCustomerStaffByID(reservations[reservationIndex].IDCustomer, out customerStaff, false))
                                        {
                                            List<BIGCardDB> cards = null;
                                            if (bigQuery.GetCardsByIDReservation(reservations[reservationIndex].ID, out cards) && cards.Count > 0)
                                                bigQuery.SendNotificationToCustomer(ref bigSrv3, customerStaff, cards[0]);
                                        }
                                        else
                                        {
                                            bigLogger.Log(99, ": Found no customers with id " + reservations[reservationIndex].IDCustomer.ToString() + " so the notify will not be sent");
                                        }
                                    }
                                }
                                // Failed operations of this environment pass are announced with i
                                // × 10 ms spacing, or handed to the caller.
                                if (bigSrv3 != null)
                                {
                                    for (int i = 0; i < failedAccessPlatesForRemoval.Count; i++)
                                    {
                                        bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", failedAccessPlatesForRemoval[i], (i * DEFAULT_REFRESH_DELAY), "STRING", out messageID, BIGServer3.Priority.prLow, "22222222-2222-2222-2222-222222222222");
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < failedAccessPlatesForRemoval.Count; i++)
                                    {
                                        ReservedAccessControlFailedOperationInserted.Add(failedAccessPlatesForRemoval[i]);
                                    }
                                }

                                // Success is set per environment pass, so with several
                                // environments the last pass decides the result.
                                exceptionMessage = "";
                                retVal = true;
                                pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.OK;
                            }
                            else
                            {
                                // Reached when neither lookup nor creation left any reservation in
                                // the list.
                                pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                                exceptionMessage = "CheckIn: No reservation found for reservation code '" + ReservationCode + "' or room number '" + RoomNumber + "'.";
                                bigLogger.Log(99, "CheckIn: No reservation found for reservation code '" + ReservationCode + "' or room number '" + RoomNumber + "'.");
                            }
                        }
                    }
                    else
                    {
                        pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                        exceptionMessage = "CheckIn: room number '" + RoomNumber + "' not found.";
                        bigLogger.Log(99, "CheckIn: room number '" + RoomNumber + "' not found.");
                    }
                }
                else
                {
                    pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                    // Reached only when both ReservationCode and RoomNumber are empty, after the
                    // ISO substitution.
                    exceptionMessage = "CheckIn: missing mandatory parameter (RoomNumber or CustomerSurname or ArrivalDate or DepartureDate).";
                    bigLogger.Log(99, "CheckIn: missing mandatory parameter (RoomNumber or CustomerSurname or ArrivalDate or DepartureDate).");
                }
                pmsClientAction.ResultDescription = exceptionMessage;
                pmsClientAction.SaveChanges(PMS_USERNAME);
            }
            catch (Exception ex)
            {
                // Both the message and the stack trace are logged at level 10; the message also
                // becomes the raw request error text.
                exceptionMessage = ex.Message;
                bigLogger.Log(10, "CheckIn: error" + ex.Message);
                bigLogger.Log(10, "CheckIn: error" + ex.StackTrace);
            }
            finally
            {
                // The raw request row is marked handled on every path.
                bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='" + Conversion.StrToSQL(exceptionMessage) + "' WHERE ID=" + IDRawRequest.ToString() + ";");
            }
            return retVal;
        }



        /// <summary>
        /// Add plate access to reservation cards.
        /// <para>The command will search only for 'Plate' cards (so only for reservation that have plate card).</para>
        /// </summary>
        /// <param name="Workstation">The PMS customer provided workstation.</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="PlateNumber">The plate number.</param>
        /// <param name="Username">Username for log and refresh messages.</param>
        /// <returns></returns>
        protected bool AddCardPlateToReservation(string Workstation, string ReservationCode, string PlateNumber, string Username, string FIAS_AccessCommonIDs = "")
        {
            // Creates one Plate card per reservation of the code and returns true when at least
            // one was saved. No raw request row is touched, and exceptions are swallowed.
            bool retVal = false;
            try
            {

                List<SelraLio> reservations = null;
                BIGCardDB card = null;
                BIG.Static.Enum.AccessControlException createCardException = BIG.Static.Enum.AccessControlException.None;
                // A failed card creation skips that reservation; the exception value from
                // AccessControl_CreateNewCard is not inspected.
                if (bigQuery.GetReservationByReservationCode(ReservationCode, out reservations))
                {
                    foreach (var reservation in reservations)
                    {
                        // No card created before
                        if (bigQuery.AccessControl_CreateNewCard("Oracle", Workstation, reservation.IDCustomer, reservation.ID, out card, out createCardException, BIG.Static.Enum.CardKind.Plate))
                        {
                            card.CardCode = PlateNumber;
                            card.State = BIG.Static.Enum.CardState.NotWritten;
                            card.ManufacturerSystem = BIG.Static.Enum.ManufacturerSystem.Unknown; // Set an undefinito manufactore system to avoid write operation

                            // retVal turns true as soon as any plate card saves, and later
                            // failures do not reset it.
                            if (card.SaveChanges(Username))
                            {
                                retVal = true;
                                // FIAS_AccessCommonIDs is a flag string: a '1' at position i
                                // grants the environment whose ORACLE_ACCESS_COMMON_ID equals i,
                                // so 0101 looks up IDs 1 and 3.
                                if (FIAS_AccessCommonIDs != "")
                                {
                                    for (int i = 0; i < FIAS_AccessCommonIDs.Length; i++)
                                    {
                                        if (FIAS_AccessCommonIDs[i] == '1')
                                        {
                                            bigLogger.Log(1, "AddCardPlateToReservation add access common from Oracle to new card ");
                                            BIG.Static.Enum.ManufacturerSystem CommonAccessControlManufacturerSystem = card.ManufacturerSystem;
                                            bool cardToUpdateAddedCommonAccessesAllowed = false;

                                            List<BIGEnvironmentDB> environments = null;
                                            if (bigQuery.GetEnvironmentsByWhereClause("ORACLE_ACCESS_COMMON_ID = " + i.ToString(), out environments))
                                            {
                                                // Only the first environment with that ID is checked
                                                // and granted.
                                                var accessControlManufacturerSystem = bigQuery.GetAccessManufacturerSystemByEnvironmentID(environments[0].ID);
                                                if (accessControlManufacturerSystem != BIG.Static.Enum.ManufacturerSystem.None)
                                                {
                                                    // These breaks leave the loop over flag positions. A
                                                    // CEA environment or an incompatible one stops the
                                                    // scan, so later positions are not examined: with
                                                    // 0110 and an incompatible ID 1, ID 2 is never
                                                    // tried.
                                                    if (accessControlManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.CEA)
                                                    {
                                                        cardToUpdateAddedCommonAccessesAllowed = false;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // Two checks must both hold: the card's system must
                                                        // be compatible with the environment's system, and
                                                        // that system with the Plate card kind. If the
                                                        // reference system is None, the first environment
                                                        // only seeds it, and the flag stays false, which
                                                        // also ends the scan.
                                                        if (CommonAccessControlManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.None)
                                                            CommonAccessControlManufacturerSystem = accessControlManufacturerSystem;
                                                        else
                                                            cardToUpdateAddedCommonAccessesAllowed = (BIG.Static.AccessControl.ManufacturerSystemsCompatible(CommonAccessControlManufacturerSystem, accessControlManufacturerSystem) && BIG.Static.AccessControl.ManufacturerSystemsCardKindCompatible(accessControlManufacturerSystem, card.CardKind));
                                                    }

                                                    if (!cardToUpdateAddedCommonAccessesAllowed)
                                                        break;
                                                }
                                                if (cardToUpdateAddedCommonAccessesAllowed)
                                                {
                                                    var accessControlException = BIG.Static.Enum.AccessControlException.None;
                                                    List<string> ReservedDBAccessControlDataUpdated = new List<string>();
                                                    // Messages from the grant go into a local list that
                                                    // is dropped, so no refresh is sent from here.
                                                    bigQuery.AccessControl_AddAccess(Username, Workstation, false, environments[0], card, out accessControlException, ref ReservedDBAccessControlDataUpdated, false, false, true, false);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed, and the method returns whatever retVal held.
                var exceptionMessage = ex.Message;
            }
            return retVal;
        }

        /// <summary>
        /// Add a card to a booked reservation (also if already present one).
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="IDTimeSlot">Time slot to associate (by default always valid).</param>
        /// <returns></returns>
        protected bool AddCardToReservation(int IDRawRequest, string WorkStation, string ReservationCode, int IDTimeSlot = 1, int NumberOfCards = 1, string FIAS_SuiteInfo = "", string RoomNumber = "", string FIAS_AccessCommonIDs = "")
        {
            // The MinValue and MaxValue dates matter only when no card exists and the code lookup
            // fails; they then form the room-and-date search window.
            List<string> instanceGUIDs = new List<string>();
            BIGCardDB createdCard;
            return AddCardToReservation(IDRawRequest, WorkStation, ReservationCode, ref instanceGUIDs, out createdCard, DateTime.MinValue, DateTime.MaxValue, IDTimeSlot, NumberOfCards, FIAS_SuiteInfo, RoomNumber, 0, "", FIAS_AccessCommonIDs);
        }

        /// <summary>
        /// Add a card to a booked reservation (also if already present one).
        /// </summary>
        /// <param name="IDRawRequest">The database RowID where request data is stored.</param>
        /// <param name="WorkStation">The PMS customer provided workstation.</param>
        /// <param name="ReservationCode">The reservation code.</param>
        /// <param name="InstanceGUIDs">The need to refresh instanceguids.</param>
        /// <param name="IDTimeSlot">Time slot to associate (by default always valid).</param>
        /// <param name="CustomerMail">The customer email address.</param>
        /// <returns></returns>
        protected bool AddCardToReservation(int IDRawRequest, string WorkStation, string ReservationCode, ref List<string> InstanceGUIDs, out BIGCardDB CreatedCard, DateTime ArrivalDate, DateTime DepartureDate, int IDTimeSlot = 1, int NumberOfCards = 1, string FIAS_SuiteInfo = "", string RoomNumber = "", int ISOMaxConnection = 0, string CustomerMail = "", string FIAS_AccessCommonIDs = "")
        {
            // The ref list is replaced first, so entries the caller put in it are no longer
            // reachable through the caller's variable.
            InstanceGUIDs = new List<string>();
            bool retVal = false;
            string exceptionMessage = "";
            CreatedCard = null;
            try
            {
                var username = PMS_USERNAME;
                if (WorkStation.Length > 0)
                    username += "_" + WorkStation;

                BIGPMSClientActionDB pmsClientAction = new BIGPMSClientActionDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                pmsClientAction.ActionKind = BIG.Static.Enum.PMSAction.LogicToPMS_CardAdd;
                pmsClientAction.IDWorkstation = workstation.ID;
                pmsClientAction.PMSWorkstation = WorkStation;
                pmsClientAction.TimeStamp = DateTime.Now;
                BIGCardDB card = null;

                // Better to use card by code, because if is used a non customer's separated reservation, card's customer ID can refer another customer!
                var GetFirstCardByReservationCodeResult = false;
                // Room "" or "0" means any room of the code. Otherwise the first card must belong
                // to a reservation in that room.
                if (RoomNumber == "" || RoomNumber == "0")
                    GetFirstCardByReservationCodeResult = bigQuery.GetFirstCardByReservationCode(ReservationCode, ref card);
                else
                    GetFirstCardByReservationCodeResult = bigQuery.GetFirstCardByReservationCodeAndRoomNumber(ReservationCode, RoomNumber, ref card);
                bigLogger.Log(1, "AddCardToReservation GetFirstCardByReservationCode " + GetFirstCardByReservationCodeResult.ToString() + " start adding " + NumberOfCards + " cards [is bigserver3 setted " + (bigSrv3 != null).ToString() + "]");
                // With an existing card, that card is cloned NumberOfCards times. CreatedCard ends
                // as the last clone, and retVal is true if any clone succeeded; NumberOfCards 0
                // clones nothing and returns false.
                if (GetFirstCardByReservationCodeResult)
                {
                    bool cloneCardResult = true;
                    BIG.Static.Enum.AccessControlException accessControlException = BIG.Static.Enum.AccessControlException.None;
                    BIGCardEnvironmentDB existingCardEnvironment = null;
                    for (int i = 0; i < NumberOfCards; i++)
                    {
                        // The server clone sends its own messages; the other variant takes only
                        // the card ID and leaves refreshes to the caller through InstanceGUIDs.
                        if (bigSrv3 != null)
                        {
                            cloneCardResult = bigQuery.AccessControl_CloneCard(ref bigSrv3, username, WorkStation, card, ref CreatedCard, ref accessControlException, ref InstanceGUIDs);
                        }
                        else
                            cloneCardResult = bigQuery.AccessControl_CloneCardWithoutBIGSrv3(card.ID, username, WorkStation, ref CreatedCard, ref accessControlException, ref InstanceGUIDs);

                        if (cloneCardResult)
                        {
                            if (FIAS_SuiteInfo != "")
                            {
                                // FIAS_SuiteInfo lists Residential room numbers separated by ';',
                                // for example 201;202. Each room found and not already linked to
                                // the clone gets a card-environment row with the request time
                                // slot; unknown rooms are skipped.
                                string[] suiteSplit = FIAS_SuiteInfo.Split(';');
                                for (int s = 0; s <= suiteSplit.GetUpperBound(0); s++)
                                {
                                    int suiteID = bigQuery.GetIDEnvironmentByRoomNumber(suiteSplit[s], BIG.Static.Enum.EnvironmentType.Residential);
                                    if (suiteID > 0 && !bigQuery.GetCardEnvironmentByCardIDAndEnvironmentID(CreatedCard.ID, suiteID, out existingCardEnvironment))
                                    {
                                        existingCardEnvironment = new BIGCardEnvironmentDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { IDEnvironment = suiteID, IDCard = CreatedCard.ID, IDTimeSlot = IDTimeSlot, Locked = false, IsValid = true };
                                        existingCardEnvironment.SaveChanges(username);
                                    }
                                }
                            }

                            // Each successful clone is sent to the workstation's PMS clients for
                            // writing when a workstation is named.
                            if (WorkStation.Length > 0)
                                Static.AccessControl.RequestToClientsPMS(true, username, WorkStation, true, BIG.Static.Enum.PMSAction.LogicToPMS_CardWriteOrAdd, CreatedCard.ID, ref bigLogger, ref bigQuery, ref bigSrv3);
                            retVal = true;
                        }
                    }
                }
                else
                {
                    // No card yet: reservations are found by code, or else by room and dates, with
                    // true in the position where other calls pass ignorePMSTime. CreateCard then
                    // runs for the first reservation in the room, or in any room for "" or "0",
                    // and the loop stops.
                    List<SelraLio> currentReservation = null;
                    bool reservationFound = bigQuery.GetReservationByReservationCode(ReservationCode, out currentReservation);
                    if (!reservationFound)
                        reservationFound = bigQuery.GetReservationByRoomNumberAndDate(RoomNumber, ArrivalDate, DepartureDate, true, out currentReservation);

                    bigLogger.Log(1, "AddCardToReservation GetReservationByReservationCode " + reservationFound.ToString());
                    if (reservationFound)
                    {
                        for (int r = 0; r < currentReservation.Count; r++)
                        {
                            bigLogger.Log(1, "AddCardToReservation reservations[r].NRoom == RoomNumber [" + currentReservation[r].NRoom + " = " + RoomNumber + "]" + (currentReservation[r].NRoom == RoomNumber).ToString());
                            if (RoomNumber == "" || RoomNumber == "0" || currentReservation[r].NRoom == RoomNumber)
                            {
                                // CreateCard receives the reservation's own customer, environment
                                // and dates and creates NumberOfCards cards in total.
                                retVal = CreateCard(username, currentReservation[r].IDCustomer, currentReservation[r].IDEnvironment, currentReservation[r].ArrivalDate, currentReservation[r].DepartureDate, WorkStation, ref InstanceGUIDs, currentReservation[r].ID, CustomerMail, out CreatedCard, ISOMaxConnection, IDTimeSlot, FIAS_SuiteInfo, FIAS_AccessCommonIDs, NumberOfCards);
                                break;
                            }
                        }


                    }
                    else
                    {
                        // The error text is set only when no reservation is found. A room mismatch
                        // or a failed clone leaves it empty, so the raw request is closed without
                        // a message.
                        pmsClientAction.ResultCode = BIG.Static.Enum.PMSResult.Error;
                        exceptionMessage = "AddCardToReservation: unable to find reservation data by reservation code.";
                    }
                }
                pmsClientAction.ResultDescription = exceptionMessage;
                pmsClientAction.SaveChanges(PMS_USERNAME);
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
            }
            finally
            {
                // Marks the raw request handled on every path; callers that pass their own
                // IDRawRequest get this row updated again by their own finally.
                bigQuery.ExecuteNonQueryRequest("UPDATE PMS_RAW_REQUESTS SET HANDLED=1, HANDLED_TIMESTAMP=GETDATE(), EXCEPTION_MESSAGE='" + Conversion.StrToSQL(exceptionMessage) + "' WHERE ID=" + IDRawRequest.ToString() + ";");
            }
            return retVal;
        }


        /// <summary>
        /// Create a card with specified access to suppied environment and i it to a reservation on DB.
		/// <para>A card is created on DB where all user can access to default environments where "CommonAccess" option is set to true.</para>
		/// </summary>
		/// <param name="Username">The PMS username.</param>
		/// <param name="IDCustomer">The customer id.</param>
		/// <param name="IDEnvironment">The environment id where access to created card is available.</param>
		/// <param name="ArrivalDate">The arrival date.</param>
		/// <param name="DepartureDate">The departure date.</param>
		/// <param name="WorkStation">The workstation (where PMS user is called).</param>
		/// <param name="InstanceGUIDs">The instance guids to update (when is written BigLogic and access control data on DB).</param>
		/// <param name="IDReservation">The id reservation to associate the card.</param>
		/// <param name="CustomerMail">The customer mail (used as card code on CES V3 environments).</param>
		/// <param name="CreatedCard">The card object created on DB.</param>
		/// <param name="ISOMaxConnection">Maximum number of connection available for card (in ISO maximum number of devices, else 0 for infinity/undefined).</param>
		/// <param name="IDTimeSlot">Time slot for card.</param>
		/// <param name="FIAS_SuiteInfo">The FIAS suite info (to allow access to neighbour suites).</param>
        /// <param name="FIAS_AccessCommonIDs">String (from Oracle Web Access interface) containing access common ID to enable for the card (0 id disabled, 1 is enabled).</param>
		/// <param name="NumberOfCards">Number of cards to create form the same reservation.</param>
		/// <returns></returns>
		public bool CreateCard(string Username, int IDCustomer, int IDEnvironment, DateTime ArrivalDate, DateTime DepartureDate, string WorkStation, ref List<string> InstanceGUIDs, int IDReservation, string CustomerMail, out BIGCardDB CreatedCard, int ISOMaxConnection = 0, int IDTimeSlot = 1, string FIAS_SuiteInfo = "", string FIAS_AccessCommonIDs = "", int NumberOfCards = 1)
        {
            // Builds, saves and links a new card for one reservation environment, then adds suite
            // and common accesses, applies VingCard defaults, requests the write and clones extra
            // copies. It returns false only when an exception is caught.
            CreatedCard = null;
            bool retVal = false;
            string exceptionMessage = null;
            try
            {
                CreatedCard = new BIGCardDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                CreatedCard.BusWritten = false;
                CreatedCard.IDCustomer = IDCustomer;
                // The card kind follows the environment's access manufacturer system. Systems not
                // listed below keep the kind a new BIGCardDB starts with.
                CreatedCard.ManufacturerSystem = bigQuery.GetAccessManufacturerSystemByEnvironmentID(IDEnvironment);
                switch (CreatedCard.ManufacturerSystem)
                {
                    case BIG.Static.Enum.ManufacturerSystem.MelvetoPI2_MC:
                    case BIG.Static.Enum.ManufacturerSystem.MelvetoPI2_PC:
                    case BIG.Static.Enum.ManufacturerSystem.MelvetoPI2_IP_MC:
                    case BIG.Static.Enum.ManufacturerSystem.MelvetoPI2_IP_PC:
                    case BIG.Static.Enum.ManufacturerSystem.MelvetoSICEP_MC:
                    case BIG.Static.Enum.ManufacturerSystem.MelvetoSICEP_PC:
                    case BIG.Static.Enum.ManufacturerSystem.STiCardsPopularV1:
                    case BIG.Static.Enum.ManufacturerSystem.BIGEasyWebComponent:
                    case BIG.Static.Enum.ManufacturerSystem.NeosIP:
                    case BIG.Static.Enum.ManufacturerSystem.NeosOMR:
                    case BIG.Static.Enum.ManufacturerSystem.Vingcard_Old:
                    case BIG.Static.Enum.ManufacturerSystem.VingCard:
                    case BIG.Static.Enum.ManufacturerSystem.VingCard_TRACK:
                    case BIG.Static.Enum.ManufacturerSystem.VingCard_NEW:
                    case BIG.Static.Enum.ManufacturerSystem.Elettroleupit:
                    case BIG.Static.Enum.ManufacturerSystem.GrayHotel:
                    case BIG.Static.Enum.ManufacturerSystem.WINGSOrion:
                    case BIG.Static.Enum.ManufacturerSystem.WINGS_S_TEC:
                        CreatedCard.CardKind = BIG.Static.Enum.CardKind.Keycard;
                        break;
                    case BIG.Static.Enum.ManufacturerSystem.ISOHotel:
                    case BIG.Static.Enum.ManufacturerSystem.ISOMeeting:
                        List<BIGDeviceDB> devices1 = null;
						// For ISO systems, a LocalPowerButton device in the room selects
						// Key433MHz, otherwise Keycard. If the device lookup fails, the kind is
						// left unchanged.
						if (bigQuery.GetDevicesByIDEnvironment(IDEnvironment, out devices1))
						{
							if (devices1.FindIndex(d => d.DeviceFamily == BIG.Static.Enum.DeviceFamily.LocalPowerButton) >= 0)
								CreatedCard.CardKind = BIG.Static.Enum.CardKind.Key433MHz;
							else
								CreatedCard.CardKind = BIG.Static.Enum.CardKind.Keycard;
						}
						break;
                    case BIG.Static.Enum.ManufacturerSystem.Styly:
                        List<BIGDeviceDB> devices2 = null;
						// Styly checks WindowDryContact, then LocalPowerButton, then DryContact. A
						// room with both a power button and a dry contact gets Key433MHz, because
						// the earlier test wins.
						if (bigQuery.GetDevicesByIDEnvironment(IDEnvironment, out devices2))
						{
							if (devices2.FindIndex(d => d.DeviceFamily == BIG.Static.Enum.DeviceFamily.WindowDryContact) >= 0)
								CreatedCard.CardKind = BIG.Static.Enum.CardKind.Key433MHz_Windows;
							else if (devices2.FindIndex(d => d.DeviceFamily == BIG.Static.Enum.DeviceFamily.LocalPowerButton) >= 0)
								CreatedCard.CardKind = BIG.Static.Enum.CardKind.Key433MHz;
							else if (devices2.FindIndex(d => d.DeviceFamily == BIG.Static.Enum.DeviceFamily.DryContact) >= 0)
								CreatedCard.CardKind = BIG.Static.Enum.CardKind.KeyCardCES_CED;
							else
								CreatedCard.CardKind = BIG.Static.Enum.CardKind.Keycard;
						}
						break;
                    case BIG.Static.Enum.ManufacturerSystem.CES_V3:
                        CreatedCard.CardKind = BIG.Static.Enum.CardKind.Mifare_Desfire; // Default for CES V3 devices is Mifare_Desfire (Styly support Mifare_Ultralight too).
                        break;
                }
                // The card number comes from the system's numbering. CardCode starts as that
                // number as text and is replaced below only for CES_V3.
                CreatedCard.CardNumber = bigQuery.GetNewCardNumber(CreatedCard.ManufacturerSystem, BIG.Static.Enum.CardType.Normal);
                CreatedCard.CardType = BIG.Static.Enum.CardType.Normal;
                CreatedCard.CardIdentification = bigQuery.GetNewCardIDByIDCustomer(IDCustomer, CreatedCard.CardKind);
                CreatedCard.MaxConnection = ISOMaxConnection;
                CreatedCard.CardCode = CreatedCard.CardNumber.ToString();
                CreatedCard.ValidFromDate = ArrivalDate;
                CreatedCard.ExpirationDate = DepartureDate;
                // Non-Keycard kinds and the two WINGS systems start NotWritten; other Keycards
                // start OK.
                if (CreatedCard.CardKind != BIG.Static.Enum.CardKind.Keycard || CreatedCard.ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.WINGSOrion || CreatedCard.ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.WINGS_S_TEC)
                    CreatedCard.State = BIG.Static.Enum.CardState.NotWritten;
                else
                    CreatedCard.State = BIG.Static.Enum.CardState.OK;
                CreatedCard.IsValid = true;
                CreatedCard.IDReservation = IDReservation;
                // CES_V3 uses the customer mail as CardCode, stays NotWritten as a Mifare_Desfire
                // card and always checks in automatically. Other systems take CardAutoCheckIn from
                // the setting.
                if (CreatedCard.ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.CES_V3)
                {
                    CreatedCard.CardCode = CustomerMail;
					CreatedCard.State = BIG.Static.Enum.CardState.NotWritten;
					CreatedCard.CardKind = BIG.Static.Enum.CardKind.Mifare_Desfire;
                    CreatedCard.CardAutoCheckIn = true;
                }
                else
                {
                    CreatedCard.CardCode = CreatedCard.CardNumber.ToString();
                    CreatedCard.CardAutoCheckIn = autoCheckIn;
                }
                string BIGwayCommand = null;
                // Saved before the link row, which copies CreatedCard.ID. The link gets the
                // request time slot and is unlocked and valid.
                CreatedCard.SaveChanges(Username, out BIGwayCommand, bigSrv3);
                new BIGCardEnvironmentDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { IDCard = CreatedCard.ID, IDEnvironment = IDEnvironment, IDTimeSlot = IDTimeSlot, Locked = false, IsValid = true }.SaveChanges(Username);

                if (FIAS_SuiteInfo != "")
                {
                    // Suite rooms are linked as in AddCardToReservation, without the existing-link
                    // check, since the card is new.
                    string[] suiteSplit = FIAS_SuiteInfo.Split(';');
                    for (int s = 0; s <= suiteSplit.GetUpperBound(0); s++)
                    {
                        int suiteID = bigQuery.GetIDEnvironmentByRoomNumber(suiteSplit[s], BIG.Static.Enum.EnvironmentType.Residential);
                        if (suiteID > 0)
                        {
                            new BIGCardEnvironmentDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive) { IDEnvironment = suiteID, IDCard = CreatedCard.ID, IDTimeSlot = IDTimeSlot, Locked = false, IsValid = true }.SaveChanges(Username);
                        }
                    }
                }

                List<BIGCardEnvironmentDB> commonAccessEnvironments = null;
                bigLogger.Log(1, "AddCardToReservation AddDefaultCommonAccess " + addCommonAccessToNewCard.ToString());
                // Update access common if requested
                if (addCommonAccessToNewCard)
                {
                    // The default common relations need only the field. The compatibility-checked
                    // additions below also re-read AddCommonAccessesToNewCard, so a setting
                    // changed after startup takes effect there.
                    Static.AccessControl.AddDefaultCommonAccessesRelations(CreatedCard.ID, Username, ref bigLogger, ref bigQuery, out commonAccessEnvironments);
                    if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "AddCommonAccessesToNewCard", "VALUE", false, true))
                    {
                        bigLogger.Log(1, "AddCardToReservation add access to new card ");
                        BIG.Static.Enum.ManufacturerSystem CommonAccessControlManufacturerSystem = CreatedCard.ManufacturerSystem;
                        bool needToAddCommonAccesses = false;

                        List<BIGEnvironmentDB> environments = null;
                        // Scans all Common environments. Those with system None are skipped; a CEA
                        // or incompatible one clears the flag and stops the scan, and then none
                        // are added. If the card's own system is None, the first real system only
                        // seeds the reference, the flag is still false, and the scan stops too.
                        if (bigQuery.GetEnvironmentsByWhereClause("TYPE_ENVIRONMENT = " + ((int)(BIG.Static.Enum.EnvironmentType.Common)).ToString(), out environments))
                        {
                            for (int i = 0; i < environments.Count; i++)
                            {
                                var accessControlManufacturerSystem = bigQuery.GetAccessManufacturerSystemByEnvironmentID(environments[i].ID);
                                if (accessControlManufacturerSystem != BIG.Static.Enum.ManufacturerSystem.None)
                                {
                                    if (accessControlManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.CEA)
                                    {
                                        needToAddCommonAccesses = false;
                                        break;
                                    }
                                    else
                                    {
                                        if (CommonAccessControlManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.None)
                                            CommonAccessControlManufacturerSystem = accessControlManufacturerSystem;
                                        else
                                            needToAddCommonAccesses = (BIG.Static.AccessControl.ManufacturerSystemsCompatible(CommonAccessControlManufacturerSystem, accessControlManufacturerSystem) && BIG.Static.AccessControl.ManufacturerSystemsCardKindCompatible(accessControlManufacturerSystem, CreatedCard.CardKind));
                                    }

                                    if (!needToAddCommonAccesses)
                                        break;
                                }
                            }
                            bigLogger.Log(1, "AddCardToReservation common env.count=" + environments.Count().ToString() + " compatible = " + needToAddCommonAccesses.ToString());
                            if (needToAddCommonAccesses)
                            {
                                var accessControlException = BIG.Static.Enum.AccessControlException.None;
                                for (int i = 0; i < environments.Count; i++)
                                {
                                    // When the scan passes, every Common environment is added,
                                    // including those skipped for having no access system.
                                    bigQuery.AccessControl_AddAccess(Username, WorkStation, false, environments[i], CreatedCard, out accessControlException, ref InstanceGUIDs, false, false, true, false);
                                }

                            }
                        }
                    }
                }

                // Update access common if requested
                if (FIAS_AccessCommonIDs != "")
                {
                    // Same flag-string scheme as AddCardPlateToReservation, and here too the
                    // breaks end the whole position loop.
                    for (int i = 0; i < FIAS_AccessCommonIDs.Length; i++)
                    {
                        if (FIAS_AccessCommonIDs[i] == '1')
                        {
                            bigLogger.Log(1, "AddCardToReservation add access common from Oracle to new card ");
                            BIG.Static.Enum.ManufacturerSystem CommonAccessControlManufacturerSystem = CreatedCard.ManufacturerSystem;
                            bool needToAddCommonAccesses = false;

                            List<BIGEnvironmentDB> environments = null;
                            if (bigQuery.GetEnvironmentsByWhereClause("ORACLE_ACCESS_COMMON_ID = " + i.ToString(), out environments))
                            {
                                var accessControlManufacturerSystem = bigQuery.GetAccessManufacturerSystemByEnvironmentID(environments[0].ID);
                                if (accessControlManufacturerSystem != BIG.Static.Enum.ManufacturerSystem.None)
                                {
                                    if (accessControlManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.CEA)
                                    {
                                        needToAddCommonAccesses = false;
                                        break;
                                    }
                                    else
                                    {
                                        if (CommonAccessControlManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.None)
                                            CommonAccessControlManufacturerSystem = accessControlManufacturerSystem;
                                        else
                                            needToAddCommonAccesses = (BIG.Static.AccessControl.ManufacturerSystemsCompatible(CommonAccessControlManufacturerSystem, accessControlManufacturerSystem) && BIG.Static.AccessControl.ManufacturerSystemsCardKindCompatible(accessControlManufacturerSystem, CreatedCard.CardKind));
                                    }

                                    if (!needToAddCommonAccesses)
                                        break;
                                }
                                if (needToAddCommonAccesses)
                                {
                                    var accessControlException = BIG.Static.Enum.AccessControlException.None;
                                    bigQuery.AccessControl_AddAccess(Username, WorkStation, false, environments[0], CreatedCard, out accessControlException, ref InstanceGUIDs, false, false, true, false);
                                }
                            }
                        }
                    }
                }

                CreatedCard.AddMissingEnvironmentsRelation(true, "");
                // VingCard-family cards get Standby POS, price profile index 4 and the MAC group
                // and plant code loaded at construction, and the card is then saved again.
                if (CreatedCard.ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.VingCard || CreatedCard.ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.VingCard_TRACK || CreatedCard.ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.VingCard_NEW)
                {
                    CreatedCard.POSKind = BIG.Static.Enum.POSKind.Standby;
                    CreatedCard.PriceProfileIndex = 4;
                    CreatedCard.IDMACGroup = defaultMACIDGroup;
                    CreatedCard.IDMACPlantCode = defaultMACIDPlantCode;
                }
                string finalBIGwayCommand = null;
                CreatedCard.SaveChanges(Username, out finalBIGwayCommand, bigSrv3);

                // Asks the workstation's PMS clients to write or add the card when a workstation
                // is named.
                if (WorkStation.Length > 0)
                    Static.AccessControl.RequestToClientsPMS(true, Username, WorkStation, true, BIG.Static.Enum.PMSAction.LogicToPMS_CardWriteOrAdd, CreatedCard.ID, ref bigLogger, ref bigQuery, ref bigSrv3);

                // The customer and card refresh is sent only with a server; without one nothing is
                // queued for it here.
                if (bigSrv3 != null)
                {
                    bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, bigSrv3.MachineName, true, CreatedCard.IDCustomer, false, 0, true, CreatedCard.ID, 0), 0, "XML", out messageID, BIGServer3.Priority.prLow);
                }

                // InstanceGUIDs is replaced here, so GUIDs gathered by the common-access additions
                // above do not reach the caller. Only what the unlock and the clones add is
                // returned.
                InstanceGUIDs = new List<string>();
                // WINGS_S_TEC cards are marked as written on the bus and unlocked straight away.
                if (CreatedCard.ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.WINGS_S_TEC)
                {
                    CreatedCard.BusWritten = true;
                    bigQuery.AccessControl_UnLockCard(ref bigSrv3, Username, WorkStation, ref CreatedCard, ref InstanceGUIDs);
                }

                BIGCardDB clonedCard = null;
                BIG.Static.Enum.AccessControlException cloneException = BIG.Static.Enum.AccessControlException.None;
                // Clones start at i = 1 because the card above counts as the first. NumberOfCards
                // 3 gives the original plus two clones, while 0 or 1 gives only the original.
                for (int i = 1; i < NumberOfCards; i++)
                {
                    if (bigQuery.AccessControl_CloneCard(ref bigSrv3, Username, WorkStation, CreatedCard, ref clonedCard, ref cloneException, ref InstanceGUIDs))
                    {
                        if (bigSrv3 != null)
                        {
                            bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_DATAUPDATED", BIG.Static.MakeMessage.MakeUpdateCustomerDataMessage(Username, bigSrv3.MachineName, true, CreatedCard.IDCustomer, false, 0, true, clonedCard.ID, 0), 0, "XML", out messageID, BIGServer3.Priority.prLow);
                        }
                        if (WorkStation.Length > 0)
                            Static.AccessControl.RequestToClientsPMS(true, Username, WorkStation, true, BIG.Static.Enum.PMSAction.LogicToPMS_CardWriteOrAdd, clonedCard.ID, ref bigLogger, ref bigQuery, ref bigSrv3);
                    }
                }
                retVal = true;
            }
            catch (Exception ex)
            {
                // CreatedCard keeps whatever was built before the exception, so a caller can
                // receive a partly saved card together with false.
                retVal = false;
                exceptionMessage = ex.Message;
                bigLogger.Log(10, GetType().Name, "CreateCard ", exceptionMessage);
            }
            return retVal;
        }
        #endregion
    }
}
